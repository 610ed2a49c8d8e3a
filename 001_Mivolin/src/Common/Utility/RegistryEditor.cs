/*
 * Reads and writes string registry values by full path, splitting the path at its last backslash
 * into key and value name. GetRegistryValues lists every value under a key.
 */
using System.Collections.Generic;
using Microsoft.Win32;

namespace Mivolin.Common.Utility
{
    public class RegistryEditor : IRegistryEditor
    {
        public string GetRegistryValueOrDefault(string path, string defaultValue)
        {
            var split = path.LastIndexOf('\\');
            return GetRegistryValue(path.Substring(0, split), path.Substring(split + 1), defaultValue);
        }

        public string GetRegistryValue(string key, string valueName, string defaultValue)
        {
            // Registry.GetValue returns null when the key is missing and defaultValue when only
            // the value is missing, so both cases end as defaultValue.
            var value = Registry.GetValue(key.TrimEnd('\\'), valueName, defaultValue);
            return value == null ? defaultValue : value.ToString();
        }

        public void SetRegistryValue(string path, string value)
        {
            var split = path.LastIndexOf('\\');
            SetRegistryValue(path.Substring(0, split), path.Substring(split + 1), value);
        }

        public void SetRegistryValue(string key, string valueName, string value)
        {
            // Registry.SetValue creates the key if it is absent; a null value is stored as an
            // empty string.
            Registry.SetValue(key.TrimEnd('\\'), valueName, value ?? string.Empty);
        }

        /// <summary>
        /// Every value under the key by name; empty when the key does not exist.
        /// </summary>
        public Dictionary<string, string> GetRegistryValues(string key)
        {
            var values = new Dictionary<string, string>();
            var split = key.IndexOf('\\');
            var root = split < 0 ? key : key.Substring(0, split);
            // Any root other than HKEY_LOCAL_MACHINE is opened in the current user hive.
            var hive = root == "HKEY_LOCAL_MACHINE" ? Registry.LocalMachine : Registry.CurrentUser;
            // A key with no backslash opens the hive itself through an empty subkey name.
            // OpenSubKey with one argument opens the key read-only.
            using (var registryKey = hive.OpenSubKey(split < 0 ? string.Empty : key.Substring(split + 1).TrimEnd('\\')))
            {
                if (registryKey == null) return values;
                foreach (var name in registryKey.GetValueNames())
                    values[name] = registryKey.GetValue(name, string.Empty).ToString();
            }
            return values;
        }
    }
}
