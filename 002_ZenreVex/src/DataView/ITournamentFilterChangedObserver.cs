/*
 * A single callback that receives the new TournamentInfoFilter when it changes.
 */
namespace ZenreVex.DataView
{
    public interface ITournamentFilterChangedObserver
    {
        void OnTournamentFilterChanged(TournamentInfoFilter filter);
    }
}
