/*
 * Sums action profit over hands and counts them; with zero hands the average is NaN or infinity,
 * not an error.
 */
namespace ZenreVex.DataModel
{
	public class ActionProfitHandCount
	{
		public double TotalActionProfit;
		public int HandsCount;

		public double ActionProfitAverage { get { return TotalActionProfit/HandsCount; } }

		public ActionProfitHandCount Increment(double actionProfit)
		{
			TotalActionProfit += actionProfit;
			HandsCount++;
			return this;
		}
	}
}
