using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One postflop action row offered in the report filter for one street, with whether it is
    /// chosen.
    /// </summary>
    public class PostflopActionRowViewModel
    {
        public PostflopActionRowViewModel(PostflopActionRows row, bool isSelected)
        {
            Row = row;
            IsSelected = isSelected;
        }

        public PostflopActionRows Row { get; set; }

        public bool IsSelected { get; set; }

        /// <summary>
        /// Shows the row as readable action text, as the preflop rows do.
        /// </summary>
        public override string ToString()
        {
            return ActionRowsHelper.ActionStampToFullActionsString(Row.ToString());
        }
    }
}
