/*
 * Tells whether the current Windows identity has the Administrators role, which under UAC holds
 * only in an elevated process.
 */
using System.Security.Principal;

namespace Common.User
{
    public class ElevatedAdministratorDetection
    {
        public bool IsElevatedAdministrator()
        {
            using (var identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
