using System;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// State of one colour picker: the chosen colour as a colour string ("#AARRGGBB" or a colour
    /// name, as the models store it).
    /// </summary>
    public class ColorPickerViewModel : ObservableObject
    {
        private string selectedColor;

        /// <summary>
        /// Raised with the new colour each time the selection changes; setting the same colour
        /// again raises nothing.
        /// </summary>
        public event Action<string> SelectedColorChanged;

        public ColorPickerViewModel(string selectedColor)
        {
            this.selectedColor = selectedColor;
        }

        public string SelectedColor
        {
            get => selectedColor;
            set
            {
                if (selectedColor == value)
                    return;

                selectedColor = value;
                RaisePropertyChanged(nameof(SelectedColor));
                SelectedColorChanged?.Invoke(value);
            }
        }
    }
}
