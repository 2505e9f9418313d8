/*
 * A menu panel for a logged-on user, with three image labels. Two of them open
 * LogOnEnrollmentWizard or LogOnAdvanceFeature on top of this panel, and the third calls
 * Module1.StartPasswordWizard. SetUserIdentity stores an identity string that is passed to each
 * sub-panel when it is created, so it must be called before a click for that panel to receive a
 * value. The hover and Load handlers redraw each label from the ZALNEZO.RightMenuItems resources,
 * scaled to the label's 281x26 size.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZALNEZO
{
	/// <summary>
	/// /// Summary description for LogOnRightMenu.
	/// </summary>
	public partial class LogOnRightMenu : System.Windows.Forms.UserControl
	{
		private LogOnEnrollmentWizard m_EnrollmentWizardMenu = null;
		private LogOnAdvanceFeature m_AdvanceFeatureMenu = null;
		private System.Windows.Forms.Label btnEW;
		private System.Windows.Forms.Label btnPW;
		private System.Windows.Forms.Label btnAdvanceFeature;
		/// <summary>
		/// Null until SetUserIdentity runs. It is passed on unchanged, null included.
		/// </summary>
		private string m_UserIdentity = null;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public LogOnRightMenu()
		{
      // This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}


		/// <summary>
		/// Clean up any resources being used.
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

    /// <summary>
    /// Only stores the value. Panels already open keep the identity they received when they were
    /// created.
    /// </summary>
    public void SetUserIdentity(string userIdentity)
    {
      m_UserIdentity = userIdentity;
    }

		///	<summary>
		///	Required method for Designer support - do not modify
		///	the contents of this method with the code editor.
		///	</summary>
		private void InitializeComponent()
		{
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogOnRightMenu));
			this.btnEW = new System.Windows.Forms.Label();
			this.btnPW = new System.Windows.Forms.Label();
			this.btnAdvanceFeature = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnEW
			// 
			this.btnEW.Image = ((System.Drawing.Image)(resources.GetObject("btnEW.Image")));
			this.btnEW.Location = new System.Drawing.Point(0, 19);
			this.btnEW.Name = "btnEW";
			this.btnEW.Size = new System.Drawing.Size(281, 26);
			this.btnEW.TabIndex = 10;
			this.btnEW.MouseLeave += new System.EventHandler(this.btnEW_MouseLeave);
			this.btnEW.Click += new System.EventHandler(this.btnEnrollmentWizard_Click);
			this.btnEW.MouseEnter += new System.EventHandler(this.btnEW_MouseEnter);
			// 
			// btnPW
			// 
			this.btnPW.Image = ((System.Drawing.Image)(resources.GetObject("btnPW.Image")));
			this.btnPW.Location = new System.Drawing.Point(0, 51);
			this.btnPW.Name = "btnPW";
			this.btnPW.Size = new System.Drawing.Size(281, 26);
			this.btnPW.TabIndex = 11;
			this.btnPW.MouseLeave += new System.EventHandler(this.btnPW_MouseLeave);
			this.btnPW.Click += new System.EventHandler(this.btnPasswordWizard_Click);
			this.btnPW.MouseEnter += new System.EventHandler(this.btnPW_MouseEnter);
			// 
			// btnAdvanceFeature
			// 
			this.btnAdvanceFeature.Image = ((System.Drawing.Image)(resources.GetObject("btnAdvanceFeature.Image")));
			this.btnAdvanceFeature.Location = new System.Drawing.Point(0, 82);
			this.btnAdvanceFeature.Name = "btnAdvanceFeature";
			this.btnAdvanceFeature.Size = new System.Drawing.Size(281, 26);
			this.btnAdvanceFeature.TabIndex = 15;
			this.btnAdvanceFeature.MouseLeave += new System.EventHandler(this.btnAdvanceFeature_MouseLeave);
			this.btnAdvanceFeature.Click += new System.EventHandler(this.m_btnAdvanceFeature_Click);
			this.btnAdvanceFeature.MouseEnter += new System.EventHandler(this.btnAdvanceFeature_MouseEnter);
			// 
			// LogOnRightMenu
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.BackgroundImageLayout = ImageLayout.Stretch;
			this.Controls.Add(this.btnAdvanceFeature);
			this.Controls.Add(this.btnPW);
			this.Controls.Add(this.btnEW);
			this.Name = "LogOnRightMenu";
			this.Size = new System.Drawing.Size(282, 177);
			this.Load += new System.EventHandler(this.LogOnRightMenu_Load);
			this.ResumeLayout(false);
		}


		/// <summary>
		/// The identity is set before the panel is added and brought to the front, so the value is
		/// already in place when the new panel first becomes visible.
		/// </summary>
		private void btnEnrollmentWizard_Click(object sender, System.EventArgs e)
		{
			m_EnrollmentWizardMenu = new LogOnEnrollmentWizard();
      m_EnrollmentWizardMenu.SetUserIdentity(m_UserIdentity);
			this.Parent.Controls.Add(m_EnrollmentWizardMenu);
			// Index 0 puts the new panel in front of this menu, inside the same parent. Parent
			// must be non-null here.
			this.Parent.Controls.SetChildIndex(m_EnrollmentWizardMenu, 0);
		}

		/// <summary>
		/// Works the same way as the enrollment click. A new LogOnAdvanceFeature is created on each
		/// click and placed at the front of the parent's controls.
		/// </summary>
		private void m_btnAdvanceFeature_Click(object sender, System.EventArgs e)
		{
			m_AdvanceFeatureMenu = new LogOnAdvanceFeature();
      m_AdvanceFeatureMenu.SetUserIdentity(m_UserIdentity);
			this.Parent.Controls.Add(m_AdvanceFeatureMenu);
			this.Parent.Controls.SetChildIndex(m_AdvanceFeatureMenu, 0);
		}

		/// <summary>
		/// Unlike the other two labels, this one opens no panel. It only makes the Module1 call.
		/// </summary>
		private void btnPasswordWizard_Click(object sender, System.EventArgs e)
		{
			Module1.StartPasswordWizard();
		}

		/// <summary>
		/// Draws the "btnEW_on" image stretched to the label's 281x26 size into a new bitmap, then
		/// sets that bitmap as the label's Image.
		/// </summary>
		private void btnEW_MouseEnter(object sender, System.EventArgs e)
		{
			Bitmap bmp = null;
			Graphics gx = null;
			System.Resources.ResourceManager rm = null;
			System.Reflection.Assembly exe_ = null; 

			exe_ = this.GetType().Assembly;
			rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", exe_);

			bmp = new Bitmap(btnEW.Width, btnEW.Height);
			gx = Graphics.FromImage(bmp);
			gx.DrawImage((Image)rm.GetObject("btnEW_on"), 0, 0, btnEW.Width, btnEW.Height);
			gx.Dispose();
			btnEW.Image = bmp;
		}

		private void btnEW_MouseLeave(object sender, System.EventArgs e)
		{
			Bitmap bmp = null;
			Graphics gx = null;
			System.Resources.ResourceManager rm = null;
			System.Reflection.Assembly exe_ = null; 

			exe_ = this.GetType().Assembly;
			rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", exe_);

			bmp = new Bitmap(btnEW.Width, btnEW.Height);
			gx = Graphics.FromImage(bmp);
			gx.DrawImage((Image)rm.GetObject("btnEW"), 0, 0, btnEW.Width, btnEW.Height);
			gx.Dispose();
			btnEW.Image = bmp;
		}

		private void btnPW_MouseEnter(object sender, System.EventArgs e)
		{
			Bitmap bmp = null;
			Graphics gx = null;
			System.Resources.ResourceManager rm = null;
			System.Reflection.Assembly exe_ = null; 

			exe_ = this.GetType().Assembly;
			rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", exe_);

			// The password label uses the resource keys "btnIMPW_on" and "btnIMPW", which differ
			// from its control name.
			bmp = new Bitmap(btnPW.Width, btnPW.Height);
			gx = Graphics.FromImage(bmp);
			gx.DrawImage((Image)rm.GetObject("btnIMPW_on"), 0, 0, btnPW.Width, btnPW.Height);
			gx.Dispose();
			btnPW.Image = bmp;
		}

		private void btnPW_MouseLeave(object sender, System.EventArgs e)
		{
			Bitmap bmp = null;
			Graphics gx = null;
			System.Resources.ResourceManager rm = null;
			System.Reflection.Assembly exe_ = null; 

			exe_ = this.GetType().Assembly;
			rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", exe_);

			bmp = new Bitmap(btnPW.Width, btnPW.Height);
			gx = Graphics.FromImage(bmp);
			gx.DrawImage((Image)rm.GetObject("btnIMPW"), 0, 0, btnPW.Width, btnPW.Height);
			gx.Dispose();
			btnPW.Image = bmp;
		}

		private void btnAdvanceFeature_MouseEnter(object sender, System.EventArgs e)
		{
			Bitmap bmp = null;
			Graphics gx = null;
			System.Resources.ResourceManager rm = null;
			System.Reflection.Assembly exe_ = null; 

			exe_ = this.GetType().Assembly;
			rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", exe_);

			// The Advanced Feature label, at y 82 below the labels at 19 and 51, draws from the
			// keys "btnAF_on" and "btnAF".
			bmp = new Bitmap(btnAdvanceFeature.Width, btnAdvanceFeature.Height);
			gx = Graphics.FromImage(bmp);
			gx.DrawImage((Image)rm.GetObject("btnAF_on"), 0, 0, btnAdvanceFeature.Width, btnAdvanceFeature.Height);
			gx.Dispose();
			btnAdvanceFeature.Image = bmp;
		}

		private void btnAdvanceFeature_MouseLeave(object sender, System.EventArgs e)
		{
			Bitmap bmp = null;
			Graphics gx = null;
			System.Resources.ResourceManager rm = null;
			System.Reflection.Assembly exe_ = null; 

			exe_ = this.GetType().Assembly;
			rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", exe_);

			bmp = new Bitmap(btnAdvanceFeature.Width, btnAdvanceFeature.Height);
			gx = Graphics.FromImage(bmp);
			gx.DrawImage((Image)rm.GetObject("btnAF"), 0, 0, btnAdvanceFeature.Width, btnAdvanceFeature.Height);
			gx.Dispose();
			btnAdvanceFeature.Image = bmp;
		}

		/// <summary>
		/// Replaces all three designer images with the plain resource images, sized to each label.
		/// This is the state that every MouseLeave handler returns to.
		/// </summary>
		private void LogOnRightMenu_Load(object sender, System.EventArgs e)
		{
			Bitmap bmp1 = null, bmp2 = null, bmp3 = null;
			Graphics gx = null;
			System.Resources.ResourceManager rm = null;
			System.Reflection.Assembly exe_ = null; 

			exe_ = this.GetType().Assembly;
			rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", exe_);

			bmp1 = new Bitmap(btnEW.Width, btnEW.Height);
			gx = Graphics.FromImage(bmp1);
			gx.DrawImage((Image)rm.GetObject("btnEW"), 0, 0, btnEW.Width, btnEW.Height);
			btnEW.Image = bmp1;

			bmp2 = new Bitmap(btnPW.Width, btnPW.Height);
			gx = Graphics.FromImage(bmp2);
			gx.DrawImage((Image)rm.GetObject("btnIMPW"), 0, 0, btnPW.Width, btnPW.Height);
			btnPW.Image = bmp2;

			bmp3 = new Bitmap(btnAdvanceFeature.Width, btnAdvanceFeature.Height);
			gx = Graphics.FromImage(bmp3);
			gx.DrawImage((Image)rm.GetObject("btnAF"), 0, 0, btnAdvanceFeature.Width, btnAdvanceFeature.Height);
			btnAdvanceFeature.Image = bmp3;
		}
	}
}
