using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Keeps the latest auto-imported hands. A hand belongs to the table window the HUD found for
    /// it (Hand.TableHwnd), which is read when the hands are asked for.
    /// </summary>
    public class HandsOnTableProvider : IHandsOnTableProvider
    {
        public const int MaxHandsKept = 2000;

        private readonly LinkedList<Hand> hands = new LinkedList<Hand>();

        public HandsOnTableProvider()
        {
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandAutoImported, true);
        }

        public IEnumerable<Hand> GetLastHandsOnTable(IntPtr tableHwnd)
        {
            lock (hands)
                return hands.Where(x => x.TableHwnd == tableHwnd).ToList();
        }

        private void OnHandAutoImported(Hand hand)
        {
            lock (hands)
            {
                hands.AddFirst(hand);
                if (hands.Count > MaxHandsKept)
                    hands.RemoveLast();
            }
        }
    }
}
