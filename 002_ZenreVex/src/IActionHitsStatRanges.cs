/*
 * Tells whether a nickname's actions in a hand fall within stat ranges.
 */
using System.Collections.Generic;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex
{
    public interface IActionHitsStatRanges
    {
        bool Hits(IEnumerable<FilterStatRange> ranges, string nickname, Hand hand);
    }
}
