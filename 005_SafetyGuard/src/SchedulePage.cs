/*
 * Keeps a list of recording schedules, each a date and time with a sensitivity and a limit, shown
 * in ScheduleList and stored in the XML file at _xmlFile. On load, every stored schedule is read
 * and rendered as a row. Adding checks that the chosen time is still in the future and not already
 * listed, then writes it to the XML file and appends a row. Deleting removes the selected rows and
 * the XML node whose Date text matches. The radio buttons and the track bar keep the sensitivity
 * and limit fields up to date, and these fields are copied into the new RecordSchedule when a
 * schedule is added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using System.IO;

namespace SafetyGuard
{
    public partial class SchedulePage : Smart.Windows.Page.WizardPage
    {
        /// <summary>
        /// Path shared by the read, add and remove methods; each of them opens the file again on
        /// its own XML instance.
        /// </summary>
        private string _xmlFile = MediaFile.SaveFolder + @"\Schedule.XML";

        /// <summary>
        /// 0 is Normal and 1 is High; AddScheduleToList uses this value as an index into its
        /// two-entry name table.
        /// </summary>
        int _sensitiveValue = 0;
        int _limitConditionValue = 0;        
        /// <summary>
        /// The suffix tables are indexed by (int) of this mode, so the enum's numeric values must
        /// stay within 0..2.
        /// </summary>
        LimitMode _limitMode = LimitMode.None;
        /// <summary>
        /// Holds the schedule most recently added; AddListButton_Click overwrites it through an out
        /// parameter.
        /// </summary>
        RecordSchedule _schedlue = new RecordSchedule();

        public SchedulePage()
        {            
            InitializeComponent();
            // Fills _resourceManager, which AddListButton_Click uses for its localized warning
            // messages.
            General.MultiLanguage.GetResource(ref _resourceManager);
        }
        /// <summary>
        /// Shared by HourBox and MinBox. If the typed text is empty, longer than two characters,
        /// not a number or out of range, it is replaced with the box's default. For example, typing
        /// "75" in MinBox resets it to "00", "7" is kept, and "ab" raises FormatException and also
        /// resets it.
        /// </summary>
        private void TimeBox_TextUpdate(object sender, EventArgs e)
        {
            string baseString = "00";
            int maxString = 23;
            int minTime = 0;

            ComboBox combobox = (ComboBox)sender; 

            // The box is identified by its Name, so renaming HourBox would give it the minute
            // rules.
            if (combobox.Name == "HourBox")
            {
                baseString = "01";
                maxString = 23;
                minTime = 0;
            }
            else
            {              
                baseString = "00";
                maxString = 59;
                minTime = 0;
            }

            try
            {
                // The length check runs before parsing, so at most two characters are parsed and
                // the number cannot overflow; "-1" parses, falls below minTime and is reset.
                if (combobox.Text.Length <= 0 || combobox.Text.Length > 2)
                    combobox.Text = baseString;
                
                else
                {
                    int value = Convert.ToInt32(combobox.Text, 10);
                    if (value < minTime || value > maxString)
                        combobox.Text = baseString;
                }                
            }
            catch(FormatException)
            {
                combobox.Text = baseString;                
            }
        }
        private void SensNormalRadio_CheckedChanged(object sender, EventArgs e)
        {
            _sensitiveValue = 0;
            
        }
        private void SensHighRadio_CheckedChanged(object sender, EventArgs e)
        {

            _sensitiveValue = 1;
        }
        /// <summary>
        /// Changes the track bar's range, enabled state and value, records the limit mode and
        /// value, and refreshes LimitLabel. The range is set before Value because TrackBar rejects
        /// a value outside its current Minimum..Maximum.
        /// </summary>
        private void SetLimitToRecoringArgument(int barValue, int barMinValue, int barMaxValue
                                                , bool barEnabled, LimitMode currentLimitMode)
        {
            string[] timeString = { " ", " Min", " Mb"};
            
            ConditionBar.Maximum = barMaxValue;
            ConditionBar.Minimum = barMinValue;
            ConditionBar.Enabled = barEnabled;
            ConditionBar.Value = barValue;

            _limitMode = currentLimitMode;
            _limitConditionValue = ConditionBar.Value;

            // With no limit, the label shows only the blank suffix and no number.
            if (currentLimitMode == LimitMode.None)
                LimitLabel.Text = timeString[(int)currentLimitMode];
            else
                LimitLabel.Text = ConditionBar.Value + timeString[(int)currentLimitMode];
        }
        private void RecTimeRadio_CheckedChanged(object sender, EventArgs e)
        {
            // The time limit ranges from 1 to 1000 minutes and starts at 1.
            SetLimitToRecoringArgument(1, 1, 1000, true, LimitMode.Time);
        }         
        private void RecSpaceRadio_CheckedChanged(object sender, EventArgs e)
        {
            DriveInfo di = new DriveInfo(Application.StartupPath);
            // The maximum is the free space, in MiB, on the drive holding the startup path, minus
            // 100. With 5,000 MiB free it is 4,900, which is then capped at 1000; with 600 MiB
            // free it is 500.
            int limits = (int)((di.AvailableFreeSpace / 1024 / 1024) - 100);

            if (limits > 1000)
                limits = 1000;
            
            SetLimitToRecoringArgument(1, 1, limits, true, LimitMode.Space);            
        }
        private void RecNoneRadio_CheckedChanged(object sender, EventArgs e)
        {
            SetLimitToRecoringArgument(0, 0, 0, false, LimitMode.None);
        }
        /// <summary>
        /// Keeps the label and _limitConditionValue in step while the user drags the bar.
        /// </summary>
        private void ConditionBar_Scroll(object sender, EventArgs e)
        {
            string[] timeString = { " ", " Min", " Mb" };

            LimitLabel.Text = ConditionBar.Value.ToString() + timeString[(int)_limitMode];
            _limitConditionValue = ConditionBar.Value;
        }
        private bool IsPassedSchedule()
        {
            bool isPassed = false;           

            // The date is taken from the picker's display text plus the raw hour and minute text,
            // and parsed with the current culture; a string that cannot be parsed throws
            // FormatException.
            string date = string.Format("{0} {1}:{2}", ScheduleDatePicker.Text, HourBox.Text, MinBox.Text);
            DateTime targetTime = Convert.ToDateTime(date);
            
            if(targetTime < DateTime.Now)
            {
                isPassed = true;
            }

            return isPassed;
        }
        /// <summary>
        /// A schedule counts as a duplicate when a row's parsed date column equals the picker date
        /// and its time column equals the zero-padded "HH:mm" text. Padding makes an hour typed as
        /// "7" match the "07" that AddScheduleToList writes.
        /// </summary>
        private bool IsExistedSchedule()
        {
            bool isExisted = false;           

            foreach (ListViewItem listItem in ScheduleList.Items)
            {
                DateTime itemDate = Convert.ToDateTime(listItem.Text);
                DateTime scheduleDate = Convert.ToDateTime(ScheduleDatePicker.Text);

                if (itemDate == scheduleDate)
                {
                    string itemTime = listItem.SubItems[1].Text;
                    string scheduleTime = string.Format("{0}:{1}", HourBox.Text.PadLeft(2, '0'), MinBox.Text.PadLeft(2, '0'));

                    if (itemTime == scheduleTime)
                        isExisted = true;                    
                }
            }

            return isExisted;
        }
        private void ReadSchedulesFormXML(out Collection<RecordSchedule> scheduleCollenction)
        {
            XML xml = new XML();

            xml.Open(_xmlFile);
            // Fills the collection with every Schedule element under catalog.
            xml.GetComponent(@"/catalog/Schedule[*]", out scheduleCollenction);
        }
        private void AddScheduleToXML(RecordSchedule scheduleItem)
        {
            XML xml = new XML();
            
            // This short date plus TimeOfDay text, for example "<date> 09:30:00", must match the
            // text built in RemoveSchlduleFormXML, or removal by XPath will not find the node.
            string dateString = scheduleItem.Date.ToShortDateString() + " " + scheduleItem.Date.TimeOfDay;
            string scheduleString = "<Schedule>"
                                            + "<Date>" + dateString  + "</Date>"
                                            + "<Sensitive>" + scheduleItem.Sensitive + "</Sensitive>"
                                            + "<LimitMode>" + scheduleItem.LimitMode + "</LimitMode>"
                                            + "<LimitValue>" + scheduleItem.LimitValue + "</LimitValue>"
                                      + "</Schedule>";

            xml.Open(_xmlFile);
            xml.Insert(scheduleString);
        }
        private bool RemoveSchlduleFormXML(DateTime date)
        {
            XML xml = new XML();
            xml.Open(_xmlFile);

            string dateString = date.ToShortDateString() + " " + date.TimeOfDay;
            // Selects the Schedule whose Date child equals the same date text that
            // AddScheduleToXML wrote.
            string removeString = @"/catalog/Schedule[Date='" + dateString + @"']";            
                        
            return xml.Remove(removeString);
        }
        private void LoadSchedulesToList(Collection<RecordSchedule> recordCollecitons)
        {
            foreach (ListViewItem item in ScheduleList.Items)            
                item.Remove();
            
            foreach (RecordSchedule scheduleItem in recordCollecitons)            
                AddScheduleToList(scheduleItem);            
        }
        /// <summary>
        /// Joins the date and time columns into one string and parses it with the current culture
        /// to get back the schedule's moment.
        /// </summary>
        private void GetDateFormList(ListViewItem listItem, out DateTime outDate)
        {
            string listDateString = string.Format("{0} {1}", listItem.SubItems[0].Text, listItem.SubItems[1].Text);
            DateTime scheduledDateTime = new DateTime();
            scheduledDateTime = DateTime.Parse(listDateString);

            outDate = scheduledDateTime;
        }        
        /// <summary>
        /// Renders a schedule as a row: the date as yyyy/MM/dd, the time as HH:mm, the limit as a
        /// value and suffix (for example 30 with Time gives "30 Min", and None gives "None"), and
        /// the sensitivity name.
        /// </summary>
        private void AddScheduleToList(RecordSchedule scheduleItem)
        {
            string[] sLimitMode = { "None", " Min", " Mb" };            

            string dateString = string.Format("{0:D4}/{1:D2}/{2:D2}"
                                        , scheduleItem.Date.Year 
                                        , scheduleItem.Date.Month 
                                        , scheduleItem.Date.Day);

            string timeString = string.Format("{0:D2}:{1:D2}"
                                        , scheduleItem.Date.Hour
                                        , scheduleItem.Date.Minute);

            string[] sensitive = {"Normal", "High"};
            // A Sensitive value outside 0..1 throws IndexOutOfRangeException.
            string sSensitive = sensitive[scheduleItem.Sensitive];
            string sLimitValue;

            if (scheduleItem.LimitMode == LimitMode.None)
                sLimitValue = sLimitMode[(int)scheduleItem.LimitMode];
            else
                sLimitValue = scheduleItem.LimitValue + sLimitMode[(int)scheduleItem.LimitMode];
            
            string[] listItemsString = { dateString, timeString, sLimitValue, sSensitive };
            ScheduleList.Items.Add(new ListViewItem(listItemsString));
        }
        private void AddSettingToSchedule(out RecordSchedule outItem)
        {
            string dateFormat = "{0:D4}/{1:D2}/{2:D2} {3:D2}:{4:D2}";
            // HourBox.Text and MinBox.Text are strings, so D2 does not pad them; an hour of "7"
            // gives "…7:30", which DateTime.Parse still accepts.
            string timeString = string.Format(dateFormat, ScheduleDatePicker.Value.Year, ScheduleDatePicker.Value.Month, ScheduleDatePicker.Value.Day, HourBox.Text, MinBox.Text);
            RecordSchedule scheduleItem = new RecordSchedule();
            
            scheduleItem.Date = DateTime.Parse(timeString);
            scheduleItem.Sensitive = _sensitiveValue;
            scheduleItem.LimitMode = _limitMode;
            // The limit value is read from the bar itself, not from _limitConditionValue.
            scheduleItem.LimitValue = ConditionBar.Value;

            outItem = scheduleItem;            
        }
        /// <summary>
        /// Past and duplicate times are rejected with a localized message. Otherwise the schedule
        /// is built from the controls, saved to the XML file, and then shown in the list.
        /// </summary>
        private void AddListButton_Click(object sender, EventArgs e)
        {
            AddListButton.Image = global::SafetyGuard.Properties.Resources.addtolist_down;

            if (IsPassedSchedule())
            {               
                MessageBox.Show(_resourceManager.GetString("MSG_TIME_PASS"));
            }
            else if (IsExistedSchedule())
            {               
                MessageBox.Show(_resourceManager.GetString("MSG_TIME_EXIST"));
            }
            else
            {
                AddSettingToSchedule(out _schedlue);
                AddScheduleToXML(_schedlue);
                AddScheduleToList(_schedlue);
            }                       
        }
        private void DeleteButton_Click(object sender, EventArgs e)
        {            
            // Each selected row is taken out of the list, then its own date and time columns are
            // parsed to find and remove the matching XML node; the result of the removal is
            // ignored.
            foreach (ListViewItem item in ScheduleList.SelectedItems)
            {   
                item.Remove();        
                DateTime date = new DateTime();                
                
                GetDateFormList(item, out date);
                RemoveSchlduleFormXML(date);
            }
           

        }        
        
        /// <summary>
        /// Rebuilds the list from the XML file each time the page loads.
        /// </summary>
        public void SchedulePage_Load(object sender, EventArgs e)
        {
            Collection<RecordSchedule> loadCollecitons = new System.Collections.ObjectModel.Collection<RecordSchedule>();

            ReadSchedulesFormXML(out loadCollecitons);
            LoadSchedulesToList(loadCollecitons);
        }        
       
        private void ModeBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Marks every key press as handled, so typed characters are discarded.
            e.Handled = true;
        }
        /// <summary>
        /// Hovering or releasing shows the "on" image, pressing shows the "down" image, and leaving
        /// restores the normal image.
        /// </summary>
        private void AddListButton_MouseEnter(object sender, EventArgs e)
        {
            AddListButton.Image = global::SafetyGuard.Properties.Resources.addtolist_on;
        }
        private void AddListButton_MouseLeave(object sender, EventArgs e)
        {
            AddListButton.Image = global::SafetyGuard.Properties.Resources.addtolist;
        }
        private void AddListButton_MouseDown(object sender, MouseEventArgs e)
        {
            AddListButton.Image = global::SafetyGuard.Properties.Resources.addtolist_down;
        }
        private void AddListButton_MouseUp(object sender, MouseEventArgs e)
        {
            AddListButton.Image = global::SafetyGuard.Properties.Resources.addtolist_on;
        }
        /// <summary>
        /// The delete button swaps its images in the same way as the add button.
        /// </summary>
        private void DeleteButton_MouseDown(object sender, MouseEventArgs e)
        {
            DeleteButton.Image = global::SafetyGuard.Properties.Resources.schedule_delete_down;
        }
        private void DeleteButton_MouseEnter(object sender, EventArgs e)
        {

            DeleteButton.Image = global::SafetyGuard.Properties.Resources.schedule_delete_on;
        }
        private void DeleteButton_MouseLeave(object sender, EventArgs e)
        {

            DeleteButton.Image = global::SafetyGuard.Properties.Resources.schedule_delete;
        }
       
        private void DeleteButton_MouseUp(object sender, MouseEventArgs e)
        {
            DeleteButton.Image = global::SafetyGuard.Properties.Resources.schedule_delete_on;
        }                       
    }
}
