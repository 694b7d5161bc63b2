/*
 * Maps a FilterActionTypes value to its display string from the FilterEditor resources. It covers
 * five player actions and five villain actions: bets, calls, raises, folds and checks.
 */
using System;
using System.Windows.Markup;
using Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    public class FilterActionTypeConverter : MarkupConverter
  {
    public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // A null or non-enum value makes this cast throw.
      var actionType = (FilterActionTypes)value;

      switch (actionType)
      {
        case FilterActionTypes.PlayerBets:
          return Properties.FilterEditor.PlayerBets;
        case FilterActionTypes.PlayerCalls:
          return Properties.FilterEditor.PlayerCalls;
        case FilterActionTypes.PlayerRaises:
          return Properties.FilterEditor.PlayerRaises;
        case FilterActionTypes.PlayerFolds:
          return Properties.FilterEditor.PlayerFolds;
        case FilterActionTypes.PlayerChecks:
          return Properties.FilterEditor.PlayerChecks;
        case FilterActionTypes.VillainBets:
          return Properties.FilterEditor.VillainBets;
        case FilterActionTypes.VillainCalls:
          return Properties.FilterEditor.VillainCalls;
        case FilterActionTypes.VillainChecks:
          return Properties.FilterEditor.VillainChecks;
        case FilterActionTypes.VillainFolds:
          return Properties.FilterEditor.VillainFolds;
        case FilterActionTypes.VillainRaises:
          return Properties.FilterEditor.VillainRaises;
        default:
          // An enum member without a case here makes any binding that shows it throw.
          throw new NotImplementedException();
      }
    }
  }
}
