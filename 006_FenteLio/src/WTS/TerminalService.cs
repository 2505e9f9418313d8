/*
 * Wraps the Windows Terminal Services API in wtsapi32.dll through P/Invoke and turns its native
 * buffers into managed values for the local server. GetActiveSessionId enumerates sessions and
 * returns the id of the first active one, which can then be passed to the per-session helpers that
 * read the user, domain, client name, protocol, display or address. Each helper calls
 * WTSQuerySessionInformation with IntPtr.Zero as the server, reads the returned buffer on success,
 * frees it with WTSFreeMemory, and yields an empty string when the query fails. The enums and
 * structs mirror native layouts, so their member order and field types decide what the native
 * calls read and write.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace WTS
{
    public class TerminalService
    {
        public const int WTS_CURRENT_SERVER_HANDLE = -1;
        public const int WTS_CURRENT_SESSION = -1;

        /// <summary>
        /// These codes are compared in GetClientProtocolType against the 16-bit value the session
        /// query returns; any code other than these three leaves the result empty.
        /// </summary>
        public const int WTS_PROTOCOL_TYPE_CONSOLE = 0;
        public const int WTS_PROTOCOL_TYPE_ICA = 1;
        public const int WTS_PROTOCOL_TYPE_RDP = 2;

        #region Enums

        /// <summary>
        /// Members take the values 0, 1, 2 and so on in declaration order and are passed straight
        /// to WTSQuerySessionInformation, so reordering or inserting members would make the helpers
        /// request different information.
        /// </summary>
        public enum WTSInfoClass
        {
            WTSInitialProgram,
            WTSApplicationName,
            WTSWorkingDirectory,
            WTSOEMId,
            WTSSessionId,
            WTSUserName,
            WTSWinStationName,
            WTSDomainName,
            WTSConnectState,
            WTSClientBuildNumber,
            WTSClientName,
            WTSClientDirectory,
            WTSClientProductId,
            WTSClientHardwareId,
            WTSClientAddress,
            WTSClientDisplay,
            WTSClientProtocolType
        }

        /// <summary>
        /// Declaration order sets the numeric class passed to WTSQueryUserConfig, so
        /// GetClientTerminalServerHomeDir depends on WTSUserConfigTerminalServerHomeDir keeping its
        /// position.
        /// </summary>
        public enum WTS_CONFIG_CLASS
        {
            WTSUserConfigInitialProgram,
            WTSUserConfigWorkingDirectory,
            WTSUserConfigfInheritInitialProgram,
            WTSUserConfigfAllowLogonTerminalServer,
            WTSUserConfigTimeoutSettingsConnections,
            WTSUserConfigTimeoutSettingsDisconnections,
            WTSUserConfigTimeoutSettingsIdle,
            WTSUserConfigfDeviceClientDrives,
            WTSUserConfigfDeviceClientPrinters,
            WTSUserConfigfDeviceClientDefaultPrinter,
            WTSUserConfigBrokenTimeoutSettings,
            WTSUserConfigReconnectSettings,
            WTSUserConfigModemCallbackSettings,
            WTSUserConfigModemCallbackPhoneNumber,
            WTSUserConfigShadowingSettings,
            WTSUserConfigTerminalServerProfilePath,
            WTSUserConfigTerminalServerHomeDir,
            WTSUserConfigTerminalServerHomeDirDrive,
            WTSUserConfigfTerminalServerRemoteHomeDir
        }

        /// <summary>
        /// Compared against the State field unmarshaled from each session entry, so the order must
        /// match the native numbering; GetActiveSessionId looks only for WTSActive, which is 0.
        /// </summary>
        public enum WTS_CONNECTSTATE_CLASS
        {
            WTSActive,
            WTSConnected,
            WTSConnectQuery,
            WTSShadow,
            WTSDisconnected,
            WTSIdle,
            WTSListen,
            WTSReset,
            WTSDown,
            WTSInit
        }

        #endregion

        #region Structure

        /// <summary>
        /// Entries are unmarshaled one at a time from the WTSEnumerateSessions buffer, stepping by
        /// Marshal.SizeOf of this struct, so the field order and types set both the stride and
        /// where each field is read.
        /// </summary>
        public struct WTS_SESSION_INFO
        {
            public UInt32 SessionId;
            /// <summary>
            /// The native field is a pointer to a single-byte string, which the marshaler copies
            /// into a managed string.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public String pWinStationName;
            public WTS_CONNECTSTATE_CLASS State;
        }

        /// <summary>
        /// Laid out as three consecutive 32-bit values so GetClientDisplay can unmarshal the query
        /// buffer in one step.
        /// </summary>
        public struct WTS_CLIENT_DISPLAY
        {
            public UInt32 HorizontalResolution;
            public UInt32 VerticalResolution;
            public UInt32 ColorDepth;
        }

        public struct WTS_CLIENT_ADDRESS
        {
            public UInt32 AddressFamily;

            /// <summary>
            /// When marshaled as part of the struct, the array is an inline block of exactly 20
            /// bytes; GetClientAddress fills it by hand instead and sizes it from the returned byte
            /// count.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public Byte[] Address;
        }

        /// <summary>
        /// One entry of the WTSEnumerateServers buffer; GETSServerNameList steps through the
        /// entries by this struct's marshaled size.
        /// </summary>
        public struct WTS_SERVER_INFO
        {
            public string pServerName;
        }
        #endregion

        #region DLL Imports
        /// <summary>
        /// Buffers handed back through an out IntPtr by the query and enumeration calls are owned
        /// by the native side and are released here.
        /// </summary>
        [DllImport("wtsapi32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void WTSFreeMemory(IntPtr ppBuffer);
        /// <summary>
        /// No CharSet is given, so the default ANSI setting binds this call and the other
        /// string-returning imports to their ANSI exports, which is why the string results are read
        /// with PtrToStringAnsi.
        /// </summary>
        [DllImport("wtsapi32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool WTSQuerySessionInformation(
            IntPtr hServer,
            uint sessionId,
            WTSInfoClass wtsInfoClass,
            out IntPtr ppBuffer,
            out uint pBytesReturned);
        /// <summary>
        /// GetActiveSessionId uses pBytesReturned as the number of session entries in the returned
        /// buffer.
        /// </summary>
        [DllImport("wtsapi32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool WTSEnumerateSessions(
          IntPtr hServer,
          Int32 reserved,
          Int32 vesrion,
          out IntPtr ppBuffer,
          out UInt32 pBytesReturned);
        [DllImport("wtsapi32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool WTSQueryUserConfig(
          IntPtr pServerName,
          IntPtr pUserName,
          WTS_CONFIG_CLASS wtsInfoClass,
          out IntPtr ppBuffer,
          out UInt32 pBytesReturned
          );

        [DllImport("wtsapi32.dll", EntryPoint = "WTSEnumerateServers", CallingConvention = CallingConvention.StdCall)]
        public static extern bool WTSEnumerateServers(
          IntPtr pDomainName,
          UInt32 Reserved,
          UInt32 Version,
          out IntPtr ppServerInfo,
          out UInt32 pCount
        );


        /// <summary>
        /// Because SetLastError is set, a caller can read the Win32 error with
        /// Marshal.GetLastWin32Error after a false return. The bWait argument chooses whether the
        /// call returns only after the operation completes.
        /// </summary>
        [DllImport("wtsapi32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool WTSDisconnectSession(
            IntPtr hServer,
            uint sessionId,
            bool bWait);

        [DllImport("wtsapi32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool WTSLogoffSession(
            IntPtr hServer,
            uint SessionId,
            bool bWait);

        /// <summary>
        /// pTitle and pMessage are marshaled as ANSI strings, so TitleLength and MessageLength give
        /// their sizes in bytes. pResponse receives the recipient's answer, and Timeout and bWait
        /// control how long the call waits for it.
        /// </summary>
        [DllImport("wtsapi32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool WTSSendMessage(
            IntPtr hServer,
            [MarshalAs(UnmanagedType.I4)] uint SessionId,
            String pTitle,
            [MarshalAs(UnmanagedType.U4)] int TitleLength,
            String pMessage,
            [MarshalAs(UnmanagedType.U4)] int MessageLength,
            [MarshalAs(UnmanagedType.U4)] int Style,
            [MarshalAs(UnmanagedType.U4)] int Timeout,
            [MarshalAs(UnmanagedType.U4)] ref int pResponse,
            bool bWait);

        #endregion
        public static UInt32 GetActiveSessionId()
        {
            // This value stays 0 when no entry is in the WTSActive state.
            UInt32 sessid = 0;
            IntPtr buffer = IntPtr.Zero;
            UInt32 count = 0;

            // IntPtr.Zero targets the local server, and count receives the number of entries that
            // the loop walks.
            WTSEnumerateSessions(IntPtr.Zero, 0, 1, out buffer, out count);

            WTS_SESSION_INFO[] sessInfo = new WTS_SESSION_INFO[count];
            Type type = typeof(WTS_SESSION_INFO);
            int dataSize = Marshal.SizeOf(type);
            // The buffer address is held as a long so it can be advanced by dataSize for each
            // entry; for example, if dataSize is 24, the third entry starts at buffer + 48.
            long dataOffset = (long)buffer;
            for (int i = 0; i < count; i++)
            {
                sessInfo[i] = (WTS_SESSION_INFO)Marshal.PtrToStructure((System.IntPtr)dataOffset, type);
                dataOffset += dataSize;

                // The first entry in WTSActive state wins and the loop stops there, so the later
                // entries are not unmarshaled and sessInfo may be only partly filled.
                if (sessInfo[i].State == WTS_CONNECTSTATE_CLASS.WTSActive)
                {
                    sessid = sessInfo[i].SessionId;
                    break;
                }
            }

            // The buffer can be freed after the loop because PtrToStructure has already copied
            // each entry, including its name string, into managed memory.
            WTSFreeMemory(buffer);

            return sessid;
        }

        private static string GetClientDir(UInt32 sessionID)
        {
            IntPtr buffer = IntPtr.Zero;
            UInt32 count = 0;
            String ClientDir = "";
            if (WTSQuerySessionInformation(IntPtr.Zero, sessionID, WTSInfoClass.WTSClientDirectory, out buffer, out count) == true)
            {
                // PtrToStringAnsi copies the bytes up to the first zero byte, so the managed
                // string stays valid after the buffer is freed below.
                ClientDir = Marshal.PtrToStringAnsi(buffer);
            }
            WTSFreeMemory(buffer);
            return ClientDir;
        }

        /// <summary>
        /// Returns the session's user name, or an empty string when the query fails.
        /// </summary>
        internal static string GetUserName(uint sessionID)
        {
            IntPtr buffer = IntPtr.Zero;
            UInt32 count = 0;
            String uName = "";
            if (WTSQuerySessionInformation(IntPtr.Zero, sessionID, WTSInfoClass.WTSUserName, out buffer, out count) == true)
            {
                uName = Marshal.PtrToStringAnsi(buffer);
            }
            WTSFreeMemory(buffer);
            return uName;
        }

        /// <summary>
        /// Returns the session's domain name, or an empty string when the query fails.
        /// </summary>
        internal static string GetDomainName(uint sessionID)
        {
            IntPtr buffer = IntPtr.Zero;
            UInt32 count = 0;
            String DomainName = "";
            if (WTSQuerySessionInformation(IntPtr.Zero, sessionID, WTSInfoClass.WTSDomainName, out buffer, out count) == true)
            {
                DomainName = Marshal.PtrToStringAnsi(buffer);
            }
            WTSFreeMemory(buffer);
            return DomainName;
        }

        /// <summary>
        /// For example, a buffer whose first two bytes hold 2 yields "RDP"; a failed query or an
        /// unrecognised code returns an empty string.
        /// </summary>
        private static string GetClientProtocolType(UInt32 sessionID)
        {
            IntPtr buffer = IntPtr.Zero;
            UInt32 count = 0;
            int protocolType;
            String ConnectionType = "";
            if (WTSQuerySessionInformation(IntPtr.Zero, sessionID, WTSInfoClass.WTSClientProtocolType, out buffer, out count) == true)
            {
                // The buffer holds a single 16-bit integer, so only its first two bytes are read.
                protocolType = Marshal.ReadInt16(buffer);
                switch (protocolType)
                {
                    case WTS_PROTOCOL_TYPE_CONSOLE:
                        ConnectionType = "Console";
                        break;
                    case WTS_PROTOCOL_TYPE_ICA:
                        ConnectionType = "ICA";
                        break;
                    case WTS_PROTOCOL_TYPE_RDP:
                        ConnectionType = "RDP";
                        break;
                }
            }
            WTSFreeMemory(buffer);
            return ConnectionType;
        }

        private static string GetClientProductId(UInt32 sessionID)
        {
            IntPtr buffer = IntPtr.Zero;
            UInt32 count = 0;
            String ProductId = "";
            if (WTSQuerySessionInformation(IntPtr.Zero, sessionID, WTSInfoClass.WTSClientProductId, out buffer, out count) == true)
            {
                ProductId = Marshal.PtrToStringAnsi(buffer);
            }
            WTSFreeMemory(buffer);
            return ProductId;
        }

        private static string GetClientName(UInt32 sessionID)
        {
            IntPtr buffer = IntPtr.Zero;
            UInt32 count = 0;
            String ClientName = "";
            if (WTSQuerySessionInformation(IntPtr.Zero, sessionID, WTSInfoClass.WTSClientName, out buffer, out count) == true)
            {
                // The round trip through long leaves the address unchanged, so the name is read
                // from the start of the buffer.
                long dataOffset = (long)buffer;
                ClientName = Marshal.PtrToStringAnsi((System.IntPtr)dataOffset);

            }
            WTSFreeMemory(buffer);
            return ClientName;
        }

        /// <summary>
        /// Builds a multi-line block. For a 1024 by 768 display the text starts with a newline,
        /// followed by tab-indented "Horizontal: 1024" and "Vertical: 768" lines and then the
        /// ColorDepth line.
        /// </summary>
        private static string GetClientDisplay(UInt32 sessionID)
        {
            IntPtr buffer = IntPtr.Zero;
            UInt32 count = 0;
            StringBuilder ClientDisplay = new StringBuilder();
            WTS_CLIENT_DISPLAY wSessionInfo = new WTS_CLIENT_DISPLAY();
            Type type = typeof(WTS_CLIENT_DISPLAY);
            if (WTSQuerySessionInformation(IntPtr.Zero, sessionID, WTSInfoClass.WTSClientDisplay, out buffer, out count) == true)
            {
                // The buffer is copied into the three-field struct in one step, which needs the
                // struct layout to match the returned data.
                wSessionInfo = (WTS_CLIENT_DISPLAY)Marshal.PtrToStructure(buffer, type);

                ClientDisplay.Append("\n\t Horizontal:\t" + (wSessionInfo.HorizontalResolution).ToString());
                ClientDisplay.Append("\n\t Vertical:\t" + (wSessionInfo.VerticalResolution).ToString());

                ClientDisplay.Append("\n\t ColorDepth:\t " + (wSessionInfo.ColorDepth).ToString());

            }
            WTSFreeMemory(buffer);
            return ClientDisplay.ToString();
        }

        /// <summary>
        /// Produces a dotted four-part string from the bytes at offsets 6 through 9 of the returned
        /// buffer, or an empty string when the query fails.
        /// </summary>
        private static string GetClientAddress(UInt32 sessionID)
        {
            IntPtr buffer = IntPtr.Zero;
            UInt32 count = 0;
            StringBuilder ClientAddress = new StringBuilder();
            WTS_CLIENT_ADDRESS wSessionInfo = new WTS_CLIENT_ADDRESS();
            if (WTSQuerySessionInformation(IntPtr.Zero, sessionID, WTSInfoClass.WTSClientAddress, out buffer, out count) == true)
            {
                // The array holds one byte fewer than the returned count, so indexes 6 to 9 exist
                // only when count is at least 11; otherwise the reads below throw
                // IndexOutOfRangeException.
                wSessionInfo.Address = new byte[(count - 1)];

                long dataOffset = (long)buffer;

                Type type = typeof(byte);
                Type type1 = typeof(UInt32);
                int hint = Marshal.SizeOf(type1);
                int dataSize = Marshal.SizeOf(type);

                // The first four bytes are read as the address family, and dataOffset is not
                // advanced here.
                wSessionInfo.AddressFamily = (UInt32)Marshal.ReadInt32((System.IntPtr)dataOffset);

                // The loop copies raw bytes starting at the buffer's first byte, so Address[i]
                // equals byte i of the buffer and includes the four family bytes; Address[6] is
                // buffer byte 6.
                for (int i = 0; i < (count - 1); i++)
                {
                    wSessionInfo.Address[i] = Marshal.ReadByte((System.IntPtr)dataOffset);
                    dataOffset += dataSize;
                }

                ClientAddress.Append(wSessionInfo.Address[6].ToString());
                ClientAddress.Append(".");
                ClientAddress.Append(wSessionInfo.Address[7].ToString());
                ClientAddress.Append(".");
                ClientAddress.Append(wSessionInfo.Address[8].ToString());
                ClientAddress.Append(".");
                ClientAddress.Append(wSessionInfo.Address[9].ToString());
            }
            WTSFreeMemory(buffer);
            return ClientAddress.ToString();
        }

        /// <summary>
        /// Lists the server names of a domain, each followed by a newline, or returns an empty
        /// string when the enumeration fails.
        /// </summary>
        private static string GETSServerNameList(string DomainName)
        {
            // Calling ToString on a null DomainName throws NullReferenceException before any
            // native call is made.
            String DomainNameToPass = DomainName.ToString();
            // The domain is passed to the native call as an ANSI string pointer.
            IntPtr DomainPointer = Marshal.StringToHGlobalAnsi(DomainNameToPass);
            UInt32 pCount = 0;
            IntPtr buffer = IntPtr.Zero;
            StringBuilder ServerNames = new StringBuilder();
            if (WTSEnumerateServers(DomainPointer, 0, 1, out buffer, out pCount) == true)
            {
                // pCount is the number of entries. Each entry is unmarshaled at tr, which then
                // advances by the entry size.
                WTS_SERVER_INFO[] Servers = new WTS_SERVER_INFO[pCount];
                Type type = typeof(WTS_SERVER_INFO);
                int dataSize = Marshal.SizeOf(type);
                int count = (int)pCount;
                long tr = (long)buffer;
                for (int i = 0; i < count; i++)
                {
                    Servers[i] = (WTS_SERVER_INFO)Marshal.PtrToStructure((System.IntPtr)tr, type);
                    tr += dataSize;
                    ServerNames.Append(Servers[i].pServerName + "\n");

                }


            }
            return ServerNames.ToString();
        }

        /// <summary>
        /// Returns the Terminal Server home directory setting for the user on the named server,
        /// appended once and ending in a newline.
        /// </summary>
        private static string GetClientTerminalServerHomeDir(string ServerName, string UserName)
        {
            IntPtr buffer = IntPtr.Zero;
            UInt32 count = 0;
            // A null ServerName or UserName makes ToString throw NullReferenceException before any
            // native memory is allocated.
            String ServerNameToPass = ServerName.ToString();
            String UserNameToPass = UserName.ToString();
            // Both names are passed to the native call as ANSI string pointers.
            IntPtr ServerPointer = Marshal.StringToHGlobalAnsi(ServerNameToPass);
            IntPtr UserNamePointer = Marshal.StringToHGlobalAnsi(UserNameToPass);
            StringBuilder TSHomeDir = new StringBuilder("");
            // When the query fails, the builder is still empty, so the caller gets an empty string
            // rather than an exception.
            if (WTSQueryUserConfig(ServerPointer, UserNamePointer, WTS_CONFIG_CLASS.WTSUserConfigTerminalServerHomeDir, out buffer, out count) == true)
            {
                // The string at the start of the buffer is appended once.
                TSHomeDir.Append(Marshal.PtrToStringAnsi(buffer) + "\n");
            }
            return TSHomeDir.ToString();
        }

    }
}
