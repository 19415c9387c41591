/*
 * Holds one log entry (text, error flag and time), and ToString returns the text. DuplicateCount
 * is the only member with the Observable attribute, so it alone is marked for change notification.
 */
using System;
using Shuriken;

namespace Reanimator.Welrevex.UI.Model
{
    public class LogModel : ObservableObject
    {
        public LogModel(string text, bool isError, DateTime invokeTime)
        {
            Text = text;
            IsError = isError;
            InvokeTime = invokeTime;
        }

        public override string ToString() => Text;

        public string           Text          { get; set; }
        public bool             IsError       { get; set; }
        public DateTime         InvokeTime    { get; set; }

        [Observable]
        public int DuplicateCount { get; set; }
    }
}
