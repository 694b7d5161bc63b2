using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Common
{
    /// <summary>
    /// Slides an element by a TranslateTransform while fading it.
    /// </summary>
    public static class TranslateAnimationExtensions
    {
        /// <summary>
        /// Moves the element from (fromX, fromY) to (toX, toY) in durationMs, easing each axis, and
        /// fades it to opacityTo (a negative value leaves the opacity alone) in opacityDurationMs
        /// (durationMs when negative). keepOpacity holds the faded value; otherwise it falls back
        /// when the fade ends. onCompleted runs once the move ends.
        /// </summary>
        public static void AnimateTranslate(this UIElement el, double fromX, double fromY, double toX, double toY,
            EasingMode easeX, EasingMode easeY, double opacityTo, Action onCompleted, int durationMs, bool keepOpacity,
            int delayMs = 0, int opacityDurationMs = -1)
        {
            var transform = new TranslateTransform(fromX, fromY);
            el.RenderTransform = transform;

            var animationX = new DoubleAnimation
            {
                To = toX,
                Duration = TimeSpan.FromMilliseconds(durationMs),
                EasingFunction = new ExponentialEase { EasingMode = easeX },
                BeginTime = TimeSpan.FromMilliseconds(delayMs),
            };
            var animationY = new DoubleAnimation
            {
                To = toY,
                Duration = TimeSpan.FromMilliseconds(durationMs),
                EasingFunction = new ExponentialEase { EasingMode = easeY },
                BeginTime = TimeSpan.FromMilliseconds(delayMs),
            };
            if (onCompleted != null)
                animationX.Completed += (s, e) => onCompleted();

            transform.BeginAnimation(TranslateTransform.XProperty, animationX);
            transform.BeginAnimation(TranslateTransform.YProperty, animationY);

            if (opacityTo >= 0)
            {
                el.AnimateOpacity(opacityTo, opacityDurationMs >= 0 ? opacityDurationMs : durationMs, null,
                    keepOpacity ? FillBehavior.HoldEnd : FillBehavior.Stop, null, delayMs);
            }
        }
    }
}
