using System;
using System.Collections;
using Radar;
using System.Windows.Forms;

using MisaVia;
using PalmDateBook;

using AddinInterfacesLib;

namespace MisaViaAddin
{
  /// <summary>
  /// Command that pastes an appointment from the clipboard into the Date Book.
  /// </summary>
  public class SmartPasteAppointmentCommand : BaseDesktopCommand
  {
    public string Description
    {
      get
      {
        return "&Smart Paste Appointment\tPastes an appointment into the Date Book\tPastes an appointment";
      }
    }

    public SmartPasteAppointmentCommand(DesktopApplication palmApp) : base(palmApp)
    {
    }

    public override void OnCommand()
    {
      try
      {
        Hashtable nameValuePairs = ClipboardUtility.GetAppointmentNameValuePairs();

        // If the clipboard holds no appointment, the null table makes this throw, and the command
        // quietly does nothing.
        Appointment appointment = new Appointment(nameValuePairs);

        // The Palm Date Book assumes an event is untimed if the start and end
        // times are midnight.
        if (appointment.EndTime == null)
        {
          // An appointment with no end gets a default length of one hour.
          appointment.Duration = new TimeSpan(1, 0, 0);
        }

        // Smoosh the location into the subject line. Subject Tag? :)
        // A missing subject counts as blank.
        string subject = appointment.Subject ?? "";

        if (appointment.Location != null)
        {
          subject += " (" + appointment.Location + ")";
        }


        // Do not create an event with a blank description.
        subject = subject.Trim();
        if (subject.Length == 0)
        {
          // A single space is used so the description is never empty.
          subject = " ";
        }


        DateBookPim dateBookPim = (DateBookPim)mPalmApp.DateBookPim;
        
        // Place the appointment in the date book.
        DateBookEvent newEvent = dateBookPim.AddEventVb(appointment.StartTime.When, appointment.EndTime.When, subject);

        // Set the all day flag
        if (appointment.StartTime.AllDayEvent)
        {
          // The host stores Untimed as an int, so 1 marks the event as all-day.
          newEvent.Untimed = 1;
        }

        newEvent.Note = appointment.Body;
      }
      catch
      {}
    }
  }
}
