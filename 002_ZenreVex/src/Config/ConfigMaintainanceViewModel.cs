/*
 * Holds a filters maintenance view model in a bindable property and raises a change notification
 * whenever a new instance is assigned.
 */
using Common;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    public class ConfigMaintainanceViewModel : ObservableObject
    {
        private FiltersMaintainaceViewModel filtersMaintainance;
        public FiltersMaintainaceViewModel FiltersMaintainance
        {
            get { return filtersMaintainance; }
            set
            {
                filtersMaintainance = value;
                RaisePropertyChanged("FiltersMaintainance");
            }
        }
    }
}
