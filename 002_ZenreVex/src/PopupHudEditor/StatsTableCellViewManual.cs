/*
 * Renders one stats-table cell as a WPF grid driven by its StatsTableCellViewModel, stacking a
 * content presenter, an optional background border, selection and focus markers and a corner
 * display-options marker as children. OnInitialized builds the first children and subscribes to
 * the view model's change events. ViewModel_PropertyChanged then routes each named property to an
 * Update method that adds, rebuilds or removes a child. Two flags keep the selection and focus
 * markers from being added twice and let focus take precedence over selection. Loaded and Unloaded
 * detach and reattach the subscriptions, and size changes are written back into the view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;

using static Common.ObjectExtentions;

using Polygon = System.Windows.Shapes.Polygon;
using Size = System.Windows.Size;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTableCellViewManual : SimpleGrid
    {
        #region Constants

        /// <summary>
        /// One static converter is shared by every cell and is used only for the RootBorder
        /// border-brush binding.
        /// </summary>
        private static StringOrNullToBrushConverter selectedCellBackgroundConverster = new StringOrNullToBrushConverter();

        #endregion

        #region Controls

        private StatsTableCellViewModel viewModel;
        private Border selectionMarker;
        private Border highlightMarker;
        private Rectangle displayOptionsMarker;
        private ContentPresenter innerText;
        public Border RootBorder;

        #endregion

        #region State

        /// <summary>
        /// True while selectionMarker is in Children. The show and remove methods check it so the
        /// marker is never added twice.
        /// </summary>
        private bool IsSelectionMarkerShown;
        private bool IsHighlightMarkerShown;

        #endregion

        #region Properties

        /// <summary>
        /// Caches the DataContext cast on first read, so a later DataContext change is not picked
        /// up once a view model has been cached. OnInitialized reads its members directly, so
        /// DataContext must already hold a StatsTableCellViewModel by then.
        /// </summary>
        private StatsTableCellViewModel ViewModel
        {
            get { return viewModel ?? (viewModel = DataContext as StatsTableCellViewModel); }
        }

        #endregion

        #region Callbacks

        protected override void OnInitialized(EventArgs e)
        { 
            base.OnInitialized(e);

            DragDropController.SetIsDragSource(this, true);

            // A non-null background makes the whole cell hit-testable, so drag and drop works even
            // where there is no content.
            Background = Brushes.Transparent;

            // Runs before innerText exists, so a RootBorder created here is appended first and
            // ends up beneath the text added below.
            UpdateBackground();

            MinWidth = ViewModel.MinWidth;
            MinHeight = ViewModel.MinHeight;

            // These subscriptions are undone in _unloaded and restored in _loaded.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            ViewModel.Background.ValueChanged += Background_ValueChanged;
            Loaded += _loaded;
            Unloaded += _unloaded;

            DragDropController.SetIsDropTarget(this, true);
            AllowDrop = true;

            // Starts with the view model's padding. UpdateMargin keeps it in sync afterwards.
            innerText = new ContentPresenter
            {
                Margin = ViewModel.Padding,
            };
            
            Children.Add(innerText);
            innerText.Content = ViewModel.Content;

            // Pushes the rendered size back into the view model on every layout change.
            SizeChanged += (s, e1) =>
            {
                ViewModel.ActualHeight = ActualHeight;
                ViewModel.ActualWidth = ActualWidth;
            };
        }

        private void Background_ValueChanged(CellBackgroundViewModel obj)
        {
            UpdateBackground();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!IsInitialized)
                return;

            // Matches on property-name strings, which must equal the names the view model raises
            // exactly, including the casing of "IsHighLighted".
            if (e.PropertyName == "Padding")
                UpdateMargin();
            else if (e.PropertyName == "IsSelected")
                UpdateIsSelected(ViewModel.IsSelected);
            else if (e.PropertyName == "IsHighLighted")
                UpdateIsHighLigthed();
            else if (e.PropertyName == "Content")
                UpdateContent(ViewModel.Content);
            else if (e.PropertyName == "IsDisplayOptionsMarkerShown")
                UpdateDisplayOptionsMarker();
            else if (e.PropertyName == "Background")
                UpdateBackground();
            else if (e.PropertyName == "BorderThickness")
                UpdateBackground();
            else if (e.PropertyName == "ColumnSpan" || e.PropertyName == "RowSpan")
            {
                // Span changes force the surrounding StatsTableGrid to redraw. If the cell has no
                // such ancestor, nothing happens.
                var panel = this.FindParent<StatsTableGrid>();
                if (panel != null)
                    panel.InvalidateVisual();
            }
            else if (e.PropertyName == "MinWidth")
                MinWidth = ViewModel.MinWidth;
            else if (e.PropertyName == "MinHeight")
                MinHeight = ViewModel.MinHeight;
            else if (e.PropertyName == "IsFocused")
                UpdateFocusMarket(ViewModel.IsFocused);
        }

        private void UpdateIsHighLigthed()
        {
            // Highlighting reuses the selection marker, which shows when the cell is either
            // highlighted or selected.
            UpdateIsSelected(ViewModel.IsHighLighted || ViewModel.IsSelected);
        }

        private void UpdateMargin()
        {
            if (innerText != null)
                innerText.Margin = ViewModel.Padding;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Creates the marker only when it is missing and drops the reference on removal, so the
        /// next show builds a new marker with a current tooltip.
        /// </summary>
        private void UpdateDisplayOptionsMarker()
        {
            if (ViewModel.IsDisplayOptionsMarkerShown)
            {
                // Create new marker
                if (displayOptionsMarker == null)
                {
                    displayOptionsMarker = CreateDisplayOptionsMarker();
                    Children.Add(displayOptionsMarker);
                }
            }
            else
            {
                // Remove old marker
                if (displayOptionsMarker != null)
                {
                    Children.Remove(displayOptionsMarker);
                    displayOptionsMarker = null;
                }
            }
        }

        /// <summary>
        /// Null content removes the presenter entirely. A later non-null value creates a new one
        /// appended after the existing children, and it keeps no padding margin until Padding
        /// changes again.
        /// </summary>
        private void UpdateContent(ViewModelBase value)
        {
            if (value == null)
            {
                if (innerText != null)
                {
                    Children.Remove(innerText);
                    innerText = null;
                }
            }
            else
            {
                if (innerText == null)
                {
                    innerText = new ContentPresenter();
                    Children.Add(innerText);
                }
                
                innerText.Content = value;
            }
        }

        /// <summary>
        /// Compares against the flag, so repeating the current state does nothing.
        /// </summary>
        private void UpdateIsSelected(bool value)
        {
            if (IsSelectionMarkerShown != value)
            {
                if (value)
                {
                    ShowSelectionMarker();
                }
                else
                {
                    RemoveSelectionMarker();
                }
            }
        }

        /// <summary>
        /// Gaining focus shows the highlight marker, which first removes the selection marker.
        /// Losing focus hides it and brings the selection marker back if the cell is still
        /// selected.
        /// </summary>
        private void UpdateFocusMarket(bool value)
        {
            if (value)
            {
                ShowHighlightMarker();
            }
            else
            {
                HideHighlightMarker();

                if (ViewModel.IsSelected)
                {
                    ShowSelectionMarker();
                }
            }
        }

        /// <summary>
        /// Passing true gives a filled marker using SelectedCellBrush for selection. Passing false
        /// gives an outline only, used for focus. Hit testing is off so clicks reach the cell
        /// beneath.
        /// </summary>
        private Border CreateMarker(bool isSelected)
        { 
            var selectionMarker = new Border
            {
                BorderThickness = ViewModel.SelectionBorderThickness,
                BorderBrush = (Brush)FindResource("Accent400"),
                Background = isSelected ? (Brush)FindResource("SelectedCellBrush") : (Brush)null,
                IsHitTestVisible = false
            };
            // The two-way binding replaces the initial thickness and tracks
            // SelectionBorderThickness on the view model from then on.
            selectionMarker.SetBinding(Border.BorderThicknessProperty, new Binding
            {
                Path = new PropertyPath("SelectionBorderThickness", new object[]{}),
                Source = DataContext,
                Mode = BindingMode.TwoWay
            });
            // ZIndex 100 keeps the marker above the content presenter and the background border.
            Panel.SetZIndex(selectionMarker, 100);
            return selectionMarker;
        }
        
        private Rectangle CreateDisplayOptionsMarker()
        {
            // An 11×11 square pinned to the top-right corner. The -5 margins make it overhang the
            // cell edge by 5 pixels on the top and right.
            var marker = new Rectangle
            {
                Width = 11, Height = 11,
                Margin = new Thickness(0, -5, -5, 0),
                Fill = (Brush)FindResource("Accent400"),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top
            };

            if (ViewModel.IsDisplayOptionsHidden)
                marker.ToolTip = "Locked";
            else
                marker.ToolTip = new DisplayOptionsDescriptionView(ViewModel.DisplayOptions);

            // Raises this cell's item container in the parent ItemsControl to ZIndex 1000, so the
            // overhanging marker is not covered by neighbouring cells.
            Panel.SetZIndex(this.FindParent<ItemsControl>().ItemContainerGenerator.ContainerFromItem(DataContext).Cast<UIElement>(), 1000);

            return marker;    
        }

        private void UpdateBackground()
        {
            var indexOfInnerText = 0;
            // A border is needed when the background is anything other than null or "Transparent",
            // or when BorderThickness is non-default. For example, "Transparent" with the default
            // thickness takes the removal branch.
            if ((ViewModel.Background?.Value?.Background != "Transparent" && ViewModel?.Background?.Value?.Background != null) ||
                !ViewModel.BorderThickness.IsDefault())
            {
                RootBorder = RootBorder ?? new Border();

                if (Children.Contains(RootBorder) == false)
                {
                    // With no content presenter present, the border is appended at the end.
                    // Otherwise it takes the presenter's index, which pushes the text above it.
                    indexOfInnerText = Children.Count;
                    if (innerText != null && Children.Contains(innerText))
                    {
                        indexOfInnerText = Children.IndexOf(innerText);
                    }

                    Children.Insert(indexOfInnerText, RootBorder);
                }

                // The bindings have no Source, so they resolve against the inherited DataContext.
                // They are reapplied on every call.
                RootBorder.SetBinding(Panel.BackgroundProperty, new Binding("Background.Value.Background"));
                RootBorder.SetBinding(Border.BorderBrushProperty, new Binding("Border.Value.Brush") { Converter = selectedCellBackgroundConverster });
                // When only the background triggers the border, a hairline thickness of 0.2 is
                // used in place of the default.
                RootBorder.BorderThickness = ViewModel.BorderThickness.IsDefault() ? new Thickness(0.2) : ViewModel.BorderThickness;
            }
            else
            {
                if (RootBorder != null)
                {
                    if (Children.Contains(RootBorder))
                    {
                        Children.Remove(RootBorder);
                    }
                    RootBorder = null;
                }
            }
        }

        private void ShowSelectionMarker()
        {
            // The selection marker is not added while the focus marker is shown. An existing
            // instance is reused if there is one.
            if (!IsSelectionMarkerShown && !IsHighlightMarkerShown)
            {
                selectionMarker = selectionMarker ?? CreateMarker(true);
                Children.Add(selectionMarker);
                IsSelectionMarkerShown = true;
            }
        }

        private void RemoveSelectionMarker()
        {
            if (IsSelectionMarkerShown)
            {
                // The flag is cleared only if the marker is actually in Children. Nulling the
                // reference makes the next show create a fresh marker.
                if (Children.Contains(selectionMarker))
                {
                    Children.Remove(selectionMarker);
                    IsSelectionMarkerShown = false;
                    selectionMarker = null;
                }
            }
        }

        private void ShowHighlightMarker()
        {
            if (!IsHighlightMarkerShown)
            {
                // Removes the selection marker first so the focus outline replaces it rather than
                // stacking on top of it.
                RemoveSelectionMarker();
                highlightMarker = highlightMarker ?? CreateMarker(false);
                Children.Add(highlightMarker);
                IsHighlightMarkerShown = true;
            }
        }

        private void HideHighlightMarker()
        {
            if (IsHighlightMarkerShown)
            {
                // Mirrors RemoveSelectionMarker: the flag and reference are cleared only after the
                // marker is found and removed.
                if (Children.Contains(highlightMarker))
                {
                    Children.Remove(highlightMarker);
                    IsHighlightMarkerShown = false;
                    highlightMarker = null;
                }
            }
        }
        #endregion

        private void _loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding leaves exactly one handler attached, whether Loaded follows
            // OnInitialized or a previous Unloaded.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            ViewModel.Background.ValueChanged -= Background_ValueChanged;
            ViewModel.Background.ValueChanged += Background_ValueChanged;
        }

        private void _unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching stops an unloaded cell from reacting to view-model changes. _loaded
            // restores the handlers if the cell is shown again.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            ViewModel.Background.ValueChanged -= Background_ValueChanged;
        }
    }
}
