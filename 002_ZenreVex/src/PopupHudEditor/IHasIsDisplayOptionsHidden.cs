namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// An editor element whose display options can be hidden from the user (set by LockConfig).
    /// </summary>
    public interface IHasIsDisplayOptionsHidden
    {
        bool IsDisplayOptionsHidden { get; set; }
    }
}
