/*
 * Restores the action-details panel width from the editor config on construction, clamps the panel
 * as the splitter is dragged, and saves the final width to the config when a drag ends.
 */
namespace ZenreVex.FilterEditor
{
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    using global::Common;

    /// <summary>
    /// Interaction logic for FilterView.xaml
    /// </summary>
    public partial class FilterView : UserControl
    {
        /// <summary>
        /// Floor for both MaxWidth and Width during a drag, taken from the panel's MinWidth in the
        /// constructor.
        /// </summary>
        public double SidePanelsDefaultWidth;

        public FilterView()
        {
            this.InitializeComponent();

            // The panel starts at the width it had when the last drag ended.
            this.SidePanelsDefaultWidth = this.ActionDetailsView.MinWidth;
            this.ActionDetailsView.Width = ConfigFilterEditorWindow.I.ActionDetailsPanelWidth;
        }

        private void OnSplitterDragDelta(object sender, DragDeltaEventArgs e)
        {
            // A positive HorizontalChange shrinks the limit and a negative one grows it: MaxWidth
            // 400 with a change of +30 becomes 370, but never drops below the floor.
            this.ActionDetailsView.MaxWidth = System.Math.Max(this.SidePanelsDefaultWidth,
                this.ActionDetailsView.MaxWidth - e.HorizontalChange);

            // A NaN Width means the panel is auto-sized, so only an explicit width is adjusted,
            // clamped between the floor and the new MaxWidth.
            if (!double.IsNaN(this.ActionDetailsView.Width))
            {
                this.ActionDetailsView.Width = System.Math.Max(this.SidePanelsDefaultWidth,
                System.Math.Min(this.ActionDetailsView.MaxWidth, this.ActionDetailsView.Width - e.HorizontalChange));
            }
        }

        private void OnSplitterDragCompleted(object sender, DragCompletedEventArgs e)
        {
            ConfigFilterEditorWindow.I.ActionDetailsPanelWidth = this.ActionDetailsView.Width;
            ConfigFilterEditorWindow.I.Save();
        }
    }
}
