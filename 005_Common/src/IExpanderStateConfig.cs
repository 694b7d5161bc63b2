/*
 * An open/closed flag read and set, with Save called to keep it.
 */
namespace Common
{
    public interface IExpanderStateConfig
    {
        bool IsExpanded { get; set; }

        void Save();
    }
}
