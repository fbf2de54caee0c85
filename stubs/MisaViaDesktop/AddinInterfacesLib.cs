// Stand-in for the MisaVia desktop's add-in interfaces: what an add-in and its commands implement.
namespace AddinInterfacesLib
{
  public interface IDesktopAddin
  {
    void OnInitialize(object pUnk, int cookie, int desktopVersion, int param, ref int success);
    void OnUninitialize();
    void GetFrameworkVersion(ref int version);
    void ShowAboutBox(int wndParent);
    void ShowProperties(int wndParent);
  }

  public interface IDesktopCommand
  {
    void OnCommand();
  }
}
