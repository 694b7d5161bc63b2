/*
 * Describes a tournament category by room, format flags, table size, buy-in, rake and currency.
 * FromTournamentInfo copies these from a TournamentInfo. ToString builds a short label such as a
 * buy-in followed by "MTT 6max". CompareTo orders types by game and format flags first, then by
 * size, buy-in, rake, currency and room.
 */
using System;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
namespace ZenreVex.DataModel;

public struct TournamentType : IComparable<TournamentType>
{
  public Rooms Room;
  public bool IsMTT;
  public int TableSize;
  public double? BuyIn;
  public double? Rake;
  public Currencies Currency;
  public bool HasBounty;
  public bool IsDoubleOrNothing;
  public bool IsOmaha;
  public bool IsLimit;

  public bool IsSpinNGo
  {
    [MethodImpl(MethodImplOptions.NoInlining)] get
    {
      // Spin&Go has no field of its own; it is inferred from a PartyPoker room with three seats.
      return Room == Rooms.PartyPoker && TableSize == 3;
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public static TournamentType FromTournamentInfo(TournamentInfo info)
  {
    if (info == null)
      throw new ArgumentNullException(nameof(info));
    TournamentType tournamentType = new TournamentType();
    tournamentType.Room = info.Room;
    // A missing IsMtt value is treated as a sit-and-go.
    tournamentType.IsMTT = info.IsMtt ?? false;
    // BuyIn is stored net of rake, e.g. 11 with a rake of 1 gives 10.
    tournamentType.BuyIn = info.BuyIn - info.Rake;
    tournamentType.Rake = info.Rake;
    tournamentType.Currency = info.Currency;
    tournamentType.IsDoubleOrNothing = info.IsDoubleOrNothing;
    tournamentType.HasBounty = info.HasBounty;
    tournamentType.IsLimit = info.IsLimit;
    tournamentType.IsOmaha = info.IsOmaha;
    tournamentType.TableSize = info.TableSize;
    return tournamentType;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public override string ToString()
  {
    string str1 = (string) null;
    if (BuyIn.HasValue)
    {
      // For points the abbreviation follows the amount and no rake is shown. Other currencies put
      // the abbreviation first and append "+", the abbreviation and the rake when it is positive;
      // a null rake compares false and is skipped.
      if (Currency == Currencies.Points)
      {
        str1 = str1 + BuyIn.Value.Rounded(2) + Currency.ToAbbreviation();
      }
      else
      {
        str1 = str1 + Currency.ToAbbreviation() + BuyIn.Value.Rounded(2);
        if (Rake > 0.0)
          str1 = str1 + "+" + Currency.ToAbbreviation() + Rake.Value.Rounded(2);
      }
    }
    else
    {
      // An unknown buy-in uses a localized text instead of an amount.
      str1 = Properties.Poker.UnknownBuyin;
    }
    // A Spin&Go label stops here, so none of the later flags or the table size are appended.
    if (IsSpinNGo)
      return str1 + " SpinNGo";
    str1 = str1 + " " + (IsMTT ? "MTT" : "STT");
    if (IsOmaha)
      str1 += " Omaha";
    if (IsLimit)
      str1 += " LIM";
    // Double-or-nothing is labelled only on PokerStars; elsewhere the concatenated null adds
    // nothing.
    if (IsDoubleOrNothing)
      str1 += Room == Rooms.PokerStars ? " Fifty50" : (string) null;
    if (HasBounty)
      str1 += " Knockout";
    // Two seats read "HU"; any other size reads like "6max".
    if (TableSize == 2)
      str1 += " HU";
    else
      str1 += string.Format(" {0}max", (object) TableSize);
    return str1;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public int CompareTo(TournamentType other)
  {
    // Each flag sorts false before true, and earlier checks take priority over later ones.
    if (this.IsOmaha != other.IsOmaha)
      return this.IsOmaha.CompareTo(other.IsOmaha);
    if (this.IsLimit != other.IsLimit)
      return this.IsLimit.CompareTo(other.IsLimit);
    if (this.IsMTT != other.IsMTT)
      return this.IsMTT.CompareTo(other.IsMTT);
    if (this.IsDoubleOrNothing != other.IsDoubleOrNothing)
      return this.IsDoubleOrNothing.CompareTo(other.IsDoubleOrNothing);
    if (this.IsSpinNGo != other.IsSpinNGo)
      return this.IsSpinNGo.CompareTo(other.IsSpinNGo);
    if (this.HasBounty != other.HasBounty)
      return this.HasBounty.CompareTo(other.HasBounty);
    if (this.TableSize != other.TableSize)
      return this.TableSize.CompareTo(other.TableSize);
    // A null buy-in sorts first. Comparing a value against a boxed null returns a positive number,
    // so a null on the other side sorts after this one.
    if (this.BuyIn != other.BuyIn)
    {
      if (!this.BuyIn.HasValue)
        return -1;
      return this.BuyIn.Value.CompareTo((object) other.BuyIn);
    }
    // Rake follows the same null-first ordering as buy-in.
    if (this.Rake != other.Rake)
    {
      if (!this.Rake.HasValue)
        return -1;
      return this.Rake.Value.CompareTo((object) other.Rake);
    }
    if (this.Currency != other.Currency)
      return this.Currency.CompareTo((object) other.Currency);
    if (this.Room != other.Room)
      return this.Room.CompareTo((object) other.Room);
    // When every compared field is equal, hash codes break the tie.
    return this.GetHashCode().CompareTo(other.GetHashCode());
  }
}
