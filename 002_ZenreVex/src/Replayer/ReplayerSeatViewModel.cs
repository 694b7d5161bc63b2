/*
 * Holds the bindable display state of one seat in a hand replayer: stack, bet, chip heaps, cards,
 * flags and on-screen layout. SetState copies a ReplayerSeatState into the properties and shows
 * amounts in big blinds when the replayer config asks for it. Most setters raise change
 * notifications only when the value really changes. AnimateStateSwitchToNext and
 * AnimateStateSwitchToPrevious compare two states and raise events for chip moves, actions, folds
 * and activity changes, which the view animates. Arrange turns the profile's fractional seat
 * layout into pixel positions for the current replayer size.
 */
using ZenreVex.Common;
using ZenreVex.Poker;
using System.Windows;
using System;
using ZenreVex.Replayer.Chips;
using System.Collections.Generic;
using Common;
using ZenreVex.Config;

namespace ZenreVex.Replayer
{
	public class ReplayerSeatViewModel : ObservableObject
	{
		public event Action ChipsAnimated;
		public event Action ChipsBackAnimated;
		public event Action<Point> ChipsToPotAnimated;
		public event Action<Point> ChipsToPotBackAnimated;
		/// <summary>
		/// Handlers get the raw bet change for the chip animation and the change in displayed bet
		/// units.
		/// </summary>
		public event OnExtraChipsAnimated ExtraChipsAnimated;
		public event OnExtraChipsAnimated ExtraChipsBackAnimated;
		/// <summary>
		/// Handlers get the rounded amount won from the pot; the second argument is passed as 0 by
		/// the shown callers.
		/// </summary>
		public event OnChipsToWinnerAnimated ChipsToWinnerAnimated;

		public delegate void OnExtraChipsAnimated(double deltaChipsAmount, double deltaBetAmount);
		public delegate void OnChipsToWinnerAnimated(double wonChips, double wonAmount);

		public event Action<ActionTypes> ActionAnimated;
		public event Action IsActiveAnimated;
		public event Action FoldAnimated;
		public event Action FoldBackAnimated;

		/// <summary>
		/// Takes the seat's first state; the bet side comes from the theme's layout for the seat.
		/// </summary>
		public ReplayerSeatViewModel(ReplayerSeatState state, ReplayerProfile profile, int tableSize, ReplayerHandViewModel parentHandViewModel)
		{
			ParentHandViewModel = parentHandViewModel;
			// The profile must be assigned before SetState, because the ChipsAmount setter reads
			// ReplayerProfile.Chips and the heap limits.
			ReplayerProfile = profile;
			SetState(state);
			// Runs after SetState because SeatNmb is only known once the state has been copied; a
			// missing profile or seat layout gives false.
			IsBetAmountToTheLeftOfChips = profile?.GetSeatData(SeatNmb, tableSize)?.IsBetAmountToTheLeftOfChips ?? false;
		}

		public ReplayerHandViewModel ParentHandViewModel { get; set; }

		public int SeatNmb;

		public ReplayerProfile ReplayerProfile { get; set; }

		bool isBetAmountToTheLeftOfChips;
		public bool IsBetAmountToTheLeftOfChips
		{
			get { return isBetAmountToTheLeftOfChips; }
			set
			{
				isBetAmountToTheLeftOfChips = value;
				RaisePropertyChanged(nameof(IsBetAmountToTheLeftOfChips));
			}
		}

		RectViewModel seatBounds = null;
		public RectViewModel SeatBounds
		{
			get { return seatBounds; }
			set
			{
				seatBounds = value;
				RaisePropertyChanged(nameof(SeatBounds));
			}
		}

		List<ReplayerCardViewModel> hiddenCards = null;
		public List<ReplayerCardViewModel> HiddenCards
		{
			get { return hiddenCards; }
			set
			{
				hiddenCards = value;
				RaisePropertyChanged(nameof(HiddenCards));
			}
		}

		List<ReplayerCardViewModel> visibleCards = null;
		public List<ReplayerCardViewModel> VisibleCards
		{
			get { return visibleCards; }
			set
			{
				visibleCards = value;
				RaisePropertyChanged(nameof(VisibleCards));
			}
		}

		Point chipsLeftBottomCorner = new Point();
		public Point ChipsLeftBottomCorner
		{
			get { return chipsLeftBottomCorner; }
			set
			{
				chipsLeftBottomCorner = value;
				RaisePropertyChanged(nameof(ChipsLeftBottomCorner));
			}
		}

		Point dealerChipPoint = new Point();
		public Point DealerChipPoint
		{
			get { return dealerChipPoint; }
			set
			{
				dealerChipPoint = value;
				RaisePropertyChanged(nameof(DealerChipPoint));
			}
		}

		double chipWidth = 0;
		public double ChipWidth
		{
			get { return chipWidth; }
			set
			{
				chipWidth = value;
				RaisePropertyChanged(nameof(ChipWidth));
			}
		}

		double cardWidth = 0;
		public double CardWidth
		{
			get { return cardWidth; }
			set
			{
				cardWidth = value;
				RaisePropertyChanged(nameof(CardWidth));
			}
		}

		double nicknameFontSize = 0;
		public double NicknameFontSize
		{
			get { return nicknameFontSize; }
			set
			{
				nicknameFontSize = value;
				RaisePropertyChanged(nameof(NicknameFontSize));
			}
		}

		double stacksizeFontSize = 0;
		public double StacksizeFontSize
		{
			get { return stacksizeFontSize; }
			set
			{
				stacksizeFontSize = value;
				RaisePropertyChanged(nameof(StacksizeFontSize));
			}
		}

		string stacksizeForeground;
		public string StacksizeForeground
		{
			get { return stacksizeForeground; }
			set
			{
				stacksizeForeground = value;
			}
		}

		double stacksize = 0;
		public double Stacksize
		{
			get { return stacksize; }
			set
			{
				// A tolerance compare keeps floating-point noise from rounding out of firing
				// needless notifications.
				bool raisePropertyChanged = !value.IsAlmostEqual(stacksize);
				stacksize = value;
				if (raisePropertyChanged)
					RaisePropertyChanged(nameof(Stacksize));
			}
		}

		string nickname;
		public string Nickname
		{
			get { return nickname; }
			set
			{
				nickname = value;
			}
		}

		double betAmount = 0;
		public double BetAmount
		{
			get { return betAmount; }
			set
			{
				bool raisePropertyChanged = !value.IsAlmostEqual(betAmount);
				betAmount = value;
				if (raisePropertyChanged)
					RaisePropertyChanged(nameof(BetAmount));
			}
		}

		/// <summary>
		/// The seat's bet in big blinds, as the last state set it.
		/// </summary>
		public double BetAmountInBB { get; set; }

		double chipsAmount = 0;
		public double ChipsAmount
		{
			get { return chipsAmount; }
			set
			{
				bool raisePropertyChanged = !value.IsAlmostEqual(chipsAmount);
				chipsAmount = value;
				if (raisePropertyChanged)
				{
					// The heaps are rebuilt only when the amount changes. They are split by the
					// profile's chip denominations and capped by its heap count and chips-per-heap
					// limits.
					ChipHeaps = ChipHelper.GetChipHeaps(ChipHelper.GetChips(value, ReplayerProfile.Chips), ReplayerProfile.MaxChipHeapsInBet, ReplayerProfile.MaxChipsInHeap);
					RaisePropertyChanged(nameof(ChipsAmount));
				}
			}
		}

		List<List<ReplayerChip>> chipHeaps = new List<List<ReplayerChip>>();
		public List<List<ReplayerChip>> ChipHeaps
		{
			get { return chipHeaps; }
			set
			{
				chipHeaps = value;
				RaisePropertyChanged(nameof(ChipHeaps));
			}
		}

		Positions position = Positions.NotSet;
		public Positions Position
		{
			get { return position; }
			set
			{
				bool raisePropertyChanged = !value.Equals(position);
				position = value;
				if(raisePropertyChanged)
					RaisePropertyChanged(nameof(Position));
			}
		}

		bool isDealer = false;
		public bool IsDealer
		{
			get { return isDealer; }
			set
			{
				isDealer = value;
			}
		}

		bool isFolded = false;
		public bool IsFolded
		{
			get { return isFolded; }
			set
			{
				bool raisePropertyChanged = !value.Equals(isFolded);
				isFolded = value;
				if(raisePropertyChanged)
					RaisePropertyChanged(nameof(IsFolded));
			}
		}

		bool isActive = false;
		public bool IsActive
		{
			get { return isActive; }
			set
			{
				bool raisePropertyChanged = !value.Equals(isActive);
				isActive = value;
				if(raisePropertyChanged)
					RaisePropertyChanged(nameof(IsActive));
			}
		}

		bool isCardsVisible = false;
		public bool IsCardsVisible
		{
			get { return isCardsVisible; }
			set
			{
				bool raisePropertyChanged = !value.Equals(isCardsVisible);
				isCardsVisible = value;
				if (raisePropertyChanged)
					RaisePropertyChanged(nameof(IsCardsVisible));
			}
		}

		bool isCardsHidden = false;
		public bool IsCardsHidden
		{
			get { return isCardsHidden; }
			set
			{
				bool raisePropertyChanged = !value.Equals(isCardsHidden);
				isCardsHidden = value;
				if (raisePropertyChanged)
					RaisePropertyChanged(nameof(IsCardsHidden));
			}
		}

		List<Card> pocketCards = null;
		public List<Card> PocketCards
		{
			get { return pocketCards; }
			set
			{
				// This is a reference comparison: a new list holding the same cards still
				// notifies, while a list changed in place does not.
				bool raisePropertyChanged = value != pocketCards;
				pocketCards = value;
				if (raisePropertyChanged)
					RaisePropertyChanged(nameof(PocketCards));
			}
		}

		string colorMarker;
		public string ColorMarker
		{
			get { return colorMarker; }
			set
			{
				bool raisePropertyChanged = (value != colorMarker);
				colorMarker = value;
				if (raisePropertyChanged)
					RaisePropertyChanged(nameof(ColorMarker));
			}
		}

		Point colorMarkerTopLeft = new Point();
		public Point ColorMarkerTopLeft
		{
			get { return colorMarkerTopLeft; }
			set
			{
				colorMarkerTopLeft = value;
				RaisePropertyChanged(nameof(ColorMarkerTopLeft));
			}
		}

		public void SetState(ReplayerSeatState state)
		{
			// Stack and bet are rounded to two decimals in whichever unit the config selects.
			if (ConfigReplayer.I.ShowBbsInsteadOfAmounts)
			{
				Stacksize = state.StacksizeInBB.Rounded(2);
			}
			else
			{
				Stacksize = state.Stacksize.Rounded(2);
			}

			Nickname = state.Nickname;

			SetBetAmount(state);

			Position = state.Player.Position;

			PocketCards = state.PocketCards?.ListCards;
			SeatNmb = state.SeatNmb;
			ColorMarker = state.ColorMarker;

			IsDealer = state.IsDealer;
			IsFolded = state.IsFolded;
			IsActive = state.IsActive;

			IsCardsVisible = state.IsCardsVisible;
			IsCardsHidden = state.IsCardsHidden;
		}

		/// <summary>
		/// Returns the change in the displayed bet, in the displayed unit. For example, if 6 is
		/// shown and the state gives 2, it returns -4.
		/// </summary>
		public double SetBetAmount(ReplayerSeatState state)
		{
			var prevBetAmount = BetAmount;
			BetAmountInBB = state.BetAmountInBB;

			if (ConfigReplayer.I.ShowBbsInsteadOfAmounts)
			{
				BetAmount = state.BetAmountInBB.Rounded(2);
			}
			else
			{
				BetAmount = state.BetAmount.Rounded(2);
			}
			// Chip heaps always come from the real bet amount, even when BetAmount shows big
			// blinds. A bet of 3 with a big blind of 0.5 shows 6 but stacks chips worth 3.
			ChipsAmount = state.BetAmount.Rounded(2);

			return BetAmount - prevBetAmount;
		}

		public void AnimateStateSwitchToNext(ReplayerSeatState prevState, ReplayerSeatState curState)
		{
			// Chips to winner
			if (curState.ParentHandState.IsFinalState)
			{
				ChipsToWinnerAnimated?.Invoke(curState.AmountInWonPot.Rounded(2), 0);
				return;
			}

			// Chips move only when the new bet is non-zero and differs from the previous bet. A
			// bet dropping to zero raises nothing here.
			if (!curState.BetAmount.IsAlmostZero() && !curState.BetAmount.IsAlmostEqual(prevState.BetAmount))
			{
				if(!prevState.BetAmount.IsAlmostZero())
				{
					// SetBetAmount(prevState) sets the shown bet back to the previous state's
					// value, and its negated return is the displayed rise to animate. For example,
					// with 6 shown and 2 before, the handler gets 4, while the raw chip delta is
					// cur minus prev.
					ExtraChipsAnimated?.Invoke(curState.BetAmount - prevState.BetAmount, -SetBetAmount(prevState));
				}
				else
				{
					// With no earlier bet, the whole bet is animated as new chips.
					ChipsAnimated?.Invoke();
				}
			}

			// The action label is replayed even when the bet did not change, for example on a
			// check.
			if(curState.DidActionLast)
				ActionAnimated?.Invoke(curState.LastActionType);

			if(curState.IsActive != prevState.IsActive)
				IsActiveAnimated?.Invoke();

			if(curState.IsFolded && !prevState.IsFolded)
				FoldAnimated?.Invoke();
		}

		public void AnimateStateSwitchToPrevious(ReplayerSeatState prevState, ReplayerSeatState curState)
		{
			// Stepping away from a final state raises no seat events here.
			if (prevState.ParentHandState.IsFinalState)
				return;

			// Leaving a board-dealing state returns any bet in curState from the hand's pot start
			// point, because those chips had been gathered into the pot.
			if(prevState.ParentHandState.IsBoardDealingState)
			{
				if(!curState.BetAmount.IsAlmostZero())
					ChipsToPotBackAnimated?.Invoke(ParentHandViewModel.PotChipsStartPoint);
			}
			else if (!curState.BetAmount.IsAlmostEqual(prevState.BetAmount))
			{
				// When the bet in curState is zero, the shown bet is first reset to prevState's
				// value so the chips being animated back match what is on screen.
				if (curState.BetAmount.IsAlmostZero())
				{
					SetBetAmount(prevState);
					ChipsBackAnimated?.Invoke();
				}
				else
				{
					// A non-zero bet change is animated as a partial return of the raw difference,
					// with no displayed-bet delta.
					ExtraChipsBackAnimated?.Invoke(curState.BetAmount - prevState.BetAmount, 0);
				}
			}

			if(curState.DidActionLast)
				ActionAnimated?.Invoke(curState.LastActionType);

			// Raised only when the fold is undone, which is the reverse of the check in
			// AnimateStateSwitchToNext.
			if(!curState.IsFolded && prevState.IsFolded)
				FoldBackAnimated?.Invoke();

			if(curState.IsActive != prevState.IsActive)
				IsActiveAnimated?.Invoke();
		}

		public void Arrange(Size replayerSize, ReplayerProfile profile, int tableSize)
		{
			// With no layout for this seat and table size, Arrange leaves every layout property
			// unchanged.
			var seatData = profile.GetSeatData(SeatNmb, tableSize);

			double w = replayerSize.Width;
			double h = replayerSize.Height;

			if (seatData != null)
			{
				// Positions are fractions of the replayer size. For example, X 0.25 on a
				// 1000-pixel width gives a left edge at 250.
				SeatBounds = new RectViewModel(new Rect(
					seatData.SeatPosition.X * replayerSize.Width,
					seatData.SeatPosition.Y * replayerSize.Height,
					profile.SeatWidth * replayerSize.Width,
					profile.SeatHeight * replayerSize.Height));

				HiddenCards = new List<ReplayerCardViewModel>() {
					new ReplayerCardViewModel()
					{
						// Card heights are built from the card width ratio times the replayer
						// width, not its height, so the card shape stays fixed when the window is
						// stretched. A width of 0.03 on 1000 pixels gives 30 by 30 times
						// HeightToWidthRatio.
						IsHidden = true,
						Bounds = new Rect(
							seatData.HiddenHoldemCard1.X * w,
							seatData.HiddenHoldemCard1.Y * h,
							profile.HiddenHoldemCardWidth * w,
							profile.HiddenHoldemCardWidth * DataView.CardView.HeightToWidthRatio * w)
					},
					new ReplayerCardViewModel()
					{
						IsHidden = true,
						Bounds = new Rect(
							seatData.HiddenHoldemCard2.X * w,
							seatData.HiddenHoldemCard2.Y * h,
							profile.HiddenHoldemCardWidth * w,
							profile.HiddenHoldemCardWidth * DataView.CardView.HeightToWidthRatio * w)
					}
				};

				// Shown cards are built only when pocket cards exist and use the first two of
				// them. Otherwise VisibleCards is null.
				VisibleCards = PocketCards != null && PocketCards.Count > 0 ? new List<ReplayerCardViewModel>()
				{
					new ReplayerCardViewModel()
					{
						Bounds = new Rect(
							seatData.ShownHoldemCard1.X * w,
							seatData.ShownHoldemCard1.Y * h,
							profile.VisibleHoldemCardWidth * w,
							profile.VisibleHoldemCardWidth * DataView.CardView.HeightToWidthRatio * w),
						Card = PocketCards[0]
					},
					new ReplayerCardViewModel()
					{
						Bounds = new Rect(
							seatData.ShownHoldemCard2.X * w,
							seatData.ShownHoldemCard2.Y * h,
							profile.VisibleHoldemCardWidth * w,
							profile.VisibleHoldemCardWidth * DataView.CardView.HeightToWidthRatio * w),
						Card = PocketCards[1]
					},
				} : null;

				DealerChipPoint = seatData.DealerChipPosition.Scale(w, h);

				NicknameFontSize = profile.NicknameFontSize;
				StacksizeFontSize = profile.StacksizeFontSize;
				StacksizeForeground = profile.StacksizeForeground;

				// The chip size follows only the replayer width.
				ChipWidth = replayerSize.Width * profile.ChipWidth;

				// The corner is scaled to pixels and then given minus one chip width as its
				// vertical shift.
				ChipsLeftBottomCorner = seatData.ChipsLeftBottomCorner.Scale(w, h).Shift(0, -ChipWidth);

				ColorMarkerTopLeft = seatData.ColorMarkerTopLeft.Scale(w, h);
			}
		}

		/// <summary>
		/// Raised by outside callers; nothing in this class raises ChipsToPotAnimated itself.
		/// </summary>
		public void RaiseChipsToPotAnimated(Point potCenter)
		{
			ChipsToPotAnimated?.Invoke(potCenter);
		}

		/// <summary>
		/// Lets outside callers trigger a partial chip return with their own deltas, unlike the
		/// fixed 0 bet delta used in AnimateStateSwitchToPrevious.
		/// </summary>
		public void RaiseExtraChipsBackAnimated(double deltaChipsAmount, double deltaBetAmount)
		{
			ExtraChipsBackAnimated?.Invoke(deltaChipsAmount, deltaBetAmount);
		}
	}
}
