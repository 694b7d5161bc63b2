/*
 * Contract for hand-history parsers: each takes the text plus its strokes list, checks whether it
 * can parse it, parses fully or lightly, and clones itself.
 */
using System.Collections.Generic;
using System.Text;

namespace ZenreVex.ParseAndProcess.Interfaces
{
    public interface IHHParser
    {
        bool CanParse(StringBuilder hh, List<string> strokes);
        HandParseResult Parse(StringBuilder hh, List<string> strokes);
        HandLightParseResult LightParse(StringBuilder hh, List<string> strokes);
        IHHParser Clone();
    }
}
