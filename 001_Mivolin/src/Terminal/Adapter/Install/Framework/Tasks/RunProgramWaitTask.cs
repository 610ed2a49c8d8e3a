/*
 * Task that runs a program with arguments, waits for it to exit and turns a nonzero exit code into
 * an error result. An exception while starting or waiting becomes the task result through
 * HandleTaskException, and an exit code of 0 logs success and keeps the success result.
 */
using System;
using Mivolin.Terminal.Adapter.Install.Framework;
using Mivolin.Terminal.Adapter.Install.Framework.Tasks;

namespace Mivolin.Terminal.Adapter.Install.Framework.Tasks
{
    public class RunProgramWaitTask : Task
    {
        private readonly Common.Utility.IProcessStarter _processStarter = new Common.Utility.ProcessStarter();
        private string _arguments;
        private string _fileToRun;

        public RunProgramWaitTask(Common.Utility.IProcessStarter processStarter)
        {
            // A null starter keeps the default ProcessStarter created by the field initializer.
            if (processStarter != null) _processStarter = processStarter ;
        }

        /// <summary>
        /// Do not use this constructor in production as it has no processStarter.
        /// This is a workaround as .Net cannot serialize classes that have subclasses as constructor arguments.
        /// </summary>
        protected RunProgramWaitTask()
        {
        }

        public string FileToRun
        {
            get { return _fileToRun; }
            set { _fileToRun = value; }
        }

        /// <summary>
        /// Passed to the starter separately from FileToRun and may be left null.
        /// </summary>
        public string Arguments
        {
            set { _arguments = value; }
            get { return _arguments; }
        }

        public override TaskResult Execute()
        {
            var result = Success();
            try
            {
                var exitCode = _processStarter.StartProcessWait(_fileToRun, _arguments);
                // Example: an exit code of 2 yields an error saying the exit code was 2 instead of
                // 0; only exactly 0 counts as success, so negative codes fail too.
                if (exitCode != 0) result = Error(ErrorMessageBadReturnCode(exitCode));
                else LogSuccess();
            }
            catch (Exception e)
            {
                // The error message names only the file, not the arguments, so Arguments has to be
                // checked separately when diagnosing a failed start.
                result = HandleTaskException(ErrorMessage(), e);
            }
            return result;
        }

        private string ErrorMessageBadReturnCode(int exitCode)
        {
            return string.Format("The program '{0}' did not run correctly. The exit code was {1} instead of 0. " + 
								 "Please see the msiexec install log for details.", _fileToRun, exitCode);
        }

        private string ErrorMessage()
        {
            return string.Format("An error occurred while trying to start the program '{0}' in a new process.",
                                 _fileToRun);
        }

        private void LogSuccess()
        {
            Log(string.Format("The file '{0}' was successfully started in a new process.", _fileToRun));
        }
    }
}
