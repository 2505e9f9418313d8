// Stand-in for ADODB.Recordset / RecordsetClass, Fields and Field (COM ADO): Open reads the ADO XML
// persistence format (s:Schema with s:AttributeType and dt:type, rs:data with z:row) from a Stream.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace ADODB
{
    public class Recordset
    {
        const string SchemaNs = "uuid:BDC6E3F0-6DA3-11d1-A2A3-00AA00C14882";
        const string TypeNs = "uuid:C2F41010-65B3-11d1-A29F-00AA00C14882";
        const string RowsetNs = "urn:schemas-microsoft-com:rowset";
        const string RowNs = "#RowsetSchema";

        List<object[]> rows = new List<object[]>();
        int position;

        public Fields Fields { get; private set; }

        public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options)
        {
            Stream stream = (Stream)Source;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(stream.text.ToString(stream.Position, stream.text.Length - stream.Position));
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("s", SchemaNs);
            ns.AddNamespace("dt", TypeNs);
            ns.AddNamespace("rs", RowsetNs);
            ns.AddNamespace("z", RowNs);

            List<string> attributes = new List<string>();
            List<string> names = new List<string>();
            List<string> types = new List<string>();
            foreach (XmlElement column in doc.SelectNodes("//s:Schema/s:ElementType/s:AttributeType", ns))
            {
                attributes.Add(column.GetAttribute("name"));
                string name = column.GetAttribute("name", RowsetNs);
                names.Add(name.Length > 0 ? name : column.GetAttribute("name"));
                XmlElement type = (XmlElement)column.SelectSingleNode("s:datatype", ns);
                types.Add(type != null ? type.GetAttribute("type", TypeNs) : column.GetAttribute("type", TypeNs));
            }

            rows.Clear();
            foreach (XmlElement row in doc.SelectNodes("//rs:data/z:row", ns))
            {
                object[] values = new object[attributes.Count];
                for (int i = 0; i < values.Length; i++)
                {
                    XmlAttribute value = row.GetAttributeNode(attributes[i]);
                    values[i] = value == null ? DBNull.Value : Typed(value.Value, types[i]);
                }
                rows.Add(values);
            }

            Fields = new Fields(this, names);
            position = 0;
        }

        static object Typed(string value, string type)
        {
            switch (type)
            {
                case "int":
                case "i4":
                    return int.Parse(value, CultureInfo.InvariantCulture);
                case "i8":
                    return long.Parse(value, CultureInfo.InvariantCulture);
                case "float":
                case "r8":
                    return double.Parse(value, CultureInfo.InvariantCulture);
                case "boolean":
                    return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
                default:
                    return value;
            }
        }

        internal object Value(int column)
        {
            // With no current record this throws InvalidOperationException, while ADO raises a COM
            // error with this message.
            if (EOF)
                throw new InvalidOperationException("Either BOF or EOF is True, or the current record has been deleted.");
            return rows[position][column];
        }

        public bool EOF { get { return position >= rows.Count; } }

        public void MoveNext()
        {
            if (EOF)
                throw new InvalidOperationException("Either BOF or EOF is True, or the current record has been deleted.");
            position++;
        }

        public void Close()
        {
            rows.Clear();
            Fields = null;
        }
    }

    public class RecordsetClass : Recordset
    {
    }

    public class Fields
    {
        Recordset recordset;
        List<string> names;

        internal Fields(Recordset recordset, List<string> names)
        {
            this.recordset = recordset;
            this.names = names;
        }

        public Field this[object Index]
        {
            get
            {
                int column = Index is string ? names.FindIndex(n => string.Equals(n, (string)Index, StringComparison.OrdinalIgnoreCase)) : Convert.ToInt32(Index);
                // An unknown name or ordinal throws IndexOutOfRangeException here, while ADO
                // raises a COM error.
                if (column < 0 || column >= names.Count)
                    throw new IndexOutOfRangeException("Item cannot be found in the collection corresponding to the requested name or ordinal.");
                return new Field(recordset, column);
            }
        }
    }

    public class Field
    {
        Recordset recordset;
        int column;

        internal Field(Recordset recordset, int column)
        {
            this.recordset = recordset;
            this.column = column;
        }

        public object Value { get { return recordset.Value(column); } }
    }
}
