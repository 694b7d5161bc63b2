using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// A filter group in a list: its name and abbreviation; the group itself is not edited here.
    /// </summary>
    public class FilterGroupViewModel : ViewModelBase<FilterGroup>
    {
        public FilterGroupViewModel(FilterGroup model) : base(model)
        {
        }

        public string Name => Model.Name;

        public string Abbreviation => Model.Abbreviation;
    }
}
