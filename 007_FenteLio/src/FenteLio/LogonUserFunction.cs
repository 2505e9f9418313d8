using System;

namespace AdvApi32
{
	/// <summary>
	/// LogonUser under the names Page1Logon uses; the call is Win32API.Win32.LogonUser.
	/// </summary>
	public class LogonUserFunction
	{
		public enum LogonType { Logon32LogonInteractive = (int)Win32API.Win32.LogonType.LOGON32_LOGON_INTERACTIVE }
		public enum LogonProvider { Logon32ProviderDefault = (int)Win32API.Win32.LogonProvider.LOGON32_PROVIDER_DEFAULT }

		public static bool LogonUser(string userName, string domain, string password, int logonType, int logonProvider, out IntPtr token)
		{
			return Win32API.Win32.LogonUser(userName, domain, password, logonType, logonProvider, out token);
		}
	}
}
