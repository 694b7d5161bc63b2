/*
 * Tells whether a hand history file path has a supported extension.
 */
using System;
using System.Dynamic;
using Common.Annotations;

namespace ZenreVex.ParseAndProcess
{
    public class HhFileFormatHelper
    {
        #region MEMBERS

        public static readonly string SupportedFormatsString = "*.txt, *.xml";

        #endregion
        #region METHODS
        public static bool HasSupportedHhFileFormat (string filePath)
        {
            // The comparison is case-sensitive, so "hand.TXT" is not accepted.
            return filePath.EndsWith(".txt") ||
                   filePath.EndsWith(".xml");
        }

        #endregion
    }
}
