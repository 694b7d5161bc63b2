/*
 * Describes one GraphGrid line: its fractional position, optional title and styling flags.
 */
namespace ZenreVex.DataView
{
    public class GraphGridLineData
    {
        public double Offset;
        public string Title;
        public bool IsHighlightedAxe;
        public bool IsMainAxe;
        public bool IsTitleHighlighed;
    }
}
