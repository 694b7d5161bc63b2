namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The side of an element that is being dragged to resize it.
    /// </summary>
    public enum Directions
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
