/*
 * Drives one update run: resolves the update tasks from the IoC container in a fixed order, hands
 * them to the task runner, then stamps the last run time in the registry. The task runner and
 * registry editor have defaults that can be replaced through write-only properties, and the logger
 * is created lazily on first use.
 */
using System;
using System.Collections.Generic;
using log4net;
using Mivolin.Common.Settings;
using Mivolin.Common.Utility;
using Mivolin.Terminal.Adapter.Install.Framework;
using Mivolin.Terminal.Adapter.Updater.Tasks;

namespace Mivolin.Terminal.Adapter.Updater
{
    public class UpdateRunner
    {
        private ILog _logger = NullLogger.Instance;
        private ITaskRunner _taskRunner;
        private IRegistryEditor _registryEditor = new RegistryEditor();

        public UpdateRunner()
        {
            TaskRunner = new TaskRunner(false, "Mivolin Terminal Adapter - Updater");
        }

        public ILog Logger
        {
            get
            {
                // Swaps the null logger for a real one the first time Logger is read and keeps
                // that one afterwards.
                if (_logger.GetType() == typeof(NullLogger)) _logger = new LogProvider().Logger;
                return _logger;
            }
        }

        public ITaskRunner TaskRunner
        {
            set { _taskRunner = value; }
        }

        public IRegistryEditor RegistryEditor
        {
            set { _registryEditor = value; }
        }

        public void RunUpdate()
        {
            Logger.InfoFormat("Updater: Starting update");
            IList<ITask> tasks = new List<ITask>();
            // Order matters because the runner stops at the first failing or stopping task: the
            // checks come before the download, and the download must store the installer path
            // before the installer task reads it.
            tasks.Add(IoC.Resolve<ConfirmRunningAsAdminTask>());
            tasks.Add(IoC.Resolve<ConfirmUpdateNeededTask>());
            tasks.Add(IoC.Resolve<ConfirmUpdateAllowedTask>());
            tasks.Add(IoC.Resolve<DownloadInstallerTask>());
            tasks.Add(IoC.Resolve<StartInstallerTask>());
            _taskRunner.RunTasks(tasks);
            // Runs whether the tasks succeeded or not; a registry access denial is logged and
            // ignored, and other exceptions propagate.
            UpdateRunTime();
            Logger.InfoFormat("Updater: Updater Finished, ExitCode: {0}", Environment.ExitCode);
        }

        private void UpdateRunTime()
        {
            try
            {
                // Stored as local time formatted by the current culture.
                _registryEditor.SetRegistryValue(RegistryKeys.UPDATE_LAST_RUN_TIME, DateTime.Now.ToString());
            }
            catch (UnauthorizedAccessException e)
            {
                Logger.InfoFormat("Unable to update key: {0}", e.Message);
            }
            
        }
    }
}
