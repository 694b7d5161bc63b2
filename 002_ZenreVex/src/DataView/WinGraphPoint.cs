namespace ZenreVex.DataView
{
    /// <summary>
    /// A point of a drawn win graph: its position along the graph and the height of each line,
    /// as fractions (0 to 1) of the graph's width and height.
    /// </summary>
    public struct WinGraphPoint
    {
        public double X;
        public double AmountWon;
        public double AllinEv;
        public double AmountWonAtSd;
        public double AmountWonWithoutSd;
    }
}
