/*
 * Reads a room from a table name's prefix, which is the text before the first underscore. The
 * result is null when the name is null, has no underscore, or the prefix is not a known room
 * abbreviation.
 */
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class PlanetConverterHelper
    {
        public static Rooms? ReadRoomConvertedFrom(string tableName)
        {
            if (tableName == null) return null;

            int openBracketPos = tableName.IndexOf('_');

            if (openBracketPos == -1) return null;

            string roomAbbreviation = tableName.Substring(0, openBracketPos);

            if (RoomsHelper.IsRoomAbbreviation(roomAbbreviation))
            {
                return RoomsHelper.RoomFromAbbreviation(roomAbbreviation);
            }

            return null;
        }
    }
}
