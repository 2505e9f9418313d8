/*
 * Shows a borderless dialog, with a see-through colour key, that lists account names and reports
 * which one the user picked. The caller builds it with a boxed target window handle, fills it with
 * AddListItem, shows it, and reads GetChoice after an OK result. On Load it creates a
 * CLRTransparent.PerPixelAlpha background form and makes it this dialog's owner, and OK and Cancel
 * close that background form. A timer checks the target window on each tick and cancels once the
 * window is gone. The three picture-box buttons swap between normal, "_on" and "_down" images
 * loaded from the RightMenuItems resources.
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
	public partial class AccountsSelectionPage : Form
	{
		private IContainer components;

		/// <summary>
		/// Holds a boxed handle that the timer unboxes as IntPtr, so the constructor must be given
		/// a boxed IntPtr or that cast throws.
		/// </summary>
		private ValueType m_TargetWnd;

		private CLRTransparent.PerPixelAlpha m_BackgroundForm;

		private Timer m_CheckTimer;

		private PictureBox btnOK;

		/// <summary>
		/// Only the OK click sets this; otherwise it keeps its default of 0, and it is -1 if OK is
		/// clicked with nothing selected.
		/// </summary>
		private int m_FinalChoiceIndex;

		private PictureBox btnCancel;

		private Label m_Label;

		private ListBox listFriendlyName;

		private PictureBox btnTitlebarClose;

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

		public AccountsSelectionPage(ValueType targetWnd)
		{
			// If InitializeComponent throws, the flag stays false and the half-built form is
			// disposed before the exception leaves the constructor.
			bool initialized = false;
			try
			{
				this.InitializeComponent();
				this.m_TargetWnd = targetWnd;
				this.m_BackgroundForm = null;
				initialized = true;
			}
			finally
			{
				if (!initialized)
				{
					base.Dispose(true);
				}
			}
		}

		public void AddListItem(string itemName)
		{
			this.listFriendlyName.Items.Add(itemName);
		}

		public int GetChoice()
		{
			int finalChoiceIndex = this.m_FinalChoiceIndex;
			return finalChoiceIndex;
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AccountsSelectionPage));
			this.components = new Container();
			this.btnOK = new PictureBox();
			this.btnCancel = new PictureBox();
			this.m_Label = new Label();
			this.listFriendlyName = new ListBox();
			this.btnTitlebarClose = new PictureBox();
			this.m_CheckTimer = new Timer(this.components);
			((ISupportInitialize)this.btnOK).BeginInit();
			((ISupportInitialize)this.btnCancel).BeginInit();
			((ISupportInitialize)this.btnTitlebarClose).BeginInit();
			base.SuspendLayout();
			this.btnOK.AccessibleName = "OK";
			this.btnOK.BackColor = Color.FromArgb(11, 0, 11);
			this.btnOK.Image = (Image)resources.GetObject("btnOK.Image");
			this.btnOK.Location = new Point(189, 241);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(68, 25);
			this.btnOK.SizeMode = PictureBoxSizeMode.AutoSize;
			this.btnOK.TabIndex = 0;
			this.btnOK.TabStop = false;
			this.btnOK.MouseLeave += new EventHandler(this.m_EventHandle_MouseLeave);
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnOK.MouseDown += new MouseEventHandler(this.m_EventHandle_MouseDown);
			this.btnOK.MouseUp += new MouseEventHandler(this.m_EventHandle_MouseUp);
			this.btnOK.MouseEnter += new EventHandler(this.m_EventHandle_MouseEnter);
			this.btnCancel.AccessibleName = "Cancel";
			this.btnCancel.BackColor = Color.FromArgb(11, 0, 11);
			this.btnCancel.Image = (Image)resources.GetObject("btnCancel.Image");
			this.btnCancel.InitialImage = (Image)resources.GetObject("btnCancel.InitialImage");
			this.btnCancel.Location = new Point(263, 241);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(68, 25);
			this.btnCancel.SizeMode = PictureBoxSizeMode.AutoSize;
			this.btnCancel.TabIndex = 32;
			this.btnCancel.TabStop = false;
			this.btnCancel.MouseLeave += new EventHandler(this.m_EventHandle_MouseLeave);
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			this.btnCancel.MouseDown += new MouseEventHandler(this.m_EventHandle_MouseDown);
			this.btnCancel.MouseUp += new MouseEventHandler(this.m_EventHandle_MouseUp);
			this.btnCancel.MouseEnter += new EventHandler(this.m_EventHandle_MouseEnter);
			this.m_Label.AutoSize = true;
			this.m_Label.Font = new Font("PMingLiU", 12f, FontStyle.Regular, GraphicsUnit.Pixel, 136);
			this.m_Label.ForeColor = Color.White;
			this.m_Label.Location = new Point(38, 121);
			this.m_Label.Name = "m_Label";
			this.m_Label.Size = new Size(141, 12);
			this.m_Label.TabIndex = 33;
			this.m_Label.Text = "Choose a account to logon :  ";
			this.listFriendlyName.Font = new Font("PMingLiU", 12f, FontStyle.Regular, GraphicsUnit.Pixel, 136);
			this.listFriendlyName.FormattingEnabled = true;
			this.listFriendlyName.ItemHeight = 12;
			this.listFriendlyName.Location = new Point(203, 121);
			this.listFriendlyName.Name = "listFriendlyName";
			this.listFriendlyName.Size = new Size(268, 76);
			this.listFriendlyName.TabIndex = 34;
			this.btnTitlebarClose.AccessibleName = "Titlebar_Close";
			this.btnTitlebarClose.BackColor = Color.FromArgb(11, 0, 11);
			this.btnTitlebarClose.Image = (Image)resources.GetObject("btnTitlebarClose.Image");
			this.btnTitlebarClose.Location = new Point(473, 70);
			this.btnTitlebarClose.Name = "btnTitlebarClose";
			this.btnTitlebarClose.Size = new Size(19, 19);
			this.btnTitlebarClose.SizeMode = PictureBoxSizeMode.AutoSize;
			this.btnTitlebarClose.TabIndex = 35;
			this.btnTitlebarClose.TabStop = false;
			this.btnTitlebarClose.MouseLeave += new EventHandler(this.m_EventHandle_MouseLeave);
			this.btnTitlebarClose.Click += new EventHandler(this.btnCancel_Click);
			this.btnTitlebarClose.MouseDown += new MouseEventHandler(this.m_EventHandle_MouseDown);
			this.btnTitlebarClose.MouseUp += new MouseEventHandler(this.m_EventHandle_MouseUp);
			this.btnTitlebarClose.MouseEnter += new EventHandler(this.m_EventHandle_MouseEnter);
			this.m_CheckTimer.Tick += new EventHandler(this.m_CheckTimer_Tick);
			base.AutoScaleMode = AutoScaleMode.None;
			base.BackColor = Color.FromArgb(11, 0, 11);
			base.ClientSize = new Size(517, 294);
			base.Controls.Add(this.btnTitlebarClose);
			base.Controls.Add(this.listFriendlyName);
			base.Controls.Add(this.m_Label);
			base.Controls.Add(this.btnCancel);
			base.Controls.Add(this.btnOK);
			base.FormBorderStyle = FormBorderStyle.None;
			base.Icon = (Icon)resources.GetObject("$this.Icon");
			base.Name = "AccountsSelectionPage";
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterScreen;
			base.Text = "Please choose a logon account";
			base.TransparencyKey = Color.FromArgb(11, 0, 11);
			base.Load += new EventHandler(this.AccountsSelectionPage_Load);
			base.Shown += new EventHandler(this.AccountsSelectionPage_Shown);
			base.FormClosing += new FormClosingEventHandler(this.AccountsSelectionPage_FormClosing);
			((ISupportInitialize)this.btnOK).EndInit();
			((ISupportInitialize)this.btnCancel).EndInit();
			((ISupportInitialize)this.btnTitlebarClose).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		/// <summary>
		/// Stores the selection before the result is set, so GetChoice reads the index that was
		/// current when OK was clicked.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			this.m_FinalChoiceIndex = this.listFriendlyName.SelectedIndex;
			base.DialogResult = DialogResult.OK;
			// Closes the owning background form rather than this dialog.
			this.m_BackgroundForm.Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
			this.m_BackgroundForm.Close();
		}

		private void AccountsSelectionPage_Shown(object sender, EventArgs e)
		{
			// Setting index 0 needs at least one item, so AddListItem must be called before the
			// dialog is shown.
			this.listFriendlyName.SelectedIndex = 0;
		}

		private void AccountsSelectionPage_Load(object sender, EventArgs e)
		{
			// Reading Handle creates the native window so that it can be handed to the background
			// form.
			IntPtr handle = base.Handle;
			this.m_BackgroundForm = new CLRTransparent.PerPixelAlpha(handle, "BackgroundImages", "map4");
			this.m_BackgroundForm.Icon = base.Icon;
			this.m_BackgroundForm.Text = base.Text;
			// Making the background form the owner keeps this dialog above it.
			base.Owner = this.m_BackgroundForm;
			this.btnOK.Image = this.GetImageFromAssembly(this.btnOK, "RightMenuItems", this.btnOK.AccessibleName, this.btnOK.Width, this.btnOK.Height);
			this.btnCancel.Image = this.GetImageFromAssembly(this.btnCancel, "RightMenuItems", this.btnCancel.AccessibleName, this.btnCancel.Width, this.btnCancel.Height);
			this.btnTitlebarClose.Image = this.GetImageFromAssembly(this.btnTitlebarClose, "RightMenuItems", this.btnTitlebarClose.AccessibleName, this.btnTitlebarClose.Width, this.btnTitlebarClose.Height);
			base.TopMost = true;
			this.m_BackgroundForm.TopMost = true;
			// Polling starts only here because a cancel closes m_BackgroundForm, which is null
			// until this method has run.
			this.m_CheckTimer.Enabled = true;
		}

		/// <summary>
		/// The choice is given up (Cancel) once the target window is gone.
		/// </summary>
		private void m_CheckTimer_Tick(object sender, EventArgs e)
		{
			if (Module1.IsWindow((IntPtr)this.m_TargetWnd) == 0)
			{
				// The timer is turned off first so the cancel runs only once.
				this.m_CheckTimer.Enabled = false;
				this.btnCancel_Click(sender, e);
			}
		}

		/// <summary>
		/// Draws the named resource scaled into a new bitmap of width by height and returns it; the
		/// caller owns the bitmap.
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
			// The old image is kept so it can be disposed once the "_on" version replaces it.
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
			// Converts the screen cursor to form coordinates: a cursor at (400,300) on a form at
			// (200,50) gives (200,250), which is inside btnOK's inclusive box x 189..257, y
			// 241..266, so the "_on" image is chosen.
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
			Image image = ((PictureBox)sender).Image;
			((PictureBox)sender).Image = this.GetImageFromAssembly(sender, "RightMenuItems", ((PictureBox)sender).AccessibleName + "_down", ((PictureBox)sender).Width, ((PictureBox)sender).Height);
			image.Dispose();
			GC.Collect();
		}

		private void AccountsSelectionPage_FormClosing(object sender, FormClosingEventArgs e)
		{
			bool hasBackground = this.m_BackgroundForm != null;
			if (hasBackground)
			{
				// Detaches the owner before hiding, so this dialog is no longer tied to the
				// background form while it closes.
				base.Owner = null;
				this.Hide();
			}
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
