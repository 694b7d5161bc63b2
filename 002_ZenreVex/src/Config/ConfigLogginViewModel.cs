/*
 * Mirrors the three logging switches of ConfigLogging as change-notifying properties for a
 * settings view. SetModel copies model values into the properties. GetModel writes them back onto
 * the passed model and returns that same object, so edits reach the model only when GetModel is
 * called.
 */
using Common;

namespace ZenreVex.Config
{
    public class ConfigLogginViewModel : ConfigViewModelBase<ConfigLogging>
    {
        #region constructors
        public ConfigLogginViewModel(ConfigLogging model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }
        #endregion constructors

        #region copy data to model
        public override void SetModel(ConfigLogging model)
        {
            EnableHudLogging = model.EnableHudLogging;
            EnableAutoImportLogging = model.EnableAutoImportLogging;
            EnableDatabaseLogging = model.EnableDatabaseLogging;
        }

        /// <summary>
        /// Fields not listed here are left untouched on the model, so a new logging switch has to
        /// be added to both copy methods and to ConfigLogging.
        /// </summary>
        public override ConfigLogging GetModel(ConfigLogging model)
        {
            model.EnableHudLogging = EnableHudLogging;
            model.EnableAutoImportLogging = EnableAutoImportLogging;
            model.EnableDatabaseLogging = EnableDatabaseLogging;
            return model;
        }
        #endregion copy data to model

        #region properties
        /// <summary>
        /// Each setter raises PropertyChanged with the property's name on every assignment, even
        /// when the value is unchanged, so bindings refresh.
        /// </summary>
        private bool _enableHudLogging = false;
        public bool EnableHudLogging
        {
            get { return _enableHudLogging; }
            set
            {
                _enableHudLogging = value;
                RaisePropertyChanged("EnableHudLogging");
            }
        }

        private bool _enableAutoImportLogging = false;
        public bool EnableAutoImportLogging
        {
            get { return _enableAutoImportLogging; }
            set
            {
                _enableAutoImportLogging = value;
                RaisePropertyChanged("EnableAutoImportLogging");
            }
        }

        private bool _enableDatabaseLogging = false;
        public bool EnableDatabaseLogging
        {
            get { return _enableDatabaseLogging; }
            set
            {
                _enableDatabaseLogging = value;
                RaisePropertyChanged("EnableDatabaseLogging");
            }
        }
        #endregion properties
    }
}
