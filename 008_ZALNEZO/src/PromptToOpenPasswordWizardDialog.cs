/*
 * Shows a small top-most prompt telling the user that a password field was detected. A click on
 * the form or on any of its three labels closes it with OK. The close button closes it with No,
 * and so does the timer once it has ticked more than 100 times. The close button swaps its normal,
 * "_on" and "_down" images from the RightMenuItems resources in the same way as the account
 * dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using ZALNEZO;
using System.Resources;

using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;



namespace ZALNEZO
{
	public class PromptToOpenPasswordWizardDialog : Form
	{
		private IContainer components;

		private Timer m_Timer;

		/// <summary>
		/// Counts timer ticks since construction; only m_Timer_Tick changes it.
		/// </summary>
		private uint m_Counter;

		private Label label1;

		private PictureBox btnTitlebarClose;

		private Label label2;

		private unsafe WindowHandle* m_hTargetWnd;

		private Label label3;

		private void DisposeComponents()
		{
			if (this.components != null)
			{
				IDisposable disposable;
				bool hasComponents = (disposable = this.components) != null;
				if (hasComponents)
				{
					disposable.Dispose();
				}
			}
		}

		/// <summary>
		/// hTargetWnd is the window whose password field was detected.
		/// </summary>
		public unsafe PromptToOpenPasswordWizardDialog(WindowHandle* hTargetWnd)
		{
			this.InitializeComponent();
			this.m_hTargetWnd = hTargetWnd;
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PromptToOpenPasswordWizardDialog));
			this.components = new Container();
			this.m_Timer = new Timer(this.components);
			this.label1 = new Label();
			this.label2 = new Label();
			this.label3 = new Label();
			this.btnTitlebarClose = new PictureBox();
			((ISupportInitialize)this.btnTitlebarClose).BeginInit();
			base.SuspendLayout();
			this.m_Timer.Enabled = true;
			this.m_Timer.Tick += new EventHandler(this.m_Timer_Tick);
			this.label1.AutoSize = true;
			this.label1.BackColor = Color.Transparent;
			this.label1.Font = new Font("Microsoft Sans Serif", 16f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.label1.ForeColor = Color.White;
			this.label1.Location = new Point(31, 26);
			this.label1.Name = "label1";
			this.label1.Size = new Size(190, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "Detected Password Field.";
			this.label1.Click += new EventHandler(this.PromptToOpenPasswordWizardDialog_Click);
			this.label2.AutoSize = true;
			this.label2.BackColor = Color.Transparent;
			this.label2.Font = new Font("Microsoft Sans Serif", 24f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.label2.ForeColor = Color.White;
			this.label2.Location = new Point(30, 66);
			this.label2.Name = "label2";
			this.label2.Size = new Size(200, 29);
			this.label2.TabIndex = 2;
			this.label2.Text = "Password Wizard";
			this.label2.Click += new EventHandler(this.PromptToOpenPasswordWizardDialog_Click);
			this.label3.AutoSize = true;
			this.label3.BackColor = Color.Transparent;
			this.label3.Font = new Font("Microsoft Sans Serif", 16f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.label3.ForeColor = Color.White;
			this.label3.Location = new Point(31, 45);
			this.label3.Name = "label3";
			this.label3.Size = new Size(126, 20);
			this.label3.TabIndex = 3;
			this.label3.Text = "Click me to open";
			this.label3.Click += new EventHandler(this.PromptToOpenPasswordWizardDialog_Click);
			this.btnTitlebarClose.AccessibleName = "Titlebar_Close";
			this.btnTitlebarClose.BackColor = Color.Transparent;
			this.btnTitlebarClose.Image = (Image)resources.GetObject("btnTitlebarClose.Image");
			this.btnTitlebarClose.Location = new Point(256, 14);
			this.btnTitlebarClose.Name = "btnTitlebarClose";
			this.btnTitlebarClose.Size = new Size(19, 19);
			this.btnTitlebarClose.SizeMode = PictureBoxSizeMode.AutoSize;
			this.btnTitlebarClose.TabIndex = 29;
			this.btnTitlebarClose.TabStop = false;
			this.btnTitlebarClose.MouseLeave += new EventHandler(this.m_EventHandle_MouseLeave);
			this.btnTitlebarClose.Click += new EventHandler(this.m_BtnClose_Click);
			this.btnTitlebarClose.MouseDown += new MouseEventHandler(this.m_EventHandle_MouseDown);
			this.btnTitlebarClose.MouseUp += new MouseEventHandler(this.m_EventHandle_MouseUp);
			this.btnTitlebarClose.MouseEnter += new EventHandler(this.m_EventHandle_MouseEnter);
			base.AutoScaleMode = AutoScaleMode.None;
			this.BackgroundImage = (Image)resources.GetObject("$this.BackgroundImage");
			this.BackgroundImageLayout = ImageLayout.Stretch;
			base.ClientSize = new Size(290, 115);
			base.Controls.Add(this.btnTitlebarClose);
			base.Controls.Add(this.label3);
			base.Controls.Add(this.label2);
			base.Controls.Add(this.label1);
			this.DoubleBuffered = true;
			base.FormBorderStyle = FormBorderStyle.None;
			base.Icon = (Icon)resources.GetObject("$this.Icon");
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "PromptToOpenPasswordWizardDialog";
			base.ShowInTaskbar = false;
			base.Text = "PromptToOpenPasswordWizardDialog";
			base.TopMost = true;
			this.Click += new EventHandler(this.PromptToOpenPasswordWizardDialog_Click);
			((ISupportInitialize)this.btnTitlebarClose).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void m_Timer_Tick(object sender, EventArgs e)
		{
			this.m_Counter += 1u;
			// True from the 101st tick on; with the Timer's default 100 ms interval, which is
			// never changed here, that is about 10.1 seconds.
			bool timedOut = this.m_Counter > 100u;
			if (timedOut)
			{
				// Uses the same No result as the close button, so the caller cannot tell a timeout
				// from a dismissal.
				this.DialogResult = DialogResult.No;
				base.Close();
			}
		}

		private void PromptToOpenPasswordWizardDialog_Click(object sender, EventArgs e)
		{
			// The form and all three labels share this handler, so any click on the text opens the
			// wizard.
			this.DialogResult = DialogResult.OK;
			base.Close();
		}

		private void m_BtnClose_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.No;
			base.Close();
		}

		/// <summary>
		/// Loads itemName from the "ZALNEZO." + fileName resource set and redraws it at width x
		/// height. A missing item comes back null, and DrawImage then throws.
		/// </summary>
		private Image GetImageFromAssembly(object sender, string fileName, string itemName, int width, int height)
		{
			ResourceManager manager = null;
			Bitmap bitmap = null;
			Graphics graphics = null;
			Assembly executingAssembly = base.GetType().Assembly;
			manager = new ResourceManager("ZALNEZO." + fileName, executingAssembly);
			bitmap = new Bitmap(width, height);
			graphics = Graphics.FromImage(bitmap);
			Image source = (Image)manager.GetObject(itemName);
			graphics.DrawImage(source, 0, 0, width, height);
			source.Dispose();
			graphics.Dispose();
			Image result = bitmap;
			return result;
		}

		private void m_EventHandle_MouseEnter(object sender, EventArgs e)
		{
			// The current image is kept so it can be disposed after the "_on" version replaces it.
			Image image = ((PictureBox)sender).Image;
			((PictureBox)sender).Image = this.GetImageFromAssembly(sender, "RightMenuItems", ((PictureBox)sender).AccessibleName + "_on", ((PictureBox)sender).Width, ((PictureBox)sender).Height);
			image.Dispose();
			GC.Collect();
		}

		private void m_EventHandle_MouseLeave(object sender, EventArgs e)
		{
			Image image = ((PictureBox)sender).Image;
			((PictureBox)sender).Image = this.GetImageFromAssembly(sender, "RightMenuItems", ((PictureBox)sender).AccessibleName, ((PictureBox)sender).Width, ((PictureBox)sender).Height);
			image.Dispose();
			GC.Collect();
		}

		private void m_EventHandle_MouseUp(object sender, MouseEventArgs e)
		{
			Image image = ((PictureBox)sender).Image;
			// Subtracts the form's screen location so the cursor can be compared with the button's
			// inclusive bounds, for example x 256..275 and y 14..33 at the button's designer size.
			int cursorX = Cursor.Position.X - base.Location.X;
			int cursorY = Cursor.Position.Y - base.Location.Y;
			bool isOver = false;
			if (((PictureBox)sender).Location.X <= cursorX)
			{
				if (((PictureBox)sender).Location.X + ((PictureBox)sender).Width >= cursorX)
				{
					if (((PictureBox)sender).Location.Y <= cursorY)
					{
						if (((PictureBox)sender).Location.Y + ((PictureBox)sender).Height >= cursorY)
						{
							isOver = true;
						}
					}
				}
			}
			if (isOver)
			{
				((PictureBox)sender).Image = this.GetImageFromAssembly(sender, "RightMenuItems", ((PictureBox)sender).AccessibleName + "_on", ((PictureBox)sender).Width, ((PictureBox)sender).Height);
			}
			else
			{
				((PictureBox)sender).Image = this.GetImageFromAssembly(sender, "RightMenuItems", ((PictureBox)sender).AccessibleName, ((PictureBox)sender).Width, ((PictureBox)sender).Height);
			}
			image.Dispose();
			GC.Collect();
		}

		private void m_EventHandle_MouseDown(object sender, MouseEventArgs e)
		{
			// Shows the pressed image; MouseUp later restores either the hover image or the normal
			// one.
			Image image = ((PictureBox)sender).Image;
			((PictureBox)sender).Image = this.GetImageFromAssembly(sender, "RightMenuItems", ((PictureBox)sender).AccessibleName + "_down", ((PictureBox)sender).Width, ((PictureBox)sender).Height);
			image.Dispose();
			GC.Collect();
		}

		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeComponents();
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
	}
}
