/*
 * Keys under which tasks share values in the task runner's dictionary.
 */
namespace Mivolin.Terminal.Adapter.Updater.Utilities
{
    public class ValueNames
    {
        public const string INSTALLER_PATH = "InstallerPath";
        public const string VERSION_NUMBER = "VersionNumber";
    }
}
