using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace Radar
{
  /// <summary>
  /// Provides general utilities for interacting with the clipboard.
  /// </summary>
  public class ClipboardUtility
  {
    /// <summary>
    /// Determines whether an appointment exists in the clipboard, and 
    /// extracts the appointment if it does.
    /// </summary>
    /// <returns>A hashtable of name/value pairs read from the Radar.NameValuePairList
    /// clipboard format. Or null if the clipboard format doesn't exist.</returns>
    public static Hashtable GetAppointmentNameValuePairs()
    {
      try
      {
        IDataObject clipboardData = Clipboard.GetDataObject();
        // The clipboard returns the custom format as the MemoryStream written by the copy command;
        // any other type makes the cast throw, and this method then returns null.
        MemoryStream nameValuePairStream = (MemoryStream)clipboardData.GetData("EventNameValuePairList");

        if (nameValuePairStream != null)
        {
          return ParseNameValuePairList(nameValuePairStream);
        }
      }
      catch 
      {
      }
      
      return null;
    }


    /// <summary>
    /// Parses a sequence of name/value pairs into a hashtable.
    /// </summary>
    /// <param name="data">The Radar.NameValuePairList.</param>
    /// <returns>A hashtable of name/value pairs read from the Radar.NameValuePair format.</returns>
    public static Hashtable ParseNameValuePairList(MemoryStream data)
    {
      Hashtable pairs = new Hashtable();

      // The list is read from its start, wherever the clipboard left the stream.
      data.Position = 0;

      // CanRead stays true at end of stream; the loop ends because ReadField returns "" there.
      while (data.CanRead)
      {
        string name = ReadField(data);
        string value = ReadField(data);
        
        // Short-circuit empty strings. An empty name ends the list; a pair with an empty value
        // is skipped, and the pairs after it are still read.
        if (name.Length <= 0)
        {
          break;
        }
        if (value.Length <= 0)
        {
          continue;
        }

        // On a duplicate name the first value wins.
        if (!pairs.Contains(name))
        {
          pairs.Add(name, value);
        }
      }

      return pairs;
    }


    // Reads a single null-terminated text field off the clipboard.
    private static string ReadField(MemoryStream data)
    {
      string field = "";
      int readVal;
      // Stops at the 0 terminator or at -1 for end of stream; each byte is taken as one char, as
      // the writers write them (Latin-1).
      while ((readVal = data.ReadByte()) > 0)
      {
        field = field + ((char)readVal);
      }
      return field;
    }


    /// <summary>
    /// Creates a copy of the clipboard, storing it in a clone data object.
    /// </summary>
    /// <returns>A data object containing accurate copies of whatever's in the clipboard only.</returns>
    /// <remarks>Clipboard objects cannot be manipulated simply by grabbing the clipboard,
    /// adding formats to it, and putting it back.</remarks>
    public static IDataObject CloneClipboard()
    {
      try
      {
        // Grab the current clipboard; Mono answers null for a clipboard nothing was ever put on,
        // which is an empty one.
        IDataObject originalClipboardData = Clipboard.GetDataObject() ?? new DataObject();
        IDataObject clonedClipboardData = new DataObject();

        // Copy the current contents of the clipboard into the cloned object.
        string[] formats = originalClipboardData.GetFormats(false);

        foreach (string format in formats)
        {
          // Each format is copied with autoConvert false so that only the original formats are
          // cloned.
          clonedClipboardData.SetData(format, false, originalClipboardData.GetData(format));
        }

        return clonedClipboardData;
      }
      catch
      {
        // Just don't save the clipboard
      }

      // Callers receive null when the clipboard can't be read.
      return null;
    }
  }
}
