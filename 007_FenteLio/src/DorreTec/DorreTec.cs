/*
 * Declares size constants, a recognition mode and plain structs for face detection boxes, match
 * candidates and eye positions. Candidate's label carries a marshaling attribute.
 */
using System;
using System.Runtime.InteropServices;
namespace DorreTec
{
    public enum TEMPLATE_LENGTH
    {
        value = 5012

    };

    public enum STRING_LENGTH
    {
        value = 256

    };

    public enum FRMode
    {
        Verification,
        WatchList
    }

    public struct FACE_DETECTION_CANDIDATE
    {
        public Int32 nLeft;
        public Int32 nRight;
        public Int32 nTop;
        public Int32 nBottom;
        public float fConfidence;
    };

    public struct Candidate
    {
        /// <summary>
        /// The label is marshaled inline as a fixed character buffer of STRING_LENGTH.value (256)
        /// characters, not as a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)STRING_LENGTH.value)]
        public String strClassLabel;
        public float fDist;
        public Byte bConfi;

    }

    public struct EyePoint
    {
        public Int32 xleft;
        public Int32 yleft;
        public Int32 xright;
        public Int32 yright;
        public float confidence;
    }

}
