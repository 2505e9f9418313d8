using System.Windows.Forms;

namespace ZALNEZO
{
	/// <summary>
	/// Advanced settings menu form.
	/// </summary>
	public class AdvancedSettingsForm : System.Windows.Forms.Form
	{
		public AdvancedSettingsForm(System.Windows.Forms.Form parent)
		{
			// issue 9
		}
	}
}
