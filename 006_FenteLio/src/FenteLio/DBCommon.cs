/*
 * Runs database requests through a server process over the local named pipe SMFPipe instead of
 * opening a database directly. GetConnection retries the connect for about seven seconds.
 * ReliableNamedPipeCommunication uses it to send one request string and read one reply. ExecuteSQL
 * and GetRecordsetOfSQL put an operation tag before the SQL text and treat the reply "FAILED" as
 * failure, and GetRecordsetOfSQL also turns the XML reply into a read-only ADODB recordset. Steps
 * and failures are written to the event log file under the TRAY part.
 */
using System;
using System.IO;
using System.Xml;
using System.Threading;
using System.Data.OleDb;

namespace FenteLio
{
	public class DBCommon
	{
		/// <summary>
		/// Returns false, with an empty reply, when no connection is made (GetConnection has tried
		/// for about 7 seconds) or the exchange throws.
		/// </summary>
		public static bool ReliableNamedPipeCommunication(
            string input, out string output)
		{
            output = "";
            bool result = false;
			AppModule.InterProcessComm.IInterProcessConnection connection = null;

			try
			{
				if (DBCommon.GetConnection(out connection))
				{
					connection.Write(input);										
                    output = connection.Read();
					result = true;
					connection.Close();
				}
			}
			catch (Exception ex)
			{
				// A failed exchange closes the connection too.
				if (connection != null)
					connection.Close();
			}

			return result;
		}

		public static bool GetConnection(
			out AppModule.InterProcessComm.IInterProcessConnection connection)
		{			

			try
			{

				// Because i++ > COUNT tests i before incrementing, failures at i = 0 through 70
				// sleep and retry, and the failure at i = 71 gives up: 72 attempts and 71 pauses
				// of 100 ms, about 7.1 seconds.
				int COUNT = 70;       // 70 x 100 = 7 秒

				int i = 0;
				while (true)
				{					
					try
					{
						// A fresh client object is made for each attempt, and "." names the local
						// machine.
						connection =
								new AppModule.NamedPipes.ClientPipeConnection(
										"SMFPipe", ".");					
						connection.Connect();

						break;
					}
					catch (AppModule.NamedPipes.NamedPipeIOException nex)
					{
						if (i++ > COUNT)
						{
                            EventLogFile.LogFile.WriteLog(EventLogFile.SOFTWARE_PART.TRAY, "GetConnection() Exit Because error too many times - " + nex.Message);
							connection = null;
							return false;
						}
                        EventLogFile.LogFile.WriteLog(EventLogFile.SOFTWARE_PART.TRAY, "GetConnection() Fails.  Tray Again and Wait - " + nex.Message);
						Thread.Sleep(100);
					}
				}
			}
			catch (Exception ex)
			{
                // Any exception other than NamedPipeIOException ends the loop at once, without
                // retrying.
                EventLogFile.LogFile.WriteLog(EventLogFile.SOFTWARE_PART.TRAY, "GetConnection() Exception - " + ex.Message);
				connection = null;
				return false;
			}

			return true;
		}

		public static bool ExecuteSQL(string sql)
		{
			try
			{
                EventLogFile.LogFile.WriteLog(EventLogFile.SOFTWARE_PART.TRAY, "ExecuteSQL() - " + sql);

                // The tag is joined to the SQL with no separator, and the SQL is passed on
                // unchanged.
                string input = "<<EXECUTE_SQL>>" + sql;
                string output = "";
                if (!ReliableNamedPipeCommunication(input, out output))
                    return false;

                EventLogFile.LogFile.WriteLog(EventLogFile.SOFTWARE_PART.TRAY, "ExecuteSQL() Result - " + output);

				// Besides no reply, only the exact reply "FAILED" counts as failure; any other
				// reply, even empty, is success.
				if (output == "FAILED")
				{
					return false;
				}
				else
				{
					return true;
				}

			}
			catch (Exception ex)
			{
                EventLogFile.LogFile.WriteLog(EventLogFile.SOFTWARE_PART.TRAY, "ExecuteSQL() Exception - " + ex.Message);
				return false;
			}
		}

        public static bool GetRecordsetOfSQL(out ADODB.Recordset recSet, string sql)
        {
            // Created before anything can fail, so callers get a non-null but unopened recordset
            // whenever false is returned.
            recSet = new ADODB.Recordset();
            try
            {
                string input = "<<GET_RECORDSET_OF_SQL>>" + sql;
                string output = "";
                // The Boolean result is ignored: after a failed exchange the reply is empty, not
                // "FAILED", so LoadXml below throws and the catch returns false.
                ReliableNamedPipeCommunication(input, out output);
                EventLogFile.LogFile.WriteLog(EventLogFile.SOFTWARE_PART.TRAY, "GetRecordsetOfSQL() Result - " + output);

                if (output == "FAILED")
                {
                    return false;
                }
                else
                {

                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    // With no resolver, external DTDs or entities are not fetched while parsing.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(output);

                    ADODB.Stream myStream = new ADODB.Stream();
                    myStream.Type = ADODB.StreamTypeEnum.adTypeText;
                    myStream.Open(System.Reflection.Missing.Value, ADODB.ConnectModeEnum.adModeUnknown,
                        ADODB.StreamOpenOptionsEnum.adOpenStreamUnspecified, "", "");

                    myStream.Type = ADODB.StreamTypeEnum.adTypeText;
                    myStream.WriteText(xmlDoc.OuterXml, ADODB.StreamWriteEnum.adWriteChar);
                    myStream.Flush();
                    // Rewind so Recordset.Open reads the XML from the start rather than from the
                    // end position left by WriteText.
                    myStream.Position = 0;

                    object activeConnection = System.Reflection.Missing.Value;
                    recSet.Open(myStream, activeConnection, ADODB.CursorTypeEnum.adOpenStatic,
                        ADODB.LockTypeEnum.adLockReadOnly, -1);

                    myStream.Close();
                    return true;
                }
            }
            catch (Exception ex)
            {
                EventLogFile.LogFile.WriteLog(EventLogFile.SOFTWARE_PART.TRAY, "GetRecordsetOfSQL() Exception - " + ex.Message);
                return false;
            }
        }

	}
}
