/*
 * Wraps a selectable entity of type T in a MultiEntityViewModel exposed as Entity. Either SetModel
 * or the search dialog run by ChangeCommand replaces that Entity. A pick from the dialog also
 * passes the chosen model to SelectionEntityChanged subscribers, and GetModel and GetId read their
 * results back from Entity.
 */
#region

using System;
using System.Windows.Input;
using Common;

#endregion

namespace ZenreVex.Common
{
    public class SelectableMultiEntityViewModel<T> : ViewModelBase<T> where T : MultiEntity, new()
    {
        #region Fields
        private Action<T> selectionEntityChanged;
        private MultiEntityViewModel<T> entity;
        #endregion

        #region Constructors

        public SelectableMultiEntityViewModel(T model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
            // Starts as a no-op so ShowSearchDialog can invoke it with no subscribers and without
            // a null check.
            selectionEntityChanged = _ => { };
            ChangeCommand = new RelayCommand(ShowSearchDialog);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sets new model <paramref name="model"/>
        /// </summary>
        /// <param name="model">The new value of model</param>
        public override void SetModel(T model)
        {
            // A null model leaves the current Entity unchanged rather than clearing it.
            if (model != null)
            {
                Entity = new MultiEntityViewModel<T>(model);
            }
        }

        /// <summary>
        /// Converts ViewModel back to model
        /// </summary>
        /// <returns>model</returns>
        public override T GetModel(T model)
        {
            // The argument is ignored; the result comes from Entity alone, and is null while no
            // entity has been set.
            if (Entity == null)
            {
                return null;
            }

            return Entity.GetModel();
        }
        #endregion

        #region Events

        public event Action<T> SelectionEntityChanged
        {
            add { selectionEntityChanged += value; }
            remove { selectionEntityChanged -= value; }
        }
        #endregion

        #region Properties

        public MultiEntityViewModel<T> Entity
        {
            get { return entity; }
            set
            {
                entity = value;
                RaisePropertyChanged();
            }
        }

        public ICommand ChangeCommand { get; set; }
        #endregion

        #region Private methods
        private void ShowSearchDialog()
        {
            T selectedModel = SearchMultiEntityDialogService.ShowSearchDialog<T>();
            // A null result leaves Entity as it is and raises no event.
            if (selectedModel != null)
            {
                Entity = new MultiEntityViewModel<T>(selectedModel);
                // Raised after Entity is replaced, so handlers that read Entity see the new
                // selection.
                selectionEntityChanged(selectedModel);
            }
        }
        #endregion

        public int GetId()
        {
            MultiEntity multiEntity = (MultiEntity)GetModel();
            // Returns 0 when no model is available, otherwise the model's Id.
            return multiEntity == null ? 0 : multiEntity.Id;
        }
    }
}
