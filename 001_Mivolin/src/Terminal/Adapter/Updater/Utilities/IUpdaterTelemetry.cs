/*
 * Builds the telemetry headers the updater adds to its downloads.
 */
using System.Collections.Specialized;

namespace Mivolin.Terminal.Adapter.Updater.Utilities
{
    public interface IUpdaterTelemetry
    {
        NameValueCollection CreateTelemetryHeaders();
    }
}
