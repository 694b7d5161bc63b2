using System.Windows;
using System.Windows.Input;

namespace MaterialDalronexDesign
{
    /// <summary>
    /// Borderless window in the material look (template in Themes/Generic.xaml): the visible
    /// frame is inset by <see cref="ShadowMarginShift"/> on every side so its drop shadow is drawn
    /// inside the transparent window, and a caption bar of <see cref="CaptionHeight"/> on top moves
    /// the window and holds the minimize, maximize and close buttons. Code that lines views up
    /// with such a window (the replayer HUD) subtracts the same margin and caption height.
    /// </summary>
    public class MaterialWindow : Window
    {
        /// <summary>
        /// Width of the transparent shadow margin around the visible frame, in device-independent
        /// pixels.
        /// </summary>
        public const double ShadowMarginShift = 8;

        /// <summary>
        /// Height of the caption bar above the content.
        /// </summary>
        public const double CaptionHeight = 30;

        /// <summary>
        /// The shadow margin as a Thickness, for the template.
        /// </summary>
        public static readonly Thickness ShadowMargin = new Thickness(ShadowMarginShift);

        static MaterialWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MaterialWindow), new FrameworkPropertyMetadata(typeof(MaterialWindow)));
        }

        public MaterialWindow()
        {
            CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, (s, e) => SystemCommands.CloseWindow(this)));
            CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, (s, e) => SystemCommands.MinimizeWindow(this),
                (s, e) => e.CanExecute = ResizeMode != ResizeMode.NoResize));
            CommandBindings.Add(new CommandBinding(SystemCommands.MaximizeWindowCommand, OnMaximizeOrRestore,
                (s, e) => e.CanExecute = ResizeMode == ResizeMode.CanResize || ResizeMode == ResizeMode.CanResizeWithGrip));
        }

        /// <summary>
        /// The maximize button toggles: a maximized window is restored.
        /// </summary>
        private void OnMaximizeOrRestore(object sender, ExecutedRoutedEventArgs e)
        {
            if (WindowState == WindowState.Maximized)
                SystemCommands.RestoreWindow(this);
            else
                SystemCommands.MaximizeWindow(this);
        }
    }
}
