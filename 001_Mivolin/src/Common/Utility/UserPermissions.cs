/*
 * Checks whether the current Windows identity holds the built-in Administrators role; an
 * unelevated process under UAC gets false.
 */
using System.Security.Principal;

namespace Mivolin.Common.Utility
{
    public class UserPermissions : IUserPermissions
    {
        public bool IsAdministrator()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
