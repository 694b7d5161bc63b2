/*
 * Lets a report's action filter be edited as selectable items and written back. SetModel builds
 * one item per facing action, one per preflop row and one per postflop row (the postflop set
 * repeated for flop, turn and river). Each item starts selected when the model's matching list
 * contains its value, and the three nullable choices are copied across. GetModel does the reverse:
 * it replaces the model's lists with the selected values. ToFilterCells yields a summary cell for
 * each non-empty or non-null part of a filter, with an action that clears just that part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class ReportHandDataActionFilterViewModel : ViewModelBase<ReportHandDataActionFilter>
	{
		#region Fields
		private Streets? _allInStreet;
		private Streets? _lastStreet;
		private PlayersCountOnFlop? _playersCountOnFlop;
		private List<PreflopActionRowViewModel> _preflopActionRows;
		private List<PostflopActionRowViewModel> _flopActionRows;
		private List<PostflopActionRowViewModel> _turnActionRows;
		private List<PostflopActionRowViewModel> _riverActionRows;
		private List<PreflopActionFacingViewModel> _preflopActionFacing;
		#endregion

		#region Properties
		/// <summary>
		/// A new list is built on every get. Null is the "no choice" value held by AllInStreet and
		/// LastStreet, but it is not one of the listed options.
		/// </summary>
		public List<Streets?> AvailableStreets => new List<Streets?>
		{
			Streets.Preflop,
			Streets.Flop,
			Streets.Turn,
			Streets.River
		};

		public List<PlayersCountOnFlop?> AvailablePlayerCounts => new List<PlayersCountOnFlop?>
		{
			Poker.PlayersCountOnFlop.Two,
			Poker.PlayersCountOnFlop.Three,
			Poker.PlayersCountOnFlop.FourOrMore
		};

		/// <summary>
		/// Every setter here raises PropertyChanged without comparing old and new values, so
		/// assigning the same value still notifies.
		/// </summary>
		public Streets? AllInStreet
		{
			get { return _allInStreet; }
			set
			{
				_allInStreet = value;
				RaisePropertyChanged();
			}
		}

		public Streets? LastStreet
		{
			get { return _lastStreet; }
			set
			{
				_lastStreet = value;
				RaisePropertyChanged();
			}
		}

		public PlayersCountOnFlop? PlayersCountOnFlop
		{
			get { return _playersCountOnFlop; }
			set
			{
				_playersCountOnFlop = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Only replacing the list raises PropertyChanged; calling Add on the list already held
		/// does not.
		/// </summary>
		public List<PreflopActionRowViewModel> PreflopActionRows
		{
			get { return _preflopActionRows; }
			set
			{
				_preflopActionRows = value;
				RaisePropertyChanged();
			}
		}

		public List<PostflopActionRowViewModel> FlopActionRows
		{
			get { return _flopActionRows; }
			set
			{
				_flopActionRows = value;
				RaisePropertyChanged();
			}
		}

		public List<PostflopActionRowViewModel> TurnActionRows
		{
			get { return _turnActionRows; }
			set
			{
				_turnActionRows = value;
				RaisePropertyChanged();
			}
		}

		public List<PostflopActionRowViewModel> RiverActionRows
		{
			get { return _riverActionRows; }
			set
			{
				_riverActionRows = value;
				RaisePropertyChanged();
			}
		}

		public List<PreflopActionFacingViewModel> PreflopActionFacing
		{
			get { return _preflopActionFacing; }
			set
			{
				_preflopActionFacing = value;
				RaisePropertyChanged();
			}
		}
		#endregion

		/// <summary>
		/// All three arguments go straight to the base class; this class adds no setup of its own.
		/// </summary>
		public ReportHandDataActionFilterViewModel(ReportHandDataActionFilter model, bool setModel, object parent)
			: base(model, setModel, parent)
		{
		}

		#region Methods
		public override void SetModel(ReportHandDataActionFilter model)
		{
			// Items come only from the helper list. A model value absent from it gets no item, so
			// it is lost on the way back through GetModel. For example, a model holding [A,B] with
			// helper [A,C] yields A (selected) and C (unselected), and GetModel then returns [A].
			PreflopActionFacing = PreflopActionFacingHelper.AllPreflopActionFacingExceptOther
				.Select(x => new PreflopActionFacingViewModel(x, model.PreflopActionFacing.Contains(x))).ToList();

			PreflopActionRows = ActionRowsHelper.AvailablePreflopRowsExceptNone
				.Select(x => new PreflopActionRowViewModel(x, model.PreflopActionRows.Contains(x))).ToList();

			FlopActionRows = new List<PostflopActionRowViewModel>();
			TurnActionRows = new List<PostflopActionRowViewModel>();
			RiverActionRows = new List<PostflopActionRowViewModel>();

			// One pass fills all three street lists from the same row sequence. Each item is
			// checked against its own street's model list, so the three lists stay index-aligned.
			foreach (var row in ActionRowsHelper.AvailablePostflopRowsExceptNone)
			{
				FlopActionRows.Add(new PostflopActionRowViewModel(row, model.FlopActionRows.Contains(row)));
				TurnActionRows.Add(new PostflopActionRowViewModel(row, model.TurnActionRows.Contains(row)));
				RiverActionRows.Add(new PostflopActionRowViewModel(row, model.RiverActionRows.Contains(row)));
			}

			AllInStreet = model.AllInStreet;
			LastStreet = model.LastStreet;
			PlayersCountOnFlop = model.PlayersCountOnFlop;
		}
		
		/// <summary>
		/// Writes into the passed model and returns that same instance. The rebuilt lists follow
		/// the helper order, not the order the model held before.
		/// </summary>
		public override ReportHandDataActionFilter GetModel(ReportHandDataActionFilter model)
		{
			model.PreflopActionFacing =
				PreflopActionFacing.Where(x => x.IsSelected)
					.Select(x => x.Action)
					.ToList();
			model.PreflopActionRows =
				PreflopActionRows.Where(x => x.IsSelected)
					.Select(x => x.Row)
					.ToList();
			model.FlopActionRows =
				FlopActionRows.Where(x => x.IsSelected)
					.Select(x => x.Row)
					.ToList();
			model.TurnActionRows =
				TurnActionRows.Where(x => x.IsSelected)
					.Select(x => x.Row)
					.ToList();
			model.RiverActionRows =
				RiverActionRows.Where(x => x.IsSelected)
					.Select(x => x.Row)
					.ToList();
			model.AllInStreet = AllInStreet;
			model.LastStreet = LastStreet;
			model.PlayersCountOnFlop = PlayersCountOnFlop;

			return model;
		}

		/// <summary>
		/// A lazy iterator: nothing runs until enumerated. It reads only the filter argument, not
		/// this view model's state. Each label is "heading: values joined with commas", and each
		/// action resets one part of the filter reached through its argument to an empty list or
		/// null.
		/// </summary>
		public IEnumerable<ReportFilterCellViewModel> ToFilterCells(ReportHandDataActionFilter filter)
		{
			// Facing values are shown through a resource lookup on their enum names, while the row
			// lists below print raw ToString text.
			if (filter.PreflopActionFacing.Count != 0)
				yield return new ReportFilterCellViewModel(
					$"{Properties.Poker.PreflopActionFacing}: {filter.PreflopActionFacing.AggregateToStr(x => PropertiesHelper<Properties.Poker>.GetValue(x.ToString()), ",")}",
					x => x.ReportHandDataFilter.ActionFilter.PreflopActionFacing = new List<PreflopActionFacing>());

			if (filter.PreflopActionRows.Count != 0)
				yield return new ReportFilterCellViewModel(
					$"{Properties.Poker.Preflop}: {filter.PreflopActionRows.AggregateToStr(x => x.ToString(), ",")}",
					x => x.ReportHandDataFilter.ActionFilter.PreflopActionRows = new List<PreflopActionRows>());

			if (filter.FlopActionRows.Count != 0)
				yield return new ReportFilterCellViewModel(
					$"{Properties.Poker.Flop}: {filter.FlopActionRows.AggregateToStr(x => x.ToString(), ",")}",
					x => x.ReportHandDataFilter.ActionFilter.FlopActionRows = new List<PostflopActionRows>());

			if (filter.TurnActionRows.Count != 0)
				yield return new ReportFilterCellViewModel(
					$"{Properties.Poker.Turn}: {filter.TurnActionRows.AggregateToStr(x => x.ToString(), ",")}",
					x => x.ReportHandDataFilter.ActionFilter.TurnActionRows = new List<PostflopActionRows>());

			if (filter.RiverActionRows.Count != 0)
				yield return new ReportFilterCellViewModel(
					$"{Properties.Poker.River}: {filter.RiverActionRows.AggregateToStr(x => x.ToString(), ",")}",
					x => x.ReportHandDataFilter.ActionFilter.RiverActionRows = new List<PostflopActionRows>());

			if (filter.AllInStreet != null)
				yield return new ReportFilterCellViewModel(
					$"{Properties.Poker.AllInStreet}: {filter.AllInStreet}",
					x => x.ReportHandDataFilter.ActionFilter.AllInStreet = null);

			if (filter.LastStreet != null)
				yield return new ReportFilterCellViewModel(
					$"{Properties.Poker.LastStreet}: {filter.LastStreet}",
					x => x.ReportHandDataFilter.ActionFilter.LastStreet = null);

			// The player count is looked up in Properties.Common, unlike the facing values, which
			// use Properties.Poker; the two streets print their enum names directly.
			if (filter.PlayersCountOnFlop != null)
				yield return new ReportFilterCellViewModel(
					$"{Properties.Poker.PlayersCountOnFlop}: {PropertiesHelper<Properties.Common>.GetValue(filter.PlayersCountOnFlop.Value.ToString())}",
					x => x.ReportHandDataFilter.ActionFilter.PlayersCountOnFlop = null);
		}
		#endregion
	}
}
