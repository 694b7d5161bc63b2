using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Turns a player's action stamp on a street (short codes such as "RC": raise, then call) into
    /// the action-row enums. A row holds at most the first three actions.
    /// </summary>
    public static class ActionRowsHelper
    {
        public static readonly List<PreflopActionRows> AvailablePreflopRowsExceptNone =
            Enum.GetValues(typeof(PreflopActionRows)).Cast<PreflopActionRows>().Where(x => x != PreflopActionRows.None).ToList();

        public static readonly List<PostflopActionRows> AvailablePostflopRowsExceptNone =
            Enum.GetValues(typeof(PostflopActionRows)).Cast<PostflopActionRows>().Where(x => x != PostflopActionRows.None).ToList();

        /// <summary>
        /// None for no actions or a stamp no row describes (e.g. "XR" preflop).
        /// </summary>
        public static PreflopActionRows ToPreflopActionRow(string actionStamp) => ToRow(actionStamp, PreflopActionRows.None);

        public static PostflopActionRows ToPostflopActionRow(string actionStamp) => ToRow(actionStamp, PostflopActionRows.None);

        private static T ToRow<T>(string actionStamp, T none) where T : struct, Enum
        {
            if (string.IsNullOrEmpty(actionStamp))
                return none;
            string row = actionStamp.Length > 3 ? actionStamp.Substring(0, 3) : actionStamp;
            return Enum.TryParse(row, false, out T result) && Enum.IsDefined(typeof(T), result) ? result : none;
        }

        /// <summary>
        /// "RCF" gives "Raise, Call, Fold"; an unknown letter throws ArgumentException.
        /// </summary>
        public static string ActionStampToFullActionsString(string actionStamp)
        {
            if (string.IsNullOrEmpty(actionStamp))
                return string.Empty;
            return string.Join(", ", actionStamp.Select(ToFullAction));
        }

        private static string ToFullAction(char shortAbbr)
        {
            switch (shortAbbr)
            {
                case 'F': return ActionTypes.Fold.ToLongAbbr();
                case 'X': return ActionTypes.Check.ToLongAbbr();
                case 'B': return ActionTypes.Bet.ToLongAbbr();
                case 'R': return ActionTypes.Raise.ToLongAbbr();
                case 'C': return ActionTypes.Call.ToLongAbbr();
            }

            throw new ArgumentException($"Unknown action \"{shortAbbr}\"");
        }
    }
}
