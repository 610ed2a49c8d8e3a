/*
 * Tests the adapter's configuration stores, error text and telemetry headers. The XML file and the
 * registry are real shared stores, so a value written through one provider object is read back by
 * a fresh one. The tests reset the pairing mode and delete the config file so that later tests
 * start from defaults.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using Mivolin.Common.Utility;
using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Integ.Domain.Utilities.TelemetryFactory;
using Mivolin.Terminal.Adapter.Updater.Utilities;
using Xunit;

namespace Mivolin.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void MachinePairingReadsTheXmlStoreAndUserPairingTheRegistry()
        {
            // A pairing mode other than the two known ones reads back as "UserBased".
            var config = new ConfigProviderImpl { PairingMode = "anything" };
            Assert.Equal("UserBased", config.PairingMode);
            // The two stores hold different keys, so the combined provider's answer shows which
            // store it read. Under user pairing it reads the registry, and under machine pairing
            // it reads the XML file.
            new RegistryConfigProvider().TerminalKey = "REGISTRY";
            new XmlConfigProvider().TerminalKey = "XML";
            Assert.Equal("REGISTRY", new ConfigProviderImpl().TerminalKey);
            new ConfigProviderImpl().PairingMode = "MachineBased";
            Assert.Equal("XML", new ConfigProviderImpl().TerminalKey);
            // Puts the shared setting back to user pairing so that other tests do not read from
            // the XML file.
            new ConfigProviderImpl().PairingMode = "UserBased";
        }

        [Fact]
        public void XmlStoreHasDefaultsAndRoundTripsThroughTheFile()
        {
            // Deleting the XML store first makes the provider fall back to its built-in defaults.
            var file = Path.Combine(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Mivolin"), "config.xml");
            if (File.Exists(file)) File.Delete(file);
            var empty = new XmlConfigProvider();
            Assert.Equal("UserBased", empty.PairingMode);
            Assert.False(empty.AfterpayEnabled);
            Assert.Equal(-1L, empty.AfterpayEnabledRetryTime);
            Assert.Equal(86400L, empty.TelemetryFrequencyInSeconds);

            empty.AfterpayEnabled = true;
            empty.DefaultMerchantID = "M9";
            empty.SharedMidTid = "M9,T9";
            // Each setter writes through to the file, so a new provider sees the values without an
            // explicit save.
            var read = new XmlConfigProvider();
            Assert.True(read.AfterpayEnabled);
            Assert.Equal("M9", read.DefaultMerchantID);
            Assert.Equal("M9,T9", read.SharedMidTid);

            // An unclosed document cannot be parsed, and the provider is expected to answer with
            // an empty string instead of throwing.
            File.WriteAllText(file, "<config><pairing>");
            Assert.Equal(string.Empty, new XmlConfigProvider().DefaultMerchantID);
            File.Delete(file);
        }

        [Fact]
        public void RegistryStoreAddsTheTrailingSlashAndKeepsLastTransactionDetails()
        {
            // The setter appends a missing trailing slash, and the terminals URL is the stored
            // base followed by "terminals".
            var registry = new RegistryConfigProvider { IntegrationServerBaseURL = "http://127.0.0.1:1/api" };
            Assert.Equal("http://127.0.0.1:1/api/", registry.IntegrationServerBaseURL);
            Assert.Equal("http://127.0.0.1:1/api/terminals", registry.IntegrationServerTerminalsURL);

            // An empty transaction ID leaves the previous ID in place, but an empty error does
            // clear the last error.
            registry.LastTransactionID = "T-1";
            registry.LastTransactionID = string.Empty;
            Assert.Equal("T-1", registry.LastTransactionID);
            registry.LastTransactionError = "failed";
            registry.LastTransactionError = string.Empty;
            Assert.Equal(string.Empty, registry.LastTransactionError);
        }

        /// <summary>
        /// The HTTP status takes priority over the web status, so 404 with ConnectFailure reports
        /// "(404).". With neither set, the bare message is returned.
        /// </summary>
        [Theory]
        [InlineData(0, WebExceptionStatus.Success, "Failed")]
        [InlineData(404, WebExceptionStatus.ConnectFailure, "Failed (404).")]
        [InlineData(0, WebExceptionStatus.ConnectFailure, "Failed (ConnectFailure).")]
        public void ErrorMessageNamesTheStatus(int httpStatus, WebExceptionStatus webStatus, string expected)
        {
            var error = new Error("Failed", webStatus) { HttpStatusCode = (HttpStatusCode)httpStatus };
            Assert.Equal(expected, error.ErrorMessage);
        }

        /// <summary>
        /// Reads return the caller's default and writes are dropped. Only GetRegistryValues exposes
        /// data, through the Values map that the test fills.
        /// </summary>
        private class FakeRegistry : IRegistryEditor
        {
            public Dictionary<string, string> Values = new Dictionary<string, string>();
            public string GetRegistryValueOrDefault(string path, string defaultValue) { return defaultValue; }
            public string GetRegistryValue(string key, string valueName, string defaultValue) { return defaultValue; }
            public void SetRegistryValue(string path, string value) { }
            public void SetRegistryValue(string key, string valueName, string value) { }
            public Dictionary<string, string> GetRegistryValues(string key) { return Values; }
        }

        /// <summary>
        /// Both lookups throw, so the frameworks header is expected to read "Error" rather than let
        /// the exception escape.
        /// </summary>
        private class FailingTelemetryUtils : ITelemetryUtils
        {
            public List<string> GetAvailableDotNetFrameworkVersions() { throw new IOException(); }
            public List<string> GetAvailableDotNetFrameworkVersions(string path) { throw new IOException(); }
        }

        [Fact]
        public void TelemetryHeadersJoinSharedMidTidsAndFallBack()
        {
            var registry = new FakeRegistry();
            var config = new ConfigProviderImpl { MerchantID = "M0", TerminalID = "T0" };
            var telemetry = new UpdaterTelemetry(config, registry, new FailingTelemetryUtils(), NullLogger.Instance);
            NameValueCollection headers = telemetry.CreateTelemetryHeaders();
            Assert.Equal("M0", headers["Mivolin-Mid"]);
            Assert.Equal("Error", headers["Dot-NET-Frameworks"]);

            // Each value is split on commas. "M1,T1" gives M1 and T1, "no comma" is skipped, and
            // "M2,T2,extra" gives its first two fields, which produces "M1,M2" and "T1,T2".
            registry.Values["a"] = "M1,T1";
            registry.Values["b"] = "no comma";
            registry.Values["c"] = "M2,T2,extra";
            headers = telemetry.CreateTelemetryHeaders();
            Assert.Equal("M1,M2", headers["Mivolin-Mid"]);
            Assert.Equal("T1,T2", headers["Mivolin-Tid"]);
        }
    }
}
