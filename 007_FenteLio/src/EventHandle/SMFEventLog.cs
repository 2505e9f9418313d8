/*
 * Declares static P/Invoke entry points into the native SMFEventHandle.dll, with strings
 * marshalled as Unicode, for saving an event record with an image, or an image file.
 */
using System.Runtime.InteropServices;
namespace EventHandle
{
	/// <summary>
	/// SMFEventLog 的摘要描述。
	/// </summary>
	public class SMFEventLog
	{
		public SMFEventLog()
		{
		}

		[DllImport("SMFEventHandle.dll",
			 CharSet = CharSet.Unicode)]
		public static extern bool SaveEventLogToDatabase(int eventStatusNum, string verificationStatus,byte[] img,int width,int height,bool bSetSecurity);


		[DllImport("SMFEventHandle.dll",
			 CharSet = CharSet.Unicode)]
		public static extern bool SaveImageToDirFile(string fileName, byte[] src,int width,int height,string user);
	}
}
