using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor.AddItemsToolbar;

namespace ZenreVex.PopupHudEditor
{
    public abstract partial class EditorViewModel
    {
        protected EditorViewModel()
        {
            InitializeCommands();
        }

        /// <summary>
        /// Shows the edited layout with a player's statistics.
        /// </summary>
        public abstract void PreviewExecute();

        public abstract bool PreviewCanExecute();
    }

    /// <summary>
    /// The editor of one kind of profile that holds a popup: the profile is chosen in the profile
    /// selection, its popup is edited on a copy, and saving puts the copy back into the profile and
    /// writes the profile's file. A profile of a locked pack that is hidden or not bought cannot
    /// be saved.
    /// </summary>
    public abstract class EditorViewModel<T> : EditorViewModel where T : MultiEntity, new()
    {
        private T profile;
        private bool isEditingBlocked;

        protected EditorViewModel(T profile)
        {
            PlayersRepository = Workflow.Get<PlayersRepository>();
            IsPropertiesPanelCollapsed = ConfigPopupHudEditor.I.IsPropertiesPanelCollapsed;
            IsFiltersPanelCollapsed = ConfigPopupHudEditor.I.IsFiltersPanelCollapsed;

            AddTableDialog = new AddTableDialogViewModel(this);
            FontDialog = new TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel>(this, new FontOptionsViewModel(ConfigEditorFontDialog.I.LastAppliedFont));
            BackgroundDialog = new TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel>(this, new CellBackgroundViewModel(ConfigEditorBackgroundDialog.I.LastAppliedCustomBackground));
            EditorBorderDialog = new TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel>(this, new BorderOptionsViewModel(ConfigEditorBorderDialog.I.LastAppliedCustomBorder));

            AddNotesContainerButton = new AddNotesContainerButtonViewModel(() => UndoRedoManager);
            AddHandsContainerButton = new AddHandsContainerButtonViewModel(() => UndoRedoManager);
            AddPreflopDiagramButton = new AddPreflopDiagramButtonViewModel(() => UndoRedoManager);
            AddTabsButton = new AddTabsButtonViewModel(() => UndoRedoManager);
            AddPostflopDiagramButton = new AddPostflopDiagramButtonViewModel(() => UndoRedoManager);

            FiltersTree = CreateTree<Filter>("Filters");
            ExpressionStatsTree = CreateTree<ExpressionStat>("Expression stats");
            BadgesTree = CreateTree<Badge>("Badges");

            var repository = Workflow.Get<Repository<T>>();
            ProfileSelectionDialog = new MultiEntitySelectionDialogViewModel<T>(new FactoryWithDialogs<T>(repository), repository?.ListObjects, profile);
            ProfileSelectionDialog.SelectedItemChanged += OnSelectedProfileChanged;

            SaveProfileCommand = new RelayCommand(SaveProfileExecute, () => Profile != null && RootPopup != null && !IsEditingBlocked);

            OnSelectedProfileChanged(profile);
        }

        /// <summary>
        /// The edited profile.
        /// </summary>
        public T Profile
        {
            get { return profile; }
            private set
            {
                profile = value;
                RaisePropertyChanged(nameof(Profile));
            }
        }

        public MultiEntitySelectionDialogViewModel<T> ProfileSelectionDialog { get; }

        /// <summary>
        /// The expression stats and badges that, like the filters of FiltersTree, are dragged into
        /// the cells.
        /// </summary>
        public MultiEntityRootFolder<ExpressionStat> ExpressionStatsTree { get; }

        public MultiEntityRootFolder<Badge> BadgesTree { get; }

        public bool IsEditingBlocked
        {
            get { return isEditingBlocked; }
            private set
            {
                isEditingBlocked = value;
                RaisePropertyChanged(nameof(IsEditingBlocked));
            }
        }

        /// <summary>
        /// Loads a copy of the chosen profile's popup; null leaves the editor without a popup. A
        /// popup without pages (a new profile's) gets one to put items on.
        /// </summary>
        protected virtual void OnSelectedProfileChanged(T obj)
        {
            Profile = obj;
            IsEditingBlocked = obj != null && obj.IsLocked && (obj.IsHiddenInEditor || !LicenseProvider.IsPackPurchased(obj.PackId));

            var popup = obj == null ? null : GetPopup(obj)?.CloneByProto();
            if (popup != null && popup.StatPages.Count == 0)
            {
                popup.StatPages.Add(new StatPage { Name = "New tab" });
            }
            RootPopup = popup == null ? null : new PopupViewModel(popup, this) { IsRootPopup = true };
        }

        private void SaveProfileExecute()
        {
            SetPopup(Profile, RootPopup.GetModel().CloneByProto());
            Profile.SaveEntity();
        }

        /// <summary>
        /// The tree of the entities of TEntity kept in their folder.
        /// </summary>
        private static MultiEntityRootFolder<TEntity> CreateTree<TEntity>(string name) where TEntity : MultiEntity
        {
            var directory = PathsProvider.GetAbsoluteDir<TEntity>();
            return new MultiEntityRootFolder<TEntity>(name, directory, new UndoRedoManager(),
                new TreesFilesSyncManager<TEntity> { RootDirectory = directory });
        }

        /// <summary>
        /// The closing window's trees stop following the entities.
        /// </summary>
        public override void OnParentWindowClosing()
        {
            base.OnParentWindowClosing();
            FiltersTree.OnParentWindowClosing();
            ExpressionStatsTree.OnParentWindowClosing();
            BadgesTree.OnParentWindowClosing();
        }

        private static Popup GetPopup(T profile)
        {
            return (profile as PopupProfile)?.Popup ?? (profile as HudProfile)?.Popup;
        }

        private static void SetPopup(T profile, Popup popup)
        {
            if (profile is PopupProfile popupProfile)
            {
                popupProfile.Popup = popup;
            }
            else if (profile is HudProfile hudProfile)
            {
                hudProfile.Popup = popup;
            }
        }
    }
}
