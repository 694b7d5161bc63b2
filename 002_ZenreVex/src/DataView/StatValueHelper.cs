/*
 * Turns a count of cases out of opportunities into a percentage and its display string. Zero
 * opportunities give "--" with no numeric value. A result close to 100 may be shown as "99" when
 * configured, and other values are rounded to one decimal at or below a configured threshold and
 * to a whole number above it.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class StatValueHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StatValue GetStatValue(int cases, int opps)
        {
            var statValue = new StatValue
                            {
                                Cases = cases,
                                Opps = opps
                            };

            if (opps == 0)
                statValue.ValueString = "--";
            else
            {
                // For example, 3 cases out of 4 opportunities gives 75.
                statValue.Value = (double)cases / opps * 100;
                if (Config.ConfigDataViewGeneral.I.Display99InsteadOf100 &&
                    DoubleExtensions.IsAlmostEqual(statValue.Value.Value, 100))
                    statValue.ValueString = "99";
                else if (statValue.Value <= ConfigDataViewGeneral.I.MaxValueToDisplayOneDecimal)
                    statValue.ValueString = Math.Round(statValue.Value.Value, 1).ToString(CultureInfo.InvariantCulture);
                else
                    statValue.ValueString = Math.Round(statValue.Value.Value).ToString(CultureInfo.InvariantCulture);
            }

            return statValue;
        }
    }
}
