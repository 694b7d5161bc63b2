/*
 * Extension methods that map each side software value to its display abbreviation, its room,
 * whether it is a caption tool, and localised download addresses. The indicator view model's
 * constructor calls ToRoom and ToAbbr, so a value without a case in either method makes
 * construction fail with NotImplementedException. The two Pacific variants are treated as one tool
 * by every method here. The two download methods fall back to a fixed default address instead of
 * throwing.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.Common.Providers;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public static class SideSoftwareExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToAbbr(this SideSoftware ss)
        {
            // FullTiltCaption and any value without a case reach the default and throw, so a new
            // enum value must get a case here.
            switch (ss)
            {
                case SideSoftware.StarsHelper:
                    return "SH";
                case SideSoftware.SessionLord:
                    return "SL";
                case SideSoftware.PacificCaption:
                    return "888C"; //NOTE COMPATIBLITLTY
                case SideSoftware.PartyCaption:
                    return "PC";
                case SideSoftware.IPokerTools:
                    return "IPT";
                case SideSoftware.PacificCaption2:
                    // Both Pacific variants share one abbreviation, so labels cannot tell them
                    // apart.
                    return "888C";
                case SideSoftware.StarsCaption:
                    return "SC";
                case SideSoftware.WPNTools:
                    return "WPNTools";
                case SideSoftware.MPNTools:
                    return "MPNTools";
                default:
                    throw new NotImplementedException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPacific(this SideSoftware ss)
        {
            // Checks for exactly the two Pacific variants and ignores every other value.
            return ss == SideSoftware.PacificCaption2 || ss == SideSoftware.PacificCaption;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCaption(this SideSoftware ss)
        {
            // FullTiltCaption counts as a caption tool here, even though ToAbbr and ToRoom throw
            // for it.
            switch (ss)
            {
                case SideSoftware.FullTiltCaption:
                case SideSoftware.PacificCaption2:
                case SideSoftware.PacificCaption:
                case SideSoftware.StarsCaption:
                    return true;
                case SideSoftware.MPNTools:
                case SideSoftware.IPokerTools:
                case SideSoftware.WPNTools:
                case SideSoftware.PartyCaption:
                case SideSoftware.SessionLord:
                case SideSoftware.StarsHelper:
                // The explicit cases only document the list; any value not in the true group
                // returns false.
                default:
                    return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rooms ToRoom(this SideSoftware sideSoftware)
        {
            // Three side software values share one room, so the mapping cannot be reversed from a
            // room back to a tool.
            switch (sideSoftware)
            {
                case SideSoftware.StarsHelper:
                case SideSoftware.SessionLord:
                case SideSoftware.StarsCaption:
                    return Rooms.PokerStars;
                case SideSoftware.PartyCaption:
                    return Rooms.PartyPoker;
                case SideSoftware.PacificCaption:
                case SideSoftware.PacificCaption2:
                    return Rooms.Pacific;
                case SideSoftware.IPokerTools:
                    return Rooms.IPoker;
                case SideSoftware.WPNTools:
                    return Rooms.WinningPokerNetwork;
                case SideSoftware.MPNTools:
                    return Rooms.Microgaming;
                default:
                    // FullTiltCaption has no room and lands here as well.
                    throw new NotImplementedException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DownloadUrlEn(this SideSoftware ss)
        {
            // Unlisted values, including FullTiltCaption, return the fixed default address instead
            // of throwing.
            switch (ss)
            {
                case SideSoftware.StarsHelper:
                    return ExternalUrlProvider.StarsHelperUrlEn;
                case SideSoftware.SessionLord:
                    return ExternalUrlProvider.SessionLordUrl;
                case SideSoftware.IPokerTools:
                    return ExternalUrlProvider.IPokerToolsEn;
                case SideSoftware.MPNTools:
                    return ExternalUrlProvider.MPNToolsUrlEn;
                case SideSoftware.WPNTools:
                    return ExternalUrlProvider.WPNToolsUrlEn;
                case SideSoftware.StarsCaption:
                    return ExternalUrlProvider.StarsCaptionUrlEn;
                case SideSoftware.PartyCaption:
                    return ExternalUrlProvider.PartyCaptionUrlEn;
                case SideSoftware.PacificCaption:
                    return ExternalUrlProvider.PacificCaptionUrlEn;
                case SideSoftware.PacificCaption2:
                    return ExternalUrlProvider.PacificCaptionUrlEn;
                default:
                    return "http://google.com";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DownloadUrlRu(this SideSoftware ss)
        {
            // Mirrors DownloadUrlEn; SessionLord uses the same address in both languages.
            switch (ss)
            {
                case SideSoftware.StarsHelper:
                    return ExternalUrlProvider.StarsHelperUrlRu;
                case SideSoftware.SessionLord:
                    return ExternalUrlProvider.SessionLordUrl;
                case SideSoftware.IPokerTools:
                    return ExternalUrlProvider.IPokerToolsRu;
                case SideSoftware.MPNTools:
                    return ExternalUrlProvider.MPNToolsUrlRu;
                case SideSoftware.WPNTools:
                    return ExternalUrlProvider.WPNToolsUrlRu;
                case SideSoftware.StarsCaption:
                    return ExternalUrlProvider.StarsCaptionUrlRu;
                case SideSoftware.PartyCaption:
                    return ExternalUrlProvider.PartyCaptionUrlRu;
                case SideSoftware.PacificCaption:
                    return ExternalUrlProvider.PacificCaptionUrlRu;
                case SideSoftware.PacificCaption2:
                    return ExternalUrlProvider.PacificCaptionUrlRu;
                default:
                    return "http://google.com";
            }
        }
    }
}
