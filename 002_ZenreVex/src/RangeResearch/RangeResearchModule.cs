namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Registers the store of built range reports.
    /// </summary>
    public class RangeResearchModule
    {
        public void Init()
        {
            Workflow.RegisterInstance<IRangeResearchDbService>(new RangeResearchDbService());
        }
    }
}
