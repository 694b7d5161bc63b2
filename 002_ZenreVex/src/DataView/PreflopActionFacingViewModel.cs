/*
 * Pairs a preflop facing action with a selection flag and a grid row and column for layout; the
 * grid position stays 0 until it is set.
 */
using System;
using ZenreVex.Poker;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class PreflopActionFacingViewModel
    {
        public PreflopActionFacingViewModel(PreflopActionFacing action, bool isSelected)
        {
            Action = action;
            IsSelected = isSelected;
        }

        public PreflopActionFacing Action { get; set; }
        public bool IsSelected { get; set; }
        public int GridRow { get; set; }
        public int GridColumn { get; set; }
    }
}
