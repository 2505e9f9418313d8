/*
 * A panel of three image labels that act as buttons. Two of them call Module1.RunTrainingWizard,
 * and the third removes the panel from its parent so that the controls behind it show again. On
 * Load, and on each mouse enter or leave, a handler builds a bitmap the size of its label,
 * stretches the matching image from the ZALNEZO.RightMenuItems resources into it, and sets that
 * bitmap as the label's Image. As a result, the user sees the resource images rather than the
 * designer ones. LogOffRightMenu creates this panel and puts it at the front of its own parent's
 * controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZALNEZO
{
	/// <summary>
	/// /// Summary description for LogOffEnrollmentWizard.
	/// </summary>
	public partial class LogOffEnrollmentWizard : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ImageList m_ImageList;
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.ImageList m_BackImageList;
		/// <summary>
		/// Labels stand in for buttons here. InitializeComponent wires each one's Click, MouseEnter
		/// and MouseLeave to the handlers below.
		/// </summary>
		private System.Windows.Forms.Label btnUEWU;
		private System.Windows.Forms.Label btnUESA;
		private System.Windows.Forms.Label btnBack;

		public LogOffEnrollmentWizard()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components owns the two image lists, so disposing it frees them. The labels are
			// disposed by the base control along with its other child controls.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogOffEnrollmentWizard));
			this.m_ImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_BackImageList = new System.Windows.Forms.ImageList(this.components);
			this.btnUEWU = new System.Windows.Forms.Label();
			this.btnUESA = new System.Windows.Forms.Label();
			this.btnBack = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_ImageList
			// 
			this.m_ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ImageList.ImageStream")));
			this.m_ImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_ImageList.Images.SetKeyName(0, "window_012_button_UEWU.bmp");
			this.m_ImageList.Images.SetKeyName(1, "window_012_button_UEWU_on.bmp");
			this.m_ImageList.Images.SetKeyName(2, "window_012_button_CNWU.bmp");
			this.m_ImageList.Images.SetKeyName(3, "window_012_button_CNWU_on.bmp");
			this.m_ImageList.Images.SetKeyName(4, "window_012_button_UESA.bmp");
			this.m_ImageList.Images.SetKeyName(5, "window_012_button_UESA_on.bmp");
			// 
			// m_BackImageList
			// 
			this.m_BackImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.m_BackImageList.ImageSize = new System.Drawing.Size(16, 16);
			this.m_BackImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// btnUEWU
			// 
			this.btnUEWU.Image = ((System.Drawing.Image)(resources.GetObject("btnUEWU.Image")));
			this.btnUEWU.Location = new System.Drawing.Point(0, 19);
			this.btnUEWU.Name = "btnUEWU";
			this.btnUEWU.Size = new System.Drawing.Size(281, 26);
			this.btnUEWU.TabIndex = 5;
			this.btnUEWU.MouseLeave += new System.EventHandler(this.btnUEWU_MouseLeave);
			this.btnUEWU.Click += new System.EventHandler(this.btnExistingAccount_Click);
			this.btnUEWU.MouseEnter += new System.EventHandler(this.btnUEWU_MouseEnter);
			// 
			// btnUESA
			// 
			this.btnUESA.Image = ((System.Drawing.Image)(resources.GetObject("btnUESA.Image")));
			this.btnUESA.Location = new System.Drawing.Point(0, 51);
			this.btnUESA.Name = "btnUESA";
			this.btnUESA.Size = new System.Drawing.Size(281, 26);
			this.btnUESA.TabIndex = 7;
			this.btnUESA.MouseLeave += new System.EventHandler(this.btnUESA_MouseLeave);
			this.btnUESA.Click += new System.EventHandler(this.btnUpdateAccount_Click);
			this.btnUESA.MouseEnter += new System.EventHandler(this.btnUESA_MouseEnter);
			// 
			// btnBack
			// 
			this.btnBack.Image = ((System.Drawing.Image)(resources.GetObject("btnBack.Image")));
			this.btnBack.Location = new System.Drawing.Point(188, 114);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(93, 26);
			this.btnBack.TabIndex = 8;
			this.btnBack.MouseLeave += new System.EventHandler(this.btnBack_MouseLeave);
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			this.btnBack.MouseEnter += new System.EventHandler(this.btnBack_MouseEnter);
			// 
			// LogOffEnrollmentWizard
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.BackgroundImageLayout = ImageLayout.Stretch;
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.btnUESA);
			this.Controls.Add(this.btnUEWU);
			this.Name = "LogOffEnrollmentWizard";
			this.Size = new System.Drawing.Size(282, 177);
			this.Load += new System.EventHandler(this.LogOffEnrollmentWizard_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void btnBack_Click(object sender, System.EventArgs e)
		{
			// Back only detaches this panel from its parent. Parent must be non-null at this
			// point, or this line throws.
			this.Parent.Controls.Remove(this);
		}

		/// <summary>
		/// Shows the highlighted state. A new 281x26 bitmap receives the "btnUEWU_on" resource
		/// stretched to fit. The old Image is disposed before the new one is set, so each hover
		/// swaps one bitmap for another.
		/// </summary>
		private void btnUEWU_MouseEnter(object sender, System.EventArgs e)
		{
			Bitmap bmp = null;
			Graphics gx = null;
			System.Resources.ResourceManager rm = null;
			System.Reflection.Assembly exe_ = null; 

			exe_ = this.GetType().Assembly;
			// The base name must match a resource embedded in this assembly. Otherwise GetObject
			// throws MissingManifestResourceException.
			rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", exe_);
			
			bmp = new Bitmap(btnUEWU.Width, btnUEWU.Height);
			gx = Graphics.FromImage(bmp);
			gx.DrawImage((Image)rm.GetObject("btnUEWU_on"), 0, 0, btnUEWU.Width, btnUEWU.Height);
			gx.Dispose();
			// Image must be non-null here. The designer image or the one set in Load satisfies
			// this before any hover can happen.
			btnUEWU.Image.Dispose();
			btnUEWU.Image = bmp;
		}

		/// <summary>
		/// Mirrors the enter handler with the plain "btnUEWU" image, which restores the look that
		/// Load set up.
		/// </summary>
		private void btnUEWU_MouseLeave(object sender, System.EventArgs e)
		{
			Bitmap bmp = null;
			Graphics gx = null;
			System.Resources.ResourceManager rm = null;
			System.Reflection.Assembly exe_ = null; 

			exe_ = this.GetType().Assembly;
			rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", exe_);

			bmp = new Bitmap(btnUEWU.Width, btnUEWU.Height);
			gx = Graphics.FromImage(bmp);
			gx.DrawImage((Image)rm.GetObject("btnUEWU"), 0, 0, btnUEWU.Width, btnUEWU.Height);
			gx.Dispose();
			btnUEWU.Image.Dispose();
			btnUEWU.Image = bmp;
		}

		private void btnUESA_MouseEnter(object sender, System.EventArgs e)
		{
			Bitmap bmp = null;
			Graphics gx = null;
			System.Resources.ResourceManager rm = null;
			System.Reflection.Assembly exe_ = null; 

			exe_ = this.GetType().Assembly;
			rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", exe_);
			
			bmp = new Bitmap(btnUESA.Width, btnUESA.Height);
			gx = Graphics.FromImage(bmp);
			// The UESA label draws from the keys "btnUSFA_on" and "btnUSFA", in both the hover
			// handlers and Load. Any renamed resource must keep these keys.
			gx.DrawImage((Image)rm.GetObject("btnUSFA_on"), 0, 0, btnUESA.Width, btnUESA.Height);
			gx.Dispose();
			btnUESA.Image.Dispose();
			btnUESA.Image = bmp;
		}

		private void btnUESA_MouseLeave(object sender, System.EventArgs e)
		{
			Bitmap bmp = null;
			Graphics gx = null;
			System.Resources.ResourceManager rm = null;
			System.Reflection.Assembly exe_ = null; 

			exe_ = this.GetType().Assembly;
			rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", exe_);

			bmp = new Bitmap(btnUESA.Width, btnUESA.Height);
			gx = Graphics.FromImage(bmp);
			gx.DrawImage((Image)rm.GetObject("btnUSFA"), 0, 0, btnUESA.Width, btnUESA.Height);
			gx.Dispose();
			btnUESA.Image.Dispose();
			btnUESA.Image = bmp;
		}

		private void btnBack_MouseEnter(object sender, System.EventArgs e)
		{
			Bitmap bmp = null;
			Graphics gx = null;
			System.Resources.ResourceManager rm = null;
			System.Reflection.Assembly exe_ = null; 

			exe_ = this.GetType().Assembly;
			rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", exe_);

			// Back is 93x26, so its resource image is scaled to that size rather than to the
			// 281-wide size of the other two labels.
			bmp = new Bitmap(btnBack.Width, btnBack.Height);
			gx = Graphics.FromImage(bmp);
			gx.DrawImage((Image)rm.GetObject("btnBack_on"), 0, 0, btnBack.Width, btnBack.Height);
			gx.Dispose();
			btnBack.Image.Dispose();
			btnBack.Image = bmp;
		}

		private void btnBack_MouseLeave(object sender, System.EventArgs e)
		{
			Bitmap bmp = null;
			Graphics gx = null;
			System.Resources.ResourceManager rm = null;
			System.Reflection.Assembly exe_ = null; 

			exe_ = this.GetType().Assembly;
			rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", exe_);

			bmp = new Bitmap(btnBack.Width, btnBack.Height);
			gx = Graphics.FromImage(bmp);
			gx.DrawImage((Image)rm.GetObject("btnBack"), 0, 0, btnBack.Width, btnBack.Height);
			gx.Dispose();
			btnBack.Image.Dispose();
			btnBack.Image = bmp;
		}

		/// <summary>
		/// Replaces each designer image with the plain resource image, scaled to the label's size.
		/// The three blocks share one Graphics variable, each time pointed at a new bitmap.
		/// </summary>
		private void LogOffEnrollmentWizard_Load(object sender, System.EventArgs e)
		{
			Bitmap bmp1 = null, bmp2 = null, bmp3 = null;
			Graphics gx = null;
			System.Resources.ResourceManager rm = null;
			System.Reflection.Assembly exe_ = null; 

			exe_ = this.GetType().Assembly;
			rm = new System.Resources.ResourceManager("ZALNEZO.RightMenuItems", exe_);

			bmp1 = new Bitmap(btnUEWU.Width, btnUEWU.Height);
			gx = Graphics.FromImage(bmp1);
			gx.DrawImage((Image)rm.GetObject("btnUEWU"), 0, 0, btnUEWU.Width, btnUEWU.Height);
			btnUEWU.Image = bmp1;

			bmp2 = new Bitmap(btnUESA.Width, btnUESA.Height);
			gx = Graphics.FromImage(bmp2);
			gx.DrawImage((Image)rm.GetObject("btnUSFA"), 0, 0, btnUESA.Width, btnUESA.Height);
			btnUESA.Image = bmp2;

			bmp3 = new Bitmap(btnBack.Width, btnBack.Height);
			gx = Graphics.FromImage(bmp3);
			gx.DrawImage((Image)rm.GetObject("btnBack"), 0, 0, btnBack.Width, btnBack.Height);
			btnBack.Image = bmp3;
		}


		/// <summary>
		/// The UESA and UEWU labels both end in this same call, and the panel stays where it is
		/// afterwards.
		/// </summary>
		private void btnUpdateAccount_Click(object sender, System.EventArgs e)
		{
			Module1.RunTrainingWizard();
		}

		private void btnExistingAccount_Click(object sender, System.EventArgs e)
		{
			Module1.RunTrainingWizard();
		}
	}
}
