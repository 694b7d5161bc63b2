using System.Windows;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The main statistics popup of a player: the pages of the popup profile.
    /// </summary>
    public class MainPopupLogical : PopupViewLogical
    {
        public MainPopupLogical(StatisticsViewData data, StatisticsViewContext context, PopupProfile popupProfile)
            : base(popupProfile.Popup, data, context)
        {
        }

        public override FrameworkElement GetRootView()
        {
            FrameworkElement rootView = base.GetRootView();
            rootView.DataContext = new MainPopupViewModel { Data = Data, Context = Context };
            return rootView;
        }
    }
}
