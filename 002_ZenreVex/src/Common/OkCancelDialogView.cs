/*
 * Dialog view whose second constructor puts the given element into DialogContent.
 */
namespace ZenreVex.Common
{
    public class OkCancelDialogView : DialogView
    {
        public OkCancelDialogView()
        {
        }

        public OkCancelDialogView(System.Windows.FrameworkElement dialogContent)
        {
            DialogContent = dialogContent;
        }
    }
}
