using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Picks the reader for a hand history from its text and runs it. The readers keep no state
    /// between calls, so one ParseHelper serves all threads.
    /// </summary>
    public class ParseHelper
    {
        private readonly List<(Rooms Room, IHHParser Parser)> _parsers = new List<(Rooms, IHHParser)>
        {
            (Rooms.PokerStars, new PokerStarsParser()),
            (Rooms.Pacific, new PacificParser()),
            (Rooms.WinningPokerNetwork, new WpnParser()),
            (Rooms.IPoker, new IPokerParser()),
            (Rooms.PartyPoker, new PartyPokerParser()),
            (Rooms.Winamax, new WinamaxParser())
        };

        public HandParseResult Parse(string hh, List<string> strokes = null, Rooms? room = null)
        {
            if (hh == null)
                throw new ArgumentNullException(nameof(hh));
            return Parse(new StringBuilder(hh), strokes ?? hh.GetStrokes(), room);
        }

        /// <summary>
        /// Reads the hand. The room, when given (the room a stored hand was filed under), is only a
        /// hint: its reader is taken first if it knows the text, and any reader that knows the
        /// text otherwise. Throws HandParsingException when no reader knows the text or the text
        /// is broken.
        /// </summary>
        public HandParseResult Parse(StringBuilder hh, List<string> strokes = null, Rooms? room = null)
        {
            if (hh == null)
                throw new ArgumentNullException(nameof(hh));
            strokes = strokes ?? hh.GetStrokes();

            var parser = GetParser(hh, strokes, room)
                         ?? throw new HandParsingException("Unknown hand history format", hh.ToString(), null);
            try
            {
                var result = parser.Parse(hh, strokes);
                result.Hh = hh;
                return result;
            }
            catch (Exception e)
            {
                throw new HandParsingException(hh.ToString(), e);
            }
        }

        public HandLightParseResult LightParse(StringBuilder hh, List<string> strokes = null, Rooms? room = null)
        {
            strokes = strokes ?? hh.GetStrokes();
            var parser = GetParser(hh, strokes, room)
                         ?? throw new HandParsingException("Unknown hand history format", hh.ToString(), null);
            try
            {
                return parser.LightParse(hh, strokes);
            }
            catch (Exception e)
            {
                throw new HandParsingException(hh.ToString(), e);
            }
        }

        /// <summary>
        /// The reader for the text; null when none knows it. Hints of rooms without a reader of
        /// their own (converted rooms) are ignored.
        /// </summary>
        public IHHParser GetParser(StringBuilder hh, List<string> strokes, Rooms? room = null)
        {
            if (room.HasValue)
            {
                var hinted = _parsers.FirstOrDefault(x => x.Room == room.Value).Parser;
                if (hinted != null && hinted.CanParse(hh, strokes))
                    return hinted;
            }

            return _parsers.Select(x => x.Parser).FirstOrDefault(x => x.CanParse(hh, strokes));
        }
    }
}
