/*
 * Bridges a COM desktop add-in host and .NET code, in both directions. The two sink helper classes
 * implement event interfaces. Each incoming event method checks its matching public delegate field
 * and, if one is set, invokes it with the same arguments, so whatever fills those fields receives
 * the events. Each helper also carries an int cookie field that starts at zero. AddinManagerClass
 * is an imported COM class whose extern methods run in the COM object, not in .NET code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MisaVia
{
    /// <summary>
    /// ClassInterfaceType.None means COM sees this type only through the event interface it
    /// implements, with no generated class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IDesktopUiEvents_SinkHelper : _IDesktopUiEvents
    {
        /// <summary>
        /// Internal, so only code in this assembly can create a sink. It starts with no handlers
        /// attached and a zero cookie, so every event is ignored until a delegate field is
        /// assigned.
        /// </summary>
        internal _IDesktopUiEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnWmSettingChangeDelegate = null;
            m_OnWmTimeChangeDelegate = null;
            m_OnWmSysColorChangeDelegate = null;
            m_OnPrivacyStateChangeDelegate = null;
            m_OnPimChangeDelegate = null;
            m_OnThemeChangeDelegate = null;
        }

        public _IDesktopUiEvents_OnWmSettingChangeEventHandler m_OnWmSettingChangeDelegate;

        public _IDesktopUiEvents_OnWmTimeChangeEventHandler m_OnWmTimeChangeDelegate;

        public _IDesktopUiEvents_OnWmSysColorChangeEventHandler m_OnWmSysColorChangeDelegate;

        public _IDesktopUiEvents_OnPrivacyStateChangeEventHandler m_OnPrivacyStateChangeDelegate;

        public _IDesktopUiEvents_OnPimChangeEventHandler m_OnPimChangeDelegate;

        public _IDesktopUiEvents_OnThemeChangeEventHandler m_OnThemeChangeDelegate;

        /// <summary>
        /// Starts at zero and is public so outside code can store a value in it; nothing in this
        /// class reads it.
        /// </summary>
        public int m_dwCookie;

        public void OnWmSettingChange()
        {
            // With no handler assigned the event is dropped silently; the same null check guards
            // every event method in both sink classes.
            if (m_OnWmSettingChangeDelegate != null)
            {
                m_OnWmSettingChangeDelegate();
                return;
            }
        }

        public void OnWmTimeChange()
        {
            if (m_OnWmTimeChangeDelegate != null)
            {
                m_OnWmTimeChangeDelegate();
                return;
            }
        }

        public void OnWmSysColorChange()
        {
            if (m_OnWmSysColorChangeDelegate != null)
            {
                m_OnWmSysColorChangeDelegate();
                return;
            }
        }

        public void OnPrivacyStateChange(int a)
        {
            if (m_OnPrivacyStateChangeDelegate != null)
            {
                m_OnPrivacyStateChangeDelegate(a);
                return;
            }
        }

        public void OnPimChange(int a, int b)
        {
            if (m_OnPimChangeDelegate != null)
            {
                m_OnPimChangeDelegate(a, b);
                return;
            }
        }

        public void OnThemeChange(int a)
        {
            if (m_OnThemeChangeDelegate != null)
            {
                m_OnThemeChangeDelegate(a);
                return;
            }
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IApplicationEvents_SinkHelper : _IApplicationEvents
    {
        internal _IApplicationEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnQueryHotSyncStartDelegate = null;
            m_OnHotSyncEndErrorDelegate = null;
            m_OnHotSyncEndSuccessDelegate = null;
            m_OnHotSyncStartDelegate = null;
            m_OnUserChangeDelegate = null;
        }

        public _IApplicationEvents_OnQueryHotSyncStartEventHandler m_OnQueryHotSyncStartDelegate;

        public _IApplicationEvents_OnHotSyncEndErrorEventHandler m_OnHotSyncEndErrorDelegate;

        public _IApplicationEvents_OnHotSyncEndSuccessEventHandler m_OnHotSyncEndSuccessDelegate;

        public _IApplicationEvents_OnHotSyncStartEventHandler m_OnHotSyncStartDelegate;

        public _IApplicationEvents_OnUserChangeEventHandler m_OnUserChangeDelegate;

        public int m_dwCookie;

        /// <summary>
        /// b and c arrive by ref from COM but are passed to the delegate as out, so an attached
        /// handler must assign both before returning. With no handler, both keep the values the
        /// caller passed in.
        /// </summary>
        public void OnQueryHotSyncStart(string a, ref int b, ref string c)
        {
            if (m_OnQueryHotSyncStartDelegate != null)
            {
                m_OnQueryHotSyncStartDelegate(a, out b, out c);
                return;
            }
        }

        public void OnHotSyncEndError(string a)
        {
            if (m_OnHotSyncEndErrorDelegate != null)
            {
                m_OnHotSyncEndErrorDelegate(a);
                return;
            }
        }

        public void OnHotSyncEndSuccess(string a)
        {
            if (m_OnHotSyncEndSuccessDelegate != null)
            {
                m_OnHotSyncEndSuccessDelegate(a);
                return;
            }
        }

        public void OnHotSyncStart(string a)
        {
            if (m_OnHotSyncStartDelegate != null)
            {
                m_OnHotSyncStartDelegate(a);
                return;
            }
        }

        public void OnUserChange(string a, string b)
        {
            if (m_OnUserChangeDelegate != null)
            {
                m_OnUserChangeDelegate(a, b);
                return;
            }
        }
    }

    /// <summary>
    /// ComImport with this Guid makes new AddinManagerClass() activate the COM class registered
    /// under that CLSID; FCanCreate marks the class as creatable.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("CAE53349-4388-11D4-80F3-00C04FA03755")]
    public class AddinManagerClass : IDesktopAddinManager, AddinManager
    {
        /// <summary>
        /// InternalCall extern methods have no .NET body; each call is forwarded to the COM object
        /// and matched by its DispId. The CommandId written here has the same name and type as the
        /// first parameter of the methods below.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void AddAddinCommand([In] int Cookie, [In, MarshalAs(UnmanagedType.BStr)] string CommandName, [In, MarshalAs(UnmanagedType.IUnknown)] object pICommand, out int CommandId);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void AddAddinCommandDetails([In] int CommandId, [In] int hInstance, [In] int BitmapId, [In, MarshalAs(UnmanagedType.BStr)] string UiText, [In] int SupportedPims);

        /// <summary>
        /// Differs from AddAddinCommandDetails in taking a bitmap file name where that method takes
        /// an hInstance and a BitmapId.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void AddAddinCommandDetailsVb([In] int CommandId, [In, MarshalAs(UnmanagedType.BStr)] string BitmapFileName, [In, MarshalAs(UnmanagedType.BStr)] string UiText, [In] int SupportedPims);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void SetAddinCommandEnableInfo([In] int CommandId, [In] int CreatorId, [In] int Enable);

        /// <summary>
        /// Takes two menu texts, SelectedMenuText and UnselectedMenuText, for the same CommandId
        /// and CreatorId.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void SetAddinCommandContextMenuInfo([In] int CommandId, [In] int CreatorId, [In, MarshalAs(UnmanagedType.BStr)] string SelectedMenuText, [In, MarshalAs(UnmanagedType.BStr)] string UnselectedMenuText);
    }

}
