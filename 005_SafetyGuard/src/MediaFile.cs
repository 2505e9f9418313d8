using System;
using System.IO;

namespace SafetyGuard
{
    /// <summary>
    /// Where the recordings and their schedule file are kept: the Media folder of the install
    /// folder that the installer writes to HKLM\SOFTWARE\EntranceGuard\AppDirectory.
    /// </summary>
    public class MediaFile
    {
        public static string SaveFolder
        {
            get { return Path.Combine(Util.AppDirectory.Get(), "Media"); }
        }
    }

    /// <summary>
    /// The order is fixed: the pages index their label arrays with these values.
    /// </summary>
    public enum LimitMode
    {
        None,
        Time,
        Space
    }

    /// <summary>
    /// One recording: when it starts, its sensitivity (0 Normal, 1 High) and how it is limited
    /// (minutes for Time, megabytes for Space).
    /// </summary>
    public class RecordSchedule
    {
        public DateTime Date;
        public int Sensitive;
        public LimitMode LimitMode;
        public int LimitValue;
    }
}
