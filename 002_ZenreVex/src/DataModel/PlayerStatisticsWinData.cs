/*
 * Holds one player's win totals for cash play. These are the net amount won and the all-in EV
 * amount (both in the main currency), the amount won from hero, the same two totals in big blinds,
 * and a hand count. FromPlayerInHand builds a record for a single hand, and Add sums records field
 * by field. WinRate and EvWinRate turn the big-blind totals into rates per 100 hands. Protobuf
 * serializes the six stored properties under member numbers 1 to 6.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ProtoBuf;
namespace ZenreVex.DataModel;

[ProtoContract]
public class PlayerStatisticsWinData
{
  private double netWon;
  private double aiEv;
  private double netWonFromHero;
  private double netWonInBB;
  private double aiEvInBB;
  private int handsCount;

  [ProtoMember(1)]
  public double NetWon
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get { return this.netWon; }
    [MethodImpl(MethodImplOptions.NoInlining)] set { this.netWon = value; }
  }

  [ProtoMember(2)]
  public double AllinEv
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get { return this.aiEv; }
    [MethodImpl(MethodImplOptions.NoInlining)] set { this.aiEv = value; }
  }

  [ProtoMember(3)]
  public double NetWonFromHero
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get { return this.netWonFromHero; }
    [MethodImpl(MethodImplOptions.NoInlining)] set { this.netWonFromHero = value; }
  }

  [ProtoMember(4)]
  public double NetWonInBB
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get { return this.netWonInBB; }
    [MethodImpl(MethodImplOptions.NoInlining)] set { this.netWonInBB = value; }
  }

  [ProtoMember(5)]
  public double AllinEvInBB
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get { return this.aiEvInBB; }
    [MethodImpl(MethodImplOptions.NoInlining)] set { this.aiEvInBB = value; }
  }

  [ProtoMember(6)]
  public int HandsCount
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get { return this.handsCount; }
    [MethodImpl(MethodImplOptions.NoInlining)] set { this.handsCount = value; }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void Add(PlayerStatisticsWinData data)
  {
    // Every field is summed, including HandsCount, so the rates stay per-hand averages over the
    // combined records; a null argument throws NullReferenceException on the first access.
    this.NetWon += data.NetWon;
    this.AllinEv += data.AllinEv;
    this.NetWonFromHero += data.NetWonFromHero;
    this.NetWonInBB += data.NetWonInBB;
    this.AllinEvInBB += data.AllinEvInBB;
    this.HandsCount += data.HandsCount;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static PlayerStatisticsWinData FromPlayerInHand(PlayerInHand player, Hand hand)
  {
    // The amount won is converted once from the hand's currency to the configured main currency
    // and reused for both NetWon and AllinEv.
    double num = player.AmountWonInHand.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency);
    // The big-blind fields divide the raw hand-currency amounts by BBAmount with no conversion,
    // since both are in the same currency. AllinEv subtracts AllInEvDiff from the amount won, e.g.
    // won 50 with a diff of 20 gives 30.
    return new PlayerStatisticsWinData()
    {
      HandsCount = 1,
      NetWon = num,
      AllinEv = num - player.AllInEvDiff.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
      NetWonFromHero = player.AmountWonFromHero.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
      NetWonInBB = player.AmountWonInHand / hand.BBAmount,
      AllinEvInBB = (player.AmountWonInHand - player.AllInEvDiff) / hand.BBAmount
    };
  }

  public double WinRate
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      // A zero or negative hand count returns 0 rather than dividing by zero.
      if (this.HandsCount <= 0)
        return 0.0;
      // E.g. 12 BB won over 400 hands gives 12 * 100 / 400 = 3 BB per 100 hands.
      return this.NetWonInBB * 100.0 / (double) this.HandsCount;
    }
  }

  public double EvWinRate
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      if (this.HandsCount <= 0)
        return 0.0;
      // Same per-100-hands formula, applied to the all-in EV total.
      return this.AllinEvInBB * 100.0 / (double) this.HandsCount;
    }
  }
}
