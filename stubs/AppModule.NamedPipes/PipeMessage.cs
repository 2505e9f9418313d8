// Part of the AppModule.NamedPipes stand-in, shared with the SMFService stand-in: one message on the
// pipe is its UTF-8 byte count (4 bytes, little-endian) followed by the bytes.
using System;
using System.IO;
using System.Text;

namespace AppModule.NamedPipes
{
    internal static class PipeMessage
    {
        public static string Read(Stream pipe)
        {
            byte[] bytes = ReadBytes(pipe, BitConverter.ToInt32(ReadBytes(pipe, 4), 0));
            return Encoding.UTF8.GetString(bytes);
        }

        public static void Write(Stream pipe, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            byte[] message = new byte[4 + bytes.Length];
            BitConverter.GetBytes(bytes.Length).CopyTo(message, 0);
            bytes.CopyTo(message, 4);
            pipe.Write(message, 0, message.Length);
            pipe.Flush();
        }

        static byte[] ReadBytes(Stream pipe, int count)
        {
            byte[] bytes = new byte[count];
            for (int done = 0, n; done < count; done += n)
                if ((n = pipe.Read(bytes, done, count - done)) == 0)
                    throw new EndOfStreamException("The pipe closed before the whole message was read.");
            return bytes;
        }
    }
}
