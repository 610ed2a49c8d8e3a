/*
 * Describes the adapter's settings store as typed properties; members with only a getter can be
 * read but not changed through this interface. The updater tasks read IntegrationServerBaseURL,
 * MerchantID and TerminalID from it.
 */
using System.Collections.Generic;

namespace Mivolin.Integ.Domain.Utilities
{
    /// <summary>
    /// The settings store.
    /// </summary>
    public interface IMivolinConfigurationProvider
    {
        string PairingMode { get; set; }
        /// <summary>
        /// The updater tasks append paths such as "updates/version.txt" directly to this value, so
        /// it needs its trailing slash.
        /// </summary>
        string IntegrationServerBaseURL { get; set; }
        string IntegrationServerTerminalsURL { get; }
        string AfterpayGatewayBaseURL { get; set; }
        string MerchantID { get; set; }
        string TerminalID { get; set; }
        string TerminalKey { get; set; }
        string PosName { get; set; }
        string PrinterType { get; set; }
        string SharedMidTid { get; set; }
        /// <summary>
        /// Read-only here, unlike the single SharedMidTid, which can also be set.
        /// </summary>
        Dictionary<string, string> SharedMidTids { get; }
        string LastTransactionID { get; set; }
        string LastTransactionAmount { get; set; }
        string LastTransactionType { get; set; }
        string LastTransactionCashoutAmount { get; set; }
        string LastTransactionError { get; set; }
        string DefaultMerchantID { get; set; }
        string DefaultTerminalID { get; set; }
        string FullMivolinIntegrationServerUrl { get; }
        int MilliSecondsBetweenRetries { get; }
        int MilliSecondsToPauseOnError { get; }
        bool FileWatcherInterfaceEnabled { get; set; }
        string FileWatcherDirectory { get; set; }
        string InstallDirectory { get; }
        string FileWatcherFilePath { get; }
        string LogFileUploadUrl { get; set; }
        bool AfterpayEnabled { get; set; }
        long AfterpayEnabledRetryTime { get; set; }
        long TelemetryFrequencyInSeconds { get; }
        long TelemetryLastSendTimeInSeconds { get; set; }
    }
}
