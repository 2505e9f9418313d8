using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALNEZO;

namespace SMFTray
{
    /// <summary>
    /// The tray program. Its window holds the right menu; its icon opens the control center (left
    /// button) and shows the right menu (right button). The control center tells it of log on/off
    /// (6582) and of its closing (2259). Closing the window exits, after the exit prompt.
    /// </summary>
    public class TrayForm : Form
    {
        private NotifyIcon m_NotifyIcon;
        private ControlCenter m_ControlCenter;
        private string m_UserIdentity;

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new TrayForm());
        }

        public TrayForm()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ControlCenter));

            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Text = "Entrance Guard";
            this.ClientSize = new Size(282, 177);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.m_NotifyIcon = new NotifyIcon();
            this.m_NotifyIcon.Icon = this.Icon;
            this.m_NotifyIcon.Text = this.Text;
            this.m_NotifyIcon.MouseClick += new MouseEventHandler(this.m_NotifyIcon_MouseClick);
            this.m_NotifyIcon.Visible = true;
            this.Load += new EventHandler(this.TrayForm_Load);
            this.FormClosing += new FormClosingEventHandler(this.TrayForm_FormClosing);
        }

        private unsafe void TrayForm_Load(object sender, EventArgs e)
        {
            Module1.g_hTray = (WindowHandle*)this.Handle.ToPointer();
            m_UserIdentity = Module1.GetCurrentUserIdentity();
            ShowRightMenu();
            OpenControlCenter();
        }

        /// <summary>
        /// LogOnRightMenu when the current user is logged on, else LogOffRightMenu. The panels
        /// opened from the menu before go with it.
        /// </summary>
        private void ShowRightMenu()
        {
            LogOnRightMenu menu = null;

            while (this.Controls.Count > 0)
            {
                this.Controls[0].Dispose();
            }
            if (m_UserIdentity != "")
            {
                menu = new LogOnRightMenu();
                menu.SetUserIdentity(m_UserIdentity);
                this.Controls.Add(menu);
            }
            else
            {
                this.Controls.Add(new LogOffRightMenu());
            }
        }

        /// <summary>
        /// One control center at a time: an open one is brought forward.
        /// </summary>
        public unsafe void OpenControlCenter()
        {
            if (Module1.g_ControlCenterCount > 0)
            {
                m_ControlCenter.Activate();
            }
            else
            {
                m_ControlCenter = new ControlCenter((WindowHandle*)this.Handle.ToPointer(), m_UserIdentity);
                Module1.g_ControlCenterCount = Module1.g_ControlCenterCount + 1u;
                m_ControlCenter.Show();
                Module1.g_hControlCenter = m_ControlCenter.Handle;
            }
        }

        protected override void WndProc(ref Message m)
        {
            // The control center logged on or off, or without one the account changed: the right
            // menu follows it.
            if (m.Msg == 6582)
            {
                m_UserIdentity = m_ControlCenter != null ? m_ControlCenter.UserIdentity() : Module1.GetCurrentUserIdentity();
                ShowRightMenu();
            }
            // The control center closed.
            else if (m.Msg == 2259)
            {
                m_ControlCenter = null;
            }
            base.WndProc(ref m);
        }

        private void m_NotifyIcon_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                OpenControlCenter();
            }
            else if (e.Button == MouseButtons.Right)
            {
                this.Show();
                this.Activate();
            }
        }

        private void TrayForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (new ExitPromptDialog().ShowDialog() != DialogResult.OK)
            {
                e.Cancel = true;
            }
            else
            {
                Module1.g_IsExit = 1;
                m_NotifyIcon.Visible = false;
            }
        }
    }
}
