namespace Common
{
    /// <summary>
    /// A view model in a tree of view models: it knows its parent and the model it edits.
    /// </summary>
    public abstract class ViewModelBase : ObservableObject
    {
        public object Parent { get; set; }

        /// <summary>
        /// The edited model, written back from the view model.
        /// </summary>
        public abstract object GetModelBase();

        /// <summary>
        /// The nearest parent of the given type up the chain of view models, or null.
        /// </summary>
        public T FindParent<T>() where T : class
        {
            for (var parent = Parent; parent != null; parent = (parent as ViewModelBase)?.Parent)
            {
                if (parent is T found)
                    return found;
            }
            return null;
        }
    }

    /// <summary>
    /// A view model of a model of type T: SetModel copies the model in, GetModel writes the edits
    /// back.
    /// </summary>
    public abstract class ViewModelBase<T> : ViewModelBase
    {
        public T Model { get; set; }

        /// <summary>
        /// Set by the view model when the user has changed something not yet saved.
        /// </summary>
        public bool IsDirty { get; set; }

        protected ViewModelBase()
        {
        }

        protected ViewModelBase(T model, bool setModel = true, object parent = null)
        {
            Model = model;
            Parent = parent;
            if (setModel)
                SetModel(model);
        }

        protected ViewModelBase(T model, object parent) : this(model, true, parent)
        {
        }

        public virtual void SetModel(T model)
        {
            Model = model;
        }

        /// <summary>
        /// Writes the view model into the given model and returns it.
        /// </summary>
        public virtual T GetModel(T model)
        {
            return model;
        }

        public T GetModel()
        {
            return GetModel(Model);
        }

        public override object GetModelBase()
        {
            return GetModel();
        }
    }
}
