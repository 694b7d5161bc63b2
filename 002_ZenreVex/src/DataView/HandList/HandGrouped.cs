/*
 * Pairs one hand with the filter group it was sorted into.
 */
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    public class HandGrouped
    {
        public Hand Hand;
        public FilterGroup Group;
    }
}
