/*
 * A borderless menu form that offers create, delete and update account actions, drawn as picture
 * boxes whose images are swapped from embedded resources for the normal, hover, pressed and
 * disabled states. On load it creates a PerPixelAlpha window, makes it this form's owner and keeps
 * its visibility in step with this form; Cancel and the titlebar close call Close on that
 * background window. Shared state lives in Module1: g_bMenuLocked blocks every mouse and click
 * handler, g_bCurrentUserExistAccount disables delete and update, and m_IsStdCreate disables
 * create. Create and update run the training wizard between LockAllMenuItems and
 * UnLockAllMenuItems, and each of those redraws all five pictures through UpdateAllMenu.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using SMFTray;
using CLRTransparent;
using System.Security.Cryptography;

namespace ZALNEZO
{
	/// <summary>
	/// Account management menu form.
	/// </summary>
	public partial class AccountManagementForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set true in Load and false in FormClosing.
		/// </summary>
		public bool m_Opened;
		/// <summary>
		/// True means the create picture is enabled. It becomes false only when the user has an
		/// account and is not an administrator. Load sets it, and UpdateAllMenu recomputes it.
		/// </summary>
		public bool m_IsStdCreate;					//if is stander user or not
		/// <summary>
		/// Read once in Load from Module1.IsUserAdminGroup and reused by UpdateAllMenu without
		/// being read again.
		/// </summary>
		public bool m_IsUserAdmin;
		/// <summary>
		/// Shown again when this form closes, unless Module1.g_IsExit is nonzero.
		/// </summary>
		private System.Windows.Forms.Form m_Parent;
        /// <summary>
        /// Null until Load creates it. ShowForeground and FormClosing skip their work while it is
        /// null.
        /// </summary>
        private PerPixelAlpha m_BackgroundForm;
		/// <summary>
		/// Each picture's AccessibleName is the stem of its resource key. The suffixes "_on",
		/// "_down" and "_disable" select the hover, pressed and disabled images.
		/// </summary>
		private System.Windows.Forms.PictureBox btnCancel;
		private System.Windows.Forms.PictureBox btnTitlebarClose;
		private System.Windows.Forms.PictureBox btnUpdateAccount;
		private System.Windows.Forms.PictureBox btnDeleteAccount;
		private System.Windows.Forms.PictureBox btnCreateNewAccount;
		private System.Windows.Forms.ToolTip m_toolTip;
		private System.ComponentModel.IContainer components;

		public AccountManagementForm(System.Windows.Forms.Form parent)
		{
			//Required for Windows Form Designer support
			InitializeComponent();
			m_Parent=parent;

			this.m_Opened=false;
		}

		/// <summary>
		/// Passes the native handles of this form and of the background window to
		/// Module1.MySetForegroundWindow. It does nothing before Load has run.
		/// </summary>
		public unsafe void ShowForeground()
		{
			if(m_BackgroundForm!=null)
            {
                Module1.MySetForegroundWindow((WindowHandle*)this.Handle.ToPointer(), (WindowHandle*)m_BackgroundForm.Handle.ToPointer());
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The components container owns the tooltip, so disposing it releases the tooltip too.
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccountManagementForm));
            this.btnCancel = new System.Windows.Forms.PictureBox();
            this.btnTitlebarClose = new System.Windows.Forms.PictureBox();
            this.btnUpdateAccount = new System.Windows.Forms.PictureBox();
            this.btnDeleteAccount = new System.Windows.Forms.PictureBox();
            this.btnCreateNewAccount = new System.Windows.Forms.PictureBox();
            this.m_toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.btnCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnTitlebarClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnUpdateAccount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDeleteAccount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnCreateNewAccount)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "Cancel";
            this.btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Image")));
            this.btnCancel.Location = new System.Drawing.Point(160, 341);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(68, 25);
            this.btnCancel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.btnCancel.TabIndex = 27;
            this.btnCancel.TabStop = false;
            this.btnCancel.MouseLeave += new System.EventHandler(this.m_EventHandle_MouseLeave);
            this.btnCancel.Click += new System.EventHandler(this.btnClose_Click);
            this.btnCancel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_EventHandle_MouseDown);
            this.btnCancel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_EventHandle_MouseUp);
            this.btnCancel.MouseEnter += new System.EventHandler(this.m_EventHandle_MouseEnter);
            // 
            // btnTitlebarClose
            // 
            this.btnTitlebarClose.AccessibleName = "Titlebar_Close";
            this.btnTitlebarClose.Image = ((System.Drawing.Image)(resources.GetObject("btnTitlebarClose.Image")));
            this.btnTitlebarClose.Location = new System.Drawing.Point(365, 80);
            this.btnTitlebarClose.Name = "btnTitlebarClose";
            this.btnTitlebarClose.Size = new System.Drawing.Size(19, 19);
            this.btnTitlebarClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.btnTitlebarClose.TabIndex = 26;
            this.btnTitlebarClose.TabStop = false;
            this.btnTitlebarClose.MouseLeave += new System.EventHandler(this.m_EventHandle_MouseLeave);
            this.btnTitlebarClose.Click += new System.EventHandler(this.btnClose_Click);
            this.btnTitlebarClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_EventHandle_MouseDown);
            this.btnTitlebarClose.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_EventHandle_MouseUp);
            this.btnTitlebarClose.MouseEnter += new System.EventHandler(this.m_EventHandle_MouseEnter);
            // 
            // btnUpdateAccount
            // 
            this.btnUpdateAccount.AccessibleName = "Update_Account";
            this.btnUpdateAccount.Image = ((System.Drawing.Image)(resources.GetObject("btnUpdateAccount.Image")));
            this.btnUpdateAccount.Location = new System.Drawing.Point(68, 227);
            this.btnUpdateAccount.Name = "btnUpdateAccount";
            this.btnUpdateAccount.Size = new System.Drawing.Size(264, 43);
            this.btnUpdateAccount.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.btnUpdateAccount.TabIndex = 24;
            this.btnUpdateAccount.TabStop = false;
            this.btnUpdateAccount.MouseLeave += new System.EventHandler(this.m_EventHandle_MouseLeave);
            this.btnUpdateAccount.Click += new System.EventHandler(this.btnUpdateAccount_Click);
            this.btnUpdateAccount.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_EventHandle_MouseDown);
            this.btnUpdateAccount.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_EventHandle_MouseUp);
            this.btnUpdateAccount.MouseEnter += new System.EventHandler(this.m_EventHandle_MouseEnter);
            // 
            // btnDeleteAccount
            // 
            this.btnDeleteAccount.AccessibleName = "Delete_Account";
            this.btnDeleteAccount.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteAccount.Image")));
            this.btnDeleteAccount.Location = new System.Drawing.Point(68, 180);
            this.btnDeleteAccount.Name = "btnDeleteAccount";
            this.btnDeleteAccount.Size = new System.Drawing.Size(264, 43);
            this.btnDeleteAccount.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.btnDeleteAccount.TabIndex = 23;
            this.btnDeleteAccount.TabStop = false;
            this.btnDeleteAccount.MouseLeave += new System.EventHandler(this.m_EventHandle_MouseLeave);
            this.btnDeleteAccount.Click += new System.EventHandler(this.btnDeleteAccount_Click);
            this.btnDeleteAccount.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_EventHandle_MouseDown);
            this.btnDeleteAccount.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_EventHandle_MouseUp);
            this.btnDeleteAccount.MouseEnter += new System.EventHandler(this.m_EventHandle_MouseEnter);
            // 
            // btnCreateNewAccount
            // 
            this.btnCreateNewAccount.AccessibleName = "Create_New_Account";
            this.btnCreateNewAccount.Image = ((System.Drawing.Image)(resources.GetObject("btnCreateNewAccount.Image")));
            this.btnCreateNewAccount.Location = new System.Drawing.Point(68, 133);
            this.btnCreateNewAccount.Name = "btnCreateNewAccount";
            this.btnCreateNewAccount.Size = new System.Drawing.Size(264, 43);
            this.btnCreateNewAccount.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.btnCreateNewAccount.TabIndex = 22;
            this.btnCreateNewAccount.TabStop = false;
            this.btnCreateNewAccount.MouseLeave += new System.EventHandler(this.m_EventHandle_MouseLeave);
            this.btnCreateNewAccount.Click += new System.EventHandler(this.btnCreateNewAccount_Click);
            this.btnCreateNewAccount.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_EventHandle_MouseDown);
            this.btnCreateNewAccount.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_EventHandle_MouseUp);
            this.btnCreateNewAccount.MouseEnter += new System.EventHandler(this.m_EventHandle_MouseEnter);
            // 
            // AccountManagementForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(0)))), ((int)(((byte)(11)))));
            this.ClientSize = new System.Drawing.Size(401, 398);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnTitlebarClose);
            this.Controls.Add(this.btnUpdateAccount);
            this.Controls.Add(this.btnDeleteAccount);
            this.Controls.Add(this.btnCreateNewAccount);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AccountManagementForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Entrance Guard";
            this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(0)))), ((int)(((byte)(11)))));
            this.Load += new System.EventHandler(this.AccountManagementForm_Load);
            this.Activated += new System.EventHandler(this.AccountManagementForm_Activated);
            this.VisibleChanged += new System.EventHandler(this.AccountManagementForm_VisibleChanged);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AccountManagementForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.btnCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnTitlebarClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnUpdateAccount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDeleteAccount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnCreateNewAccount)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

		#region Form Events
		/// <summary>
		/// When the background window exists, the form detaches from it and hides first. m_Opened
		/// and the global handle are then cleared on every close.
		/// </summary>
		private unsafe void AccountManagementForm_FormClosing(object sender,System.Windows.Forms.FormClosingEventArgs e)
		{
            if (m_BackgroundForm != null)
            {
				this.Owner=null;
				this.Hide();
			}
			m_Opened = false;
			Module1.g_hAccountManagement = null;
			// The parent is shown again only when Module1.g_IsExit is 0.
			if (Module1.g_IsExit == 0)
			{
				m_Parent.Show();
			}
		}

		private unsafe void AccountManagementForm_Load(object sender, System.EventArgs e)
		{
            // The background window is built around this form's Handle and gets the same icon and
            // title. It is then set as this form's owner.
            m_BackgroundForm = new PerPixelAlpha(Handle, "BackgroundImages", "maps");
			m_BackgroundForm.Icon=this.Icon;
            m_BackgroundForm.Text = this.Text;
			this.Owner= m_BackgroundForm;
			// Publishes this form's native handle in Module1.g_hAccountManagement so other code
			// can reach it. FormClosing sets it back to null.
			Module1.g_hAccountManagement= (WindowHandle*)this.Handle.ToPointer();
			m_Opened = true;
			m_IsStdCreate = true;
			m_IsUserAdmin = Module1.IsUserAdminGroup();
			// With no account, delete and update start disabled. With an account but no
			// administrator rights, create starts disabled and m_IsStdCreate turns false. An
			// administrator who has an account gets all three pictures enabled.
			if (Module1.g_bCurrentUserExistAccount == 0)
			{
				// The old images are kept so they can be disposed after the swap, because
				// GetImageFromAssembly returns new bitmaps.
				Image m_DeleteImage = btnDeleteAccount.Image;
				Image m_UpdateImage = btnUpdateAccount.Image;
				btnDeleteAccount.Image = GetImageFromAssembly(btnDeleteAccount
					,"RightMenuItems"
					,"Delete_Account_disable"
					,btnDeleteAccount.Width
					,btnDeleteAccount.Height);	
				btnUpdateAccount.Image = GetImageFromAssembly(btnUpdateAccount
					,"RightMenuItems"
					,"Update_Account_disable"
					,btnUpdateAccount.Width
					,btnUpdateAccount.Height);	
				m_DeleteImage.Dispose();
				m_UpdateImage.Dispose();
			}
            else if (!m_IsUserAdmin)
            {
				Image m_CreateImage = btnCreateNewAccount.Image;
				btnCreateNewAccount.Image = GetImageFromAssembly(btnCreateNewAccount
					,"RightMenuItems"
					,"Create_New_Account_disable"
					,btnCreateNewAccount.Width
					,btnCreateNewAccount.Height);	
				m_CreateImage.Dispose();
				m_IsStdCreate = false;
			}

			// Set the ToolTip defaults.
			m_toolTip.AutoPopDelay = 5000;
			// The delays are in milliseconds: a tip appears after 1 s, stays for 5 s, and takes
			// 0.5 s to appear when moving between pictures.
			m_toolTip.InitialDelay = 1000;
			m_toolTip.ReshowDelay = 500;

			// Set up the ToolTip text for the controls.
			m_toolTip.SetToolTip(this.btnCreateNewAccount, "Enter to Create New account.");
			m_toolTip.SetToolTip(this.btnDeleteAccount, "Enter to delete current account.");
			m_toolTip.SetToolTip(this.btnUpdateAccount, "Enter to update the account \ninformation.");

		}

		/// <summary>
		/// Loads itemName from the resource set "ZALNEZO."+fileName and scales it onto a new width x
		/// height bitmap. For example, "RightMenuItems" becomes "ZALNEZO.RightMenuItems". Each call
		/// returns a new bitmap that the caller then owns.
		/// </summary>
		private Image GetImageFromAssembly(object sender
											,string fileName
											,string itemName
											,int width
											,int height)
		{
			System.Drawing.Bitmap m_GdiBitmap=null;
			Graphics g=null;
			ResourceManager rms=null;

			Assembly m_MyAssembly = null;
			m_MyAssembly = this.GetType().Assembly;

			// The base name gets the "ZALNEZO." prefix. A missing resource file makes GetObject
			// throw MissingManifestResourceException, and a missing item returns null, which
			// DrawImage rejects with ArgumentNullException.
			rms = new ResourceManager(("ZALNEZO."+fileName),m_MyAssembly);
			m_GdiBitmap = new Bitmap(width,height);

			// The source is stretched to fill the whole bitmap, for example 264 x 43 for the three
			// menu items.
			g = System.Drawing.Graphics.FromImage(m_GdiBitmap);
			System.Drawing.Image m_SourceImage = (System.Drawing.Image)((System.Resources.ResourceManager)rms).GetObject(itemName);
			g.DrawImage(m_SourceImage
				,0
				,0
				,width
				,height);
			// Only the scaled copy survives. The source image and the Graphics object are released
			// here.
			m_SourceImage.Dispose();
			g.Dispose();
			return (Image)m_GdiBitmap;

		}

		#endregion

		#region Mouse Events

		/// <summary>
		/// Every mouse handler applies the same three guards: the menu is locked, delete or update
		/// is pressed without an account, or create is pressed while m_IsStdCreate is false. In
		/// each of these cases the picture keeps its current image.
		/// </summary>
		private void m_EventHandle_MouseEnter(object sender, System.EventArgs e)
		{
			Image m_TempImage=null;

			if (Module1.g_bMenuLocked == 1)
			{
				return;
			}
			if (Module1.g_bCurrentUserExistAccount == 0 && ((System.Windows.Forms.PictureBox)sender).AccessibleName == "Delete_Account") 
			{
				return;
			}else if (Module1.g_bCurrentUserExistAccount == 0 && ((System.Windows.Forms.PictureBox)sender).AccessibleName == "Update_Account") 
			{
				return;
			}
			if (m_IsStdCreate==false && ((System.Windows.Forms.PictureBox)sender).AccessibleName == "Create_New_Account") 
			{
				return;
			}
			// Swaps in the "_on" image, for example "Delete_Account_on". The replaced bitmap is
			// disposed, and a full garbage collection is forced after each swap.
			m_TempImage = ((System.Windows.Forms.PictureBox)sender).Image;
			((System.Windows.Forms.PictureBox)sender).Image = GetImageFromAssembly(sender
																					,"RightMenuItems"
																					,((System.Windows.Forms.PictureBox)sender).AccessibleName+"_on"
																					,((System.Windows.Forms.PictureBox)sender).Width
																					,((System.Windows.Forms.PictureBox)sender).Height);				
			m_TempImage.Dispose();
			GC.Collect();
		}

		/// <summary>
		/// Restores the plain image named exactly by AccessibleName.
		/// </summary>
		private void m_EventHandle_MouseLeave(object sender, System.EventArgs e)
		{	
			Image m_TempImage=null;

			if (Module1.g_bMenuLocked == 1)
			{
				return;
			}
			if (Module1.g_bCurrentUserExistAccount == 0 && ((System.Windows.Forms.PictureBox)sender).AccessibleName == "Delete_Account") 
			{
				return;
			}
			else if (Module1.g_bCurrentUserExistAccount == 0 && ((System.Windows.Forms.PictureBox)sender).AccessibleName == "Update_Account") 
			{
				return;
			}
			if (m_IsStdCreate == false && ((System.Windows.Forms.PictureBox)sender).AccessibleName == "Create_New_Account") 
			{
				return;
			}
			m_TempImage= ((System.Windows.Forms.PictureBox)sender).Image;							
			((System.Windows.Forms.PictureBox)sender).Image = GetImageFromAssembly(sender
																					,"RightMenuItems"
																					,((System.Windows.Forms.PictureBox)sender).AccessibleName
																					,((System.Windows.Forms.PictureBox)sender).Width
																					,((System.Windows.Forms.PictureBox)sender).Height);
			m_TempImage.Dispose();
			GC.Collect();
		}
		
		/// <summary>
		/// On release, the picture shows its hover image if the cursor is still over it, and its
		/// plain image otherwise.
		/// </summary>
		private void m_EventHandle_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int iCurrentMouseX=0;
			int iCurrentMouseY=0;

			Image m_TempImage=null;

			if (Module1.g_bMenuLocked == 1 || this.IsDisposed)		// nor after a click that closed the form
			{
				return;
			}
			if (Module1.g_bCurrentUserExistAccount == 0 && ((System.Windows.Forms.PictureBox)sender).AccessibleName == "Delete_Account") 
			{
				return;
			}
			else if (Module1.g_bCurrentUserExistAccount == 0 && ((System.Windows.Forms.PictureBox)sender).AccessibleName == "Update_Account") 
			{
				return;
			}
			if (m_IsStdCreate == false && ((System.Windows.Forms.PictureBox)sender).AccessibleName == "Create_New_Account") 
			{
				return;
			}
			m_TempImage= ((System.Windows.Forms.PictureBox)sender).Image;							

			// Cursor.Position is in screen coordinates. Subtracting the form's Location gives a
			// point relative to the form's top-left corner, which matches the client coordinates
			// of the pictures because the form has no border. Example: form at (100,200) and
			// cursor at (180,340) give (80,140).
			iCurrentMouseX = (int)(Cursor.Position.X - this.Location.X);
			iCurrentMouseY = (int)(Cursor.Position.Y - this.Location.Y);
			// Both edges count as inside. Example: the create picture spans x 68..332 and y
			// 133..176, so (80,140) gets "Create_New_Account_on".
			if (((System.Windows.Forms.PictureBox)sender).Location.X <= iCurrentMouseX 
				&& ((System.Windows.Forms.PictureBox)sender).Location.X + ((System.Windows.Forms.PictureBox)sender).Width >= iCurrentMouseX)
			{
				if (((System.Windows.Forms.PictureBox)sender).Location.Y <= iCurrentMouseY 
					&& ((System.Windows.Forms.PictureBox)sender).Location.Y + ((System.Windows.Forms.PictureBox)sender).Height >= iCurrentMouseY) 
				{
					((System.Windows.Forms.PictureBox)sender).Image = GetImageFromAssembly(sender
						,"RightMenuItems"
						,((System.Windows.Forms.PictureBox)sender).AccessibleName+"_on"
						,((System.Windows.Forms.PictureBox)sender).Width
						,((System.Windows.Forms.PictureBox)sender).Height);
				}
				else 
				{
					((System.Windows.Forms.PictureBox)sender).Image = GetImageFromAssembly(sender
						,"RightMenuItems"
						,((System.Windows.Forms.PictureBox)sender).AccessibleName
						,((System.Windows.Forms.PictureBox)sender).Width
						,((System.Windows.Forms.PictureBox)sender).Height);
				}
			}
			else 
			{
				((System.Windows.Forms.PictureBox)sender).Image = GetImageFromAssembly(sender
					,"RightMenuItems"
					,((System.Windows.Forms.PictureBox)sender).AccessibleName
					,((System.Windows.Forms.PictureBox)sender).Width
					,((System.Windows.Forms.PictureBox)sender).Height);
			}
			m_TempImage.Dispose();
			GC.Collect();
		}

		private void m_EventHandle_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{

			Image m_TempImage = null;
			
			// This runs before the lock check, so even a locked menu brings the window forward on
			// a press.
			this.ShowForeground();

			if (Module1.g_bMenuLocked == 1)
			{
				return;
			}
			if (Module1.g_bCurrentUserExistAccount == 0 && ((System.Windows.Forms.PictureBox)sender).AccessibleName == "Delete_Account") 
			{
				return;
			}
			else if (Module1.g_bCurrentUserExistAccount == 0 && ((System.Windows.Forms.PictureBox)sender).AccessibleName == "Update_Account") 
			{
				return;
			}
			if (m_IsStdCreate==false && ((System.Windows.Forms.PictureBox)sender).AccessibleName == "Create_New_Account") 
			{
				return;
			}

			// Swaps in the "_down" image while the button is held.
			m_TempImage= ((System.Windows.Forms.PictureBox)sender).Image;
			((System.Windows.Forms.PictureBox)sender).Image = GetImageFromAssembly(sender
																					,"RightMenuItems"
																					,((System.Windows.Forms.PictureBox)sender).AccessibleName+"_down"
																					,((System.Windows.Forms.PictureBox)sender).Width
																					,((System.Windows.Forms.PictureBox)sender).Height);			
			m_TempImage.Dispose();
			GC.Collect();
		}
		#endregion
		
		#region Button Events Handle
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			// While locked, closing is refused. Otherwise the background owner window is closed.
			if (Module1.g_bMenuLocked == 1)
			{
				return;
			}
			m_BackgroundForm.Close();
		}

		private void AccountManagementForm_VisibleChanged(object sender, System.EventArgs e)
		{ 
            // Keeps the background window's visibility the same as this form's.
            if (this.Visible)
            {
                m_BackgroundForm.Show();
            }
            else
            {
                m_BackgroundForm.Hide();
            }
		}
		private void AccountManagementForm_Activated(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// The enrolment wizard runs for the current user with the menu locked; the menu is then
		/// drawn again for his account.
		/// </summary>
		private void btnCreateNewAccount_Click(object sender, System.EventArgs e)
		{
			// Nothing while locked, nor for a standard user who already has an account.
			if (Module1.g_bMenuLocked == 1 || m_IsStdCreate == false)
			{
				return;
			}
			// Locking redraws every picture disabled before the wizard runs. Unlocking clears the
			// flag and redraws from the current account state.
			LockAllMenuItems();
			Module1.RunTrainingWizard();
			UnLockAllMenuItems();
		}

		private void btnUpdateAccount_Click(object sender, System.EventArgs e)
		{
			// Update needs an existing account, the same rule that drew the picture disabled in
			// Load.
			if (Module1.g_bMenuLocked == 1 || Module1.g_bCurrentUserExistAccount == 0)
			{
				return;
			}
			LockAllMenuItems();
			Module1.RunTrainingWizard();
			UnLockAllMenuItems();
		}

		private void btnDeleteAccount_Click(object sender, System.EventArgs e)
		{
			if (Module1.g_bMenuLocked == 1 || Module1.g_bCurrentUserExistAccount == 0)
			{
				return;
			}
			// No lock is taken here. UpdateAllMenu then redraws from whatever
			// Module1.g_bCurrentUserExistAccount holds after the delete.
			Module1.DeleteCurrentUserAccount();
			UpdateAllMenu();
		}
		#endregion

		#region Menu Operation
		/// <summary>
		/// Rebuilds the image of every picture, including Cancel and the titlebar close, from the
		/// current lock, account and rights state.
		/// </summary>
		private void UpdateAllMenu()
		{
			PictureBox m_tempPictBox=null;			
			ArrayList m_PictureList=new ArrayList();

			m_PictureList.Add(btnCancel);
			m_PictureList.Add(btnTitlebarClose);			
			m_PictureList.Add(btnCreateNewAccount);
			m_PictureList.Add(btnDeleteAccount);
			m_PictureList.Add(btnUpdateAccount);
			// m_IsStdCreate is false only when an account exists and the user is not an
			// administrator. Otherwise it is true, so after a delete the create picture becomes
			// enabled again.
			if (Module1.g_bCurrentUserExistAccount != 0 && !m_IsUserAdmin)
			{
				m_IsStdCreate = false;
			}
			else 
			{
				m_IsStdCreate = true;
			}
			for (int i=0;i<m_PictureList.Count;i++)
			{
				int iCurrentMouseX=0,iCurrentMouseY=0;
				m_tempPictBox = (System.Windows.Forms.PictureBox)(m_PictureList[i]);
				Image m_OldImage = m_tempPictBox.Image;
				// The lock is checked first and disables all five pictures. This needs a
				// "_disable" resource for Cancel and Titlebar_Close as well.
				if (Module1.g_bMenuLocked == 1)
				{
					m_tempPictBox.Image = GetImageFromAssembly(m_tempPictBox
						,"RightMenuItems"
						,m_tempPictBox.AccessibleName+"_disable"
						,m_tempPictBox.Width
						,m_tempPictBox.Height);
				}
				else if (Module1.g_bCurrentUserExistAccount == 0 && m_tempPictBox.AccessibleName == "Delete_Account") 
				{
					m_tempPictBox.Image = GetImageFromAssembly(m_tempPictBox
						,"RightMenuItems"
						,m_tempPictBox.AccessibleName+"_disable"
						,m_tempPictBox.Width
						,m_tempPictBox.Height);
				}
				else if (Module1.g_bCurrentUserExistAccount == 0 && m_tempPictBox.AccessibleName == "Update_Account") 
				{
					m_tempPictBox.Image = GetImageFromAssembly(m_tempPictBox
						,"RightMenuItems"
						,m_tempPictBox.AccessibleName+"_disable"
						,m_tempPictBox.Width
						,m_tempPictBox.Height);
				}
				else if (m_IsStdCreate == false && m_tempPictBox.AccessibleName == "Create_New_Account") 
				{
					m_tempPictBox.Image = GetImageFromAssembly(m_tempPictBox
						,"RightMenuItems"
						,m_tempPictBox.AccessibleName+"_disable"
						,m_tempPictBox.Width
						,m_tempPictBox.Height);
				}
				else 
				{
					// An enabled picture uses the same inclusive hit test as MouseUp, so the
					// picture under the cursor is redrawn in its hover state.
					iCurrentMouseX = (int)(Cursor.Position.X - this.Location.X);
					iCurrentMouseY = (int)(Cursor.Position.Y - this.Location.Y);
					if (m_tempPictBox.Location.X <= iCurrentMouseX 
						&& m_tempPictBox.Location.X + m_tempPictBox.Width >= iCurrentMouseX)
					{
						if (m_tempPictBox.Location.Y <= iCurrentMouseY 
							&& m_tempPictBox.Location.Y + m_tempPictBox.Height >= iCurrentMouseY) 
						{
							m_tempPictBox.Image = GetImageFromAssembly(m_tempPictBox
								,"RightMenuItems"
								,m_tempPictBox.AccessibleName+"_on"
								,m_tempPictBox.Width
								,m_tempPictBox.Height);
						}
						else
						{
							m_tempPictBox.Image = GetImageFromAssembly(m_tempPictBox
								,"RightMenuItems"
								,m_tempPictBox.AccessibleName
								,m_tempPictBox.Width
								,m_tempPictBox.Height);
						}
					}
					else
					{
						m_tempPictBox.Image = GetImageFromAssembly(m_tempPictBox
							,"RightMenuItems"
							,m_tempPictBox.AccessibleName
							,m_tempPictBox.Width
							,m_tempPictBox.Height);
					}

				}
				// Every branch assigned a new bitmap, so the previous one is always disposed.
				m_OldImage.Dispose();
			}
		}

		private void LockAllMenuItems()
		{
			// This flag is the one every handler checks first. Setting it makes them ignore input
			// until UnLockAllMenuItems clears it.
			Module1.g_bMenuLocked = 1;
			UpdateAllMenu();
		}

		private void UnLockAllMenuItems()
		{
			// Clearing the flag and redrawing restores the enabled pictures, with create
			// re-evaluated by UpdateAllMenu.
			Module1.g_bMenuLocked = 0;
			UpdateAllMenu();
		}
		#endregion
	}
}
