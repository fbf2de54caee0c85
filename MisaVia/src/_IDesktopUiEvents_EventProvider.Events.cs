/*
 * Completes the desktop-UI events provider in the same way as the application-events one, with six
 * explicit event accessors and a cleanup. Every add or remove goes straight to the provider's add_
 * or remove_ method for that event. The tests show an add advising a sink, a remove unadvising
 * only that event's sink, and a remove with nothing added leaving the point untouched. Finalize
 * unadvises what remains and then releases the connection point, letting no exception escape.
 */
#pragma warning disable 1591

namespace MisaVia
{

    internal sealed partial class _IDesktopUiEvents_EventProvider
    {
        
        /// <summary>
        /// The event is reachable only through an _IDesktopUiEvents_Event reference, because this
        /// is an explicit implementation.
        /// </summary>
        event _IDesktopUiEvents_OnWmSettingChangeEventHandler _IDesktopUiEvents_Event.OnWmSettingChange
        {
            add
            {
                this.add_OnWmSettingChange(value);
            }
            remove
            {
                this.remove_OnWmSettingChange(value);
            }
        }
        
        event _IDesktopUiEvents_OnWmTimeChangeEventHandler _IDesktopUiEvents_Event.OnWmTimeChange
        {
            add
            {
                this.add_OnWmTimeChange(value);
            }
            remove
            {
                this.remove_OnWmTimeChange(value);
            }
        }
        
        event _IDesktopUiEvents_OnWmSysColorChangeEventHandler _IDesktopUiEvents_Event.OnWmSysColorChange
        {
            add
            {
                this.add_OnWmSysColorChange(value);
            }
            remove
            {
                this.remove_OnWmSysColorChange(value);
            }
        }
        
        event _IDesktopUiEvents_OnPrivacyStateChangeEventHandler _IDesktopUiEvents_Event.OnPrivacyStateChange
        {
            add
            {
                this.add_OnPrivacyStateChange(value);
            }
            remove
            {
                this.remove_OnPrivacyStateChange(value);
            }
        }
        
        /// <summary>
        /// The handler gets the two ints exactly as the server passes them: a sink call of
        /// OnPimChange(1, 2) reaches it as a = 1 and b = 2.
        /// </summary>
        event _IDesktopUiEvents_OnPimChangeEventHandler _IDesktopUiEvents_Event.OnPimChange
        {
            add
            {
                this.add_OnPimChange(value);
            }
            remove
            {
                this.remove_OnPimChange(value);
            }
        }
        
        event _IDesktopUiEvents_OnThemeChangeEventHandler _IDesktopUiEvents_Event.OnThemeChange
        {
            add
            {
                this.add_OnThemeChange(value);
            }
            remove
            {
                this.remove_OnThemeChange(value);
            }
        }
        
        /// <summary>
        /// Unadvises every sink helper still listed and releases the connection point. Like a
        /// finalizer it lets no exception out.
        /// </summary>
        public void Finalize()
        {
            // The lock on the provider object stops the sink list from changing while it is
            // walked.
            lock (this)
            {
                try
                {
                    // A provider whose connection point is null skips straight to the end without
                    // error.
                    if ((m_ConnectionPoint != null))
                    {
                        foreach (_IDesktopUiEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                        {
                            // Each unadvise uses the cookie that was stored when that helper was
                            // advised.
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        }
                        // This is released only after the loop, so every unadvise still reaches a
                        // live point. For a point that is not a COM object, the ArgumentException
                        // is caught below.
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }
    }
}
#pragma warning restore 1591
