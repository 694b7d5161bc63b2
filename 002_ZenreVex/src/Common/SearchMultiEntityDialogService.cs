/*
 * Opens a modal search dialog for a MultiEntity type and returns whatever the dialog service
 * yields. The other overloads only supply a localized search watermark or fix the type to Filter.
 */
using Common;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;
using ZenreVex.Properties;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.Common
{
    public class SearchMultiEntityDialogService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T ShowSearchDialog<T>(string watermark) where T : MultiEntity
        {
            var viewModel = new SearchMultiEntityDialogViewModel<T>(watermark, false);

            // The search list view sits inside an OK/Cancel frame. The callback places the window
            // near the mouse on its monitor, bounds its height between 300 and 700, and fixes its
            // width at 350.
            return new DialogService().ShowDialog<T>(viewModel, new OkCancelDialogView((FrameworkElement)new SearchInListDialogView()), x =>
            {
                WindowPositionHelper.SetToOpenNearMouseToFitMonitor(x, 0, 0);

                x.MinHeight = 300;
                x.MaxHeight = 700;
                x.Width = 350;
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T ShowSearchDialog<T>() where T : MultiEntity
        {
            return ShowSearchDialog<T>($"{Properties.Common.SearchDotted}...");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Filter ShowFilterSearchDialog()
        {
            return ShowSearchDialog<Filter>($"{Properties.Common.SearchDotted}...");
        }
    }
}
