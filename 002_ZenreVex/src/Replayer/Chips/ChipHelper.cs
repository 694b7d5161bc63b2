using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Replayer.Chips
{
    /// <summary>
    /// Splits an amount into a theme's chips and stacks them in heaps.
    /// </summary>
    public static class ChipHelper
    {
        /// <summary>
        /// The fewest chips that make up the amount, largest value first; the part smaller than the
        /// smallest chip is left out. chips may be in any order.
        /// </summary>
        public static List<ReplayerChip> GetChips(double amount, List<ReplayerChip> chips)
        {
            var result = new List<ReplayerChip>();
            if (chips == null || amount <= 0)
                return result;

            double rest = amount;
            foreach (var chip in chips.Where(x => x.Value > 0).OrderByDescending(x => x.Value))
            {
                // A small tolerance keeps 0.3 = 0.1 + 0.1 + 0.1 from losing a chip to rounding.
                while (rest >= chip.Value - 1e-9)
                {
                    result.Add(chip);
                    rest -= chip.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// One heap per chip value (largest first), a heap holding at most maxChipsInHeap chips
        /// (a fuller value goes on in the next heap); at most maxHeaps heaps. Zero limits mean no
        /// limit.
        /// </summary>
        public static List<List<ReplayerChip>> GetChipHeaps(List<ReplayerChip> chips, int maxHeaps, int maxChipsInHeap)
        {
            var heaps = new List<List<ReplayerChip>>();
            foreach (var group in chips.GroupBy(x => x.Value).OrderByDescending(x => x.Key))
            {
                var heap = new List<ReplayerChip>();
                foreach (var chip in group)
                {
                    if (maxChipsInHeap > 0 && heap.Count == maxChipsInHeap)
                    {
                        heaps.Add(heap);
                        heap = new List<ReplayerChip>();
                    }
                    heap.Add(chip);
                }
                heaps.Add(heap);
            }
            return maxHeaps > 0 ? heaps.Take(maxHeaps).ToList() : heaps;
        }
    }
}
