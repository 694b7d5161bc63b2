/*
 * Base view model for named entities that can be searched by name. SetModel copies the name,
 * description and base flag from the model and works out whether editing is blocked. GetModel
 * copies only the name and description back. A rename goes straight to the stored entity through
 * the repository, and the protected IsSettingModel flag tells the Name setter whether to save that
 * rename or only apply it.
 */
#region Imports
using Common;
using ZenreVex.Common;
using ZenreVex.Common.SearchDialog;
using System.Runtime.CompilerServices;
#endregion

namespace ZenreVex.Common
{
	public class MultiEntityViewModel<T> : ViewModelBase<T>, ISearchableItem
        where T : MultiEntity
	{
        public MultiEntityViewModel( T model ) : base( model )
        {
        }

        /// <summary>
        /// This is true only while SetModel assigns its properties, so a rename that comes from
        /// loading a model is not saved.
        /// </summary>
        protected bool IsSettingModel = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel( T model )
        {
            IsSettingModel = true;

            // A model without a name gets a placeholder built from the type name; for example, a T
            // named Scene gives "New Scene".
            Name = model.Name ?? "New " + typeof( T ).Name;
            Description = model.Description;
            IsBase = model.IsBase;

            IsSettingModel = false;

            // Editing is blocked only for locked models that are also hidden in the editor or
            // whose pack is not purchased. A locked, visible model from a purchased pack stays
            // editable.
            IsEditingBlocked = model.IsLocked && ( model.IsHiddenInEditor || !LicenseProvider.IsPackPurchased( model.PackId ) );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public override T GetModel( T model )
        {
            model.Name = Name;
            model.Description = Description;

            return model;
        }

        public bool IsBase { get; set; }

        public bool IsEditingBlocked { get; set; }

        private string _name;
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The repository is skipped on the first assignment (when the old value is null),
                // on a null value and on an unchanged name. Otherwise the entity with the model's
                // Id is renamed and, outside SetModel, saved.
                if (_name != null && value != null && _name != value)
                {
                    var moment = Workflow.Get<Repository<T>>().GetById(Model.Id);
                    if (moment != null)
                    {
                        moment.Name = value;
                        if (!IsSettingModel)
                        {
                            moment.SaveEntity();
                        }
                    }
                }
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        private string _description;
        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _description;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _description = value;
                RaisePropertyChanged("Description");
            }
        }

        public string SearchableText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Name;
            }
        }

        private bool _hitsSearchCriteria;
        public bool HitsSearchCriteria
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _hitsSearchCriteria;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_hitsSearchCriteria == value)
                {
                    return;
                }

                _hitsSearchCriteria = value;
                RaisePropertyChanged("HitsSearchCriteria");
            }
        }

        private int _searchPriority;
        public int SearchPriority
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _searchPriority;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Unlike the other properties, this one raises no change notification.
                _searchPriority = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return Name;
        }
	}
}
