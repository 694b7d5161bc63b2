/*
 * Holds the showdown-only flag and the current hand list view for the last-hands dialog. The flag
 * is read from config at construction and written back to config whenever it changes. The class
 * listens to its own PropertyChanged, so setting ShowdownsOnly is enough to save it.
 */
using Common;

using ZenreVex.Config;

using System.ComponentModel;

namespace ZenreVex.DataView {
    public class LastHandsDialogViewModel : ObservableObject {
        /// <summary>
        /// Starts from the stored showdown filter and stores each change of it.
        /// </summary>
        public LastHandsDialogViewModel() {
            // Set on the field so that loading the stored value does not trigger a save.
            showdownsOnly = ConfigNotesIcon.I.ToShowOnlyWithShowdown;
            PropertyChanged += ShowBBinCurrencyConfig_PropertyChanged;
        }

        private bool showdownsOnly;
        public bool ShowdownsOnly {
            get => showdownsOnly;
            set {
                // Notifies only on a real change, so assigning the current value again does not
                // save the config again.
                bool changed = value != showdownsOnly;
                showdownsOnly = value;
                if (changed)
                    RaisePropertyChanged();
            }
        }

        private HandListView handListView;
        public HandListView HandListView {
            get => handListView;
            set {
                handListView = value;
                RaisePropertyChanged();
            }
        }

        private void ShowBBinCurrencyConfig_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName != nameof(ShowdownsOnly))
                return;

            ConfigNotesIcon.I.ToShowOnlyWithShowdown = ShowdownsOnly;
            ConfigNotesIcon.I.Save();
        }
    }
}
