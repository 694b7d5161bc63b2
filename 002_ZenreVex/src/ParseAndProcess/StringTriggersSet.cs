using System;
using System.Collections.Generic;
using Common;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Matches one trigger at a time against a char stream; after a mismatch it waits for a char
    /// that starts any trigger, so a trigger beginning mid-match is missed.
    /// </summary>
    public class StringTriggersSet 
    {
        #region FIELDS

        private char[] _triggerChars;
        private bool _waitingForTrigger = true;
        private StringTrigger _currentTrigger;
        private List<StringTrigger> Triggers;
        private int _minMaxLength;

        #endregion
        #region PROPERTIES

        /// <summary>
        /// if that have any triggers
        /// nned to be checked before call Check()
        /// </summary>
        public bool HasTriggers => Triggers?.Count>0;

        public char MaxChar;

        #endregion
        #region METHODS

        public void AddTriggers(List<StringTrigger> triggers)
        {
            Triggers = triggers;
            Triggers.SortBy(x => x.FirstChar);
            MakeTriggers();
        }
        public void AddTrigger(string triggerString, int initialIndex, int? maxLengthToCheck, Action action) // OnTrigged
        {
            if (Triggers == null) Triggers = new List<StringTrigger>();
            Triggers.Add(new StringTrigger()
            {
                InitialIndex = initialIndex,
                MaxLengthToCheck = maxLengthToCheck,
                OnTrigged = action,
                TriggerString = triggerString
            });
            Triggers.SortBy(x => x.FirstChar);
            MakeTriggers();
        }

        public void Check(char c, int currentIndex)
        {
            if (!_waitingForTrigger)
            {
                // HitLength is always below TriggerString.Length here, because a full match
                // removes the trigger and sets waiting mode.
                if (_currentTrigger.TriggerString[_currentTrigger.HitLength] == c) // if current char is the one that we wait
                {
                    _currentTrigger.HitLength++; // move to next
                    if (_currentTrigger.HitLength == _currentTrigger.TriggerString.Length) // if reach end
                    {
                        // Removed before invoking so the action sees the set without this trigger
                        // and can add new ones safely.
                        RemoveTrigger(_currentTrigger);
                        _currentTrigger.OnTrigged.Invoke();
                    }
                }
                else // if missmatch
                {
                    _currentTrigger.HitLength = 0;
                    _currentTrigger = null;
                    _waitingForTrigger = true;
                }
            }
            else
            {
                if (this.ContainsFirst(c)) // cheking if we have new trigger that we wait
                {
                    _waitingForTrigger = false;
                    // Works because Triggers is sorted by FirstChar and _triggerChars mirrors it;
                    // with two triggers sharing a first char, IndexOf picks the first.
                    _currentTrigger = this.Triggers[_triggerChars.IndexOf(c)];
                    if (_currentTrigger.TriggerString.Length == 1)
                    {
                        RemoveTrigger(_currentTrigger); // removing trigger if it's length 1
                        _currentTrigger.OnTrigged.Invoke();
                    }
                    else
                    {
                        _currentTrigger.HitLength = 1;
                    }
                    
                }
            }

            // Runs on every char, matched or not, so expired triggers are dropped even mid-match.
            CheckLength(currentIndex); // removing old triggers
        }

        public void RemoveTrigger(StringTrigger trigger)
        {
            Triggers.Remove(trigger);
            _waitingForTrigger = true;
            MakeTriggers();
        }

        public void CheckLength(int currentIndex)
        {
            // _minMaxLength is the smallest InitialIndex + MaxLengthToCheck; e.g. triggers at 10
            // with 5 and at 0 with 20 give 15, so nothing expires before index 15.
            if (currentIndex < _minMaxLength) return; // if currentIndex is less than min triggers maxLength it's clear that we didn't reached any of MaxLengths
            // A null MaxLengthToCheck makes the comparison false, so such triggers never expire.
            if (Triggers.RemoveAll(x => currentIndex - x.InitialIndex >= x.MaxLengthToCheck) > 0) // if anyone of triggers didn't removed with first check
            {
                MakeTriggers(); // then we remake triggers
            }
        }

        public bool ContainsFirst(char c)
        {
            // MaxChar is the last of the sorted first chars, so anything above it has no trigger.
            if (c > MaxChar) return false; // if bigger than the biggest trigger char, there's no trigger for it
            foreach (var triggerChar in _triggerChars)
            {
                // _triggerChars is ascending, so passing c means it is absent.
                if (c < triggerChar) return false; //if cern lower than first char it means that have no triggers
                if (triggerChar == c) return true; // if equal, than we have triggers that waiting for it
            }

            return false;
        }

        /// <summary>
        /// Keeps _triggerChars, MaxChar and _minMaxLength in step with Triggers; with no triggers,
        /// _triggerChars is null and MaxChar and _minMaxLength keep old values.
        /// </summary>
        private void MakeTriggers() // need to call after each change 'Triggers'
        {
            if (Triggers.Count == 0)
            {
                _triggerChars = null;
                return;
            }

            _triggerChars = new char[Triggers.Count];
            // Stays int.MaxValue when no trigger has a MaxLengthToCheck, so CheckLength never
            // removes anything.
            _minMaxLength = int.MaxValue;
            for (int i = 0; i < Triggers.Count; i++)
            {
                StringTrigger selected = Triggers[i];
                _triggerChars[i] = selected.FirstChar;
                if (selected.MaxLengthToCheck!=null && selected.InitialIndex+selected.MaxLengthToCheck < _minMaxLength)
                    _minMaxLength = selected.InitialIndex + (int)selected.MaxLengthToCheck;
            }

            MaxChar = _triggerChars[_triggerChars.Length - 1];
        }

        public void Reset()
        {
            _waitingForTrigger = true;
            MakeTriggers();
            foreach (var trigger in Triggers)
            {
                trigger.HitLength = 0;
            }
        }

        #endregion
    }

    public class StringTrigger
    {
        public Action OnTrigged;
        public string TriggerString;
        public int InitialIndex;
        public int? MaxLengthToCheck;
        public int HitLength;

        /// <summary>
        /// Throws on an empty TriggerString.
        /// </summary>
        public char FirstChar => TriggerString[0];
    }
}
