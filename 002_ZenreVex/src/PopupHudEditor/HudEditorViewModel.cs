using Common;
using ZenreVex.DataView;
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The editor of HUD profiles. The preview shows the edited layout with the statistics of the
    /// player with the most hands.
    /// </summary>
    public class HudEditorViewModel : EditorViewModel<HudProfile>
    {
        public HudEditorViewModel(HudProfile hudProfile) : base(hudProfile) { }

        public override void PreviewExecute()
        {
            PlayerHandsData player = PlayersRepository.GetMostActivePlayer();
            if (player != null)
                StatisticsPopupService.ShowMainPopup(player.Player.Nickname, player.Player.Room, null,
                    new StatisticsViewContext { IsEditorsPreview = true, PopupProfile = new PopupProfile { Popup = RootPopup.GetModel(RootPopup.Model.CloneByProto()) } });
        }

        public override bool PreviewCanExecute() { return RootPopup != null && PlayersRepository.PlayersCount > 0; }
    }
}
