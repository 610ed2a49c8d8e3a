/*
 * Contract exposing a log4net logger and a log file location string.
 */
using log4net;

namespace Mivolin.Common.Utility
{
    public interface ILogProvider
    {
        ILog Logger { get; }
        string LogFileLocation();
    }
}
