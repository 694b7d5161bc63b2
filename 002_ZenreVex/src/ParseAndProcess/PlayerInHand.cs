/*
 * Holds one player's data for a hand. FromParsedData copies the parsed seat, stack, blind flags,
 * hole cards, collected and returned amounts, net result and tournament result into a new
 * instance, turning missing (null) parsed values into 0, false or null. Every other property keeps
 * its default (0, false, null or the enum's zero value) until code outside this class sets it.
 * GetActionStamp and the properties derived from other properties read those values each time they
 * are called.
 */
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// A player of a hand: what the history says (seat, stack, blinds, cards, winnings) and what
    /// Hand.Process works out (position, stacks in BB and M, effective stacks, preflop roles,
    /// results and next-hand estimates). Amounts are in the hand's currency or chips.
    /// </summary>
    public class PlayerInHand
    {
        #region Parsed
        /// <summary>
        /// ToString returns this value, and street actions refer to players by it, so it identifies
        /// the player within a hand.
        /// </summary>
        public string Nickname { get; set; }
        public int SeatNmb { get; set; }
        /// <summary>
        /// Copied from PlayerParsedData.Stacksize, so it is the stack before blinds and antes are
        /// posted.
        /// </summary>
        public double InitialStacksize { get; set; }
        public bool IsHero { get; set; }
        public bool IsSittingOut { get; set; }
        /// <summary>
        /// True only when the parsed flag is true. A parsed null or false gives false here, and the
        /// same holds for the small-blind flag on the next line.
        /// </summary>
        public bool PostedBigBlindFirst { get; set; }
        public bool PostedSmallBlindFirst { get; set; }
        /// <summary>
        /// StrokesReader.PostBlind sets the out-of-queue flags for any blind after the hand's first
        /// one of that size, so a player can have one of these set while the First flags stay
        /// false.
        /// </summary>
        public bool PostedBigBlindOutOfQueue { get; set; }
        public bool PostedSmallBlindOutOfQueue { get; set; }

        /// <summary>
        /// Everything the player collected from the pot(s).
        /// </summary>
        public double PotWonAtSd { get; set; }

        /// <summary>
        /// A parsed null becomes 0, so sums over players need no null checks.
        /// </summary>
        public double ReturnedBet { get; set; }
        /// <summary>
        /// Set only when exactly two hole cards were parsed. Any other count leaves it null, while
        /// ListCards still holds whatever was parsed.
        /// </summary>
        public PocketCards PocketCards { get; set; }
        /// <summary>
        /// The parsed list is assigned as a reference, so changes to it show up in both objects.
        /// </summary>
        public List<Card> ListCards { get; set; }
        /// <summary>
        /// FromParsedData replaces this initial object. An instance created directly still starts
        /// with an all-default result rather than null.
        /// </summary>
        public PlayerTournamentInfo TournamentInfo { get; set; } = new PlayerTournamentInfo();

        /// <summary>
        /// Known cards here means exactly two parsed cards. A player whose ListCards holds another
        /// number of cards counts as unknown.
        /// </summary>
        public bool IsCardsKnown => PocketCards != null;
        #endregion

        #region Position and stacks
        public Positions Position { get; set; }
        public int PositionIndex { get; set; }
        public bool IsFirstToActInHand { get; set; }
        public double InitialStacksizeInBB { get; set; }
        public double InitialStacksizeInM { get; set; }
        public double EffInitialStacksize { get; set; }
        public double EffInitialStacksizeInBB { get; set; }
        public double EffInitialStacksizeInM { get; set; }
        public double EffStackAmongNextPlayers { get; set; }
        public double EffStackAmongNextPlayersInBB { get; set; }
        public double EffStackAmongNextPlayersInM { get; set; }
        /// <summary>
        /// Nullable, unlike the other effective stacks: it starts as null and stays null until some
        /// code sets it.
        /// </summary>
        public double? EffStackOnFirstAction { get; set; }
        public double? EffStackAmongVpipedOnFirstAction { get; set; }
        public double EffInitialStackVsHero { get; set; }
        public double EffInitialStackVsHeroInBB { get; set; }
        public double EffInitialStackVsHeroInM { get; set; }
        public bool IsInPositionToHero { get; set; }
        public bool IsInPosistionToHeroPreflop { get; set; }
        public int PreflopCardsNmb { get; set; }
        public bool IsReg { get; set; }
        #endregion

        #region Actions
        public Dictionary<Streets, string> ActionStamps { get; set; }
        public bool DidVpip { get; set; }
        public bool IsFolded { get; set; }
        public bool FoldedBeforeShowdown { get; set; }
        public bool SawFlop { get; set; }
        public bool WasHuOnFlop { get; set; }
        public bool IsInPositionFlop { get; set; }
        public bool IsOutOfPositionFlop { get; set; }
        public bool OpenRaisedPreflop { get; set; }
        public bool Did3betPreflop { get; set; }
        public bool CalledOpenRaisePreflop { get; set; }
        public bool Called3betPreflop { get; set; }
        public PreflopActionFacing PreflopActionFacing { get; set; }
        public PreflopActionRows PreflopActionRow { get; set; }
        public PostflopActionRows FlopActionRow { get; set; }
        public PostflopActionRows TurnActionRow { get; set; }
        public PostflopActionRows RiverActionRow { get; set; }
        public Streets LastActionStreet { get; set; }
        public Streets LastSeenStreet { get; set; }
        /// <summary>
        /// Starts as null, so a player whose street was never set reads as having none.
        /// </summary>
        public Streets? AllinStreet { get; set; }
        public Streets? AlmostAllinStreet { get; set; }
        #endregion

        #region Results
        /// <summary>
        /// All the player put in, blinds and ante included.
        /// </summary>
        public double InvestmentInHand { get; set; }

        /// <summary>
        /// The part of the last bet nobody matched; it went back to the player.
        /// </summary>
        public double UncalledBet { get; set; }

        /// <summary>
        /// What the player really risked: the investment without the uncalled part.
        /// </summary>
        public double EffInvestmentInHand => InvestmentInHand - UncalledBet;

        public double StacksizeOnHandsEnd { get; set; }
        public bool IsWinner { get; set; }
        public bool WentToSd { get; set; }
        /// <summary>
        /// Starts from the room's parsed net result when one is present, otherwise 0.
        /// </summary>
        public double AmountWonInHand { get; set; }
        public double AmountWonFromHero { get; set; }
        public double RakePaid { get; set; }
        public double MaxPotToWin { get; set; }
        public double AllInEvInHand { get; set; }
        public double AllInEvDiff { get; set; }
        public double WinAllInChance { get; set; }
        #endregion

        #region Next hand
        public double EstimatedInitialStackInNextHand { get; set; }
        public double EstimatedInitialStackInNextHandInBB { get; set; }
        public double EstimatedInitialStackInNextHandInM { get; set; }
        public double EstimatedEffInitialStackInNextHand { get; set; }
        public double EstimatedEffInitialStackInNextHandInBB { get; set; }
        public double EstimatedEffInitialStackInNextHandInM { get; set; }
        public Positions EstimatedPositionInNextHand { get; set; }
        public bool IsInPositionToHeroInNextHand { get; set; }
        public bool IsInPosistionToHeroPreflopNextHand { get; set; }
        #endregion

        /// <summary>
        /// The short codes of the player's actions on the street, e.g. "RC"; null when he did not
        /// act on it.
        /// </summary>
        public string GetActionStamp(Streets street)
        {
            // ActionStamps is null until something assigns a dictionary, and this guard stops the
            // lookup from throwing on a player whose stamps were never set.
            if (ActionStamps == null)
                return null;
            // A street missing from the dictionary gives null as well, so callers treat "no stamps
            // at all" and "no stamp for this street" the same way.
            return ActionStamps.TryGetValue(street, out var stamp) ? stamp : null;
        }

        /// <summary>
        /// Builds a new player from parsed data only; data must not be null, since its members are
        /// read directly.
        /// </summary>
        public static PlayerInHand FromParsedData(PlayerParsedData data)
        {
            return new PlayerInHand
            {
                Nickname = data.Nickname,
                SeatNmb = data.SeatNmb,
                InitialStacksize = data.Stacksize,
                IsHero = data.IsHero,
                IsSittingOut = data.IsSittingOut,
                PostedBigBlindFirst = data.PostedBigBlind == true,
                PostedSmallBlindFirst = data.PostedSmallBlind == true,
                PostedBigBlindOutOfQueue = data.PostedBigBlindOutOfQueue,
                PostedSmallBlindOutOfQueue = data.PostedSmallBlindOutOfQueue,
                PotWonAtSd = data.PotWonAtSd ?? 0,
                ReturnedBet = data.ReturnedBet ?? 0,
                AmountWonInHand = data.AmountWonInHand ?? 0,
                ListCards = data.Cards,
                PocketCards = data.Cards?.Count == 2 ? new PocketCards(data.Cards) : null,
                TournamentInfo = PlayerTournamentInfo.FromParsedData(data.TournamentInfo)
            };
        }

        /// <summary>
        /// Returns only the nickname.
        /// </summary>
        public override string ToString() => Nickname;
    }
}
