/*
 * Lets an element react to a left-button double click through attached properties. Setting a
 * non-null Command or DoubleClickObserver turns Enabled on, and Enabled set to true hooks
 * PreviewMouseLeftButtonDown on the element. On the second click of a sequence the handler runs
 * the Command with CommandParameter, if a command is set, then notifies the observer and marks the
 * event handled.
 */
using System.Windows;
using System.Windows.Input;

namespace Common
{
    public class DoubleClickHelper
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command",
            typeof(ICommand), typeof(DoubleClickHelper), new PropertyMetadata(null, (a, b) =>
            {
                // Setting a command alone is enough to start listening; clearing it back to null
                // does not turn Enabled off.
                if (b.NewValue != null && !GetEnabled(a))
                    SetEnabled(a, true);
            }));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.RegisterAttached(
            "CommandParameter", typeof(object), typeof(DoubleClickHelper), new PropertyMetadata(null));

        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled",
            typeof(bool), typeof(DoubleClickHelper), new PropertyMetadata(false, (a, b) =>
            {
                if ((bool)b.NewValue)
                {
                    var el = (FrameworkElement)a;
                    el.PreviewMouseLeftButtonDown += (s, e1) =>
                    {
                        // ClickCount counts clicks in a rapid sequence, so 2 matches only the
                        // second click; a third quick click gives 3 and does not fire again.
                        if (e1.ClickCount == 2)
                        {
                            ICommand command = GetCommand(el);
                            if (command != null)
                            {
                                // The command and parameter are read at click time, so later
                                // changes to either are picked up, and CanExecute is not consulted
                                // before Execute.
                                command.Execute(GetCommandParameter(el));
                            }

                            GetDoubleClickObserver(el)?.OnDoubleClick();
                            // Handling the tunneling event keeps the bubbling MouseLeftButtonDown
                            // for this click from reaching ordinary handlers.
                            e1.Handled = true;
                        }
                    };
                }
            }));

        public static readonly DependencyProperty DoubleClickObserverProperty = DependencyProperty.RegisterAttached(
            "DoubleClickObserver", typeof(IDoubleClickObserver), typeof(DoubleClickHelper),
            new PropertyMetadata(null, (a, b) =>
            {
                // Same rule as Command: an observer alone switches the listener on.
                if (b.NewValue != null && !GetEnabled(a))
                    SetEnabled(a, true);
            }));

        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        public static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }

        public static void SetCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParameterProperty, value);
        }

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static IDoubleClickObserver GetDoubleClickObserver(DependencyObject obj)
        {
            return (IDoubleClickObserver)obj.GetValue(DoubleClickObserverProperty);
        }

        public static void SetDoubleClickObserver(DependencyObject obj, IDoubleClickObserver value)
        {
            obj.SetValue(DoubleClickObserverProperty, value);
        }
    }
}
