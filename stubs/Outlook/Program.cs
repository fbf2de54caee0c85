// Stand-in for Outlook's start: a running session and its explorer, with the add-in connected
// the way Outlook connects it.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Extensibility;
using Microsoft.Office.Interop.Outlook;

namespace OutlookStandIn
{
	public static class Program
	{
		public const string	ADDIN_PROGID = "CitrineAddin.Connect";

		// Outlook.exe [items file]
		[STAThread]
		public static void Main(string[] args)
		{
			Explorer	explorer = StartSession(args.Length > 0 ? args[0] : null);
			Array		custom = new object[0];
			IDTExtensibility2	addin = Connect(ref custom);
			System.Windows.Forms.Application.Run(explorer.Window);
			addin.OnBeginShutdown(ref custom);
			addin.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
		}

		// Starts a running session with its explorer on the calendar. The items file holds one
		// appointment a line, start|end|subject|location|body, into the calendar.
		public static Explorer StartSession(string itemsPath)
		{
			Session	session = new Session();
			if (itemsPath != null)
			{
				foreach (string line in File.ReadAllLines(itemsPath))
				{
					if (line.Trim().Length == 0 || line.StartsWith("#"))
					{
						continue;
					}
					string[]		fields = line.Split('|');
					AppointmentItem	item = new AppointmentItem(session.Calendar);
					item.Start = DateTime.Parse(fields[0], CultureInfo.InvariantCulture);
					item.End = DateTime.Parse(fields[1], CultureInfo.InvariantCulture);
					item.Subject = fields[2];
					item.Location = fields.Length > 3 ? fields[3] : "";
					item.Body = fields.Length > 4 ? fields[4] : "";
					item.Save();
				}
			}
			return new Explorer(session.Calendar);
		}

		// Creates the add-in by its ProgId and connects it as Outlook does at startup.
		public static IDTExtensibility2 Connect(ref Array custom)
		{
			Assembly			assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CitrineAddin.dll"));
			Type				addinType = Array.Find(assembly.GetTypes(), t => Attribute.IsDefined(t, typeof(ProgIdAttribute))
				&& ((ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute))).Value == ADDIN_PROGID);
			IDTExtensibility2	addin = (IDTExtensibility2)Activator.CreateInstance(addinType);
			addin.OnConnection(new Application(), ext_ConnectMode.ext_cm_Startup, addin, ref custom);
			addin.OnStartupComplete(ref custom);
			return addin;
		}
	}
}
