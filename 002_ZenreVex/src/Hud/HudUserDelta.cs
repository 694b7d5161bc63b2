/*
 * Stores a user's drag offset for one HUD element and matches it against a key of room, game type,
 * table size, seat and element.
 */
using System;
using System.Windows;
using ZenreVex.DataView;
using ZenreVex.Layout;
using ZenreVex.Poker;
using ZenreVex.Replayer;

namespace ZenreVex.Hud
{
    public class HudUserDelta
    {
        public Rooms Room;
        public GameType GameType;
        public Int32 TableSize;
        public Int32 SeatNmb;
        public Point Delta = new Point();
        public Guid ElementGuid;
        public bool IsReplayer;

        public bool Hits(HudDeltaParams pars)
        {
            var isEqual = Room == pars.Room &&
                          TableSize == pars.TableSize && GameType.Equals(pars.GameType) &&
                          SeatNmb == pars.SeatNmb && ElementGuid.Equals(pars.ElementGuid);

            // When the replayer HUD is synchronized with the real game, only deltas saved outside
            // the replayer match, whatever the key's IsReplayer. Otherwise the replayer flag must
            // equal the key's.
            return Config.ConfigReplayer.I.SynscronizeHUDWithRealGame ? (isEqual && !IsReplayer) : isEqual && IsReplayer == pars.IsReplayer;
        }
    }

    /// <summary>
    /// Lookup key passed to Hits, with the same fields that HudUserDelta compares.
    /// </summary>
    public struct HudDeltaParams
    {
        public Rooms Room;
        public Int32 TableSize;
        public GameType GameType;
        public Int32 SeatNmb;
        public Guid ElementGuid;
        public bool IsReplayer;

        public HudDeltaParams(Rooms room, Int32 tableSize, GameType gameType, Int32 seatNmb, Guid elementGuid, bool isReplayer)
        {
            Room = room;
            TableSize = tableSize;
            GameType = gameType;
            SeatNmb = seatNmb;
            ElementGuid = elementGuid;
            IsReplayer = isReplayer;
        }
    }
}
