using System;
using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Core;

namespace CitrineAddin
{

	/// <summary>
	/// The "Paste Appointment" button on each explorer's Standard command bar.
	/// </summary>
	internal partial class SmartCopyPaste
	{
		#region Private Members

		private void AddPasteAppointmentToExplorer(Outlook.Explorer explorer)
		{
			Office.CommandBar	standardCommandBar = explorer.CommandBars["Standard"];

			// An explorer keeps the button it was given before; only one without it gets a new one.
			mBtnPasteAppointment = (Office.CommandBarButton)standardCommandBar.FindControl(Type.Missing,
																						   Type.Missing,
																						   PASTE_APPOINTMENT_BUTTON_TAG,
																						   Type.Missing,
																						   Type.Missing);
			if (mBtnPasteAppointment == null)
			{
				mBtnPasteAppointment = (Office.CommandBarButton)standardCommandBar.Controls.Add(Office.MsoControlType.msoControlButton,
																							   Type.Missing,
																							   Type.Missing,
																							   Type.Missing,
																							   true);
				mBtnPasteAppointment.Caption = "Paste Appointment";
				mBtnPasteAppointment.Tag = PASTE_APPOINTMENT_BUTTON_TAG;
			}

			mBtnPasteAppointment.Click += new Office._CommandBarButtonEvents_ClickEventHandler(PasteAppointment_Click);

			DisposeObject(standardCommandBar);
		}

		#endregion
	}
}
