/*
 * Hosts a sequence of SmWizardPage controls in a fixed dialog and moves between them with Back,
 * Next, Finish and Cancel. Each page added as a child control is hidden, sized to the form and
 * appended to a list, and OnLoad shows the first one. Navigation asks the current page through its
 * virtual hooks which page comes next and whether it may be left, then swaps visibility. Standard
 * Buttons hold the enabled and visible state that pages set through SetWizardButtons. Image Labels
 * drawn over them mirror that state through EnabledChanged and VisibleChanged handlers and send
 * their clicks to the same handlers.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace SMWizard
{
	/// <summary>
	/// Flags may be combined; SetWizardButtons treats either Finish or DisabledFinish as the
	/// request to show the finish button in place of Next.
	/// </summary>
	[Flags]
	public enum WizardButton
	{
		Back       = 0x1,
		Next       = 0x2,
		Finish     = 0x4,
		/// <summary>
		/// Shows the finish button but disables it, and wins over Finish when both are set.
		/// </summary>
		DisabledFinish = 0x8,
		// Names the wizard pages use for the same flags.
		None = 0, wbNone = None, wbBack = Back, wbNext = Next, WIZ_NEXT = Next, WIZ_FINISH = Finish
	}

	public class SmWizardForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Pages in the order they were added as child controls; plain Back and Next step through
		/// this order.
		/// </summary>
		private ArrayList m_listPages = new ArrayList();
		/// <summary>
		/// Index into m_listPages of the page on screen, or -1 when none is active.
		/// </summary>
		private int m_index = -1;
		/// <summary>
		/// A page returns this from OnBack or OnNext to ask for the neighbouring page instead of
		/// naming one.
		/// </summary>
		public const string NextPage = "";
		/// <summary>
		/// The real buttons carry the wizard state and are public, so pages can read or change them
		/// through the form.
		/// </summary>
		public System.Windows.Forms.Button m_btnBack;
		public System.Windows.Forms.Button m_btnNext;
		public System.Windows.Forms.Button m_btnCancel;
		public System.Windows.Forms.Button m_btnApply;
		private System.Windows.Forms.ImageList ilBack;
		/// <summary>
		/// Image labels drawn over the buttons: image 0 is normal, 1 hover, 2 disabled and 3
		/// pressed, the order SetImageList adds them in.
		/// </summary>
		public System.Windows.Forms.Label btnBack;
		private System.Windows.Forms.ImageList ilNext;
		public System.Windows.Forms.Label btnNext;
		private System.Windows.Forms.ImageList ilCancel;
		public System.Windows.Forms.Label btnCancel;
		private System.Windows.Forms.ImageList ilFinish;
		public System.Windows.Forms.Label btnFinish;
		private System.ComponentModel.IContainer components;

		public SmWizardForm()
		{
            InitializeComponent();
            // Apply and the Finish label take the Next position, and SetWizardButtons shows only
            // one of Next or Apply at a time.
            m_btnApply.Location = m_btnNext.Location;
            btnFinish.Location = btnNext.Location;
        }
        
		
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmWizardForm));
            this.m_btnBack = new System.Windows.Forms.Button();
            this.m_btnNext = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnApply = new System.Windows.Forms.Button();
            this.ilBack = new System.Windows.Forms.ImageList(this.components);
            this.btnBack = new System.Windows.Forms.Label();
            this.ilNext = new System.Windows.Forms.ImageList(this.components);
            this.btnNext = new System.Windows.Forms.Label();
            this.ilCancel = new System.Windows.Forms.ImageList(this.components);
            this.btnCancel = new System.Windows.Forms.Label();
            this.ilFinish = new System.Windows.Forms.ImageList(this.components);
            this.btnFinish = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_btnBack
            // 
            this.m_btnBack.Location = new System.Drawing.Point(36, 343);
            this.m_btnBack.Name = "m_btnBack";
            this.m_btnBack.Size = new System.Drawing.Size(72, 23);
            this.m_btnBack.TabIndex = 1;
            this.m_btnBack.Text = "&Back";
            this.m_btnBack.Click += new System.EventHandler(this.OnBackButtonClick);
            this.m_btnBack.EnabledChanged += new System.EventHandler(this.m_btnBack_EnabledChanged);
            // 
            // m_btnNext
            // 
            this.m_btnNext.Location = new System.Drawing.Point(146, 346);
            this.m_btnNext.Name = "m_btnNext";
            this.m_btnNext.Size = new System.Drawing.Size(75, 23);
            this.m_btnNext.TabIndex = 1;
            this.m_btnNext.Text = "&Next";
            this.m_btnNext.VisibleChanged += new System.EventHandler(this.m_btnNext_VisibleChanged);
            this.m_btnNext.Click += new System.EventHandler(this.OnNextButtonClick);
            this.m_btnNext.EnabledChanged += new System.EventHandler(this.m_btnNext_EnabledChanged);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Location = new System.Drawing.Point(259, 418);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(39, 23);
            this.m_btnCancel.TabIndex = 1;
            this.m_btnCancel.Text = "&Cancel";
            this.m_btnCancel.Click += new System.EventHandler(this.OnCancelButtonClick);
            this.m_btnCancel.EnabledChanged += new System.EventHandler(this.m_btnCancel_EnabledChanged);
            // 
            // m_btnApply
            // 
            this.m_btnApply.Location = new System.Drawing.Point(321, 354);
            this.m_btnApply.Name = "m_btnApply";
            this.m_btnApply.Size = new System.Drawing.Size(44, 23);
            this.m_btnApply.TabIndex = 1;
            this.m_btnApply.Text = "&Apply";
            this.m_btnApply.VisibleChanged += new System.EventHandler(this.m_btnApply_VisibleChanged);
            this.m_btnApply.Click += new System.EventHandler(this.OnFinishButtonClick);
            this.m_btnApply.EnabledChanged += new System.EventHandler(this.m_btnApply_EnabledChanged);
            // 
            // ilBack
            // 
            this.ilBack.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.ilBack.ImageSize = new System.Drawing.Size(128, 43);
            this.ilBack.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btnBack
            // 
            this.btnBack.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(0)))), ((int)(((byte)(11)))));
            this.btnBack.ImageList = this.ilBack;
            this.btnBack.Location = new System.Drawing.Point(9, 343);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(128, 43);
            this.btnBack.TabIndex = 3;
            this.btnBack.MouseLeave += new System.EventHandler(this.btnBack_MouseLeave);
            this.btnBack.Click += new System.EventHandler(this.OnBackButtonClick);
            this.btnBack.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnBack_MouseDown);
            this.btnBack.MouseEnter += new System.EventHandler(this.btnBack_MouseEnter);
            // 
            // ilNext
            // 
            this.ilNext.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.ilNext.ImageSize = new System.Drawing.Size(128, 43);
            this.ilNext.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btnNext
            // 
            this.btnNext.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(0)))), ((int)(((byte)(11)))));
            this.btnNext.ImageList = this.ilNext;
            this.btnNext.Location = new System.Drawing.Point(143, 343);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(128, 43);
            this.btnNext.TabIndex = 4;
            this.btnNext.MouseLeave += new System.EventHandler(this.btnNext_MouseLeave);
            this.btnNext.Click += new System.EventHandler(this.OnNextButtonClick);
            this.btnNext.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnNext_MouseDown);
            this.btnNext.MouseEnter += new System.EventHandler(this.btnNext_MouseEnter);
            this.btnNext.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnNext_MouseUp);
            // 
            // ilCancel
            // 
            this.ilCancel.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilCancel.ImageStream")));
            this.ilCancel.TransparentColor = System.Drawing.Color.Transparent;
            this.ilCancel.Images.SetKeyName(0, "Cancel.png");
            this.ilCancel.Images.SetKeyName(1, "Cancel_on.png");
            this.ilCancel.Images.SetKeyName(2, "Cancel_disable.png");
            this.ilCancel.Images.SetKeyName(3, "Cancel_down.png");
            // 
            // btnCancel
            // 
            this.btnCancel.ImageIndex = 0;
            this.btnCancel.ImageList = this.ilCancel;
            this.btnCancel.Location = new System.Drawing.Point(244, 418);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(68, 25);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.MouseLeave += new System.EventHandler(this.btnCancel_MouseLeave);
            this.btnCancel.Click += new System.EventHandler(this.OnCancelButtonClick);
            this.btnCancel.MouseEnter += new System.EventHandler(this.btnCancel_MouseEnter);
            // 
            // ilFinish
            // 
            this.ilFinish.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.ilFinish.ImageSize = new System.Drawing.Size(128, 43);
            this.ilFinish.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btnFinish
            // 
            this.btnFinish.ImageList = this.ilFinish;
            this.btnFinish.Location = new System.Drawing.Point(277, 343);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.Size = new System.Drawing.Size(128, 43);
            this.btnFinish.TabIndex = 6;
            this.btnFinish.MouseLeave += new System.EventHandler(this.btnFinish_MouseLeave);
            this.btnFinish.Click += new System.EventHandler(this.OnFinishButtonClick);
            this.btnFinish.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnFinish_MouseDown);
            this.btnFinish.MouseEnter += new System.EventHandler(this.btnFinish_MouseEnter);
            // 
            // SmWizardForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(0)))), ((int)(((byte)(11)))));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(524, 452);
            this.ControlBox = false;
            this.Controls.Add(this.btnFinish);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.m_btnBack);
            this.Controls.Add(this.m_btnNext);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnApply);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SmWizardForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(0)))), ((int)(((byte)(11)))));
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// The current page can veto leaving through OnKillActive and the target can veto entry
		/// through OnSetActive. m_index and visibility change only when both agree, so a veto
		/// leaves the old page on screen. An out-of-range index is ignored.
		/// </summary>
		private void ActivatePage(int Index)
		{
			//Index is invalid number
			if( Index < 0 || Index >= m_listPages.Count )
			{
				return;
			}

			//Current page must allow leaving
			SmWizardPage pagePrevious = null;
			// On the first call from OnLoad, m_index is -1, so no page is asked to leave.
			if( m_index != -1 )
			{
				pagePrevious = ((SmWizardPage) m_listPages[m_index]);
				if( ! pagePrevious.OnKillActive() )
				{
					return;
				}
			}

			SmWizardPage pageShow = (SmWizardPage) m_listPages[Index];
			if( ! pageShow.OnSetActive() )
			{
				return;
			}
			//Index can be done
			m_index = Index;

			//Old Page
			if( pagePrevious != null )
			{
				pagePrevious.Visible = false;
			}

			//New Page
			pageShow.Visible = true;
			pageShow.Focus();
		}

        /// <summary>
        /// Any SmWizardPage added to Controls is placed at the origin and sized to the form's outer
        /// Width and Height, so the order of Controls.Add calls sets the page order. Other controls
        /// pass through untouched.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded (e);

			//Added pages are hidden, positioned and registered
			SmWizardPage _page = e.Control as SmWizardPage;
			if( _page != null )
			{
				_page.Visible = false;
				_page.Location = new Point(0, 0);
				_page.Size = new Size(Width, Height);
				m_listPages.Add(_page );

				//First Page
				if( m_index == -1 )
				{
					// Gives the first added page a valid index before load; OnLoad sets it back to
					// -1 so page 0 is shown without a leave check.
					m_index = 0;
				}
			}
		}

		/// <summary>
		/// Images are loaded before the first page is shown. With no pages m_index stays -1, and
		/// the Back, Next and Finish handlers return early.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
            SetImageList();
			if( m_listPages.Count > 0 )
			{
				//First Page display
				m_index = -1;
				ActivatePage( 0 );
			}
		}

		/// <summary>
		/// Each change fires the button's EnabledChanged handler, which moves its overlay label to
		/// the normal or disabled image.
		/// </summary>
		public void DisableAllButtons()
		{
			m_btnApply.Enabled  = false;
			m_btnBack  .Enabled = false;
			m_btnCancel.Enabled = false;
			m_btnNext  .Enabled = false;
		}

		public void EnableAllButtons()
		{
			m_btnApply.Enabled  = true;
			m_btnBack  .Enabled = true;
			m_btnCancel.Enabled = true;
			m_btnNext  .Enabled = true;
		}

		//Button for wizard, to its condition
		public void SetWizardButtons(WizardButton flags)
		{
			// Example: Back | Finish enables Back, disables and hides Next, and shows an enabled
			// Apply. Back | DisabledFinish differs only in Apply being disabled. Flags of 0
			// disable Back and Next and leave Next visible.
			m_btnBack  .Enabled  = ((flags & WizardButton.Back)   == WizardButton.Back  );
			m_btnNext  .Enabled  = ((flags & WizardButton.Next)   == WizardButton.Next  );
			m_btnNext  .Visible  = ((flags & WizardButton.Finish) == 0 && (flags & WizardButton.DisabledFinish) == 0 );
			m_btnApply .Enabled  = ((flags & WizardButton.DisabledFinish) == 0 );
			m_btnApply .Visible  = ((flags & WizardButton.Finish) == WizardButton.Finish || (flags & WizardButton.DisabledFinish) == WizardButton.DisabledFinish );

			// Enter goes to whichever of Apply or Next is showing.
			AcceptButton = ( m_btnApply.Visible ) ? (IButtonControl) m_btnApply : (IButtonControl) m_btnNext;
		}

        /// <summary>
        /// Shared by the Back button and its label; the Enabled check matters because the label
        /// still raises Click while the button is disabled.
        /// </summary>
        public void OnBackButtonClick(object sender, EventArgs e)
        {
            if (m_btnBack.Enabled)
            {
                if (m_index < 0) return;
                // NextPage moves one page back, with no move from the first page. Any other string
                // activates the page whose Name matches, and an unmatched name does nothing.
                string strName = ((SmWizardPage)m_listPages[m_index]).OnBack();
                if (strName == NextPage)
                {
                    if (m_index > 0)
                    {
                        ActivatePage(m_index - 1);
                    }
                }
                else
                {
                    // Pages sharing a Name are each activated in list order, so the last one whose
                    // activation succeeds stays shown.
                    foreach (SmWizardPage pageTemp in m_listPages)
                    {
                        if (pageTemp.Name == strName)
                        {
                            ActivatePage(m_listPages.IndexOf(pageTemp));
                        }
                    }
                }

            }
        }
        public void OnNextButtonClick(object sender, EventArgs e)
        {
            if (m_btnNext.Enabled)
            {
                if (m_index < 0) return;
                // Works like Back: NextPage moves one page forward, with no move from the last
                // page, otherwise the named page is activated.
                string strName = ((SmWizardPage)m_listPages[m_index]).OnNext();
                if (strName == NextPage)
                {
                    if (m_index < m_listPages.Count - 1)
                    {
                        ActivatePage(m_index + 1);
                    }
                }
                else
                {
                    foreach (SmWizardPage pageTemp in m_listPages)
                    {
                        if (pageTemp.Name == strName)
                        {
                            ActivatePage(m_listPages.IndexOf(pageTemp));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Virtual, so a subclass can replace it; the base version sets DialogResult.Cancel and
        /// closes the form.
        /// </summary>
        public virtual void OnCancelButtonClick(object sender, EventArgs e)
        {
			if( m_btnCancel.Enabled )
			{
				DialogResult = DialogResult.Cancel;
				Close();
			}
		}

		/// <summary>
		/// The current page must accept both OnFinish and OnKillActive before DialogResult becomes
		/// OK; either refusal leaves the wizard on the same page.
		/// </summary>
		public void OnFinishButtonClick(object sender, EventArgs e)
		{
			if( m_btnApply.Enabled )
			{
				if( m_index < 0 )
				{
					return;
				}

				SmWizardPage _page = (SmWizardPage) m_listPages[m_index];
				if( _page.OnFinish() )
				{
					if( _page.OnKillActive() )
					{
						//You end
						DialogResult = DialogResult.OK;
					}
				}
			}
		}
        #region button event
        /// <summary>
        /// Hover and leave pick the label image from the real button's state: 1 on enter and 0 on
        /// leave when enabled, 2 when disabled.
        /// </summary>
        private void btnCancel_MouseEnter(object sender, EventArgs e)
        {
            if (m_btnCancel.Enabled)
                btnCancel.ImageIndex = 1;
            else
                btnCancel.ImageIndex = 2;

        }

        private void btnCancel_MouseLeave(object sender, EventArgs e)
        {
            if (m_btnCancel.Enabled)
                btnCancel.ImageIndex = 0;
            else
                btnCancel.ImageIndex = 2;
        }

        private void btnNext_MouseLeave(object sender, EventArgs e)
        {
            if (m_btnNext.Enabled)
                btnNext.ImageIndex = 0;
            else
                btnNext.ImageIndex = 2;

        }

        private void btnNext_MouseEnter(object sender, EventArgs e)
        {
            if (m_btnNext.Enabled)
                btnNext.ImageIndex = 1;
            else
                btnNext.ImageIndex = 2;
        }

        private void btnBack_MouseEnter(object sender, EventArgs e)
        {
            if (m_btnBack.Enabled)
                btnBack.ImageIndex = 1;
            else
                btnBack.ImageIndex = 2;
        }

        private void btnBack_MouseLeave(object sender, EventArgs e)
        {
            if (m_btnBack.Enabled)
                btnBack.ImageIndex = 0;
            else
                btnBack.ImageIndex = 2;
        }

        /// <summary>
        /// The finish label changes image only while Apply is visible; while hidden its image stays
        /// as it was.
        /// </summary>
        private void btnFinish_MouseLeave(object sender, EventArgs e)
        {
            if (m_btnApply.Enabled && m_btnApply.Visible)
                btnFinish.ImageIndex = 0;
            else if(!m_btnApply.Enabled && m_btnApply.Visible)
                btnFinish.ImageIndex = 2;
        }

        private void btnFinish_MouseEnter(object sender, EventArgs e)
        {
            if (m_btnApply.Enabled && m_btnApply.Visible)
                btnFinish.ImageIndex = 1;
            else if (!m_btnApply.Enabled && m_btnApply.Visible)
                btnFinish.ImageIndex = 2;
        }

        /// <summary>
        /// Showing or hiding the real button carries over to its label, so the label follows
        /// SetWizardButtons.
        /// </summary>
        private void m_btnApply_VisibleChanged(object sender, EventArgs e)
        {
            btnFinish.Visible = m_btnApply.Visible;
        }

        private void m_btnNext_VisibleChanged(object sender, EventArgs e)
        {
            btnNext.Visible = m_btnNext.Visible;
        }

        /// <summary>
        /// An enable change resets the label to its normal or disabled image, even while the cursor
        /// is over it.
        /// </summary>
        private void m_btnApply_EnabledChanged(object sender, EventArgs e)
        {
            if (m_btnApply.Enabled == true)
                btnFinish.ImageIndex = 0;
            else if (m_btnApply.Enabled == false)
                btnFinish.ImageIndex = 2;
        }

        private void m_btnBack_EnabledChanged(object sender, EventArgs e)
        {
            if (m_btnBack.Enabled == true)
                btnBack.ImageIndex = 0;
            else
                btnBack.ImageIndex = 2;
        }

        private void m_btnCancel_EnabledChanged(object sender, EventArgs e)
        {
            if (m_btnCancel.Enabled == true)
                btnCancel.ImageIndex = 0;
            else
                btnCancel.ImageIndex = 2;
        }

        private void m_btnNext_EnabledChanged(object sender, EventArgs e)
        {
            if (m_btnNext.Enabled == true)
                btnNext.ImageIndex = 0;
            else
                btnNext.ImageIndex = 2;
        }
       
        /// <summary>
        /// Shows the pressed image while enabled; the matching MouseUp then picks the hover or
        /// normal image.
        /// </summary>
        private void btnNext_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_btnNext.Enabled)
                btnNext.ImageIndex = 3;
            else
                btnNext.ImageIndex = 2;
        }

        private void btnNext_MouseUp(object sender, MouseEventArgs e)
        {
            if (m_btnNext.Enabled)
            {
                int intX, intY;
                // Cursor position in the form's client area. Example: client area at (100,50) and
                // cursor at (250,400) give (150,350). That point is inside btnNext at (143,343)
                // with size 128x43.
                Point client = PointToClient(Cursor.Position);
                intX = client.X;
                intY = client.Y;

                // Edges count as inside, so a release exactly on the right or bottom edge still
                // shows the hover image.
                if (((Label)sender).Location.X <= intX && ((Label)sender).Location.X + ((Label)sender).Width >= intX && ((Label)sender).Location.Y <= intY && ((Label)sender).Location.Y + ((Label)sender).Height >= intY)
                    btnNext.ImageIndex = 1;
                else
                    btnNext.ImageIndex = 0;
            }
            else
                btnNext.ImageIndex = 2;
        }

        private void btnFinish_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_btnApply.Enabled && m_btnApply.Visible)
                btnFinish.ImageIndex = 3;
            else if (!m_btnApply.Enabled && m_btnApply.Visible)
                btnFinish.ImageIndex = 2;
        }

        private void btnBack_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_btnBack.Enabled)
                btnBack.ImageIndex = 3;
            else
                btnBack.ImageIndex = 2;
        }
        #endregion button event

        /// <summary>
        /// Fills the Back, Next and Finish lists in normal, hover, disabled, pressed order, which
        /// is the order the mouse handlers index by. The Cancel list comes from the resource stream
        /// instead. Each call appends four more images per list.
        /// </summary>
        public void SetImageList()
        {
            
            ilBack.Images.Add(SmWizard.Properties.Resources.Again);
            ilBack.Images.Add(SmWizard.Properties.Resources.Again_on);
            ilBack.Images.Add(SmWizard.Properties.Resources.Again_disable);
            ilBack.Images.Add(SmWizard.Properties.Resources.Again_down);

            ilNext.Images.Add(SmWizard.Properties.Resources.Next);
            ilNext.Images.Add(SmWizard.Properties.Resources.Next_on);
            ilNext.Images.Add(SmWizard.Properties.Resources.Next_disable);
            ilNext.Images.Add(SmWizard.Properties.Resources.Next_down);
           
            ilFinish.Images.Add(SmWizard.Properties.Resources.Finish);
            ilFinish.Images.Add(SmWizard.Properties.Resources.Finish_on);
            ilFinish.Images.Add(SmWizard.Properties.Resources.Finish_disable);
            ilFinish.Images.Add(SmWizard.Properties.Resources.Finish_down);
            
            
            btnBack.ImageList = ilBack;
            btnNext.ImageList = ilNext;
            btnFinish.ImageList = ilFinish;
        }
    }
}
