using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// An item whose name can be edited in place: the commands switch the edit mode on and off.
    /// </summary>
    public interface IHasEditableMode
    {
        bool IsInEditMode { get; set; }

        ICommand EnableEditModeCommand { get; }

        ICommand DisableEditModeCommand { get; }
    }
}
