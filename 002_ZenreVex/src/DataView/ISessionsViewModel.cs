using System.Threading.Tasks;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A list of sessions (cash or tournament) that the sessions window shows and reloads.
    /// </summary>
    public interface ISessionsViewModel
    {
        bool IsLoaded { get; set; }

        Task Load();
    }
}
