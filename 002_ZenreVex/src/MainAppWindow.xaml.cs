/*
 * Builds the main window's content and opens every other tool window as a modeless window owned by
 * this one, through ShowOwned. Once the window has loaded, it asks for the closed-beta serial if
 * none is stored.
 */
using System;
using System.Linq;
using System.Windows;
using Common;
using MaterialDalronexDesign;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;
using ZenreVex.RangeResearch;
using ZenreVex.Replayer;

namespace ZenreVex
{
    /// <summary>
    /// The program's main window: the import screen, the buttons that open the program's other
    /// windows, and whether each room's side software is active. It asks for the closed-beta serial while none is stored.
    /// </summary>
    public partial class MainAppWindow : MaterialWindow
    {
        public MainAppWindow()
        {
            InitializeComponent();
            // The import screen gets its own view model, made once with the window.
            ImportView.DataContext = new ImportViewModel();
            // One indicator for each side software value except None and FullTiltCaption, each
            // watching the shared AutoImportWorker.
            HelperIndicators.ItemsSource = Enum.GetValues(typeof(SideSoftware)).Cast<SideSoftware>()
                .Where(x => x != SideSoftware.None && x != SideSoftware.FullTiltCaption)
                .Select(x => new ActionHelperIndicatorViewModel(x, Workflow.Get<AutoImportWorker>()))
                .ToList();
            // Waits for Loaded because WPF refuses a window as Owner before it has been shown, and
            // ShowOwned sets Owner.
            Loaded += delegate
            {
                if (string.IsNullOrEmpty(ConfigBetaSerial.I.BetaSerial))
                {
                    var betaSerialWindow = new BetaSerialWindow { DataContext = ConfigBetaSerial.I };
                    betaSerialWindow.InitializeComponent();
                    // The serial is saved whenever the dialog closes, whatever was entered.
                    ShowOwned(betaSerialWindow, delegate { ConfigBetaSerial.I.Save(); });
                }
            };
        }

        private void ReportsClick(object sender, RoutedEventArgs e)
        {
            ShowOwned(new ReportsWindow { DataContext = new ReportsWindowViewModel() });
        }

        private void SessionsClick(object sender, RoutedEventArgs e)
        {
            ShowOwned(new SessionsWindow { DataContext = new SessionsWindowViewModel() });
        }

        private void PlayersClick(object sender, RoutedEventArgs e)
        {
            var playersList = new PlayersListViewModel();
            // The list is loaded before the window that shows it is created.
            playersList.Load();
            ShowOwned(new MaterialWindow { Title = "Players", Width = 700, Height = 600, Content = new PlayersListView { DataContext = playersList } });
        }

        /// <summary>
        /// Replays the last hands of the player with the most hands, usually the user.
        /// </summary>
        private void ReplayerClick(object sender, RoutedEventArgs e)
        {
            // The most active player stands in for the user. With no players, player is null and
            // the dialog below is shown.
            PlayerHandsData player = Workflow.Get<PlayersRepository>().GetMostActivePlayers(1).FirstOrDefault();
            // At most 100 of that player's last hands, made into a list at once so the count can
            // be checked.
            var hands = player == null ? null : Workflow.Get<ILastHandsProvider>().GetLastHands(player.Player, 100).ToList();
            if (hands == null || hands.Count == 0)
            {
                Workflow.Get<IMessageDialogService>().ShowOkDialog("No hands to replay yet.");
                return;
            }
            // Only reached with a non-null player and at least one hand.
            ShowOwned(new ReplayerWindow(new ReplayerViewModel(hands, 0, player.Player.Nickname), true));
        }

        private void PopupEditorClick(object sender, RoutedEventArgs e)
        {
            var profiles = Workflow.Get<Repository<PopupProfile>>().ListObjects;
            // Prefers the profile last chosen in the popup editor, then the first one; with no
            // profiles at all the editor gets null.
            PopupProfile profile = profiles.FirstOrDefault(x => x.Id == ConfigPopupHudEditor.I.LastSelectedPopupProfileId) ?? profiles.FirstOrDefault();
            ShowOwned(new EditorWindow { DataContext = new PopupEditorViewModel(profile) });
        }

        private void HudEditorClick(object sender, RoutedEventArgs e)
        {
            // The HUD editor opens on the first HUD profile, or on null when there is none.
            ShowOwned(new EditorWindow { DataContext = new HudEditorViewModel(Workflow.Get<Repository<HudProfile>>().ListObjects.FirstOrDefault()) });
        }

        private void RangeResearchClick(object sender, RoutedEventArgs e)
        {
            ShowOwned(new RangeResearchWindow());
        }

        private void SettingsClick(object sender, RoutedEventArgs e)
        {
            ShowOwned(new ConfigWindow());
        }

        /// <summary>
        /// Without a serial key the registration dialog; with one, the subscription the server
        /// answered with.
        /// </summary>
        private void LicenceClick(object sender, RoutedEventArgs e)
        {
            // The subscription values are read from the latest licence answer each time the window
            // opens.
            object content = SerialKeyProvider.SerialKey.HasValue
                ? new SubscriptionView { DataContext = new SubscriptionValues(LicenseProvider.LicenseInfoAnswer, LicenseProvider.Decryptor) }
                : (object)NewRegistrationView();
            ShowOwned(new MaterialWindow { Title = "Licence", SizeToContent = SizeToContent.WidthAndHeight, Content = content });
        }

        private static RegistrationDialogView NewRegistrationView()
        {
            var view = new RegistrationDialogView { DataContext = new RegistrationDialogViewModel() };
            view.InitializeComponent();
            return view;
        }

        private void ShowOwned(Window window, System.EventHandler closed = null)
        {
            // Owning ties the child to this window: it stays above it and closes when it closes.
            window.Owner = this;
            // The handler is attached before Show, and Show returns at once without waiting for
            // the window to close.
            if (closed != null)
                window.Closed += closed;
            window.Show();
        }
    }
}
