/*
 * Exposes typed application settings over an abstract key/value store. Subclasses supply two get
 * and two set primitives, and each property maps itself to a registry key name and a default.
 * Single-key properties use the two-argument primitives, while last-transaction details and the
 * FileWatcher flag use a key plus a value name. URL properties always end in a slash, and some
 * values are built from others, such as the FileWatcher executable path from the install
 * directory. Retry and pause delays are fixed constants, not stored settings.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Mivolin.Common.IO;
using Mivolin.Common.Settings;
using Mivolin.Common.Utility;
using Mivolin.Common.Utility.CompactFramework.Hacks;

namespace Mivolin.Integ.Domain.Utilities
{
    [ExcludeFromCodeCoverage]
    public abstract class RegistryConfigProviderBase
	{
	    private string[] settingsFileLines = null;

		#region Abstract Methods
		protected abstract string GetConfigValue(string key, string defaultValue);
		protected abstract string GetConfigValue(string key, string valueName, string defaultValue);
        protected abstract void SetConfigValue(string key, string value);
		protected abstract void SetConfigValue(string key, string valueName, string value);
		#endregion

		#region Properties
		public string IntegrationServerBaseURL
		{
			// Falls back to the production server when unset; ensureTrailingSlash lets callers
			// append paths, as IntegrationServerTerminalsURL does.
			get { return ensureTrailingSlash(GetConfigValue(RegistryKeys.INTEGRATION_SERVER_URL, IntegrationServers.PRODUCTION)); }
			set { SetConfigValue(RegistryKeys.INTEGRATION_SERVER_URL, value); }
		}

        public string IntegrationServerTerminalsURL
        {
            // Relies on the base URL's trailing slash: a stored "host/api" becomes
            // "host/api/terminals".
            get { return String.Format("{0}terminals", IntegrationServerBaseURL); }
        }

		public string AfterpayGatewayBaseURL
		{
			get { return ensureTrailingSlash(GetConfigValue(RegistryKeys.AFTERPAY_GATEWAY_URL, AfterpayGatewayServers.PRODUCTION)); }
			set { SetConfigValue(RegistryKeys.AFTERPAY_GATEWAY_URL, value); }
		}

		public string TerminalKey
		{
			// Like the other plain string settings, this reads through the private one-argument
			// GetConfigValue, so an unset key gives the empty-string default.
			get { return GetConfigValue(RegistryKeys.TERMINAL_KEY); }
			set { SetConfigValue(RegistryKeys.TERMINAL_KEY, value); }
		}

		public string PosName
		{
			get { return GetConfigValue(RegistryKeys.POS_NAME); }
			set { SetConfigValue(RegistryKeys.POS_NAME, value); }
		}

		public string PrinterType
		{
			get { return GetConfigValue(RegistryKeys.PRINTER_TYPE); }
			set { SetConfigValue(RegistryKeys.PRINTER_TYPE, value); }
		}

		public string DefaultMerchantID
		{
			get { return GetConfigValue(RegistryKeys.MERCHANT_ID); }
			set { SetConfigValue(RegistryKeys.MERCHANT_ID, value); }
		}

		public string DefaultTerminalID
		{
			get { return GetConfigValue(RegistryKeys.TERMINAL_ID); }
			set { SetConfigValue(RegistryKeys.TERMINAL_ID, value); }
		}

		public string LogFileUploadUrl
		{
			get { return GetConfigValue(RegistryKeys.LOGGING_FILE_UPLOAD_URL); }
            set { SetConfigValue(RegistryKeys.LOGGING_FILE_UPLOAD_URL, value); }
		}

        #region Last Transaction Detail
        public string LastTransactionID
        {
            get { return GetConfigValue(RegistryKeys.LAST_TRANSACTION_DETAIL, RegistryKeys.LAST_TRANSACTION_ID, string.Empty); }
            // Null or empty values are ignored, so these last-transaction setters cannot clear a
            // stored value; only LastTransactionError below writes in every case.
            set { if (!string.IsNullOrEmpty(value)) SetConfigValue(RegistryKeys.LAST_TRANSACTION_DETAIL, RegistryKeys.LAST_TRANSACTION_ID, value); }
        }

        public string LastTransactionAmount
        {
            get { return GetConfigValue(RegistryKeys.LAST_TRANSACTION_DETAIL, RegistryKeys.LAST_TRANSACTION_AMOUNT, string.Empty); }
            set { if (!string.IsNullOrEmpty(value)) SetConfigValue(RegistryKeys.LAST_TRANSACTION_DETAIL, RegistryKeys.LAST_TRANSACTION_AMOUNT, value); }
        }

        public string LastTransactionType
        {
            get { return GetConfigValue(RegistryKeys.LAST_TRANSACTION_DETAIL, RegistryKeys.LAST_TRANSACTION_TYPE, string.Empty); }
            set { if (!string.IsNullOrEmpty(value)) SetConfigValue(RegistryKeys.LAST_TRANSACTION_DETAIL, RegistryKeys.LAST_TRANSACTION_TYPE, value); }
        }

        public string LastTransactionCashoutAmount
        {
            get { return GetConfigValue(RegistryKeys.LAST_TRANSACTION_DETAIL, RegistryKeys.LAST_TRANSACTION_CASHOUT_AMOUNT, string.Empty); }
            set { if (!string.IsNullOrEmpty(value)) SetConfigValue(RegistryKeys.LAST_TRANSACTION_DETAIL, RegistryKeys.LAST_TRANSACTION_CASHOUT_AMOUNT, value); }
        }

        public string LastTransactionError
        {
            get { return GetConfigValue(RegistryKeys.LAST_TRANSACTION_DETAIL, RegistryKeys.LAST_TRANSACTION_ERROR, string.Empty); }
            // Written even when null or empty, so an earlier error can be replaced by an empty
            // value.
            set { SetConfigValue(RegistryKeys.LAST_TRANSACTION_DETAIL, RegistryKeys.LAST_TRANSACTION_ERROR, value); }
        }
        #endregion

        public int MilliSecondsBetweenRetries
        {
            get { return 2500; }
        }

		public int MilliSecondsToPauseOnError
		{
			get { return 3000; }
		}

		public string FileWatcherDirectory
		{
			get
			{
				string systemDrive = Environment.GetEnvironmentVariable("SystemDrive");
				// The default folder is on the system drive: Mivolin and FileWatcher appended to
				// SystemDrive, joined by Dir.Sep.
				return GetConfigValue(RegistryKeys.FileWatcher.FOLDER_PATH, systemDrive + Dir.Sep + "Mivolin" + Dir.Sep + "FileWatcher");
			}
            set { SetConfigValue(RegistryKeys.FileWatcher.FOLDER_PATH, value); }
		}

		public string InstallDirectory
		{
			// Uses a full HKEY_LOCAL_MACHINE path as the key and the value name InstallDir, with
			// empty as the default.
			get { return GetConfigValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Mivolin\", "InstallDir", string.Empty); }
		}

		public string FileWatcherFilePath
		{
			// No separator goes between InstallDirectory and "FileWatcher", so the stored install
			// directory must end with one to form a valid path; an empty install directory gives a
			// relative path.
			get { return String.Format("{0}FileWatcher{1}{2}", InstallDirectory, Dir.Sep, FileNames.FILE_WATCHER); }
		}

		public bool FileWatcherInterfaceEnabled
		{
			get
			{
				try
				{
					// Enabled means the named value under the FileWatcher ENABLED key is
					// non-empty; any exception while reading counts as disabled.
					return !string.IsNullOrEmpty(GetConfigValue(RegistryKeys.FileWatcher.ENABLED, "Mivolin Terminal Adapter - FileWatcher Interface", string.Empty));
				}
				catch (Exception)
				{
					return false;
				}
			}
			set
			{
				// Enabling stores the FileWatcher executable path in that value; disabling writes
				// an empty string rather than removing it, which the getter reads as off.
				if (value)
					SetConfigValue(RegistryKeys.FileWatcher.ENABLED, "Mivolin Terminal Adapter - FileWatcher Interface", FileWatcherFilePath);
				else
					SetConfigValue(RegistryKeys.FileWatcher.ENABLED, "Mivolin Terminal Adapter - FileWatcher Interface", string.Empty);
			}
		}
		#endregion

		#region Private Methods
		private string GetConfigValue(string key)
		{
			return GetConfigValue(key, string.Empty);
		}

		private string ensureTrailingSlash(string url)
		{
			// Appends a slash only when it is missing: "a/" stays "a/" and "a" becomes "a/".
			return url.EndsWith("/") ? url : url + "/";
		}
        #endregion
	}
}
