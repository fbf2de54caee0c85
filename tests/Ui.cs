using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
  // What the tests do as the person at the screen: pump the window messages, read and close a
  // message box, put things on the clipboard.
  static class Ui
  {
    // Pumps messages until done answers true or the time runs out; answers done's last answer.
    public static bool Pump(Func<bool> done, int milliseconds = 5000)
    {
      DateTime until = DateTime.Now.AddMilliseconds(milliseconds);
      while (!done() && DateTime.Now < until)
      {
        Application.DoEvents();
        Thread.Sleep(20);
      }
      return done();
    }

    public static void Pump(int milliseconds)
    {
      Pump(() => false, milliseconds);
    }

    // Runs action; the message box it shows is read ("title: text") and closed. Null when none.
    public static string ReadMessageBox(Action action)
    {
      string seen = null;
      System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
      timer.Tick += delegate
      {
        foreach (Form form in Application.OpenForms)
        {
          FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
          if (text != null)
          {
            seen = form.Text + ": " + text.GetValue(form);
            timer.Stop();
            form.Close();
            break;
          }
        }
      };
      timer.Start();
      action();
      timer.Stop();
      timer.Dispose();
      return seen;
    }

    // Runs action with the thread's culture set to name, as on a machine of that culture.
    public static void InCulture(string name, Action action)
    {
      CultureInfo culture = Thread.CurrentThread.CurrentCulture;
      Thread.CurrentThread.CurrentCulture = new CultureInfo(name);
      try
      {
        action();
      }
      finally
      {
        Thread.CurrentThread.CurrentCulture = culture;
      }
    }

    // Puts an EventNameValuePairList of these names and values on the clipboard, beside Text.
    public static void CopyPairs(params string[] namesAndValues)
    {
      MemoryStream pairs = new MemoryStream();
      foreach (string field in namesAndValues)
      {
        byte[] bytes = System.Text.Encoding.GetEncoding(28591).GetBytes(field);
        pairs.Write(bytes, 0, bytes.Length);
        pairs.WriteByte(0);
      }
      DataObject data = new DataObject();
      data.SetData(DataFormats.Text, "copied text");
      data.SetData("EventNameValuePairList", false, pairs);
      Clipboard.SetDataObject(data, true);
    }
  }
}
