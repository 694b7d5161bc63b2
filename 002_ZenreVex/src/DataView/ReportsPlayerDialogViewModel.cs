/*
 * View model for the report players dialog, exposing an event that delivers a
 * ReportsPlayersDialogResult to subscribers.
 */
using System;
using Common;

namespace ZenreVex.DataView
{
    public class ReportsPlayerDialogViewModel : ObservableObject
    {
        public event Action<ReportsPlayersDialogResult> OnSelectedPlayersChanged;

        public ReportsPlayerDialogViewModel(ReportsPlayersDialogResult initialDialogResult)
        {
        }
    }
}
