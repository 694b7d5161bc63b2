using ZenreVex.Telemetry;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Loads the replayer's themes at startup and reports how many custom ones there are.
    /// </summary>
    public class ReplayerModule
    {
        public void Initialize()
        {
            var profiles = Workflow.RegisterInstance(new ReplayerProfilesProvider().Load());
            Telemetric.Main.TrackMetric(TeleMetrics.ReplayerCustomProfilesCount, profiles.CustomProfilesCount, null);
        }
    }
}
