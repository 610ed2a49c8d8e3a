/*
 * The outcomes a task can report: success, warning, error or stop.
 */
namespace Mivolin.Terminal.Adapter.Install.Framework
{
    public enum TaskResultType
    {
        Success,
        Warning,
        Error,
        Stop
    }
}
