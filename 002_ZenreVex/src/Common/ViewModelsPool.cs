using System;
using System.Collections.Generic;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Keeps one view model per model, made on first selection and reused after that, and the
    /// selected one.
    /// </summary>
    public class ViewModelsPool<TModel, TViewModel> : ObservableObject
        where TModel : class
        where TViewModel : ViewModelBase<TModel>
    {
        private readonly Func<TModel, TViewModel> _create;
        private readonly Dictionary<TModel, TViewModel> _viewModels = new Dictionary<TModel, TViewModel>();
        private TViewModel _selectedItem;

        public ViewModelsPool(Func<TModel, TViewModel> create)
        {
            _create = create;
        }

        public TViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        /// <summary>
        /// The model's view model, made now when the pool has none.
        /// </summary>
        public TViewModel Get(TModel model)
        {
            TViewModel viewModel;
            if (!_viewModels.TryGetValue(model, out viewModel))
            {
                viewModel = _create(model);
                _viewModels.Add(model, viewModel);
            }
            return viewModel;
        }

        public void SelectModel(TModel model)
        {
            SelectedItem = model == null ? null : Get(model);
        }

        /// <summary>
        /// Forgets the model's view model (after the model is deleted).
        /// </summary>
        public void Remove(TModel model)
        {
            if (_viewModels.TryGetValue(model, out var viewModel) && ReferenceEquals(viewModel, SelectedItem))
                SelectedItem = null;
            _viewModels.Remove(model);
        }
    }
}
