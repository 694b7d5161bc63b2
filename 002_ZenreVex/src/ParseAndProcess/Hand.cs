/*
 * Builds a poker hand model from a parsed hand history and then, in one pass, works out seat
 * positions, running stacks and pots, sizing figures for every action, results, rake, tournament
 * places and all-in equity. The constructor copies the parse result into properties and picks a
 * game type option from config. Process must then run exactly once; a second call throws. It walks
 * StreetDatas action by action, keeping each remaining player's running stack and street bet in a
 * dictionary keyed by nickname. Static factories combine parsing, construction and processing, and
 * some of them return null on failure. The remaining helpers query Players and StreetDatas, or cut
 * actions and streets from the end.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace ZenreVex.ParseAndProcess
{
    public partial class Hand
    {
        [LogIgnore]
        public HandParseResult ParseResult { get; set; }

        /// <summary>
        /// Members tagged Initial are the ones LogInitialState writes out, through
        /// InitialAttribute.
        /// </summary>
        [Initial]
        public Rooms Room { get; set; }

        /// <summary>
        /// Process increments this once for each player who is not sitting out; in tournaments it
        /// counts every player. It is also the player count used for the in-position tests.
        /// </summary>
        [Dynamic]
        public int ActivePlayersCount { get; set; }

        /// <summary>
        /// Process sets this in tournaments to the players left with chips or who rebought, and
        /// otherwise to the full player count. Next-hand positions are only worked out when it
        /// equals Players.Count.
        /// </summary>
        public int EstimatedActivePlayersCountInNextHand { get; set; }

        /// <summary>
        /// Number of players expected to play the next hand
        /// </summary>
        [Final]
        public int EstimatedPlayersCountInNextHand { get; set; }

        [Initial]
        public Currencies Currency { get; set; }

        [Initial]
        public double Ante { get; set; }

        /// <summary>
        /// Amount of small blind.
        /// </summary>
        [Initial]
        public double SBAmount { get; set; }

        /// <summary>
        /// Amount of big blind.
        /// </summary>
        [Initial]
        public double BBAmount { get; set; }

        /// <summary>
        /// Twice the big blind; with BBAmount 2 this gives 4.
        /// </summary>
        [Initial]
        public double BigBetAmount => 2 * BBAmount;

        /// <summary>
        /// Starts at 20 big blinds and is reset in Process to Double.MaxValue on tables that are
        /// not capped, so Math.Min against it then never binds.
        /// </summary>
        [Initial]
        public double CapAmount { get; set; }

        /// <summary>
        /// Process adds each player's initial stack to this value.
        /// </summary>
        [Initial]
        public double Chipsum { get; set; }

        /// <summary>
        /// Process appends each street's card abbreviations in street order, and the side pot code
        /// later takes a leading substring of the result.
        /// </summary>
        [Dynamic]
        public string Board { get; set; }

        [LogIgnore]
        public List<StreetData> StreetDatas { get; set; }

        [Initial]
        public nint TableHwnd { get; set; }

        [Initial]
        public string TableName { get; set; }

        [Initial]
        public int TableSize { get; set; }

        [Initial]
        public int ButtonSeatNmb { get; set; }

        [Initial]
        public string TableTitle { get; set; }

        [Dynamic]
        public bool SomebodyDidVip { get; set; }

        /// <summary>
        /// Hand has no actions yet
        /// </summary>
        [Dynamic]
        public bool IsInInitialState { get; set; }


        [Initial]
        [Converter(typeof(ListLogConverter))]
        public List<PlayerInHand> Players { get; set; }

        public bool IsStartupDynamicHand { get; set; }

        [Initial]
        public bool SomebodyPostedBbOutOfQueue { get; set; }

        [Initial]
        public PlayerInHand PlayerOnBB { get; set; }

        [Initial]
        public bool IsFishOnBb { get; set; }

        [Initial]
        public bool IsFishOnSb { get; set; }

        [Initial]
        public PlayerInHand HeroPlayerByConfig { get; set; }

        /// <summary>
        /// The count of players still in the running action state once every street has been
        /// walked; more than one means a showdown.
        /// </summary>
        [Dynamic]
        public int PlayersLeftCount { get; set; }

        [Initial]
        public PlayerInHand HeroPlayerSitOuted { get; set; }

        [Initial]
        public SideSoftware SideSoftware { get; set; }

        /// <summary>
        /// The player with the largest Position value; under the bit numbering used in Process,
        /// that is the seat furthest before the big blind.
        /// </summary>
        [Initial]
        public PlayerInHand FirstPlayerToAct { get; set; }

        [Final]
        public bool HasAllinComparison { get; set; }

        /// <summary>
        /// Process sets this to the dead money of one orbit: Players.Count * Ante + BBAmount +
        /// SBAmount. Six players with ante 0.1, big blind 1 and small blind 0.5 give 2.1. Many
        /// figures are divided by it to express them in M.
        /// </summary>
        [Initial]
        public double M { get; set; }

        /// <summary>
        /// Filled once per player in Process. Dictionary.Add throws if two players share a
        /// nickname.
        /// </summary>
        [Initial]
        [Converter(typeof(DictionaryLogConverter<string, bool>))]
        public Dictionary<string, bool> DicNickname_IsReg;

        [Final]
        public double FinalPotSizeInBB { get; set; }

        /// <summary>
        /// The sum of every player's PotWonAtSd, rounded.
        /// </summary>
        [Final]
        public double FinalPotSize { get; set; }

        [Initial]
        public bool IsCap { get; set; }

        [Initial]
        public long GameNumber { get; set; }

        /// <summary>
        /// Reads through GameTypeOption, so it throws NullReferenceException while that option is
        /// null.
        /// </summary>
        [Initial]
        public GameType GameType => GameTypeOption.GameType;

        [Initial]
        public GameTypeOption GameTypeOption { get; set; }

        [LogIgnore]
        public StringBuilder HH { get; set; }

        /// <summary>
        /// Null when HH is null; otherwise a fresh string from the builder.
        /// </summary>
        [LogIgnore]
        public string HHString => HH?.ToString();

        [Initial]
        public bool HasHero { get; set; }

        [Initial]
        public bool HasKnownCards { get; set; }

        [Dynamic]
        public bool HasShowDown { get; set; }

        [Initial]
        public PlayerInHand HeroPlayer { get; set; }

        [Initial]
        public Positions HeroPosition { get; set; }

        [Initial]
        public string Heroname { get; set; }

        [Final]
        public Positions HerosPositionInNextHand { get; set; }

        [Initial]
        public int IdInDatabase { get; set; }

        [Initial]
        public bool IsDynamic { get; set; }

        [Initial]
        public bool IsPartial { get; set; }

        [Initial]
        public bool IsLimit { get; set; }

        [Initial]
        public bool IsPotLimit { get; set; }

        [Initial]
        public bool IsOmaha { get; set; }

        /// <summary>
        /// True only for a PokerStars tournament at a three-seat table.
        /// </summary>
        public bool IsSpinNGo => Room == Rooms.PokerStars && TableSize == 3 && IsTourney;

        [Initial]
        public bool IsTourney { get; set; }

        [Initial]
        public bool IsZoom { get; set; }

        [Dynamic]
        public ActionInHand LastAction { get; set; }

        /// <summary>
        /// Set to each street Process visits, including streets with no actions;
        /// LastStreetWithAction only moves on streets that have actions.
        /// </summary>
        [Dynamic]
        public Streets LastStreet { get; set; }

        [Dynamic]
        public Streets LastStreetWithAction { get; set; }

        [Initial]
        public Rooms HhFormatRoom { get; set; }

        [Final]
        public double Rake { get; set; }

        /// <summary>
        /// Falls back to DateTime.Now when the parse result has no date. Process shifts it by room
        /// unless the hand is dynamic.
        /// </summary>
        [Initial]
        public DateTime DatePlayed { get; set; }

        public DynamicMessagesSequence DynamicMessage { get; set; }

        public bool IsProcessed { get; set; }

        [Initial]
        public bool IsAnonimousTable { get; set; }

        [Initial]
        public HhConverters? Converter { get; set; }

        [Final]
        public bool ContainsRunItTwice { get; set; }

        [Final]
        public HandTournamentInfo TournamentInfo { get; set; }

        [Initial]
        public int? TableNumber { get; set; }

        /// <summary>
        /// Holds the position of the first raise of the hand on any street; it is not reset between
        /// streets.
        /// </summary>
        [Dynamic]
        public Positions? PositionOfFirstRaiser { get; set; }

        /// <summary>
        /// Players are added in the order they fold during Process.
        /// </summary>
        [Dynamic]
        [Converter(typeof(ListLogConverter))]
        public List<PlayerInHand> FoldedPlayers;

        #region Parsing

        /// <summary>
        /// An unprocessed hand from a parse result; its game type is the first configured one it
        /// belongs to (ConfigGameTypes). Process completes it.
        /// </summary>
        public Hand(HandParseResult parseResult, bool isDynamic, bool isPartial)
        {
            if (parseResult == null)
                throw new ArgumentNullException(nameof(parseResult));

            // The parse result is kept because Process later reads its Rake.
            ParseResult = parseResult;
            IsDynamic = isDynamic;
            IsPartial = isPartial;
            DicNickname_IsReg = new Dictionary<string, bool>();
            FoldedPlayers = new List<PlayerInHand>();
            // Fields are copied before the config lookup below, because that lookup receives the
            // whole hand.
            InitFromParseResult(parseResult);
            GameTypeOption = ConfigGameTypes.I.GetGameTypeOption(this);
        }
        
        /// <summary>
        /// Copies scalar fields from the parse result, replacing missing nullable values with
        /// defaults, and converts the player and street parse data into model objects.
        /// </summary>
        private void InitFromParseResult(HandParseResult parseResult)
        {
            Room = parseResult.Room;
            HH = parseResult.Hh;
            DatePlayed = parseResult.DatePlayed ?? DateTime.Now;
            GameNumber = parseResult.GameNumber;
            SBAmount = parseResult.SBAmount ?? 0;
            BBAmount = parseResult.BBAmount ?? 0;
            Ante = parseResult.Ante ?? 0;
            // Tournaments always use Chips. Cash games use the parsed currency unless it is
            // missing or Unset, in which case they use USD.
            Currency = parseResult.IsTourney.GetValueOrDefault() ? Currencies.Chips : (parseResult.Currency.HasValue && parseResult.Currency.Value != Currencies.Unset ? (Currencies)parseResult.Currency : Currencies.USD);
            // When the parse result has no table size, EstimateTableSize guesses one from the room
            // and seat numbers.
            TableSize = parseResult.TableSize ?? EstimateTableSize(parseResult);
            TableName = parseResult.TableName;
            Heroname = parseResult.HeroName;
            IsTourney = parseResult.IsTourney ?? false;
            IsOmaha = parseResult.IsOmaha ?? false;
            IsLimit = parseResult.IsLimit ?? false;
            IsZoom = parseResult.IsZoom ?? false;
            IsCap = parseResult.IsCap ?? false;
            IsPotLimit = parseResult.IsPotLimit ?? false;
            ButtonSeatNmb = parseResult.ButtonSeatNmb ?? 0;
            IsAnonimousTable = parseResult.IsAnonimousTable ?? false;
            ContainsRunItTwice = parseResult.ContainsRunItTwice ?? false;
            // This is given the raw parsed table size, which may be null, not the estimate chosen
            // above.
            TournamentInfo = HandTournamentInfo.FromParsedData(parseResult.TournamentInfo, parseResult.TableSize);
            TableNumber = parseResult.TableNumber;

            // A provisional cap of 20 big blinds; Process recomputes CapAmount from IsCap.
            CapAmount = BBAmount * 20;

            Players = parseResult.PlayersParseData.ToList(PlayerInHand.FromParsedData);
            StreetDatas = parseResult.StreetsParseData.ToList(StreetData.FromParsedData);
            HasHero = parseResult.HeroName != null;
            Heroname = parseResult.HeroName;
            // First throws InvalidOperationException when a hero name is present but no parsed
            // player has that nickname.
            if (HasHero)
                HeroPlayer = Players.First(a => a.Nickname == Heroname);
            Converter = parseResult.Converter;
            HhFormatRoom = parseResult.HhFormatRoom;
        }
        
        #endregion

        #region Processing

        /// <summary>
        /// Completes the hand in a fixed order: it validates the input, assigns positions, seeds
        /// per-player running state with blinds and antes, then walks each street's actions to fill
        /// action metrics, pot, stacks and flags. After that it settles uncalled bets, end stacks,
        /// next-hand estimates, rake, tournament places, showdown and all-in equity. Later steps
        /// depend on fields set by earlier ones.
        /// </summary>
        public Hand Process(IRegHelper iRegHelper)
        {
            if (iRegHelper == null)
                throw new ArgumentNullException(nameof(iRegHelper));

            // IsProcessed is set before any work is done, so a hand whose processing threw cannot
            // be processed again.
            if (IsProcessed)
                throw new InvalidOperationException("Hand is already processed");
            IsProcessed = true;

            try
            {
                #region initialization
                // Hands with a single player are rejected here.
                if (Players.Count == 1)
                    throw new InvalidOperationException("Players.Count == 1");
                if (GameTypeOption == null)
                    throw new InvalidOperationException($"{nameof(GameTypeOption)} is null");
                // A zero big blind is rejected because most of the figures below divide by
                // BBAmount.
                if (BBAmount.IsAlmostZero())
                    throw new InvalidOperationException($"{nameof(BBAmount)} is zero");

                // Dynamic hands keep their date unchanged.
                if (!IsDynamic)
                    DatePlayed = DatePlayed.GetShifted(Room);

                M = (Players.Count * Ante + BBAmount + SBAmount).RoundDeviation();
                // On capped tables every effective stack is limited to 20 big blinds; elsewhere
                // Double.MaxValue leaves Math.Min unaffected.
                CapAmount = (IsCap ? BBAmount * 20 : Double.MaxValue).RoundDeviation();

                // Cash games drop sitting-out players before positions are assigned. Tournaments
                // keep them and count them as active.
                if (!IsTourney)
                    RemoveSitoutedPlayers();
                if (!IsDynamic && !IsPartial && !IsTourney)
                {
                    // Only complete, non-dynamic cash hands with at least one street reach this
                    // filter.
                    if ((StreetDatas != null && StreetDatas.Count > 0)) 
                    {
                        // [Party, Winamax] players who posted no blind and have no preflop action are not in the hand
                        if (HhFormatRoom == Rooms.PartyPoker || HhFormatRoom == Rooms.Winamax)
                            Players.RemoveAll(a => !a.PostedBigBlindFirst && !a.PostedSmallBlindFirst && !StreetDatas.First().Actions.Any(y => y.Nickname == a.Nickname));
                    }
                }

                // Players are ordered by seat number because the index-based position and button
                // arithmetic below relies on seat order.
                Players.Sort(new ComparerLamda<PlayerInHand>(a => a.SeatNmb, a => a.SeatNmb.GetHashCode(), true));

                // Positions are computed here for non-dynamic hands and for every PartyPoker hand;
                // in any other case Process leaves Position as it already is.
                if (!IsDynamic || HhFormatRoom == Rooms.PartyPoker)
                {
                    // The big blind is first taken from the player flagged as having posted it.
                    var bbPlayerIndex = Players.IndexOf(p => p.PostedBigBlindFirst);
                    if (bbPlayerIndex == -1)
                    {
                        var btnPlayerIndex = Players.IndexOf(a => a.SeatNmb == ButtonSeatNmb);
                        // Without a big blind poster, the big blind is placed two seats after the
                        // button, or one seat after it heads-up, wrapping past the end of the
                        // list. With six players and the button at index 4, this gives 6 - 6 = 0.
                        switch (Players.Count > 2)
                        {
                            case true:
                                bbPlayerIndex = btnPlayerIndex + 2;
                                break;
                            case false:
                                bbPlayerIndex = btnPlayerIndex + 1;
                                break;
                        }
                        if (bbPlayerIndex >= Players.Count)
                            bbPlayerIndex -= Players.Count;
                    }

                    if (bbPlayerIndex == -1)
                        throw new InvalidOperationException($"Can't find BB position");

                    for (int i = 0; i < Players.Count; i++)
                    {
                        var player = Players[i];
                        player.PositionIndex = i;
                        // Bit flags counted backwards from the big blind: the BB index gets 1 <<
                        // 0, the seat before it 1 << 1, and so on, wrapping to the end of the
                        // list. With six players and the BB at index 2, index 0 gets 1 << 2 and
                        // index 5 gets 1 << 3.
                        player.Position = (Positions)(bbPlayerIndex - i >= 0 ? 1 << bbPlayerIndex - i : 1 << Players.Count + bbPlayerIndex - i);
                        // For PartyPoker tournaments, the blind-posted flags are derived from the
                        // positions just computed, not from the parsed data.
                        if (HhFormatRoom == Rooms.PartyPoker && IsTourney)
                        {
                            if (player.Position == Positions.BB)
                                Players[i].PostedBigBlindFirst = true;
                            else if (player.Position == Positions.SB)
                                Players[i].PostedSmallBlindFirst = true;
                        }
                    }
                }

                string heronameInConfig = ConfigRooms.I.GetHeroname(Room);
                // A configured hero name takes precedence and may match nobody, leaving null. A
                // blank name falls back to the parsed hero.
                HeroPlayerByConfig = string.IsNullOrWhiteSpace(heronameInConfig) ? HeroPlayer : Players.FirstOrDefault(a => a.Nickname == heronameInConfig);
                #endregion

                // Running per-player state for the action walk: current stack, bet on the current
                // street and stack at the start of the street. Players are removed when they fold,
                // so its Count is the number of players left.
                Dictionary<string, CurrentActionData> currentData = new Dictionary<string, CurrentActionData>();
                // Positions of players who have not folded, used for the in-position tests on each
                // action.
                List<Positions> remainingPositions = new List<Positions>();
                foreach (PlayerInHand player in Players)
                {
                    player.InitialStacksizeInBB = (player.InitialStacksize / BBAmount).RoundDeviation();
                    player.InitialStacksizeInM = (player.InitialStacksize / M).RoundDeviation();
                    // ActivePlayersCount is built up here, before the action walk uses it.
                    if (!player.IsSittingOut || IsTourney)
                        ActivePlayersCount++;
                    Chipsum += player.InitialStacksize;

                    // Blinds and antes already in at the start. The BB pays the big blind, the SB
                    // pays the small blind only when flagged as having posted it, and every player
                    // pays the ante. With BB 1, SB 0.5 and ante 0.1, the BB starts with 1.1
                    // invested.
                    double currInvested = ((player.Position == Positions.BB ? BBAmount : player.Position == Positions.SB && player.PostedSmallBlindFirst ? SBAmount : 0) + Ante).RoundDeviation();
                    // Out-of-queue blinds are added on top, so a player who posts the big blind
                    // out of turn also starts with 1.1 in.
                    if (player.PostedBigBlindOutOfQueue)
                        currInvested += BBAmount;
                    if (player.PostedSmallBlindOutOfQueue)
                        currInvested += SBAmount;

                    // BetAmount leaves out the ante and any out-of-queue small blind, counting
                    // only the live street bet. A player with ante 0.1, an out-of-queue SB of 0.5
                    // and a BB of 1 has invested 1.6 but has a bet of 1. Add throws on duplicate
                    // nicknames.
                    currentData.Add(player.Nickname,
                        new CurrentActionData()
                        {
                            Player = player,
                            Stacksize =  (player.InitialStacksize - currInvested).RoundDeviation(),
                            BetAmount = (currInvested - Ante - (player.PostedSmallBlindOutOfQueue ? SBAmount : 0)).RoundDeviation(),
                            InitialStacksizeOnStreet = (player.InitialStacksize - Ante).RoundDeviation()
                        });

                    player.InvestmentInHand = currInvested;
                    if (player.IsCardsKnown)
                    {
                        HasKnownCards = true;
                        // The preflop cell number is only computed when the pocket cards are
                        // known.
                        player.PreflopCardsNmb = player.PocketCards.GetPreflopCellNmb();
                    }

                    player.ActionStamps = new Dictionary<Streets, string>();
                    player.IsHero = player.Nickname == Heroname;
                    if (player.IsHero)
                    {
                        HeroPosition = player.Position;
                        // The hero's next position is based on the current player count; busts are
                        // not taken into account here.
                        HerosPositionInNextHand = HeroPosition.GetNextPosition(Players.Count);
                    }
                    // The configured hero always counts as a reg; every other player is classified
                    // by the helper.
                    DicNickname_IsReg.Add(player.Nickname, iRegHelper != null && (player == HeroPlayerByConfig || iRegHelper.IsReg(player.Nickname, Room, GameTypeOption)));
                    // LastActionStreet starts at River and is overwritten by each action the
                    // player makes. LastSeenStreet starts at Preflop and advances on every later
                    // street while the player is still in currentData.
                    player.LastActionStreet = Streets.River;
                    player.LastSeenStreet = Streets.Preflop;

                    if (player.PostedBigBlindOutOfQueue)
                        SomebodyPostedBbOutOfQueue = true;

                    if (player.Position == Positions.BB)
                        PlayerOnBB = player;

                    // For Winamax, a small blind posted from a seat other than SB is added to the
                    // investment only; the running stack built above is left unchanged.
                    if (HhFormatRoom == Rooms.Winamax && player.PostedSmallBlindFirst && player.Position != Positions.SB)
                        player.InvestmentInHand += SBAmount;
                    remainingPositions.Add(player.Position);
                }

                FirstPlayerToAct = Players.WithMaxValue(a => a.Position);
                FirstPlayerToAct.IsFirstToActInHand = true;

                #region calculating - pot&eqpot, StacksizeInBB, all properties

                // Both pots start with the blinds and antes. pot carries from street to street,
                // less approximate rake. eqpot is reset to zero after each street.
                double pot = M;
                double eqpot = M;
                // Nicknames of players who have made a non-fold action and have not folded since;
                // this feeds the reg-versus-fish test.
                HashSet<string> nickanmesOfPlayersInHand = new HashSet<string>();
                // Every action so far for each player, across all streets, so an action can be
                // linked to that player's previous one.
                Dictionary<string, List<ActionInHand>> playersActions = new Dictionary<string, List<ActionInHand>>();
                IsInInitialState = (StreetDatas.Count == 0 || StreetDatas[0].Actions.Count == 0);

                // These hero presence flags are copied into each action before that action's own
                // fold clears them.
                var heroIsExist = HasHero;
                var heroByConfigIsExist = HeroPlayerByConfig != null;

                // Preflop raise order flags: the first raise is the open, the second the 3-bet,
                // and any later raise marks a 4-bet.
                bool preflopOpenRaiseIsOccured = false;
                bool preflop3BetIsOccurer = false;
                bool preflop4BetIsOccurer = false;

                var enumStreets = StreetDatas.GetEnumerator();
                while (enumStreets.MoveNext())
                {
                    var streetData = enumStreets.Current;

                    LastStreet = streetData.Street;

                    if (streetData.BoardCards != null)
                        Board += streetData.BoardCards.AggregateToStr(c => c.Abbreviation);

                    // Players still in when the flop starts are marked heads-up on the flop if
                    // exactly two remain.
                    if (streetData.Street == Streets.Flop && currentData.Count == 2) // people who saw flop
                        currentData.ForEach(a => a.Value.Player.WasHuOnFlop = true);

                    if (streetData.Street != Streets.Preflop)
                        currentData.ForEach(kv => kv.Value.Player.LastSeenStreet = streetData.Street);

                    // Streets without actions only get pot data, plus a next-to-act link in
                    // dynamic hands, and then the loop moves on.
                    if (streetData.Actions.Count == 0)
                    {
                        // fill street data by next player to act
                        if (IsDynamic && streetData.Street != Streets.Preflop)
                        {
                            var previousStreet = StreetDatas.PreviousTo(streetData);
                            if (previousStreet.Actions.Count > 0)
                            {
                                // In dynamic hands, the last action of the previous street points
                                // to the non-folded player with the largest distance to the
                                // button.
                                previousStreet.Actions.Last().NextPlayerToAct = Players.Where(a => !a.IsFolded).WithMaxValue(a => a.Position.DistanceToBtn());
                            }
                        }

                        if (streetData.Street != Streets.Preflop)
                        {
                            if (!IsDynamic)
                            {
                                // The carried pot, less any bets already marked as returned,
                                // becomes the start pot of a postflop street that has no actions.
                                streetData.InitialPot = pot;
                                Players
                                    .Where(a => a.ReturnedBet > 0)
                                    .ForEach(a => streetData.InitialPot -= a.ReturnedBet);
                                streetData.InitialPotInBB = (streetData.InitialPot / BBAmount).RoundDeviation();
                            }
                        }

                        // All is true on an empty sequence, so an empty preflop always adds one to
                        // PlayersCount.
                        if (streetData.Street == Streets.Preflop && streetData.Actions.All(action => action.Type == ActionTypes.Fold))
                            streetData.PlayersCount++;

                        continue;
                    }

                    LastStreetWithAction = streetData.Street;
                    List<string> playersOnStreet = new List<string>();
                    streetData.InitialPot = pot;
                    streetData.InitialPotInBB = (pot / BBAmount).RoundDeviation();

                    Streets currentStreet = streetData.Street;

                    // On each postflop street, every remaining player's street-start stack becomes
                    // the current stack, and effective stacks are measured from it.
                    if (currentStreet != Streets.Preflop)
                    {
                        foreach (var kv in currentData)
                        {
                            kv.Value.InitialStacksizeOnStreet = kv.Value.Stacksize;
                        }
                    }

                    // For PartyPoker, players who never acted voluntarily preflop are dropped from
                    // the running state once the flop starts.
                    if (HhFormatRoom == Rooms.PartyPoker && currentStreet != Streets.Preflop)
                    {
                        // players who did not vpip preflop are out of the hand
                        foreach (var player in Players.Where(a => !a.DidVpip))
                        {
                            currentData.RemoveIfExists(player.Nickname);
                        }
                    }

                    bool isAllinActionOccurred = false;
                    ActionInHand lastAction = null;
                    bool actionIsAllin = false;
                    // Preflop counts as already bet because of the blinds, so a preflop all-in is
                    // never read as a bet.
                    bool streetHasBet = currentStreet == Streets.Preflop;
                    // largestBetAmount is the largest total bet on the street.
                    // streetLargestBetAmount is the largest raise increment and sets the minimum
                    // raise. Both start at one big blind preflop and at 0 on later streets.
                    double largestBetAmount = currentStreet == Streets.Preflop ? BBAmount : 0;
                    double streetLargestBetAmount = currentStreet == Streets.Preflop ? BBAmount : 0;
                    // The number of bets and raises on this street; limit games allow a further
                    // raise only while it is below 4.
                    int raisesCount = 0;
                    // The concatenated short codes of the preflop actions so far; each preflop
                    // action stores the value it had before that action.
                    string actionsStampPrev = null;
                    for (int i = 0; i < streetData.Actions.Count; i++)
                    {
                        // Any non-fold action on any street sets this flag.
                        if (streetData.Actions[i].Type != ActionTypes.Fold)
                        {
                            SomebodyDidVip = true;
                        }
                        var action = streetData.Actions[i];
                        LastAction = action;

                        // An action by a player no longer in currentData, for example one who
                        // already folded, throws KeyNotFoundException.
                        var curData = currentData[action.Nickname];

                        action.IsHero = HasHero && action.Nickname == Heroname;
                        action.IsHeroLeftInHand = heroIsExist;
                        action.IsHeroByConfigLeftInHand = heroByConfigIsExist;
                        if (action.IsHero && action.Type == ActionTypes.Fold)
                            heroIsExist = false;
                        if (heroByConfigIsExist && action.Nickname == HeroPlayerByConfig.Nickname && action.Type == ActionTypes.Fold)
                            heroByConfigIsExist = false;

                        //action is all-in
                        if (!IsDynamic && !action.ParsedData.Type.HasValue && action.ParsedData.IsAllin.HasValue && action.ParsedData.IsAllin.Value)
                        {
                            // An all-in with no parsed type gets one: a bet if the street has no
                            // bet yet, a call if the player's total bet would not go above the
                            // largest bet, otherwise a raise. A bet of 2 plus 3 against a top bet
                            // of 6 gives 5, which is a call.
                            if (!streetHasBet)
                                action.Type = ActionTypes.Bet;
                            else if (curData.BetAmount + action.Amount <= currentData.Values.Max(a => a.BetAmount))
                                action.Type = ActionTypes.Call;
                            else
                            {
                                action.Type = ActionTypes.Raise;
                                // For iPoker, the inferred raise amount has the current bet added
                                // so that it becomes a total.
                                if (HhFormatRoom == Rooms.IPoker)
                                    action.Amount = (action.Amount + curData.BetAmount).RoundDeviation();
                            }
                        }
                        // For these formats a raise amount gets the player's current street bet
                        // added, so from here on a raise Amount always means the total street bet.
                        // A bet of 2 with a parsed raise of 4 becomes 6.
                        if (HhFormatRoom == Rooms.PartyPoker || HhFormatRoom == Rooms.Pacific || HhFormatRoom == Rooms.WinningPokerNetwork)
                        {
                            if (action.Type == ActionTypes.Raise)
                                action.Amount = (action.Amount + curData.BetAmount).RoundDeviation();
                        }
                        else if (HhFormatRoom == Rooms.Winamax)
                        {
                            // For Winamax, a preflop raise by a player with an out-of-queue small
                            // blind has that blind taken off.
                            if (curData.Player.PostedSmallBlindOutOfQueue && action.Type == ActionTypes.Raise && streetData.Street == Streets.Preflop)
                                action.Amount -= SBAmount;
                        }

                        streetData.LastActionType = action.Type;
                        if (streetData.Street == Streets.Preflop)
                        {
                            // Each preflop action stores the types of the actions before it.
                            // Folding to the first raise stores the stamp of every earlier action.
                            action.PreviousActionStamp = actionsStampPrev;
                            actionsStampPrev += action.Type.ToShortAbr();
                        }

                        action.InitialPotOnStreet = streetData.InitialPot;
                        action.ShortAbbr = action.Type.ToShortAbr();
                        action.IndexOnStreet = i;
                        // These stack figures are taken before the action changes the running
                        // stack.
                        action.Stacksize = currentData[action.Nickname].Stacksize;
                        action.StacksizeToInitialPot = (currentData[action.Nickname].Stacksize / streetData.InitialPot).RoundDeviation();
                        action.StacksizeInBB = (currentData[action.Nickname].Stacksize / BBAmount).RoundDeviation();
                        action.StacksizeInM = (currentData[action.Nickname].Stacksize / M).RoundDeviation();
                        action.PotBeforeAction = pot;
                        action.IsReg = DicNickname_IsReg[action.Nickname];
                        action.IsFish = !action.IsReg;                        
                        // Counts regs among every player still in, the actor included.
                        action.IsFishOrAtLeast2RegsLeft = action.IsFish || currentData.Keys.Count(a => DicNickname_IsReg[a]) >= 2;
                        // True when exactly two players remain, the actor is not the configured
                        // hero, and that hero is the other player.
                        action.DoesOnlyUserLeftAsOpponent = HeroPlayerByConfig != null && currentData.Count == 2 && action.Nickname != HeroPlayerByConfig.Nickname && currentData.Any(x => x.Value.Player.Nickname == HeroPlayerByConfig.Nickname);
                        // The actor must be a reg, and no other reg may be among the players who
                        // have acted voluntarily and remain. Before anyone has, the fallback means
                        // the actor is the only reg left.
                        action.IsRegVsFishAction = !action.IsFish &&
                                                    !(nickanmesOfPlayersInHand.Count > 0 ? nickanmesOfPlayersInHand.Any(x => x != action.Nickname && DicNickname_IsReg[x]) : action.IsFishOrAtLeast2RegsLeft);

                        // Includes the actor, because a fold is removed from currentData only
                        // further down.
                        action.PlayersLeftInHand = (byte)currentData.Keys.Count;

                        action.VillainsLeftInHand = currentData.Where(kv => kv.Key != action.Nickname).Select(kv => kv.Key).ToList();
                        // Max over an empty sequence throws, so at least one opponent must remain
                        // in currentData when a player acts.
                        double maxOpponentStacksize = currentData.Where(kv => kv.Key != action.Nickname).Max(kv => kv.Value.InitialStacksizeOnStreet);
                        // The effective stack is the smallest of the cap, the actor's street-start
                        // stack and the largest opponent street-start stack. An actor with 80
                        // against opponents with 120 and 50, uncapped, gets 80.
                        action.EffStacksize = Math.Min(CapAmount, Math.Min(currentData[action.Nickname].InitialStacksizeOnStreet, maxOpponentStacksize));
                        if (action.EffStacksize > curData.InitialStacksizeOnStreet)
                            action.EffStacksize = curData.InitialStacksizeOnStreet;
                        //vpiped actions
                        action.EffStacksizeAmongVpiped = Math.Min(CapAmount, Math.Min(currentData[action.Nickname].InitialStacksizeOnStreet, currentData.Where(kv => kv.Key != action.Nickname && kv.Value.Player.DidVpip).Select(kv => kv.Value.InitialStacksizeOnStreet).DefaultIfEmpty().Max()));
                        // When no other remaining player has acted voluntarily, DefaultIfEmpty
                        // supplies 0, so EffStacksizeAmongVpiped and these ratios come out as 0.
                        action.EffStacksizeAmongVpipedInBB = (action.EffStacksizeAmongVpiped / BBAmount).RoundDeviation();
                        action.EffStacksizeAmongVpipedInM = (action.EffStacksizeAmongVpiped / M).RoundDeviation();

                        // The amount is capped at the effective stack; a bet of 150 with an
                        // effective stack of 80 counts as 80.
                        action.AmountEff = action.Amount;
                        if (action.AmountEff > action.EffStacksize)
                            action.AmountEff = action.EffStacksize;
                        action.AmountToEffectiveStack = (action.AmountEff / action.EffStacksize).RoundDeviation();
                        action.AmountEffInBB = (action.AmountEff / BBAmount).RoundDeviation();
                        action.AmountEffInM = (action.AmountEff / M).RoundDeviation();
                        action.AmountToInitialPot = (action.AmountEff / streetData.InitialPot).RoundDeviation();
                        action.AmountToPot = (action.AmountEff / pot).RoundDeviation();
                        // lastAction is the previous non-fold action on this street. With none, or
                        // one with a zero amount, the ratio is Double.MaxValue.
                        action.AmountToPrevAction = (lastAction != null && !lastAction.AmountEff.IsAlmostZero() ? action.AmountEff / lastAction.AmountEff : Double.MaxValue).RoundDeviation();
                        action.EffStacksizeInBB = (action.EffStacksize / BBAmount).RoundDeviation();
                        action.EffStacksizeInM = (action.EffStacksize / M).RoundDeviation();
                        action.EffStacksizeToInitPot = (action.EffStacksize / streetData.InitialPot).RoundDeviation();
                        action.EffStacksizeToPot = (action.EffStacksize / pot).RoundDeviation();
                        action.EffStacksizeToPrevAction = lastAction != null ? (action.EffStacksize / lastAction.AmountEff).RoundDeviation() : 0;
                        action.AmountToCall = GetCallAmount(action.Nickname, currentData);
                        // The actor's bet on this street before the action.
                        action.BetAmountEff = currentData[action.Nickname].BetAmount;
                        if (!IsLimit)
                        {
                            // No-limit. After a check or bet, a preflop action gets a raise range
                            // from two big blinds, or the whole effective stack if smaller, up to
                            // that stack; a postflop action gets a bet range from one big blind up
                            // to the effective stack.
                            if (action.Type == ActionTypes.Check || action.Type == ActionTypes.Bet)
                            {
                                if (action.Street == Streets.Preflop)
                                {
                                    action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, 2 * BBAmount), action.EffStacksize);
                                }
                                else
                                {
                                    action.PossibleBetAmountRange = new Range(BBAmount, action.EffStacksize);
                                }
                            }
                            else
                            {
                                // Facing a bet, no raise is possible when the stack above the
                                // current bet covers no more than the call.
                                if (action.EffStacksize - action.BetAmountEff <= action.AmountToCall)
                                {
                                    action.IsRaisePossible = false;
                                }
                                else
                                {
                                    // The minimum raise is the largest bet plus the largest
                                    // increment. With BB 1 and an open to 3, the increment is
                                    // max(1, 3 - 1) = 2, so the next minimum raise is 5.
                                    action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, largestBetAmount + streetLargestBetAmount), action.EffStacksize);
                                }
                            }
                        }
                        else
                        {
                            // Fixed-limit. Preflop after a check or bet the size is two big
                            // blinds, and postflop bets are one big blind on the flop and two
                            // later; each is capped by the effective stack.
                            if (action.Type == ActionTypes.Check || action.Type == ActionTypes.Bet)
                            {
                                if (action.Street == Streets.Preflop)
                                {
                                    action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, 2 * BBAmount), Math.Min(action.EffStacksize, 2 * BBAmount));
                                }
                                else
                                {
                                    var amount = Math.Min(action.Street == Streets.Flop ? BBAmount : 2 * BBAmount, action.EffStacksize);
                                    action.PossibleBetAmountRange = new Range(amount, amount);
                                }
                            }
                            else if (action.Type == ActionTypes.Raise)
                            {
                                action.IsRaisePossible = true; // we do not have any info about raises in HH, so can players raises again
                                action.PossibleRaiseAmountRange = new Range(Math.Min(action.EffStacksize, action.Amount), Math.Min(action.EffStacksize, action.Amount));
                            }
                            else //calls, folds
                            {
                                // A call or fold could have been a raise while fewer than four
                                // bets or raises were made, if the effective stack exceeds the
                                // current bet by more than one big blind, or two on streets
                                // ordered after Flop.
                                action.IsRaisePossible = raisesCount < 4 && action.EffStacksize > curData.BetAmount + (currentStreet > Streets.Flop ? 2 * BBAmount : BBAmount);
                                if (action.IsRaisePossible)
                                {
                                    // The fixed raise offered is the current bet plus two big
                                    // blinds, or four on streets ordered after Flop, capped at the
                                    // effective stack.
                                    var amount = Math.Min(action.EffStacksize, curData.BetAmount + (currentStreet <= Streets.Flop ? 2 * BBAmount : 4 * BBAmount));
                                    action.PossibleRaiseAmountRange = new Range(amount, amount);
                                }
                            }
                        }

                        if (action.Type == ActionTypes.Bet || action.Type == ActionTypes.Raise)
                        {
                            // The increment is measured against the largest bet before this
                            // action; for a raise, Amount is already the total street bet.
                            streetLargestBetAmount = Math.Max(streetLargestBetAmount,
                                ((action.Type == ActionTypes.Call ? action.BetAmountEff + action.Amount : action.Amount)
                                - largestBetAmount));
                            raisesCount++;
                        }

                        // This runs before the actor's street bet is updated, so a call's total is
                        // the earlier bet plus the call.
                        largestBetAmount = Math.Max(largestBetAmount, action.Type == ActionTypes.Call ? currentData[action.Nickname].BetAmount + action.Amount : action.Amount);

                        // The final flag comes from the right end of the raise range, overriding
                        // the values assigned above.
                        action.IsRaisePossible = action.PossibleRaiseAmountRange.Right > 0;
                        action.IsRaiseNotAllinPossible = action.IsRaisePossible && action.PossibleRaiseAmountRange.Left < action.EffStacksize;
                        // A call is all-in when bet plus call equals the effective stack within
                        // 1e-06.
                        action.IsCallAllinPossible = (action.BetAmountEff + action.AmountToCall).IsAlmostEqual(action.EffStacksize, 1e-06); // call could be full stacksize in multiway game
                        action.IsCallNotAllinPossible = !action.IsCallAllinPossible;

                        var playerData = GetPlayer(action.Nickname);
                        action.Position = playerData.Position;
                        if (action.Type == ActionTypes.Fold)
                            playerData.FoldedBeforeShowdown = true;

                        // A raise Amount is a total, so only the part above the current bet is new
                        // money; a bet of 2 re-raised to 8 adds 6. Other types add their whole
                        // Amount.
                        double amountAddedToPot = (action.Amount - (action.Type == ActionTypes.Raise ? currentData[action.Nickname].BetAmount : 0)).RoundDeviation();
                        currentData[action.Nickname].Stacksize -= amountAddedToPot;
                        // The action stores the investment from before it adds its own money.
                        action.InvestmentInHand = playerData.InvestmentInHand;
                        playerData.InvestmentInHand += amountAddedToPot;

                        // actionIsAllin is set by every non-fold action, so this flag shows
                        // whether a non-fold action already came earlier on this street.
                        action.NotFoldHappedBefore = actionIsAllin;
                        action.PreviousNonFoldAction = lastAction;

                        // The link spans streets: a flop action points back to the same player's
                        // last preflop action.
                        ActionInHand previousActionInStreet = GetPreviousAction(playersActions, action.Nickname);
                        if (previousActionInStreet != null)
                        {
                            previousActionInStreet.NextPlayersAction = action;
                            action.IsNotFirstIn = true;
                        }

                        // This runs on each action until the player has made a non-fold preflop
                        // action. It records the effective stack against the largest initial stack
                        // among the other non-folded players, and among those who acted
                        // voluntarily.
                        if (!playerData.DidVpip)
                        {
                            double maxPlayersStacksize = 0;
                            double maxVpipedPlayersStacksize = 0;
                            foreach (var player in Players)
                            {
                                if (player != playerData && !player.IsFolded)
                                {
                                    if (player.InitialStacksize > maxPlayersStacksize)
                                        maxPlayersStacksize = player.InitialStacksize;
                                    if (!player.DidVpip)
                                        continue;
                                    if (player.InitialStacksize > maxVpipedPlayersStacksize)
                                    {
                                        maxVpipedPlayersStacksize = player.InitialStacksize;
                                    }
                                }
                            }

                            if (maxPlayersStacksize > 0)
                                playerData.EffStackOnFirstAction = Math.Min(playerData.InitialStacksize, maxPlayersStacksize);
                            if (!maxVpipedPlayersStacksize.IsAlmostZero())
                                playerData.EffStackAmongVpipedOnFirstAction = Math.Min(playerData.InitialStacksize, maxVpipedPlayersStacksize);
                        }

                        // A fold removes the player from the running state, the remaining
                        // positions and the in-hand set, so later actions no longer treat them as
                        // opponents.
                        if (action.Type == ActionTypes.Fold)
                        {
                            playerData.IsFolded = true;
                            FoldedPlayers.Add(playerData);
                            currentData.Remove(playerData.Nickname);

                            if (nickanmesOfPlayersInHand.Contains(action.Nickname))
                                nickanmesOfPlayersInHand.Remove(action.Nickname);

                            remainingPositions.Remove(playerData.Position);
                        }
                        else
                        {
                            if (!nickanmesOfPlayersInHand.Contains(action.Nickname))
                                nickanmesOfPlayersInHand.Add(action.Nickname);
                            actionIsAllin = true;
                            // Only non-fold actions become the reference for the next action's
                            // ratios.
                            lastAction = action;
                        }

                        playerData.LastActionStreet = currentStreet;
                        playersActions.AddOrAddToList(action.Nickname, action);
                        playerData.ActionStamps.AddOrAddToStr(currentStreet, action.Type.ToShortAbr());

                        // Any non-fold preflop action, the big blind's check included, counts as
                        // voluntary play.
                        if (action.Street == Streets.Preflop && action.Type != ActionTypes.Fold)
                        {
                            playerData.DidVpip = true;
                        }

                        //recalculate pot & eqpot
                        if (action.Type != ActionTypes.Raise)
                        {
                            // Non-raises add their capped amount to both pots and to the street
                            // bet.
                            pot = (pot + action.AmountEff).RoundDeviation();
                            eqpot = (eqpot + action.AmountEff).RoundDeviation();
                            curData.BetAmount = (curData.BetAmount + action.AmountEff).RoundDeviation();
                        }
                        else
                        {
                            // A raise adds only the increase over the player's current street bet.
                            // With pot 3 and a bet of 1, a raise to 4 makes the pot 6, and the bet
                            // becomes 4.
                            pot = pot + action.AmountEff - curData.BetAmount;
                            eqpot = (eqpot + action.AmountEff - curData.BetAmount).RoundDeviation();
                            curData.BetAmount = action.AmountEff;
                            if (PositionOfFirstRaiser == null)
                                PositionOfFirstRaiser = action.Position;
                        }

                        if (currentData.ContainsKey(action.Nickname))
                        {
                            // Only players still in are checked. Less than 1.5 big blinds left
                            // beyond the street bet is almost all-in, and less than 0.01 is
                            // all-in; with BB 1, an effective stack of 50 and a bet of 49 counts
                            // as almost all-in.
                            action.IsAlmostAllin = action.EffStacksize - currentData[action.Nickname].BetAmount < 1.5 * BBAmount;
                            if (action.IsAlmostAllin)
                            {
                                playerData.AlmostAllinStreet = currentStreet;
                                action.IsAllin = action.EffStacksize - currentData[action.Nickname].BetAmount < 0.01;
                            }
                        }

                        if (action.IsAllin)
                        {
                            streetData.ContainsAllinAction = true;
                            playerData.AllinStreet = currentStreet;
                        }

                        if (!isAllinActionOccurred)
                        {
                            // Each player who acts on the street is counted once, in order of
                            // their first action.
                            if (!playersOnStreet.Contains(action.Nickname))
                            {
                                playersOnStreet.Add(action.Nickname);
                                streetData.PlayersCount++;
                            }
                        }
                        if (action.Street == Streets.Flop)
                            playerData.SawFlop = true;

                        // After each non-fold action the street counts as capped if it is a check
                        // or call, or an all-in has met an existing bet.
                        if (action.Type != ActionTypes.Fold)
                            streetData.ActionCapped = (streetData.ContainsAllinAction && streetHasBet) || action.Type == ActionTypes.Check || action.Type == ActionTypes.Call;

                        if (action.Type != ActionTypes.Fold && action.Type != ActionTypes.Check)
                            streetHasBet = true;

                        // preflop open, 3bet, 4bet detection
                        if (currentStreet == Streets.Preflop)
                        {
                            // Raise, call, raise, call marks the open raiser, the open caller, the
                            // 3-bettor and the 3-bet caller. Calls after a 4-bet set neither call
                            // flag.
                            if (action.Type == ActionTypes.Raise)
                            {
                                if (!preflopOpenRaiseIsOccured)
                                {
                                    playerData.OpenRaisedPreflop = true;
                                    preflopOpenRaiseIsOccured = true;
                                }
                                else if (!preflop3BetIsOccurer)
                                {
                                    playerData.Did3betPreflop = true;
                                    preflop3BetIsOccurer = true;
                                }
                                else if (preflopOpenRaiseIsOccured && preflop3BetIsOccurer)
                                    preflop4BetIsOccurer = true;
                            }
                            else if (action.Type == ActionTypes.Call)
                            {
                                if (preflopOpenRaiseIsOccured && !preflop3BetIsOccurer)
                                    playerData.CalledOpenRaisePreflop = true;
                                else if (preflopOpenRaiseIsOccured && preflop3BetIsOccurer && !preflop4BetIsOccurer)
                                    playerData.Called3betPreflop = true;
                            }
                        }

                        // Compares the actor with every other position still in the hand; when
                        // none remain, All returns true for both flags.
                        action.IsInPositionToPlayersLeft = remainingPositions.NotEqual(playerData.Position).All(pos => playerData.Position.IsInPosition(pos, ActivePlayersCount));
                        action.IsOutOfPositionToPlayersLeft = remainingPositions.NotEqual(playerData.Position).All(pos => !playerData.Position.IsInPosition(pos, ActivePlayersCount));

                        if (IsDynamic)
                        {
                            // The first non-folded player in the sequence EnumerateAllFromItem
                            // yields from the actor's entry.
                            action.NextPlayerToAct = Players.EnumerateAllFromItem(a => a.Nickname == action.Nickname).FirstOrDefault(a => !a.IsFolded);
                        }
                    }

                    // For each player on the street, the first and last actions are flagged. The
                    // preflop facing type comes from the stamp before the first action, and flop
                    // position flags come from the first flop action.
                    foreach (var nickname in playersOnStreet)
                    {
                        streetData.Actions.Last(action => action.Nickname == nickname).IsLastPlayersActionOnStreet = true;

                        var firstAction = streetData.Actions.First(action => action.Nickname == nickname);
                        firstAction.IsFirstPlayersActionOnStreet = true;

                        if (streetData.Street == Streets.Preflop)
                            GetPlayer(nickname).PreflopActionFacing = PreflopActionFacingHelper.ActionStampToPreflopActionFacing(firstAction.PreviousActionStamp);

                        if (streetData.Street == Streets.Flop)
                        {
                            PlayerInHand player = GetPlayer(nickname);
                            player.IsInPositionFlop = firstAction.IsInPositionToPlayersLeft;
                            player.IsOutOfPositionFlop = firstAction.IsOutOfPositionToPlayersLeft;
                        }
                    }

                    if (lastAction != null)
                        lastAction.IsLastNotFoldActionOnStreet = true;
                    // Cash games take approximate rake from the carried pot after every street,
                    // while the street bets go back to zero.
                    pot -= IsTourney ? 0 : RakeHelper.GetRakeApprox(pot, eqpot);
                    eqpot = 0;
                    foreach (var kv in currentData)
                        kv.Value.BetAmount = 0;

                    if (currentStreet == Streets.Preflop)
                    {
                        // When every preflop action is a fold, the big blind never acted, so one
                        // player is added to the count.
                        if (streetData.Actions.All(action => action.Type == ActionTypes.Fold))
                        {
                            streetData.PlayersCount++;
                        }
                    }
                }

                foreach (var player in currentData.Values.Select(x => x.Player))
                {
                    // For each player still in, an uncalled bet is the total bet above the largest
                    // total of any other player, never below 0. If A put in 50 and B at most 30,
                    // A's uncalled bet is 20.
                    player.UncalledBet = Math.Max(0, GetTotalBetInHand(player) - Players.Where(x => x.Nickname != player.Nickname).Max(x => GetTotalBetInHand(x))).RoundDeviation();
                    player.ReturnedBet = player.UncalledBet;
                    if (player.UncalledBet.IsAlmostZero())
                        continue;
                    // For these formats and cases the uncalled part is taken off the winnings.
                    if (HhFormatRoom == Rooms.PartyPoker || HhFormatRoom == Rooms.IPoker || HhFormatRoom == Rooms.Winamax
                        || (HhFormatRoom == Rooms.Pacific && !SomebodyDidVip && player.Position == Positions.BB))
                        player.PotWonAtSd -= player.UncalledBet;
                }

                PlayersLeftCount = currentData.Count;
                if (!SomebodyDidVip)
                {
                    // With no voluntary action, the big blind's uncalled part is BB minus SB
                    // unless someone posted a big blind out of queue; with BB 1 and SB 0.5 it is
                    // 0.5. PlayerOnBB must be set here.
                    PlayerOnBB.UncalledBet = SomebodyPostedBbOutOfQueue ? 0 : (BBAmount - SBAmount);
                    PlayerOnBB.PreflopActionFacing = PreflopActionFacing.AllFoldedToBB;
                    PlayerOnBB.LastActionStreet = Streets.Preflop;
                }
                #endregion

                #region set playerData
                foreach (PlayerInHand player in Players)
                {
                    // Initial stack less net investment plus winnings: 100 - (30 - 0) + 60 = 130.
                    player.StacksizeOnHandsEnd = (player.InitialStacksize - (player.InvestmentInHand - player.UncalledBet) + player.PotWonAtSd).Rounded(2);

                    if (IsTourney)
                    {
                        player.EstimatedInitialStackInNextHand = player.StacksizeOnHandsEnd;
                    }
                    else
                    {
                        // For cash games the next-hand stack is estimated. A busted player gets
                        // the strategy stack. A player who started below it or ended at or above
                        // it keeps the end stack. Anyone else is topped up. With BB 1, starting at
                        // 100 and ending at 70 gives 100; starting at 30 and ending at 20 gives
                        // 20.
                        double strategyStacksize = IsCap ? 20 * BBAmount : GetNearestStackStrategyStacksize(player.InitialStacksize);
                        if (player.StacksizeOnHandsEnd.IsAlmostZero())
                            player.EstimatedInitialStackInNextHand = strategyStacksize;
                        else if (player.InitialStacksize < strategyStacksize || player.StacksizeOnHandsEnd >= strategyStacksize)
                            player.EstimatedInitialStackInNextHand = player.StacksizeOnHandsEnd;
                        else if (player.StacksizeOnHandsEnd < strategyStacksize)
                            player.EstimatedInitialStackInNextHand = strategyStacksize;
                    }
                    player.EstimatedInitialStackInNextHandInBB = (player.EstimatedInitialStackInNextHand / BBAmount).RoundDeviation();
                    player.EstimatedInitialStackInNextHandInM = (player.EstimatedInitialStackInNextHand / M).RoundDeviation();
                    
                    // A winner is anyone whose end stack exceeds their initial stack.
                    player.IsWinner = player.InitialStacksize < player.StacksizeOnHandsEnd;
                    player.IsReg = DicNickname_IsReg[player.Nickname];
                    if (!player.IsReg)
                    {
                        if (player.Position == Positions.BB)
                            IsFishOnBb = true;
                        else if (player.Position == Positions.SB)
                            IsFishOnSb = true;
                    }

                    if (HasHero && !player.IsHero)
                    {
                        player.IsInPositionToHero = player.Position.IsInPosition(HeroPosition, ActivePlayersCount);
                        // Compares position values: under the bit numbering, a lower value sits
                        // closer to the big blind.
                        player.IsInPosistionToHeroPreflop = player.Position < HeroPosition;
                        // The smaller of the two initial stacks, less the ante.
                        player.EffInitialStackVsHero = (Math.Min(HeroPlayer.InitialStacksize, player.InitialStacksize) - Ante).RoundDeviation();
                        player.EffInitialStackVsHeroInBB = (player.EffInitialStackVsHero / BBAmount).RoundDeviation();
                        player.EffInitialStackVsHeroInM = (player.EffInitialStackVsHero / M).RoundDeviation();
                    }
                }

                // In tournaments, players who busted and did not rebuy are left out of the count
                // for the next hand.
                EstimatedActivePlayersCountInNextHand = IsTourney ? Players.Count(a => a.StacksizeOnHandsEnd > 0 || a.TournamentInfo.DidRebuy) : Players.Count;
                double totalPotWon = 0;
                double totalInvested = 0;
                int notAllinPlayersCount = 0;
                Streets lastAllinStreet = Streets.Preflop;
                foreach (var player in Players)
                {
                    // Next positions are only shifted here when nobody busted; busts are handled
                    // in the tournament block below.
                    if (EstimatedActivePlayersCountInNextHand == Players.Count)
                        player.EstimatedPositionInNextHand = player.Position.GetNextPosition(EstimatedActivePlayersCountInNextHand);
                    player.EffInitialStacksize = (Math.Min(player.InitialStacksize, Players.Where(x => !ReferenceEquals(x, player)).Max(x => x.InitialStacksize)) - Ante).RoundDeviation();
                    player.EffInitialStacksizeInBB = (player.EffInitialStacksize / BBAmount).RoundDeviation();
                    player.EffInitialStacksizeInM = (player.EffInitialStacksize / M).RoundDeviation();
                    if (player.Position != Positions.BB)
                    {
                        // Players with a lower position value, who sit between this seat and the
                        // big blind, are compared against. The big blind has none and is skipped.
                        player.EffStackAmongNextPlayers = (Math.Min(player.InitialStacksize, Players.Where(x => x.Position < player.Position).Max(x => x.InitialStacksize)) - Ante).RoundDeviation();
                        player.EffStackAmongNextPlayersInBB = (player.EffStackAmongNextPlayers / BBAmount).RoundDeviation();
                        player.EffStackAmongNextPlayersInM = (player.EffStackAmongNextPlayers / M).RoundDeviation();
                    }
                    player.EstimatedEffInitialStackInNextHand = Math.Min(player.EstimatedInitialStackInNextHand, Players.NotEqual(player).Max(x => x.EstimatedInitialStackInNextHand)) - Ante;
                    player.EstimatedEffInitialStackInNextHandInBB = (player.EstimatedEffInitialStackInNextHand / BBAmount).RoundDeviation();
                    player.EstimatedEffInitialStackInNextHandInM = (player.EstimatedEffInitialStackInNextHand / M).RoundDeviation();

                    totalPotWon += player.PotWonAtSd;
                    totalInvested += player.InvestmentInHand - player.UncalledBet;
                    // Counts non-folded players who never went all in, stopping once there are
                    // two, and tracks the latest all-in street among the others. If exactly one
                    // such player remains, they later get that street as their AllinStreet.
                    if (player.IsFolded || notAllinPlayersCount > 1)
                        continue;
                    if (!player.AllinStreet.HasValue)
                        notAllinPlayersCount++;
                    else if (player.AllinStreet.Value > lastAllinStreet)
                        lastAllinStreet = player.AllinStreet.Value;
                }

                // Parsed rake wins; otherwise rake is the money invested that was not paid out.
                double rake = ParseResult?.Rake ?? (totalInvested - totalPotWon);

                //determine places in tournament
                if (EstimatedActivePlayersCountInNextHand != Players.Count && IsTourney && !IsDynamic)
                {
                    var winnersInHand = Players.Where(x => x.StacksizeOnHandsEnd > 0 || x.TournamentInfo.DidRebuy).ToList();
                    //recalculate positions if some player busted
                    if (EstimatedActivePlayersCountInNextHand >= 2)
                    {
                        PlayerInHand buttonPlayer = PlayerOnBtnInNextHand();
                        buttonPlayer.EstimatedPositionInNextHand = Positions.BTN;

                        // The next BB is two seats after the next button among the surviving
                        // players, wrapping around; heads-up it is the seat after the button.
                        var bbPlayerIndex = winnersInHand.IndexOf(buttonPlayer) + (winnersInHand.Count > 2 ? 2 : 1);
                        // Same wrap and bit numbering as in the position assignment at the start
                        // of Process, applied to the surviving players.
                        if (bbPlayerIndex >= winnersInHand.Count)
                            bbPlayerIndex -= winnersInHand.Count;
                        for (int j = 0; j < winnersInHand.Count; j++)
                        {
                            winnersInHand[j].EstimatedPositionInNextHand = (Positions)(bbPlayerIndex - j >= 0
                                ? 1 << bbPlayerIndex - j
                                : 1 << winnersInHand.Count + bbPlayerIndex - j);
                        }
                    }
                    if (!TournamentInfo.IsShootout)
                    {
                        // Players busted in this hand without a place are ranked after the
                        // survivors, the larger initial stack first. With three survivors and two
                        // busts, the larger stack takes place 4 and the smaller place 5.
                        var loosersInThisHand = Players.Where(x => x.StacksizeOnHandsEnd.IsAlmostZero() && x.TournamentInfo.Place == 0).ToList();
                        if (loosersInThisHand.Count > 0)
                        {
                            if (loosersInThisHand.Count > 1)
                                loosersInThisHand.SortBy(a => -a.InitialStacksize);
                            for (int j = 0; j < loosersInThisHand.Count; j++)
                            {
                                var nextPlace = winnersInHand.Count + j + 1;
                                var looserInThisHand = loosersInThisHand[j];
                                looserInThisHand.TournamentInfo.Place = nextPlace;
                                if (looserInThisHand.TournamentInfo.Prize.IsAlmostZero())
                                {
                                    // A missing prize is the place's percentage times TableSize
                                    // times the buy-in, rounded to cents.
                                    looserInThisHand.TournamentInfo.Prize =
                                        (TournamentStructureProvider.GetPrizePercentage(Room, TournamentInfo, nextPlace)
                                         * TableSize * TournamentInfo.BuyIn)
                                        .Rounded(2);
                                }
                                looserInThisHand.TournamentInfo.LeftTournament = true;
                            }
                        }
                        // A single survivor takes first place; with bounties, the survivor's
                        // bounty is doubled.
                        if (winnersInHand.Count == 1)
                        {
                            var winnerInHand = winnersInHand[0];

                            winnerInHand.TournamentInfo.Place = 1;
                            if (TournamentInfo.HasBounty)
                                winnerInHand.TournamentInfo.Bounty = 2 * winnerInHand.TournamentInfo.Bounty;
                            if (winnerInHand.TournamentInfo.Prize.IsAlmostZero())
                            {
                                winnerInHand.TournamentInfo.Prize = (TournamentStructureProvider.GetPrizePercentage(Room, TournamentInfo, 1)
                                                                     * TableSize * TournamentInfo.BuyIn).RoundDeviation();
                            }
                            winnerInHand.TournamentInfo.LeftTournament = true;
                        }
                    }
                }

                var actions = StreetDatas.SelectMany(s => s.Actions).ToList();
                // Each non-fold action is linked to the next action by another player that is a
                // non-fold, or a fold by a player who had already acted.
                foreach (var action in actions)
                    action.NextVpipedVillainsAction = GetNextVpipedVillainsAction(action, actions);

                HasShowDown = PlayersLeftCount > 1;

                int bustedPlayersCount = 0;
                double totalEffInvestment = 0;
                foreach (var player in Players)
                {
                    player.IsInPositionToHeroInNextHand = player.EstimatedPositionInNextHand.IsInPosition(HerosPositionInNextHand, EstimatedActivePlayersCountInNextHand);
                    player.IsInPosistionToHeroPreflopNextHand = player.EstimatedPositionInNextHand < HerosPositionInNextHand;
                    player.WentToSd = HasShowDown && !player.FoldedBeforeShowdown;

                    FinalPotSizeInBB += player.PotWonAtSd / BBAmount;
                    FinalPotSize += player.PotWonAtSd;

                    if (player.StacksizeOnHandsEnd < 0.001)
                        bustedPlayersCount++;
                    // Rake is shared in proportion to winnings. With rake 1 and one player taking
                    // the whole pot of 50, that player pays 1 and the others pay 0.
                    player.RakePaid = (player.PotWonAtSd / totalPotWon * rake).RoundDeviation();
                    Rake += player.RakePaid;

                    // For WinningPokerNetwork hands, AmountWonInHand is not set here.
                    if (HhFormatRoom != Rooms.WinningPokerNetwork)
                        player.AmountWonInHand = (player.PotWonAtSd - (player.InvestmentInHand - player.ReturnedBet)).RoundDeviation();

                    totalEffInvestment += player.EffInvestmentInHand;

                    // The single player left who was not all in inherits the latest all-in street.
                    if (notAllinPlayersCount == 1 && !player.AllinStreet.HasValue)
                        player.AllinStreet = lastAllinStreet;
                    
                    if (IsDynamic)
                        continue;
                    player.PreflopActionRow = ActionRowsHelper.ToPreflopActionRow(player.GetActionStamp(Streets.Preflop));
                    player.FlopActionRow = ActionRowsHelper.ToPostflopActionRow(player.GetActionStamp(Streets.Flop));
                    player.TurnActionRow = ActionRowsHelper.ToPostflopActionRow(player.GetActionStamp(Streets.Turn));
                    player.RiverActionRow = ActionRowsHelper.ToPostflopActionRow(player.GetActionStamp(Streets.River));
                }

                FinalPotSizeInBB = FinalPotSizeInBB.RoundDeviation();
                FinalPotSize = FinalPotSize.RoundDeviation();
                // In tournaments busted players are left out of the count, even if they rebought.
                EstimatedPlayersCountInNextHand = IsTourney ? Players.Count - bustedPlayersCount : Players.Count;
                if (!IsDynamic && HeroPlayer != null && HeroPlayer.InvestmentInHand > 0)
                {
                    foreach (var player in Players)
                    {
                        if (player.IsHero || player.InvestmentInHand <= 0)
                            continue;
                        // Hero's investment after rake, times this player's share of the final
                        // pot, less this player's investment after rake, times the hero's share.
                        player.AmountWonFromHero = (
                                  ((HeroPlayer.EffInvestmentInHand - Rake * HeroPlayer.EffInvestmentInHand / totalEffInvestment) * player.PotWonAtSd / FinalPotSize)
                                  - ((player.EffInvestmentInHand - Rake * player.EffInvestmentInHand / totalEffInvestment) * HeroPlayer.PotWonAtSd / FinalPotSize))
                                  .Rounded(2);
                    }
                }

                if (!IsDynamic)
                {
                    // An all-in comparison needs a showdown and an all-in action before the river.
                    HasAllinComparison = HasShowDown && StreetDatas.Any(x => x.ContainsAllinAction && x.Street != Streets.River);
                    if (HasAllinComparison)
                    {
                        // Streets dealt after the all-in with no actions get the final pot as
                        // their start pot.
                        foreach (var streetData in StreetDatas.Where(x => x.Actions.Count == 0 && x.Street != Streets.Preflop))
                        {
                            streetData.InitialPot = FinalPotSize;
                            streetData.InitialPotInBB = FinalPotSizeInBB;
                        }
                        var allinPlayers = Players.Where(x => x.WentToSd).ToList();
                        // Equity is only calculated when every player at showdown has known cards.
                        if (allinPlayers.All(a => a.IsCardsKnown))
                        {
                            var pots = new List<SidePotData>();
                            
                            double postedBlindsOutOfQueue = Players.Sum(a => a.PostedSmallBlindOutOfQueue ? SBAmount : 0);

                            foreach (var allinPlayer in allinPlayers)
                            {
                                // The most a player can win is each player's net investment,
                                // capped at this player's own, plus dead out-of-queue small
                                // blinds, less a share of rake in proportion. With net investments
                                // of 100, 40 and 40, the players who put in 40 can win 120.
                                var maxPotToWin = (Players.Sum(x => Math.Min(x.InvestmentInHand - x.UncalledBet, allinPlayer.InvestmentInHand - allinPlayer.UncalledBet)) + postedBlindsOutOfQueue).RoundDeviation();
                                var rakeFromPot = (Rake * maxPotToWin / FinalPotSize).RoundDeviation();
                                // A rake share below 0.01 is dropped; a larger one is rounded to
                                // cents.
                                rakeFromPot = rakeFromPot < 0.01 ? 0 : Math.Round(rakeFromPot, 2);
                                allinPlayer.MaxPotToWin = maxPotToWin - rakeFromPot;
                            }

                            // Players are taken from the smallest maximum upward. Each new level
                            // above the pots so far becomes a pot, and the player joins every pot.
                            // A player at an existing level joins the pots up to that level.
                            // Maxima of 120, 120 and 140 give a pot of 120 for all three and a pot
                            // of 20 for the last.
                            allinPlayers.SortBy(a => a.MaxPotToWin);
                            foreach (var allinPlayer in allinPlayers)
                            {
                                var potSize = (allinPlayer.MaxPotToWin - pots.Sum(x => x.PotSize)).RoundDeviation();
                                if (potSize > 0.01)
                                {
                                    pots.Add(new SidePotData() { PotSize = potSize, Pretenders = new List<string>() });
                                    pots.ForEach(x => x.Pretenders.Add(allinPlayer.Nickname));
                                }
                                else
                                {
                                    double potsSum = 0;
                                    foreach (var sidePotData in pots)
                                    {
                                        potsSum += sidePotData.PotSize;
                                        if (allinPlayer.MaxPotToWin <= potsSum && Math.Abs(potsSum - allinPlayer.MaxPotToWin) >= 0.01)
                                            break;
                                        sidePotData.Pretenders.Add(allinPlayer.Nickname);
                                    }
                                }
                            }

                            foreach (var sidePotData in pots)
                            {
                                // Uses the earliest all-in street among a pot's contenders. Each
                                // pot's board is the first commonStreet * 2 characters of Board,
                                // or null when the value is 0.
                                int commonStreet = sidePotData.Pretenders.Select(a => GetPlayer(a).AllinStreet).Where(x => x.HasValue).MinOrDefault(x => (int)x.Value);
                                
                                sidePotData.Board = commonStreet == 0 ? null : Board.Substring(0, commonStreet * 2);
                            }

                            //allinEv
                            var allinEvResult = AllinEvHelper.CalculateAllinEv(allinPlayers.Select(p => new AllinEvPlayerData()
                            {
                                Nickname = p.Nickname,
                                Cards = p.PocketCards
                            }).ToList(), pots);
                            // Only players all in before the river get the EV difference and win
                            // chance; every player at showdown gets the EV.
                            foreach (var player in allinPlayers.Where(a => a.AllinStreet.HasValue && a.AllinStreet.Value != Streets.River))
                            {
                                var allinEvPlayerData = allinEvResult.First(x => x.Nickname == player.Nickname);
                                player.AllInEvInHand = allinEvPlayerData.AllinEv;
                                player.AllInEvDiff = allinEvPlayerData.AllinEv - player.PotWonAtSd;
                                player.WinAllInChance = allinEvPlayerData.WinChance;
                            }

                            allinPlayers.ForEach(x => x.AllInEvInHand = allinEvResult.First(y => y.Nickname == x.Nickname).AllinEv);
                        }
                    }
                }
                #endregion
            }
            catch (LoadingBaseStatsException)
            {
                // This exception is passed on unchanged.
                throw;
            }
            catch (Exception e)
            {
                // Every other failure is wrapped with the hand, logged as a warning and thrown;
                // FromHandHistory and FromDatabaseHh swallow the wrapped type without logging it
                // again.
                var processingException = new HandProcessingException(this, e);
                global::Common.Logger.Main.LogExceptionUnique("in Process", processingException, null, Gurock.SmartInspect.Level.Warning);
                throw processingException;
            }
            return this;
        }

        /// <summary>
        /// Returns the player's latest earlier action on any street, or null if the player has not
        /// acted yet.
        /// </summary>
        private ActionInHand GetPreviousAction(Dictionary<string, List<ActionInHand>> playersActions, string nickname)
        {
            var allPlayerActions = playersActions.GetValue(nickname);
            return allPlayerActions?.LastOrDefault();
        }

        /// <summary>
        /// The largest bet among the others, less the player's own bet, capped by the player's
        /// stack. Others at 6, own bet 2 and a stack of 3 give 3.
        /// </summary>
        private double GetCallAmount(string nickname, Dictionary<string, CurrentActionData> curData)
        {
            return Math.Min(curData[nickname].Stacksize, curData.Values.Where(kv => kv.Player.Nickname != nickname).Max(kv => kv.BetAmount) - curData[nickname].BetAmount);
        }

        /// <summary>
        /// Next action of vpiped player
        /// </summary>
        private ActionInHand GetNextVpipedVillainsAction(ActionInHand action, List<ActionInHand> actions)
        {
            // Folds have no next villain action. Otherwise the scan goes forward from this action
            // to the first action by another player that is a non-fold or a fold by someone who
            // already acted. IndexOf finds the first matching entry.
            if (action.Type == ActionTypes.Fold)
                return null;
            for (int i = actions.IndexOf(action) + 1; i < actions.Count; i++)
            {
                if (actions[i].Nickname != action.Nickname)
                {
                    if (actions[i].IsNotFirstIn || actions[i].Type != ActionTypes.Fold)
                        return actions[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Works out a position from seat order and the button seat alone. Heads-up the button is
        /// SB and the other player BB. Otherwise the two seats after the button, wrapped, are SB
        /// and BB, and the rest are 1 &lt;&lt; (distance back from the button + 2). With six
        /// players, the button at index 3 and a player at index 1, the result is 1 &lt;&lt; 4.
        /// </summary>
        private Positions GetPositionByPlayerInPostflop(PlayerInHand player)
        {
            if (Players.Count == 2)
            {
                if (player.SeatNmb != ButtonSeatNmb)
                    return Positions.BB;
                else
                    return Positions.SB;
            }

            if (player.SeatNmb == ButtonSeatNmb)
                return Positions.BTN;
            var playerIndex = Players.IndexOf(player);
            var btnPlayerIndex = Players.IndexOf(a => a.SeatNmb == ButtonSeatNmb);

            var diff = btnPlayerIndex - playerIndex;
            if (btnPlayerIndex == Players.Count - 1)
            {
                if (playerIndex == 0)
                    return Positions.SB;
                if (playerIndex == 1)
                    return Positions.BB;
            }
            if (btnPlayerIndex == Players.Count - 2)
            {
                if (playerIndex == Players.Count - 1)
                    return Positions.SB;
                if (playerIndex == 0)
                    return Positions.BB;
            }

            if (diff == -1)
                return Positions.SB;
            if (diff == -2)
                return Positions.BB;

            return (Positions)(1 << GetDistanceAgainstClock(btnPlayerIndex, playerIndex, Players.Count) + 2);
        }

        private PlayerInHand PlayerOnBtnInNextHand()
        {
            // Starts at the current BTN and returns the first seat after it, wrapping, that has
            // chips at the end of the hand. It throws when no such player exists.
            var btnPlayerIndex = Players.IndexOf(a => a.Position == Positions.BTN);
            for (int i = 1; i < Players.Count; i++)
            {
                var index = btnPlayerIndex + i;
                if (index >= Players.Count)
                    index -= Players.Count;
                if (Players[index].StacksizeOnHandsEnd > 0)
                    return Players[index];
            }

            throw new InvalidOperationException("Can't find next button");
        }

        /// <summary>
        /// Counts steps from val2 up to val1, wrapping at count: (4, 1, 6) gives 3 and (1, 4, 6)
        /// gives 3.
        /// </summary>
        public int GetDistanceAgainstClock(int val1, int val2, int count)
        {
            if (val1 >= val2)
                return val1 - val2;
            return val1 + count - val2;
        }

        /// <summary>
        /// Gives the sizing range of an action. A raise runs from twice the previous non-fold
        /// amount, or two big blinds, up to the effective stack. A call or fold runs from the
        /// amount to call up to the stack. A bet runs from one big blind, and a check from 0, up to
        /// the effective stack among players who acted voluntarily. Other types throw.
        /// </summary>
        private Range GetRangeAmount(ActionInHand action)
        {
            switch (action.Type)
            {
                case ActionTypes.Raise:
                    var previousAmount = action.PreviousNonFoldAction == null ? 2 * BBAmount : 2 * action.PreviousNonFoldAction.AmountEff;
                    return new Range((Math.Min(previousAmount, action.EffStacksize)).RoundDeviation(), action.EffStacksize);
                case ActionTypes.Call:
                case ActionTypes.Fold:
                    return new Range(Math.Min(action.AmountToCall, action.Stacksize), action.Stacksize);
                case ActionTypes.Bet:
                    return new Range(BBAmount, action.EffStacksizeAmongVpiped);
                case ActionTypes.Check:
                    return new Range(0, action.EffStacksizeAmongVpiped);
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// No-limit doubles the amount; limit adds two big blinds. With BB 1, 3 becomes 6 or 5.
        /// </summary>
        private double IncreaseBetAmount(double amountToMove)
        {
            if (!IsLimit)
                return amountToMove * 2D;
            else
                return amountToMove + 2D * BBAmount;
        }

        #endregion

        #region Hand methods & getters

        public PlayerInHand GetPlayer(string nickname)
        {
            if (nickname == null)
                return null;
            // SingleOrDefault throws if two players share the nickname, and returns null if none
            // has it.
            return Players.SingleOrDefault(p => p.Nickname == nickname);
        }

        public PlayerInHand GetUser()
        {
            return Players.SingleOrDefault(p => p.Nickname == Heroname);
        }


        public StreetData GetStreetData(Streets street)
        {
            // Maps a street to a list index: preflop is 0, and other streets use their enum value
            // minus 2. StreetDatas must hold one entry per street, in order from preflop; a list
            // too short gives null.
            int index = street == Streets.Preflop ? 0 : (int)street - 2;
            if (StreetDatas.Count <= index)
                return null;
            return StreetDatas[index];
        }

        public List<Card> GetCardsOnStreet(Streets street)
        {
            // Preflop and streets beyond LastStreet give null. The flop gives its board list, or
            // an empty list; later streets give their single card.
            if (LastStreet < street || street == Streets.Preflop)
                return null;
            var data = GetStreetData(street);
            return street == Streets.Flop ? (data.BoardCards ?? new List<Card>()) : new List<Card>() { data.BoardStreetCard };
        }

        public List<Card> GetCardsOnBoard(Streets street)
        {
            var res = new List<Card>();
            // Every street up to the given one must be at or below LastStreet, because AddRange
            // throws on the null returned beyond it.
            for (int i = (int)Streets.Flop; i <= (int)street; i++)
            {
                res.AddRange(GetCardsOnStreet((Streets)i));
            }
            return res;
        }

        public PlayerInHand GetHero()
        {
            if (Heroname == null)
                return null;
            return Players.FirstOrDefault(a => a.Nickname == Heroname);
        }

        public ActionInHand GetPlayersFirstAction(string nickname)
        {
            // Throws NullReferenceException when the hand has no street data.
            return GetStreetData(Streets.Preflop).Actions.FirstOrDefault(x => x.Nickname == nickname);
        }

        public ActionInHand GetPlayersLastAction(string nickname)
        {
            return GetAllActions().LastOrDefault(x => x.Nickname == nickname);
        }

        public IEnumerable<ActionInHand> GetPlayersActionsOnStreet(string nickname, Streets street)
        {
            return StreetDatas.FirstOrDefault(x => x.Street == street)?.Actions.Where(x => x.Nickname == nickname)
                        ?? Enumerable.Empty<ActionInHand>();
        }

        public ActionInHand GetPlayersAction(string nickname, int actionIndex)
        {
            // ElementAt throws when the player has made fewer than actionIndex + 1 actions.
            return GetAllActions().Where(x => x.Nickname == nickname).ElementAt(actionIndex);
        }

        public ActionInHand GetPlayersLastActionOnStreet(string nickname, Streets street)
        {
            var streetData = StreetDatas.FirstOrDefault(x => x.Street == street);
            return streetData?.Actions.LastOrDefault(x => x.Nickname == nickname);
        }

        public IEnumerable<ActionInHand> GetAllActions()
        {
            return StreetDatas.SelectMany(x => x.Actions);
        }

        public List<string> GetPlayersOnStreet(Streets street)
        {
            var str = GetStreetData(street);
            if (str == null)
                return null;
            return str.GetPlayersOnStreet().ToList();
        }

        public double GetLimit()
        {
            if (!IsTourney)
                return BBAmount;
            else
                return TournamentInfo.BuyIn;
        }

        public StreetData GetOrCreateStreetData(Streets street)
        {
            // A missing street is appended at the end of the list, so street order depends on the
            // order of calls.
            StreetData streetData = StreetDatas.FirstOrDefault(x => x.Street == street);
            if (streetData == null)
            {
                streetData = new StreetData() { Street = street };
                StreetDatas.Add(streetData);
            }
            return streetData;
        }

        public byte GetPlayersLeftBeforeLastAction()
        {
            // Falls back to the full player count before any action.
            return (byte)(LastAction?.PlayersLeftInHand ?? Players.Count);
        }

        public double GetInitialPot()
        {
            // Antes plus small blinds posted out of queue; six players with ante 0.1 and one
            // out-of-queue SB of 0.5 give 1.1.
            return Players.Sum(a => Ante + (a.PostedSmallBlindOutOfQueue ? SBAmount : 0));
        }

        public bool IsLastActionHerosFold()
        {
            // False without any action; otherwise true only for a fold by the configured hero.
            return LastAction == null ? false :
                        LastAction.Nickname == HeroPlayerByConfig?.Nickname && LastAction.Type == ActionTypes.Fold;
        }

        /// <summary>
        /// Parses the stored history again with the default reg helper, so the result is a
        /// separate, freshly processed hand, or null if that fails.
        /// </summary>
        public Hand CloneByParsingHh() => FromHandHistory(HH, HH.GetStrokes(), null, HhFormatRoom, false, false);

        /// <summary>
        /// Removes all actions after <paramref name="lastAction"/>
        /// </summary>
        public void RemoveActionUntil(ActionInHand lastAction)
        {
            // Keeps every action up to and including lastAction. All later actions, on the same
            // and later streets, are removed, but the street entries themselves stay. lastAction
            // must not be null, because its street is read at the end.
            bool remove = false;
            foreach (var streetData in StreetDatas)
            {
                foreach (var action in streetData.Actions.ToList())
                {
                    if (remove)
                    {
                        streetData.Actions.Remove(action);
                        continue;
                    }
                    if (action == lastAction)
                        remove = true;
                }
            }

            LastAction = lastAction;
            LastStreetWithAction = lastAction.Street;
        }

        /// <summary>
        /// Removes all StreetDatas after specified street
        /// </summary>
        public void RemoveAllStreetDatasUntil(Streets lastStreet)
        {
            // Drops streets after lastStreet; LastAction becomes the final action of the last
            // remaining street that has actions, and must exist for the final line to succeed.
            foreach (var streetData in StreetDatas.ToList())
            {
                if (streetData.Street > lastStreet)
                {
                    StreetDatas.Remove(streetData);
                    continue;
                }

                if (streetData.Actions.Count > 0)
                    LastAction = streetData.Actions.Last();
            }

            LastStreet = lastStreet;
            LastStreetWithAction = LastAction.Street;
        }

        /// <summary>
        /// Removes all StreetDatas.
        /// </summary>
        public void RemoveAllStreetDatas()
        {
            // LastAction is left as it was.
            StreetDatas.Clear();
            LastStreet = Streets.Preflop;
            LastStreetWithAction = Streets.Preflop;

            IsInInitialState = true;
        }

        /// <summary>
        /// Returns the player's investment in hand without small blind posted out of queue
        /// </summary>
        public double GetTotalBetInHand(PlayerInHand player)
        {
            // An out-of-queue small blind is dead money, so it is left out when uncalled bets are
            // compared.
            return player.InvestmentInHand - (player.PostedSmallBlindOutOfQueue ? SBAmount : 0);
        }

        public void LogInitialState(Gurock.SmartInspect.Session ses)
        {
            // Only members tagged with InitialAttribute are written to the session.
            ses.LogObjectByAttrtibutes("hand[Initial]", this, typeof(InitialAttribute));
        }

        public bool Hits(GameType GameType)
        {
            return GameType.Hits(this);
        }
        #endregion

        public void RemoveSitoutedPlayers()
        {
            // Sitting-out players are removed, and a sitting-out hero is kept in
            // HeroPlayerSitOuted.
            Players.RemoveAll(a =>
            {
                if (!a.IsSittingOut)
                    return false;
                if (a.IsHero)
                    HeroPlayerSitOuted = a;
                return true;
            });
        }

        public double GetNearestStackStrategyStacksize(double stacksize)
        {
            // Rounds a stack to a strategy size of 100, 50 or 40 big blinds. With BB 0.5, a stack
            // of 30 is 60 big blinds and maps to 25.
            if (stacksize >= BBAmount * 80)
                return 100 * BBAmount;
            else if (stacksize >= 45 * BBAmount)
                return 50 * BBAmount;
            else
                return 40 * BBAmount;
        }

        #region static methods HandFromString, HandFromStringList
        
        /// <summary>
        /// Wraps the string in a StringBuilder and uses the overload that returns null on failure.
        /// </summary>
        public static Hand FromHandHistory(string hh, List<string> strokes = null, IRegHelper iRegHelper = null, Rooms? room = null, bool isDynamic = false) 
            => FromHandHistory(new StringBuilder(hh), strokes, iRegHelper, room, isDynamic, false);
        
        private static readonly ParseHelper parseHelper = new ParseHelper();
        /// <summary>
        /// The default reg helper is taken from Workflow once, when the type is initialised, and is
        /// used whenever a caller passes none.
        /// </summary>
        private static readonly IRegHelper regHelper = Workflow.Get<IRegHelper>();

        /// <summary>
        /// Unlike FromHandHistory, parse and processing exceptions reach the caller.
        /// </summary>
        public static Hand FromHandHistoryOrThrow(string hh, List<string> strokes = null, IRegHelper iRegHelper = null, Rooms? room = null, bool isDynamic = false)
            => new Hand(parseHelper.Parse(hh, strokes, room), isDynamic, false).Process(iRegHelper ?? regHelper);

        public static Hand FromHandHistoryOrThrow(StringBuilder hh, List<string> strokes = null, IRegHelper iRegHelper = null, Rooms? room = null, bool isDynamic = false)
            => new Hand(parseHelper.Parse(hh, strokes, room), isDynamic, false).Process(iRegHelper ?? regHelper);

        /// <summary>
        /// Gives a parsed hand that has not been processed; strokes are split from hh when none are
        /// given, and Process can still be called on it.
        /// </summary>
        public static Hand FromHandHistoryUnprocessed(StringBuilder hh, List<string> strokes = null, bool isPartial = false, Rooms? room = null)
            => new Hand(parseHelper.Parse(hh, strokes ?? hh.GetStrokes(), room), false, isPartial);

        /// <summary>
        /// Returns null on any failure. Processing failures were already logged inside Process, so
        /// only other exceptions are logged here.
        /// </summary>
        public static Hand FromHandHistory(StringBuilder hh, List<string> strokes = null, IRegHelper iRegHelper = null,
            Rooms? room = null, bool isDynamic = false, bool isPartial = false)
        {
            try
            {
                return new Hand(parseHelper.Parse(hh, strokes, room), isDynamic, isPartial).Process(iRegHelper ?? regHelper);
            }
            catch (HandProcessingException) { }
            catch (Exception e) { LogSessions.Main.LogExceptionUnique("in Hand.FromHandHistory", e, null, Gurock.SmartInspect.Level.Warning); }
            return null;
        }

        public static Hand FromDatabaseHh(int handDatabaseId, Rooms room, string hh, IRegHelper iRegHelper = null)
        {
            try
            {
                // The database id is set before processing, so it is already present in any
                // exception Process logs.
                return new Hand(parseHelper.Parse(new StringBuilder(hh), hh.GetStrokes(), room), false, false) { IdInDatabase = handDatabaseId }.Process(iRegHelper ?? regHelper);
            }
            catch (HandProcessingException) { }
            catch (Exception e) { LogSessions.Main.LogExceptionUnique("in Hand.FromDatabaseHh", e, null, Gurock.SmartInspect.Level.Warning); }
            return null;
        }

        public static int EstimateTableSize(HandParseResult parseResult)
        {
            // Rooms other than WinningPokerNetwork are assumed to have 10 seats. For that room the
            // highest seat number picks 2, 6, 9 or 10; seat 7 gives 9, and seat 1 gives 6.
            if (parseResult.Room != Rooms.WinningPokerNetwork)
                return 10;
            else
            {
                int maxSeats = parseResult.PlayersParseData.Max(x => x.SeatNmb);
                if (maxSeats == 2)
                    return 2;
                else if (maxSeats <= 6)
                    return 6;
                else if (maxSeats <= 9)
                    return 9;
                else
                    return 10;
            }
        }

        #endregion
    }
}
