/*
 * Declares P/Invoke signatures for user32 window queries and the advapi32 LogonUser call, plus
 * enums whose values match the Win32 LOGON32 constants passed as LogonUser's int arguments.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Win32API
{
    public class Win32
    {
        /// <summary>
        /// Cast to int for the dwLogonType argument of LogonUser.
        /// </summary>
        public enum LogonType
        {
            LOGON32_LOGON_INTERACTIVE = 2,
            LOGON32_LOGON_NETWORK = 3,
            LOGON32_LOGON_BATCH = 4,
            LOGON32_LOGON_SERVICE = 5,
            LOGON32_LOGON_UNLOCK = 7,
            LOGON32_LOGON_NETWORK_CLEARTEXT = 8,
            LOGON32_LOGON_NEW_CREDENTIALS = 9,
        }

        public enum LogonProvider
        {
            LOGON32_PROVIDER_DEFAULT = 0
        }

        /// <summary>
        /// Fills buf with up to nMaxCount characters and returns the number copied.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetClassName")]
        public static extern int GetClassName(int hwnd, StringBuilder buf, int nMaxCount);
        [DllImport("user32.dll", EntryPoint = "GetWindowText")]
        public static extern int GetWindowText(int hwnd, StringBuilder buf, int nMaxCount);
        [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId", SetLastError = true)]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32", EntryPoint = "GetWindowThreadProcessId")]
        private static extern UInt32 GetWindowThreadProcessId(int hWnd, out int lpdwProcessId);
        /// <summary>
        /// This overload sends a string as lParam; the one below passes raw pointer-sized values.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendDlgItemMessage", CharSet = CharSet.Auto)]

        public static extern IntPtr SendDlgItemMessage(IntPtr hDlg, int nIDDlgItem,

                                               uint Msg, int wParam, string lParam);

        [DllImport("user32.dll", EntryPoint = "SendDlgItemMessage")]

        public static extern IntPtr SendDlgItemMessage(IntPtr hDlg, int nIDDlgItem,

                                               uint Msg, UIntPtr wParam, IntPtr lParam);



        /// <summary>
        /// Returns the id of the process that owns the window and discards the thread id the call
        /// returns.
        /// </summary>
        public static int GetWindowProcessID(int hwnd)
        {
            int pid = 1;

            GetWindowThreadProcessId(hwnd, out pid);
            return pid;
        }
        /// <summary>
        /// On success phToken receives a logon token. When it returns false, SetLastError lets the
        /// caller read the error through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool LogonUser(string lpszUsername, 
             string lpszDomain, 
             string lpszPassword, 
             int dwLogonType, 
             int dwLogonProvider, 
            out IntPtr phToken);
       
    }
}
