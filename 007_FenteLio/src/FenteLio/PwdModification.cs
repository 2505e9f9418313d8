using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FenteLio
{
	/// <summary>
	/// Asks for a new password when the account has none (LogonUser error 1327). PasswordChanged
	/// is true once the same non-empty password is typed twice, OK is pressed and the account's
	/// password is changed to it; UserPassword then holds it.
	/// </summary>
	public class PwdModification : Form
	{
		private TextBox m_NewPassword = new TextBox();
		private TextBox m_ConfirmPassword = new TextBox();
		private bool m_PasswordChanged;

		[DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
		static extern int NetUserChangePassword(string domainName, string userName, string oldPassword, string newPassword);

		public PwdModification()
		{
			Text = "New Password";
			ClientSize = new Size(300, 130);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			Label label = new Label();
			label.Text = "Your account has no password.\nPlease type a new password twice.";
			label.SetBounds(10, 8, 280, 32);
			m_NewPassword.SetBounds(10, 44, 280, 21);
			m_ConfirmPassword.SetBounds(10, 70, 280, 21);
			m_NewPassword.PasswordChar = m_ConfirmPassword.PasswordChar = '*';
			Button ok = new Button();
			ok.Text = "OK";
			ok.SetBounds(134, 100, 75, 23);
			ok.Click += new EventHandler(OK_Click);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.SetBounds(215, 100, 75, 23);
			// Cancel closes through DialogResult alone, so PasswordChanged stays false.
			cancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { label, m_NewPassword, m_ConfirmPassword, ok, cancel });
			// Enter runs OK_Click and Esc cancels.
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public bool PasswordChanged
		{
			get { return m_PasswordChanged; }
		}

		public string UserPassword
		{
			// This holds the typed text even when the change failed, so check PasswordChanged
			// first.
			get { return m_NewPassword.Text; }
		}

		private void OK_Click(object sender, EventArgs e)
		{
			if (m_NewPassword.Text.Length == 0 || m_NewPassword.Text != m_ConfirmPassword.Text)
			{
				MessageBox.Show("The two passwords must be the same and not empty.");
				return;
			}
			// The old password is "", the empty password that error 1327 stands for. Any non-zero
			// result keeps the dialog open for another try.
			if (NetUserChangePassword(null, Environment.UserName, "", m_NewPassword.Text) != 0)
			{
				MessageBox.Show("The password could not be changed.");
				return;
			}
			m_PasswordChanged = true;
			// Setting DialogResult closes the modal dialog.
			DialogResult = DialogResult.OK;
		}
	}
}
