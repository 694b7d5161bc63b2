/*
 * Reports whether the current Windows user's identity holds the built-in Administrators role.
 */
using System.Security.Principal;

namespace Common
{
    public class WindowsRolesHelper
    {
        public static bool IsAdministrator()
        {
            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
