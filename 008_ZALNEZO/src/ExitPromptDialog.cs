/*
 * Shows a borderless, topmost exit-confirmation dialog in front of a separate PerPixelAlpha skin
 * window. Pixels of colour (11,0,11) are made transparent through TransparencyKey, and the buttons
 * share that back colour. Load creates the skin with the "Exit_BG" image, makes it this dialog's
 * owner, and reloads the button images from the RightMenuItems resources. OK, Cancel and the
 * titlebar close button set DialogResult and then close the skin, whose FormClosing sends WM_CLOSE
 * back to this dialog. Mouse handlers swap each button between its plain, "_on" and "_down" images
 * and dispose the image they replace.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;

namespace ZALNEZO
{
    public class ExitPromptDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label m_Label;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox m_btnOK;
        private System.Windows.Forms.PictureBox btnTitlebarClose;
        private System.Windows.Forms.PictureBox m_btnCancel;
        private System.Windows.Forms.Label m_Label2;

        /// <summary>
        /// Skin window drawn behind this dialog; it is created in ExitPromptDialog_Load and owns
        /// the dialog from then on.
        /// </summary>
        private CLRTransparent.PerPixelAlpha m_BackgroundForm;

        public ExitPromptDialog()
        {
            bool   IsCallInitComponentSuccess = false;

            try 
            {
                InitializeComponent();
                // Stays null until Load runs, which is why Exit_FormClosing checks it before
                // touching Owner.
                m_BackgroundForm = null;

                IsCallInitComponentSuccess = true;
            }
            finally
            {
                // Release resources if InitializeComponent throws an exception.
                if (IsCallInitComponentSuccess == false)
                {
                    base.Dispose(true);
                }
            }
        }

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                try
                {
                    if (components != null) 
                    {
                        components.Dispose();
                    }
                }
                finally
                {
                    base.Dispose( disposing );
                }
            }
            else
            {
                base.Dispose( disposing );
            }
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager    resources = null;
            resources = new System.ComponentModel.ComponentResourceManager(typeof(ExitPromptDialog));

            this.m_Label = new System.Windows.Forms.Label();
            this.m_btnOK = new System.Windows.Forms.PictureBox();
            this.btnTitlebarClose = new System.Windows.Forms.PictureBox();
            this.m_btnCancel = new System.Windows.Forms.PictureBox();
            this.m_Label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnOK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnTitlebarClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnCancel)).BeginInit();
            this.SuspendLayout();
            // 
            // m_Label
            // 
            this.m_Label.AutoSize = true;
            this.m_Label.BackColor = System.Drawing.Color.Transparent;
            this.m_Label.Font = new System.Drawing.Font("MS PGothic", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.m_Label.ForeColor = System.Drawing.Color.White;
            this.m_Label.Location = new System.Drawing.Point(33, 90);
            this.m_Label.Name = "m_Label";
            this.m_Label.Size = new System.Drawing.Size(126, 20);
            this.m_Label.TabIndex = 2;
            this.m_Label.Text = "Are you sure?";
            // 
            // m_btnOK
            // 
            this.m_btnOK.AccessibleName = "OK";
            this.m_btnOK.BackColor = System.Drawing.Color.FromArgb(11, 0, 11);
            this.m_btnOK.Image = ((System.Drawing.Image)(resources.GetObject("m_btnOK.Image")));
            this.m_btnOK.Location = new System.Drawing.Point(72, 199);
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.Size = new System.Drawing.Size(68, 25);
            this.m_btnOK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_btnOK.TabIndex = 30;
            this.m_btnOK.TabStop = false;
            this.m_btnOK.MouseLeave += new System.EventHandler(this.m_EventHandle_MouseLeave);
            this.m_btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.m_btnOK.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_EventHandle_MouseDown);
            this.m_btnOK.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_EventHandle_MouseUp);
            this.m_btnOK.MouseEnter += new System.EventHandler(this.m_EventHandle_MouseEnter);
            // 
            // btnTitlebarClose
            // 
            this.btnTitlebarClose.AccessibleName = "Titlebar_Close";
            this.btnTitlebarClose.BackColor = System.Drawing.Color.FromArgb(11, 0, 11);
            this.btnTitlebarClose.Image = ((System.Drawing.Image)(resources.GetObject("btnTitlebarClose.Image")));
            this.btnTitlebarClose.Location = new System.Drawing.Point(245, 30);
            this.btnTitlebarClose.Name = "btnTitlebarClose";
            this.btnTitlebarClose.Size = new System.Drawing.Size(19, 19);
            this.btnTitlebarClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.btnTitlebarClose.TabIndex = 31;
            this.btnTitlebarClose.TabStop = false;
            this.btnTitlebarClose.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.AccessibleName = "Cancel";
            this.m_btnCancel.BackColor = System.Drawing.Color.FromArgb(11, 0, 11);
            this.m_btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("m_btnCancel.Image")));
            this.m_btnCancel.Location = new System.Drawing.Point(146, 199);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(68, 25);
            this.m_btnCancel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_btnCancel.TabIndex = 32;
            this.m_btnCancel.TabStop = false;
            this.m_btnCancel.MouseLeave += new System.EventHandler(this.m_EventHandle_MouseLeave);
            this.m_btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.m_btnCancel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_EventHandle_MouseDown);
            this.m_btnCancel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_EventHandle_MouseUp);
            this.m_btnCancel.MouseEnter += new System.EventHandler(this.m_EventHandle_MouseEnter);
            // 
            // m_Label2
            // 
            this.m_Label2.AutoSize = true;
            this.m_Label2.Font = new System.Drawing.Font("MS PGothic", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.m_Label2.ForeColor = System.Drawing.Color.White;
            this.m_Label2.Location = new System.Drawing.Point(21, 124);
            this.m_Label2.Name = "m_Label2";
            this.m_Label2.Size = new System.Drawing.Size(242, 20);
            this.m_Label2.TabIndex = 33;
            this.m_Label2.Text = "  It will exit Entrance Guard.";
            // 
            // ExitPromptDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(11, 0, 11);
            this.ClientSize = new System.Drawing.Size(284, 249);
            this.Controls.Add(this.m_Label2);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.btnTitlebarClose);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.m_Label);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExitPromptDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Entrance Guard";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(0)))), ((int)(((byte)(11)))));
            this.Load += new System.EventHandler(this.ExitPromptDialog_Load);
            this.Activated += new System.EventHandler(this.ExitPromptDialog_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Exit_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.m_btnOK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnTitlebarClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnCancel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Button Event
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // DialogResult is set before the skin is closed, because closing the skin sends
            // WM_CLOSE to this dialog and the result must already be in place.
            this.DialogResult = DialogResult.OK;
            m_BackgroundForm.Close();
        }

        /// <summary>
        /// Cancel and the titlebar close button both use this handler, so either one returns
        /// DialogResult.Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            m_BackgroundForm.Close();
        }
        #endregion

        #region Window Form Event
        private void ExitPromptDialog_Load(object sender, System.EventArgs e)
        {
            IntPtr handle = this.Handle;

            // This dialog's handle is passed to the skin so the skin can bring the dialog to the
            // front once it is visible and send it WM_CLOSE when the skin itself closes.
            m_BackgroundForm = new CLRTransparent.PerPixelAlpha(handle, "BackgroundImages", "Exit_BG");
            m_BackgroundForm.Icon = this.Icon;
            m_BackgroundForm.Text = this.Text;
            m_BackgroundForm.TopMost = this.TopMost;
            // Making the skin the owner keeps this dialog above it in the z-order.
            this.Owner = m_BackgroundForm;

            // AccessibleName is the resource key: each button loads "<name>", "<name>_on" and
            // "<name>_down" from ZALNEZO.RightMenuItems, so renaming it breaks every image lookup.
            // The designer images are replaced here at the control's size.
            m_btnOK.Image = GetImageFromAssembly(m_btnOK, "RightMenuItems", m_btnOK.AccessibleName, m_btnOK.Width, m_btnOK.Height);
            m_btnCancel.Image = GetImageFromAssembly(m_btnCancel, "RightMenuItems", m_btnCancel.AccessibleName, m_btnCancel.Width, m_btnCancel.Height);
            btnTitlebarClose.Image = GetImageFromAssembly(btnTitlebarClose, "RightMenuItems", btnTitlebarClose.AccessibleName, btnTitlebarClose.Width, btnTitlebarClose.Height);
        }
        
        private void Exit_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Runs only when a skin exists: ownership is dropped and the dialog hidden. If Load
            // never ran, closing does nothing extra here.
            if (m_BackgroundForm != null)
            {
                this.Owner = null;      //Relinquish owner's right to form

                this.Hide();
            }
        }

        private void ExitPromptDialog_Activated(object sender, System.EventArgs e)
        {
        }
        #endregion

        #region Private Method
        //
        // GetImageFromAssembly(resources)
        //
        // load image resource from assembly
        // 
        // resturn : Image class
        //
        private Image GetImageFromAssembly(object sender, string fileName, string itemName, int width, int height)
        {
            // Opens the "ZALNEZO." + fileName resource set and draws itemName scaled into a new
            // width × height bitmap, e.g. 68 × 25 for OK and Cancel, then disposes the source. The
            // caller owns the returned bitmap. If the key is missing, GetObject returns null and
            // DrawImage throws.
            Bitmap              image = null;
            Graphics            graph = null;
            System.Resources.ResourceManager    resources = null;
            System.Reflection.Assembly          assembly = null;

            resources = null;
            image = null;
            graph = null;

            assembly = GetType().Assembly;

            resources = new System.Resources.ResourceManager("ZALNEZO." + fileName, assembly);
            image = new Bitmap(width, height);
            graph = Graphics.FromImage(image);

            Image source = (Image)(resources.GetObject(itemName));
            graph.DrawImage(source, 0, 0, width, height);
            source.Dispose();
            graph.Dispose();
            return image;
        }
        #endregion

        #region Event Handle
        private void m_EventHandle_MouseEnter(object sender, System.EventArgs e)
        {
            Image   backImage = null;

            // The current image is kept so it can be disposed only after the replacement is
            // assigned, so the PictureBox never points at a disposed image.
            backImage = ((PictureBox)sender).Image;
            
            ((PictureBox)sender).Image = GetImageFromAssembly(
                    sender, 
                    "RightMenuItems", 
                    ((PictureBox)sender).AccessibleName + "_on",
                    ((PictureBox)sender).Width,
                    ((PictureBox)sender).Height);

            backImage.Dispose();

            // Forces a collection after each swap; the same pattern follows in every mouse
            // handler.
            GC.Collect();
        }

        private void m_EventHandle_MouseLeave(object sender, System.EventArgs e)
        {
            Image   backImage = null;

            // Restores the plain image when the pointer leaves.
            backImage = ((PictureBox)sender).Image;
            
            ((PictureBox)sender).Image = GetImageFromAssembly(
                sender, 
                "RightMenuItems", 
                ((PictureBox)sender).AccessibleName,
                ((PictureBox)sender).Width,
                ((PictureBox)sender).Height);

            backImage.Dispose();

            GC.Collect();           
        }

        private void m_EventHandle_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            int         middleX, middleY;
            Image       backImage   = null;

            backImage = ((PictureBox)sender).Image;

            // Converts the screen cursor to form coordinates by subtracting the form's Location,
            // since the borderless form's client origin is its location. Example: form at
            // (100,100) and cursor at (200,310) give (100,210), which is inside OK's 72–140 ×
            // 199–224 range, so the "_on" image is shown.
            middleX = Cursor.Position.X - Location.X;
            middleY = Cursor.Position.Y - Location.Y;
            // Both edges are inclusive, so a release exactly on the border counts as inside and
            // still shows the hover image.
            if ( ((PictureBox)sender).Location.X <= middleX &&
                    ((PictureBox)sender).Location.X + ((PictureBox)sender).Width >= middleX &&
                    ((PictureBox)sender).Location.Y <= middleY && 
                    ((PictureBox)sender).Location.Y + ((PictureBox)sender).Height >= middleY)
            {
                ((PictureBox)sender).Image = GetImageFromAssembly(
                    sender, 
                    "RightMenuItems", 
                    ((PictureBox)sender).AccessibleName + "_on",
                    ((PictureBox)sender).Width,
                    ((PictureBox)sender).Height);
            }
            else
            {
                 ((PictureBox)sender).Image = GetImageFromAssembly(
                    sender, 
                    "RightMenuItems", 
                    ((PictureBox)sender).AccessibleName,
                    ((PictureBox)sender).Width,
                    ((PictureBox)sender).Height);               
            }

            backImage.Dispose();

            GC.Collect();
        }

        private void m_EventHandle_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
             Image   backImage = null;

            // A press shows the "_down" image; MouseUp later picks "_on" or plain depending on
            // where the button is released.
            backImage = ((PictureBox)sender).Image;
            
            ((PictureBox)sender).Image = GetImageFromAssembly(
                sender, 
                "RightMenuItems", 
                ((PictureBox)sender).AccessibleName + "_down",
                ((PictureBox)sender).Width,
                ((PictureBox)sender).Height);

             backImage.Dispose();

            GC.Collect();          
        }
        #endregion
    }
}
