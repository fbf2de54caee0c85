/*
 * Checks the two COM event providers against a connection point built in the test, with no COM
 * server involved. Each test hands a provider the ConnectionPoints object and adds handlers
 * through the event interface. It then calls every advised sink directly, as a server would, and
 * checks that the calls reach the handlers, that removing a handler unadvises only its sink, and
 * that Dispose unadvises the rest. The assembly attribute turns off parallel runs for the whole
 * project, whose other tests share the clipboard, the open forms and one Outlook session.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using MisaVia;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
  // A connection point container of the test's own: it records the interface asked for and the
  // sinks advised on its one connection point.
  class ConnectionPoints : UCOMIConnectionPointContainer, UCOMIConnectionPoint
  {
    public Guid Asked;
    public Hashtable Sinks = new Hashtable();
    /// <summary>
    /// Cookies start at 101 and each Advise takes the next one, so every sink has its own key in
    /// Sinks.
    /// </summary>
    int mNextCookie = 100;

    /// <summary>
    /// Returns itself as the one connection point whatever riid was asked, recording riid for the
    /// test to check.
    /// </summary>
    public void FindConnectionPoint(ref Guid riid, out UCOMIConnectionPoint ppCP) { Asked = riid; ppCP = this; }
    public void Advise(object pUnkSink, out int pdwCookie) { pdwCookie = ++mNextCookie; Sinks[pdwCookie] = pUnkSink; }
    /// <summary>
    /// An unknown cookie removes nothing, as Hashtable.Remove allows.
    /// </summary>
    public void Unadvise(int dwCookie) { Sinks.Remove(dwCookie); }
    /// <summary>
    /// This and the three members below throw NotSupportedException, so any call to them fails the
    /// test.
    /// </summary>
    public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum) { throw new NotSupportedException(); }
    public void GetConnectionInterface(out Guid pIID) { throw new NotSupportedException(); }
    public void GetConnectionPointContainer(out UCOMIConnectionPointContainer ppCPC) { throw new NotSupportedException(); }
    public void EnumConnections(out UCOMIEnumConnections ppEnum) { throw new NotSupportedException(); }
  }

  public class MisaViaInteropTests
  {
    [Fact]
    public void ApplicationEventsAdviseForwardUnadviseAndDispose()
    {
      ConnectionPoints points = new ConnectionPoints();
      _IApplicationEvents_EventProvider provider = new _IApplicationEvents_EventProvider(points);
      _IApplicationEvents_Event events = provider;
      string asked = null, user = null;
      _IApplicationEvents_OnQueryHotSyncStartEventHandler query = delegate(string a, out int b, out string c) { asked = a; b = 7; c = "busy"; };
      _IApplicationEvents_OnUserChangeEventHandler change = delegate(string a, string b) { user = a + ">" + b; };

      // Removing a handler that was never added does nothing.
      events.OnUserChange -= change;
      events.OnQueryHotSyncStart += query;
      // Handlers of two different events give two sinks, one per event.
      events.OnUserChange += change;

      // The provider asked for its events interface when the first handler was added.
      Assert.Equal(new Guid("E1998732-7C8B-11D5-81FC-00C04FA03755"), points.Asked);
      Assert.Equal(2, points.Sinks.Count);
      int answer = 0;
      string reason = null;
      foreach (_IApplicationEvents sink in points.Sinks.Values)
      {
        // Called as the server would call it: answer and reason go in by ref and come back filled
        // by the handler's out parameters.
        sink.OnQueryHotSyncStart("Ann", ref answer, ref reason);
        sink.OnUserChange("Ann", "Bob");
      }
      Assert.Equal("Ann", asked);
      Assert.Equal(7, answer);
      Assert.Equal("busy", reason);
      Assert.Equal("Ann>Bob", user);

      events.OnUserChange -= change;
      // Removing one handler unadvises only that event's sink.
      Assert.Single(points.Sinks);
      user = null;
      foreach (_IApplicationEvents sink in points.Sinks.Values)
      {
        sink.OnUserChange("Ann", "Bob");
      }
      // The remaining sink belongs to the query event, so calling OnUserChange on it no longer
      // reaches change.
      Assert.Null(user);

      // Dispose unadvises every sink still advised.
      provider.Dispose();
      Assert.Empty(points.Sinks);
    }

    [Fact]
    public void DesktopUiEventsAdviseForwardUnadviseAndDispose()
    {
      ConnectionPoints points = new ConnectionPoints();
      _IDesktopUiEvents_EventProvider provider = new _IDesktopUiEvents_EventProvider(points);
      _IDesktopUiEvents_Event events = provider;
      string seen = "";
      _IDesktopUiEvents_OnPimChangeEventHandler pim = delegate(int a, int b) { seen += "pim" + a + b; };
      _IDesktopUiEvents_OnWmTimeChangeEventHandler time = delegate { seen += "time"; };

      // Removing before any add leaves the point untouched, as in the test above.
      events.OnPimChange -= pim;
      events.OnPimChange += pim;
      events.OnWmTimeChange += time;
      Assert.Equal(new Guid("397003FA-6684-11D5-81EA-00C04FA03755"), points.Asked);
      foreach (_IDesktopUiEvents sink in points.Sinks.Values)
      {
        sink.OnPimChange(1, 2);
        sink.OnWmTimeChange();
      }
      // Contains is used because the order of the Hashtable's values is not fixed.
      Assert.Contains("pim12", seen);
      Assert.Contains("time", seen);

      events.OnPimChange -= pim;
      Assert.Single(points.Sinks);
      provider.Dispose();
      Assert.Empty(points.Sinks);
    }
  }
}
