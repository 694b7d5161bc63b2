/*
 * Edits a MassCloneDialogResult for the mass clone dialog. SetModel copies the result into
 * bindable properties, wrapping positions and the stack range in their own view models, and
 * GetModel writes them back into a given result. Each property setter raises a change
 * notification. IDataErrorInfo validation applies only when cloning by custom filter, and there it
 * requires a naming rule and a selected filter. The two commands create a custom filter through
 * the filter editor dialog or clear it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
    public class MassCloneDialogViewModel : ViewModelBase<MassCloneDialogResult>, IDataErrorInfo
    {
        private List<int> filtersToClone;

        private bool cloneByParameters;
        private PositionsDialogViewModel playerPosition;
        private PositionsDialogViewModel villainPosition;
        private RangeViewModel effStackRange;
        private bool isStacksizeInBB;
        private bool isStacksizeInM;
        private bool isStacksizeAmongVpiped;
        private bool applyDisplayConditions;

        private bool cloneByCustomFilter;
        private Filter customFilter;

        private string suffix;
        private string prefix;
        private string substringToReplace;
        private string replaceStringValue;

        private ICommand createCustomFilterCommand;
        private ICommand removeCustomFilterCommand;
        
        /// <summary>
        /// Set through the constructor; unlike the other properties, its setter raises no change
        /// notification.
        /// </summary>
        public List<int> FiltersToClone
        {
            get { return filtersToClone; }
            set { filtersToClone = value; }
        }

        public MassCloneDialogViewModel(List<int> filtersToClone, MassCloneDialogResult initialDialogResult) : base(initialDialogResult)
        {
            // Written to the field after the base constructor has run, so it replaces whatever
            // that constructor left there, without raising a notification.
            cloneByParameters = true;
            FiltersToClone = filtersToClone;

            CreateCustomFilterCommand = new RelayCommand(CreateFilter);
            // The predicate keeps removal available only while a custom filter is selected.
            RemoveCustomFilterCommand = new RelayCommand(RemoveFilter, () => CustomFilter != null);
        }

        /// <summary>
        /// Copies every field of the result into the bindable properties; positions and the stack
        /// range are wrapped in new view models, so edits reach the result only through GetModel.
        /// </summary>
        public override void SetModel(MassCloneDialogResult model)
        {
            CloneByParameters = model.CloneByParameters;
            PlayerPosition = new PositionsDialogViewModel(model.PlayerPosition);
            VillainPosition = new PositionsDialogViewModel(model.VillainPosition);
            EffStackRange = new RangeViewModel(model.EffStackOnFirstActionRange);
            IsStacksizeInBB = model.IsStacksizeInBB;
            // The M flag is not stored in the result; it is derived as the inverse of the
            // big-blind flag.
            IsStacksizeInM = !model.IsStacksizeInBB;
            IsStacksizeAmongVpiped = model.IsEffStackAmongVpiped;
            ApplyDisplayConditions = model.ApplyDisplayConditions;

            CloneByCustomFilter = model.CloneByCustomFilter;
            CustomFilter = model.CustomFilter;

            Suffix = model.Suffix;
            Prefix = model.Prefix;
            SubstringToReplace = model.SubstringToReplace;
            ReplaceStringValue = model.ReplaceStringValue;
        }

        /// <summary>
        /// Writes into the supplied result and returns that same instance. PlayerPosition,
        /// VillainPosition and EffStackRange must already be set, as SetModel does, or these calls
        /// fail on null.
        /// </summary>
        public override MassCloneDialogResult GetModel(MassCloneDialogResult model)
        {
            model.CloneByParameters = this.CloneByParameters;
            model.PlayerPosition = PlayerPosition.GetModel();
            model.VillainPosition = VillainPosition.GetModel();
            model.EffStackOnFirstActionRange = EffStackRange.GetModel();
            // Only the big-blind flag is saved, so IsStacksizeInM has no effect on the stored
            // result.
            model.IsStacksizeInBB = IsStacksizeInBB;
            model.IsEffStackAmongVpiped = IsStacksizeAmongVpiped;
            model.ApplyDisplayConditions = ApplyDisplayConditions;

            model.CloneByCustomFilter = this.CloneByCustomFilter;
            model.CustomFilter = this.CustomFilter;

            model.Prefix = Prefix;
            model.Suffix = Suffix;
            model.SubstringToReplace = SubstringToReplace;
            model.ReplaceStringValue = ReplaceStringValue;

            return model;
        }

        public bool CloneByParameters
        {
            get { return cloneByParameters; }
            // This and the other setters raise PropertyChanged on every assignment, even when the
            // value is unchanged.
            set
            {
                cloneByParameters = value;
                RaisePropertyChanged(nameof(CloneByParameters));
            }
        }

        public PositionsDialogViewModel PlayerPosition
        {
            get { return playerPosition; }
            set
            {
                playerPosition = value;
                RaisePropertyChanged(nameof(PlayerPosition));
            }
        }

        public PositionsDialogViewModel VillainPosition
        {
            get { return villainPosition; }
            set
            {
                villainPosition = value;
                RaisePropertyChanged(nameof(VillainPosition));
            }
        }

        public RangeViewModel EffStackRange
        {
            get { return effStackRange; }
            set
            {
                effStackRange = value;
                RaisePropertyChanged(nameof(EffStackRange));
            }
        }

        public bool IsStacksizeInBB
        {
            get { return isStacksizeInBB; }
            set
            {
                isStacksizeInBB = value;
                RaisePropertyChanged(nameof(IsStacksizeInBB));
            }
        }
        
        public bool IsStacksizeInM
        {
            get { return isStacksizeInM; }
            set
            {
                isStacksizeInM = value;
                RaisePropertyChanged(nameof(IsStacksizeInM));
            }
        }
        
        public bool IsStacksizeAmongVpiped
        {
            get { return isStacksizeAmongVpiped; }
            set
            {
                isStacksizeAmongVpiped = value;
                RaisePropertyChanged(nameof(IsStacksizeAmongVpiped));
            }
        }

        public bool ApplyDisplayConditions
        {
            get { return applyDisplayConditions; }
            set
            {
                applyDisplayConditions = value;
                RaisePropertyChanged(nameof(ApplyDisplayConditions));
            }
        }


        public bool CloneByCustomFilter
        {
            get { return cloneByCustomFilter; }
            set
            {
                cloneByCustomFilter = value;
                RaisePropertyChanged(nameof(CloneByCustomFilter));
            }
        }
        public Filter CustomFilter
        {
            get { return customFilter; }
            set
            {
                customFilter = value;
                RaisePropertyChanged(nameof(CustomFilter));
            }
        }

        public string Suffix
        {
            get { return suffix; }
            set
            {
                suffix = value;
                RaisePropertyChanged(nameof(Suffix));
            }
        }

        public string Prefix
        {
            get { return prefix; }
            set
            {
                prefix = value;
                RaisePropertyChanged(nameof(Prefix));
            }
        }
        public string SubstringToReplace
        {
            get { return substringToReplace; }
            set
            {
                substringToReplace = value;
                RaisePropertyChanged(nameof(SubstringToReplace));
            }
        }

        public string ReplaceStringValue
        {
            get { return replaceStringValue; }
            set
            {
                replaceStringValue = value;
                RaisePropertyChanged(nameof(ReplaceStringValue));
            }
        }

        /// <summary>
        /// The column name is ignored, so every bound property reports the same message. Naming
        /// rules are checked before the filter: with Prefix and Suffix blank, SubstringToReplace
        /// "BTN" and ReplaceStringValue "  ", the message is WrongNamingRules even if no filter is
        /// chosen.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // Parameter mode has no validation here.
                if (!CloneByCustomFilter)
                {
                    return null;
                }

                // A rule counts only when its text is non-blank; the replacement rule needs both
                // of its parts.
                if (string.IsNullOrWhiteSpace(Prefix) && string.IsNullOrWhiteSpace(Suffix)
                    && (string.IsNullOrWhiteSpace(SubstringToReplace) || string.IsNullOrWhiteSpace(ReplaceStringValue)))
                {
                    return Properties.PopupHudEditor.WrongNamingRules;
                }
                if (CustomFilter == null)
                {
                    return Properties.PopupHudEditor.SelectFilterTemplate;
                }

                return null;
            }
        }

        /// <summary>
        /// Repeats the indexer's checks in the same order and gives the dialog-wide error text.
        /// </summary>
        public string Error
        {
            get
            {
                if (CloneByCustomFilter)
                {
                    if (string.IsNullOrWhiteSpace(Prefix) && string.IsNullOrWhiteSpace(Suffix)
                                                          && (string.IsNullOrWhiteSpace(SubstringToReplace) || string.IsNullOrWhiteSpace(ReplaceStringValue)))
                    {
                        return Properties.PopupHudEditor.WrongNamingRules;
                    }
                    if (CustomFilter == null)
                    {
                        return Properties.PopupHudEditor.SelectFilterTemplate;
                    }
                }

                return null;
            }
        }

        #region Commands

        public ICommand CreateCustomFilterCommand
        {
            get { return createCustomFilterCommand; }
            set { createCustomFilterCommand = value; }
        }

        public ICommand RemoveCustomFilterCommand
        {
            get { return removeCustomFilterCommand; }
            set { removeCustomFilterCommand = value; }
        }

        private void CreateFilter()
        {
            // Opens the filter editor on a fresh Filter; a null return means the editor was
            // dismissed, and the current custom filter stays.
            Filter filter = Workflow.Get<IMultiEntityEditorService<Filter>>().ShowEditorDialog(new Filter());
            if (filter == null)
            {
                return;
            }

            CustomFilter = filter;
        }

        private void RemoveFilter()
        {
            // With custom-filter mode on, validation then reports SelectFilterTemplate.
            CustomFilter = null;
        }

        #endregion

    }
}
