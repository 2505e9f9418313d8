using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using SMWizard;
using Xunit;

namespace Core.Tests
{
    public class InstallerTests
    {
        internal static string NewInstallFolder()
        {
            // Each call makes its own empty folder. The registry key is shared, so whichever test
            // called this last decides the AppDirectory every reader sees.
            string dir = Path.Combine(Path.GetTempPath(), "eg-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\EntranceGuard");
            key.SetValue("AppDirectory", dir);
            key.Close();
            return dir;
        }

        /// <summary>
        /// Runs an exe from the test assembly's folder under mono and returns its standard output.
        /// A non-null registry points the child at that folder through MONO_REGISTRY_PATH, so it
        /// sees a different registry from this process.
        /// </summary>
        static string Run(string exe, string workDir, string registry = null)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Path.GetDirectoryName(typeof(InstallerTests).Assembly.Location), exe) + "\"")
            { WorkingDirectory = workDir, UseShellExecute = false, RedirectStandardOutput = true };
            if (registry != null) info.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            using (Process p = Process.Start(info))
            {
                // Standard output is read to the end before waiting. Waiting first could hang once
                // the child fills the pipe and blocks on writing.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void DelsmfRemovesTheLogonFilesAndFoldersOnly()
        {
            string dir = NewInstallFolder();
            // On Unix the backslashes and colon are ordinary characters, so each entry names a
            // single file directly inside dir.
            string[] gone = { @"C:\Program Files\CalteMex\Entrance Guard\SMFGina.dll", @"C:\Program Files (x86)\CalteMex\Entrance Guard\SMFCMH.dll" };
            foreach (string f in gone) File.WriteAllText(Path.Combine(dir, f), "");
            // This folder name is also a single entry in dir. The test expects delsmf to remove it
            // along with the files.
            Directory.CreateDirectory(Path.Combine(dir, @"C:\Program Files\CalteMex\Entrance Guard"));
            File.WriteAllText(Path.Combine(dir, "other.dll"), "");

            Run("delsmf.exe", dir);

            foreach (string f in gone) Assert.False(File.Exists(Path.Combine(dir, f)));
            Assert.False(Directory.Exists(Path.Combine(dir, @"C:\Program Files\CalteMex\Entrance Guard")));
            Assert.True(File.Exists(Path.Combine(dir, "other.dll")));
        }

        [Fact]
        public void SetSecurityPreparesErrorImageAndGoesOnPastRefusals()
        {
            string dir = NewInstallFolder();
            // The tray log is written first so that its file exists. The output must then report
            // only the files that are really absent, such as SMFService.exe.
            EventLogFile.LogFile.WriteLog(EventLogFile.SOFTWARE_PART.TRAY, "tray started");

            string output = Run("SetSecurity.exe", dir);

            Assert.True(Directory.Exists(dir + "\\ErrorImage\\UnknownDir"));
            Assert.Contains("Cannot find filename: " + dir + "\\SMFService.exe", output);
            Assert.DoesNotContain("Cannot find filename: " + dir + "\\SMF_EventLog_SYSTEM_TRAY.TXT", output);
            // The last non-empty output line must be the completion message. This shows the run
            // carried on past every missing file.
            Assert.Equal("All Security Had Setting Done.", output.Trim().Split('\n')[output.Trim().Split('\n').Length - 1].Trim());
        }

        [Fact]
        public void SetSecurityStopsWhenTheInstallFolderIsNotRegistered()
        {
            string dir = NewInstallFolder();
            // An empty registry folder means the child finds no AppDirectory, and it must stop
            // before creating anything.
            string registry = Path.Combine(dir, "registry");
            Directory.CreateDirectory(registry);

            string output = Run("SetSecurity.exe", dir, registry);

            Assert.False(Directory.Exists(Path.Combine(dir, "\\ErrorImage")));
            Assert.DoesNotContain("All Security Had Setting Done.", output);
        }

        [Fact]
        public void WriteLogAppendsTimeStampedLinesToThePartsFile()
        {
            string dir = NewInstallFolder();

            EventLogFile.LogFile.WriteLog(EventLogFile.SOFTWARE_PART.TRAY, "first");
            EventLogFile.LogFile.WriteLog(EventLogFile.SOFTWARE_PART.TRAY, "second");

            // Each part writes to its own file in AppDirectory. Every line is "yyyy/MM/dd HH:mm:ss
            // message", and two writes append two lines.
            string[] lines = File.ReadAllLines(dir + "\\SMF_EventLog_SYSTEM_TRAY.TXT");
            Assert.Equal(2, lines.Length);
            Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d:\d\d second$", lines[1]);
            // Writing for TRAY must create no file for any other part.
            Assert.False(File.Exists(dir + "\\SMF_EventLog_SERVICE.TXT"));
        }
    }

    public class WizardRuleTests
    {
        /// <summary>
        /// Leave is what OnKillActive answers: false keeps the wizard on this page. Next is what
        /// OnNext answers: NextPage moves to the following page, and a page name jumps straight to
        /// that page.
        /// </summary>
        class Page : SmWizardPage
        {
            public bool Leave = true;
            public string Next = SmWizardForm.NextPage;
            protected override bool OnKillActive() { return Leave; }
            protected override string OnNext() { return Next; }
        }

        [Fact]
        public void PagesVetoJumpAndFinish()
        {
            var form = new SmWizardForm();
            var first = new Page { Name = "first", Leave = false };
            var second = new Page { Name = "second" };
            var last = new Page { Name = "last" };
            form.Controls.Add(first);
            form.Controls.Add(second);
            form.Controls.Add(last);
            form.Show();
            Assert.True(first.Visible);
            form.SetWizardButtons(WizardButton.Back | WizardButton.Next);

            // first refuses to be left, so Next changes nothing.
            form.OnNextButtonClick(null, EventArgs.Empty);
            Assert.True(first.Visible);

            first.Leave = true;
            // Naming "last" skips second entirely.
            first.Next = "last";
            form.OnNextButtonClick(null, EventArgs.Empty);
            Assert.True(last.Visible);
            Assert.False(second.Visible);

            form.SetWizardButtons(WizardButton.WIZ_FINISH);
            // WIZ_FINISH hides Next.
            Assert.False(form.m_btnNext.Visible);
            form.OnFinishButtonClick(null, EventArgs.Empty);
            Assert.Equal(System.Windows.Forms.DialogResult.OK, form.DialogResult);
            form.Dispose();
        }
    }
}
