/*
 * Loads string settings from config.xml in the folder of the running executable. The constructor
 * fills every cfg_ field through getAllValue, which calls getItemValue once per setting, and each
 * of those calls opens and parses the file again. A setting that is not found is left as an empty
 * string.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Windows.Forms;

namespace omniano
{
    public class UserConfig
    {
        public string cfg_vibrate = "";
        public string cfg_led = "";
        public string cfg_skin = "";
        public string cfg_source = "";
        public string cfg_motion = "";
        public string cfg_soundthread = "";
        public string cfg_keymode = "";
        public string cfg_sndbuff = "";
        public string cfg_slidespeed = "";
        public string cfg_multic = "";
        public string cfg_sndmemcpy = "";
        public string cfg_row_mode = "";
        public string cfg_crack_glass = "";
        public string cfg_crack_step = "";
		public string cfg_color_mode = "";
		public string cfg_keymode_drum = "";
        public string cfg_drum_mode = "";
        public string cfg_vibrateid = "";

        public UserConfig()
        {
            getAllValue();
        }

        /// <summary>
        /// Can be called again to reread every setting from the current file contents.
        /// </summary>
        public void getAllValue()
        {
            cfg_vibrate = getItemValue("vibrate");
            cfg_led = getItemValue("led");
            cfg_skin = getItemValue("skin");
            cfg_source = getItemValue("source");
            cfg_motion = getItemValue("motion");
            cfg_soundthread = getItemValue("soundthread");
            cfg_keymode = getItemValue("keymode");
            cfg_sndbuff = getItemValue("sndbuff");
            cfg_slidespeed = getItemValue("slidespeed");
            cfg_multic = getItemValue("multic");
            cfg_row_mode = getItemValue("row_mode");
            cfg_sndmemcpy = getItemValue("sndmemcpy");
            cfg_crack_glass = getItemValue("crack_glass");
            cfg_crack_step = getItemValue("crack_step");
            cfg_color_mode = getItemValue("color_mode");
			cfg_keymode_drum = getItemValue("keymode_drum");
            cfg_drum_mode = getItemValue("drum_mode");
            cfg_vibrateid = getItemValue("vibrateid");
        }

        /// <summary>
        /// Looks at every ITEM element that has child nodes and whose ID attribute equals item, and
        /// takes the InnerText of a child named VALUE in any letter case. If several children
        /// match, the last one in document order wins. With no match it returns an empty string.
        /// </summary>
        public string getItemValue(string item)
        {
            XmlDocument doc = new XmlDocument();
            // Keeps the parser from fetching external DTDs or entities.
            doc.XmlResolver = null;
            FileStream fs;
            String strFile = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\config.xml";

            // Opened outside the try, so a missing file throws out of this method and out of the
            // constructor.
            fs = new FileStream(strFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                doc.Load(fs);
            }
            catch (Exception ex)
            {
                MessageBox.Show("config.xml file have error, please check config.xml files\n\n" + ex.Message);
            }

            XmlNodeList nodeLst = doc.GetElementsByTagName("ITEM");
            string cfg_item_value = "";

            for (int i = 0; i < nodeLst.Count; i++)
            {
                XmlAttributeCollection attr = nodeLst[i].Attributes;

                // An ITEM with children but no ID attribute makes attr["ID"] null, and reading
                // Value then throws.
                if (nodeLst[i].HasChildNodes && attr["ID"].Value == item)
                {
                    for (int j = 0; j < nodeLst[i].ChildNodes.Count; j++)
                    {
                        if (nodeLst[i].ChildNodes[j].Name.ToUpper() == "VALUE")
                        {
                            cfg_item_value = nodeLst[i].ChildNodes[j].InnerText;
                        }
                    }
                }
            }

            fs.Close();
            return cfg_item_value;
        }
    }
}
