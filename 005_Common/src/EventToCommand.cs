/*
 * Turns one chosen event of an element into an ICommand call through attached properties. The
 * first time Command goes from null to non-null, a subscribe handler is hooked to Loaded and also
 * run at once if the element is already loaded. It reads EventType at that moment, attaches one
 * event handler and sets Subscribed so later loads add no other. Each event then reads Command and
 * CommandParameter from the element and hands them to ExecuteCommand, which checks CanExecute
 * first.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Common
{
    public class EventToCommand
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command",
            typeof(ICommand), typeof(EventToCommand), new PropertyMetadata(null, (a, b) =>
            {
                // Targets that are not FrameworkElements are ignored, since Loaded and IsLoaded
                // are needed.
                var el = a as FrameworkElement;
                if (el == null) return;
                // Only the null-to-non-null transition subscribes; swapping one command for
                // another needs no new handler, because the handlers look the command up on each
                // event, and clearing it to null leaves the handlers attached but idle.
                if (b.OldValue == null && b.NewValue != null)
                {
                    if (!GetSubscribed(el))
                    {
                        RoutedEventHandler subscribe = (s, e) =>
                        {
                            // Loaded fires again whenever the element is reloaded, so Subscribed
                            // is rechecked here to keep it to one event handler; EventType is read
                            // only at this point, so a value set after subscription has no effect.
                            if (GetCommand(el) != null && !GetSubscribed(el))
                            {
                                SetSubscribed(el, true);
                                switch (GetEventType(el))
                                {
                                    case EventToCommandEventTypes.MouseEnter:
                                        // The sender is the element itself, so the current Command
                                        // and CommandParameter are read from it on every event.
                                        el.MouseEnter += (s1, e1) => { ExecuteCommand(GetCommand(s1 as UIElement), GetCommandParameter(s1 as UIElement)); };
                                        break;
                                    case EventToCommandEventTypes.MouseLeftButtonDown:
                                        el.MouseLeftButtonDown += (s1, e1) => { ExecuteCommand(GetCommand(s1 as UIElement), GetCommandParameter(s1 as UIElement)); };
                                        break;
                                    case EventToCommandEventTypes.MouseLeave:
                                        el.MouseLeave += (s1, e1) => { ExecuteCommand(GetCommand(s1 as UIElement), GetCommandParameter(s1 as UIElement)); };
                                        break;
                                    case EventToCommandEventTypes.LostFocus:
                                        // LostFocus maps to the tunneling
                                        // PreviewLostKeyboardFocus, which also fires when focus
                                        // moves between the element's children; those moves
                                        // are skipped.
                                        el.PreviewLostKeyboardFocus += (s1, e1) =>
                                        {
                                            var nf = e1.NewFocus as Visual;
                                            // Runs when focus goes to nothing or to an element
                                            // outside this one.
                                            if (nf == null || !el.IsAncestorOf(nf))
                                                ExecuteCommand(GetCommand(s1 as UIElement), GetCommandParameter(s1 as UIElement));
                                        };
                                        break;
                                }
                            }
                        };
                        el.Loaded += subscribe;
                        // When the command is set after the element has loaded, Loaded will not
                        // fire until a reload, so subscribe is called directly; its arguments are
                        // never read.
                        if (el.IsLoaded) subscribe(el, null);
                    }
                }
            }));

        public static readonly DependencyProperty EventTypeProperty = DependencyProperty.RegisterAttached("EventType",
            typeof(EventToCommandEventTypes), typeof(EventToCommand),
            new PropertyMetadata(EventToCommandEventTypes.MouseEnter));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.RegisterAttached(
            "CommandParameter", typeof(object), typeof(EventToCommand), new PropertyMetadata(null));

        /// <summary>
        /// Per-element bookkeeping; setting it to true from outside would stop any event handler
        /// from being attached.
        /// </summary>
        public static readonly DependencyProperty SubscribedProperty = DependencyProperty.RegisterAttached("Subscribed",
            typeof(bool), typeof(EventToCommand), new PropertyMetadata(false));

        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        public static EventToCommandEventTypes GetEventType(DependencyObject obj)
        {
            return (EventToCommandEventTypes)obj.GetValue(EventTypeProperty);
        }

        public static void SetEventType(DependencyObject obj, EventToCommandEventTypes value)
        {
            obj.SetValue(EventTypeProperty, value);
        }

        public static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }

        public static void SetCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParameterProperty, value);
        }

        public static bool GetSubscribed(DependencyObject obj)
        {
            return (bool)obj.GetValue(SubscribedProperty);
        }

        public static void SetSubscribed(DependencyObject obj, bool value)
        {
            obj.SetValue(SubscribedProperty, value);
        }

        private static void ExecuteCommand(ICommand command, object parameter)
        {
            // A null command or CanExecute returning false turns the event into a no-op.
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
