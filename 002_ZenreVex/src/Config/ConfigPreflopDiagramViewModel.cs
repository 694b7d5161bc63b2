/*
 * Holds editable preflop chart settings as bindable properties and moves them to and from a
 * ConfigPreflopDiagram. SetModel copies four flags and wraps the raise ranges, call ranges and
 * action profit ranges in list view models. GetModel writes the same values back into the given
 * model and returns it. Every setter raises PropertyChanged, and the preview control above answers
 * each one with a full redraw.
 */
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    public class ConfigPreflopDiagramViewModel : ConfigViewModelBase<ConfigPreflopDiagram>
    {
        /// <summary>
        /// Replaces all three list view models with new ones built from the given model, rather
        /// than updating the existing ones.
        /// </summary>
        public override void SetModel(ConfigPreflopDiagram model)
        {
            DoNotDisplaySecondDiagramAtAll = model.DoNotDisplaySecondDiagramAtAll;
	        DisplaySecondDiagramSeparateInStatsPopup = model.DisplaySecondDiagramSeparateInStatsPopup;
	        DoNotDisplayDoubleDiagramInHUD = model.DoNotDisplayDoubleDiagramInHUD;
	        DoNotDisplaySecondDiagramInMainPopup = model.DoNotDisplaySecondDiagramInMainPopup;
	        // Each colour range list gets its own new UndoRedoManager instance, so the two lists
	        // do not share one.
	        RaiseColorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(
		        model.RaiseColorRanges, new UndoRedoManager()
	        );

            CallColorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(
                model.CallColorRanges, new UndoRedoManager()
            );

	        ActionProfitRanges = new PreflopRangeGroupsListViewModel(model.ActionProfitRanges);
        }

        /// <summary>
        /// Fills and returns the model passed in rather than a new one.
        /// </summary>
        public override ConfigPreflopDiagram GetModel(ConfigPreflopDiagram model)
        {
	        model.DoNotDisplaySecondDiagramAtAll = DoNotDisplaySecondDiagramAtAll;
	        model.DisplaySecondDiagramSeparateInStatsPopup = DisplaySecondDiagramSeparateInStatsPopup;
	        model.DoNotDisplayDoubleDiagramInHUD = DoNotDisplayDoubleDiagramInHUD;
	        model.DoNotDisplaySecondDiagramInMainPopup = DoNotDisplaySecondDiagramInMainPopup;
	        // Each list is rebuilt through its list view model's own GetModel.
	        model.RaiseColorRanges = RaiseColorRanges.GetModel();
            
            model.CallColorRanges = CallColorRanges.GetModel();
	        model.ActionProfitRanges = ActionProfitRanges.GetModel();
	        return model;
        }

        private bool doNotDisplaySecondDiagramAtAll;
        /// <summary>
        /// The setter raises PropertyChanged even when the value is unchanged, and so does every
        /// property below.
        /// </summary>
        public bool DoNotDisplaySecondDiagramAtAll
        {
	        get => doNotDisplaySecondDiagramAtAll;
	        set
	        {
		        doNotDisplaySecondDiagramAtAll = value;
		        RaisePropertyChanged(nameof(DoNotDisplaySecondDiagramAtAll));
	        }
        }

        private bool displaySecondDiagramSeparateInStatsPopup;
        public bool DisplaySecondDiagramSeparateInStatsPopup
        {
	        get => displaySecondDiagramSeparateInStatsPopup;
	        set
	        {
		        displaySecondDiagramSeparateInStatsPopup = value;
		        RaisePropertyChanged(nameof(DisplaySecondDiagramSeparateInStatsPopup));
	        }
        }

        private bool doNotDisplaySecondDiagramInMainPopup;
        public bool DoNotDisplaySecondDiagramInMainPopup
        {
	        get => doNotDisplaySecondDiagramInMainPopup;
	        set
	        {
		        doNotDisplaySecondDiagramInMainPopup = value;
		        RaisePropertyChanged(nameof(DoNotDisplaySecondDiagramInMainPopup));
	        }
        }

        private bool doNotDisplayDoubleDiagramInHUD;
        public bool DoNotDisplayDoubleDiagramInHUD
        {
	        get => doNotDisplayDoubleDiagramInHUD;
	        set
	        {
		        doNotDisplayDoubleDiagramInHUD = value;
		        RaisePropertyChanged(nameof(DoNotDisplayDoubleDiagramInHUD));
	        }
        }

        private ListViewModel<ColorRange, ColorRangeViewModel> raiseColorRanges;
        public ListViewModel<ColorRange, ColorRangeViewModel> RaiseColorRanges
        {
	        get => raiseColorRanges;
	        set
	        {
		        raiseColorRanges = value;
		        RaisePropertyChanged(nameof(RaiseColorRanges));
	        }
        }

        private ListViewModel<ColorRange, ColorRangeViewModel> callColorRanges;
        public ListViewModel<ColorRange, ColorRangeViewModel> CallColorRanges
        {
	        get => callColorRanges;
	        set
	        {
		        callColorRanges = value;
		        RaisePropertyChanged(nameof(CallColorRanges));
	        }
        }

        private bool isPreviewInDoubleMode;
        /// <summary>
        /// Neither SetModel nor GetModel copies this value, so it lives only in the view model.
        /// </summary>
        public bool IsPreviewInDoubleMode
        {
            get => isPreviewInDoubleMode;
            set
            {
                isPreviewInDoubleMode = value;
                RaisePropertyChanged(nameof(IsPreviewInDoubleMode));
            }
        }

        private PreflopRangeGroupsListViewModel actionProfitRanges;
        public PreflopRangeGroupsListViewModel ActionProfitRanges
        {
	        get => actionProfitRanges;
	        set
	        {
		        actionProfitRanges = value;
		        RaisePropertyChanged(nameof(ActionProfitRanges));
	        }
        }
    }
}
