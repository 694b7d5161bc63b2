/*
 * Provides a toolbar button control for the popup HUD editor and the drag sources behind each
 * button. The control only exposes an icon path, a title and a command as bindable properties.
 * Each view model implements GetDragData, which builds a fresh item to add to a page, usually a
 * StatPageItem with preset bounds wrapped around a new content view model. The undo/redo manager
 * is fetched through a delegate at the moment the item is built. Some defaults come from editor
 * configuration: the last stats table size, the last preflop diagram size and the last postflop
 * diagram.
 */
namespace ZenreVex.PopupHudEditor.AddItemsToolbar
{
    using System;
    using System.Linq;
    using System.Windows.Controls;
    using ZenreVex.Common;
    using ZenreVex.Common.UndoRedo.Zenmenia;
    using ZenreVex.Poker;

    public partial class AddItemButtonView : UserControl
    {
        public AddItemButtonView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered as dependency properties so XAML can bind the button's icon, caption and
        /// click command. Each defaults to null.
        /// </summary>
        public static readonly System.Windows.DependencyProperty IconPathProperty =
            System.Windows.DependencyProperty.Register(
                nameof(IconPath), typeof(string), typeof(AddItemButtonView), new System.Windows.PropertyMetadata(default(string)));

        public static readonly System.Windows.DependencyProperty TitleProperty =
            System.Windows.DependencyProperty.Register(
                nameof(Title), typeof(string), typeof(AddItemButtonView), new System.Windows.PropertyMetadata(default(string)));

        public static readonly System.Windows.DependencyProperty CommandProperty =
            System.Windows.DependencyProperty.Register(
                nameof(Command), typeof(System.Windows.Input.ICommand), typeof(AddItemButtonView), new System.Windows.PropertyMetadata(default(System.Windows.Input.ICommand)));

        public string IconPath
        {
            get
            {
                return (string)this.GetValue(IconPathProperty);
            }
            set
            {
                this.SetValue(IconPathProperty, value);
            }
        }

        public string Title
        {
            get
            {
                return (string)this.GetValue(TitleProperty);
            }
            set
            {
                this.SetValue(TitleProperty, value);
            }
        }

        public System.Windows.Input.ICommand Command
        {
            get
            {
                return (System.Windows.Input.ICommand)this.GetValue(CommandProperty);
            }
            set
            {
                this.SetValue(CommandProperty, value);
            }
        }
    }

    /// <summary>
    /// Base class for the drag sources of the toolbar. Subclasses differ only in what GetDragData
    /// builds.
    /// </summary>
    public abstract class AddItemButtonViewModel : global::Common.ObservableObject, IDragSource
    {
        /// <summary>
        /// Invoked on every read of UndoRedoManager, so items always get the manager current at
        /// drag time, not one captured in the constructor.
        /// </summary>
        private readonly Func<UndoRedoManager> getUndoRedoManager;

        public AddItemButtonViewModel(Func<UndoRedoManager> getUndoRedoManager)
        {
            this.getUndoRedoManager = getUndoRedoManager;
        }

        /// <summary>
        /// Called for each drag. The implementations here build a new object each time, so dropped
        /// items do not share state.
        /// </summary>
        public abstract object GetDragData();

        public UndoRedoManager UndoRedoManager => this.getUndoRedoManager();
    }

    public class AddTabsButtonViewModel : AddItemButtonViewModel
    {
        public AddTabsButtonViewModel(Func<UndoRedoManager> getUndoRedoManager) : base(getUndoRedoManager)
        {
        }

        public override object GetDragData()
        {
            // Creates an 800x600 page item holding a new popup with a single page named "new tab".
            return new StatPageItemViewModel(
                new Model.StatPageItem
                {
                    Bounds = new System.Windows.Rect(0, 0, 800, 600),
                },
                new PopupViewModel(new Model.Popup
                {
                    StatPages = new System.Collections.Generic.List<Model.StatPage>
                    {
                        new Model.StatPage { Name = "new tab" },
                    },
                },
                this.UndoRedoManager), this.UndoRedoManager);
        }
    }

    public class AddNotesContainerButtonViewModel : AddItemButtonViewModel
    {
        public AddNotesContainerButtonViewModel(Func<UndoRedoManager> getUndoRedoManager) : base(getUndoRedoManager)
        {
        }

        public override object GetDragData()
        {
            // Creates a 400x300 page item with an empty notes container.
            return new StatPageItemViewModel(
                new Model.StatPageItem
                {
                    Bounds = new System.Windows.Rect(0, 0, 400, 300),
                },
                new NotesContainerViewModel(new Model.NotesContainer()),
                this.UndoRedoManager);
        }
    }

    public class AddStatsTableButtonViewModel : AddItemButtonViewModel
    {
        public AddStatsTableButtonViewModel(Func<UndoRedoManager> getUndoRedoManager) : base(getUndoRedoManager)
        {
        }

        public override object GetDragData()
        {
            // Uses the first entry of the remembered table sizes, falling back to TableSize(16,
            // 12) when the list is empty. The table starts with no cells.
            var sz = ConfigPopupHudEditor.I.LastAddedTableSizes.FirstOrDefault() ?? new Common.TableSize(16, 12);
            return new StatsTablePageItemViewModel(new Model.StatPageItem(),
                                                   new StatsTableViewModel(
                                                       new Model.StatsTable(sz.Columns, sz.Rows,
                                                                            Array.Empty<Model.StatsTableCell>()),
                                                       UndoRedoManager),
                                                    this.UndoRedoManager);
        }
    }

    public class AddPreflopDiagramButtonViewModel : AddItemButtonViewModel
    {
        public AddPreflopDiagramButtonViewModel(Func<UndoRedoManager> getUndoRedoManager) : base(getUndoRedoManager)
        {
        }

        public override object GetDragData()
        {
            // The bounds use NaN for width and height. The diagram's size comes from the last
            // created diagram SizeId in configuration.
            return new PreflopDiagramPageItemViewModel(new Model.StatPageItem { Bounds = new System.Windows.Rect(0, 0, double.NaN, double.NaN) },
                                                       new PreflopDiagramViewModel(new Model.PreflopDiagramOptions { SizeId = Config.ConfigPreflopDiagram.I.LastCreatedDiagramSizeId },
                                                                                   this.UndoRedoManager),
                                                       UndoRedoManager);
        }
    }

    public class AddHandsContainerButtonViewModel : AddItemButtonViewModel
    {
        public AddHandsContainerButtonViewModel(Func<UndoRedoManager> getUndoRedoManager) : base(getUndoRedoManager)
        {
        }

        public override object GetDragData()
        {
            // Creates a 600x600 page item with an empty hands container.
            return new StatPageItemViewModel(
                new Model.StatPageItem
                {
                    Bounds = new System.Windows.Rect(0, 0, 600, 600),
                },
                new HandsContainerViewModel(new Model.HandsContainer(), this.UndoRedoManager),
                this.UndoRedoManager);
        }
    }

    public class AddPostflopDiagramButtonViewModel : AddItemButtonViewModel
    {
        public AddPostflopDiagramButtonViewModel(Func<UndoRedoManager> getUndoRedoManager) : base(getUndoRedoManager)
        {
        }

        public override object GetDragData()
        {
            // Unlike the other buttons, this one builds no page item here. It returns the result
            // of passing the stored LastPostflopDiagramInfo through CloneByProto.
            return global::Common.ObjectExtentions.CloneByProto(ConfigPopupHudEditor.I.LastPostflopDiagramInfo);
        }
    }
}
