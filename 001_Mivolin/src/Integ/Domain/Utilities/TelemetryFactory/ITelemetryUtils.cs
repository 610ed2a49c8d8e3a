/*
 * Lists the available .NET Framework versions; the second overload takes the registry path to look
 * under.
 */
using System.Collections.Generic;

namespace Mivolin.Integ.Domain.Utilities.TelemetryFactory
{
    public interface ITelemetryUtils
    {
        List<string> GetAvailableDotNetFrameworkVersions();
        List<string> GetAvailableDotNetFrameworkVersions(string registryPathForFrameworkVersions);
    }
}
