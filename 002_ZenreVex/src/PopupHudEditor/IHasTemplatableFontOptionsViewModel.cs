using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell content whose font is either its own or taken from a font template.
    /// </summary>
    public interface IHasTemplatableFontOptionsViewModel : IHasFontOptionsViewModel
    {
        TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions { get; }
    }
}
