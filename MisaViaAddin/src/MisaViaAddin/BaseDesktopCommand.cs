using Radar;

using MisaVia;
using AddinInterfacesLib;

namespace MisaViaAddin
{
  public abstract class BaseDesktopCommand : IDesktopCommand
  {
    // Pointer to MisaVia.
    protected DesktopApplication mPalmApp = null;
    /// <summary>
    /// A public field so it can be passed by ref when the host assigns the command ID.
    /// </summary>
    public int mID;

    // The description and ID of the context menu item.
    public string Description;

    // Constructor for the test command.
    public BaseDesktopCommand(DesktopApplication palmApp)
    {
      mPalmApp = palmApp;
    }

    public int ID
    {
      set
      {
        mID = value;
      }
      get
      {
        return mID;
      }
    }

    /// <summary>
    /// Subclasses catch their own exceptions, so a failed command doesn't reach the host.
    /// </summary>
    public abstract void OnCommand();
  }
}
