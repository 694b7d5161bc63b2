using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Display options shown in the properties panel when several elements are selected: they
    /// start at the defaults and serve as the template applied to all of them.
    /// </summary>
    public class DefaultDisplayOptionsProvider : IHasDisplayOptionsViewModel
    {
        public DefaultDisplayOptionsProvider()
        {
            DisplayOptions = new DisplayOptionsViewModel(new DisplayOptions());
        }

        public DisplayOptionsViewModel DisplayOptions { get; }
    }
}
