using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// One page of the settings window: a settings object marked [Config] and the view model its
    /// [ViewModel] names. The page edits a copy in the view model; Save writes it into the object
    /// and saves the file, ResetToDefaultCommand shows the defaults of a new object.
    /// </summary>
    public abstract class ConfigPageViewModel : ObservableObject
    {
        protected ConfigPageViewModel(Type configType)
        {
            ConfigType = configType;
            // "ConfigStatsPopupGeneral" is shown as "Stats Popup General".
            Header = Regex.Replace(Regex.Replace(configType.Name, "^Config", ""), "(?<=[a-z])(?=[A-Z])", " ");
            ResetToDefaultCommand = new RelayCommand(ResetToDefault);
        }

        public Type ConfigType { get; }

        public string Header { get; }

        public ViewModelBase ViewModel { get; protected set; }

        public ICommand ResetToDefaultCommand { get; }

        public abstract void ResetToDefault();

        public abstract void Save();

        /// <summary>
        /// The page of the shared settings object of the type (its static I).
        /// </summary>
        public static ConfigPageViewModel Create(Type configType)
        {
            var model = configType.GetProperty("I", BindingFlags.Public | BindingFlags.Static).GetValue(null);
            return Create(configType, model);
        }

        public static ConfigPageViewModel Create(Type configType, object model)
        {
            return (ConfigPageViewModel)Activator.CreateInstance(typeof(ConfigPageViewModel<>).MakeGenericType(configType), model);
        }
    }

    public class ConfigPageViewModel<T> : ConfigPageViewModel where T : SingleFileObject<T>, new()
    {
        private readonly T model;
        private readonly Action<T> setModel;
        private readonly Action<T> getModel;

        public ConfigPageViewModel(T model) : base(typeof(T))
        {
            this.model = model;
            var viewModelType = typeof(T).GetCustomAttribute<ViewModelAttribute>().ViewModelType;
            if (viewModelType == typeof(ConfigViewModel))
            {
                var fields = new ConfigViewModel(model);
                ViewModel = fields;
                setModel = x => fields.SetModel(x);
                getModel = x => fields.GetModel(x);
                return;
            }

            // The view model gets a copy (its previews write into their Model); the settings object
            // itself changes on Save only. Page view models take (model, setModel, parent), or
            // nothing and get the model after.
            var copy = model.CloneByProto();
            var constructor = viewModelType.GetConstructor(new[] { typeof(T), typeof(bool), typeof(object) });
            var viewModel = constructor != null
                ? (ConfigViewModelBase<T>)constructor.Invoke(new object[] { copy, true, null })
                : (ConfigViewModelBase<T>)Activator.CreateInstance(viewModelType);
            if (constructor == null)
            {
                viewModel.Model = copy;
                viewModel.SetModel(copy);
            }

            ViewModel = viewModel;
            setModel = viewModel.SetModel;
            getModel = x => viewModel.GetModel(x);
        }

        public override void ResetToDefault()
        {
            setModel(new T());
        }

        public override void Save()
        {
            getModel(model);
            model.Save();
        }
    }
}
