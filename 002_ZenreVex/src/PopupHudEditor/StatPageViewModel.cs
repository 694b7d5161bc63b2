/*
 * Backs one page of a popup HUD layout: it holds the page's positioned items (stat tables, tab
 * popups, notes, hands containers, preflop diagrams), converts them to and from the StatPage
 * model, and runs selection, focus, clipboard, mass clone and display-option commands over them.
 * Items enter and leave only through InsertItem and RemoveItem. Each of these pushes the opposite
 * operation to the shared UndoRedoManager and wires the item's selection and cell-focus events to
 * this page. Selection lives in selectedElements, which holds both page items and table cells, and
 * each change to it decides SelectedPropertiesProvider. Pages nest through popup items, so
 * clearing selection starts at the root page and walks down into the selected inner pages.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Sujan;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Model;
using Buffer = ZenreVex.Common.Buffer;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatPageViewModel : ViewModelBase<StatPage>, IDropReceiver<DragInfo>, IUndoRedoScope, IFocusable, ISelectionScope, IParent, IAddTable, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope, IDoubleClickObserver
    {
        #region Fields

        /// <summary>
        /// Shared with every item created here; InsertItem and RemoveItem push their inverse
        /// operations to it.
        /// </summary>
        private UndoRedoManager undoRedoManager;

        /// <summary>
        /// Ordered set of the selected page items and table cells. Order matters because
        /// shift-selection checks the last element, and every change re-evaluates
        /// SelectedPropertiesProvider.
        /// </summary>
        private ObservableCollection<ISelectable> selectedElements;

        /// <summary>
        /// Anchor cell for shift-range selection. Plain and toggle clicks on a cell set it, and
        /// clearing the selection does not reset it.
        /// </summary>
        private StatsTableCellViewModel firstSelectedCell;
        /// <summary>
        /// True only while OnSelectionInitiated runs. The item-selection and cell-focus handlers
        /// check it, so they leave selectedElements to that method.
        /// </summary>
        private bool isAltPressed;
        /// <summary>
        /// Both delegates start empty in the constructor, so the IsSelected setter can invoke them
        /// without a null check.
        /// </summary>
        private Action<StatPageViewModel> selected;
        private Action<StatPageViewModel> unselected;

        #endregion Fields

        #region Properties

        /// <summary>
        /// One instance shared by all pages. It becomes the properties provider when two or more
        /// display-option holders are selected, and it supplies the defaults for the mass apply and
        /// mass replace commands.
        /// </summary>
        public static DefaultDisplayOptionsProvider DefaultDisplayOptionsProvider;

        private string title;

        #region StatPageItems

        private ObservableCollection<StatPageItemViewModel> statPageItems;

        #endregion StatPageItems

        /// <summary>
        /// Center of the visible area; every "in center" command places its new item relative to
        /// this point.
        /// </summary>
        private Point visibleAreaCenter;

        #region SelectedStatsTable

        private StatsTableViewModel selectedStatsTable;

        #endregion SelectedStatsTable

        #region IsItemsCollectionEmpty

        private bool isItemsCollectionEmpty;

        #endregion IsItemsCollectionEmpty

        #region FocusedStatsTable

        private StatsTableViewModel focusedStatsTable;

        #endregion FocusedStatsTable

        #region SelectedStatPageItem

        private StatPageItemViewModel selectedStatPageItem;

        #endregion SelectedStatPageItem

        #region SelectedPropertiesProvider

        /// <summary>
        /// Holds the single selected element, the shared DefaultDisplayOptionsProvider, or null, as
        /// chosen in OnSelectedElementsCollectionChanged.
        /// </summary>
        private object selectedPropertiesProvider;

        #endregion SelectedPropertiesProvider

        private bool wantsReceiveItem;
        private IFocusable focusedElement;
        private StatsTableCellViewModel focusedCell;
        private bool isSelected;
        private bool isHeaderInEditMode;
        private AddTableDialogViewModel addTableDialog;

        #region ContextMenuOpenPoint

        /// <summary>
        /// Where the context menu was opened; AddTable uses it as the new table's top-left corner.
        /// </summary>
        private Point contextMenuOpenPoint;

        #endregion ContextMenuOpenPoint

        #endregion Properties

        #region MVVM Properties

        public event Action<StatPageViewModel> Selected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add => selected += value;
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove => selected -= value;
        }

        public event Action<StatPageViewModel> Unselected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add => unselected += value;
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove => unselected -= value;
        }

        public UndoRedoManager UndoRedoManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => undoRedoManager;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => undoRedoManager = value;
        }

        #endregion MVVM Properties

        #region Constructors

        static StatPageViewModel()
        {
            DefaultDisplayOptionsProvider = new DefaultDisplayOptionsProvider();
        }

        /// <summary>
        /// Order matters here. Both collections and their change handlers exist before SetModel
        /// fills the items. The empty flag is set afterwards because loading a page with no items
        /// raises no CollectionChanged.
        /// </summary>
        public StatPageViewModel(StatPage model, UndoRedoManager undoRedoManager, object parent)
            : base(model, false, parent)
        {
            this.undoRedoManager = undoRedoManager;
            selected = delegate { };
            unselected = delegate { };
            selectedElements = new ObservableCollection<ISelectable>();
            selectedElements.CollectionChanged += OnSelectedElementsCollectionChanged;
            StatPageItems = new ObservableCollection<StatPageItemViewModel>();
            StatPageItems.CollectionChanged += StatPageItems_CollectionChanged;
            CreateCommands();
            AddTableDialog = new AddTableDialogViewModel(this);
            SetModel(model);
            IsItemsCollectionEmpty = StatPageItems.Count == 0;
        }

        #endregion Constructors

        #region Commands Realization

        /// <summary>
        /// Each read of these two properties builds a new RelayCommand.
        /// </summary>
        public ICommand RenameCommand => new RelayCommand(() => IsHeaderInEditMode = true);

        public ICommand MassCloneCommand => new RelayCommand(MassCloneExecute, MassCloneCanExecute);

        /// <summary>
        /// Builds every command stored in a settable property; it runs once from the constructor,
        /// before the page items are loaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateCommands()
        {
            MassReplaceDisplayOptionsCommand = new RelayCommand(MassReplaceDisplayOptionsExecute, HasMultipleSelection);
            CopyPageCommand = new RelayCommand(CopyPageExecute);
            // Paste is enabled only when the buffer holds a list of page items, which is what
            // CopySelectedItemsExecute stores.
            PasteCommand = new RelayCommand<Point>(PasteExecute, _ => Buffer.HasData<List<StatPageItemViewModel>>());

            CreateTableInCenterCommand = new RelayCommand<CreateTableCommandParameter>(CreateTableInCenterExecute);
            AddPreflopDiagramCommand = new RelayCommand<Point>(AddPreflopDiagramExecute);
            AddPreflopDiagramInCenterCommand = new RelayCommand(AddPreflopDiagramInCenterExecute);
            AddNotesContainerInCenterCommand = new RelayCommand(AddNotesContainerInCenterExecute);
            CreateTableCommand = new RelayCommand<CreateTableCommandParameter>(CreateTableExecute);
            AddHandsContainerCommand = new RelayCommand<Point>(AddHandsContainerExecute);
            AddHandsContainerInCenterCommand = new RelayCommand(AddHandsContainerInCenterExecute);

            AddTabsCommand = new RelayCommand<Point>(AddTabsExecute);
            AddTabsInCenterCommand = new RelayCommand(AddTabsInCenterExecute);
            AddNotesContainerCommands = new RelayCommand<Point>(AddNotesContainerExecute);
            // Single-item delete needs a target and at most one selected item, while the bulk
            // delete below needs two or more selected items.
            DeleteItemCommand = new RelayCommand<StatPageItemViewModel>(RemoveItem, CanRemoveCommand);
            DeleleSelectedItemsCommand = new RelayCommand(DeleteSelectedItemsExecute, () => StatPageItems.CountAtLeast(2, item => item.IsSelected));
            CopySelectedItemsCommand = new RelayCommand(CopySelectedItemsExecute, () => StatPageItems.Any(item => item.IsSelected));
            MassApplyDisplayOptionsCommand = new RelayCommand(MassApplyDisplayOptionsExecute, HasMultipleSelection);
        }

        #endregion Commands Realization

        #region Commands

        public RelayCommand<Point> AddNotesContainerCommands { get; set; }
        public RelayCommand<Point> AddPreflopDiagramCommand { get; set; }
        public RelayCommand<Point> AddHandsContainerCommand { get; set; }
        public RelayCommand<Point> AddTabsCommand { get; set; }
        public RelayCommand<CreateTableCommandParameter> CreateTableCommand { get; set; }
        public RelayCommand<CreateTableCommandParameter> CreateTableInCenterCommand { get; set; }
        public RelayCommand AddTabsInCenterCommand { get; set; }
        public RelayCommand AddNotesContainerInCenterCommand { get; set; }
        public RelayCommand AddPreflopDiagramInCenterCommand { get; set; }
        public RelayCommand AddHandsContainerInCenterCommand { get; set; }
        public RelayCommand<StatPageItemViewModel> DeleteItemCommand { get; set; }
        public ICommand DeleleSelectedItemsCommand { get; set; }
        public ICommand CopySelectedItemsCommand { get; set; }
        public RelayCommand MassApplyDisplayOptionsCommand { get; set; }
        public RelayCommand MassReplaceDisplayOptionsCommand { get; set; }
        public ICommand CopyPageCommand { get; set; }
        public RelayCommand<Point> PasteCommand { get; set; }

        #endregion Commands
        #region Commands Callbacks

        #region Commands

        /// <summary>
        /// Removes every selected item, including items inside the selected pages of nested popups.
        /// It then clears the selected cells of all remaining tables, all inside one named undo
        /// transaction.
        /// </summary>
        private void DeleteSelectedItemsExecute()
        {
            using (var transaction = new UndoTransaction(UndoRedoManager, nameof(StatPageViewModel) + "." + nameof(DeleteSelectedItemsExecute)))
            {
                // Materialized with ToList because RemoveItem changes the collections being
                // enumerated. Each item is removed through the page that owns it, found by walking
                // up its parents, because nested items do not belong to this page.
                GetAllItems().Where(item => item.IsSelected).ToList().ForEach(item => ViewModelTreeHelper.FindParent<StatPageViewModel>(item).RemoveItem(item));
                GetAllItems().Select(item => item.Content).OfType<StatsTableViewModel>().ForEach(x => x.ClearCells(x.SelectedCells));
            }
        }

        /// <summary>
        /// Each copied item is rebuilt from a clone of its model, so pasting creates new view
        /// models and the same buffer can be pasted again. All pasted items get their top-left at
        /// the same point and end up selected.
        /// </summary>
        private void PasteExecute(Point point)
        {
            if (Buffer.GetData<List<StatPageItemViewModel>>() is List<StatPageItemViewModel> copiedList)
            using (var transaction = new UndoTransaction(UndoRedoManager, "Paste Items"))
            {
                foreach (var item in copiedList)
                {
                    var newItem = StatPageItemViewModelFactory.GetViewModel(item.GetModel().CloneByProto(), UndoRedoManager, this);
                    newItem.Bounds.X = point.X;
                    newItem.Bounds.Y = point.Y;
                    AddItem(newItem).IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Unlike mass apply, each selected holder keeps its own options and has the defaults
        /// merged in through ReplaceOptions. The result is set through UndoRedoHelper so the change
        /// can be undone.
        /// </summary>
        private void MassReplaceDisplayOptionsExecute()
        {
            var defoptions = DefaultDisplayOptionsProvider.DisplayOptions.GetModel();
            var structsToUpdate = new List<StatsTableViewModel>();

            using (var transaction = new UndoTransaction(UndoRedoManager, "Mass replace display options"))
            {
                foreach (var ivm in GetSelectedDisplayOptionsProviders())
                {
                    if (ivm is StatsTableCellViewModel cell)
                    {
                        // Each table is collected once, so its display-options marker is refreshed
                        // exactly once after the transaction closes.
                        structsToUpdate.AddIfNotContains(cell.Cast<StatsTableCellViewModel>().ParentTable);
                    }

                    UndoRedoHelper.SetModel(
                        ivm.DisplayOptions,
                        ivm.DisplayOptions.GetModel().ReplaceOptions(defoptions).CloneByProto(),
                        UndoRedoManager,
                        new ObjectCopierProto());
                }
            }

            structsToUpdate.ForEach(x => x.UpdateDisplayOptionsMarkerOnSelection());
        }

        /// <summary>
        /// Overwrites the display options of every selected holder with its own clone of the shared
        /// defaults, then refreshes the marker of each table that a selected cell belongs to.
        /// </summary>
        private void MassApplyDisplayOptionsExecute()
        {
            var defoptions = DefaultDisplayOptionsProvider.DisplayOptions.GetModel();
            List<StatsTableViewModel> structsToUpdate = null;
            using (var transaction = new UndoTransaction(UndoRedoManager, "Mass apply display options"))
            {
                structsToUpdate = new List<StatsTableViewModel>();
                foreach (var ivm in GetSelectedDisplayOptionsProviders())
                {
                    UndoRedoHelper.SetModel(ivm.DisplayOptions, defoptions.CloneByProto(), UndoRedoManager, new ObjectCopierProto());
                    if (ivm is StatsTableCellViewModel cell)
                    {
                        structsToUpdate.AddIfNotContains(cell.Cast<StatsTableCellViewModel>().ParentTable);
                    }
                }
            }

            structsToUpdate.ForEach(x => x.UpdateDisplayOptionsMarkerOnSelection());
        }

        /// <summary>
        /// Centers a new table in the visible area by shifting its top-left corner by half the
        /// estimated size. For example, a center of (500, 400) and an estimated size of 200 by 100
        /// give a corner at (400, 350). The table itself is created through CreateTableCommand.
        /// </summary>
        private void CreateTableInCenterExecute(CreateTableCommandParameter parameter)
        {
            var statsTableSize = StatsTableViewModel.GetEstimatedTableSize(parameter.TableSize.Columns, parameter.TableSize.Rows);
            var p = VisibleAreaCenter.Shift(-statsTableSize.Width / 2, -statsTableSize.Height / 2);
            CreateTableCommand.Execute(new CreateTableCommandParameter(p.X, p.Y, parameter.TableSize.Columns, parameter.TableSize.Rows));
        }

        /// <summary>
        /// Enabled when any selected item holds a filter container or mass-cloneable content.
        /// </summary>
        private bool MassCloneCanExecute()
        {
            return StatPageItems.Any(statPageItem => statPageItem.IsSelected && (statPageItem.Content is IFilterContainer || statPageItem.Content is IMassCloneable));
        }

        /// <summary>
        /// Collects the distinct filter ids of the selected items and of the cells in selected
        /// tables, and shows the dialog with them. On a non-null result it clones every selected
        /// item and adds the clones to this page.
        /// </summary>
        private void MassCloneExecute()
        {
            var dialog = Workflow.Get<IMassCloneDialogService>().ShowDialog(StatPageItems
                .Where(x => x.IsSelected)
                .Select(x => x.Content)
                .OfType<IFilterContainer>()
                .Select(x => x.FilterId)
                .Union(StatPageItems
                    .Where(x => x.IsSelected)
                    .Select(x => x.Content)
                    .OfType<StatsTableViewModel>()
                    .SelectMany(x => x.Cells)
                    .Select(x => x.Content)
                    .OfType<IFilterContainer>()
                    .Select(x => x.FilterId))
                .Distinct()
                .ToList());
            // One helper is shared by all clones made in this run.
            var massCloneHelper = new MassCloneHelper();
            if (dialog != null)
            {
                // Clones are collected first and added afterwards, because AddItem changes
                // StatPageItems while the loop is enumerating it.
                var items = new List<StatPageItemViewModel>();
                foreach (var item in StatPageItems)
                {
                    if (item.IsSelected)
                    {
                        items.Add(item.MassClone(dialog, this, massCloneHelper).Cast<StatPageItemViewModel>());
                    }
                }

                items.ForEach(x => AddItem(x));
            }
        }

        /// <summary>
        /// Returns this page's items plus, recursively, the items of the selected page of each
        /// popup item. Popup pages that are not selected are not visited, and Union drops
        /// duplicates.
        /// </summary>
        public IEnumerable<StatPageItemViewModel> GetAllItems()
        {
            return statPageItems.Union(statPageItems.Select(x => x.Content)
                .OfType<PopupViewModel>()
                .Select(x => x.SelectedStatPage)
                .NotNull()
                .SelectMany(x => x.GetAllItems()));
        }

        /// <summary>
        /// Builds a popup model with a single page named "new tab" and wraps it in a view model
        /// whose parent is this page.
        /// </summary>
        public PopupViewModel CreateTabs()
        {
            var popup = new Popup()
            {
                StatPages = new List<StatPage>()
                {
                    new StatPage()
                    {
                        Name = "new tab",
                    },
                },
            };

            return new PopupViewModel(popup, this);
        }

        /// <summary>
        /// Returns only the selected elements that carry display options; other selected items and
        /// cells are skipped.
        /// </summary>
        public IEnumerable<IHasDisplayOptionsViewModel> GetSelectedDisplayOptionsProviders()
        {
            return selectedElements.OfType<IHasDisplayOptionsViewModel>();
        }
        #endregion Commands
        #region Commands RealizationBodies

        /// <summary>
        /// Tabs are 800 by 600 with the top-left at the given point. As with the other add
        /// commands, the whole page tree is unselected first and the new item becomes the only
        /// selection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddTabsExecute(Point p)
        {
            var popup = CreateTabs();
            var newItem = new StatPageItemViewModel(new StatPageItem()
            {
                Bounds = new Rect(p.X, p.Y, 800, 600),
            }, popup, UndoRedoManager, this);
            UnselectAllAndAddItem(newItem).IsSelected = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddTabsInCenterExecute()
        {
            // Offsets of half the 800 by 600 size put the center of the tabs on the visible-area
            // center.
            AddTabsCommand.Execute(VisibleAreaCenter.Shift(-400, -300));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddNotesContainerExecute(Point p)
        {
            var notes = new NotesContainerViewModel(new NotesContainer(), null);
            var newItem = new StatPageItemViewModel(new StatPageItem()
            {
                Bounds = new Rect(p.X, p.Y, 400, 300),
            }, notes, UndoRedoManager, this);
            UnselectAllAndAddItem(newItem).IsSelected = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddNotesContainerInCenterExecute()
        {
            // Half of the 400 by 300 notes size, so the container is centered.
            AddNotesContainerCommands.Execute(VisibleAreaCenter.Shift(-200, -150));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateTableExecute(CreateTableCommandParameter parameter)
        {
            // Only the position comes from the parameter; width and height are left as NaN rather
            // than given fixed numbers.
            var stats = new StatsTableViewModel(new StatsTable(parameter.TableSize.Columns, parameter.TableSize.Rows), UndoRedoManager, null);
            var newItem = new StatsTablePageItemViewModel(new StatPageItem()
            {
                Bounds = new Rect(parameter.Point.X, parameter.Point.Y, double.NaN, double.NaN),
            }, stats, UndoRedoManager, this);
            UnselectAllAndAddItem(newItem).IsSelected = true;
        }

        private void AddPreflopDiagramExecute(Point p)
        {
            // The new diagram takes the size id last stored in the preflop diagram config.
            var newPreflop = new PreflopDiagramViewModel(
                new PreflopDiagramOptions { SizeId = ConfigPreflopDiagram.I.LastCreatedDiagramSizeId },
                UndoRedoManager,
                null);

            var item = new PreflopDiagramPageItemViewModel(
                new StatPageItem { Bounds = new Rect(p.X, p.Y, double.NaN, double.NaN) },
                newPreflop,
                UndoRedoManager,
                this);

            UnselectAllAndAddItem(item).IsSelected = true;
        }

        private void AddPreflopDiagramInCenterExecute()
        {
            // Looks up that same last-used size so the square diagram, Edge long on each side, is
            // centered. For example, an edge of 300 shifts the corner by 150 in both directions.
            var size = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(ConfigPreflopDiagram.I.LastCreatedDiagramSizeId);
            AddPreflopDiagramCommand.Execute(VisibleAreaCenter.Shift(-size.Edge / 2, -size.Edge / 2));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddHandsContainerExecute(Point p)
        {
            var newPanel = new HandsContainerViewModel(new HandsContainer(), UndoRedoManager, null);
            var newItem = new StatPageItemViewModel(new StatPageItem()
            {
                Bounds = new Rect(p.X, p.Y, 600, 600),
            }, newPanel, UndoRedoManager, this);
            UnselectAllAndAddItem(newItem).IsSelected = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddHandsContainerInCenterExecute()
        {
            // Offsets of half the 600 by 600 hands container size, so it is centered.
            AddHandsContainerCommand.Execute(VisibleAreaCenter.Shift(-300, -300));
        }

        /// <summary>
        /// Returns false for a null target, or when two or more items are selected so that the bulk
        /// delete applies instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanRemoveCommand(StatPageItemViewModel itemToRemove)
        {
            return itemToRemove != null && StatPageItems.Count(item => item.IsSelected) <= 1;
        }

        #region Type|StatPage Related
        /// <summary>
        /// Stores the page view model itself in the buffer, not a list of its items.
        /// </summary>
        private void CopyPageExecute()
        {
            Buffer.SetData(this);
        }


        /// <summary>
        /// True when the selected page items plus the selected cells of all table items number more
        /// than one. For example, one selected table with no selected cells gives 1 and false,
        /// while one selected item with two selected cells gives 3 and true.
        /// </summary>
        public bool HasMultipleSelection()
        {
            var selectionCount = StatPageItems.Count(x => x.IsSelected);
            var cellsCount = StatPageItems.OfType<StatsTablePageItemViewModel>().SelectMany(x => x.Content.Cast<StatsTableViewModel>().SelectedCells).Count();
            return (selectionCount == 1 && cellsCount > 1) || cellsCount + selectionCount > 1;
        }

        /// <summary>
        /// Stores the view models themselves; PasteExecute builds new items from clones of their
        /// models.
        /// </summary>
        private void CopySelectedItemsExecute()
        {
            Buffer.SetData(StatPageItems.Where(x => x.IsSelected).ToList());
        }

        #endregion Type|StatPage Related

        #endregion Commands RealizationBodies

        #endregion Commands Callbacks

        #region Public methods

        /// <summary>
        /// Title falls back to Name when the model has none. Items are added without undo entries,
        /// so loading a page leaves nothing to undo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(StatPage model)
        {
            Title = model.Title ?? model.Name;
            model.StatPageItems.Select(a => StatPageItemViewModelFactory.GetViewModel(a, undoRedoManager, this)).ForEach(a => AddItem(a, pushUndo: false));
        }

        /// <summary>
        /// Writes the title and the rebuilt item models into the given model and returns that same
        /// instance.
        /// </summary>
        public override StatPage GetModel(StatPage model)
        {
            model.Title = Title;
            model.StatPageItems = StatPageItems.Select(x => x.GetModel()).ToList();
            return model;
        }
        #region IdDropReceiver

        /// <summary>
        /// Accepts a drag only when it carries a page item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OnDragOver(DragInfo obj)
        {
            return obj.GetData<StatPageItemViewModel>() != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Receive(DragInfo dragData)
        {
            var item = dragData.GetData<StatPageItemViewModel>();
            if (item != null)
            {
                item.Bounds.X = dragData.DropPoint.X;
                item.Bounds.Y = dragData.DropPoint.Y;
                item.Parent = this;
                AddItem(item).IsSelected = true;
            }
        }

        #endregion IdDropReceiver
        #region IParent
        /// <summary>
        /// Parent must be a PopupViewModel or the cast throws. The page counts as inner when that
        /// popup itself sits inside a page item, that is, tabs nested in another page.
        /// </summary>
        public bool IsInnerStatPage => ((PopupViewModel)Parent).Parent is StatPageItemViewModel;

        /// <summary>
        /// Handles a click that starts a selection; inner pages return at once without marking the
        /// event handled. Shift-click on a cell selects a range. Control-click, and shift-click in
        /// other cases, toggles the clicked element while keeping the focused one. A plain click
        /// replaces the selection, except that a right-click leaves a multi-cell table selection as
        /// it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnSelectionInitiated(SelectionInitiatedArgs elementInitiatedArgs)
        {
            if (IsInnerStatPage)
            {
                return;
            }

            // Stays set for the whole method, so the selected and unselected handlers do not also
            // edit selectedElements while this method does.
            isAltPressed = true;

            if (elementInitiatedArgs.IsControlPressed || elementInitiatedArgs.IsShiftPressed)
            {
                // Range selection needs shift without control, a cell as the source, and a
                // selection that is empty or ends in a cell.
                if (!elementInitiatedArgs.IsControlPressed
                    && elementInitiatedArgs.Source is StatsTableCellViewModel thisFirstCell
                    && (selectedElements.Count <= 0 || selectedElements.LastOrDefault() is StatsTableCellViewModel))
                {
                    // The anchor is copied to a local before the selection is cleared.
                    var selectedFirstCell = firstSelectedCell;

                    UnselectAllInRootPage();
                    ResetFocusScope();

                    if (selectedFirstCell != null && thisFirstCell.ParentTable == selectedFirstCell.ParentTable)
                    {
                        // The rectangle spans the anchor and the clicked cell in either direction.
                        // For example, an anchor at column 4, row 0 and a click at column 1, row 3
                        // give columns 1 to 4 and rows 0 to 3.
                        var x0 = Math.Min(selectedFirstCell.Column, thisFirstCell.Column);
                        var y0 = Math.Min(selectedFirstCell.Row, thisFirstCell.Row);
                        var x1 = Math.Max(selectedFirstCell.Column, thisFirstCell.Column);
                        var y1 = Math.Max(selectedFirstCell.Row, thisFirstCell.Row);
                        thisFirstCell.ParentTable.GetCells(x0, y0, x1, y1).ForEach(AdjustSelectionScope);
                    }

                    thisFirstCell.ParentTable.UpdateSelectionBorders();
                    FocusedStatsTable = thisFirstCell.ParentTable;
                }
                else
                {
                    // The focused element, if selectable, stays selected but loses focus, so the
                    // toggle below adds to the existing selection.
                    if (FocusedElement is ISelectable selectable)
                    {
                        ResetFocusScope();
                        AdjustSelectionScope(selectable);
                        if (selectable is StatsTableCellViewModel ncell)
                        {
                            ncell.ParentTable.UpdateSelectionBorders();
                        }
                    }
                    else
                    {
                        ResetFocusScope();
                    }

                    // Toggle: a selected source is removed; otherwise it is added and, if it is a
                    // cell, becomes the new range anchor.
                    if (elementInitiatedArgs.Source.IsSelected)
                    {
                        RemoveFromSelection(elementInitiatedArgs.Source);
                    }
                    else
                    {
                        AdjustSelectionScope(elementInitiatedArgs.Source);
                        if (elementInitiatedArgs.Source is StatsTableCellViewModel cell)
                        {
                            firstSelectedCell = cell;
                        }
                    }

                    if (elementInitiatedArgs.Source is StatsTableCellViewModel cell1)
                    {
                        cell1.ParentTable.UpdateSelectionBorders();
                        FocusedStatsTable = cell1.ParentTable;
                    }
                }
            }
            else if (elementInitiatedArgs.Source != FocusedElement)
            {
                // Reached only when the click is on something other than the focused element; a
                // plain click on the focused element changes nothing.
                if (elementInitiatedArgs.IsRightButtonPressed)
                {
                    // A right-click reselects only when the clicked cell's table has at most one
                    // selected cell; with two or more, the current selection is kept.
                    if (elementInitiatedArgs.Source is StatsTableCellViewModel cell2 && cell2.ParentTable.SelectedCells.Count <= 1)
                    {
                        ResetFocusScope();
                        UnselectAllInRootPage();
                        AdjustSelectionScope(cell2);
                        AdjustFocusScope(cell2);
                    }
                }
                else
                {
                    ResetFocusScope();
                    UnselectAllInRootPage();
                    AdjustSelectionScope(elementInitiatedArgs.Source);

                    if (elementInitiatedArgs.Source is IFocusable element)
                    {
                        AdjustFocusScope(element);
                    }

                    if (elementInitiatedArgs.Source is StatsTableCellViewModel cell3)
                    {
                        firstSelectedCell = cell3;
                    }
                }
            }

            // Marked handled in every branch except the early return for inner pages.
            elementInitiatedArgs.Handled = true;
            isAltPressed = false;
        }

        /// <summary>
        /// Double-clicking the focused cell opens the editor for whichever filter, badge or
        /// expression stat it holds, and puts a text cell into edit mode; inner pages ignore the
        /// double-click.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDoubleClick()
        {
            if (!IsInnerStatPage && FocusedElement is StatsTableCellViewModel cell)
            {
                OpenFilterEditor<Filter>(cell);
                OpenFilterEditor<Badge>(cell);
                OpenFilterEditor<ExpressionStat>(cell);

                if (cell.Content is TextCellContentViewModel content)
                {
                    content.IsInEditMode = true;
                }
            }
        }

        /// <summary>
        /// The id is 0 when the content holds no entity of type T. Only a non-zero id that passes
        /// the validity check opens the editor.
        /// </summary>
        private void OpenFilterEditor<T>(StatsTableCellViewModel cell) where T : MultiEntity
        {
            var id = (cell.Content as IMultiEntityContainer<T>)?.EntityId ?? 0;
            if (id != 0 && MultyEntityExtensions.IsValidEntityId<T>(id))
            {
                Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(id.GetEntity<T>());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<object> GetChildren()
        {
            return statPageItems;
        }

        #endregion IParent


        #region IAddTable
        /// <summary>
        /// Places the new table at the point where the context menu was opened.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddTable(int columns, int rows)
        {
            CreateTableCommand.Execute(new CreateTableCommandParameter(ContextMenuOpenPoint.X, ContextMenuOpenPoint.Y, columns, rows));
        }

        #endregion IAddTable

        #region IMultipleFiltersContainer members

        /// <summary>
        /// Gathers filter containers from item contents, from the cells of table items, and
        /// recursively from popup items; Union drops duplicates.
        /// </summary>
        public IEnumerable<IFilterContainer> GetAllFilterContainers()
        {
            var total = StatPageItems.Select(x => x.Content);
            return total.OfType<IFilterContainer>().Union(total.OfType<StatsTableViewModel>().SelectMany(x => x.Cells).Select(x => x.Content).OfType<IFilterContainer>()).Union(total.OfType<PopupViewModel>().SelectMany(x => x.GetAllFilterContainers()));
        }

        /// <summary>
        /// Unlike GetAllFilterContainers, this looks only at item contents and at contents that
        /// report their own ids, not at table cells directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetFilterIds()
        {
            return StatPageItems.Select(x => x.Content).OfType<IFilterContainer>().Select(x => x.FilterId).Union(StatPageItems.Select(x => x.Content).OfType<IMultipleFiltersContainer>().SelectMany(x => x.GetFilterIds()));
        }
        #endregion
        #region Public

        /// <summary>
        /// Selected cells of the table items on this page only; nested pages are not included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<StatsTableCellViewModel> GetSelectedCells()
        {
            return this.StatPageItems.OfType<StatsTablePageItemViewModel>().Select(x => x.Content).OfType<StatsTableViewModel>().SelectMany(x => x.SelectedCells);
        }

        /// <summary>
        /// Uses Cast rather than OfType, so every table page item must hold a StatsTableViewModel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<StatsTableViewModel> GetStatsTables()
        {
            return this.StatPageItems.OfType<StatsTablePageItemViewModel>().Select(x => x.Content).Cast<StatsTableViewModel>();
        }

        #region PropertySelectionChanged&Dependants

        #region IsSelected

        /// <summary>
        /// Runs when an item raises Selected. A table item also becomes SelectedStatsTable, which
        /// is not reset when the item is unselected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStatPageItemSelected(StatPageItemViewModel item)
        {
            if (item.Content is StatsTableViewModel)
            {
                SelectedStatsTable = item.Content as StatsTableViewModel;
            }

            SelectedStatPageItem = item;

            if (!isAltPressed)
            {
                selectedElements.AddIfNotContains(item);
            }
        }

        /// <summary>
        /// SelectedStatPageItem is cleared only when it is the item being unselected, so
        /// unselecting a different item keeps it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStatPageItemUnselected(StatPageItemViewModel item)
        {
            if (SelectedStatPageItem == item)
            {
                SelectedStatPageItem = null;
            }

            if (!isAltPressed)
            {
                selectedElements.RemoveAll(selected => selected == item);
            }
        }
        #endregion IsSelected
        #region CellChangedState

        /// <summary>
        /// Clears the focus fields only if they still point at this cell, so a late lost-focus from
        /// an older cell does not wipe a newer focus.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStatsTableCellLostFocus(StatsTableCellViewModel cell)
        {
            if (FocusedCell == cell)
            {
                this.FocusedCell = null;
            }

            if (FocusedElement == cell)
            {
                this.FocusedElement = null;
            }
        }

        /// <summary>
        /// A cell that gains focus outside OnSelectionInitiated becomes the single selected and
        /// focused element of the whole page tree.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStatsTableCellGotFocus(StatsTableCellViewModel cell)
        {
            if (isAltPressed)
            {
                return;
            }

            UnselectAllInRootPage();
            ResetFocusScope();
            // A plain Add is enough because the selection was just cleared.
            selectedElements.Add(cell);

            cell.IsSelected = true;
            FocusedElement = cell;
        }
        #endregion CellChangedState
        #region ISelectableVisitor
        /// <summary>
        /// A single element becomes the properties provider itself, and two or more display-option
        /// holders share the default provider. Anything else leaves none; for example, three
        /// elements with only one holder among them give null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSelectedElementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs ev)
        {
            if (selectedElements.Count == 1)
            {
                this.SelectedPropertiesProvider = selectedElements[0];
                return;
            }

            if (selectedElements.Count > 0
                    && selectedElements.CountAtLeast(2, selectable => selectable is IHasDisplayOptionsViewModel))
            {
                SelectedPropertiesProvider = DefaultDisplayOptionsProvider;
                return;
            }

            SelectedPropertiesProvider = null;
        }

        #endregion ISelectableVisitor

        #endregion PropertySelectionChanged&Dependants
        #region UnselectAll

        /// <summary>
        /// Drops the focus flag on the old element before clearing the reference; the
        /// FocusedElement setter then also clears FocusedCell and FocusedStatsTable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetFocusScope()
        {
            if (FocusedElement != null)
            {
                FocusedElement.IsFocused = false;
            }

            FocusedElement = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AdjustFocusScope(IFocusable element)
        {
            element.IsFocused = true;
            this.FocusedElement = element;
        }

        /// <summary>
        /// Clearing starts at the topmost page, so a click in a nested page also clears the
        /// selection in the outer page and in its other selected nested pages.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnselectAllInRootPage()
        {
            var statPageViewModel = ViewModelTreeHelper.FindRootParent<StatPageViewModel>(this);
            if (statPageViewModel == null)
            {
                return;
            }

            statPageViewModel.UnselectAllAndChilds();
        }


        #region PublicMethods

        /// <summary>
        /// Iterates over a copy because setting IsSelected to false raises Unselected, whose
        /// handler removes the item from selectedElements. It then recurses into each selected page
        /// of the popup items.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnselectAllAndChilds()
        {
            selectedElements.ToList().ForEach(x => x.IsSelected = false);
            selectedElements.Clear();
            StatPageItems.Select(x => x.Content).OfType<PopupViewModel>().SelectMany(x => x.StatPages).Where(x => x.IsSelected).ForEach(x => x.UnselectAllAndChilds());
        }
        #endregion PublicMethods
        #region SelectionAdjusters

        /// <summary>
        /// Marks the element and records it once; RemoveFromSelection undoes both steps when
        /// toggling.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AdjustSelectionScope(ISelectable element)
        {
            element.IsSelected = true;
            selectedElements.AddIfNotContains(element);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveFromSelection(ISelectable element)
        {
            element.IsSelected = false;
            selectedElements.RemoveIfExists(element);
        }

        #endregion SelectionAdjusters

        #endregion UnselectAll
        #endregion Public

        #region IKeyboardScope members

        /// <summary>
        /// Return, or a text key without control or alt alone, starts editing a focused text cell.
        /// Return just opens edit mode, while a character key seeds the edit buffer with that
        /// character, upper case with shift and lower case otherwise. Delete on a root page runs
        /// the bulk delete. Returns true when the key was consumed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OnKeyPressed(KeyEventArgs e)
        {
            if ((e.Key == Key.Return || e.Key.IsText()) && Keyboard.Modifiers != ModifierKeys.Control && Keyboard.Modifiers != ModifierKeys.Alt)
            {
                if (this.FocusedElement is StatsTableCellViewModel cell && cell.Content is TextCellContentViewModel content)
                {
                    if (e.Key == Key.Return)
                    {
                        content.IsInEditMode = true;
                    }
                    else
                    {
                        content.EditableCharBuf = Keyboard.Modifiers == ModifierKeys.Shift ? e.Key.ToChar().ToString().ToUpper() : e.Key.ToChar().ToString().ToUpper().ToLower();
                        content.IsInEditMode = true;
                    }

                    return true;
                }
            }

            // delete
            if (!IsInnerStatPage && e.Key == Key.Delete)
            {
                DeleleSelectedItemsCommand.Execute(null);
                return true;
            }

            return false;
        }

        #endregion IKeyboardScope members

        /// <summary>
        /// Keeps IsItemsCollectionEmpty in step with every add and remove.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StatPageItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsItemsCollectionEmpty = StatPageItems.Count == 0;
        }

        #region undo & redo operations
        /// <summary>
        /// Clears the selection across the whole page tree before adding.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatPageItemViewModel UnselectAllAndAddItem(StatPageItemViewModel item, bool pushUndo = true)
        {
            UnselectAllInRootPage();
            return AddItem(item, pushUndo);
        }

        /// <summary>
        /// Adds the specified item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatPageItemViewModel AddItem(StatPageItemViewModel item, bool pushUndo = true)
        {
            return InsertItem(item, StatPageItems.Count, pushUndo);
        }

        /// <summary>
        /// Inserts at the given index and, when pushUndo is set, records RemoveItem as the undo
        /// step. It wires the item's Selected and Unselected events, and for table items the
        /// table's cell focus events, to this page, then sets the item's Parent to this page.
        /// RemoveItem undoes each of these steps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatPageItemViewModel InsertItem(StatPageItemViewModel item, int index, bool pushUndo = true)
        {
            if (pushUndo)
            {
                UndoRedoManager.Push<StatPageViewModel>(x => x.RemoveItem(item), this, "");
            }

            statPageItems.Insert(index, item);
            item.Selected += OnStatPageItemSelected;
            item.Unselected += OnStatPageItemUnselected;

            if (item is StatsTablePageItemViewModel statsPage)
            {
                statsPage.Content.Cast<StatsTableViewModel>().GotFocusedCell += OnStatsTableCellGotFocus;
                statsPage.Content.Cast<StatsTableViewModel>().LostFocusedCell += OnStatsTableCellLostFocus;
            }

            item.Parent = this;

            return item;
        }

        /// <summary>
        /// Returns without an undo entry when the item is not on this page. Otherwise it records
        /// reinsertion at the same index, so an item removed from index 2 comes back at index 2. It
        /// then unhooks the events InsertItem attached and tells the editor, if there is one, that
        /// the item is gone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveItem(StatPageItemViewModel item)
        {
            var index = statPageItems.IndexOf(item);
            if (index == -1)
            {
                return;
            }

            UndoRedoManager.Push<StatPageViewModel>(x => x.InsertItem(item, index, pushUndo: true), this, "");
            statPageItems.RemoveAt(index);
            item.Selected -= OnStatPageItemSelected;
            item.Unselected -= OnStatPageItemUnselected;

            if (item is StatsTablePageItemViewModel statsPage)
            {
                statsPage.Content.Cast<StatsTableViewModel>().GotFocusedCell -= OnStatsTableCellGotFocus;
                statsPage.Content.Cast<StatsTableViewModel>().LostFocusedCell -= OnStatsTableCellLostFocus;
            }

            var editor = this.Editor;
            if (editor != null)
            {
                editor.OnStatPageItemRemoved(item);
            }
        }

        #endregion undo & redo operations
        #region set values noundo

        public string Title { get => title; set { title = value; RaisePropertyChanged(nameof(Title)); } }
        public ObservableCollection<StatPageItemViewModel> StatPageItems { get => statPageItems; set { statPageItems = value; RaisePropertyChanged(nameof(StatPageItems)); } }
        public StatPageItemViewModel FirstItem => StatPageItems.FirstOrDefault();
        public Point VisibleAreaCenter
        {
            get { return visibleAreaCenter; }
            set { visibleAreaCenter = value; RaisePropertyChanged(nameof(VisibleAreaCenter)); }
        }
        public StatsTableViewModel SelectedStatsTable { get => selectedStatsTable; set { selectedStatsTable = value; RaisePropertyChanged(nameof(SelectedStatsTable)); } }
        public StatsTableViewModel FocusedStatsTable { get => focusedStatsTable; set { focusedStatsTable = value; RaisePropertyChanged(nameof(FocusedStatsTable)); } }
        public StatPageItemViewModel SelectedStatPageItem
        {
            get { return selectedStatPageItem; }
            set { selectedStatPageItem = value; RaisePropertyChanged(nameof(SelectedStatPageItem)); }
        }

        public object SelectedPropertiesProvider
        {
            get => selectedPropertiesProvider;
            set
            {
                selectedPropertiesProvider = value;
                RaisePropertyChanged(nameof(SelectedPropertiesProvider));
            }
        }

        public bool WantsReceiveItem
        {
            get { return wantsReceiveItem; }
            set { wantsReceiveItem = value; RaisePropertyChanged(nameof(WantsReceiveItem)); }
        }

        /// <summary>
        /// When the value changes, FocusedCell follows it: null clears FocusedCell, a cell sets it,
        /// and any other element leaves it as it was. PropertyChanged is raised even when nothing
        /// changed.
        /// </summary>
        public IFocusable FocusedElement
        {
            get { return focusedElement; }
            set
            {
                var changed = focusedElement != value;
                focusedElement = value;
                if (changed)
                {
                    if (value == null)
                    {
                        FocusedCell = null;
                    }
                    else if (value is StatsTableCellViewModel)
                    {
                        FocusedCell = value.Cast<StatsTableCellViewModel>();
                    }
                }

                RaisePropertyChanged(nameof(FocusedElement));
            }
        }

        /// <summary>
        /// Also sets FocusedStatsTable to the cell's parent table, or to null when there is no
        /// cell.
        /// </summary>
        public StatsTableCellViewModel FocusedCell
        {
            get { return focusedCell; }
            set
            {
                focusedCell = value;
                if (value != null)
                {
                    FocusedStatsTable = value.ParentTable;
                }
                else
                {
                    FocusedStatsTable = null;
                }

                RaisePropertyChanged(nameof(FocusedCell));
            }
        }

        /// <summary>
        /// Selected and Unselected fire only on an actual change; PropertyChanged is raised on
        /// every set.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    if (isSelected)
                    {
                        selected(this);
                    }
                    else
                    {
                        unselected(this);
                    }
                }

                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Focus on the page is the same flag as its selection.
        /// </summary>
        public bool IsFocused { get => IsSelected; set => IsSelected = value; }

        public bool IsHeaderInEditMode
        {
            get { return isHeaderInEditMode; }
            set { isHeaderInEditMode = value; RaisePropertyChanged(nameof(IsHeaderInEditMode)); }
        }

        #region AddTableDialog

        public AddTableDialogViewModel AddTableDialog { get => addTableDialog; set { addTableDialog = value; RaisePropertyChanged(nameof(AddTableDialog)); } }

        #endregion AddTableDialog

        #region ContextMenuOpenPoint

        public Point ContextMenuOpenPoint
        {
            get => contextMenuOpenPoint;
            set
            {
                contextMenuOpenPoint = value;
                RaisePropertyChanged(nameof(ContextMenuOpenPoint));
            }
        }

        #endregion ContextMenuOpenPoint

        public bool IsItemsCollectionEmpty
        {
            get { return isItemsCollectionEmpty; }
            set { isItemsCollectionEmpty = value; RaisePropertyChanged(nameof(IsItemsCollectionEmpty)); }
        }

        #endregion set values noundo

        /// <summary>
        /// Found by walking up the parent chain on each read; RemoveItem allows for it being null.
        /// </summary>
        public EditorViewModel Editor { get { return ViewModelTreeHelper.FindParent<EditorViewModel>(this); } }

        #region IMassCloneable members

        /// <summary>
        /// Builds a new page with the same title and a mass clone of every item, each parented to
        /// the new page. Each add pushes an undo entry on the shared manager.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            var newStatPage = new StatPageViewModel(new StatPage()
            {
                Title = Title,
            }, UndoRedoManager, parent);

            StatPageItems.ForEach(x => newStatPage.AddItem(x.MassClone(dialogResult, newStatPage, massCloneHelper).Cast<StatPageItemViewModel>()));
            return newStatPage;
        }

        #endregion IMassCloneable members

        /// <summary>
        /// Clears the selection from the root page, then tells the editor that this page was
        /// picked.
        /// </summary>
        public void OnEmptySpaceClick()
        {
            UnselectAllInRootPage();
            Editor.OnItemInWorkingAreaSelected(this);
        }

        /// <summary>
        /// Returns the title as the text form of the page.
        /// </summary>
        public override string ToString()
        {
            return title;
        }

        #endregion Public methods
    }
}
