/*
 * Holds the serializable set of conditions that decide when a HUD element is shown for a player,
 * and turns them into readable text. The public constructor builds an instance that restricts
 * nothing, and the static Default built from it is the yardstick for IsDefault and for the
 * reflection-based description code, which lists only fields whose value differs from Default.
 * Fields tagged Initial or Dynamic are found by reflection and turned into strings, either through
 * a matching …Description property or through the resource entry named after the field.
 * GetDescriptionInlines groups these strings under two headers. ReplaceOptions merges another
 * instance in, then clears flags that contradict the ones it brought.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ComparisonConfig = KellermanSoftware.CompareNetObjects.ComparisonConfig;
using CompareLogic = KellermanSoftware.CompareNetObjects.CompareLogic;
using ComparisonResult = KellermanSoftware.CompareNetObjects.ComparisonResult;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model.Interfaces;
using ZenreVex.Poker;
using ZenreVex.Properties;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public partial class DisplayOptions : IHasDisplayFilters, IHasFiltersToImport
    {
        /// <summary>
        /// Initial fields are listed under the INITIAL header and Dynamic fields under the DYNAMIC
        /// header; a field of either kind is left out of the text when it also carries
        /// DescriptionIgnore.
        /// </summary>
        [Initial]
        [ProtoMember(1)]
        public Range InitialPlayersRange;

        [Initial]
        [ProtoMember(2)]
        public Range BBRange;

        [Initial]
        [ProtoMember(3)]
        public Range InitialStacksizeInMRange;

        [Initial]
        [ProtoMember(4)]
        public Range EffInitialStacksizeInMRange;

        [Initial]
        [ProtoMember(5)]
        public Range InitialStacksizeInBBRange;

        [Initial]
        [ProtoMember(6)]
        public Range EffInitialStacksizeInBBRange;

        [Initial]
        [ProtoMember(7)]
        public Range HandsRange;

        /// <summary>
        /// Filter ids the player must hit for the element to show; IsIncludingFiltersOR decides
        /// whether one hit is enough. The text comes from FiltersToHitDescription, not from a
        /// resource entry.
        /// </summary>
        [Dynamic]
        [ProtoMember(16)]
        public List<int> FiltersToHit;

        /// <summary>
        /// IsRequired makes protobuf-net write the value even when it is 0; otherwise a stored 0
        /// would be skipped, and reading it back would keep the constructor's all-positions value.
        /// </summary>
        [Initial]
        [ProtoMember(10, IsRequired = true)]
        public Positions Position;

        [Initial]
        [ProtoMember(11, IsRequired = true)]
        public Positions HerosPosition;

        /// <summary>
        /// A value of 0, with no position flag set, is shown as NONE instead of going through
        /// ToStringRepresentation.
        /// </summary>
        public string PositionDescription => $"{Properties.PopupHudEditor.PlayerPosition}: {(Position == 0 ? "NONE" : Position.ToStringRepresentation())}";

        public string HerosPositionDescription => $"{Properties.PopupHudEditor.HerosPosition}: {(HerosPosition == 0 ? "NONE" : HerosPosition.ToStringRepresentation())}";

        /// <summary>
        /// The text ignores the field's value; it only appears when IsIgnored differs from the
        /// default, that is, when it is true.
        /// </summary>
        public string IsIgnoredDescription => Properties.PopupHudEditor.DoNotShow;

        [Initial]
        [ProtoMember(12)]
        public bool IsInPositionToHero;

        [Initial]
        [ProtoMember(13)]
        public bool IsOutOfPositionToHero;

        [Initial]
        [ProtoMember(14)]
        public bool IsReg;

        [Initial]
        [ProtoMember(15)]
        public bool IsFish;

        /// <summary>
        /// Bools that the constructor sets to true are IsRequired so that a stored false is written
        /// and survives a round trip; protobuf-net omits false otherwise, and the constructor's
        /// true would come back. The street flags are rendered by GetStreetsOptionsDecstiption,
        /// hence DescriptionIgnore.
        /// </summary>
        [ProtoMember(17, IsRequired = true)]
        [Dynamic, DescriptionIgnore]
        public bool ShowOnPreflop;

        [ProtoMember(18, IsRequired = true)]
        [Dynamic, DescriptionIgnore]
        public bool ShowOnFlop;

        [ProtoMember(19, IsRequired = true)]
        [Dynamic, DescriptionIgnore]
        public bool ShowOnTurn;

        [ProtoMember(20, IsRequired = true)]
        [Dynamic, DescriptionIgnore]
        public bool ShowOnRiver;

        [Initial]
        [ProtoMember(21)]
        public Range HerosInitialStacksizeInBBRange;

        [Initial]
        [ProtoMember(22)]
        public Range HerosInitialStacksizeInMRange;

        [Initial]
        [ProtoMember(23)]
        public bool IsInPositionToHeroPreflop;

        [Initial]
        [ProtoMember(24)]
        public bool IsOutOfPositionToHeroPreflop;

        [Dynamic]
        [ProtoMember(25)]
        public List<int> ExcludingFilters;

        [Dynamic]
        [ProtoMember(26)]
        public Range PlayersLeftRange;

        [Initial]
        [ProtoMember(27)]
        public bool IsZoom;

        [Initial]
        [ProtoMember(28)]
        public bool IsPacific;

        [Initial]
        [ProtoMember(29)]
        public Range Ante;

        [Initial]
        [ProtoMember(30)]
        public Range EffInitialStackVsHeroInBB;

        [Initial]
        [ProtoMember(31)]
        public Range EffInitialStackVsHeroInM;

        [Initial]
        [ProtoMember(32)]
        public Range Chipsum;

        [Initial]
        [ProtoMember(33)]
        public bool IsNotPacific;

        [Dynamic]
        [ProtoMember(34)]
        public bool HideWhenPlayerFolded;

        /// <summary>
        /// Picks "at least one" (true) or "all" for the FiltersToHit heading; EqualsByReflection
        /// ignores it.
        /// </summary>
        [DescriptionIgnore]
        [ProtoMember(35)]
        public bool IsIncludingFiltersOR;

        /// <summary>
        /// Defaults to true in the constructor, so IsRequired is what keeps a stored false.
        /// </summary>
        [DescriptionIgnore]
        [ProtoMember(36, IsRequired = true)]
        public bool IsExcludingFiltersOR;

        [Dynamic]
        [ProtoMember(38)]
        public bool IsPlayerDidOpenRaise;

        [Dynamic]
        [ProtoMember(39)]
        public bool IsPlayerDid3bet;

        [Dynamic]
        [ProtoMember(40)]
        public bool IsPlayerDidCall3bet;

        [Dynamic]
        [ProtoMember(41)]
        public bool IsPlayerDidCallOpenRaise;

        [Dynamic]
        [ProtoMember(42)]
        public bool IsHuOnFlop;

        [Initial]
        [ProtoMember(43)]
        public bool IsIgnored;

        [Dynamic]
        [ProtoMember(44)]
        public Range EffStackOnFirstActionRange;

        [Dynamic]
        [ProtoMember(45)]
        public Range EffStackOnFirstActionAmongVpipedRange;

        /// <summary>
        /// DescriptionIgnore keeps this flag out of the field list, and IsDefault does not look at
        /// it either.
        /// </summary>
        [ProtoMember(47, IsRequired = true)]
        [DescriptionIgnore]
        public bool IsEffStackOnFirstActionInBB;

        [ProtoMember(48, IsRequired = true)]
        [DescriptionIgnore]
        public bool IsEffStackOnFirstActionAmongVpipedInBB;

        [Initial]
        [ProtoMember(49)]
        public Range Opportunities;

        /// <summary>
        /// The filter's name follows the heading only when OpportuniesFilterId is a valid filter id
        /// and IsOpportunityFilterIdSetManually is true.
        /// </summary>
        public string OpportunitiesDescription => Opportunities.GetDescription(
            $"{Properties.Poker.Opportunities}{(OpportuniesFilterId.IsValidEntityId<Filter>() ? " " + (IsOpportunityFilterIdSetManually ? OpportuniesFilterId.GetFilter().Name : null) : null)}", 2);

        /// <summary>
        /// Zero means no filter; GetFiltersToImport yields nothing for it.
        /// </summary>
        [Initial]
        [ProtoMember(50)]
        [DescriptionIgnore]
        public int OpportuniesFilterId;

        /// <summary>
        /// The heading picks "at least one" or "all" from IsIncludingFiltersOR, followed by one
        /// indented filter name per line; the resolved filters pass through NotNull before their
        /// names are read.
        /// </summary>
        public string FiltersToHitDescription =>
            $"\n{Properties.PopupHudEditor.ShowWhenPlayerHits} {(IsIncludingFiltersOR ? Properties.Common.AtLeastOne : Properties.Common.All)} {Properties.PopupHudEditor.OfTheFollowingFilters}\n" +
            FiltersToHit.GetFilters().NotNull().AggregateToStr(x => ConfigFilterDescription.I.Indent + x.Name, "\n");

        public string ExcludingFiltersDescription =>
            $"\n{Properties.PopupHudEditor.DontShowWhenPlayerHits} {(IsExcludingFiltersOR ? Properties.Common.AtLeastOne : Properties.Common.All)} {Properties.PopupHudEditor.OfTheFollowingFilters}\n" +
            ExcludingFilters.GetFilters().NotNull().AggregateToStr(x => ConfigFilterDescription.I.Indent + x.Name, "\n");

        [ProtoMember(52)]
        [Initial]
        public Range EffInitialStackAmongNextPlayersInBB;

        [ProtoMember(53)]
        [Initial]
        public Range EffInitialStackAmongNextPlayersInM;

        [ProtoMember(54)]
        [Initial]
        [DescriptionIgnore]
        public bool IsOpportunityFilterIdSetManually;

        /// <summary>
        /// Neither room list carries Initial or Dynamic, so neither reaches the field-based
        /// description; RoomsDescription covers them. Both stay null in a fresh instance, and
        /// IsDefault treats any non-null list as a change.
        /// </summary>
        [ProtoMember(55)]
        public List<Rooms> IncludingRooms;

        [ProtoMember(56)]
        public List<Rooms> ExcludingRooms;

        public string RoomsDescription
        {
            get
            {
                // Including rooms take priority. A list naming every room restricts nothing and is
                // skipped. Example: five rooms give the first three names joined by commas, then
                // "...".
                if (IncludingRooms?.Count > 0 && IncludingRooms.Count != RoomsHelper.RoomsCount)
                {
                    return $"{Properties.Poker.Rooms}: {IncludingRooms.Take(3).AggregateToStr(x => x.FullName(), ", ")}{(IncludingRooms.Count > 3 ? "..." : null)}";
                }

                // Excluding rooms are used only when the including list gave no text. The same
                // full-list rule applies, and the result is null when neither list restricts
                // anything.
                return ExcludingRooms?.Count > 0 && ExcludingRooms.Count != RoomsHelper.RoomsCount ? 
                    $"{Properties.Common.Not} {Properties.Poker.Rooms}: {ExcludingRooms.Take(3).AggregateToStr(x => x.FullName(), ", ")}{(ExcludingRooms.Count > 3 ? "..." : null)}" :
                    null;
            }
        }

        /// <summary>
        /// A mutable shared instance read by IsDefault and IsDefaultField; changing its fields
        /// would change what counts as default everywhere.
        /// </summary>
        public static DisplayOptions Default = new DisplayOptions();

        /// <summary>
        /// Options that restrict nothing: every street, every position, 2 to 10 players, all other
        /// ranges 0 to infinity, no filters; stacks on the first action counted in big blinds and
        /// the excluding filters joined by OR.
        /// </summary>
        public DisplayOptions()
        {
            const Positions allPositions = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1
                                           | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
            Position = allPositions;
            HerosPosition = allPositions;
            ShowOnPreflop = ShowOnFlop = ShowOnTurn = ShowOnRiver = true;
            IsExcludingFiltersOR = true;
            IsEffStackOnFirstActionInBB = true;
            IsEffStackOnFirstActionAmongVpipedInBB = true;
            FiltersToHit = new List<int>();
            ExcludingFilters = new List<int>();
            // Player counts default to 2 through 10 instead of ZeroToInf, so IsDefault compares
            // these two ranges with Default instead of using IsZeroToInf.
            InitialPlayersRange = new Range(2, 10);
            PlayersLeftRange = new Range(2, 10);
            BBRange = Range.ZeroToInf;
            Ante = Range.ZeroToInf;
            Chipsum = Range.ZeroToInf;
            HandsRange = Range.ZeroToInf;
            Opportunities = Range.ZeroToInf;
            InitialStacksizeInMRange = Range.ZeroToInf;
            InitialStacksizeInBBRange = Range.ZeroToInf;
            EffInitialStacksizeInMRange = Range.ZeroToInf;
            EffInitialStacksizeInBBRange = Range.ZeroToInf;
            HerosInitialStacksizeInMRange = Range.ZeroToInf;
            HerosInitialStacksizeInBBRange = Range.ZeroToInf;
            EffInitialStackVsHeroInM = Range.ZeroToInf;
            EffInitialStackVsHeroInBB = Range.ZeroToInf;
            EffInitialStackAmongNextPlayersInM = Range.ZeroToInf;
            EffInitialStackAmongNextPlayersInBB = Range.ZeroToInf;
            EffStackOnFirstActionRange = Range.ZeroToInf;
            EffStackOnFirstActionAmongVpipedRange = Range.ZeroToInf;
        }

        /// <summary>
        /// True when no restricting option differs from the constructor's values. The two OR joins,
        /// the stack unit flags, OpportuniesFilterId and IsOpportunityFilterIdSetManually are not
        /// checked, so changing only those still counts as default. Filter lists are judged by
        /// count alone, and room lists by being non-null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDefault() =>
            !(IsPlayerDidCallOpenRaise || IsPlayerDidOpenRaise || IsReg || IsFish || IsZoom || HideWhenPlayerFolded
              || ShowOnFlop != Default.ShowOnFlop || ShowOnPreflop != Default.ShowOnPreflop
              || ShowOnTurn != Default.ShowOnTurn || ShowOnRiver != Default.ShowOnRiver
              || !Ante.IsZeroToInf || !BBRange.IsZeroToInf || !Chipsum.IsZeroToInf
              || !EffInitialStackAmongNextPlayersInBB.IsZeroToInf || !EffInitialStackAmongNextPlayersInM.IsZeroToInf
              || !EffInitialStackVsHeroInBB.IsZeroToInf || !EffInitialStackVsHeroInM.IsZeroToInf
              || !HandsRange.IsZeroToInf || !HerosInitialStacksizeInBBRange.IsZeroToInf || !HerosInitialStacksizeInMRange.IsZeroToInf
              || !InitialPlayersRange.Equals(Default.InitialPlayersRange) || !Opportunities.IsZeroToInf
              || !InitialStacksizeInBBRange.IsZeroToInf || !InitialStacksizeInMRange.IsZeroToInf
              || !EffInitialStacksizeInBBRange.IsZeroToInf || !EffInitialStacksizeInMRange.IsZeroToInf
              || HerosPosition != (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB)
              || Position != (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB)
              || ExcludingFilters.Count != 0 || FiltersToHit.Count != 0
              || IsInPositionToHeroPreflop || IsNotPacific || IsOutOfPositionToHero || IsOutOfPositionToHeroPreflop
              || IsPacific || IsPlayerDid3bet || IsPlayerDidCall3bet || !PlayersLeftRange.Equals(Default.PlayersLeftRange)
              || !EffStackOnFirstActionRange.IsZeroToInf || !EffStackOnFirstActionAmongVpipedRange.IsZeroToInf || IsFish
              || IsHuOnFlop || IsIgnored || IsInPositionToHero || ExcludingRooms != null || IncludingRooms != null);

        /// <summary>
        /// Merges options into this instance and returns this. CopyNonDefaultValuesTo runs first;
        /// the checks after it then clear, on this instance, each flag that conflicts with one set
        /// in options, so a value already stored here cannot stand beside its opposite. Example:
        /// this has IsReg true and options has IsFish true, so afterwards IsReg is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DisplayOptions ReplaceOptions(DisplayOptions options)
        {
            options.CopyNonDefaultValuesTo(this);
            // if fish then normalize reg as well
            if (options.IsFish)
            {
                IsReg = false;
            }
            if (options.IsReg)
            {
                IsFish = false;
            }
            // Normalize opotions
            if (options.IsInPositionToHero)
            {
                IsOutOfPositionToHero = false;
            }
            if (options.IsOutOfPositionToHero)
            {
                IsInPositionToHero = false;
            }
            if (options.IsPacific)
            {
                IsNotPacific = false;
            }
            if (options.IsNotPacific)
            {
                IsPacific = false;
            }

            if (options.IsInPositionToHeroPreflop)
            {
                IsOutOfPositionToHeroPreflop = false;
            }
            if (options.IsOutOfPositionToHeroPreflop)
            {
                IsInPositionToHeroPreflop = false;
            }

            // The four action flags exclude one another; any one of them set in options clears the
            // other three here.
            if (options.IsPlayerDid3bet)
            {
                IsPlayerDidCall3bet = false;
                IsPlayerDidCallOpenRaise = false;
                IsPlayerDidOpenRaise = false;
            }
            if (options.IsPlayerDidCall3bet)
            {
                IsPlayerDid3bet = false;
                IsPlayerDidCallOpenRaise = false;
                IsPlayerDidOpenRaise = false;
            }
            if (options.IsPlayerDidCallOpenRaise)
            {
                IsPlayerDid3bet = false;
                IsPlayerDidOpenRaise = false;
                IsPlayerDidCall3bet = false;
            }
            if (options.IsPlayerDidOpenRaise)
            {
                IsPlayerDid3bet = false;
                IsPlayerDidCall3bet = false;
                IsPlayerDidCallOpenRaise = false;
            }

            // Room lists are copied with ToList so this instance does not share a list with
            // options. A null or empty list in options leaves the current rooms unchanged.
            if (options.IncludingRooms != null)
            {
                if (options.IncludingRooms.Count > 0)
                {
                    IncludingRooms = options.IncludingRooms.ToList();
                }
            }

            if (options.ExcludingRooms != null && options.ExcludingRooms.Count > 0)
            {
                ExcludingRooms = options.ExcludingRooms.ToList();
            }

            return this;
        }

        /// <summary>
        /// Any street value other than the four listed returns false, so the element is hidden
        /// there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ToShowOnStreet(Streets street)
        {
            switch (street)
            {
                case Streets.Preflop:
                    return ShowOnPreflop;
                case Streets.Flop:
                    return ShowOnFlop;
                case Streets.Turn:
                    return ShowOnTurn;
                case Streets.River:
                    return ShowOnRiver;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True when any of these is set: an action flag, filters to hit, heads-up on flop, a
        /// restricted first-action stack range, a players-left range other than 2 to 10, or hiding
        /// preflop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanMissOnStartButHitOnAction()
        {
            return
                IsPlayerDidOpenRaise || IsPlayerDidCallOpenRaise || FiltersToHit.Count > 0 || IsPlayerDid3bet ||
                IsPlayerDidCall3bet || IsHuOnFlop || ShowOnPreflop == false ||
                !EffStackOnFirstActionRange.IsZeroToInf || !EffStackOnFirstActionAmongVpipedRange.IsZeroToInf ||
                !PlayersLeftRange.IsFrom2To10;
        }

        /// <summary>
        /// Broader than CanMissOnStartButHitOnAction, because it also counts excluding filters,
        /// HideWhenPlayerFolded and hiding on flop, turn or river. Example: an instance that
        /// differs from the default only by ShowOnRiver false returns true here but false there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasDynamicOpitons() =>
            IsPlayerDidOpenRaise ||
            IsPlayerDidCallOpenRaise ||
            FiltersToHit.Count > 0 ||
            ExcludingFilters.Count > 0 ||
            IsPlayerDid3bet ||
            IsPlayerDidCall3bet ||
            HideWhenPlayerFolded ||
            IsHuOnFlop ||
            ShowOnPreflop == false ||
            ShowOnFlop == false ||
            ShowOnTurn == false ||
            ShowOnRiver == false ||
            !PlayersLeftRange.IsFrom2To10 ||
            !EffStackOnFirstActionRange.IsZeroToInf ||
            !EffStackOnFirstActionAmongVpipedRange.IsZeroToInf;

        /// <summary>
        /// Requires no filters to hit, no action flag, no heads-up-on-flop condition, showing
        /// preflop, and an unrestricted among-vpiped first-action range. EffStackOnFirstActionRange
        /// and PlayersLeftRange are not checked, so this is not the exact negation of
        /// CanMissOnStartButHitOnAction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanHitOnHandStart()
        {
            return FiltersToHit.Count == 0 && IsPlayerDid3bet == false && IsPlayerDidCall3bet == false &&
                IsPlayerDidOpenRaise == false && IsPlayerDidCallOpenRaise == false &&
                IsHuOnFlop == false && ShowOnPreflop && EffStackOnFirstActionAmongVpipedRange.IsZeroToInf;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool EqualsByReflection(DisplayOptions anotherOptions)
        {
            // Static members are left out, so the shared Default plays no part. The two OR joins
            // are ignored by name, so instances that differ only in how filters are combined
            // compare equal.
            var config = new ComparisonConfig { CompareStaticProperties = false, CompareStaticFields = false, MembersToIgnore = new List<string>
            {
                "IsIncludingFiltersOR",
                "IsExcludingFiltersOR"
            } };
            var logic = new CompareLogic(config);
            // CompareNetObjects walks the object graph, so lists and ranges are compared by
            // content instead of by reference.
            ComparisonResult result = logic.Compare(this, anotherOptions);
            return result.AreEqual;
        }

        public bool ShowOnAllStreets
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ShowOnPreflop && ShowOnFlop && ShowOnTurn && ShowOnRiver;
            }
        }

        /// <summary>
        /// Puts a line break after every inline that is not itself a LineBreak, then removes the
        /// final inline, which is either that trailing break or a closing LineBreak. Example: Run
        /// A, Run B, LineBreak, Run C become A, break, B, break, LineBreak, C, so the explicit
        /// break leaves a blank line between the sections.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextBlock GetDescriptionView()
        {
            var tb = new TextBlock();
            GetDescriptionInlines().ForEach(x =>
            {
                tb.Inlines.Add(x);
                if (x is LineBreak) return;
                tb.Inlines.Add(new LineBreak());
            });
            tb.Inlines.Remove(tb.Inlines.LastInline);
            return tb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Inline> GetDescriptionInlines()
        {
            // Built as a list rather than yielded: an iterator would be a nested class implementing
            // IEnumerable<Inline>, and loading it (protobuf reads this contract's members, nested
            // classes included) needs WPF even where only the options are stored.
            var inlines = new List<Inline>();
            var config = ConfigFilterDescription.I;
            bool isFirstVisible = false;

            // Collected once into a list because both stroke methods receive it and
            // GetFieldDescription searches it for every field.
            var customDescriptions = GetCustomDescriptions().ToList();
            // The initial header is added once, just before the first initial line. If no
            // initial field differs from the default, neither the header nor the separating break
            // is produced.
            foreach (string stroke in GetInitialDescriptionStrokes(customDescriptions))
            {
                if (isFirstVisible == false)
                {
                    inlines.Add(new Run(Properties.Common.Initial.ToUpper()).WithFontOptions(config.Header1));
                }
                isFirstVisible = true;
                inlines.Add(new Run(stroke).WithFontOptions(config.DisplayOptionsFont));
            }

            if (isFirstVisible)
            {
                inlines.Add(new LineBreak());
            }

            // When every street is shown and no dynamic field differs from Default, the DYNAMIC
            // header is skipped and the result holds only the initial part, possibly nothing. The
            // dynamic strokes are lazy, so their reflection runs again in the loop below.
            if (ShowOnAllStreets && !GetDynamicDecriptionStrokes(customDescriptions).Any())
            {
                return inlines;
            }

            inlines.Add(new Run(Properties.Common.Dynamic.ToUpper()).WithFontOptions(config.Header1));

            if (!ShowOnAllStreets)
            {
                // The street flags are DescriptionIgnore, so they appear only through this line,
                // ahead of the other dynamic lines.
                inlines.Add(new Run(GetStreetsOptionsDecstiption()).WithFontOptions(config.DisplayOptionsFont));
            }

            foreach (string stroke in GetDynamicDecriptionStrokes(customDescriptions))
            {
                inlines.Add(new Run(stroke).WithFontOptions(config.DisplayOptionsFont));
            }

            return inlines;
        }

        /// <summary>
        /// Null when every street is shown. Otherwise each shown street adds " Name," and
        /// CutLastChar removes the trailing comma; for example, preflop and river give the ShowOn
        /// text followed by " Preflop, River".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetStreetsOptionsDecstiption()
        {
            if (ShowOnAllStreets)
                return null;
            string res = Properties.PopupHudEditor.ShowOn;
            if (ShowOnPreflop)
                res += " Preflop,";
            if (ShowOnFlop)
                res += " Flop,";
            if (ShowOnTurn)
                res += " Turn,";
            if (ShowOnRiver)
                res += " River,";
            return res.CutLastChar();
        }

        /// <summary>
        /// Compares this instance's field with the same field on Default. Non-list values use
        /// object.Equals, so a Range matches only if Range's Equals says so. Lists are compared by
        /// count only: FiltersToHit [4] against the empty default is a change, but two lists of
        /// equal length are not told apart. With a null default, an empty list still counts as
        /// default.
        /// </summary>
        private bool IsDefaultField(FieldInfo field)
        {
            var value = field.GetValue(this);
            if (!(value is IList))
            {
                return Equals(value, field.GetValue(Default));
            }
            var defaultValue = field.GetValue(Default);
            return defaultValue != null
                ? defaultValue.Cast<IList>().Count == value.Cast<IList>().Count
                : value.Cast<IList>().Count == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<string> GetInitialDescriptionStrokes(List<PropertyInfo> customDescriptions)
        {
            // Lazy: the fields, their values and Default are read only when the sequence is
            // enumerated. Field order is whatever reflection returns.
            return GetInitialFields().Where(x => !IsDefaultField(x)).Select(x => GetFieldDescription(x, customDescriptions));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<string> GetDynamicDecriptionStrokes(List<PropertyInfo> customDescriptions)
        {
            return GetDynamicFields().Where(x => !IsDefaultField(x)).Select(x => GetFieldDescription(x, customDescriptions));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetFieldDescription(FieldInfo fieldInfo, List<PropertyInfo> customDescriptions)
        {
            // A property named after the field plus "Description" wins; for example, Opportunities
            // uses OpportunitiesDescription and Position uses PositionDescription.
            var customDescriptionProperty = customDescriptions.FirstOrDefault(x => x.Name == fieldInfo.Name + "Description");
            if (customDescriptionProperty != null)
                return (string)customDescriptionProperty.GetValue(this);

            if (fieldInfo.FieldType == typeof(Range))
            {
                // The range text is built from the field name and the Properties.DisplayOptions
                // resources.
                return ((Range)fieldInfo.GetValue(this)).GetRangeDescription(fieldInfo.Name, typeof(Properties.DisplayOptions));
            }
            if (fieldInfo.FieldType == typeof(bool))
            {
                // A bool gets the Not prefix when false, then the resource string named exactly
                // after the field. If no such resource property exists, GetProperty returns null
                // and the call throws.
                return $"{((bool)fieldInfo.GetValue(this) ? null : Properties.Common.Not)}{(string)typeof(Properties.DisplayOptions).GetProperty(fieldInfo.Name).GetValue(null, null)}";
            }

            // Any other field type without a custom description property ends here, so a new
            // Initial or Dynamic field of another type needs a …Description property or
            // DescriptionIgnore.
            throw new InvalidOperationException($"No description for field in display options \"{fieldInfo.Name}\"");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<FieldInfo> GetInitialFields()
        {
            // Fields are found by attribute, so tagging a new field Initial adds it to the INITIAL
            // section with no further code.
            return typeof(DisplayOptions).GetFieldsWithAttribute<InitialAttribute>().Where(x => !x.HasCustomAttribute<DescriptionIgnoreAttribute>());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<FieldInfo> GetDynamicFields()
        {
            return typeof(DisplayOptions).GetFieldsWithAttribute<DynamicAttribute>().Where(x => !x.HasCustomAttribute<DescriptionIgnoreAttribute>());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<PropertyInfo> GetAllProperties()
        {
            return typeof(DisplayOptions).GetProperties().ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<PropertyInfo> GetCustomDescriptions()
        {
            // Every public property ending in Description is a candidate, including
            // RoomsDescription, which matches no field name and is therefore never picked by
            // GetFieldDescription.
            return typeof(DisplayOptions).GetProperties().Where(x => x.Name.EndsWith("Description"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetDisplayFiltersIds()
        {
            // Union removes duplicates and keeps first-seen order: FiltersToHit [3,5] and
            // ExcludingFilters [5,7] give 3, 5, 7.
            foreach (int filterId in FiltersToHit.Union(ExcludingFilters))
                yield return filterId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetFiltersToImport(bool includeAssignedPopups = true)
        {
            // Zero stands for no filter, so the sequence is empty; otherwise it holds the single
            // opportunities filter id.
            if (OpportuniesFilterId == 0)
                yield break;
            yield return OpportuniesFilterId;
        }
    }
}
