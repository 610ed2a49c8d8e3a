using Mivolin.Integ.Domain.RequestManagers.Requests;

namespace Mivolin.Integ.Domain.Utilities.TelemetryFactory
{
    public interface ITelemetryFactory
    {
        /// <summary>
        /// The telemetry to send with the request, or null when none is due.
        /// </summary>
        Mivolin.Common.Utility.Telemetry.Telemetry CreateTelemetry(Request request);
    }
}
