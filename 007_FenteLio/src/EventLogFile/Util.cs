using Microsoft.Win32;

namespace Util
{
    /// <summary>
    /// The install folder, as the installer writes it to HKLM\SOFTWARE\EntranceGuard\AppDirectory.
    /// </summary>
    public class AppDirectory
    {
        public static string Get()
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\EntranceGuard", false);
            string dir = (string)key.GetValue("AppDirectory");
            key.Close();
            return dir;
        }
    }
}
