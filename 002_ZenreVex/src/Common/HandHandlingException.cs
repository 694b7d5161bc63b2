/*
 * Keeps the processed hand alongside the message and inner exception.
 */
using System;

namespace ZenreVex.Common
{
    public partial class HandHandlingException
    {
        public HandHandlingException(string message, ParseAndProcess.Hand hand, Exception inner) : base(message, inner)
        {
            Hand = hand;
        }
    }
}
