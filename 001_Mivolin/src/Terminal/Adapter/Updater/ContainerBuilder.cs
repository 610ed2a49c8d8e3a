/*
 * Builds the Castle Windsor container for the updater, registering its service implementations
 * under string keys and the five update tasks as components. Services are bound from interface to
 * implementation so that constructor dependencies, such as the process starter that
 * StartInstallerTask needs, are resolved from these registrations. If IoC already holds a
 * container it is returned as is and nothing new is registered; Build itself does not store the
 * container it creates.
 */
using System.Diagnostics.CodeAnalysis;
using Castle.Windsor;
using Mivolin.Common.Network;
using Mivolin.Common.Utility;
using Mivolin.Terminal.Adapter.Updater.Tasks;
using Mivolin.Terminal.Adapter.Updater.Utilities;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Integ.Domain.Utilities.TelemetryFactory;

namespace Mivolin.Terminal.Adapter.Updater
{
    [ExcludeFromCodeCoverage]
    public static class ContainerBuilder
    {
        public static IWindsorContainer Build()
        {
            // Keeps a single container once IoC has been initialised with one, so repeated calls
            // register nothing twice.
            if (IoC.Container != null) return IoC.Container;

            var container = new WindsorContainer();
            container.AddFacility<LoggingFacility>();

            container.AddComponent("registry.editor", typeof(IRegistryEditor), typeof(RegistryEditor));
            container.AddComponent("selective.update", typeof(ISelectiveUpdate), typeof(SelectiveUpdate));
            container.AddComponent("file.downloader", typeof(IFileDownloader), typeof(FileDownloader));
            container.AddComponent("process.starter", typeof(IProcessStarter), typeof(ProcessStarter));
            container.AddComponent("user.permissions", typeof(IUserPermissions), typeof(UserPermissions));
            container.AddComponent("text.downloader", typeof(ITextDownloader), typeof(TextDownloader));
            container.AddComponent("config.provider", typeof(IMivolinConfigurationProvider), typeof(ConfigProviderImpl));
            container.AddComponent("telemetry.utils", typeof(ITelemetryUtils), typeof(TelemetryUtils));
            container.AddComponent("updater.telemetry", typeof(IUpdaterTelemetry), typeof(UpdaterTelemetry));
            
            // Tasks are registered by concrete type because UpdateRunner resolves them by class;
            // adding a task to the run means registering it here and adding it there.
            container.AddComponent("confirm.running.as.admin.task", typeof(ConfirmRunningAsAdminTask));
            container.AddComponent("confirm.update.needed.task", typeof(ConfirmUpdateNeededTask));
            container.AddComponent("confirm.update.allowed.task", typeof(ConfirmUpdateAllowedTask));
            container.AddComponent("download.installer.task", typeof(DownloadInstallerTask));
            container.AddComponent("start.installer.task", typeof(StartInstallerTask));
            return container;
        }
    }
}
