/*
 * Hosts a single ReplayingHandView for the view model's hands, swapping its DataContext when the
 * current hand changes. On Loaded it measures the hand area against the window, so that later
 * resizes keep that area's aspect ratio, and when allowed it creates a HUD controller on the
 * window's native handle. Closing tells the view model the replayer closed; Closed does so too and
 * disposes any HUD.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using ZenreVex.Config;
using ZenreVex.Hud;
using MaterialDalronexDesign;

namespace ZenreVex.Replayer
{
    public partial class ReplayerWindow : MaterialWindow
    {
        #region Fields
        private readonly bool _canShowHud;
        private ReplayerViewModel _Vm;
        private double _viewRootAspect;
        /// <summary>
        /// Set in OnLoaded and read by OnRenderSizeChanged: the height of everything around the
        /// hand area, and the margin on each side of it.
        /// </summary>
        private double _windowNonViewHeight;
        private double _windowNonViewMargin;
        public ReplayerHudController HudController;
        #endregion

        /// <summary>
        /// Shows the view model's current hand (and each next one) in the window; with canShowHud
        /// a HUD over the replayer is created once the window is loaded.
        /// </summary>
        public ReplayerWindow(ReplayerViewModel vm, bool canShowHud)
        {
            InitializeComponent();
            _Vm = vm;
            _canShowHud = canShowHud;
            DataContext = vm;
            Topmost = ConfigReplayer.I.ReplayerAlwaysOnTop;

            var handView = new ReplayingHandView { DataContext = vm.CurrentHand };
            // One view serves every hand: later hands only replace its DataContext.
            vm.CurrentHandChanged += hand => handView.DataContext = hand;
            ReplayingHandViewRoot.Children.Add(handView);

            Loaded += OnLoaded;
            Closing += (s, e) => OnWindowClosed(s, e);
            Closed += OnClosed;
        }

        #region EventHandlers
        private void OnWindowClosed(object sender, EventArgs e)
        {
            _Vm?.OnReplayerClosed();
        }

        private void OnClosed(object sender, EventArgs e)
        {
            DisposeReplayer();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // With an 800 by 600 hand area the ratio is 1.333; a window 820 wide then leaves a
            // margin of 10 on each side.
            _viewRootAspect = ReplayingHandViewRoot.ActualWidth / ReplayingHandViewRoot.ActualHeight;
            _windowNonViewHeight = ActualHeight - ReplayingHandViewRoot.ActualHeight;
            _windowNonViewMargin = (ActualWidth - ReplayingHandViewRoot.ActualWidth) / 2;

            if (_canShowHud)
            {
                // By Loaded the window has its native handle, which the HUD controller is bound
                // to.
                var windowHandle = new WindowInteropHelper(this).Handle;
                HudController = new ReplayerHudController(windowHandle, _Vm);
                HudController.OnHandStarted(_Vm.CurrentHand.Hand, _Vm.CurrentHand.NicknameOnPrefferedSeat);
            }
        }

        #endregion

        #region Methods
        private void DisposeReplayer()
        {
            _Vm.OnReplayerClosed();
            HudController?.Dispose();
        }

        /// <summary>
        /// Example with a non-view height of 40, a margin of 10 and a ratio of 4/3: dragging the
        /// height to 640 sets the width to 600 × 4/3 + 20 = 820.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // The first layout comes before Loaded has measured the sizes kept to.
            if (!IsLoaded)
                return;
            // When height changed, width follows it; a width drag alone sets the height.
            if (sizeInfo.HeightChanged)
                Width = (sizeInfo.NewSize.Height - _windowNonViewHeight) * _viewRootAspect + 2 * _windowNonViewMargin;
            else
                Height = _windowNonViewHeight + (sizeInfo.NewSize.Width - 2 * _windowNonViewMargin) / _viewRootAspect;
        }

        #endregion
    }
}
