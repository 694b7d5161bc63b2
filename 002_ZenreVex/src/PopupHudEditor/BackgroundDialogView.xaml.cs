using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for BackgroundDialogView.xaml
    /// </summary>
    public partial class BackgroundDialogView : UserControl
    {
        /// <summary>
        /// C-tor
        /// </summary>
        public BackgroundDialogView()
        {
            this.InitializeComponent();
        }
    }
    /// <summary>
	/// SelectColor dialog viewModel.
	/// </summary>
	public class CustomBackgroundViewModel : ViewModelBase<string>
    {
        /// <summary>
        /// Background field.
        /// </summary>
        private string background;

        /// <summary>
        /// LastSelectedColors field.
        /// </summary>
        private ObservableCollection<string> lastSelectedColors;

        /// <summary>
        /// ColorPicker field.
        /// </summary>
        private ZenreVex.Common.ColorPickerViewModel colorPicker;

        /// <summary>
        /// Overrided SetModel method with additional logic for background model.
        /// </summary>
        public override void SetModel(string model)
        {
            // Background is set first and always, so GetModel returns the incoming value even when
            // it matches one of the recent colours and the picker keeps its old selection.
            this.Background = model;
            // selecting the color in ColorPicker if it's not among last selected colors
            if (!this.LastSelectedColors.Contains(model))
            {
                // Only a colour not in the recent list is pushed to the picker; a recent colour is
                // shown by its swatch instead.
                this.ColorPicker.SelectedColor = model;
            }
        }

        /// <summary>
        /// Overrided GetModel method with additional logic for background model.
        /// </summary>
        public override string GetModel(string model)
        {
            return this.Background;
        }

        /// <summary>
        /// Background property.
        /// </summary>
        public string Background
        {
            get
            {
                return this.background;
            }

            set
            {
                this.background = value;
                this.RaisePropertyChanged("Background");
            }
        }

        /// <summary>
        /// LastSelectedColors property.
        /// </summary>
        public ObservableCollection<string> LastSelectedColors
        {
            get
            {
                return this.lastSelectedColors;
            }

            set
            {
                this.lastSelectedColors = value;
                this.RaisePropertyChanged("LastSelectedColors");
            }
        }

        /// <summary>
        /// ColorPicker property.
        /// </summary>
        public ZenreVex.Common.ColorPickerViewModel ColorPicker
        {
            get
            {
                return this.colorPicker;
            }

            set
            {
                this.colorPicker = value;
                this.RaisePropertyChanged("ColorPicker");
            }
        }

        /// <summary>
        /// Appends at the end, unlike the OK handler, which inserts at index 1 and trims to six
        /// entries.
        /// </summary>
        private void OnLastSelectedColorsAdd(string color)
        {
            this.LastSelectedColors.Add(color);
        }

        private void OnColorPickerSelectionChanged(string color)
        {
            // Picking in the colour picker changes Background at once; nothing is saved until the
            // OK handler runs.
            this.Background = color;
        }

        /// <summary>
        /// This method handles Save button logic
        /// </summary>
        private void OnOkButtonClick(ZenreVex.Common.ColorPickerViewModel obj)
        {
            // taking the color selected in ColorPicker
            string colorResult = obj.SelectedColor;

            // if we already have such color in last colors quit from method
            if (this.LastSelectedColors.Contains(colorResult))
                return;

            // adding last selected colors if we selected not from list
            this.LastSelectedColors.Insert(1, colorResult);

            // inserting selected background to the first position of saved backgrounds
            ConfigPopupHudEditor.I.LastSelectedBackgrounds.Insert(0, colorResult);

            // removing last element if we have more than 6 selected backgrounds
            if (this.LastSelectedColors.Count > 6)
            {
                // The local list and the saved list are trimmed together, so both stay the same
                // length as long as they started in step; the local list holds one more entry at
                // index 0 that the saved list does not mirror.
                this.LastSelectedColors.RemoveAt(this.LastSelectedColors.Count - 1);
                // Drops the oldest saved colour to match the entry just removed locally.
                ConfigPopupHudEditor.I.LastSelectedBackgrounds.RemoveLast();
            }

            // Saving only happens when a new colour was added; choosing an existing recent colour
            // returns early and writes nothing.
            ConfigPopupHudEditor.I.Save();
        }
    }
}
