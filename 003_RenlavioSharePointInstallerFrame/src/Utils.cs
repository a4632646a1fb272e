/*
 * Reads and writes the installer Config as XML in Config.xml under the static workingdir, which
 * must be set before either call. CheckItem just pairs a text with a pass flag.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.SharePoint.Administration;

namespace Renlavio.SharePoint.InstallerFramework
{
    public class CheckItem
    {
        public string data;
        public bool isOk;

        public CheckItem(string data, bool isOk)
        {
            this.data = data;
            this.isOk = isOk;
        }
    }
    /// <summary>
    /// An Utils static class that contains several internal useful methods for the installation setup
    /// </summary>
    public static class Utils
    {
        public static string workingdir;
        public static Config LoadConfig()
        {
            XmlSerializer s = new XmlSerializer(typeof(Config), new Type[] { typeof(SolutionElement) });
            // The path is built by plain concatenation, so workingdir needs its trailing
            // separator: "C:\setup\" gives "C:\setup\Config.xml".
            using (FileStream f = File.OpenRead(workingdir + "Config.xml"))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // A document containing a DTD throws here instead of being parsed, and no external
                // resource is resolved.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                using (XmlReader r = XmlReader.Create(f, settings))
                {
                    object o = s.Deserialize(r);
                    if (o is Config)
                    {
                        return o as Config;
                    }
                }
            }
            return null;
        }
        public static void SaveConfig(Config conf)
        {
            XmlSerializer s = new XmlSerializer(typeof(Config), new Type[] { typeof(SolutionElement) });
            // File.Create overwrites any existing Config.xml. The serializer uses the same extra
            // type as in LoadConfig, so the saved file reads back the same way.
            using (FileStream f = File.Create(workingdir + "Config.xml"))
            {
                s.Serialize(f, conf);
            }
        }
    }
}
