using ZenreVex.Poker;

namespace ZenreVex.DataView
{
}
