using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Registers what the HUD and the popups read the profiles through; runs after the import
    /// module, whose filter checks the HUD profiles use.
    /// </summary>
    public class DataViewModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance(new HudProfileProxyProvider(Workflow.Get<FilterCheckProxyProvider>()));
            Workflow.RegisterInstance<IProfileForGametypeProvider>(new ProfileForGametypeProvider());
        }
    }
}
