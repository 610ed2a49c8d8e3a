using Microsoft.VisualBasic;

namespace Mivolin.Common.Utility
{
    /// <summary>
    /// Late-bound COM call by ProgID; Interaction.CreateObject also finds a loaded .NET class with a
    /// matching [ProgId] under Mono, where Type.GetTypeFromProgID throws.
    /// </summary>
    public class COMCaller : ICOMCaller
    {
        public void Call(string programID, string methodName, object argument)
        {
            var comObject = Interaction.CreateObject(programID);
            Interaction.CallByName(comObject, methodName, CallType.Method, argument);
        }
    }
}
