/*
 * Wraps the native CheckUserInAdminGroup.dll export of the same name as a static Boolean method.
 */
using System.Runtime.InteropServices;

namespace CheckUserInAdminGroup
{
    public class Checker
    {
        [DllImport("CheckUserInAdminGroup.dll", EntryPoint = "CheckUserInAdminGroup", CharSet = CharSet.Unicode)]
        public static extern bool CheckUserInAdminGroup();
    }
}
