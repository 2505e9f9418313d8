/*
 * Tags the program part a LogFile.WriteLog entry belongs to; values count up from 0.
 */
namespace EventLogFile
{
    public enum SOFTWARE_PART
    {
        SERVICE, NAMED_PIPES, TRAY
    }
}
