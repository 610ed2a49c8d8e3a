/*
 * Updater step that downloads the published version text and compares it with the executing
 * assembly's version. When the published version is newer, it puts that version in its result
 * under VERSION_NUMBER for the download step.
 */
using System;
using System.Reflection;
using Mivolin.Common.Network;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Terminal.Adapter.Install.Framework;
using Mivolin.Terminal.Adapter.Updater.Utilities;

namespace Mivolin.Terminal.Adapter.Updater.Tasks
{
    /// <summary>
    /// Compares the published version with the installed one, the updater's own assembly version.
    /// </summary>
    public class ConfirmUpdateNeededTask : Task
    {
        private readonly IMivolinConfigurationProvider _config;
        private readonly ITextDownloader _textDownloader;
        private readonly IUpdaterTelemetry _updaterTelemetry;

        public ConfirmUpdateNeededTask(IMivolinConfigurationProvider config, ITextDownloader textDownloader, IUpdaterTelemetry updaterTelemetry)
        {
            _config = config;
            _textDownloader = textDownloader;
            _updaterTelemetry = updaterTelemetry;
        }

        public override TaskResult Execute()
        {
            try
            {
                // Trim drops a trailing newline. Text that is not a valid version, such as "2.x",
                // makes the Version constructor throw, and the catch turns that into an error
                // result.
                var latest = new Version(_textDownloader.DownloadText(_config.IntegrationServerBaseURL + "updates/version.txt", _updaterTelemetry.CreateTelemetryHeaders()).Trim());
                var installed = Assembly.GetExecutingAssembly().GetName().Version;
                if (installed >= latest)
                    return Stop(string.Format("No update needed: the installed version {0} is up to date (latest {1}).", installed, latest));

                var result = Success();
                result.Values[ValueNames.VERSION_NUMBER] = latest.ToString();
                return result;
            }
            catch (Exception e)
            {
                return HandleTaskException("Could not find the latest version.", e);
            }
        }
    }
}
