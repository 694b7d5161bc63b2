// ActionHelperIndicatorViewModel imports ZenreVex.Stats.Analytic, which holds no type of this program yet;
// declaring the namespace lets that import resolve.
namespace ZenreVex.Stats.Analytic
{
}
