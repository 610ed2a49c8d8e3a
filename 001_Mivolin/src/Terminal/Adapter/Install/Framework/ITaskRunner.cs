/*
 * Contract for running a list of ITask steps in one call.
 */
using System.Collections.Generic;

namespace Mivolin.Terminal.Adapter.Install.Framework
{
    public interface ITaskRunner
    {
        void RunTasks(IList<ITask> tasks);
    }
}
