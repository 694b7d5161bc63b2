/*
 * Exposes a TemplatedFont's Name and FontOptions as bindable properties and writes them back into
 * the model through GetModel. Every PropertyChanged this view model raises, and every change
 * inside its current FontOptions view model, rebuilds the model and calls SaveEntity, so no
 * explicit save is needed. Two relay commands switch IsInEditMode on and off.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    public class TemplatedFontViewModel : ViewModelBase<TemplatedFont>, IHasEditableMode
    {
        private string name;
        private FontOptionsViewModel fontOptions;
        private bool isInEditMode;
        private ICommand enableEditModeCommand;
        private ICommand disableEditModeCommand;

        /// <summary>
        /// Changes made after loading (name, font) are saved at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TemplatedFontViewModel(TemplatedFont model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
            InitEditModeCommands();
            // Attached only after the base constructor has returned, so property sets made during
            // construction do not save.
            PropertyChanged += ModelPropertyChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(TemplatedFont model)
        {
            // Each Name set raises PropertyChanged and, once the handler is attached, saves the
            // entity.
            Name = model.Name;
            // A new FontOptionsViewModel is built on each call, and the FontOptions setter
            // subscribes to it.
            FontOptions = new FontOptionsViewModel(model.FontOptions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override TemplatedFont GetModel(TemplatedFont model)
        {
            model.Name = Name;
            // The font options come from the nested view model, replacing whatever the passed
            // model held.
            model.FontOptions = FontOptions.GetModel();

            return model;
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => name;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public FontOptionsViewModel FontOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => fontOptions;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                fontOptions = value;
                // The value must not be null, because the subscription dereferences it after the
                // field has been assigned.
                value.PropertyChanged += FontOptionsPropertyChanged;
                RaisePropertyChanged(nameof(FontOptions));
            }
        }

        /// <summary>
        /// Changing edit mode raises PropertyChanged as well, so it also triggers a save.
        /// </summary>
        public bool IsInEditMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isInEditMode; 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isInEditMode = value;
                RaisePropertyChanged(nameof(IsInEditMode));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitEditModeCommands()
        {
            // Both commands only flip IsInEditMode through the two private methods below.
            EnableEditModeCommand = new RelayCommand(EnableEditMode);
            DisableEditModeCommand = new RelayCommand(DisableEditMode);
        }

        public ICommand EnableEditModeCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => enableEditModeCommand; 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => enableEditModeCommand = value;
        }

        public ICommand DisableEditModeCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => disableEditModeCommand; 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => disableEditModeCommand = value;
        }

        /// <summary>
        /// Reacts to every property name, not only to Name and FontOptions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e) => GetModel().SaveEntity();

        /// <summary>
        /// Uses the same save path as ModelPropertyChanged, but is fired by changes inside the font
        /// options.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FontOptionsPropertyChanged(object sender, PropertyChangedEventArgs e) => GetModel().SaveEntity();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnableEditMode() => IsInEditMode = true;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisableEditMode() => IsInEditMode = false;
    }
}
