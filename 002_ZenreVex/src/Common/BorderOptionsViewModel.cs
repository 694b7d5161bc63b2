/*
 * Lets a view edit a border's colour string and edge thickness. SetModel copies the model's values
 * into the two properties, each setter raises a change notification, and GetModel writes the
 * current values back into a given or new BorderOptions.
 */
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Editable copy of a BorderOptions; GetModel writes the values back.
    /// </summary>
    public class BorderOptionsViewModel : ViewModelBase<BorderOptions>
    {
        private string brush;
        private double edgeValue;

        /// <summary>
        /// A null model starts from a new BorderOptions.
        /// </summary>
        public BorderOptionsViewModel(BorderOptions model) : base(model ?? new BorderOptions())
        {
        }

        /// <summary>
        /// The base call comes first, then the values are copied through the setters, so bound
        /// views are told about both. The model is dereferenced, so it must not be null here.
        /// </summary>
        public override void SetModel(BorderOptions model)
        {
            base.SetModel(model);
            Brush = model.Brush;
            EdgeValue = model.EdgeValue;
        }

        public override BorderOptions GetModel(BorderOptions model)
        {
            // A null target yields a fresh BorderOptions, so the edits can also build a new model.
            model = model ?? new BorderOptions();
            model.Brush = Brush;
            model.EdgeValue = EdgeValue;
            return model;
        }

        public string Brush
        {
            get => brush;
            set
            {
                brush = value;
                RaisePropertyChanged(nameof(Brush));
            }
        }

        public double EdgeValue
        {
            get => edgeValue;
            set
            {
                edgeValue = value;
                RaisePropertyChanged(nameof(EdgeValue));
            }
        }
    }
}
