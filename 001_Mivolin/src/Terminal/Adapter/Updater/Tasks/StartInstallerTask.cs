/*
 * Starts the downloaded MSI installer silently through msiexec, taking its path from the shared
 * values stored by an earlier task.
 */
using Mivolin.Common.Utility;
using Mivolin.Terminal.Adapter.Install.Framework;
using Mivolin.Terminal.Adapter.Install.Framework.Tasks;
using Mivolin.Terminal.Adapter.Updater.Utilities;

namespace Mivolin.Terminal.Adapter.Updater.Tasks
{
    public class StartInstallerTask : RunProgramTask
    {
        public StartInstallerTask(IProcessStarter processStarter) : base(processStarter)
        {
        }

        #region Overrides of RunProgramTask

        public override TaskResult Execute()
        {
            // /qn runs with no UI, /l*v+ appends a verbose log to Install_Log.txt and /i installs
            // the quoted package; the whole command line goes into FileToRun.
            const string command = "msiexec.exe /qn /l*v+ \"Install_Log.txt\" /i \"{0}\"";
            // Throws KeyNotFoundException before anything starts if no earlier task stored the
            // installer path.
            FileToRun = string.Format(command, Values[ValueNames.INSTALLER_PATH]);

            return base.Execute();
        }

        #endregion
    }
}
