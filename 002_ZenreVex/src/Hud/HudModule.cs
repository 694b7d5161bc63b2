using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Import;

namespace ZenreVex.Hud
{
	public class HudModule
	{
		public void Initialize()
		{
			// The same FindTableDynamic instance serves as IFindTable and is given to HudManager,
			// so both share one table finder.
			var findTableDynamic = new FindTableDynamic();
			Workflow.RegisterInstance<IFindTable>(findTableDynamic);

            Workflow.RegisterInstance(new ZoomTablesProvider());
			Workflow.RegisterInstance(new HudManager(findTableDynamic));
		}
	}
}
