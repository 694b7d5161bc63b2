/*
 * Decides whether a poker hand or a table title matches a described game type, and holds
 * tournament details for a hand. HandTournamentInfo.FromParsedData turns partly filled parsed data
 * into a complete record, and GameTypeInHand.Hits later reads its BuyInWithRake and Currency.
 * GameTypeInHand works as a filter. A zero big blind matches any stake, and a missing or zero
 * buy-in matches either a hand with no cost or a tournament paid in points.
 */
namespace ZenreVex.Poker
{
    using System;
    using global::Common;
    using ClientServerCommon;
    using ZenreVex.ParseAndProcess;

    public class HandTournamentInfo
    {
        public int TournamentId { get; set; }

        public double BuyIn { get; set; }

        public double Rake { get; set; }

        /// <summary>
        /// Total price of entry, used by GameTypeInHand.Hits. For example, a BuyIn of 10 with a
        /// Rake of 1 gives 11.
        /// </summary>
        public double BuyInWithRake => this.BuyIn + this.Rake;

        public TournamentSpeedTypes SpeedType { get; set; }

        public int TableSize { get; set; }

        public Currencies Currency { get; set; }

        public bool HasBounty { get; set; }

        public SpecialTournamentInfo SpecialTournamentInfo { get; set; }

        public bool IsDoubleOrNothing { get; set; }

        public bool IsShootout { get; set; }

        /// <summary>
        /// Every nullable parsed value falls back to a default: 0 for numbers, Normal speed, USD,
        /// and false for the flags. The table size comes from the separate argument and defaults to
        /// 10. SpecialTournamentInfo is copied as it is and can stay null.
        /// </summary>
        public static HandTournamentInfo FromParsedData(TournamentInfoParsed data, int? tableSize)
        {
            return new HandTournamentInfo
            {
                TournamentId = data.TournamentId ?? 0,
                BuyIn = data.BuyIn ?? 0.0,
                Rake = data.Rake ?? 0.0,
                SpeedType = data.SpeedType ?? TournamentSpeedTypes.Normal,
                TableSize = tableSize ?? 10,
                Currency = data.Currency ?? Currencies.USD,
                HasBounty = data.HasBounty ?? false,
                SpecialTournamentInfo = data.SpecialTournamentInfo,
                IsDoubleOrNothing = data.IsDoubleOrNothing ?? false,
                IsShootout = data.IsShootout ?? false,
            };
        }
    }

    /// <summary>
    /// Public fields describe one game type. Hits tests a hand or a table title against it, and
    /// Equals compares two such descriptions.
    /// </summary>
    public class GameTypeInHand : IEquatable<GameTypeInHand>
    {
        public bool IsHoldem;
        public bool IsOmaha;
        public bool IsNoLimit;
        public bool IsPotLimit;
        public bool IsLimit;

        public bool IsCash;
        public bool IsTourney;
        public bool IsZoom;
        public bool IsCap;

        public int PlayersInHand;
        public int TableSize;

        public double BBAmount;
        public double? BuyIn;

        /// <summary>
        /// Compares the variant and limit flags, Zoom, Cap, player count, big blind and buy-in,
        /// with a tolerance of 1e-6 for the amounts. IsCash, IsTourney and TableSize are not part
        /// of the comparison.
        /// </summary>
        public bool Equals(GameTypeInHand other)
        {
            if (!(IsHoldem == other.IsHoldem &&
                IsOmaha == other.IsOmaha &&
                IsNoLimit == other.IsNoLimit &&
                IsPotLimit == other.IsPotLimit &&
                IsLimit == other.IsLimit))
            {
                return false;
            }

            if (!(IsZoom == other.IsZoom &&
                IsCap == other.IsCap &&
                PlayersInHand == other.PlayersInHand &&
                BBAmount.IsAlmostEqual(other.BBAmount, 1e-06)))
            {
                return false;
            }

            return BuyIn.IsAlmostEqual(other.BuyIn, 1e-06);
        }

        public bool Hits(ZenreVex.ParseAndProcess.Hand hand)
        {
            // The hand has no Holdem, NoLimit or Cash flags of its own, so they are derived here.
            // Holdem means not Omaha, NoLimit means neither limit nor pot-limit, and Cash means
            // not a tourney.
            if (!(IsHoldem == !hand.IsOmaha &&
                IsOmaha == hand.IsOmaha &&
                IsNoLimit == !(hand.IsLimit || hand.IsPotLimit) &&
                IsPotLimit == hand.IsPotLimit &&
                IsLimit == hand.IsLimit &&
                IsCash == !hand.IsTourney &&
                IsTourney == hand.IsTourney &&
                IsZoom == hand.IsZoom))
            {
                return false;
            }

            if (!(IsCap == hand.IsCap &&
                PlayersInHand == hand.Players.Count &&
                TableSize == hand.TableSize))
            {
                return false;
            }

            // A big blind within 1e-5 of zero acts as "any stake" and skips the comparison.
            if (!BBAmount.IsAlmostZero(1e-05) && !BBAmount.IsAlmostEqual(hand.BBAmount, 1e-06))
            {
                return false;
            }

            // The filter's buy-in is compared with buy-in plus rake, so a filter of 11 hits a hand
            // with BuyIn 10 and Rake 1. A hand with no TournamentInfo counts as 0, so a cash hand
            // hits a filter whose BuyIn is null or 0.
            if ((BuyIn ?? 0.0).IsAlmostEqual(hand.TournamentInfo?.BuyInWithRake ?? 0.0, 1e-06))
            {
                return true;
            }

            // A non-zero filter buy-in that did not match the hand fails here.
            if (!(BuyIn ?? 0.0).IsAlmostZero(1e-05))
            {
                return false;
            }

            // Reached only when the filter buy-in is zero or null but the hand's buy-in is not.
            // With a hand buy-in of 5, the hand hits if the currency is Points and misses if it is
            // USD.
            return hand.TournamentInfo?.Currency == Currencies.Points;
        }

        /// <summary>
        /// A looser check than the hand version: Zoom, player count and table size are not
        /// compared.
        /// </summary>
        public bool Hits(ClientServerCommon.TableTitleData data)
        {
            if (!(IsHoldem == data.IsHoldem &&
                IsOmaha == data.IsOmaha &&
                IsNoLimit == !(data.IsLimit || data.IsPotLimit) &&
                IsPotLimit == data.IsPotLimit &&
                IsLimit == data.IsLimit &&
                IsCash == !data.IsTourney &&
                IsTourney == data.IsTourney))
            {
                return false;
            }

            if (!(IsCap == data.IsCap &&
                (BBAmount.IsAlmostZero(1e-05) || BBAmount.IsAlmostEqual(data.BBAmount, 1e-06))))
            {
                return false;
            }

            // Here a null BuyIn matches any title. In the hand version a null BuyIn is treated as
            // 0.
            if (!BuyIn.HasValue)
            {
                return true;
            }

            return BuyIn.IsAlmostEqual(data.BuyIn, 1e-06);
        }
    }
}
