/*
 * Configures log4net once per process with a single appending file appender, then hands every
 * caller the same named logger. The flag and the lock are static, so creating many LogProvider
 * objects costs only a logger lookup after the first.
 */
using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace Mivolin.Common.Utility
{
    /// <summary>
    /// A log4net logger writing to Mivolin.log under the common application data folder.
    /// </summary>
    public class LogProvider : ILogProvider
    {
        private static readonly string LogFile = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Mivolin"), "Mivolin.log");
        private static readonly object Lock = new object();
        private static bool _configured;

        public ILog Logger
        {
            get
            {
                // The lock ensures configuration runs once even when several threads ask for the
                // first logger together. BasicConfigurator adds an appender on every call, so
                // repeating it would write each message once per appender.
                lock (Lock)
                {
                    if (!_configured)
                    {
                        var layout = new PatternLayout("%date [%thread] %-5level %message%newline%exception");
                        layout.ActivateOptions();
                        // MinimalLock keeps the file open only while writing, so other processes
                        // using the same log file can also write to it.
                        var appender = new FileAppender { File = LogFile, AppendToFile = true, Layout = layout, LockingModel = new FileAppender.MinimalLock() };
                        appender.ActivateOptions();
                        BasicConfigurator.Configure(appender);
                        _configured = true;
                    }
                }
                return LogManager.GetLogger("Mivolin");
            }
        }

        public string LogFileLocation()
        {
            return LogFile;
        }
    }
}
