/*
 * Adapts a ColorRange model for binding by keeping its colour in a ColorPickerViewModel and its
 * range in a RangeViewModel. SetModel pushes the model's values into these two children, and
 * GetModel reads them back into the model it is given. The constructor builds the picker before it
 * calls SetModel itself, and each property setter raises a change notification under its own name.
 */
#region Imports

using System.Windows;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Model;

#endregion

namespace ZenreVex.Common
{
    public class ColorRangeViewModel : ViewModelBase<ColorRange>
    {
        private RangeViewModel _range;
        private ColorPickerViewModel _colorPicker;
        private string _color;

        /// <summary>
        /// The colour picker is made first, as SetModel writes into it.
        /// </summary>
        public ColorRangeViewModel(ColorRange model) : base(model, false)
        {
            ColorPicker = new ColorPickerViewModel(model.Color);
            SetModel(model);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(ColorRange model)
        {
            // Keeps the existing picker and only changes its selected colour, but the range gets a
            // new RangeViewModel, so bindings to Range learn of the swap through the setter's
            // notification.
            ColorPicker.SelectedColor = model.Color;
            Range = new RangeViewModel(model.Range);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ColorRange GetModel(ColorRange model)
        {
            // Writes into and returns the same instance that was passed in, not a copy; the string
            // Color property below plays no part here or in SetModel.
            model.Color = ColorPicker.SelectedColor;
            model.Range = Range.GetModel();

            return model;
        }

        public RangeViewModel Range
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _range;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _range = value;
                RaisePropertyChanged("Range");
            }
        }

        public ColorPickerViewModel ColorPicker
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _colorPicker;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _colorPicker = value;
                RaisePropertyChanged("ColorPicker");
            }
        }

        public string Color
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _color;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _color = value;
                RaisePropertyChanged("Color");
            }
        }
    }
}
