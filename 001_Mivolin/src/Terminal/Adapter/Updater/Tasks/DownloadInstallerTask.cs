/*
 * Updater step that forms the installer file name from VERSION_NUMBER in Values and downloads it
 * from the updates folder under the base URL into a fresh temporary directory. It returns the
 * local path as INSTALLER_PATH.
 */
using System;
using System.IO;
using Mivolin.Common.Network;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Terminal.Adapter.Install.Framework;
using Mivolin.Terminal.Adapter.Updater.Utilities;

namespace Mivolin.Terminal.Adapter.Updater.Tasks
{
    /// <summary>
    /// Downloads the installer of the version found by ConfirmUpdateNeededTask into a new
    /// temporary folder.
    /// </summary>
    public class DownloadInstallerTask : Task
    {
        private readonly IMivolinConfigurationProvider _config;
        private readonly IFileDownloader _fileDownloader;

        public DownloadInstallerTask(IMivolinConfigurationProvider config, IFileDownloader fileDownloader)
        {
            _config = config;
            _fileDownloader = fileDownloader;
        }

        public override TaskResult Execute()
        {
            // VERSION_NUMBER must be in Values before Execute runs; this lookup sits outside the
            // try, so a failure here is not converted into an error result.
            var installerName = string.Format("MivolinTerminalAdapter-{0}.msi", Values[ValueNames.VERSION_NUMBER]);
            try
            {
                // A new GUID-named folder under the temp path keeps each download apart from
                // earlier ones.
                var directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
                _fileDownloader.DownloadFileToDirectory(_config.IntegrationServerBaseURL + "updates/" + installerName, directory);
                var result = Success();
                // This path matches where DownloadFileToDirectory saved the file, because that
                // method names it after the URL's last segment, which is installerName.
                result.Values[ValueNames.INSTALLER_PATH] = Path.Combine(directory.FullName, installerName);
                Log(string.Format("Downloaded the installer to {0}", result.Values[ValueNames.INSTALLER_PATH]));
                return result;
            }
            catch (Exception e)
            {
                return HandleTaskException(string.Format("Could not download the installer {0}.", installerName), e);
            }
        }
    }
}
