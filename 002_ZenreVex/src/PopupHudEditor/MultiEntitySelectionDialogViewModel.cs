using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.Common;


namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// MultiEntitySelection control viewModel.
    /// </summary>
    public class MultiEntitySelectionDialogViewModel<T> : ObservableObject where T : MultiEntity, new()
    {
        /// <summary>
        /// Factory with dialogs
        /// </summary>
        private FactoryWithDialogs<T> factory;

        /// <summary>
        /// SelectedItemChanged action
        /// Whenever SelectedItem property changes we rise this event so any listener will know what happend
        /// </summary>
        private Action<T> selectedItemChanged;

        /// <summary>
        /// SelectedItem field
        /// </summary>
        private T selectedItem;

        /// <summary>
        /// This is property that will be toggled when we try to do inline edit
        /// </summary>
        private bool isSelectedItemInEditMode;

        /// <summary>
        /// Lists the given entities with one selected; new, cloned and deleted entities go through
        /// the factory.
        /// </summary>
        public MultiEntitySelectionDialogViewModel(FactoryWithDialogs<T> factory, IEnumerable<T> items, T selectedItem = null)
        {
            this.factory = factory;
            this.selectedItemChanged = _ => { };
            this.availableItems = new ObservableCollection<T>(items ?? Enumerable.Empty<T>());
            this.selectedItem = selectedItem;
            this.InitCommands();
        }

        /// <summary>
        /// SelectedItemChanged event
        /// Whenever SelectedItem property changes we rise this event so any listener will know what happend
        /// </summary>
        public event Action<T> SelectedItemChanged
        {
            add
            {
                // Lock-free add: combine against a snapshot and retry while another thread has
                // swapped the delegate in between.
                Action<T> oldValue = this.selectedItemChanged;
                Action<T> objectChanged;
                do
                {
                    objectChanged = oldValue;
                    Action<T> comparand = (Action<T>)Delegate.Combine(objectChanged, value);
                    oldValue = System.Threading.Interlocked.CompareExchange(ref this.selectedItemChanged, comparand, objectChanged);
                    // ReSharper disable once PossibleUnintendedReferenceComparison
                } while (oldValue != objectChanged);
            }
            remove
            {
                // Same retry loop as add, using Delegate.Remove; removing a handler that is not
                // attached leaves the list unchanged.
                Action<T> oldValue = this.selectedItemChanged;
                Action<T> objectChanged;
                do
                {
                    objectChanged = oldValue;
                    Action<T> comparand = (Action<T>)Delegate.Remove(objectChanged, value);
                    oldValue = System.Threading.Interlocked.CompareExchange(ref this.selectedItemChanged, comparand, objectChanged);
                    // ReSharper disable once PossibleUnintendedReferenceComparison
                } while (oldValue != objectChanged);
            }
        }

        /// <summary>
        /// SelectedItem property
        /// </summary>
        public T SelectedItem
        {
            get
            {
                return this.selectedItem;
            }

            set
            {
                // Reference comparison: the event fires only when a different instance is
                // assigned, while PropertyChanged is raised on every set.
                T oldValue = this.selectedItem;
                this.selectedItem = value;
                // ReSharper disable once PossibleUnintendedReferenceComparison
                if (oldValue != value)
                {
                    // Invoked without a null check, so assigning a different item with no
                    // subscribers throws NullReferenceException.
                    this.selectedItemChanged(value);
                }

                this.RaisePropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// AvailableItems field
        /// </summary>
        private ObservableCollection<T> availableItems;

        /// <summary>
        /// AvailableItems property
        /// </summary>
        public ObservableCollection<T> AvailableItems
        {
            get
            {
                return this.availableItems;
            }

            set
            {
                this.availableItems = value;
                this.RaisePropertyChanged("AvailableItems");
            }
        }

        /// <summary>
        /// This is property that will be toggled when we try to do inline edit
        /// </summary>
        public bool IsSelectedItemInEditMode
        {
            get
            {
                return this.isSelectedItemInEditMode;
            }

            set
            {
                this.isSelectedItemInEditMode = value;
                this.RaisePropertyChanged("IsSelectedItemInEditMode");
            }
        }

        /// <summary>
        /// Initializes a commands.
        /// </summary>
        private void InitCommands()
        {
            this.CloneCommand = new RelayCommand(this.OnCloneButtonClick, this.CanCloneButtonClick);
            this.CreateCommand = new RelayCommand(this.OnCreateButtonClick);
            // Delete is disabled for a null parameter.
            this.DeleteCommand = new RelayCommand<T>(this.OnDeleteButtonClick, x => x != null);
            this.SwitchSelectedItemCommand = new RelayCommand<T>(this.OnSwitchSelectedItemCommandClick);
            this.RenameCommand = new RelayCommand(this.OnRenameButtonClick, this.CanRenameButtonClick);
        }

        #region Commands

        /// <summary>
        /// CloneCommand
        /// </summary>
        public RelayCommand CloneCommand { get; set; }

        /// <summary>
        /// CreateCommand
        /// </summary>
        public ICommand CreateCommand { get; set; }

        /// <summary>
        /// DeleteCommand
        /// </summary>
        public RelayCommand<T> DeleteCommand { get; set; }

        /// <summary>
        /// SwitchSelectedItemCommand
        /// </summary>
        public RelayCommand<T> SwitchSelectedItemCommand { get; set; }

        /// <summary>
        /// RenameCommand
        /// </summary>
        public ICommand RenameCommand { get; set; }

        /// <summary>
        /// This method handles Add button logic
        /// </summary>
        private void OnCreateButtonClick()
        {
            // A null result from the factory means the creation was cancelled, and nothing
            // changes.
            T profile = this.factory.CreateObject("new name");
            if (profile != null)
            {
                this.AvailableItems.Add(profile);
                this.SelectedItem = profile;
                // Edit mode is entered straight away so the placeholder name can be replaced
                // inline.
                this.IsSelectedItemInEditMode = true;
            }
        }

        /// <summary>
        /// This method handles Clone button logic
        /// </summary>
        private void OnCloneButtonClick()
        {
            // CanCloneButtonClick guarantees SelectedItem is not null here, provided the command
            // is run only through its CanExecute.
            T profile = this.factory.CloneObject(this.SelectedItem.CreateCloneName(), this.SelectedItem);

            if (profile != null)
            {
                this.AvailableItems.Add(profile);
                this.SelectedItem = profile;
                this.IsSelectedItemInEditMode = true;
            }
        }

        /// <summary>
        /// This method handles Delete button logic
        /// </summary>
        private void OnDeleteButtonClick(T obj)
        {
            if (this.factory.DeleteWithDialog(obj))
            {
                // The item is removed only after the factory confirms the delete.
                this.AvailableItems.Remove(obj);
                if (this.SelectedItem == obj)
                {
                    // Clearing the selection raises SelectedItemChanged with null, so listeners
                    // must accept null.
                    this.SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// This method handles list ItemsSource
        /// </summary>
        private void OnToggleButonClicked(T x)
        {
            // Adds the item again even if it is already in the list.
            this.AvailableItems.Add(x);
        }

        /// <summary>
        /// This method sets clone button CanExecute
        /// </summary>
        private bool CanCloneButtonClick()
        {
            // Clone needs a source item.
            return this.SelectedItem != null;
        }

        /// <summary>
        /// This method handles SelectedItem changed
        /// </summary>
        private void OnSwitchSelectedItemCommandClick(T x)
        {
            // Selecting the current item again raises PropertyChanged but not SelectedItemChanged.
            this.SelectedItem = x;
        }

        /// <summary>
        /// This method handles Rename button logic
        /// </summary>
        private void OnRenameButtonClick()
        {
            // Only switches the view to inline editing; the rename itself is handled by the bound
            // editor.
            this.IsSelectedItemInEditMode = true;
        }

        /// <summary>
        /// This method sets rename button CanExecute
        /// </summary>
        private bool CanRenameButtonClick()
        {
            return this.SelectedItem != null;
        }

        #endregion
    }
}
