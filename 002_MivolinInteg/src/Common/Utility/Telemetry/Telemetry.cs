using System.Collections.Generic;

namespace Mivolin.Common.Utility.Telemetry
{
    /// <summary>
    /// What a start request reports about the machine; ToString is the Telemetry header value.
    /// </summary>
    public class Telemetry
    {
        public Telemetry(List<string> dotNetFrameworkVersions, string runtime)
        {
            DotNetFrameworkVersions = dotNetFrameworkVersions;
            Runtime = runtime;
        }

        public List<string> DotNetFrameworkVersions { get; private set; }

        public string Runtime { get; private set; }

        /// <summary>
        /// e.g. "Dot-NET-Frameworks=2.0.50727-SP2,4.7.461808; Runtime=.NET Framework 4.8.4515.0".
        /// </summary>
        public override string ToString()
        {
            return string.Format("Dot-NET-Frameworks={0}; Runtime={1}", string.Join(",", DotNetFrameworkVersions.ToArray()), Runtime);
        }
    }
}
