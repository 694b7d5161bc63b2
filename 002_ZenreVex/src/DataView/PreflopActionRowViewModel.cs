/*
 * Wraps a preflop action row with its selection flag and a grid row and column for layout.
 */
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class PreflopActionRowViewModel
    {
        public PreflopActionRowViewModel(PreflopActionRows row, bool isSelected)
        {
            Row = row;
            IsSelected = isSelected;
        }

        public PreflopActionRows Row { get; set; }
        public int GridRow { get; set; }
        public int GridColumn { get; set; }
        public bool IsSelected { get; set; }



        /// <summary>
        /// The display text is the name string of Row, expanded by
        /// ActionRowsHelper.ActionStampToFullActionsString rather than shown raw.
        /// </summary>
        public override string ToString()
        {
            return ActionRowsHelper.ActionStampToFullActionsString(Row.ToString());
        }
    }
}
