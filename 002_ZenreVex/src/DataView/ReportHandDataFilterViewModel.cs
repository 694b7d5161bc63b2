/*
 * Edits a ReportHandDataFilter through bindable properties and tells listeners each time the
 * edited filter changes. SetModel copies a filter into the properties and child view models with
 * notifications held back, and GetModel writes them back into a given filter. Every setter raises
 * PropertyChanged, which the class handles itself. Every range child built in SetModel reports
 * back through OnRangeChanged. Both paths rebuild the filter and hand it to the FilterChanged
 * event, then to the observer, and the isDoingBatchChanges flag keeps loading silent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Sujan;
using ZenreVex.FilterEditor;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Implements IRangeChangedObserver so the RangeViewModel children created in SetModel, each
	/// given this instance, can report their edits back here.
	/// </summary>
	public class ReportHandDataFilterViewModel : ViewModelBase<ReportHandDataFilter>, IRangeChangedObserver
	{
		/// <summary>
		/// May be null; OnRangeChanged calls it through the null-conditional operator.
		/// </summary>
		private readonly IReportHandDataFilterChangedObserver observer;
		/// <summary>
		/// True only while SetModel runs. While it is set, OnRangeChanged and
		/// OnObservedPropertyChanged return without notifying anyone.
		/// </summary>
		private bool isDoingBatchChanges;
		private List<Rooms?> availableRooms;
		private Rooms? room;
		private RangeViewModel fishCount;
		private RangeViewModel bbAmount;
		private bool isZoom;
		private bool isCap;
		private bool isLimit;
		private bool isPotLimit;
		private bool isNoLimit;
		private RangeViewModel playersInHand;
		private RangeViewModel tableSize;
		private RangeViewModel initialStacksize;
		private bool? wentToShowdown;
		private int? distanceToFish;
		private RangeViewModel fishVpip;
		private RangeViewModel currentSessionLengthMinutes;
		private PreflopRangeDialogViewModel preflopRangeViewModel;
		private bool wonHand;
		private bool someonePostedBlindsOutOfQueue;
		private ReportHandDataActionFilterViewModel actionFilter;
		private PositionsDialogViewModel positionsDialogViewModel;
		private PositionsDialogViewModel positionsOfFirstRaiser;
		private bool isInPositionFlop;
		private bool isOutOfPositionFlop;

		/// <summary>
		/// Raised before the observer is called, with the same filter instance the observer then
		/// receives.
		/// </summary>
		public event Action<ReportHandDataFilter>	FilterChanged;

		/// <summary>
		/// The observer hears of every change made in the view; loading a model tells it nothing.
		/// </summary>
		public ReportHandDataFilterViewModel(ReportHandDataFilter model, IReportHandDataFilterChangedObserver observer, bool setModel, object parent)
			: base(model, setModel, parent)
		{
			this.observer = observer;
			// Handling its own PropertyChanged turns every property assignment into a
			// filter-change notification, unless a batch is in progress.
			PropertyChanged += OnObservedPropertyChanged;
		}

		public override void	SetModel(ReportHandDataFilter model)
		{
			// Every assignment below raises PropertyChanged, and the new range view models may
			// report to OnRangeChanged. The flag keeps all of that from reaching listeners until
			// the whole filter is loaded.
			isDoingBatchChanges	=	true;

			IsLimit				=	model.IsLimit;
			IsPotLimit			=	model.IsPotLimit;
			IsNoLimit			=	model.IsNoLimit;
			WentToShowdown		=	model.WentToShowdown;
			WonHand				=	model.WonHand;
			// A missing range becomes an all-false array of 169 entries. GetModel turns an
			// all-false array back into null, so a null range survives a load and save unchanged.
			PreflopRange		=	new PreflopRangeDialogViewModel(model.PreflopRange ?? new bool[169]);
			SomeonePostedBlindsOutOfQueue = model.SomeonePostedBlindsOutOfQueue;
			// Unlike the ranges below, the action filter, positions and preflop children are not
			// handed this instance as an observer. Assigning them goes through setters whose
			// notifications the batch flag suppresses.
			ActionFilter		=	new ReportHandDataActionFilterViewModel(model.ActionFilter, true, null);
			Positions			=	new PositionsDialogViewModel(model.PlayerPositions);
			PositionsOfFirstRaiser =	new PositionsDialogViewModel(model.PositionsOfFirstRaiser);
			IsInPositionFlop	=	model.IsInPositionFlop;
			IsOutOfPositionFlop	=	model.IsOutOfPositionFlop;

			var defaultModel	=	ReportHandDataFilter.Default;

			// Each range gets this instance as its observer. Four of them turn
			// IsRightInfinityPossible off; BbAmount, InitialStacksize and
			// CurrentSessionLengthMinutes keep whatever their constructor sets.
			FishCount					=	new RangeViewModel(model.FishCount, this) {IsRightInfinityPossible = false};
			// BbAmount also receives the BbAmount of ReportHandDataFilter.Default, read just
			// above, as a second argument.
			BbAmount					=	new RangeViewModel(model.BbAmount, defaultModel.BbAmount, this);
			PlayersInHand				=	new RangeViewModel(model.PlayersInHand, this) {IsRightInfinityPossible = false};
			TableSize					=	new RangeViewModel(model.TableSize, this) {IsRightInfinityPossible = false};
			InitialStacksize			=	new RangeViewModel(model.InitialStacksize, this);
			DistanceToFish				=	model.DistanceToFish;
			// The model's MaxFishVpip maps to FishVpip here and is written back to MaxFishVpip in
			// GetModel.
			FishVpip					=	new RangeViewModel(model.MaxFishVpip, this) {IsRightInfinityPossible = false};
			CurrentSessionLengthMinutes	=	new RangeViewModel(model.CurrentSessionLengthMinutes, this);
			Room						=	model.Room;
			IsZoom						=	model.IsZoom;
			IsCap						=	model.IsCap;

			// Cleared only after every property is set, so edits made after loading notify
			// listeners again.
			isDoingBatchChanges	=	false;
		}

		/// <summary>
		/// Fills the passed filter in place and returns that same instance, writing back each field
		/// SetModel reads. SetModel must have run first, because the range and child view models
		/// read here are created there.
		/// </summary>
		public override ReportHandDataFilter GetModel(ReportHandDataFilter model)
		{
			model.FishCount						=	FishCount.GetModel();
			model.BbAmount						=	BbAmount.GetModel();
			model.PlayersInHand					=	PlayersInHand.GetModel();
			model.TableSize						=	TableSize.GetModel();
			model.InitialStacksize				=	InitialStacksize.GetModel();
			model.DistanceToFish				=	DistanceToFish;
			model.MaxFishVpip					=	FishVpip.GetModel();
			model.CurrentSessionLengthMinutes	=	CurrentSessionLengthMinutes.GetModel();
			model.ActionFilter					=	ActionFilter.GetModel();
			model.IsInPositionFlop				=	IsInPositionFlop;
			model.IsOutOfPositionFlop			=	IsOutOfPositionFlop;
			model.PositionsOfFirstRaiser		=	PositionsOfFirstRaiser.GetModel();
			model.WonHand						=	WonHand;

			var preflopRange					=	PreflopRange.GetModel();
			// Example: a grid with no hand selected gives an all-false array, which is stored as
			// null rather than as an empty selection. A single true entry keeps the whole array.
			model.PreflopRange					=	preflopRange.Any(x => x) ? preflopRange : null;
			model.PlayerPositions				=	Positions.GetModel();
			model.SomeonePostedBlindsOutOfQueue = SomeonePostedBlindsOutOfQueue;
			model.Room							=	Room;
			model.IsZoom						=	IsZoom;
			model.IsCap							=	IsCap;
			model.IsLimit						=	IsLimit;
			model.IsPotLimit					=	IsPotLimit;
			model.WentToShowdown				=	WentToShowdown;
			model.IsNoLimit						=	IsNoLimit;

			return model;
		}

		/// <summary>
		/// Returns a new list on each read: five negative and five positive distances, with zero
		/// left out. DistanceToFish itself is nullable and is copied to the model as it is.
		/// </summary>
		public List<int>		AvailableDistancesToFish
		{
			get{return new List<int>{-5, -4, -3, -2, -1, 1, 2, 3, 4, 5};}
		}

		/// <summary>
		/// Setting this raises no PropertyChanged, so it never triggers a filter notification.
		/// </summary>
		public List<Rooms?>		AvailableRooms
		{
			get{return availableRooms;}
			set{availableRooms	=	value;}
		}

		public Rooms?			Room
		{
			get{return room;}
			// Like every setter here, this raises PropertyChanged even when the value is
			// unchanged. Outside a batch, reassigning the same room still rebuilds and reports the
			// filter.
			set
			{
				room	=	value;
				RaisePropertyChanged("Room");
			}
		}

		public RangeViewModel	FishCount
		{
			get{return fishCount;}
			set
			{
				fishCount	=	value;
				RaisePropertyChanged("FishCount");
			}
		}

		public RangeViewModel	BbAmount
		{
			get{return bbAmount;}
			set
			{
				bbAmount	=	value;
				RaisePropertyChanged("BbAmount");
			}
		}

		public bool				IsZoom
		{
			get{return isZoom;}
			set
			{
				isZoom	=	value;
				RaisePropertyChanged("IsZoom");
			}
		}

		public bool				IsCap
		{
			get{return isCap;}
			set
			{
				isCap	=	value;
				RaisePropertyChanged("IsCap");
			}
		}

		public bool				IsLimit
		{
			get{return isLimit;}
			set
			{
				isLimit	=	value;
				RaisePropertyChanged("IsLimit");
			}
		}

		public bool				IsPotLimit
		{
			get { return isPotLimit; }
			set
			{
				isPotLimit	=	value;
				RaisePropertyChanged("IsPotLimit");
			}
		}

		public bool				IsNoLimit
		{
			get { return isNoLimit; }
			set
			{
				isNoLimit = value;
				RaisePropertyChanged("IsNoLimit");
			}
		}

		public RangeViewModel	PlayersInHand
		{
			get{return playersInHand;}
			set
			{
				playersInHand	=	value;
				RaisePropertyChanged("PlayersInHand");
			}
		}

		public RangeViewModel	TableSize
		{
			get{return tableSize;}
			set
			{
				tableSize	=	value;
				RaisePropertyChanged("TableSize");
			}
		}

		public RangeViewModel	InitialStacksize
		{
			get{return initialStacksize;}
			set
			{
				initialStacksize	=	value;
				RaisePropertyChanged("InitialStacksize");
			}
		}

		public bool?			WentToShowdown
		{
			get{return wentToShowdown;}
			set
			{
				wentToShowdown	=	value;
				RaisePropertyChanged("WentToShowdown");
			}
		}

		public int?				DistanceToFish
		{
			get{return distanceToFish;}
			set
			{
				distanceToFish	=	value;
				RaisePropertyChanged("DistanceToFish");
			}
		}

		public RangeViewModel	FishVpip
		{
			get{return fishVpip;}
			set
			{
				fishVpip	=	value;
				RaisePropertyChanged("FishVpip");
			}
		}

		public RangeViewModel	CurrentSessionLengthMinutes
		{
			get{return currentSessionLengthMinutes;}
			set
			{
				currentSessionLengthMinutes	=	value;
				RaisePropertyChanged("CurrentSessionLengthMinutes");
			}
		}

		/// <summary>
		/// Replacing the child raises PreflopRange. The selection inside it is read only when
		/// GetModel runs.
		/// </summary>
		public PreflopRangeDialogViewModel PreflopRange
		{
			get{return preflopRangeViewModel;}
			set
			{
				preflopRangeViewModel	=	value;
				RaisePropertyChanged("PreflopRange");
			}
		}

		public bool						WonHand
		{
			get{return wonHand;}
			set
			{
				wonHand	=	value;
				RaisePropertyChanged("WonHand");
			}
		}

		public bool SomeonePostedBlindsOutOfQueue
		{
			get { return someonePostedBlindsOutOfQueue; }
			set
			{
				someonePostedBlindsOutOfQueue = value;
				RaisePropertyChanged("SomeonePostedBlindsOutOfQueue");
			}
		}

		public ReportHandDataActionFilterViewModel ActionFilter
		{
			get{return actionFilter;}
			set
			{
				actionFilter	=	value;
				RaisePropertyChanged("ActionFilter");
			}
		}

		public PositionsDialogViewModel Positions
		{
			get { return positionsDialogViewModel; }
			set
			{
				positionsDialogViewModel	=	value;
				RaisePropertyChanged("Positions");
			}
		}

		public PositionsDialogViewModel PositionsOfFirstRaiser
		{
			get { return positionsOfFirstRaiser; }
			set
			{
				positionsOfFirstRaiser	=	value;
				RaisePropertyChanged("PositionsOfFirstRaiser");
			}
		}

		public bool IsInPositionFlop
		{
			get{return isInPositionFlop;}
			set
			{
				isInPositionFlop	=	value;
				RaisePropertyChanged("IsInPositionFlop");
			}
		}

		public bool IsOutOfPositionFlop
		{
			get{return isOutOfPositionFlop;}
			set
			{
				isOutOfPositionFlop	=	value;
				RaisePropertyChanged("IsOutOfPositionFlop");
			}
		}

		/// <summary>
		/// Ignores its argument. Any change, whether from a range or a property, rebuilds the
		/// complete filter through GetModel, and that one instance goes to FilterChanged first,
		/// then to the observer if one was given.
		/// </summary>
		public void OnRangeChanged(Range range)
		{
			// The ranges built while a model loads report themselves; loading tells nobody.
			if (isDoingBatchChanges)
				return;

			var model = GetModel();

			FilterChanged?.Invoke(model);

			observer?.OnReportHandDataFilterChanged(model);
		}

		/// <summary>
		/// Routes every property change of this view model into OnRangeChanged with a null range.
		/// The flag check repeats the one made there.
		/// </summary>
		private void OnObservedPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!isDoingBatchChanges)
				OnRangeChanged(null);
		}
	}
}
