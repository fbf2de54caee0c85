using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Core;
using Radar;

namespace CitrineAddin
{

	/// <summary>
	/// Hooks Outlook events and implements copy/paste commands.
	/// </summary>
	internal partial class SmartCopyPaste
	{
		#region Constants

		private const string	MSGBOX_TITLE =						"Radar Smart Copy Paste";
		private const string	RADAR_APPOINTMENT_FORMAT =			"EventNameValuePairList";
		private const string	REN_PRIVATE_APPOINTMENT_FORMAT =	"RenPrivateAppointment";
		private const string	REN_PRIVATE_MESSAGES_FORMAT =		"RenPrivateMessages";

		private const string	PASTE_APPOINTMENT_BUTTON_TAG =		"RADAR_PASTE_APPOINTMENT";
		private const string	MULTI_PASTE_BUTTON_TAG =			"MULTI_PASTE_BUTTON_TAG";

		#endregion Constants

		#region Public Members 

		[DllImport("user32.dll", EntryPoint = "FindWindow")]
		private static extern int FindWindow(string lpClassName, string lpWindowName);

		public static Version GetAssemblyVersion()
		{
			Assembly a = Assembly.GetExecutingAssembly();
			return a.GetName().Version;
		}

		public static Assembly GetOutlookAssembly()
		{
			return Assembly.GetAssembly(typeof(Outlook.Application));
		}

		public static Version GetOutlookAssemblyVersion()
		{
			return GetOutlookAssembly().GetName().Version;
		}

		#endregion

		#region Private Members

		public SmartCopyPaste()
		{
			OpenLog();
		}

		private void OpenLog()
		{
			try
			{
				string	filePath = Path.Combine(Path.GetTempPath(), "Citrine Addin for Outlook.log");
				// AppendText keeps earlier sessions in the same temp file; on failure logging is
				// off and WriteLogMessage does nothing.
				mLog = File.AppendText(filePath);
			}
			catch (System.Exception	e)
			{
				mLog = null;
				MessageBox.Show("Exception caught opening log file.\n" + e.ToString(), MSGBOX_TITLE);
			}
		}

		public static void WriteLogMessage(string message)
		{
			if (mLog != null)
			{
				mLog.WriteLine(DateTime.Now.ToString() + ": " + message);
				// Each message is flushed at once so the log stays complete if Outlook ends
				// abruptly.
				mLog.Flush();
			}
		}

		private void CloseLog()
		{
			mLog.Close();
		}

		internal void InitHandler(Outlook.Application outlookApp, string progID)
		{
			// Store the Application instance.
			mOutlookApp = outlookApp;

			Assembly	outlookInteropAssembly = GetOutlookAssembly();
			WriteLogMessage("Addin initializing. Build " + GetAssemblyVersion().ToString() +
				". Outlook Interop: " + GetOutlookAssemblyVersion().ToString() + ", " + outlookInteropAssembly.GetName().CodeBase +
				", gac=" + outlookInteropAssembly.GlobalAssemblyCache);

			try
			{
				// Add a new command button to the Standard command bar in each currently-open Outlook Explorer window.
				foreach (Outlook.Explorer explorer in outlookApp.Explorers)
				{
					AddPasteAppointmentToExplorer(explorer);

					// Each Explorer from the enumeration is released once its button is added.
					DisposeObject(explorer);
				}

				// Major version 10 marks Outlook XP and decides which keys open Go To Date.
				mIsOutlookXP = outlookApp.Version.StartsWith("10");

				// Clipboard monitor
				mClipboardChainWatcher = new ClipboardChainWatcher();
				// The same handler is registered for both formats; ClipboardChanged tells them
				// apart by the format name.
				mClipboardChainWatcher.RegisterChangedHandler(new ClipboardChainWatcher.ChangedHandler(ClipboardChanged), REN_PRIVATE_APPOINTMENT_FORMAT);
				mClipboardChainWatcher.RegisterChangedHandler(new ClipboardChainWatcher.ChangedHandler(ClipboardChanged), RADAR_APPOINTMENT_FORMAT);
			}
			catch (System.Exception e)
			{
				WriteLogMessage(e.ToString());
			}
		}

		private void UpdatePasteAppointmentButtonEnabled(bool enabled)
		{
			try
			{
				foreach (Outlook.Explorer explorer in mOutlookApp.Explorers)
				{
					Office.CommandBar			standardCommandBar = explorer.CommandBars["Standard"];
					Office.CommandBarButton	pasteAppointmentButton = (Office.CommandBarButton)standardCommandBar.FindControl(Type.Missing,
																													 Type.Missing,
																													 PASTE_APPOINTMENT_BUTTON_TAG,
																													 Type.Missing,
																													 Type.Missing);
					if (pasteAppointmentButton != null)
					{
						pasteAppointmentButton.Enabled = enabled;
						DisposeObject(pasteAppointmentButton);
					}

					DisposeObject(standardCommandBar);
				}
			}
			catch (System.Exception e)
			{
				WriteLogMessage(e.ToString());
			}
		}

		internal void UnInitHandler()
		{
			try
			{
				DisposeObject(mOutlookApp);
				mOutlookApp = null;

				DisposeObject(mBtnPasteAppointment);
				mBtnPasteAppointment = null;

				mClipboardChainWatcher.Close();
				mClipboardChainWatcher = null;

				WriteLogMessage("Addin exiting.");
				CloseLog();
			}
			catch (System.Exception)
			{
			}
			finally
			{
				// Forcing a collection and waiting for finalizers releases remaining runtime
				// wrappers so Outlook can shut down.
				GC.Collect();
				GC.WaitForPendingFinalizers();
			}
		}

		private void PasteAppointment_Click(Office.CommandBarButton Ctrl, ref bool CancelDefault)
		{
			// NOTE: I'm only putting this on its own thread because I was unable to find a way to activate
			// the standard 'Goto Date' dialog. This avoids a UI hang for up to two seconds waiting for the
			// dialog to come up.
			Thread	t = new Thread(new ThreadStart(DoPasteAppointment));
			// A background thread does not keep the process alive if Outlook exits while a paste
			// is waiting on the dialog.
			t.IsBackground = true;

			t.Start();
		}

		private static DateTime	sLastPasteAppointment = DateTime.MinValue;
		private static object		sLock = new object();

		private void DoPasteAppointment()
		{

			// NOTE: Only do this every two seconds; for some reason the app generates lots of phantom events.
			lock (sLock)
			{
				DateTime	now = DateTime.Now;
				TimeSpan	delta = now.Subtract(sLastPasteAppointment);
				if (delta.TotalSeconds < 2)
				{
					return;
				}

				sLastPasteAppointment = now;
			}

			Outlook.Application 	outlookApp = new Outlook.Application();
			Outlook.Explorer		explorer =	null;
			Outlook.MAPIFolder		folder =	null;
			Outlook.AppointmentItem	appointment = null;
			
			try
			{
				// Takes care of both RADAR_APPOINTMENT_FORMAT and REN_PRIVATE_APPOINTMENT_FORMAT
				Hashtable	pairs = ClipboardUtility.GetAppointmentNameValuePairs();
				if (pairs == null)
				{
					WriteLogMessage("pairs hashtable null in DoPasteAppointment");
				}

				Appointment	descriptor = new Appointment(pairs);

				explorer = outlookApp.ActiveExplorer();
				folder = explorer.CurrentFolder;
				if (folder.DefaultItemType != Outlook.OlItemType.olAppointmentItem)
				{
					// NOTE: Force into calendar
					folder = outlookApp.GetNamespace("MAPI").GetDefaultFolder(Outlook.OlDefaultFolders.olFolderCalendar);
					explorer.CurrentFolder = folder;
				}

				// If the Go To Date dialog never appears the paste is given up before any item is
				// created.
				if (!CalendarNavigate(descriptor.StartTime.When))
				{
					return;
				}

				appointment = (Outlook.AppointmentItem)outlookApp.CreateItem(Outlook.OlItemType.olAppointmentItem);
				appointment.Start = descriptor.StartTime.When;
				// An all-day start ignores any end time; otherwise the end is set only when the
				// descriptor has one.
				if (descriptor.StartTime.AllDayEvent)
				{
					appointment.AllDayEvent = true;
				}
				else if (descriptor.EndTime != null)
				{
					appointment.End = descriptor.EndTime.When;
				}

				appointment.Subject = descriptor.Subject;
				appointment.Location = descriptor.Location;
				appointment.Body = descriptor.Body;

				try
				{
					// Move it to the right folder
					// Microsoft does not provide a simple and reliable way to get the folder that a MAPIFolder object represents.
					// For example, a common algorithm for doing this is to walk the entire folder tree comparing ItemID fields
					// with the item in question to find the folder which contains an ID matching that item. The problem with this
					// approach is that IDs from a Contacts folder will match IDs from a parallel hierarchy in the Outlook Today folder.
					// We will just compare the FullFolderPath string of the two to find out if we need to move the item.
					Outlook.MAPIFolder	itemFolder = (Outlook.MAPIFolder)appointment.Parent;
					string		itemFolderPath = itemFolder.FullFolderPath;
					string		currentFolderPath = folder.FullFolderPath;

					// Folder paths are compared as strings; when they differ the item is moved and
					// the reference Move returns replaces the old one, which is released.
					if (itemFolderPath != currentFolderPath)
					{
						Outlook.AppointmentItem	oldAppointment = appointment;
						appointment = (Outlook.AppointmentItem)appointment.Move(folder);
						DisposeObject(oldAppointment);
					}
				}
				catch (System.Exception e)
				{
					WriteLogMessage(e.ToString());
				}

				// Display(false) opens the item without a modal wait, leaving saving to the user.
				appointment.Display(false);
			}
			catch (System.Exception e)
			{
				WriteLogMessage(e.ToString());
			}
			finally
			{
				// CLean up 
				DisposeObject(outlookApp);
				DisposeObject(explorer);
				DisposeObject(folder);
				DisposeObject(appointment);
			}
		}

		private bool CalendarNavigate(DateTime when)
		{
			if (mIsOutlookXP)
			{
				// Outlook XP reaches Go To Date through a different menu key sequence than later
				// versions, chosen by the version check made in InitHandler.
				SendKeys.SendWait("%VGE");
			}
			else
			{
				SendKeys.SendWait("%GG");
			}

			DateTime	waitTimeStart = DateTime.Now;
			while (true)
			{
				const string	WIN32_CLASSNAME_NULL = null;
				const string	OUTLOOK_GOTO_DIALOG_NAME = "Go To Date";
				// FindWindow returns a nonzero handle once a window with this title exists; it is
				// polled every 100 ms for up to 2 seconds.
				int	gotoDialogWindow = FindWindow(WIN32_CLASSNAME_NULL, OUTLOOK_GOTO_DIALOG_NAME);
				if (gotoDialogWindow != 0)
				{
					break;
				}

				if (DateTime.Now.Subtract(waitTimeStart).TotalSeconds >= 2)
				{
					return false; // Failed to find or display the dialog box
				}

				System.Threading.Thread.Sleep(100);
			}

			// These pauses give the dialog time to take focus and handle each keystroke before the
			// next one is sent.
			System.Threading.Thread.Sleep(100);

			// Type the target date into the dialog.
			SendKeys.SendWait(when.ToString("M/d/yyyy"));
			System.Threading.Thread.Sleep(250);

			// Just accept and close the dialog box
			SendKeys.SendWait("{ENTER}");
			System.Threading.Thread.Sleep(250);

			return true;
		}

		public static void DisposeObject(object obj)
		{
			try
			{
				if (obj == null)
				{
					return;
				}

				while (Marshal.ReleaseComObject(obj) > 0);
			}
			catch (System.Exception)
			{

			}
			finally
			{
				obj = null;
			}
		}

		private Outlook.MAPIFolder FindFolder(Outlook.Folders folders, string path)
		{
			// The path is split on the first '/', and each part is looked up in turn below the
			// folder found so far; a missing part gives null.
			int pos = path.IndexOf('/');
			string tok = pos > 0 ? path.Substring(0, pos) : path;
			string rest = pos > 0 ? path.Substring(pos+1) : "";

			Outlook.MAPIFolder folder = folders[tok];
			if (folder != null)
			{
				if (rest.Length > 0)
				{
					return FindFolder(folder.Folders, rest);
				}
				return folder;
			}
			return null;
		}

		private void ClipboardChanged(object sender, string format, object data)
		{
			if (format == null)
			{
				return;
			}

			// IsInterned returns the pooled instance or null, so the switch matches only formats
			// equal to the interned constants and anything else takes the default case.
			switch (string.IsInterned(format))
			{
				// The Radar format is accepted here but needs no action, since this add-in writes
				// it itself.
				case RADAR_APPOINTMENT_FORMAT:
					break;

				case REN_PRIVATE_APPOINTMENT_FORMAT:
					if (data != null)
					{
						HandleAppointmentCopy();
					}
					break;

				default:
					// Not an event we're interested in.
					return;
			}
		}

		private void HandleAppointmentCopy()
		{
			Outlook.Application 	olApp = null;

			try
			{
				IDataObject	dataObject = Clipboard.GetDataObject();

				// If we already have data in the Radar format, there's nothing more to do here.
				if (dataObject.GetDataPresent(RADAR_APPOINTMENT_FORMAT))
				{
					return;
				}

				// Get the EntryID from the RenPrivateAppointment data.
				// NOTE: Don't close this stream, or the original data will be GC'd and you'll get the stock clipboard message!!!
				BinaryReader	reader = new BinaryReader((Stream)dataObject.GetData(REN_PRIVATE_APPOINTMENT_FORMAT));

				// The copied appointment's entry ID sits after a 24-byte header, a length-prefixed
				// block and 8 more bytes; each length is a little-endian Int32, and this layout is
				// relied on as read.
				reader.ReadBytes(24);

				int skipLength = reader.ReadInt32();
				reader.ReadBytes(skipLength);

				reader.ReadBytes(8);

				int entryIDLength = reader.ReadInt32();

				string	entryID = "";
				// Each byte becomes two uppercase hex digits, so 3 bytes 0x0A 0xFF 0x01 give
				// "0AFF01", the string form GetItemFromID takes.
				foreach (byte b in reader.ReadBytes(entryIDLength))
				{
					entryID += b.ToString("X2");
				}

				{
					// Get the StoreID from the RenPrivateMessages data.
					BinaryReader	messagesReader = new BinaryReader((Stream)dataObject.GetData(REN_PRIVATE_MESSAGES_FORMAT));

					// The store ID in the messages format follows one length-prefixed block; both
					// are read with the same Int32 length then bytes pattern.
					int messagesSkipLength = messagesReader.ReadInt32();
					messagesReader.ReadBytes(messagesSkipLength);

					int storeIDLength = messagesReader.ReadInt32();

					string	storeID = "";
					foreach (byte b in messagesReader.ReadBytes(storeIDLength))
					{
						storeID += b.ToString("X2");
					}

					// Instantiate an appointment item using the EntryID and StoreID
					olApp = new Outlook.Application();

					Outlook.NameSpace namespaceMapi = olApp.GetNamespace("MAPI");
					object item = namespaceMapi.GetItemFromID(entryID, storeID);
					Outlook.AppointmentItem	appointment = (Outlook.AppointmentItem)item;

					// Store the appointment's namevalue pairs in the clipboard in the Radar format

					MemoryStream	memoryStream = AppointmentToEventNameValuePairList(appointment);
				
					// Add the appointment pairs to the existing clipboard clone
					IDataObject dataClone = ClipboardUtility.CloneClipboard();

					// The Radar pairs are added to a clone of the current clipboard so the formats
					// Outlook already placed there stay available to other paste targets.
					dataClone.SetData(RADAR_APPOINTMENT_FORMAT, false, memoryStream);
					// Setting a new data object changes the clipboard again; the early return for
					// data already in the Radar format keeps this from repeating on its own
					// change.
					Clipboard.SetDataObject(dataClone, true); // This will copy the data
				}

			}
			catch (System.Exception e)
			{
				WriteLogMessage(e.ToString());
			}
			finally
			{
				// Cleanup
				DisposeObject(olApp);
			}
		}

		private MemoryStream AppointmentToEventNameValuePairList(Outlook.AppointmentItem appointment)
		{
			MemoryStream		memoryStream = new MemoryStream();
			// Latin-1 writes each character as one byte, the rule ClipboardUtility.ReadField reads by.
			BinaryWriter		writer = new BinaryWriter(memoryStream, System.Text.Encoding.GetEncoding(28591));

			// Dates use "M/d/yyyy h:mm tt", e.g. 3/7/2024 14:05 becomes "3/7/2024 2:05 PM", in the
			// invariant culture so that the '/' and AM/PM stay on any machine.
			WriteNameValuePair(writer, "Start time", appointment.Start.ToString("M/d/yyyy h:mm tt", CultureInfo.InvariantCulture));
			WriteNameValuePair(writer, "End time", appointment.End.ToString("M/d/yyyy h:mm tt", CultureInfo.InvariantCulture));
			WriteNameValuePair(writer, "Subject", appointment.Subject);
			WriteNameValuePair(writer, "Location", appointment.Location);
			WriteNameValuePair(writer, "Body", appointment.Body);

			writer.Flush();

			return memoryStream;
		}

		private void WriteNameValuePair(BinaryWriter writer, string name, string value)
		{
			// A null subject, location or body drops the whole pair, so a reader must not expect
			// all five names.
			if (name == null || value == null)
			{
				return;
			}

			// Characters are written one byte each with no length prefix, each name and value
			// ending in a zero byte, giving "Start time\0<value>\0" and so on.
			writer.Write(name.ToCharArray());
			writer.Write((byte)0);
			writer.Write(value.ToCharArray());
			writer.Write((byte)0);
		}

		private void btnMultiPaste_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
		{
			Thread	t = new Thread(new ThreadStart(DoMultiPaste));
			t.IsBackground = true;

			t.Start();
		}

		private void DoMultiPaste()
		{

		}

		#endregion

		#region Member Variables

		private static TextWriter			mLog = null;

		private bool							mIsOutlookXP;
		private Outlook.Application			mOutlookApp;

		private Office.CommandBarButton		mBtnPasteAppointment;
		private ClipboardChainWatcher		mClipboardChainWatcher;

		#endregion
	}
}
