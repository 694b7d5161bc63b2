/*
 * Edits a Filter through five tab view models. SetModel builds the tabs from the filter and
 * subscribes to their Selected events, so SelectedTab follows the most recently selected tab;
 * GetModel writes the name, each tab's state and BuildSecondDiagram back into a filter. Undo and
 * redo act only on the selected tab, and only when it implements IUndoRedoScope, so tabs with
 * their own UndoRedoManager keep separate histories. Changing an existing name writes the new name
 * straight to the stored filter, apart from the save command.
 */
namespace ZenreVex.FilterEditor
{
    using System;
    using System.Windows.Input;

    using global::Common;
    using ZenreVex.Model;

    using ZenreVex.Common;
    using ZenreVex.Common.UndoRedo.Zenmenia;

    public class FilterViewModel : ViewModelBase<Filter>
    {
        public UndoRedoManager UndoRedoManager;

        public FilterViewModel(Filter model, object parent = null)
            : base(model, true, parent)
        {
            // The save command is created here, so it exists before any binding reads SaveCommand.
            this.GetSaveCommand();
        }

        public override void SetModel(Filter model)
        {
            this.Name = model.Name;
            // Every SetModel call creates new tabs and new managers, so undo history from an
            // earlier model does not carry over; the preflop tab gets no manager from here.
            this.ActionTab = new FilterActionTabViewModel(model, new UndoRedoManager(), true, this);
            this.HandStrengthTab = new HandStrengthTabViewModel(model, new UndoRedoManager(), true, this);
            this.PreflopTab = new PreflopTabViewModel(model, true, null);
            this.BetSizing = new BetSizingTabViewModel(model, new UndoRedoManager(), null);
            this.Groups = new FilterGroupsTabViewModel(model, new UndoRedoManager(), null);

            // Handlers are attached before ActionTab.IsSelected is set below, so the initial
            // selection can reach TabSelectChanged and set SelectedTab.
            this.ActionTab.Selected += this.TabSelectChanged;
            this.HandStrengthTab.Selected += this.TabSelectChanged;
            this.PreflopTab.Selected += this.TabSelectChanged;
            this.BetSizing.Selected += this.TabSelectChanged;
            this.Groups.Selected += this.TabSelectChanged;
            this.ActionTab.IsSelected = true;
            this.BuildSecondDiagram = model.BuildSecondDiagram;

            // Only locked filters can be blocked: a locked filter that is hidden is blocked, a
            // locked visible one is blocked only when its pack is not purchased, and an unlocked
            // one never is.
            this.IsEditingBlocked = model.IsLocked && (model.IsHiddenInEditor || !LicenseProvider.IsPackPurchased(model.PackId));
        }

        public override Filter GetModel(Filter model)
        {
            // A null name stays null; otherwise surrounding whitespace is dropped before the tabs
            // write their parts into the same model.
            model.Name = this.Name?.Trim();
            this.ActionTab.GetModel(model);
            this.HandStrengthTab.GetModel(model);
            this.PreflopTab.GetModel(model);
            this.BetSizing.GetModel(model);
            this.Groups.GetModel(model);
            model.BuildSecondDiagram = this.BuildSecondDiagram;

            return model;
        }

        private string name;

        public string Name
        {
            get { return this.name; }
            set
            {
                // The first assignment from SetModel finds name still null and skips the
                // repository; later, only a change from one non-null name to a different non-null
                // one is saved at once. If no stored filter matches Model.Id, only the view model
                // changes.
                if (this.name != null && value != null && this.name != value)
                {
                    var filter = Workflow.Get<Repository<Filter>>().GetById(this.Model.Id);
                    if (filter != null)
                    {
                        filter.Name = value;
                        filter.SaveEntity();
                    }
                }

                this.name = value;
                this.RaisePropertyChanged();
            }
        }

        private bool isNameInEditMode;

        public bool IsNameInEditMode
        {
            get
            {
                return this.isNameInEditMode;
            }
            set
            {
                this.isNameInEditMode = value;
                this.RaisePropertyChanged();
            }
        }

        private FilterActionTabViewModel actionTab;

        public FilterActionTabViewModel ActionTab
        {
            get { return this.actionTab; }
            set
            {
                this.actionTab = value;
                this.RaisePropertyChanged();
            }
        }

        private HandStrengthTabViewModel handStrengthTab;

        public HandStrengthTabViewModel HandStrengthTab
        {
            get { return this.handStrengthTab; }
            set
            {
                this.handStrengthTab = value;
                this.RaisePropertyChanged();
            }
        }

        private PreflopTabViewModel preflopTab;

        public PreflopTabViewModel PreflopTab
        {
            get { return this.preflopTab; }
            set
            {
                this.preflopTab = value;
                this.RaisePropertyChanged();
            }
        }

        private BetSizingTabViewModel betSizing;

        public BetSizingTabViewModel BetSizing
        {
            get { return this.betSizing; }
            set
            {
                this.betSizing = value;
                this.RaisePropertyChanged();
            }
        }

        private FilterGroupsTabViewModel groups;

        public FilterGroupsTabViewModel Groups
        {
            get { return this.groups; }
            set
            {
                this.groups = value;
                this.RaisePropertyChanged();
            }
        }

        private bool isActionDetailsCollapsed;

        public bool IsActionDetailsCollapsed
        {
            get { return this.isActionDetailsCollapsed; }
            set
            {
                this.isActionDetailsCollapsed = value;
                this.RaisePropertyChanged();
            }
        }

        private object selectedTab;

        public object SelectedTab
        {
            get { return this.selectedTab; }
            set
            {
                this.selectedTab = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Shared handler for every tab's Selected event; the selected tab is kept as object
        /// because the tabs share no common type here.
        /// </summary>
        private void TabSelectChanged(object test)
        {
            this.SelectedTab = test;
        }

        public void UndoExecute()
        {
            // Nothing happens when the selected tab has no undo scope or its manager has nothing
            // to undo; the same rule applies to redo below.
            if (this.SelectedTab is IUndoRedoScope &&
                ((IUndoRedoScope)this.SelectedTab).UndoRedoManager.HasUndoOperations)
            {
                ((IUndoRedoScope)this.SelectedTab).UndoRedoManager.Undo();
            }
        }

        public void RedoExecute()
        {
            if (this.SelectedTab is IUndoRedoScope && ((IUndoRedoScope)this.SelectedTab).UndoRedoManager.HasRedoOperations)
            {
                ((IUndoRedoScope)this.SelectedTab).UndoRedoManager.Redo();
            }
        }

        private bool buildSecondDiagram;

        public bool BuildSecondDiagram
        {
            get { return this.buildSecondDiagram; }

            set
            {
                this.buildSecondDiagram = value;
                this.RaisePropertyChanged();
            }
        }

        private bool isSelected;

        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                this.isSelected = value;
                this.RaisePropertyChanged();
            }
        }

        private bool isEditingBlocked;

        public bool IsEditingBlocked
        {
            get { return this.isEditingBlocked; }
            set
            {
                this.isEditingBlocked = value;
                this.RaisePropertyChanged();
            }
        }

        private void GetSaveCommand()
        {
            this.SaveCommand = new RelayCommand(this.SaveExecute);
        }

        private ICommand saveCommand;

        public ICommand SaveCommand
        {
            get { return this.saveCommand; }
            set { this.saveCommand = value; }
        }

        private ICommand cloneCommand;

        public ICommand CloneCommand
        {
            get { return this.cloneCommand; }
            set { this.cloneCommand = value; }
        }

        public ICommand RenameCommand
        {
            // Each read returns a new command that only switches the name into edit mode; the Name
            // setter handles saving.
            get { return new RelayCommand(() => this.IsNameInEditMode = true); }
        }

        public void SaveExecute()
        {
            // Saves the filter returned by the parameterless GetModel overload.
            this.GetModel().SaveEntity();
        }
    }
}
