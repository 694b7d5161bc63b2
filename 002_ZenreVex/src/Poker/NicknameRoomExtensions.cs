/*
 * Helpers that build NicknameRoom values and flatten them into a string.
 */
namespace ZenreVex.Poker
{
    public static class NicknameRoomExtensions
    {
        /// <summary>
        /// The struct arrives as a copy, so the caller must use the returned value; the caller's
        /// original variable is left unchanged.
        /// </summary>
        public static NicknameRoom Init(this NicknameRoom nickRoom, string nickname, Rooms room)
        {
            nickRoom.Nickname = nickname;
            nickRoom.Room = room;
            return nickRoom;
        }
        public static NicknameRoom ToNicknameRoom(this string nickname, Rooms room)
        {return new NicknameRoom() { Nickname = nickname, Room = room }; }

        /// <summary>
        /// Prefixes the room's numeric enum value to the nickname, so room value 3 and "bob" give
        /// "3bob".
        /// </summary>
        public static string ToStr(this NicknameRoom nickRoom)
        { return ((int)nickRoom.Room) + nickRoom.Nickname; }
    }
}
