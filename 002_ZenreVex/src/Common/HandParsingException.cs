/*
 * Keeps the hh text alongside the message and inner exception.
 */
using System;

namespace ZenreVex.Common
{
    public partial class HandParsingException
    {
        public HandParsingException(string message, string hh, Exception inner) : base(message, inner)
        {
            Hh = hh;
        }
    }
}
