// Stand-in for the MisaVia desktop's date book: a plain list of events, held in memory.
using System;
using System.Collections.Generic;

namespace PalmDateBook
{
  public interface IDateBookEvent
  {
    DateTime StartTimeVb { get; }
    DateTime EndTimeVb { get; }
    string Description { get; }
    string Note { get; set; }
  }

  public interface IDateBookEvents
  {
    int Count { get; }
    IDateBookEvent this[int index] { get; }
  }

  public class DateBookEvent : IDateBookEvent
  {
    public DateTime StartTimeVb { get; set; }
    public DateTime EndTimeVb { get; set; }
    public string Description { get; set; }
    public string Note { get; set; }
    public int Untimed { get; set; }
  }

  public class DateBookEvents : IDateBookEvents
  {
    private List<DateBookEvent> mEvents;

    public DateBookEvents(List<DateBookEvent> events)
    {
      mEvents = events;
    }

    public int Count { get { return mEvents.Count; } }
    public IDateBookEvent this[int index] { get { return mEvents[index]; } }
  }

  public class DateBookPim
  {
    // Every event, in start order.
    public List<DateBookEvent> Events = new List<DateBookEvent>();

    // The event selected in the desktop's window; null when none is.
    public IDateBookEvent SelectedEvent { get; set; }

    public DateBookEvent AddEventVb(DateTime startTime, DateTime endTime, string description)
    {
      DateBookEvent evt = new DateBookEvent { StartTimeVb = startTime, EndTimeVb = endTime, Description = description, Note = "" };
      int index = Events.FindIndex(e => e.StartTimeVb > startTime);
      Events.Insert(index < 0 ? Events.Count : index, evt);
      return evt;
    }

    // The events that start from fromDate up to, not including, toDate, in start order.
    public IDateBookEvents get_EventsVb(DateTime fromDate, DateTime toDate)
    {
      return new DateBookEvents(Events.FindAll(e => e.StartTimeVb >= fromDate && e.StartTimeVb < toDate));
    }
  }
}
