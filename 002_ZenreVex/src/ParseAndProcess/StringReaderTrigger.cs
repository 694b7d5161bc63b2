/*
 * Matches a trigger string against characters fed one at a time and runs Action once, when the
 * whole string has appeared consecutively. After that, every call returns false. OnReaded returns
 * true only on the character that completes the match.
 */
using System;

namespace ZenreVex.ParseAndProcess
{
    public class StringReaderTrigger
    {
        public int StateLength;
        public string TriggerString;
        public char FirstChar;

        public bool _isInInitialState = true;
        public Action Action;
        bool done = false;

        public bool OnReaded(char c)
        {
            if (_isInInitialState)
            {
                if (c != FirstChar)
                    return false;

                if (done)
                    return false;

                // A one-character trigger fires on its first occurrence. A longer one counts its
                // first character and continues matching from TriggerString[1].
                if (TriggerString.Length == 1)
                {
                    done = true;
                    _isInInitialState = false;

                    Action();
                    return true;
                }
                else
                {
                    StateLength++;
                    _isInInitialState = false;
                }

                return false;
            }

            if (done)
                return false;

            // Take "ab" with FirstChar 'a', fed the characters a, a, b. The second a fails at
            // index 1, resets, and restarts as a new first match, so the match fires on b.
            if (TriggerString[StateLength] == c)
            {
                StateLength++;

                if (StateLength == TriggerString.Length)
                {
                    done = true;

                    Action();
                    return true;
                }
                else
                {
                    _isInInitialState = false;
                    return false;
                }
            }
            else
            {
                // A mismatch resets progress to zero and returns to the initial state, so the
                // mismatching character is re-tested against FirstChar as a match start.
                StateLength = 0;
                _isInInitialState = true;
                return OnReaded(c);
            }
        }

        public void ClearState()
        {
            StateLength = 0;
        }
    }
}
