using System;
using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Edits a style value that is either the element's own or a template (font, background,
    /// border of a cell). Value is the view model of the value to draw with; it is rebuilt and
    /// announced through ValueChanged each time the custom value or the template changes.
    /// </summary>
    public class TemplatableViewModel<T, TViewModel> : ViewModelBase<Templatable<T>>
        where T : class
        where TViewModel : ViewModelBase<T>
    {
        private readonly Func<T, TViewModel> createViewModel;
        private T customValue;
        private Template<T> template;
        private TViewModel value;

        public TemplatableViewModel(Templatable<T> model, Func<T, TViewModel> createViewModel, UndoRedoManager undoRedoManager)
            : base(model, false)
        {
            this.createViewModel = createViewModel;
            UndoRedoManager = undoRedoManager;
            SetModel(model);
        }

        public event Action<TViewModel> ValueChanged;

        public UndoRedoManager UndoRedoManager { get; set; }

        public T CustomValue => customValue;

        public Template<T> Template => template;

        public bool IsTemplated => template != null;

        /// <summary>
        /// The view model of the template's value when a template is set, else of the own value.
        /// </summary>
        public TViewModel Value
        {
            get { return value; }
            private set
            {
                this.value = value;
                RaisePropertyChanged(nameof(Value));
                ValueChanged?.Invoke(value);
            }
        }

        public override void SetModel(Templatable<T> model)
        {
            Model = model;
            SetValues(model?.CustomValue, model?.Template);
        }

        public override Templatable<T> GetModel(Templatable<T> model)
        {
            model = model ?? new Templatable<T>();
            model.CustomValue = customValue;
            model.Template = template;
            return model;
        }

        /// <summary>
        /// The model, or null when it holds nothing but the default value (no template and an own
        /// value equal to the default), so a model loaded without it is saved without it.
        /// </summary>
        public Templatable<T> GetModelOrNull()
        {
            if (template == null && (customValue == null || (customValue as IHasIsDefault)?.IsDefault() == true))
                return null;
            return GetModel(new Templatable<T>());
        }

        /// <summary>
        /// Sets the own value and the template, recording the previous ones for undo.
        /// </summary>
        public void SetValuesUndoable(T newCustomValue, Template<T> newTemplate = null)
        {
            var customBuf = customValue;
            var templateBuf = template;
            UndoRedoManager?.Push(x => x.SetValuesUndoable(customBuf, templateBuf), this, "Templatable.SetValues");
            SetValues(newCustomValue, newTemplate);
        }

        private void SetValues(T newCustomValue, Template<T> newTemplate)
        {
            customValue = newCustomValue;
            template = newTemplate;
            var shown = new Templatable<T>(newCustomValue, newTemplate).Value;
            Value = shown == null ? null : createViewModel(shown);
            RaisePropertyChanged(nameof(IsTemplated));
        }
    }
}
