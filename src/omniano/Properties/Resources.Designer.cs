using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Globalization;

namespace Omniano.Properties {
    class Resources {
        static ResourceManager _resMgr = null;
        static CultureInfo _resCulture = null;

        internal Resources() {}

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(_resMgr, null))
                    _resMgr = new ResourceManager("Omniano.Properties.Resources", typeof(Resources).Assembly);
                return _resMgr;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture {
            get { return _resCulture; }
            set { _resCulture = value; }
        }
    }
}
