using System.Security;
using Microsoft.Win32;

namespace FenteLio
{
    /// <summary>
    /// Holds the install folder read from the registry when the object is constructed.
    /// </summary>
    class RegistryInfo
    {
        string m_AppDirectory; 
        /// <summary>
        /// The info of installation directory.
        /// </summary>
        public RegistryInfo()
        {
            // The key is opened read-only, so this needs only read access to HKEY_LOCAL_MACHINE.
            RegistryKey Key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\EntranceGuard", false);
            // Read once here; later changes to the registry value are not seen by this instance.
            m_AppDirectory = (string)Key.GetValue("AppDirectory");
            Key.Close();
        }
        /// <summary>
        /// Get the application installation directory.
        /// </summary>
        public string GetAppDirectory()
        {
            return m_AppDirectory;
        }
    }
}
