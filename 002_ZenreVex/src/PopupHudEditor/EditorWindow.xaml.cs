using Common;
using ZenreVex.Common;
using MaterialDalronexDesign;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Interaction logic for EditorWindow.xaml
	/// </summary>
	public partial class EditorWindow : MaterialWindow
	{
		private const double MIN_WIDTH = 325;

		/// <summary>
		/// The panels open with the widths saved when they were last resized; the view model is
		/// told before the window closes.
		/// </summary>
		public EditorWindow()
		{
			InitializeComponent();
			PropertiesView.Width = ConfigPopupHudEditor.I.PropertiesPanelWidth;
			FiltersTreeView.Width = ConfigPopupHudEditor.I.FiltersTreeWidth;
			Closing += (s, e) => ( DataContext as IParentWindowClosingObserver )?.OnParentWindowClosing();
		}

		private void PreviewButton_Click(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// A press in the working area selects the cell or page item under the mouse through the
		/// root page's selection (Ctrl or Shift add to it); a press on a page's free space clears
		/// the selection.
		/// </summary>
		private void WorkingArea_PreviewMouseDown( object sender, MouseButtonEventArgs e )
		{
			for ( var element = e.OriginalSource as DependencyObject; element != null;
			      element = element is Visual ? VisualTreeHelper.GetParent( element ) : LogicalTreeHelper.GetParent( element ) )
			{
				var context = ( element as FrameworkElement )?.DataContext;
				if ( context is StatsTableCellViewModel || context is StatPageItemViewModel )
				{
					ViewModelTreeHelper.FindRootParent<StatPageViewModel>( context )?.OnSelectionInitiated( new SelectionInitiatedArgs
					{
						Source = ( ISelectable ) context,
						IsControlPressed = Keyboard.Modifiers.HasFlag( ModifierKeys.Control ),
						IsShiftPressed = Keyboard.Modifiers.HasFlag( ModifierKeys.Shift ),
						IsRightButtonPressed = e.ChangedButton == MouseButton.Right
					} );
					return;
				}

				if ( context is StatPageViewModel page )
				{
					page.OnEmptySpaceClick();
					return;
				}
			}
		}

		/// <summary>
		/// Items added in the centre of a page go to the middle of its area.
		/// </summary>
		private void StatPage_SizeChanged( object sender, SizeChangedEventArgs e )
		{
			if ( ( ( FrameworkElement ) sender ).DataContext is StatPageViewModel page )
				page.VisibleAreaCenter = new Point( e.NewSize.Width / 2, e.NewSize.Height / 2 );
		}

		private void newTableButton_Click( object sender, RoutedEventArgs e )
		{
			newTablePopup.IsOpen = true;
		}

		private void EditorViewRoot_PreviewKeyDown( object sender, RoutedEventArgs e )
		{
			// Typing in an ordinary text box keeps its own undo and clipboard keys; only text
			// boxes bound to a TextCellContentViewModel fall through to the table shortcuts below.
			if ( e.OriginalSource is TextBox && !( ( ( FrameworkElement ) e.OriginalSource ).DataContext is TextCellContentViewModel ) )
				return;

			EditorViewModel model = ( DataContext as EditorViewModel );

			KeyEventArgs keyArgs = e as KeyEventArgs;

			Key key = keyArgs.Key;

			// The modifier test uses equality, so Ctrl+Shift+Z and similar combinations do nothing
			// here.
			if ( Keyboard.Modifiers == ModifierKeys.Control && key == Key.Z )
			{
				if ( model.UndoCommand.CanExecute( null ) )
					model.UndoCommand.Execute( null );
			}
			else if ( Keyboard.Modifiers == ModifierKeys.Control && key == Key.Y )
			{
				if ( model.RedoCommand.CanExecute( null ) )
					model.RedoCommand.Execute( null );
			}

			if ( model.SelectedPopup?.SelectedStatPage?.FocusedStatsTable != null )
			{
				if ( Keyboard.Modifiers == ModifierKeys.Control && key == Key.C && model.SelectedPopup.SelectedStatPage.FocusedStatsTable.CopyCommand.CanExecute( null ) )
				{
					model.SelectedPopup.SelectedStatPage.FocusedStatsTable.CopyCommand.Execute( null );
				}
				else if ( Keyboard.Modifiers == ModifierKeys.Control && key == Key.X && model.SelectedPopup.SelectedStatPage.FocusedStatsTable.CutCommand.CanExecute( null ) )
				{
					model.SelectedPopup.SelectedStatPage.FocusedStatsTable.CutCommand.Execute( null );
				}
				else if ( Keyboard.Modifiers == ModifierKeys.Control && key == Key.V && model.SelectedPopup.SelectedStatPage.FocusedStatsTable.PasteCommand.CanExecute( null ) )
				{
					model.SelectedPopup.SelectedStatPage.FocusedStatsTable.PasteCommand.Execute( null );
				}
				else if ( key == Key.Delete && model.SelectedPopup.SelectedStatPage.FocusedStatsTable.ClearCommand.CanExecute( null ) )
				{
					model.SelectedPopup.SelectedStatPage.FocusedStatsTable.ClearCommand.Execute( null );
				}
			}

			// Delete removes selected items only when no table is focused and no text cell is
			// being edited, and it acts on the selected popup's page.
			else if (key == Key.Delete && !( e.OriginalSource is TextBox ))
			{
				var deleteCommand = model.SelectedPopup?.SelectedStatPage?.DeleleSelectedItemsCommand;
				if ( deleteCommand != null && deleteCommand.CanExecute( null ) )
					deleteCommand.Execute(null);
			}
		}

		/// <summary>
		/// Adjust size of the properties panel.
		/// </summary>
		private void PropertiesView_PreviewDrag( object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e )
		{
			// The properties panel sits right of its thumb, so dragging left (negative change)
			// widens it. MaxWidth moves with the drag so it never caps the new width, and neither
			// value goes below MIN_WIDTH; from 400 wide, a change of -50 gives 450.
			PropertiesView.MaxWidth = Math.Max( MIN_WIDTH, PropertiesView.MaxWidth - e.HorizontalChange );

			if ( !double.IsNaN( PropertiesView.Width ) )
				PropertiesView.Width = Math.Max( MIN_WIDTH, Math.Min(PropertiesView.MaxWidth, PropertiesView.Width - e.HorizontalChange) );
		}

		/// <summary>
		/// Adjust size of the filters panel
		/// </summary>
		private void FiltersTreeView_PreviewDrag( object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e )
		{
			// The filters panel sits left of its thumb, so a positive change widens it, with the
			// same MIN_WIDTH floor.
			FiltersTreeView.MaxWidth = Math.Max( MIN_WIDTH, FiltersTreeView.MaxWidth + e.HorizontalChange );

			// A NaN Width means the panel is auto-sized; only an explicit width is changed here.
			if ( !double.IsNaN( FiltersTreeView.Width ) )
				FiltersTreeView.Width = Math.Max( MIN_WIDTH, Math.Min(FiltersTreeView.MaxWidth, FiltersTreeView.Width + e.HorizontalChange) );
		}

		/// <summary>
		/// Save the width of the properties panel.
		/// </summary>
		private void PropertiesView_DragCompleted( object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e )
		{
			ConfigPopupHudEditor.I.PropertiesPanelWidth = PropertiesView.Width;
			ConfigPopupHudEditor.I.Save();
		}

		/// <summary>
		/// Save the width of the filters panel.
		/// </summary>
		private void FiltersTreeView_DragCompleted( object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e )
		{
			ConfigPopupHudEditor.I.FiltersTreeWidth = FiltersTreeView.Width;
			ConfigPopupHudEditor.I.Save();
		}
	}
}
