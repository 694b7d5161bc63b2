namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell content drawn with a font, so a cell style (font, alignment, background) can be
    /// copied from it.
    /// </summary>
    public interface IHasFontOptionsViewModel
    {
    }
}
