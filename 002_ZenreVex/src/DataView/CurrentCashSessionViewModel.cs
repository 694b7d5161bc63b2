/*
 * Cash session view model that adds no behaviour, passing the session and player provider to its
 * base.
 */
using ZenreVex.Common;
using ZenreVex.DataModel;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
    public class CurrentCashSessionViewModel : CashSessionViewModel
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CurrentCashSessionViewModel(CashSession cashSession, IPlayersProvider players) : base(cashSession, players)
        {

        }
    }
}
