/*
 * Turns a dictionary of hand option parameters into four editable ranges and nine on/off flags,
 * and back again. SetModel splits the loaded dictionary: the range bounds and the flags go into
 * the editors, and every other entry stays in kept. GetModel starts from kept, adds only the
 * bounds that differ from their defaults and the flags that are on, and returns a new dictionary.
 * Any change to a range or a flag recomputes IsDefault through GetModel and raises
 * IsDefaultChanged when the value turns over.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The hand options of a filter (blinds, chip sum, players in hand, ante and the blind-seat
    /// flags). GetModel writes only the entries that differ from the defaults; entries this view
    /// does not edit (positions, the hidden limits of a pack) are kept as loaded.
    /// </summary>
    public class HandDetailsViewModel : ViewModelBase<Dictionary<HandOptionParameters, double>>
    {
        /// <summary>
        /// The parameters edited as flags. Each has a property of the same name, which Set relies
        /// on when it raises PropertyChanged with the enum name.
        /// </summary>
        private static readonly HandOptionParameters[] Flags =
        {
            HandOptionParameters.HeroOnBb, HandOptionParameters.HeroOnSB, HandOptionParameters.HeroOnSBOrBB,
            HandOptionParameters.IsZoom, HandOptionParameters.FishOnBB, HandOptionParameters.FishOnSB,
            HandOptionParameters.FishOnSBorBB, HandOptionParameters.RegsOnBlinds,
            HandOptionParameters.SomebodyPostedBlindsOutOfQueue
        };

        /// <summary>
        /// Holds the flags that are on. Field initializers run before the base constructor, so this
        /// set and kept exist even when SetModel runs from there.
        /// </summary>
        private readonly HashSet<HandOptionParameters> flags = new HashSet<HandOptionParameters>();
        /// <summary>
        /// Loaded entries this view does not edit; GetModel copies them back unchanged.
        /// </summary>
        private Dictionary<HandOptionParameters, double> kept = new Dictionary<HandOptionParameters, double>();
        private bool isDefault;

        public event Action IsDefaultChanged = delegate { };

        public HandDetailsViewModel(Dictionary<HandOptionParameters, double> model, bool setModel = true, object parent = null)
            : base(model ?? new Dictionary<HandOptionParameters, double>(), setModel, parent)
        {
        }

        public static Range DefaultPlayersInHandRange => new Range(2, 10);

        public override void SetModel(Dictionary<HandOptionParameters, double> model)
        {
            model = model ?? new Dictionary<HandOptionParameters, double>();
            // A copy, so removing the edited keys below leaves the caller's dictionary as it was.
            kept = new Dictionary<HandOptionParameters, double>(model);

            BbRange = CreateRange(model, HandOptionParameters.BBLeft, HandOptionParameters.BBRight, Range.ZeroToInf);
            ChipsumRange = CreateRange(model, HandOptionParameters.ChipsumLeft, HandOptionParameters.ChipsumRight, Range.ZeroToInf);
            PlayersInHandRange = CreateRange(model, HandOptionParameters.PlayersInHandLeft, HandOptionParameters.PlayersInHandRight, DefaultPlayersInHandRange);
            PlayersInHandRange.IsRightInfinityPossible = false;
            AnteRange = CreateRange(model, HandOptionParameters.AnteLeft, HandOptionParameters.AnteRight, Range.ZeroToInf);

            // Hooked once all four exist, since the handler reads them all.
            foreach (var range in new[] { BbRange, ChipsumRange, PlayersInHandRange, AnteRange })
                range.PropertyChanged += Range_PropertyChanged;

            flags.Clear();
            foreach (var flag in Flags)
            {
                kept.Remove(flag);
                // A flag is on when its key is present, whatever value it holds.
                if (model.ContainsKey(flag))
                    flags.Add(flag);
            }

            // An empty name tells bindings that every property may have changed, which covers the
            // four new ranges and all flags.
            RaisePropertyChanged(string.Empty);
            UpdateIsDefault();
        }

        /// <summary>
        /// Returns a new dictionary, so the loaded one is not changed by the editor.
        /// </summary>
        public override Dictionary<HandOptionParameters, double> GetModel(Dictionary<HandOptionParameters, double> model)
        {
            // Entries in kept count too, so a loaded entry that this view does not edit keeps
            // IsDefault false.
            var result = new Dictionary<HandOptionParameters, double>(kept);
            WriteRange(result, BbRange, HandOptionParameters.BBLeft, HandOptionParameters.BBRight);
            WriteRange(result, ChipsumRange, HandOptionParameters.ChipsumLeft, HandOptionParameters.ChipsumRight);
            WriteRange(result, PlayersInHandRange, HandOptionParameters.PlayersInHandLeft, HandOptionParameters.PlayersInHandRight);
            WriteRange(result, AnteRange, HandOptionParameters.AnteLeft, HandOptionParameters.AnteRight);
            // A flag that is on is written as 1.0; a flag that is off gets no entry at all.
            foreach (var flag in flags)
                result[flag] = 1.0;

            return result;
        }

        public RangeViewModel BbRange { get; private set; }

        public RangeViewModel ChipsumRange { get; private set; }

        public RangeViewModel PlayersInHandRange { get; private set; }

        public RangeViewModel AnteRange { get; private set; }

        public bool HeroOnBb { get => Get(HandOptionParameters.HeroOnBb); set => Set(HandOptionParameters.HeroOnBb, value); }

        public bool HeroOnSB { get => Get(HandOptionParameters.HeroOnSB); set => Set(HandOptionParameters.HeroOnSB, value); }

        public bool HeroOnSBOrBB { get => Get(HandOptionParameters.HeroOnSBOrBB); set => Set(HandOptionParameters.HeroOnSBOrBB, value); }

        public bool IsZoom { get => Get(HandOptionParameters.IsZoom); set => Set(HandOptionParameters.IsZoom, value); }

        public bool FishOnBB { get => Get(HandOptionParameters.FishOnBB); set => Set(HandOptionParameters.FishOnBB, value); }

        public bool FishOnSB { get => Get(HandOptionParameters.FishOnSB); set => Set(HandOptionParameters.FishOnSB, value); }

        public bool FishOnSBorBB { get => Get(HandOptionParameters.FishOnSBorBB); set => Set(HandOptionParameters.FishOnSBorBB, value); }

        public bool RegsOnBlinds { get => Get(HandOptionParameters.RegsOnBlinds); set => Set(HandOptionParameters.RegsOnBlinds, value); }

        public bool SomebodyPostedBlindsOutOfQueue
        {
            get => Get(HandOptionParameters.SomebodyPostedBlindsOutOfQueue);
            set => Set(HandOptionParameters.SomebodyPostedBlindsOutOfQueue, value);
        }

        /// <summary>
        /// True while GetModel would write no entry; IsDefaultChanged fires only on a change.
        /// </summary>
        public bool IsDefault
        {
            get { return isDefault; }
            private set
            {
                var changed = isDefault != value;
                isDefault = value;
                if (changed)
                    IsDefaultChanged();
                RaisePropertyChanged();
            }
        }

        private bool Get(HandOptionParameters flag)
        {
            return flags.Contains(flag);
        }

        private void Set(HandOptionParameters flag, bool value)
        {
            if (value)
                flags.Add(flag);
            else
                flags.Remove(flag);

            // The enum name matches the property name, e.g. IsZoom, so the binding of that flag
            // refreshes.
            RaisePropertyChanged(flag.ToString());
            UpdateIsDefault();
        }

        private void UpdateIsDefault()
        {
            // Builds the whole model each time; with every value at its default and nothing in
            // kept, the count is 0.
            var isDefaultNow = GetModel().Count == 0;
            if (isDefaultNow != IsDefault)
                IsDefault = isDefaultNow;
        }

        private RangeViewModel CreateRange(Dictionary<HandOptionParameters, double> model, HandOptionParameters left,
            HandOptionParameters right, Range defaultRange)
        {
            double leftValue, rightValue;
            // Each bound falls back on its own: a model with only BBLeft = 5 loads as 5 up to the
            // default right bound of ZeroToInf.
            if (!model.TryGetValue(left, out leftValue)) leftValue = defaultRange.Left;
            if (!model.TryGetValue(right, out rightValue)) rightValue = defaultRange.Right;
            // Both bound keys leave kept, so GetModel writes them only through WriteRange.
            kept.Remove(left);
            kept.Remove(right);

            var range = new RangeViewModel(new Range(leftValue, rightValue), defaultRange);
            return range;
        }

        /// <summary>
        /// Each bound is written only when it differs from its default.
        /// </summary>
        private static void WriteRange(Dictionary<HandOptionParameters, double> result, RangeViewModel range,
            HandOptionParameters left, HandOptionParameters right)
        {
            // Compared with IsAlmostEqual. With the players default of 2 to 10, a range of 2 to 6
            // writes only PlayersInHandRight = 6.
            if (!range.Left.IsAlmostEqual(range.DefaultValue.Left))
                result[left] = range.Left;
            if (!range.Right.IsAlmostEqual(range.DefaultValue.Right))
                result[right] = range.Right;
        }

        private void Range_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change to any property of any of the four ranges triggers a recount, not only a
            // change to Left or Right.
            UpdateIsDefault();
        }
    }
}
