using System;
using System.Windows.Forms;
using ADODB;

namespace FenteLio
{
	/// <summary>
	/// The enrolment wizard: logon, capture and training, verification, apply. The pages keep
	/// what they share in these fields.
	/// </summary>
	public class TrainingWizard : SMWizard.SmWizardForm
	{
		public string m_UserName;
		public string m_Domain;
		public string m_UserIdentity;
		public string m_ImageDirectoryName;
		public int m_SmartFaceAccountsPK;
		public string m_SecurityPasswordHash;
		public bool m_bHadCreateDirectory;
		public MyInitialThread m_MyInitialThread;

		public TrainingWizard()
		{
			Controls.Add(new Page1Logon());
			Controls.Add(new Page2Train());
			Controls.Add(new Page3Verify());
			Controls.Add(new Page5Apply());
			m_MyInitialThread = new MyInitialThread();
		}

		/// <summary>
		/// Next waits for the camera set-up: Page1Logon's timer enables it, unless the camera gave its
		/// first frame while the first page's new-password dialog was open.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			m_btnNext.Enabled = MyInitialThread.m_Initial;
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new TrainingWizard());
		}

		/// <summary>
		/// Finds the user's account record, creating it first when there is none, and returns its
		/// identity, image folder name and key.
		/// </summary>
		public static bool CreateUserInformationInDatabase(ref string userIdentity, ref string imageDirectoryName,
			ref int smartFaceAccountsPK, string userName, string password, string domain)
		{
			string sql = "SELECT PK, UserIdentity, ImageDirectoryName FROM SmartFaceAccounts WHERE UserName = ? AND Domain = ?";
			Recordset recSet;
			if (!DBCommonTools.DBCommon.GetRecordsetOfSQL(out recSet, sql, userName, domain))
				return false;
			if (recSet.EOF && !(DBCommonTools.DBCommon.ExecuteSQL("INSERT INTO SmartFaceAccounts (UserIdentity, UserName, Domain, ImageDirectoryName) VALUES (?, ?, ?, ?)",
					domain + "\\" + userName, userName, domain, userName)
				&& DBCommonTools.DBCommon.GetRecordsetOfSQL(out recSet, sql, userName, domain) && !recSet.EOF))
				return false;

			smartFaceAccountsPK = Convert.ToInt32(recSet.Fields["PK"].Value);
			userIdentity = recSet.Fields["UserIdentity"].Value.ToString();
			imageDirectoryName = recSet.Fields["ImageDirectoryName"].Value.ToString();
			return true;
		}

		public static bool GetImageDirectoryNameByUserIdentity(string userIdentity, ref string imageDirectoryName)
		{
			Recordset recSet;
			if (!DBCommonTools.DBCommon.GetRecordsetOfSQL(out recSet, "SELECT ImageDirectoryName FROM SmartFaceAccounts WHERE UserIdentity = ?", userIdentity)
				|| recSet.EOF)
				return false;
			imageDirectoryName = recSet.Fields["ImageDirectoryName"].Value.ToString();
			return true;
		}

		public static bool SaveSecurityPasswordHashToDatabase(string userIdentity, string securityPasswordHash)
		{
			return DBCommonTools.DBCommon.ExecuteSQL("UPDATE SmartFaceAccounts SET SecurityPasswordHash = ? WHERE UserIdentity = ?",
				securityPasswordHash, userIdentity);
		}
	}
}
