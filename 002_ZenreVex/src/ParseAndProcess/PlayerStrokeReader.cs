/*
 * A fluent helper that reads values from a shared StringReader, advancing its cursor, and stores
 * them on one player or on the reader's hand parse result. Each method returns the same instance,
 * so calls chain in the order the fields appear on the line: skip, read a double, move after a
 * marker, read again. Because the cursor is shared, reordering the calls changes which text each
 * read consumes.
 */
using System;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class PlayerStrokeReader
    {
        public readonly PlayerParsedData Player;
        readonly StringReader reader;

        /// <summary>
        /// Reads the rest of a line about the player, from the reader's cursor.
        /// </summary>
        public PlayerStrokeReader(PlayerParsedData player, StringReader reader)
        {
            Player = player;
            this.reader = reader;
        }

        public StringReader Reader
        {
            get { return reader; }
        }

        public PlayerStrokeReader Skip(int count)
        {
            reader.Skip(count);
            return this;
        }

        public PlayerStrokeReader ReadDouble(Action<double> action)
        {
            action(reader.ReadDouble());
            return this;
        }

        public PlayerStrokeReader ReadCard(Action<Card> action)
        {
            action(reader.ReadCard());
            return this;
        }

        public PlayerStrokeReader MoveAfter(string s)
        {
            reader.SkipAfter(s);
            return this;
        }

        public PlayerStrokeReader ReadPotWonAtSdAfter(string s)
        {
            var player = Player;
            double? potWon = player.PotWonAtSd;
            double val = MoveAfter(s).Reader.ReadDouble();
            // The read amount is added only when PotWonAtSd already has a value, so 5 plus 2.5
            // gives 7.5. When it is null it stays null, though the number is still consumed from
            // the line.
            player.PotWonAtSd = (potWon == null) ? null : (double?)potWon.GetValueOrDefault() + (double?)val;
            return this;
        }

        public PlayerStrokeReader ReadPotWonAtSd()
        {
            var player = Player;
            double? potWon = player.PotWonAtSd;
            double val = Reader.ReadDouble();
            // This uses the same accumulation as ReadPotWonAtSdAfter, but it reads at the current
            // cursor without first moving past a marker.
            player.PotWonAtSd = (potWon == null) ? null : (double?)potWon.GetValueOrDefault() + (double?)val;
            return this;
        }

        public PlayerStrokeReader ReadBBAmount()
        {
            // Sets the hand-wide big blind amount, overwriting any earlier value, and flags this
            // player as the poster. ReadSBAmount does the same for the small blind.
            reader.HandParseResult.BBAmount = Reader.ReadDouble();
            Player.PostedBigBlind = true;

            return this;
        }

        public PlayerStrokeReader ReadSBAmount()
        {
            reader.HandParseResult.SBAmount = Reader.ReadDouble();
            Player.PostedSmallBlind = true;

            return this;
        }

        public PlayerStrokeReader ReadAnte()
        {
            // Only the hand's ante is stored; no player flag is set.
            reader.HandParseResult.Ante = Reader.ReadDouble();
            
            return this;
        }

        public PlayerStrokeReader ReadReturnedBet()
        {
            Player.ReturnedBet = Reader.ReadDouble();

            return this;
        }

        public PlayerStrokeReader ReadTournamentPlace()
        {
            Player.TournamentInfo.Place = reader.ReadInt();
            Player.TournamentInfo.LeftTournament = true;

            return this;
        }

        public PlayerStrokeReader ReadPrize()
        {
            Player.TournamentInfo.AddPrize(reader.ReadDouble());

            return this;
        }

        public PlayerStrokeReader ReadBounty()
        {
            Player.TournamentInfo.AddBounty(reader.ReadDouble());

            return this;
        }

        public override string ToString()
        {
            return reader.ToString();
        }
    }
}
