using Common;

namespace ZenreVex
{
    /// <summary>
    /// The view model of a settings page that edits a settings object.
    /// </summary>
    public abstract class ConfigViewModelBase<T> : ViewModelBase<T>
    {
        protected ConfigViewModelBase()
        {
        }

        protected ConfigViewModelBase(T model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }
    }
}
