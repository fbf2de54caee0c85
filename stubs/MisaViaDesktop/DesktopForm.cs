// Stand-in for the MisaVia desktop's window: the date book's events, an add-ins menu and the
// event list's context menu with each registered command.
using System;
using System.Windows.Forms;
using PalmDateBook;

namespace MisaViaDesktop
{
  /// <summary>
  /// Shows the date book's events in a list and copies the selected row's event into the date
  /// book's SelectedEvent. Each command registered before construction gets an Add-ins menu item
  /// and a context-menu item; choosing one runs its OnCommand, then relists the events.
  /// </summary>
  public class DesktopForm : Form
  {
    private DateBookPim mDateBook;
    public ListView mLvwEvents = new ListView();
    public ToolStripMenuItem mMnuAddins = new ToolStripMenuItem("&Add-ins");
    public ContextMenuStrip mCtxEvents = new ContextMenuStrip();

    public DesktopForm(Desktop desktop)
    {
      mDateBook = (DateBookPim)desktop.DateBookPim;
      Text = "MisaVia Desktop - Date Book";
      ClientSize = new System.Drawing.Size(720, 360);
      mLvwEvents.View = View.Details;
      mLvwEvents.FullRowSelect = true;
      mLvwEvents.MultiSelect = false;
      mLvwEvents.HideSelection = false;
      mLvwEvents.Dock = DockStyle.Fill;
      foreach (string column in new string[] { "Start", "End", "Description", "Note", "Untimed" })
      {
        mLvwEvents.Columns.Add(column, column == "Untimed" ? 60 : 160);
      }
      mLvwEvents.ContextMenuStrip = mCtxEvents;
      mLvwEvents.SelectedIndexChanged += delegate
      {
        mDateBook.SelectedEvent = mLvwEvents.SelectedItems.Count == 0 ? null : (IDateBookEvent)mLvwEvents.SelectedItems[0].Tag;
      };

      foreach (DesktopCommand command in desktop.Addins.Registered)
      {
        DesktopCommand chosen = command;
        mMnuAddins.DropDownItems.Add(command.MenuText, null, delegate { Choose(chosen); });
        mCtxEvents.Items.Add(command.ContextMenuText, null, delegate { Choose(chosen); });
      }
      MenuStrip menu = new MenuStrip();
      menu.Items.Add(mMnuAddins);
      Controls.Add(mLvwEvents);
      Controls.Add(menu);
      MainMenuStrip = menu;
      ShowEvents();
    }

    private void Choose(DesktopCommand command)
    {
      command.Command.OnCommand();
      ShowEvents();
    }

    // Lists every event, keeping the selected one selected.
    public void ShowEvents()
    {
      IDateBookEvent selected = mDateBook.SelectedEvent;
      mLvwEvents.Items.Clear();
      foreach (DateBookEvent evt in mDateBook.Events)
      {
        ListViewItem item = new ListViewItem(new string[] { evt.StartTimeVb.ToString("M/d/yyyy h:mm tt"),
          evt.EndTimeVb.ToString("M/d/yyyy h:mm tt"), evt.Description, evt.Note, evt.Untimed.ToString() });
        item.Tag = evt;
        mLvwEvents.Items.Add(item);
        item.Selected = evt == selected;
      }
    }
  }
}
