/*
 * MivolinException whose Error has a fixed message asking for configuration to be run.
 */
namespace Mivolin.Integ.Domain
{
    public class MivolinConfigurationNotSetException : MivolinException
    {
        public MivolinConfigurationNotSetException()
            : base(new Error("The MID, TID and Terminal Key are not configured. Please run the Configuration process."))
        {
        }
    }
}
