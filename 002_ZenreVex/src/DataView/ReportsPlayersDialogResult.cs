using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The players chosen in the reports' player dialog.
    /// </summary>
    public class ReportsPlayersDialogResult
    {
        public List<NicknameRoom> Players { get; set; } = new List<NicknameRoom>();
    }
}
