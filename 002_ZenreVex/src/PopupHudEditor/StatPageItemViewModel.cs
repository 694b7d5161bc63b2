/*
 * Wraps a StatPageItem model for the popup editor: it holds the item's bounds, display options,
 * border and one child content view model, building them in SetModel and writing them back in
 * GetModel. Thumb drags run OnDragStarted, then any number of OnDragDelta calls, then
 * OnDragCompleted. The start and end calls open and close an undo transaction, so every Shift
 * pushed in between is grouped. Geometry helpers walk the Parent chain to turn local bounds into
 * root-relative and clipped visible rectangles. MassClone builds a detached copy of the item and
 * its content, cloning an attached filter when there is one.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using KellermanSoftware.CompareNetObjects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatPageItemViewModel : ViewModelBase<StatPageItem>, IHasDisplayOptionsViewModel, ISelectable<StatPageItemViewModel>, ISelectable, IParent, IDragObserverViewModel, IMassCloneable, IHasIsDisplayOptionsHidden
    {
		/// <summary>
		/// Shared with Shift, SetBounds and the drag transaction, and handed on to every item
		/// created by MassClone.
		/// </summary>
		public readonly UndoRedoManager UndoRedoManager;
		public event Action<StatPageItemViewModel> Selected;
        public event Action<StatPageItemViewModel> Unselected;

        /// <summary>
        /// Replaced by a new StatPageItemDragObserver in each OnDragStarted; OnDragDelta and
        /// OnDragCompleted call it, so they depend on a drag having been started first.
        /// </summary>
        public IDragObserver DragObserver;

        private Guid _IdInPage;
        private double _MinWidth;
        private double _MinHeight;
        private RectViewModel _Bounds;
        private DisplayOptionsViewModel _DisplayOptions;
        private bool _IsDisplayOptionsHidden;
        private ViewModelBase _Content;
        private bool _IsSelected;
        private bool _IsEdgeResizingAllowed;
        private bool _IsDisplayOptionsMarkerShown;
        private BorderOptionsViewModel _Border;
        /// <summary>
        /// Snapshot of Bounds taken at drag start; set here and available to subclasses.
        /// </summary>
        protected Rect PreviewDragBounds;
        /// <summary>
        /// True when the drag began with a NaN width or height; OnDragCompleted uses it to put the
        /// NaN back.
        /// </summary>
        protected bool IsBoundsNan;
        /// <summary>
        /// Opened in OnDragStarted and closed in OnDragCompleted, so the undo actions Shift pushes
        /// during one drag end up in a single transaction.
        /// </summary>
        private UndoTransaction _TransactionDrag;
        private ICommand _CopyPageItemCommand;

        public StatPageItemViewModel(StatPageItem model, ViewModelBase content, UndoRedoManager undoRedoManager, object parent = null)
            : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            // Assigned before SetModel so the content's Parent already points to this item.
            Content = content;
            CopyPageItemCommand = new RelayCommand(_OnCopy);
            SetModel(model);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(StatPageItem model)
        {
            Bounds = new RectViewModel(model.Bounds.Rounded(0));

            // A null model value is replaced by a fresh DisplayOptions, so the view model never
            // holds null here. The marker is shown only when the model carried non-default
            // options.
            DisplayOptions = new DisplayOptionsViewModel(model.DisplayOptions ?? new DisplayOptions());
            IsDisplayOptionsMarkerShown = model.DisplayOptions != null && !model.DisplayOptions.IsDefault();
            // Keeps the marker in sync with later edits, through HandleDisplayOptionsChanged.
            DisplayOptions.Changed += HandleDisplayOptionsChanged;

			Border = new BorderOptionsViewModel(model.Border);
			IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
        }

        public override StatPageItem GetModel(StatPageItem model)
        {
            // _GetModel writes every field except Content; MassClone calls it alone because it
            // builds the content copy separately.
            _GetModel(model);
            model.Content = (ProtoObject)Content.GetModelBase();
            return model;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private StatPageItem _GetModel(StatPageItem a)
        {
            a.Bounds = Bounds.GetModel().Rounded(0);
            a.DisplayOptions = DisplayOptions.GetModel();
            // Default options are stored as null, which mirrors SetModel turning null into
            // defaults, so a load/save round trip keeps the model unchanged.
            if (a.DisplayOptions.IsDefault())
                a.DisplayOptions = null;
            a.Border = Border.GetModel();
            a.IsDisplayOptionsHidden = IsDisplayOptionsHidden;
            return a;
        }

        /// <summary>
        /// Plain storage with no change notification, unlike the other properties.
        /// </summary>
        public Guid IdInPage
        {
            get { return _IdInPage; }
            set { _IdInPage = value; }
        }

        /// <summary>
        /// Lower limit checked by the edge-thumb cases in OnDragDelta and enforced again by the
        /// clamp in Shift.
        /// </summary>
        public double MinWidth
        {
            get { return _MinWidth; }
            set
            {
                _MinWidth = value;
                RaisePropertyChanged("MinWidth");
            }
        }

        public double MinHeight
        {
            get { return _MinHeight; }
            set
            {
                _MinHeight = value;
                RaisePropertyChanged("MinHeight");
            }
        }

        public RectViewModel Bounds
        {
            get { return _Bounds; }
            set
            {
                _Bounds = value;
                RaisePropertyChanged("Bounds");
            }
        }

        public DisplayOptionsViewModel DisplayOptions
        {
            get { return _DisplayOptions; }
            set
            {
                _DisplayOptions = value;
                RaisePropertyChanged("DisplayOptions");
            }
        }

        /// <summary>
        /// Is option to hide DisplayOptions from editor
        /// </summary>
        public bool IsDisplayOptionsHidden
        {
            get { return _IsDisplayOptionsHidden; }
            set
            {
                _IsDisplayOptionsHidden = value;
                RaisePropertyChanged("IsDisplayOptionsHidden");
            }
        }

        public ViewModelBase Content
        {
            get { return _Content; }
            set
            {
                _Content = value;
                // Making this item the content's parent lets ViewModelTreeHelper and
                // GetBoundsRelativeToRoot walk upward from the content.
                if (value != null)
                    value.Parent = this;
				RaisePropertyChanged("Content");
            }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                // Compared before assignment, so Selected or Unselected fire only on a real
                // change; PropertyChanged is raised on every set.
                bool isChanged = _IsSelected != value;

                _IsSelected = value;

                if (isChanged)
                {
                    if (value)
                    {
                        if (Selected != null) Selected(this);

                        // The editor is told about the Content, not about this wrapper item.
                        var editorViewModel = ViewModelTreeHelper.FindParent<EditorViewModel>(this);
                        if (editorViewModel != null)
                            editorViewModel.OnItemInWorkingAreaSelected(Content);
                    }
                    else
                    {
                        if (Unselected != null) Unselected(this);
                    }
                }

                RaisePropertyChanged("IsSelected");
            }
        }

        public void Select()
        {
            IsSelected = true;
        }

        /// <summary>
        /// Свойство, изменив которое можно запретить изменяемость через thumb
        /// </summary>
        public bool IsEdgeResizingAllowed
        {
            get { return _IsEdgeResizingAllowed; }
            set
            {
                _IsEdgeResizingAllowed = value;
                RaisePropertyChanged("IsEdgeResizingAllowed");
            }
        }


        public bool IsDisplayOptionsMarkerShown
        {
            get { return _IsDisplayOptionsMarkerShown; }
            set
            {
                _IsDisplayOptionsMarkerShown = value;
                RaisePropertyChanged("IsDisplayOptionsMarkerShown");
            }
        }

        /// <summary>
        /// Border for StatPageItem
        /// </summary>
        public BorderOptionsViewModel Border
        {
            get { return _Border; }
            set
            {
                _Border = value;
                RaisePropertyChanged("Border");
            }
        }

		public ICommand CopyPageItemCommand
		{
			get { return _CopyPageItemCommand; }
			set { _CopyPageItemCommand = value; }
		}

        #region DragObserver
        /// <summary>
        /// If width or height is NaN, the rendered size is used for the drag so the delta
        /// arithmetic works. For example, a NaN width with actualWidth 120 becomes 120 while
        /// dragging.
        /// </summary>
        public virtual void OnDragStarted(double actualWidth, double actualHeight)
        {
            DragObserver = new StatPageItemDragObserver(this);
            DragObserver.OnDragStarted();

            PreviewDragBounds = Bounds.GetModel();
            IsBoundsNan = false;
            if (double.IsNaN(Bounds.Width) || double.IsNaN(Bounds.Height))
            {
                IsBoundsNan = true;
                Bounds.Width = actualWidth;
                Bounds.Height = actualHeight;
            }

            #region UndoRedo
            // Every drag delta is recorded inside this transaction until OnDragCompleted ends it.
            _TransactionDrag = new UndoTransaction("");
            UndoRedoManager.StartTransaction(_TransactionDrag);
            #endregion
        }

        public virtual void OnDragCompleted()
        {
            DragObserver.OnDragCompleted();

            // Restores the NaN size captured in OnDragStarted, keeping the item sized from its
            // content.
            if (IsBoundsNan)
            {
                Bounds.Width = double.NaN;
                Bounds.Height = double.NaN;
            }

            UndoRedoManager.EndTransaction(_TransactionDrag);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDragDelta(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment,
			VerticalAlignment thumbVerticalAlightment)
        {
            DeltaSize delta = null;

            if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Center)
            {
                if (Bounds.Width - shiftX >= MinWidth)
                    delta = new DeltaSize(shiftX, 0, -shiftX, 0);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Center && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                if (Bounds.Height - shiftY >= MinHeight)
                    delta = new DeltaSize(0, shiftY, 0, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Center)
            {
                if (Bounds.Width + shiftX >= MinWidth)
                    delta = new DeltaSize(0, 0, shiftX, 0);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Center && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                if (Bounds.Height + shiftY >= MinHeight)
                    delta = new DeltaSize(0, 0, 0, shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                delta = new DeltaSize(shiftX, shiftY, -shiftX, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                delta = new DeltaSize(shiftX, 0, -shiftX, shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                delta = new DeltaSize(0, shiftY, shiftX, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                delta = new DeltaSize(0, 0, shiftX, shiftY);
            }
            else
            {
                // Any other alignment pair, such as a Center/Center thumb, moves the whole item.
                // The move is accepted only if the new X and Y are strictly greater than
                // MinXPosition and MinYPosition.
                double itemX = Bounds.X + shiftX;
                double itemY = Bounds.Y + shiftY;
                if (itemX > MinXPosition && itemY > MinYPosition)
                {
                    delta = new DeltaSize(shiftX, shiftY, 0, 0);
                }
            }

            // The observer is notified only for a delta that was actually applied.
            if (delta != null && CanShift(delta))
            {
                Shift(delta);
				DragObserver.OnDragDelta();
            }
        }

		/// <summary>
		/// Strict lower limits for a whole-item move in OnDragDelta; both default to 0.
		/// </summary>
		public double MinXPosition;

		public double MinYPosition;

        /// <summary>
        /// Hook for subclasses to veto a shift; this class accepts every delta.
        /// </summary>
        public virtual bool CanShift(DeltaSize delta)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Shift(DeltaSize delta)
        {
            #region UndoRedo
            // Sizes captured before the shift so the undo action can stand them in for a NaN size.
            var curWidth = Bounds.Width;
            var curheight = Bounds.Height;
            // Undo applies the inverse delta. If the size has been set back to NaN since this
            // shift (for example by OnDragCompleted), it first puts back the captured width or
            // height so the arithmetic works, then restores NaN.
            UndoRedoManager.Push(x =>
            {
                bool isWidth = false;
                bool isHeight = false;
                if (double.IsNaN(x.Bounds.Width))
                {
                    x.Bounds.Width = curWidth;
                    isWidth = true;
                }
                if (double.IsNaN(x.Bounds.Height))
                {
                    x.Bounds.Height = curheight;
                    isHeight = true;
                }

                Shift(delta.GetMultiplied(-1));
                if (isWidth)
                {
                    x.Bounds.Width = double.NaN;
                }
                if (isHeight)
                {
                    x.Bounds.Height = double.NaN;
                }
            }, this, "");
            #endregion
            // The delta is added to all four values first; clamping and RoundDeviation run
            // afterwards.
            Bounds.X += delta.X;
            Bounds.Y += delta.Y;
            Bounds.Width += delta.Width;
            Bounds.Height += delta.Height;

            // Example: width 30 with delta -15 gives 15, which is raised to a MinWidth of 20.
            Bounds.Width = Math.Max(Bounds.Width, MinWidth).RoundDeviation();
            Bounds.Height = Math.Max(Bounds.Height, MinHeight).RoundDeviation();
            Bounds.X = Bounds.X.RoundDeviation();
            Bounds.Y = Bounds.Y.RoundDeviation();
        }

        public void SetBounds(Rect bounds)
        {
            #region UndoRedo
            // Value taken from the current Bounds before SetModel overwrites them, so undo can
            // call SetBounds with it.
            var boundsBuf = Bounds.GetModel(bounds);
            UndoRedoManager.Push(x => x.SetBounds(boundsBuf), this, "SetBounds");
            #endregion
            Bounds.SetModel(bounds);
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<object> GetChildren()
        {
            // Exactly one child is reported, even when Content is null.
            yield return Content;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Thickness GetGapBetweenContent()
        {
            if (Content is PopupViewModel)
                return Content.Cast<PopupViewModel>().GetNonWorkingAreaThickness();

            // Fixed gap for any content that is not a popup.
            return new Thickness(2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect GetBoundsRelativeToRoot()
        {
            // Each StatPageItemViewModel ancestor adds its X and Y plus 2, and each PopupViewModel
            // ancestor adds its non-working-area left and top. The walk stops at the first parent
            // that is not IHasParent. Example: own X 10 under an item at X 50 gives 62 before any
            // popup offset.
            var rect = Bounds.GetModel();

            object parent = Parent;
            while (parent != null)
            {
                if(parent is StatPageItemViewModel)
                {
                    var bounds = parent.Cast<StatPageItemViewModel>().Bounds;
                    rect = rect.Shift(bounds.X + 2, bounds.Y + 2);
                }
                if(parent is PopupViewModel)
                {
                    var thickness = parent.Cast<PopupViewModel>().GetNonWorkingAreaThickness();
                    rect = rect.Shift(thickness.Left, thickness.Top);
                }
                if (parent is IHasParent)
                    parent = parent.Cast<IHasParent>().Parent;
                else
                    parent = null;
            }

            return rect;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect GetVisibleBoundsRelativeToRoot()
        {
            var visibleBounds = GetVisibleBounds();
            // default(Rect) (all zero) serves as the "not visible" result. A real zero-size
            // rectangle at the origin would also return here.
            if (visibleBounds == default(Rect))
                return default(Rect);

            var bounds = GetBoundsRelativeToRoot();
            return new Rect(bounds.X, bounds.Y, visibleBounds.Width, visibleBounds.Height);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect GetVisibleBounds()
        {
            // Clipping is recursive: the nearest item ancestor's visible width and height, minus
            // this item's local X and Y, cap its size. Example: parent visible width 100 with own
            // X 80 and width 50 gives 20. A result of zero or less, including any result under a
            // hidden parent, means hidden.
            var parent = ViewModelTreeHelper.FindParent<StatPageItemViewModel>(this);
            if (parent != null)
            {
                var parentVisibleRect = parent.GetVisibleBounds();

                var width = Math.Min(Bounds.Width, parentVisibleRect.Width - Bounds.X);
                var height = Math.Min(Bounds.Height, parentVisibleRect.Height - Bounds.Y);

                if (height > 0 && width > 0)
                    return new Rect(Bounds.X, Bounds.Y, width, height);

                return default(Rect);
            }

            // Top-level items are not clipped.
            return Bounds.GetModel();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasVisibleBounds()
        {
            return GetVisibleBounds() != default(Rect);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            #region Content
            ViewModelBase tempContent;
            // Content is cloned one of three ways: by its own MassClone, by a proto clone that
            // also re-points a filter, or by a plain proto clone.
            if (Content is IMassCloneable)
            {
                tempContent = Content.Cast<IMassCloneable>().MassClone(dialogResult, null, massCloneHelper);
            }
            else if (Content is IFilterContainer)
            {
                tempContent = EditorFactory.GetViewModel((object)Content.GetModelBase().CloneByProto(), UndoRedoManager, null);
                var filterContainer = (IFilterContainer) tempContent;
                // When the filter lookup finds something, the helper clones it and the copy uses
                // the new filter's Id. Otherwise the copy keeps the original FilterId.
                var filter = filterContainer.FilterId.GetFilter();

                if (filter != null)
                {
                    filterContainer.FilterId = massCloneHelper.CloneFilter(filter, dialogResult).Id;
                }
            }
            else
            {
                tempContent = EditorFactory.GetViewModel(Content.GetModelBase().CloneByProto(), UndoRedoManager, null);
            }
            #endregion

            #region StatPageItemModel
            // A fresh model is filled without Content and then proto-cloned, so the copy does not
            // reuse this item's model objects.
            var model = this._GetModel(new StatPageItem()).CloneByProto();
            // The helper's display conditions are applied only when both dialog options are set;
            // GetOrCreateDisplayOptions covers the null stored for defaults.
            if (dialogResult.ApplyDisplayConditions && dialogResult.CloneByParameters)
            {
                massCloneHelper.SetDisplayOptions(model.GetOrCreateDisplayOptions(), dialogResult);
            }
            #endregion

            // The copy shares the UndoRedoManager and is attached to the given parent; IdInPage
            // and selection are left at their defaults.
            return new StatPageItemViewModel(model, tempContent, UndoRedoManager, parent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _OnCopy()
        {
            // The clipboard buffer receives a one-element list holding this item.
            ZenreVex.Common.Buffer.SetData(new List<StatPageItemViewModel> { this });
        }
		
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleDisplayOptionsChanged()
        {
            // The marker is recomputed from the model form, matching the rule used in SetModel.
            IsDisplayOptionsMarkerShown = !this.DisplayOptions.GetModel().IsDefault();
        }
    }
}
