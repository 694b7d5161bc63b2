/*
 * Wraps a StreetDetails model for one street as two range view models, an initial players count
 * range bounded from 2 to 10 and an initial pot range from zero to infinity. It tracks whether
 * both ranges still equal those of a freshly constructed StreetDetails. SetModel builds the range
 * view models and subscribes to their property changes, and each change reruns UpdateIsDefault.
 * GetModel copies the ranges back into a model supplied by the caller. When constructed with
 * setModel false, SetModel must be called before UpdateIsDefault or GetModel, since both read the
 * ranges.
 */
using System;
using Common;
using ZenreVex.Model;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    public class StreetDetailsViewModel : ViewModelBase<StreetDetails>
    {
        private Streets street;
        private RangeViewModel initialPlayersCountRange;
        private RangeViewModel initialPotRange;
        private bool isDefault;

        /// <summary>
        /// Starts with an empty delegate so it can be invoked without a null check when nothing has
        /// subscribed.
        /// </summary>
        public event Action IsDefaultChanged = delegate { };

        /// <summary>
        /// With setModel true, IsDefault is computed here, so a change raised during construction
        /// reaches only the empty delegate, because no outside handler can have subscribed yet.
        /// </summary>
        public StreetDetailsViewModel(StreetDetails model, Streets street, bool setModel = true, object parent = null)
            : base(model, false, parent)
        {
            Street = street;
            if (setModel)
            {
                SetModel(model);
                UpdateIsDefault();
            }
        }

        public override void SetModel(StreetDetails model)
        {
            InitialPlayersCountRange = new RangeViewModel(model.InitialPlayersCountRange, new Range(2, 10));
            // Switching off right infinity keeps the players count range closed at the top, within
            // 2 to 10.
            InitialPlayersCountRange.IsRightInfinityPossible = false;
            InitialPotRange = new RangeViewModel(model.InitialPotRange, Range.ZeroToInf);
            // One handler serves both ranges, so a change in either rechecks IsDefault.
            InitialPlayersCountRange.PropertyChanged += InitialPlayersCountRangeViewModel_PropertyChanged;
            InitialPotRange.PropertyChanged += InitialPlayersCountRangeViewModel_PropertyChanged;
        }

        /// <summary>
        /// Writes into and returns the instance passed in rather than creating a new StreetDetails.
        /// </summary>
        public override StreetDetails GetModel(StreetDetails model)
        {
            model.InitialPlayersCountRange = InitialPlayersCountRange.GetModel();
            model.InitialPotRange = InitialPotRange.GetModel();
            return model;
        }

        public Streets Street
        {
            get { return street; }
            set { street = value; }
        }

        public RangeViewModel InitialPlayersCountRange
        {
            get { return initialPlayersCountRange; }
            set
            {
                initialPlayersCountRange = value;
                RaisePropertyChanged("InitialPlayersCountRange");
            }
        }

        public RangeViewModel InitialPotRange
        {
            get { return initialPotRange; }
            set
            {
                initialPotRange = value;
                RaisePropertyChanged("InitialPotRange");
            }
        }

        public bool IsDefault
        {
            get { return isDefault; }
            set
            {
                if (isDefault != value)
                {
                    isDefault = value;
                    IsDefaultChanged();
                }
                // PropertyChanged for IsDefault fires on every set, while IsDefaultChanged fires
                // only when the value actually flips.
                RaisePropertyChanged("IsDefault");
            }
        }

        /// <summary>
        /// Default means the pot range equals that of a new StreetDetails and, only if it does, the
        /// players count range also matches. Equals on the range models decides this.
        /// </summary>
        public void UpdateIsDefault()
        {
            bool isDefaultNow;
            if (InitialPotRange.GetModel().Equals(new StreetDetails().InitialPotRange))
            {
                isDefaultNow = InitialPlayersCountRange.GetModel().Equals(new StreetDetails().InitialPlayersCountRange);
            }
            else
            {
                isDefaultNow = false;
            }
            // Returning early skips the setter, so no PropertyChanged is raised when the result
            // has not changed.
            if (isDefaultNow == IsDefault)
            {
                return;
            }
            IsDefault = isDefaultNow;
        }

        /// <summary>
        /// Any property change on either range, whatever its name, triggers a recheck.
        /// </summary>
        private void InitialPlayersCountRangeViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateIsDefault();
        }
    }
}
