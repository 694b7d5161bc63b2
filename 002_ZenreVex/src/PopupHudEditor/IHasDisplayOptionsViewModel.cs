namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// An editor element whose display options (when and for whom it shows) can be edited.
    /// </summary>
    public interface IHasDisplayOptionsViewModel
    {
        DisplayOptionsViewModel DisplayOptions { get; }
    }
}
