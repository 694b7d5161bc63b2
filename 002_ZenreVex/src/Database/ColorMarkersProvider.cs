using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// The colour marker the user set on each player, kept by marker id in one settings file; the
    /// markers themselves are ConfigColorMarkers'.
    /// </summary>
    [ProtoContract]
    public class ColorMarkersProvider : SingleFileObject<ColorMarkersProvider>, IColorMarkersProvider
    {
        private readonly object syncLock = new object();

        /// <summary>
        /// Marker ids by player (NicknameRoom.ToStr()).
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<string, Guid> PlayersMarkers = new Dictionary<string, Guid>();

        public ColorMarker GetMarkerSetByUser(NicknameRoom player)
        {
            lock (syncLock)
            {
                return PlayersMarkers.TryGetValue(player.ToStr(), out Guid id)
                    ? ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(x => x.Id == id)
                    : null;
            }
        }

        public void SetMarker(NicknameRoom player, ColorMarker marker)
        {
            lock (syncLock)
            {
                PlayersMarkers[player.ToStr()] = marker.Id;
                Save();
            }
            // The marker may say regular or not, so the player's cached answer is dropped.
            (Workflow.Get<IRegHelper>() as RegHelper)?.RemoveFromCache(player);
        }
    }
}
