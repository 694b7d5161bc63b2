namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Registers the store of built range reports and the players they are built over.
    /// </summary>
    public class RangeResearchModule
    {
        public void Init()
        {
            Workflow.RegisterInstance<IRangeResearchDbService>(new RangeResearchDbService());
            Workflow.RegisterInstance<IRangeReportPlayersSource>(new RangeReportPlayersSource());
        }
    }
}
