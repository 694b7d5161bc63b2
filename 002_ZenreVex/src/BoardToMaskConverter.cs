/*
 * Turns a Board into bit-flag masks, one static method per street (FlopBoard, TurnBoard,
 * RiverBoard). Each method ORs in a rank-bucket flag per card plus flags for pairing shape, suit
 * pattern and connectedness, all read from the board's predicates. The methods share no state and
 * can be called in any order. Each returns 0 when the board has no cards on that street. Ranks 8
 * through 14 each get their own bucket, and any lower rank falls into the 72 bucket.
 */
using System.Linq;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex
{
	public class BoardToMaskConverter
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static FlopBoard GetFlopMask(Board board)
		{
			// The mask starts at zero, and every later step only ORs bits in, so the flags from
			// each section add up.
			FlopBoard returnValueMask = 0;
			int gap1 = 0, gap2 = 0;
			int pairRank1 = 0, pairRank2 = 0;
			// Returning 0 here comes before FlopHighCard is read, so an empty flop never reaches
			// the rank switches.
			if (board.IsEmptyOnStreet(Streets.Flop))
				return 0;
			// Rank 14 maps to the A bucket down to 8. Anything else, for example a rank of 5,
			// lands in HighCard72.
			switch (board.FlopHighCard.Rank)
			{
				case 14:
					returnValueMask |= FlopBoard.HighCardA;
					break;
				case 13:
					returnValueMask |= FlopBoard.HighCardK;
					break;
				case 12:
					returnValueMask |= FlopBoard.HighCardQ;
					break;
				case 11:
					returnValueMask |= FlopBoard.HighCardJ;
					break;
				case 10:
					returnValueMask |= FlopBoard.HighCardT;
					break;
				case 9:
					returnValueMask |= FlopBoard.HighCard9;
					break;
				case 8:
					returnValueMask |= FlopBoard.HighCard8;
					break;
				default:
					returnValueMask |= FlopBoard.HighCard72;
					break;
			}
			// The second and third cards are null-checked, so a flop with only some cards still
			// gets its high-card flag.
			if (board.FlopSecondCard != null)
			{
				switch (board.FlopSecondCard.Rank)
				{
					case 13:
						returnValueMask |= FlopBoard.SecondCardK;
						break;
					case 12:
						returnValueMask |= FlopBoard.SecondCardQ;
						break;
					case 11:
						returnValueMask |= FlopBoard.SecondCardJ;
						break;
					case 10:
						returnValueMask |= FlopBoard.SecondCardT;
						break;
					case 9:
						returnValueMask |= FlopBoard.SecondCard9;
						break;
					case 8:
						returnValueMask |= FlopBoard.SecondCard8;
						break;
					default:
						returnValueMask |= FlopBoard.SecondCard72;
						break;
				}
			}
			if (board.FlopThirdCard != null)
			{
				switch (board.FlopThirdCard.Rank)
				{
					case 12:
						returnValueMask |= FlopBoard.ThirdCardQ;
						break;
					case 11:
						returnValueMask |= FlopBoard.ThirdCardJ;
						break;
					case 10:
						returnValueMask |= FlopBoard.ThirdCardT;
						break;
					case 9:
						returnValueMask |= FlopBoard.ThirdCard9;
						break;
					case 8:
						returnValueMask |= FlopBoard.ThirdCard8;
						break;
					default:
						returnValueMask |= FlopBoard.ThirdCard72;
						break;
				}
			}
			// The else-if makes these flags mutually exclusive: ThreeOnBoard,
			// BoardPairedBelowThirdCard or BoardPairedAboveThirdCard, or none when the flop is
			// unpaired.
			if (board.IsFlopXXX)
				returnValueMask |= FlopBoard.ThreeOnBoard;
			else if (board.IsFlopPaired(out pairRank1, out pairRank2))
			{
				// The two ranks come from IsFlopPaired's out parameters. With pairRank1 = 5 and
				// pairRank2 = 9, the Below flag is set; equal or larger pairRank1 sets the Above
				// flag.
				if (pairRank1 < pairRank2)
					returnValueMask |= FlopBoard.BoardPairedBelowThirdCard;
				else
					returnValueMask |= FlopBoard.BoardPairedAboveThirdCard;
			}
			// The chain ends in an unconditional else, so exactly one suit flag is always set.
			if (board.IsFlop3f)
				returnValueMask |= FlopBoard.AllThreeCardsOfOneSuit;
			else if (board.IsFlop2f)
				returnValueMask |= FlopBoard.ExactlyTwoCardsOfOneSuit;
			else
				returnValueMask |= FlopBoard.AllThreeCardsOfDifferrentSuit;
			gap1 = board.GapFlop1;
			gap2 = board.GapFlop2;
			// When both gaps are zero, no connectedness flag is added. A board with gap1 = 0 and
			// gap2 = 1 still passes this check and gets AnyTwoCardsAreConnected.
			if (gap1 == 0 && gap2 == 0)
				return returnValueMask;
			// The in-a-row flags are exclusive of each other, but not of the two flags below. For
			// example, gap1 = 1 and gap2 = 2 sets CardsAreInARow1Gap, AnyTwoCardsAreConnected and
			// TwoCardsAreGapped together. (1,3), (3,1) and (2,2) give CardsAreInARow2Gap.
			if (gap1 == 1 && gap2 == 1)
				returnValueMask |= FlopBoard.AllThreeCardsInARow;
			else if ((gap1 == 1 && gap2 == 2) || (gap1 == 2 && gap2 == 1))
				returnValueMask |= FlopBoard.CardsAreInARow1Gap;
			if ((gap1 == 1 && gap2 == 3) || (gap1 == 3 && gap2 == 1) || (gap1 == 2 && gap2 == 2))
				returnValueMask |= FlopBoard.CardsAreInARow2Gap;
			if (gap1 == 1 || gap2 == 1)
				returnValueMask |= FlopBoard.AnyTwoCardsAreConnected;
			if (gap1 == 2 || gap2 == 2)
				returnValueMask |= FlopBoard.TwoCardsAreGapped;
			return returnValueMask;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static TurnBoard GetTurnMask(Board board)
		{
			TurnBoard returnValueMask = 0;
			int tempRank;
			// An empty turn returns 0 before TurnCard and TurnHighCard are dereferenced.
			if (board.IsEmptyOnStreet(Streets.Turn))
				return 0;
			// At most one pairing-shape flag is set. If none of the four predicates holds, the
			// mask carries no shape bit.
			if (board.IsTurnXXYZ)
			{
				returnValueMask |= TurnBoard.xxyz;
			}
			else if (board.IsTurnXXYY)
			{
				returnValueMask |= TurnBoard.xxyy;
			}
			else if (board.IsTurnXXXY)
			{
				returnValueMask |= TurnBoard.xxxy;
			}
			else if (board.IsTurnXXXX)
			{
				returnValueMask |= TurnBoard.xxxx;
			}
			// TurnCard uses the same rank buckets as the flop's high card, with 8 as the lowest
			// named bucket.
			tempRank = board.TurnCard.Rank;
			if (tempRank == 14)
			{
				returnValueMask |= TurnBoard.TurnCardA;
			}
			else if (tempRank == 13)
			{
				returnValueMask |= TurnBoard.TurnCardK;
			}
			else if (tempRank == 12)
			{
				returnValueMask |= TurnBoard.TurnCardQ;
			}
			else if (tempRank == 11)
			{
				returnValueMask |= TurnBoard.TurnCardJ;
			}
			else if (tempRank == 10)
			{
				returnValueMask |= TurnBoard.TurnCardT;
			}
			else if (tempRank == 9)
			{
				returnValueMask |= TurnBoard.TurnCard9;
			}
			else if (tempRank == 8)
			{
				returnValueMask |= TurnBoard.TurnCard8;
			}
			else
			{
				returnValueMask |= TurnBoard.TurnCard72;
			}
			if (board.IsTurnOverCard)
			{
				returnValueMask |= TurnBoard.TurnIsAnOverCard;
			}
			// The board's high card after the turn is bucketed separately from the turn card
			// itself, so both sets of bits can appear.
			tempRank = board.TurnHighCard.Rank;
			if (tempRank == 14)
			{
				returnValueMask |= TurnBoard.HighCardA;
			}
			else if (tempRank == 13)
			{
				returnValueMask |= TurnBoard.HighCardK;
			}
			else if (tempRank == 12)
			{
				returnValueMask |= TurnBoard.HighCardQ;
			}
			else if (tempRank == 11)
			{
				returnValueMask |= TurnBoard.HighCardJ;
			}
			else if (tempRank == 10)
			{
				returnValueMask |= TurnBoard.HighCardT;
			}
			else if (tempRank == 9)
			{
				returnValueMask |= TurnBoard.HighCard9;
			}
			else if (tempRank == 8)
			{
				returnValueMask |= TurnBoard.HighCard8;
			}
			else
			{
				returnValueMask |= TurnBoard.HighCard72;
			}
			// Only the second card is guarded against null here; its bucket ladder starts at K.
			if (board.TurnSecondCard != null)
			{
				tempRank = board.TurnSecondCard.Rank;
				if (tempRank == 13)
				{
					returnValueMask |= TurnBoard.SecondCardK;
				}
				else if (tempRank == 12)
				{
					returnValueMask |= TurnBoard.SecondCardQ;
				}
				else if (tempRank == 11)
				{
					returnValueMask |= TurnBoard.SecondCardJ;
				}
				else if (tempRank == 10)
				{
					returnValueMask |= TurnBoard.SecondCardT;
				}
				else if (tempRank == 9)
				{
					returnValueMask |= TurnBoard.SecondCard9;
				}
				else if (tempRank == 8)
				{
					returnValueMask |= TurnBoard.SecondCard8;
				}
				else
				{
					returnValueMask |= TurnBoard.SecondCard72;
				}
			}
			// At most one suit flag is set. TurnIsTheThirdCardOfSuit needs both a two-suited flop
			// and a three-suited turn board. If no branch matches, no suit bit is added.
			if (board.IsTurnBoard4f)
				returnValueMask |= TurnBoard.AllFourCardsOfOneSuit;
			else if (board.IsFlop2f && board.IsTurnBoard3f)
				returnValueMask |= TurnBoard.TurnIsTheThirdCardOfSuit;
			else if (board.IsTurnBoardRainbow)
				returnValueMask |= TurnBoard.FourDifferentSuitOnBoard;
			if (board.IsTurnBoard4s)
				returnValueMask |= TurnBoard.AllFourCardsInRow;
			// && binds tighter than ||, so this reads as (MinNonZeroGapTurn is 1 or 2) OR (every
			// rank is in {14, 5, 4, 3, 2} AND the rank list passes IsDistinct). For example,
			// A-2-3-5 sets the flag through the second clause, whatever the gap value is.
			if (board.MinNonZeroGapTurn != 0 && board.MinNonZeroGapTurn <= 2 || board.TurnBoardCards.All(x => x.Rank == 14 || x.Rank == 5 || x.Rank == 4 || x.Rank == 3 || x.Rank == 2) && board.TurnBoardCards.Select(x => x.Rank).ToList().IsDistinct())
				returnValueMask |= TurnBoard.AtLeast2CardsWith1Gap;
			if (board.IsTurnBoardInARowWith1Gap)
				returnValueMask |= TurnBoard.AllFourCardsInRowWithGap;
			return returnValueMask;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static RiverBoard GetRiverMask(Board board)
		{
			RiverBoard returnValueMask = 0;
			int tempRank;
			// An empty river returns 0 before RiverCard, RiverHighCard and RiverSecondCard are
			// read.
			if (board.IsEmptyOnStreet(Streets.River))
				return 0;
			// As on the turn, the pairing shapes are tried in order and at most one is recorded.
			if (board.IsRiverXXYYZ)
			{
				returnValueMask |= RiverBoard.xxyyz;
			}
			else if (board.IsRiverXXXYZ)
			{
				returnValueMask |= RiverBoard.xxxyz;
			}
			else if (board.IsRiverXXXYY)
			{
				returnValueMask |= RiverBoard.xxxyy;
			}
			else if (board.IsRiverXXXXY)
			{
				returnValueMask |= RiverBoard.xxxxy;
			}
			// RiverIsOvercard is independent of the rank buckets that follow, so it combines with
			// any of them.
			if (board.IsRiverOvercard)
				returnValueMask |= RiverBoard.RiverIsOvercard;
			tempRank = board.RiverCard.Rank;
			if (tempRank == 14)
			{
				returnValueMask |= RiverBoard.RiverCardA;
			}
			else if (tempRank == 13)
			{
				returnValueMask |= RiverBoard.RiverCardK;
			}
			else if (tempRank == 12)
			{
				returnValueMask |= RiverBoard.RiverCardQ;
			}
			else if (tempRank == 11)
			{
				returnValueMask |= RiverBoard.RiverCardJ;
			}
			else if (tempRank == 10)
			{
				returnValueMask |= RiverBoard.RiverCardT;
			}
			else if (tempRank == 9)
			{
				returnValueMask |= RiverBoard.RiverCard9;
			}
			else if (tempRank == 8)
			{
				returnValueMask |= RiverBoard.RiverCard8;
			}
			else
			{
				returnValueMask |= RiverBoard.RiverCard72;
			}
			tempRank = board.RiverHighCard.Rank;
			if (tempRank == 14)
			{
				returnValueMask |= RiverBoard.HighCardA;
			}
			else if (tempRank == 13)
			{
				returnValueMask |= RiverBoard.HighCardK;
			}
			else if (tempRank == 12)
			{
				returnValueMask |= RiverBoard.HighCardQ;
			}
			else if (tempRank == 11)
			{
				returnValueMask |= RiverBoard.HighCardJ;
			}
			else if (tempRank == 10)
			{
				returnValueMask |= RiverBoard.HighCardT;
			}
			else if (tempRank == 9)
			{
				returnValueMask |= RiverBoard.HighCard9;
			}
			else if (tempRank == 8)
			{
				returnValueMask |= RiverBoard.HighCard8;
			}
			else
			{
				returnValueMask |= RiverBoard.HighCard72;
			}
			// The second-card ladder starts at K, like the flop and turn versions.
			tempRank = board.RiverSecondCard.Rank;
			if (tempRank == 13)
			{
				returnValueMask |= RiverBoard.SecondCardK;
			}
			else if (tempRank == 12)
			{
				returnValueMask |= RiverBoard.SecondCardQ;
			}
			else if (tempRank == 11)
			{
				returnValueMask |= RiverBoard.SecondCardJ;
			}
			else if (tempRank == 10)
			{
				returnValueMask |= RiverBoard.SecondCardT;
			}
			else if (tempRank == 9)
			{
				returnValueMask |= RiverBoard.SecondCard9;
			}
			else if (tempRank == 8)
			{
				returnValueMask |= RiverBoard.SecondCard8;
			}
			else
			{
				returnValueMask |= RiverBoard.SecondCard72;
			}
			// These two checks are separate ifs, so whether both flush-count flags can appear
			// depends only on the Board predicates.
			if (board.IsRiverBoard5f)
				returnValueMask |= RiverBoard.FiveFlushCardOnBoard;
			if (board.IsRiverBoard4f)
				returnValueMask |= RiverBoard.FourFlushCardsOnBoard;
			// ThirdCardToFlush needs a two-suited flop or turn, a turn board that was not yet
			// three-suited, and a river board that is.
			if (board.IsFlop2f || board.IsTurn2f)
			{
				if (!board.IsTurnBoard3f && board.IsRiverBoard3f)
				{
					returnValueMask |= RiverBoard.ThirdCardToFlush;
				}
			}
			// The straight-related flags are tested independently, so StraightOnBoard,
			// FourCardInRowWith1Gap and FourCardsInARow can all be set on one board.
			if (board.IsRiver5s)
				returnValueMask |= RiverBoard.StraightOnBoard;
			if (board.IsRiverBoardInARowWith1Gap)
				returnValueMask |= RiverBoard.FourCardInRowWith1Gap;
			if (board.IsRiverBoard4s)
				returnValueMask |= RiverBoard.FourCardsInARow;
			return returnValueMask;
		}
	}
}
