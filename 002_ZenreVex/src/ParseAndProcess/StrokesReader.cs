using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Walks a line-based hand history (PokerStars style: "Name: raises 2 to 4") one line at a
    /// time and recognizes the seated players at the start of a line; it collects what the room's
    /// reader finds into HandParseResult. Rooms whose lines name the player differently
    /// (Pacific, WPN) override ReadPlayer.
    /// </summary>
    public class StrokesReader
    {
        public readonly List<string> Strokes;

        public readonly HandParseResult HandParseResult;

        /// <summary>
        /// The known players, longest nickname first, so that a nickname that starts another one
        /// is tried only after it.
        /// </summary>
        public readonly List<PlayerParsedData> PlayersSorted;

        public StrokesReader(List<string> strokes) : this(strokes, new HandParseResult())
        {
        }

        public StrokesReader(List<string> strokes, HandParseResult handParseResult)
        {
            Strokes = strokes ?? throw new ArgumentNullException(nameof(strokes));
            HandParseResult = handParseResult ?? throw new ArgumentNullException(nameof(handParseResult));
            PlayersSorted = handParseResult.PlayersParseData.ToList();
            PlayersSorted.SortBy(x => -x.Nickname.Length);
            StrokeIndex = -1;
        }

        /// <summary>
        /// Index of the current line; -1 before the first MoveNext.
        /// </summary>
        public int StrokeIndex { get; private set; }

        public bool HasCurrent => StrokeIndex >= 0 && StrokeIndex < Strokes.Count;

        public string CurrentStroke => HasCurrent ? Strokes[StrokeIndex] : null;

        /// <summary>
        /// Reader of the current line, its cursor at the start of the line after MoveNext.
        /// </summary>
        public StringReader Current { get; private set; }

        /// <summary>
        /// The street the actions read now belong to; null before the first street.
        /// </summary>
        public StreetParsedData CurrentStreet { get; private set; }

        /// <summary>
        /// Goes to the next line; false after the last one.
        /// </summary>
        public bool MoveNext()
        {
            if (StrokeIndex < Strokes.Count)
                StrokeIndex++;
            Current = HasCurrent ? new StringReader(Strokes[StrokeIndex], HandParseResult) : null;
            return HasCurrent;
        }

        /// <summary>
        /// Goes to the next line that is not blank; false when there is none.
        /// </summary>
        public bool MoveNextNotEmpty()
        {
            while (MoveNext())
            {
                if (!string.IsNullOrWhiteSpace(CurrentStroke))
                    return true;
            }

            return false;
        }

        public bool CurrentStartsWith(string value) => HasCurrent && CurrentStroke.StartsWith(value, StringComparison.Ordinal);

        public bool CurrentContains(string value) => HasCurrent && CurrentStroke.IndexOf(value, StringComparison.Ordinal) != -1;

        /// <summary>
        /// Adds a seated player to the result and to the players recognized in lines.
        /// </summary>
        public void AddPlayer(PlayerParsedData player)
        {
            HandParseResult.PlayersParseData.Add(player);
            PlayersSorted.Add(player);
            PlayersSorted.SortBy(x => -x.Nickname.Length);
        }

        /// <summary>
        /// The player whose nickname the current line has at the cursor; the cursor then stands
        /// just after the nickname. Null, with the cursor unmoved, when the line starts otherwise.
        /// </summary>
        public virtual PlayerParsedData ReadPlayer()
        {
            return Current?.ReadPlayer(PlayersSorted);
        }

        /// <summary>
        /// ReadPlayer, with a reader for the rest of the line; null when no player starts it.
        /// </summary>
        public PlayerStrokeReader ReadPlayerStroke()
        {
            var player = ReadPlayer();
            return player == null ? null : new PlayerStrokeReader(player, Current);
        }

        /// <summary>
        /// The player with exactly this nickname; null when nobody has it.
        /// </summary>
        public PlayerParsedData FindPlayer(string nickname)
        {
            return nickname == null ? null : HandParseResult.PlayersParseData.Find(x => x.Nickname == nickname);
        }

        /// <summary>
        /// Starts a street: its actions follow. The cards are the ones dealt on it.
        /// </summary>
        public StreetParsedData StartStreet(Streets street, List<Card> boardCards = null)
        {
            CurrentStreet = HandParseResult.GetOrAddStreet(street);
            if (boardCards != null)
                CurrentStreet.BoardCards = boardCards;
            return CurrentStreet;
        }

        /// <summary>
        /// Ends the betting (showdown, summary): later action lines are not taken.
        /// </summary>
        public void EndStreets()
        {
            CurrentStreet = null;
        }

        /// <summary>
        /// Adds an action to the current street; ignored before the first street and after the
        /// betting.
        /// </summary>
        public ActionParsedData AddAction(PlayerParsedData player, ActionTypes? type, double amount = 0, bool isAllin = false)
        {
            if (CurrentStreet == null)
                return null;

            var action = new ActionParsedData
            {
                Nickname = player.Nickname,
                Type = type,
                Amount = amount,
                IsAllin = isAllin,
                Street = CurrentStreet.Street
            };
            CurrentStreet.Actions.Add(action);
            return action;
        }

        /// <summary>
        /// Records a blind: the first small (big) blind of the hand is the hand's blind, any later
        /// one is posted out of queue.
        /// </summary>
        public void PostBlind(PlayerParsedData player, bool isBigBlind, double amount)
        {
            bool isFirst = !HandParseResult.PlayersParseData.Any(x => (isBigBlind ? x.PostedBigBlind : x.PostedSmallBlind) == true);
            if (isBigBlind)
            {
                if (isFirst)
                {
                    player.PostedBigBlind = true;
                    HandParseResult.BBAmount = amount;
                }
                else
                    player.PostedBigBlindOutOfQueue = true;
            }
            else
            {
                if (isFirst)
                {
                    player.PostedSmallBlind = true;
                    HandParseResult.SBAmount = amount;
                }
                else
                    player.PostedSmallBlindOutOfQueue = true;
            }
        }

        /// <summary>
        /// The player's hole cards; the first player dealt known cards is the hero.
        /// </summary>
        public void SetDealtCards(PlayerParsedData player, List<Card> cards)
        {
            if (cards == null || cards.Count == 0)
                return;
            player.Cards = cards;
            if (HandParseResult.HeroName == null)
            {
                player.IsHero = true;
                HandParseResult.HeroName = player.Nickname;
            }
        }
    }
}
