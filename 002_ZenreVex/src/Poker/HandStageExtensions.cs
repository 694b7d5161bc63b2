/*
 * Names a hand stage for display: Preflop gives "Preflop" and every other stage gives "Postflop".
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker {
    public static class HandStageExtensions {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToAbbr(this HandStage stage) {
            if (stage == HandStage.Preflop) {
                return "Preflop";
            }

            return "Postflop";
        }
    }
}
