using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A window with a list of hands (e.g. the last hands of a table).
    /// </summary>
    public class HandListWindow : Window
    {
        public HandListWindow(IEnumerable<HandViewData> handViewDatas)
        {
            Title = "Hands";
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            Topmost = true;
            Background = "#FF2D2D30".ToBrush();
            Content = new HandListView(handViewDatas).PackedIntoDarkScrollViewer();
        }
    }
}
