using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// The colour markers the user set on players.
    /// </summary>
    public interface IColorMarkersProvider
    {
        /// <summary>
        /// The marker the user set on the player, or null.
        /// </summary>
        ColorMarker GetMarkerSetByUser(NicknameRoom player);

        void SetMarker(NicknameRoom player, ColorMarker marker);
    }
}
