/*
 * Two window classes, a light and a dark variant, each create a RangeResearchWindowViewModel and
 * make it their data context. The view model builds a tree of range reports rooted at the reports
 * directory, a pool of report view models and a navigation menu. When a report is selected in the
 * tree, SelectedEntityChanged fires and the view model selects the matching pooled view model, so
 * the tree and the shown report stay in step. Each property setter raises a change notification,
 * so bindings pick up a replaced object.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Interaction logic for RangeResearchWindow.xaml
    /// </summary>
    public partial class RangeResearchWindow
    {
        public RangeResearchWindow()
        {
            InitializeComponent();
            var viewModel = new RangeResearchWindowViewModel();
            DataContext = viewModel;
            // The lambda captures the view model made just above, so the tree is told of the close
            // even if DataContext has been replaced since.
            Closed += (s, e) => viewModel.ReportsTree.OnParentWindowClosing();
        }

        private void ThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
        }

        private void ThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
        }
    }

    /// <summary>
    /// Interaction logic for RangeResearchWindowDark.xaml
    /// </summary>
    public partial class RangeResearchWindowDark
    {
        public RangeResearchWindowDark()
        {
            InitializeComponent();
            DataContext = new RangeResearchWindowViewModel();
        }

        private void ThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
        }

        private void GridSplitter_OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
        }
    }

    public class RangeResearchWindowViewModel : ObservableObject
    {
        private MultiEntityRootFolder<RangeReport> reportsTree;
        private NavigationMenuViewModel navigationMenu;
        private ViewModelsPool<RangeReport, RangeReportViewModel> entitiesPool;

        /// <summary>
        /// The tree of saved reports (kept in step with their files); selecting a report in it
        /// shows the report's view model.
        /// </summary>
        public RangeResearchWindowViewModel()
        {
            // One directory is both the tree's root and the sync manager's root, so tree items and
            // files on disk map onto the same folder.
            var directory = PathsProvider.GetAbsoluteDir<RangeReport>();
            // The factory turns a report model into its view model whenever the pool needs one.
            EntitiesPool = new ViewModelsPool<RangeReport, RangeReportViewModel>(model => new RangeReportViewModel(model));
            ReportsTree = new MultiEntityRootFolder<RangeReport>("Range reports", directory, new UndoRedoManager(),
                new TreesFilesSyncManager<RangeReport> { RootDirectory = directory });
            ReportsTree.SelectedEntityChanged += OnSelectedRangeReportChanged;
            NavigationMenu = new NavigationMenuViewModel("Range research");
        }

        public MultiEntityRootFolder<RangeReport> ReportsTree
        {
            get => reportsTree;
            set
            {
                reportsTree = value;
                RaisePropertyChanged(nameof(ReportsTree));
            }
        }

        public NavigationMenuViewModel NavigationMenu
        {
            get => navigationMenu;
            set
            {
                navigationMenu = value;
                RaisePropertyChanged(nameof(NavigationMenu));
            }
        }

        public ViewModelsPool<RangeReport, RangeReportViewModel> EntitiesPool
        {
            get => entitiesPool;
            set
            {
                entitiesPool = value;
                RaisePropertyChanged(nameof(EntitiesPool));
            }
        }

        private void OnSelectedRangeReportChanged(RangeReport selected)
        {
            // Acts only on a non-null selection that differs from the model of the pooled item
            // already selected. A null selection keeps the current report shown, and reselecting
            // the same report does nothing. Casting to object makes this a reference comparison.
            if (selected != null && ((object)EntitiesPool.SelectedItem?.Model != selected))
            {
                EntitiesPool.SelectModel(selected);
            }
        }

        private void OnContextMenuRename(MultiEntityTreeItem<RangeReport> selected)
        {
            EntitiesPool.SelectedItem.IsNameInEditMode = true;
        }
        
        private void OnContextMenuOptions(MultiEntityTreeItem<RangeReport> selected)
        {
            EntitiesPool.SelectedItem.IsNameInEditMode = true;
        }
    }
}
