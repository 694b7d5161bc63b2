using ZenreVex.Poker;
using EquityCalculator;
using ZenreVex.Settings;

namespace ZenreVex.DataView
{
}
