/*
 * Connects .NET handlers for five events to a COM source through its connection point. Each add
 * method takes the lock on this instance and runs Init on first use to find the connection point
 * and create the helper list. It then advises a new _IApplicationEvents_SinkHelper that carries
 * just that one delegate and keeps it, with its cookie, in the shared list. Each remove method
 * unadvises the first helper holding an equal delegate. When that was the last helper of any
 * event, it releases the connection point and drops the list, so a later add starts over from
 * Init.
 */
#pragma warning disable 1591

namespace MisaVia
{

    using System.Runtime.InteropServices;
    
    
    internal sealed partial class _IApplicationEvents_EventProvider : MisaVia._IApplicationEvents_Event, System.IDisposable
    {
        
        /// <summary>
        /// Source object from the constructor; only Init reads it, each time a connection is
        /// opened.
        /// </summary>
        private System.Runtime.InteropServices.UCOMIConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// One sink helper for each live registration of any of the five events, in the order
        /// added. It is null before the first add and again after the last remove, which is why the
        /// remove methods test for null before reading Count.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null means no connection: each add method calls Init on seeing null, and the remove that
        /// takes out the last helper releases it and sets it back to null.
        /// </summary>
        private System.Runtime.InteropServices.UCOMIConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Finds the connection point for the event interface whose id is built from the byte
        /// array, then starts an empty helper list. Callers run it only under the lock and only
        /// while m_ConnectionPoint is null, so replacing the list drops no live helper.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.UCOMIConnectionPoint tp = null;
            System.Guid tmp = new System.Guid(new byte[] {
                        50, 135, 153, 225, 139, 124, 213, 17, 129, 252, 0, 192, 79, 160, 55, 85});
            // An error from the container comes back as an exception, leaving m_ConnectionPoint
            // null so the next add calls Init again.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out tp);
            m_ConnectionPoint = ((System.Runtime.InteropServices.UCOMIConnectionPoint)(tp));
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Each call gives the handler a sink of its own, so adding the same delegate twice makes
        /// two helpers with two cookies, and it takes two removes to drop both.
        /// </summary>
        public void add_OnQueryHotSyncStart(_IApplicationEvents_OnQueryHotSyncStartEventHandler value)

        {
            // Every add and remove method locks this same object, since all of them share the list
            // and the connection point.
            lock (this)
            {
                if ((m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IApplicationEvents_SinkHelper sinkHelper = new _IApplicationEvents_SinkHelper();
                int cookie = 0;
                // The cookie returned here is what Unadvise needs later; if Advise throws, the
                // helper is never added to the list.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Only this delegate field is set; the helper's fields for the other events stay
                // null, so their remove methods pass over it.
                sinkHelper.m_OnQueryHotSyncStartDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Takes out at most one registration: the first helper in list order whose
        /// OnQueryHotSyncStart delegate equals value. A value never added, or a call while nothing
        /// is connected, changes nothing.
        /// </summary>
        public void remove_OnQueryHotSyncStart(_IApplicationEvents_OnQueryHotSyncStartEventHandler value)
        {
            lock (this)
            {
                // This snapshot of the size decides below whether the removed helper was the last
                // one. A list nulled by the last removal counts as empty.
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int index = 0;
                if ((0 < count))
                {
                    do
                    {
                        _IApplicationEvents_SinkHelper sinkHelper = ((_IApplicationEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnQueryHotSyncStartDelegate != null) 
                                    && (sinkHelper.m_OnQueryHotSyncStartDelegate.Equals(value) == true)))
                        {
                            // Only one RemoveAt happens per call, because the loop breaks right
                            // after it, so the shifted indexes are never read.
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // count covers all five events. With count 3, one match leaves two
                            // helpers and the connection stays open; only with count 1 does the
                            // code fall through to the teardown.
                            if ((count > 1))
                            {
                                break;
                            }
                            // Releasing the COM reference and clearing both fields returns the
                            // provider to the state it had before the first add.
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
        /// Same steps as the OnQueryHotSyncStart add, but the new helper carries only the
        /// OnHotSyncEndError delegate.
        /// </summary>
        public void add_OnHotSyncEndError(_IApplicationEvents_OnHotSyncEndErrorEventHandler value)

        {
            lock (this)
            {
                if ((m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IApplicationEvents_SinkHelper sinkHelper = new _IApplicationEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnHotSyncEndErrorDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Matches only on the OnHotSyncEndError field, so a helper added for another event is
        /// skipped even if it holds the same delegate object.
        /// </summary>
        public void remove_OnHotSyncEndError(_IApplicationEvents_OnHotSyncEndErrorEventHandler value)
        {
            lock (this)
            {
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int index = 0;
                if ((0 < count))
                {
                    do
                    {
                        _IApplicationEvents_SinkHelper sinkHelper = ((_IApplicationEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnHotSyncEndErrorDelegate != null) 
                                    && (sinkHelper.m_OnHotSyncEndErrorDelegate.Equals(value) == true)))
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
        /// Registers an OnHotSyncEndSuccess handler with its own helper and cookie, opening the
        /// connection first if none is open.
        /// </summary>
        public void add_OnHotSyncEndSuccess(_IApplicationEvents_OnHotSyncEndSuccessEventHandler value)

        {
            lock (this)
            {
                if ((m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IApplicationEvents_SinkHelper sinkHelper = new _IApplicationEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnHotSyncEndSuccessDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// If the list holds helpers for OnHotSyncEndError and OnHotSyncEndSuccess, removing the
        /// second leaves the first advised and the connection open.
        /// </summary>
        public void remove_OnHotSyncEndSuccess(_IApplicationEvents_OnHotSyncEndSuccessEventHandler value)
        {
            lock (this)
            {
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int index = 0;
                if ((0 < count))
                {
                    do
                    {
                        _IApplicationEvents_SinkHelper sinkHelper = ((_IApplicationEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnHotSyncEndSuccessDelegate != null) 
                                    && (sinkHelper.m_OnHotSyncEndSuccessDelegate.Equals(value) == true)))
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
        /// Registers an OnHotSyncStart handler; the new helper goes to the end of the list, after
        /// every earlier registration.
        /// </summary>
        public void add_OnHotSyncStart(_IApplicationEvents_OnHotSyncStartEventHandler value)

        {
            lock (this)
            {
                if ((m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IApplicationEvents_SinkHelper sinkHelper = new _IApplicationEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnHotSyncStartDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// For helpers [A, B] both holding OnHotSyncStart delegates, removing B finds no match at
        /// index 0, removes index 1 with count 2, and breaks with A still advised.
        /// </summary>
        public void remove_OnHotSyncStart(_IApplicationEvents_OnHotSyncStartEventHandler value)
        {
            lock (this)
            {
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int index = 0;
                if ((0 < count))
                {
                    do
                    {
                        _IApplicationEvents_SinkHelper sinkHelper = ((_IApplicationEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnHotSyncStartDelegate != null) 
                                    && (sinkHelper.m_OnHotSyncStartDelegate.Equals(value) == true)))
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
        /// Registers an OnUserChange handler the same way as the other add methods, under the same
        /// lock.
        /// </summary>
        public void add_OnUserChange(_IApplicationEvents_OnUserChangeEventHandler value)

        {
            lock (this)
            {
                if ((m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IApplicationEvents_SinkHelper sinkHelper = new _IApplicationEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnUserChangeDelegate = value;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }
        
        /// <summary>
        /// Once this removes the last helper of any event, the list is null, and the next remove of
        /// any event finds count 0 and returns at once.
        /// </summary>
        public void remove_OnUserChange(_IApplicationEvents_OnUserChangeEventHandler value)
        {
            lock (this)
            {
                int count = ((m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count);
                int index = 0;
                if ((0 < count))
                {
                    do
                    {
                        _IApplicationEvents_SinkHelper sinkHelper = ((_IApplicationEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OnUserChangeDelegate != null) 
                                    && (sinkHelper.m_OnUserChangeDelegate.Equals(value) == true)))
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
        /// Only stores the container; no connection point is looked up until the first handler is
        /// added.
        /// </summary>
        public _IApplicationEvents_EventProvider(object container)
        {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.UCOMIConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// Runs Finalize and then tells the garbage collector not to call this object's finalizer
        /// later.
        /// </summary>
        public void Dispose()
        {
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
#pragma warning restore 1591
