/*
 * Runs a list of tasks in order, passing each the shared values dictionary and folding the values
 * each returned result carries back into it. After every task its cleanup runs first, then the
 * result is reported: stop and error end the run, while a warning is reported and the run goes on.
 * Reports go to a message box when popups are enabled and to the Windows event log under the
 * program name, and the process exit code is reset to 0 at the start and set to 1 on error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace Mivolin.Terminal.Adapter.Install.Framework
{
    public class TaskRunner : ITaskRunner
    {
        private readonly bool _displayPopups;
        private readonly string _programName;
        private IDictionary<string, string> _values = new Dictionary<string, string>();

        public TaskRunner(bool displayPopups, string programName)
        {
            _displayPopups = displayPopups;
            _programName = programName;
        }

        public IDictionary<string, string> Values
        {
            get { return _values; }
        }

        public void RunTasks(IList<ITask> tasks)
        {
            System.Environment.ExitCode = 0;
            foreach (ITask task in tasks)
            {
                // Each task sees the dictionary as merged from all earlier successful or warning
                // results.
                task.Values = _values;
                TaskResult result = RunTask(task);
                // Cleanup runs before the result is examined, so it happens even when the task
                // failed or stopped; an exception thrown by Execute is not caught here and leaves
                // RunTasks before cleanup.
                RunTaskCleanUp(task);
                if (result.Stopped) NotifyStop(result.Message);
                if (result.Failed) NotifiyError(result.Message);
                // Values from a stopped or failed task are not merged.
                if (result.Failed || result.Stopped) break;
                if (result.HasWarning) NotifiyWarning(result.Message);
                // Builds a new dictionary rather than updating the old one; later entries win,
                // e.g. {A:1} merged with {A:2,B:3} gives {A:2,B:3}.
                if (result.Values != null) _values = MergeValues(Values,result.Values);
            }
        }

        public void NotifyStop(string message)
        {
            if (_displayPopups)
                MessageBox.Show(message, _programName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            EventLog.WriteEntry(_programName, message, EventLogEntryType.Information);
        }

        private TaskResult RunTask(ITask task)
        {
            return task.Execute();
        }

        public void NotifiyWarning(string message)
        {
            if (_displayPopups)
                MessageBox.Show(message, _programName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            EventLog.WriteEntry(_programName, message, EventLogEntryType.Warning);
        }

        public void NotifiyError(string message)
        {
            if (_displayPopups)
                MessageBox.Show(message, _programName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            EventLog.WriteEntry(_programName, message, EventLogEntryType.Error);
            // This exit code is what UpdateRunner logs once the run finishes.
            System.Environment.ExitCode = 1;
        }

        private void RunTaskCleanUp(ITask task)
        {
            // Any cleanup exception is swallowed so it cannot end the run or replace the task's
            // result.
            try
            {
                task.CleanUp();
            }
            catch
            {
            }
        }

        public static IDictionary<TKey, TValue> MergeValues<TKey, TValue>(params IDictionary<TKey, TValue>[] dictionaries)
        {
            var result = new Dictionary<TKey, TValue>();

            foreach (var dictionary in dictionaries)
                foreach (var current in dictionary)
                    result[current.Key] = current.Value;

            return result;
        }

    }
}
