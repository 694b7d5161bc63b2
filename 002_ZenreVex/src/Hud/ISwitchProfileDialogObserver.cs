using ZenreVex.Model;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Told when the user picks another HUD profile, or another game type, for a table in the HUD
    /// menu's switch dialog.
    /// </summary>
    public interface ISwitchProfileDialogObserver
    {
        void OnProfileSwitched(GameTypeOption gameType, int profileId);

        void OnGameTypeSwitched(GameTypeOption gameType, int profileId);
    }
}
