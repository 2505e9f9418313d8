// Stand-in for AppModule.NamedPipes.ClientPipeConnection (outside AppModule.NamedPipes library):
// a client over System.IO.Pipes; each message is framed as in PipeMessage.
using System;
using System.IO.Pipes;
using AppModule.InterProcessComm;

namespace AppModule.NamedPipes
{
    public class ClientPipeConnection : IInterProcessConnection
    {
        // A pipe with no server fails at once, as the Windows call does; callers retry.
        const int ConnectTimeout = 0;

        NamedPipeClientStream pipe;

        public ClientPipeConnection(string name, string server)
        {
            pipe = new NamedPipeClientStream(server, name, PipeDirection.InOut);
        }

        public void Connect()
        {
            try
            {
                pipe.Connect(ConnectTimeout);
            }
            catch (Exception e)
            {
                throw new NamedPipeIOException("Unable to connect to the pipe: " + e.Message, e);
            }
        }

        public string Read()
        {
            return PipeMessage.Read(pipe);
        }

        public void Write(string text)
        {
            PipeMessage.Write(pipe, text);
        }

        public void Close()
        {
            pipe.Dispose();
        }
    }
}
