// Stand-in for ADODB.Stream (COM ADO): a text stream in memory that a Recordset is opened from.
using System.Text;

namespace ADODB
{
    public class Stream
    {
        internal StringBuilder text = new StringBuilder();

        public StreamTypeEnum Type { get; set; }

        public int Position { get; set; }

        public void Open(object Source, ConnectModeEnum Mode, StreamOpenOptionsEnum Options, string UserName, string Password)
        {
            text.Length = 0;
            Position = 0;
        }

        public void WriteText(string Data, StreamWriteEnum Options)
        {
            text.Remove(Position, System.Math.Min(Data.Length, text.Length - Position));
            text.Insert(Position, Data);
            Position += Data.Length;
        }

        public void Flush()
        {
        }

        public void Close()
        {
            text.Length = 0;
        }
    }
}
