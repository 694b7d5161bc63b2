using System.Collections.Generic;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Database
{
    /// <summary>
    /// The hands the user marked to find them again.
    /// </summary>
    public interface IMarkedHandsProvider
    {
        IEnumerable<Hand> GetMarkedHands();

        void Mark(Hand hand);

        void Unmark(Hand hand);

        bool IsHandMarked(Hand hand);
    }
}
