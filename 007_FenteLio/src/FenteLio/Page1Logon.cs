/*
 * First page of the training wizard, where the current Windows user confirms who they are.
 * OnSetActive fills in the account and domain from the running identity and locks every field
 * except the password. It also starts a timer that enables Next once camera initialisation has
 * finished. OnNext calls VerifyUserIdentity, then creates the user's database records and stores a
 * SHA-1 hash of the password. Results go into fields of the TrainingWizard parent, which later
 * pages read.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Principal;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using System.Net;
using SMWizard;

namespace FenteLio
{
	public class Page1Logon : SmWizardPage
	{
		private System.ComponentModel.IContainer m_Components;

		public System.Windows.Forms.Panel m_PanelGargage;
		private System.Windows.Forms.RadioButton m_DomainRad;
		private System.Windows.Forms.RadioButton m_LocalMachineRad;
		private System.Windows.Forms.GroupBox m_GroupUser;
		private System.Windows.Forms.Label m_Label1;
		private System.Windows.Forms.Label m_Label2;
		private System.Windows.Forms.Label m_Label3;
		private System.Windows.Forms.Label m_Label4;
		private System.Windows.Forms.Label m_Label5;
		private System.Windows.Forms.TextBox m_UserName;
		private System.Windows.Forms.TextBox m_PassWord;
        private PictureBox pictureBox1;
        private Timer m_CameraInitCheckTimer;
        private IContainer components;
        private TextBox m_Domain;

		public Page1Logon()
		{
			// 此為 Windows Form 設計工具所需要的選項。
			InitializeComponent();
		}

		/// <summary>
		/// 清除任何使用中的資源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form 設計工具產生的程式碼
		/// <summary>
		/// 此為設計工具支援所需的方法，請勿修改這個方法的內容
		/// 這個方法的內容。
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Page1Logon));
            this.m_UserName = new System.Windows.Forms.TextBox();
            this.m_GroupUser = new System.Windows.Forms.GroupBox();
            this.m_Domain = new System.Windows.Forms.TextBox();
            this.m_Label3 = new System.Windows.Forms.Label();
            this.m_DomainRad = new System.Windows.Forms.RadioButton();
            this.m_LocalMachineRad = new System.Windows.Forms.RadioButton();
            this.m_Label1 = new System.Windows.Forms.Label();
            this.m_Label2 = new System.Windows.Forms.Label();
            this.m_PassWord = new System.Windows.Forms.TextBox();
            this.m_Label4 = new System.Windows.Forms.Label();
            this.m_Label5 = new System.Windows.Forms.Label();
            this.m_PanelGargage = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.m_CameraInitCheckTimer = new System.Windows.Forms.Timer(this.components);
            this.m_GroupUser.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_UserName
            // 
            this.m_UserName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_UserName.Location = new System.Drawing.Point(92, 24);
            this.m_UserName.Name = "m_UserName";
            this.m_UserName.Size = new System.Drawing.Size(131, 21);
            this.m_UserName.TabIndex = 0;
            this.m_UserName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextUserName_KeyDown);
            // 
            // m_GroupUser
            // 
            this.m_GroupUser.BackColor = System.Drawing.Color.Transparent;
            this.m_GroupUser.Controls.Add(this.m_Domain);
            this.m_GroupUser.Controls.Add(this.m_Label3);
            this.m_GroupUser.Controls.Add(this.m_DomainRad);
            this.m_GroupUser.Controls.Add(this.m_LocalMachineRad);
            this.m_GroupUser.Controls.Add(this.m_Label1);
            this.m_GroupUser.Controls.Add(this.m_Label2);
            this.m_GroupUser.Controls.Add(this.m_UserName);
            this.m_GroupUser.Controls.Add(this.m_PassWord);
            this.m_GroupUser.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_GroupUser.Location = new System.Drawing.Point(19, 159);
            this.m_GroupUser.Name = "m_GroupUser";
            this.m_GroupUser.Size = new System.Drawing.Size(351, 147);
            this.m_GroupUser.TabIndex = 1;
            this.m_GroupUser.TabStop = false;
            this.m_GroupUser.Text = "Logon";
            // 
            // m_Domain
            // 
            this.m_Domain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_Domain.Enabled = false;
            this.m_Domain.Location = new System.Drawing.Point(205, 107);
            this.m_Domain.Name = "m_Domain";
            this.m_Domain.Size = new System.Drawing.Size(132, 21);
            this.m_Domain.TabIndex = 4;
            // 
            // m_Label3
            // 
            this.m_Label3.Location = new System.Drawing.Point(10, 84);
            this.m_Label3.Name = "m_Label3";
            this.m_Label3.Size = new System.Drawing.Size(76, 23);
            this.m_Label3.TabIndex = 5;
            this.m_Label3.Text = "Type:";
            // 
            // m_DomainRad
            // 
            this.m_DomainRad.AutoSize = true;
            this.m_DomainRad.Location = new System.Drawing.Point(92, 107);
            this.m_DomainRad.Name = "m_DomainRad";
            this.m_DomainRad.Size = new System.Drawing.Size(107, 19);
            this.m_DomainRad.TabIndex = 3;
            this.m_DomainRad.TabStop = true;
            this.m_DomainRad.Text = "Domain Logon";
            this.m_DomainRad.UseVisualStyleBackColor = true;
            this.m_DomainRad.CheckedChanged += new System.EventHandler(this.DomainRad_CheckedChanged);
            // 
            // m_LocalMachineRad
            // 
            this.m_LocalMachineRad.AutoSize = true;
            this.m_LocalMachineRad.Checked = true;
            this.m_LocalMachineRad.Location = new System.Drawing.Point(92, 82);
            this.m_LocalMachineRad.Name = "m_LocalMachineRad";
            this.m_LocalMachineRad.Size = new System.Drawing.Size(142, 19);
            this.m_LocalMachineRad.TabIndex = 2;
            this.m_LocalMachineRad.TabStop = true;
            this.m_LocalMachineRad.Text = "Local Machine Logon";
            this.m_LocalMachineRad.UseVisualStyleBackColor = true;
            // 
            // m_Label1
            // 
            this.m_Label1.Location = new System.Drawing.Point(10, 27);
            this.m_Label1.Name = "m_Label1";
            this.m_Label1.Size = new System.Drawing.Size(76, 23);
            this.m_Label1.TabIndex = 1;
            this.m_Label1.Text = "User Name:";
            // 
            // m_Label2
            // 
            this.m_Label2.Location = new System.Drawing.Point(10, 56);
            this.m_Label2.Name = "m_Label2";
            this.m_Label2.Size = new System.Drawing.Size(76, 23);
            this.m_Label2.TabIndex = 1;
            this.m_Label2.Text = "Password:";
            // 
            // m_PassWord
            // 
            this.m_PassWord.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_PassWord.Location = new System.Drawing.Point(92, 53);
            this.m_PassWord.Name = "m_PassWord";
            this.m_PassWord.PasswordChar = '*';
            this.m_PassWord.Size = new System.Drawing.Size(131, 21);
            this.m_PassWord.TabIndex = 1;
            this.m_PassWord.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextPassWord_KeyDown);
            // 
            // m_Label4
            // 
            this.m_Label4.BackColor = System.Drawing.Color.Transparent;
            this.m_Label4.Font = new System.Drawing.Font("Arial Black", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Label4.Location = new System.Drawing.Point(135, 78);
            this.m_Label4.Name = "m_Label4";
            this.m_Label4.Size = new System.Drawing.Size(222, 24);
            this.m_Label4.TabIndex = 2;
            this.m_Label4.Tag = "";
            this.m_Label4.Text = "Logon Your Account";
            this.m_Label4.Click += new System.EventHandler(this.m_Label4_Click);
            // 
            // m_Label5
            // 
            this.m_Label5.BackColor = System.Drawing.Color.Transparent;
            this.m_Label5.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Label5.Location = new System.Drawing.Point(16, 126);
            this.m_Label5.Name = "m_Label5";
            this.m_Label5.Size = new System.Drawing.Size(324, 30);
            this.m_Label5.TabIndex = 3;
            this.m_Label5.Text = "In order to make sure the user identification.\nPlease fill in corresponding fiel" +
                "ds, and press [Next].";
            // 
            // m_PanelGargage
            // 
            this.m_PanelGargage.Location = new System.Drawing.Point(3, 278);
            this.m_PanelGargage.Name = "m_PanelGargage";
            this.m_PanelGargage.Size = new System.Drawing.Size(0, 0);
            this.m_PanelGargage.TabIndex = 4;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(129, 99);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(393, 15);
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            // 
            // m_CameraInitCheckTimer
            // 
            this.m_CameraInitCheckTimer.Interval = 1000;
            this.m_CameraInitCheckTimer.Tick += new System.EventHandler(this.m_CameraInitCheckTimer_Tick);
            // 
            // Page1Logon
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.m_PanelGargage);
            this.Controls.Add(this.m_Label5);
            this.Controls.Add(this.m_Label4);
            this.Controls.Add(this.m_GroupUser);
            this.Name = "Page1Logon";
            this.Size = new System.Drawing.Size(532, 319);
            this.Load += new System.EventHandler(this.Page1Logon_Load);
            this.m_GroupUser.ResumeLayout(false);
            this.m_GroupUser.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// The directory flag is reset and the timer started before base.OnSetActive, so both
		/// happen even when activation is refused.
		/// </summary>
		protected override bool OnSetActive()
		{
            ((TrainingWizard)Parent).m_bHadCreateDirectory = false;
            m_CameraInitCheckTimer.Enabled = true;
            if (!base.OnSetActive())
                return false;

            WindowsIdentity wi = WindowsIdentity.GetCurrent();
            string identityName = wi.Name;
            int d = identityName.IndexOf("\\", 0);
            ((TrainingWizard)Parent).m_UserName = identityName.Substring(d + 1);
            m_UserName.Text = ((TrainingWizard)Parent).m_UserName;
            m_PassWord.Text = "";

            // When the identity has no domain prefix, the host name stands in as the domain.
            string domainname = d < 0 ? Dns.GetHostName() : identityName.Substring(0, d);
            ((TrainingWizard)Parent).m_Domain = domainname;

            string machinename = Dns.GetHostName();
            // The comparison ignores case. A prefix equal to the host name means a local account,
            // so the Local Machine option is selected and the domain box is left empty.
            if (machinename.ToUpper() == domainname.ToUpper())
            {
                m_Domain.Text = "";
                m_LocalMachineRad.Checked = true;
                m_DomainRad.Checked = false;
            }
            else
            {
                m_Domain.Text = domainname;
                m_LocalMachineRad.Checked = false;
                m_DomainRad.Checked = true;
            }

            // Only the password stays editable, so the page can verify just the account that is
            // already running.
            m_UserName.Enabled = false;
            m_Domain.Enabled = false;
            m_LocalMachineRad.Enabled = false;
            m_DomainRad.Enabled = false;

            SmWizard.SetWizardButtons(WizardButton.WIZ_NEXT); //WIZ_NEXT

            m_PassWord.Focus();

            // LogonUser is called with an empty password only to read the resulting last Win32
            // error. The token it returns is not used here.
            IntPtr token = new IntPtr(0);
            AdvApi32.LogonUserFunction.LogonUser(m_UserName.Text,
                ".", "", (int)AdvApi32.LogonUserFunction.LogonType.Logon32LogonInteractive,
                (int)AdvApi32.LogonUserFunction.LogonProvider.Logon32ProviderDefault, out token);

            int rc = Marshal.GetLastWin32Error();

            // On error 1327 the user must set a new password in PwdModification. The new password
            // is copied into the field; if no password was set, the wizard closes.
            if (rc == 1327)
            {
                PwdModification lPage = new PwdModification();
                lPage.ShowDialog();

                if (lPage.PasswordChanged == true)
                {
                    m_PassWord.Text = lPage.UserPassword;
                }
                else
                {
                    MessageBox.Show("SmartFace cannot continue to process if\n you didn't set up a new password.");
                    ((TrainingWizard)Parent).Close();
                }
            }

            return true;
		}


		/// <summary>
		/// Focus goes back to the password box on every repaint.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			m_PassWord.Focus();
		}


		/// <summary>
		/// Success returns an empty string after the parent's user fields and password hash are
		/// filled. Every failure shows a message and falls through to return a single space.
		/// </summary>
		protected override string OnNext()
		{
			switch (this.VerifyUserIdentity() )
			{
				case 0:	// Exist User
					((TrainingWizard)Parent).m_UserName = m_UserName.Text;
					// For a local logon, the host name replaces the empty domain text before it is
					// stored.
					if (m_LocalMachineRad.Checked)
					{
						m_Domain.Text = Dns.GetHostName();
					}

					// The ref arguments let the database call fill the parent's user identity,
					// image directory and accounts key.
					if (!TrainingWizard.CreateUserInformationInDatabase(
						ref ((TrainingWizard)Parent).m_UserIdentity,
						ref ((TrainingWizard)Parent).m_ImageDirectoryName,
						ref ((TrainingWizard)Parent).m_SmartFaceAccountsPK,
						m_UserName.Text,
						m_PassWord.Text,
						m_Domain.Text))
					{
						MessageBox.Show("發生內部錯誤，無法建立使用者相關資料");
					}
					else
					{
						((TrainingWizard)Parent).m_SecurityPasswordHash = new SHA1.HashFx().encryptString(m_PassWord.Text, 1);
						// The plain password is cleared once its hash is kept; Page5Apply later
						// saves that hash.
						m_PassWord.Text = "";
						return "";
					}
					break;
				
				case 1:
					MessageBox.Show("Username or Password can't empty.");
					break;
				
				case 2:
					MessageBox.Show("User authentication fails.\nYou must be the current user and session owner.");
					break;

				case 3:
					MessageBox.Show("User authentication fails.\nPlease check the information that you provided.");
					break;

				default:
					MessageBox.Show("Programming Logical Error at Page1Logon.cs");
					break;
			}
			return " ";
		}



		/// <summary>
		/// Returns 0 on success, 1 if the user name or password is empty, 2 if the user is not the
		/// current user, and 3 if LogonUser fails. These values match the cases in OnNext.
		/// </summary>
		private uint VerifyUserIdentity()
		{
			if (m_UserName.Text.Length == 0 || m_PassWord.Text.Length == 0)
			{
				return 1; // Empty Error
			}

			// 1. Must be current user and session owner.
			Microsoft.VisualBasic.ApplicationServices.User VBUser = new Microsoft.VisualBasic.ApplicationServices.User();
			VBUser.InitializeWithWindowsUser();
			string userdomain = VBUser.Name.ToString();
			// LastIndexOf takes the part after the final backslash. With no backslash, userName
			// stays empty, the comparison fails and the result is 2.
			int separatorIndex = userdomain.LastIndexOf("\\");
			string userName = "";
			if ( separatorIndex != -1 )
			{
				userName = userdomain.Substring(separatorIndex + 1);
			}
			userName = userName.ToLower();
			// The text box itself is lowercased, so the comparison ignores case and the lowercase
			// name is what OnNext stores.
			m_UserName.Text = m_UserName.Text.ToLower();
			if ( userName != m_UserName.Text )
			{
				return 2; // Username or Password Error
			}

			IntPtr token = new IntPtr(0);
			bool returnValue = false;
			// Passing "." as the domain makes LogonUser check the local account database;
			// otherwise the domain box is used.
			if (m_LocalMachineRad.Checked)	// Logon UI, Local Machine radio button
			{
				returnValue = Win32API.Win32.LogonUser(m_UserName.Text,
														".",
														m_PassWord.Text,
														(int)Win32API.Win32.LogonType.LOGON32_LOGON_INTERACTIVE,
														(int)Win32API.Win32.LogonProvider.LOGON32_PROVIDER_DEFAULT,
														out token);
			}
			else // Logon UI, source radio button
			{
				returnValue = Win32API.Win32.LogonUser(m_UserName.Text,
														m_Domain.Text,
														m_PassWord.Text,
														(int)Win32API.Win32.LogonType.LOGON32_LOGON_INTERACTIVE,
														(int)Win32API.Win32.LogonProvider.LOGON32_PROVIDER_DEFAULT,
														out token);
			}

			if (!returnValue)
				return 3; //User authentication fails

			return 0;// OK
		}


		private void TextUserName_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		private void TextPassWord_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter in the password box does what the wizard's Next does.
			if(e.KeyCode == Keys.Return && sender == m_PassWord)
			{
				SmWizard.OnNextButtonClick(sender, e);
			}
		}

		private void DomainRad_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void m_Label4_Click(object sender, System.EventArgs e)
		{
		
		}

        /// <summary>
        /// Checks once a second until the parent's init thread exists and MyInitialThread.m_Initial
        /// is true. It then stops itself and enables Next.
        /// </summary>
        private void m_CameraInitCheckTimer_Tick(object sender, EventArgs e)
        {
            if ((((TrainingWizard)Parent).m_MyInitialThread != null)
                && (MyInitialThread.m_Initial == true))
            {
                m_CameraInitCheckTimer.Enabled = false;
                ((TrainingWizard)Parent).m_btnNext.Enabled = true;
            }
        }
        
        private void Page1Logon_Load(object sender, EventArgs e)
        {

        }
	}
}
