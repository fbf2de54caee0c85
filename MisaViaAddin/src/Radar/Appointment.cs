using System;
using System.Collections;

namespace Radar
{
  /// <summary>
  /// Contains an appointment suitable for moving between MisaVia and Outlook.
  /// </summary>
  public class Appointment
  {
    // We need StartTime, EndTime, Subject, Location, and Body from
    // Radar.EventNameValuePairList.

    // The MisaVia date book assumes that if an event is untimed, the start and
    // end times should be 00:00.
    
    private DateTimeItem mDtiStartTime;
    private DateTimeItem mDtiEndTime;

    private string mSubject;
    private string mLocation;
    private string mBody;


    /// <summary>
    /// The start time of the appointment.
    /// </summary>
    public DateTimeItem StartTime
    {
      get
      {
        return mDtiStartTime;
      }
    }


    /// <summary>
    /// The end time of the appointment.
    /// </summary>
    public DateTimeItem EndTime
    {
      get
      {
        return mDtiEndTime;
      }
    }


    /// <summary>
    /// The duration of the appointment.
    /// </summary>
    /// <remarks>
    /// Assumes the start time is valid. Use it after the object is constructed.
    /// </remarks>
    public TimeSpan Duration
    {
      set
      {
        if (mDtiStartTime != null)
        {
          mDtiEndTime = new DateTimeItem(mDtiStartTime.When.Add(value), mDtiStartTime.AllDayEvent);
        }
      }
    }


    /// <summary>
    /// The subject of the appointment (the "meat" of the appointment).
    /// </summary>
    public string Subject
    {
      get
      {
        return mSubject;
      }
      set
      {
        mSubject = value;
      }
    }


    /// <summary>
    /// The location of the appointment.
    /// </summary>
    public string Location
    {
      get
      {
        return mLocation;
      }
    }


    /// <summary>
    /// The description of the appointment.
    /// </summary>
    public string Body
    {
      get
      {
        return mBody;
      }
    }




    /// <summary>
    /// Constructs a valid Appointment from the given hashtable of name/value pairs.
    /// </summary>
    /// <param name="pairs">The Radar.EventNameValuePairList extracted from the clipboard.</param>
    public Appointment(Hashtable pairs)
    {
      try
      {
        // Start time
        string str = (string)pairs["Start time"];
        // Returns null when the text can't be parsed, so StartTime can be null and the duration
        // branch below then throws.
        mDtiStartTime = ParseDateTime(str);

        // End time or Duration
        str = (string)pairs["End time"];
        if (str != null)
        {
          // Unlike the duration branch, this keeps the all-day flag parsed from the end text.
          mDtiEndTime = ParseDateTime(str);
        }
        else
        {
          str = (string)pairs["Duration"];
          if (str != null)
          {
            // TimeSpan.Parse reads the d.hh:mm:ss form, so "1:30" means 1 hour 30 minutes.
            TimeSpan durationSpan = TimeSpan.Parse(str);
            // An end built from a duration is always timed, even when the start is all-day.
            mDtiEndTime = new DateTimeItem(mDtiStartTime.When.Add(durationSpan), false);
          }
        }

        // Subject
        mSubject = (string)pairs["Subject"];
        
        // Location
        mLocation = (string)pairs["Location"];

        // Body
        mBody = (string)pairs["Body"];
      }
      catch(Exception ex)
      {
        // Rethrowing this way resets the stack trace to this line.
        throw ex;
      }
    }


    private static DateTimeItem ParseDateTime(string str)
    {
      //  1. M/d/yyyy | h:mm [tt]
      //  2. M/d/yyyy
      //  Default assumed values:
      //  - year defaults to the current
      //  - hour and minutes default to 0
      //  - AM/PM defaults to AM
      //  - isAllDayEvent is inferred from whether time is specified or not

      int year = DateTime.Now.Year;
      // Month, day and hour start at int.MinValue as an unset marker; any path that builds a
      // DateTime sets them first.
      int month = int.MinValue;
      int day = int.MinValue;
      int hour = int.MinValue;
      int minute = 0;
      bool am = true;

      try
      {
        // Split into date and time components.
        string[] blocks = str.Split(' ');

        // Process the time (based on the number of date/time tokens).
        switch (blocks.Length)
        {
          // Each case falls through by goto: three blocks parse AM/PM, then time, then date, so
          // the date is always read last.
          case 3:
            // Set the AM or PM.
            string str_am = blocks[2];
            if (string.Compare(str_am, "AM", true) == 0)
            {
              am = true;
            }
            else if (string.Compare(str_am, "PM", true) == 0)
            {
              am = false;
            }
            else
            {
              throw new FormatException("Invalid AM/PM field: '" + str_am + "'");              
            }

            // AM/PM has to be known before the hour is converted to 24-hour form in case 2.
            goto case 2;

          case 2:
            // Set the time.
            string str_time = blocks[1];
            string[] toks_time = str_time.Split(':');

            switch (toks_time.Length)
            {
              // With no colon the minute stays 0.
              case 1:
                // Only see the hour.
                break;

              case 2:
                minute = int.Parse(toks_time[1]);
                break;

              default:
                throw new FormatException("Invalid time field: '" + str_time + "'");
            }

            hour = int.Parse(toks_time[0]);
            // Two blocks with no AM/PM are read as AM, so "3:00" becomes 03:00, and "12:00"
            // becomes 00:00.
            if (am == true)
            {
              // Early hours.
              if (hour == 12)
              {
                hour = 0;
              }
            }
            else
            {
              // Late hours.
              if (hour < 12)
              {
                // For example 1 PM becomes 13 while 12 PM stays 12.
                hour += 12;
              }
            }

            goto case 1;
            
          case 1:
            // Set the date.
            string str_date = blocks[0];
            
            string[] toks_date = str_date.Split('/');

            switch (toks_date.Length)
            {
              // Two parts ("7/4") keep the current year.
              case 2:
                break;

              case 3:
                year = int.Parse(toks_date[2]);
                break;

              default:
                throw new FormatException("Invalid DateTime. Not enough date components: " + toks_date.Length);
            }

            month = int.Parse(toks_date[0]);
            day = int.Parse(toks_date[1]);
            break;
        }


        DateTimeItem dti;

        // One block means a date with no time, which is stored as an all-day item at midnight.
        switch (blocks.Length)
        {
          case 1:
            dti = new DateTimeItem(
              new DateTime(year, month, day), 
              true);
            break;

          case 3:
          case 2:
            dti = new DateTimeItem(
              new DateTime(year, month, day, hour, minute, 0),
              false);
            break;

          default:
            // Four or more space-separated blocks produce no item.
            return null;
        }


        return dti;
      }
      catch
      {
      }

      // Any parse or range failure, including a null input, ends here as null rather than an
      // exception.
      return null;
    }





    /// <summary>
    /// An object that includes a date/time and all day flag.
    /// </summary>
    public class DateTimeItem
    {
      private DateTime mWhen;
      private bool mAllDayEvent;

      public DateTime When
      {
        get
        {
          return mWhen;
        }
      }

      public bool AllDayEvent
      {
        get
        {
          return mAllDayEvent;
        }
      }

      public DateTimeItem(DateTime when, bool allDayEvent)
      {
        mWhen = when;
        mAllDayEvent = allDayEvent;
      }
    }
  }
}
