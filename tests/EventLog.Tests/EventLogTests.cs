using System;
using System.Windows.Forms;
using EventHandle;
using SmartFaceLog;
using Tests.Shared;
using Xunit;

public class EventLogTests : IClassFixture<ServiceFixture>
{
    [Fact]
    public void SavedEventsAreListedNewestFirst()
    {
        string first = "Verified " + Guid.NewGuid().ToString("N");
        string second = "Rejected " + Guid.NewGuid().ToString("N");
        Assert.True(SMFEventLog.SaveEventLogToDatabase(1, first, null, 0, 0, false));
        // A 2 x 2 image at 3 bytes per pixel needs 2 * 2 * 3 = 12 bytes. Events saved with an
        // image get a .bmp path in column 4, and events without one get an empty column.
        Assert.True(SMFEventLog.SaveEventLogToDatabase(2, second, new byte[2 * 2 * 3], 2, 2, false));

        using (EventLogForm form = new EventLogForm())
        {
            form.Show();
            ListView list = (ListView)form.Controls["listEvents"];
            // The event saved last comes first, and column 1 holds the number passed first to
            // SaveEventLogToDatabase.
            Assert.Equal(second, list.Items[0].SubItems[2].Text);
            Assert.Equal("2", list.Items[0].SubItems[1].Text);
            Assert.EndsWith(".bmp", list.Items[0].SubItems[4].Text);
            Assert.Equal(first, list.Items[1].SubItems[2].Text);
            Assert.Equal("", list.Items[1].SubItems[4].Text);
        }
    }
}
