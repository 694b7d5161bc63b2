/*
 * Shows statistics in a popup layout. It builds a MainPopupLogical from the Data and Context
 * dependency properties and turns it into a visual tree with ManualTreeHelper. A build starts only
 * when Data changes. If the control has not loaded yet, the build waits for the Loaded event.
 * Context is read at build time, and a change to it alone starts no build.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class StatisticsViewDataContainer : ContentControl
    {
        public static readonly DependencyProperty DataProperty;
        public static readonly DependencyProperty ContextProperty;

        public StatisticsViewData Data
        {
            get { return (StatisticsViewData)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        public StatisticsViewContext Context
        {
            get { return (StatisticsViewContext)GetValue(ContextProperty); }
            set { SetValue(ContextProperty, value); }
        }

        private static void OnDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((StatisticsViewDataContainer)d).OnDataChaged(e);
        }

        /// <summary>
        /// Before the control has loaded, the build is deferred to a one-time Loaded handler rather
        /// than run at once.
        /// </summary>
        public void OnDataChaged(DependencyPropertyChangedEventArgs e)
        {
            if (!IsLoaded)
                Loaded += StatisticsViewDataContainer_Loaded;
            else
                _setData();
        }

        private void StatisticsViewDataContainer_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so a later Loaded event does not rebuild the content.
            Loaded -= StatisticsViewDataContainer_Loaded;

            _setData();
        }

        private void _setData()
        {
            // If either value is null, the content is left as it was.
            if (Context != null && Data != null)
            {
                if (Context.PopupProfile == null)
                {
                    // A profile-less context shows a text placeholder instead of an empty popup.
                    Content = new TextBlock { Text = "No Popup Profile" };
                    return;
                }

                MainPopupLogical newRoot = new MainPopupLogical(Data, Context, Context.PopupProfile);

                Content = ManualTreeHelper.BuildVisualTree(null, newRoot);
            }
        }

        static StatisticsViewDataContainer()
        {
            DataProperty = DependencyProperty.Register("Data", typeof(StatisticsViewData), typeof(StatisticsViewDataContainer), new PropertyMetadata(null, OnDataChanged));
            ContextProperty = DependencyProperty.Register("Context", typeof(StatisticsViewContext), typeof(StatisticsViewDataContainer), new PropertyMetadata(null));
        }
    }
}
