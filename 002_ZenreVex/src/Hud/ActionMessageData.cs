/*
 * Holds one parsed player action: who acted, what kind of action it was and the amount, plus the
 * game and table it belongs to.
 */
namespace ZenreVex.Hud
{
    public class ActionMessageData : IDynamicMessageData
    {
        public string Nickname;
        public Poker.ActionTypes ActionType;
        /// <summary>
        /// Stays 0 for fold and check, because the parser fills it only for other actions.
        /// </summary>
        public double BetAmount;

        public DynamicMessageTypes Type { get; set; }
        public long GameNumber { get; set; }
        public nint TableHwnd { get; set; }
        public string OriginalMessage { get; set; }

        public override string ToString()
        {
            return $"{GameNumber};{TableHwnd};{Nickname} {ActionType} {BetAmount}";
        }
    }
}
