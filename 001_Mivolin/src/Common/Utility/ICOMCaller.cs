/*
 * Contract to call a named method, with one argument, on a COM program ID.
 */
namespace Mivolin.Common.Utility
{
    public interface ICOMCaller
    {
        void Call(string programID, string methodName, object argument);
    }
}
