/*
 * Updater step that returns success when IUserPermissions reports the process runs as an
 * administrator, and otherwise an error result whose message says so.
 */
using Mivolin.Common.Utility;
using Mivolin.Terminal.Adapter.Install.Framework;

namespace Mivolin.Terminal.Adapter.Updater.Tasks
{
    public class ConfirmRunningAsAdminTask : Task
    {
        private readonly IUserPermissions _userPermissions;

        public ConfirmRunningAsAdminTask(IUserPermissions userPermissions)
        {
            _userPermissions = userPermissions;
        }

        public override TaskResult Execute()
        {
            if (!_userPermissions.IsAdministrator())
                return Error("The updater must be run as an administrator.");
            return Success();
        }
    }
}
