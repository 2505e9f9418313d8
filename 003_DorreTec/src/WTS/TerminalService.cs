/*
 * Calls the Terminal Services API in wtsapi32.dll and turns its unmanaged results into managed
 * strings and numbers. The enums and structs are passed to or read from those calls, so their
 * numeric values and field order must stay as declared. The session query helpers share one
 * pattern: call WTSQuerySessionInformation for a session ID and info class, copy the buffer into a
 * string or struct, and free it with WTSFreeMemory. When the call fails they return an empty
 * string. GetActiveSessionId instead enumerates sessions and walks the returned array one record
 * at a time. The server-list and home-directory helpers pass ANSI strings they allocate
 * themselves.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace WTS
{
    /// <summary>
    /// No CharSet is given on these imports, so the ANSI default applies, which matches the
    /// PtrToStringAnsi reads in the helpers.
    /// </summary>
    public class TerminalService
    {
        #region Windows Terminal Service Constants

        public const Int32 WTS_CURRENT_SERVER_HANDLE = -1;
        public const Int32 WTS_CURRENT_SESSION = -1;
        /// <summary>
        /// Protocol codes matched against the 16-bit value read in GetClientProtocolType; any other
        /// code maps to an empty string there.
        /// </summary>
        public const Int32 WTS_PROTOCOL_TYPE_CONSOLE = 0;
        public const Int32 WTS_PROTOCOL_TYPE_ICA = 1;
        public const Int32 WTS_PROTOCOL_TYPE_RDP = 2;



        #endregion

        #region Windows Terminal Service Enums and Structures

        /// <summary>
        /// Members take implicit values counting up from WTSInitialProgram = 0, so WTSUserName is 5
        /// and WTSClientProtocolType is 16. Inserting or reordering an entry changes the class
        /// number sent to WTSQuerySessionInformation.
        /// </summary>
        public enum WTSInfoClass : int
        {
            WTSInitialProgram           = 0,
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
        };

        /// <summary>
        /// WTSActive is 0, the state GetActiveSessionId looks for; member order decides which
        /// numeric state each name matches in native records.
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

        /// <summary>
        /// Record read by Marshal.PtrToStructure in GetActiveSessionId with default sequential
        /// layout. pWinStationName is marshaled from a pointer to an ANSI string, so Marshal.SizeOf
        /// includes pointer padding.
        /// </summary>
        public struct WTS_SESSION_INFO
        {
            public UInt32 SessionId;
            public string pWinStationName;
            public WTS_CONNECTSTATE_CLASS State;
        }

        /// <summary>
        /// Used as a managed holder in GetClientAddress, which fills both fields by hand instead of
        /// marshaling this struct; Address carries no fixed-size attribute.
        /// </summary>
        public struct WTS_CLIENT_ADDRESS
        {
            public UInt32 AddressFamily;
            public byte[] Address;
        }

        /// <summary>
        /// Three UInt32 fields read in one PtrToStructure call: 12 bytes with no padding.
        /// </summary>
        public struct WTS_CLIENT_DISPLAY
        {
            public UInt32 HorizontalResolution;
            public UInt32 VerticalResolution;
            public UInt32 ColorDepth;
        }

        /// <summary>
        /// Values also count up from 0; WTSUserConfigTerminalServerHomeDir, the only member used
        /// here, is 16.
        /// </summary>
        public enum WTS_CONFIG_CLASS
        {
            WTSUserConfigInitialProgram = 0,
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
            WTSUserConfigfTerminalServerRemoteHomeDir,
        }

        /// <summary>
        /// A single string-pointer field per record; GETSServerNameList steps through the returned
        /// buffer by this size.
        /// </summary>
        public struct WTS_SERVER_INFO
        {
            public string pServerName;
        }

        #endregion

        #region DLL Imports for Windows Terminal Service calls

       // WTSApi functions

        [DllImport("wtsapi32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void WTSFreeMemory(
                               IntPtr ppBuffer);
       

        /// <summary>
        /// The result buffer is allocated natively, and each caller below frees it with
        /// WTSFreeMemory after copying. pBytesReturned gives its size in bytes, which
        /// GetClientAddress uses to size its copy.
        /// </summary>
        [DllImport("wtsapi32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern Boolean WTSQuerySessionInformation(
            IntPtr hServer,
            UInt32 sessionId,
            WTSInfoClass wtsInfoClass,
            out IntPtr ppBuffer,
            out UInt32 pBytesReturned
        );

        /// <summary>
        /// GetActiveSessionId treats the last out parameter as the number of WTS_SESSION_INFO
        /// records, not a byte count, and sizes its array from it.
        /// </summary>
        [DllImport("wtsapi32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern Boolean WTSEnumerateSessions(
            IntPtr hServer,            
            Int32 reserved,            
            Int32 vesrion,
            out IntPtr ppBuffer,      
            out UInt32 pBytesReturned 
        );
        /// <summary>
        /// Server and user names go in as raw pointers, so callers must pass ANSI strings they have
        /// allocated.
        /// </summary>
        [DllImport("wtsapi32.dll", CallingConvention = CallingConvention.StdCall)]

               public static extern Boolean WTSQueryUserConfig(
            IntPtr pServerName,
            IntPtr pUserName,
            WTS_CONFIG_CLASS wtsInfoClass,
            out IntPtr ppBuffer,
            out UInt32 pBytesReturned
        );


        /// <summary>
        /// pCount receives the number of WTS_SERVER_INFO records; GETSServerNameList stores it in a
        /// variable named bytesReturned.
        /// </summary>
        [DllImport("wtsapi32.dll", CallingConvention = CallingConvention.StdCall)]

        public static extern Boolean WTSEnumerateServers(
            IntPtr pDomainName,
            UInt32 Reserved,
            UInt32 Version,
            out IntPtr ppServerInfo,
            out UInt32 pCount
        );



        /// <summary>
        /// SetLastError is set on this import and on WTSLogoffSession and WTSSendMessage, so
        /// Marshal.GetLastWin32Error is meaningful after a false return from these three. The query
        /// and enumerate imports do not set it.
        /// </summary>
        [DllImport("wtsapi32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]

        public static extern bool WTSDisconnectSession(
          IntPtr hServer,
         uint sessionId,
         bool bWait
         );


        [DllImport("wtsapi32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]

        public static extern bool WTSLogoffSession(
            IntPtr hServer,
            uint SessionId,
            bool bWait
            );


        /// <summary>
        /// pResponse is passed by reference so the native call can write the response value back
        /// into the caller's variable.
        /// </summary>
        [DllImport("wtsapi32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool WTSSendMessage(
            IntPtr hServer,
            [MarshalAs(UnmanagedType.I4)] UInt32 SessionId,
            String pTitle,
            [MarshalAs(UnmanagedType.U4)] Int32 TitleLength,
            String pMessage,
            [MarshalAs(UnmanagedType.U4)] Int32 MessageLength,
            [MarshalAs(UnmanagedType.U4)] Int32 Style,
            [MarshalAs(UnmanagedType.U4)] Int32 Timeout,
            [MarshalAs(UnmanagedType.U4)] ref Int32 pResponse,
            bool bWait
            );


        #endregion
       


        #region Public functions

        /// <summary>
        /// Returns the SessionId of the first enumerated record in the WTSActive state, or 0 if
        /// none is active. With records [0: WTSDisconnected, 1: WTSActive, 2: WTSActive] it returns
        /// 1.
        /// </summary>
        public static uint GetActiveSessionId()
        {
            uint retsessionid = (uint)0;

            IntPtr pp = IntPtr.Zero;
            uint count = 0;
            // pp receives one native array of count records, and the whole array is released by a
            // single WTSFreeMemory call below.
            TerminalService.WTSEnumerateSessions(IntPtr.Zero, 0, 1, out pp, out count);

            TerminalService.WTS_SESSION_INFO[] sessionInfoArray = new TerminalService.WTS_SESSION_INFO[count];

            TerminalService.WTS_SESSION_INFO sif = new TerminalService.WTS_SESSION_INFO();
            Type ptrType = sif.GetType();

            // dataSize is the stride between records: 24 bytes in a 64-bit process (4 + 4 padding
            // + 8 + 4 + 4 padding) and 12 in a 32-bit one. Record i therefore starts at pp + i *
            // dataSize.
            int dataSize = Marshal.SizeOf(ptrType);
            int n = (int)count;
            // The address is held as a 64-bit long, so this pointer arithmetic also holds in a
            // 64-bit process.
            long current = (long)pp;

            for (int i = 0; i < n; i++)
            {
                sessionInfoArray[i] =
                    (TerminalService.WTS_SESSION_INFO)
                    Marshal.PtrToStructure(new IntPtr(current), ptrType);

                current += dataSize;

                // The loop stops at the first active session; later records are not read.
                if (sessionInfoArray[i].State == WTS_CONNECTSTATE_CLASS.WTSActive)
                {
                    retsessionid = sessionInfoArray[i].SessionId;
                    break;
                }
               
            }


                              
							  // Freed only after the loop, once PtrToStructure has copied each
							  // pWinStationName read into a managed string; freeing earlier would
							  // leave those reads on released memory.
							  TerminalService.WTSFreeMemory(pp);
            return retsessionid;
         }//GetActiveSessionId

         /// <summary>
         /// Returns the client directory read as an ANSI string, or "" when the query fails.
         /// </summary>
         private static string GetClientDir(uint sessionID)
        {
            IntPtr buffer = IntPtr.Zero;
            uint bytesReturned = 0;

            string DirName = "";

            bool bResult = TerminalService.WTSQuerySessionInformation(
                IntPtr.Zero,
                sessionID,
                TerminalService.WTSInfoClass.WTSClientDirectory,
                out buffer,
                out bytesReturned);

            if (bResult == true)
            {
                DirName = Marshal.PtrToStringAnsi(buffer);
                
            }
            // Freed on both paths, after the string has been copied out.
            TerminalService.WTSFreeMemory(buffer);
            return DirName;

        }//GetClientDir

        /// <summary>
        /// Internal, so other classes in the assembly can call it. Like GetClientDir, it yields ""
        /// when the query fails.
        /// </summary>
        internal static string GetUserName(uint sessionID)
        {
            IntPtr buffer = IntPtr.Zero;
            uint bytesReturned = 0;
            string UserName = "";




            bool bResult = TerminalService.WTSQuerySessionInformation(
                IntPtr.Zero,
                sessionID,
                TerminalService.WTSInfoClass.WTSUserName,
                out buffer,
                out bytesReturned);

            if (bResult == true)
            {
                UserName = Marshal.PtrToStringAnsi(buffer);

            }
            TerminalService.WTSFreeMemory(buffer);
            return UserName;

        }//GetUserName


        /// <summary>
        /// Same query pattern with WTSDomainName; returns "" on failure.
        /// </summary>
        internal static string GetDomainName(uint sessionID)
        {
            IntPtr buffer = IntPtr.Zero;
            uint bytesReturned = 0;
            string DomainName = "";


            bool bResult = TerminalService.WTSQuerySessionInformation(
                IntPtr.Zero,
                sessionID,
                TerminalService.WTSInfoClass.WTSDomainName,
                out buffer,
                out bytesReturned);

            if (bResult == true)
            {
                DomainName = Marshal.PtrToStringAnsi(buffer);

            }
            TerminalService.WTSFreeMemory(buffer);
            return DomainName;

        }//GetDomainName



        /// <summary>
        /// Maps the protocol code to "Console", "ICA" or "RDP".
        /// </summary>
        private static string GetClientProtocolType(uint sessionID)
        {
            IntPtr buffer = IntPtr.Zero;
            uint bytesReturned = 0;




            string ProtocolType = "";

            bool bResult = TerminalService.WTSQuerySessionInformation(
                IntPtr.Zero,
                sessionID,
                TerminalService.WTSInfoClass.WTSClientProtocolType,
                out buffer,
                out bytesReturned);

            if (bResult == true)
            {

                // The buffer holds a single 16-bit integer protocol code rather than text.
                switch (Marshal.ReadInt16(buffer))
                {
                    case TerminalService.WTS_PROTOCOL_TYPE_CONSOLE:
                        ProtocolType = "Console";

                        break;
                    case TerminalService.WTS_PROTOCOL_TYPE_ICA:
                        ProtocolType = "ICA";

                        break;
                    case TerminalService.WTS_PROTOCOL_TYPE_RDP:
                        ProtocolType = "RDP";

                        break;
                }
            }
            
                // An unrecognized code leaves ProtocolType as "", the same result as a failed
                // query.
                TerminalService.WTSFreeMemory(buffer);
                return ProtocolType;

            
        }//GetClientProtocolType

        /// <summary>
        /// Reads WTSClientProductId as an ANSI string; returns "" on failure.
        /// </summary>
        private static string GetClientProductId(uint sessionID)
        {
            IntPtr buffer = IntPtr.Zero;
            uint bytesReturned = 0;

            string ProductId="";

            bool bResult = TerminalService.WTSQuerySessionInformation(
                IntPtr.Zero,
                sessionID,
                TerminalService.WTSInfoClass.WTSClientProductId,
                out buffer,
                out bytesReturned);

            if (bResult == true)
            {
                ProductId = Marshal.PtrToStringAnsi(buffer);
                
            }
            TerminalService.WTSFreeMemory(buffer);
            return ProductId;
        }// GetClientProductId

        /// <summary>
        /// Returns the client name read as an ANSI string, or "" on failure.
        /// </summary>
        private static string GetClientName(uint sessionID)
        {
            IntPtr buffer = IntPtr.Zero;
            
            uint bytesReturned = 0;
            
            string ClientName="";




            bool bResult = TerminalService.WTSQuerySessionInformation(
                IntPtr.Zero,
                sessionID,
                TerminalService.WTSInfoClass.WTSClientName,
                out buffer,
                out bytesReturned);

            if (bResult == true)
            {
                // The round trip through long leaves the address unchanged, so the string is read
                // from the start of the buffer.
                long address = (long)buffer;
                ClientName = Marshal.PtrToStringAnsi(new IntPtr(address));
            }
            TerminalService.WTSFreeMemory(buffer);
            return ClientName;

        }//GetClientName



        /// <summary>
        /// Formats three lines, each led by a newline and tab. A 1024 x 768 display with ColorDepth
        /// 4 gives "\n\t Horizontal:\t1024\n\t Vertical:\t768\n\t ColorDepth:\t 4"; the depth is
        /// printed as the raw number. A failed query returns "".
        /// </summary>
        private static string GetClientDisplay(uint sessionID)
        {
            IntPtr buffer = IntPtr.Zero;
            uint bytesReturned = 0;
            StringBuilder MessageOut = new StringBuilder();

            WTS_CLIENT_DISPLAY clientDisplay = new WTS_CLIENT_DISPLAY();
            
            Type ptrType = clientDisplay.GetType();

            bool bResult = TerminalService.WTSQuerySessionInformation(
                IntPtr.Zero,
                sessionID,
                TerminalService.WTSInfoClass.WTSClientDisplay,
                out buffer,
                out bytesReturned);

            if (bResult == true)
            {
                clientDisplay = (WTS_CLIENT_DISPLAY)Marshal.PtrToStructure(buffer, ptrType);

                MessageOut.Append("\n\t Horizontal:\t" + clientDisplay.HorizontalResolution.ToString());

                MessageOut.Append("\n\t Vertical:\t" + clientDisplay.VerticalResolution.ToString());
                MessageOut.Append("\n\t ColorDepth:\t " + clientDisplay.ColorDepth.ToString());
            }
            TerminalService.WTSFreeMemory(buffer);
            return MessageOut.ToString();

        }//GetClientDisplay

        
        
        
        /// <summary>
        /// Copies the raw address buffer and formats four of its bytes as a dotted string; returns
        /// "" when the query fails.
        /// </summary>
        private static string GetClientAddress(uint sessionID)
        {
            IntPtr buffer = IntPtr.Zero;
            uint bytesReturned = 0;

            StringBuilder MessageOut = new StringBuilder();

            WTS_CLIENT_ADDRESS ClientAddress = new WTS_CLIENT_ADDRESS();

            bool bResult = TerminalService.WTSQuerySessionInformation(
                IntPtr.Zero,
                sessionID,
                TerminalService.WTSInfoClass.WTSClientAddress,
                out buffer,
               out bytesReturned);

            if (bResult == true)
            {


                // Address gets bytesReturned - 1 bytes copied from the very start of the buffer.
                // Address[0..3] repeat the four AddressFamily bytes, and Address[i] equals buffer
                // offset i.
                ClientAddress.Address = new byte[bytesReturned - 1];

                long current = (long)buffer;
                Type ptrType = typeof(byte);
                Type intType = typeof(UInt32);

                // datasize is Marshal.SizeOf(UInt32), which is 4, and intSize is
                // Marshal.SizeOf(byte), which is 1; the loop steps by intSize, one byte per
                // element.
                int datasize = Marshal.SizeOf(intType);
                int intSize = Marshal.SizeOf(ptrType);


                // AddressFamily is the first four bytes; current is not advanced after this read,
                // so the copy loop starts at offset 0.
                ClientAddress.AddressFamily = (uint)Marshal.ReadInt32(new IntPtr(current));

                for (int i = 0; i < (bytesReturned - 1); i++)
                {
                    ClientAddress.Address[i] =
                        Marshal.ReadByte(new IntPtr(current));

                    current = current + intSize;
                }

                MessageOut.Append(ClientAddress.Address[6].ToString());
                MessageOut.Append(".");
                MessageOut.Append(ClientAddress.Address[7].ToString());
                MessageOut.Append(".");
                MessageOut.Append(ClientAddress.Address[8].ToString());
                MessageOut.Append(".");
                MessageOut.Append(ClientAddress.Address[9].ToString());
            }

            TerminalService.WTSFreeMemory(buffer);

            return MessageOut.ToString();


        }//GetClientAddress



        /// <summary>
        /// Lists the server names for a domain, each followed by a newline, e.g. "SRV1\nSRV2\n".
        /// Returns "" when WTSEnumerateServers fails; a null DomainName throws at ToString.
        /// </summary>
        private static string GETSServerNameList(string DomainName)
        {

            string DomainNameString = DomainName.ToString();
            // Allocates an ANSI string that the call reads as the domain name.
            IntPtr DomainNamePtr = Marshal.StringToHGlobalAnsi(DomainNameString);



            uint bytesReturned = 0;
            IntPtr buffer = IntPtr.Zero;


            StringBuilder ServerNameListBuilder = new StringBuilder();

            if (TerminalService.WTSEnumerateServers(
                DomainNamePtr,
                0,      //reserved, must be 0
                1,      // must be 1
                out buffer,
                out bytesReturned) == true)
            {

                // bytesReturned holds the record count here, so the array gets one slot per
                // server.
                TerminalService.WTS_SERVER_INFO[] serverInfoArray = new TerminalService.WTS_SERVER_INFO[bytesReturned];
                TerminalService.WTS_SERVER_INFO wsi = new TerminalService.WTS_SERVER_INFO();
                Type ptrType = wsi.GetType();

                // Each record is one pointer, so the stride is 8 bytes in a 64-bit process and 4
                // in a 32-bit one.
                int dataSize = Marshal.SizeOf(ptrType);
                int n = (int)bytesReturned;
                long current = (long)buffer;

                for (int i = 0; i < n; i++)
                {
                    serverInfoArray[i] =
                        (TerminalService.WTS_SERVER_INFO)
                        Marshal.PtrToStructure(new IntPtr(current), ptrType);

                    current += dataSize;


                    // pServerName is read as the server name string, so the name itself is
                    // appended.
                    ServerNameListBuilder.Append(serverInfoArray[i].pServerName + "\n");
                }

            }

            return ServerNameListBuilder.ToString();
        }//GETSServerNameList


        /// <summary>
        /// Returns the user's Terminal Server home directory followed by "\n", or "" if the query
        /// fails; null names throw at ToString.
        /// </summary>
        private static string GetClientTerminalServerHomeDir(string ServerName, string UserName)
        {
            IntPtr buffer = IntPtr.Zero;
            uint bytesReturned = 0;



            string ServerNameString = ServerName.ToString();
            string UserNameString = UserName.ToString();

            // Both names are passed as ANSI string pointers allocated here.
            IntPtr ServerNamePtr = Marshal.StringToHGlobalAnsi(ServerNameString);
            IntPtr UserNamePtr = Marshal.StringToHGlobalAnsi(UserNameString);

            StringBuilder MessageOut = new StringBuilder("");



            // Requests only the WTSUserConfigTerminalServerHomeDir class; on success buffer points
            // to an ANSI string.
            bool bResult = TerminalService.WTSQueryUserConfig(
                ServerNamePtr,
                UserNamePtr,
                TerminalService.WTS_CONFIG_CLASS.WTSUserConfigTerminalServerHomeDir,
                out buffer,
                out bytesReturned);

            if (bResult == true)
            {
                // Appends the buffer string once.
                MessageOut.Append(Marshal.PtrToStringAnsi(buffer) + "\n");

            }


            return MessageOut.ToString();



        }//GetClientTerminalServerHomeDir



        #endregion

    }// class TerminalService 
}
