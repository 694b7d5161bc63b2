using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell content placed within its cell by a horizontal and a vertical alignment.
    /// </summary>
    public interface IHasAlignment
    {
        HorizontalAlignment HorizontalAlignment { get; set; }
        VerticalAlignment VerticalAlignment { get; set; }
    }
}
