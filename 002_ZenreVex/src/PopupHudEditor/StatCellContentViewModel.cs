using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content that shows the value of one multi-entity (a filter or an expression stat)
    /// referenced by its id, with its own font and alignment.
    /// </summary>
    public abstract class StatCellContentViewModel<T> : ViewModelBase<StatCellContent<T>>, IMultiEntityContainer<T>,
        IMultiEntityCellContent, IHasTemplatableFontOptionsViewModel, IHasAlignment, IHasCloneExecute,
        IHasCloneAndReplaceExecute, IHasEditExecute
        where T : MultiEntity
    {
        private int entityId;
        private string name;
        private VerticalAlignment verticalAlignment;
        private HorizontalAlignment horizontalAlignment;
        private TemplatableViewModel<FontOptions, FontOptionsViewModel> fontOptions;

        protected StatCellContentViewModel(StatCellContent<T> model, UndoRedoManager undoRedoManager, object parent)
            : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            SetModel(model);
        }

        public UndoRedoManager UndoRedoManager { get; }

        public override void SetModel(StatCellContent<T> model)
        {
            base.SetModel(model);
            EntityId = model.EntityId;
            VerticalAlignment = model.VerticalAlignment;
            HorizontalAlignment = model.HorizontalAlignment;
            // The stored font is a plain one: a template chosen in the editor is stored as the
            // font it gives.
            FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(
                new Templatable<FontOptions>(model.FontOptions ?? ZenreVex.Common.FontOptions.Default),
                x => new FontOptionsViewModel(x), UndoRedoManager);
        }

        public override StatCellContent<T> GetModel(StatCellContent<T> model)
        {
            model.EntityId = EntityId;
            model.FontOptions = FontOptions.GetModelOrNull()?.Value;
            model.VerticalAlignment = VerticalAlignment;
            model.HorizontalAlignment = HorizontalAlignment;
            return model;
        }

        /// <summary>
        /// Setting the id also shows the entity's name ("not found" when it does not resolve).
        /// </summary>
        public int EntityId
        {
            get { return entityId; }
            set
            {
                entityId = value;
                Name = value.GetEntity<T>()?.Name ?? "not found";
                RaisePropertyChanged(nameof(EntityId));
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return verticalAlignment; }
            set
            {
                verticalAlignment = value;
                RaisePropertyChanged(nameof(VerticalAlignment));
            }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return horizontalAlignment; }
            set
            {
                horizontalAlignment = value;
                RaisePropertyChanged(nameof(HorizontalAlignment));
            }
        }

        public TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions
        {
            get { return fontOptions; }
            set
            {
                fontOptions = value;
                RaisePropertyChanged(nameof(FontOptions));
            }
        }

        public object CloneExecute()
        {
            return new MultiEntityCellContentHelper<T>().CloneExecute(EntityId);
        }

        /// <summary>
        /// Clones the entity and points this cell at the clone; null when the entity is missing.
        /// </summary>
        public object CloneAndReplaceExecute()
        {
            var clone = new MultiEntityCellContentHelper<T>().CloneExecute(EntityId);
            if (clone != null)
            {
                EntityId = clone.Id;
            }

            return clone;
        }

        public void EditExecute()
        {
            new MultiEntityCellContentHelper<T>().EditExecute(EntityId);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
