/*
 * Previews the edited popup profile and remembers the last selected profile. Preview uses the
 * player returned by GetMostActivePlayer and shows the main statistics popup with a CloneByProto
 * clone of the root popup, marked as an editor preview. It is enabled only when a root popup
 * exists and the repository holds players.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Telemetry;

namespace ZenreVex.PopupHudEditor
{
    public class PopupEditorViewModel : EditorViewModel<PopupProfile>
    {
        public PopupEditorViewModel(PopupProfile popupProfile) : base(popupProfile) { }

        public override void PreviewExecute()
        {
            PlayerHandsData mostActivePlayer = PlayersRepository.GetMostActivePlayer();

            if(mostActivePlayer != null)
            {
                Popup popup = RootPopup.GetModel(RootPopup.Model.CloneByProto());

                // Checking the tracked set first skips the filter lookup once the event has been
                // sent; only resolved, non-null, non-base filters count.
                if (!Telemetric.TrackedOneTimeEvents.Contains(TeleEvents.CustomFilterShownInEditorPreview) && popup.GetAllFilterContainers().Select(x => x.FilterId.GetFilter()).NotNull().Any(x => !x.IsBase))
                    Telemetric.TrackEventOnce(TeleEvents.CustomFilterShownInEditorPreview);

                // Keeping the current profile's Id ties the clone to the edited profile.
                StatisticsPopupService.ShowMainPopup(mostActivePlayer.Player.Nickname, mostActivePlayer.Player.Room, null,
                    new StatisticsViewContext { IsEditorsPreview = true, PopupProfile = new PopupProfile { Popup = popup, Id = Profile.Id } });
            }
        }

        public override bool PreviewCanExecute() { return RootPopup != null && PlayersRepository.PlayersCount > 0; }

        protected override void OnSelectedProfileChanged(PopupProfile obj)
        {
            base.OnSelectedProfileChanged(obj);

            // Saving only on a changed id means reselecting the same profile writes nothing.
            if (obj != null && ConfigPopupHudEditor.I.LastSelectedPopupProfileId != obj.Id)
            {
                ConfigPopupHudEditor.I.LastSelectedPopupProfileId = obj.Id;
                ConfigPopupHudEditor.I.Save();
            }
        }
    }
}
