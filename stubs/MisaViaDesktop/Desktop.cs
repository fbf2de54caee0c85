// Stand-in for the MisaVia desktop application and its add-in manager, as the add-in sees them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using AddinInterfacesLib;
using PalmDateBook;

namespace MisaViaDesktop
{
  public class Desktop : MisaVia.DesktopApplication
  {
    private DesktopAddinManager mAddinManager = new DesktopAddinManager();
    private DateBookPim mDateBook = new DateBookPim();

    public MisaVia.AddinManager AddinManager { get { return mAddinManager; } }
    public object DateBookPim { get { return mDateBook; } }
    public DesktopAddinManager Addins { get { return mAddinManager; } }

    // One event a line: start|end|description[|note[|untimed]], dates as M/d/yyyy h:mm AM,
    // untimed as 1. Blank lines and lines starting with # are passed over.
    public void LoadEvents(string path)
    {
      foreach (string line in File.ReadAllLines(path))
      {
        if (line.Trim().Length == 0 || line.StartsWith("#"))
        {
          continue;
        }
        string[] fields = line.Split('|');
        DateBookEvent evt = mDateBook.AddEventVb(DateTime.Parse(fields[0], CultureInfo.InvariantCulture),
          DateTime.Parse(fields[1], CultureInfo.InvariantCulture), fields[2]);
        evt.Note = fields.Length > 3 ? fields[3] : "";
        evt.Untimed = fields.Length > 4 ? int.Parse(fields[4]) : 0;
      }
    }
  }

  public class DesktopCommand
  {
    public string Name;
    public IDesktopCommand Command;
    public string BitmapFileName;
    public string UiText;
    public string ContextMenuText;

    // The menu shows the UI text up to its first tab.
    public string MenuText { get { return UiText.Split('\t')[0]; } }
  }

  public class DesktopAddinManager : MisaVia.AddinManager
  {
    // The registered commands; a command's ID is its place in this list, from 1.
    public List<DesktopCommand> Registered = new List<DesktopCommand>();

    public void AddAddinCommand(int Cookie, string CommandName, object pICommand, out int CommandId)
    {
      Registered.Add(new DesktopCommand { Name = CommandName, Command = (IDesktopCommand)pICommand });
      CommandId = Registered.Count;
    }

    public void AddAddinCommandDetailsVb(int CommandId, string BitmapFileName, string UiText, int SupportedPims)
    {
      Registered[CommandId - 1].BitmapFileName = BitmapFileName;
      Registered[CommandId - 1].UiText = UiText;
    }

    public void SetAddinCommandContextMenuInfo(int CommandId, int CreatorId, string SelectedMenuText, string UnselectedMenuText)
    {
      Registered[CommandId - 1].ContextMenuText = SelectedMenuText ?? UnselectedMenuText;
    }
  }
}
