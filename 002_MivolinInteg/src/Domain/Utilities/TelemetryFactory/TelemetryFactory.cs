using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Mivolin.Integ.Domain.RequestManagers.Requests;

namespace Mivolin.Integ.Domain.Utilities.TelemetryFactory
{
    /// <summary>
    /// Telemetry is due once TelemetryFrequencyInSeconds have passed since the last send; creating
    /// it records the time as the last send.
    /// </summary>
    public class TelemetryFactory : ITelemetryFactory
    {
        private readonly IMivolinConfigurationProvider _config;
        private readonly ITelemetryUtils _telemetryUtils;

        public TelemetryFactory(IMivolinConfigurationProvider config, ITelemetryUtils telemetryUtils)
        {
            _config = config;
            _telemetryUtils = telemetryUtils;
        }

        public Mivolin.Common.Utility.Telemetry.Telemetry CreateTelemetry(Request request)
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            if (now - _config.TelemetryLastSendTimeInSeconds < _config.TelemetryFrequencyInSeconds)
                return null;

            List<string> versions;
            try
            {
                versions = _telemetryUtils.GetAvailableDotNetFrameworkVersions();
            }
            catch (Exception)
            {
                // A registry read failure must not stop the transaction.
                versions = new List<string> { "Error" };
            }
            _config.TelemetryLastSendTimeInSeconds = now;
            return new Mivolin.Common.Utility.Telemetry.Telemetry(versions, RuntimeInformation.FrameworkDescription);
        }
    }
}
