using System;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One chip under the report filter button: the text of one active setting and the action that
    /// resets that setting in a filter when the chip is removed.
    /// </summary>
    public class ReportFilterCellViewModel : ObservableObject
    {
        public string Text { get; }

        public Action<ReportFilter> ClearValueAction { get; }

        public ReportFilterCellViewModel(string text, Action<ReportFilter> clearValueAction)
        {
            Text = text;
            ClearValueAction = clearValueAction;
        }

        public override string ToString() => Text;
    }
}
