/*
 * Carries a task's outcome type, an optional message and a dictionary of values for the task
 * runner to merge into its shared set. The Failed, HasWarning and Stopped flags each test for one
 * outcome type, so a success result reports none of them.
 */
using System.Collections.Generic;

namespace Mivolin.Terminal.Adapter.Install.Framework
{
    public class TaskResult
    {
        private readonly string _message;
        private readonly TaskResultType _result;
        /// <summary>
        /// Starts empty and cannot be replaced, only filled by the task that returns this result.
        /// </summary>
        private readonly IDictionary<string, string> _values = new Dictionary<string, string>();

        public TaskResult(TaskResultType result, string message)
        {
            _result = result;
            _message = message;
        }

        /// <summary>
        /// Only a success result may omit its message; any other type throws TaskResultException,
        /// and a success built here has a null Message.
        /// </summary>
        public TaskResult(TaskResultType result)
        {
            if (result != TaskResultType.Success)
                throw new TaskResultException("You must specify a message unless task was completed successfully.");
            _result = result;
        }

        public string Message
        {
            get { return _message; }
        }

        public TaskResultType Result
        {
            get { return _result; }
        }

        public bool Failed
        {
            get { return _result == TaskResultType.Error; }
        }

        public bool HasWarning
        {
            get { return _result == TaskResultType.Warning; }
        }

        public IDictionary<string, string> Values
        {
            get { return _values; }
        }

        public bool Stopped
        {
            get { return _result == TaskResultType.Stop; }
        }
    }

    public class TaskResultException : System.Exception
    {
        public TaskResultException(string message) : base(message)
        {
        }
    }
}
