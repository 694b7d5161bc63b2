/*
 * Wraps a BadgeCellContent around the Badge object itself rather than only its id: SetModel copies
 * the model's badge in, GetModel writes it back, and the EntityId setter turns an id into a badge,
 * with every change of Badge also refreshing Name.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content showing a badge; the cell keeps its own copy of the badge.
    /// </summary>
    public class BadgeCellContentViewModel : ViewModelBase<BadgeCellContent>, IMultiEntityContainer<Badge>, IMultiEntityCellContent
    {
        private Badge badge;
        private string name;

        public BadgeCellContentViewModel(BadgeCellContent model, bool setModel, object parent)
            : base(model, setModel, parent)
        {
        }

        public override void SetModel(BadgeCellContent model)
        {
            base.SetModel(model);
            // Going through the property keeps Name in step with the badge read from the model.
            Badge = model.Badge;
        }

        public override BadgeCellContent GetModel(BadgeCellContent model)
        {
            model.Badge = Badge;
            return model;
        }

        public Badge Badge
        {
            get { return badge; }
            set
            {
                badge = value;
                // A null badge leaves Name, and so ToString, null.
                Name = value?.Name;
                RaisePropertyChanged(nameof(Badge));
            }
        }

        public int EntityId
        {
            // With no badge the id reads 0.
            get { return Badge?.Id ?? 0; }
            // Whatever GetEntity returns, null included, becomes the badge.
            set { Badge = value.GetEntity<Badge>(); }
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

        public override string ToString()
        {
            return Name;
        }
    }
}
