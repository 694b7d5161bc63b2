/*
 * Content control holding a nullable sort direction that changes on each left mouse button
 * release. From null, a click sets Descending; after that, clicks alternate between Descending and
 * Ascending, so clicking never returns it to null. The handler is subscribed once in
 * OnInitialized, and the property can also be set or bound from outside.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// Switch sort direction.
    /// </summary>
    public class SortDirectionControl : ContentControl
    {
        /// <summary>
        /// Defaults to null, meaning no direction until the first click or an outside set.
        /// </summary>
        public static readonly DependencyProperty SortDirectionProperty = DependencyProperty.Register(
            "SortDirection", typeof(ListSortDirection?), typeof(SortDirectionControl),
            new PropertyMetadata(null, OnSortDirectionChanged));

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            MouseLeftButtonUp += Control_MouseLeftButtonUp;
        }

        public ListSortDirection? SortDirection
        {
            get => (ListSortDirection?)GetValue(SortDirectionProperty);
            set => SetValue(SortDirectionProperty, value);
        }

        #region Static fields

        /// <summary>
        /// Registered as the property-changed callback; its body is empty.
        /// </summary>
        private static void OnSortDirectionChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            
        }

        #endregion

        #region Private methods

        #region Event handlers

        /// <summary>
        /// Control mouse left button up event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event args.</param>
        private void Control_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            switch (SortDirection)
            {
                case null:

                    // The first click from the unsorted state always picks Descending.
                    SortDirection = ListSortDirection.Descending;
                    return;

                default:

                    // Ascending becomes Descending and Descending becomes Ascending.
                    SortDirection = SortDirection == ListSortDirection.Ascending
                        ? ListSortDirection.Descending
                        : ListSortDirection.Ascending;
                    return;
            }
        }

        #endregion

        #endregion

    }
}
