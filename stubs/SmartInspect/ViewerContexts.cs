// Stand-in for Gurock SmartInspect viewer contexts (Gurock.SmartInspect): written for this project, only the members ZenreVex calls.
using System;
using System.Text;

namespace Gurock.SmartInspect
{
    public enum LogEntryType
    {
        Text
    }

    /// <summary>Collects the text that Session.LogCustomContext writes below the title.</summary>
    public abstract class ViewerContext : IDisposable
    {
        protected readonly StringBuilder Data = new StringBuilder();

        public string ViewerData => Data.ToString();

        public void Dispose()
        {
        }
    }

    public class DataViewerContext : ViewerContext
    {
        public void AppendText(string text)
        {
            Data.Append(text);
        }

        public void AppendLine(string line)
        {
            Data.Append(line).Append(Environment.NewLine);
        }
    }

    /// <summary>Key/value pairs under group headings, one per line.</summary>
    public class InspectorViewerContext : ViewerContext
    {
        public void StartGroup(string group)
        {
            Data.Append('[').Append(group).Append(']').Append(Environment.NewLine);
        }

        public void AppendKeyValue(string key, string value)
        {
            Data.Append(key).Append('=').Append(value).Append(Environment.NewLine);
        }
    }
}
