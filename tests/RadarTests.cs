/*
 * Tests appointment parsing and clipboard watching in the Radar code. Parse turns alternating
 * name/value strings into a Hashtable and builds an Appointment from it. The tests then check the
 * parsed StartTime and EndTime. One test writes zero-terminated ASCII fields into a stream and
 * parses them as a name/value list. The last test registers two clipboard watchers, changes the
 * clipboard text and waits until their handlers report the new value.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Radar;
using Xunit;

namespace Tests
{
  public class RadarTests
  {
    /// <summary>
    /// Expects an even count of arguments, because each name at i is paired with the value at i +
    /// 1.
    /// </summary>
    static Appointment Parse(params string[] namesAndValues)
    {
      Hashtable pairs = new Hashtable();
      for (int i = 0; i < namesAndValues.Length; i += 2)
      {
        pairs[namesAndValues[i]] = namesAndValues[i + 1];
      }
      return new Appointment(pairs);
    }

    [Theory]
    [InlineData("7/4/2003 3:05 PM", 2003, 7, 4, 15, 5, false)]
    [InlineData("7/4/2003 12:00", 2003, 7, 4, 0, 0, false)]
    [InlineData("7/4/2003", 2003, 7, 4, 0, 0, true)]
    [InlineData("7/4", 0, 7, 4, 0, 0, true)]
    public void StartTimeRules(string text, int year, int month, int day, int hour, int minute, bool allDay)
    {
      Appointment appointment = Parse("Start time", text);
      // A year of 0 in the data marks text with no year, which is expected to take the current
      // year. For example, "7/4" expects July 4 of this year at midnight, as an all-day event.
      Assert.Equal(new DateTime(year == 0 ? DateTime.Now.Year : year, month, day, hour, minute, 0), appointment.StartTime.When);
      Assert.Equal(allDay, appointment.StartTime.AllDayEvent);
    }

    [Fact]
    public void DurationStandsInForTheEndAndTextThatDoesNotParseGivesNoStart()
    {
      Appointment appointment = Parse("Start time", "7/4/2003", "Duration", "1:30");
      // A date-only start of 7/4/2003 plus the duration "1:30" expects an end of 1:30 AM on that
      // day, and the end is not all-day.
      Assert.Equal(new DateTime(2003, 7, 4, 1, 30, 0), appointment.EndTime.When);
      Assert.False(appointment.EndTime.AllDayEvent);

      Assert.Null(Parse("Start time", "next Tuesday at noon").StartTime);
      Assert.Null(Parse("Start time", "7/4/2003 3:05 XM").StartTime);
    }

    [Fact]
    public void TheListKeepsTheFirstOfADuplicateNameAndEndsAtAnEmptyName()
    {
      MemoryStream data = new MemoryStream();
      // The empty name ends the list, so "Body" is never read. The second "Subject" is dropped,
      // which leaves one entry.
      foreach (string field in new string[] { "Subject", "First", "Subject", "Second", "", "", "Body", "Lost" })
      {
        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(field);
        data.Write(bytes, 0, bytes.Length);
        data.WriteByte(0);
      }
      Hashtable pairs = ClipboardUtility.ParseNameValuePairList(data);
      Assert.Equal("First", pairs["Subject"]);
      Assert.Single(pairs);
    }

    [Fact]
    public void EveryWatcherHearsAClipboardChangeAndTheOlderStillHearsAfterTheNewerCloses()
    {
      ClipboardChainWatcher older = new ClipboardChainWatcher(), newer = new ClipboardChainWatcher();
      string heardByOlder = null, heardByNewer = null;
      older.RegisterChangedHandler((sender, format, data) => heardByOlder = (string)data, DataFormats.Text);
      newer.RegisterChangedHandler((sender, format, data) => heardByNewer = (string)data, DataFormats.Text);

      Clipboard.SetDataObject("one", true);
      Assert.True(Ui.Pump(() => heardByOlder == "one" && heardByNewer == "one"));

      // Once the newer watcher closes, the older one must still hear "two", while the newer
      // watcher's last value stays "one".
      newer.Close();
      Ui.Pump(200);
      Clipboard.SetDataObject("two", true);
      Assert.True(Ui.Pump(() => heardByOlder == "two"));
      Assert.Equal("one", heardByNewer);
      older.Close();
    }
  }
}
