// Stand-in for Outlook's windows: the explorer (its folder's items, the Standard command bar, the
// date the calendar shows), the Go To Date dialog and the appointment window.
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;

namespace OutlookStandIn
{
	public class ExplorerForm : Form
	{
		public ToolStrip		mTsStandard = new ToolStrip();
		public ListView			mLvwItems = new ListView();
		public Label			mLblCalendarDate = new Label();
		public DateTime			mCalendarDate = DateTime.Today;
		private Explorer		mExplorer;
		private int				mGoToKeys;

		public ExplorerForm(Explorer explorer)
		{
			mExplorer = explorer;
			ClientSize = new System.Drawing.Size(720, 360);
			KeyPreview = true;
			mLvwItems.View = View.Details;
			mLvwItems.FullRowSelect = true;
			mLvwItems.HideSelection = false;
			mLvwItems.Dock = DockStyle.Fill;
			foreach (string column in new string[] { "Subject", "Location", "Start", "End" })
			{
				mLvwItems.Columns.Add(column, 170);
			}
			mLblCalendarDate.Dock = DockStyle.Bottom;
			Controls.Add(mLvwItems);
			Controls.Add(mLblCalendarDate);
			Controls.Add(mTsStandard);
			explorer.CommandBars.Add("Standard", mTsStandard);
			IntPtr	handle = Handle;
			ShowFolder();
		}

		// Shows the current folder: its name in the title, its items in start order.
		public void ShowFolder()
		{
			MAPIFolder	folder = mExplorer.CurrentFolder;
			Text = folder.Name + " - Outlook";
			mLvwItems.Items.Clear();
			foreach (AppointmentItem item in folder.Items)
			{
				ListViewItem	row = new ListViewItem(new string[] { item.Subject, item.Location,
					item.Start.ToString("M/d/yyyy h:mm tt"), item.AllDayEvent ? "all day" : item.End.ToString("M/d/yyyy h:mm tt") });
				row.Tag = item;
				mLvwItems.Items.Add(row);
			}
			mLblCalendarDate.Text = "Calendar shows " + mCalendarDate.ToString("dddd, M/d/yyyy");
		}

		// Ctrl+C copies the selected appointment; Alt, G, G opens Go To Date. Mono's SendKeys
		// delivers Alt as a key down with no key code. The Gs after it count whatever e.Alt says:
		// after Alt+F4 Mono may report Alt as held on every key.
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.C && e.Control && mLvwItems.SelectedItems.Count == 1)
			{
				Copy((AppointmentItem)mLvwItems.SelectedItems[0].Tag);
			}
			else if (e.KeyCode == Keys.None || e.KeyCode == Keys.Menu)
			{
				mGoToKeys = 1;
			}
			else if (e.KeyCode == Keys.G && (e.Alt || mGoToKeys > 0))
			{
				mGoToKeys = mGoToKeys > 0 ? mGoToKeys + 1 : 2;
				if (mGoToKeys == 3)
				{
					mGoToKeys = 0;
					GoToDate();
				}
			}
			else if (e.KeyCode != Keys.ShiftKey)
			{
				mGoToKeys = 0;
			}
		}

		// Puts the item on the clipboard as Outlook does: its entry ID in RenPrivateAppointment
		// after a header, a block and a gap; its store's ID in RenPrivateMessages after a block.
		private void Copy(AppointmentItem item)
		{
			MemoryStream	appointment = new MemoryStream();
			BinaryWriter	writer = new BinaryWriter(appointment);
			byte[]			folderPath = System.Text.Encoding.ASCII.GetBytes(mExplorer.CurrentFolder.FullFolderPath);
			writer.Write(new byte[24]);
			writer.Write(folderPath.Length);
			writer.Write(folderPath);
			writer.Write(new byte[8]);
			writer.Write(item.EntryID.Length);
			writer.Write(item.EntryID);
			writer.Flush();
			appointment.Position = 0;

			MemoryStream	messages = new MemoryStream();
			writer = new BinaryWriter(messages);
			writer.Write(4);
			writer.Write(1);
			writer.Write(Microsoft.Office.Interop.Outlook.Application.sSession.StoreID.Length);
			writer.Write(Microsoft.Office.Interop.Outlook.Application.sSession.StoreID);
			writer.Flush();
			messages.Position = 0;

			DataObject	data = new DataObject();
			data.SetData("RenPrivateAppointment", false, appointment);
			data.SetData("RenPrivateMessages", false, messages);
			Clipboard.SetDataObject(data, true);
		}

		private void GoToDate()
		{
			Form		dialog = new Form();
			TextBox		date = new TextBox();
			Button		ok = new Button();
			dialog.Text = "Go To Date";
			dialog.ClientSize = new System.Drawing.Size(260, 70);
			date.SetBounds(10, 10, 240, 20);
			date.Text = mCalendarDate.ToString("M/d/yyyy");
			date.SelectAll();
			ok.SetBounds(170, 40, 80, 24);
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			dialog.Controls.Add(date);
			dialog.Controls.Add(ok);
			dialog.AcceptButton = ok;
			DateTime	when;
			if (dialog.ShowDialog(this) == DialogResult.OK
				&& DateTime.TryParse(date.Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out when))
			{
				mCalendarDate = when.Date;
				ShowFolder();
			}
		}
	}

	// An appointment's window; Save and Close saves it into its folder.
	public class AppointmentForm : Form
	{
		public AppointmentItem	mItem;
		public TextBox			mTbxSubject = new TextBox();
		public TextBox			mTbxLocation = new TextBox();
		public TextBox			mTbxStart = new TextBox();
		public TextBox			mTbxEnd = new TextBox();
		public CheckBox			mChkAllDay = new CheckBox();
		public TextBox			mTbxBody = new TextBox();

		public AppointmentForm(AppointmentItem item)
		{
			mItem = item;
			Text = (item.Subject.Length > 0 ? item.Subject : "Untitled") + " - Appointment";
			ClientSize = new System.Drawing.Size(420, 300);
			string[]	labels = { "Subject", "Location", "Start", "End" };
			TextBox[]	boxes = { mTbxSubject, mTbxLocation, mTbxStart, mTbxEnd };
			for (int i = 0; i < boxes.Length; i++)
			{
				Label	label = new Label();
				label.Text = labels[i];
				label.SetBounds(10, 12 + 28 * i, 70, 20);
				boxes[i].SetBounds(80, 10 + 28 * i, 330, 20);
				Controls.Add(label);
				Controls.Add(boxes[i]);
			}
			mTbxSubject.Text = item.Subject;
			mTbxLocation.Text = item.Location;
			mTbxStart.Text = item.Start.ToString("M/d/yyyy h:mm tt");
			mTbxEnd.Text = item.End.ToString("M/d/yyyy h:mm tt");
			mChkAllDay.Text = "All day event";
			mChkAllDay.Checked = item.AllDayEvent;
			mChkAllDay.SetBounds(80, 122, 330, 20);
			mTbxBody.Multiline = true;
			mTbxBody.Text = item.Body;
			mTbxBody.SetBounds(10, 150, 400, 110);
			Button	save = new Button();
			save.Text = "Save and Close";
			save.SetBounds(290, 268, 120, 24);
			save.Click += delegate { SaveAndClose(); };
			Controls.Add(mChkAllDay);
			Controls.Add(mTbxBody);
			Controls.Add(save);
		}

		public void SaveAndClose()
		{
			mItem.Subject = mTbxSubject.Text;
			mItem.Location = mTbxLocation.Text;
			mItem.Start = DateTime.Parse(mTbxStart.Text, CultureInfo.InvariantCulture);
			mItem.End = DateTime.Parse(mTbxEnd.Text, CultureInfo.InvariantCulture);
			mItem.AllDayEvent = mChkAllDay.Checked;
			mItem.Body = mTbxBody.Text;
			mItem.Save();
			((ExplorerForm)Owner).ShowFolder();
			Close();
		}
	}
}
