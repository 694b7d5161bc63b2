using ZenreVex.Model;

namespace ZenreVex.Import
{
    /// <summary>
    /// A filter group ready for the build: the group, its short id and the check proxy of the
    /// filter that defines it.
    /// </summary>
    public class FilterGroupProxy
    {
        public FilterGroup FilterGroup;

        public byte ShortId;

        public FilterCheckProxy FilterCheckProxy;
    }
}
