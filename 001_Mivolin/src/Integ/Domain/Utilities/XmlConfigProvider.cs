/*
 * Keeps pairing, Afterpay, telemetry and per-user shared MID/TID settings in config.xml, in the
 * Mivolin folder under common application data. The constructor parses the file once into two
 * in-memory dictionaries. Every getter reads from them, with a default for missing or unparsable
 * values; every setter updates a dictionary and then rewrites the whole file from both. Changes
 * made to the file by another process after construction are not seen, and a setter writes this
 * instance's view over them. A missing or malformed file starts with empty dictionaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Mivolin.Common.Utility.CompactFramework.Hacks;

namespace Mivolin.Integ.Domain.Utilities
{
    public class XmlConfigProvider
    {
        private static readonly String DEFAULT_FOLDER_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Mivolin");
        /// <summary>
        /// For example, with CommonApplicationData at C:\ProgramData, this is
        /// C:\ProgramData\Mivolin\config.xml.
        /// </summary>
        private static readonly String DEFAULT_CONFIG_FILE_PATH = Path.Combine(DEFAULT_FOLDER_PATH, "config.xml");

        /// <summary>
        /// Maps each username to its MID/TID value; ReadConfigXmlIntoMap fills it as a side effect,
        /// so it is non-null only after the constructor's read.
        /// </summary>
        private Dictionary<string, string> sharedMidTids = null;
        /// <summary>
        /// Uses internal key names, which are not always the XML element names: pairing/mode maps
        /// to pairingMode and pairing/key to pairingKey.
        /// </summary>
        private Dictionary<string, string> configValues = null;

        public XmlConfigProvider()
        {
            // Must run first, because it also creates sharedMidTids, which SharedMidTid and
            // WriteConfigXmlToDisk use.
            configValues = ReadConfigXmlIntoMap();
        }

        /* CONSTANTS */
        public const string UserBased = "UserBased";
        public const string MachineBased = "MachineBased";

        /* PROPERTIES */
        public string PairingMode {
            // Defaults to UserBased when the file has no pairing mode; any string can be stored,
            // not only the two constants.
            get { return GetConfigValue("pairingMode", UserBased); }
            set { UpdateConfigValueAndWriteConfigXmlToDisk("pairingMode", value); }
        }

        public string TerminalKey {
            get { return GetConfigValue("pairingKey", string.Empty); }
            set { UpdateConfigValueAndWriteConfigXmlToDisk("pairingKey", value); }
        }

        public string DefaultMerchantID {
            get { return GetConfigValue("mid", string.Empty); }
            set { UpdateConfigValueAndWriteConfigXmlToDisk("mid", value); }
        }

        public string DefaultTerminalID {
            get { return GetConfigValue("tid", string.Empty); }
            set { UpdateConfigValueAndWriteConfigXmlToDisk("tid", value); }
        }

        public string PosName {
            get { return GetConfigValue("posname", string.Empty); }
            set { UpdateConfigValueAndWriteConfigXmlToDisk("posname", value); }
        }

        public string PrinterType {
            get { return GetConfigValue("printertype", string.Empty); }
            set { UpdateConfigValueAndWriteConfigXmlToDisk("printertype", value); }
        }

        public bool AfterpayEnabled {
            get
            {
                try
                {
                    // bool.Parse accepts true or false in any letter case; anything else falls
                    // back to false, and the setter always writes lowercase.
                    return bool.Parse(GetConfigValue("afterpayenabled", "false"));
                }
                catch (FormatException)
                {
                    return false;
                }
            }
            set { UpdateConfigValueAndWriteConfigXmlToDisk("afterpayenabled", value.ToString().ToLower()); }
        }

        public long AfterpayEnabledRetryTime
        {
            get
            {
                try
                {
                    // Defaults to -1 when missing or not a whole number; only FormatException is
                    // caught.
                    return long.Parse(GetConfigValue("afterpayenabledretrytime", "-1"));
                }
                catch (FormatException)
                {
                    return -1L;
                }
            }
            set { UpdateConfigValueAndWriteConfigXmlToDisk("afterpayenabledretrytime", value.ToString()); }
        }

        public string SharedMidTid
        {
            // Keyed by Env.UserName, so each user sees only their own entry; an unknown user gets
            // an empty string.
            get { return SharedMidTids.ContainsKey(Env.UserName) ? SharedMidTids[Env.UserName] : string.Empty; }
            set
            {
                // Adds or overwrites this user's entry, then rewrites the whole file, including
                // every other user's entry.
                SharedMidTids[Env.UserName] = value;
                WriteConfigXmlToDisk();
            } 
        }
        public Dictionary<string, string> SharedMidTids
        {
            get { return sharedMidTids; }
        }

        public long TelemetryFrequencyInSeconds
        {
            get
            {
                try
                {
                    // Has no setter here; defaults to 86400 seconds (one day) when missing or not
                    // a number.
                    return long.Parse(GetConfigValue("telemetryfrequencyinseconds", "86400"));
                }
                catch (FormatException)
                {
                    return 86400L;
                }
            }
        }

        public long TelemetryLastSendTimeInSeconds
        {
            get
            {
                try
                {
                    // Defaults to 0 when missing or not a number.
                    return long.Parse(GetConfigValue("telemetrylastsendtimeinseconds", "0"));
                }
                catch (FormatException)
                {
                    return 0L;
                }
            }
            set { UpdateConfigValueAndWriteConfigXmlToDisk("telemetrylastsendtimeinseconds", value.ToString()); }
        }

        /* PRIVATE METHODS */
        private string GetConfigValue(String key, String defaultValue)
        {
            string value;
            // Returns stored text even when it is empty; the default applies only to a key that
            // was never read or set.
            return configValues.TryGetValue(key, out value) ? value : defaultValue;
        }

        private Dictionary<string, string> ReadConfigXmlIntoMap()
        {
            // Created before the file check, so it exists even when there is no file.
            sharedMidTids = new Dictionary<string, string>();
            Dictionary<string, string> configValuesMap = new Dictionary<string, string>();
            XmlDocument config = GetConfigXmlDocument();
            if (null != config)
            {
                // shared mid and tid
                XmlNodeList sharedmidtids = config.SelectNodes("//sharedmidtids/*");
                // Every child of any sharedmidtids element needs username and midtid attributes: a
                // missing one throws, and a repeated username makes Dictionary.Add throw, so the
                // constructor fails.
                if (sharedmidtids != null)
                {
                    foreach (XmlNode sharedmidtid in sharedmidtids)
                    {
                        sharedMidTids.Add(sharedmidtid.Attributes["username"].Value, sharedmidtid.Attributes["midtid"].Value);
                    }
                }
                // mode
                XmlNode mode = config.SelectSingleNode("//pairing/mode");
                // Each setting takes the first matching node; "//" searches the whole document, so
                // pairing values are found under any pairing element and the other values at any
                // depth.
                if (mode != null)
                {
                    configValuesMap.Add("pairingMode", mode.InnerText);
                }
                // key
                XmlNode key = config.SelectSingleNode("//pairing/key");
                if (key != null)
                {
                    configValuesMap.Add("pairingKey", key.InnerText);
                }
                // mid
                XmlNode mid = config.SelectSingleNode("//pairing/mid");
                if (mid != null)
                {
                    configValuesMap.Add("mid", mid.InnerText);
                }
                // tid
                XmlNode tid = config.SelectSingleNode("//pairing/tid");
                if (tid != null)
                {
                    configValuesMap.Add("tid", tid.InnerText);
                }
                // posname
                XmlNode posname = config.SelectSingleNode("//pairing/posname");
                if (posname != null)
                {
                    configValuesMap.Add("posname", posname.InnerText);
                }
                // printertype
                XmlNode printertype = config.SelectSingleNode("//pairing/printertype");
                if (printertype != null)
                {
                    configValuesMap.Add("printertype", printertype.InnerText);
                }
                // afterpayenabled
                XmlNode afterpayenabled = config.SelectSingleNode("//afterpayenabled");
                if (afterpayenabled != null)
                {
                    configValuesMap.Add("afterpayenabled", afterpayenabled.InnerText);
                }
                // afterpayenabled retry time
                XmlNode afterpayenabledretrytime = config.SelectSingleNode("//afterpayenabledretrytime");
                if (afterpayenabledretrytime != null)
                {
                    configValuesMap.Add("afterpayenabledretrytime", afterpayenabledretrytime.InnerText);
                }
                // telemetrylastsendtimeinseconds
                XmlNode telemetrylastsendtimeinseconds = config.SelectSingleNode("//telemetrylastsendtimeinseconds");
                if (telemetrylastsendtimeinseconds != null)
                {
                    configValuesMap.Add("telemetrylastsendtimeinseconds", telemetrylastsendtimeinseconds.InnerText);
                }
                // telemetryfrequencyinseconds
                XmlNode telemetryfrequencyinseconds = config.SelectSingleNode("//telemetryfrequencyinseconds");
                if(telemetryfrequencyinseconds != null)
                {
                    configValuesMap.Add("telemetryfrequencyinseconds", telemetryfrequencyinseconds.InnerText);
                }
            }
            return configValuesMap;
        }

        private string GetFolderPath()
        {
            if (!string.IsNullOrEmpty(DEFAULT_CONFIG_FILE_PATH))
            {
                // Gives the Mivolin folder, the parent of the config file.
                return Path.GetDirectoryName(DEFAULT_CONFIG_FILE_PATH);
            }
            return null;
        }

        private XmlDocument GetConfigXmlDocument()
        {
            FileInfo fileInfo = new FileInfo(DEFAULT_CONFIG_FILE_PATH);
            
            if (fileInfo.Exists)
            {
                XmlDocument config = new XmlDocument();
                // A null XmlResolver stops Load from resolving external resources, such as DTDs
                // referenced by the file.
                config.XmlResolver = null;
                try
                {
                    config.Load(fileInfo.FullName);
                }
                catch (XmlException)
                {
                    // A malformed file is treated like a missing one, so all defaults apply; other
                    // I/O errors from Load are not caught.
                    return null;
                }
                return config;
            }
            return null;
        }

        private void UpdateConfigValueAndWriteConfigXmlToDisk(string mapKey, string value)
        {
            // Indexer assignment adds or replaces, so a value set for the first time is created
            // here and then written.
            configValues[mapKey] = value;
            WriteConfigXmlToDisk();
        }

        private void WriteConfigXmlToDisk()
        {
            // doc.Save does not create the folder, so it is made first when absent.
            bool folderExists = Directory.Exists(GetFolderPath());
            if (!folderExists)
                Directory.CreateDirectory(GetFolderPath());

            // A fresh document is built from the dictionaries each time, so unknown elements or
            // comments in the existing file are dropped on save.
            XmlDocument doc = new XmlDocument();

            XmlElement configRoot = doc.CreateElement("config");
            doc.AppendChild(configRoot);

            // afterpayenabled
            AppendConfigElement("afterpayenabled", doc, configRoot);
            // afterpayenabled retry time
            AppendConfigElement("afterpayenabledretrytime", doc, configRoot);

            // sharedmidtids
            XmlElement sharedMidTids = doc.CreateElement("sharedmidtids");
            // The sharedmidtids and pairing containers are always written, even when empty, while
            // each value element appears only if its key is in configValues.
            configRoot.AppendChild(sharedMidTids);

            // pairing
            XmlElement pairing = doc.CreateElement("pairing");
            configRoot.AppendChild(pairing);

            // shared mid and tid node
            Dictionary<string, string> handpaydistMidTidMapCopy = new Dictionary<string, string>(SharedMidTids);

            // Iterates a copy of SharedMidTids; each entry becomes a sharedmidtid element with
            // username and midtid attributes, the form ReadConfigXmlIntoMap reads back.
            foreach (var pair in handpaydistMidTidMapCopy)
            {
                XmlElement sharedmidtid = doc.CreateElement("sharedmidtid");
                sharedmidtid.SetAttribute("username", pair.Key);
                sharedmidtid.SetAttribute("midtid", pair.Value);
                sharedMidTids.AppendChild(sharedmidtid);
            }

            // mode element
            AppendConfigElement("mode", "pairingMode", doc, pairing);
            // mid element
            AppendConfigElement("mid", doc, pairing);
            // tid element
            AppendConfigElement("tid", doc, pairing);
            // posname element
            AppendConfigElement("posname", doc, pairing);
            // key element
            AppendConfigElement("key", "pairingKey", doc, pairing);
            // printertype element
            AppendConfigElement("printertype", doc, pairing);
            // telemetry frequencyinseconds
            AppendConfigElement("telemetryfrequencyinseconds", doc, configRoot);
            // telemetry lastsendtimeinseconds
            AppendConfigElement("telemetrylastsendtimeinseconds", doc, configRoot);

            // Overwrites the existing file with a layout that matches the paths
            // ReadConfigXmlIntoMap reads, so values survive a reload.
            doc.Save(DEFAULT_CONFIG_FILE_PATH);
        }

        private void AppendConfigElement(string elementName, XmlDocument xmlDocument, XmlElement parentElement)
        {
            // The element name and the dictionary key are the same for most settings.
            AppendConfigElement(elementName, elementName, xmlDocument, parentElement);
        }

        private void AppendConfigElement(string elementName, string configValueKeyName, XmlDocument xmlDocument, XmlElement parentElement)
        {
            // Keys that were never read or set are skipped, so a missing setting stays missing and
            // its getter default still applies after a reload.
            if (configValues.ContainsKey(configValueKeyName))
            {
                XmlElement newElement = parentElement.OwnerDocument.CreateElement(elementName);
                newElement.InnerText = configValues[configValueKeyName];
                parentElement.AppendChild(newElement);
            }
        }
    }
}
