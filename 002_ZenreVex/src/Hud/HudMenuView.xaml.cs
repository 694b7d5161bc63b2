/*
 * Backs the HUD menu shown on a table: HudMenuView only loads its XAML, and HudMenuViewModel holds
 * the state. Toggling popups writes through to HudManager.IsPopupsDisabled, and toggling the lock
 * writes to ConfigHudGeneral and saves it at once. SwitchDialog is built from the table's game
 * type and HUD profile. The last-hands command asks IHandsOnTableProvider for the hands of the
 * table at TableHwnd, keeps the interesting ones and opens them in a HandListWindow. It is enabled
 * only while at least one such hand exists.
 */
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using MaterialDesignThemes.Wpf;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.Model;
using Microsoft.Practices.Prism.ViewModel;

namespace ZenreVex.Hud
{
    /// <summary>
    ///     Interaction logic for HudMenuView.xaml
    /// </summary>
    public partial class HudMenuView : UserControl
    {
        public HudMenuView()
        {
            InitializeComponent();
        }
    }

    public class HudMenuViewModel : ObservableObject
    {
        private bool isPopupsDisabled;
        private bool isHudLocked;
        private SwitchGametypeProfileDialogViewModel<HudProfile> switchDialog;

        public IntPtr TableHwnd { get; set; }

        /// <summary>
        /// Starts from the global popups switch and the saved HUD lock; the switch dialog offers
        /// the table's game type and HUD profile.
        /// </summary>
        public HudMenuViewModel(GameTypeOption gameType, int hudProfileId, ISwitchProfileDialogObserver observer, IntPtr tableHwnd)
        {
            TableHwnd = tableHwnd;
            isPopupsDisabled = HudManager.IsPopupsDisabled;
            isHudLocked = ConfigHudGeneral.I.IsHudLocked;
            switchDialog = new SwitchGametypeProfileDialogViewModel<HudProfile>(gameType, hudProfileId, observer);
        }

        public bool IsPopupsDisabled
        {
            get { return isPopupsDisabled; }
            set
            {
                isPopupsDisabled = value;
                HudManager.IsPopupsDisabled = value;
                RaisePropertyChanged(nameof(IsPopupsDisabled));
            }
        }

        public bool IsHudLocked
        {
            get { return isHudLocked; }
            set
            {
                isHudLocked = value;
                ConfigHudGeneral.I.IsHudLocked = value;
                ConfigHudGeneral.I.Save();
                RaisePropertyChanged(nameof(IsHudLocked));
            }
        }

        public SwitchGametypeProfileDialogViewModel<HudProfile> SwitchDialog
        {
            get { return switchDialog; }
            set
            {
                switchDialog = value;
                RaisePropertyChanged(nameof(SwitchDialog));
            }
        }

        /// <summary>
        /// Each read of this property builds a new RelayCommand.
        /// </summary>
        public ICommand ShowLastHandsCommand => new RelayCommand(() =>
        {
            // Up to 50 hands that pass IsInterestingHand, in the order the provider returns them.
            var windowLastPlayedHands =
                new HandListWindow(Workflow.Get<IHandsOnTableProvider>().
                    GetLastHandsOnTable(TableHwnd).Where(x => IsInterestingHand(x))
                    .Take(50).Select(x => new HandViewData(x, x.Heroname))) { MaxHeight = 500 };

            windowLastPlayedHands.SetOpenInCenterMouse();

            windowLastPlayedHands.Show();
        }, CanShowLastHands);

        /// <summary>
        /// A hand counts when it reached showdown, when any action's amount is more than four big
        /// blinds, or when it holds at least two actions that are not bets. With BBAmount 2, an
        /// amount of 10 gives 5 and qualifies, while 8 gives exactly 4 and does not.
        /// </summary>
        private bool IsInterestingHand(Hand x)
        {
            if (x.HasShowDown)
            {
                return true;
            }

            bool didPlay = false;
            foreach (var action in x.GetAllActions())
            {
                if (action.Amount / x.BBAmount > 4)
                {
                    return true;
                }

                // didPlay marks the first non-bet action, and the second one returns true.
                if (action.Type != Poker.ActionTypes.Bet)
                {
                    if (didPlay)
                    {
                        return true;
                    }

                    didPlay = true;
                }
            }

            return false;
        }

        private bool CanShowLastHands()
        {
            var hands = Workflow.Get<IHandsOnTableProvider>().GetLastHandsOnTable(TableHwnd);
            // A null list from the provider disables the command instead of failing.
            if (hands == null)
            {
                return false;
            }
            return hands.Any(x => IsInterestingHand(x));
        }
    }
}
