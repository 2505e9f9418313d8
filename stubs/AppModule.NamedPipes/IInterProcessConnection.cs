// Stand-in for AppModule.InterProcessComm.IInterProcessConnection (outside AppModule.NamedPipes library).
namespace AppModule.InterProcessComm
{
    public interface IInterProcessConnection
    {
        void Connect();
        string Read();
        void Write(string text);
        void Close();
    }
}
