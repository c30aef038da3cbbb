/*
 * Loads an XML configuration file and looks up values by matching the first attribute of each list
 * element's first child. Set Path, call initXML, then call getConfigValue.
 */
using System.Xml;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;

using System.Resources;
 
namespace Omniano
{
    internal class XMLControl
    {
        private string path = "";

        public string Path
        {
            get { return this.path; }
            set { path = value; }
        }

        private XmlDocument xmldoc;

        /// <summary>
        /// FileShare.ReadWrite lets other handles keep the file open for writing; a null
        /// XmlResolver stops external resources from being fetched.
        /// </summary>
        public void initXML ()
        {
            FileStream fileStream = new FileStream(this.path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            this.xmldoc = new XmlDocument();
            this.xmldoc.XmlResolver = null;
            this.xmldoc.Load(fileStream);                
            fileStream.Close();
        }

        /// <summary>
        /// Scans every list element. The last one whose first child's first attribute equals item
        /// wins, and no match returns an empty string.
        /// </summary>
        public string getConfigValue(string item)
        {
            XmlNodeList xn = xmldoc.GetElementsByTagName("list");
            string xntxt = "";
            for (int i = 0; i < xn.Count; i++)
            {
                XmlAttributeCollection xac = xn[i].FirstChild.Attributes;
                if (xac[0].Value == item)
                {
                    xntxt = xn[i].FirstChild.InnerText;
                }
            }
            return xntxt;
        }
    }
}
