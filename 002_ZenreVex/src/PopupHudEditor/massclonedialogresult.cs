/*
 * Holds the options chosen in the mass clone dialog and turns each source filter name into the
 * name of its clone. In custom-filter mode the name is rebuilt from a prefix, an optional
 * substring replacement and a suffix. In parameter mode a description of each non-default
 * restriction is appended to the original name. The view model fills these fields in GetModel and
 * loads them from here in SetModel.
 */
using System;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
    public class MassCloneDialogResult
    {
        public bool CloneByParameters; // if false CloneByCustomFilter should be true
        public Positions PlayerPosition;
        public Positions VillainPosition;
        public Common.Range EffStackOnFirstActionRange;
        public bool IsEffStackAmongVpiped;
        public Common.Range PlayersCount;
        public bool IsStacksizeInBB;
        public bool ApplyDisplayConditions;

        public bool CloneByCustomFilter;
        public Model.Filter CustomFilter;

        public string Suffix;
        public string Prefix;
        public string SubstringToReplace;
        public string ReplaceStringValue;
        public bool OverwriteExistingFiltersWithSameName;

        /// <summary>
        /// Starts restricting nothing: any stack (0 to infinity) and 2 to 10 players.
        /// </summary>
        public MassCloneDialogResult()
        {
            EffStackOnFirstActionRange = Common.Range.ZeroToInf;
            PlayersCount = new Common.Range(2, 10);
        }

        public bool AddPrefix
        {
            // Whitespace-only text counts as no prefix, both here and in the view model's
            // validation.
            get { return !string.IsNullOrWhiteSpace(Prefix); }
        }

        public bool AddSuffix
        {
            get { return !string.IsNullOrWhiteSpace(Suffix); }
        }

        public bool ReplaceString
        {
            // Needs both parts non-blank, so a substring cannot be replaced by an empty or blank
            // value.
            get { return !string.IsNullOrWhiteSpace(SubstringToReplace) && !string.IsNullOrWhiteSpace(ReplaceStringValue); }
        }

        public string GetNewFilterName(string name)
        {
            // Custom-filter mode is tested first, so it wins when both mode flags are true.
            if (CloneByCustomFilter)
            {
                if (AddPrefix || AddSuffix || ReplaceString)
                {
                    // Null arguments format as empty text. Example: Prefix "3b ",
                    // SubstringToReplace "BTN", ReplaceStringValue "CO", no suffix, name "BTN
                    // open" gives "3b CO open".
                    return string.Format("{0}{1}{2}",
                        AddPrefix ? Prefix : null,
                        ReplaceString ? name.Replace(SubstringToReplace, ReplaceStringValue) : name,
                        AddSuffix ? Suffix : null);
                }
                else
                {
                    // Reached when no naming rule is set, the same case the view model reports as
                    // WrongNamingRules.
                    throw new InvalidOperationException("Trying to get NewNameFunc when MassCloneDialogViewModel has validation errors");
                }
            }
            else if (CloneByParameters)
            {
                // Starts as null; string concatenation treats null as empty, so with no
                // restrictions the clone keeps the original name.
                string newFilterNameAddPart = null;

                // A position is named only when it is neither None nor exactly the union of all
                // ten positions, both of which mean no restriction.
                if (PlayerPosition != Positions.None && PlayerPosition != (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB))
                {
                    newFilterNameAddPart += " " + PlayerPosition.ToStringRepresentation();
                }

                if (VillainPosition != Positions.None && VillainPosition != (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB))
                {
                    newFilterNameAddPart += " vs " + VillainPosition.ToStringRepresentation();
                }
                if (!EffStackOnFirstActionRange.IsZeroToInf)
                {
                    // The unit follows IsStacksizeInBB: big blinds when true, otherwise M.
                    newFilterNameAddPart += ", stack " + EffStackOnFirstActionRange.ToStringRounded() + (IsStacksizeInBB ? "bb" : "M");
                }
                // The player count is named only when it differs from the default 2 to 10 set in
                // the constructor.
                if (!PlayersCount.IsFrom2To10)
                {
                    newFilterNameAddPart += ", players " + PlayersCount.ToStringRounded();
                }

                return name + newFilterNameAddPart;
            }
            else
            {
                throw new InvalidOperationException(
                    string.Format("Mass clone dialog result both {0} and {1} are false",
                        nameof(CloneByParameters),
                        nameof(CloneByCustomFilter)));
            }
        }
    }
}
