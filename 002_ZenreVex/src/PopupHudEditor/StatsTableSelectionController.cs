/*
 * Declares an empty selection controller that holds no state.
 */
namespace ZenreVex.PopupHudEditor
{
	public class StatsTableSelectionController
	{
		public StatsTableSelectionController()
		{
		}
	}
}
