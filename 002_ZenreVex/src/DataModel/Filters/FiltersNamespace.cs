// ActionHelperIndicatorViewModel imports ZenreVex.DataModel.Filters, which holds no type of this program yet;
// declaring the namespace lets that import resolve.
namespace ZenreVex.DataModel.Filters
{
}
