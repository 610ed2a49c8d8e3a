/*
 * Builds the HTTP header set the updater sends with telemetry: merchant IDs, terminal IDs, the CLR
 * version and the installed .NET Framework versions. Each header group is built in its own try
 * block, so a failure in one writes "Error" for that group while the others are still filled.
 * MID/TID pairs come from the shared list in configuration, then from the registry if that list is
 * empty, falling back to the single configured merchant and terminal IDs when neither source has
 * pairs or none of the pairs is usable.
 */
using System;
using System.Collections.Specialized;
using Mivolin.Common.Settings;
using Mivolin.Common.Utility;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Integ.Domain.Utilities.TelemetryFactory;
using System.Collections.Generic;
using log4net;

namespace Mivolin.Terminal.Adapter.Updater.Utilities
{
    public class UpdaterTelemetry : IUpdaterTelemetry
    {
        private readonly IMivolinConfigurationProvider config;
        private readonly IRegistryEditor registryEditor;
        private readonly ITelemetryUtils telemetryUtils;
        private readonly ILog logger;

        public UpdaterTelemetry(IMivolinConfigurationProvider config, IRegistryEditor registryEditor, ITelemetryUtils telemetryUtils, ILog logger)
        {
            this.config = config;
            this.registryEditor = registryEditor;
            this.telemetryUtils = telemetryUtils;
            this.logger = logger;
        }

        public NameValueCollection CreateTelemetryHeaders()
        {
            var telemetryHeaders = new NameValueCollection();
            AddMidTidHeaders(telemetryHeaders);
            try
            {
                telemetryHeaders.Add("CLR-Version", Environment.Version.ToString());
            }
            catch (Exception e)
            {
                logger.Info("Could not create updater telemetry headers for CLR", e);
                telemetryHeaders.Add("CLR-Version", "Error");
            }
            try
            {
                // Versions are joined with commas in the order the utility returns them.
                telemetryHeaders.Add("Dot-NET-Frameworks", String.Join(",", telemetryUtils.GetAvailableDotNetFrameworkVersions().ToArray()));
            }
            catch (Exception e)
            {
                logger.Info("Could not create updater telemetry headers for .NETFramework versions", e);
                telemetryHeaders.Add("Dot-NET-Frameworks", "Error");
            }

            return telemetryHeaders;
        }

        private void AddMidTidHeaders(NameValueCollection telemetryHeaders)
        {
            try
            {
                var sharedMidTids = config.SharedMidTids;
                 
                // A null or empty shared list from configuration falls back to the registry's
                // shared MID/TID values.
                if(sharedMidTids == null || sharedMidTids.Count == 0)
                {
                    sharedMidTids = registryEditor.GetRegistryValues(RegistryKeys.SHARED_MID_AND_TIDS);
                }   

                if(sharedMidTids == null || sharedMidTids.Count == 0)
                {
                    // With no shared pairs at all, the single configured IDs are sent unchanged,
                    // with no trailing-comma handling.
                    telemetryHeaders.Add("Mivolin-Mid", config.MerchantID);
                    telemetryHeaders.Add("Mivolin-Tid", config.TerminalID);       
                }
                else 
                {
                    String join_mid = "";
                    String join_tid = "";

                    // Each value is "mid,tid"; entries without a comma are skipped. Example:
                    // "M1,T1" and "M2,T2" give Mivolin-Mid "M1,M2" and Mivolin-Tid "T1,T2".
                    // Anything after a second comma is dropped.
                    foreach (KeyValuePair<string,string> data in sharedMidTids)
                    {
                        // A null value makes Trim throw, which the outer catch turns into "Error"
                        // for both headers.
                        String val = data.Value.Trim();
                        if (val.Length > 0 && val.Contains(","))
                        {
                            join_mid = join_mid + val.Split(',')[0] + ",";
                            join_tid = join_tid +  val.Split(',')[1] + ",";
                        }  
                    }

                    // If no entry held a comma, the configured single IDs are used, given a
                    // trailing comma so the trimming below treats both paths alike.
                    if (join_mid == "" || join_tid == "")
                    {
                        join_mid = config.MerchantID + ",";
                        join_tid = config.TerminalID + ",";
                    }

                    // Removes the final trailing comma, e.g. "M1,M2," becomes "M1,M2".
                    telemetryHeaders.Add("Mivolin-Mid", join_mid.Substring(0, join_mid.Length-1));
                    telemetryHeaders.Add("Mivolin-Tid",join_tid.Substring(0, join_tid.Length-1));        
                }
            } 
            catch (Exception e)
            {
                // Any failure while reading or parsing the pairs sends "Error" for both headers
                // instead of partial IDs.
                logger.Info("Could not create updater telemetry headers for Mid/Tid", e);
                telemetryHeaders.Add("Mivolin-Mid", "Error");
                telemetryHeaders.Add("Mivolin-Tid", "Error");
            }
        }
    }
}
