/*
 * Last wizard page, where Finish commits the training. It saves the password hash from Page1Logon
 * and creates the data folders once, with access rights. It then writes the five captured images,
 * saves the face feature to the database and releases the engine. Finally it runs a database
 * command, logs the outcome and closes the wizard.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Security;
using System.Security.AccessControl;
using SMWizard;


namespace FenteLio
{
	/// <summary>
	/// Page5Apply 的摘要描述。
	/// </summary>
	public class Page5Apply : SmWizardPage
	{
		
		private System.Windows.Forms.Label m_Label1;
		private System.Windows.Forms.Label m_Label2;
		private System.Windows.Forms.PictureBox pictureBox1;
        private PictureBox pictureBox2;
		/// <summary>
		/// 設計工具所需的變數。
		/// </summary>
		private System.ComponentModel.IContainer m_Components;

		public Page5Apply()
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
				if(m_Components != null)
				{
					m_Components.Dispose();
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
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Page5Apply));
            this.m_Label1 = new System.Windows.Forms.Label();
            this.m_Label2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // m_Label1
            // 
            this.m_Label1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Label1.Location = new System.Drawing.Point(16, 126);
            this.m_Label1.Name = "m_Label1";
            this.m_Label1.Size = new System.Drawing.Size(391, 50);
            this.m_Label1.TabIndex = 0;
            this.m_Label1.Text = "Congratulations! The smart face trainning had been finished.\nIn the end, you can " +
                "press [Finish] to adopt the current training result.";
            // 
            // m_Label2
            // 
            this.m_Label2.Font = new System.Drawing.Font("Arial Black", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Label2.Location = new System.Drawing.Point(133, 76);
            this.m_Label2.Name = "m_Label2";
            this.m_Label2.Size = new System.Drawing.Size(207, 24);
            this.m_Label2.TabIndex = 7;
            this.m_Label2.Tag = "";
            this.m_Label2.Text = "Final Result";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(129, 99);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(393, 15);
            this.pictureBox1.TabIndex = 8;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(355, 157);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(173, 162);
            this.pictureBox2.TabIndex = 9;
            this.pictureBox2.TabStop = false;
            // 
            // Page5Apply
            // 
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.m_Label2);
            this.Controls.Add(this.m_Label1);
            this.Name = "Page5Apply";
            this.Size = new System.Drawing.Size(532, 319);
            this.Load += new System.EventHandler(this.Pag4_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		protected override bool OnSetActive()
		{
			if(!base.OnSetActive())
				return false;

			SmWizard.SetWizardButtons(WizardButton.WIZ_FINISH);
		
			return true;
		}

		protected override bool OnFinish()
		{
			// Save the Password Hash into Database

			if(!TrainingWizard.SaveSecurityPasswordHashToDatabase( 
				((TrainingWizard)Parent).m_UserIdentity,
				((TrainingWizard)Parent).m_SecurityPasswordHash ))
			{
				// A failed save only shows a message; Finish carries on.
				MessageBox.Show("Cannot Save Security Password Hash into Database.");
			}

			//建立目錄及儲存訓練Feature
			if(!((TrainingWizard)Parent).m_bHadCreateDirectory)
			{
				Directory.CreateDirectory(Page2Train.m_Pathdir);//for DB
				Directory.CreateDirectory(Page2Train.m_PathFaceFeatureDir);//for File
	
				//設定目錄存取權限為:登入者有完全控制，訓練者，都有完全控制權限
				SecuritySetting.SetFolderSecurity(((TrainingWizard)Parent).m_UserName, Page2Train.m_PathFaceFeatureDir);
				SecuritySetting.SetFolderSecurity(Page2Train.m_CurrentUserName, Page2Train.m_PathFaceFeatureDir);
				SecuritySetting.SetFolderSecurity(((TrainingWizard)Parent).m_UserName, Page2Train.m_Pathdir);
				((TrainingWizard)Parent).m_bHadCreateDirectory = true;
			}

			//save to file
			Stream file ;
			// Exactly five images are written. Page2Train.m_StoreImagePath and m_ImageBuffer need
			// at least five entries, each buffer a byte[], or the index or cast throws.
			for(int i=0; i<5; ++i)
			{
				file = File.Create(Page2Train.m_StoreImagePath[i]);
				file.Write((byte[])Page2Train.m_ImageBuffer[i],0,((byte[])Page2Train.m_ImageBuffer[i]).Length);
				file.Close();
			}

			// When Page2Train.m_CurrentUserName differs from the wizard's user, the full-control
			// grant that name received on the feature folder is removed again.
			if(((TrainingWizard)Parent).m_UserName!=Page2Train.m_CurrentUserName)
			{
				SecuritySetting.RemoveDirectorySecurity(Page2Train.m_PathFaceFeatureDir,Page2Train.m_CurrentUserName,FileSystemRights.FullControl,AccessControlType.Allow);
			}
			//save feature to DB
			DorreTec.FaceEngine.SaveCurrentFeatureToDB();
			DorreTec.FaceEngine.UnInitialize(DorreTec.FRMode.Verification);

			//update Name List table.
			if ( DBCommonTools.DBCommon.ExecuteCommand("<<CHECK_SERVICE_GROUP_ORDER_LIST>>") )
				EventLogFile.LogFile.WriteLog(EventLogFile.SOFTWARE_PART.TRAY, "Update Service Group Order List Success!");
			else
				EventLogFile.LogFile.WriteLog(EventLogFile.SOFTWARE_PART.TRAY, "Update Service Group Order List Failed!");

			((TrainingWizard)Parent).Close();
	
			// Returns true on every path that reaches here, after the wizard has been closed.
			return true;
		}


		private void Pag4_Load(object sender, System.EventArgs e)
		{
		
		}
	}
}
