/*
 * A view model over FilterStatRange. It exposes Range, MinOpportuniesCount and Filter as
 * properties that raise change notifications. SetModel copies the model into these properties,
 * wrapping the range and the resolved filter entity. GetModel writes them back into the given
 * model and returns that model.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using System;

namespace ZenreVex.FilterEditor
{
  public class FilterStatRangeViewModel : ViewModelBase<FilterStatRange>
  {
    public FilterStatRangeViewModel(FilterStatRange model, bool setModel = true, object parent = null) : base(model, setModel, parent)
    {
    }

    public override void SetModel(FilterStatRange model)
    {
      // The second argument is the range of a freshly built FilterStatRange, passed alongside the
      // model's own range; an infinite right bound is disallowed.
      Range = new RangeViewModel(model.Range, new FilterStatRange().Range, null, null) { IsRightInfinityPossible = false };
      MinOpportuniesCount = model.MinOpportuniesCount;
      // The stored filter id is resolved to its entity before being wrapped for selection.
      Filter = new SelectableMultiEntityViewModel<Model.Filter>(model.FilterId.GetEntity<Model.Filter>(), true, null);
    }

    public override FilterStatRange GetModel(FilterStatRange model)
    {
      model.Range = Range.GetModel();
      model.MinOpportuniesCount = MinOpportuniesCount;
      // When no filter is selected, the id is stored as 0.
      model.FilterId = Filter.GetModel() != null ? Filter.GetModel().Id : 0;
      return model;
    }

    #region Range
    private RangeViewModel _range;
    public RangeViewModel Range
    {
      get { return _range; }
      set
      {
        _range = value;
        RaisePropertyChanged("Range");
      }
    }
    #endregion

    #region MinOpportuniesCount
    private int _minOpportuniesCount;
    public int MinOpportuniesCount
    {
      get { return _minOpportuniesCount; }
      set
      {
        _minOpportuniesCount = value;
        RaisePropertyChanged("MinOpportuniesCount");
      }
    }
    #endregion

    #region Filter
    private SelectableMultiEntityViewModel<Model.Filter> _filter;
    public SelectableMultiEntityViewModel<Model.Filter> Filter
    {
      get { return _filter; }
      set
      {
        _filter = value;
        RaisePropertyChanged("Filter");
      }
    }
    #endregion
  }
}
