using System;
using System.Windows.Forms;

using ADODB;
using DBCommonTools;

namespace SmartFaceLog
{
	/// <summary>
	/// The events recorded in table EventLog of the service database, newest first.
	/// </summary>
	public class EventLogForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listEvents;
		private System.Windows.Forms.ColumnHeader columnEventTime;
		private System.Windows.Forms.ColumnHeader columnEventStatus;
		private System.Windows.Forms.ColumnHeader columnVerificationStatus;
		private System.Windows.Forms.ColumnHeader columnUserName;
		private System.Windows.Forms.ColumnHeader columnImageFile;
		/// <summary>
		/// 필수 디자이너 변수입니다.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public EventLogForm()
		{
			//
			// Windows Form 디자이너 지원에 필요합니다.
			//
			InitializeComponent();
		}

		/// <summary>
		/// 사용중인 모든 리소스를 정리합니다.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form 디자이너에서 생성한 코드
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다. 
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
            this.listEvents = new System.Windows.Forms.ListView();
            this.columnEventTime = new System.Windows.Forms.ColumnHeader();
            this.columnEventStatus = new System.Windows.Forms.ColumnHeader();
            this.columnVerificationStatus = new System.Windows.Forms.ColumnHeader();
            this.columnUserName = new System.Windows.Forms.ColumnHeader();
            this.columnImageFile = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listEvents
            // 
            this.listEvents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnEventTime,
            this.columnEventStatus,
            this.columnVerificationStatus,
            this.columnUserName,
            this.columnImageFile});
            this.listEvents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listEvents.FullRowSelect = true;
            this.listEvents.Location = new System.Drawing.Point(0, 0);
            this.listEvents.Name = "listEvents";
            this.listEvents.Size = new System.Drawing.Size(624, 321);
            this.listEvents.TabIndex = 0;
            this.listEvents.View = System.Windows.Forms.View.Details;
            // 
            // columnEventTime
            // 
            this.columnEventTime.Text = "Time";
            this.columnEventTime.Width = 140;
            // 
            // columnEventStatus
            // 
            this.columnEventStatus.Text = "Event";
            this.columnEventStatus.Width = 60;
            // 
            // columnVerificationStatus
            // 
            this.columnVerificationStatus.Text = "Verification";
            this.columnVerificationStatus.Width = 120;
            // 
            // columnUserName
            // 
            this.columnUserName.Text = "User";
            this.columnUserName.Width = 100;
            // 
            // columnImageFile
            // 
            this.columnImageFile.Text = "Image";
            this.columnImageFile.Width = 200;
            // 
            // EventLogForm
            // 
            this.ClientSize = new System.Drawing.Size(624, 321);
            this.Controls.Add(this.listEvents);
            this.Name = "EventLogForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Entrance Guard - Event Log";
            this.Load += new System.EventHandler(this.EventLogForm_Load);
            this.ResumeLayout(false);

		}
        #endregion

        private void EventLogForm_Load(object sender, System.EventArgs e)
        {
            Recordset recSet = null;

            // ID grows with each row written, so the newest event comes first.
            if (!DBCommon.GetRecordsetOfSQL(out recSet, "SELECT EventTime, EventStatus, VerificationStatus, UserName, ImageFile FROM EventLog ORDER BY ID DESC"))
                return;

            // If the query fails, the list stays empty; each row fills the cells in the order of
            // the column headers.
            while (!recSet.EOF)
            {
                // Convert.ToString turns a DBNull field into an empty cell instead of throwing.
                ListViewItem item = new ListViewItem(Convert.ToString(recSet.Fields["EventTime"].Value));
                item.SubItems.Add(Convert.ToString(recSet.Fields["EventStatus"].Value));
                item.SubItems.Add(Convert.ToString(recSet.Fields["VerificationStatus"].Value));
                item.SubItems.Add(Convert.ToString(recSet.Fields["UserName"].Value));
                item.SubItems.Add(Convert.ToString(recSet.Fields["ImageFile"].Value));
                listEvents.Items.Add(item);
                // Without MoveNext the loop would never reach EOF.
                recSet.MoveNext();
            }
            recSet.Close();
        }
    }
}
