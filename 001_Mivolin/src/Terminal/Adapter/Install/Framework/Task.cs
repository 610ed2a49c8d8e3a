/*
 * Gives each installer or updater step a shared string dictionary, factory methods for the four
 * result kinds, and a log4net logger. Subclasses implement Execute and may override CleanUp.
 * Warning and Stop log their message at info level; Error and HandleTaskException log at error
 * level.
 */
using System;
using System.Collections.Generic;
using log4net;
using Mivolin.Common.Utility;

namespace Mivolin.Terminal.Adapter.Install.Framework
{
    /// <summary>
    /// Base of every task: the shared values, the results and logging.
    /// </summary>
    public abstract class Task : ITask
    {
        /// <summary>
        /// Starts as an empty dictionary owned by this task; the setter lets a caller substitute
        /// another dictionary, so several tasks can share one.
        /// </summary>
        private IDictionary<string, string> _values = new Dictionary<string, string>();
        /// <summary>
        /// Each task holds its own field, but LogProvider configures logging only once per process.
        /// </summary>
        private readonly ILog _logger = new LogProvider().Logger;

        public IDictionary<string, string> Values
        {
            get { return _values; }
            set { _values = value; }
        }

        public abstract TaskResult Execute();

        public virtual void CleanUp()
        {
        }

        protected TaskResult Success()
        {
            return new TaskResult(TaskResultType.Success);
        }

        protected TaskResult Warning(string message)
        {
            Log(message);
            return new TaskResult(TaskResultType.Warning, message);
        }

        protected TaskResult Error(string message)
        {
            _logger.Error(message);
            return new TaskResult(TaskResultType.Error, message);
        }

        protected TaskResult Stop(string message)
        {
            Log(message);
            return new TaskResult(TaskResultType.Stop, message);
        }

        protected void Log(string message)
        {
            _logger.Info(message);
        }

        /// <summary>
        /// Logs the exception and turns it into an error result that names its message.
        /// </summary>
        protected TaskResult HandleTaskException(string message, Exception e)
        {
            _logger.Error(message, e);
            // The two texts are joined with a space, so "Could not read X." and "Timed out" give
            // "Could not read X. Timed out".
            return new TaskResult(TaskResultType.Error, string.Format("{0} {1}", message, e.Message));
        }
    }
}
