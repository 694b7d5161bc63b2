/*
 * View model for one cell of a stats table grid. It holds a StatsTableCell model and exposes its
 * position, spans, background, border, padding, content, alignment and display options for
 * binding. SetModel copies the model into these properties and drops the cached alignment dialog
 * and display options; GetModel writes the state back. Undoable edits push an inverse action to
 * the UndoRedoManager before changing anything. Dragged filters, badges, expression stats and
 * other cells are accepted here and replace the cell's content or its whole state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Common;
using ProtoBuf;

namespace ZenreVex.PopupHudEditor
{
	public class StatsTableCellViewModel : ViewModelBase<StatsTableCell>, IFocusable<StatsTableCellViewModel>, IDropReceiver<Filter>, IDropReceiver<Badge>, IDropReceiver<ExpressionStat>, IHasDisplayOptionsViewModel, ISelectable<StatsTableCellViewModel>, IDragSource, IDropReceiver<StatsTableCellViewModel>, IHasIsDisplayOptionsHidden
	{
		/// <summary>
		/// Receives the inverse action of every undoable edit below, each pushed together with this
		/// cell before the change is applied.
		/// </summary>
		[CompareIgnore]
		public UndoRedoManager UndoRedoManager;

		/// <summary>
		/// Minimum content size for each spanned column or row; padding is added on top. For
		/// example, ColumnSpan 2 with left and right padding of 3 gives a MinWidth of 25 * 2 + 6 =
		/// 56.
		/// </summary>
		public const double MinContentWidth = 25;
		public const double MinContentHeight = 19;

		public event Action<StatsTableCellViewModel> GotFocus;
		public event Action<StatsTableCellViewModel> LostFocus;
		public event Action<StatsTableCellViewModel> Unselected;
		public event Action<StatsTableCellViewModel> Selected;
		public event Action<StatsTableCellViewModel> DisplayOptionsChanged;
		public event Action<StatsTableCellViewModel> IsHighLightedChanged;

		/// <summary>
		/// UndoRedoManager is assigned before SetModel because SetModel passes it to the
		/// background, border and content view models it builds. IsSelected is set last, so a
		/// selected cell raises Selected and notifies its editor only once it is fully built.
		/// </summary>
		public StatsTableCellViewModel(StatsTableViewModel parentTable, StatsTableCell model, UndoRedoManager undoRedoManager, bool isSelected)
			: base(model, false, parentTable)
		{
			ParentTable = parentTable;
			UndoRedoManager = undoRedoManager;
			SetModel(model);
			IsSelected = isSelected;
		}

		public override void SetModel(StatsTableCell model)
		{
			// The cached dialog and options below are rebuilt from Model, so it is the new model.
			base.SetModel(model);
			Column = model.Column;
			Row = model.Row;
			// Setting the spans updates MinWidth and MinHeight from the padding current at that
			// moment. The Padding assignment below recomputes both values, so the final minimums
			// reflect the new model.
			ColumnSpan = model.ColumnSpan;
			RowSpan = model.RowSpan;
			// A null background or border in the model is replaced by a default, so Background and
			// Border are never null after SetModel. Null content likewise becomes an empty text
			// content.
			Background = new TemplatableViewModel<CellBackground, CellBackgroundViewModel>(model.Background ?? new Templatable<CellBackground>(CellBackground.Default), x => new CellBackgroundViewModel(x), UndoRedoManager);
			Border = new TemplatableViewModel<BorderOptions, BorderOptionsViewModel>(model.Border ?? new Templatable<BorderOptions>(new BorderOptions()), x => new BorderOptionsViewModel(x), UndoRedoManager);
			BorderThickness = model.BorderThickness.ToThickness();
			Padding = model.Padding.ToThickness();
			Content = EditorFactory.GetViewModel(model.Content ?? new TextCellContent(), UndoRedoManager, this);
			IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
			// Cached dialog and options view models are dropped so they are rebuilt from the new
			// model on next read, and GetModel falls back to its alignment and options.
			AlignmentDialog = null;
			DisplayOptions = null;
		}

		/// <summary>
		/// Writes this view model's state into the given model and returns it. Alignment is written
		/// only if the dialog has been built; otherwise the passed model keeps the alignment it
		/// already has.
		/// </summary>
		public override StatsTableCell GetModel(StatsTableCell model)
		{
			model.Column = Column;
			model.Row = Row;
			model.RowSpan = RowSpan;
			model.ColumnSpan = ColumnSpan;
			model.Background = Background.GetModelOrNull();
			model.Border = Border.GetModelOrNull();
			model.BorderThickness = BorderThickness.ToSerializableThickness();
			model.Padding = Padding.ToSerializableThickness();
			model.Content = Content.GetModelBase() as ProtoObject;
			if (_AlignmentDialog != null)
			{
				model.VerticalAlignment = _AlignmentDialog.GetVerticalAlignment();
				model.HorizontalAlignment = _AlignmentDialog.GetHorizontalAlignment();
			}
			// If the display options view model was never built, the options come from the current
			// Model and may be null.
			model.DisplayOptions = _DisplayOptions?.GetModel() ?? Model.DisplayOptions;
			// When the opportunities range is not zero-to-infinity and the filter id was not set
			// by hand, the id follows the filter of the cell's content.
			if (model.DisplayOptions != null && !model.DisplayOptions.Opportunities.IsZeroToInf && !model.DisplayOptions.IsOpportunityFilterIdSetManually)
			{
				if (model.Content is IFilterContainer)
				{
					model.DisplayOptions.OpportuniesFilterId = ((IFilterContainer)model.Content).FilterId;
				}
			}
			// Default options, or content that reports itself as default, are stored as null. A
			// null DisplayOptions in the model therefore means defaults.
			if ((model.DisplayOptions != null && model.DisplayOptions.IsDefault()) || (model.Content is IHasIsDefault && ((IHasIsDefault)model.Content).IsDefault()))
			{
				model.DisplayOptions = null;
			}
			return model;
		}

		private int _Column;
		public int Column
		{
			get { return _Column; }
			set
			{
				_Column = value;
				RaisePropertyChanged(nameof(Column));
			}
		}

		private int _Row;
		public int Row
		{
			get { return _Row; }
			set
			{
				_Row = value;
				RaisePropertyChanged(nameof(Row));
			}
		}

		private int _ColumnSpan;
		public int ColumnSpan
		{
			get { return _ColumnSpan; }
			set
			{
				_ColumnSpan = value;
				SetMinWidth();
				RaisePropertyChanged(nameof(ColumnSpan));
			}
		}

		private int _RowSpan;
		public int RowSpan
		{
			get { return _RowSpan; }
			set
			{
				_RowSpan = value;
				SetMinHeight();
				RaisePropertyChanged(nameof(RowSpan));
			}
		}


		public bool IsHightlightedUntilMouseLeave;

		private bool _IsFocused;
		/// <summary>
		/// The early return means the events and marker updates run only on a real change. Reading
		/// DisplayOptions when focus is gained builds that view model if it does not exist yet.
		/// </summary>
		public bool IsFocused
		{
			get { return _IsFocused; }
			set
			{
				if (_IsFocused == value)
				{
					return;
				}

				_IsFocused = value;
				RaisePropertyChanged(nameof(IsFocused));
				if (value)
				{
					GotFocus?.Invoke(this);
					SelectionBorderThickness = new Thickness(1);
					if (!DisplayOptions.GetModel().IsDefault())
					{
						IsDisplayOptionsMarkerShown = true;
					}
				}
				else
				{
					// Keyboard focus is cleared before LostFocus fires, so handlers already see
					// HasKeyboardFocus as false.
					HasKeyboardFocus = false;
					LostFocus?.Invoke(this);
					IsDisplayOptionsMarkerShown = false;
					SelectionBorderThickness = new Thickness(0);
				}
			}
		}

		private bool _IsSelected;
		/// <summary>
		/// On selection, the nearest EditorViewModel ancestor is told about this cell if one
		/// exists. On deselection, the display options marker is hidden unless the cell still has
		/// focus. PropertyChanged is raised only after those events.
		/// </summary>
		public bool IsSelected
		{
			get { return _IsSelected; }
			set
			{

				if (_IsSelected != value)
				{
					_IsSelected = value;

					if (value)
					{
						Selected?.Invoke(this);

						var table = ViewModelTreeHelper.FindParent<EditorViewModel>(this);
						if (table != null)
						{
							table.OnItemInWorkingAreaSelected(this);
						}
					}
					else
					{
						Unselected?.Invoke(this);
					}

					if (!IsSelected)
					{
						if (!IsFocused)
						{
							IsDisplayOptionsMarkerShown = false;
						}
					}
					RaisePropertyChanged(nameof(IsSelected));
				}
			}
		}

		private bool _HasKeyboardFocus;
		public bool HasKeyboardFocus
		{
			get { return _HasKeyboardFocus; }
			set
			{
				if (_HasKeyboardFocus != value)
				{
					_HasKeyboardFocus = value;
					RaisePropertyChanged(nameof(HasKeyboardFocus));
				}
			}
		}

		public void Select()
		{
			IsSelected = true;
		}

		private ViewModelBase _Content;
		/// <summary>
		/// Each assigned content is re-parented to this cell so it can find the cell in the view
		/// model tree.
		/// </summary>
		public ViewModelBase Content
		{
			get { return _Content; }
			set
			{
				_Content = value;
				if (value!=null)
				{
					value.Parent = this;
				}
				RaisePropertyChanged(nameof(Content));
			}
		}

		private double _MinWidth;
		public double MinWidth
		{
			get { return _MinWidth; }
			set
			{
				_MinWidth = value;
				RaisePropertyChanged(nameof(MinWidth));
			}
		}

		private double _MinHeight;
		public double MinHeight
		{
			get { return _MinHeight; }
			set
			{
				_MinHeight = value;
				RaisePropertyChanged(nameof(MinHeight));
			}
		}

		private StatsTableViewModel _ParentTable;
		public StatsTableViewModel ParentTable
		{
			get { return _ParentTable; }
			set
			{
				_ParentTable = value;
				RaisePropertyChanged(nameof(ParentTable));
			}
		}

		private Thickness _Padding;
		public Thickness Padding
		{
			get { return _Padding; }
			set
			{
				_Padding = value;
				// Padding affects both dimensions, so both minimums are recomputed.
				SetMinSize();
				RaisePropertyChanged(nameof(Padding));
			}
		}

		private Thickness _SelectionBorderThickness;
		public Thickness SelectionBorderThickness
		{
			get { return _SelectionBorderThickness; }
			set
			{
				_SelectionBorderThickness = value;
				RaisePropertyChanged(nameof(SelectionBorderThickness));
			}
		}

		private AlignmentDialogViewModel _AlignmentDialog;
		public AlignmentDialogViewModel AlignmentDialog
		{
			// Built on first read from the current Model's alignment. SetModel nulls it so that
			// the next read rebuilds it from the new model.
			get
			{
				if (_AlignmentDialog == null)
				{
					InitializeAlignmentDialog();
				}
				return _AlignmentDialog;
			}
			set
			{
				_AlignmentDialog = value;
				RaisePropertyChanged(nameof(AlignmentDialog));
			}
		}

		/// <summary>
		/// The preview handler records an undo entry from the dialog's selection as it stands when
		/// raised. The changed handler copies the dialog's alignment onto the content.
		/// </summary>
		void InitializeAlignmentDialog()
		{
			_AlignmentDialog = new AlignmentDialogViewModel(Model.VerticalAlignment, Model.HorizontalAlignment);
			_AlignmentDialog.PreviewAlignmentChanged += OnPreviewAlignmentChanged;
			_AlignmentDialog.AlignmentChanged += OnAlignmentChanged;
		}

		DisplayOptionsViewModel _DisplayOptions;
		public DisplayOptionsViewModel DisplayOptions
		{
			// Built lazily from Model.DisplayOptions, or from fresh defaults when that is null.
			get { return _DisplayOptions ?? (_DisplayOptions = GetDisplayOptionsViewModel()); }
			set
			{
				_DisplayOptions = value;
				RaisePropertyChanged(nameof(DisplayOptions));
			}
		}

		private bool _IsDisplayOptionsHidden;
		public bool IsDisplayOptionsHidden
		{
			get
			{
				return _IsDisplayOptionsHidden;
			}
			set
			{
				_IsDisplayOptionsHidden = value;
				RaisePropertyChanged(nameof(IsDisplayOptionsHidden));
			}
		}

		private bool _IsDisplayOptionsMarkerShown;
		public bool IsDisplayOptionsMarkerShown
		{
			get
			{
				return _IsDisplayOptionsMarkerShown;
			}
			set
			{
				_IsDisplayOptionsMarkerShown = value;
				RaisePropertyChanged(nameof(IsDisplayOptionsMarkerShown));
			}
		}

		private double _ActualWidth;
		/// <summary>
		/// Layout size, set by SetActualSizeToDefault.
		/// </summary>
		[UndoRedoTestIgnore]
		public double ActualWidth
		{
			get
			{
				return _ActualWidth;
			}
			set
			{
				_ActualWidth = value;
				RaisePropertyChanged(nameof(ActualWidth));
			}
		}

		private double _ActualHeight;
		[UndoRedoTestIgnore]
		public double ActualHeight
		{
			get
			{
				return _ActualHeight;
			}
			set
			{
				_ActualHeight = value;
				RaisePropertyChanged(nameof(ActualHeight));
			}
		}

		private bool _IsHighLighted;
		/// <summary>
		/// IsHighLightedChanged fires only when the value actually flips.
		/// </summary>
		public bool IsHighLighted
		{
			get
			{
				return _IsHighLighted;
			}
			set
			{
				if (_IsHighLighted != value)
				{
					_IsHighLighted = value;
					RaisePropertyChanged(nameof(IsHighLighted));
					IsHighLightedChanged?.Invoke(this);
				}
			}
		}

		private TemplatableViewModel<CellBackground, CellBackgroundViewModel> _Background;
		public TemplatableViewModel<CellBackground, CellBackgroundViewModel> Background
		{
			get { return _Background; }
			set
			{
				_Background = value;
				RaisePropertyChanged(nameof(Background));
			}
		}

		private TemplatableViewModel<BorderOptions, BorderOptionsViewModel> _Border;
		public TemplatableViewModel<BorderOptions, BorderOptionsViewModel> Border
		{
			get { return _Border; }
			set
			{
				_Border = value;
				RaisePropertyChanged(nameof(Border));
			}
		}

		private Thickness _BorderThickness;
		public Thickness BorderThickness
		{
			get { return _BorderThickness; }
			set
			{
				_BorderThickness = value;
				RaisePropertyChanged(nameof(BorderThickness));
			}
		}

		/// <summary>
		/// Worked example: RowSpan 3 with top and bottom padding of 2 gives MinHeight = 19 * 3 + 4
		/// = 61.
		/// </summary>
		void SetMinSize()
		{
			MinWidth = MinContentWidth * ColumnSpan + _Padding.Left + _Padding.Right;
			MinHeight = MinContentHeight * RowSpan + _Padding.Top + _Padding.Bottom;
		}

		void SetMinWidth()
		{
			MinWidth = MinContentWidth * ColumnSpan + _Padding.Left + _Padding.Right;
		}

		void SetMinHeight()
		{
			MinHeight = MinContentHeight * RowSpan + _Padding.Top + _Padding.Bottom;
		}

		void OnAlignmentChanged(object o, EventArgs args)
		{
			SetAlignment(AlignmentDialog.GetHorizontalAlignment(), AlignmentDialog.GetVerticalAlignment());
		}

		void OnPreviewAlignmentChanged(object o, EventArgs args)
		{
			PushAlignmentUndoRedo();
		}

		/// <summary>
		/// The selection is copied into locals, so undo restores these values rather than whatever
		/// the dialog shows later. Note that the dialog's SetAlignment takes vertical first.
		/// </summary>
		void PushAlignmentUndoRedo()
		{
			var horizontalAlignBuf = AlignmentDialog.SelectedHorizontalAlignment;
			var verticalAlignBuf = AlignmentDialog.SelectedVerticalAlignment;
			UndoRedoManager.Push((x) => x.AlignmentDialog.SetAlignment(verticalAlignBuf, horizontalAlignBuf), this);
		}

		/// <summary>
		/// Each handler raises DisplayOptionsChanged and recomputes the marker. Handlers run in
		/// subscription order, so after a change the marker value comes from the last handler. That
		/// handler also shows the marker when this is the only selected cell in the table.
		/// </summary>
		private DisplayOptionsViewModel GetDisplayOptionsViewModel()
		{
			var model = Model.DisplayOptions ?? new DisplayOptions();

			var vm = new DisplayOptionsViewModel(model);

			vm.Changed += () =>
			{
				if (!DisplayOptions.IsSettingModel)
				{
					DisplayOptionsChanged?.Invoke(this);
					IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && IsFocused;
				}
			};

			vm.ModelUpdated += () =>
			{
				DisplayOptionsChanged?.Invoke(this);
				IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && IsFocused;
			};

			vm.Changed += () =>
			{
				DisplayOptionsChanged?.Invoke(this);
				IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() &&
											(IsFocused || IsSelected && ParentTable.SelectedCells.Count == 1);
			};

			return vm;
		}

		/// <summary>
		/// A query larger than one cell uses an overlap test on Rects built from the two ranges. A
		/// one-cell query checks containment instead. For example, a cell at Column 2 with
		/// ColumnSpan 3 covers columns 2..4, so column 5 fails because 5 &gt; 2 + 3 - 1.
		/// </summary>
		public bool Intersects(int column, int row, int columnSpan = 1, int rowSpan = 1)
		{
			if (columnSpan != 1 || rowSpan != 1)
			{
				return new Rect(column, row, columnSpan, rowSpan).OverlayedBy(new Rect(Column, Row, ColumnSpan, RowSpan));
			}

			if (Column > column)
			{
				return false;
			}

			if (column > Column + ColumnSpan - 1)
			{
				return false;
			}

			if (Row > row)
			{
				return false;
			}

			return row <= Row + RowSpan - 1;
		}

		/// <summary>
		/// The undo entry applies the negated delta. DecrementColumnSpan reuses this method, so
		/// undoing a decrement increments the span.
		/// </summary>
		public void IncrementColumnSpan(int delta)
		{
			var deltaBuf = delta;
			UndoRedoManager.Push((x) => x.IncrementColumnSpan(-deltaBuf), this);
			ColumnSpan += delta;
		}

		public void IncrementRowSpan(int delta)
		{
			var deltaBuf = delta;
			UndoRedoManager.Push((x) => x.IncrementRowSpan(-deltaBuf), this);
			RowSpan += delta;
		}

		/// <summary>
		/// Only the cell's top-left origin is tested, with inclusive bounds, and the spans are
		/// ignored. A cell at column 3 spanning 2 columns is inside a rectangle ending at column 3
		/// even though it reaches column 4.
		/// </summary>
		public bool IsInRectangle(int minColumn, int minRow, int maxColumn, int maxRow)
		{
			if (minColumn > Column)
			{
				return false;
			}

			if (Column > maxColumn)
			{
				return false;
			}

			if (minRow > Row)
			{
				return false;
			}

			return Row <= maxRow;
		}

		/// <summary>
		/// The undo entry restores the span read before the change.
		/// </summary>
		public void SetColumnSpan(int columnSpan)
		{
			var cell = this;
			var buf = ColumnSpan;
			UndoRedoManager.Push((x) => cell.SetColumnSpan(buf), this);
			ColumnSpan = columnSpan;
		}

		public void SetRownSpan(int rowSpan)
		{
			var buf = RowSpan;
			UndoRedoManager.Push((x) => x.SetRownSpan(buf), this);
			RowSpan = rowSpan;
		}

		public bool IsEmpty()
		{
			// The cell is empty when it has no content or its text content is null or whitespace.
			// Any other content type counts as non-empty.
			return Content == null ? true : Content is TextCellContentViewModel ? string.IsNullOrWhiteSpace((Content as TextCellContentViewModel).Text) : false;
		}

		/// <summary>
		/// Alignment is taken from the dialog if it has been built, otherwise from the model.
		/// Background and font options are cloned via protobuf so the style shares no objects with
		/// the cell. Font options are included only for content that has templatable font options.
		/// </summary>
		public CellStyle GetStyle()
		{
			var style = new CellStyle();
			style.VerticalAlignment = _AlignmentDialog?.GetVerticalAlignment() ?? Model.VerticalAlignment;
			style.HorizontalAlignment = _AlignmentDialog?.GetHorizontalAlignment() ?? Model.HorizontalAlignment;
			style.Background = Background.GetModel().CloneByProto();

			if (Content is IHasTemplatableFontOptionsViewModel)
			{
				style.FontOptions = (Content as IHasTemplatableFontOptionsViewModel).FontOptions.GetModel().CloneByProto();
			}

			return style;
		}

		public bool HasStyle()
		{
			return Content is IHasFontOptionsViewModel || Content is IHasAlignment;
		}

		/// <summary>
		/// The current style is captured first, so undo reapplies it. Font options are skipped when
		/// the style has none or the content cannot take them. Reading AlignmentDialog builds the
		/// dialog if needed.
		/// </summary>
		public void ApplyStyle(CellStyle style)
		{
			var styleBuf = GetStyle();
			UndoRedoManager.Push((x) => x.ApplyStyle(styleBuf), this);

			if (style.FontOptions!=null)
			{
				if (Content is IHasTemplatableFontOptionsViewModel)
				{
					Content.Cast<IHasTemplatableFontOptionsViewModel>().FontOptions.SetModel(style.FontOptions);
				}
			}

			AlignmentDialog.SetAlignment(style.VerticalAlignment, style.HorizontalAlignment);
			Background.SetModel(style.Background);
		}

		public void SetTextContent(string text)
		{
			SetContent(new TextCellContentViewModel(new TextCellContent(text), UndoRedoManager, this, true));
		}

		/// <summary>
		/// The undo entry puts back the previous content, even if that was null.
		/// </summary>
		public void SetContent(ViewModelBase content)
		{
			var contentBuf = Content;
			UndoRedoManager.Push(x => x.SetContent(contentBuf), this);
			Content = content;
			content.Parent = this;
		}

		/// <summary>
		/// Only content that implements IHasAlignment is changed. For any other content nothing
		/// happens and no undo entry is pushed.
		/// </summary>
		public void SetAlignment(HorizontalAlignment horizontal, VerticalAlignment vertical)
		{

			if (Content is IHasAlignment)
			{
				var content = Content.Cast<IHasAlignment>();
				var horizontalBuf = content.HorizontalAlignment;
				var verticalBuf = content.VerticalAlignment;
				UndoRedoManager.Push((x) => x.SetAlignment(horizontalBuf, verticalBuf), this, "Cell.SetAlignment");
				content.HorizontalAlignment = horizontal;
				content.VerticalAlignment = vertical;
			}
		}

		/// <summary>
		/// Never smaller than the minimums. For example, MinWidth 56 with spanned columns 40 wide
		/// gives an ActualWidth of 56.
		/// </summary>
		public void SetActualSizeToDefault()
		{
			ActualWidth = Math.Max(MinWidth, ParentTable.GetColumnsActualWidth(Column, ColumnSpan));
			ActualHeight = Math.Max(MinHeight, ParentTable.GetRowsActualHeight(Row, RowSpan));
		}

		/// <summary>
		/// The bounds are relative to the cell. The origin is the table's top-left corner, and the
		/// size is the cell's first column and first row.
		/// </summary>
		public Rect GetMinResizingContainerBounds()
		{
			var bounds = ParentTable.GetCellBounds(this);
			return new Rect(-bounds.X, -bounds.Y, ParentTable.GetColumnActualWidth(Column), ParentTable.GetRowActualHeight(Row));
		}

		/// <summary>
		/// The origin is the cell's size minus its last spanned column and row. The size reaches
		/// from the cell's position to the table's far edges.
		/// </summary>
		public Rect GetMaxResizingContainerBounds()
		{
			var bounds = ParentTable.GetCellBounds(this);
			return new Rect(bounds.Width - ParentTable.GetColumnActualWidth(Column + ColumnSpan - 1),
				bounds.Height - ParentTable.GetRowActualHeight(Row + RowSpan - 1),
				ParentTable.ActualWidth - bounds.X, ParentTable.ActualHeight - bounds.Y);
		}

		public void SetPadding(Thickness padding)
		{
			var paddingBuf = Padding;
			UndoRedoManager.Push((x) => x.SetPadding(paddingBuf), this, "SetCellPadding");
			Padding = padding;
		}

		public override string ToString()
		{
			return $"{Column},{Row} : {Content?.ToString() ?? "null"}";
		}

		/// <summary>
		/// Empty cells return null, giving nothing to drag.
		/// </summary>
		public object GetDragData()
		{
			return IsEmpty() ? null : this;
		}

		/// <summary>
		/// Both changes are pushed inside one UndoTransaction, which ends when the using block
		/// disposes it.
		/// </summary>
		public void SetBorder(Thickness borderThicknes, BorderOptions customBorderOptions, Template<BorderOptions> template)
		{
			using (new UndoTransaction(UndoRedoManager))
			{
				SetBorderThickness(borderThicknes);
				Border.SetValuesUndoable(customBorderOptions, template);
			}
		}

		public void SetBorderThickness(Thickness borderThickness)
		{
			var borderThicknessBuf = BorderThickness;
			UndoRedoManager.Push((x) => x.SetBorderThickness(borderThicknessBuf), this);
			BorderThickness = borderThickness;
		}

		/// <summary>
		/// Keeps which edges currently have thickness above zero and scales those edges by
		/// EdgeValue. No undo entry is pushed.
		/// </summary>
		public void UpdateBorder(BorderOptions borderOptions)
		{
			var left = BorderThickness.Left > 0;
			var top = BorderThickness.Top > 0;
			var right = BorderThickness.Right > 0;
			var bottom = BorderThickness.Bottom > 0;

			BorderThickness = ThicknessHelper.Create(left, top, right, bottom).Multiply(borderOptions.EdgeValue);
		}

		public bool ContainsMultiEntity()
		{
			return Content is IMultiEntityContainer;
		}

		/// <summary>
		/// Returns 0 when the content is not a filter container.
		/// </summary>
		public int GetFilterId()
		{
			if (Content is IMultiEntityContainer<Filter>)
			{
				return ((IMultiEntityContainer<Filter>)Content.Cast<IMultiEntityContainer<Filter>>()).EntityId;
			}

			return 0;
		}

		/// <summary>
		/// Snapshots a protobuf clone of the current model for undo, then rebuilds every property
		/// through SetModel.
		/// </summary>
		void SetModelUndoable(StatsTableCell model)
		{
			var modelBuf = base.GetModel().CloneByProto();
			UndoRedoManager.Push((x => x.SetModelUndoable(modelBuf)), this, "StatsTableCell.SetModelUndoable");
			SetModel(model);
		}

		public bool IsWide()
		{
			return ColumnSpan > 1 || RowSpan > 1;
		}

		public bool IsMerged => IsWide();

		/// <summary>
		/// An empty cell of one column and one row.
		/// </summary>
		public bool IsDefault => IsEmpty() && !IsWide();

		/// <summary>
		/// The columns and rows the cell covers.
		/// </summary>
		public IntRect Floor => new IntRect(Column, Row, ColumnSpan, RowSpan);

		/// <summary>
		/// Inclusive range: a cell at Column 1 with ColumnSpan 2 matches columns 1 and 2.
		/// </summary>
		public bool InRangeHorizontal(int column)
		{
			return Column <= column && column <= Column + ColumnSpan - 1;
		}

		public bool InRangeVertical(int row)
		{
			return Row <= row && row <= Row + RowSpan - 1;
		}

		public void DecrementColumnSpan(int delta)
		{
			IncrementColumnSpan(-delta);
		}

		public void DecrementRowSpan(int delta)
		{
			IncrementRowSpan(-delta);
		}

		//IDropReceiver<Filter>
		public bool OnDragOver(Filter filter)
		{
			return OnMultiEntityDragOver(filter);
		}

		//IDropReceiver<Badge>
		public bool OnDragOver(Badge badge)
		{
			return OnMultiEntityDragOver(badge);
		}

		//IDropRecever<ExpressionStat>
		public bool OnDragOver(ExpressionStat expressionStat)
		{
			return OnMultiEntityDragOver(expressionStat);
		}

		// IDropReceiver<StatsTableCellViewModel>
		public bool OnDragOver(StatsTableCellViewModel cell)
		{
			if (!IsHighLighted)
			{
				ParentTable.UnhighlightAllCells();
				IsHighLighted = true;
			}

			if (cell == this || cell.ColumnSpan != ColumnSpan)
			{
				return false;
			}

			return cell.RowSpan == RowSpan;
		}

		/// <summary>
		/// Multi-entity drops are always accepted; only the highlight changes.
		/// </summary>
		public bool OnMultiEntityDragOver(MultiEntity entity)
		{
			if (!IsHighLighted)
			{
				ParentTable.UnhighlightAllCells();
			}

			IsHighLighted = true;
			return true;
		}

		/// <summary>
		/// Each Receive clears the highlight, then replaces the content undoably through
		/// SetContent.
		/// </summary>
		public void Receive(Badge badge)
		{
			IsHighLighted = false;
			SetContent(new BadgeCellContentViewModel(new BadgeCellContent(badge), true, this));
		}

		public void Receive(ExpressionStat expressionStat)
		{
			IsHighLighted = false;
			SetContent(new ExpressionStatCellContentViewModel(new StatCellContent<ExpressionStat>(expressionStat), UndoRedoManager, this));
		}

		public void Receive(Filter filter)
		{
			IsHighLighted = false;
			SetContent(new FilterCellContentViewModel(new StatCellContent<Filter>(filter), UndoRedoManager, this));
		}

		// IDropReceiver<StatsTableCellViewModel>
		public void Receive(StatsTableCellViewModel cell)
		{
			IsHighLighted = false;
			var model = cell.GetModel().CloneByProto<StatsTableCell>();
			model.Column = Column;
			model.Row = Row;
			SetModelUndoable(model);
		}
	}

}
