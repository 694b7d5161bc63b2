namespace ZenreVex.Database
{
    /// <summary>
    /// Registers the repositories over the database and starts reading the players, their base
    /// statistics and the tournaments; the statistics cache serves as the players' statistics
    /// provider too.
    /// </summary>
    public class DatabaseModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IDatabaseDialogService>(new DatabaseDialogServiceService());
            Workflow.RegisterInstance(new PlayersBaseStatsRepository()).LoadAsync();
            Workflow.RegisterInstance(new TournamentInfoRepository()).LoadAsync();
            Workflow.RegisterInstance(new PlayersRepository()).Load();
            var psdCache = Workflow.RegisterInstance(new PsdCache());
            Workflow.RegisterInstance<IPlayerStatisticsDataProvider>(psdCache);
            Workflow.RegisterInstance<IColorMarkersProvider>(new ColorMarkersProvider().Load());
            Workflow.RegisterInstance<IRegHelper>(new RegHelper());
            Workflow.RegisterInstance(new PlayerNotesProvider());
            Workflow.RegisterInstance(new BadgesCache());
        }
    }
}
