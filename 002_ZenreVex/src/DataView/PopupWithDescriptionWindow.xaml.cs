/*
 * Window that hosts a popup view next to a description view. Whether the description is visible
 * comes from a dependency property, which is loaded from config at construction. The open and
 * close handlers set that property, save it to config and pin the window. The window opens near
 * the mouse and is placed to fit the monitor.
 */
using ZenreVex.Common;
using ZenreVex.Config;

using System.Windows;
using Common;

namespace ZenreVex.DataView {
    public partial class PopupWithDescriptionWindow : Window {
        /// <summary>
        /// The true default holds only until the constructor overrides it with the value from
        /// config.
        /// </summary>
        public static readonly DependencyProperty IsDescriptionVisibleProperty =
            DependencyProperty.Register(nameof(IsDescriptionVisible), typeof(bool), typeof(PopupWithDescriptionWindow),
                new PropertyMetadata(true));
        public bool IsDescriptionVisible {
            get => (bool)GetValue(IsDescriptionVisibleProperty);
            set => SetValue(IsDescriptionVisibleProperty, value);
        }

        /// <summary>
        /// The popup view beside the filter's description, shown as it was last left.
        /// </summary>
        public PopupWithDescriptionWindow(FrameworkElement popupView, FrameworkElement descriptionView) {
            InitializeComponent();
            PopupViewBorder.Child = popupView;
            DescriptionViewBorder.Child = descriptionView;
            IsDescriptionVisible = ConfigPopupsOnStats.I.IsDescriptionVisible;
            this.SetToOpenNearMouseToFitMonitor(5, 5);
        }

        private void VisibilityDescription_Open_Click(object sender, RoutedEventArgs e) {
            // The bound property and the config are both updated, so the next window opens in the
            // same state.
            IsDescriptionVisible = true;
            ConfigPopupsOnStats.I.IsDescriptionVisible = true;
            ConfigPopupsOnStats.I.Save();

            PinableWindowHelper.SetIsPinned(this, true);
        }

        private void VisibilityDescription_Close_Click(object sender, RoutedEventArgs e) {
            // Same steps as the open handler with false, and the window is still pinned.
            IsDescriptionVisible = false;
            ConfigPopupsOnStats.I.IsDescriptionVisible = false;
            ConfigPopupsOnStats.I.Save();

            PinableWindowHelper.SetIsPinned(this, true);
        }
    }
}
