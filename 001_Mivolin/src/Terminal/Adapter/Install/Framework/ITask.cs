using System.Collections.Generic;

namespace Mivolin.Terminal.Adapter.Install.Framework
{
    /// <summary>
    /// One step of a run; Values are shared by all tasks of the run.
    /// </summary>
    public interface ITask
    {
        IDictionary<string, string> Values { get; set; }
        TaskResult Execute();
        void CleanUp();
    }
}
