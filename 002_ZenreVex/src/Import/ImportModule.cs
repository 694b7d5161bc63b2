/*
 * Registers the import services with Workflow at start-up, four of them under an explicit
 * interface type argument. After all of them are registered, it calls SubscribeToAutoImport on
 * ConfigHeronames.I.
 */
using ZenreVex.ParseAndProcess;
using Common;

namespace ZenreVex.Import
{
    public class ImportModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance(new Model.FilterCheckProxyProvider());
            Workflow.RegisterInstance<ILastHandsProvider>(new LastHandsProvider());
            Workflow.RegisterInstance(new PreparedFiltersRepository());
            Workflow.RegisterInstance<IUnbuiltHandsProvider>(new UnbuiltHandsProvider());
            Workflow.RegisterInstance(new ImportStateProvider());
            Workflow.RegisterInstance<IHandsOnTableProvider>(new HandsOnTableProvider());
            Workflow.RegisterInstance(new HandsCounterDataProvider());
            Workflow.RegisterInstance(new AutoImportWorker());
            Config.ConfigHeronames.I.SubscribeToAutoImport();
        }
    }


}
