// Stand-in for Outlook's object model (Microsoft.Office.Interop.Outlook): one running session in
// this process, with one store holding a Calendar and an Inbox, and its explorer windows.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Outlook
{
	public enum OlItemType
	{
		olMailItem = 0,
		olAppointmentItem = 1
	}

	public enum OlDefaultFolders
	{
		olFolderInbox = 6,
		olFolderCalendar = 9
	}

	// Every Application reaches the one running session, as a second COM client of a running
	// Outlook does.
	public class Application
	{
		internal static Session	sSession;

		public List<Explorer> Explorers
		{
			get { return sSession.Explorers; }
		}

		public string Version
		{
			// The version is fixed here, whereas Outlook reports its installed version.
			get { return "11.0"; }
		}

		public Explorer ActiveExplorer()
		{
			// This always returns the first explorer and throws when there is none. Outlook
			// returns the active explorer, or null when none is open.
			return sSession.Explorers[0];
		}

		public NameSpace GetNamespace(string Type)
		{
			// Type is ignored here; Outlook accepts only "MAPI".
			return sSession.NameSpace;
		}

		public object CreateItem(OlItemType ItemType)
		{
			// ItemType is ignored, so every item is an appointment in the Calendar. Outlook
			// creates the type asked for.
			return new AppointmentItem(sSession.Calendar);
		}
	}

	public class Session
	{
		public byte[]			StoreID = Guid.NewGuid().ToByteArray();
		public MAPIFolder		Root = new MAPIFolder("Personal Folders", null, OlItemType.olMailItem);
		public MAPIFolder		Calendar;
		public MAPIFolder		Inbox;
		public NameSpace		NameSpace = new NameSpace();
		public List<Explorer>	Explorers = new List<Explorer>();

		// Starts a new running session; every Application made after reaches it.
		public Session()
		{
			Calendar = new MAPIFolder("Calendar", Root, OlItemType.olAppointmentItem);
			Inbox = new MAPIFolder("Inbox", Root, OlItemType.olMailItem);
			Application.sSession = this;
		}
	}

	public class NameSpace
	{
		public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
		{
			// Any folder type other than Inbox gives the Calendar here, whereas Outlook returns
			// the default folder of the type asked.
			return FolderType == OlDefaultFolders.olFolderInbox ? Application.sSession.Inbox : Application.sSession.Calendar;
		}

		// Both IDs come as the uppercase hex of their bytes.
		public object GetItemFromID(string EntryIDItem, object EntryIDStore)
		{
			Session	session = Application.sSession;
			if (Hex(session.StoreID) == (string)EntryIDStore)
			{
				foreach (MAPIFolder folder in new MAPIFolder[] { session.Calendar, session.Inbox })
				{
					AppointmentItem	item = folder.Items.Find(each => Hex(each.EntryID) == EntryIDItem);
					if (item != null)
					{
						return item;
					}
				}
			}
			throw new COMException("The operation failed. An object could not be found.");
		}

		public static string Hex(byte[] bytes)
		{
			return BitConverter.ToString(bytes).Replace("-", "");
		}
	}

	public class Folders
	{
		private List<MAPIFolder>	mFolders = new List<MAPIFolder>();

		public MAPIFolder this[object Index]
		{
			get { return mFolders.Find(folder => folder.Name == (string)Index); }
		}

		internal void Add(MAPIFolder folder)
		{
			mFolders.Add(folder);
		}
	}

	public class MAPIFolder
	{
		public string					Name;
		public OlItemType				DefaultItemType;
		public Folders					Folders = new Folders();
		public List<AppointmentItem>	Items = new List<AppointmentItem>();
		private MAPIFolder				mParent;

		public MAPIFolder(string name, MAPIFolder parent, OlItemType defaultItemType)
		{
			Name = name;
			mParent = parent;
			DefaultItemType = defaultItemType;
			if (parent != null)
			{
				parent.Folders.Add(this);
			}
		}

		public string FullFolderPath
		{
			get { return (mParent == null ? "\\" : mParent.FullFolderPath + "\\") + Name; }
		}

		// Saves the item into this folder, keeping the items in start order.
		internal void Save(AppointmentItem item)
		{
			if (!Items.Contains(item))
			{
				Items.Add(item);
			}
			Items.Sort((a, b) => a.Start.CompareTo(b.Start));
		}
	}

	public class AppointmentItem
	{
		public byte[]		EntryID = Guid.NewGuid().ToByteArray();
		public bool			AllDayEvent;
		public string		Subject = "";
		public string		Location = "";
		public string		Body = "";
		private DateTime	mStart = DateTime.Today.AddHours(8);
		private DateTime	mEnd = DateTime.Today.AddHours(8.5);
		private MAPIFolder	mFolder;

		public AppointmentItem(MAPIFolder folder)
		{
			mFolder = folder;
		}

		public object Parent
		{
			get { return mFolder; }
		}

		// A new start keeps the appointment's length, as Outlook's does.
		public DateTime Start
		{
			get { return mStart; }
			set { mEnd = value + (mEnd - mStart); mStart = value; }
		}

		public DateTime End
		{
			get { return mEnd; }
			set { mEnd = value; }
		}

		public void Save()
		{
			mFolder.Save(this);
		}

		public object Move(MAPIFolder DestFldr)
		{
			mFolder.Items.Remove(this);
			mFolder = DestFldr;
			Save();
			return this;
		}

		// Opens the appointment's window on the explorer's thread.
		public void Display(object Modal)
		{
			Explorer	explorer = Application.sSession.Explorers[0];
			explorer.Window.BeginInvoke(new MethodInvoker(() => new OutlookStandIn.AppointmentForm(this).Show(explorer.Window)));
		}
	}

	public class Explorer
	{
		public Microsoft.Office.Core.CommandBars			CommandBars = new Microsoft.Office.Core.CommandBars();
		public OutlookStandIn.ExplorerForm	Window;
		private MAPIFolder					mCurrentFolder;

		public Explorer(MAPIFolder folder)
		{
			mCurrentFolder = folder;
			Window = new OutlookStandIn.ExplorerForm(this);
			Application.sSession.Explorers.Add(this);
		}

		public MAPIFolder CurrentFolder
		{
			get { return mCurrentFolder; }
			set { mCurrentFolder = value; Window.BeginInvoke(new MethodInvoker(Window.ShowFolder)); }
		}
	}
}
