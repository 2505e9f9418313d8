/*
 * Sends plain commands and SQL text to another process over the local named pipe "SMFPipe", and
 * turns its replies into success flags or ADO recordsets. Every request goes through
 * ReliableNamedPipeCommunication. That method gets a newly connected client from GetConnection,
 * writes one request, reads one reply and closes the connection. SQL requests are marked with a
 * tag prefix, and any parameter values are added after NUL separators. Recordset queries expect an
 * XML reply, which is loaded into an ADODB Recordset through an in-memory ADODB Stream. Each step
 * writes to the tray log.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Threading;
using System.Reflection;

using AppModule.NamedPipes;

using ADODB;
using EventLogFile;
using AppModule.InterProcessComm;

namespace DBCommonTools
{
    
    public class DBCommon
    {
        /// <summary>
        /// Returns false, with an empty reply, if no connection is made (GetConnection has tried for
        /// about 7 seconds) or the exchange throws.
        /// </summary>
        public static bool ReliableNamedPipeCommunication(string input, out string output)
        {
            output = "";
            bool flag = false;
            IInterProcessConnection connection = null;

            try
            {
                // When GetConnection gives up, it returns false and sets connection to null, so
                // flag stays false and output stays empty.
                if (GetConnection(out connection))
                {
                    connection.Write(input);
                    // One request gets exactly one reply, and the connection is closed straight
                    // after.
                    output = connection.Read();
                    flag = true;
                    connection.Close();
                }
            }
            catch (Exception)
            {
                // A connection that threw is closed as well.
                if (connection != null)
                    connection.Close();
            }

            return flag;
        }

        public static bool GetConnection(out IInterProcessConnection connection)
        {
            try
            {
                // The check is a post-increment test. Failures 1 to 71 log, sleep 100 ms and
                // retry. At the 72nd failure the counter already holds 71, which is more than 70,
                // so the method gives up after 72 connect attempts.
                int iRETRY_COUNT = 70;
                int iTryTime = 0;

                while (true)
                {
                    try
                    {
                        // Each attempt builds a new client for the pipe named "SMFPipe" on the
                        // local machine (".").
                        connection = new ClientPipeConnection("SMFPipe", ".");
                        connection.Connect();
                        break;
                    }
                    catch (NamedPipeIOException e1)
                    {
                        if (iTryTime++ > iRETRY_COUNT)
                        {
                            LogFile.WriteLog(SOFTWARE_PART.TRAY, "GetConnection() Exit Because error too many times - " + e1.Message);
                            connection = null;
                            return false;
                        }

                        LogFile.WriteLog(SOFTWARE_PART.TRAY, "GetConnection() Fails.  Tray Again and Wait - " + e1.Message);
                        Thread.Sleep(100);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // Any exception other than NamedPipeIOException skips the retry loop and fails at
                // once.
                LogFile.WriteLog(SOFTWARE_PART.TRAY, "GetConnection() Exception - " + e.Message);
                connection = null;
                return false;
            }
        }

        public static bool ExecuteCommand(string command)
        {
            LogFile.WriteLog(SOFTWARE_PART.TRAY, "ExecuteCommand() - " + command);
            try
            {
                string output = "";
                if (!ReliableNamedPipeCommunication(command, out output))
                    return false;
                LogFile.WriteLog(SOFTWARE_PART.TRAY, "ExecuteCommand() result - " + output);
                // Besides no reply, only the exact reply "FAILED" counts as failure; any other
                // reply, including an empty one, counts as success.
                if (output == "FAILED")
                    return false;
                else
                    return true;
            }
            catch (Exception e)
            {
                LogFile.WriteLog(SOFTWARE_PART.TRAY, "ExecuteCommand() Exception - " + e.Message);
                return false;
            }
        }

        public static bool ExecuteSQL(string sql)
        {
            LogFile.WriteLog(SOFTWARE_PART.TRAY, "ExecuteSQL() - " + sql);

            try
            {
                // The <<EXECUTE_SQL>> prefix marks this as SQL. ExecuteCommand sends its text with
                // no prefix.
                string input = "<<EXECUTE_SQL>>" + sql;
                string output = "";
                if (!ReliableNamedPipeCommunication(input, out output))
                    return false;
                LogFile.WriteLog(SOFTWARE_PART.TRAY, "ExecuteSQL() result - " + output);
                if (output == "FAILED")
                    return false;
                else
                    return true;
            }
            catch (Exception e)
            {
                LogFile.WriteLog(SOFTWARE_PART.TRAY, "ExecuteSQL() Exception - " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// The values go beside the SQL text, each after a NUL character; the service binds them to
        /// the SQL's ? marks in order.
        /// </summary>
        public static bool ExecuteSQL(string sql, params string[] values)
        {
            // For example, ExecuteSQL("UPDATE t SET a=? WHERE b=?", "1", "x") sends
            // "<<EXECUTE_SQL>>UPDATE t SET a=? WHERE b=?\01\0x". With no values, the SQL is sent
            // unchanged.
            return ExecuteSQL(sql + WithValues(values));
        }

        static string WithValues(string[] values)
        {
            string text = "";
            foreach (string value in values)
                text += "\0" + value;
            return text;
        }

        public static bool GetRecordsetOfSQL(out Recordset recSet, string sql)
        {
            LogFile.WriteLog(SOFTWARE_PART.TRAY, "GetRecordsetOfSQL() - " + sql);
            // The Recordset is created before the try block, so the out parameter is set even when
            // the call fails.
            recSet = new RecordsetClass();

            try
            {
                string input =
                "<<GET_RECORDSET_OF_SQL>>" +
                sql;
                string output = "";

                // The result is not checked. With no reply, output stays empty and LoadXml throws,
                // so the catch below logs, shows a message box and returns false.
                ReliableNamedPipeCommunication(input, out output);
                LogFile.WriteLog(SOFTWARE_PART.TRAY, "GetRecordsetOfSQL() result - " + output);
                if (output == "FAILED")
                    return false;

                XmlDocument xmlDoc = new System.Xml.XmlDocument();
                // The reply is parsed and written back out through XmlDocument, so a reply that is
                // not well-formed XML throws here, before ADO sees it.
                xmlDoc.LoadXml(output);

                ADODB.Stream stream = new ADODB.Stream();
                stream.Type = ADODB.StreamTypeEnum.adTypeText;
                stream.Open(System.Reflection.Missing.Value, ADODB.ConnectModeEnum.adModeUnknown, ADODB.StreamOpenOptionsEnum.adOpenStreamUnspecified, "", "");
                stream.Type = ADODB.StreamTypeEnum.adTypeText;
                //assume one block will be big enough
                stream.WriteText(xmlDoc.OuterXml, StreamWriteEnum.adWriteChar);
                stream.Flush();
                // Rewinding to the start lets Recordset.Open read all of the XML just written.
                stream.Position = 0;

                object rcdAffected = System.Reflection.Missing.Value;
                // The Recordset is opened from the XML in the stream, with a keyset cursor and
                // optimistic locking. The stream is closed only after Open has read it.
                recSet.Open(stream, rcdAffected, CursorTypeEnum.adOpenKeyset, LockTypeEnum.adLockOptimistic, -1);
                stream.Close();

                return true;
            }
            catch (Exception e)
            {
                LogFile.WriteLog(SOFTWARE_PART.TRAY, "GetRecordsetOfSQL() Exception - " + e.Message);
                MessageBox.Show("DBCommon: " + e.Message);
                return false;
            }
        }

        public static bool GetRecordsetOfSQL(out Recordset recSet, string sql, params string[] values)
        {
            // Values are added the same way as in ExecuteSQL, after the <<GET_RECORDSET_OF_SQL>>
            // tag and the SQL text.
            return GetRecordsetOfSQL(out recSet, sql + WithValues(values));
        }
    }
}
