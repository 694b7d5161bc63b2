/*
 * Turns one filter statistic of a stats-table cell into a WPF TextBlock that shows the value, an
 * optional opportunity count, an optional value against the hero, colour ranges, dimming for small
 * samples, and hover or click popups. The constructor keeps the cell position and the filter, runs
 * Update once, and then subscribes to statistic events for this entity and for any
 * colour-dependency entity. Update turns the data and the config into the public display fields.
 * UpdateRootView and ToString only read those fields, so Update must run before either.
 * GetRootView creates the TextBlock, attaches the popups and fills it through UpdateRootView; the
 * event handlers set RequiresUpdate so the view gets rebuilt.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Model;
using JetBrains.Annotations;
using Common;

namespace ZenreVex.DataView
{
    public class FilterCellContentViewLogical : FrameworkElementLogical
    {
        /// <summary>
        /// These four fields hold the row, column, column span and row span from the constructor.
        /// They are used only to build the note marker controller in UpdateRootView.
        /// </summary>
        private readonly int _restrictionsCounter;
        private readonly int _situationsPaneRestrictionsCounter;
        private readonly int _villainRestrictionsCounter;
        private readonly int _potTypeRestrictionsCounter;
        /// <summary>
        /// This comes from the cell's entity id. When it is null, Update shows "--", the lock check
        /// is skipped, and ToString prints "null".
        /// </summary>
        private readonly Filter _filter = null;

        /// <summary>
        /// Update sets both fonts to fresh clones each time, so colour ranges can change Foreground
        /// without altering the cell's own FontOptions.
        /// </summary>
        public FontOptions Font;
        public FontOptions VsHeroFont;

        /// <summary>
        /// These display fields are written by Update and read by UpdateRootView and ToString.
        /// </summary>
        public string StatValueString;
        public bool ShowOpportunities;
        public int Opportunities;
        public FontOptions OpportunitiesFontOptions;
        public bool ShowVsHeroStatValue;

        /// <summary>
        /// When true, the value against the hero replaces the ordinary value instead of appearing
        /// next to it.
        /// </summary>
        public bool SubstituteByVsHero;

        public bool ShowVsHeroOpportunities;
        public string StatValueStringVsHero;
        public int OpportunitiesVsHero;

        private StatCellContent _statCellContent;
        private StatisticsViewData _data;

        private StatisticsViewContext _context;

        /// <summary>
        /// These are the foreground opacities for the ordinary value and for the value against the
        /// hero. Each drops to StatOpacityInCaseOfSmallSample when its opportunities fall below
        /// MaxOppsToEnableStatOpacity.
        /// </summary>
        private double Opacity      = 1.0;
        private double _vsHeroOpacity = 1.0;
        /// <summary>
        /// This is true when restrictions are applied and the filter depends on the board or on
        /// hole cards. Such a cell shows "--" and gets no default hover popup.
        /// </summary>
        private bool _isLocked = false;

        /// <summary>
        /// The cell's place in its stats table (where a note mark is drawn) and its statistic;
        /// the cell is redrawn when the player's statistics of its filter, or of the filter its
        /// colour depends on, change.
        /// </summary>
        public FilterCellContentViewLogical(StatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context,
            int column, int row, int columnSpan, int rowSpan)
        {
            _restrictionsCounter = row;
            _situationsPaneRestrictionsCounter = column;
            _villainRestrictionsCounter = columnSpan;
            _potTypeRestrictionsCounter = rowSpan;
            _filter = statCellContent.EntityId.GetFilter();

            // Update runs before the subscriptions because both handlers read _statCellContent and
            // _data, which only Update sets.
            Update(statCellContent, data, context);

            // Subscriptions are keyed by entity id, player and game type. The colour-dependency
            // subscription is added only when a dependency id is set, that is, when it is nonzero.
            context.FilterStatDataEventAggregator?.Subscribe(statCellContent.EntityId, data.Player, data.GameTypeOption?.GameType, OnFilterDataChanged);
            if (statCellContent.ColorRangesDependancyId != 0)
                context.FilterStatDataEventAggregator?.Subscribe(statCellContent.ColorRangesDependancyId, data.Player, data.GameTypeOption?.GameType, OnColoraDependancyFilterDataChanged);
        }

        
        /// <summary>
        /// Reads the dependency filter's value and picks a colour from the cell's ranges. It
        /// returns without requesting a redraw when no colour matches, or when both fonts already
        /// carry that colour.
        /// </summary>
        public void OnColoraDependancyFilterDataChanged()
        {
            string color         = ColorRangesHelper.GetColor(_statCellContent.ColorRanges, _data.GameTypeStatData?.GetStatData(_statCellContent.ColorRangesDependancyId)?.StatValueDouble());
            if (color == null || (color == Font.Foreground && color == VsHeroFont?.Foreground))
                return;

            Font.Foreground = color;
            if (VsHeroFont != null) VsHeroFont.Foreground = color;
            RequiresUpdate  = true;
        }

        public void OnFilterDataChanged()
        {
            // Reuses _data when it already carries StatData. Otherwise it passes a clone whose
            // StatData is this entity's entry from GameTypeStatData.
            Update(_statCellContent,
                _data.StatData != null ? _data : _data.Clone().WithStatData(_data.GameTypeStatData.GetStatData(_statCellContent.EntityId)),
                _context);
            RequiresUpdate = true;
        }

        public void Update([NotNull] StatCellContent statCellContent, StatisticsViewData data,
            StatisticsViewContext context)
        {
            _statCellContent = statCellContent;
            _data            = data;
            _context         = context;

            // Rebuilding the fonts from the cell's options discards colours set by earlier updates
            // or by the dependency handler.
            Font        = (_statCellContent.FontOptions ?? FontOptions.Default).Clone();
            VsHeroFont  = Font.Clone();

            VsHeroFont.IsUnderlined = true;
            VerticalAlignment   = statCellContent.VerticalAlignment;
            HorizontalAlignment = statCellContent.HorizontalAlignment;

            // A locked cell gets no statistic, so it falls into the "--" branch below.
            _isLocked = _context.IsRestrictionsApllied && _filter != null && (_filter.DependsOnBoard() || _filter.DependsOnHoleCardsPs());

            var val = _isLocked ? null : _data.GameTypeStatData?.GetStatData(statCellContent.EntityId);
            // The cell shows "--" when there is no data, no filter, or when the filter belongs to
            // a pack that has not been purchased. Opportunities and the values against the hero
            // are hidden, and the text is dimmed.
            if (val == null || _filter == null || (_filter.IsLocked && !context.IsPackPurchased(_filter.PackId)))
            {
                StatValueString = "--";
                ShowOpportunities   = false;
                ShowVsHeroStatValue = false;
                SubstituteByVsHero  = false;
                Opacity         = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
            }
            else
            {
                // Example: with MaxOppsToEnableStatOpacity at 10 and 4 opportunities, the value is
                // drawn at the small-sample opacity.
                if (val.Opportunities < ConfigDataViewGeneral.I.MaxOppsToEnableStatOpacity)
                {
                    Opacity       = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
                }

                var statValue       = StatValueHelper.GetStatValue(val.Cases, val.Opportunities);
                StatValueString     = statValue.ValueString;
                Opportunities       = statValue.Opps;
                // The count is shown only for samples of at most MaxOppsToShowOpps. In the HUD,
                // the HUD ShowOpportunities setting must also be on.
                ShowOpportunities   = statValue.Opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps && (!context.IsHud || ConfigHudDataView.I.ShowOpportunities);
                OpportunitiesFontOptions = new FontOptions
                {
                    FontSize    = ConfigDataViewGeneral.I.OppsFontSize,
                    Foreground  = ConfigDataViewGeneral.I.OppsForegroundBrush
                };

                var valVsHero        = StatValueHelper.GetStatValue(val.VsHeroCases, val.VsHeroOpps);
                // The value against the hero is shown beside the ordinary value when it exists,
                // when the cell does not opt out, when auto vs-hero is enabled in the HUD or popup
                // config, and when its opportunities reach that config's minimum.
                ShowVsHeroStatValue  = valVsHero.Value.HasValue && !_statCellContent.DoNotShowVsHeroStatInScopes 
                                       && (context.IsHud ? ConfigHudDataView.I.ShowAutoVsHero : ConfigPopupDataView.I.ShowAutoVsHero) 
                                       && valVsHero.Opps >= (context.IsHud ? ConfigHudDataView.I.MinOppsToShowAutoVsHero : ConfigPopupDataView.I.MinOppsToShowAutoVsHero);
                OpportunitiesVsHero = valVsHero.Opps;

                if (OpportunitiesVsHero < ConfigDataViewGeneral.I.MaxOppsToEnableStatOpacity)
                {
                    _vsHeroOpacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
                }

                // Substitution uses a separate minimum and is turned off in hero statistics mode.
                // Example: with a show minimum of 5 and a substitute minimum of 20, 12
                // opportunities put the value in brackets beside the ordinary one, while 25
                // replace the ordinary value.
                SubstituteByVsHero               = !context.IsHerosStatisticsMode && valVsHero.Value.HasValue && !_statCellContent.DoNotSubstituteByVsHeroStat 
                                                   && (context.IsHud ? ConfigHudDataView.I.ShowAutoVsHero : ConfigPopupDataView.I.ShowAutoVsHero) 
                                                   && valVsHero.Opps >= (context.IsHud ? ConfigHudDataView.I.MinOppsToSubstituteByAutoVsHero : ConfigPopupDataView.I.MinOppsToSubstituteByAutoVsHero);
                ShowVsHeroOpportunities          = valVsHero.Opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps && (!context.IsHud || ConfigHudDataView.I.ShowOpportunities);
                StatValueStringVsHero            = valVsHero.ValueString;
            }
            
            // When restrictions are applied, only the first two colour ranges are used. With no
            // dependency, each font is coloured by its own value. With a dependency, both fonts
            // take the dependency's value, and only when restrictions are not applied. A null
            // colour keeps the current foreground.
            if (statCellContent.ColorRanges != null && statCellContent.ColorRanges.Count > 0)
            {
                if (statCellContent.ColorRangesDependancyId == 0)
                {
                    Font.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApllied ? _statCellContent.ColorRanges.Take(2).ToList() : _statCellContent.ColorRanges, val?.StatValue?.Value) ?? Font.Foreground;
                    VsHeroFont.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApllied ? _statCellContent.ColorRanges.Take(2).ToList() : _statCellContent.ColorRanges, val?.VsHeroStatValue?.Value) ?? VsHeroFont.Foreground;
                }
                else if (!context.IsRestrictionsApllied)
                {
                    Font.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApllied ? _statCellContent.ColorRanges.Take(2).ToList() : _statCellContent.ColorRanges, _data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble()) ?? Font.Foreground;
                    VsHeroFont.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApllied ? _statCellContent.ColorRanges.Take(2).ToList() : _statCellContent.ColorRanges, _data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble()) ?? VsHeroFont.Foreground;
                }
            }
        }

        /// <summary>
        /// Clears the inlines and rebuilds one of three layouts: the substituted value, the
        /// composite runs, or plain text. Range research reports get no note marker controller.
        /// </summary>
        public override FrameworkElement UpdateRootView([NotNull] FrameworkElement rootView)
        {
            TextBlock tb = ((TextBlock) rootView);

            tb.Inlines.Clear();
            if (!_context.IsRangeResearchReport) StatNoteMarkerVisibilityController.SetStatNoteMarkerVisibilityController(
                tb, new StatNoteMarkerVisibilityController(
                    tb,
                    _data,
                    _statCellContent.EntityId,
                    _restrictionsCounter,
                    _situationsPaneRestrictionsCounter,
                    _villainRestrictionsCounter,
                    _potTypeRestrictionsCounter));

            if (SubstituteByVsHero)
            {
                // The substituted layout has a leading space and the value against the hero. Its
                // count has no brackets, and both use the vs-hero opacity.
                tb.Inlines.Add(new Run(" " + StatValueStringVsHero).WithFontOptions(VsHeroFont)
                    .WithForegroundOpacity(_vsHeroOpacity));
                if (ShowVsHeroOpportunities)
                {
                    tb.Inlines.Add(new Run(OpportunitiesVsHero.ToString(CultureInfo.InvariantCulture))
                        .WithFontOptions(OpportunitiesFontOptions)
                        .WithForegroundOpacity(_vsHeroOpacity));
                }
            }
            else if (ShowOpportunities || ShowVsHeroStatValue)
            {
                // Example with IsOpportunitiesInScopes on: the runs "23", "(40)", "(", "31",
                // "(12)" and ")" display as 23(40)(31(12)). The outer brackets use the main font
                // but the vs-hero opacity.
                tb.Inlines.Add(new Run(StatValueString).WithFontOptions(Font).WithForegroundOpacity(Opacity));
                if (ShowOpportunities)
                {
                    tb.Inlines.Add(
                        new Run((ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : null) + Opportunities.ToString(CultureInfo.InvariantCulture) + (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : null))
                        .WithFontOptions(OpportunitiesFontOptions).WithForegroundOpacity(Opacity));
                }

                if (ShowVsHeroStatValue)
                {
                    tb.Inlines.Add(new Run("(").WithFontOptions(Font)
                        .WithForegroundOpacity(_vsHeroOpacity));
                    tb.Inlines.Add(new Run(StatValueStringVsHero).WithFontOptions(VsHeroFont)
                        .WithForegroundOpacity(_vsHeroOpacity));
                    if (ShowVsHeroOpportunities)
                    {
                        tb.Inlines.Add(
                            new Run((ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : null) + OpportunitiesVsHero.ToString(CultureInfo.InvariantCulture) + (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : null))
                            .WithFontOptions(OpportunitiesFontOptions).WithForegroundOpacity(_vsHeroOpacity));
                    }

                    tb.Inlines.Add(new Run(")").WithFontOptions(Font)
                        .WithForegroundOpacity(_vsHeroOpacity));
                }
            }
            else
            {
                // With nothing extra to show, the text is set directly. The foreground brush is
                // rebuilt from its current string with the main opacity applied.
                tb.Text       = StatValueString;
                tb.WithFontOptions(Font);
                tb.Foreground = (tb.Foreground?.ToString() ?? FontOptions.Default.Foreground).ToBrush(Opacity);
            }

            return tb;
        }

        /// <summary>
        /// Creates the TextBlock and attaches popups. In hover mode, an assigned popup replaces the
        /// default one. Otherwise, unlocked cells get the default filter popup unless an assigned
        /// popup exists and the config hides the default. Popup contexts are cloned with IsHud
        /// false, and no popup opens while HUD popups are disabled.
        /// </summary>
        public override FrameworkElement GetRootView()
        {
            TextBlock tb = new TextBlock();

            if (_statCellContent.IsPopupAssigned && _statCellContent.AssignedPopupId != 0 && !ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
                        new PopupTreeController(tb, delegate
                        {
                            if (_context.IsHud && HudManager.IsPopupsDisabled) return null;
                            return
                                StatsTableCellPopupHelper.GetAssignedPopupWindow(_statCellContent.AssignedPopupId,
                                    _data,
                                    _context.Clone().Do(x => x.IsHud = false));
                        }, ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
            else
            if (!_isLocked)
            {
                if (_statCellContent.AssignedPopupId == 0 || !ConfigStatsPopupGeneral.I.HideDefaultPopupIfAssigned)
                    new PopupTreeController(tb,
                    () =>
                    {
                        if (_context.IsHud && HudManager.IsPopupsDisabled) return null;
                        return StatsTableCellPopupHelper.GetFilterStatPopupWindow(_statCellContent,
                            _data.Clone().WithStatData(_data.GameTypeStatData.GetStatData(_statCellContent.EntityId)),
                            _context.Clone().Do(x => x.IsHud = false));
                    },
                    ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
            }

            // In click mode, the assigned popup is attached here. This is in addition to any
            // default hover popup set by the branch above.
            if (_statCellContent.IsPopupAssigned && _statCellContent.AssignedPopupId != 0 && ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
            {
                StatsTableCellPopupHelper.AssignPopupOnClick(tb, _statCellContent.AssignedPopupId, _data, _context.Clone().Do(x => x.IsHud = false));
            }

            UpdateRootView(tb);

            // Fixing every line's height to the main font size keeps the smaller opportunity runs
            // from changing the cell's line height.
            tb.LineHeight = Font.FontSize;
            tb.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;

            return this.SetProperties(tb);
        }

        /// <summary>
        /// Produces text such as "23 31h[name]", or "31h[name]" when the value against the hero is
        /// substituted. The filter name is replaced by "null" when there is no filter.
        /// </summary>
        public override string ToString()
        {
            string s = null;

            if (SubstituteByVsHero)
            {
                s = StatValueStringVsHero + "h";
            }
            else
            {
                s = StatValueString + " " + (ShowVsHeroStatValue ? StatValueStringVsHero + "h" : null);
            }

            s += $@"[{(_filter != null ? _filter.Name : "null")}]";
            return s;
        }
    }
}
