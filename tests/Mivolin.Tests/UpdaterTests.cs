using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Mivolin.Common.Settings;
using Mivolin.Common.Utility;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Stubs;
using Mivolin.Terminal.Adapter.Install.Framework;
using Mivolin.Terminal.Adapter.Updater;
using Mivolin.Terminal.Adapter.Updater.Utilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mivolin.Tests
{
    public class UpdaterTests
    {
        /// <summary>
        /// Walks up from the test binaries' folder until it reaches the folder that holds
        /// Mivolin.sln.
        /// </summary>
        private static string RepoRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Mivolin.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        [Fact]
        public void UpdateRunDownloadsTheNewerInstallerAndStartsIt()
        {
            var record = Path.GetTempFileName();
            // Only the unique name is kept. Deleting the file means its later appearance shows
            // that an installer was started.
            File.Delete(record);
            Environment.SetEnvironmentVariable("MSIEXEC_RECORD", record);
            // The stubs folder is searched before the rest of PATH, with ":" as the separator.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(RepoRoot(), "stubs") + ":" + Environment.GetEnvironmentVariable("PATH"));
            using (var server = new StandInServer(0) { LatestVersion = "9.1.0.0" })
            {
                server.Start();
                var config = new ConfigProviderImpl { IntegrationServerBaseURL = server.BaseUrl, DefaultMerchantID = "M1", DefaultTerminalID = "T1" };
                // Clears the container, then builds a fresh one for the update run to resolve
                // from.
                IoC.Initialise(null);
                IoC.Initialise(ContainerBuilder.Build());

                new UpdateRunner().RunUpdate();

                // Waits up to 50 × 100 ms = 5 s, since the record may appear after RunUpdate
                // returns.
                for (int i = 0; i < 50 && !File.Exists(record); i++) Thread.Sleep(100);
                Assert.Equal(0, Environment.ExitCode);
                Assert.Contains("MivolinTerminalAdapter-9.1.0.0.msi", File.ReadAllText(record));
                Assert.Equal("M1", server.TelemetryHeaders[0]["Mivolin-Mid"]);
                Assert.NotEqual(string.Empty, new RegistryEditor().GetRegistryValueOrDefault(RegistryKeys.UPDATE_LAST_RUN_TIME, string.Empty));

                // An older server version, and then an excluded M1:T1, must both skip installing.
                // The record is left with the single line from the first run.
                server.LatestVersion = "0.1";
                new UpdateRunner().RunUpdate();
                server.LatestVersion = "9.2";
                server.Exclude.Add("M1:T1");
                new UpdateRunner().RunUpdate();
                Assert.Equal(0, Environment.ExitCode);
                Assert.Single(File.ReadAllLines(record));
            }
        }

        private class FakeTask : Task
        {
            private readonly TaskResult _result;
            public bool Ran, CleanedUp;
            public IDictionary<string, string> Seen;

            /// <summary>
            /// Success results carry no message. Other types use their own name as the message,
            /// because an Error result without a message throws. Values come as key/value pairs,
            /// and a trailing odd value is ignored.
            /// </summary>
            public FakeTask(TaskResultType type, params string[] values)
            {
                _result = type == TaskResultType.Success ? new TaskResult(type) : new TaskResult(type, type.ToString());
                for (int i = 0; i + 1 < values.Length; i += 2) _result.Values[values[i]] = values[i + 1];
            }

            public override TaskResult Execute()
            {
                Ran = true;
                // Keeps the values the runner handed in, which are the merged results of earlier
                // tasks.
                Seen = Values;
                return _result;
            }

            public override void CleanUp()
            {
                CleanedUp = true;
                // Throwing here checks that a failing cleanup neither stops the run nor changes
                // the exit code.
                throw new InvalidOperationException("clean-up failures are swallowed");
            }
        }

        [Theory]
        [InlineData(TaskResultType.Stop, 0, false)]
        [InlineData(TaskResultType.Error, 1, false)]
        [InlineData(TaskResultType.Warning, 0, true)]
        public void TaskRunnerEndsOnStopOrErrorAndGoesOnAfterAWarning(TaskResultType type, int exitCode, bool nextRuns)
        {
            // Stop ends the run with exit code 0, Error ends it with 1, and Warning lets the next
            // task run. In every case the first task is cleaned up.
            var first = new FakeTask(type);
            var next = new FakeTask(TaskResultType.Success);
            new TaskRunner(false, "Mivolin Tests").RunTasks(new List<ITask> { first, next });
            Assert.True(first.CleanedUp);
            Assert.Equal(nextRuns, next.Ran);
            Assert.Equal(exitCode, Environment.ExitCode);
        }

        [Fact]
        public void TaskRunnerHandsMergedValuesToLaterTasks()
        {
            var last = new FakeTask(TaskResultType.Success);
            // A later result overwrites an earlier one for the same key, so b ends as 3 while a
            // keeps 1.
            new TaskRunner(false, "Mivolin Tests").RunTasks(new List<ITask> { new FakeTask(TaskResultType.Success, "a", "1", "b", "2"), new FakeTask(TaskResultType.Success, "b", "3"), last });
            Assert.Equal("1", last.Seen["a"]);
            Assert.Equal("3", last.Seen["b"]);
            Assert.Throws<TaskResultException>(() => new TaskResult(TaskResultType.Error));
        }

        /// <summary>
        /// Empty lists select every terminal. A matching exclude, including one with a tid
        /// wildcard, deselects the terminal. An exact include such as M1:T2 or M1:T1 wins over a
        /// wildcard exclude.
        /// </summary>
        [Theory]
        [InlineData("", "", "", "", true)]
        [InlineData("*:*", "", "M1", "T1", true)]
        [InlineData("*:*", "M1:T1", "M1", "T1", false)]
        [InlineData("*:*", "M1:*", "M1", "T3", false)]
        [InlineData("*:*,M1:T2", "M1:*", "M1", "T2", true)]
        [InlineData("M1:T1", "*:*", "M1", "T1", true)]
        [InlineData("M1:T1", "*:*", "M2", "T1", false)]
        [InlineData("M1:T1", "", "M1", "T1", false)]
        public void SelectiveUpdateIncludeAndExclude(string include, string exclude, string mid, string tid, bool expected)
        {
            var doc = new XmlDocument();
            doc.LoadXml("<s><include>" + Pos(include) + "</include><exclude>" + Pos(exclude) + "</exclude></s>");
            var selective = new SelectiveUpdate();
            Assert.Equal(expected, selective.UpdateSelected(mid, tid, selective.ConvertXMLToPosDetailList(doc, "//include/pos"), selective.ConvertXMLToPosDetailList(doc, "//exclude/pos")));
        }

        private static string Pos(string list)
        {
            // Turns "M1:T1,M2:*" into pos elements. An empty list yields no elements, and each
            // entry must contain a colon.
            return string.Concat(list.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => string.Format("<pos mid='{0}' tid='{1}'/>", p.Split(':')[0], p.Split(':')[1])));
        }
    }
}
