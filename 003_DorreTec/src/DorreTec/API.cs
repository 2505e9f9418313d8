/*
 * Declares the managed side of the native FaceEngine.dll face engine: size constants, sequential
 * structs for candidate, face-box and eye-point records, and static P/Invoke entry points. Most
 * imports take no arguments, so the engine must keep its own state between calls. FaceDetection
 * receives an image byte buffer and SetUserIdentity a string. GetFaceObject and GetEyesObject
 * return coordinates for an index through out parameters. Initialize and UnInitialize each take an
 * FRMode to pick the task. IsPassEyesConfidence is the only managed logic.
 */
using System;
using System.Runtime.InteropServices;
using EventLogFile;



namespace DorreTec
{
    public enum TEMPLATE_LENGTH
    {
        value = 5012
    };

    public enum STRING_LENGTH
    {
        /// <summary>
        /// STRING_LENGTH.value is the SizeConst of Candidate.strClassLabel, so that field marshals
        /// as an inline fixed block of 256 characters rather than a pointer. Changing it changes
        /// the struct size the native side must agree on.
        /// </summary>
        value = 256
    };


    /// <summary>
    /// Sequential layout fixes field order and CharSet.Unicode makes the inline label two bytes per
    /// character; reordering fields breaks the match with native memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct Candidate
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = (int)STRING_LENGTH.value)]
        public string strClassLabel;
        public float fDist;
        public Byte bConfi;
    }


    // 人臉資訊
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FACE_DETECTION_CANDIDATE
    {
        public int nLeft;
        public int nRight;
        public int nTop;
        public int nBottom;
        public float fConfidence;
    }

    // 眼睛座標
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct EyePoint
    {
        public int xleft;
        public int yleft;
        public int xright;
        public int yright;
        public float confidence;
    }

    /// <summary>
    /// Static imports from FaceEngine.dll. CharSet.Unicode sends string arguments such as
    /// SetUserIdentity's as UTF-16, and bool results use the default four-byte Win32 BOOL
    /// marshaling.
    /// </summary>
    public class FaceEngine
    {
        // 初始化
        [DllImport("FaceEngine.dll", CharSet = CharSet.Unicode)]
        public static extern bool Initialize(int width, int height, FRMode Task);

        // 結束
        [DllImport("FaceEngine.dll", CharSet = CharSet.Unicode)]
        public static extern bool UnInitialize(FRMode Task);

        // 偵測人臉
        [DllImport("FaceEngine.dll", CharSet = CharSet.Unicode)]
        public static extern int FaceDetection(Byte[] imgBuff, bool bTryToFind);

        // 辨識
        [DllImport("FaceEngine.dll", CharSet = CharSet.Unicode)]
        public static extern string FaceRecognition();

        // 1:1人臉驗證
        [DllImport("FaceEngine.dll", CharSet = CharSet.Unicode)]
        public static extern bool FaceVerification();

        // 載入資料庫的features和doc
        [DllImport("FaceEngine.dll", CharSet = CharSet.Unicode)]
        public static extern bool LoadAllFeaturesFromDB();

        // 載入current features的doc
        [DllImport("FaceEngine.dll", CharSet = CharSet.Unicode)]
        public static extern bool LoadCurrentFeature();

        // 移除current features
        [DllImport("FaceEngine.dll", CharSet = CharSet.Unicode)]
        public static extern bool RemoveCurrentFeature();


        // 將current features存入資料庫
        [DllImport("FaceEngine.dll", CharSet = CharSet.Unicode)]
        public static extern bool SaveCurrentFeatureToDB();


        // 設定使用者身分證號碼
        [DllImport("FaceEngine.dll", CharSet = CharSet.Unicode)]
        public static extern bool SetUserIdentity(string userIdentity);

        // 取得人臉座標
        [DllImport("FaceEngine.dll", CharSet = CharSet.Unicode)]
        public static extern bool GetFaceObject(int index, out int x, out int y, out int width, out int height);

        // 取得眼睛座標
        [DllImport("FaceEngine.dll", CharSet = CharSet.Unicode)]
        public static extern bool GetEyesObject(int index, out int leftX, out int leftY, out int rightX, out int rightY);

        // 計算註冊樣本的特徵
        [DllImport("FaceEngine.dll", CharSet = CharSet.Unicode)]
        public static extern bool CalculateEnrollFeature();

        // 眼睛信心度是否通過
        public static bool IsPassEyesConfidence(float confidence)
        {
            // Inclusive threshold on the raw value: 0.5 passes, 0.49 fails.
            return confidence >= 0.5f;
        }

    };
}
