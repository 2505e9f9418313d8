using System.Runtime.CompilerServices;
using Util;

namespace EventLogFile{
	public class LogFile{

		/// <summary>
		/// Log file of each SOFTWARE_PART, in the enum's order, in the install folder.
		/// </summary>
		static readonly string[] m_FileNames = { "SMF_EventLog_SERVICE.TXT", "SMF_EventLog_NAMEDPIPES.TXT", "SMF_EventLog_SYSTEM_TRAY.TXT" };

		[MethodImpl(MethodImplOptions.Synchronized)]
		public static void WriteLog(SOFTWARE_PART part, string msg){
			try
			{
				System.IO.File.AppendAllText(AppDirectory.Get() + "\\" + m_FileNames[(int)part],
					System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " " + msg + System.Environment.NewLine);
			}
			catch (System.Exception)
			{
				// A log line that cannot be written must not break the caller.
			}
		}
	
	}
}
