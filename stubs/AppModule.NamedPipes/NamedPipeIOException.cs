// Stand-in for AppModule.NamedPipes.NamedPipeIOException (outside AppModule.NamedPipes library).
namespace AppModule.NamedPipes
{
    public class NamedPipeIOException : System.Exception
    {
        public NamedPipeIOException(string message, System.Exception inner) : base(message, inner)
        {
        }
    }
}
