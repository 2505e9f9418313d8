using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace SafetyGuard.Tests
{
    public class PageTests
    {
        // A page runs its Load when the form that holds it is shown, as in the control center.
        static Form Host(Control page)
        {
            Form form = new Form();
            form.Controls.Add(page);
            form.Show();
            return form;
        }

        /// <summary>
        /// Searches all nested controls and takes the first match. A missing name throws instead of
        /// returning null.
        /// </summary>
        static T Find<T>(Control page, string name) where T : Control
        {
            return (T)page.Controls.Find(name, true)[0];
        }

        [Fact]
        public void OptionsSavedByUpdateComeBackOnANewPage()
        {
            // Removing the key makes the first page start from defaults. The false argument means
            // a missing key is not an error.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\EntranceGuard\SafetyGuard", false);
            OptionPage page = new OptionPage();
            using (Host(page))
            {
                Find<CheckBox>(page, "TimeMarkCheck").Checked = false;
                Find<CheckBox>(page, "eMailNotifyCheck").Checked = true;
                Find<TextBox>(page, "ReceiverText").Text = "guard@example.com";
                Find<TextBox>(page, "PortText").Text = "587";
                // Update stores the options in the registry. The second page must read them back
                // from there.
                Find<Button>(page, "UpdateButton").PerformClick();
            }

            OptionPage again = new OptionPage();
            using (Host(again))
            {
                Assert.False(Find<CheckBox>(again, "TimeMarkCheck").Checked);
                // This box is never touched, so the test checks that its default survives the save
                // and reload.
                Assert.True(Find<CheckBox>(again, "TurnOffMonitorCheck").Checked);
                Assert.True(Find<CheckBox>(again, "eMailNotifyCheck").Checked);
                Assert.Equal("guard@example.com", Find<TextBox>(again, "ReceiverText").Text);
                Assert.Equal("587", Find<TextBox>(again, "PortText").Text);
            }
        }

        [Fact]
        public void SchedulesRefusePastAndDuplicateTimesAndDeleteRemovesThem()
        {
            string dir = Path.Combine(Path.GetTempPath(), "eg-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The page saves into the registered AppDirectory, so each run gets its own folder and
            // an empty schedule.
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EntranceGuard").SetValue("AppDirectory", dir);
            SchedulePage page = new SchedulePage();
            string xmlFile = MediaFile.SaveFolder + @"\Schedule.XML";

            using (Form form = Host(page))
            {
                // A refusal shows a message box: count and close each one.
                int refusals = 0;
                // A Windows Forms timer ticks on the UI thread, so it still fires inside the modal
                // message box's loop. Closing one box per tick and breaking stops the OpenForms
                // collection from changing under the foreach.
                Timer closer = new Timer { Interval = 100 };
                closer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms)
                        if (box != form) { box.Close(); refusals++; break; }
                };
                closer.Start();
                ListView list = Find<ListView>(page, "ScheduleList");
                Button add = Find<Button>(page, "AddListButton");

                // A date in the past is refused and adds nothing.
                Find<DateTimePicker>(page, "ScheduleDatePicker").Value = DateTime.Today.AddDays(-1);
                add.PerformClick();
                Assert.Equal(1, refusals);
                Assert.Empty(list.Items);

                Find<DateTimePicker>(page, "ScheduleDatePicker").Value = DateTime.Today.AddDays(1);
                Find<ComboBox>(page, "HourBox").Text = "10";
                add.PerformClick();
                // The same date and time added twice is a duplicate, and the second add is
                // refused.
                add.PerformClick();
                closer.Stop();
                Assert.Equal(2, refusals);
                // Hour "10" with the default minutes is listed as "10:00".
                Assert.Equal("10:00", Assert.IsType<ListViewItem>(Assert.Single(list.Items)).SubItems[1].Text);
                Assert.Contains("<Schedule>", File.ReadAllText(xmlFile));
            }

            // A fresh page loads the schedule from Schedule.XML. Deleting the entry must also
            // rewrite the file without it.
            SchedulePage again = new SchedulePage();
            using (Host(again))
            {
                ListView list = Find<ListView>(again, "ScheduleList");
                Assert.IsType<ListViewItem>(Assert.Single(list.Items)).Selected = true;
                Find<Button>(again, "DeleteButton").PerformClick();
                Assert.Empty(list.Items);
                Assert.DoesNotContain("<Schedule>", File.ReadAllText(xmlFile));
            }
        }
    }
}
