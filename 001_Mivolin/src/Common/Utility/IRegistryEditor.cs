using System.Collections.Generic;

namespace Mivolin.Common.Utility
{
    /// <summary>
    /// Reads and writes registry values. A single path names its value in its last segment.
    /// </summary>
    public interface IRegistryEditor
    {
        string GetRegistryValueOrDefault(string path, string defaultValue);
        string GetRegistryValue(string key, string valueName, string defaultValue);
        void SetRegistryValue(string path, string value);
        void SetRegistryValue(string key, string valueName, string value);
        Dictionary<string, string> GetRegistryValues(string key);
    }
}
