using System.Globalization;
using System.IO;
using Radar;
using System.Windows.Forms;

using MisaVia;
using PalmDateBook;

using AddinInterfacesLib;

namespace MisaViaAddin
{
  /// <summary>
  /// Command that copies the selected appointment into the clipboard.
  /// </summary>
  public class SmartCopyAppointmentCommand : BaseDesktopCommand
  {
    private const string RADAR_APPOINTMENT_FORMAT = "EventNameValuePairList";

    public string Description
    {
      get
      {
        return "&Smart Copy Appointment\tCopies the selected appointment to the clipboard\tCopies the selected appointment";
      }
    }

    // Constructor for the test command.
    public SmartCopyAppointmentCommand(DesktopApplication palmApp) : base(palmApp)
    {
    }

    public override void OnCommand()
    {
      try
      {
        DateBookPim dateBookPim = (DateBookPim)mPalmApp.DateBookPim;
        
        // Nab the event.
        IDateBookEvent evt = dateBookPim.SelectedEvent;
        
        // With no event selected there is nothing to copy, and the clipboard stays as it is.
        if (evt == null)
        {
          MessageBox.Show("Please select an event.", Addin.MSGBOX_TITLE);
          return;
        }

        // Smart copy the event.
        MemoryStream nameValuePairList = AppointmentToEventNameValuePairList(evt);
        
        // Clipboards are not simply modifiable. You must clone the clipboard data.
        IDataObject clonedClipboardData = ClipboardUtility.CloneClipboard();
      
        // Set the Palm object into the clipboard data object only.
        clonedClipboardData.SetData(RADAR_APPOINTMENT_FORMAT, false, nameValuePairList);
        
        // Now set the clipboard.
        Clipboard.SetDataObject(new DataObject());  // Clear it
        // Passing true keeps the data on the clipboard after the add-in unloads.
        Clipboard.SetDataObject(clonedClipboardData, true);
      }
      catch
      {}
    }


    private MemoryStream AppointmentToEventNameValuePairList(IDateBookEvent evt)
    {
      MemoryStream ms = new MemoryStream();
      // Latin-1 writes each character as one byte, the rule ClipboardUtility.ReadField reads by.
      BinaryWriter writer = new BinaryWriter(ms, System.Text.Encoding.GetEncoding(28591));

      // This format matches the three-block form that Appointment.ParseDateTime reads, e.g.
      // "7/4/2003 3:05 PM"; the invariant culture keeps the '/' and AM/PM on any machine.
      WriteNameValuePair(writer, "Start time", evt.StartTimeVb.ToString("M/d/yyyy h:mm tt", CultureInfo.InvariantCulture));
      WriteNameValuePair(writer, "End time", evt.EndTimeVb.ToString("M/d/yyyy h:mm tt", CultureInfo.InvariantCulture));
      WriteNameValuePair(writer, "Subject", evt.Description);
      // Location is never written, so pasted appointments get one only from other sources.
      WriteNameValuePair(writer, "Body", evt.Note);

      writer.Flush();

      return ms;
    }


    private void WriteNameValuePair(BinaryWriter writer, string name, string value)
    {
      // null values are not allowed.
      if ((name == null) || (value == null))
      {
        // A null field is skipped entirely, so the reader sees no such pair.
        return;
      }

      // Writes chars one byte each through the writer's Latin-1 encoding with no length prefix,
      // followed by a 0 byte as terminator.
      writer.Write(name.ToCharArray());
      writer.Write((byte)0);
      writer.Write(value.ToCharArray());
      writer.Write((byte)0);
    }
  }
}
