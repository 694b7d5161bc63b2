/*
 * Edits one action condition of a filter by copying an ActionInFilter model into bindable
 * properties and writing them back. SetModel reads the model's Pars: each flag comes from whether
 * its key is present, each range from a left/right key pair with a fallback to a default Range,
 * and each BB/M unit switch from whether either M key exists. GetModel does the reverse, clearing
 * Pars and adding only the flags that are set and the range ends that differ from their defaults.
 * Changes to ranges, positions and stat ranges all lead to UpdateIsDefault, which rebuilds the
 * model and refreshes IsDefault, except while the init flag is set during loading.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;
using Common;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Wraps one ActionInFilter for the filter editor and takes part in selection through
    /// ISelectable; selecting or deselecting it is published as an event rather than handled here.
    /// </summary>
    public class ActionInFilterViewModel : ViewModelBase<ActionInFilter>, ISelectable
    {
        /// <summary>
        /// All loading is left to the base constructor; with setModel true it is expected to route
        /// the model through SetModel below.
        /// </summary>
        public ActionInFilterViewModel(ActionInFilter model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// Loads every editable property from the model; the order matters only in that init
        /// brackets the whole load and UpdateIsDefault runs once at the end.
        /// </summary>
        public override void SetModel(ActionInFilter model)
        {
            // While init is true UpdateIsDefault returns at once, so no notification raised during
            // loading makes it call GetModel on a half-filled view model.
            init = true;
            // The editor's action type is derived from both the model's Type and IsPlayersAction;
            // GetModel maps it back with GetActionType.
            FilterActionType = FilterActionTypesHelper.GetType(model.Type, model.IsPlayersAction);
            IsHerosAction = model.IsPlayersAction;
            // A fresh positions view model is built on each load and subscribed to just below, so
            // changes to positions count toward IsDefault.
            Positions = new PositionsDialogViewModel(model.Positions);

            Positions.PropertyChanged += Positions_PropertyChanged;
            // The list view model wraps the model's stat ranges and builds one
            // FilterStatRangeViewModel per item through the given factory.
            StatRanges = new ListViewModel<FilterStatRange, FilterStatRangeViewModel>(model.StatRanges, null,
                                                x => new FilterStatRangeViewModel(x, true, null));
            IsStatRangesAppliedToLeftVillains = model.IsStatRangesAppliedToLeftVillains;
            PlayerId = model.PlayerId;
            // Offers exactly six choices, 0 through 5, for PlayerId.
            AvailablePlayerIds = new List<int> { 0, 1, 2, 3, 4, 5 };

            // Boolean conditions are stored as keys in Pars; only their presence is checked here,
            // never the stored value.
            IsFirstNonFoldActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstNonFoldActionOnStreet);
            IsLastNonFoldActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsLastNonFoldActionOnStreet);
            IsFirstPlayersActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstPlayersActionOnStreet);
            IsLastPlayersActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsLastPlayersActionOnStreet);

            IsInPositionToEveryone = model.Pars.ContainsKey(ActionParameters.IsInPositionToEveryone);
            IsOutOfPositionToEveryone = model.Pars.ContainsKey(ActionParameters.IsOutOfPositionToEveryone);

            // Chooses the unit from the keys actually saved: if Pars holds AmountInMLeft = 10, M
            // mode is on and BetSizeRange becomes left 10 with the right end taken from the
            // default range; with neither M key the editor falls back to BB.
            IsBetSizeInM = model.Pars.ContainsKey(ActionParameters.AmountInMLeft) || model.Pars.ContainsKey(ActionParameters.AmountInMRight);
            // The BB and M flags are separate properties; only this load keeps them opposite, and
            // their setters do not enforce it.
            IsBetSizeInBB = IsBetSizeInM == false;
            if (IsBetSizeInBB)
                BetSizeRange = GetRangeForParameters(model, ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
            else BetSizeRange = GetRangeForParameters(model, ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);

            IsEffStacksizeInM = model.Pars.ContainsKey(ActionParameters.EffStacksizeInMLeft) || model.Pars.ContainsKey(ActionParameters.EffStacksizeInMRight);
            IsEffStacksizeInBB = IsEffStacksizeInM == false;
            if (IsEffStacksizeInBB)
                EffStacksizeRange = GetRangeForParameters(model, ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
            else EffStacksizeRange = GetRangeForParameters(model, ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);

            // These ratio ranges have no unit switch, so each reads one fixed key pair.
            EffStacksizeToPotRange = GetRangeForParameters(model, ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);
            EffStacksizeToPrevVillActionRange = GetRangeForParameters(model, ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
            EffStacksizeToInitialPotRange = GetRangeForParameters(model, ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);

            IsEffStacksizeAmongVpipedInM = model.Pars.ContainsKey(ActionParameters.EffStacksizeAmongVpipedInMLeft) || model.Pars.ContainsKey(ActionParameters.EffStacksizeAmongVpipedInMRight);
            IsEffStacksizeAmongVpipedInBB = IsEffStacksizeAmongVpipedInM == false;
            if (IsEffStacksizeAmongVpipedInBB)
                EffStacksizeAmonthVpipedRange = GetRangeForParameters(model, ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight);
            else EffStacksizeAmonthVpipedRange = GetRangeForParameters(model, ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight);

            BetSizeToPotRange = GetRangeForParameters(model, ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            BetSizeToInitialPotOnStreetRange = GetRangeForParameters(model, ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            // This ratio gets its own default of 0.0 to 1.0 instead of the shared zero-to-infinity
            // default, and that default also decides which ends GetModel writes back.
            BetSizeToEffStackRange = GetRangeForParameters(model, ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight,
                new Range(0.0, 1.0));
            // Set after creation because GetRangeForParameters has no parameter for it; it keeps
            // the right end of this range from being switched to infinity.
            BetSizeToEffStackRange.IsRightInfinityPossible = false;
            BetSizeToPrevVillActionRange = GetRangeForParameters(model, ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);

            StacksizeToInitialPotRange = GetRangeForParameters(model, ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);

            IsStacksizeInM = model.Pars.ContainsKey(ActionParameters.StacksizeInMLeft) || model.Pars.ContainsKey(ActionParameters.StacksizeInMRight);
            IsStacksizeInBB = IsStacksizeInM == false;
            if (IsStacksizeInBB)
                StacksizeRange = GetRangeForParameters(model, ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
            else StacksizeRange = GetRangeForParameters(model, ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);

            // OnlyAllin and ExcludeAllIn are read independently; nothing here stops both from
            // being set.
            OnlyAllin = model.Pars.ContainsKey(ActionParameters.OnlyAllin);
            ExcludeAllIn = model.Pars.ContainsKey(ActionParameters.ExcludeAllin);
            IsReg = model.Pars.ContainsKey(ActionParameters.IsReg);
            IsFish = model.Pars.ContainsKey(ActionParameters.IsFish);
            IsFishOrAtLeastOneRegLeft = model.Pars.ContainsKey(ActionParameters.IsFishOrAtLeast2RegsLeft);
            IsHero = model.Pars.ContainsKey(ActionParameters.IsHeroByNickname);
            IsHeroInHand = model.Pars.ContainsKey(ActionParameters.IsHeroLeftInHand);
            IsNotHero = model.Pars.ContainsKey(ActionParameters.IsNotHeroByNickname);

            PotBeforeActionRange = GetRangeForParameters(model, ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight);

            // Subscribed only after the list is built, so filling it during loading raises nothing
            // here.
            StatRanges.Items.CollectionChanged += StatRanges_CollectionChanged;

            // Loading is over, so later changes may recompute IsDefault again.
            init = false;

            // Computes IsDefault once for the loaded state, since the guarded notifications above
            // did not.
            UpdateIsDefault();
        }

        /// <summary>
        /// Writes the editor state into the given model and returns that same instance.
        /// </summary>
        public override ActionInFilter GetModel(ActionInFilter model)
        {
            // Maps the editor's action type back to the model's Type, the reverse of
            // FilterActionTypesHelper.GetType used in SetModel.
            model.Type = FilterActionTypesHelper.GetActionType(FilterActionType);
            model.IsPlayersAction = IsHerosAction;
            // Positions and stat ranges are rebuilt from their own view models rather than copied
            // field by field.
            model.Positions = Positions.GetModel();

            model.StatRanges = StatRanges.GetModel();
            model.IsStatRangesAppliedToLeftVillains = IsStatRangesAppliedToLeftVillains;

            model.PlayerId = PlayerId;

            // Pars is rebuilt from scratch, so a flag turned off or a range reset to its default
            // drops its key instead of keeping an old value.
            model.Pars.Clear();

            // Each flag that is on adds its key with value 1.0; flags that are off add nothing,
            // matching the ContainsKey checks in SetModel.
            AppendParamsFromBoolean(IsFirstNonFoldActionOnStreet, ActionParameters.IsFirstNonFoldActionOnStreet);
            AppendParamsFromBoolean(IsLastNonFoldActionOnStreet, ActionParameters.IsLastNonFoldActionOnStreet);
            AppendParamsFromBoolean(IsFirstPlayersActionOnStreet, ActionParameters.IsFirstPlayersActionOnStreet);
            AppendParamsFromBoolean(IsLastPlayersActionOnStreet, ActionParameters.IsLastPlayersActionOnStreet);
            AppendParamsFromBoolean(IsInPositionToEveryone, ActionParameters.IsInPositionToEveryone);
            AppendParamsFromBoolean(IsOutOfPositionToEveryone, ActionParameters.IsOutOfPositionToEveryone);

            // Only the BB flag picks the key pair; the same BetSizeRange is written under either
            // the BB keys or the M keys, never both.
            if (IsBetSizeInBB)
                AppendParamsFromRange(BetSizeRange, ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
            else AppendParamsFromRange(BetSizeRange, ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);

            if (IsEffStacksizeInBB)
                AppendParamsFromRange(EffStacksizeRange, ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
            else AppendParamsFromRange(EffStacksizeRange, ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);

            if (IsEffStacksizeAmongVpipedInBB)
                AppendParamsFromRange(EffStacksizeAmonthVpipedRange, ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight);
            else AppendParamsFromRange(EffStacksizeAmonthVpipedRange, ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight);

            // Ranges with no unit switch always use their single key pair.
            AppendParamsFromRange(EffStacksizeToPotRange, ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);
            AppendParamsFromRange(EffStacksizeToPrevVillActionRange, ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
            AppendParamsFromRange(EffStacksizeToInitialPotRange, ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);

            AppendParamsFromRange(BetSizeToPotRange, ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            // Only ends that differ from this range's 0.0 to 1.0 default are written, so for
            // example a left end of 0.5 with the right end left at 1.0 stores just
            // BetSizeToEffStackLeft = 0.5.
            AppendParamsFromRange(BetSizeToEffStackRange, ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight);
            AppendParamsFromRange(BetSizeToInitialPotOnStreetRange, ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            AppendParamsFromRange(BetSizeToPrevVillActionRange, ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);

            if (IsStacksizeInBB)
                AppendParamsFromRange(StacksizeRange, ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
            else AppendParamsFromRange(StacksizeRange, ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);
            AppendParamsFromRange(StacksizeToInitialPotRange, ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);

            // Flags are written in a different order than they are read in SetModel; the order
            // does not matter because each one is a separate key.
            AppendParamsFromBoolean(OnlyAllin, ActionParameters.OnlyAllin);

            AppendParamsFromBoolean(ExcludeAllIn, ActionParameters.ExcludeAllin);
            AppendParamsFromBoolean(IsFish, ActionParameters.IsFish);
            AppendParamsFromBoolean(IsReg, ActionParameters.IsReg);

            AppendParamsFromBoolean(IsFishOrAtLeastOneRegLeft, ActionParameters.IsFishOrAtLeast2RegsLeft);
            AppendParamsFromBoolean(IsHero, ActionParameters.IsHeroByNickname);
            AppendParamsFromBoolean(IsNotHero, ActionParameters.IsNotHeroByNickname);
            AppendParamsFromBoolean(IsHeroInHand, ActionParameters.IsHeroLeftInHand);

            // A range at its default writes no keys, and when it is reloaded SetModel falls back
            // to the same default, so the round trip does not change it.
            AppendParamsFromRange(PotBeforeActionRange, ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight);

            // The returned model is the argument, now filled; the helper methods wrote into
            // Model.Pars.
            return model;
        }

        /// <summary>
        /// Adds a key only for each end of the range that is not almost equal to its default; an
        /// untouched range adds nothing. For the switchable ranges this also means the M choice
        /// survives a reload only if at least one end differs from the default.
        /// </summary>
        private void AppendParamsFromRange(RangeViewModel rangeViewModel, ActionParameters left, ActionParameters right)
        {
            // A tolerant comparison, so small floating-point drift left by the editor does not
            // turn a default end into a saved parameter.
            if (rangeViewModel.Left.IsAlmostEqual(rangeViewModel.DefaultValue.Left) == false)
                Model.Pars.Add(left, rangeViewModel.Left);

            if (rangeViewModel.Right.IsAlmostEqual(rangeViewModel.DefaultValue.Right) == false)
                Model.Pars.Add(right, rangeViewModel.Right);
        }

        /// <summary>
        /// Stores a flag as its key with value 1.0 when it is on; when it is off the key is simply
        /// left out.
        /// </summary>
        private void AppendParamsFromBoolean(bool val, ActionParameters name)
        {
            if (val) Model.Pars.Add(name, 1.0);
        }

        //Тип действия
        public FilterActionTypes FilterActionType { get; set; }
        //Применить к действиям Героя
        public bool IsHerosAction { get; set; }
        //Выделен ли action в UI
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // The change is measured before the field is overwritten, so an event is published
                // only on a real transition.
                bool isChanged = isSelected != value;
                isSelected = value;
                // PropertyChanged is raised even when the value did not change; only the
                // event-aggregator messages below are limited to real changes.
                RaisePropertyChanged("IsSelected");

                // Publishes this instance through the shared event aggregator so other parts can
                // react: selection sends ActionInFilterSelected, deselection sends
                // ActionInFilterUnselected.
                if (isChanged && value == true) global::Common.Workflow.EventAggregator.GetEvent<ActionInFilterSelected>().Publish(this);
                if (isChanged && value == false) global::Common.Workflow.EventAggregator.GetEvent<ActionInFilterUnselected>().Publish(this);
            }
        }
        /// <summary>
        /// True when the rebuilt model reports IsDefault; kept current by UpdateIsDefault rather
        /// than by the editable properties themselves.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return isDefault;
            }

            set
            {
                // The setter raises PropertyChanged every time, which is why UpdateIsDefault
                // compares values before assigning.
                isDefault = value;
                RaisePropertyChanged("IsDefault");
            }
        }

        /// <summary>
        /// Replaced in SetModel; the handler that tracks IsDefault is attached in SetModel, not in
        /// this setter, so assigning another instance here does not subscribe it.
        /// </summary>
        public PositionsDialogViewModel Positions
        {
            get { return positions; }
            set
            {
                positions = value;
                RaisePropertyChanged("Positions");
            }
        }
        public bool IsStatRangesAppliedToLeftVillains
        {
            get { return isStatRangesAppliedToLeftVillains; }
            set
            {
                isStatRangesAppliedToLeftVillains = value;
                RaisePropertyChanged("IsStatRangesAppliedToLeftVillains");
            }
        }
        /// <summary>
        /// The CollectionChanged handler is attached to Items in SetModel, not here, so assigning
        /// another list through this setter leaves it untracked.
        /// </summary>
        public ListViewModel<FilterStatRange, FilterStatRangeViewModel> StatRanges
        {
            get { return statRanges; }
            set
            {
                statRanges = value;
                RaisePropertyChanged("StatRanges");
            }
        }
        public bool IsFirstNonFoldActionOnStreet
        {
            get { return isFirstNonFoldActionOnStreet; }
            set
            {
                isFirstNonFoldActionOnStreet = value;
                RaisePropertyChanged("IsFirstNonFoldActionOnStreet");
            }
        }
        public bool IsLastNonFoldActionOnStreet
        {
            get { return isLastNonFoldActionOnStreet; }
            set
            {
                isLastNonFoldActionOnStreet = value;
                RaisePropertyChanged("IsLastNonFoldActionOnStreet");
            }
        }
        public bool IsFirstPlayersActionOnStreet
        {
            get { return isFirstPlayersActionOnStreet; }
            set
            {
                isFirstPlayersActionOnStreet = value;
                RaisePropertyChanged("IsFirstPlayersActionOnStreet");
            }
        }
        public bool IsLastPlayersActionOnStreet
        {
            get { return isLastPlayersActionOnStreet; }
            set
            {
                isLastPlayersActionOnStreet = value;
                RaisePropertyChanged("IsLastPlayersActionOnStreet");
            }
        }
        public bool IsInPositionToEveryone
        {
            get { return isInPositionToEveryone; }
            set
            {
                isInPositionToEveryone = value;
                RaisePropertyChanged("IsInPositionToEveryone");
            }
        }
        public bool IsOutOfPositionToEveryone
        {
            get { return isOutOfPositionToEveryone; }
            set
            {
                isOutOfPositionToEveryone = value;
                RaisePropertyChanged("IsOutOfPositionToEveryone");
            }
        }


        /// <summary>
        /// When true, GetModel writes BetSizeRange under the BB keys; when false, under the M keys,
        /// whatever IsBetSizeInM says.
        /// </summary>
        public bool IsBetSizeInBB
        {
            get { return isBetSizeInBB; }
            set
            {
                isBetSizeInBB = value;
                RaisePropertyChanged("IsBetSizeInBB");
            }
        }
        /// <summary>
        /// Set by SetModel as the opposite of IsBetSizeInBB, but GetModel does not read it.
        /// </summary>
        public bool IsBetSizeInM
        {
            get { return isBetSizeInM; }
            set
            {
                isBetSizeInM = value;
                RaisePropertyChanged("IsBetSizeInM");
            }
        }
        /// <summary>
        /// Holds the bet size in whichever unit the BB/M flags select; its numbers are not
        /// converted when the unit changes.
        /// </summary>
        public RangeViewModel BetSizeRange
        {
            get { return betSizeRange; }
            set
            {
                betSizeRange = value;
                RaisePropertyChanged("BetSizeRange");
            }
        }
        public RangeViewModel BetSizeToPotRange
        {
            get { return betSizeToPotRange; }
            set
            {
                betSizeToPotRange = value;
                RaisePropertyChanged("BetSizeToPotRange");
            }
        }
        public RangeViewModel BetSizeToInitialPotOnStreetRange
        {
            get { return betSizeToInitialPotOnStreetRange; }
            set
            {
                betSizeToInitialPotOnStreetRange = value;
                RaisePropertyChanged("BetSizeToInitialPotOnStreetRange");
            }
        }
        public RangeViewModel BetSizeToPrevVillActionRange
        {
            get { return betSizeToPrevVillActionRange; }
            set
            {
                betSizeToPrevVillActionRange = value;
                RaisePropertyChanged("BetSizeToPrevVillActionRange");
            }
        }
        /// <summary>
        /// Has its own default of 0.0 to 1.0 and cannot reach infinity on the right, unlike the
        /// other ratio ranges.
        /// </summary>
        public RangeViewModel BetSizeToEffStackRange
        {
            get { return betSizeToEffStackRange; }
            set
            {
                betSizeToEffStackRange = value;
                RaisePropertyChanged("BetSizeToEffStackRange");
            }
        }

        public bool ExcludeAllIn
        {
            get { return excludeAllIn; }
            set
            {
                excludeAllIn = value;
                RaisePropertyChanged("ExcludeAllIn");
            }
        }
        public bool OnlyAllin
        {
            get { return onlyAllin; }
            set
            {
                onlyAllin = value;
                RaisePropertyChanged("OnlyAllin");
            }
        }
        public bool IsHero
        {
            get { return isHero; }
            set
            {
                isHero = value;
                RaisePropertyChanged("IsHero");
            }
        }
        public bool IsNotHero
        {
            get { return isNotHero; }
            set
            {
                isNotHero = value;
                RaisePropertyChanged("IsNotHero");
            }
        }
        public bool IsHeroInHand
        {
            get { return isHeroInHand; }
            set
            {
                isHeroInHand = value;
                RaisePropertyChanged("IsHeroInHand");
            }
        }
        public bool IsReg
        {
            get { return isReg; }
            set
            {
                isReg = value;
                RaisePropertyChanged("IsReg");
            }
        }
        public bool IsFish
        {
            get { return isFish; }
            set
            {
                isFish = value;
                RaisePropertyChanged("IsFish");
            }
        }
        public bool IsFishOrAtLeastOneRegLeft
        {
            get { return isFishOrAtLeastOneRegLeft; }
            set
            {
                isFishOrAtLeastOneRegLeft = value;
                RaisePropertyChanged("IsFishOrAtLeastOneRegLeft");
            }
        }

        public RangeViewModel PotBeforeActionRange
        {
            get { return potBeforeActionRange; }
            set
            {
                potBeforeActionRange = value;
                RaisePropertyChanged("PotBeforeActionRange");
            }
        }

        /// <summary>
        /// Copied straight to and from the model, with no check against AvailablePlayerIds.
        /// </summary>
        public int PlayerId
        {
            get { return playerId; }
            set
            {
                playerId = value;
                RaisePropertyChanged("PlayerId");
            }
        }

        /// <summary>
        /// Filled with 0 through 5 on each SetModel.
        /// </summary>
        public List<int> AvailablePlayerIds { get; set; }

        /// <summary>
        /// Builds a range view model from two Pars keys, using initRange both for missing ends and
        /// as the default that AppendParamsFromRange compares against.
        /// </summary>
        private RangeViewModel GetRangeForParameters(ActionInFilter model, ActionParameters left, ActionParameters right,
            Range initRange = null)
        {
            double _left, _right;

            // Without an explicit default, every range shares Range.ZeroToInfInstance as both its
            // fallback and its default value.
            if (initRange == null) initRange = Range.ZeroToInfInstance;
            // A missing key takes the default end, so with neither key present the range equals
            // its default and will write nothing back.
            if (!model.Pars.TryGetValue(left, out _left)) _left = initRange.Left;
            if (!model.Pars.TryGetValue(right, out _right)) _right = initRange.Right;

            // The Range is passed together with its default so the view model can later tell
            // whether each end has been changed.
            var result = new RangeViewModel(new Range(_left, _right), initRange);
            // Each range reports its edits here so IsDefault follows the user's changes; the
            // handler has no effect while init is set.
            result.PropertyChanged += Rnv_PropertyChanged;

            return result;
        }

        /// <summary>
        /// When true, GetModel writes StacksizeRange under the BB keys, otherwise under the M keys.
        /// </summary>
        public bool IsStacksizeInBB
        {
            get { return isStacksizeInBB; }
            set
            {
                isStacksizeInBB = value;
                RaisePropertyChanged("IsStacksizeInBB");
            }
        }
        public bool IsStacksizeInM
        {
            get { return isStacksizeInM; }
            set
            {
                isStacksizeInM = value;
                RaisePropertyChanged("IsStacksizeInM");
            }
        }
        public RangeViewModel StacksizeRange
        {
            get { return stacksizeRange; }
            set
            {
                stacksizeRange = value;
                RaisePropertyChanged("StacksizeRange");
            }
        }
        public RangeViewModel StacksizeToInitialPotRange
        {
            get { return stacksizeToInitialPotRange; }
            set
            {
                stacksizeToInitialPotRange = value;
                RaisePropertyChanged("StacksizeToInitialPotRange");
            }
        }

        /// <summary>
        /// Decides whether EffStacksizeRange is saved under the BB or the M key pair.
        /// </summary>
        public bool IsEffStacksizeInBB
        {
            get { return isEffStacksizeInBB; }
            set
            {
                isEffStacksizeInBB = value;
                RaisePropertyChanged("IsEffStacksizeInBB");
            }
        }
        public bool IsEffStacksizeInM
        {
            get { return isEffStacksizeInM; }
            set
            {
                isEffStacksizeInM = value;
                RaisePropertyChanged("IsEffStacksizeInM");
            }
        }
        public RangeViewModel EffStacksizeRange
        {
            get { return effStacksizeRange; }
            set
            {
                effStacksizeRange = value;
                RaisePropertyChanged("EffStacksizeRange");
            }
        }
        
        /// <summary>
        /// Decides whether EffStacksizeAmonthVpipedRange is saved under the BB or the M key pair.
        /// </summary>
        public bool IsEffStacksizeAmongVpipedInBB
        {
            get { return isEffStacksizeAmongVpipedInBB; }
            set
            {
                isEffStacksizeAmongVpipedInBB = value;
                RaisePropertyChanged("IsEffStacksizeAmongVpipedInBB");
            }
        }
        public bool IsEffStacksizeAmongVpipedInM
        {
            get { return isEffStacksizeAmongVpipedInM; }
            set
            {
                isEffStacksizeAmongVpipedInM = value;
                RaisePropertyChanged("IsEffStacksizeAmongVpipedInM");
            }
        }
        public RangeViewModel EffStacksizeAmonthVpipedRange
        {
            get { return effStacksizeAmonthVpipedRange; }
            set
            {
                effStacksizeAmonthVpipedRange = value;
                RaisePropertyChanged("EffStacksizeAmonthVpipedRange");
            }
        }

        public RangeViewModel EffStacksizeToPotRange
        {
            get { return effStacksizeToPotRange; }
            set
            {
                effStacksizeToPotRange = value;
                RaisePropertyChanged("EffStacksizeToPotRange");
            }
        }
        public RangeViewModel EffStacksizeToPrevVillActionRange
        {
            get { return effStacksizeToPrevVillActionRange; }
            set
            {
                effStacksizeToPrevVillActionRange = value;
                RaisePropertyChanged("EffStacksizeToPrevVillActionRange");
            }
        }
        public RangeViewModel EffStacksizeToInitialPotRange
        {
            get { return effStacksizeToInitialPotRange; }
            set
            {
                effStacksizeToInitialPotRange = value;
                RaisePropertyChanged("EffStacksizeToInitialPotRange");
            }
        }

        /// <summary>
        /// True only while SetModel runs; UpdateIsDefault checks it to skip work during loading.
        /// </summary>
        private bool init;
        private bool isSelected;
        private bool isDefault;
        private PositionsDialogViewModel positions;
        private bool isStatRangesAppliedToLeftVillains;
        private ListViewModel<FilterStatRange, FilterStatRangeViewModel> statRanges;
        private bool isFirstNonFoldActionOnStreet;
        private bool isLastNonFoldActionOnStreet;
        private bool isFirstPlayersActionOnStreet;
        private bool isLastPlayersActionOnStreet;
        private bool isInPositionToEveryone;
        private bool isOutOfPositionToEveryone;
        private bool isStacksizeInBB;
        private bool isStacksizeInM;
        private RangeViewModel stacksizeRange;
        private RangeViewModel stacksizeToInitialPotRange;
        private bool isEffStacksizeInBB;
        private bool isEffStacksizeInM;
        private RangeViewModel effStacksizeRange;
        private bool isEffStacksizeAmongVpipedInBB;
        private bool isEffStacksizeAmongVpipedInM;
        private RangeViewModel effStacksizeAmonthVpipedRange;
        private RangeViewModel effStacksizeToPotRange;
        private RangeViewModel effStacksizeToPrevVillActionRange;
        private RangeViewModel effStacksizeToInitialPotRange;
        private bool isBetSizeInBB;
        private bool isBetSizeInM;
        private RangeViewModel betSizeRange;
        private RangeViewModel betSizeToPotRange;
        private RangeViewModel betSizeToInitialPotOnStreetRange;
        private RangeViewModel betSizeToPrevVillActionRange;
        private RangeViewModel betSizeToEffStackRange;
        private bool excludeAllIn;
        private bool onlyAllin;
        private bool isHero;
        private bool isNotHero;
        private bool isHeroInHand;
        private bool isReg;
        private bool isFish;
        private bool isFishOrAtLeastOneRegLeft;
        private RangeViewModel potBeforeActionRange;
        private int playerId;

        /// <summary>
        /// Recomputes IsDefault by building the model from the current state and asking it; because
        /// the helper methods write into Model.Pars, each call also refreshes those parameters.
        /// </summary>
        public void UpdateIsDefault()
        {
            // Skips the recomputation while SetModel is still filling properties.
            if (init == false)
            {
                bool newIsDefault = GetModel().IsDefault();
                // Avoids assigning an unchanged value, since the IsDefault setter would raise
                // PropertyChanged anyway.
                if (newIsDefault == IsDefault) return;
                IsDefault = newIsDefault;
            }
        }

        /// <summary>
        /// Any property change on any range view model, whichever property it is, triggers a full
        /// recomputation.
        /// </summary>
        private void Rnv_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateIsDefault();
        }

        /// <summary>
        /// Any change reported by the positions view model counts, with no filter on the property
        /// name.
        /// </summary>
        private void Positions_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateIsDefault();
        }

        /// <summary>
        /// Adding or removing stat ranges changes the model, so IsDefault is recomputed.
        /// </summary>
        private void StatRanges_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateIsDefault();
        }

    }
}
