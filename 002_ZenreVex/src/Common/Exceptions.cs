/*
 * Declares the exceptions raised for fatal data errors and for failures while parsing, handling or
 * processing a hand history. The hand exceptions keep the hand or its raw history text and
 * override ToString to print labelled sections: the message, that text, the stack trace and the
 * inner exception. LoadingBaseStatsException derives from DataFatalException, so a handler for
 * DataFatalException also catches it.
 */
using System;

namespace ZenreVex.Common
{
    public class DataFatalException : Exception
    {
        public DataFatalException()
        {
        }

        public DataFatalException(string message)
            : base(message)
        {
        }

        public DataFatalException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    public partial class HandHandlingException: Exception
    {
        public ParseAndProcess.Hand Hand;

        public HandHandlingException(ParseAndProcess.Hand hand, Exception inner): this("Exception in hand handling", hand, inner)
        {
        }

        public override string ToString()
        {
            // Sections are separated by CRLF pairs, so the log shows labelled blocks in this
            // order: message, hand history, stack, inner exception.
            return string.Format("{0}\r\nHh\r\n{1}\r\n\r\nStack\r\n{2}\r\n\r\nInner\r\n{3}", Message, Hand.HH, StackTrace, InnerException);
        }
    }

    public partial class HandParsingException : Exception
    {
        public string Hh
        {
            get; set;
        }

        public HandParsingException(string hh, Exception inner): this("Hand parsing exception", hh, inner)
        {
        }

        public override string ToString()
        {
            // Placeholder {3} puts Message first although it is passed last. This format uses bare
            // LF line ends, unlike the others.
            return string.Format("{3}\nHh\n{0}\n\nStackTrace\n{1}\n\nInnerStackTrace\n{2}", Hh, StackTrace, InnerException, Message);
        }
    }

    public class HandProcessingException : Exception
    {
        public string Hh { get; set; }
        public ParseAndProcess.Hand Hand;

        public HandProcessingException()
        {
        }

        public HandProcessingException(string message)
            : base(message)
        {
        }

        public HandProcessingException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public HandProcessingException(ParseAndProcess.Hand hand, Exception inner)
            : base("Exception in hand processing", inner)
        {
            Hand = hand;
            // A null hand leaves both Hand and Hh null and does not throw, thanks to the
            // null-conditional.
            Hh = hand?.HHString;
        }
        
        public override string ToString()
        {
            // When no history string is set, this falls back to the hand's DynamicMessage as JSON.
            // With neither present, the Hh section is empty.
            return string.Format("{0}\r\nHh\r\n{1}\r\n\r\nStackTrace\r\n{2}\r\n\r\nInner\r\n{3}", Message,
                Hh ?? Hand?.DynamicMessage?.ToJson(), StackTrace, InnerException);
        }
    }

    public class LoadingBaseStatsException : DataFatalException
    {
        public LoadingBaseStatsException()
        {
        }

        public LoadingBaseStatsException(string message)
            : base(message)
        {
        }

        public LoadingBaseStatsException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
