using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ClientServerCommon;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Builds the hand being played at one table from the live messages one side software sends
    /// for it: the hand start (blinds, seats, stacks), the actions and the dealt board. The table
    /// window's title gives what the messages lack: the table name and the game (tournament,
    /// Omaha, limit kind, fast-fold, buy-in). The hand is returned unprocessed; the caller runs
    /// Hand.Process.
    /// </summary>
    public class HandFromMessageManager
    {
        private readonly Rooms _room;
        private readonly SideSoftware _sideSoftware;
        private readonly IHeronameProvider _heronameProvider;
        private readonly ITableTitleDataHelper _tableTitleDataHelper;
        private readonly IVerifyTableTitle _verifyTableTitle;

        private readonly object _lock = new object();
        private long _gameNumber = -1;
        private readonly List<IDynamicMessageData> _messages = new List<IDynamicMessageData>();
        private readonly HashSet<string> _parsedMessages = new HashSet<string>();
        private TableTitleData _titleData;

        /// <summary>
        /// Reads the table window's title; replaceable where there are no windows.
        /// </summary>
        public Func<IntPtr, string> GetWindowTitle = WinApiHelper.GetWindowTitle;

        public HandFromMessageManager(Rooms room, SideSoftware sideSoftware, IHeronameProvider heronameProvider,
            ITableTitleDataHelper tableTitleDataHelper, IVerifyTableTitle verifyTableTitle)
        {
            _room = room;
            _sideSoftware = sideSoftware;
            _heronameProvider = heronameProvider;
            _tableTitleDataHelper = tableTitleDataHelper;
            _verifyTableTitle = verifyTableTitle;
        }

        /// <summary>
        /// The hand as far as the messages received for its game number go. The messages of a
        /// sequence are one per line; a line already read (a sequence may repeat earlier ones) is
        /// not read again. A new game number starts a new hand.
        /// </summary>
        public Hand GetHand(DynamicMessagesSequence msg)
        {
            lock (_lock)
            {
                if (msg.GameNumber != _gameNumber)
                {
                    _gameNumber = msg.GameNumber;
                    _messages.Clear();
                    _parsedMessages.Clear();
                    _titleData = null;
                }

                foreach (var line in (msg.DynamicMessage ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!_parsedMessages.Add(line))
                        continue;

                    var data = DynamicMessageParser.Parse(line, _sideSoftware);
                    if (data.GameNumber == _gameNumber)
                        _messages.Add(data);
                }

                var start = _messages.OfType<StartHandMessageData>().FirstOrDefault();
                if (start == null)
                    throw new InvalidOperationException($"No StartHand message for game #{_gameNumber}");

                _titleData = _titleData ?? ReadTitle(msg.TableHwnd);

                var hand = new Hand(GetParseResult(start), true, false)
                {
                    DynamicMessage = msg,
                    TableHwnd = msg.TableHwnd,
                    SideSoftware = _sideSoftware,
                    TableTitle = _titleData?.TableTitle,
                };
                hand.IsInInitialState = !hand.StreetDatas.Any(x => x.Actions.Any());

                // Hand.Process takes a dynamic hand's positions as given: the messages name them.
                foreach (var player in hand.Players)
                {
                    player.Position = start.Players.First(x => x.SeatNmb == player.SeatNmb).Position;
                    player.PositionIndex = hand.Players.IndexOf(player);
                }

                return hand;
            }
        }

        /// <summary>
        /// Null when the window shows no title of a table.
        /// </summary>
        private TableTitleData ReadTitle(IntPtr tableHwnd)
        {
            string title = tableHwnd == IntPtr.Zero ? null : GetWindowTitle(tableHwnd);
            if (string.IsNullOrWhiteSpace(title) || !_verifyTableTitle.Verify(title))
                return null;

            return _tableTitleDataHelper.GetData(title);
        }

        private HandParseResult GetParseResult(StartHandMessageData start)
        {
            string heroname = string.IsNullOrWhiteSpace(start.Heroname) ? _heronameProvider.GetHeroname() : start.Heroname;

            var result = new HandParseResult
            {
                Hh = new StringBuilder(string.Join("\n", _messages.Select(x => x.OriginalMessage))),
                Room = _room,
                HhFormatRoom = _room,
                GameNumber = start.GameNumber,
                DatePlayed = DateTime.UtcNow,
                SBAmount = start.SBAmount,
                BBAmount = start.BBAmount,
                Ante = start.Ante,
                TableSize = start.TableSize,
                HeroName = start.Players.Any(x => x.Nickname == heroname) ? heroname : null,
                ButtonSeatNmb = start.Players.FirstOrDefault(x => x.Position == Positions.BTN)?.SeatNmb,
            };

            if (_titleData != null)
            {
                result.TableName = _titleData.TableName;
                result.IsTourney = _titleData.IsTourney;
                result.IsOmaha = _titleData.IsOmaha;
                result.IsLimit = _titleData.IsLimit;
                result.IsPotLimit = _titleData.IsPotLimit;
                result.IsZoom = _titleData.IsZoom;
                result.IsCap = _titleData.IsCap;
                if (_titleData.IsTourney)
                    result.TournamentInfo.BuyIn = _titleData.BuyIn;
            }

            foreach (var player in start.Players.OrderBy(x => x.SeatNmb))
            {
                result.PlayersParseData.Add(new PlayerParsedData
                {
                    Nickname = player.Nickname,
                    SeatNmb = player.SeatNmb,
                    Stacksize = player.InitialStacksize,
                    IsSittingOut = player.IsSittingOut,
                    IsHero = player.Nickname == result.HeroName,
                    PostedSmallBlind = !player.IsSittingOut && player.Position == Positions.SB,
                    PostedBigBlind = !player.IsSittingOut && player.Position == Positions.BB,
                });
            }

            // Actions belong to the street of the last board dealt before them.
            var street = result.GetOrAddStreet(Streets.Preflop);
            foreach (var message in _messages)
            {
                if (message is DealMessageData deal)
                {
                    street = result.GetOrAddStreet(deal.Street);
                    street.BoardCards = deal.NewBoardCards.ToList();
                }
                else if (message is ActionMessageData action)
                {
                    street.Actions.Add(new ActionParsedData
                    {
                        Nickname = action.Nickname,
                        Type = action.ActionType,
                        Amount = action.BetAmount,
                        Street = street.Street,
                    });
                }
            }

            return result;
        }
    }
}
