/*
 * Task that starts a program in a new process through an injected process starter and reports
 * success without waiting for the program to end. An exception from starting it is turned into the
 * task result by HandleTaskException with a message naming the file, and subclasses can replace
 * the messages and set FileToRun just before calling Execute.
 */
using System;
using Mivolin.Terminal.Adapter.Install.Framework;
using Mivolin.Terminal.Adapter.Install.Framework.Tasks;

namespace Mivolin.Terminal.Adapter.Install.Framework.Tasks
{
    public class RunProgramTask : Task
    {
        /// <summary>
        /// This default lasts only under the protected constructor; the public constructor
        /// overwrites it with whatever starter it is given.
        /// </summary>
        private readonly Common.Utility.IProcessStarter _processStarter = new Common.Utility.ProcessStarter();
        private string _fileToRun;

        public RunProgramTask(Common.Utility.IProcessStarter processStarter)
        {
            _processStarter = processStarter;
        }

        /// <summary>
        /// Do not use this constructor in production as it has no processStarter.
        /// This is a workaround as .Net cannot serialize classes that have subclasses as constructor arguments.
        /// </summary>
        protected RunProgramTask()
        {
        }

        public string FileToRun
        {
            set { _fileToRun = value; }
            get { return _fileToRun; }
        }

        public override TaskResult Execute()
        {
            // Stays a success unless StartProcess throws; the started program's own outcome is not
            // checked.
            var result = Success();
            try
            {
                _processStarter.StartProcess(_fileToRun);
                LogSuccess();
            }
            catch (Exception e)
            {
                result = HandleTaskException(ErrorMessage(), e);
            }
            return result;
        }

        protected virtual string ErrorMessage()
        {
            return string.Format("An error occurred while trying to start the program '{0}' in a new process.",
                                 _fileToRun);
        }

        protected virtual void LogSuccess()
        {
            Log(string.Format("The command '{0}' was successfully started in a new process.", _fileToRun));
        }
    }
}
