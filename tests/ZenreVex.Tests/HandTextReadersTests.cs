/*
 * Tests of the string extension methods used to read hand-history text, and of the connection
 * string that ServerConnection builds. Each test checks the values the methods return on sample
 * lines, including what they give when a marker or a number is missing.
 */
using System.Text;
using Common;
using Xunit;

namespace ZenreVex.Tests
{
    /// <summary>
    /// The string readers of 005 that hand-history parsing rests on.
    /// </summary>
    public class HandTextReadersTests
    {
        [Fact]
        public void BetweenFirstAndNext_TakesTextUpToTheNextMarkerOrNull()
        {
            const string line = "Seat 3: Hero ($25.40 in chips)";
            Assert.Equal("Hero", line.BetweenFirstAndNext(": ", " ("));
            Assert.Equal("25.40", line.BetweenFirstAndNext("$", " ", 10));
            Assert.Null(line.BetweenFirstAndNext("[", "]"));
            // The first marker is found but the second is not, which still gives null rather than
            // the rest of the line.
            Assert.Null(line.BetweenFirstAndNext("Seat", "#"));
        }

        [Fact]
        public void FromFirstToEnd_CutsAfterTheFirstMarker()
        {
            Assert.Equal("Hero: raises 2 to 4", "*** PRE *** Hero: raises 2 to 4".FromFirstToEnd("PRE *** "));
            Assert.Equal("c", "a-b-c".FromLastToEnd("-"));
        }

        [Fact]
        public void ParseDouble_ReadsTheFirstNumberAfterTheMarker()
        {
            Assert.Equal(12.5, "Hero: bets $12.50 and is all-in".ParseDouble());
            Assert.Equal(4, "Hero: raises 2 to 4".ParseDouble(" to "));
            // A comma is read as the decimal separator too.
            Assert.Equal(0.5, "pot 0,5".ParseDouble());
            Assert.Equal(0, "no number here".ParseDouble());
            // The marker " to " is absent, so the result is 0, as when there is no number at all.
            Assert.Equal(0, "Hero: folds".ParseDouble(" to "));
        }

        [Fact]
        public void GetStrokes_SplitsLinesWithoutTheirEndings()
        {
            // Windows and Unix line endings are both split, and a StringBuilder works as a string
            // does.
            var strokes = new StringBuilder("first\r\nsecond\nthird").GetStrokes();
            Assert.Equal(new[] { "first", "second", "third" }, strokes);
            // An empty line between Windows line endings stays empty.
            Assert.Equal(new[] { "first", "", "second" }, "first\r\n\r\nsecond".GetStrokes());
        }

        [Fact]
        public void ServerConnection_ToString_IsAnNpgsqlConnectionString()
        {
            var sc = new ServerConnection { Host = "127.0.0.1", Port = 5432, User = "postgres", Password = "pw", Timeout = "15", CommandTimeout = "0", PoolSize = 20 };
            // Parsing the result back with Npgsql's builder checks that each key is one Npgsql
            // recognises.
            var builder = new Npgsql.NpgsqlConnectionStringBuilder(sc.ToString());
            Assert.Equal("127.0.0.1", builder.Host);
            Assert.Equal(5432, builder.Port);
            Assert.Equal("postgres", builder.Username);
            Assert.Equal("pw", builder.Password);
            Assert.Equal(20, builder.MaxPoolSize);
        }
    }
}
