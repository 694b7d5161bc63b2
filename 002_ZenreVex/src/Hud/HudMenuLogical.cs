/*
 * Builds a draggable HUD menu view and keeps HUD menus moving together. While the view is dragged,
 * each move is published on the event aggregator as a HudMenuMoved event carrying this instance
 * and a delta given as a fraction of the enclosing Grid's size. MovedByOtherHudMenu takes such an
 * event and drops the ones this instance raised. MoveHudMenu then turns the fraction back into
 * pixels of its own Grid. A menu follows only when its HudDeltaParams equal the sender's and,
 * unless replayer sync is enabled, both menus have the same IsReplayer value.
 */
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using Microsoft.Practices.Prism.ViewModel;

namespace ZenreVex.Hud
{
    public class HudMenuLogical : FrameworkElementLogical
    {
        public GameTypeOption GameType { get; set; }

        public int HudProfileId { get; set; }

        public ISwitchProfileDialogObserver ISwitchProfileDialogObserver { get; set; }

        public HudDeltaParams HudDeltaParams { get; set; }

        public IntPtr TableHwnd { get; set; }

        public bool IsReplayer { get; set; }

        public override FrameworkElement GetRootView()
        {
            var hudMenuView = new HudMenuView
            {
                DataContext = new HudMenuViewModel(GameType, HudProfileId, ISwitchProfileDialogObserver, TableHwnd),
                Background = "#01000000".ToBrush()
            };

            MovingHelper.SetEnabled(hudMenuView, true);
            MovingHelper.SetContainerType(hudMenuView, MovingHelper.ContainerTypes.Parent);
            MovingHelper.SetMoveByLeftMouse(hudMenuView, true);
            MovingHelper.SetSubsribeOnPreviewEvents(hudMenuView, true);
            MovingHelper.SetAllowCaptureMouse(hudMenuView, false);
            MovingHelper.SetPublishBoolEventContinuosly(hudMenuView, true);
            MovingHelper.AddMovedHandler(hudMenuView, (sender, args) =>
            {
                var parent = ((UIElement)sender).FindParent<Grid>();
                // Dividing by the Grid's size makes the delta independent of table size: a 40 px
                // drag on an 800 px wide Grid gives 0.05, which moves a menu on a 1000 px wide
                // Grid by 50 px.
                var delta = new Point(args.Delta.X / parent.ActualWidth, args.Delta.Y / parent.ActualHeight);

                Workflow.EventAggregator.GetEvent<HudMenuMoved>().Publish(
                    new HudMenuMovedEventArgs { HudMenuLogical = this, Delta = delta });
            });

            return hudMenuView;
        }

        private void MovedByOtherHudMenu(HudMenuMovedEventArgs args)
        {
            if (!ReferenceEquals(args.HudMenuLogical, this))
            {
                MoveHudMenu(args);
            }
        }

        private void MoveHudMenu(HudMenuMovedEventArgs args)
        {
            // With sync off, replayer menus and live-table menus never move each other.
            if (!ConfigReplayer.I.SynscronizeHUDWithRealGame)
            {
                if (IsReplayer != args.HudMenuLogical.IsReplayer)
                {
                    return;
                }
            }

            // With no Grid ancestor there is no size to scale against, so the event is ignored.
            Grid parent = RootView?.FindParent<Grid>();
            if (parent == null)
            {
                return;
            }

            HudDeltaParams hudDeltaParams = args.HudMenuLogical.HudDeltaParams;
            // The replayer flag was settled above; the copy compares the other parameters only.
            hudDeltaParams.IsReplayer = HudDeltaParams.IsReplayer;
            if (hudDeltaParams.Equals(this.HudDeltaParams) && !ReferenceEquals(args.HudMenuLogical, this))
            {
                RootView.ShiftMargin(parent.ActualWidth * args.Delta.X, parent.ActualHeight * args.Delta.Y);
            }
        }
    }
}
