using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using AddinInterfacesLib;
using MisaViaDesktop;
using PalmDateBook;
using Radar;
using Xunit;

namespace Tests
{
  // The desktop stand-in as its Main starts it: events from a file, the add-in loaded and
  // initialized, the window shown.
  class DeskSession : IDisposable
  {
    public Desktop Desktop = new Desktop();
    public IDesktopAddin Addin;
    public int Success;
    public DesktopForm Form;

    public DeskSession(params string[] eventLines)
    {
      string path = Path.GetTempFileName();
      // Each line is one event, with the fields separated by bars: start, end, description, note.
      File.WriteAllLines(path, eventLines);
      Desktop.LoadEvents(path);
      Addin = Program.LoadAddin(Desktop, out Success);
      Form = new DesktopForm(Desktop);
      Form.Show();
      // Lets the shown form handle its first messages before a test clicks anything.
      Ui.Pump(200);
    }

    public DateBookPim DateBook { get { return (DateBookPim)Desktop.DateBookPim; } }

    /// <summary>
    /// Clicks every item whose text matches exactly, mnemonic ampersand included. A text that
    /// matches nothing does nothing.
    /// </summary>
    public void Choose(string menuText)
    {
      foreach (ToolStripItem item in Form.mMnuAddins.DropDownItems)
      {
        if (item.Text == menuText)
        {
          item.PerformClick();
        }
      }
    }

    /// <summary>
    /// If the add-in has no instance field of this name, GetField returns null and the GetValue
    /// call throws.
    /// </summary>
    public object Watcher { get { return Addin.GetType().GetField("mClipboardChainWatcher", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Addin); } }

    public void Dispose()
    {
      Form.Close();
      Addin.OnUninitialize();
    }
  }

  public class MisaViaAddinTests
  {
    const string LUNCH = "7/23/2003 12:30 PM|7/23/2003 1:30 PM|Lunch at Café Bleu|Ask about the Brûlée";

    [Fact]
    public void LoadAnswersVersionTwoAndRegistersTheCommands()
    {
      using (DeskSession desk = new DeskSession())
      {
        int version = 0;
        desk.Addin.GetFrameworkVersion(ref version);
        // Loading answers framework version 2 and a success value of 1.
        Assert.Equal(2, version);
        Assert.Equal(1, desk.Success);
        Assert.NotNull(desk.Watcher);
        string registered = "";
        foreach (DesktopCommand command in desk.Desktop.Addins.Registered)
        {
          registered += command.Name + "|" + command.MenuText + "|" + command.BitmapFileName + "|" + command.ContextMenuText + "\n";
        }
        // Commands stay in registration order (copy, paste, then list), each with its bitmap under
        // DesktopAddins.
        Assert.Equal("SmartCopyAppointmentCommand|&Smart Copy Appointment|DesktopAddins\\SmartCopyAppointmentCommand.bmp|Copy Appointment\n"
          + "SmartPasteAppointmentCommand|&Smart Paste Appointment|DesktopAddins\\SmartPasteAppointmentCommand.bmp|Paste Appointment\n"
          + "ListAppointmentsCommand|&List Appointments|DesktopAddins\\ListAppointmentsCommand.bmp|List Appointments\n", registered);
      }
    }

    [Fact]
    public void SmartCopyThenSmartPasteAddsAnEqualEvent()
    {
      using (DeskSession desk = new DeskSession("7/21/2003 9:00 AM|7/21/2003 10:00 AM|Staff meeting", LUNCH))
      {
        Clipboard.SetDataObject(new DataObject(DataFormats.Text, "kept"), true);
        desk.Form.mLvwEvents.Items[1].Selected = true;
        desk.Choose("&Smart Copy Appointment");
        // Smart Copy leaves the text already on the clipboard, yet its pairs still reach the paste
        // below.
        Assert.Equal("kept", Clipboard.GetDataObject().GetData(DataFormats.Text));

        desk.Choose("&Smart Paste Appointment");

        Assert.Equal(3, desk.DateBook.Events.Count);
        // The copy is added after the original it equals, and the selection stays on the original.
        Assert.Same(desk.DateBook.SelectedEvent, desk.DateBook.Events[1]);
        DateBookEvent copy = desk.DateBook.Events[2];
        Assert.Equal(new DateTime(2003, 7, 23, 12, 30, 0), copy.StartTimeVb);
        Assert.Equal(new DateTime(2003, 7, 23, 13, 30, 0), copy.EndTimeVb);
        Assert.Equal("Lunch at Café Bleu", copy.Description);
        Assert.Equal("Ask about the Brûlée", copy.Note);
        // Untimed is 0 because the copied start has a time.
        Assert.Equal(0, copy.Untimed);
        Assert.Equal(3, desk.Form.mLvwEvents.Items.Count);

        // A copy made under another culture writes the dates in the form the paste reads.
        Ui.InCulture("de-DE", () => desk.Choose("&Smart Copy Appointment"));
        Assert.Equal("7/23/2003 12:30 PM", ClipboardUtility.GetAppointmentNameValuePairs()["Start time"]);
      }
    }

    [Fact]
    public void SmartCopyWithNothingSelectedAsksForAnEvent()
    {
      using (DeskSession desk = new DeskSession(LUNCH))
      {
        // These pairs go on the clipboard first, so the check below proves that the refused copy
        // left the clipboard alone.
        Ui.CopyPairs("Subject", "Before");
        string message = Ui.ReadMessageBox(() => desk.Choose("&Smart Copy Appointment"));
        Assert.Equal("Radar Smart Copy Paste: Please select an event.", message);
        Assert.Equal("Before", ClipboardUtility.GetAppointmentNameValuePairs()["Subject"]);
      }
    }

    [Fact]
    public void SmartPasteJoinsLocationGivesAnHourAndMarksAllDayUntimed()
    {
      using (DeskSession desk = new DeskSession())
      {
        Ui.CopyPairs("Start time", "8/1/2003 2:00 PM", "Subject", "Review", "Location", "Room 4", "Body", "Slides");
        desk.Choose("&Smart Paste Appointment");
        Ui.CopyPairs("Start time", "8/2/2003", "End time", "8/2/2003", "Subject", "Holiday");
        desk.Choose("&Smart Paste Appointment");

        DateBookEvent review = desk.DateBook.Events[0], holiday = desk.DateBook.Events[1];
        Assert.Equal("Review (Room 4)", review.Description);
        // With no End time the event gets one hour: a 2:00 PM start gives a 3:00 PM end.
        Assert.Equal(new DateTime(2003, 8, 1, 15, 0, 0), review.EndTimeVb);
        Assert.Equal("Slides", review.Note);
        Assert.Equal(0, review.Untimed);
        Assert.Equal("Holiday", holiday.Description);
        // The start 8/2/2003 has no time, so the event is marked untimed.
        Assert.Equal(1, holiday.Untimed);
        Assert.Equal(2, desk.Form.mLvwEvents.Items.Count);
      }
    }

    [Fact]
    public void SmartPasteWithNoAppointmentAddsNothing()
    {
      using (DeskSession desk = new DeskSession(LUNCH))
      {
        Clipboard.SetDataObject(new DataObject(DataFormats.Text, "just text"), true);
        desk.Choose("&Smart Paste Appointment");
        Assert.Single(desk.DateBook.Events);
      }
    }

    [Fact]
    public void ListAppointmentsShowsTheFixedWeek()
    {
      // The events on 7/19 and 7/27 fall outside the week listed, so only the 7/23 lunch appears.
      using (DeskSession desk = new DeskSession("7/19/2003 9:00 AM|7/19/2003 10:00 AM|Before", LUNCH, "7/27/2003 9:00 AM|7/27/2003 10:00 AM|After"))
      {
        string message = Ui.ReadMessageBox(() => desk.Choose("&List Appointments"));
        // The date is written by DateTime's ToString under the current culture, so the expected
        // text is built the same way.
        Assert.Equal("Radar: Events for this week: " + new DateTime(2003, 7, 23, 12, 30, 0) + "  Lunch at Café Bleu\n", message);
      }
    }

    [Fact]
    public void UnloadClosesTheWatcherAndReleasesTheDesktop()
    {
      DeskSession desk = new DeskSession();
      Form watcher = (Form)desk.Watcher;
      desk.Dispose();
      Assert.True(watcher.IsDisposed);
      // After OnUninitialize the add-in holds no mPalmApp.
      Assert.Null(desk.Addin.GetType().GetField("mPalmApp", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(desk.Addin));
    }
  }
}
