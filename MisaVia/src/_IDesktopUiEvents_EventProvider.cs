/*
 * Attaches .NET handlers for six events to a COM source through a connection point, using one
 * pattern for every event. An add method, under the lock on this instance, calls Init when no
 * connection is open. It then advises a new _IDesktopUiEvents_SinkHelper that holds that single
 * delegate and stores the helper with its advise cookie in one list shared by all six events. A
 * remove method scans that list for the first helper whose field for its event equals the given
 * delegate and unadvises it. When that helper was the only one left, the method releases the
 * connection point and clears the list so the cycle can begin again.
 */
#pragma warning disable 1591

namespace MisaVia
{

    using System.Runtime.InteropServices;

    internal sealed partial class _IDesktopUiEvents_EventProvider : MisaVia._IDesktopUiEvents_Event, System.IDisposable
    {
        
        /// <summary>
        /// COM source passed to the constructor; Init asks it for the connection point each time a
        /// new connection is opened.
        /// </summary>
        private System.Runtime.InteropServices.UCOMIConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Registrations of all six events share this list, one helper per add call. It is null
        /// before the first add and after the teardown in a remove.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Open connection point, or null while no handler of any event is registered; being null
        /// is what makes an add call Init.
        /// </summary>
        private System.Runtime.InteropServices.UCOMIConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Looks up the connection point by the interface id built from the sixteen bytes and
        /// creates an empty helper list.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.UCOMIConnectionPoint tp = null;
            System.Guid tmp = new System.Guid(new byte[] {
                        250, 3, 112, 57, 132, 102, 213, 17, 129, 234, 0, 192, 79, 160, 55, 85});
            // The connection point comes back through the out argument; copying it into
            // m_ConnectionPoint below is what marks the provider as connected.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out tp);
            m_ConnectionPoint = ((System.Runtime.InteropServices.UCOMIConnectionPoint)(tp));
            // Replacing the list here loses nothing, because Init runs only while
            // m_ConnectionPoint is null, when any previous list was already set to null along with
            // its last helper.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Every call advises a separate sink, so the source holds one cookie per registered
        /// handler rather than one per event.
        /// </summary>
        public void add_OnWmSettingChange(_IDesktopUiEvents_OnWmSettingChangeEventHandler value)
        {
            // The same lock guards all twelve add and remove methods, since they all read and
            // change the shared list and connection point.
            lock (this)
            {
                if ((m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IDesktopUiEvents_SinkHelper sinkHelper = new _IDesktopUiEvents_SinkHelper();
                int cookie = 0;
                // If Advise throws, the exception leaves the lock and the new helper is dropped
                // without being listed.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Set after Advise; the other five delegate fields of this helper stay null.
                sinkHelper.m_OnWmSettingChangeDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Removes one registration only: the first helper whose OnWmSettingChange delegate equals
        /// value. A delegate added twice needs two calls.
        /// </summary>
        public void remove_OnWmSettingChange(_IDesktopUiEvents_OnWmSettingChangeEventHandler value)
        {
            lock (this)
            {
                // count is read before any removal, so after RemoveAt it still holds the old size. A
                // list nulled by the last removal counts as empty.
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int index = 0;
                if ((0 < count))
                {
                    do
                    {
                        _IDesktopUiEvents_SinkHelper sinkHelper = ((_IDesktopUiEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // The null test skips helpers added for other events, whose
                        // OnWmSettingChange field was never set.
                        if (((sinkHelper.m_OnWmSettingChangeDelegate != null) 
                                    && (sinkHelper.m_OnWmSettingChangeDelegate.Equals(value) == true)))
                        {
                            // The loop breaks right after this single RemoveAt, so the index is
                            // never used against the shortened list.
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // With helpers for OnWmTimeChange and OnWmSettingChange, count is 2
                            // when removing the second; it is taken out, and the break keeps the
                            // connection open for the first.
                            if ((count > 1))
                            {
                                break;
                            }
                            // Reached only when count was 1, so the list is now empty for all six
                            // events; releasing and nulling both fields lets the next add
                            // reconnect through Init.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                        index = (index + 1);
                    }
                    while ((index < count));
                }
            }
        }
        
        /// <summary>
        /// Registers an OnWmTimeChange handler with its own sink and cookie, connecting first if
        /// needed.
        /// </summary>
        public void add_OnWmTimeChange(_IDesktopUiEvents_OnWmTimeChangeEventHandler value)

        {
            lock (this)
            {
                if ((m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IDesktopUiEvents_SinkHelper sinkHelper = new _IDesktopUiEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnWmTimeChangeDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Finds the first helper holding an equal delegate in its OnWmTimeChange field and
        /// unadvises it with the cookie stored when it was added.
        /// </summary>
        public void remove_OnWmTimeChange(_IDesktopUiEvents_OnWmTimeChangeEventHandler value)
        {
            lock (this)
            {
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int index = 0;
                if ((0 < count))
                {
                    do
                    {
                        _IDesktopUiEvents_SinkHelper sinkHelper = ((_IDesktopUiEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnWmTimeChangeDelegate != null) 
                                    && (sinkHelper.m_OnWmTimeChangeDelegate.Equals(value) == true)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise uses the cookie from this helper's own Advise, so only this
                            // handler's sink is disconnected.
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                        index = (index + 1);
                    }
                    while ((index < count));
                }
            }
        }
        
        /// <summary>
        /// Registers an OnWmSysColorChange handler; helpers are appended, so the remove methods
        /// find older registrations first.
        /// </summary>
        public void add_OnWmSysColorChange(_IDesktopUiEvents_OnWmSysColorChangeEventHandler value)

        {
            lock (this)
            {
                if ((m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IDesktopUiEvents_SinkHelper sinkHelper = new _IDesktopUiEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnWmSysColorChangeDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// When the same OnWmSysColorChange delegate was added twice, the earlier helper is removed
        /// first and the later one stays advised.
        /// </summary>
        public void remove_OnWmSysColorChange(_IDesktopUiEvents_OnWmSysColorChangeEventHandler value)
        {
            lock (this)
            {
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int index = 0;
                if ((0 < count))
                {
                    do
                    {
                        _IDesktopUiEvents_SinkHelper sinkHelper = ((_IDesktopUiEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnWmSysColorChangeDelegate != null) 
                                    && (sinkHelper.m_OnWmSysColorChangeDelegate.Equals(value) == true)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                        index = (index + 1);
                    }
                    while ((index < count));
                }
            }
        }
        
        /// <summary>
        /// Registers an OnPrivacyStateChange handler, opening the connection through Init if no
        /// helper of any event is listed.
        /// </summary>
        public void add_OnPrivacyStateChange(_IDesktopUiEvents_OnPrivacyStateChangeEventHandler value)

        {
            lock (this)
            {
                if ((m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IDesktopUiEvents_SinkHelper sinkHelper = new _IDesktopUiEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnPrivacyStateChangeDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// A call that finds no equal OnPrivacyStateChange delegate walks the whole list and
        /// changes nothing.
        /// </summary>
        public void remove_OnPrivacyStateChange(_IDesktopUiEvents_OnPrivacyStateChangeEventHandler value)
        {
            lock (this)
            {
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int index = 0;
                if ((0 < count))
                {
                    do
                    {
                        _IDesktopUiEvents_SinkHelper sinkHelper = ((_IDesktopUiEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnPrivacyStateChangeDelegate != null) 
                                    && (sinkHelper.m_OnPrivacyStateChangeDelegate.Equals(value) == true)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                        index = (index + 1);
                    }
                    while ((index < count));
                }
            }
        }
        
        /// <summary>
        /// Registers an OnPimChange handler with a new helper holding only that delegate.
        /// </summary>
        public void add_OnPimChange(_IDesktopUiEvents_OnPimChangeEventHandler value)

        {
            lock (this)
            {
                if ((m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IDesktopUiEvents_SinkHelper sinkHelper = new _IDesktopUiEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnPimChangeDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// If the list is null after an earlier teardown, count is 0 and the loop body never runs.
        /// </summary>
        public void remove_OnPimChange(_IDesktopUiEvents_OnPimChangeEventHandler value)
        {
            lock (this)
            {
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int index = 0;
                if ((0 < count))
                {
                    do
                    {
                        _IDesktopUiEvents_SinkHelper sinkHelper = ((_IDesktopUiEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnPimChangeDelegate != null) 
                                    && (sinkHelper.m_OnPimChangeDelegate.Equals(value) == true)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                        index = (index + 1);
                    }
                    while ((index < count));
                }
            }
        }
        
        /// <summary>
        /// Registers an OnThemeChange handler; the first add after a teardown calls Init and
        /// reconnects.
        /// </summary>
        public void add_OnThemeChange(_IDesktopUiEvents_OnThemeChangeEventHandler value)

        {
            lock (this)
            {
                if ((m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IDesktopUiEvents_SinkHelper sinkHelper = new _IDesktopUiEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnThemeChangeDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// With the list holding only a ThemeChange helper X, removing X gives count 1, so after
        /// unadvising X the connection point is released and both fields become null.
        /// </summary>
        public void remove_OnThemeChange(_IDesktopUiEvents_OnThemeChangeEventHandler value)
        {
            lock (this)
            {
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int index = 0;
                if ((0 < count))
                {
                    do
                    {
                        _IDesktopUiEvents_SinkHelper sinkHelper = ((_IDesktopUiEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnThemeChangeDelegate != null) 
                                    && (sinkHelper.m_OnThemeChangeDelegate.Equals(value) == true)))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                        index = (index + 1);
                    }
                    while ((index < count));
                }
            }
        }
        
        /// <summary>
        /// Keeps the container through a cast to UCOMIConnectionPointContainer; the lookup waits
        /// until the first add.
        /// </summary>
        public _IDesktopUiEvents_EventProvider(object container)
        {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.UCOMIConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// Calls Finalize directly, then suppresses the finalizer so the garbage collector does not
        /// run it again for this object.
        /// </summary>
        public void Dispose()
        {
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
#pragma warning restore 1591
