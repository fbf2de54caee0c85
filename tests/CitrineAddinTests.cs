extern alias Citrine;

using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Extensibility;
using OutlookStandIn;
using Radar;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Tests
{
  // The Outlook stand-in as its Main starts it: a session and its explorer, the add-in
  // connected, the explorer window shown and active.
  class OutlookSession : IDisposable
  {
    /// <summary>
    /// This is the add-in's log file, read back by the tests. It has to be the file the add-in
    /// writes to in the temp folder.
    /// </summary>
    public static string LogPath = Path.Combine(Path.GetTempPath(), "Citrine Addin for Outlook.log");
    /// <summary>
    /// This is static so the spacing between pastes holds across sessions and tests. MinValue lets
    /// the first paste go at once.
    /// </summary>
    static DateTime sLastPaste = DateTime.MinValue;
    public Outlook.Explorer Explorer;
    public IDTExtensibility2 Addin;
    /// <summary>
    /// One empty array is shared, by ref, by Program.Connect and every later callback.
    /// </summary>
    Array mCustom = new object[0];

    public OutlookSession(params string[] itemLines)
    {
      // Each string in itemLines becomes one item. The fields are separated by bars, as in REVIEW:
      // start, end, subject, location, body.
      string path = Path.GetTempFileName();
      File.WriteAllLines(path, itemLines);
      Explorer = Program.StartSession(path);
      Addin = Program.Connect(ref mCustom);
      Explorer.Window.Show();
    }

    /// <summary>
    /// A new Application reaches the same running session, so this returns the session's own
    /// Calendar object, which Assert.Same depends on.
    /// </summary>
    public Outlook.MAPIFolder Calendar { get { return new Outlook.Application().GetNamespace("MAPI").GetDefaultFolder(Outlook.OlDefaultFolders.olFolderCalendar); } }

    public void Activate()
    {
      Explorer.Window.Activate();
      // Fails the test if the explorer is still not the active form when Ui.Pump stops waiting.
      Assert.True(Ui.Pump(() => Form.ActiveForm == Explorer.Window));
    }

    // Clicks Paste Appointment (once its two seconds between pastes are past) and answers the
    // appointment window it opens, or null when none opens in the time given.
    public AppointmentForm Paste(int milliseconds = 8000)
    {
      Activate();
      // Waits until 2.2 seconds have passed since the last paste, a margin over two seconds, for
      // at most 3 seconds. For example, a paste at 10:00:00.0 lets the next click go at
      // 10:00:02.2.
      Ui.Pump(() => DateTime.Now > sLastPaste.AddSeconds(2.2), 3000);
      Ui.Pump(500);
      sLastPaste = DateTime.Now;
      // Single fails if the toolbar has no such button, or more than one.
      Explorer.Window.mTsStandard.Items.Cast<ToolStripItem>().Single(item => item.Text == "Paste Appointment").PerformClick();
      AppointmentForm window = null;
      // Pumps until an AppointmentForm is open. window stays null if none appears within
      // milliseconds.
      Ui.Pump(() => (window = Application.OpenForms.OfType<AppointmentForm>().FirstOrDefault()) != null, milliseconds);
      return window;
    }

    public void CopySelected(int index)
    {
      Activate();
      Explorer.Window.mLvwItems.Focus();
      Explorer.Window.mLvwItems.Items[index].Selected = true;
      Ui.Pump(200);
      // The copy goes through the keyboard, so the explorer and the list need focus first.
      SendKeys.SendWait("^c");
      Ui.Pump(1500);
      // Exactly these three formats must be present after sorting: the pairs format, next to the
      // two that the copy keeps.
      Assert.Equal(new string[] { "EventNameValuePairList", "RenPrivateAppointment", "RenPrivateMessages" }, Clipboard.GetDataObject().GetFormats(false).OrderBy(format => format));
    }

    public void Dispose()
    {
      // ToArray takes a copy first, because closing a form changes Application.OpenForms during
      // the loop.
      foreach (AppointmentForm window in Application.OpenForms.OfType<AppointmentForm>().ToArray())
      {
        window.Close();
      }
      // The same order as a host shutdown: OnBeginShutdown, then OnDisconnection.
      Addin.OnBeginShutdown(ref mCustom);
      Addin.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref mCustom);
      Explorer.Window.Close();
    }
  }

  public class CitrineAddinTests
  {
    const string REVIEW = "7/21/2003 9:00 AM|7/21/2003 10:00 AM|Design review at Café Bleu|Room 4|Bring the mockups.";

    static string ReadLog()
    {
      // FileShare.ReadWrite lets the test read the log while the add-in still has it open for
      // writing.
      using (StreamReader reader = new StreamReader(new FileStream(OutlookSession.LogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
      {
        return reader.ReadToEnd();
      }
    }

    [Fact]
    public void LoadPutsPasteAppointmentOnTheStandardBar()
    {
      using (OutlookSession outlook = new OutlookSession())
      {
        Microsoft.Office.Core.CommandBarControl button = outlook.Explorer.CommandBars["Standard"].FindControl(null, null, "RADAR_PASTE_APPOINTMENT", null, null);
        Assert.Equal("Paste Appointment", button.Caption);
        Assert.Single(outlook.Explorer.Window.mTsStandard.Items);
        Assert.EndsWith("gac=False" + Environment.NewLine, ReadLog());
      }
    }

    [Fact]
    public void CopyingAnAppointmentAddsItsPairsAndKeepsOutlooksFormats()
    {
      using (OutlookSession outlook = new OutlookSession(REVIEW))
      {
        outlook.CopySelected(0);
        Hashtable pairs = ClipboardUtility.GetAppointmentNameValuePairs();
        Assert.Equal("7/21/2003 9:00 AM|7/21/2003 10:00 AM|Design review at Café Bleu|Room 4|Bring the mockups.",
          string.Join("|", new string[] { "Start time", "End time", "Subject", "Location", "Body" }.Select(name => (string)pairs[name])));
        Assert.True(Clipboard.GetDataObject().GetDataPresent("RenPrivateAppointment"));

        // A copy made under another culture writes the dates in the form the paste reads.
        Ui.InCulture("de-DE", () => outlook.CopySelected(0));
        Assert.Equal("7/21/2003 10:00 AM", ClipboardUtility.GetAppointmentNameValuePairs()["End time"]);
      }
    }

    [Fact]
    public void PasteAppointmentGoesToTheDateAndShowsTheNewAppointment()
    {
      using (OutlookSession outlook = new OutlookSession())
      {
        Ui.CopyPairs("Start time", "8/14/2003 3:05 PM", "End time", "8/14/2003 4:00 PM", "Subject", "Review", "Location", "Room 4", "Body", "Slides");
        Outlook.AppointmentItem item = outlook.Paste().mItem;
        // The paste moves the explorer's calendar view to the appointment's date, 8/14/2003, with
        // no time part.
        Assert.Equal(new DateTime(2003, 8, 14), outlook.Explorer.Window.mCalendarDate);
        Assert.Equal(new DateTime(2003, 8, 14, 15, 5, 0), item.Start);
        Assert.Equal(new DateTime(2003, 8, 14, 16, 0, 0), item.End);
        Assert.False(item.AllDayEvent);
        Assert.Equal("Review|Room 4|Slides", item.Subject + "|" + item.Location + "|" + item.Body);
        // The appointment was saved to the session's Calendar object itself, not just to a folder
        // with the same path.
        Assert.Same(outlook.Calendar, item.Parent);
      }
    }

    [Fact]
    public void PasteFromTheInboxSwitchesToTheCalendarAndAnAllDayStartMakesAnAllDayAppointment()
    {
      using (OutlookSession outlook = new OutlookSession())
      {
        // The setter has the window redraw through BeginInvoke, so the pump below lets that redraw
        // run before pasting.
        outlook.Explorer.CurrentFolder = new Outlook.Application().GetNamespace("MAPI").GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox);
        Ui.Pump(100);
        Ui.CopyPairs("Start time", "8/15/2003", "End time", "8/16/2003", "Subject", "Holiday");
        Outlook.AppointmentItem item = outlook.Paste().mItem;
        Assert.Same(outlook.Calendar, outlook.Explorer.CurrentFolder);
        // The window title begins with the folder name once the paste has switched the explorer to
        // the Calendar.
        Assert.StartsWith("Calendar", outlook.Explorer.Window.Text);
        // A start of 8/15/2003 with no time makes the appointment all-day, starting at midnight.
        Assert.True(item.AllDayEvent);
        Assert.Equal(new DateTime(2003, 8, 15), item.Start);
      }
    }

    [Fact]
    public void PasteWithNoEndKeepsTheDefaultLengthAndAnEmptyLocationLosesNoBody()
    {
      using (OutlookSession outlook = new OutlookSession())
      {
        Ui.CopyPairs("Start time", "8/16/2003 10:00 AM", "Subject", "Standup", "Location", "", "Body", "Agenda");
        Outlook.AppointmentItem item = outlook.Paste().mItem;
        Assert.Equal(new DateTime(2003, 8, 16, 10, 30, 0), item.End);
        Assert.Equal("Agenda", item.Body);
      }
    }

    [Fact]
    public void PasteWithNoAppointmentOnTheClipboardCreatesNothing()
    {
      using (OutlookSession outlook = new OutlookSession())
      {
        Clipboard.SetDataObject(new DataObject(DataFormats.Text, "just text"), true);
        // A shorter wait, since no window is expected; null means none opened within 2.5 seconds.
        Assert.Null(outlook.Paste(2500));
        Assert.Empty(outlook.Calendar.Items);
        Assert.Contains("pairs hashtable null", ReadLog());
      }
    }

    [Fact]
    public void UnloadWritesAddinExitingAndClosesTheLog()
    {
      new OutlookSession().Dispose();
      // The add-in's last log line on disconnection is Addin exiting.
      Assert.EndsWith("Addin exiting." + Environment.NewLine, ReadLog());
      // Opening the log for appending and closing it again shows that the add-in has let go of the
      // file.
      File.AppendText(OutlookSession.LogPath).Close();
    }

    [Fact]
    public void AppointmentsCrossBetweenTheAddins()
    {
      using (DeskSession desk = new DeskSession("7/23/2003 12:30 PM|7/23/2003 1:30 PM|Lunch|Ask about the Brûlée"))
      using (OutlookSession outlook = new OutlookSession(REVIEW))
      {
        desk.Form.mLvwEvents.Items[0].Selected = true;
        desk.Choose("&Smart Copy Appointment");
        AppointmentForm window = outlook.Paste();
        // SaveAndClose saves the appointment before its fields are checked.
        window.SaveAndClose();
        Outlook.AppointmentItem item = window.mItem;
        Assert.Equal(new DateTime(2003, 7, 23, 12, 30, 0), item.Start);
        Assert.Equal(new DateTime(2003, 7, 23, 13, 30, 0), item.End);
        Assert.Equal("Lunch|Ask about the Brûlée", item.Subject + "|" + item.Body);

        // Now the other direction: the REVIEW item copied in Outlook is pasted into the date book,
        // where the location joins the description in parentheses.
        outlook.CopySelected(0);
        desk.Choose("&Smart Paste Appointment");
        Assert.Equal("Design review at Café Bleu (Room 4)", desk.DateBook.Events[0].Description);
        Assert.Equal("Bring the mockups.", desk.DateBook.Events[0].Note);
        // Events[0] is the pasted 7/21 review, although the 7/23 lunch was loaded first, so the
        // earlier event comes first.
        Assert.Equal(new DateTime(2003, 7, 21, 10, 0, 0), desk.DateBook.Events[0].EndTimeVb);
      }
    }
  }
}
