using System.Windows.Controls;

namespace ZenreVex
{
    /// <summary>
    /// Shows the subscription of the serial key; the DataContext supplies the bound values.
    /// </summary>
    public partial class SubscriptionView : UserControl
    {
        public SubscriptionView()
        {
            InitializeComponent();
        }
    }
}
