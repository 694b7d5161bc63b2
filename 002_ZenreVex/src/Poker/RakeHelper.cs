/*
 * Works out rake for chips newly added to a pot, taking the rate on the new chips but capped so
 * the running total never passes the maximum.
 */
namespace ZenreVex.Poker {
    using System.Runtime.CompilerServices;

    public static class RakeHelper {
        //rake = 4.5% from pot
        private static double RakePercent;
        //max rake = 3 bb
        private static double MaxRake;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetRakeApprox(double curPot, double potDelta) {
            // Rake already charged on the pot as it stood before this delta.
            double totalRake = (curPot - potDelta) * RakePercent;
            if (totalRake >= MaxRake)
                return 0;

            double potRake = potDelta * RakePercent;
            if (totalRake + potRake < MaxRake)
                return potRake;

            // Returns only what remains under the cap. For example, pot 80 with delta 20 gives 2.7
            // prior and 0.9 new, so the result is 0.3.
            return MaxRake - totalRake;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetRakeApprox(double pot) {
            // Treats the whole pot as new, so the prior rake is zero.
            return GetRakeApprox(pot, pot);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static RakeHelper() {
            RakePercent = 0.045;
            MaxRake = 3;
        }
    }
}
