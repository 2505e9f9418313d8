/*
 * Shows a borderless About dialog whose back color equals its TransparencyKey, so the form's own
 * background is see-through. On Load it builds a CLRTransparent.PerPixelAlpha window from this
 * form's handle and makes it the owner, then replaces the designer button images with bitmaps
 * loaded from the ZALNEZO.RightMenuItems resources. Mouse events swap each picture-box button
 * between its plain, "_on" and "_down" images, all keyed by the button's AccessibleName. Either
 * button closes the background window, and the FormClosing handler then detaches and hides this
 * form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace ZALNEZO
{
	/// <summary>
	/// AboutForm에 대한 요약 설명입니다.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Stays null until AboutForm_Load runs, so the click and mouse-down handlers that
        /// dereference it depend on Load having happened first.
        /// </summary>
        private CLRTransparent.PerPixelAlpha m_BackgroundForm;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label m_SoftwareName;
        private System.Windows.Forms.Label m_Warning;
        private System.Windows.Forms.PictureBox btnOK;
        private System.Windows.Forms.PictureBox btnTitlebarClose;
        private Label label1;
        /// <summary>
		/// 필수 디자이너 변수입니다.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AboutForm()
		{
            System.Resources.ResourceManager resource = null;

            System.Reflection.Assembly assembly = null;
            resource = null;

            // Becomes true only after every setup step succeeds; if any step throws, such as a
            // missing resource, the finally block disposes the half-built form before the
            // exception propagates.
            bool flag2 = false;
            try
            {
                //
                // Windows Form 디자이너 지원에 필요합니다.
                //
                InitializeComponent();

                assembly = this.GetType().Assembly;
                resource = new System.Resources.ResourceManager("ZALNEZO.VersionNumber", assembly);
                // Version text comes from the VersionSMF entry of ZALNEZO.VersionNumber and is
                // cast to string.
                label1.Text = (string)resource.GetObject("VersionSMF");
                this.m_BackgroundForm = null;

                flag2 = true;
            }
            finally
            {
                if (!flag2)
                    base.Dispose(true);
            }
        }

		/// <summary>
		/// 사용중인 모든 리소스를 정리합니다.
		/// </summary>
		private void ReleaseComponents()
		{
			if( components != null )
                ((System.IDisposable)components).Dispose();
		}

		/// <summary>
		/// The finally block makes sure base disposal still runs when releasing the designer
		/// components throws.
		/// </summary>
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
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		#region Windows Form 디자이너에서 생성한 코드
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다. 
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = null;
            resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
            this.label3 = new System.Windows.Forms.Label();
            this.m_SoftwareName = new System.Windows.Forms.Label();
            this.m_Warning = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.PictureBox();
            this.btnTitlebarClose = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.btnOK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnTitlebarClose)).BeginInit();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("MS PGothic", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(34, 189);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(133, 16);
            this.label3.TabIndex = 14;
            this.label3.Text = "All rights reserved.";
            // 
            // m_SoftwareName
            // 
            this.m_SoftwareName.AutoSize = true;
            this.m_SoftwareName.BackColor = System.Drawing.Color.Transparent;
            this.m_SoftwareName.Font = new System.Drawing.Font("MS PGothic", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.m_SoftwareName.ForeColor = System.Drawing.Color.White;
            this.m_SoftwareName.Location = new System.Drawing.Point(30, 130);
            this.m_SoftwareName.Name = "m_SoftwareName";
            this.m_SoftwareName.Size = new System.Drawing.Size(141, 20);
            this.m_SoftwareName.TabIndex = 13;
            this.m_SoftwareName.Text = "Entrance Guard";
            // 
            // m_Warning
            // 
            this.m_Warning.BackColor = System.Drawing.Color.Transparent;
            this.m_Warning.Font = new System.Drawing.Font("MS PGothic", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.m_Warning.ForeColor = System.Drawing.Color.White;
            this.m_Warning.Location = new System.Drawing.Point(34, 218);
            this.m_Warning.Name = "m_Warning";
            this.m_Warning.Size = new System.Drawing.Size(343, 131);
            this.m_Warning.TabIndex = 12;
            this.m_Warning.Text = resources.GetString("m_Warning.Text");
            // 
            // btnOK
            // 
            this.btnOK.AccessibleName = "OK";
            this.btnOK.Image = ((System.Drawing.Image)(resources.GetObject("btnOK.Image")));
            this.btnOK.Location = new System.Drawing.Point(177, 380);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(68, 25);
            this.btnOK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.btnOK.TabIndex = 29;
            this.btnOK.TabStop = false;
            this.btnOK.MouseLeave += new System.EventHandler(this.m_EventHandle_MouseLeave);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnOK.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_EventHandle_MouseDown);
            this.btnOK.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_EventHandle_MouseUp);
            this.btnOK.MouseEnter += new System.EventHandler(this.m_EventHandle_MouseEnter);
            // 
            // btnTitlebarClose
            // 
            this.btnTitlebarClose.AccessibleName = "Titlebar_Close";
            this.btnTitlebarClose.Image = ((System.Drawing.Image)(resources.GetObject("btnTitlebarClose.Image")));
            this.btnTitlebarClose.Location = new System.Drawing.Point(366, 81);
            this.btnTitlebarClose.Name = "btnTitlebarClose";
            this.btnTitlebarClose.Size = new System.Drawing.Size(19, 19);
            this.btnTitlebarClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.btnTitlebarClose.TabIndex = 28;
            this.btnTitlebarClose.TabStop = false;
            this.btnTitlebarClose.MouseLeave += new System.EventHandler(this.m_EventHandle_MouseLeave);
            this.btnTitlebarClose.Click += new System.EventHandler(this.btnOK_Click);
            this.btnTitlebarClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_EventHandle_MouseDown);
            this.btnTitlebarClose.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_EventHandle_MouseUp);
            this.btnTitlebarClose.MouseEnter += new System.EventHandler(this.m_EventHandle_MouseEnter);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("MS PGothic", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(34, 154);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 16);
            this.label1.TabIndex = 30;
            // 
            // AboutForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(0)))), ((int)(((byte)(11)))));
            this.ClientSize = new System.Drawing.Size(403, 441);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnTitlebarClose);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_SoftwareName);
            this.Controls.Add(this.m_Warning);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AboutForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Entrance Guard";
            this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(0)))), ((int)(((byte)(11)))));
            this.Load += new System.EventHandler(this.AboutForm_Load);
            this.Activated += new System.EventHandler(this.AboutForm_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AboutForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.btnOK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnTitlebarClose)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        #endregion

        /// <summary>
        /// Both buttons are wired to this handler. It closes the owner window instead of this form,
        /// and WinForms closes owned forms along with their owner.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            m_BackgroundForm.Close();
        }

        private void AboutForm_Load(object sender, System.EventArgs e)
        {
            IntPtr pParent = Handle;

            // The background window takes this form's handle together with a resource file name
            // and an item name.
            m_BackgroundForm = new CLRTransparent.PerPixelAlpha(pParent, "BackgroundImages", "About_map");
            m_BackgroundForm.Icon = this.Icon;
            m_BackgroundForm.Text = this.Text;

            // Making the background window the owner keeps this dialog above it.
            Owner = m_BackgroundForm;

            // The designer images are kept here so they can be disposed once the resource bitmaps
            // replace them.
            Image designerOK = btnOK.Image;
            Image designerClose = btnTitlebarClose.Image;
            btnOK.Image = GetImageFromAssembly(btnOK, "RightMenuItems", btnOK.AccessibleName, btnOK.Width, btnOK.Height);
            btnTitlebarClose.Image = GetImageFromAssembly(btnTitlebarClose, "RightMenuItems", btnTitlebarClose.AccessibleName, btnTitlebarClose.Width, btnTitlebarClose.Height);
            designerOK.Dispose();
            designerClose.Dispose();
        }

        /// <summary>
        /// Only acts once the background window exists: it clears Owner and hides the form.
        /// </summary>
        private void AboutForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_BackgroundForm != null) 
            {
                Owner = null;
                this.Hide();
            }
        }

        private void AboutForm_Activated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Each call builds a new bitmap of the given size from resource "ZALNEZO." + fileName under
        /// key itemName. The caller owns the result and must dispose the image it replaces.
        /// </summary>
        private Image GetImageFromAssembly(Object sender, String fileName, String itemName, int width, int height)
        {
            Bitmap buffer = null;
            Graphics graphic = null;
            System.Resources.ResourceManager resource = null;
            System.Reflection.Assembly assembly = null;
            resource = null;

            buffer = null;
            graphic = null;
            assembly = this.GetType().Assembly;
            // A new ResourceManager is built on every call, so nothing is cached between image
            // swaps.
            resource = new System.Resources.ResourceManager("ZALNEZO." + fileName, assembly);
            buffer = new System.Drawing.Bitmap(width, height);
            graphic = System.Drawing.Graphics.FromImage(buffer);
            Image source = (Image)resource.GetObject(itemName);
            // The source is scaled to exactly the requested size; for example btnOK gets a 68×25
            // bitmap.
            graphic.DrawImage(source, 0, 0, width, height);
            // The source can be disposed right away because its pixels are already drawn into the
            // buffer.
            source.Dispose();
            graphic.Dispose();

            return buffer;
        }

        /// <summary>
        /// Swaps in the hover image; for example AccessibleName "OK" loads "OK_on". The old image
        /// is disposed only after the new one is assigned, so the box never holds a disposed image.
        /// </summary>
        private void m_EventHandle_MouseEnter(object sender, EventArgs e)
        {
            Image tmpObj = null;

            tmpObj = ((PictureBox)sender).Image;
            ((PictureBox)sender).Image = GetImageFromAssembly(sender, "RightMenuItems", ((PictureBox)sender).AccessibleName + "_on", ((PictureBox)sender).Width, ((PictureBox)sender).Height);
            ((IDisposable)tmpObj).Dispose();
            // Each image swap ends with a forced full garbage collection.
            GC.Collect();
        }

        /// <summary>
        /// Restores the plain image named exactly by AccessibleName.
        /// </summary>
        private void m_EventHandle_MouseLeave(object sender, EventArgs e)
        {
            Image tmpObj = null;
            tmpObj = ((PictureBox)sender).Image;
            ((PictureBox)sender).Image = GetImageFromAssembly(sender, "RightMenuItems", ((PictureBox)sender).AccessibleName, ((PictureBox)sender).Width, ((PictureBox)sender).Height);
            ((IDisposable)tmpObj).Dispose();
            GC.Collect();
        }

        void m_EventHandle_MouseUp(object sender, MouseEventArgs e)
        {
            int m_x, m_y;

            var tmpObj = ((PictureBox)sender).Image;

            var pos = Cursor.Position;  // 현재 마우스 커서 좌표
            var foregroundWindowsFormsLocation = this.Location;  // 윈도우 좌표

            // Cursor.Position is in screen coordinates. Subtracting the form's Location gives a
            // point relative to the form, which matches the button coordinates because the form
            // has no border.
            m_x = pos.X - foregroundWindowsFormsLocation.X;

            var pos2 = Cursor.Position;  // 현재 마우스 커서 좌표
            var windowsFormsLocation = this.Location;  // 윈도우 좌표

            m_y = pos2.Y - windowsFormsLocation.Y;

            // The edges count as inside. For example, btnOK at (177,380) with size 68×25 covers x
            // 177–245 and y 380–405, so a release at (200,390) shows "OK_on" and a release
            // elsewhere shows the plain image.
            if (((PictureBox)sender).Location.X <= m_x && ((PictureBox)sender).Location.X + ((PictureBox)sender).Width >= m_x &&
                ((PictureBox)sender).Location.Y <= m_y && ((PictureBox)sender).Location.Y + ((PictureBox)sender).Height >= m_y)
            {
                ((PictureBox)sender).Image = GetImageFromAssembly(sender, "RightMenuItems", ((PictureBox)sender).AccessibleName + "_on", ((PictureBox)sender).Width, ((PictureBox)sender).Height);
            }
            else
            {
                ((PictureBox)sender).Image = GetImageFromAssembly(sender, "RightMenuItems", ((PictureBox)sender).AccessibleName, ((PictureBox)sender).Width, ((PictureBox)sender).Height);
            }
            ((IDisposable)tmpObj).Dispose();
            GC.Collect();
        }

        /// <summary>
        /// Passes this form's handle and the background window's handle to
        /// Module1.MySetForegroundWindow as WindowHandle pointers, then shows the "_down" image.
        /// </summary>
        unsafe void m_EventHandle_MouseDown(object sender, MouseEventArgs e)
        {
            System.IntPtr pParent;
            System.IntPtr pBackChld;

            Image tmpObj = null;

            pBackChld = m_BackgroundForm.Handle;
            pParent = Handle;

            Module1.MySetForegroundWindow((WindowHandle*)(pParent.ToPointer()), (WindowHandle*)(pBackChld.ToPointer()));

            tmpObj = ((PictureBox)sender).Image;
            ((PictureBox)sender).Image = GetImageFromAssembly(sender, "RightMenuItems", ((PictureBox)sender).AccessibleName + "_down", ((PictureBox)sender).Width, ((PictureBox)sender).Height);
            ((IDisposable)tmpObj).Dispose();
            GC.Collect();
        }
    }
}
