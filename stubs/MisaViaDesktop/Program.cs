// Stand-in for the MisaVia desktop's start: loads the add-in and runs the desktop's window.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AddinInterfacesLib;

namespace MisaViaDesktop
{
  public static class Program
  {
    public const string ADDIN_PROGID = "MisaViaAddin.Addin";

    // MisaViaDesktop.exe [events file]
    [STAThread]
    public static void Main(string[] args)
    {
      Desktop desktop = new Desktop();
      if (args.Length > 0)
      {
        desktop.LoadEvents(args[0]);
      }
      int success;
      IDesktopAddin addin = LoadAddin(desktop, out success);
      if (success != 1)
      {
        MessageBox.Show("The add-in " + ADDIN_PROGID + " failed to initialize.", "MisaVia Desktop");
      }
      Application.Run(new DesktopForm(desktop));
      addin.OnUninitialize();
    }

    // Does the host's part: creates the add-in by its ProgId, asks its framework version and
    // initializes it.
    public static IDesktopAddin LoadAddin(Desktop desktop, out int success)
    {
      Assembly assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MisaViaAddin.dll"));
      Type addinType = Array.Find(assembly.GetTypes(), t => Attribute.IsDefined(t, typeof(ProgIdAttribute))
        && ((ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute))).Value == ADDIN_PROGID);
      IDesktopAddin addin = (IDesktopAddin)Activator.CreateInstance(addinType);
      int version = 0;
      addin.GetFrameworkVersion(ref version);
      success = 0;
      addin.OnInitialize(desktop, 1, version, 0, ref success);
      return addin;
    }
  }
}
