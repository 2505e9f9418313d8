using System;
using System.Security.AccessControl;
using EventLogFile;
using SetSecurity;

namespace Security
{
	/// <summary>
	/// Folder rights of the trained user, set with SetSecurity's operations. Where the platform
	/// has no Windows ACLs the refusal is logged and the caller goes on.
	/// </summary>
	public class SecuritySetting
	{
		public static void SetFolderSecurity(string userName, string folder)
		{
			try
			{
				SetSmartFaceSecurity.AddDirectorySecurity(folder, userName, FileSystemRights.FullControl, AccessControlType.Allow);
			}
			catch (PlatformNotSupportedException e)
			{
				LogFile.WriteLog(SOFTWARE_PART.TRAY, "SetFolderSecurity() " + folder + " - " + e.Message);
			}
		}

		public static void RemoveDirectorySecurity(string folder, string userName, FileSystemRights rights, AccessControlType controlType)
		{
			try
			{
				SetSmartFaceSecurity.RemoveDirectorySecurity(folder, userName, rights, controlType);
			}
			catch (PlatformNotSupportedException e)
			{
				LogFile.WriteLog(SOFTWARE_PART.TRAY, "RemoveDirectorySecurity() " + folder + " - " + e.Message);
			}
		}
	}
}
