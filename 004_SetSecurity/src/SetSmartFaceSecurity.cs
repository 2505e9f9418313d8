/*
 * Reads an install directory path from the registry under HKLM, then rewrites NTFS access rules
 * across that directory in stages. Users get read and execute across the whole tree except folders
 * named UnknownDir. ErrorImage is cut off from inherited rules and opened to Users and
 * Administrators, while UnknownDir and a fixed list of program and database files are restricted
 * to Administrators and SYSTEM. A fixed list of log files is given to Users with full control.
 * Each stage has its own try block, so a failure is printed and later stages still run. The first
 * stage must run before the others, because later stages remove or extend the Users rules it adds.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using Microsoft.Win32;

namespace SetSecurity
{
    public class SetSmartFaceSecurity
    {
        public static void Main()
        {
            try
            {
                // Get App Directory
				String AppDirectory="";
                Console.WriteLine("Get App Directory");
                try
                {
                    // OpenSubKey returns null for a missing key and GetValue returns null for a
                    // missing value, so either case throws here; the catch prints the message and
                    // returns, since every later path is built from AppDirectory.
                    RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\EntranceGuard");
                    AppDirectory = registryKey.GetValue("AppDirectory").ToString();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return;
                }

                // Set Users ReadExecute
                Console.WriteLine("Set App Directory for User Priv");
                try
                {
                    // An exception partway through the recursive walk stops the rest of the walk,
                    // but entries already processed keep their new rule.
                    SetUsersReadExecutePriv(AppDirectory);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }

                // Set ErrorImage Directory
                    Console.WriteLine("Set ErrorImage Directory for All Users");
                try
                {
                    String ErrorImageDirectory = AppDirectory + "\\ErrorImage";
                    if (!Directory.Exists(ErrorImageDirectory)) // make sure have the directory
                    {
                        Directory.CreateDirectory(ErrorImageDirectory);
                    }
                    DirectorySecurity accessControl = Directory.GetAccessControl(ErrorImageDirectory);
                    // With protection on and preserveInheritance false, inherited rules are
                    // dropped when the descriptor is written back, so only explicit rules survive.
                    accessControl.SetAccessRuleProtection(isProtected: true, preserveInheritance: false);
                    Directory.SetAccessControl(ErrorImageDirectory, accessControl);

                    // Rules built by AddDirectorySecurity carry no inheritance flags, so they
                    // cover the ErrorImage directory itself and do not flow down to its contents.
                    AddDirectorySecurity(ErrorImageDirectory, "Users", FileSystemRights.FullControl, AccessControlType.Allow);
                    AddDirectorySecurity(ErrorImageDirectory, "Administrators", FileSystemRights.FullControl, AccessControlType.Allow);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }


                // Set UnknownDir Directory
                Console.WriteLine("Set UnknownDir Directory for Admin");
                try
                {
                    // CreateDirectory also creates any missing parents, so this works even if
                    // ErrorImage was not created above.
                    String UnknownDirectory = AppDirectory + "\\ErrorImage\\UnknownDir";
                    if (!Directory.Exists(UnknownDirectory)) // make sure have the directory
                    {
                        Directory.CreateDirectory(UnknownDirectory);
                    }

                    // UnknownDir is skipped by SetUsersReadExecutePriv, so after protection it
                    // holds no Users rule; the removal inside this call finds nothing to remove.
                    SetDirectoryOnlyAdminPriv(UnknownDirectory);

                    AddDirectorySecurity(UnknownDirectory, "SYSTEM", FileSystemRights.FullControl, AccessControlType.Allow);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }

                // Set Service File Security
                Console.WriteLine("Set Service & Database File Security");
                try
                {
                    // Eight names, all resolved directly under AppDirectory; a missing file is
                    // reported and skipped, but an exception on one file ends the loop for the
                    // rest.
                    string[] strFiles =
                        {
                            "SMFLockWorkStation.dll", "SmartFace.mdb", "SMFService.exe", "SMFService.InstallLog", "SMFService.InstallState",
                            "SMFRandomChecker.exe", "NamedPipesServer.exe", "MakeCpuInformation.exe"
                        };

                    for (int i = 0; i < strFiles.Length; i++)
                    {
                        string file = AppDirectory + "\\" + strFiles[i];
                        Console.WriteLine("Set Security for '" + file + "'");
                        if (File.Exists(file))
                        {
                            // This drops the Users read and execute rights that the first stage
                            // added, leaving Administrators and then SYSTEM as the explicit rules.
                            SetFileOnlyAdminPriv(file);
                            AddFileSecurity(file, "SYSTEM", FileSystemRights.FullControl, AccessControlType.Allow);
                        }
                        else
                        {
                            Console.WriteLine("Cannot find filename: " + file);
                        }
                    }

                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }

                // Set Log File All Users
                Console.WriteLine("Set Log Files for All Users");
                try
                {
                    // Ten log names; each is handled the same way as the program files, but opened
                    // to Users instead of restricted.
                    string[] strLogFiles =
                        {
                            "SMF_EventLog_CREDENTIAL_PRVIDER.TXT", "SMF_EventLog_SERVICE.TXT", "SMF_EventLog_FACE_ENGINE.TXT", "SMF_EventLog_NAMEDPIPES.TXT", "SMF_EventLog_PASSWORD_FILTER.TXT",
							"SMF_EventLog_SYSTEM_TRAY.TXT", "SMF_EventLog_CAMERA_RELEASE.TXT", "SMF_EventLog_RANDOMCHECKER.TXT", "SMF_EventLog_PASSWORD_DETECTION.TXT", "SMF_EventLog_FACE_ENGINE_TRACE.TXT"
                        };

                    for (int i = 0; i < strLogFiles.Length; i++)
                    {
                        string file = AppDirectory + "\\" + strLogFiles[i];
                        Console.WriteLine("Set Security for '" + file + "'");
                        if (File.Exists(file))
                        {
                            // Missing logs are not created here, so a log that does not exist yet
                            // gets no rule from this run.
                            SetFileUsersFullControl(file);
                        }
                        else
                        {
                            Console.WriteLine("Cannot find filename: " + file);
                        }
                    }

                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }

                // Printed whenever the stages finish, even if some failed, because each stage
                // catches and prints its own errors.
                Console.WriteLine("All Security Had Setting Done.");

            }
            catch (Exception e)
            {
                // Only reached for an exception thrown outside the stage blocks; the full
                // exception, including the stack trace, is printed.
                Console.WriteLine("Error Occur!");
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Depth-first walk: each subdirectory gets its rule before its own entries are visited.
        /// Because the rules carry no inheritance flags, every entry needs its own rule, which is
        /// why the method recurses.
        /// </summary>
        public static void SetUsersFullControl(string Src)
        {
            string[] files = Directory.GetFileSystemEntries(Src);
            foreach (string temp in files)
            {
                if (Directory.Exists(temp))
                {
                    AddDirectorySecurity(temp, "Users", FileSystemRights.FullControl, AccessControlType.Allow);
                    SetUsersFullControl(temp);
                }
                else
                {
                    AddFileSecurity(temp, "Users", FileSystemRights.FullControl, AccessControlType.Allow);
                }

            }
  
        }
        /// <summary>
        /// Same walk as SetUsersFullControl, but with ReadAndExecute. The name check compares the
        /// last path segment with == (ordinal, case-sensitive), so any folder named exactly
        /// UnknownDir at any depth is skipped along with everything below it.
        /// </summary>
        public static void SetUsersReadExecutePriv(string Src)
        {
            string[] files = Directory.GetFileSystemEntries(Src);
            foreach (string temp in files)
            {
                if (Directory.Exists(temp))
                {
                    // The admin-only folder and its files get no Users rule.
                    if (Path.GetFileName(temp) == "UnknownDir") continue;
                    AddDirectorySecurity(temp, "Users", FileSystemRights.ReadAndExecute, AccessControlType.Allow);
                    SetUsersReadExecutePriv(temp);
                }
                else
                {
                    AddFileSecurity(temp, "Users", FileSystemRights.ReadAndExecute, AccessControlType.Allow);
                }

            }

        }

        /// <summary>
        /// Set Directory just Admin can access
        /// </summary>
        /// <param name="folder">Directory Full Path</param>
        public static void SetDirectoryOnlyAdminPriv(string folder)
        {
            DirectorySecurity accessControl = Directory.GetAccessControl(folder);
            // Inheritance is cut and written back first, so the removal and addition below act on
            // a descriptor holding only explicit rules.
            accessControl.SetAccessRuleProtection(isProtected: true, preserveInheritance: false);
            Directory.SetAccessControl(folder, accessControl);
            // RemoveAccessRule returns a bool that is ignored here, so a missing Users rule is not
            // an error.
            RemoveDirectorySecurity(folder, "Users", FileSystemRights.ReadAndExecute, AccessControlType.Allow);
            AddDirectorySecurity(folder, "Administrators", FileSystemRights.FullControl, AccessControlType.Allow);
        }

        /// <summary>
        /// Set File just Admin can access
        /// </summary>
        /// <param name="file">file Full Path</param>
        public static void SetFileOnlyAdminPriv(string file)
        {
            // Same sequence as SetDirectoryOnlyAdminPriv, applied to a single file; SYSTEM is
            // added by the caller afterwards.
            FileSecurity accessControl = File.GetAccessControl(file);
            accessControl.SetAccessRuleProtection(isProtected: true, preserveInheritance: false);
            File.SetAccessControl(file, accessControl);
            RemoveFileSecurity(file, "Users", FileSystemRights.ReadAndExecute, AccessControlType.Allow);
            AddFileSecurity(file, "Administrators", FileSystemRights.FullControl, AccessControlType.Allow);
        }

        /// <summary>
        /// Set Log Files Users can Write&amp;Read
        /// </summary>
        /// <param name="file"></param>
        public static void SetFileUsersFullControl(string file)
        {
            FileSecurity accessControl = File.GetAccessControl(file);
            // Cutting inheritance leaves Users only the explicit read and execute rule from the
            // first stage, which the next step removes before full control is granted.
            accessControl.SetAccessRuleProtection(isProtected: true, preserveInheritance: false);

            File.SetAccessControl(file, accessControl);
            RemoveFileSecurity(file, "Users", FileSystemRights.ReadAndExecute, AccessControlType.Allow);
            // The order is remove, then add, so Users ends with one explicit full control rule and
            // Administrators gets one as well.
            AddFileSecurity(file, "Users", FileSystemRights.FullControl, AccessControlType.Allow);
            AddFileSecurity(file, "Administrators", FileSystemRights.FullControl, AccessControlType.Allow);

        }

        // Directory Set
        public static void AddDirectorySecurity(string FileName, string Account, FileSystemRights Rights, AccessControlType ControlType)
        {
            // Read-modify-write: the current descriptor is fetched, one rule is added, and the
            // whole descriptor is written back; AddAccessRule merges with an existing matching
            // Allow rule for the same account instead of duplicating it.
            var dInfo = new DirectoryInfo(FileName);
            var dSecurity = dInfo.GetAccessControl();
            dSecurity.AddAccessRule(new FileSystemAccessRule(Account, Rights, ControlType));
            dInfo.SetAccessControl(dSecurity);
        }

        public static void RemoveDirectorySecurity(string FileName, string Account, FileSystemRights Rights, AccessControlType ControlType)
        {
            // Mirrors AddDirectorySecurity, but subtracts the given rights from the account's
            // matching rule before writing the descriptor back.
            var dInfo = new DirectoryInfo(FileName);
            var dSecurity = dInfo.GetAccessControl();
            dSecurity.RemoveAccessRule(new FileSystemAccessRule(Account, Rights, ControlType));
            dInfo.SetAccessControl(dSecurity);
        }

        public static void RemoveDirectoryAllSecurity(string FileName, string Account, FileSystemRights Rights, AccessControlType ControlType)
        {
            // Runs the same steps as RemoveDirectorySecurity, calling RemoveAccessRule with the
            // given rights.
            var dInfo = new DirectoryInfo(FileName);
            var dSecurity = dInfo.GetAccessControl();
            dSecurity.RemoveAccessRule(new FileSystemAccessRule(Account, Rights, ControlType));
            dInfo.SetAccessControl(dSecurity);
        }

        // File Set
        public static void AddFileSecurity(string fileName, string account, FileSystemRights rights, AccessControlType controlType)
        {
            // File counterpart of AddDirectorySecurity; the path must exist, or reading the access
            // control throws.
            FileSecurity fSecurity = File.GetAccessControl(fileName);
            fSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));

            File.SetAccessControl(fileName, fSecurity);
        }

        /// <summary>
        /// 删除文件权限
        /// </summary>
        /// <param name="fileName">文件路径</param>
        /// <param name="account">帐户</param>
        /// <param name="rights">权限</param>
        /// <param name="controlType">控制类型</param>
        public static void RemoveFileSecurity(string fileName, string account, FileSystemRights rights, AccessControlType controlType)
        {
            // The path must exist, since reading the descriptor comes before the rule is removed
            // and the result is written back.
            FileSecurity fSecurity = File.GetAccessControl(fileName);
            fSecurity.RemoveAccessRule(new FileSystemAccessRule(account, rights, controlType));

            File.SetAccessControl(fileName, fSecurity);
        }
   }
}
