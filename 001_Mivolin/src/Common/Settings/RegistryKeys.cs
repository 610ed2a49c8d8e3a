/*
 * Holds the full registry paths of the adapter's settings, the value names used under the
 * last-transaction key, and the production server base URLs. RegistryEditor splits a one-string
 * path at its last backslash: INTEGRATION_SERVER_URL becomes the key ending in "Terminal Adapter"
 * plus the value name "IntegrationServerURL".
 */
namespace Mivolin.Common.Settings
{
    /// <summary>
    /// Full registry paths. Where a setting is read with one string its last segment is the value
    /// name; LAST_TRANSACTION_DETAIL and SHARED_MID_AND_TIDS are keys.
    /// </summary>
    public static class RegistryKeys
    {
        /// <summary>
        /// Ends in a backslash so that each setting name can be appended directly.
        /// </summary>
        private const string ROOT = @"HKEY_CURRENT_USER\Software\Mivolin\Terminal Adapter\";

        public const string INTEGRATION_SERVER_URL = ROOT + "IntegrationServerURL";
        public const string AFTERPAY_GATEWAY_URL = ROOT + "AfterpayGatewayURL";
        public const string TERMINAL_KEY = ROOT + "TerminalKey";
        public const string POS_NAME = ROOT + "PosName";
        public const string PRINTER_TYPE = ROOT + "PrinterType";
        public const string MERCHANT_ID = ROOT + "MerchantID";
        public const string TERMINAL_ID = ROOT + "TerminalID";
        public const string LOGGING_FILE_UPLOAD_URL = ROOT + "LogFileUploadURL";
        public const string SHARED_MID_AND_TIDS = ROOT + "SharedMidTids";
        /// <summary>
        /// Splits into the subkey Updater and the value name LastRunTime.
        /// </summary>
        public const string UPDATE_LAST_RUN_TIME = ROOT + @"Updater\LastRunTime";

        public const string LAST_TRANSACTION_DETAIL = ROOT + "LastTransaction";
        /// <summary>
        /// These are bare value names, not full paths. They are read under LAST_TRANSACTION_DETAIL
        /// through the overloads that take a key and a name separately.
        /// </summary>
        public const string LAST_TRANSACTION_ID = "ID";
        public const string LAST_TRANSACTION_AMOUNT = "Amount";
        public const string LAST_TRANSACTION_TYPE = "Type";
        public const string LAST_TRANSACTION_CASHOUT_AMOUNT = "CashoutAmount";
        public const string LAST_TRANSACTION_ERROR = "Error";

        public static class FileWatcher
        {
            public const string FOLDER_PATH = ROOT + @"FileWatcher\FolderPath";
            /// <summary>
            /// Unlike FOLDER_PATH, this path lies outside the adapter's root.
            /// </summary>
            public const string ENABLED = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run";
        }
    }

    public static class IntegrationServers
    {
        /// <summary>
        /// The trailing slash matters wherever a relative path such as "updates/version.txt" is
        /// joined to a base URL by plain concatenation, as the updater tasks do.
        /// </summary>
        public const string PRODUCTION = "https://integration.mivolin.com.au/";
    }

    public static class AfterpayGatewayServers
    {
        public const string PRODUCTION = "https://afterpay.mivolin.com.au/";
    }
}
