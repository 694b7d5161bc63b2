/*
 * Names the settings that filters, bet-sizing options and popups are keyed by. It also declares
 * two interfaces: one for objects that can be tied to a popup id, and one that returns HUD and
 * popup profiles for a game type. The enums carry no logic; their meaning lies in the code that
 * reads them. ActionParameters and HandOptionParameters mostly describe a range through a Left
 * member and the Right member declared just after it. Apart from two aliases, every member is
 * numbered by its position, so where a member sits fixes its value.
 */
namespace ZenreVex.Model
{
    /// <summary>
    /// As a struct it gets default value equality over both fields, so two keys built from Raise
    /// and Postflop are equal and hash alike; default(BetSizingOptionKey) holds Fold and Preflop,
    /// the zero members of the two enums.
    /// </summary>
    public struct BetSizingOptionKey
    {
        public Poker.ActionTypes ActionType;

        public Poker.HandStage HandStage;
    }

    /// <summary>
    /// TopLeft is 0 and so the default placement.
    /// </summary>
    public enum PopupTabsPlacement
    {
        TopLeft,
        LeftTop,
        BottomLeft
    }

    /// <summary>
    /// Numbered by position from 0, e.g. IsFirstNonFoldActionOnStreet is 0 and AmountInBBLeft is 5,
    /// so inserting a member renumbers every one below it, while appending after the last member
    /// keeps the others unchanged.
    /// </summary>
    public enum ActionParameters
    {
        IsFirstNonFoldActionOnStreet,
        IsLastNonFoldActionOnStreet,
        IsInPositionToEveryone,
        IsFirstPlayersActionOnStreet,
        IsLastPlayersActionOnStreet,
        AmountInBBLeft,
        AmountInBBRight,
        AmountToPotLeft,
        AmountToPotRight,
        AmountToInitialPotLeft,
        AmountToInitialPotRight,
        AmountInMLeft,
        AmountInMRight,
        AmountToPrevActionLeft,
        AmountToPrevActionRight,
        IsHeroByNickname,
        PotBeforeActionLeft,
        PotBeforeActionRight,
        StacksizeToInitPotLeft,
        StacksizeToInitPotRight,
        StacksizeInBBLeft,
        StacksizeInBBRight,
        StacksizeInMLeft,
        StacksizeInMRight,
        EffStacksizeInBBLeft,
        EffStacksizeInBBRight,
        EffStacksizeInMLeft,
        EffStacksizeInMRight,
        EffStacksizeToInitPotLeft,
        EffStacksizeToInitPotRight,
        EffStacksizeToPrevActionLeft,
        EffStacksizeToPrevActionRight,
        EffStacksizeToPotLeft,
        EffStacksizeToPotRight,

        OnlyAllin, //Только олл-ин
        ExcludeAllin,
        IsReg,
        IsFish,
        IsFishOrAtLeast2RegsLeft,
        EffStacksizeAmongVpipedInBBLeft,
        EffStacksizeAmongVpipedInBBRight,
        EffStacksizeAmongVpipedInMLeft,
        EffStacksizeAmongVpipedInMRight,
        ExcludeRegVsFish,
        IsRaisePossible, //Возможен рейз
        IsHeroLeftInHand,

        IsNotHeroByNickname,
        PossibleCallRangeInBBLeft,
        PossibleCallRangeInBBRight,
        PossibleRaiseRangeInBBLeft,
        PossibleRaiseRangeInBBRight,
        PossibleBetAmountInBBLeft,
        PossibleCallRangeInMLeft,
        PossibleCallRangeInMRight,
        PossibleRaiseRangeInMLeft,
        PossibleRaiseRangeInMRight,
        PossibleBetAmountInMLeft,
        PossibleCallRangeToPotLeft,
        PossibleCallRangeToPotRight,
        PossibleRaiseRangeToPotLeft,
        PossibleRaiseRangeToPotRight,
        PossibleBetAmountToPotLeft,
        PossibleCallRangeToInitialPotLeft,
        PossibleCallRangeToInitialPotRight,
        PossibleRaiseRangeToInitialPotLeft,
        PossibleRaiseRangeToInitialPotRight,
        PossibleBetAmountToInitialPotLeft,
        PossibleCallRangeToPrevActionLeft,
        PossibleCallRangeToPrevActionRight,
        PossibleRaiseRangeToPrevActionLeft,
        PossibleRaiseRangeToPrevActionRight,
        PossibleBetAmountToPrevActionLeft,

        IsCallAllinPossible, //Возможен колл олл-ин
        IsCallNotAllinPossible, //Возможен колл не олл-ин
        IsRaiseNotAllinPossible, //Возможен рейз не олл-ин
        IsOutOfPositionToEveryone,
        BetSizeToEffStackLeft,
        BetSizeToEffStackRight,

        /// <summary>
        /// Bounds of the player's effective stack at his first action (PlayerInHand
        /// EffStackOnFirstAction / EffStackAmongVpipedOnFirstAction), in chips or in BB; the
        /// names without "Right" are the left bounds.
        /// </summary>
        EffStackOnFirstAction,
        EffStackOnFirstActionRight,
        EffStackBbOnFirstAction,
        EffStackBbOnFirstActionRight,
        EffStackOnFirstActionAmongVpiped,
        EffStackOnFirstActionAmongVpipedRight,
        EffStackBbOnFirstActionAmongVpiped,
        EffStackBbOnFirstActionAmongVpipedRight
    }

    /// <summary>
    /// Or is 0, so a zero-initialised operator reads as Or.
    /// </summary>
    public enum HandStrengthOperators
    {
        Or,
        And,
        Not,
        AndNot,
        OrNot
    }

    public enum HandOptionParameters
    {
        BBLeft,
        BBRight,
        HeroOnBb,
        HeroOnSB,
        HeroOnSBOrBB,
        ChipsumLeft,
        ChipsumRight,
        PlayersInHandLeft,
        PlayersInHandRight,
        IsZoom,
        AnteLeft,
        AnteRight,
        FishOnBB,
        FishOnSB,
        FishOnSBorBB,
        RegsOnBlinds,
        SomebodyPostedBlindsOutOfQueue,
        PlayersPosition,
        /// <summary>
        /// BBHiddenRight is 18 and BuyInHiddenRight is 19 by position; because MaxBb and MaxBuyIn
        /// are written as these names rather than as numbers, each pair stays equal even if members
        /// are inserted above.
        /// </summary>
        BBHiddenRight,
        BuyInHiddenRight,

        /// <summary>
        /// The names the pack locker writes its limits under: a pack's maximum big blind and
        /// buy-in are the hidden right bounds above (same values), kept out of the editor.
        /// </summary>
        MaxBb = BBHiddenRight,
        MaxBuyIn = BuyInHiddenRight
    }

    /// <summary>
    /// AssignedPopupId and IsPopupAssigned are separate properties and nothing in the interface
    /// ties one to the other, so an implementer has to keep both set.
    /// </summary>
    public interface IPopupAssignable
    {
        int AssignedPopupId { get; set; }
        bool IsPopupAssigned { get; set; }
    }

    public interface IProfileForGametypeProvider
    {
        HudProfile GetHudProfile(Poker.GameType hand);
        PopupProfile GetPopupProfile(Poker.GameType hand);
    }
}
