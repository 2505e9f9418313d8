/*
 * Turns a string into encrypted bytes, and encrypted bytes back into a string, through
 * CyralioCrypt.dll. GetEncryptBytes and GetDecryptBytes follow the same sequence: encode the key
 * as UTF-16, call InitialCrypt, make one CryptOneTime pass into an oversized scratch buffer, then
 * call ReleaseCrypt. ReleaseCrypt runs on success, on init failure and in the exception handler.
 * Plain text is UTF-16 on both sides, so decrypted byte counts are halved to get characters.
 * Failures are logged under SOFTWARE_PART.NAMED_PIPES and reported as false instead of an
 * exception.
 */
using System;
using System.Runtime.InteropServices;
using EventLogFile;

namespace Server
{
    /// <summary>
    /// Wraps CyralioCrypt.dll; InitialCrypt sets the key state that later calls use, and
    /// ReleaseCrypt clears it.
    /// </summary>
    class CryptDll
    {
        #region DLL Imports

        [DllImport("CyralioCrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool InitialCrypt(byte[] szPassword);

        [DllImport("CyralioCrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool Crypt(byte[] szInputBuffer, byte[] szOutputBuffer, ref uint dwCount, uint bufferLen, bool Final, bool isEncrypt);

        [DllImport("CyralioCrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint CryptOneTime(byte[] szInputBuffer, byte[] szOutputBuffer, uint inputBufferLen, bool isEncrypt);

        [DllImport("CyralioCrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool ReleaseCrypt();

        [DllImport("CyralioCrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint GetMaxBufferLength();

        [DllImport("CyralioCrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint GetBlockLength();

        #endregion

        #region My Functions

        /// <summary>
        /// On success output holds exactly the bytes CryptOneTime reported; on failure it stays
        /// null. A null value or key throws inside the try and ends in the catch, returning false.
        /// </summary>
        public static bool GetEncryptBytes(string value, string key, out byte[] output)
        {
            output = null;
            try
            {
                byte[] passwordByte = System.Text.Encoding.Unicode.GetBytes(key);
                if (InitialCrypt(passwordByte))
                {
                    byte[] textBytes = System.Text.Encoding.Unicode.GetBytes(value);
                    // Scratch space is at least 1000 bytes and at least one block longer than the
                    // input. "abc" encodes to 6 bytes, so if GetBlockLength returned 16 the size
                    // would be Max(1000, 22) = 1000.
                    byte[] resultBytes = new byte[Math.Max(1000, textBytes.Length + (int)GetBlockLength())];

                    uint len = (uint)textBytes.Length;
                    uint dwCount = CryptOneTime(textBytes, resultBytes, len, true);
                    // dwCount is the byte count CryptOneTime wrote; only that prefix of the
                    // scratch buffer is copied out.
                    byte[] result = new byte[dwCount];

                    for (int i = 0; i < dwCount; i++)
                        result[i] = resultBytes[i];

                    // Native key state is released before returning; the failure and exception
                    // paths below also call ReleaseCrypt, so state is cleared on each exit.
                    ReleaseCrypt();

                    output = result;
                    return true;
                }
                else
                {
                    LogFile.WriteLog(SOFTWARE_PART.NAMED_PIPES, "GetEncryptBytes() InitialCrypt() Failed");
                    ReleaseCrypt();
                    return false;
                }
            }
            catch (Exception exp)
            {
                LogFile.WriteLog(SOFTWARE_PART.NAMED_PIPES, "GetEncryptBytes() Exception - " + exp.Message);
                ReleaseCrypt();
                return false;
            }
        }// GetEncryptBytes

        /// <summary>
        /// Reverses GetEncryptBytes for bytes made with the same key; on failure outputString is
        /// left as "" rather than null.
        /// </summary>
        public static bool GetDecryptBytes(byte[] dataBytes, string key, out string outputString)
        {

            outputString = "";
            try
            {

                byte[] passwordByte = System.Text.Encoding.Unicode.GetBytes(key);
                if (InitialCrypt(passwordByte))
                {
                    byte[] textBytes = dataBytes;

                    byte[] resultBytes = new byte[Math.Max(1000, textBytes.Length + (int)GetBlockLength())];

                    uint len = (uint)textBytes.Length;
                    uint dwCount = CryptOneTime(textBytes, resultBytes, len, false);


                    // Native state is released here; the decoding below works only on resultBytes.
                    ReleaseCrypt();

                    string outputTemp = System.Text.Encoding.Unicode.GetString(resultBytes);
                    // The whole scratch buffer is decoded, then cut to dwCount / 2 characters
                    // because each UTF-16 char is two bytes. 10 decrypted bytes give 5 characters,
                    // and an odd count drops its last byte.
                    outputString = outputTemp.Substring(0, (int)(dwCount / 2));

                    return true;
                }
                else
                {
                    LogFile.WriteLog(SOFTWARE_PART.NAMED_PIPES, "GetDecryptBytes() InitialCrypt() Failed");
                    ReleaseCrypt();
                    return false;
                }
            }
            catch (Exception exp)
            {
                LogFile.WriteLog(SOFTWARE_PART.NAMED_PIPES, "GetDecryptBytes() Exception - " + exp.Message);
                ReleaseCrypt();
                return false;
            }

        }// GetDecryptBytes


        #endregion
    }

}
