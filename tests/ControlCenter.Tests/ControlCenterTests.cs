using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using SMFTray;
using Tests.Shared;
using Xunit;
using ZALNEZO;

namespace ControlCenter.Tests
{
    // The tray as its start runs it, with the current user holding an account in the service's database.
    public class ControlCenterTests : IClassFixture<ServiceFixture>, IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own tray, while the
        /// service fixture is shared.
        /// </summary>
        TrayForm tray = new TrayForm();
        ZALNEZO.ControlCenter center;

        public ControlCenterTests(ServiceFixture service)
        {
            // An empty identity means the current user has no account, so one is added for the
            // tests to find.
            if (Module1.GetCurrentUserIdentity() == "")
                DBCommonTools.DBCommon.ExecuteSQL("INSERT INTO SmartFaceAccounts (UserIdentity, UserName, Domain) VALUES (?, ?, ?)",
                    "control-center-test", Module1.CurrentUserName(), Dns.GetHostName());
            tray.Show();
            // The control center is held in a non-public field and is read after Show.
            center = (ZALNEZO.ControlCenter)Get(tray, "m_ControlCenter");
        }

        public void Dispose()
        {
            tray.Dispose();
        }

        static object Get(object o, string field)
        {
            // This reads non-public instance fields only. A wrong name makes GetField return null,
            // which then throws NullReferenceException.
            return o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static void Call(object o, string handler, object sender = null)
        {
            // Runs a non-public handler directly, as if its control had raised the event. Sender
            // defaults to null. Exceptions arrive wrapped in TargetInvocationException.
            o.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { sender, EventArgs.Empty });
        }

        // Closes the control center with its Close button; the tray hears of it (2259).
        void CloseCenter()
        {
            Call(center, "btnClose_Click");
            // Lets queued messages run before the checks.
            Application.DoEvents();
            Assert.True(center.IsDisposed);
            Assert.Null(Get(tray, "m_ControlCenter"));
        }

        [Fact]
        public void LockedMenuDoesNothing()
        {
            // The flag is cleared before the asserts, so a failing assert does not leave the menu
            // locked for later tests.
            Module1.g_bMenuLocked = 1;
            Call(center, "btnAccountManagement_Click");
            Call(center, "btnClose_Click");
            Module1.g_bMenuLocked = 0;

            Assert.True(center.Visible);
            Assert.Null(Get(center, "m_AccountManagementForm"));
            CloseCenter();
        }

        [Fact]
        public void LogOffThenLogOnUpdatesCenterAndTrayMenu()
        {
            // Kept to check that LogOn brings back the same identity.
            string identity = center.UserIdentity();

            center.LogOff();
            Application.DoEvents();
            Assert.Equal("", center.UserIdentity());
            // The tray's first control is expected to switch between the logged-off and logged-on
            // menu types.
            Assert.IsType<LogOffRightMenu>(tray.Controls[0]);

            center.LogOn();
            Application.DoEvents();
            Assert.Equal(identity, center.UserIdentity());
            Assert.IsType<LogOnRightMenu>(tray.Controls[0]);
            CloseCenter();
        }

        [Fact]
        public void EnableAndDisableAreStored()
        {
            ((RadioButton)Get(center, "radDisable")).PerformClick();
            Assert.Equal(0, Module1.IsCurrentUserStarted());
            ((RadioButton)Get(center, "radEnable")).PerformClick();
            Assert.Equal(1, Module1.IsCurrentUserStarted());
            CloseCenter();
        }

        // Answers the exit prompt with one of its buttons once it is open.
        static void Answer(string handler)
        {
            // The timer is started before the call that opens the prompt. It ticks every 100 ms on
            // the message loop that runs while the prompt is open, so it can answer before that
            // call returns.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                    if (form is ExitPromptDialog)
                    {
                        // Stopped first so that it does not tick again while the handler runs.
                        timer.Dispose();
                        Call(form, handler);
                        return;
                    }
            };
            timer.Start();
        }

        AccountManagementForm OpenAccountManagement()
        {
            Call(center, "btnAccountManagement_Click");
            return (AccountManagementForm)Get(center, "m_AccountManagementForm");
        }

        [Fact]
        public void DeletingTheAccountRemovesItAndDisablesUpdateAndDelete()
        {
            AccountManagementForm form = OpenAccountManagement();
            PictureBox update = (PictureBox)Get(form, "btnUpdateAccount");
            // Kept to check below that the item is drawn again.
            object image = update.Image;
            // This feature file is named after the identity under SMF_FEATURE_DIR, and the delete
            // must remove it.
            string feature = Path.Combine(Path.GetTempPath(), "cc-features", Module1.GetCurrentUserIdentity() + ".feature");
            Environment.SetEnvironmentVariable("SMF_FEATURE_DIR", Path.GetDirectoryName(feature));
            Directory.CreateDirectory(Path.GetDirectoryName(feature));
            File.WriteAllText(feature, "enrolled");

            Call(form, "btnDeleteAccount_Click");
            Application.DoEvents();
            Assert.Equal("", Module1.GetCurrentUserIdentity());
            Assert.False(File.Exists(feature));
            Assert.IsType<LogOffRightMenu>(tray.Controls[0]);
            Assert.False(((RadioButton)Get(center, "radEnable")).Enabled);

            // Drawn again, disabled: the item keeps that image under the mouse.
            Assert.NotSame(image, update.Image);
            image = update.Image;
            // The item itself is passed as sender, as its MouseEnter would pass it.
            Call(form, "m_EventHandle_MouseEnter", update);
            Assert.Same(image, update.Image);
            Call(form, "btnClose_Click");
            CloseCenter();
        }

        [Fact]
        public void CreateRunsTheEnrolmentWizardForTheCurrentUser()
        {
            string userName = null;
            Timer timer = new Timer();

            DBCommonTools.DBCommon.ExecuteSQL("DELETE FROM SmartFaceAccounts WHERE UserName = ?", Module1.CurrentUserName());
            Module1.GetCurrentUserIdentity();
            timer.Interval = 100;
            // The wizard is read and closed from a timer, so that the create handler can return.
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                    if (form is FenteLio.TrainingWizard)
                    {
                        timer.Dispose();
                        foreach (Control page in form.Controls)
                            if (page is FenteLio.Page1Logon)
                                userName = ((TextBox)Get(page, "m_UserName")).Text;
                        form.Close();
                        return;
                    }
            };
            timer.Start();
            AccountManagementForm management = OpenAccountManagement();
            Call(management, "btnCreateNewAccount_Click");

            Assert.Equal(Environment.UserName, userName);
            // The menu lock must be released once the wizard has closed.
            Assert.Equal(0, Module1.g_bMenuLocked);
            Call(management, "btnClose_Click");
            CloseCenter();
        }

        [Fact]
        public void ExitPromptCancelKeepsTheTrayAndOkExits()
        {
            CloseCenter();
            Answer("btnCancel_Click");
            tray.Close();
            // Cancel leaves the tray open and g_IsExit unchanged.
            Assert.False(tray.IsDisposed);
            Assert.Equal(0, Module1.g_IsExit);

            Answer("btnOK_Click");
            tray.Close();
            Assert.True(tray.IsDisposed);
            Assert.Equal(1, Module1.g_IsExit);
            // g_IsExit is static, so it is reset for the other tests in the process.
            Module1.g_IsExit = 0;
        }
    }
}
