/*
 * Shows a view model in a modal, always-on-top window and returns the view model's result only
 * when it reports success. ShowOkCancelDialog wraps a plain view model and its view in the
 * OK/Cancel frame, then hands off to ShowDialog. ShowDialog builds the window and wires the view
 * model's success and cancel events to close it. Once the modal loop ends, it reads the outcome
 * back from an attached property.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public class DialogService
    {
        /// <summary>
        /// Attached property that carries the outcome from the event handlers to the code after
        /// ShowDialog returns; it defaults to null, so a window closed any other way reads as no
        /// result.
        /// </summary>
        public static readonly DependencyProperty DialogResultProperty =
            DependencyProperty.RegisterAttached("DialogResult",
                typeof(bool?),
                typeof(DialogService),
                new PropertyMetadata(null));

        public static bool? GetDialogResult(DependencyObject obj)
        {
            return (bool?)obj.GetValue(DialogResultProperty);
        }

        public static void SetDialogResult(DependencyObject obj, bool? value)
        {
            obj.SetValue(DialogResultProperty, value);
        }

        public T ShowOkCancelDialog<T>(ViewModelBase<T> vm, FrameworkElement view = null, 
            Action<Window> applyWndStyle = null) where T : class
        {
            OkCancelDialogViewModel<T> okCancelDialog = new OkCancelDialogViewModel<T>(vm);
            // With no view given, the view model itself becomes the content, so WPF renders it
            // through whatever data template matches its type.
            FrameworkElement dialogView = view ?? new ContentControl {Content = vm};
            return ShowDialog(okCancelDialog, new OkCancelDialogView(dialogView), applyWndStyle);
        }

        public T ShowDialog<T>(IDialogViewModel<T> viewModel, FrameworkElement view,
            Action<Window> applyWndStyle = null) 
            where T : class
        {
            // Only OK/Cancel view models get a default frame; for any other view model the caller
            // must pass a view, because the next line uses it.
            if (view == null && viewModel is OkCancelDialogViewModel<T>)
            {
                view = new OkCancelDialogView(new ContentControl() { Content = viewModel });
            }

            // A DataContext already set on the view is kept, so a caller can bind the view to
            // something other than the dialog view model.
            if (view.DataContext == null)
            {
                view.DataContext = viewModel;
            }

            // FindResource throws if the application has no resource with this key.
            Window wnd = new Window
            {
                Content = view,
                Style = (Style)Application.Current.FindResource("WindowDialogStyle"),
                ShowInTaskbar = false,
                Topmost = true,
            }.SetOpenInCenterMouse().ToMoveWindowByLeftMouse();

            if (applyWndStyle != null)
            {
                applyWndStyle(wnd);
            }

            viewModel.DialogCanceled += () => {
                SetDialogResult(wnd, false);
                wnd.Close();
            };

            viewModel.DialogSuccess += () => {
                SetDialogResult(wnd, true);
                wnd.Close();
            };

            // Blocks until the window closes; the handlers above run inside this call.
            wnd.ShowDialog();

            var dialogResult = GetDialogResult(wnd);

            // Only true yields the view model's result; false from cancel and null from closing
            // the window directly both give null.
            return dialogResult.HasValue && dialogResult.Value ? viewModel.DialogResult : null;
        }
    }
}
