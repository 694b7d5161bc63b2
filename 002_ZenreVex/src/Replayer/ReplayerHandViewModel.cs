/*
 * Replays one poker hand as a list of prebuilt states and keeps a set of bound properties (pot,
 * pot chips, board cards, seat view models, scaled layout points) in step with the state being
 * shown. The constructor builds the states from the hand, picks a table profile for the hand's
 * room and shows state 0. The step commands call SetHandState while CurrentHandStateIndex still
 * points at the old state, then run the street and pot animations, and only then move the index by
 * one. Autoplay is a DispatcherTimer that executes NextActionCommand on each tick until it can no
 * longer run, then stops itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Инкапсулирует состояние раздачи ассоциированое с ней отображение игроков и карт.
    /// Корректно отображает как живую игру, так и игру завершенную.
    /// Инициализирет начало анимации перестановки карточек от одного состояния к другому.
    /// Также содержит вспомогатлеьные методы для проигрывания и просмотра раздачи.
    /// </summary>
    public class ReplayerHandViewModel : ObservableObject
    {
        #region Private fields
        /// <summary>
        /// Created on the first play and reused after that, so its interval is read from
        /// ConfigReplayer only once; a later change to AutoPlayActionIntervalMs does not reach an
        /// existing timer.
        /// </summary>
        private DispatcherTimer delayNextActionTimer;
        private Size replayerSize;
        private Point offset;
        private Point boardCardsStartPoint;
        private Point potStartPoint;
        private Point potChipsStartPoint;
        private double potFontSize;
        private double boardCardWidth;
        private List<Card> boardCards;
        private double pot;
        /// <summary>
        /// Built from the state's InitialPot in real amounts, even when the text values are shown
        /// in big blinds.
        /// </summary>
        private List<List<ReplayerChip>> potChipHeaps;
        private double initialPot;
        /// <summary>
        /// Points at the state on screen while SetHandState runs; the step methods change it only
        /// afterwards, so SetHandState can compare the old state with the target.
        /// </summary>
        private int currentHandStateIndex;
        private double chipWidth;
        private double colorMarkerWidth;
        #endregion Private fields

        #region Public properties
        public Hand Hand { get; set; }

        public string NicknameOnPrefferedSeat { get; set; }
        public event Action<Streets> StreetCardsAnimated;
        public event Action<Streets> StreetCardsBackAnimated;
        /// <summary>
        /// Starts with an empty handler so SetHandState can raise it without a null check.
        /// </summary>
        public event Action<ReplayerHandViewModel, ReplayerHandState> HandStateChanged = (sender, state) => { };

        /// <summary>
        /// Read by the timer tick and by the Play, Stop and Restart CanExecute checks.
        /// </summary>
        public bool IsAutoPlaying
        {
            
            get;
            set;
        }

        /// <summary>
        /// Состояние которое будет отображаться
        /// </summary>
        public ReplayerHandState CurrentHandState
        {
            // Throws if the index is outside HandStates; the constructor relies on there being at
            // least one state.
            get { return HandStates[CurrentHandStateIndex]; }
        }

        /// <summary>
        /// Последовательность состояний текущей раздачи
        /// </summary>
        public List<ReplayerHandState> HandStates { get; set; }

        public ReplayerProfile ReplayerProfile { get; set; }

        public BitmapImage TableImage
        {
            
            get;
            set;
        }

        public List<ReplayerSeatViewModel> Seats
        {
            
            get;
            set;
        }

        /// <summary>
        /// Seat count from ReplayerHandStatesBuilder.GetTableSize; each seat view model uses it for
        /// its layout.
        /// </summary>
        public int TableSize;

        /// <summary>
        /// Размеры игрового стола. Координаты не позиционируются относительно ее а просто масштабируются.
        /// Это необходимо для обеспечения корректного отображения при изменении рзамеров стола.
        /// </summary>
        public Size ReplayerSize
        {
            get { return replayerSize; }
            set
            {
                replayerSize = value;
                // Rescales the layout values first, so their own change notifications go out
                // before the size notification.
                OnReplayerSizeChanged();
                RaisePropertyChanged("ReplayerSize");
            }
        }

        public Point PlayingAreaVerticalOffset
        {
            get { return offset; }
            set
            {
                offset = value;
                RaisePropertyChanged("PlayingAreaVerticalOffset");
            }
        }

        public Point BoardCardsStartPoint
        {
            get { return boardCardsStartPoint; }
            set
            {
                boardCardsStartPoint = value;
                RaisePropertyChanged("BoardCardsStartPoint");
            }
        }

        public Point PotStartPoint
        {
            get { return potStartPoint; }
            set
            {
                potStartPoint = value;
                RaisePropertyChanged("PotStartPoint");
            }
        }

        public Point PotChipsStartPoint
        {
            get { return potChipsStartPoint; }
            set
            {
                potChipsStartPoint = value;
                RaisePropertyChanged("PotChipsStartPoint");
            }
        }

        public double PotFontSize
        {
            get { return potFontSize; }
            set
            {
                potFontSize = value;
                RaisePropertyChanged("PotFontSize");
            }
        }

        public double BoardCardWidth
        {
            get { return boardCardWidth; }
            set
            {
                boardCardWidth = value;
                RaisePropertyChanged("BoardCardWidth");
            }
        }

        public List<Card> BoardCards
        {
            get { return boardCards; }
            set
            {
                boardCards = value;
                RaisePropertyChanged("BoardCards");
            }
        }

        public double Pot
        {
            get { return pot; }
            set
            {
                pot = value;
                RaisePropertyChanged("Pot");
            }
        }

        public List<List<ReplayerChip>> PotChipHeaps
        {
            get { return potChipHeaps; }
            set
            {
                potChipHeaps = value;
                RaisePropertyChanged("PotChipHeaps");
            }
        }

        public double InitialPot
        {
            get { return initialPot; }
            set
            {
                initialPot = value;
                RaisePropertyChanged("InitialPot");
            }
        }

        public int CurrentHandStateIndex
        {
            get { return currentHandStateIndex; }
            // Raises no change notification; the values on screen are pushed by SetHandState
            // instead.
            set { currentHandStateIndex = value; }
        }

        public double ChipWidth
        {
            get { return chipWidth; }
            set
            {
                chipWidth = value;
                RaisePropertyChanged("ChipWidth");
            }
        }

        public double ColorMarkerWidth
        {
            get { return colorMarkerWidth; }
            set
            {
                colorMarkerWidth = value;
                RaisePropertyChanged("ColorMarkerWidth");
            }
        }

        public ICommand NextActionCommand { get; set; }
        public ICommand PreviousActionCommand { get; set; }
        public ICommand StopCommand { get; set; }
        public ICommand PlayCommand { get; set; }
        public ICommand RestartCommand { get; set; }
        public ICommand ScrollToTheEndCommand { get; set; }
        #endregion Public properties

        #region Public method
        #region Commands execution
        private void OnRestartExecute()
        {
            Restart();
        }

        public void OnPlayExecute()
        {
            // A second play while already playing does nothing. The first step comes one full
            // interval after start, because a DispatcherTimer does not tick on Start.
            if (!IsAutoPlaying)
            {
                IsAutoPlaying = true;

                //запускаем таймер для следующего действия
                if (delayNextActionTimer == null)
                {
                    delayNextActionTimer = new DispatcherTimer();
                    delayNextActionTimer.Interval = TimeSpan.FromMilliseconds(ConfigReplayer.I.AutoPlayActionIntervalMs);
                    delayNextActionTimer.Tick += delayNextActionTimer_Tick;
                }

                delayNextActionTimer.Start();
            }
        }

        private void OnStopExecute()
        {
            IsAutoPlaying = false;
            // The timer is kept, so the next play restarts the same instance.
            if (delayNextActionTimer != null)
                delayNextActionTimer.Stop();
        }

        public void OnNextActionExecute()
        {
            var prevHandState = CurrentHandState;
            // Requires the index to be below HandStates.Count - 1, as
            // OnNextActionCommandCanExecute checks; otherwise this indexing throws.
            var newHandState = HandStates[CurrentHandStateIndex + 1];

            SetHandState(newHandState, true);
            AddAnimationsToNextState(prevHandState, newHandState);

            // Must stay after both calls. SetHandState chooses the seat animation direction by
            // comparing against the state at the current index.
            CurrentHandStateIndex++;
        }

        public void OnPreviousActionExecute()
        {
            // Requires the index to be above 0. Note the arguments passed below: the state being
            // left goes in as the "prev" parameter of AddAnimationsToPreviosState, and the earlier
            // target goes in as "new".
            var prevHandState = HandStates[CurrentHandStateIndex - 1];
            var newHandState = CurrentHandState;

            SetHandState(prevHandState, true);
            AddAnimationsToPreviosState(newHandState, prevHandState);

            CurrentHandStateIndex--;
        }
        #endregion Commands execution

        public void Restart()
        {
            // Not animated, so the seats jump straight to their starting values; the index is
            // reset afterwards.
            SetHandState(HandStates[0], false);
            CurrentHandStateIndex = 0;
        }

        /// <summary>
        /// Устанавливает ряд публичных свойств на отображение состояния раздачи.
        /// Если состояние отображается в первый раз, то создается объекты отображения игровых позиций и на них расставляются стартовые значения скина которые в дальнейшем не анимируются.
        /// В этот метод добавлена обработка исключения чтобы ошибка одной раздачи не нарушала всей работы.
        /// </summary>
        public void SetHandState(ReplayerHandState handState, bool animated)
        {
            try
            {
                // Rounded with Math.Round to two places, for example 3.456 gives 3.46, and then
                // passed through Rounded(2).
                Pot = (ConfigReplayer.I.ShowBbsInsteadOfAmounts ? Math.Round(handState.PotInBB, 2) : Math.Round(handState.Pot, 2)).Rounded(2);

                // The amount is split into the profile's chip denominations, and the heaps are
                // shaped by the profile's MaxChipHeapsInPot and MaxChipsInHeap values.
                PotChipHeaps = ChipHelper.GetChipHeaps(ChipHelper.GetChips(handState.InitialPot.Rounded(2), ReplayerProfile.Chips), ReplayerProfile.MaxChipHeapsInPot, ReplayerProfile.MaxChipsInHeap);
                InitialPot = (ConfigReplayer.I.ShowBbsInsteadOfAmounts ? Math.Round(handState.InitialPotInBB, 2) : Math.Round(handState.InitialPot, 2)).Rounded(2);

                // A copied list, so the shown board does not share the state's list; null when the
                // state has no board cards.
                BoardCards = handState.BoardCards != null ? handState.BoardCards.ToList() : null;

                if (Seats == null)
                {
                    // Reached only on the first call, from the constructor; every later call
                    // updates these same seat objects by position.
                    Seats = handState.Seats.Select(a => new ReplayerSeatViewModel(a, ReplayerProfile, TableSize, this)).ToList();
                }
                else
                {
                    for (int i = 0; i < handState.Seats.Count; i++)
                    {
                        // Assumes each state lists its seats in the same order and no more of them
                        // than the first state had, because Seats[i] is matched to
                        // handState.Seats[i].
                        Seats[i].SetState(handState.Seats[i]);

                        if (animated)
                        {
                            // For example, if the index points at StateIndex 2 and the target has
                            // StateIndex 3, the forward animation runs; an equal or lower target
                            // runs the backward one.
                            if (HandStates[CurrentHandStateIndex].StateIndex < handState.StateIndex)
                                Seats[i].AnimateStateSwitchToNext(HandStates[CurrentHandStateIndex].Seats[i], handState.Seats[i]);
                            else
                                Seats[i].AnimateStateSwitchToPrevious(HandStates[CurrentHandStateIndex].Seats[i], handState.Seats[i]);
                        }
                    }
                }

                HandStateChanged(this, handState);
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed. Properties set before it keep their new
                // values, and HandStateChanged is not raised.
                LogSessions.Main.LogException("in ReplayerHandViewModel.SetHandState", ex);
            }
        }

        /// <summary>
        /// Запускает анимации для свойстов влияющих на визуализацию состяния за счет смены индекса состояния раздачи на 1.
        /// Анимация отображения смены карт на игровом поле
        /// </summary>
        public void AddAnimationsToNextState(ReplayerHandState prevHandState, ReplayerHandState newHandState)
        {
            // Runs only when the step enters a later street: each seat's chips animate toward the
            // pot chip point.
            if (prevHandState != null && newHandState != null && newHandState.Street > prevHandState.Street)
            {
                Seats?.Where(x => x != null).ForEach(x =>
                {
                    x.RaiseChipsToPotAnimated(PotChipsStartPoint);

                    // BetAmount is replaced with the big-blind or real value, depending on config.
                    // ChipsAmount takes the seat's bet from the previous state, looked up by
                    // nickname.
                    x.BetAmount = (ConfigReplayer.I.ShowBbsInsteadOfAmounts ? x.BetAmountInBB : x.BetAmount).Rounded(2);
                    x.ChipsAmount = prevHandState.GetSeatState(x.Nickname).BetAmount.Rounded(2);
                });

                // Listeners get the new street so they can animate the cards dealt on it.
                StreetCardsAnimated?.Invoke(newHandState.Street);
            }

            // Checked separately from the street change. On the final state it zeroes the pot text
            // and removes the chip heaps, overriding what SetHandState just set.
            if (newHandState != null && newHandState.IsFinalState)
            {
                //анимация сгребания банка
                Pot = 0;
                InitialPot = 0;
                PotChipHeaps = null;
            }
        }

        /// <summary>
        /// Запускает анимации для свойстов влияющих на визуализацию состяния за счет смены индекса состояния раздачи на 1.
        /// Анимация отображения смены карт на игровом поле
        /// </summary>
        public void AddAnimationsToPreviosState(ReplayerHandState prevHandState, ReplayerHandState newHandState)
        {
            //Отображает карты до последнего состояния
            if (prevHandState != null && newHandState.Street < prevHandState.Street)
            {
                // Here prevHandState is the later state being left, so its board replaces the
                // earlier board SetHandState just set. This lets the cards stay visible while they
                // animate back.
                BoardCards = prevHandState.BoardCards.ToList();

                // Passes the street being left, so listeners know which cards to take back.
                StreetCardsBackAnimated?.Invoke(prevHandState.Street);
            }
        }

        public void OnReplayerSizeChanged()
        {
            var size = ReplayerSize;
            // Seats are rearranged even without a profile; only the values below need one.
            Seats?.ForEach(x => x?.Arrange(size, ReplayerProfile, TableSize));

            if (ReplayerProfile == null) return;
            // Profile sizes are fractions of the table: a BoardCardWidth of 0.1 at width 800 gives
            // 80.
            BoardCardWidth = this.ReplayerProfile.BoardCardWidth * size.Width;
            BoardCardsStartPoint = this.ReplayerProfile.BoardTopLeftCorner.Scale(size.Width, size.Height);
            PotStartPoint = this.ReplayerProfile.PotTopLeftCorner.Scale(size.Width, size.Height);
            PotChipsStartPoint = this.ReplayerProfile.PotChipsStartPoint.Scale(size.Width, size.Height);

            // Both widths scale with table width only, so they keep their ratio to the table when
            // the height changes on its own.
            ChipWidth = size.Width * ReplayerProfile.ChipWidth;
            ColorMarkerWidth = size.Width * ReplayerProfile.ColorMarkerWidth;
        }
        #endregion Public methods

        #region Private method
        private void delayNextActionTimer_Tick(object sender, EventArgs e)
        {
            // Drops a tick that arrives after autoplay has been turned off.
            if (!IsAutoPlaying)
            {
                return;
            }

            if (NextActionCommand.CanExecute(null))
            {
                NextActionCommand.Execute(null);
            }
            else
            {
                // At the last state, autoplay stops itself. InvalidateRequerySuggested asks WPF to
                // recheck CanExecute, because a timer tick is not user input that would trigger a
                // recheck.
                StopCommand.Execute(null);
                CommandManager.InvalidateRequerySuggested();
            }
        }
        #endregion Private method

        #region Commands CanExecute handlers
        private bool OnNextActionCommandCanExecute()
        {
            // With 5 states, stepping forward is allowed from indices 0 to 3.
            return CurrentHandStateIndex < HandStates.Count - 1;
        }

        private bool OnPreviousActionCommandCanExecute()
        {
            return CurrentHandStateIndex > 0;
        }

        private bool OnPlayCommandCanExecute()
        {
            // Play is disabled while playing and at the last state.
            return !IsAutoPlaying && CurrentHandStateIndex < HandStates.Count - 1;
        }

        private bool OnStopCommandCanExecute()
        {
            return IsAutoPlaying;
        }

        private bool OnRestartCommandCanExecute()
        {
            // Restart needs the replay stopped and away from the first state.
            return !IsAutoPlaying && CurrentHandStateIndex > 0;
        }
        #endregion Commands CanExecute handlers

        #region Constructor
        /// <summary>
        /// Builds the replay steps of the hand with the theme saved for its room and shows the
        /// first step. nicknameOnPrefferedSeat (the hero when null) sits at the bottom seat.
        /// </summary>
        public ReplayerHandViewModel(Hand hand, string nicknameOnPrefferedSeat)
        {
            Hand = hand;
            NicknameOnPrefferedSeat = nicknameOnPrefferedSeat;
            // Uses ReplayerProfile.Default when there is no provider or it has no profile for the
            // room.
            ReplayerProfile = Workflow.Get<ReplayerProfilesProvider>()?.GetProfile(hand.Room) ?? ReplayerProfile.Default;
            TableImage = ReplayerProfile.TableBitmapSource;
            TableSize = ReplayerHandStatesBuilder.GetTableSize(hand);
            // The show-cards settings are read once here; changing them later does not rebuild the
            // states.
            HandStates = ReplayerHandStatesBuilder.Build(hand, nicknameOnPrefferedSeat, ConfigReplayer.I.ShowHerosCards, ConfigReplayer.I.ShowOpponentsCards);

            CreateCommands();
            // Shows the first state without animation; because Seats is still null, this also
            // creates the seat view models.
            SetHandState(HandStates[0], false);
        }

        private void CreateCommands()
        {
            // Each RelayCommand pairs an execute handler with a CanExecute check, and those checks
            // read CurrentHandStateIndex and IsAutoPlaying.
            NextActionCommand = new RelayCommand(OnNextActionExecute, OnNextActionCommandCanExecute);
            PreviousActionCommand = new RelayCommand(OnPreviousActionExecute, OnPreviousActionCommandCanExecute);
            StopCommand = new RelayCommand(OnStopExecute, OnStopCommandCanExecute);
            PlayCommand = new RelayCommand(OnPlayExecute, OnPlayCommandCanExecute);
            RestartCommand = new RelayCommand(OnRestartExecute, OnRestartCommandCanExecute);
        }

        #endregion Constructor
    }
}
