/*
 * Slides a popup's child down from above its final position when the popup opens, and slides it
 * back up while fading it out when IsOpen turns false. Opening runs PopupAppearing through the
 * Opened event. This creates the shared _translator that PopupDisappearing later animates, so
 * closing uses the transform left by the most recent opening. Once the slide-out completes, the
 * child's transform is cleared.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MaterialDalronexDesign
{
    public class MaterialPopup : Popup
    {
        #region Private Members

        /// <summary>
        /// Replaced with a new transform on each opening; the closing animation runs on whichever
        /// one is current.
        /// </summary>
        private TranslateTransform _translator;

        #endregion

        #region Protected Implementations

        /// <summary>
        /// Initializes the <see cref="P:System.Windows.Controls.Primitives.Popup.Child"/> property
        /// before the <see cref="T:System.Windows.Controls.Primitives.Popup"/> is displayed.
        /// </summary>
        /// <param name="e">
        /// An <see cref="T:System.EventArgs"/> that contains no event data.
        /// </param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            Child.RenderTransform = _translator;
            // Subscribing here makes every later opening run the slide-in.
            Opened += OnSlideCompleted;
        }

        /// <summary>
        /// This method is invoked when the IsOpen property changes.
        /// </summary>
        /// <param name="e">
        /// A System.Windows.DependencyPropertyChangedEventArgs that contains the event data.
        /// </param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only a change to false starts the slide-out, and it starts before the base class
            // handles the change.
            if ((e.Property == IsOpenProperty) && !(bool)e.NewValue)
            {
                PopupDisappearing();
            }

            base.OnPropertyChanged(e);
        }
        #endregion

        #region Animations

        private void PopupAppearing()
        {
            // Hit testing stays off while the child moves, so clicks can't land on sliding
            // content; Completed turns it back on.
            Child.IsHitTestVisible = false;
            _translator = new TranslateTransform();

            Child.RenderTransform = _translator;

            // With a 120-pixel child, Y runs from -120 to 0 over 300 ms; Stop then returns Y to
            // its base value 0, the same as the end value.
            DoubleAnimation slideDown = new DoubleAnimation()
            {
                From = -((Child as FrameworkElement).ActualHeight),
                To = 0,
                EasingFunction = new ExponentialEase()
                {
                    EasingMode = EasingMode.EaseOut
                },
                Duration = new Duration(TimeSpan.FromMilliseconds(300)),
                FillBehavior = FillBehavior.Stop
            };
            slideDown.Completed += delegate
            {
                Child.IsHitTestVisible = true;
            };

            _translator.BeginAnimation(TranslateTransform.YProperty, slideDown);
        }

        private void PopupDisappearing()
        {
            DoubleAnimation slideTop;

            // Runs in 150 ms, half the opening time, and with the default HoldEnd fill keeps the
            // child at minus its height until OnSlideOutCompleted removes the transform.
            slideTop = new DoubleAnimation()
            {
                From = 0,
                To = -((Child as FrameworkElement).ActualHeight),
                EasingFunction = new ExponentialEase
                {
                    EasingMode = EasingMode.EaseIn
                },
                Duration = new Duration(TimeSpan.FromMilliseconds(150))
            };
            slideTop.Completed += new EventHandler(OnSlideOutCompleted);

            _translator.BeginAnimation(TranslateTransform.YProperty, slideTop);
            // Stop restores the base opacity after 150 ms, so the next opening starts fully
            // opaque.
            Child.AnimateOpacity(150, 1, 0, new ExponentialEase { EasingMode = EasingMode.EaseIn }, FillBehavior.Stop);
        }

        #endregion

        #region Workaround Implementations

        void OnSlideCompleted(object sender, EventArgs e)
        {
            PopupAppearing();
        }

        /// <summary>
        /// Clears the held offset by removing the transform; the next opening installs a fresh one.
        /// </summary>
        void OnSlideOutCompleted(object sender, EventArgs e)
        {
            if (Child != null)
            {
                Child.RenderTransform = null;
            }
        }
        #endregion
    }
}
