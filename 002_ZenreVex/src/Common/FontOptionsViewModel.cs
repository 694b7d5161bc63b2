/*
 * Holds the four values of a FontOptions as separate properties. SetModel copies them in, the
 * setters change them one at a time, and GetModel copies them out into a model.
 */
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Editable copy of a FontOptions. Each change raises PropertyChanged, which the views that
    /// show the font (FontOptions.Value) follow; GetModel writes the values back.
    /// </summary>
    public class FontOptionsViewModel : ViewModelBase<FontOptions>
    {
        private double fontSize;
        private string foreground;
        private bool isBold;
        private bool isUnderlined;

        /// <summary>
        /// A null model starts from FontOptions.Default.
        /// </summary>
        public FontOptionsViewModel(FontOptions model) : base(model ?? FontOptions.Default)
        {
        }

        public override void SetModel(FontOptions model)
        {
            // The values go through the property setters, not the fields, so each of the four
            // raises PropertyChanged. A null model fails here, because only the constructor
            // replaces null with FontOptions.Default.
            base.SetModel(model);
            FontSize = model.FontSize;
            Foreground = model.Foreground;
            IsBold = model.IsBold;
            IsUnderlined = model.IsUnderlined;
        }

        public override FontOptions GetModel(FontOptions model)
        {
            // With a null model, a new FontOptions is filled and returned. Otherwise the given
            // instance is changed in place and returned, so a caller can update an existing model.
            model = model ?? new FontOptions();
            model.FontSize = FontSize;
            model.Foreground = Foreground;
            model.IsBold = IsBold;
            model.IsUnderlined = IsUnderlined;
            return model;
        }

        public double FontSize
        {
            get => fontSize;
            set
            {
                // PropertyChanged is raised on every set, even when the value is unchanged.
                fontSize = value;
                RaisePropertyChanged(nameof(FontSize));
            }
        }

        public string Foreground
        {
            get => foreground;
            set
            {
                foreground = value;
                RaisePropertyChanged(nameof(Foreground));
            }
        }

        public bool IsBold
        {
            get => isBold;
            set
            {
                isBold = value;
                RaisePropertyChanged(nameof(IsBold));
            }
        }

        public bool IsUnderlined
        {
            get => isUnderlined;
            set
            {
                isUnderlined = value;
                RaisePropertyChanged(nameof(IsUnderlined));
            }
        }
    }
}
