using System.Runtime.CompilerServices;
using Util;

namespace EventLogFile{
	public class LogFile{

		public static void WriteLog(SOFTWARE_PART part, string msg){

		}
	
	}
}
