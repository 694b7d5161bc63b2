/*
 * A one-way multi-binding converter that turns a StatisticsViewData and its StatisticsViewContext
 * into displayable content. The context's PopupProfile drives a MainPopupLogical, and
 * ManualTreeHelper builds that into a visual tree. ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ZenreVex.DataView
{
    public class StatisticsViewDataConveter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding order matters: values[0] must be the StatisticsViewData and values[1] the
            // context, or the converter returns null.
            var statisticsViewData = values[0] as StatisticsViewData;
            var context = values[1] as StatisticsViewContext;
            if (statisticsViewData == null || context == null)
                return null;

            // Without a profile, the converter returns plain text in place of a visual tree, so
            // the bound target shows a message.
            if (context.PopupProfile == null)
                return "No Popup Profile";
            
            var mainPopupLogical = new MainPopupLogical(statisticsViewData, context, context.PopupProfile);
            return ManualTreeHelper.BuildVisualTree(null, mainPopupLogical);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
