/*
 * Executable file name that RegistryConfigProviderBase.FileWatcherFilePath joins onto the install
 * folder.
 */
using System.Diagnostics.CodeAnalysis;

namespace Mivolin.Common.Settings
{
    [ExcludeFromCodeCoverage]
    public static class FileNames
    {
        public const string FILE_WATCHER = "Mivolin.Terminal.Adapter.FileWatcher.exe";
    }
}
