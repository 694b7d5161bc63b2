/*
 * Reads a player from the current line. It skips a fixed prefix and matches the text that follows
 * against known nicknames.
 */
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class WPNStrokesReader : StrokesReader
    {
        #region CONSTRUCTORS

        public WPNStrokesReader(List<string> strokes, HandParseResult handParseResult) : base(strokes, handParseResult)
        {

        }

        public WPNStrokesReader(List<string> strokes) : base(strokes)
        {

        }

        #endregion
        #region METHODS
        public override PlayerParsedData ReadPlayer()
        {
            // An optional leading '*' is skipped before the fixed 7-character skip.
            if (Current.Next('*'))
                Current.Skip(1);
            Current.Skip(7);
            // The first nickname in PlayersSorted order that matches wins.
            var playerParsedData = PlayersSorted.FirstOrDefault(a => Current.Next(a.Nickname));
            if (playerParsedData == null)
            {
                // Rewinds the position before returning null.
                Current.ReturnOnStart();
            }
            return playerParsedData;
        }

        #endregion
    }
}
