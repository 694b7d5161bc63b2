/*
 * Two overlapping slots; ToString expects at least two entries in Slots.
 */
using System.Collections.Generic;

namespace ZenreVex.Common
{
    public class IntersectingPair
    {
        public List<ElementSlot> Slots;

        public override string ToString()
        {
            return Slots[0].ToString() + " x " + Slots[1].ToString();
        }
    }
}
