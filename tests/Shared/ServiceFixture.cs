using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using Microsoft.Win32;

namespace Tests.Shared
{
    /// <summary>
    /// The SmartFace service for a test class: unless a service already answers on "SMFPipe", it
    /// starts bin/SMFService.exe on a fresh temporary install folder (which the service writes to
    /// HKLM\SOFTWARE\EntranceGuard\AppDirectory) and on dispose stops it and removes the folder.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        /// <summary>The install folder (AppDirectory) that holds SmartFace.db.</summary>
        public string Folder { get; private set; }

        Process service;

        public ServiceFixture()
        {
            if (Answers())
            {
                Folder = (string)Registry.LocalMachine.OpenSubKey(@"SOFTWARE\EntranceGuard").GetValue("AppDirectory");
                return;
            }

            Folder = Path.Combine(Path.GetTempPath(), "SmartFace-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            string bin = Path.GetDirectoryName(typeof(ServiceFixture).Assembly.Location);
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "SMFService.exe") + "\" \"" + Folder + "\"");
            start.UseShellExecute = false;
            start.WorkingDirectory = bin;
            service = Process.Start(start);

            for (int i = 0; !Answers(); i++)
            {
                if (service.HasExited || i > 100)
                    throw new InvalidOperationException("SMFService did not start");
                Thread.Sleep(100);
            }
        }

        static bool Answers()
        {
            try
            {
                using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", "SMFPipe", PipeDirection.InOut))
                    pipe.Connect(100);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
            if (service == null)
                return;
            if (!service.HasExited)
                service.Kill();
            service.WaitForExit();
            service.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}
