using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ProtoBuf;
using ProtoBuf.Meta;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The user's shifts of HUD elements from their default places, one per room, game type, table
    /// size, seat and element (see HudUserDelta.Hits). A delta is a fraction of the table's size.
    /// </summary>
    [ProtoContract]
    public class ConfigHudDeltas : SingleFileObject<ConfigHudDeltas>
    {
        private static ConfigHudDeltas _i;

        [ProtoMember(1, OverwriteList = true)]
        public List<HudUserDelta> HudUserDeltas = new List<HudUserDelta>();

        /// <summary>
        /// HudUserDelta and WPF's Point carry no protobuf attributes: their fields are described
        /// here once.
        /// </summary>
        static ConfigHudDeltas()
        {
            var model = RuntimeTypeModel.Default;
            if (!model.IsDefined(typeof(Point)))
                model.Add(typeof(Point), false).Add(1, nameof(Point.X)).Add(2, nameof(Point.Y));
            if (!model.IsDefined(typeof(HudUserDelta)))
                model.Add(typeof(HudUserDelta), false)
                    .Add(1, nameof(HudUserDelta.Room))
                    .Add(2, nameof(HudUserDelta.GameType))
                    .Add(3, nameof(HudUserDelta.TableSize))
                    .Add(4, nameof(HudUserDelta.SeatNmb))
                    .Add(5, nameof(HudUserDelta.Delta))
                    .Add(6, nameof(HudUserDelta.ElementGuid))
                    .Add(7, nameof(HudUserDelta.IsReplayer));
        }

        public static ConfigHudDeltas I => _i ?? (_i = new ConfigHudDeltas().Load());

        /// <summary>
        /// The stored shift for the element, or no shift.
        /// </summary>
        public Point GetDelta(HudDeltaParams pars)
        {
            lock (HudUserDeltas)
                return HudUserDeltas.FirstOrDefault(x => x.Hits(pars))?.Delta ?? new Point();
        }

        /// <summary>
        /// Adds the shift to the element's stored one, keeping one entry per element.
        /// </summary>
        public void ShiftDelta(HudDeltaParams pars, Point delta)
        {
            lock (HudUserDeltas)
            {
                var userDelta = HudUserDeltas.FirstOrDefault(x => x.Hits(pars));
                if (userDelta == null)
                {
                    HudUserDeltas.Add(new HudUserDelta
                    {
                        Room = pars.Room,
                        GameType = pars.GameType,
                        TableSize = pars.TableSize,
                        SeatNmb = pars.SeatNmb,
                        ElementGuid = pars.ElementGuid,
                        IsReplayer = pars.IsReplayer,
                        Delta = delta
                    });
                }
                else
                {
                    userDelta.Delta = new Point(userDelta.Delta.X + delta.X, userDelta.Delta.Y + delta.Y);
                }
            }
        }
    }
}
