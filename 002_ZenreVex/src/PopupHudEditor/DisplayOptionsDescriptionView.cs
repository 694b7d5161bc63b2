using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Tooltip describing the display options that differ from the defaults.
    /// </summary>
    public class DisplayOptionsDescriptionView : ContentControl
    {
        public DisplayOptionsDescriptionView(DisplayOptionsViewModel displayOptions)
        {
            Content = displayOptions.GetModel().GetDescriptionView();
        }
    }
}
