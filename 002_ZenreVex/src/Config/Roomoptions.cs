/*
 * Per-room settings stored with protobuf: hero name, optional time-zone shift, and a preferred
 * seat for each table size.
 */
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;
using Common;
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Config
{
    [ViewModel(typeof(PreferedSeatOptionViewModel))]
    [ProtoContract]
    public class PreferedSeatOption
    {
        [ProtoMember(1)]
        public int TableSize;
        [ProtoMember(2)]
        public int PreferedSeat;
    }

    [ProtoContract]
    public class RoomOptions
    {
        [ProtoMember(1)]
        public Rooms Room;
        [ProtoMember(2)]
        public string HeroName;

        [ProtoMember(3)]
        public List<PreferedSeatOption> SeatOptions;
        [ProtoMember(4)]
        public int? CustomTimeZoneShiftHrs;


        /// <summary>
        /// Takes the option whose TableSize matches exactly, otherwise the one nearest by absolute
        /// difference. With options for 6 and 9 seats and tableSize 8, the gaps are 2 and 1, so the
        /// 9-seat option is used.
        /// </summary>
        public int GetPreferedSeat(int tableSize)
        {
            var seat = SeatOptions.FirstOrDefault(x => x.TableSize == tableSize) ?? SeatOptions.WithMinValue(x => Math.Abs(x.TableSize - tableSize));
            return seat.PreferedSeat;
        }
    }
}
