/*
 * Merges two configuration stores, an XML-backed provider and a registry-backed provider, behind
 * one configuration interface. The XML store's pairing mode decides which store answers the values
 * kept in both: machine-based pairing reads the XML side, any other mode reads the registry side,
 * and the setters for those values write to both stores. Other values live in only one store and
 * pass straight through to it. Merchant and terminal IDs can be overridden in memory for this
 * instance and otherwise fall back to the pairing-dependent defaults. The full integration server
 * URL is assembled from the terminals URL and those two IDs.
 */
using System.Collections.Generic;

namespace Mivolin.Integ.Domain.Utilities
{
    public class ConfigProviderImpl : IMivolinConfigurationProvider
    {
        /// <summary>
        /// In-memory overrides held only by this instance; while null or empty, MerchantID and
        /// TerminalID return the defaults from the active store.
        /// </summary>
        private string _merchantID = string.Empty;
        private string _terminalID = string.Empty;

        /// <summary>
        /// Both stores are created by this class rather than passed in, and the XML one also holds
        /// the pairing mode that routes each dual-store read.
        /// </summary>
        private readonly XmlConfigProvider xmlCfgProvider = new XmlConfigProvider();
        private readonly RegistryConfigProvider regCfgProvider = new RegistryConfigProvider();

        public string PairingMode
        {
            get
            {
                // Reports the normalized mode: any stored value other than exactly "MachineBased",
                // including null or a different letter case, reads back as "UserBased".
                return IsMachinePairing() ? "MachineBased" : "UserBased";
            }
            set
            {
                // Normalizes before storing, so only the two known strings reach the XML store
                // through this setter; null or a misspelling is stored as "UserBased".
                this.xmlCfgProvider.PairingMode = value == "MachineBased"
                                                      ? "MachineBased"
                                                      : "UserBased";
            }
        }

        public string IntegrationServerBaseURL
        {
            get
            {
                return this.regCfgProvider.IntegrationServerBaseURL;
            }
            set
            {
                this.regCfgProvider.IntegrationServerBaseURL = value;
            }
        }

        public string IntegrationServerTerminalsURL
        {
            get
            {
                return this.regCfgProvider.IntegrationServerTerminalsURL;
            }
        }

        public string AfterpayGatewayBaseURL
        {
            get
            {
                return this.regCfgProvider.AfterpayGatewayBaseURL;
            }
            set
            {
                this.regCfgProvider.AfterpayGatewayBaseURL = value;
            }
        }

        public string MerchantID
        {
            get
            {
                // Example: with no override and machine pairing active, this returns the XML
                // store's default merchant ID; after MerchantID is set to "M1" it returns "M1"
                // until it is set back to null or empty.
                return string.IsNullOrEmpty(_merchantID) ? DefaultMerchantID : _merchantID;
            }
            set
            {
                _merchantID = value;
            }
        }

        public string TerminalID
        {
            get
            {
                return string.IsNullOrEmpty(_terminalID) ? DefaultTerminalID : _terminalID;
            }
            set
            {
                _terminalID = value;
            }
        }

        public string TerminalKey
        {
            get
            {
                // Reads come from the one store chosen by pairing mode, but the setter updates
                // both, so a key written in user mode is still found after switching to machine
                // mode.
                return IsMachinePairing() ? this.xmlCfgProvider.TerminalKey : this.regCfgProvider.TerminalKey;
            }
            set
            {
                this.xmlCfgProvider.TerminalKey = value;
                this.regCfgProvider.TerminalKey = value;
            }
        }

        public string PosName
        {
            get
            {
                return IsMachinePairing() ? this.xmlCfgProvider.PosName : this.regCfgProvider.PosName;
            }
            set
            {
                this.xmlCfgProvider.PosName = value;
                this.regCfgProvider.PosName = value;
            }
        }

        public string PrinterType
        {
            get
            {
                return IsMachinePairing() ? this.xmlCfgProvider.PrinterType : this.regCfgProvider.PrinterType;
            }
            set
            {
                this.regCfgProvider.PrinterType = value;
                this.xmlCfgProvider.PrinterType = value;
            }
        }

        /// <summary>
        /// Shared MID/TID values exist only in the XML store and ignore pairing mode.
        /// </summary>
        public string SharedMidTid
        {
            get
            {
                return this.xmlCfgProvider.SharedMidTid;
            }
            set
            {
                this.xmlCfgProvider.SharedMidTid = value;
            }
        }


        public Dictionary<string, string> SharedMidTids
        {
            get
            {
                return xmlCfgProvider.SharedMidTids;
            }
        }

        /// <summary>
        /// The last-transaction values, retry timings, file-watcher settings, install directory and
        /// log upload URL are registry-only and do not depend on pairing mode.
        /// </summary>
        public string LastTransactionID
        {
            get
            {
                return this.regCfgProvider.LastTransactionID;
            }
            set
            {
                this.regCfgProvider.LastTransactionID = value;
            }
        }

        public string LastTransactionAmount
        {
            get
            {
                return this.regCfgProvider.LastTransactionAmount;
            }
            set
            {
                this.regCfgProvider.LastTransactionAmount = value;
            }
        }

        public string LastTransactionType
        {
            get
            {
                return this.regCfgProvider.LastTransactionType;
            }
            set
            {
                this.regCfgProvider.LastTransactionType = value;
            }
        }

        public string LastTransactionCashoutAmount
        {
            get
            {
                return this.regCfgProvider.LastTransactionCashoutAmount;
            }
            set
            {
                this.regCfgProvider.LastTransactionCashoutAmount = value;
            }
        }

        public string LastTransactionError
        {
            get
            {
                return this.regCfgProvider.LastTransactionError;
            }
            set
            {
                this.regCfgProvider.LastTransactionError = value;
            }
        }

        /// <summary>
        /// These defaults are what MerchantID and TerminalID fall back to, so switching pairing
        /// mode can change the IDs reported even with no override set.
        /// </summary>
        public string DefaultMerchantID
        {
            get
            {
                return IsMachinePairing() ? this.xmlCfgProvider.DefaultMerchantID : this.regCfgProvider.DefaultMerchantID;
            }
            set
            {
                this.xmlCfgProvider.DefaultMerchantID = value;
                this.regCfgProvider.DefaultMerchantID = value;
            }
        }

        public string DefaultTerminalID
        {
            get
            {
                return IsMachinePairing() ? this.xmlCfgProvider.DefaultTerminalID : this.regCfgProvider.DefaultTerminalID;
            }
            set
            {
                this.xmlCfgProvider.DefaultTerminalID = value;
                this.regCfgProvider.DefaultTerminalID = value;
            }
        }

        public string FullMivolinIntegrationServerUrl
        {
            get
            {
                // Because MerchantID and TerminalID fall back to the defaults, this throws only
                // when the terminals URL is empty or an ID's override and default are both empty.
                if (IsConfigSetProperly())
                {
                    // Example: terminals URL "base/terminals", merchant "M1" and terminal "T7"
                    // give "base/terminals/M1/T7/", always ending in a slash, with no check for a
                    // slash already ending the URL.
                    return string.Format("{0}/{1}/{2}/", IntegrationServerTerminalsURL, MerchantID, TerminalID);
                }
                else
                    throw new MivolinConfigurationNotSetException();
            }
        }

        public int MilliSecondsBetweenRetries
        {
            get
            {
                return this.regCfgProvider.MilliSecondsBetweenRetries;
            }
        }

        public int MilliSecondsToPauseOnError
        {
            get
            {
                return this.regCfgProvider.MilliSecondsToPauseOnError;
            }
        }

        public bool FileWatcherInterfaceEnabled
        {
            get
            {
                return this.regCfgProvider.FileWatcherInterfaceEnabled;
            }
            set
            {
                this.regCfgProvider.FileWatcherInterfaceEnabled = value;
            }
        }

        public string FileWatcherDirectory
        {
            get
            {
                return this.regCfgProvider.FileWatcherDirectory;
            }
            set
            {
                this.regCfgProvider.FileWatcherDirectory = value;
            }
        }

        

        public string InstallDirectory
        {
            get
            {
                return this.regCfgProvider.InstallDirectory;
            }
        }

        public string FileWatcherFilePath
        {
            get
            {
                return this.regCfgProvider.FileWatcherFilePath;
            }
        }

        public string LogFileUploadUrl
        {
            get
            {
                return this.regCfgProvider.LogFileUploadUrl;
            }
            set
            {
                this.regCfgProvider.LogFileUploadUrl = value;
            }
        }

        /// <summary>
        /// The Afterpay switch, its retry time and the telemetry values come only from the XML
        /// store.
        /// </summary>
        public bool AfterpayEnabled
        {
            get
            {
                return this.xmlCfgProvider.AfterpayEnabled;
            }
            set
            {
                this.xmlCfgProvider.AfterpayEnabled = value;
            }
        }

        public long AfterpayEnabledRetryTime
        {
            get
            {
                return this.xmlCfgProvider.AfterpayEnabledRetryTime;
            }
            set
            {
                this.xmlCfgProvider.AfterpayEnabledRetryTime = value;
            }
        }

        private long _telemetryFrequencyInSeconds;
        public long TelemetryFrequencyInSeconds
        {
            get
            {
                return this.xmlCfgProvider.TelemetryFrequencyInSeconds;
            }
        }

        private long _telemetryLastSendTimeInSeconds;
        public long TelemetryLastSendTimeInSeconds
        {
            get
            {
                return this.xmlCfgProvider.TelemetryLastSendTimeInSeconds;
            }
            set
            {
                this.xmlCfgProvider.TelemetryLastSendTimeInSeconds = value;
            }
        }

        private bool IsMachinePairing()
        {
            // Exact, case-sensitive comparison against the raw XML value; this is the single
            // switch behind every dual-store read.
            return "MachineBased" == xmlCfgProvider.PairingMode;
        }

        private bool IsConfigSetProperly()
        {
            // Each getter here is evaluated afresh, so a pairing-mode change between calls can
            // change which defaults are tested.
            return !string.IsNullOrEmpty(IntegrationServerTerminalsURL) && !string.IsNullOrEmpty(TerminalID) && !string.IsNullOrEmpty(MerchantID);
        }
    }
}
