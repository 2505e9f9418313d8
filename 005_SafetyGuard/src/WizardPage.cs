using System.Windows.Forms;

namespace Smart.Windows.Page
{
    /// <summary>
    /// The base of the SafetyGuard pages: a UserControl that a host window adds as a page.
    /// The pages override Dispose(bool), which UserControl keeps virtual.
    /// </summary>
    public class WizardPage : UserControl
    {
    }
}
