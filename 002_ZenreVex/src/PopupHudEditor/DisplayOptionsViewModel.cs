/*
 * Exposes a DisplayOptions record as bindable properties for an editor and writes them back into a
 * DisplayOptions instance. SetModel copies each range into a child RangeViewModel, picks a unit
 * (BB or M) for the paired stack ranges, and resolves filter ids and rooms into their own dialog
 * view models. It subscribes to those children only after it has filled every value, so the
 * children report their edits through the Changed event. GetModel reverses the mapping. For paired
 * ranges it clears both stored units and writes back only the selected one, and it stores rooms as
 * either an include list or an exclude list. Several setters keep derived flags in step, such as
 * the all-streets and doesn't-matter flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.RoomsDialog;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Common.UndoRedo.UndoableCommands;
using ZenreVex.Model;
using ZenreVex.Properties;
using DisplayOptions = ZenreVex.Model.DisplayOptions;
using ZenreVex.Poker;
using System.Runtime.CompilerServices;
using System.ComponentModel;


namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Most properties follow one pattern: a private backing field and a setter that stores the
	/// value and then raises PropertyChanged with the property name. Some setters also recompute a
	/// derived flag.
	/// </summary>
	public class DisplayOptionsViewModel : ViewModelBase<DisplayOptions>
	{
		/// <summary>
		/// Loads the options into the child view models (SetModel). Both events start with an
		/// empty handler, so they can be raised without a null check.
		/// </summary>
		public DisplayOptionsViewModel(DisplayOptions model) : base(model, false)
		{
			mOnModelUpdated = () => { };
			mOnModelChanged = () => { };
			SetModel(model);
		}

		/// <summary>
		/// Delegate behind ModelUpdated. The constructor starts it as an empty action, so SetModel
		/// can invoke it directly without checking for null.
		/// </summary>
		private Action mOnModelUpdated;

		/// <summary>
		/// The add and remove accessors update the delegate with a compare-and-swap loop instead of
		/// a lock.
		/// </summary>
		public event Action ModelUpdated
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				Action action = mOnModelUpdated;
				Action action2;
				do
				{
					action2 = action;
					// CompareExchange writes the combined delegate only if the field still holds
					// the value read as action2, and it returns the value it found. If another
					// subscription changed the field in between, the returned value differs from
					// action2 and the loop retries on the newer delegate.
					action = Interlocked.CompareExchange(ref mOnModelUpdated, (Action) Delegate.Combine(action2, value), action2);
				} while (action != action2);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				Action action = mOnModelUpdated;
				Action action2;
				do
				{
					action2 = action;
					action = Interlocked.CompareExchange(ref mOnModelUpdated, (Action) Delegate.Remove(action2, value), action2);
				} while (action != action2);
			}
		}

		/// <summary>
		/// Set to true while SetModel assigns values and back to false before ModelUpdated is
		/// raised. Other code can read it to tell initial loading apart from user edits.
		/// </summary>
		public bool IsSettingModel = false;

		/// <summary>
		/// Delegate behind Changed. It is invoked from OnPropertyChanged and from both
		/// filter-collection handlers, so only edits inside child view models or the filter lists
		/// reach it, not the plain bool setters of this class.
		/// </summary>
		private Action mOnModelChanged;
		public event Action Changed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				Action action = mOnModelChanged;
				Action action2;
				do
				{
					action2 = action;
					action = Interlocked.CompareExchange(ref mOnModelChanged, (Action)Delegate.Combine(action2, value), action2);
				} while (action != action2);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				Action action = mOnModelChanged;
				Action action2;
				do
				{
					action2 = action;
					action = Interlocked.CompareExchange(ref mOnModelChanged, (Action)Delegate.Remove(action2, value), action2);
				} while (action != action2);
			}
		}

		/// <summary>
		/// Static cache shared by every instance. It is filled on first access to AllRoomsList.
		/// </summary>
		public static List<Rooms> _allRoomsList;

		private RangeViewModel mPlayersInHandRange;
		private RangeViewModel mBigBlindRange;
		private RangeViewModel mAnteRange;
		private RangeViewModel mStacksizeRange;
		private bool mIsStacksizeInM;
		private bool mIsStacksizeInBB;
		private RangeViewModel mEffStacksizeRange;
		private bool mIsInitialEffStacksizeInM;
		private bool mIsInitialEffStacksizeInBB;
		private RangeViewModel mHerosStacksizeRange;
		private bool mIsHerosStacksizeInBB;
		private bool mIsHerosStacksizeInM;
		private RangeViewModel mEffStackVsHeroRange;
		private RangeViewModel mEffStackAmongNextPlayersRange;
		private bool mIsEffStackAmongNextPlayersInBB;
		private bool mIsEffStackAmongNextPlayersInM;
		private bool mIsEffStackVsHeroInBB;
		private bool mIsEffStackVsHeroInM;
		private RangeViewModel mHandsRange;
		private bool mConsiderStacksizeInTheEndOfLastHand;
		private PositionsDialogViewModel mPlayersPositions;
		private PositionsDialogViewModel mHerosPositions;
		private ListViewModel<Filter, MultiEntityViewModel<Filter>> mIncludingFiltersPositions;
		private ListViewModel<Filter, MultiEntityViewModel<Filter>> mExcludingFiltersPositions;
		private bool mIsIncludingFiltersOr;
		private bool mIsExcludingFiltersOr;
		private bool mIsInPositionToHeroOnPostflop;
		private bool mIsOutOfPositionToHeroOnPostflop;
		private bool mIsPositionPostlopDoesntMatter;
		private bool mIsActsOnPreflopBeforeHero;
		private bool mIsActsOnPreflopAfterHero;
		private bool mIsActsOnPreflopDoesntMatter;
		private bool mIsReg;
		private bool mIsFish;
		private bool mIsZoom;
		private bool mIsNotPacific;
		private RangeViewModel mChipsumRange;
		private bool mShowOnPreflop;
		private bool mShowOnFlop;
		private bool mShowOnTurn;
		private bool mShowOnRiver;
		private RangeViewModel mPlayersLeftInHandRange;
		private bool mHideIfPlayerFolded;
		private RangeViewModel mEffStackOnFirstActionRange;
		private bool mIsEffStackOnFirstActionInBB;
		private bool mIsEffStackOnFirstActionInM;
		private RangeViewModel mEffStackOnFirstActionAmongVpipedRange;
		private bool mIsEffStackOnFirstActionAmongVpipedInBB;
		private bool mIsEffStackOnFirstActionAmongVpipedInM;
		private bool mIsPlayerDidOpenRaise;
		private bool mIsPlayerDid3bet;
		private bool mIsPlayerDidCall3bet;
		private bool mIsPlayerDidCallOpenRaise;
		private bool mIsHuOnFlop;
		private bool mIsAllStreetsSelected;
		private bool mIsVillain;
		private RangeViewModel mOpportunitiesRange;
		private SelectableMultiEntityViewModel<Filter> mOpportunitiesFilter;
		private RoomsDialogViewModel mRoomsDialog;

		public static List<Rooms> AllRoomsList
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Builds the list once from RoomsHelper.AllRooms, then returns the same list
				// object on later calls. Callers that modify it change it for all instances.
				return _allRoomsList ?? (_allRoomsList = RoomsHelper.AllRooms.ToList());
			}
		}

		/// <summary>
		/// The order here matters. First all values are assigned while IsSettingModel is true. Then
		/// ModelUpdated is raised, and only after that are the change handlers attached, so the
		/// replacements made in this method do not fire Changed through the new children.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(DisplayOptions model)
		{
			IsSettingModel = true;

			// The number of players in the hand uses the DisplayOptions.Default range as its
			// reference rather than zero-to-infinity, and it has no open upper bound.
			PlayersInHandRange = new RangeViewModel(model.InitialPlayersRange,
				DisplayOptions.Default.InitialPlayersRange) { IsRightInfinityPossible = false };

			BigBlindRange = new RangeViewModel(model.BBRange, Range.ZeroToInfInstance);
			AnteRange = new RangeViewModel(model.Ante, Range.ZeroToInfInstance);


			// A stored M range that differs from ZeroToInf wins, and the editor shows the stack in
			// M. Otherwise it falls back to the BB range. GetModel only ever fills one of the two,
			// so loading and saving round-trip: a saved BB range of 10..20 leaves M at ZeroToInf
			// and reloads as BB 10..20.
			if (!model.InitialStacksizeInMRange.Equals(Range.ZeroToInf))
			{
				StacksizeRange = new RangeViewModel(model.InitialStacksizeInMRange, Range.ZeroToInfInstance);
				// Only the flag for the chosen unit is set. The other flag of the pair is not
				// assigned in this method.
				IsStacksizeInM = true;
			}
			else
			{
				StacksizeRange = new RangeViewModel(model.InitialStacksizeInBBRange, Range.ZeroToInfInstance);

				IsStacksizeInBB = true;
			}


			// Same unit choice as the stack size above, written with the condition reversed. M is
			// used only when its stored range is not ZeroToInf, otherwise the BB range is loaded.
			if (model.EffInitialStacksizeInMRange.Equals(Range.ZeroToInf))
			{
				EffStacksizeRange = new RangeViewModel(model.EffInitialStacksizeInBBRange, Range.ZeroToInfInstance);

				IsInitialEffStacksizeInBB = true;
			}
			else
			{
				EffStacksizeRange = new RangeViewModel(model.EffInitialStacksizeInMRange, Range.ZeroToInfInstance);

				IsInitialEffStacksizeInM = true;
			}

			// The effective stack against hero, hero's own stack and the effective stack among
			// next players below all use the same M-first, BB-fallback rule.
			if (model.EffInitialStackVsHeroInM.Equals(Range.ZeroToInf))
			{
				EffStackVsHeroRange = new RangeViewModel(model.EffInitialStackVsHeroInBB, Range.ZeroToInfInstance);

				IsEffStackVsHeroInBB = true;
			}
			else
			{
				EffStackVsHeroRange = new RangeViewModel(model.EffInitialStackVsHeroInM, Range.ZeroToInfInstance);

				IsEffStackVsHeroInM = true;
			}

			if (model.HerosInitialStacksizeInMRange.Equals(Range.ZeroToInf))
			{
				HerosStacksizeRange = new RangeViewModel(model.HerosInitialStacksizeInBBRange, Range.ZeroToInfInstance);

				IsHerosStacksizeInBB = true;
			}
			else
			{
				HerosStacksizeRange = new RangeViewModel(model.HerosInitialStacksizeInMRange, Range.ZeroToInfInstance);

				IsHerosStacksizeInM = true;
			}


			if (model.EffInitialStackAmongNextPlayersInM.Equals(Range.ZeroToInf))
			{
				EffStackAmongNextPlayersRange = new RangeViewModel(model.EffInitialStackAmongNextPlayersInBB, Range.ZeroToInfInstance);

				IsEffStackAmongNextPlayersInBB = true;
			}
			else
			{
				EffStackAmongNextPlayersRange = new RangeViewModel(model.EffInitialStackAmongNextPlayersInM, Range.ZeroToInfInstance);

				IsEffStackAmongNextPlayersInM = true;
			}

			// Unlike the pairs above, these two ranges are stored as a single range plus a BB
			// flag, so the M flag is simply the negation of the stored BB flag.
			EffStackOnFirstActionRange = new RangeViewModel(model.EffStackOnFirstActionRange, Range.ZeroToInf);
			IsEffStackOnFirstActionInBB = model.IsEffStackOnFirstActionInBB;
			IsEffStackOnFirstActionInM = !IsEffStackOnFirstActionInBB;

			EffStackOnFirstActionAmongVpipedRange = new RangeViewModel(model.EffStackOnFirstActionAmongVpipedRange, Range.ZeroToInf);
			IsEffStackOnFirstActionAmongVpipedInBB = model.IsEffStackOnFirstActionAmongVpipedInBB;
			IsEffStackOnFirstActionAmongVpipedInM = !model.IsEffStackOnFirstActionAmongVpipedInBB;

			HandsRange = new RangeViewModel(model.HandsRange, Range.ZeroToInfInstance);
			IsZoom = model.IsZoom;
			IsNotPacific = model.IsNotPacific;
			ChipsumRange = new RangeViewModel(model.Chipsum, Range.ZeroToInfInstance);
			PlayersPositions = new PositionsDialogViewModel(model.Position);
			HerosPositions = new PositionsDialogViewModel(model.HerosPosition);

			IsReg = model.IsReg;
			IsFish = model.IsFish;

			ShowOnPreflop = model.ShowOnPreflop;
			ShowOnFlop = model.ShowOnFlop;
			ShowOnTurn = model.ShowOnTurn;
			ShowOnRiver = model.ShowOnRiver;

			// The model's "in position preflop" maps to acting after hero, and "out of position
			// preflop" maps to acting before hero. Each setter also recomputes
			// IsActsOnPreflopDoesntMatter.
			IsActsOnPreflopAfterHero = model.IsInPositionToHeroPreflop;
			IsActsOnPreflopBeforeHero = model.IsOutOfPositionToHeroPreflop;

			// Each setter recomputes IsPositionPostlopDoesntMatter, so assigning the two values in
			// turn updates that flag twice.
			IsInPositionToHeroOnPostflop = model.IsInPositionToHero;
			IsOutOfPositionToHeroOnPostflop = model.IsOutOfPositionToHero;

			// Clamps the players-left range to 2..10 after loading. For example, a stored 1..12
			// becomes 2..10, and 3..6 is kept as it is.
			PlayersLeftInHandRange = new RangeViewModel(model.PlayersLeftRange, DisplayOptions.Default.PlayersLeftRange) { IsRightInfinityPossible = false };
			if (PlayersLeftInHandRange.Left < 2)
				PlayersLeftInHandRange.Left = 2;
			if (PlayersLeftInHandRange.Right > 10)
				PlayersLeftInHandRange.Right = 10;

			HideIfPlayerFolded = model.HideWhenPlayerFolded;


			// The model keeps filters as ids, which GetEntities resolves into Filter objects.
			// GetModel turns the list back into ids with Select(x => x.Id).
			IncludingFilters = new FiltersListViewModel(model.FiltersToHit.GetEntities<Filter>().ToList());

			ExcludingFilters = new FiltersListViewModel(model.ExcludingFilters.GetEntities<Filter>().ToList());

			IsExcludingFiltersOr = model.IsExcludingFiltersOR;
			IsIncludingFiltersOr = model.IsIncludingFiltersOR;

			IsPlayerDid3bet = model.IsPlayerDid3bet;
			IsPlayerDidCall3bet = model.IsPlayerDidCall3bet;
			IsPlayerDidCallOpenRaise = model.IsPlayerDidCallOpenRaise;
			IsPlayerDidOpenRaise = model.IsPlayerDidOpenRaise;
			IsHuOnFlop = model.IsHuOnFlop;

			// ModelUpdated handlers run at this point, before OpportunitiesRange,
			// OpportunitiesFilterDialog and RoomsDialog below are replaced with objects for the
			// new model.
			IsSettingModel = false;
			mOnModelUpdated();

			// Every child view model created above forwards its property changes into Changed
			// through OnPropertyChanged.
			PlayersInHandRange.PropertyChanged += OnPropertyChanged;
			BigBlindRange.PropertyChanged += OnPropertyChanged;
			AnteRange.PropertyChanged += OnPropertyChanged;
			StacksizeRange.PropertyChanged += OnPropertyChanged;
			EffStacksizeRange.PropertyChanged += OnPropertyChanged;
			HerosStacksizeRange.PropertyChanged += OnPropertyChanged;
			EffStackVsHeroRange.PropertyChanged += OnPropertyChanged;
			EffStackAmongNextPlayersRange.PropertyChanged += OnPropertyChanged;
			EffStackOnFirstActionRange.PropertyChanged += OnPropertyChanged;
			EffStackOnFirstActionAmongVpipedRange.PropertyChanged += OnPropertyChanged;
			HandsRange.PropertyChanged += OnPropertyChanged;

			ChipsumRange.PropertyChanged += OnPropertyChanged;

			PlayersPositions.PropertyChanged += OnPropertyChanged;
			HerosPositions.PropertyChanged += OnPropertyChanged;

			PlayersLeftInHandRange.PropertyChanged += OnPropertyChanged;

			// Adding, removing or reordering filters raises Changed through these handlers, even
			// when no property of a filter changes.
			IncludingFilters.Items.CollectionChanged += IncludingFilterCollectionChanged;
			ExcludingFilters.Items.CollectionChanged += ExcludingFilterCollectionChanged;

			IsIgnored = model.IsIgnored;

			OpportunitiesRange = new RangeViewModel(model.Opportunities, Range.ZeroToInf);

			OpportunitiesRange.PropertyChanged += OnPropertyChanged;

			// A filter is preselected only when its id is non-zero and the model marks it as set
			// manually. In every other case the dialog starts with nothing selected (null).
			OpportunitiesFilterDialog = new SelectableMultiEntityViewModel<Filter>((model.OpportuniesFilterId != 0 && model.IsOpportunityFilterIdSetManually) ? model.OpportuniesFilterId.GetEntity<Filter>() : null, true, null);

			OpportunitiesFilterDialog.PropertyChanged += OnPropertyChanged;

			// Rooms start from the model's include list, or from the cached full list when there
			// is none.
			var allRooms = model.IncludingRooms ?? AllRoomsList;

			// A non-empty exclude list is subtracted from the include list, or from
			// RoomsHelper.AllRooms. For example, with no include list and one excluded room, every
			// other room is preselected.
			if (model.ExcludingRooms != null && model.ExcludingRooms.Count > 0)
				allRooms = (model.IncludingRooms ?? RoomsHelper.AllRooms).Except(model.ExcludingRooms).ToList();

			// The dialog gets the rooms resolved above. Its WasSelectionChanged flag later decides
			// whether GetModel touches the stored room lists at all.
			RoomsDialog = new RoomsDialogViewModel(allRooms, true, null);
		}

		/// <summary>
		/// Shared handler for every child view model. The sender and the property name are ignored,
		/// so any child property change raises Changed once.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			mOnModelChanged();
		}

		/// <summary>
		/// Writes the editor state into the given instance and returns that same instance. Fields
		/// that this method does not assign keep their previous values, and so do the room lists
		/// when the room selection was not changed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override DisplayOptions GetModel(DisplayOptions model)
		{
			model.InitialPlayersRange = PlayersInHandRange.GetModel();
			model.BBRange = BigBlindRange.GetModel();
			model.Ante = AnteRange.GetModel();
			model.Chipsum = ChipsumRange.GetModel();
			model.HideWhenPlayerFolded = HideIfPlayerFolded;

			model.Position = PlayersPositions.GetModel();
			model.HerosPosition = HerosPositions.GetModel();

			
			// Only filter ids are stored. The matching Filter objects are looked up again the next
			// time SetModel runs.
			model.ExcludingFilters = ExcludingFilters.GetModel().Select(x => x.Id).ToList();
			
			model.IsNotPacific = IsNotPacific;
			model.IsPlayerDid3bet = IsPlayerDid3bet;
			model.IsPlayerDidCall3bet = IsPlayerDidCall3bet;
			model.IsPlayerDidCallOpenRaise = IsPlayerDidCallOpenRaise;
			model.IsPlayerDidOpenRaise = IsPlayerDidOpenRaise;
			model.IsZoom = IsZoom;
			model.PlayersLeftRange = PlayersLeftInHandRange.GetModel();

			model.ShowOnFlop = ShowOnFlop;
			model.ShowOnPreflop = ShowOnPreflop;
			model.ShowOnTurn = ShowOnTurn;
			model.ShowOnRiver = ShowOnRiver;

			model.IsIgnored = IsIgnored;

			// Both unit fields are reset first, so the unit that is not selected always ends up as
			// ZeroToInf. SetModel relies on that to detect which unit is in use.
			model.InitialStacksizeInBBRange = Range.ZeroToInf;
			model.InitialStacksizeInMRange = Range.ZeroToInf;
			// A range equal to ZeroToInf means no constraint, so it is saved in neither unit. For
			// example, with BB selected and a range of 10..20, only InitialStacksizeInBBRange
			// becomes 10..20.
			if (!StacksizeRange.GetModel().Equals(Range.ZeroToInf))
			{
				if (IsStacksizeInBB)
				{
					model.InitialStacksizeInBBRange = StacksizeRange.GetModel();
				}
				else
				{
					model.InitialStacksizeInMRange = StacksizeRange.GetModel();
				}
			}


			// When the user did not change the room selection, IncludingRooms and ExcludingRooms
			// are left exactly as the caller's model holds them.
			if (RoomsDialog.WasSelectionChanged)
			{
				var rooms = RoomsDialog.GetModel();

				// Selecting every room or selecting none both store "no restriction", with both
				// lists set to null.
				if (rooms.Count == RoomsHelper.RoomsCount || rooms.Count == 0)
				{
					model.IncludingRooms = null;
					model.ExcludingRooms = null;
				}
				else
				{
					// Stores whichever list is shorter. With RoomsCount 10, selecting 3 rooms
					// gives 3 < 5, so an include list of those 3 is stored. Selecting 7 rooms
					// stores an exclude list of the other 3. Integer division means that with 9
					// rooms the threshold is 4, so 4 selected rooms are saved as an exclude list
					// of 5.
					if (rooms.Count < RoomsHelper.RoomsCount / 2)
					{
						model.ExcludingRooms = null;
						model.IncludingRooms = rooms.ToList();
					}
					else
					{
						model.IncludingRooms = null;
						// The exclude list is the complement of the selection within
						// RoomsHelper.AllRooms.
						model.ExcludingRooms = RoomsHelper.AllRooms.Except(rooms).ToList();
					}
				}
			}

			// Reverse of the preflop mapping in SetModel: acting after hero is saved as in
			// position, and acting before hero as out of position.
			model.IsInPositionToHeroPreflop = IsActsOnPreflopAfterHero;
			model.IsOutOfPositionToHeroPreflop = IsActsOnPreflopBeforeHero;

			model.IsFish = IsFish;
			model.IsReg = IsReg;

			// Same reset-then-write rule as the stack size above, applied to the effective stack
			// among next players.
			model.EffInitialStackAmongNextPlayersInBB = Range.ZeroToInf;
			model.EffInitialStackAmongNextPlayersInM = Range.ZeroToInf;

			if (!EffStackAmongNextPlayersRange.GetModel().Equals(Range.ZeroToInf))
			{
				if (IsEffStackAmongNextPlayersInBB)
				{
					model.EffInitialStackAmongNextPlayersInBB = EffStackAmongNextPlayersRange.GetModel();
				}
				else
				{
					model.EffInitialStackAmongNextPlayersInM = EffStackAmongNextPlayersRange.GetModel();
				}
			}

			model.FiltersToHit = IncludingFilters.GetModel().Select(x => x.Id).ToList();
			model.IsExcludingFiltersOR = IsExcludingFiltersOr;
			model.IsIncludingFiltersOR = IsIncludingFiltersOr;

			model.EffStackOnFirstActionRange = EffStackOnFirstActionRange.GetModel();
			// Only the BB flag is saved. The M flag is derived again as its negation when the
			// model is loaded.
			model.IsEffStackOnFirstActionInBB = IsEffStackOnFirstActionInBB;

			model.EffStackOnFirstActionAmongVpipedRange = EffStackOnFirstActionAmongVpipedRange.GetModel();
			model.IsEffStackOnFirstActionAmongVpipedInBB = IsEffStackOnFirstActionAmongVpipedInBB;

			model.HandsRange = HandsRange.GetModel();

			model.IsHuOnFlop = IsHuOnFlop;

			// Same reset-then-write rule for the effective initial stack, hero's stack and the
			// effective stack against hero below.
			model.EffInitialStacksizeInBBRange = Range.ZeroToInf;
			model.EffInitialStacksizeInMRange = Range.ZeroToInf;
			if (!EffStacksizeRange.GetModel().Equals(Range.ZeroToInf))
			{
				if (IsInitialEffStacksizeInBB)
				{
					model.EffInitialStacksizeInBBRange = EffStacksizeRange.GetModel();
				}
				else
				{
					model.EffInitialStacksizeInMRange = EffStacksizeRange.GetModel();
				}
			}

			model.HerosInitialStacksizeInBBRange = Range.ZeroToInf;
			model.HerosInitialStacksizeInMRange = Range.ZeroToInf;
			if (!HerosStacksizeRange.GetModel().Equals(Range.ZeroToInf))
			{
				if (IsHerosStacksizeInBB)
				{
					model.HerosInitialStacksizeInBBRange = HerosStacksizeRange.GetModel();
				}
				else
				{
					model.HerosInitialStacksizeInMRange = HerosStacksizeRange.GetModel();
				}
			}

			model.EffInitialStackVsHeroInBB = Range.ZeroToInf;
			model.EffInitialStackVsHeroInM = Range.ZeroToInf;
			if (!EffStackVsHeroRange.GetModel().Equals(Range.ZeroToInf))
			{
				if (IsEffStackVsHeroInBB)
				{
					model.EffInitialStackVsHeroInBB = EffStackVsHeroRange.GetModel();
				}
				else
				{
					model.EffInitialStackVsHeroInM = EffStackVsHeroRange.GetModel();
				}
			}

			model.IsInPositionToHero = IsInPositionToHeroOnPostflop;
			model.IsOutOfPositionToHero = IsOutOfPositionToHeroOnPostflop;

			model.Opportunities = OpportunitiesRange.GetModel();
			model.OpportuniesFilterId = OpportunitiesFilterDialog.GetId();
			// The manual flag is derived from the id: any non-zero id selected in the dialog
			// counts as set manually, and 0 clears it.
			model.IsOpportunityFilterIdSetManually = model.OpportuniesFilterId != 0;

			return model;
		}

		public RangeViewModel PlayersInHandRange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mPlayersInHandRange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mPlayersInHandRange = value; RaisePropertyChanged(nameof(PlayersInHandRange)); }
		}

		public RangeViewModel BigBlindRange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mBigBlindRange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mBigBlindRange = value; RaisePropertyChanged(nameof(BigBlindRange)); }
		}

		public RangeViewModel AnteRange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mAnteRange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mAnteRange = value; RaisePropertyChanged(nameof(AnteRange)); }
		}

		public RangeViewModel StacksizeRange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mStacksizeRange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mStacksizeRange = value; RaisePropertyChanged(nameof(StacksizeRange)); }
		}

		public bool IsStacksizeInM
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsStacksizeInM; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsStacksizeInM = value; RaisePropertyChanged(nameof(IsStacksizeInM)); }
		}

		public bool IsStacksizeInBB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsStacksizeInBB; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsStacksizeInBB = value; RaisePropertyChanged(nameof(IsStacksizeInBB)); }
		}

		public RangeViewModel EffStacksizeRange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mEffStacksizeRange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mEffStacksizeRange = value; RaisePropertyChanged(nameof(EffStacksizeRange)); }
		}

		public bool IsInitialEffStacksizeInM
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsInitialEffStacksizeInM; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsInitialEffStacksizeInM = value; RaisePropertyChanged(nameof(IsInitialEffStacksizeInM)); }
		}

		public bool IsInitialEffStacksizeInBB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsInitialEffStacksizeInBB; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsInitialEffStacksizeInBB = value; RaisePropertyChanged(nameof(IsInitialEffStacksizeInBB)); }
		}

		public RangeViewModel HerosStacksizeRange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mHerosStacksizeRange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mHerosStacksizeRange = value; RaisePropertyChanged(nameof(HerosStacksizeRange)); }
		}

		public bool IsHerosStacksizeInBB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsHerosStacksizeInBB; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsHerosStacksizeInBB = value; RaisePropertyChanged(nameof(IsHerosStacksizeInBB)); }
		}

		public bool IsHerosStacksizeInM
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsHerosStacksizeInM; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsHerosStacksizeInM = value; RaisePropertyChanged(nameof(IsHerosStacksizeInM)); }
		}

		public RangeViewModel EffStackVsHeroRange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mEffStackVsHeroRange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mEffStackVsHeroRange = value; RaisePropertyChanged(nameof(EffStackVsHeroRange)); }
		}

		public RangeViewModel EffStackAmongNextPlayersRange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mEffStackAmongNextPlayersRange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mEffStackAmongNextPlayersRange = value; RaisePropertyChanged(nameof(EffStackAmongNextPlayersRange)); }
		}

		public bool IsEffStackAmongNextPlayersInBB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsEffStackAmongNextPlayersInBB; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsEffStackAmongNextPlayersInBB = value; RaisePropertyChanged(nameof(IsEffStackAmongNextPlayersInBB)); }
		}

		public bool IsEffStackAmongNextPlayersInM
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsEffStackAmongNextPlayersInM; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsEffStackAmongNextPlayersInM = value; RaisePropertyChanged(nameof(IsEffStackAmongNextPlayersInM)); }
		}

		public bool IsEffStackVsHeroInBB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsEffStackVsHeroInBB; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsEffStackVsHeroInBB = value; RaisePropertyChanged(nameof(IsEffStackVsHeroInBB)); }
		}

		public bool IsEffStackVsHeroInM
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsEffStackVsHeroInM; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsEffStackVsHeroInM = value; RaisePropertyChanged(nameof(IsEffStackVsHeroInM)); }
		}

		public RangeViewModel HandsRange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mHandsRange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mHandsRange = value; RaisePropertyChanged(nameof(HandsRange)); }
		}

		public bool ConsiderStacksizeInTheEndOfLastHand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mConsiderStacksizeInTheEndOfLastHand; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mConsiderStacksizeInTheEndOfLastHand = value; RaisePropertyChanged(nameof(ConsiderStacksizeInTheEndOfLastHand)); }
		}

		public PositionsDialogViewModel PlayersPositions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mPlayersPositions; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mPlayersPositions = value; RaisePropertyChanged(nameof(PlayersPositions)); }
		}

		public PositionsDialogViewModel HerosPositions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mHerosPositions; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mHerosPositions = value; RaisePropertyChanged(nameof(HerosPositions)); }
		}

		public ListViewModel<Filter, MultiEntityViewModel<Filter>> IncludingFilters
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIncludingFiltersPositions; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIncludingFiltersPositions = value; RaisePropertyChanged(nameof(IncludingFilters)); }
		}

		public ListViewModel<Filter, MultiEntityViewModel<Filter>> ExcludingFilters
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mExcludingFiltersPositions; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mExcludingFiltersPositions = value; RaisePropertyChanged(nameof(ExcludingFilters)); }
		}

		public bool IsIncludingFiltersOr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsIncludingFiltersOr; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsIncludingFiltersOr = value; RaisePropertyChanged(nameof(IsIncludingFiltersOr)); }
		}

		public bool IsExcludingFiltersOr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsExcludingFiltersOr; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsExcludingFiltersOr = value; RaisePropertyChanged(nameof(IsExcludingFiltersOr)); }
		}

		public bool IsInPositionToHeroOnPostflop
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsInPositionToHeroOnPostflop; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The field is stored before the doesn't-matter flag is recomputed, because
				// UpdateIsPositionPostlopDoesntMatter reads the new value through the getter.
				mIsInPositionToHeroOnPostflop = value;
				UpdateIsPositionPostlopDoesntMatter();

				RaisePropertyChanged(nameof(IsInPositionToHeroOnPostflop));
			}
		}

		public bool IsOutOfPositionToHeroOnPostflop
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsOutOfPositionToHeroOnPostflop; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mIsOutOfPositionToHeroOnPostflop = value;
				UpdateIsPositionPostlopDoesntMatter();

				RaisePropertyChanged(nameof(IsOutOfPositionToHeroOnPostflop));
			}
		}

		public bool IsPositionPostlopDoesntMatter
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsPositionPostlopDoesntMatter; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsPositionPostlopDoesntMatter = value; RaisePropertyChanged(nameof(IsPositionPostlopDoesntMatter)); }
		}

		public bool IsActsOnPreflopBeforeHero
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsActsOnPreflopBeforeHero; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The field is stored before the recompute because
				// UpdateIsActsOnPreflopDoesntMatter reads it through the getter.
				mIsActsOnPreflopBeforeHero = value;
				UpdateIsActsOnPreflopDoesntMatter();

				RaisePropertyChanged(nameof(IsActsOnPreflopBeforeHero));
			}
		}

		public bool IsActsOnPreflopAfterHero
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsActsOnPreflopAfterHero; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mIsActsOnPreflopAfterHero = value;
				UpdateIsActsOnPreflopDoesntMatter();

				RaisePropertyChanged(nameof(IsActsOnPreflopAfterHero));
			}
		}

		public bool IsActsOnPreflopDoesntMatter
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsActsOnPreflopDoesntMatter; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsActsOnPreflopDoesntMatter = value; RaisePropertyChanged(nameof(IsActsOnPreflopDoesntMatter)); }
		}

		public bool IsReg
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsReg; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsReg = value; RaisePropertyChanged(nameof(IsReg)); }
		}

		public bool IsFish
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsFish; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsFish = value; RaisePropertyChanged(nameof(IsFish)); }
		}

		public bool IsZoom
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsZoom; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsZoom = value; RaisePropertyChanged(nameof(IsZoom)); }
		}

		public bool IsNotPacific
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsNotPacific; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsNotPacific = value; RaisePropertyChanged(nameof(IsNotPacific)); }
		}

		public RangeViewModel ChipsumRange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mChipsumRange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mChipsumRange = value; RaisePropertyChanged(nameof(ChipsumRange)); }
		}

		public bool ShowOnPreflop
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mShowOnPreflop; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mShowOnPreflop = value;
				RaisePropertyChanged(nameof(ShowOnPreflop));
				// The all-streets flag is recomputed after each street change. SetModel assigns
				// the four streets one at a time, so the flag settles after the last assignment.
				UpdateIsAllStreetsSelected();
			}
		}

		public bool ShowOnFlop
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mShowOnFlop; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mShowOnFlop = value;
				RaisePropertyChanged(nameof(ShowOnFlop));
				UpdateIsAllStreetsSelected();
			}
		}

		public bool ShowOnTurn
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mShowOnTurn; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mShowOnTurn = value;
				RaisePropertyChanged(nameof(ShowOnTurn));
				UpdateIsAllStreetsSelected();
			}
		}

		public bool ShowOnRiver
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mShowOnRiver; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mShowOnRiver = value; RaisePropertyChanged(nameof(ShowOnRiver)); UpdateIsAllStreetsSelected(); }
		}

		public RangeViewModel PlayersLeftInHandRange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mPlayersLeftInHandRange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mPlayersLeftInHandRange = value; RaisePropertyChanged(nameof(PlayersLeftInHandRange)); }
		}

		public bool HideIfPlayerFolded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mHideIfPlayerFolded; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mHideIfPlayerFolded = value; RaisePropertyChanged(nameof(HideIfPlayerFolded)); }
		}

		public RangeViewModel EffStackOnFirstActionRange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mEffStackOnFirstActionRange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mEffStackOnFirstActionRange = value; RaisePropertyChanged(nameof(EffStackOnFirstActionRange)); }
		}

		public bool IsEffStackOnFirstActionInBB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsEffStackOnFirstActionInBB; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsEffStackOnFirstActionInBB = value; RaisePropertyChanged(nameof(IsEffStackOnFirstActionInBB)); }
		}

		public bool IsEffStackOnFirstActionInM
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsEffStackOnFirstActionInM; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsEffStackOnFirstActionInM = value; RaisePropertyChanged(nameof(IsEffStackOnFirstActionInM)); }
		}

		public RangeViewModel EffStackOnFirstActionAmongVpipedRange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mEffStackOnFirstActionAmongVpipedRange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mEffStackOnFirstActionAmongVpipedRange = value; RaisePropertyChanged(nameof(EffStackOnFirstActionAmongVpipedRange)); }
		}

		public bool IsEffStackOnFirstActionAmongVpipedInBB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsEffStackOnFirstActionAmongVpipedInBB; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsEffStackOnFirstActionAmongVpipedInBB = value; RaisePropertyChanged(nameof(IsEffStackOnFirstActionAmongVpipedInBB)); }
		}

		public bool IsEffStackOnFirstActionAmongVpipedInM
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsEffStackOnFirstActionAmongVpipedInM; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsEffStackOnFirstActionAmongVpipedInM = value; RaisePropertyChanged(nameof(IsEffStackOnFirstActionAmongVpipedInM)); }
		}

		public bool IsPlayerDidOpenRaise
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsPlayerDidOpenRaise; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsPlayerDidOpenRaise = value; RaisePropertyChanged(nameof(IsPlayerDidOpenRaise)); }
		}

		public bool IsPlayerDid3bet
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsPlayerDid3bet; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsPlayerDid3bet = value; RaisePropertyChanged(nameof(IsPlayerDid3bet)); }
		}

		public bool IsPlayerDidCall3bet
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsPlayerDidCall3bet; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsPlayerDidCall3bet = value; RaisePropertyChanged(nameof(IsPlayerDidCall3bet)); }
		}

		public bool IsPlayerDidCallOpenRaise
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsPlayerDidCallOpenRaise; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsPlayerDidCallOpenRaise = value; RaisePropertyChanged(nameof(IsPlayerDidCallOpenRaise)); }
		}

		public bool IsHuOnFlop
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsHuOnFlop; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsHuOnFlop = value; RaisePropertyChanged(nameof(IsHuOnFlop)); }
		}

		/// <summary>
		/// Derived from the four ShowOn flags by UpdateIsAllStreetsSelected. It can also be set
		/// directly, which changes none of the streets.
		/// </summary>
		public bool IsAllStreetsSelected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsAllStreetsSelected; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsAllStreetsSelected = value; RaisePropertyChanged(nameof(IsAllStreetsSelected)); }
		}

		/// <summary>
		/// Backed by the mIsVillain field. The value is loaded from and saved to the model's
		/// IsIgnored.
		/// </summary>
		public bool IsIgnored
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mIsVillain; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mIsVillain = value; RaisePropertyChanged(nameof(IsIgnored)); }
		}

		public RangeViewModel OpportunitiesRange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mOpportunitiesRange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mOpportunitiesRange = value; RaisePropertyChanged(nameof(OpportunitiesRange)); }
		}

		public SelectableMultiEntityViewModel<Filter> OpportunitiesFilterDialog
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mOpportunitiesFilter; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mOpportunitiesFilter = value; RaisePropertyChanged(nameof(OpportunitiesFilterDialog)); }
		}

		public RoomsDialogViewModel RoomsDialog
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mRoomsDialog; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mRoomsDialog = value; RaisePropertyChanged(nameof(RoomsDialog)); }
		}

		/// <summary>
		/// True only when all four streets are shown. For example, with preflop, flop and turn on
		/// and river off, the result is false.
		/// </summary>
		private void UpdateIsAllStreetsSelected()
		{
			var isAllStreetsSelected = 
				ShowOnPreflop
				&& ShowOnFlop
				&& ShowOnTurn
				&& ShowOnRiver;
			
			// Assigns only on a real change, so PropertyChanged for IsAllStreetsSelected is not
			// raised when the value stays the same.
			if (IsAllStreetsSelected != isAllStreetsSelected)
			{
				IsAllStreetsSelected = isAllStreetsSelected;
			}
		}

		/// <summary>
		/// Because != and == bind tighter than &amp;&amp;, the test reads (DoesntMatter !=
		/// !AfterHero) &amp;&amp; (BeforeHero == false). When acting before hero is off, the flag
		/// ends up equal to !AfterHero: with both off it becomes true, and with after-hero on it
		/// becomes false. When acting before hero is on, the flag keeps its current value.
		/// </summary>
		private void UpdateIsActsOnPreflopDoesntMatter()
		{
			// Flipping the flag only when it differs from the target means PropertyChanged is
			// raised only when the value actually changes.
			if (IsActsOnPreflopDoesntMatter != !IsActsOnPreflopAfterHero && IsActsOnPreflopBeforeHero == false)
			{
				IsActsOnPreflopDoesntMatter = !IsActsOnPreflopDoesntMatter;
			}
		}

		/// <summary>
		/// Same rule as the preflop version. When out of position is off, the flag becomes
		/// !IsInPositionToHeroOnPostflop. When out of position is on, the flag is left unchanged.
		/// </summary>
		private void UpdateIsPositionPostlopDoesntMatter()
		{
			if (IsPositionPostlopDoesntMatter != !IsInPositionToHeroOnPostflop && IsOutOfPositionToHeroOnPostflop == false)
				IsPositionPostlopDoesntMatter = !IsPositionPostlopDoesntMatter;
		}

		/// <summary>
		/// Subscribed in SetModel to the including filter list's collection. Any add, remove,
		/// replace, move or reset there raises Changed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void IncludingFilterCollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
		{
			mOnModelChanged();
		}

		/// <summary>
		/// Counterpart for the excluding filter list. It likewise raises Changed for any collection
		/// change, whatever the event arguments say.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ExcludingFilterCollectionChanged(object obj, NotifyCollectionChangedEventArgs args)
		{
			mOnModelChanged();
		}
	}
}
