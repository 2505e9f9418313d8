/*
 * Base control for one wizard page. SmWizardForm calls its virtual hooks to learn whether the page
 * may be entered or left, where Back and Next go, and whether Finish is accepted; the defaults
 * allow every step and ask for the neighbouring page.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace SMWizard
{
	public class SmWizardPage : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SmWizardPage()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
            this.SuspendLayout();
			// 
			// SmWizardPage
			// 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(0)))), ((int)(((byte)(11)))));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Name = "SmWizardPage";
            this.Size = new System.Drawing.Size(560, 288);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// A cast of Parent: null before the page is added, and throws if the parent is not an
		/// SmWizardForm.
		/// </summary>
		protected SmWizardForm SmWizard
		{
			get
			{ 
				return (SmWizardForm) base.Parent;
			}
		}

		/// <summary>
		/// Runs Validate, so failed validation of the focused control keeps the page shown.
		/// </summary>
		protected internal virtual bool OnKillActive() 
		{
			return Validate();
		}
		protected internal virtual bool OnSetActive() 
		{
			return true;
		}
        protected internal virtual string OnBack()
        {
            return SmWizardForm.NextPage;
        }
		protected internal virtual bool OnFinish() 
		{
			return true;
		}
        protected internal virtual string OnNext()
        {
            return SmWizardForm.NextPage;
        }

    }
}
