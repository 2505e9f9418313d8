using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FenteLio;
using Tests.Shared;
using Xunit;

public class WizardTests : IClassFixture<ServiceFixture>, IDisposable
{
    const string Password = "secret";
    /// <summary>
    /// Static, so every test in the run shares one camera folder and one features folder.
    /// </summary>
    static readonly string Camera = Path.Combine(Path.GetTempPath(), "wizard-camera-" + Guid.NewGuid().ToString("N"));
    static readonly string Features = Camera + "-features";
    readonly List<string> boxes = new List<string>();
    readonly System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };

    public WizardTests()
    {
        Directory.CreateDirectory(Camera);
        // xUnit builds a new instance for each test, so each test starts with the enrolled face in
        // the camera folder.
        SaveFace(true);
        Environment.SetEnvironmentVariable("SMF_CAMERA_DIR", Camera);
        Environment.SetEnvironmentVariable("SMF_FEATURE_DIR", Features);
        Environment.SetEnvironmentVariable("SMF_ACCOUNTS", Environment.UserName + ":" + Password);
        // Message boxes are closed as they open; their texts are kept.
        closer.Tick += (s, e) =>
        {
            // The box text is read by reflection from the private field msgbox_text, so the test
            // depends on that type and field name.
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                boxes.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                box.Close();
            }
        };
        closer.Start();
    }

    public void Dispose()
    {
        closer.Dispose();
    }

    // A face-like block with two dark eyes on a plain background; the other face is darker, with light eyes.
    static void SaveFace(bool same)
    {
        // 320 x 240 pixels. The face block is 121 x 151 at (100, 50), with two 16 x 11 eyes.
        using (Bitmap frame = new Bitmap(320, 240))
        using (Graphics g = Graphics.FromImage(frame))
        {
            g.Clear(Color.FromArgb(200, 200, 200));
            g.FillRectangle(new SolidBrush(same ? Color.FromArgb(230, 180, 150) : Color.FromArgb(90, 60, 40)), 100, 50, 121, 151);
            g.FillRectangle(same ? Brushes.Black : Brushes.White, 125, 90, 16, 11);
            g.FillRectangle(same ? Brushes.Black : Brushes.White, 180, 90, 16, 11);
            frame.Save(Path.Combine(Camera, "face.png"));
        }
    }

    static T Page<T>(TrainingWizard wizard) where T : Control
    {
        return wizard.Controls.OfType<T>().Single();
    }

    /// <summary>
    /// Pumps UI events while waiting, so timers and UI-thread callbacks keep running. The check is
    /// asserted once more after the time runs out.
    /// </summary>
    static void WaitFor(Func<bool> done, int seconds = 30)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done() && watch.Elapsed.TotalSeconds < seconds)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        Assert.True(done());
    }

    TrainingWizard LogOn(string password, bool enter = false)
    {
        TrainingWizard wizard = new TrainingWizard();
        wizard.Show();
        // Next becomes enabled only once the wizard is ready for logon.
        WaitFor(() => wizard.m_btnNext.Enabled);
        Control box = Page<Page1Logon>(wizard).Controls.Find("m_PassWord", true)[0];
        box.Text = password;
        if (enter)
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyEventArgs(Keys.Return) });
        else
            wizard.OnNextButtonClick(null, EventArgs.Empty);
        return wizard;
    }

    [Fact]
    public void LogonRefusesEmptyAndWrongPasswordsAndCreatesTheUserRecord()
    {
        using (TrainingWizard wizard = LogOn(""))
            Assert.Equal("Username or Password can't empty.", boxes.Last());

        using (TrainingWizard wizard = LogOn("wrong"))
        {
            Assert.StartsWith("User authentication fails.\nPlease check", boxes.Last());
            Assert.True(Page<Page1Logon>(wizard).Visible);
        }

        using (TrainingWizard wizard = LogOn(Password, true))
        {
            Assert.True(Page<Page2Train>(wizard).Visible);
            ADODB.Recordset rs;
            Assert.True(DBCommonTools.DBCommon.GetRecordsetOfSQL(out rs,
                "SELECT PK, ImageDirectoryName FROM SmartFaceAccounts WHERE UserIdentity = ?", wizard.m_UserIdentity));
            Assert.Equal(wizard.m_SmartFaceAccountsPK, Convert.ToInt32(rs.Fields["PK"].Value));
            Assert.Equal(Environment.UserName.ToLower(), rs.Fields["ImageDirectoryName"].Value.ToString());
        }
    }

    [Fact]
    public void AnAccountWithoutPasswordGetsTheNewOneBeforeLogon()
    {
        // Nothing after the colon means the account has no password, which brings up the
        // new-password dialog first.
        Environment.SetEnvironmentVariable("SMF_ACCOUNTS", Environment.UserName + ":");
        // The dialog is read for three seconds, as a user would, so the camera check ticks while it is open.
        Stopwatch reading = null;
        // The extra handler belongs to this instance's timer, so it does not reach the other
        // tests.
        closer.Tick += (s, e) =>
        {
            foreach (PwdModification dialog in Application.OpenForms.OfType<PwdModification>().ToList())
            {
                // Timing starts the first time the dialog is seen.
                reading = reading ?? Stopwatch.StartNew();
                if (reading.Elapsed.TotalSeconds < 3)
                    continue;
                foreach (TextBox box in dialog.Controls.OfType<TextBox>())
                    box.Text = "fresh";
                ((Button)dialog.AcceptButton).PerformClick();
            }
        };
        using (TrainingWizard wizard = new TrainingWizard())
        {
            wizard.Show();
            WaitFor(() => wizard.m_btnNext.Enabled);
            wizard.OnNextButtonClick(null, EventArgs.Empty);
            Assert.True(Page<Page2Train>(wizard).Visible);
        }
    }

    [Fact]
    public void CaptureEnrolsAndVerificationPassesOnlyForTheSameFace()
    {
        using (TrainingWizard wizard = LogOn(Password))
        {
            WaitFor(() => Page<Page3Verify>(wizard).Visible);
            // m_ImageBuffer is static and holds the five captured frames once the wizard reaches
            // verification.
            Assert.Equal(5, Page2Train.m_ImageBuffer.Count);

            // A different face must fail verification and keep the wizard on the verify page.
            SaveFace(false);
            WaitFor(() => boxes.Any(b => b.StartsWith("Verify failure!")));
            Assert.True(Page<Page3Verify>(wizard).Visible);

            // Once the enrolled face is back, a retry moves on to the apply page.
            SaveFace(true);
            ((Button)Page<Page3Verify>(wizard).Controls["m_VerifyButton"]).PerformClick();
            WaitFor(() => Page<Page5Apply>(wizard).Visible);
        }
    }

    [Fact]
    public void ApplySavesImagesFeatureAndPasswordHash()
    {
        // Not in a using block, because Finish itself disposes the wizard.
        TrainingWizard wizard = LogOn(Password);
        WaitFor(() => Page<Page5Apply>(wizard).Visible);
        wizard.OnFinishButtonClick(null, EventArgs.Empty);

        Assert.True(wizard.IsDisposed);
        foreach (string image in Page2Train.m_StoreImagePath)
            Assert.Equal(320 * 240 * 3, new FileInfo(image).Length);
        Assert.True(File.Exists(Path.Combine(Features, wizard.m_UserIdentity + ".feature")));
        ADODB.Recordset rs;
        Assert.True(DBCommonTools.DBCommon.GetRecordsetOfSQL(out rs,
            "SELECT SecurityPasswordHash FROM SmartFaceAccounts WHERE UserIdentity = ?", wizard.m_UserIdentity));
        Assert.Equal("e53e230f35ee1f058832fec639bce320e95a6ebf", rs.Fields["SecurityPasswordHash"].Value.ToString());
    }

    [Fact]
    public void StatistHistoryPassesWhileEnoughOfTheLastResultsSucceeded()
    {
        // The steps read as a window of 2 seeded with the third argument. [T,F] is a 0.5 share and
        // passes, [F,F] is 0 and fails, and [F,T] is 0.5 and passes again.
        StatistHistory history = new StatistHistory(2, 0.5, true);
        Assert.True(history.IsPass());
        history.Record(false);
        Assert.True(history.IsPass());
        history.Record(false);
        Assert.False(history.IsPass());
        history.Record(true);
        Assert.True(history.IsPass());
        Assert.False(new StatistHistory(2, 0.5, false).IsPass());
    }

    [Fact]
    public void FaceLocationCheckerFlagsEveryFailingCheck()
    {
        FaceLocationChecker checker = new FaceLocationChecker();
        // It starts at -1 to show that IsAcceptable always overwrites it.
        int condition = -1;
        Assert.True(checker.IsAcceptable(30, 10, 91, 100, 1, 1f, ref condition));
        Assert.Equal(0, condition);
        Assert.True(checker.LastResult);

        Assert.False(checker.IsAcceptable(100, 50, 90, 100, 1, 1f, ref condition));
        Assert.Equal(FaceLocationChecker.FACE_TOO_SMALL, condition);

        Assert.False(checker.IsAcceptable(0, 0, 0, 0, 0, 0f, ref condition));
        // Each failing check sets its own flag. 0 means none failed, and all-zero input sets four
        // flags, 15.
        Assert.Equal(15, condition);
        Assert.False(checker.LastResult);
    }
}
