/*
 * A text cell that centres itself once initialized, shows a fixed placeholder of 99, and binds its
 * font options and alignment one way to its DataContext.
 */
namespace ZenreVex.PopupHudEditor
{
	using global::Common;
	using ZenreVex.Common;
	using ZenreVex.Model;

	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;

	public class FilterCellContentViewManual : TextBlock
	{
		private StatCellContentViewModel<Filter> filterStatCellViewModel;

		private StatCellContentViewModel<Filter> originalFilterStatCellViewModel;

		/// <summary>
		/// Casts DataContext on first read and caches the result. A DataContext of another type
		/// gives null, and the cast is tried again on the next read.
		/// </summary>
		private StatCellContentViewModel<Filter> FilterStatCellViewModel
		{
			get
			{
				if (filterStatCellViewModel == null)
				{
					filterStatCellViewModel = this.DataContext as StatCellContentViewModel<Filter>;
				}

				return filterStatCellViewModel;
			}
		}

		protected override void OnInitialized(System.EventArgs e)
		{
			base.OnInitialized(e);
			this.AlignToCenter();
			Text = "99";
			// Source is the DataContext object at this moment, so a later change of DataContext
			// does not retarget these three bindings.
			SetBinding(FontOptions.ValueProperty, new Binding("FontOptions.Value")
			{
				Mode = BindingMode.OneWay,
				Source = DataContext
			});
			SetBinding(System.Windows.FrameworkElement.HorizontalAlignmentProperty, new Binding("HorizontalAlignment")
			{
				Mode = BindingMode.OneWay,
				Source = DataContext
			});
			SetBinding(System.Windows.FrameworkElement.VerticalAlignmentProperty, new Binding("VerticalAlignment")
			{
				Mode = BindingMode.OneWay,
				Source = DataContext
			});
		}
	}
}
