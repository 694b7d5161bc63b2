/*
 * Holds one player's room, nickname and base stats. Both the NicknameRoom property and the hash
 * code are built from the room and nickname pair.
 */
using ZenreVex.Poker;
using System.Collections.Concurrent;
using System.Windows;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Соответствует одному игроку
    /// </summary>
    public class Player
    {
        public Rooms Room;
        public string Nickname;
        public NicknameRoom NicknameRoom => Nickname.ToNicknameRoom(Room);

        public BaseStats BaseStats;

        /// <summary>
        /// Players with the same room and nickname get equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            return new NicknameRoom {Room=Room,Nickname = this.Nickname }.GetHashCode();
        }
    }
}
