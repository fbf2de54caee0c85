using System;

namespace MisaVia
{
    /// <summary>
    /// The desktop's application events, as the sink helper receives them.
    /// </summary>
    public interface _IApplicationEvents
    {
        void OnQueryHotSyncStart(string a, ref int b, ref string c);

        void OnHotSyncEndError(string a);

        void OnHotSyncEndSuccess(string a);

        void OnHotSyncStart(string a);

        void OnUserChange(string a, string b);
    }

    /// <summary>
    /// The desktop's UI events, as the sink helper receives them.
    /// </summary>
    public interface _IDesktopUiEvents
    {
        void OnWmSettingChange();

        void OnWmTimeChange();

        void OnWmSysColorChange();

        void OnPrivacyStateChange(int a);

        void OnPimChange(int a, int b);

        void OnThemeChange(int a);
    }

    public delegate void _IApplicationEvents_OnQueryHotSyncStartEventHandler(string a, out int b, out string c);

    public delegate void _IApplicationEvents_OnHotSyncEndErrorEventHandler(string a);

    public delegate void _IApplicationEvents_OnHotSyncEndSuccessEventHandler(string a);

    public delegate void _IApplicationEvents_OnHotSyncStartEventHandler(string a);

    public delegate void _IApplicationEvents_OnUserChangeEventHandler(string a, string b);

    public delegate void _IDesktopUiEvents_OnWmSettingChangeEventHandler();

    public delegate void _IDesktopUiEvents_OnWmTimeChangeEventHandler();

    public delegate void _IDesktopUiEvents_OnWmSysColorChangeEventHandler();

    public delegate void _IDesktopUiEvents_OnPrivacyStateChangeEventHandler(int a);

    public delegate void _IDesktopUiEvents_OnPimChangeEventHandler(int a, int b);

    public delegate void _IDesktopUiEvents_OnThemeChangeEventHandler(int a);

    /// <summary>
    /// The application events as .NET events; _IApplicationEvents_EventProvider implements them.
    /// </summary>
    public interface _IApplicationEvents_Event
    {
        event _IApplicationEvents_OnQueryHotSyncStartEventHandler OnQueryHotSyncStart;

        event _IApplicationEvents_OnHotSyncEndErrorEventHandler OnHotSyncEndError;

        event _IApplicationEvents_OnHotSyncEndSuccessEventHandler OnHotSyncEndSuccess;

        event _IApplicationEvents_OnHotSyncStartEventHandler OnHotSyncStart;

        event _IApplicationEvents_OnUserChangeEventHandler OnUserChange;
    }

    /// <summary>
    /// The UI events as .NET events; _IDesktopUiEvents_EventProvider implements them.
    /// </summary>
    public interface _IDesktopUiEvents_Event
    {
        event _IDesktopUiEvents_OnWmSettingChangeEventHandler OnWmSettingChange;

        event _IDesktopUiEvents_OnWmTimeChangeEventHandler OnWmTimeChange;

        event _IDesktopUiEvents_OnWmSysColorChangeEventHandler OnWmSysColorChange;

        event _IDesktopUiEvents_OnPrivacyStateChangeEventHandler OnPrivacyStateChange;

        event _IDesktopUiEvents_OnPimChangeEventHandler OnPimChange;

        event _IDesktopUiEvents_OnThemeChangeEventHandler OnThemeChange;
    }

    /// <summary>
    /// Registers an add-in's commands with the desktop.
    /// </summary>
    public interface IDesktopAddinManager
    {
        void AddAddinCommand(int Cookie, string CommandName, object pICommand, out int CommandId);

        void AddAddinCommandDetailsVb(int CommandId, string BitmapFileName, string UiText, int SupportedPims);

        void SetAddinCommandContextMenuInfo(int CommandId, int CreatorId, string SelectedMenuText, string UnselectedMenuText);
    }

    public interface AddinManager : IDesktopAddinManager
    {
    }

    /// <summary>
    /// The desktop as an add-in sees it.
    /// </summary>
    public interface DesktopApplication
    {
        AddinManager AddinManager
        {
            get;
        }

        /// <summary>
        /// The date book; callers cast it to the date book's own type.
        /// </summary>
        object DateBookPim
        {
            get;
        }
    }
}
