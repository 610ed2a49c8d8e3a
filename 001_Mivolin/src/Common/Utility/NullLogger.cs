using log4net.Core;
using log4net.Repository.Hierarchy;

namespace Mivolin.Common.Utility
{
    /// <summary>
    /// An ILog that logs nothing: its repository's threshold is Off.
    /// </summary>
    public class NullLogger : LogImpl
    {
        public static readonly NullLogger Instance = new NullLogger();

        private NullLogger() : base(new Hierarchy { Threshold = Level.Off }.GetLogger("NullLogger"))
        {
        }
    }
}
