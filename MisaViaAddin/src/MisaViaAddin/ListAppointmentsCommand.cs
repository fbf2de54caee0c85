/*
 * Shows the Date Book events of a fixed one-week range in a message box, one line per event,
 * giving its start time and description. Any failure is swallowed, so no box appears.
 */
using System;
using Radar;

using MisaVia;
using PalmDateBook;
using System.Windows.Forms;

using AddinInterfacesLib;

namespace MisaViaAddin
{
  /// <summary>
  /// Dummy command that lists all Date Book appointments for a fixed week.
  /// </summary>
  public class ListAppointmentsCommand : BaseDesktopCommand
  {
    /// <summary>
    /// Hides the base Description field; Addin reads this text through a ListAppointmentsCommand
    /// reference.
    /// </summary>
    public string Description
    {
      get
      {
        return "&List Appointments\tLists of all the of the appointments within the specified interval\tLists requested appointments";
      }
    }

    // Constructor for the test command.
    public ListAppointmentsCommand(DesktopApplication palmApp) : base(palmApp)
    {
    }

    public override void OnCommand()
    {
      try
      {
        DateBookPim dateBookPim = (DateBookPim)mPalmApp.DateBookPim;
        IDateBookEvents dateBookEvents = dateBookPim.get_EventsVb(new System.DateTime(2003, 7, 20), new System.DateTime(2003, 7, 27));
        string eventList = "";

        // With no events the box still appears, with empty text.
        for (int nIndex = 0; nIndex < dateBookEvents.Count; nIndex++)
        {
          eventList += dateBookEvents[nIndex].StartTimeVb + "  " + dateBookEvents[nIndex].Description + "\n";
        }

        MessageBox.Show(eventList, "Radar: Events for this week");
      }
      catch
      {}
    }
  }
}
