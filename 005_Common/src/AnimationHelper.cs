/*
 * Defines two WPF attached properties: a Guid that WithSessionId writes onto an animation
 * timeline, and a flag that, once set to true, makes an element call AnimateOpacity(1, 150) each
 * time its Loaded event fires.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Common
{
    public static class AnimationHelper
    {
        public static readonly DependencyProperty GuidProperty = DependencyProperty.RegisterAttached("Guid",
            typeof(Guid), typeof(AnimationHelper), new PropertyMetadata(Guid.Empty));

        public static readonly DependencyProperty AnimateOpacityOnLoadedProperty = DependencyProperty.RegisterAttached(
            "AnimateOpacityOnLoaded", typeof(bool), typeof(AnimationHelper), new PropertyMetadata(false, (a, b) =>
            {
                // Only a change to true attaches the Loaded handler, and a later change to false
                // leaves it attached; the cast requires the target to be a FrameworkElement.
                if ((bool)b.NewValue)
                {
                    var el = (FrameworkElement)a;
                    el.Loaded += (s, e1) =>
                    {
                        el.AnimateOpacity(1, 150);
                    };
                }
            }));

        public static Guid GetGuid(DependencyObject obj)
        {
            return (Guid)obj.GetValue(GuidProperty);
        }

        public static void SetGuid(DependencyObject obj, Guid value)
        {
            obj.SetValue(GuidProperty, value);
        }

        /// <summary>
        /// Stores the id on the timeline itself and returns that same instance, so the call can be
        /// chained where the animation is built.
        /// </summary>
        public static T WithSessionId<T>(this T anim, Guid sessionId) where T : AnimationTimeline
        {
            AnimationHelper.SetGuid(anim, sessionId);

            return anim;
        }

        public static bool GetAnimateOpacityOnLoaded(DependencyObject obj)
        {
            return (bool)obj.GetValue(AnimateOpacityOnLoadedProperty);
        }

        public static void SetAnimateOpacityOnLoaded(DependencyObject obj, bool value)
        {
            obj.SetValue(AnimateOpacityOnLoadedProperty, value);
        }
    }
}
