/*
 * Backs a report filter dialog. It holds an editable filter view model, a baseline filter standing
 * for what the observer was last told, and a list of removable cells, one per field that differs
 * from a freshly constructed ReportFilter. Applying, closing the popup, resetting and removing a
 * cell all flow back through the baseline and FilterCells before the observer hears of a new
 * filter. Two flags keep the popup-closing setter from starting a second apply while ApplyFilter
 * or ResetFilter is already running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZenreVex.Properties;
using Microsoft.Practices.Prism;
using System.Windows.Input;
using ZenreVex.Poker;
using Common;

namespace ZenreVex.DataView
{
    using Poker = ZenreVex.Properties.Poker;
    using PopupHudEditor = ZenreVex.Properties.PopupHudEditor;

    public class ReportFilterDialogViewModel : ObservableObject
    {
        /// <summary>
        /// Receives the new ReportFilter each time the dialog settles on a changed filter.
        /// </summary>
        private readonly IReportFilterChangedObserver filterChangedObserver;

        /// <summary>
        /// Raised only inside ResetFilter, so its own popup close does not trigger ApplyFilter
        /// through the IsPopupOpened setter.
        /// </summary>
        private bool ignoreFilterChange;
        /// <summary>
        /// Raised only inside ApplyFilter, so closing the popup there does not call ApplyFilter a
        /// second time through the setter.
        /// </summary>
        private bool applyByUser;
        /// <summary>
        /// Baseline that ApplyFilter compares against; replaced after every notification so the
        /// same filter is not reported twice.
        /// </summary>
        private ReportFilter defaultFilter;
        /// <summary>
        /// Editable model bound to the dialog; ToFilterCells also reads its action filter, so it
        /// must be set before any cells are built.
        /// </summary>
        private ReportFilterViewModel reportFilter;
        private ObservableCollection<ReportFilterCellViewModel> filterCells;
        private bool isPopupOpened;

        /// <summary>
        /// Starts from the filter the report uses now (its chips shown); the observer hears of each
        /// filter the user applies.
        /// </summary>
        public ReportFilterDialogViewModel(IReportFilterChangedObserver filterChangedObserver, ReportFilter filter, bool isTourney)
        {
            this.filterChangedObserver = filterChangedObserver;
            // Baseline and editable model come from separate CloneByProto calls on the incoming
            // filter rather than sharing one instance.
            this.defaultFilter = filter.CloneByProto();
            ReportFilter = new ReportFilterViewModel(filter.CloneByProto(), null, isTourney);
            FilterCells = new ObservableCollection<ReportFilterCellViewModel>();
            // Must run after ReportFilter is assigned, since ToFilterCells dereferences
            // reportFilter for the action filter cells.
            FilterCells.AddRange(ToFilterCells(filter));
            RemoveFilterCellCommand = new RelayCommand<ReportFilterCellViewModel>(RemoveFilterCell);
        }

        public ReportFilterViewModel ReportFilter
        {
            get => reportFilter;
            set
            {
                reportFilter = value;
                RaisePropertyChanged(nameof(ReportFilter));
            }
        }

        public ObservableCollection<ReportFilterCellViewModel> FilterCells
        {
            get => filterCells;
            set
            {
                filterCells = value;
                RaisePropertyChanged(nameof(FilterCells));
            }
        }

        /// <summary>
        /// Closing the popup by any route other than the two internal ones counts as an apply.
        /// </summary>
        public bool IsPopupOpened
        {
            get => isPopupOpened;
            set
            {
                var changed = isPopupOpened != value;
                isPopupOpened = value;
                RaisePropertyChanged(nameof(IsPopupOpened));

                // Example: the user clicks away while the popup is open, so the value goes from
                // true to false with both flags false, and ApplyFilter runs. Setting false when it
                // is already false only raises the notification.
                if (changed && !value && !ignoreFilterChange && !applyByUser)
                {
                    ApplyFilter();
                }
            }
        }

        /// <summary>
        /// Each read builds a new RelayCommand instance.
        /// </summary>
        public ICommand ApplyFilterCommand => new RelayCommand(() => ApplyFilter());

        public ICommand ResetFilterCommand => new RelayCommand(() => ResetFilter());

        public RelayCommand<ReportFilterCellViewModel> RemoveFilterCellCommand { get; set; }

        /// <summary>
        /// Replaces the edited model with a fresh ReportFilter and notifies only when the baseline
        /// was not already equal to it; in that case the cells are cleared rather than rebuilt.
        /// </summary>
        private void ResetFilter()
        {
            // Set before closing the popup so the setter skips ApplyFilter; cleared at the end of
            // the method.
            ignoreFilterChange = true;
            IsPopupOpened = false;
            var cleared = new ReportFilter();

            ReportFilter.SetModel(cleared);

            if (!this.defaultFilter.Equals(cleared))
            {
                this.defaultFilter = cleared.CloneByProto();
                FilterCells.Clear();
                this.filterChangedObserver.OnReportFilterChanged(cleared);
            }

            ignoreFilterChange = false;
        }

        /// <summary>
        /// Closes the popup, then reports the edited model only when it differs from the baseline.
        /// When both report HitsAllHands, the change is ignored even though Equals is false.
        /// </summary>
        private void ApplyFilter()
        {
            // Set first so the IsPopupOpened assignment below cannot re-enter this method through
            // the setter.
            applyByUser = true;
            IsPopupOpened = false;

            var model = this.ReportFilter.GetModel();

            if (!model.Equals(this.defaultFilter) && !(model.HitsAllHands() && this.defaultFilter.HitsAllHands()))
            {
                // Cells are rebuilt and the observer notified before the baseline is replaced with
                // a clone of the reported model.
                UpdateFilterCells(model);
                this.filterChangedObserver.OnReportFilterChanged(model);
                this.defaultFilter = model.CloneByProto();
            }

            applyByUser = false;
        }

        /// <summary>
        /// Applies the cell's clear action to the editor's current model, so any edits not yet
        /// applied in the editor are reported along with the removal. The observer is always
        /// notified, with no Equals check against the baseline.
        /// </summary>
        private void RemoveFilterCell(ReportFilterCellViewModel cell)
        {
            FilterCells.Remove(cell);

            var model = this.ReportFilter.GetModel();

            cell.ClearValueAction(model);
            this.ReportFilter.SetModel(model);
            // Baseline moves to the reported model so a later ApplyFilter with no edits sees no
            // change.
            this.defaultFilter = model.CloneByProto();
            this.filterChangedObserver.OnReportFilterChanged(model);
        }

        /// <summary>
        /// Clears before adding, so the list always matches exactly one filter.
        /// </summary>
        private void UpdateFilterCells(ReportFilter filter)
        {
            FilterCells.Clear();
            FilterCells.AddRange(ToFilterCells(filter));
        }

        /// <summary>
        /// Lazy sequence. Each field is compared with a fresh ReportFilter, and every cell carries
        /// an action that puts that one field back to its fresh value, or to null or false, in
        /// whatever ReportFilter it is given. Range fields yield a cell when Overlaps with the
        /// default range at tolerance 0 returns false.
        /// </summary>
        private IEnumerable<ReportFilterCellViewModel> ToFilterCells(ReportFilter filter)
        {
            var def = new ReportFilter();
            var handFilter = filter.ReportHandDataFilter;
            var defHandFilter = def.ReportHandDataFilter;

            // Room is nullable, and Value is read only when it differs from the default.
            if (handFilter.Room != defHandFilter.Room)
                yield return new ReportFilterCellViewModel($"{Poker.Room}: {handFilter.Room.Value.FullName()}", x => x.ReportHandDataFilter.Room = defHandFilter.Room);

            if (!handFilter.FishCount.Overlaps(defHandFilter.FishCount, 0d))
                yield return new ReportFilterCellViewModel($"{Poker.FishCount}: {handFilter.FishCount.ToStringRounded()}", x => x.ReportHandDataFilter.FishCount = defHandFilter.FishCount);

            if (!handFilter.BbAmount.Overlaps(defHandFilter.BbAmount, 0d))
                yield return new ReportFilterCellViewModel($"{Poker.BigBlindSize}: {handFilter.BbAmount.ToStringRounded()}", x => x.ReportHandDataFilter.BbAmount = defHandFilter.BbAmount);

            if (!handFilter.PlayersInHand.Overlaps(defHandFilter.PlayersInHand, 0d))
                yield return new ReportFilterCellViewModel($"{Poker.PlayersInHand}: {handFilter.PlayersInHand.ToStringRounded()}", x => x.ReportHandDataFilter.PlayersInHand = defHandFilter.PlayersInHand);

            if (!handFilter.TableSize.Overlaps(defHandFilter.TableSize, 0d))
                yield return new ReportFilterCellViewModel($"{Poker.TableSize}: {handFilter.TableSize.ToStringRounded()}", x => x.ReportHandDataFilter.TableSize = defHandFilter.TableSize);

            if (!handFilter.InitialStacksize.Overlaps(defHandFilter.InitialStacksize, 0d))
                yield return new ReportFilterCellViewModel($"{PopupHudEditor.InitialStacksize}: {handFilter.InitialStacksize.ToStringRounded()}", x => x.ReportHandDataFilter.InitialStacksize = defHandFilter.InitialStacksize);

            // Any set value yields a cell, and removing it sets the field back to null rather than
            // to a default instance's value.
            if (handFilter.DistanceToFish.HasValue)
                yield return new ReportFilterCellViewModel($"{Poker.DistanceToFish}: {handFilter.DistanceToFish}", x => x.ReportHandDataFilter.DistanceToFish = null);

            if (!handFilter.MaxFishVpip.Overlaps(defHandFilter.MaxFishVpip, 0d))
                yield return new ReportFilterCellViewModel($"{Poker.FishVpip}: {handFilter.MaxFishVpip.ToStringRounded()}", x => x.ReportHandDataFilter.MaxFishVpip = defHandFilter.MaxFishVpip);

            if (!handFilter.CurrentSessionLengthMinutes.Overlaps(defHandFilter.CurrentSessionLengthMinutes, 0d))
                yield return new ReportFilterCellViewModel($"{Poker.CurrentSessionLengthMinutes}: {handFilter.CurrentSessionLengthMinutes.ToStringRounded()}", x => x.ReportHandDataFilter.CurrentSessionLengthMinutes = defHandFilter.CurrentSessionLengthMinutes);

            // Each true flag from here on yields a label-only cell, and removing it sets the flag
            // to false.
            if (handFilter.IsZoom)
                yield return new ReportFilterCellViewModel(Poker.IsZoom, x => x.ReportHandDataFilter.IsZoom = false);

            if (handFilter.IsCap)
                yield return new ReportFilterCellViewModel(Poker.IsCap, x => x.ReportHandDataFilter.IsCap = false);

            if (handFilter.IsLimit)
                yield return new ReportFilterCellViewModel(Poker.IsLimit, x => x.ReportHandDataFilter.IsLimit = false);

            if (handFilter.IsPotLimit)
                yield return new ReportFilterCellViewModel(Poker.IsPotLimit, x => x.ReportHandDataFilter.IsPotLimit = false);

            if (handFilter.IsNoLimit)
                yield return new ReportFilterCellViewModel(Poker.IsNoLimit, x => x.ReportHandDataFilter.IsNoLimit = false);

            if (handFilter.IsHoldem)
                yield return new ReportFilterCellViewModel(Poker.IsHoldem, x => x.ReportHandDataFilter.IsHoldem = false);

            if (handFilter.IsOmaha)
                yield return new ReportFilterCellViewModel(Poker.IsOmaha, x => x.ReportHandDataFilter.IsOmaha = false);

            // Rebuys live on the top-level filter, not the hand data filter, and use the filter's
            // own IsRebuysRangeDefault test.
            if (!filter.IsRebuysRangeDefault)
                yield return new ReportFilterCellViewModel($"{Poker.Rebuys}: {filter.RebuysRange.ToStringRounded()}", x => x.RebuysRange = def.RebuysRange);

            // Like DistanceToFish, any set value counts, and removal sets it to null.
            if (handFilter.WentToShowdown.HasValue)
                yield return new ReportFilterCellViewModel($"{Poker.WentToShowdown}: {handFilter.WentToShowdown.Value}", x => x.ReportHandDataFilter.WentToShowdown = null);

            if (handFilter.SomeonePostedBlindsOutOfQueue)
                yield return new ReportFilterCellViewModel(Poker.BlindPostersOutOfQueue, x => x.ReportHandDataFilter.SomeonePostedBlindsOutOfQueue = false);

            if (handFilter.WonHand)
                yield return new ReportFilterCellViewModel(Poker.WonHand, x => x.ReportHandDataFilter.WonHand = false);

            if (handFilter.IsInPositionFlop)
                yield return new ReportFilterCellViewModel(Poker.IsInPositionFlop, x => x.ReportHandDataFilter.IsInPositionFlop = false);

            if (handFilter.IsOutOfPositionFlop)
                yield return new ReportFilterCellViewModel(Poker.IsOutOfPositionOnFlop, x => x.ReportHandDataFilter.IsOutOfPositionFlop = false);

            // Position sets are compared with != against the default and labelled with
            // GetDescription.
            if (handFilter.PlayerPositions != defHandFilter.PlayerPositions)
                yield return new ReportFilterCellViewModel($"{Poker.Positions}: {handFilter.PlayerPositions.GetDescription()}", x => x.ReportHandDataFilter.PlayerPositions = defHandFilter.PlayerPositions);

            if (handFilter.PositionsOfFirstRaiser != defHandFilter.PositionsOfFirstRaiser)
                yield return new ReportFilterCellViewModel($"{Poker.FirstRaiserPositionLower}: {handFilter.PositionsOfFirstRaiser.GetDescription()}", x => x.ReportHandDataFilter.PositionsOfFirstRaiser = defHandFilter.PositionsOfFirstRaiser);

            // Action filter cells come from the editor's ActionFilter view model, given the action
            // filter of the filter passed in.
            foreach (var vp in this.reportFilter.ReportHandDataFilter.ActionFilter.ToFilterCells(filter.ReportHandDataFilter.ActionFilter))
                yield return vp;

            // Tournament fields follow the same pattern against the fresh filter's
            // TournamentInfoFilter.
            var tournamentInfoFilter = filter.TournamentInfoFilter;
            var defTrnyFilter = def.TournamentInfoFilter;

            if (!tournamentInfoFilter.BuyIn.Overlaps(defTrnyFilter.BuyIn, 0d))
                yield return new ReportFilterCellViewModel($"{Poker.BuyIn}: {tournamentInfoFilter.BuyIn.ToStringRounded()}", x => x.TournamentInfoFilter.BuyIn = defTrnyFilter.BuyIn);

            // Separate from the hand filter's Room, so both can produce a Room cell.
            if (tournamentInfoFilter.Room != defTrnyFilter.Room)
                yield return new ReportFilterCellViewModel($"{Poker.Room}: {tournamentInfoFilter.Room.Value.FullName()}", x => x.TournamentInfoFilter.Room = defTrnyFilter.Room);

            if (!tournamentInfoFilter.InitialStacksizeInBb.Overlaps(defTrnyFilter.InitialStacksizeInBb, 0d))
                yield return new ReportFilterCellViewModel($"{Poker.InitialTrnyStacksizeInBb}: {tournamentInfoFilter.InitialStacksizeInBb.ToStringRounded()}", x => x.TournamentInfoFilter.InitialStacksizeInBb = defTrnyFilter.InitialStacksizeInBb);

            if (!tournamentInfoFilter.TotalPlayers.Overlaps(defTrnyFilter.TotalPlayers, 0d))
                yield return new ReportFilterCellViewModel($"{Poker.TotalPlayerInTrny}: {tournamentInfoFilter.TotalPlayers.ToStringRounded()}", x => x.TournamentInfoFilter.TotalPlayers = defTrnyFilter.TotalPlayers);

            if (!tournamentInfoFilter.TableSize.Overlaps(defTrnyFilter.TableSize, 0d))
                yield return new ReportFilterCellViewModel($"{Poker.TableSize}: {tournamentInfoFilter.TableSize.ToStringRounded()}", x => x.TournamentInfoFilter.TableSize = defTrnyFilter.TableSize);
            
            // Last cell; removing it sets HasBounty to false.
            if (tournamentInfoFilter.HasBounty)
                yield return new ReportFilterCellViewModel(Poker.HasBounty, x => x.TournamentInfoFilter.HasBounty = false);
        }
    }
}
