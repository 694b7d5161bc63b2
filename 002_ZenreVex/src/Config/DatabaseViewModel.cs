/*
 * Describes one database for display, with a notifying name and edit flag and an optional size
 * text.
 */
using System;
using Common;

namespace ZenreVex.Config
{
    public class DatabaseViewModel : ObservableObject
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }
        private bool _isInEditMode;
        public bool IsInEditMode
        {
            get { return _isInEditMode; }
            set
            {
                _isInEditMode = value;
                RaisePropertyChanged("IsInEditMode");
            }
        }
        private string _sizeString;
        public string SizeString
        {
            get { return _sizeString; }
            // Setting SizeString raises no PropertyChanged, unlike Name and IsInEditMode.
            set { _sizeString = value; }
        }
        public override string ToString()
        {
            // With Name main and SizeString 12 MB the result is main (12 MB); with no size, only
            // the name is shown.
            if (SizeString == null)
                return Name;

            return String.Format("{0} ({1})", Name, SizeString);
        }
    }
}
