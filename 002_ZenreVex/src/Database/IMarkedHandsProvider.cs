using System.Collections.Generic;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Database
{
    /// <summary>
    /// The hands the user marked (kept as hand-history files).
    /// </summary>
    public interface IMarkedHandsProvider
    {
        IEnumerable<Hand> GetMarkedHands();

        void Mark(Hand hand);

        void Unmark(Hand hand);

        bool IsHandMarked(Hand hand);
    }
}
