/*
 * Wraps a condition and a callback into a one-shot trigger. Check evaluates the condition until it
 * first holds, then runs the callback and returns true. Every later call returns false without
 * evaluating the condition.
 */
using System;

namespace ZenreVex.ParseAndProcess
{
    public class ParseTrigger : IParseTrigger
    {
        readonly Func<bool> check;
        readonly Action onTriggered;

        bool triggered = false;

        public ParseTrigger(Func<bool> check, Action onTriggered)
        {
            this.check = check;
            this.onTriggered = onTriggered;
        }

        public bool Check()
        {
            if (triggered) return false;

            if (check())
            {
                triggered = true;
                onTriggered();

                return true;
            }

            return false;
        }
    }
}
