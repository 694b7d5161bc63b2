/*
 * Shows one expression-based statistic as text in a table or HUD cell. Update looks up the
 * expression entity and evaluates it against the viewed player's game-type statistics. It then
 * formats the number and picks a foreground from the cell's colour ranges, using either the result
 * or a separate dependency statistic. The constructor runs Update once and subscribes to
 * aggregator events, so later data changes either re-run Update or only re-colour, and both set
 * RequiresUpdate. GetRootView builds the text block and wires the cell's assigned popup to open on
 * hover or on click.
 */
using System;
using System.Globalization;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Model;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using ProtoBuf;

namespace ZenreVex.DataView
{
    public class ExpressionStatCellContentViewLogical : TextBlockLogical
    {
        /// <summary>
        /// Cell definition holding the entity id, alignment, font, colour ranges, optional colour
        /// dependency id and popup assignment.
        /// </summary>
        private readonly StatCellContent<ExpressionStat> sourceStatCell;
        /// <summary>
        /// Supplies the player, game type and statistics that the expression is evaluated against.
        /// </summary>
        private readonly StatisticsViewData viewData;
        private readonly StatisticsViewContext context;
        private double? value;
        /// <summary>
        /// Expression entity from the last Update; it may be null, and it feeds the tooltip and
        /// ToString.
        /// </summary>
        private ExpressionStat expressionStat;

        /// <summary>
        /// Evaluated at once; evaluated again when the player's statistics the expression uses
        /// change, and re-coloured when those of the colour dependency change.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExpressionStatCellContentViewLogical(StatCellContent<ExpressionStat> sourceStatCell, StatisticsViewData viewData, StatisticsViewContext context)
        {
            this.sourceStatCell = sourceStatCell;
            this.viewData = viewData;
            this.context = context;
            HorizontalAlignment = sourceStatCell.HorizontalAlignment;
            VerticalAlignment = sourceStatCell.VerticalAlignment;
            // Runs before any view exists, so Text and FontOptions are ready when GetRootView is
            // first called.
            Update();

            context.ExpressionEventAggregator?.Subscribe(sourceStatCell.EntityId, viewData.Player, viewData.GameTypeOption?.GameType, () =>
            {
                Update();
                // Flags the cell so its view is rebuilt with the new text and colour.
                RequiresUpdate = true;
            });
            // A dependency id of 0 means the colour follows the expression's own value, so no
            // second subscription is made.
            if (sourceStatCell.ColorRangesDependancyId != 0)
                context.FilterStatDataEventAggregator?.Subscribe(sourceStatCell.ColorRangesDependancyId, viewData.Player, viewData.GameTypeOption?.GameType, OnColoraDependancyFilterDataChanged);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnColoraDependancyFilterDataChanged()
        {
            // When GetColor returns null, the current foreground is kept, so only an actual colour
            // change sets RequiresUpdate.
            string res = ColorRangesHelper.GetColor(sourceStatCell.ColorRanges, viewData.GameTypeStatData?.GetStatData(sourceStatCell.ColorRangesDependancyId)?.StatValueDouble()) ?? FontOptions.Foreground;
            if (res != FontOptions.Foreground)
            {
                FontOptions.Foreground = res;
                RequiresUpdate = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update()
        {
            // Cloned on every call so a colour from an earlier update never carries over and the
            // cell definition's FontOptions stays unchanged.
            FontOptions = (sourceStatCell.FontOptions ?? FontOptions.Default).Clone();
            expressionStat = MultyEntityExtensions.GetEntity<ExpressionStat>(sourceStatCell.EntityId);
            object evaluated = ExpressionHelper.TryEvaluate(expressionStat?.Expression, viewData.GameTypeStatData);

            // Shows the placeholder when evaluation fails or gives NaN, when restrictions apply
            // and the expression uses board or hole-card data, or when it belongs to a locked pack
            // that is not purchased.
            if (evaluated == null
                || double.IsNaN(Convert.ToDouble(evaluated, CultureInfo.InvariantCulture))
                || (context.IsRestrictionsApllied && expressionStat != null && (expressionStat.DependsOnBoard() || expressionStat.DependsOnHoleCardsPs()))
                || (expressionStat != null && expressionStat.IsLocked && !context.IsPackPurchased(expressionStat.PackId)))
            {
                Text = "--";
            }
            else if (double.IsInfinity(Convert.ToDouble(evaluated, CultureInfo.InvariantCulture)))
            {
                Text = "∞";
            }
            else
            {
                double statValue = Convert.ToDouble(evaluated, CultureInfo.InvariantCulture);
                // Treats values within 1e-06 of 100, such as 99.9999995, as exactly 100 and shows
                // them as 99.
                if (ConfigDataViewGeneral.I.Display99InsteadOf100 && statValue.IsAlmostEqual(100d, 1e-06))
                {
                    statValue = 99d;
                }

                // For example, with a threshold of 10, 7.46 shows as 7.5 and 12.6 as 13;
                // Math.Round rounds halves to even, so 12.5 gives 12.
                Text = statValue < ConfigDataViewGeneral.I.MaxValueToDisplayOneDecimal
                    ? Math.Round(statValue, 1).ToString(CultureInfo.InvariantCulture)
                    : Math.Round(statValue).ToString(CultureInfo.InvariantCulture);

                // Above 1000 the rounded text is replaced by BigNumberHelper's formatting of the
                // value truncated to an int.
                if (statValue > 1000d)
                {
                    Text = BigNumberHelper.GetFormatted((int)statValue);
                }

                if (sourceStatCell.ColorRanges != null && sourceStatCell.ColorRanges.Count > 0)
                {
                    FontOptions.Foreground = ColorRangesHelper.GetColor(sourceStatCell.ColorRanges, Convert.ToDouble(evaluated, CultureInfo.InvariantCulture)) ?? FontOptions.Foreground;
                }
            }

            // With no colour ranges the foreground from FontOptions is kept, including for the
            // placeholder and infinity cases.
            if (sourceStatCell.ColorRanges == null || sourceStatCell.ColorRanges.Count <= 0)
            {
                return;
            }

            double? statValForColorRange;
            // Under restrictions the colour always comes from the expression's own value, and a
            // null result is coloured as 0.
            if (sourceStatCell.ColorRangesDependancyId == 0 || context.IsRestrictionsApllied)
            {
                statValForColorRange = Convert.ToDouble(evaluated ?? 0, CultureInfo.InvariantCulture);
            }
            else
            {
                StatData statData = viewData.GameTypeStatData?.GetStatData(sourceStatCell.ColorRangesDependancyId);
                statValForColorRange = statData?.StatValueDouble();
            }

            // With restrictions applied only the first two colour ranges are consulted.
            FontOptions.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApllied ? sourceStatCell.ColorRanges.Take(2).ToList() : sourceStatCell.ColorRanges, statValForColorRange) ?? FontOptions.Foreground;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            var defaultView = base.GetRootView().Cast<TextBlock>();
            defaultView.ToolTip = expressionStat?.Name;
            defaultView.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            // BlockLineHeight together with LineHeight equal to FontSize fixes each line's height
            // to the font size.
            defaultView.LineHeight = defaultView.FontSize;

            // The configuration chooses between opening the assigned popup on hover, after the
            // HUD-dependent delay, and opening it on click.
            if (sourceStatCell.IsPopupAssigned && sourceStatCell.AssignedPopupId != 0)
            {
                if (!Config.ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
                {
                    new PopupTreeController(defaultView, GetAssignedPopupWindow, ConfigStatsPopupGeneral.HoverDelay(context.IsHud));
                }
                else
                {
                    // The popup receives a cloned context with IsHud false, so the cell's own
                    // context keeps its value.
                    StatsTableCellPopupHelper.AssignPopupOnClick(defaultView, sourceStatCell.AssignedPopupId, viewData, context.Clone().Do(x =>
                    {
                        x.IsHud = false;
                    }));
                }
            }

            return SetProperties(defaultView);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() => $"{Text} [ES: {expressionStat?.Name}]";

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Window GetAssignedPopupWindow()
        {
            // Returns null instead of a window when shown in the HUD while HUD popups are
            // disabled.
            bool shouldNotShow = context.IsHud && HudManager.IsPopupsDisabled;
            return shouldNotShow ? null : StatsTableCellPopupHelper.GetAssignedPopupWindow(sourceStatCell.AssignedPopupId, viewData, context.Clone().Do(x =>
            {
                x.IsHud = false;
            }));
        }
    }
}
