// PlayerDynamicDisplayDataHelper imports ZenreVex.DataModel.BadStats, which holds no type of this
// program yet; declaring the namespace lets that import resolve.
namespace ZenreVex.DataModel.BadStats
{
}
