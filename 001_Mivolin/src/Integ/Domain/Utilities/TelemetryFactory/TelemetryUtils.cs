/*
 * Lists installed .NET Framework versions by reading the local machine registry under a given
 * path, which defaults to the NDP setup key. Versions up to 4.0 come from subkeys whose names
 * start with v, and from their child keys when the v-key has no Version value of its own; entries
 * with a service pack installed get a -SP suffix. From 4.5 on, only the Release value under
 * v4\Full is read and mapped to one version label. That label is always appended last, so the list
 * is never empty.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Mivolin.Common.Utility.CompactFramework.Hacks;

namespace Mivolin.Integ.Domain.Utilities.TelemetryFactory
{
    public class TelemetryUtils : ITelemetryUtils
    {
        private const string DefaultBaseRegistryPathForFrameworkVersions = @"SOFTWARE\Microsoft\NET Framework Setup\NDP";

        // https://docs.microsoft.com/en-us/dotnet/framework/migration-guide/how-to-determine-which-versions-are-installed#version-421
        public List<string> GetAvailableDotNetFrameworkVersions()
        {
            return GetAvailableDotNetFrameworkVersions(DefaultBaseRegistryPathForFrameworkVersions);
        }

        public List<string> GetAvailableDotNetFrameworkVersions(string registryPathForFrameworkVersions)
        {
            List<string> versionList = GetFrameworkVersionNumbers4_0AndBelow(registryPathForFrameworkVersions);

            // From .NET Framework 4.5 onwards we can only verify the latest
            // version installed on the target machine.
            versionList.Add(GetFrameworkVersionNumbers4_5Onwards(registryPathForFrameworkVersions));

            return versionList;
        }

        private static List<string> GetFrameworkVersionNumbers4_0AndBelow(string registryPathForFrameworkVersions)
        {
            List<string> versionList = new List<string>();
            using RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(registryPathForFrameworkVersions);

            // A missing registry path gives an empty list rather than an error.
            if (registryKey != null)
            {
                foreach (string versionKeyName in registryKey.GetSubKeyNames())
                {
                    if (versionKeyName.StartsWith("v"))
                    {
                        using RegistryKey versionKey = registryKey.OpenSubKey(versionKeyName);
                        string version = (string)versionKey.GetValue("Version", "");
                        string serviceVersion = versionKey.GetValue("SP", "").ToString();
                        string install = versionKey.GetValue("Install", "").ToString();

                        // A Version with no Install value is added once; otherwise it is added
                        // only when installed with a service pack, and then without the uniqueness
                        // check. Example: Version 3.5.30729.4926, SP 1, Install 1 adds
                        // "3.5.30729.4926-SP1".
                        if (install == "" && IsVersionUniqueAndNotEmpty(version, versionList))
                        {
                            versionList.Add(version);
                        }
                        else
                        {
                            if (serviceVersion != "" && install == "1")
                            {
                                if(version == "")
                                {
                                    // With no Version value, the key name without its leading v is
                                    // used, so v2.0.50727 with SP 2 gives "2.0.50727-SP2".
                                    version = versionKeyName.Substring(1, versionKeyName.Length - 1);
                                }
                                versionList.Add(version + "-SP" + serviceVersion);
                            }
                        }

                        // A v-key without its own Version value is scanned one level deeper. Each
                        // child key is handled like the v-key above, but every addition needs a
                        // unique, non-empty version.
                        if (version == "")
                        {
                            foreach (string subKeyName in versionKey.GetSubKeyNames())
                            {
                                using RegistryKey subKey = versionKey.OpenSubKey(subKeyName);
                                version = (string)subKey.GetValue("Version", "");
                                if (version != "")
                                {
                                    // SP is read again only when the child has a Version;
                                    // otherwise the earlier value remains, but such a child cannot
                                    // be added anyway, because its version is empty.
                                    serviceVersion = subKey.GetValue("SP", "").ToString();
                                }
                                install = subKey.GetValue("Install", "").ToString();
                                if (install == "" && IsVersionUniqueAndNotEmpty(version, versionList))
                                {
                                    versionList.Add(version);
                                }
                                else
                                {
                                    if (install == "1" && IsVersionUniqueAndNotEmpty(version, versionList))
                                    {
                                        if(serviceVersion != "")
                                        {
                                            versionList.Add(version + "-SP" + serviceVersion);
                                        }
                                        else
                                        {
                                            versionList.Add(version);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return versionList;
        }

        private static bool IsVersionUniqueAndNotEmpty(string versionNumber, List<string> frameworkVersions)
        {
            // Uses exact string comparison, so "4.0.30319" and "4.0.30319-SP1" count as different
            // entries.
            return versionNumber != "" && !frameworkVersions.Contains(versionNumber);
        }

        private static string GetFrameworkVersionNumbers4_5Onwards(string registryPathForFrameworkVersions)
        {
            using RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey(registryPathForFrameworkVersions + @"\v4\Full\");

            // A missing v4\Full key and a missing Release value both give the same not-installed
            // label.
            if (ndpKey == null)
            {
                return "v4.5+ Not Installed";
            }

            // Reads Release as an int, with -1 as the missing marker; the thresholds are checked
            // from the highest down, so the first match wins.
            int releaseKey = (int)ndpKey.GetValue("Release", -1);

            if (releaseKey == -1)
            {
                return "v4.5+ Not Installed";
            }
            else
            {
                // Example: Release 394802 fails the 460798 test and matches the next one, giving
                // "4.6.2.394802"; the raw Release number always stays in the label.
                if (releaseKey >= 460798)
                {
                    return "4.7." + releaseKey;
                }
                if (releaseKey >= 394802)
                {
                    return "4.6.2." + releaseKey;
                }
                if (releaseKey >= 394254)
                {
                    return "4.6.1." + releaseKey;
                }
                if (releaseKey >= 393295)
                {
                    return "4.6." + releaseKey;
                }
                if (releaseKey >= 379893)
                {
                    return "4.5.2." + releaseKey;
                }
                if (releaseKey >= 378675)
                {
                    return "4.5.1." + releaseKey;
                }
                if (releaseKey >= 378389)
                {
                    return "4.5." + releaseKey;
                }
            }

            // Reached for a Release below 378389, e.g. 300000 gives "Unknown.300000".
            return "Unknown." + releaseKey;
        }
    }
}
