namespace Mivolin.Common.Utility
{
    /// <summary>
    /// Tells whether the current user is an administrator.
    /// </summary>
    public interface IUserPermissions
    {
        bool IsAdministrator();
    }
}
