/*
 * Replaces substrings by position or between ordinal markers, keeping the markers themselves and
 * returning the text unchanged when the start marker is absent.
 */
using System;

namespace Common.String
{
    public class StringReplacer
    {
        public string ReplaceStringBetween(string text, string start, string end, string to, bool allowEndToNotExistInText = true)
        {
            var result = text;

            var startIndex = text.IndexOf(start, StringComparison.Ordinal);
            if (startIndex >= 0)
            {
                var endIndex = text.IndexOf(end, startIndex + start.Length, StringComparison.Ordinal);
                if (endIndex >= 0)
                    result = ReplaceAt(text, startIndex + start.Length, endIndex - (startIndex + start.Length), to);
                else if (endIndex == -1 & allowEndToNotExistInText)
                    result = ReplaceAt(text, startIndex + start.Length, to);
            }

            return result;
        }


        public string ReplaceAt(string text, int index, int length, string to)
        {
            // Math.Min clips the removed length at the end of the text, so "abcdef", index 4,
            // length 10, "X" removes "ef" and gives "abcdX".
            return text.Remove(index, Math.Min(length, text.Length - index)).Insert(index, to);
        }

        public string ReplaceAt(string text, int index, string to)
        {
            return text.Remove(index).Insert(index, to);
        }
    }
}
