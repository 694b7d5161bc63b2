using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One betting action of a hand (blinds and antes are not actions). Amount is what the action
    /// puts in; for a raise it is the total the player raises to. Hand.Process fills the rest:
    /// stacks, pot, effective sizes and what was possible at that moment.
    /// </summary>
    public class ActionInHand
    {
        public ActionParsedData ParsedData { get; set; }
        public string Nickname { get; set; }
        public ActionTypes Type { get; set; }
        public double Amount { get; set; }
        public Streets Street { get; set; }
        public Positions Position { get; set; }
        public int IndexOnStreet { get; set; }
        public string ShortAbbr { get; set; }

        /// <summary>
        /// The short codes of every preflop action before this one.
        /// </summary>
        public string PreviousActionStamp { get; set; }

        #region Who
        public bool IsHero { get; set; }
        public bool IsHeroLeftInHand { get; set; }
        public bool IsHeroByConfigLeftInHand { get; set; }
        public bool IsReg { get; set; }
        public bool IsFish { get; set; }
        public bool IsFishOrAtLeast2RegsLeft { get; set; }
        public bool IsRegVsFishAction { get; set; }
        public bool DoesOnlyUserLeftAsOpponent { get; set; }
        public byte PlayersLeftInHand { get; set; }
        public List<string> VillainsLeftInHand { get; set; }
        public bool IsInPositionToPlayersLeft { get; set; }
        public bool IsOutOfPositionToPlayersLeft { get; set; }
        #endregion

        #region Pot and stacks
        public double InitialPotOnStreet { get; set; }
        public double PotBeforeAction { get; set; }
        public double InvestmentInHand { get; set; }
        public double Stacksize { get; set; }
        public double StacksizeInBB { get; set; }
        public double StacksizeInM { get; set; }
        public double StacksizeToInitialPot { get; set; }
        public double EffStacksize { get; set; }
        public double EffStacksizeInBB { get; set; }
        public double EffStacksizeInM { get; set; }
        public double EffStacksizeToInitPot { get; set; }
        public double EffStacksizeToPot { get; set; }
        public double EffStacksizeToPrevAction { get; set; }
        public double EffStacksizeAmongVpiped { get; set; }
        public double EffStacksizeAmongVpipedInBB { get; set; }
        public double EffStacksizeAmongVpipedInM { get; set; }
        #endregion

        #region Sizes
        /// <summary>
        /// Amount cut to the effective stack.
        /// </summary>
        public double AmountEff { get; set; }
        public double AmountEffInBB { get; set; }
        public double AmountEffInM { get; set; }
        public double AmountToPot { get; set; }
        public double AmountToInitialPot { get; set; }
        public double AmountToPrevAction { get; set; }
        public double AmountToEffectiveStack { get; set; }
        public double AmountToCall { get; set; }

        /// <summary>
        /// What the player already had in front of him on the street.
        /// </summary>
        public double BetAmountEff { get; set; }
        #endregion

        #region Possibilities
        public bool IsRaisePossible { get; set; }
        public bool IsRaiseNotAllinPossible { get; set; }
        public bool IsCallAllinPossible { get; set; }
        public bool IsCallNotAllinPossible { get; set; }
        public Range PossibleRaiseAmountRange { get; set; } = new Range();
        public Range PossibleBetAmountRange { get; set; } = new Range();
        public bool IsAllin { get; set; }
        public bool IsAlmostAllin { get; set; }
        #endregion

        #region Sequence
        public bool IsFirstPlayersActionOnStreet { get; set; }
        public bool IsLastPlayersActionOnStreet { get; set; }
        public bool IsLastNotFoldActionOnStreet { get; set; }
        public bool IsNotFirstIn { get; set; }
        public bool NotFoldHappedBefore { get; set; }
        public ActionInHand PreviousNonFoldAction { get; set; }
        public ActionInHand NextPlayersAction { get; set; }
        public ActionInHand NextVpipedVillainsAction { get; set; }
        public PlayerInHand NextPlayerToAct { get; set; }
        #endregion

        /// <summary>
        /// An action of unknown type (an all-in the text does not classify) starts as Fold until
        /// Hand.Process classifies it.
        /// </summary>
        public static ActionInHand FromParsedData(ActionParsedData data)
        {
            return new ActionInHand
            {
                ParsedData = data,
                Nickname = data.Nickname,
                Type = data.Type ?? ActionTypes.Fold,
                Amount = data.Amount,
                Street = data.Street
            };
        }

        public override string ToString() => $"{Nickname} {Type} {Amount}";
    }
}
