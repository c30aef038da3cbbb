/*
 * Reads config.xml from the executable's directory and selects its vibrate entries; the four
 * properties are plain get/set wrappers over their fields.
 */
using System.Xml;
using System.IO;
using System.Reflection;
namespace Omniano
{
    class config
    {
        string path;
        int c_vibrate;
        int c_led;
        string c_skin;
        string c_source;
        public int C_vibrate { get { return c_vibrate; } set { c_vibrate = value; } }
        public int C_led { get { return c_led; } set { c_led = value; } }
        public string C_skin { get { return c_skin; } set { c_skin = value; } }
        public string C_source { get { return c_source; } set { c_source = value; } }
        public void config_load()
        {
            path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            XmlDocument doc = new XmlDocument();
            // A null resolver keeps the XML loader from fetching external resources such as DTDs.
            doc.XmlResolver = null;
            doc.Load(path+"\\config.xml");
            XmlNodeList elemList;
            XmlNode root = doc.DocumentElement;
            // Selects every list element under the config root whose title child is exactly
            // 'vibrate'.
            elemList = root.SelectNodes("/config/list[title='vibrate']");
            foreach (XmlNode data in elemList)
            {
            }
        }
    }
}
