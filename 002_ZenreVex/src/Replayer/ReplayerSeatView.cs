/*
 * A WPF seat control for a poker hand replayer that turns view-model events into animations. It
 * picks up the seat's ReplayerSeatViewModel from DataContext and, on Loaded, subscribes its
 * handlers to that model's events. The handlers move chip stacks between the seat centre, the bet
 * spot and the pot, fade cards on fold, flash the action name and grow or shrink the seat shadow.
 * Every chip move goes through AnimateTranslate, which offsets the element from its laid-out spot
 * and eases it to a target offset. Some moves end with a callback that writes new bet and chip
 * totals back to the model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Interaction logic for ReplayerSeatView.xaml
    /// </summary>
    public partial class ReplayerSeatView : UserControl
    {
        /// <summary>
        /// Duration of every translation and fade started by AnimateTranslate, including the
        /// opacity fade it adds.
        /// </summary>
        public int ChipsAnimationDurationMs = 500;
        public int FoldAnimationDurationMs = 500;
        public int ActionAnimationDurationMs = 150;
        public int IsActiveAnimationDurationMs = 200;
        public int ChipsFromPotAtSdAnimDelayMs = 500;

        public ReplayerSeatView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        /// <summary>
        /// How long the action label stays at full opacity before fading out: 200 ms while
        /// auto-playing and 1000 ms otherwise. It is used as the BeginTime of the fade-out.
        /// </summary>
        public int LastActionShowDurationMs
        {
            get { return ViewModel.ParentHandViewModel.IsAutoPlaying ? 200 : 1000; }
        }

        /// <summary>
        /// Null when DataContext is unset or is another type; OnChipsToPotAnimated and both fold
        /// handlers return early in that case.
        /// </summary>
        public ReplayerSeatViewModel ViewModel
        {
            get
            {
                return this.DataContext as ReplayerSeatViewModel;
            }
        }

        public FrameworkElement ChipsView
        {
            get
            {
                return ChipsStackPanel;
            }
        }

        /// <summary>
        /// Starts the stack at the seat centre and slides it to its own spot while fading in. For
        /// example, a centre of (200,150) and a chips corner of (180,100) give a start offset of
        /// (20,50) that eases to (0,0).
        /// </summary>
        public void OnChipsAnimated()
        {
            Point seatCenter = this.ViewModel.SeatBounds.Center;

            double deltaXChips = seatCenter.X - this.ViewModel.ChipsLeftBottomCorner.X;

            double deltaY = seatCenter.Y - this.ViewModel.ChipsLeftBottomCorner.Y;

            this.AnimateTranslate(this.ChipsView, deltaXChips, deltaY, 0.0, 0.0, EasingMode.EaseOut, EasingMode.EaseInOut, 1.0, null);
        }

        /// <summary>
        /// The reverse of OnChipsAnimated: the stack slides from its spot to the seat centre and
        /// fades to 0. When the X animation ends, SetBetAmountToZero clears both amounts.
        /// </summary>
        public void OnChipsBackAnimated()
        {
            //bet view initial left-top position
            double fromX = 0;
            double fromY;

            Point seatCenter = this.ViewModel.SeatBounds.Center;

            fromX = seatCenter.X - this.ViewModel.ChipsLeftBottomCorner.X;

            fromY = seatCenter.Y - this.ViewModel.ChipsLeftBottomCorner.Y;

            this.AnimateTranslate(this.ChipsView, 0, 0, fromX, fromY, EasingMode.EaseIn, EasingMode.EaseIn, 0.0, SetBetAmountToZero);
        }

        /// <summary>
        /// The stack is built from the absolute value of the rounded delta, so a negative change
        /// still shows a positive pile. Opacity is set to 1 first so the fade to 0 starts from
        /// fully visible.
        /// </summary>
        public void OnExtraChipsBackAnimated(double deltaChipsAmount, double deltaBetAmount)
        {
            ExtraChips.Content = this.CreateChipsView(deltaChipsAmount.Rounded(2).Abs());
            ExtraChips.Opacity = 1;

            //bet view initial left-top position
            double fromX = 0;
            double fromY;
            //seat initial centralized position

            Point seatCenter = this.ViewModel.SeatBounds.Center;

            fromX = seatCenter.X - this.ViewModel.ChipsLeftBottomCorner.X;

            fromY = seatCenter.Y - this.ViewModel.ChipsLeftBottomCorner.Y;

            this.AnimateTranslate(this.ExtraChips, 0, 0, fromX, fromY, EasingMode.EaseIn, EasingMode.EaseIn, 0.0, null);
        }

        /// <summary>
        /// The signed, rounded delta builds a pile that moves from the seat centre to the bet spot.
        /// With keepOpacity false, the fade-in is not held once it finishes. The model totals
        /// change only in the completion callback, after the move ends. Only the bet delta is
        /// rounded there; the chips delta is added as given.
        /// </summary>
        public void OnExtraChipsAnimated(double deltaChipsAmount, double deltaBetAmount)
        {
            this.ExtraChips.Content = this.CreateChipsView(deltaChipsAmount.Rounded(2));

            //seat initial centralized position

            Point seatCenter = this.ViewModel.SeatBounds.Center;

            double deltaX = seatCenter.X - this.ViewModel.ChipsLeftBottomCorner.X;

            double deltaY = seatCenter.Y - this.ViewModel.ChipsLeftBottomCorner.Y;

            this.AnimateTranslate(this.ExtraChips, deltaX, deltaY, 0.0, 0.0, EasingMode.EaseOut, EasingMode.EaseIn, 1.0, delegate()
            {
                ReplayerSeatViewModel viewModel = this.ViewModel;

                if (viewModel != null)
                {
                    // The signed deltas are added, so a negative delta lowers the totals.
                    viewModel.BetAmount += deltaBetAmount.Rounded(2);

                    viewModel.ChipsAmount += deltaChipsAmount;
                }

                if (this.ExtraChips != null)
                {
                    this.ExtraChips.Opacity = 0;
                }
            }, false);
        }

        /// <summary>
        /// Moves the bet stack from its spot toward the pot while fading out. FillBehavior.Stop
        /// applies to both the move and the fade, so once they finish the stack drops back to its
        /// laid-out spot and earlier opacity. The completion callback then zeroes the bet and chip
        /// amounts.
        /// </summary>
        public void OnChipsToPotAnimated(Point potCenter)
        {
            ReplayerSeatViewModel viewModel = ViewModel;

            if (viewModel == null)
            {
                return;
            }

            double deltaX = potCenter.X - viewModel.ChipsLeftBottomCorner.X;

            double deltaY = potCenter.Y - viewModel.ChipsLeftBottomCorner.Y;

            this.AnimateTranslate(ChipsView, 0, 0, deltaX, deltaY, EasingMode.EaseInOut, EasingMode.EaseInOut, 0.0, this.SetBetAmountToZero, false, 0, FillBehavior.Stop);
        }

        public void OnChipsToPotBackAnimated(Point potCenterPoint)
        {
            double fromX;
            double fromY;

            // Hidden at once so the fade to 1 below starts from invisible rather than from the
            // current opacity.
            ChipsView.Opacity = 0;

            // Offset from the chips corner to the pot centre; the stack starts there and returns
            // to (0,0).
            fromX = -ViewModel.ChipsLeftBottomCorner.X + potCenterPoint.X;
            fromY = -ViewModel.ChipsLeftBottomCorner.Y + potCenterPoint.Y;

            AnimateTranslate(ChipsView, fromX, fromY, 0, 0, EasingMode.EaseInOut, EasingMode.EaseInOut, 1, null);
        }

        /// <summary>
        /// An active seat gets a shadow with blur 15 and depth 5; an inactive seat animates both
        /// back to 0. Each change takes IsActiveAnimationDurationMs.
        /// </summary>
        public void OnIsActiveAnimated()
        {
            if (!ViewModel.IsActive)
            {
                SeatShadowEffect.BeginAnimation(DropShadowEffect.BlurRadiusProperty, new DoubleAnimation(0, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
                SeatShadowEffect.BeginAnimation(DropShadowEffect.ShadowDepthProperty, new DoubleAnimation(0, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
            }
            else
            {
                SeatShadowEffect.BeginAnimation(DropShadowEffect.BlurRadiusProperty, new DoubleAnimation(15, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
                SeatShadowEffect.BeginAnimation(DropShadowEffect.ShadowDepthProperty, new DoubleAnimation(5, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
            }
        }

        public void OnChipsToWinnerAnimated(double wonchips, double wonamount)
        {
            double deltaX;
            double deltaY;

            // Starting offset is the hand's pot chip start point measured from this seat's chips
            // corner, so the stack appears to come from the pot.
            deltaX = this.ViewModel.ParentHandViewModel.PotChipsStartPoint.X - this.ViewModel.ChipsLeftBottomCorner.X;

            deltaY = this.ViewModel.ParentHandViewModel.PotChipsStartPoint.Y - this.ViewModel.ChipsLeftBottomCorner.Y;

            // An opacityTo of -1 makes AnimateTranslate skip its opacity animation, so only the
            // position moves.
            this.AnimateTranslate(this.ChipsView, deltaX, deltaY, 0.0, 0.0, EasingMode.EaseInOut, EasingMode.EaseInOut, -1, null);
        }

        public void OnFoldBackAnimated()
        {
            ReplayerSeatViewModel viewModel = ViewModel;

            if (viewModel == null)
            {
                return;
            }

            // Hidden cards fade back in only when the list has items. Visible cards fade in
            // whenever the list is non-null, even when it is empty.
            if (viewModel.HiddenCards != null && viewModel.HiddenCards.Count > 0)
            {
                this.HiddenCards.Opacity = 0.0;
                this.HiddenCards.AnimateOpacity(1.0, this.FoldAnimationDurationMs);
            }

            if (viewModel.VisibleCards != null)
            {
                this.VisibleCards.Opacity = 0.0;
                this.VisibleCards.AnimateOpacity(1.0, this.FoldAnimationDurationMs);
            }
        }

        public void OnFoldAnimated()
        {
            ReplayerSeatViewModel viewModel = ViewModel;

            if (viewModel == null)
            {
                return;
            }

            if (viewModel.HiddenCards != null && viewModel.HiddenCards.Count > 0)
            {
                // The flag is raised before the fade and cleared in its completion handler.
                // Because FillBehavior.Stop restores the element's opacity when the fade ends, the
                // state after the fade comes from that cleared flag, not from the animation.
                viewModel.IsCardsHidden = true;

                this.HiddenCards.AnimateOpacity(0, this.FoldAnimationDurationMs, null, FillBehavior.Stop, delegate()
                {
                    this.ViewModel.IsCardsHidden = false;
                });
            }

            if (viewModel.VisibleCards != null && viewModel.VisibleCards.Count > 0)
            {
                viewModel.IsCardsVisible = true;

                this.VisibleCards.AnimateOpacity(0, this.FoldAnimationDurationMs, null, FillBehavior.Stop, delegate()
                {
                    this.ViewModel.IsCardsVisible = false;
                });
            }
        }

        /// <summary>
        /// The nickname is hidden while the action label fades in over ActionAnimationDurationMs.
        /// The fade-out is only queued once the fade-in completes. With auto-play, that is 150 ms
        /// in, a 200 ms hold and 150 ms out; otherwise the hold is 1000 ms.
        /// </summary>
        public void OnActionAnimated(ActionTypes actionType)
        {
            NicknameTextBlock.Opacity = 0;

            this.ActionTextBlock.Text = actionType.ToLongAbbr().ToUpper();

            DoubleAnimation da = new DoubleAnimation();
            da.To = 1.0;
            da.Duration = TimeSpan.FromMilliseconds(this.ActionAnimationDurationMs);
            da.Completed += delegate
            {
                DoubleAnimation nda = new DoubleAnimation();
                nda.To = 0;
                nda.Duration = TimeSpan.FromMilliseconds(this.ActionAnimationDurationMs);
                nda.Completed += delegate
                {
                    // The nickname comes back only if the label's opacity is near zero when this
                    // fade-out completes.
                    if (this.ActionTextBlock.Opacity.IsAlmostZero())
                    {
                        NicknameTextBlock.Opacity = 1;
                    }
                };

                ReplayerHandViewModel parentHandViewModel = null;

                if (ViewModel != null)
                {
                    parentHandViewModel = ViewModel.ParentHandViewModel;
                }

                // Without a parent hand view model no fade-out is started, so the label stays
                // visible and the nickname stays hidden.
                if (parentHandViewModel == null)
                {
                    return;
                }

                nda.BeginTime = TimeSpan.FromMilliseconds(this.LastActionShowDurationMs);

                this.ActionTextBlock.BeginAnimation(UIElement.OpacityProperty, nda);
            };
            this.ActionTextBlock.BeginAnimation(UIElement.OpacityProperty, da);
        }

        /// <summary>
        /// Replaces the view's RenderTransform with a new TranslateTransform placed at (fromX,
        /// fromY). Any earlier transform on that view is dropped. X and Y ease to their targets
        /// over ChipsAnimationDurationMs after delayMs, each with its own exponential easing. The
        /// translation uses fillBehavior, while the opacity fade uses HoldEnd or Stop depending on
        /// keepOpacity.
        /// </summary>
        public void AnimateTranslate(FrameworkElement view,
            double fromX,
            double fromY,
            double toX,
            double toY,
            EasingMode easeX,
            EasingMode easeY,
            double opacityTo,
            Action onCompleted,
            bool keepOpacity = true, 
            int delayMs = 0,
            FillBehavior fillBehavior = FillBehavior.HoldEnd)
        {
            TranslateTransform transform = new TranslateTransform(fromX, fromY);

            view.RenderTransform = transform;

            DoubleAnimation animationX = new DoubleAnimation
            {
                To = toX,
                Duration = TimeSpan.FromMilliseconds(this.ChipsAnimationDurationMs),
                EasingFunction = new ExponentialEase() { EasingMode = easeX },
                BeginTime = TimeSpan.FromMilliseconds(delayMs),
                FillBehavior = fillBehavior,
            };

            DoubleAnimation animationY = new DoubleAnimation
            {
                To = toY,
                Duration = TimeSpan.FromMilliseconds(this.ChipsAnimationDurationMs),
                EasingFunction = new ExponentialEase() { EasingMode = easeY },
                BeginTime = TimeSpan.FromMilliseconds(delayMs),
                FillBehavior = fillBehavior,
            };

            if (onCompleted != null)
            {
                // onCompleted is attached only to the X animation. Both axes share the same begin
                // time and duration, so it still fires once, when the move ends.
                animationX.Completed += delegate(object s, EventArgs e)
                {
                    onCompleted();
                };
            }

            transform.BeginAnimation(TranslateTransform.XProperty, animationX);
            transform.BeginAnimation(TranslateTransform.YProperty, animationY);

            // A negative opacityTo turns the fade off. Fading to about zero uses EaseIn and any
            // other target uses EaseOut.
            if (opacityTo >= 0)
            {
                AnimationExtensions.AnimateOpacity(view, opacityTo, this.ChipsAnimationDurationMs, new ExponentialEase() { EasingMode = opacityTo.IsAlmostZero() ? EasingMode.EaseIn : EasingMode.EaseOut }, keepOpacity ? FillBehavior.HoldEnd : FillBehavior.Stop, null, delayMs);
            }
        }

        /// <summary>
        /// The amount goes through ChipHelper.GetChips with the profile's chip set.
        /// ChipHelper.GetChipHeaps then groups the result under the profile's limits on heaps per
        /// bet and chips per heap.
        /// </summary>
        public Replayer.Chips.ChipsView CreateChipsView(double chipsAmount)
        {
            return new Replayer.Chips.ChipsView()
            {
                ChipWidth = this.ViewModel.ChipWidth,
                Chips = ZenreVex.Replayer.Chips.ChipHelper.GetChipHeaps(ZenreVex.Replayer.Chips.ChipHelper.GetChips(chipsAmount, this.ViewModel.ReplayerProfile.Chips), this.ViewModel.ReplayerProfile.MaxChipHeapsInBet, this.ViewModel.ReplayerProfile.MaxChipsInHeap),
            };
        }

        /// <summary>
        /// Clears both the bet and the chip amounts. It serves as the completion callback for the
        /// chips-back move and the move to the pot.
        /// </summary>
        public void SetBetAmountToZero()
        {
            this.ViewModel.BetAmount = 0;
            this.ViewModel.ChipsAmount = 0;
        }

        /// <summary>
        /// The DataContext must already hold a ReplayerSeatViewModel when Loaded fires, because
        /// each subscription dereferences ViewModel directly.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel.ChipsAnimated += OnChipsAnimated;
            ViewModel.ChipsToPotAnimated += OnChipsToPotAnimated;
            ViewModel.ChipsBackAnimated += OnChipsBackAnimated;
            ViewModel.ExtraChipsAnimated += OnExtraChipsAnimated;
            ViewModel.ExtraChipsBackAnimated += OnExtraChipsBackAnimated;
            ViewModel.ChipsToPotBackAnimated += OnChipsToPotBackAnimated;
            ViewModel.ActionAnimated += OnActionAnimated;
            ViewModel.FoldAnimated += OnFoldAnimated;
            ViewModel.FoldBackAnimated += OnFoldBackAnimated;
            ViewModel.ChipsToWinnerAnimated += OnChipsToWinnerAnimated;
            ViewModel.IsActiveAnimated += OnIsActiveAnimated;
        }
    }
}
