/*
 * Defines a template column that raises a parameterless ActualWidthChanged event whenever its
 * ActualWidth dependency property changes. ActualSizeBindingHelper subscribes to this event to
 * mirror the column's width.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class NotifyWidthChangedDataGridColumn : DataGridTemplateColumn
    {
        private Action actualWidthChanged;
        public event Action ActualWidthChanged
        {
            add
            {
                Action handler;
                var handler2 = actualWidthChanged;
                // This is a lock-free update. If another thread replaced the delegate between the
                // read and CompareExchange, the returned value differs and the combine is retried
                // on the newer delegate.
                do
                {
                    handler = handler2;
                    var newValue = (Action)Delegate.Combine(handler, value);
                    handler2 = Interlocked.CompareExchange(ref actualWidthChanged, newValue, handler);
                } while (handler != handler2);
            }
            remove
            {
                Action handler;
                var handler2 = actualWidthChanged;
                do
                {
                    handler = handler2;
                    var newValue = (Action)Delegate.Remove(handler, value);
                    handler2 = Interlocked.CompareExchange(ref actualWidthChanged, newValue, handler);
                } while (handler != handler2);
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Handlers run after the base call, so ActualWidth already holds the new value when
            // they read it. With no subscribers, nothing is invoked.
            if (e.Property == ActualWidthProperty)
            {
                // execute all delegatges
                actualWidthChanged?.Invoke();
            }
        }
    }
}
