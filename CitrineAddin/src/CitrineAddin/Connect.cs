/*
 * Outlook's add-in entry point. On connection it builds one SmartCopyPaste and passes it the
 * Outlook application and this class's ProgId; on disconnection it asks that object to
 * uninitialize. The other three host callbacks do nothing.
 */
using System;
using System.Runtime.InteropServices;
using Extensibility;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace CitrineAddin
{

	/// <summary>
	/// The add-in class Outlook creates and connects.
	/// </summary>
	[ProgId("CitrineAddin.Connect")]
	public class Connect : IDTExtensibility2
	{
		private const string	PROG_ID =	"CitrineAddin.Connect";

		private SmartCopyPaste	mSmartCopyPaste;

		public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
		{
			mSmartCopyPaste = new SmartCopyPaste();
			mSmartCopyPaste.InitHandler((Outlook.Application)application, PROG_ID);
		}

		public void OnDisconnection(ext_DisconnectMode disconnectMode, ref System.Array custom)
		{
			// This relies on OnConnection having run first, since mSmartCopyPaste is set nowhere
			// else.
			mSmartCopyPaste.UnInitHandler();
		}

		public void OnAddInsUpdate(ref System.Array custom)
		{
		}

		public void OnStartupComplete(ref System.Array custom)
		{
		}

		public void OnBeginShutdown(ref System.Array custom)
		{
		}
	}
}
