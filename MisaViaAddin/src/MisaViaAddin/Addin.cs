/*
 * Registers three Date Book commands with the host when it loads the add-in, and tears them down
 * when it unloads. OnInitialize takes the host's application object and builds each command around
 * it. It adds each command under the host's cookie, then uses the ID the host writes back to
 * attach a bitmap, a description and a context menu label. It also starts a clipboard watcher for
 * the appointment format. OnUninitialize closes the watcher, releases the host and command
 * references, and forces a garbage collection.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using MisaVia;
using AddinInterfacesLib;

namespace MisaViaAddin
{
  [ProgId("MisaViaAddin.Addin")]
  [Guid("0598A5F6-CE12-4b57-9B54-DF42181C47B5")]
  public class Addin : IDesktopAddin
  {
    public const string MSGBOX_TITLE = "Radar Smart Copy Paste";

    /// <summary>
    /// Must equal the format name that SmartCopyAppointmentCommand writes and ClipboardUtility
    /// reads, so the watcher registration and the clipboard data use the same format.
    /// </summary>
    private const string RADAR_APPOINTMENT_FORMAT = "EventNameValuePairList";

    // Holds a pointer to MisaVia.
    DesktopApplication mPalmApp = null;

    SmartCopyAppointmentCommand mCmdSmartCopy = null;
    SmartPasteAppointmentCommand mCmdSmartPaste = null;
    ListAppointmentsCommand mCmdListAppointments = null;

    // The clipboard watcher.
    Radar.ClipboardChainWatcher mClipboardChainWatcher = null;
    
    public void OnInitialize(object pUnk, int cookie, int desktopVersion, int param, ref int success)
    {
      try
      {
        // Extract of pointer to MisaVia.
        mPalmApp = (DesktopApplication)pUnk;

        // Initialize SmartCopyAppointmentCommand
        mCmdSmartCopy = new SmartCopyAppointmentCommand(mPalmApp);
        // The host writes the command's ID back through the out argument into mID, which is why
        // mID is a public field.
        mPalmApp.AddinManager.AddAddinCommand(cookie, mCmdSmartCopy.GetType().Name, mCmdSmartCopy, out mCmdSmartCopy.mID);
        // Description is read through the derived-class reference, so it yields the command's
        // tab-separated text property rather than the base class field.
        mPalmApp.AddinManager.AddAddinCommandDetailsVb(mCmdSmartCopy.mID, @"DesktopAddins\SmartCopyAppointmentCommand.bmp", mCmdSmartCopy.Description, 0x00000004);
        // The same constant value is passed for every command.
        mPalmApp.AddinManager.SetAddinCommandContextMenuInfo(mCmdSmartCopy.mID, 0x64617465, null, "Copy Appointment");
        

        // Initialize SmartPasteAppointmentCommand
        mCmdSmartPaste = new SmartPasteAppointmentCommand(mPalmApp);
        mPalmApp.AddinManager.AddAddinCommand(cookie, mCmdSmartPaste.GetType().Name, mCmdSmartPaste, out mCmdSmartPaste.mID);
        mPalmApp.AddinManager.AddAddinCommandDetailsVb(mCmdSmartPaste.mID, @"DesktopAddins\SmartPasteAppointmentCommand.bmp", mCmdSmartPaste.Description, 0x00000004);
        mPalmApp.AddinManager.SetAddinCommandContextMenuInfo(mCmdSmartPaste.mID, 0x64617465, null, "Paste Appointment");

        // Initialize ListAppointmentsCommand
        mCmdListAppointments = new ListAppointmentsCommand(mPalmApp);
        mPalmApp.AddinManager.AddAddinCommand(cookie, mCmdListAppointments.GetType().Name, mCmdListAppointments, out mCmdListAppointments.mID);
        mPalmApp.AddinManager.AddAddinCommandDetailsVb(mCmdListAppointments.mID, @"DesktopAddins\ListAppointmentsCommand.bmp", mCmdListAppointments.Description, 0x00000004);
        mPalmApp.AddinManager.SetAddinCommandContextMenuInfo(mCmdListAppointments.mID, 0x64617465, null, "List Appointments");


        // Installing the clipboard watcher.
        mClipboardChainWatcher = new Radar.ClipboardChainWatcher();
        mClipboardChainWatcher.RegisterChangedHandler(new Radar.ClipboardChainWatcher.ChangedHandler(ClipboardChanged), RADAR_APPOINTMENT_FORMAT);


        // An exception in any earlier step skips this line, so success keeps whatever value the
        // host passed in.
        success = 1;
      }
      catch
      {}
    }


    public void OnUninitialize()
    {
      // Each step relies on OnInitialize having finished: if the watcher was never created, Close
      // throws and the catch skips every release below, though the finally still runs.
      try
      {
        // Disposal of the clipboard watcher.
        mClipboardChainWatcher.Close();
        mClipboardChainWatcher = null;

        DisposeObject(mPalmApp);
        mPalmApp = null;

        DisposeObject(mCmdSmartCopy);
        mCmdSmartCopy = null;

        DisposeObject(mCmdSmartPaste);
        mCmdSmartPaste = null;

        DisposeObject(mCmdListAppointments);
        mCmdListAppointments = null;
      }
      catch
      {}
      finally
      {
        // Collecting and then waiting for finalizers lets the released wrappers be cleaned up
        // before the method returns.
        GC.Collect();
        GC.WaitForPendingFinalizers();
      }
    }


    public void GetFrameworkVersion(ref int version)
    {
      version = 2;
    }


    public void ShowAboutBox(int wndParent)
    {}

    
    public void ShowProperties(int wndParent)
    {}

    
    public void ClipboardChanged(object sender, string format, object data)
    {}

    
    private void DisposeObject(object obj)
    {
      try
      {
        if (obj == null)
        {
          return;
        }
        
        // ReleaseComObject returns the wrapper's remaining count, so the loop runs until every
        // reference is dropped; an object that is not a COM wrapper throws, and the catch absorbs
        // that.
        while (Marshal.ReleaseComObject(obj) > 0)
        {
        }
      }
      catch (Exception)
      {}
      finally
      {
        obj = null;
      }
    }
  }
}
