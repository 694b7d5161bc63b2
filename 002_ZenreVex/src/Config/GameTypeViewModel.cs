/*
 * Edits a poker GameType filter through bindable flags and two ranges. The four betting structure
 * flags (IsNoLimit, IsLimit, IsPotLimit, IsNoLimitOrPotLimit) form a group: setting one true
 * clears the others through their setters. IsCash and IsTourney behave the same way as a pair.
 * Setting a flag false clears nothing, so every flag in a group may be false at once. SetModel
 * loads values through these setters, and GetModel writes them back onto the model instance it is
 * given.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    public class GameTypeViewModel : ViewModelBase<GameType>
    {
        public GameTypeViewModel(GameType model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        #region SetModel
        /// <summary>
        /// Because the values pass through the setters, load order decides conflicts. For a model
        /// where IsNoLimit and IsLimit are both true, IsNoLimit is set first and then IsLimit
        /// clears it, leaving only IsLimit. IsNoLimitOrPotLimit is loaded last of the four, so when
        /// it is true it clears the other three.
        /// </summary>
        public override void SetModel(GameType model)
        {
            IsNoLimit = model.IsNoLimit;
            IsLimit = model.IsLimit;
            IsPotLimit = model.IsPotLimit;
            IsNoLimitOrPotLimit = model.IsNoLimitOrPotLimit;
            IsCash = model.IsCash;
            IsTourney = model.IsTourney;
            IsZoom = model.IsZoom;
            IsCap = model.IsCap;
            // Only the players range is built with IsRightInfinityPossible turned off;
            // BBAmountRange keeps the RangeViewModel default.
            PlayersInHandRange = new RangeViewModel(model.PlayersInHandRange) { IsRightInfinityPossible = false };
            BBAmountRange = new RangeViewModel(model.BBAmountRange);
        }
        #endregion

        #region GetModel
        /// <summary>
        /// Returns the same instance it receives after copying every flag onto it; each range is
        /// converted back into a model value through its own GetModel call.
        /// </summary>
        public override GameType GetModel(GameType model)
        {
            model.IsNoLimit = IsNoLimit;
            model.IsLimit = IsLimit;
            model.IsPotLimit = IsPotLimit;
            model.IsCash = IsCash;
            model.IsTourney = IsTourney;
            model.IsZoom = IsZoom;
            model.IsCap = IsCap;
            model.PlayersInHandRange = PlayersInHandRange.GetModel();
            model.BBAmountRange = BBAmountRange.GetModel();
            model.IsNoLimitOrPotLimit = IsNoLimitOrPotLimit;
            return model;
        }
        #endregion

        #region IsNoLimit
        private bool isNoLimit;
        public bool IsNoLimit
        {
            get { return isNoLimit; }
            set
            {
                // The field is stored before the cascade. The cascaded setters receive false,
                // which clears nothing further, so the cascade never calls back into this setter.
                isNoLimit = value;

                if (value == true)
                {
                    IsPotLimit = false;
                    IsLimit = false;
                    IsNoLimitOrPotLimit = false;
                }

                // Raised after the cascade, so listeners see the other flags cleared before they
                // hear that this one became true.
                RaisePropertyChanged("IsNoLimit");
            }
        }
        #endregion

        #region IsLimit
        private bool isLimit;
        public bool IsLimit
        {
            get { return isLimit; }
            set
            {
                isLimit = value;

                if (value == true)
                {
                    IsPotLimit = false;
                    IsNoLimit = false;
                    IsNoLimitOrPotLimit = false;
                }

                RaisePropertyChanged("IsLimit");
            }
        }
        #endregion

        #region IsPotLimit
        private bool isPotLimit;
        public bool IsPotLimit
        {
            get { return isPotLimit; }
            set
            {
                isPotLimit = value;

                if (value == true)
                {
                    IsLimit = false;
                    IsNoLimit = false;
                    IsNoLimitOrPotLimit = false;
                }

                RaisePropertyChanged("IsPotLimit");
            }
        }
        #endregion

        #region IsCash
        private bool isCash;
        public bool IsCash
        {
            get { return isCash; }
            set
            {
                // Follows the same pattern as the betting flags, limited to the cash and tourney
                // pair: setting IsCash true sets IsTourney false, and that change clears nothing
                // in turn.
                isCash = value;

                if (value == true)
                {
                    IsTourney = false;
                }

                RaisePropertyChanged("IsCash");
            }
        }
        #endregion

        #region IsTourney
        private bool isTourney;
        public bool IsTourney
        {
            get { return isTourney; }
            set
            {
                isTourney = value;

                if (value == true)
                {
                    IsCash = false;
                }

                RaisePropertyChanged("IsTourney");
            }
        }
        #endregion

        #region IsZoom
        private bool isZoom;
        public bool IsZoom
        {
            get { return isZoom; }
            set
            {
                // IsZoom and IsCap are independent flags and have no effect on any other property.
                isZoom = value;
                RaisePropertyChanged("IsZoom");
            }
        }
        #endregion

        #region IsCap
        private bool isCap;
        public bool IsCap
        {
            get { return isCap; }
            set
            {
                isCap = value;
                RaisePropertyChanged("IsCap");
            }
        }
        #endregion

        #region PlayersInHandRange
        private RangeViewModel playersInHandRange;
        public RangeViewModel PlayersInHandRange
        {
            get { return playersInHandRange; }
            set
            {
                playersInHandRange = value;
                RaisePropertyChanged("PlayersInHandRange");
            }
        }
        #endregion

        #region BBAmountRange
        private RangeViewModel bbAmountRange;
        public RangeViewModel BBAmountRange
        {
            get { return bbAmountRange; }
            set
            {
                bbAmountRange = value;
                RaisePropertyChanged("BBAmountRange");
            }
        }
        #endregion

        #region IsNoLimitOrPotLimit
        private bool isNoLimitOrPotLimit;
        public bool IsNoLimitOrPotLimit
        {
            get { return isNoLimitOrPotLimit; }
            set
            {
                // Setting this true clears all three single betting structure flags, and setting
                // any of those true clears this one in turn.
                isNoLimitOrPotLimit = value;

                if (value == true)
                {
                    IsPotLimit = false;
                    IsLimit = false;
                    IsNoLimit = false;
                }

                RaisePropertyChanged("IsNoLimitOrPotLimit");
            }
        }
        #endregion
    }
}
