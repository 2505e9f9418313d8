#region NameSpace

using System;
using System.Windows.Forms;

#endregion

namespace ZALNEZO
{
    using System.Security.Principal;
    using System.Drawing;
    using System.ComponentModel;
    using System.Resources;
    using SmartFaceLog;
    using CLRTransparent;

    /// <summary>
    /// @brief: this class complete the user control center function.
    /// @version: 0.0.0.0
    /// @since:   13/09/2012
    /// </summary>
    public partial class ControlCenter : Form
    {
        #region "members"
        private AccountManagementForm m_AccountManagementForm;
        private PictureBox m_UserImage;
        private Panel UserImageBG;
        private PictureBox m_GroupBox;
        private Timer m_AlignTimer;
        private ToolTip m_toolTip;
        private AdvancedSettingsForm m_AdvancedSettingsForm;
        private int m_AlignCounter;
        private bool m_bEnable;
        private PerPixelAlpha m_BackgroundForm;
        private bool m_bLogon;
        private string m_UserIdentity;
        private string m_UserName;

        //refers to a window handle form main window
        private unsafe WindowHandle* m_ParentWnd;

        /// <summary>
        /// @brief Required designer variable.
        /// </summary>
        private IContainer components = null;
        private Label labelEnable;
        private Label labelDisable;
        private PictureBox btnHelp;
        private Label textUserInformation;
        private Panel m_UserNameBG;
        private PictureBox btnAccountManagement;
        private PictureBox btnIMPasswordWizard;
        private PictureBox btnAdvancedSettings;
        private PictureBox btnAbout;
        private RadioButton radDisable;
        private RadioButton radEnable;
        private PictureBox btnTitlebarClose;
        private PictureBox btnClose;
        #endregion
        #region Member function
        #region logoff/logon functions
        /// <summary>
        /// @brief: The function complete user logoff the system.
        /// @see: UpdateAllMenu
        /// @return: bool.
        /// @since:        20/09/2012
        /// </summary>
        public unsafe bool LogOff()
        {
            bool result;

            // If m_bLogon value is true, 
            //it is doing to log off the system.
            if (m_bLogon == true)
            {
                // The state is cleared before UpdateAllMenu so the menus are rebuilt for a
                // logged-off user. The tray is notified only after that. Calling this when no one
                // is logged on changes nothing, and the method returns true either way.
                m_bLogon = false;
                m_UserIdentity = "";
                m_UserName = "";
                UpdateAllMenu();

                // Sends a system command to do to
                // indicate it exit the form.
                Module1.PostMessageW(Module1.g_hTray, 6582u, 0u, 0);
            }
            // Return true value.
            result = true;
            return result;
        }

        /// <summary>
        /// @brief: The function complete user logon the system, the twin of LogOff:
        ///     the current user logs on with his account, if he has one.
        /// @see: UpdateAllMenu
        /// @return: bool.
        /// </summary>
        public unsafe bool LogOn()
        {
            bool result;

            if (m_bLogon == false)
            {
                m_UserIdentity = Module1.GetCurrentUserIdentity();
                if (m_UserIdentity != "")
                {
                    m_bLogon = true;
                    m_UserName = Module1.CurrentUserName();
                    UpdateAllMenu();

                    // The tray follows the new state.
                    Module1.PostMessageW(Module1.g_hTray, 6582u, 0u, 0);
                }
            }
            result = true;
            return result;
        }
        #endregion
        #region Constructor/Destructors
        /// <summary>
        /// @brief: parentWnd gets 2259 when this form closes. With an empty userIdentity
        ///     the form opens logged off.
        /// </summary>
        public unsafe ControlCenter(WindowHandle* parentWnd, string userIdentity)
        {
            InitializeComponent();
            m_ParentWnd = parentWnd;
            m_UserIdentity = userIdentity;
            m_UserName = "";
            if (m_UserIdentity != "")
            {
                m_bLogon = true;
                m_UserName = Module1.CurrentUserName();
            }
            this.textUserInformation.Text = m_UserName;
        }

        /// <summary>
        /// @brief: Clean up any resources being used.
        /// </summary>
        private void ReleaseComponents()
        {
            if (components != null)
            {
                IDisposable idis = components;
                if (idis != null)
                {
                    idis.Dispose();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseComponents();
                }
                finally
                {
                    // base.Dispose runs in finally, so the form's own handles are released even if
                    // disposing the component container throws.
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
        #endregion

        #region Get function
        /// <summary>
        /// @return: user identification value.
        /// </summary>
        public string UserIdentity()
        {
            string userIdentity;
            userIdentity = m_UserIdentity;
            return userIdentity;
        }
        #endregion

        /// <summary>
        /// @brief: Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = null;
            this.components = new System.ComponentModel.Container();
            resources = new ComponentResourceManager(typeof(ControlCenter));
            this.btnHelp = new PictureBox();
            this.textUserInformation = new Label();
            this.m_UserNameBG = new Panel();
            this.btnAccountManagement = new PictureBox();
            this.btnIMPasswordWizard = new PictureBox();
            this.btnAdvancedSettings = new PictureBox();
            this.btnAbout = new PictureBox();
            this.labelDisable = new Label();
            this.labelEnable = new Label();
            this.radDisable = new RadioButton();
            this.radEnable = new RadioButton();
            this.btnTitlebarClose = new PictureBox();
            this.btnClose = new PictureBox();
            this.m_UserImage = new PictureBox();
            this.UserImageBG = new Panel();
            this.m_GroupBox = new PictureBox();
            this.m_AlignTimer = new Timer(this.components);
            this.m_toolTip = new ToolTip(this.components);
            ((ISupportInitialize)(this.btnHelp)).BeginInit();
            this.m_UserNameBG.SuspendLayout();
            ((ISupportInitialize)(this.btnAccountManagement)).BeginInit();
            ((ISupportInitialize)(this.btnIMPasswordWizard)).BeginInit();
            ((ISupportInitialize)(this.btnAdvancedSettings)).BeginInit();
            ((ISupportInitialize)(this.btnAbout)).BeginInit();
            ((ISupportInitialize)(this.btnTitlebarClose)).BeginInit();
            ((ISupportInitialize)(this.btnClose)).BeginInit();
            ((ISupportInitialize)(this.m_UserImage)).BeginInit();
            ((ISupportInitialize)(this.m_GroupBox)).BeginInit();
            this.SuspendLayout();

            // btnHelp
            this.btnHelp.AccessibleName = "Help";
            this.btnHelp.Image = ((Image)(resources.GetObject("btnHelp.Image")));
            this.btnHelp.Location = new Point(119, 343);
            this.btnHelp.Margin = new Padding(3, 4, 3, 4);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(75, 38);
            this.btnHelp.SizeMode = PictureBoxSizeMode.AutoSize;
            this.btnHelp.TabIndex = 13;
            this.btnHelp.TabStop = false;
            this.btnHelp.MouseLeave += new EventHandler(this.m_EventHandle_MouseLeave);
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            this.btnHelp.MouseDown += new MouseEventHandler(this.m_EventHandle_MouseDown);
            this.btnHelp.MouseUp += new MouseEventHandler(this.m_EventHandle_MouseUp);
            this.btnHelp.MouseEnter += new EventHandler(this.m_EventHandle_MouseEnter);

            // textUserInformation
            this.textUserInformation.Font = new Font("MS PGothic", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((Byte)(0)));
            this.textUserInformation.ForeColor = Color.FromArgb(((Int32)(((Byte)(64)))), ((Int32)(((Byte)(64)))), ((Int32)(((Byte)(64)))));
            this.textUserInformation.Location = new Point(6, 4);
            this.textUserInformation.Name = "textUserInformation";
            this.textUserInformation.Size = new Size(127, 18);
            this.textUserInformation.TabIndex = 10;
            this.textUserInformation.TextAlign = ContentAlignment.MiddleCenter;
            this.textUserInformation.MouseDown += new MouseEventHandler(this.m_Control_MouseDown);

            // m_UserNameBG
            this.m_UserNameBG.BackColor = Color.White;
            this.m_UserNameBG.BackgroundImageLayout = ImageLayout.Stretch;
            this.m_UserNameBG.BorderStyle = BorderStyle.FixedSingle;
            this.m_UserNameBG.Controls.Add(this.textUserInformation);
            this.m_UserNameBG.Location = new Point(44, 304);
            this.m_UserNameBG.Margin = new Padding(3, 4, 3, 4);
            this.m_UserNameBG.Name = "m_UserNameBG";
            this.m_UserNameBG.Size = new Size(142, 25);
            this.m_UserNameBG.TabIndex = 2;
            this.m_UserNameBG.MouseDown += new MouseEventHandler(this.m_Control_MouseDown);

            // btnAccountManagement
            this.btnAccountManagement.AccessibleName = "Account_Management";
            this.btnAccountManagement.Image = ((Image)(resources.GetObject("btnAccountManagement.Image")));
            this.btnAccountManagement.Location = new Point(210, 177);
            this.btnAccountManagement.Margin = new Padding(3, 4, 3, 4);
            this.btnAccountManagement.Name = "btnAccountManagement";
            this.btnAccountManagement.Size = new Size(264, 43);
            this.btnAccountManagement.SizeMode = PictureBoxSizeMode.AutoSize;
            this.btnAccountManagement.TabIndex = 14;
            this.btnAccountManagement.TabStop = false;
            this.btnAccountManagement.MouseLeave += new EventHandler(this.m_EventHandle_MouseLeave);
            this.btnAccountManagement.Click += new EventHandler(this.btnAccountManagement_Click);
            this.btnAccountManagement.MouseDown += new MouseEventHandler(this.m_EventHandle_MouseDown);
            this.btnAccountManagement.MouseUp += new MouseEventHandler(this.m_EventHandle_MouseUp);
            this.btnAccountManagement.MouseEnter += new EventHandler(this.m_EventHandle_MouseEnter);

            // btnIMPasswordWizard
            this.btnIMPasswordWizard.AccessibleName = "IM_Password_Wizard";
            this.btnIMPasswordWizard.Image = ((Image)(resources.GetObject("btnIMPasswordWizard.Image")));
            this.btnIMPasswordWizard.Location = new Point(210, 225);
            this.btnIMPasswordWizard.Margin = new Padding(3, 4, 3, 4);
            this.btnIMPasswordWizard.Name = "btnIMPasswordWizard";
            this.btnIMPasswordWizard.Size = new Size(264, 43);
            this.btnIMPasswordWizard.SizeMode = PictureBoxSizeMode.AutoSize;
            this.btnIMPasswordWizard.TabIndex = 15;
            this.btnIMPasswordWizard.TabStop = false;
            this.btnIMPasswordWizard.MouseLeave += new EventHandler(this.m_EventHandle_MouseLeave);
            this.btnIMPasswordWizard.Click += new EventHandler(this.btnIMPasswordWizard_Click);
            this.btnIMPasswordWizard.MouseDown += new MouseEventHandler(this.m_EventHandle_MouseDown);
            this.btnIMPasswordWizard.MouseUp += new MouseEventHandler(this.m_EventHandle_MouseUp);
            this.btnIMPasswordWizard.MouseEnter += new EventHandler(this.m_EventHandle_MouseEnter);

            // btnAdvancedSettings
            this.btnAdvancedSettings.AccessibleName = "Advanced_Settings";
            this.btnAdvancedSettings.Image = ((Image)(resources.GetObject("btnAdvancedSettings.Image")));
            this.btnAdvancedSettings.Location = new Point(210, 273);
            this.btnAdvancedSettings.Margin = new Padding(3, 4, 3, 4);
            this.btnAdvancedSettings.Name = "btnAdvancedSettings";
            this.btnAdvancedSettings.Size = new Size(264, 43);
            this.btnAdvancedSettings.SizeMode = PictureBoxSizeMode.AutoSize;
            this.btnAdvancedSettings.TabIndex = 16;
            this.btnAdvancedSettings.TabStop = false;
            this.btnAdvancedSettings.MouseLeave += new EventHandler(this.m_EventHandle_MouseLeave);
            this.btnAdvancedSettings.Click += new EventHandler(this.btnAdvancedSettings_Click);
            this.btnAdvancedSettings.MouseDown += new MouseEventHandler(this.m_EventHandle_MouseDown);
            this.btnAdvancedSettings.MouseUp += new MouseEventHandler(this.m_EventHandle_MouseUp);
            this.btnAdvancedSettings.MouseEnter += new EventHandler(this.m_EventHandle_MouseEnter);

            // btnAbout
            this.btnAbout.AccessibleName = "About";
            this.btnAbout.Image = ((Image)(resources.GetObject("btnAbout.Image")));
            this.btnAbout.Location = new Point(37, 343);
            this.btnAbout.Margin = new Padding(3, 4, 3, 4);
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.Size = new Size(75, 38);
            this.btnAbout.SizeMode = PictureBoxSizeMode.AutoSize;
            this.btnAbout.TabIndex = 17;
            this.btnAbout.TabStop = false;
            this.btnAbout.MouseLeave += new EventHandler(this.m_EventHandle_MouseLeave);
            this.btnAbout.Click += new EventHandler(this.btnAbout_Click);
            this.btnAbout.MouseDown += new MouseEventHandler(this.m_EventHandle_MouseDown);
            this.btnAbout.MouseUp += new MouseEventHandler(this.m_EventHandle_MouseUp);
            this.btnAbout.MouseEnter += new EventHandler(this.m_EventHandle_MouseEnter);

            // labelDisable
            this.labelDisable.Font = new Font("MS PGothic", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((Byte)(0)));
            this.labelDisable.Location = new Point(392, 355);
            this.labelDisable.Name = "labelDisable";
            this.labelDisable.Size = new Size(43, 12);
            this.labelDisable.TabIndex = 3;
            this.labelDisable.Text = "Disable";
            this.labelDisable.MouseDown += new MouseEventHandler(this.m_Control_MouseDown);

            // labelEnable
            this.labelEnable.Font = new Font("MS PGothic", 12F, FontStyle.Regular, GraphicsUnit.Pixel, ((Byte)(0)));
            this.labelEnable.Location = new Point(266, 355);
            this.labelEnable.Name = "labelEnable";
            this.labelEnable.Size = new Size(39, 12);
            this.labelEnable.TabIndex = 2;
            this.labelEnable.Text = "Enable";
            this.labelEnable.MouseDown += new MouseEventHandler(this.m_Control_MouseDown);

            // radDisable
            this.radDisable.Checked = true;
            this.radDisable.Font = new Font("MS PGothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            this.radDisable.Location = new Point(376, 354);
            this.radDisable.Margin = new Padding(3, 4, 3, 4);
            this.radDisable.Name = "radDisable";
            this.radDisable.Size = new Size(14, 13);
            this.radDisable.TabIndex = 1;
            this.radDisable.TabStop = true;
            this.radDisable.UseVisualStyleBackColor = true;
            this.radDisable.Click += new EventHandler(this.radDisable_Click);

            // radEnable
            this.radEnable.Location = new Point(250, 354);
            this.radEnable.Margin = new Padding(3, 4, 3, 4);
            this.radEnable.Name = "radEnable";
            this.radEnable.Size = new Size(14, 13);
            this.radEnable.TabIndex = 0;
            this.radEnable.UseVisualStyleBackColor = true;
            this.radEnable.Paint += new PaintEventHandler(this.radEnable_Paint);
            this.radEnable.Click += new EventHandler(this.radEnable_Click);

            // btnTitlebarClose
            this.btnTitlebarClose.AccessibleName = "Titlebar_Close";
            this.btnTitlebarClose.Image = ((Image)(resources.GetObject("btnTitlebarClose.Image")));
            this.btnTitlebarClose.Location = new Point(478, 109);
            this.btnTitlebarClose.Margin = new Padding(3, 4, 3, 4);
            this.btnTitlebarClose.Name = "btnTitlebarClose";
            this.btnTitlebarClose.Size = new Size(19, 19);
            this.btnTitlebarClose.SizeMode = PictureBoxSizeMode.AutoSize;
            this.btnTitlebarClose.TabIndex = 19;
            this.btnTitlebarClose.TabStop = false;
            this.btnTitlebarClose.MouseLeave += new EventHandler(this.m_EventHandle_MouseLeave);
            this.btnTitlebarClose.Click += new EventHandler(this.btnClose_Click);
            this.btnTitlebarClose.MouseDown += new MouseEventHandler(this.m_EventHandle_MouseDown);
            this.btnTitlebarClose.MouseUp += new MouseEventHandler(this.m_EventHandle_MouseUp);
            this.btnTitlebarClose.MouseEnter += new EventHandler(this.m_EventHandle_MouseEnter);

            // btnClose
            this.btnClose.AccessibleName = "Close";
            this.btnClose.Image = ((Image)(resources.GetObject("btnClose.Image")));
            this.btnClose.Location = new Point(233, 450);
            this.btnClose.Margin = new Padding(3, 4, 3, 4);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(68, 25);
            this.btnClose.SizeMode = PictureBoxSizeMode.AutoSize;
            this.btnClose.TabIndex = 20;
            this.btnClose.TabStop = false;
            this.btnClose.MouseLeave += new EventHandler(this.m_EventHandle_MouseLeave);
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            this.btnClose.MouseDown += new MouseEventHandler(this.m_EventHandle_MouseDown);
            this.btnClose.MouseUp += new MouseEventHandler(this.m_EventHandle_MouseUp);
            this.btnClose.MouseEnter += new EventHandler(this.m_EventHandle_MouseEnter);

            // m_UserImage
            this.m_UserImage.BackColor = Color.Silver;
            this.m_UserImage.Location = new Point(44, 177);
            this.m_UserImage.Margin = new Padding(3, 4, 3, 4);
            this.m_UserImage.Name = "m_UserImage";
            this.m_UserImage.Size = new Size(142, 126);
            this.m_UserImage.TabIndex = 21;
            this.m_UserImage.TabStop = false;
            this.m_UserImage.MouseDown += new MouseEventHandler(this.m_Control_MouseDown);

            // UserImageBG
            this.UserImageBG.BackColor = Color.FromArgb(((Int32)(((Byte)(224)))), ((Int32)(((Byte)(224)))), ((Int32)(((Byte)(224)))));
            this.UserImageBG.ForeColor = Color.FromArgb(((Int32)(((Byte)(224)))), ((Int32)(((Byte)(224)))), ((Int32)(((Byte)(224)))));
            this.UserImageBG.Location = new Point(44, 177);
            this.UserImageBG.Margin = new Padding(3, 4, 3, 4);
            this.UserImageBG.Name = "UserImageBG";
            this.UserImageBG.Size = new Size(142, 126);
            this.UserImageBG.TabIndex = 22;

            // GroupBox
            this.m_GroupBox.BackColor = Color.FromArgb(((Int32)(((Byte)(11)))), ((Int32)(((Byte)(0)))), ((Int32)(((Byte)(11)))));
            this.m_GroupBox.Image = ((Image)(resources.GetObject("m_GroupBox.Image")));
            this.m_GroupBox.InitialImage = ((Image)(resources.GetObject("m_GroupBox.InitialImage")));
            this.m_GroupBox.Location = new Point(207, 322);
            this.m_GroupBox.Margin = new Padding(3, 4, 3, 4);
            this.m_GroupBox.Name = "m_GroupBox";
            this.m_GroupBox.Size = new Size(270, 77);
            this.m_GroupBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this.m_GroupBox.TabIndex = 23;
            this.m_GroupBox.TabStop = false;
            this.m_GroupBox.MouseDown += new MouseEventHandler(this.m_Control_MouseDown);

            // AlignTimer
            this.m_AlignTimer.Enabled = true;
            this.m_AlignTimer.Interval = 1000;
            this.m_AlignTimer.Tick += new EventHandler(this.m_AlignTimer_Tick);

            // ControlCenter
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(((Int32)(((Byte)(11)))), ((Int32)(((Byte)(0)))), ((Int32)(((Byte)(11)))));
            this.ClientSize = new Size(517, 500);
            this.Controls.Add(this.labelDisable);
            this.Controls.Add(this.labelEnable);
            this.Controls.Add(this.radDisable);
            this.Controls.Add(this.radEnable);
            this.Controls.Add(this.m_GroupBox);
            this.Controls.Add(this.m_UserImage);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnTitlebarClose);
            this.Controls.Add(this.btnAbout);
            this.Controls.Add(this.btnAdvancedSettings);
            this.Controls.Add(this.btnIMPasswordWizard);
            this.Controls.Add(this.btnAccountManagement);
            this.Controls.Add(this.m_UserNameBG);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.UserImageBG);
            this.ForeColor = Color.White;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = "ControlCenter";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Entrance Guard";
            this.TransparencyKey = Color.FromArgb(((Int32)(((Byte)(11)))), ((Int32)(((Byte)(0)))), ((Int32)(((Byte)(11)))));
            this.Load += new EventHandler(this.ControlCenter_Load);
            this.EnabledChanged += new EventHandler(this.ControlCenter_EnabledChanged);
            this.Closed += new EventHandler(this.ControlCenter_Closed);
            this.Activated += new EventHandler(this.ControlCenter_Activated);
            this.VisibleChanged += new EventHandler(this.ControlCenter_VisibleChanged);
            ((ISupportInitialize)(this.btnHelp)).EndInit();
            this.m_UserNameBG.ResumeLayout(false);
            ((ISupportInitialize)(this.btnAccountManagement)).EndInit();
            ((ISupportInitialize)(this.btnIMPasswordWizard)).EndInit();
            ((ISupportInitialize)(this.btnAdvancedSettings)).EndInit();
            ((ISupportInitialize)(this.btnAbout)).EndInit();
            ((ISupportInitialize)(this.btnTitlebarClose)).EndInit();
            ((ISupportInitialize)(this.btnClose)).EndInit();
            ((ISupportInitialize)(this.m_UserImage)).EndInit();
            ((ISupportInitialize)(this.m_GroupBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Event Handle
        #region Form Control Event functions

        /// <summary>
        /// @realize: If logon, it will do to log off,
        ///     else it will do to log on.
        /// </summary>
        private void btnLog_Click(object sender, EventArgs e)
        {
            if (m_bLogon)
            {
                this.LogOff();
            }
            else
            {
                this.LogOn();   
            }
        }

        /// <summary>
        /// @brief: It do to release resources of object
        ///     and close the related form while the form is closed. 
        /// </summary>
        private unsafe void ControlCenter_Closed(object sender, EventArgs e)
        {
            if (m_BackgroundForm != null)
            {
                // The form is detached from the background window before it is hidden. After that,
                // closing or hiding the owner no longer acts on this form during shutdown.
                this.Owner = null;
                this.Hide();
            }
            if (m_AccountManagementForm != null)
            {
                // Child forms opened from this window are closed with it, so none outlives the
                // control center.
                m_AccountManagementForm.Close();
            }
            if (m_AdvancedSettingsForm != null)
            {
                m_AdvancedSettingsForm.Close();
            }

            // The tray's open-window count is lowered and the stored handle is cleared. This lets
            // a later request open a fresh control center instead of targeting this closed one.
            Module1.g_ControlCenterCount = Module1.g_ControlCenterCount - 1u;
            Module1.g_hControlCenter = 0;

            // Sends a message to the parent window.
            Module1.PostMessageW(m_ParentWnd, 2259u, 0u, 0);
        }

        /// <summary>
        /// @brief: The background window's visibility follows this form's.
        /// </summary>
        protected void ControlCenter_VisibleChanged(object sender, EventArgs e)
        {
            if (m_BackgroundForm != null)
            {
                if (this.Visible)
                {
                    m_BackgroundForm.Show();
                }
                else
                {
                    m_BackgroundForm.Hide();
                }
            }
        }

        /// <summary>
        /// @brief: Redraws every menu item for the lock, the account and the cursor,
        ///     as on hover, the user name for the logon state and the enabled state.
        /// </summary>
        protected void UpdateAllMenu()
        {
            int y, x;
            string itemName;
            Image image = null;
            PictureBox[] items = { btnClose, btnTitlebarClose, btnAccountManagement,
                btnIMPasswordWizard, btnAdvancedSettings, btnAbout, btnHelp };

            this.textUserInformation.Text = m_UserName;
            x = Cursor.Position.X - this.Location.X;
            y = Cursor.Position.Y - this.Location.Y;
            foreach (PictureBox item in items)
            {
                // Locked, every item is disabled; without an account, the two that need one.
                if (Module1.g_bMenuLocked != 0
                    || (Module1.g_bCurrentUserExistAccount == 0
                        && (item.AccessibleName == "IM_Password_Wizard"
                            || item.AccessibleName == "Advanced_Settings")))
                {
                    itemName = item.AccessibleName + "_disable";
                }
                else if (item.Location.X <= x && item.Location.X + item.Width >= x &&
                    item.Location.Y <= y && item.Location.Y + item.Height >= y)
                {
                    itemName = item.AccessibleName + "_on";
                }
                else
                {
                    itemName = item.AccessibleName;
                }
                image = item.Image;
                item.Image = GetImageFromAssembly(item, "RightMenuItems", itemName, item.Width, item.Height);
                ((IDisposable)image).Dispose();
            }
            this.radEnable.Enabled = (Module1.g_bCurrentUserExistAccount != 0);
            this.radDisable.Enabled = (Module1.g_bCurrentUserExistAccount != 0);
            // The stored state, as on Load: Disable without an account.
            m_bEnable = (Module1.IsCurrentUserStarted() != 0);
            this.radEnable.Checked = m_bEnable;
            this.radDisable.Checked = !m_bEnable;
            GC.Collect();
        }

        /// <summary>
        /// @brief: Locks the menu items.
        /// @see: UpdateAllMenu.
        /// </summary>
        protected void LockAllMenuItems()
        {
            // The lock flag must be set before UpdateAllMenu runs, because the menu refresh and
            // every click and hover handler read it.
            Module1.g_bMenuLocked = 1;
            this.UpdateAllMenu();
        }

        /// <summary>
        /// @brief: Unlocks the menu items.
        /// @see: UpdateAllMenu.
        /// </summary>
        protected void UnLockAllMenuItems()
        {
            // The lock flag must be cleared before UpdateAllMenu so the rebuilt menus come back
            // enabled.
            Module1.g_bMenuLocked = 0;
            this.UpdateAllMenu();
        }

        /// <summary>
        /// @brief: The function complete the form load action.
        ///     The content is the users control center form control
        ///     picture and the shortcut of the form picture.
        /// @return: void.
        /// @since:        20/09/2012
        /// </summary>
        protected void ControlCenter_Load(object sender, EventArgs e)
        {
            // It gets the form handle of this.form.
            IntPtr wnd = this.Handle;
            // It creates an alpha per-pixel windows form
            // to set the windows' information before loading
            // Sets the icon and the text as this.form value.
            m_BackgroundForm = new PerPixelAlpha(wnd, "BackgroundImages", "map1");
            // The background window takes this form's icon and caption, so task switching shows
            // the same name and icon for either window.
            m_BackgroundForm.Icon = this.Icon;
            m_BackgroundForm.Text = this.Text;
            // Sets the windows' owner.
            this.Owner = m_BackgroundForm;

            // Conforms to the form's location.
            Point point = m_BackgroundForm.Location;
            // This form is placed exactly over the skinned background window so the controls line
            // up with the drawn skin. The align timer keeps re-applying this position.
            this.Location = point;

            // Checks whether the current user is started.
            // If it is, it checks the enable radio button.
            // If not it checks the disable radio button.
            if (Module1.IsCurrentUserStarted() != 0)
            {
                // The radio buttons and m_bEnable are kept in step. Any later change to one must
                // change the other.
                this.radEnable.Checked = true;
                m_bEnable = true;
            }
            else
            {
                this.radDisable.Checked = true;
                m_bEnable = false;
            }
            // Checks whether the current user has an account.
            if (Module1.g_bCurrentUserExistAccount == 0)
            {
                // Gets the pictures from the template pictures library.
                this.btnIMPasswordWizard.Image 
                    = this.GetImageFromAssembly(this.btnIMPasswordWizard, 
                        "RightMenuItems", 
                        "IM_Password_Wizard_disable", 
                        this.btnIMPasswordWizard.Width, 
                        this.btnIMPasswordWizard.Height);

                // Gets the pictures from the template pictures library.
                this.btnAdvancedSettings.Image 
                    = this.GetImageFromAssembly(this.btnAdvancedSettings, 
                        "RightMenuItems", 
                        "Advanced_Settings_disable", 
                        this.btnAdvancedSettings.Width, 
                        this.btnAdvancedSettings.Height);

                // Disables radio enable and diable button.
                this.radEnable.Enabled = false;
                // This block runs after the started check and overrides it. A user with no account
                // always ends up with Disable checked, both radio buttons greyed out, and
                // m_bEnable false, whatever IsCurrentUserStarted returned.
                this.radDisable.Enabled = false;
                this.radDisable.Checked = true;
                m_bEnable = false;
            }

            // Sets the prompt message if the user ingeres the main buttons.
            m_toolTip.AutoPopDelay = 5000;
            // Delays are in milliseconds. A tip appears after 1 s of hovering, stays 5 s, and
            // reappears after 0.5 s when moving between buttons.
            m_toolTip.InitialDelay = 1000;
            m_toolTip.ReshowDelay = 500;
            m_toolTip.SetToolTip(this.btnAccountManagement, "Enter to Create New, Delete \nand Update account(s).");
            m_toolTip.SetToolTip(this.btnIMPasswordWizard, "Enter to preset IDs and \npasswords for IM accounts.");
            m_toolTip.SetToolTip(this.btnAdvancedSettings, "Enter to manage your \npasswords, changing options \nand view the log records.");
        }

        /// <summary>
        ///  @brief: The enable value chanes when the control center is enable.
        /// </summary>
        protected void ControlCenter_EnabledChanged(object sender, EventArgs e)
        {
            // The background window is enabled or disabled together with this form, so a disabled
            // control center cannot be reached through its skin. This relies on Load having
            // created m_BackgroundForm.
            m_BackgroundForm.Enabled = this.Enabled;
        }

        #endregion

        #region general function

        /// <summary>
        /// @brief: This function addresses the resources by the way of GetObject,
        ///     Then it draw the new images.
        /// </summary>
        protected Image GetImageFromAssembly(object sender, 
            string fileName, 
            string itemName, 
            int width, 
            int height)
        {
            Bitmap bitmap;
            Graphics graphics;
            ResourceManager resourceManager;
            System.Reflection.Assembly objAsm = null;
            resourceManager = null;
            bitmap = null;
            graphics = null;

            objAsm = this.GetType().Assembly;
            // The resource base name is the namespace plus the file name. For example,
            // "RightMenuItems" becomes "ZALNEZO.RightMenuItems". itemName must exist there, or
            // GetObject yields no image to draw.
            resourceManager = new ResourceManager("ZALNEZO." + fileName, objAsm);
            bitmap = new Bitmap((int)width, (int)height);
            graphics = Graphics.FromImage(bitmap);
            // The resource image is stretched onto a new bitmap of exactly width by height, so a
            // swapped image keeps the control's size. The caller owns the returned bitmap.
            Image source = (Image)resourceManager.GetObject(itemName);
            graphics.DrawImage(
                source,
                0, 0, width, height);
            source.Dispose();
            graphics.Dispose();

            return (Image)bitmap;
        }

        /// <summary>
        /// @brief: It highlights corresponding controls which is selected,
        ///     if cursor enters the member of right menu items.
        /// @senders:         PictureBox.
        /// @e.g.:            btnAdvancedSettings;
        ///                   btnIMPasswordWizard;
        ///                   btnAccountManagement;
        ///                   btnAbout;
        ///                   btnHelp.
        /// @return:        void.
        /// @since:        20/09/2012
        /// </summary>
        protected void m_EventHandle_MouseEnter(Object sender, EventArgs e)
        {
            Image image = null;
            // If the menu be locked value is not equal to zero,
            // it does nothing.
            if (Module1.g_bMenuLocked != 0)
            {
                
            }
            else
            {
                // If the current user has no account,
                // the disabled items do nothing.
                if (Module1.g_bCurrentUserExistAccount == 0)
                {
                    // Without an account, these two items keep their "_disable" images set in
                    // Load. Returning here stops a hover from replacing them with live images.
                    if (((PictureBox)sender).AccessibleName == "IM_Password_Wizard"
                        || ((PictureBox)sender).AccessibleName == "Advanced_Settings")
                    {
                        return;
                    }
                }
                // It gets the image.
                image = ((PictureBox)sender).Image;
                // Replaces the image from resource library to fix it on the control
                ((PictureBox)sender).Image = GetImageFromAssembly(
                    sender,
                    "RightMenuItems", 
                    ((PictureBox)sender).AccessibleName + "_on", 
                    ((PictureBox)sender).Width,
                    ((PictureBox)sender).Height);
                // clear memory
                ((IDisposable)image).Dispose();
                GC.Collect();
            }
        }

        /// <summary>
        /// @brief: It resumes corresponding controls to its original statu.
        /// @senders:         PictureBox.
        /// @e.g.:            btnAdvancedSettings;
        ///                   btnIMPasswordWizard;
        ///                   btnAccountManagement;
        ///                   btnAbout;
        ///                   btnHelp.
        /// @return:        void.
        /// @since:        20/09/2012
        /// </summary>
        protected void m_EventHandle_MouseLeave(Object sender, EventArgs e)
        {
            Image image = null;
            // If the menu is locked, it does nothing.
            if (Module1.g_bMenuLocked != 0)
            {
                
            }
            else
            {
                // If the current user has no account,
                // the disabled items do nothing too.
                if (Module1.g_bCurrentUserExistAccount == 0)
                {
                    if (((PictureBox)sender).AccessibleName == "IM_Password_Wizard"
                        || ((PictureBox)sender).AccessibleName == "Advanced_Settings")
                    {
                        return;
                    }
                }

                // It gets the picture control's image.
                image = ((PictureBox)sender).Image;
                // Sets the original picture.
                ((PictureBox)sender).Image = this.GetImageFromAssembly(
                    sender, 
                    "RightMenuItems", 
                    ((PictureBox)sender).AccessibleName,
                    ((PictureBox)sender).Width,
                    ((PictureBox)sender).Height);
                // clear memory
                ((IDisposable)image).Dispose();
                GC.Collect();
            }
        }

        /// <summary>
        /// @brief: It sets the mouse left click on the corresponding control's value to its original.
        ///            If the mouse is not on any corresponding controls, it resumes the original.
        /// @senders:         PictureBox.
        /// @e.g.:            btnAbout;
        ///                   btnAccountManagement;
        ///                   btnAdvancedSettings;
        ///                   btnClose;
        ///                   btnIMPasswordWizard;
        ///                   btnTitlebarClose;
        ///                   btnHelp.
        /// @return:        void.
        /// @since:        20/09/2012
        /// </summary>
        protected void m_EventHandle_MouseUp(Object sender, MouseEventArgs e)
        {
            int y, x;
            Image image = null;
            // If the menu is locked, it does nothing.
            if (Module1.g_bMenuLocked != 0)
            {
                
            }
            // It means that the mouse certainly is the left one,
            // and release immediately after clicked
            else if (e.Button == MouseButtons.Left && !this.IsDisposed)     // not after a click that closed the form
            {
                // If the current user has no account, the disabled items do nothing.
                if (Module1.g_bCurrentUserExistAccount == 0)
                {
                    // The same account rule as on hover applies, so releasing the mouse over a
                    // disabled item cannot bring back its live image.
                    if (((PictureBox)sender).AccessibleName == "IM_Password_Wizard"
                        || ((PictureBox)sender).AccessibleName == "Advanced_Settings")
                    {
                        return;
                    }
                }

                image = ((PictureBox)sender).Image;

                // It gets the mouse position relative to the window.
                x = Cursor.Position.X - this.Location.X;
                // The cursor's screen position minus the form's position gives form-relative
                // coordinates. These are compared directly with the control's Location, which
                // assumes the borderless form has no title bar offset. Example: form at (100, 50)
                // and cursor at (330, 240) gives (230, 190). That point lies inside
                // btnAccountManagement, which spans x 210–474 and y 177–220, so the "_on" image is
                // kept.
                y = Cursor.Position.Y - this.Location.Y;
                        
                // Gets the position of this control and 
                // checks wether the mouse is on the control.
                // Sets as the initial picture if not on the control.
                if (((PictureBox)sender).Location.X <= x && 
                    ((PictureBox)sender).Location.X + ((PictureBox)sender).Width >= x &&
                    ((PictureBox)sender).Location.Y <= y &&
                    ((PictureBox)sender).Location.Y + ((PictureBox)sender).Height >= y)
                {
                    ((PictureBox)sender).Image = this.GetImageFromAssembly(
                        sender, 
                        "RightMenuItems",
                        ((PictureBox)sender).AccessibleName + "_on", 
                        ((PictureBox)sender).Width,
                        ((PictureBox)sender).Height);
                }
                else
                {
                    ((PictureBox)sender).Image = GetImageFromAssembly(
                        sender, "RightMenuItems",
                        ((PictureBox)sender).AccessibleName, 
                        ((PictureBox)sender).Width,
                        ((PictureBox)sender).Height);
                }
                ((IDisposable)image).Dispose();
                GC.Collect();
            }
        }

        /// <summary>
        /// @brief: It shows the pressed image of the item, after bringing the form forward.
        /// </summary>
        protected void m_EventHandle_MouseDown(Object sender, MouseEventArgs e)
        {
            Image image = null;

            m_Control_MouseDown(sender, e);
            // If the menu is locked, it does nothing.
            if (Module1.g_bMenuLocked != 0)
            {

            }
            else
            {
                // If the current user has no account, the disabled items do nothing.
                if (Module1.g_bCurrentUserExistAccount == 0)
                {
                    if (((PictureBox)sender).AccessibleName == "IM_Password_Wizard"
                        || ((PictureBox)sender).AccessibleName == "Advanced_Settings")
                    {
                        return;
                    }
                }
                image = ((PictureBox)sender).Image;
                ((PictureBox)sender).Image = GetImageFromAssembly(
                    sender,
                    "RightMenuItems",
                    ((PictureBox)sender).AccessibleName + "_down",
                    ((PictureBox)sender).Width,
                    ((PictureBox)sender).Height);
                ((IDisposable)image).Dispose();
                GC.Collect();
            }
        }

        /// <summary>
        /// @brief: It closes the background form unless the menu is locked.
        /// </summary>
        protected void btnClose_Click(object sender, EventArgs e)
        {
            // If the menu is locked, it does nothing.
            if (Module1.g_bMenuLocked != 0)
            {
                
            }
            else
            {
                // Closing the owning background window also closes this owned form, which then
                // runs ControlCenter_Closed.
                m_BackgroundForm.Close();
            }
        }
        #endregion

        #region Form Control Specified Event function

        protected void radEnable_Paint(object sender, PaintEventArgs e)  
        {
        }

        /// <summary>
        /// brief: Shows the advanced settings form.
        /// </summary>
        protected void btnAdvancedSettings_Click(object sender, EventArgs e)  
        {
            // If the menu button is locked, it does nothing.
            if (Module1.g_bMenuLocked != 0)
            {
                
            }
            // If the current user has no account, it does nothing.
            else if (Module1.g_bCurrentUserExistAccount == 0)
            {
                
            }
            else
            {
                // Creates a new form advanced settings, shows it and hides this form.
                m_AdvancedSettingsForm = new AdvancedSettingsForm(this);
                // This window is hidden while the settings form is shown. The settings form
                // receives this instance, so it can show it again later.
                this.Hide();
                m_AdvancedSettingsForm.Show();
            }
        }

        /// <summary>
        /// @brief: Shows the account managerment form.
        /// </summary>
        protected void btnAccountManagement_Click(object sender, EventArgs e)  
        {
            // If the menu button is locked, it does nothing.
            if (Module1.g_bMenuLocked != 0)
            {
                
            }
            else
            {
                // Creates a new form account managerment, shows it and hides this form.
                m_AccountManagementForm 
                    = new AccountManagementForm(this);
                // Unlike Advanced Settings, this opens even when the user has no account, because
                // only the menu lock blocks it.
                this.Hide();
                m_AccountManagementForm.Show();
            }
        }

        protected void ControlCenter_Activated(object sender, EventArgs e)  
        {
            
        }

        /// <summary>
        /// @brief: Shows the about form.
        /// </summary>
        protected void btnAbout_Click(object sender, EventArgs e)
        {
            // If the menu button is locked, it does nothing.
            if (Module1.g_bMenuLocked != 0)
            {

            }
            else
            {
                new AboutForm().ShowDialog();
            }
        }

        /// <summary>
        /// @brief: The product's help is not part of this suite.
        /// </summary>
        protected void btnHelp_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// @brief: Starts the password wizard; the menu stays locked until it exits.
        /// </summary>
        protected void btnIMPasswordWizard_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process wizard = null;

            // If the menu button is locked or the current user has no account, it does nothing.
            if (Module1.g_bMenuLocked != 0 || Module1.g_bCurrentUserExistAccount == 0)
            {

            }
            else if ((wizard = Module1.StartPasswordWizard()) != null)
            {
                this.LockAllMenuItems();
                wizard.EnableRaisingEvents = true;
                wizard.Exited += delegate { this.BeginInvoke((MethodInvoker)this.UnLockAllMenuItems); };
            }
        }

        /// <summary>
        /// @brief: Enables the current user's face logon.
        /// </summary>
        protected void radEnable_Click(object sender, EventArgs e)
        {
            this.SetEnable(true);
        }

        /// <summary>
        /// @brief: Disables the current user's face logon.
        /// </summary>
        protected void radDisable_Click(object sender, EventArgs e)
        {
            this.SetEnable(false);
        }

        /// <summary>
        /// @brief: Stores the enabled state unless the menu is locked;
        ///     the radio buttons show the state m_bEnable keeps.
        /// </summary>
        private void SetEnable(bool bEnable)
        {
            if (Module1.g_bMenuLocked == 0 && bEnable != m_bEnable
                && Module1.SetCurrentUserStarted(bEnable ? 1 : 0))
            {
                m_bEnable = bEnable;
            }
            this.radEnable.Checked = m_bEnable;
            this.radDisable.Checked = !m_bEnable;
        }

        protected void radEnable_CheckedChanged(object sender, EventArgs e)  
        {
        }
        #endregion

        #region events handle from addition components
        private void m_AlignTimer_Tick(object sender, EventArgs e)
        {
            // The timer ticks every 1000 ms and re-snaps this form to the background while the
            // counter stays positive. For example, a counter of 3 follows the background for two
            // ticks and stops on the third.
            this.m_AlignCounter--;
            
            if (this.m_AlignCounter <= 0)
            {
                // Once the counter reaches zero or below, the timer is switched off and no further
                // realignment happens.
                this.m_AlignTimer.Enabled = false;
            }
            // If user interface was created
            else if (m_BackgroundForm != null)
            {
                // Sets the position of this form as background.
                Point point = m_BackgroundForm.Location;
                this.Location = point;
            }
        }

        private unsafe void m_Control_MouseDown(
            object sender, 
            MouseEventArgs e)
        {
            IntPtr backgroundHandle;
            IntPtr formHandle 
                = m_BackgroundForm.Handle;

            backgroundHandle = this.Handle;
            // Clicking a non-button area brings both windows forward together, so the skin and the
            // controls stay stacked. The first argument is this form's handle and the second is
            // the background's handle.
            Module1.MySetForegroundWindow(
                (WindowHandle*)backgroundHandle.ToPointer(), 
                (WindowHandle*)formHandle.ToPointer());
        }

        #endregion
        #endregion
        #endregion 
    }
}
