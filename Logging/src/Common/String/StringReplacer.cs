/*
 * Replaces the text between two markers while keeping the markers, or replaces everything from an
 * index onward, using ordinal searches. With markers "[" and "]" and replacement "x", "a[b]c"
 * becomes "a[x]c".
 */
using System;

namespace Common.String
{
    internal class StringReplacer
    {
        public string ReplaceStringBetween(string text, string start, string end, string to, bool allowEndToNotExistInText = true)
        {
            var result = text;

            var firstIndexOfStart = text.IndexOf(start, StringComparison.Ordinal);
            if (firstIndexOfStart >= 0)
            {
                var firstIndexOfEnd = text.IndexOf(end, firstIndexOfStart + start.Length, StringComparison.Ordinal);
                if (firstIndexOfEnd >= 0)
                {
                    result = ReplaceAt(text, firstIndexOfStart + start.Length, firstIndexOfEnd - (firstIndexOfStart + start.Length), to);
                }
                else if ((firstIndexOfEnd == -1) & allowEndToNotExistInText)
                {
                    // With no end marker and the flag set, everything after the start marker is
                    // replaced, so "a[bc" becomes "a[x"; text without the start marker comes back
                    // unchanged.
                    result = ReplaceAt(text, firstIndexOfStart + start.Length, to);
                }
            }

            return result;
        }

        public string ReplaceAt(string text, int index, int length, string to)
        {
            // The removed length is clamped to the end of the text, so a length that runs past the
            // end replaces only the tail.
            return text.Remove(index, Math.Min(length, text.Length - index)).Insert(index, to);
        }

        public string ReplaceAt(string text, int index, string to)
        {
            return text.Remove(index).Insert(index, to);
        }
    }
}
