using Common;
using HudBase;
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

            var zoomTablesProvider = Workflow.RegisterInstance(new ZoomTablesProvider());
			var hudManager = Workflow.RegisterInstance(new HudManager(findTableDynamic));

			// A closed table's manager and fast-fold mark are let go: its window handle may be
			// reused by another table.
			var hudBaseController = Workflow.Get<HudBaseController>();
			hudBaseController.WindowClosed += hudManager.OnTableClosed;
			hudBaseController.WindowClosed += zoomTablesProvider.OnTableClosed;

			Workflow.RegisterInstance(new DynamicMessagesReceiver(hudManager.OnDynamicMessagesReceived, hudManager.OnPartyPokerDynamicHandReceived)).Start();
		}
	}
}
