/*
 * Edits hand-view display settings and keeps a live preview hand in step with them. SetModel
 * copies a ConfigHandView into bindable properties, wrapping each colour string in a
 * ColorPickerViewModel, and GetModel writes those values back onto a model. The constructor routes
 * every PropertyChanged of this view model, except the one for Hand, to UpdateData. Colour picker
 * changes reach UpdateData through the hook added in FixColorPicker. UpdateData parses a fixed
 * sample hand history on a worker task and then assigns a new HandView built from the current
 * settings to Hand.
 */
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace ZenreVex.Config
{
    /// <summary>
    /// Holds one property per display option; every setter raises PropertyChanged, so each change,
    /// including those made by SetModel, starts a new preview build.
    /// </summary>
    public class ConfigHandViewViewModel : ConfigViewModelBase<ConfigHandView>
    {
        #region Properties
        /// <summary>
        /// Plain auto-properties with no change notification, so replacing either list after
        /// binding does not refresh the view and does not rebuild the preview.
        /// </summary>
        public List<double> AvailableFontSizes { get; set; }
        public List<double> AvailableCardSizes { get; set; }
        /// <summary>
        /// The setter swaps the whole picker object. Only pickers created by FixColorPicker rebuild
        /// the preview when their selected colour changes. A picker assigned from outside only
        /// triggers one rebuild, through this setter's PropertyChanged.
        /// </summary>
        public ColorPickerViewModel BackgroundColor
        {
            get { return _background; }
            set
            {
                _background = value;
                RaisePropertyChanged("BackgroundColor");
            }
        }
        public ColorPickerViewModel PotColor
        {
            get { return _pot; }
            set
            {
                _pot = value;
                RaisePropertyChanged("PotColor");
            }
        }
        public ColorPickerViewModel InfoColor
        {
            get { return _info; }
            set
            {
                _info = value;
                RaisePropertyChanged("InfoColor");
            }
        }
        public ColorPickerViewModel GroupColor
        {
            get { return _group; }
            set
            {
                _group = value;
                RaisePropertyChanged("GroupColor");
            }
        }
        public ColorPickerViewModel HeartsColor
        {
            get { return _hearts; }
            set
            {
                _hearts = value;
                RaisePropertyChanged("HeartsColor");
            }
        }
        public ColorPickerViewModel SpadesColor
        {
            get { return _spades; }
            set
            {
                _spades = value;
                RaisePropertyChanged("SpadesColor");
            }
        }
        public ColorPickerViewModel DiamondsColor
        {
            get { return _diamonds; }
            set
            {
                _diamonds = value;
                RaisePropertyChanged("DiamondsColor");
            }
        }
        public ColorPickerViewModel ClubsColor
        {
            get { return _clubs; }
            set
            {
                _clubs = value;
                RaisePropertyChanged("ClubsColor");
            }
        }
        /// <summary>
        /// Keyed by seat position. GetModel indexes all ten keys that SetModel inserts, so a
        /// replacement dictionary missing any of them makes GetModel throw KeyNotFoundException.
        /// </summary>
        public Dictionary<Positions, ColorPickerViewModel> PositionsColors
        {
            get { return _posColors; }
            set
            {
                _posColors = value;
                RaisePropertyChanged("PositionsColors");
            }
        }
        public double ActionFontSize
        {
            get { return _actionFontSize; }
            set
            {
                _actionFontSize = value;
                RaisePropertyChanged("ActionFontSize");
            }
        }
        public double HerosActionFontSize
        {
            get { return _herosActionFontSize; }
            set
            {
                _herosActionFontSize = value;
                RaisePropertyChanged("HerosActionFontSize");
            }
        }
        public double PotFontSize
        {
            get { return _potFontSize; }
            set
            {
                _potFontSize = value;
                RaisePropertyChanged("PotFontSize");
            }
        }
        public double GroupFontSize
        {
            get { return _groupFontSize; }
            set
            {
                _groupFontSize = value;
                RaisePropertyChanged("GroupFontSize");
            }
        }
        public double InfoFontSize
        {
            get { return _infoFontSize; }
            set
            {
                _infoFontSize = value;
                RaisePropertyChanged("InfoFontSize");
            }
        }
        /// <summary>
        /// Stored on the model as CardsWidth, so the preview size and the saved width are the same
        /// number.
        /// </summary>
        public double CardsSize
        {
            get { return _cardsSize; }
            set
            {
                _cardsSize = value;
                RaisePropertyChanged("CardsSize");
            }
        }
        /// <summary>
        /// This flag, IsAmountInChips and DoNotShowAmount are stored as three independent booleans.
        /// Nothing here forces exactly one of them to be true; the model gets whatever combination
        /// the view leaves behind.
        /// </summary>
        public bool IsAmountInBB
        {
            get { return _amountInBB; }
            set
            {
                _amountInBB = value;
                RaisePropertyChanged("IsAmountInBB");
            }
        }
        /// <summary>
        /// Copied to and from the model field AmountInDollars, not a field named for chips.
        /// </summary>
        public bool IsAmountInChips
        {
            get { return _amountInChips; }
            set
            {
                _amountInChips = value;
                RaisePropertyChanged("IsAmountInChips");
            }
        }
        public bool DoNotShowAmount
        {
            get { return _nShowAmount; }
            set
            {
                _nShowAmount = value;
                RaisePropertyChanged("DoNotShowAmount");
            }
        }
        /// <summary>
        /// The three action-layout flags are copied one to one with the model's row flags.
        /// IsEveryActionInANewRow pairs with IsEveryActionInOneRow and IsActionsInRoundPerRow pairs
        /// with IsOneActionRoundInOneRow.
        /// </summary>
        public bool IsAllActionsInARow
        {
            get { return _CBAllActions1Row; }
            set
            {
                _CBAllActions1Row = value;
                RaisePropertyChanged("IsAllActionsInARow");
            }
        }
        public bool IsActionsInRoundPerRow
        {
            get { return _CBRoundActionInRow; }
            set
            {
                _CBRoundActionInRow = value;
                RaisePropertyChanged("IsActionsInRoundPerRow");
            }
        }
        public bool IsEveryActionInANewRow
        {
            get { return _CBEveryActionInNewRow; }
            set
            {
                _CBEveryActionInNewRow = value;
                RaisePropertyChanged("IsEveryActionInANewRow");
            }
        }
        public bool IsHerosActionBold
        {
            get { return _IsHerosActionBold; }
            set
            {
                _IsHerosActionBold = value;
                RaisePropertyChanged("IsHerosActionBold");
            }
        }
        public bool IsPotAboveBoardCards
        {
            get { return _RBPotAboveCards; }
            set
            {
                _RBPotAboveCards = value;
                RaisePropertyChanged("IsPotAboveBoardCards");
            }
        }
        public bool IsPotUnderBoardCards
        {
            get { return _RBPotUnderCards; }
            set
            {
                _RBPotUnderCards = value;
                RaisePropertyChanged("IsPotUnderBoardCards");
            }
        }
        /// <summary>
        /// The model has no field for this option. SetModel derives it, and GetModel never writes
        /// it: the pot counts as right of the cards only when both the above and under flags are
        /// false.
        /// </summary>
        public bool IsPotToTheRightOfBoardCards
        {
            get { return _RBPotRightToCards; }
            set
            {
                _RBPotRightToCards = value;
                RaisePropertyChanged("IsPotToTheRightOfBoardCards");
            }
        }
        public bool IsPotInScopes
        {
            get { return _CBPotInScopes; }
            set
            {
                _CBPotInScopes = value;
                RaisePropertyChanged("IsPotInScopes");
            }
        }
        /// <summary>
        /// Derived like the pot's right-hand option: true in SetModel only when the group is
        /// neither above nor below the cards, and never written back by GetModel.
        /// </summary>
        public bool IsGroupdOnTheLeftOfCards
        {
            get { return _RBGrouLeftToCards; }
            set
            {
                _RBGrouLeftToCards = value;
                RaisePropertyChanged("IsGroupdOnTheLeftOfCards");
            }
        }
        public bool IsGroupAboveCards
        {
            get { return _RBGroupAboveCards; }
            set
            {
                _RBGroupAboveCards = value;
                RaisePropertyChanged("IsGroupAboveCards");
            }
        }
        public bool IsGroupBelowCards
        {
            get { return _RBGroupBelowCards; }
            set
            {
                _RBGroupBelowCards = value;
                RaisePropertyChanged("IsGroupBelowCards");
            }
        }
        public string ActionSeprator
        {
            get { return _actionSeparator; }
            set
            {
                _actionSeparator = value;
                RaisePropertyChanged("ActionSeprator");
            }
        }
        public ColorPickerViewModel CardsAbbreviationColor
        {
            get { return _cardsAbbreviationColor; }
            set
            {
                _cardsAbbreviationColor = value;
                RaisePropertyChanged("CardsAbbreviationColor");
            }
        }
        public bool ShowBlindsLevelBeforeCards
        {
            get { return _showBlindsLevelBeforeCards; }
            set
            {
                _showBlindsLevelBeforeCards = value;
                RaisePropertyChanged("ShowBlindsLevelBeforeCards");
            }
        }
        public bool ShowAnte
        {
            get { return _showAnte; }
            set
            {
                _showAnte = value;
                RaisePropertyChanged("ShowAnte");
            }
        }

        /// <summary>
        /// The preview hand shown in the settings view. Its own change notification is the one name
        /// the constructor's handler skips, so assigning it does not start another rebuild and
        /// loop.
        /// </summary>
        public HandView Hand
        {
            get { return _hand; }
            set
            {
                _hand = value;
                RaisePropertyChanged("Hand");
            }
        }

        #region Data
        private ColorPickerViewModel _background;
        private ColorPickerViewModel _pot;
        private ColorPickerViewModel _info;
        private ColorPickerViewModel _group;
        private ColorPickerViewModel _hearts;
        private ColorPickerViewModel _spades;
        private ColorPickerViewModel _diamonds;
        private ColorPickerViewModel _clubs;
        private Dictionary<Positions, ColorPickerViewModel> _posColors;
        private double _actionFontSize, _herosActionFontSize, _potFontSize, _groupFontSize, _infoFontSize, _cardsSize;
        private bool _amountInBB, _amountInChips, _nShowAmount;
        private bool _CBAllActions1Row, _CBRoundActionInRow, _CBEveryActionInNewRow;
        private bool _IsHerosActionBold;
        private bool _RBPotAboveCards, _RBPotUnderCards, _RBPotRightToCards, _CBPotInScopes;
        private bool _RBGrouLeftToCards, _RBGroupAboveCards, _RBGroupBelowCards;
        private bool _showBlindsLevelBeforeCards, _showAnte;
        private string _actionSeparator;
        private ColorPickerViewModel _cardsAbbreviationColor;
        private HandView _hand;
        /// <summary>
        /// Defaults to false until SetModel copies the model's value.
        /// </summary>
        private bool _autoReplay = false;

        #endregion //Data

        public bool AutoReplay
        {
            get => _autoReplay;
            set
            {
                _autoReplay = value;
                RaisePropertyChanged(nameof(AutoReplay));
            }
        }

        #endregion //Properties

        #region Overriden methods
        /// <summary>
        /// Must run before GetModel, because GetModel reads SelectedColor from every picker and the
        /// pickers stay null until this method creates them. Each assignment here raises
        /// PropertyChanged, and each colour goes through FixColorPicker so that later picker edits
        /// refresh the preview.
        /// </summary>
        public override void SetModel(ConfigHandView model)
        {
            BackgroundColor = FixColorPicker(model.BackgroundColor);
            PotColor = FixColorPicker(model.PotColor);
            InfoColor = FixColorPicker(model.InfoColor);
            GroupColor = FixColorPicker(model.GroupColor);
            HeartsColor = FixColorPicker(model.HeartsColor);
            SpadesColor = FixColorPicker(model.SpadesColor);
            DiamondsColor = FixColorPicker(model.DiamondsColor);
            ClubsColor = FixColorPicker(model.ClubsColor);

            // Builds a fresh dictionary with ten entries, one per position, each with its own
            // hooked picker. The old pickers are dropped along with the previous dictionary.
            PositionsColors = new Dictionary<Positions, ColorPickerViewModel>()
                {
                    { Positions.UTG, FixColorPicker(model.UtgColor) },
                    { Positions.UTG1, FixColorPicker(model.Utg1Color) },
                    { Positions.UTG2, FixColorPicker(model.Utg2Color) },
                    { Positions.MP, FixColorPicker(model.MpColor) },
                    { Positions.MP1, FixColorPicker(model.Mp1Color) },
                    { Positions.MP2, FixColorPicker(model.Mp2Color) },
                    { Positions.CO, FixColorPicker(model.COColor) },
                    { Positions.BTN, FixColorPicker(model.BtnColor) },
                    { Positions.SB, FixColorPicker(model.SBColor) },
                    { Positions.BB, FixColorPicker(model.BBColor) },
                 };

            ActionFontSize = model.ActionFontSize;
            HerosActionFontSize = model.HerosActionFontSize;
            PotFontSize = model.PotFontSize;
            GroupFontSize = model.GroupFontSize;
            InfoFontSize = model.InfoFontSize;
            CardsSize = model.CardsWidth;
            IsAmountInBB = model.AmountInBB;
            IsAmountInChips = model.AmountInDollars;
            DoNotShowAmount = model.ToNotShowAmount;

            IsAllActionsInARow = model.IsAllActionInOneRow;
            IsEveryActionInANewRow = model.IsEveryActionInOneRow;
            IsActionsInRoundPerRow = model.IsOneActionRoundInOneRow;

            IsPotAboveBoardCards = model.IsPotAboveBoardCards;
            IsPotInScopes = model.IsPotInScopes;
            IsPotUnderBoardCards = model.IsPotUnderBoardCards;
            // Worked case: a model with IsPotUnderBoardCards false and IsPotAboveBoardCards false
            // gives true here. If either is true, this gives false.
            IsPotToTheRightOfBoardCards = !model.IsPotUnderBoardCards && !model.IsPotAboveBoardCards;
            IsGroupAboveCards = model.IsGroupAboveBoardCards;
            IsGroupBelowCards = model.IsGroupUnderBoardCards;
            IsGroupdOnTheLeftOfCards = !model.IsGroupAboveBoardCards && !model.IsGroupUnderBoardCards;

            ShowAnte = model.ShowAnte;
            ShowBlindsLevelBeforeCards = model.ShowBlindsLevelBeforeCards;
            IsHerosActionBold = model.IsHerosActionBold;
            CardsAbbreviationColor = FixColorPicker(model.CardsAbbreviationForeground);

            AutoReplay = model.AutoReplay;
        }

        /// <summary>
        /// Mutates and returns the same model instance the caller passed in, so no copy is made.
        /// Only the above and under flags are written for pot and group placement; the right-hand
        /// and left-hand choices are stored by leaving both of them false.
        /// </summary>
        public override ConfigHandView GetModel(ConfigHandView model)
        {
            model.BackgroundColor = BackgroundColor.SelectedColor;
            model.PotColor = PotColor.SelectedColor;
            model.InfoColor = InfoColor.SelectedColor;
            model.GroupColor = GroupColor.SelectedColor;
            model.HeartsColor = HeartsColor.SelectedColor;
            model.SpadesColor = SpadesColor.SelectedColor;
            model.DiamondsColor = DiamondsColor.SelectedColor;
            model.ClubsColor = ClubsColor.SelectedColor;
            // The indexer throws if PositionsColors lacks a key, so this depends on SetModel
            // having filled all ten positions.
            model.Utg1Color = PositionsColors[Positions.UTG1].SelectedColor;
            model.Utg2Color = PositionsColors[Positions.UTG2].SelectedColor;
            model.UtgColor = PositionsColors[Positions.UTG].SelectedColor;
            model.Mp1Color = PositionsColors[Positions.MP1].SelectedColor;
            model.Mp2Color = PositionsColors[Positions.MP2].SelectedColor;
            model.MpColor = PositionsColors[Positions.MP].SelectedColor;
            model.COColor = PositionsColors[Positions.CO].SelectedColor;
            model.BtnColor = PositionsColors[Positions.BTN].SelectedColor;
            model.SBColor = PositionsColors[Positions.SB].SelectedColor;
            model.BBColor = PositionsColors[Positions.BB].SelectedColor;

            model.ActionFontSize = ActionFontSize;
            model.HerosActionFontSize = HerosActionFontSize;
            model.PotFontSize = PotFontSize;
            model.GroupFontSize = GroupFontSize;
            model.InfoFontSize = InfoFontSize;
            model.CardsWidth = CardsSize;
            model.AmountInBB = IsAmountInBB;
            model.AmountInDollars = IsAmountInChips;
            model.ToNotShowAmount = DoNotShowAmount;

            model.IsAllActionInOneRow = IsAllActionsInARow;
            model.IsEveryActionInOneRow = IsEveryActionInANewRow;
            model.IsOneActionRoundInOneRow = IsActionsInRoundPerRow;

            // The right-of-cards choice is not stored separately. Saving it relies on the view
            // having cleared IsPotAboveBoardCards and IsPotUnderBoardCards when that option was
            // chosen.
            model.IsPotAboveBoardCards = IsPotAboveBoardCards;
            model.IsPotInScopes = IsPotInScopes;
            model.IsPotUnderBoardCards = IsPotUnderBoardCards;
            model.IsGroupAboveBoardCards = IsGroupAboveCards;
            model.IsGroupUnderBoardCards = IsGroupBelowCards;

            model.ShowAnte = ShowAnte;
            model.ShowBlindsLevelBeforeCards = ShowBlindsLevelBeforeCards;
            model.IsHerosActionBold = IsHerosActionBold;
            model.CardsAbbreviationForeground = CardsAbbreviationColor.SelectedColor;

            model.AutoReplay = AutoReplay;

            return model;
        }
        #endregion //Overriden methods

        #region Constructors
        /// <summary>
        /// Subscribes to its own PropertyChanged, so any bound property edit, except one to Hand,
        /// rebuilds the preview.
        /// </summary>
        public ConfigHandViewViewModel()
        {
            PropertyChanged += Hand_PropertyChanged;
        }
        #endregion //Constructors

        /// <summary>
        /// Runs fire-and-forget as async void, so overlapping calls, such as the many raised during
        /// SetModel, each finish on their own. Whichever assigns Hand last wins. An exception
        /// thrown after the await is not returned to the caller.
        /// </summary>
        private async void UpdateData()
        {
            // A fixed sample hand history in plain text with six seats, antes, blinds, all four
            // streets and a showdown. It gives the preview enough content to show every colour,
            // position and layout option.
            string hh = "PokerStars Hand #111013460695: Tournament #858085477, $193.52+$6.48 USD Hold'em No Limit - Level II (15/30) - 2014/01/30 15:37:59 ET\r\n" +
                "Table '858085477 1' 6-max Seat #6 is the button\r\n" +
                "Seat 1: GreenFox (450 in chips) \r\n" +
                "Seat 2: BlueHeron (672 in chips) \r\n" +
                "Seat 3: RedOwl (502 in chips) \r\n" +
                "Seat 4: GreyWolf (564 in chips) \r\n" +
                "Seat 5: TanCat (372 in chips) \r\n" +
                "Seat 6: HeroPlayer (440 in chips) \r\n" +
                "GreenFox: posts the ante 3\r\n" +
                "BlueHeron: posts the ante 3\r\n" +
                "RedOwl: posts the ante 3\r\n" +
                "GreyWolf: posts the ante 3\r\n" +
                "TanCat: posts the ante 3\r\n" +
                "HeroPlayer: posts the ante 3\r\n" +
                "GreenFox: posts small blind 15\r\n" +
                "BlueHeron: posts big blind 30\r\n" +
                "*** HOLE CARDS ***\r\n" +
                "RedOwl: folds \r\n" +
                "GreyWolf: folds \r\n" +
                "TanCat: folds \r\n" +
                "HeroPlayer: raises 30 to 60\r\n" +
                "GreenFox: folds \r\n" +
                "BlueHeron: calls 30\r\n" +
                "*** FLOP *** [3s Js Kh]\r\n" +
                "BlueHeron: checks \r\n" +
                "HeroPlayer: bets 60\r\n" +
                "BlueHeron: calls 60\r\n" +
                "*** TURN *** [3s Js Kh] [3c]\r\n" +
                "BlueHeron: checks \r\n" +
                "HeroPlayer: checks \r\n" +
                "*** RIVER *** [3s Js Kh 3c] [2d]\r\n" +
                "BlueHeron: checks \r\n" +
                "HeroPlayer: bets 110\r\n" +
                "BlueHeron: calls 110\r\n" +
                "*** SHOW DOWN ***\r\n" +
                "HeroPlayer: shows [Tc 8c] (a pair of Threes)\r\n" +
                "BlueHeron: shows [Jc 7c] (two pair, Jacks and Threes)\r\n" +
                "BlueHeron collected 493 from pot\r\n" +
                "*** SUMMARY ***\r\n" +
                "Total pot 493 | Rake 0 \r\n" +
                "Board [3s Js Kh 3c 2d]\r\n" +
                "Seat 1: GreenFox (small blind) folded before Flop\r\n" +
                "Seat 2: BlueHeron (big blind) showed [Jc 7c] and won (493) with two pair, Jacks and Threes\r\n" +
                "Seat 3: RedOwl folded before Flop (didn't bet)\r\n" +
                "Seat 4: GreyWolf folded before Flop (didn't bet)\r\n" +
                "Seat 5: TanCat folded before Flop (didn't bet)\r\n" +
                "Seat 6: HeroPlayer (button) showed [Tc 8c] and lost with a pair of Threes\r\n";

            // Parsing runs on a pool task so the UI thread is not blocked. The await then resumes
            // with the parsed hand.
            ZenreVex.ParseAndProcess.Hand handToShow = await Task.Factory.StartNew(() =>
            {
                var h = ZenreVex.ParseAndProcess.Hand.FromHandHistory(hh);
                // Replaces the parsed game type with a tournament, non-cash option, since the
                // preview does not rely on what parsing filled in.
                h.GameTypeOption = new Model.GameTypeOption()
                {
                    Id = 1,
                    GameType = new GameType()
                    {
                        IsTourney = true,
                        IsCash = false
                    }
                };

                return h;
            });

            // Builds the HandView inside DispatcherHelper.InvokeIfNotSTA at Normal priority,
            // because the view is created from the parsed hand after work that ran on a pool
            // thread.
            DispatcherHelper.InvokeIfNotSTA(() =>
            {
                // The hero name passed here matches a seat in the sample text. GetModel() with no
                // arguments supplies the settings the preview is rendered with, and a fixed
                // filter-group abbreviation gives the preview a group label to show.
                Hand = new HandView(handToShow, "HeroPlayer", new Model.FilterGroup() { Abbreviation = "Top Pair" }, GetModel(), false, true);
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Filters out Hand by name. Without this check, assigning Hand would raise PropertyChanged
        /// again and rebuild the preview without end.
        /// </summary>
        private void Hand_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(Hand))
                UpdateData();
        }

        /// <summary>
        /// Every picker made here carries a handler that calls UpdateData. A colour chosen inside a
        /// picker changes only the picker, not a property of this view model, so the constructor's
        /// handler never sees it and this hook is what refreshes the preview.
        /// </summary>
        private ColorPickerViewModel FixColorPicker(string color)
        {
            ColorPickerViewModel res = new ColorPickerViewModel(color);
            // The anonymous delegate ignores the chosen colour string. UpdateData reads the
            // current colours again through GetModel when it builds the new HandView.
            res.SelectedColorChanged += delegate (string selectedColor) { UpdateData(); };

            return res;
        }
    }
}
