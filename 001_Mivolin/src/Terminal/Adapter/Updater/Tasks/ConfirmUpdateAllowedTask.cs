/*
 * Updater step that downloads the selective update list from the integration server, builds
 * include and exclude lists of PosDetail, and asks ISelectiveUpdate whether the configured
 * merchant and terminal may update. A refusal becomes Stop; a failure anywhere becomes an error
 * result.
 */
using System;
using Mivolin.Common.Network;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Terminal.Adapter.Install.Framework;
using Mivolin.Terminal.Adapter.Updater.Utilities;

namespace Mivolin.Terminal.Adapter.Updater.Tasks
{
    /// <summary>
    /// Stops the run unless the published include and exclude lists let this merchant and
    /// terminal update.
    /// </summary>
    public class ConfirmUpdateAllowedTask : Task
    {
        private readonly IMivolinConfigurationProvider _config;
        private readonly IFileDownloader _fileDownloader;
        private readonly ISelectiveUpdate _selectiveUpdate;
        private readonly IUpdaterTelemetry _updaterTelemetry;

        public ConfirmUpdateAllowedTask(IMivolinConfigurationProvider config, IFileDownloader fileDownloader, ISelectiveUpdate selectiveUpdate, IUpdaterTelemetry updaterTelemetry)
        {
            _config = config;
            _fileDownloader = fileDownloader;
            _selectiveUpdate = selectiveUpdate;
            _updaterTelemetry = updaterTelemetry;
        }

        public override TaskResult Execute()
        {
            try
            {
                // The telemetry headers go out as extra request headers on the list download. The
                // base URL is joined by concatenation, so it must end with a slash.
                var doc = _fileDownloader.DownloadXMLDocument(_config.IntegrationServerBaseURL + "updates/selectiveupdate.xml", _updaterTelemetry.CreateTelemetryHeaders());
                // Both XPath expressions start with "//", so pos elements are matched under
                // include or exclude elements at any depth in the document.
                var include = _selectiveUpdate.ConvertXMLToPosDetailList(doc, "//include/pos");
                var exclude = _selectiveUpdate.ConvertXMLToPosDetailList(doc, "//exclude/pos");
                if (!_selectiveUpdate.UpdateSelected(_config.MerchantID, _config.TerminalID, include, exclude))
                    return Stop(string.Format("No update: updates are not selected for merchant {0}, terminal {1}.", _config.MerchantID, _config.TerminalID));
                return Success();
            }
            catch (Exception e)
            {
                // Any exception from the telemetry headers, the download, the XML parsing or the
                // selection check ends up here.
                return HandleTaskException("Could not read the selective update list.", e);
            }
        }
    }
}
