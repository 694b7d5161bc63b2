using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor.AddItemsToolbar;

namespace ZenreVex.PopupHudEditor {

    /// <summary>
    /// Popup HUD Editor viewModel
    /// </summary>
    public partial class EditorViewModel : ObservableObject, ITemplatedEntityDialogObserver<FontOptions>,
        ITemplatedEntityDialogObserver<CellBackground>, ITemplatedEntityDialogObserver<BorderOptions>,
        IAddTable, IHasUndoRedoCommands, IParentWindowClosingObserver, IKeyboardScope {

        /// <summary>
        /// Players repository
        /// </summary>
        protected PlayersRepository PlayersRepository;

        /// <summary>
        /// Root popup
        /// </summary>
        private PopupViewModel rootPopup;

        /// <summary>
        /// Currently selected pop-up
        /// </summary>
        private PopupViewModel selectedPopup;

        /// <summary>
        /// Add table dialog
        /// </summary>
        private AddTableDialogViewModel addTableDialog;

        /// <summary>
        /// Allow add items to working area
        /// </summary>
        private bool allowNotesContainer;
        
        /// <summary>
        /// Save profile command
        /// </summary>
        public ICommand SaveProfileCommand { get; set; }

        /// <summary>
        /// Preview command
        /// </summary>
        public ICommand PreviewCommand { get; set; }

        /// <summary>
        /// Switch isCollapsedProperties command
        /// </summary>
        public ICommand SwitchIsCollapsedPropertiesCommand { get; set; }

        /// <summary>
        /// Switch isCollapsedFilters command
        /// </summary>
        public ICommand SwitchIsCollapsedFiltersCommand { get; set; }

        /// <summary>
        /// Undo command
        /// </summary>
        public ICommand UndoCommand { get; set; }

        /// <summary>
        /// Undo manager
        /// </summary>
        public UndoRedoManager UndoRedoManager => SelectedPopup?.SelectedStatPage?.UndoRedoManager;

        /// <summary>
        /// Redo command
        /// </summary>
        public ICommand RedoCommand { get; set; }

        /// <summary>
        /// Font context menu dialog instance
        /// </summary>
        private TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel> fontDialog;

        /// <summary>
        /// Background context menu dialog instance
        /// </summary>
        private TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel> backgroundDialog;

        /// <summary>
        /// Border context menu dialog instance
        /// </summary>
        private TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel> editorBorderDialog;

        /// <summary>
        /// Navigation menu view model
        /// </summary>
        private NavigationMenuViewModel navigationMenu;

        /// <summary>
        /// Represents editor properties are collapsed
        /// </summary>
        private bool isPropertiesPanelCollapsed;

        /// <summary>
        /// Represents editor filters are collapsed
        /// </summary>
        private bool isFiltersPanelCollapsed;

        /// <summary>
        /// Add notes container button
        /// </summary>
        private AddNotesContainerButtonViewModel addNotesContainerButton;

        /// <summary>
        /// Add hands container button
        /// </summary>
        private AddHandsContainerButtonViewModel addHandsContainerButton;

        /// <summary>
        /// Add preflopDiagram button
        /// </summary>
        private AddPreflopDiagramButtonViewModel addPreflopDiagramButton;

        /// <summary>
        /// Add tabs button
        /// </summary>
        private AddTabsButtonViewModel addTabsButton;

        /// <summary>
        /// Add postflopDiagram button
        /// </summary>
        private AddPostflopDiagramButtonViewModel addPostflopDiagramButton;

        /// <summary>
        /// Filters tree
        /// </summary>
        private MultiEntityRootFolder<Filter> filtersTree;

        /// <summary>
        /// Allow display options
        /// </summary>
        private bool allowDisplayOptions;

        /// <summary>
        /// Navigation menu of the editor window
        /// </summary>
        public NavigationMenuViewModel NavigationMenu {
            get {
                return this.navigationMenu;
            }
            set {
                this.navigationMenu = value;
                RaisePropertyChanged("NavigationMenu");
            }
        }

        /// <summary>
        /// Represents a pop up in the editor.
        /// </summary>
        public PopupViewModel RootPopup {
            get {
                return this.rootPopup;
            }
            set {
                this.rootPopup = value;
                // Selecting follows the root: every new root also becomes the selected pop-up, so
                // editing starts on the root itself.
                SelectedPopup = value;

                RaisePropertyChanged("RootPopup");
            }
        }

        /// <summary>
        /// Currently selected pop-up
        /// </summary>
        public PopupViewModel SelectedPopup {
            get {
                // Falls back to the root whenever no pop-up was picked, so readers get null only
                // if the root is null too.
                return this.selectedPopup ?? this.RootPopup;
            }
            set {
                // Equal values return early, so no change notification is raised for a repeated
                // selection.
                if (this.selectedPopup == value) {
                    return;
                }

                // A null selection is stored as the root, never as null. Removing or deselecting a
                // nested pop-up therefore returns the editor to the root.
                if (value == null) {
                    this.selectedPopup = this.RootPopup;
                }
                else {
                    this.selectedPopup = value;
                }

                RaisePropertyChanged("SelectedPopup");
            }
        }
        
        /// <summary>
        /// Add table dialog
        /// </summary>
        public AddTableDialogViewModel AddTableDialog {
            get {
                return this.addTableDialog;
            }
            set {
                this.addTableDialog = value;
            }
        }
        
        /// <summary>
        /// Allow add items
        /// </summary>
        public bool AllowNotesContainer {
            get {
                return this.allowNotesContainer;
            }
            set {
                this.allowNotesContainer = value;
            }
        }

        /// <summary>
        /// Context menu dialog instance
        /// </summary>
        public TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel> FontDialog {
            get {
                return this.fontDialog;
            }
            set {
                this.fontDialog = value;
                RaisePropertyChanged("FontDialog");
            }
        }

        /// <summary>
        /// Background context menu dialog instance
        /// </summary>
        public TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel> BackgroundDialog {
            get {
                return this.backgroundDialog;
            }
            set {
                this.backgroundDialog = value;
                RaisePropertyChanged("BackgroundDialog");
            }
        }

        /// <summary>
        /// Border context menu dialog instance
        /// </summary>
        public TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel> EditorBorderDialog {
            get {
                return this.editorBorderDialog;
            }
            set {
                this.editorBorderDialog = value;
                RaisePropertyChanged("EditorBorderDialog");
            }
        }

        /// <summary>
        /// Represents editor properties are collapsed
        /// </summary>
        public bool IsPropertiesPanelCollapsed {
            get {
                return this.isPropertiesPanelCollapsed;
            }
            set {
                this.isPropertiesPanelCollapsed = value;
                RaisePropertyChanged("IsPropertiesPanelCollapsed");
            }
        }

        /// <summary>
        /// Represents editor filters are collapsed
        /// </summary>
        public bool IsFiltersPanelCollapsed {
            get {
                return this.isFiltersPanelCollapsed;
            }
            set {
                isFiltersPanelCollapsed = value;
                RaisePropertyChanged("IsFiltersPanelCollapsed");
            }
        }

        /// <summary>
        /// Add notes container popup button
        /// </summary>
        public AddNotesContainerButtonViewModel AddNotesContainerButton {
            get {
                return this.addNotesContainerButton;
            }
            set {
                this.addNotesContainerButton = value;
                RaisePropertyChanged("AddNotesContainerButton");
            }
        }

        /// <summary>
        /// Add hands container popup button
        /// </summary>
        public AddHandsContainerButtonViewModel AddHandsContainerButton {
            get {
                return this.addHandsContainerButton;
            }
            set {
                this.addHandsContainerButton = value;
                RaisePropertyChanged("AddHandsContainerButton");
            }
        }

        /// <summary>
        /// Add preflopDiagram popup button
        /// </summary>
        public AddPreflopDiagramButtonViewModel AddPreflopDiagramButton {
            get {
                return this.addPreflopDiagramButton;
            }
            set {
                this.addPreflopDiagramButton = value;
                RaisePropertyChanged("AddPreflopDiagramButton");
            }
        }

        /// <summary>
        /// Add tabs popup button
        /// </summary>
        public AddTabsButtonViewModel AddTabsButton {
            get {
                return this.addTabsButton;
            }
            set {
                this.addTabsButton = value;
                RaisePropertyChanged("AddTabsButton");
            }
        }

        /// <summary>
        /// Add postflopDiagram popup button
        /// </summary>
        public AddPostflopDiagramButtonViewModel AddPostflopDiagramButton {
            get {
                return this.addPostflopDiagramButton;
            }
            set {
                this.addPostflopDiagramButton = value;
                RaisePropertyChanged("AddPostflopDiagramButton");
            }
        }
        
        /// <summary>
        /// Filters tree
        /// </summary>
        public MultiEntityRootFolder<Filter> FiltersTree {
            get {
                return this.filtersTree;
            }
            set {
                this.filtersTree = value;
                RaisePropertyChanged("FiltersTree");
            }
        }

        /// <summary>
        /// Allow display options
        /// </summary>
        public bool AllowDisplayOptions {
            get {
                return this.allowDisplayOptions;
            }
            set {
                this.allowDisplayOptions = value;
                RaisePropertyChanged("AllowDisplayOptions");
            }
        }

        #region Font Dialog Observer

        /// <summary>
        /// Sets last selected font to current config and saves
        /// </summary>
        /// <param name="fontOptions"></param>
        /// <param name="fontOptionsId"></param>
        private void SaveLastAppliedFont(FontOptions fontOptions, int fontOptionsId) {
            // The font and the id are both written every time. One of them is null or 0, so an
            // earlier value of the other kind never survives.
            ConfigEditorFontDialog.I.LastAppliedFont = fontOptions;
            ConfigEditorFontDialog.I.LastAppliedTemplatedFontId = fontOptionsId;
            // A template id of 0 marks a custom font. The flag tells later readers of the config
            // which of the two stored values to use. Custom applies pass 0; template applies pass
            // the template's id.
            ConfigEditorFontDialog.I.IsLastAppliedTemplatedFont = fontOptionsId != 0;
            ConfigEditorFontDialog.I.Save();
        }

        /// <summary>
        /// Executes when custom entity is applied.
        /// </summary>
        /// <param name="entity"></param>
        public void OnApplyCustomEntityExecute(FontOptions entity) {
            // Both checks are needed: without a selected stat page there are no cells to change
            // and no undo manager to record into.
            if (this.SelectedPopup?.SelectedStatPage == null) {
                return;
            }

            // All selected cells change inside one transaction, so a single undo reverts the whole
            // apply and not one cell at a time.
            using (new UndoTransaction(this.UndoRedoManager, nameof(this.OnApplyCustomEntityExecute))) {
                // Each cell gets its own clone, so cells never share one options instance. Cells
                // whose content has no templatable font are skipped by OfType. With no selection
                // the transaction stays empty.
                this.SelectedPopup.SelectedStatPage.GetSelectedCells().Select(x => x.Content).OfType<IHasTemplatableFontOptionsViewModel>().ForEach(x => x.FontOptions.SetValuesUndoable(entity.CloneByProto()));
            }

            // The config is saved after the transaction closes, outside undo, so undoing does not
            // restore the last-applied choice.
            SaveLastAppliedFont(entity, 0);
        }

        /// <summary>
        /// Executes when user chooses template in drop down
        /// </summary>
        /// <param name="templatedEntity"></param>
        public void OnApplyTemplateExecute(Template<FontOptions> templatedEntity) {
            if (this.SelectedPopup == null || this.SelectedPopup.SelectedStatPage == null) {
                return;
            }

            using (new UndoTransaction(this.UndoRedoManager, nameof(this.OnApplyTemplateExecute))) {
                // The custom value is null, so the cells take the cloned template instead.
                this.SelectedPopup.SelectedStatPage.GetSelectedCells().Select(x => x.Content).OfType<IHasTemplatableFontOptionsViewModel>().ForEach(x => x.FontOptions.SetValuesUndoable(null, templatedEntity.CloneByProto()));
            }

            SaveLastAppliedFont(null, templatedEntity.Id);
        }

        #endregion

        #region Background Dialog Observer

        /// <summary>
        /// Sets last selected background to current config and saves
        /// </summary>
        /// <param name="customBackground"></param>
        /// <param name="backgroundId"></param>
        private void SaveLastAppliedBackground(CellBackground customBackground, int backgroundId) {
            ConfigEditorBackgroundDialog.I.LastAppliedCustomBackground = customBackground;
            // Same rule as for fonts: an id of 0 means a custom background and non-zero means a
            // template.
            ConfigEditorBackgroundDialog.I.LastAppliedTemplatedBackgroundId = backgroundId;
            ConfigEditorBackgroundDialog.I.IsLastAppliedTemplatedBackground = backgroundId != 0;
            ConfigEditorBackgroundDialog.I.Save();
        }

        /// <summary>
        /// Executes when custom entity is applied.
        /// </summary>
        /// <param name="customValue"></param>
        public void OnApplyCustomEntityExecute(CellBackground customValue) {
            if (this.SelectedPopup == null || this.SelectedPopup.SelectedStatPage == null) {
                return;
            }

            using (new UndoTransaction(this.UndoRedoManager, nameof(this.OnApplyCustomEntityExecute))) {
                // Every selected cell is changed, not only certain content types, because the
                // background belongs to the cell itself.
                this.SelectedPopup.SelectedStatPage.GetSelectedCells().ForEach(x => x.Background.SetValuesUndoable(customValue.CloneByProto()));
            }

            SaveLastAppliedBackground(customValue, 0);
        }

        /// <summary>
        /// Executes when user chooses template in drop down
        /// </summary>
        /// <param name="template"></param>
        public void OnApplyTemplateExecute(Template<CellBackground> template) {
            if (this.SelectedPopup == null || this.SelectedPopup.SelectedStatPage == null) {
                return;
            }
         
            using (new UndoTransaction(this.UndoRedoManager, nameof(OnApplyTemplateExecute))) {
                // A null custom value with a cloned template applies the template to each selected
                // cell.
                this.SelectedPopup.SelectedStatPage.GetSelectedCells().ForEach(x => x.Background.SetValuesUndoable(null, template.CloneByProto()));
            }

            SaveLastAppliedBackground(null, template.Id);
        }

        #endregion

        #region Border Dialog Observer

        /// <summary>
        /// Sets last selected border to current config and saves
        /// </summary>
        /// <param name="customBorder"></param>
        /// <param name="templatedBorderId"></param>
        private void SaveLastAppliedBorder(BorderOptions customBorder, int templatedBorderId) {
            ConfigEditorBorderDialog.I.LastAppliedCustomBorder = customBorder;
            ConfigEditorBorderDialog.I.LastAppliedTemplatedBorderId = templatedBorderId;
            // Same rule as for fonts and backgrounds: an id of 0 means a custom border.
            ConfigEditorBorderDialog.I.IsLastAppliedTemplatedBorder = templatedBorderId != 0;
            ConfigEditorBorderDialog.I.Save();
        }

        /// <summary>
        /// Executes when custom entity is applied.
        /// </summary>
        /// <param name="entity"></param>
        public void OnApplyCustomEntityExecute(BorderOptions entity) {
            if (this.SelectedPopup == null || this.SelectedPopup.SelectedStatPage == null) {
                return;
            }

            using (new UndoTransaction(this.UndoRedoManager, "")) {
                // Borders are applied per stats table and not per cell. Each table applies the
                // border to its own selected cells, which lets the table handle edges shared
                // between neighbours.
                this.SelectedPopup.SelectedStatPage.GetStatsTables().ForEach(x => x.SetBorderToSelectedCells(entity));
            }

            SaveLastAppliedBorder(entity, 0);
        }

        /// <summary>
        /// Executes when user chooses template in drop down
        /// </summary>
        /// <param name="template"></param>
        public void OnApplyTemplateExecute(Template<BorderOptions> template) {
            if (this.SelectedPopup == null || this.SelectedPopup.SelectedStatPage == null) {
                return;
            }

            using (new UndoTransaction(this.UndoRedoManager, "")) {
                // The template is passed without cloning, unlike the font and background paths.
                this.SelectedPopup.SelectedStatPage.GetStatsTables().ForEach(x => x.SetBorderToSelectedCells(null, template));
            }
            
            SaveLastAppliedBorder(null, template.Id);
        }

        #endregion

        /// <summary>
        /// Initializes commands
        /// </summary>
        private void InitializeCommands() {
            this.SwitchIsCollapsedPropertiesCommand = new RelayCommand(() => { IsPropertiesPanelCollapsed = !IsPropertiesPanelCollapsed; });
            this.SwitchIsCollapsedFiltersCommand = new RelayCommand(() => { IsFiltersPanelCollapsed = !IsFiltersPanelCollapsed; });
            // UndoRedoManager is read again on each call because it follows the selected pop-up's
            // current stat page. The can-execute check also covers the case where there is no
            // page.
            this.UndoCommand = new RelayCommand(() => { UndoRedoManager.Undo(); }, () => UndoRedoManager != null && UndoRedoManager.HasUndoOperations);
            this.RedoCommand = new RelayCommand(() => { UndoRedoManager.Redo(); }, () => UndoRedoManager != null && UndoRedoManager.HasRedoOperations);
            this.PreviewCommand = new RelayCommand(this.PreviewExecute, this.PreviewCanExecute);
        }

        /// <summary>
        /// Undo execute
        /// </summary>
        public void UndoExecute() { }

        /// <summary>
        /// Add table to the working area
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="rows"></param>
        public void AddTable(int columns, int rows) {
            // SelectedPopup is not null-checked here. It is null only if RootPopup is also unset.
            if (this.SelectedPopup.SelectedStatPage != null) {
                // The table is created at the centre of the page. The 0, 0 passed for the position
                // is a value that command receives, not a fixed placement.
                this.SelectedPopup.SelectedStatPage.CreateTableInCenterCommand.Execute(new CreateTableCommandParameter(0, 0, columns, rows));
            }
        }

        /// <summary>
        /// Shows properties for item selected in working area
        /// </summary>
        /// <param name="item"></param>
        public void OnItemInWorkingAreaSelected(ViewModelBase item) {
            // Selecting any item moves the selection to the pop-up containing it. If there is
            // none, the setter falls back to the root.
            this.SelectedPopup = item.FindParent<PopupViewModel>();
        }

        /// <summary>
        /// On removing StatPageItem
        /// </summary>
        /// <param name="removedItem"></param>
        public void OnStatPageItemRemoved(StatPageItemViewModel removedItem) {
            // A selection change is needed only when the removed item is the selected pop-up.
            // Selection then moves to the pop-up enclosing it, or to the root.
            if (removedItem.Content is PopupViewModel && this.SelectedPopup == removedItem.Content) {
                this.SelectedPopup = removedItem.FindParent<PopupViewModel>();
            }
        }

        /// <summary>
        /// Save settings before the parent window closing
        /// </summary>
        public virtual void OnParentWindowClosing() {
            // The config is written only when a panel state differs from the stored value, so
            // closing the window without a change does no save.
            if (ConfigPopupHudEditor.I.IsPropertiesPanelCollapsed != this.IsPropertiesPanelCollapsed || ConfigPopupHudEditor.I.IsFiltersPanelCollapsed != this.IsFiltersPanelCollapsed) {
                ConfigPopupHudEditor.I.IsPropertiesPanelCollapsed = this.IsPropertiesPanelCollapsed;
                ConfigPopupHudEditor.I.IsFiltersPanelCollapsed = this.IsFiltersPanelCollapsed;
                ConfigPopupHudEditor.I.Save();
            }
        }

        /// <summary>
        /// Key pressed
        /// </summary>
        /// <param name="e"></param>
        public bool OnKeyPressed(KeyEventArgs e) {
            // Ctrl+Y returns true even if there is nothing to redo, so the key counts as handled
            // either way.
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Y) {
                if (this.RedoCommand.CanExecute(null)) {
                    this.RedoCommand.Execute(null);
                }

                return true;
            }

            if (e.Key == Key.Delete) {
                // Delete acts on the selected pop-up's stat page. It returns
                // false, so the key is not reported as handled and still goes on to other
                // handlers.
                this.SelectedPopup?.SelectedStatPage?.DeleleSelectedItemsCommand.Execute(null);
                return false;
            }

            // Keyboard.Modifiers must equal Control exactly, so Ctrl+Shift+Z does not trigger undo
            // here.
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Z) {
                if (this.UndoCommand.CanExecute(null)) {
                    this.UndoCommand.Execute(null);
                }

                return true;
            }

            return false;
        }
    }
}
