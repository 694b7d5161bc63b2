/*
 * Fades a FrameworkElement in or out whenever its attached Visibility value changes, and sets the
 * element's real Visibility only where the fade allows it. Showing sets Opacity to 0 and
 * Visibility to Visible, then animates Opacity to 1 after a delay. Hiding animates Opacity to 0
 * and collapses or hides the element in the completion callback. Elements that are not loaded skip
 * the animation and take the new value at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Common
{
	public class HidingHelper
	{
		/// <summary>
		/// Callers set this value instead of the element's own Visibility; each change runs
		/// OnVisibilityChanged, which moves the real Visibility toward it.
		/// </summary>
		public static readonly DependencyProperty VisibilityProperty =
			DependencyProperty.RegisterAttached("Visibility", typeof(Visibility), typeof(HidingHelper),
				new PropertyMetadata(Visibility.Visible, OnVisibilityChanged));

		/// <summary>
		/// Length of each fade in milliseconds, 200 unless set; it is also read from a group
		/// sibling to delay another element's fade-in.
		/// </summary>
		public static readonly DependencyProperty AnimationDurationMsProperty =
			DependencyProperty.RegisterAttached("AnimationDurationMs", typeof(int), typeof(HidingHelper),
				new PropertyMetadata(200));

		/// <summary>
		/// Elements under one Panel with the same non-null group name delay their fade-in by a
		/// group member's fade duration.
		/// </summary>
		public static readonly DependencyProperty VisibilityGroupProperty =
			DependencyProperty.RegisterAttached("VisibilityGroup", typeof(string), typeof(HidingHelper),
				new PropertyMetadata(null));

		/// <summary>
		/// Lower bound on the delay before a fade-in starts, 0 unless set.
		/// </summary>
		public static readonly DependencyProperty UnhideDelayMsProperty =
			DependencyProperty.RegisterAttached("UnhideDelayMs", typeof(int), typeof(HidingHelper),
				new PropertyMetadata(0));

		public static Visibility GetVisibility(DependencyObject obj)
		{
			return (Visibility)obj.GetValue(VisibilityProperty);
		}

		public static void SetVisibility(DependencyObject obj, Visibility value)
		{
			obj.SetValue(VisibilityProperty, value);
		}

		public static int GetAnimationDurationMs(DependencyObject obj)
		{
			return (int)obj.GetValue(AnimationDurationMsProperty);
		}

		public static void SetAnimationDurationMs(DependencyObject obj, int value)
		{
			obj.SetValue(AnimationDurationMsProperty, value);
		}

		public static string GetVisibilityGroup(DependencyObject obj)
		{
			return (string)obj.GetValue(VisibilityGroupProperty);
		}

		public static void SetVisibilityGroup(DependencyObject obj, string value)
		{
			obj.SetValue(VisibilityGroupProperty, value);
		}

		public static int GetUnhideDelayMs(DependencyObject obj)
		{
			return (int)obj.GetValue(UnhideDelayMsProperty);
		}

		public static void SetUnhideDelayMs(DependencyObject obj, int value)
		{
			obj.SetValue(UnhideDelayMsProperty, value);
		}

		private static void OnVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The target must be a FrameworkElement, or this cast throws.
			var el = (FrameworkElement)d;

			if (e.NewValue == e.OldValue)
				return;

			if ((Visibility)e.NewValue == Visibility.Visible)
			{
				// An element that is not loaded is made visible at once, with no fade and no
				// delay.
				if (!el.IsLoaded)
				{
					el.Visibility = Visibility.Visible;
					return;
				}

				int animationDurationMs = 0;
				// Takes the AnimationDurationMs of the first child in the parent Panel that shares
				// the group name, which may be the element itself.
				if (GetVisibilityGroup(el) != null && el.FindParent<Panel>() != null)
				{
					foreach (UIElement child in el.FindParent<Panel>().Children)
					{
						if (GetVisibilityGroup(child) == GetVisibilityGroup(el))
						{
							animationDurationMs = GetAnimationDurationMs(child);
							break;
						}
					}
				}

				// Example: a sibling duration of 200 and UnhideDelayMs of 50 give a 200 ms delay;
				// without a group, an UnhideDelayMs of 50 gives 50.
				animationDurationMs = Math.Max(animationDurationMs, GetUnhideDelayMs(d));

				// Opacity goes to 0 before Visibility becomes Visible, so the element is
				// transparent while it waits for the delayed fade.
				el.Opacity = 0;
				el.Visibility = Visibility.Visible;
				el.AnimateOpacity(1, GetAnimationDurationMs(d), new ExponentialEase() { EasingMode = EasingMode.EaseOut },
					fillBehavior: FillBehavior.HoldEnd,
					onCompleted: () => {
						// Acts only if the attached value is still Visible, so a change made
						// during the fade is not overridden.
						if (GetVisibility(el) == Visibility.Visible)
							el.Visibility = Visibility.Visible;
					},
					delayMs: animationDurationMs);
			}
			else if ((Visibility)e.NewValue == Visibility.Collapsed || (Visibility)e.NewValue == Visibility.Hidden)
			{
				// WPF doesn't always render controls visible,
				// so opacity animation won't be run

				if (el.IsLoaded)
				{
					// An element that is already fully transparent has nothing to fade out, so it
					// takes the new value at once.
					if (el.Opacity == 0)
						el.Visibility = (Visibility)e.NewValue;
					else
					{
						el.AnimateOpacity(0, GetAnimationDurationMs(d), new ExponentialEase() { EasingMode = EasingMode.EaseIn },
							fillBehavior: FillBehavior.HoldEnd,
							onCompleted: () => {
								// Applies Collapsed or Hidden only if the attached value has not
								// changed since the fade began.
								if (GetVisibility(el) == (Visibility)e.NewValue)
									el.Visibility = (Visibility)e.NewValue;
							});
					}
				}
				else
					el.Visibility = (Visibility)e.NewValue;
			}
		}
	}
}
