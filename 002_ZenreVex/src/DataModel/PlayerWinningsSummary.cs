/*
 * Pairs a player's cash win data with their tournament win data so both can be stored and
 * serialized together as protobuf members 1 and 2. FromPlayerInHand turns one hand into a summary
 * that fills only the side matching the hand type. TotalHandsCount adds the hand counts of both
 * sides.
 */
using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ProtoBuf;
namespace ZenreVex.DataModel;

[ProtoContract]
public class PlayerWinningsSummary
{
  // Both parts exist from the start, so a summary of a single cash or tournament hand (or one
  // read back without one of them) can be added to and read.
  private PlayerStatisticsWinData cwd = new PlayerStatisticsWinData();
  private TournamentsWinData twd = new TournamentsWinData();

  [ProtoMember(1)]
  public PlayerStatisticsWinData CashWinData
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get { return this.cwd; }
    [MethodImpl(MethodImplOptions.NoInlining)] set { this.cwd = value; }
  }

  [ProtoMember(2)]
  public TournamentsWinData TournamentsWinData
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get { return this.twd; }
    [MethodImpl(MethodImplOptions.NoInlining)] set { this.twd = value; }
  }

  public int TotalHandsCount
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get
    {
      // Both parts must be non-null here; the setters accept null, and a null part would throw.
      return this.CashWinData.HandsCount + this.TournamentsWinData.HandsCount;
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static PlayerWinningsSummary FromPlayerInHand(PlayerInHand player, Hand hand)
  {
    PlayerWinningsSummary winningsSummary = new PlayerWinningsSummary();
    if (hand.IsTourney)
    {
      // A tourney hand writes to TournamentsWinData; a cash hand replaces CashWinData.
      winningsSummary.TournamentsWinData.HandsCount = 1;
      // The finish is recorded only when the player left the tournament. For point tournaments
      // both the prize and the buy-in are passed as 0, so they add no money.
      if (player.TournamentInfo.LeftTournament)
        winningsSummary.TournamentsWinData.OnFinishedTournament(hand.TournamentInfo.Currency ==
            Currencies.Points
            ? 0.0
            : player.TournamentInfo.Prize,
          hand.TournamentInfo.Currency == Currencies.Points ? 0.0 : hand.TournamentInfo.BuyInWithRake);
      // Rebuys and bounties are recorded only when positive. The bounty is passed the buy-in with
      // rake even in point tournaments.
      if (player.TournamentInfo.RebuyAmount > 0.0)
        winningsSummary.TournamentsWinData.OnDidRebuy(player.TournamentInfo.RebuyAmount);
      if (player.TournamentInfo.Bounty > 0.0)
        winningsSummary.TournamentsWinData.AddBounty(player.TournamentInfo.Bounty, hand.TournamentInfo.BuyInWithRake);
    }
    else
    {
      // Replaces the empty default with a one-hand record whose HandsCount is 1.
      winningsSummary.CashWinData = PlayerStatisticsWinData.FromPlayerInHand(player, hand);
    }
    return winningsSummary;
  }
}
