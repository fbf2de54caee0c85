#pragma warning disable 1591

namespace MisaVia
{

    internal sealed partial class _IApplicationEvents_EventProvider
    {
        
        /// <summary>
        /// These are explicit implementations, so handlers are attached through an
        /// _IApplicationEvents_Event reference, as the tests do. A handler of this event fills out
        /// parameters, and those reach the caller's ref arguments.
        /// </summary>
        event _IApplicationEvents_OnQueryHotSyncStartEventHandler _IApplicationEvents_Event.OnQueryHotSyncStart
        {
            add
            {
                this.add_OnQueryHotSyncStart(value);
            }
            remove
            {
                this.remove_OnQueryHotSyncStart(value);
            }
        }
        
        event _IApplicationEvents_OnHotSyncEndErrorEventHandler _IApplicationEvents_Event.OnHotSyncEndError
        {
            add
            {
                this.add_OnHotSyncEndError(value);
            }
            remove
            {
                this.remove_OnHotSyncEndError(value);
            }
        }
        
        event _IApplicationEvents_OnHotSyncEndSuccessEventHandler _IApplicationEvents_Event.OnHotSyncEndSuccess
        {
            add
            {
                this.add_OnHotSyncEndSuccess(value);
            }
            remove
            {
                this.remove_OnHotSyncEndSuccess(value);
            }
        }
        
        event _IApplicationEvents_OnHotSyncStartEventHandler _IApplicationEvents_Event.OnHotSyncStart
        {
            add
            {
                this.add_OnHotSyncStart(value);
            }
            remove
            {
                this.remove_OnHotSyncStart(value);
            }
        }
        
        event _IApplicationEvents_OnUserChangeEventHandler _IApplicationEvents_Event.OnUserChange
        {
            add
            {
                this.add_OnUserChange(value);
            }
            remove
            {
                this.remove_OnUserChange(value);
            }
        }
        
        /// <summary>
        /// Unadvises every sink helper still listed and releases the connection point. Like a
        /// finalizer it lets no exception out.
        /// </summary>
        public void Finalize()
        {
            // Locking the provider keeps this walk over m_aEventSinkHelpers from running alongside
            // any other call that locks the same object.
            lock (this)
            {
                try
                {
                    // With no connection point there is nothing to unadvise or release.
                    if ((m_ConnectionPoint != null))
                    {
                        foreach (_IApplicationEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                        {
                            // Each helper's m_dwCookie names its advised sink on the connection
                            // point.
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        }
                        // If the point is not a COM object, ReleaseComObject throws
                        // ArgumentException. The empty catch swallows it, and the unadvising is
                        // already done by then.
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
