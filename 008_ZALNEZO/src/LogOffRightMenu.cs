/*
 * A menu panel with a single image label that opens a LogOffEnrollmentWizard on top of it. The
 * click creates the wizard, adds it to this menu's parent, and moves it to child index 0, the
 * front of the z-order. The hover handlers redraw the label from the ZALNEZO.RightMenuItems
 * resources. Load replaces the designer image with the plain resource image scaled to 281x26.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZALNEZO
{
    /// <summary>
    /// /// Summary description for LogOffRightMenu.
    /// </summary>
    public class LogOffRightMenu : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Holds the most recently created wizard. Each click replaces the reference with a new
        /// instance.
        /// </summary>
        private LogOffEnrollmentWizard m_EnrollmentWizardMenu = null;

        private System.Windows.Forms.Label btnEW;
        private System.Windows.Forms.ImageList m_ILEW;
        private System.ComponentModel.IContainer components;

        public LogOffRightMenu()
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

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogOffRightMenu));
            this.btnEW = new System.Windows.Forms.Label();
            this.m_ILEW = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // btnEW
            // 
            this.btnEW.Image = ((System.Drawing.Image)(resources.GetObject("btnEW.Image")));
            this.btnEW.Location = new System.Drawing.Point(0, 19);
            this.btnEW.Name = "btnEW";
            this.btnEW.Size = new System.Drawing.Size(281, 26);
            this.btnEW.TabIndex = 6;
            this.btnEW.MouseLeave += new System.EventHandler(this.btnEW_MouseLeave);
            this.btnEW.Click += new System.EventHandler(this.btnEnrollmentWizard_Click);
            this.btnEW.MouseEnter += new System.EventHandler(this.btnEW_MouseEnter);
            // 
            // m_ILEW
            // 
            this.m_ILEW.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.m_ILEW.ImageSize = new System.Drawing.Size(16, 16);
            this.m_ILEW.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // LogOffRightMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.Controls.Add(this.btnEW);
            this.Name = "LogOffRightMenu";
            this.Size = new System.Drawing.Size(282, 177);
            this.Load += new System.EventHandler(this.LogOffRightMenu_Load);
            this.ResumeLayout(false);
        }
        #endregion

        private void btnEnrollmentWizard_Click(object sender, System.EventArgs e)
        {
            // Builds a new wizard on every click. The wizard's Back label later removes that
            // instance from the same parent.
            m_EnrollmentWizardMenu = new LogOffEnrollmentWizard();
            this.Parent.Controls.Add(m_EnrollmentWizardMenu);
            // Index 0 puts the wizard in front of its siblings, this menu included. Parent must be
            // non-null here.
            this.Parent.Controls.SetChildIndex(m_EnrollmentWizardMenu, 0);

        }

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
            // The resource image is held in a local so it can be disposed once drawn. The bitmap
            // keeps its own copy of the pixels, so the label is unaffected.
            Image source = (Image)rm.GetObject("btnEW_on");
            gx.DrawImage(source, 0, 0, btnEW.Width, btnEW.Height);
            source.Dispose();
            gx.Dispose();
            // The label's old Image is disposed before the new bitmap takes its place. This needs
            // Image to be non-null, which Load ensures.
            btnEW.Image.Dispose();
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
            Image source = (Image)rm.GetObject("btnEW");
            gx.DrawImage(source, 0, 0, btnEW.Width, btnEW.Height);
            source.Dispose();
            gx.Dispose();
            btnEW.Image.Dispose();
            btnEW.Image = bmp;
        }

        /// <summary>
        /// Sets up the normal, unhighlighted state before the user can hover. Every hover handler
        /// after this replaces the Image set here.
        /// </summary>
        private void LogOffRightMenu_Load(object sender, System.EventArgs e)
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
            btnEW.Image = bmp;
        }
    }
}
