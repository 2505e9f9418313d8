using System.Windows.Forms;

namespace ZALNEZO
{
	/// <summary>
	/// Advanced settings menu form.
	/// </summary>
	public class AdvancedSettingsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Form m_Parent;

		/// <summary>
		/// A plain window holding the advanced-feature panel, whose Back closes it. The parent
		/// window is kept so it can be shown again when this form closes.
		/// </summary>
		public AdvancedSettingsForm(System.Windows.Forms.Form parent)
		{
			LogOnAdvanceFeature features = new LogOnAdvanceFeature();

			m_Parent = parent;
			this.Text = parent.Text;
			this.Icon = parent.Icon;
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ClientSize = features.Size;
			this.Controls.Add(features);
			this.ControlRemoved += delegate { this.Close(); };
			this.FormClosing += new FormClosingEventHandler(this.AdvancedSettingsForm_FormClosing);
		}

		private void AdvancedSettingsForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The parent window is shown again only when the program is not exiting.
			if (Module1.g_IsExit == 0)
			{
				m_Parent.Show();
			}
		}
	}
}
