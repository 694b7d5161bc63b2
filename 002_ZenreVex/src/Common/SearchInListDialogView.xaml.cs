using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// The content of a search dialog: a search box over a list. The box takes the keyboard when
    /// the dialog opens.
    /// </summary>
    public partial class SearchInListDialogView : UserControl
    {
        public SearchInListDialogView()
        {
            InitializeComponent();
            Loaded += (sender, e) => SearchTextBox.Focus();
        }
    }
}
