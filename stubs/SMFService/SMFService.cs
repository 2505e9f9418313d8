// Stand-in for the SmartFace service (SMFService.exe with its NamedPipesServer): answers DBCommon's
// commands on pipe "SMFPipe" over SmartFace.db, a SQLite file in the install folder in place of
// SmartFace.mdb. A request is "<<EXECUTE_SQL>>", "<<GET_RECORDSET_OF_SQL>>" or
// "<<CHECK_SERVICE_GROUP_ORDER_LIST>>" with its SQL text, then the values for the SQL's ? marks, each
// after a NUL character; the reply is "FAILED" on any failure.
using System;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Xml;
using AppModule.NamedPipes;
using EventLogFile;
using Microsoft.Win32;
using Mono.Data.Sqlite;

namespace SMFService
{
    class SMFService
    {
        const string SchemaNs = "uuid:BDC6E3F0-6DA3-11d1-A2A3-00AA00C14882";
        const string TypeNs = "uuid:C2F41010-65B3-11d1-A29F-00AA00C14882";
        const string RowsetNs = "urn:schemas-microsoft-com:rowset";
        const string RowNs = "#RowsetSchema";

        static string database;

        static void Main(string[] args)
        {
            // With a folder, it is made the install folder first, as the installer would.
            if (args.Length > 0)
            {
                Directory.CreateDirectory(args[0]);
                RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\EntranceGuard");
                key.SetValue("AppDirectory", Path.GetFullPath(args[0]));
                key.Close();
            }
            database = Path.Combine(Util.AppDirectory.Get(), "SmartFace.db");
            if (!File.Exists(database))
                Create();

            Console.WriteLine("SMFService: pipe SMFPipe, database " + database);
            // The next instance listens before the connected one is served, so the pipe never goes away.
            NamedPipeServerStream pipe = Listen();
            while (true)
            {
                pipe.WaitForConnection();
                NamedPipeServerStream next = Listen();
                ThreadPool.QueueUserWorkItem(Serve, pipe);
                pipe = next;
            }
        }

        static NamedPipeServerStream Listen()
        {
            return new NamedPipeServerStream("SMFPipe", PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
        }

        static void Create()
        {
            string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SmartFace.sql"));
            try
            {
                using (SqliteConnection connection = Open())
                using (SqliteCommand command = new SqliteCommand(schema, connection))
                    command.ExecuteNonQuery();
            }
            catch (Exception)
            {
                File.Delete(database);
                throw;
            }
        }

        static SqliteConnection Open()
        {
            SqliteConnection connection = new SqliteConnection("Data Source=" + database);
            connection.Open();
            return connection;
        }

        static void Serve(object state)
        {
            using (NamedPipeServerStream pipe = (NamedPipeServerStream)state)
            {
                try
                {
                    PipeMessage.Write(pipe, Answer(PipeMessage.Read(pipe)));
                }
                catch (EndOfStreamException)
                {
                    // A client that connected and left without a request.
                }
                catch (Exception e)
                {
                    // A client that went away before its reply ends only its own exchange.
                    LogFile.WriteLog(SOFTWARE_PART.NAMED_PIPES, "Serve() Exception - " + e.Message);
                }
            }
        }

        static string Answer(string request)
        {
            try
            {
                string[] parts = request.Split('\0');
                using (SqliteConnection connection = Open())
                using (SqliteCommand command = new SqliteCommand(connection))
                {
                    for (int i = 1; i < parts.Length; i++)
                        command.Parameters.Add(new SqliteParameter { Value = parts[i] });

                    if (parts[0].StartsWith("<<EXECUTE_SQL>>"))
                    {
                        command.CommandText = parts[0].Substring("<<EXECUTE_SQL>>".Length);
                        return command.ExecuteNonQuery().ToString();
                    }
                    if (parts[0].StartsWith("<<GET_RECORDSET_OF_SQL>>"))
                    {
                        command.CommandText = parts[0].Substring("<<GET_RECORDSET_OF_SQL>>".Length);
                        return Rowset(command);
                    }
                    if (parts[0] == "<<CHECK_SERVICE_GROUP_ORDER_LIST>>")
                    {
                        // The enrolled accounts in PK order, numbered from 1.
                        command.CommandText =
                            "BEGIN; DELETE FROM ServiceGroupOrderList; " +
                            "INSERT INTO ServiceGroupOrderList (AccountsPK, UserIdentity) SELECT PK, UserIdentity FROM SmartFaceAccounts ORDER BY PK; COMMIT;";
                        return command.ExecuteNonQuery().ToString();
                    }
                    throw new ArgumentException("Unknown request");
                }
            }
            catch (Exception e)
            {
                LogFile.WriteLog(SOFTWARE_PART.SERVICE, "Answer() Exception - " + e.Message + " - " + request.Replace('\0', ' '));
                return "FAILED";
            }
        }

        /// <summary>
        /// The rows in the ADO XML persistence format that ADODB.Recordset reads.
        /// </summary>
        static string Rowset(SqliteCommand command)
        {
            StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
            using (SqliteDataReader reader = command.ExecuteReader())
            using (XmlWriter xml = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                xml.WriteStartElement("xml");
                xml.WriteAttributeString("xmlns", "s", null, SchemaNs);
                xml.WriteAttributeString("xmlns", "dt", null, TypeNs);
                xml.WriteAttributeString("xmlns", "rs", null, RowsetNs);
                xml.WriteAttributeString("xmlns", "z", null, RowNs);

                string[] names = new string[reader.FieldCount];
                xml.WriteStartElement("Schema", SchemaNs);
                xml.WriteAttributeString("id", "RowsetSchema");
                xml.WriteStartElement("ElementType", SchemaNs);
                xml.WriteAttributeString("name", "row");
                xml.WriteAttributeString("content", "eltOnly");
                for (int i = 0; i < names.Length; i++)
                {
                    names[i] = XmlConvert.EncodeLocalName(reader.GetName(i));
                    xml.WriteStartElement("AttributeType", SchemaNs);
                    xml.WriteAttributeString("name", names[i]);
                    if (names[i] != reader.GetName(i))
                        xml.WriteAttributeString("name", RowsetNs, reader.GetName(i));
                    xml.WriteAttributeString("number", RowsetNs, (i + 1).ToString());
                    xml.WriteStartElement("datatype", SchemaNs);
                    xml.WriteAttributeString("type", TypeNs, TypeName(reader.GetFieldType(i)));
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }
                xml.WriteStartElement("extends", SchemaNs);
                xml.WriteAttributeString("type", "rs:rowbase");
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.WriteEndElement();

                xml.WriteStartElement("data", RowsetNs);
                while (reader.Read())
                {
                    xml.WriteStartElement("row", RowNs);
                    for (int i = 0; i < names.Length; i++)
                        if (!reader.IsDBNull(i))
                            xml.WriteAttributeString(names[i], Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture));
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            return text.ToString();
        }

        static string TypeName(Type type)
        {
            if (type == typeof(long))
                return "i8";
            if (type == typeof(int))
                return "int";
            if (type == typeof(double))
                return "float";
            if (type == typeof(bool))
                return "boolean";
            return "string";
        }
    }
}
