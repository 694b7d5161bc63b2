/*
 * Walks a cursor over one line of text and pulls numbers, words, dates, cards, currency symbols
 * and player nicknames out of it for the hand history parsers. Index is the one piece of shared
 * state. Skip, SkipAfter and the Read methods move it forward, and each call starts where the
 * previous one stopped, so chained calls must follow the order of the fields in the line. The On
 * and Contains methods look ahead for a marker, run a callback from just after it, and then put
 * the cursor back. Methods named after a hand field store their result in the parse result given
 * to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Parsers
{
    public class StringReader
    {
        /// <summary>
        /// The line being read. Every lookup and substring below takes its text from here by
        /// position, and it is not reassigned after construction.
        /// </summary>
        public readonly string Stroke;
        /// <summary>
        /// Position of the current char, from 0 to Stroke.Length, where Stroke.Length means the end
        /// has been reached. It is public and the movement methods do not clamp it, so Skip, SkipTo
        /// and MoveBack can push it outside that range.
        /// </summary>
        public int Index;
        /// <summary>
        /// Target of the Read... methods that store fields. It is null when the one-argument
        /// constructor was used, and those methods then throw NullReferenceException.
        /// </summary>
        public readonly HandParseResult HandParseResult;

        /// <summary>
        /// A reader of the text with the cursor at its start.
        /// </summary>
        public StringReader(string stroke) : this(stroke, null)
        {
        }

        /// <summary>
        /// A reader of one line of a hand history; the Read... methods that store what they read
        /// store it in the given parse result.
        /// </summary>
        public StringReader(string stroke, HandParseResult handParseResult)
        {
            // A null line is read as empty, so HasCurrent is false at once and the searches below
            // do not throw on null.
            Stroke = stroke ?? string.Empty;
            HandParseResult = handParseResult;
        }

        /// <summary>
        /// The char getters do no range checks. Test the matching Has... property first or an
        /// IndexOutOfRangeException is thrown; for example, NextNext needs HasNextNext.
        /// </summary>
        public char Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Stroke[Index]; }
        }

        public bool HasCurrent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Stroke.Length > Index; }
        }

        public char NextChar
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Stroke[Index + 1]; }
        }

        public bool HasNext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Stroke.Length > Index + 1; }
        }

        public bool HasNextNext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Stroke.Length > Index + 2; }
        }

        public char NextNext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Stroke[Index + 2]; }
        }

        public bool HasNextNextNext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Stroke.Length > Index + 3; }
        }

        public char NextNextNext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Stroke[Index + 3]; }
        }

        public bool HasPrevious
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Index > 0; }
        }

        public char Previous
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Stroke[Index - 1]; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader On(char c, Action<StringReader> action)
        {
            int curentSymbolIndex;

            // The search starts at the cursor, so a match behind it is ignored. When nothing is
            // found the callback is not run at all.
            if ((curentSymbolIndex = Stroke.IndexOf(c, Index)) != -1)
            {
                // The cursor sits just past the char while the callback runs and is restored
                // afterwards. Whatever the callback reads does not move this reader, so chained On
                // calls all search from the same position.
                int ind = Index; Index = curentSymbolIndex + 1;
                action.Invoke(this); Index = ind;
            }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(string substring, Action<StringReader> action)
        {
            int index;
            // Same look-ahead as On, but the return value tells whether the substring was found
            // and the callback ran.
            if ((index = Stroke.IndexOf(substring, Index, StringComparison.Ordinal)) != -1)
            {
                int ind = Index;
                Index = index + substring.Length;
                action.Invoke(this);
                Index = ind;

                return true;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader On(string substring, Action<StringReader> action)
        {
            int index;
            if ((index = Stroke.IndexOf(substring, Index, StringComparison.Ordinal)) != -1)
            {
                int ind = Index;
                Index = index + substring.Length;
                action.Invoke(this);
                Index = ind;
            }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader On(string substring, Action<StringReader> action, int maxLength)
        {
            int index;
            // The search covers only maxLength chars from the cursor. IndexOf throws
            // ArgumentOutOfRangeException if Index plus maxLength passes the end of Stroke, so
            // callers must keep maxLength within the remaining text.
            if ((index = Stroke.IndexOf(substring, Index, maxLength, StringComparison.Ordinal)) != -1)
            {
                int ind = Index;
                Index = index + substring.Length;
                action.Invoke(this);
                Index = ind;
            }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReturnOnStart()
        {
            Index = 0;

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader Skip(int count)
        {
            // No bounds check. Skipping past the end makes HasCurrent false, and any later IndexOf
            // that starts from an Index beyond Stroke.Length throws ArgumentOutOfRangeException.
            Index += count;

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipTo(int index)
        {
            Index = index;

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipToEnd()
        {
            Index = Stroke.Length;

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader MoveBack(int count)
        {
            // No check here either: moving before 0 leaves HasCurrent true while Current throws.
            Index -= count;

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipAfter(char c)
        {
            // At the end there is nothing to search, so the cursor stays. If c is missing, the
            // cursor goes to the end rather than staying put, so later reads find nothing.
            if (HasCurrent)
            {
                int index = Stroke.IndexOf(c, Index);
                Index = index == -1 ? Stroke.Length : index + 1;
            }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipAfter(string s)
        {
            // The loop body runs at most once and acts as an if on HasCurrent. A missing s moves
            // the cursor to the end.
            while (HasCurrent)
            {
                int index = Stroke.IndexOf(s, Index, StringComparison.Ordinal);
                if (index != -1)
                {
                    Index = index + s.Length;
                    break;
                }
                Index = Stroke.Length;
                break;
            }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipUntilDigit()
        {
            // Stops on the first digit. When no digit remains, ReadNext returns false as it steps
            // onto the end, leaving Index equal to Stroke.Length, so a following
            // ReadIntFromCurrent returns null.
            while (HasCurrent)
            {
                if (Current.IsDigit())
                {
                    break;
                }
                if (ReadNext())
                {
                    continue;
                }
                break;
            }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipUntiNonZeroDigit()
        {
            while (HasCurrent)
            {
                if (Current.IsNonZeroDigit())
                {
                    break;
                }
                if (ReadNext())
                {
                    continue;
                }
                break;
            }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader SkipSpaces()
        {
            // Only the plain space char is passed over; a tab or any other char stops the walk.
            while (HasCurrent)
            {
                if (Current == ' ')
                {
                    if (ReadNext())
                    {
                        continue;
                    }
                    break;
                }
                break;
            }

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadInt(Action<int> onReaded)
        {
            // ReadInt() returns null when no digit remains, and .Value then throws
            // InvalidOperationException. This overload therefore fits only lines known to hold a
            // number; ReadLong below works the same way.
            onReaded.Invoke(ReadInt().Value);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadLong(Action<long> onReaded)
        {
            onReaded.Invoke(ReadLong().Value);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadInt(out int? res)
        {
            res = ReadInt();

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int? ReadInt()
        {
            // Nothing behind the cursor is read. SkipUntilDigit moves forward to the next digit,
            // which may lie inside a later word.
            return SkipUntilDigit().ReadIntFromCurrent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long? ReadLong()
        {
            return SkipUntilDigit().ReadLongFromCurrent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int? ReadIntFromCurrent(bool skipZeros = true)
        {
            var result = ReadLongFromCurrent(skipZeros);
            // The long result is cast to int, so the int and long readers share one digit loop.
            return result.HasValue ? (int)result.Value : (int?)null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public long? ReadLongFromCurrent(bool skipZeros = true)
        {
            long? res = null;

            // Digits are accumulated left to right. A comma counts as a thousands separator only
            // when three digits follow it, so "1,234" gives 1234. In "1,5" the loop stops on the
            // comma and leaves it for ReadDoubleFromCurrent to treat as a decimal mark.
            while (HasCurrent && Current.IsDigitOrComma())
            {
                if (Current == ',')
                {
                    if (HasNext && NextChar.IsDigit() &&
                        HasNextNext && NextNext.IsDigit() &&
                        HasNextNextNext && NextNextNext.IsDigit()
                        )
                    {
                        // Steps over the comma so the next statement adds the digit after it.
                        ReadNext();
                    }
                    else
                    {
                        break;
                    }
                }

                // char.GetNumericValue turns the digit char into its value, so '7' adds 7 after
                // the running total is shifted one decimal place.
                res = (res ?? 0) * 10 + (long)char.GetNumericValue(Current);
                ReadNext();

                // A leading zero ends the read at once unless skipZeros is set and another digit
                // follows. With skipZeros, "007" reads on to 7. Without it, "05" returns 0 with
                // the cursor on the 5, which ReadDoubleFromCurrent relies on to count leading
                // zeros of a fraction.
                if (res == 0 && !(skipZeros && HasCurrent && Current.IsDigit()))
                {
                    return 0;
                }
            }

            // null means no digit was read, for example when the cursor is at the end or on a
            // letter; the cursor has then not moved.
            return res;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadUntil(char endChar, out string res)
        {
            res = ReadUntil(endChar);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadUntil(char endChar, Action<string> onReaded)
        {
            onReaded.Invoke(ReadUntil(endChar));
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadUntil(char endChar)
        {
            string res = null;
            // Returns the text between the cursor and the next endChar and leaves the cursor on
            // endChar, so the caller must step over it. It returns null when the cursor is already
            // on endChar or at the end. When endChar does not occur, it moves to the end and
            // returns null. A second pass of the loop always finds endChar under the cursor and
            // breaks.
            while (HasCurrent)
            {
                if (endChar == Current)
                {
                    break;
                }

                int ind = Stroke.IndexOf(endChar, Index);
                if (ind == -1)
                {
                    Index = Stroke.Length;
                    return null;
                }

                res = Stroke.Substring(Index, ind - Index);
                Index += res.Length;
            }

            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadWord()
        {
            string res = null;

            // Takes the text up to the next space, or to the end of the line when there is none,
            // and leaves the cursor on that space. It returns null when the cursor is already on a
            // space or at the end.
            while (HasCurrent)
            {
                if (Current == ' ')
                {
                    break;
                }

                int ind = Stroke.IndexOf(' ', Index);

                if (ind != -1)
                {
                    res = Stroke.Substring(Index, ind - Index);
                }
                else
                {
                    res = Stroke.Substring(Index, Stroke.Length - Index);
                }

                Index += res.Length;
            }

            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadUntil(Func<StringReader, bool> toBreak, Action<string> onReaded)
        {
            onReaded.Invoke(ReadUntil(toBreak));
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadUntil(Func<StringReader, bool> toBreak)
        {
            // The predicate is tested before each char is taken, so the char on which it first
            // returns true stays under the cursor and is not included. If the end of the line
            // comes first, the collected text is dropped and null is returned, while the cursor
            // stays where the walk stopped.
            if (!HasCurrent || toBreak.Invoke(this))
            {
                return null;
            }

            var sb = new StringBuilder();

            do
            {
                sb.Append(Current);
                if (!ReadNext())
                {
                    return null;
                }
            } while (!toBreak.Invoke(this));

            return sb.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadUntil(int index, Action<string> onReaded)
        {
            onReaded.Invoke(ReadUntil(index));
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadUntil(int index)
        {
            // Returns the text from the cursor up to, but not including, index and moves there. It
            // returns null when index is not ahead of the cursor or fewer than two chars remain.
            // An index beyond Stroke.Length makes Substring throw.
            if (!HasNext || index <= Index)
            {
                return null;
            }

            string res = Stroke.Substring(Index, index - Index);
            Index = index;

            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadDouble(Action<double> onReaded)
        {
            onReaded.Invoke(ReadDouble());

            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double ReadDouble()
        {
            // When no digit is left, SkipUntilDigit stops at the end and ReadDoubleFromCurrent
            // returns 0, so a missing amount reads as 0 rather than null.
            return SkipUntilDigit().ReadDoubleFromCurrent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double ReadDoubleFromCurrent(bool skipOne)
        {
            if (skipOne)
            {
                // Steps over one char without checking what it is or whether it exists.
                Index++;
            }

            return ReadDoubleFromCurrent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double ReadDoubleFromCurrent()
        {
            if (!HasCurrent)
            {
                return 0;
            }

            // The cast throws InvalidOperationException when the cursor is not on a digit;
            // ReadDouble avoids this by skipping to a digit first.
            var firstPart = (int)ReadIntFromCurrent();

            var secondPart = 0;

            var divider = 0;
            // A point or comma counts as a decimal mark only when a digit follows it, so a
            // trailing "." is left unread.
            if (HasCurrent && Current.IsPointOrComma() && HasNext && NextChar.IsDigit())
            {
                // The fraction is read without skipping zeros. For "1.50" that gives 50. For
                // "1.05" the first read stops at the leading 0 and returns 0, so divider records
                // one zero and the second read gets 5.
                secondPart = (int)Skip(1).ReadIntFromCurrent(false);
                if (secondPart == 0)
                {
                    divider++;
                    secondPart = ReadIntFromCurrent(false) ?? 0;
                }
            }

            if (secondPart == 0)
            {
                return firstPart;
            }

            // secondPart is divided by ten to the power of its digit count plus the counted
            // leading zero. For 1.50, 50 has 2 digits and 50 / 10^2 = 0.5, giving 1.5. For 1.05, 5
            // has 1 digit plus divider 1, so 5 / 10^2 = 0.05, giving 1.05.
            return firstPart + secondPart / Math.Pow(10, Math.Floor(Math.Log10(secondPart) + 1 + divider));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsNext(string s, int maxCharsToCheck)
        {
            // As with On, maxCharsToCheck must not run past the end of Stroke or IndexOf throws.
            // None of the ContainsNext checks move the cursor.
            return Stroke.IndexOf(s, Index, maxCharsToCheck, StringComparison.Ordinal) != -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsNext(string s)
        {
            return Stroke.IndexOf(s, Index, StringComparison.Ordinal) != -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ContainsNext(char c)
        {
            return Stroke.IndexOf(c, Index) != -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Next(string s)
        {
            // Compares s char by char at the cursor without moving it. s must not be empty,
            // because the do-while reads s[0] before testing the length.
            if (s.Length + Index > Stroke.Length)
            {
                return false;
            }

            int i = 0;
            do
            {
                if (Stroke[Index + i] != s[i])
                {
                    return false;
                }
            } while (++i < s.Length);

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Next(char c)
        {
            return HasCurrent && Current == c;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadNext(int count)
        {
            string res = null;

            // The loop runs once. It returns up to count chars, fewer when the line ends sooner,
            // and null when the cursor is already at the end.
            while (true)
            {
                if (HasCurrent)
                {
                    res = Stroke.Substring(Index, Math.Min(Stroke.Length - Index, count));
                    Index += res.Length;

                    return res;
                }

                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReadNext()
        {
            // Moves one char forward and returns true only if a char is left under the new
            // position. Stepping onto the end therefore returns false even though the move
            // happened. At the end it returns false without moving.
            if (Stroke.Length > Index)
            {
                Index++;
                return Stroke.Length != Index;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadDateTime(string format, Action<DateTime?> onReaded)
        {
            onReaded.Invoke(ReadDateTime(format));
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime? ReadDateTime(string format = "yyyy/MM/dd H:mm:ss")
        {
            // Formats of up to 19 chars, like the default of 18, are read as the text up to the
            // first ':' plus six more chars, which covers ":mm:ss" whatever the width of the date
            // and hour. Longer formats read exactly format.Length chars. Leading spaces are
            // skipped in both cases.
            string dateString = format.Length > 19
                ? SkipSpaces().ReadNext(format.Length)
                : SkipSpaces().ReadUntil(':') + ReadNext(6);

            if (DateTime.TryParseExact(dateString, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dateTime))
            {
                return dateTime;
            }

            // The retry appends one more char, for date text one char longer than the first read
            // took. That char stays consumed even if this parse also fails and null is returned.
            if (DateTime.TryParseExact((dateString + ReadNext(1)), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
            {
                return dateTime;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerParsedData ReadPlayer(List<PlayerParsedData> playersSorted)
        {
            // The first nickname that matches at the cursor wins. When one nickname is a prefix of
            // another, the list must put the longer one first for it to be found. Nothing moves
            // when no player matches.
            foreach (var player in playersSorted)
            {
                if (Next(player.Nickname))
                {
                    Skip(player.Nickname.Length);
                    return player;
                }
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Card ReadCard()
        {
            Card card;

            // A card is two chars, rank then suit, passed to Card.TryParse. The cursor advances
            // only on success.
            if (!HasCurrent || !HasNext)
            {
                return null;
            }

            if (!Card.TryParse(Current, NextChar, out card))
            {
                return null;
            }

            Index += 2;

            return card;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Card ReadCardTenAsDigit()
        {
            Card card;

            // A ten written as "10" plus a suit is read as rank T with the suit after the zero,
            // taking three chars. The getters are used unchecked, so at least two chars must
            // remain, or three after a '1', or they throw.
            if (Current == '1')
            {
                if (Card.TryParse('T', NextNext, out card))
                {
                    Index += 3;
                    return card;
                }

                return null;
            }

            if (Card.TryParse(Current, NextChar, out card))
            {
                Index += 2;
                return card;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadGameNumber()
        {
            // Value throws InvalidOperationException when no digit follows, so a line without a
            // game number fails here instead of storing a default.
            HandParseResult.GameNumber = ReadLong().Value;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadDatePlayed(string format = "yyyy/MM/dd H:mm:ss")
        {
            HandParseResult.DatePlayed = ReadDateTime(format);
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadButtonSeatNumber()
        {
            HandParseResult.ButtonSeatNmb = ReadInt();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableNameUntil(char c)
        {
            // ReadUntil returns null when c is absent or already under the cursor, and TrimEnd
            // then throws NullReferenceException. Spaces just before c are dropped from the name.
            HandParseResult.TableName = ReadUntil(c).TrimEnd();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableNameAfter(char c)
        {
            // The stored name ends with c while the cursor is left on c. If c is missing, null
            // joined with c stores just c.
            HandParseResult.TableName = ReadUntil(c) + c;
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableSize()
        {
            HandParseResult.TableSize = ReadInt();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableSizeAfter(char c)
        {
            // SkipAfter moves past the first c, or to the end when c is absent; in that case
            // ReadInt finds nothing and null is stored.
            HandParseResult.TableSize = SkipAfter(c).ReadInt();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableNumber()
        {
            HandParseResult.TableNumber = ReadInt();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTableNumberCurrent()
        {
            HandParseResult.TableNumber = ReadIntFromCurrent();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadRakeAfter(char c)
        {
            // Rake is the first number after c. A missing number stores 0 through ReadDouble.
            HandParseResult.Rake = SkipAfter(c).ReadDouble();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadRakeAfter(string s)
        {
            HandParseResult.Rake = SkipAfter(s).ReadDouble();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadBuyin()
        {
            HandParseResult.TournamentInfo.BuyIn = ReadDouble();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Shows the line with '*' inserted at the cursor, so at Index 2 "abcd" shows as
            // "ab*cd". Insert throws if Index is outside 0 to Stroke.Length.
            return Stroke.Insert(Index, "*");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTournamentId()
        {
            HandParseResult.TournamentInfo.TournamentId = ReadInt();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTournamentRake()
        {
            HandParseResult.TournamentInfo.Rake = ReadDouble();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadTournamentCurrency()
        {
            HandParseResult.TournamentInfo.Currency = ReadCurrencyFromStart();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadAnte()
        {
            HandParseResult.Ante = ReadDouble();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadSBAmount()
        {
            HandParseResult.SBAmount = ReadDouble();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadBBAmount()
        {
            HandParseResult.BBAmount = ReadDouble();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringReader ReadCurrency()
        {
            HandParseResult.Currency = ReadCurrencyFromStart();
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Currencies? ReadCurrencyFromStart()
        {
            // Only $, € and £ are recognised, and only directly under the cursor; any other char
            // returns null without moving. Current is read unchecked, so the cursor must not be at
            // the end.
            if (Current == '$')
            {
                ReadNext();
                return Currencies.Dollar;
            }
            if (Current == '€')
            {
                ReadNext();
                return Currencies.Euro;
            }
            if (Current == '£')
            {
                ReadNext();
                return Currencies.Pound;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerParsedData ReadHeroPlayer(List<PlayerParsedData> playersSorted)
        {
            // ReadPlayer returns null when no nickname matches, and setting IsHero then throws
            // NullReferenceException, so the hero's name must be under the cursor.
            PlayerParsedData player = ReadPlayer(playersSorted);
            player.IsHero = true;
            HandParseResult.HeroName = player.Nickname;

            return player;
        }
    }
}
