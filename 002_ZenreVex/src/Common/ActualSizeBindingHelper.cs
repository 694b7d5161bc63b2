/*
 * Copies an element's rendered size into the attached ActualWidth and ActualHeight properties so
 * that bindings can observe it. Setting Enabled to true subscribes a handler that writes the
 * current size after every change, and until then both properties keep their default of 0.0. A
 * NotifyWidthChangedDataGridColumn gets only its width mirrored, through its own
 * ActualWidthChanged event. Any other FrameworkElement gets both width and height mirrored through
 * SizeChanged.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class ActualSizeBindingHelper
    {
        #region ActualHeight & ActualWidth Attached Property

        /// <summary>
        /// Holds a copy and not the live value: it reads 0.0 until the first size change after
        /// Enabled is set, and writing it by hand does not resize the element.
        /// </summary>
        public static readonly DependencyProperty ActualWidthProperty = DependencyProperty.RegisterAttached("ActualWidth", typeof(double), typeof(ActualSizeBindingHelper), new PropertyMetadata(0.0));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetActualWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(ActualWidthProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetActualWidth(DependencyObject obj, double value)
        {
            obj.SetValue(ActualWidthProperty, value);
        }

        public static readonly DependencyProperty ActualHeightProperty = DependencyProperty.RegisterAttached("ActualHeight", typeof(double), typeof(ActualSizeBindingHelper), new PropertyMetadata(0.0));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetActualHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(ActualHeightProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetActualHeight(DependencyObject obj, double value)
        {
            obj.SetValue(ActualHeightProperty, value);
        }

        #endregion

        #region Enabled Attached Property
        /// <summary>
        /// The callback acts only on a change to true. An element that is neither that column type
        /// nor a FrameworkElement is left unchanged.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(ActualSizeBindingHelper), new PropertyMetadata(false, EnabledPropertyChanged));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void EnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The column is tested separately because a DataGridColumn is not a FrameworkElement
            // and has no SizeChanged event, so only its width can be reported.
            if (d is NotifyWidthChangedDataGridColumn)
            {
                var column = (NotifyWidthChangedDataGridColumn)d;

                //signal changes immediately
                if ((bool)e.NewValue)
                    column.ActualWidthChanged += delegate { SetActualWidth(d, column.ActualWidth); };
            }
            else if (d is FrameworkElement)
            {
                var el = (FrameworkElement)d;

                //signal changes immediately
                if ((bool)e.NewValue)
                    el.SizeChanged += delegate { SetActualWidth(el, el.ActualWidth); SetActualHeight(el, el.ActualHeight); }; //SizeChanged is called by WPF when ActualWidth has changed
            }
        }
        #endregion
    }
}
