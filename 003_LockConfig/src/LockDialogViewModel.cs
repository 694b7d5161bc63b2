/*
 * Backs the lock dialog: bound properties hold the pack identity, optional stake limits and hiding
 * flags, and the IDataErrorInfo indexer reports per-field validation messages. LockCommand is
 * enabled once all three identity fields are non-null; LockExecute then builds LockConfigOptions,
 * runs LockConfigHelper.LockConfig and shows either a summary or the exception text. The identity,
 * limit and lock-by properties raise PropertyChanged; the hide and remove flags do not.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Common;

namespace LockConfig {
    public class LockDialogViewModel : ObservableObject, IDataErrorInfo {
        private string packId;
        public string PackId {
            get { return packId; }
            set {
                packId = value;
                base.RaisePropertyChanged("PackId");
            }
        }

        private string packTitle;

        public string PackTitle {
            get { return packTitle; }
            set {
                packTitle = value;
                base.RaisePropertyChanged("PackTitle");
            }
        }

        private string authorId;

        public string AuthorId {
            get { return authorId; }
            set {
                authorId = value;
                base.RaisePropertyChanged("AuthorId");
            }
        }

        private double maxBigBlind;

        /// <summary>
        /// Passed on only when LockByBigBlind is set and the value is above zero; zero or a
        /// negative value means no limit.
        /// </summary>
        public double MaxBigBlind {
            get { return maxBigBlind; }
            set {
                maxBigBlind = value;
                base.RaisePropertyChanged("MaxBigBlind");
            }
        }

        private double maxBuyIn;

        /// <summary>
        /// Passed on only when LockByBuyIn is set and the value is above zero.
        /// </summary>
        public double MaxBuyIn {
            get { return maxBuyIn; }
            set {
                maxBuyIn = value;
                base.RaisePropertyChanged("MaxBuyIn");
            }
        }

        private bool lockByBigBlind;

        public bool LockByBigBlind {
            get { return lockByBigBlind; }
            set
            {
                lockByBigBlind = value;
                base.RaisePropertyChanged("LockByBigBlind");
            }
        }

        private bool lockByBuyIn;

        public bool LockByBuyIn
        {
            get { return lockByBuyIn; }
            set {
                lockByBuyIn = value;
                base.RaisePropertyChanged("LockByBuyIn");
            }
        }

        private bool hideHudsPopupsInEditor;
        /// <summary>
        /// This and the following flags raise no change notification, so a value set from code is
        /// not pushed to the bound view.
        /// </summary>
        public bool HideHudsPopupsInEditor
        {
            get { return hideHudsPopupsInEditor; }
            set { hideHudsPopupsInEditor = value; }
        }

        private bool hideFiltersInEditor;
        public bool HideFiltersInEditor
        {
            get { return hideFiltersInEditor; }
            set { hideFiltersInEditor = value; }
        }

        private bool hideDisplayOptionsInHudEditor;
        public bool HideDisplayOptionsInHudEditor
        {
            get { return hideDisplayOptionsInHudEditor; }
            set { hideDisplayOptionsInHudEditor = value; }
        }

        private bool hideAutoDescriptions;

        public bool HideAutoDescriptions {
            get { return hideAutoDescriptions; }
            set { hideAutoDescriptions = value; }
        }

        private bool removeIfNotPurchased;

        public bool RemoveIfNotPurchased {
            get { return removeIfNotPurchased; }
            set { removeIfNotPurchased = value; }
        }

        public ICommand LockCommand
        {
            // Each read builds a new RelayCommand around the same two methods.
            get { return new RelayCommand(LockExecute, LockCanExecute); }
        }

        private bool LockCanExecute()
        {
            // Checks only for null; the empty and space rules in the indexer produce messages but
            // are not consulted here.
            return PackId != null && PackTitle != null && AuthorId != null;
        }

        private void LockExecute()
        {
            try
            {
                // The pack id sent to the helper is AuthorId and PackId joined by an underscore,
                // e.g. "jo" and "set1" give "jo_set1"; HideExpressionStatsInEditor is not assigned
                // and keeps its default of false.
                var options = new LockConfigOptions
                {
                    PackId = AuthorId + "_" + PackId,
                    PackName = PackTitle,
                    MaxBb = LockByBigBlind && MaxBigBlind > 0 ? MaxBigBlind : (double?) null,
                    MaxBuyIn = LockByBuyIn && MaxBuyIn > 0 ? MaxBuyIn : (double?) null,
                    HideDisplayOptionsInHudEditor = HideDisplayOptionsInHudEditor,
                    HideHudsPopupsInEditor = HideHudsPopupsInEditor,
                    HideFiltersInEditor = HideFiltersInEditor,
                    HideAutoDescriptions = HideAutoDescriptions,
                    RemoveIfNotPurchased = RemoveIfNotPurchased
                };
                var result = LockConfigHelper.LockConfig(options);

                // Rebuilds the same folder path the helper derives from the working directory,
                // title and combined id.
                MessageBox.Show(string.Format("Successfully locked {0} filters, {1} expression stats, {2} huds, {3} popups into {4}\\{5}[{6}]",
                    result.FiltersLocked, result.ExpressionStatsLocked, result.HudProfilesLocked, result.PopupProfilesLocked, Environment.CurrentDirectory, PackTitle, AuthorId + "_" + PackId));
            }
            catch (Exception e)
            {
                // Any failure during locking is shown as the full exception text instead of
                // propagating.
                MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// Never assigned in this class, so Error always returns null.
        /// </summary>
        private readonly string error;

        public string Error
        {
            get
            {
                return error;
            }
        }
        /// <summary>
        /// Returns the first failing rule's message for the named property, or null when it is
        /// valid or not one of the three validated properties.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "PackId":
                        if (string.IsNullOrWhiteSpace(PackId))
                            return "Can not be empty";
                        if (PackId.Contains(" "))
                            return "Contains spaces";
                        break;
                    case "AuthorId":
                        if (string.IsNullOrWhiteSpace(AuthorId))
                            return "Can not be empty";
                        if (AuthorId.Contains(" "))
                            return "Contains spaces";
                        break;
                    // The title only has to be non-blank; spaces are allowed here, unlike the two
                    // ids.
                    case "PackTitle":
                        if (string.IsNullOrWhiteSpace(PackTitle))
                            return "Can not be empty";
                        break;
                }

                return null;
            }
        }
    }
}
