using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    public static class PreflopActionFacingHelper
    {
        public static readonly List<PreflopActionFacing> AllPreflopActionFacingExceptOther =
            Enum.GetValues(typeof(PreflopActionFacing)).Cast<PreflopActionFacing>().Where(x => x != PreflopActionFacing.Other).ToList();

        /// <summary>
        /// What a player faces preflop from the short codes of the actions before his first one:
        /// folds are skipped; no raise gives Unopened, OneLimper or TwoOrMoreLimpers by the calls;
        /// one raise gives OneRaise, RaiseAndOneCall or RaiseAndTwoOrMoreCalls by the calls after
        /// it; two raises give TwoRaises; more give Other. "FCR" is OneRaise, "RCC" is
        /// RaiseAndTwoOrMoreCalls.
        /// </summary>
        public static PreflopActionFacing ActionStampToPreflopActionFacing(string previousActionStamp)
        {
            int raises = 0;
            int calls = 0;
            int callsAfterRaise = 0;
            foreach (char action in previousActionStamp ?? string.Empty)
            {
                switch (action)
                {
                    case 'R':
                    case 'B':
                        raises++;
                        callsAfterRaise = 0;
                        break;
                    case 'C':
                        calls++;
                        callsAfterRaise++;
                        break;
                }
            }

            switch (raises)
            {
                case 0:
                    return calls == 0 ? PreflopActionFacing.Unopened : calls == 1 ? PreflopActionFacing.OneLimper : PreflopActionFacing.TwoOrMoreLimpers;
                case 1:
                    return callsAfterRaise == 0 ? PreflopActionFacing.OneRaise
                        : callsAfterRaise == 1 ? PreflopActionFacing.RaiseAndOneCall : PreflopActionFacing.RaiseAndTwoOrMoreCalls;
                case 2:
                    return PreflopActionFacing.TwoRaises;
                default:
                    return PreflopActionFacing.Other;
            }
        }
    }
}
