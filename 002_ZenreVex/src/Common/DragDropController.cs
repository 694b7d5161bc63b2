/*
 * Implements drag and drop as two attached properties. A drag-source element records where the
 * left button went down, and once the pointer has moved past the system drag distance it starts a
 * drag of its DataContext's data wrapped in a DragInfo. A drop-target element, on each DragOver
 * and on Drop, looks through its DataContext's IDropReceiver<T> interfaces by reflection. It hands
 * the first matching object to that receiver's OnDragOver or Receive method, and the result sets
 * the drag effect and whether the event is handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// Drag and drop between view models. An element marked as drag source starts a drag of what
    /// its view model (IDragSource or a tree item) gives; the drag carries a DragInfo. An element
    /// marked as drop target hands the dragged object to its view model's IDropReceiver of the
    /// matching type (IDropReceiver of DragInfo gets the DragInfo with the drop point). A drag of a
    /// tree selection offers its items and their entities.
    /// </summary>
    public static class DragDropController
    {
        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDropController), new PropertyMetadata(false, OnIsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDropController), new PropertyMetadata(false, OnIsDropTargetChanged));

        /// <summary>
        /// The press point is stored per element, so several drag sources can each keep their own
        /// pending drag.
        /// </summary>
        private static readonly DependencyProperty DragStartPointProperty = DependencyProperty.RegisterAttached(
            "DragStartPoint", typeof(Point?), typeof(DragDropController), new PropertyMetadata(null));

        public static bool GetIsDragSource(DependencyObject obj) => (bool)obj.GetValue(IsDragSourceProperty);

        public static void SetIsDragSource(DependencyObject obj, bool value) => obj.SetValue(IsDragSourceProperty, value);

        public static bool GetIsDropTarget(DependencyObject obj) => (bool)obj.GetValue(IsDropTargetProperty);

        public static void SetIsDropTarget(DependencyObject obj, bool value) => obj.SetValue(IsDropTargetProperty, value);

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UIElement element))
                return;

            // Handlers are removed before they are added, so setting the property to true twice
            // never subscribes twice, and setting it to false only unsubscribes.
            element.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            element.PreviewMouseMove -= OnPreviewMouseMove;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
                element.PreviewMouseMove += OnPreviewMouseMove;
            }
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UIElement element))
                return;

            element.DragOver -= OnDragOver;
            element.Drop -= OnDrop;
            if ((bool)e.NewValue)
            {
                element.AllowDrop = true;
                element.DragOver += OnDragOver;
                element.Drop += OnDrop;
            }
        }

        private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var element = (UIElement)sender;
            // The point is kept in the element's own coordinates, the same ones OnPreviewMouseMove
            // measures against.
            element.SetValue(DragStartPointProperty, e.GetPosition(element));
        }

        private static void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            var element = (UIElement)sender;
            var start = (Point?)element.GetValue(DragStartPointProperty);
            // A move with no recorded press, or with the button already released, drops any
            // pending drag, so a later move cannot start one.
            if (start == null || e.LeftButton != MouseButtonState.Pressed)
            {
                element.ClearValue(DragStartPointProperty);
                return;
            }

            var shift = e.GetPosition(element) - start.Value;
            // A drag starts once either axis reaches the system minimum; smaller jitter keeps the
            // press pending.
            if (Math.Abs(shift.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(shift.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            // The start point is cleared before the drag begins, so moves after the drag ends do
            // not start a second one.
            element.ClearValue(DragStartPointProperty);
            var context = (element as FrameworkElement)?.DataContext;
            // IDragSource takes precedence; a tree item is asked only when the context is not an
            // IDragSource or gives null.
            var data = (context as IDragSource)?.GetDragData() ?? (context as ITreeItem)?.GetDragData();
            if (data == null)
                return;

            e.Handled = true;
            // DragDrop.DoDragDrop does not return until the drag ends; the event is marked handled
            // so the press does not go on to other handling.
            DragDrop.DoDragDrop(element, new DragInfo().AddData(data), DragDropEffects.Move | DragDropEffects.Copy);
        }

        private static void OnDragOver(object sender, DragEventArgs e)
        {
            var accepted = Deliver(sender, e, "OnDragOver");
            // Move is the only effect shown when accepted; a refused or unmatched drag shows None
            // and stays unhandled.
            e.Effects = accepted ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = accepted;
        }

        private static void OnDrop(object sender, DragEventArgs e)
        {
            e.Handled = Deliver(sender, e, "Receive");
        }

        /// <summary>
        /// Calls the receiver's method with the first dragged object it takes; true when the
        /// receiver took one (and, for OnDragOver, accepted it).
        /// </summary>
        private static bool Deliver(object sender, DragEventArgs e, string method)
        {
            var element = sender as FrameworkElement;
            var receiver = element?.DataContext;
            // Only drags started here carry a DragInfo; other drags, such as files from the shell,
            // find none and are refused.
            var dragInfo = e.Data.GetData(typeof(DragInfo)) as DragInfo;
            if (receiver == null || dragInfo == null)
                return false;

            // The drop point is set before the receiver is called, so both OnDragOver and Receive
            // can read where the pointer is.
            dragInfo.DropPoint = e.GetPosition(element);
            // The candidates are listed once because each receiver interface searches them again.
            var candidates = GetCandidates(dragInfo.GetData<object>()).ToList();

            // The first interface with a matching object decides the outcome, even if it refuses;
            // later interfaces are not tried.
            foreach (var receiverType in receiver.GetType().GetInterfaces().Where(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IDropReceiver<>)))
            {
                var dataType = receiverType.GetGenericArguments()[0];
                // For IDropReceiver<Filter> and a dragged list of MultiEntityTreeItem<Filter>, the
                // list and the tree items do not match, so the first item's Filter entity is
                // passed.
                var obj = dataType == typeof(DragInfo) ? dragInfo : candidates.FirstOrDefault(dataType.IsInstanceOfType);
                if (obj == null)
                    continue;

                // The method name must match the IDropReceiver<T> member, OnDragOver or Receive,
                // exactly.
                var result = receiverType.GetMethod(method).Invoke(receiver, new[] { obj });
                // A result that is not a bool, as from a void method, counts as taken; a bool is
                // returned as it is.
                return !(result is bool accepted) || accepted;
            }

            return false;
        }

        private static IEnumerable<object> GetCandidates(object data)
        {
            if (data == null)
                yield break;

            yield return data;
            // Strings are enumerable, but they are not split into characters.
            if (data is string || !(data is IEnumerable items))
                yield break;

            foreach (var item in items)
            {
                if (item == null)
                    continue;

                yield return item;
                var type = item.GetType();
                // The wrapped entity follows its tree item, so receivers of the entity type also
                // match a dragged tree selection.
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(MultiEntityTreeItem<>))
                    yield return type.GetProperty("Entity").GetValue(item);
            }
        }
    }
}
