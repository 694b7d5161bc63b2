/*
 * Edits a popup made of tabbed stat pages, keeping a bindable copy of its pages, background colour
 * and tab placement that SetModel fills from a Popup and GetModel writes back. Tab additions,
 * removals and pastes go through InsertStatPage and RemoveStatPage, which push inverse operations
 * onto TabsUndoRedoManager. Each page gets its own separate undo manager. Selection flows back
 * from the pages through their Selected and Unselected events into SelectedStatPage. Tab placement
 * is stored as TabsPlacement but is driven by two flags, IsTabsBottom and IsTabsVertical, whose
 * setters keep each other and the placement consistent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;


namespace ZenreVex.PopupHudEditor
{
    public class PopupViewModel : ViewModelBase<Popup> , IParent, IMultipleFiltersContainer, IMassCloneable
    {
        private ObservableCollection<StatPageViewModel> _statPages;
        private StatPageViewModel _selectedStatPage;
        private PopupTabsPlacement _tabsPlacement;
        private bool _isSmallerTabs;
        private string _backgroundBrush;
        private ColorPickerViewModel _backgroundColorPicker;
        private bool _isTabsVertical;
        private bool _isTabsBottom;
        private ICommand _addNewTabCommand;
        private RelayCommand<StatPageViewModel> _removeTabCommand;
        private RelayCommand<StatPageViewModel> _pasteCommand;

        public bool IsRootPopup { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(Popup model)
        {
            // Raising this flag keeps the SelectedStatPage setter from forcing a garbage
            // collection while the initial page is selected during loading.
            _freezeStatPageSelectedEvent = true;

            // InitializeStatPages subscribes to the page events but pushes no undo operation, so
            // loaded pages can't be undone away.
            StatPages = model.StatPages.ToObservableCollection<StatPage, StatPageViewModel>(InitializeStatPages);
            SelectedStatPage = StatPages.FirstOrDefault();

            Background = model.Background;
            BackgroundColorPicker.SelectedColor = model.Background;

            IsSmallerTabs = model.IsSmallerTabsSize;

            // TabsPlacement is not copied from the model but derived from these two flags. For
            // LeftTop, IsTabsBottom=false first yields TopLeft, then IsTabsVertical=true yields
            // LeftTop. Any placement other than BottomLeft or LeftTop ends as TopLeft.
            IsTabsBottom = model.TabsPlacement == PopupTabsPlacement.BottomLeft;
            IsTabsVertical = model.TabsPlacement == PopupTabsPlacement.LeftTop;

            _freezeStatPageSelectedEvent = false;
        }

        /// <summary>
        /// This is true only inside SetModel.
        /// </summary>
        private bool _freezeStatPageSelectedEvent;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Popup GetModel(Popup model)
        {
            // Each page writes its own model, so the popup's page list is replaced rather than
            // merged.
            model.StatPages = StatPages.Select(x => x.GetModel()).ToList();

            model.Background = Background;

            model.IsSmallerTabsSize = IsSmallerTabs;
            model.TabsPlacement = TabsPlacement;
            return model;
        }

        #region Binding

        public ObservableCollection<StatPageViewModel> StatPages
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _statPages; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _statPages = value;
                RaisePropertyChanged("StatPages");
            }
        }

        public StatPageViewModel FirstStatPage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This returns null when there are no pages.
                return StatPages.FirstOrDefault();
            }
        }

        public StatPageViewModel SelectedStatPage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectedStatPage; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A collection is forced only on a real change of page outside loading. The field
                // is assigned before IsSelected is touched, so a re-entrant set for the same page
                // sees no change and doesn't collect twice.
                bool collectGarbage = !ReferenceEquals(value, _selectedStatPage) && !_freezeStatPageSelectedEvent;

                _selectedStatPage = value;

                if (value != null &&
                    value.IsSelected == false)
                {
                    value.IsSelected = true;
                }

                RaisePropertyChanged("SelectedStatPage");

                if (collectGarbage)
                {
                    GCHelper.CollectAndLog();
                }
            }
        }

        public PopupTabsPlacement TabsPlacement
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _tabsPlacement; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // This is a plain store. The IsTabsBottom and IsTabsVertical flags are not updated
                // here, and SwitchTabsPlacementExecute sets them too.
                _tabsPlacement = value;
                RaisePropertyChanged("TabsPlacement");
            }
        }

        public bool IsSmallerTabs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isSmallerTabs; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isSmallerTabs = value;
                RaisePropertyChanged("IsSmallerTabs");
            }
        }

        public string Background
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _backgroundBrush; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _backgroundBrush = value;
                RaisePropertyChanged("Background");
            }
        }

        public ColorPickerViewModel BackgroundColorPicker
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _backgroundColorPicker; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _backgroundColorPicker = value;
                RaisePropertyChanged("BackgroundColorPicker");
            }
        }

        public bool IsTabsVertical
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isTabsVertical; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The field is stored before IsTabsBottom is cleared, so that setter sees vertical
                // already true and doesn't overwrite the placement with TopLeft.
                _isTabsVertical = value;

                if (value)
                {
                    IsTabsBottom = false;
                    TabsPlacement = PopupTabsPlacement.LeftTop;
                }

                // Clearing both flags falls back to TopLeft. Clearing vertical while bottom is set
                // leaves BottomLeft in place.
                if (!value && !IsTabsBottom)
                {
                    TabsPlacement = PopupTabsPlacement.TopLeft;
                }

                RaisePropertyChanged("IsTabsVertical");
            }
        }

        public bool IsTabsBottom
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isTabsBottom; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // This mirrors IsTabsVertical: the field is stored first, so the nested
                // IsTabsVertical=false call leaves the placement as BottomLeft.
                _isTabsBottom = value;

                if (value)
                {
                    IsTabsVertical = false;
                    TabsPlacement = PopupTabsPlacement.BottomLeft;
                }

                if (!value && !IsTabsVertical)
                {
                    TabsPlacement = PopupTabsPlacement.TopLeft;
                }

                RaisePropertyChanged("IsTabsBottom");
            }
        }

        public ICommand AddNewTabCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _addNewTabCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _addNewTabCommand = value; }
        }

        public RelayCommand<StatPageViewModel> RemoveTabCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _removeTabCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _removeTabCommand = value; }
        }

        public RelayCommand<StatPageViewModel> PasteCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _pasteCommand; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _pasteCommand = value; }
        }

        public RelayCommand<StatPageViewModel> MassClonePageCommand
        {
            // A new command is built on every read, so its can-execute state is recomputed for
            // each binding.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new RelayCommand<StatPageViewModel>(sourceStatPage =>
            {
                // Zero ids are removed and duplicates collapsed before the dialog is shown. The
                // can-execute test below only requires some id, so a page whose ids are all 0
                // opens the dialog with an empty list.
                var filterIds = sourceStatPage.GetFilterIds().NotEqual(0).Distinct().ToList();
                var dialogResult = Workflow.Get<IMassCloneDialogService>().ShowDialog(filterIds);
                // A null result means the dialog was cancelled and nothing is created.
                if (dialogResult == null)
                {
                    return;
                }

                var massCloneHelper = new MassCloneHelper();
                // Only the title is copied. The items are cloned below, and one MassCloneHelper is
                // shared across all of them.
                var newStatPage = new StatPageViewModel(new StatPage
                {
                    Title = sourceStatPage.Title
                },
                    new UndoRedoManager(),
                    this);

                // The page is marked selected before it is added, so InsertStatPage makes it the
                // SelectedStatPage.
                newStatPage.IsSelected = true;

                sourceStatPage.StatPageItems.Select(x => x.MassClone(dialogResult, newStatPage, massCloneHelper)).Cast<StatPageItemViewModel>().ForEach(x =>
                {
                    newStatPage.AddItem(x, true);
                });

                // This adds one undo entry to TabsUndoRedoManager, with no enclosing
                // UndoTransaction.
                AddStatPage(newStatPage);
            },
                x => x != null && x.GetFilterIds().Any());
            }
        }

        public ICommand TabsUndoCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new RelayCommand(TabsUndoRedoManager.Undo, TabsCanUndo); }
        }

        public ICommand TabsRedoCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new RelayCommand(TabsUndoRedoManager.Redo, TabsCanRedo); }
        }

        public RelayCommand<PopupTabsPlacement> SwitchTabsPlacementCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new RelayCommand<PopupTabsPlacement>(SwitchTabsPlacementExecute, CanSwitchTabsPlacementExecute); }
        }
        #endregion Binding

        /// <summary>
        /// This manager covers only the popup's tab list. Edits inside a page go to that page's own
        /// UndoRedoManager.
        /// </summary>
        public UndoRedoManager TabsUndoRedoManager;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PopupViewModel(Popup model, object parent) : base(model, false, parent)
        {
            // The manager must exist before any command runs, because InsertStatPage and
            // RemoveStatPage push onto it.
            TabsUndoRedoManager = new UndoRedoManager();

            StatPages = new ObservableCollection<StatPageViewModel>();
            // The picker is created before SetModel runs, because SetModel writes its
            // SelectedColor.
            BackgroundColorPicker = new ColorPickerViewModel(model.Background);
            BackgroundColorPicker.SelectedColorChanged += OnPopupBackgroundColorPickerColorChanged;

            #region Create Commands
            // The transaction groups the insert push so one undo removes the new tab.
            AddNewTabCommand = new RelayCommand(() =>
            {
                using (new UndoTransaction(TabsUndoRedoManager, "AddNewTab"))
                {
                    var newStatPage = new StatPageViewModel(
                        new StatPage()
                        {
                            Name = "New tab"
                        },
                        new UndoRedoManager(),
                        this);
                    AddStatPage(newStatPage);

                    // The page is selected after insertion, once InsertStatPage has subscribed to
                    // its events.
                    newStatPage.IsSelected = true;
                }
            });

            RemoveTabCommand = new RelayCommand<StatPageViewModel>(statPage =>
            {
                using (new UndoTransaction(TabsUndoRedoManager, "RemoveTab"))
                {
                    var index = StatPages.IndexOf(statPage);
                    if (index < 0)
                    {
                        return;
                    }

                    RemoveStatPage(statPage);

                    // A neighbour is selected after a removal. Removing index 1 of 3 selects the
                    // page now at index 1, which was at index 2. Removing index 2 of 3 selects
                    // index 1. Removing the only page selects nothing.
                    if (StatPages.Count > index)
                    {
                        StatPages[index].IsSelected = true;
                    }
                    else if (index > 0)
                    {
                        StatPages[index - 1].IsSelected = true;
                    }
                }
            });

            PasteCommand = new RelayCommand<StatPageViewModel>(targetStatPage =>
            {
                // The buffered page's model is cloned, so the inserted tab shares no model with
                // the buffer. It also gets a fresh undo manager.
                var statPageToInsert =
                    new StatPageViewModel((
                        ZenreVex.Common.Buffer.GetData<StatPageViewModel>().GetModel()).Clone(), new UndoRedoManager(),
                        this);

                // A page is inserted at the target's index, placing it before the target. A null
                // or unknown target appends it at the end.
                var index = targetStatPage != null ? StatPages.IndexOf(targetStatPage) : StatPages.Count;

                if (index < 0)
                {
                    index = StatPages.Count;
                }

                InsertStatPage(index, statPageToInsert);
            }, 
                x => ZenreVex.Common.Buffer.GetData<StatPageViewModel>() != null
            );
            #endregion Create Commands

            SetModel(model);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SwitchTabsPlacementExecute(PopupTabsPlacement placement)
        {
            // Setting the flags afterwards re-runs their setters. For TopLeft both are cleared,
            // and each clear falls back to TopLeft.
            TabsPlacement = placement;

            IsTabsBottom = (placement == PopupTabsPlacement.BottomLeft);

            IsTabsVertical = (placement == PopupTabsPlacement.LeftTop);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddStatPage(StatPageViewModel statPage)
        {
            InsertStatPage(StatPages.Count, statPage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InsertStatPage(int index, StatPageViewModel statPage)
        {
            // The inverse operation is pushed before the page is inserted. Undoing it calls
            // RemoveStatPage, which pushes its own inverse.
            UndoRedoOperation<PopupViewModel> undoAction = x => x.RemoveStatPage(statPage);
            TabsUndoRedoManager.Push(undoAction, this, "InsertStatPage");

            StatPages.Insert(index, statPage);

            statPage.Selected += OnStatPageSelected;
            statPage.Unselected += OnStatPageUnselected;

            // A page that arrives already selected becomes the popup's selection immediately, with
            // no event needed.
            if (statPage.IsSelected)
            {
                SelectedStatPage = statPage;
            }

            ((ViewModelBase)statPage).Parent = this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveStatPage(StatPageViewModel statPage)
        {
            // The index is captured before removal so that undo reinserts the page at its old
            // position.
            var index = StatPages.IndexOf(statPage);

            UndoRedoOperation<PopupViewModel> undoAction = x => x.InsertStatPage(index, statPage);
            TabsUndoRedoManager.Push(undoAction, this, "RemoveStatPage");

            // The handlers are detached so a removed page no longer drives SelectedStatPage.
            // SelectedStatPage itself is not cleared here.
            StatPages.Remove(statPage);
            statPage.Selected -= OnStatPageSelected;
            statPage.Unselected -= OnStatPageUnselected;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Thickness GetNonWorkingAreaThickness()
        {
            // The values are a Thickness of left, top, right and bottom. The tab strip's side gets
            // 35, or 20 with smaller tabs, on top; 50 on the left for LeftTop; and otherwise 50 at
            // the bottom. IsSmallerTabs only affects the top layout.
            if (TabsPlacement == PopupTabsPlacement.TopLeft)
            {
                if (IsSmallerTabs)
                {
                    return new Thickness(2, 20, 2, 2);
                }

                return new Thickness(2, 35, 2, 2);
            }

            if (TabsPlacement == PopupTabsPlacement.LeftTop)
            {
                return new Thickness(50, 2, 2, 2);
            }

            return new Thickness(2, 2, 2, 50);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnStatPageSelected(StatPageViewModel statPage)
        {
            SelectedStatPage = statPage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnStatPageUnselected(StatPageViewModel statPage)
        {
            // The selection is cleared whichever page raised the event.
            SelectedStatPage = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<object> GetChildren()
        {
            return StatPages;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetFilterIds()
        {
            // The result is lazy and flattened across pages, and may contain duplicates and zeros.
            return StatPages.SelectMany(x => x.GetFilterIds());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<IFilterContainer> GetAllFilterContainers()
        {
            return StatPages.SelectMany(x => x.GetAllFilterContainers());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            // The clone starts from an empty Popup, so only the pages are carried over. The
            // background and tab placement keep the new model's values.
            var newPopup = new PopupViewModel(new ZenreVex.Model.Popup(), parent);
            // Each cloned page is added through AddStatPage, so the new popup's own tab undo
            // manager records one insert per page.
            StatPages.ForEach(x => newPopup.AddStatPage((StatPageViewModel)(x.MassClone(dialogResult, newPopup, massCloneHelper))));

            return newPopup;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnPopupBackgroundColorPickerColorChanged(string color)
        {
            // This keeps Background in step with the picker. GetModel reads Background, not the
            // picker.
            Background = color;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        StatPageViewModel InitializeStatPages(StatPage statPage)
        {
            // The page receives this popup through its constructor. Unlike InsertStatPage, this
            // sets no Parent and pushes no undo operation.
            var statPageViewModel = new StatPageViewModel(statPage, new UndoRedoManager(), this);
            statPageViewModel.Selected += OnStatPageSelected;
            statPageViewModel.Unselected += OnStatPageUnselected;
            return statPageViewModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool TabsCanUndo()
        {
            return TabsUndoRedoManager.HasUndoOperations;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool TabsCanRedo()
        {
            return TabsUndoRedoManager.HasRedoOperations;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CanSwitchTabsPlacementExecute(PopupTabsPlacement placement)
        {
            // The command is disabled for the placement that is already current.
            return TabsPlacement != placement;
        }
    }
}
