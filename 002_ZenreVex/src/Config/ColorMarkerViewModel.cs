/*
 * Edits a ColorMarker through bindable properties: SetModel copies the marker's color, description
 * and IsReg flag in, wrapping the color in a ColorPickerViewModel, and GetModel writes the edited
 * values back into the given marker and returns that same instance.
 */
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Config
{
	public class ColorMarkerViewModel : global::Common.ViewModelBase<ColorMarker>
	{
		private ColorPickerViewModel _color;
		private string _description;
		private bool _isReg;

		public ColorMarkerViewModel(ColorMarker model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{
		}

		public override void SetModel(ColorMarker model)
		{
			// Each call replaces the picker, so views bound to Color rebind to the new instance.
			Color = new ColorPickerViewModel(model.Color);
			Description = model.Description;

			IsReg = model.IsReg;
		}

		public override ColorMarker GetModel(ColorMarker model)
		{
			model.Color = Color.SelectedColor;
			model.Description = Description;

			model.IsReg = IsReg;

			return model;
		}

		public ColorPickerViewModel Color
		{
			get { return _color; }
			set
			{
				_color = value;
				RaisePropertyChanged(nameof(Color));
			}
		}

		public string Description
		{
			get { return _description; }
			set
			{
				_description = value;
				RaisePropertyChanged(nameof(Description));
			}
		}

		public bool IsReg
		{
			get { return _isReg; }
			set
			{
				_isReg = value;
				RaisePropertyChanged(nameof(IsReg));
			}
		}
	}
}
