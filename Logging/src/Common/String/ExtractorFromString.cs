/*
 * Stateless helpers that cut substrings out of text by markers, split text around a separator,
 * take its first or last characters, or break it into lines. Every search uses ordinal comparison,
 * so results do not depend on culture. When a marker is not found, the marker-based methods return
 * empty strings, except where an allow flag keeps the text.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Common.String
{
    internal class ExtractorFromString
    {
        public string GetStringBetween(string text, string start, string end, bool allowEndToNotExistInText = true)
        {
            var extractedText = string.Empty;

            var firstIndexOfStart = text.IndexOf(start, StringComparison.Ordinal);
            if (firstIndexOfStart >= 0)
            {
                // The end marker is searched for only after the start marker, so with "[" and "]"
                // both "a[b]c" and "a]x[b]c" give "b".
                var firstIndexOfEnd = text.IndexOf(end, firstIndexOfStart + start.Length, StringComparison.Ordinal);
                if (firstIndexOfEnd >= 0)
                {
                    extractedText = text.Substring(startIndex: firstIndexOfStart + start.Length, length: firstIndexOfEnd - (firstIndexOfStart + start.Length));
                }
                else if ((firstIndexOfEnd == -1) & allowEndToNotExistInText)
                {
                    // If the end marker is missing and the flag allows it, the rest after the
                    // start marker is returned, so "a[bc" gives "bc"; otherwise the result stays
                    // empty.
                    extractedText = text.Substring(startIndex: firstIndexOfStart + start.Length);
                }
            }

            return extractedText;
        }

        public string GetStringAfter(string text, string separator)
        {
            var extractedText = string.Empty;

            var indexOfSeparator = text.IndexOf(separator, StringComparison.Ordinal);
            if (indexOfSeparator >= 0)
            {
                extractedText = text.Substring(startIndex: indexOfSeparator + separator.Length);
            }

            return extractedText;
        }

        public Tuple<string, string> SplitFirst_RestBeginsWithSeparator(string text, string separator, bool allowSeparatorToNotExistInText = false)
        {
            // Splits at the first separator and keeps the separator at the front of the second
            // item: "k=v=w" with "=" gives ("k", "=v=w").
            var firstIndexOfSep = text.IndexOf(separator, StringComparison.Ordinal);
            if (firstIndexOfSep >= 0)
            {
                var first = text.Substring(startIndex: 0, length: firstIndexOfSep);
                var rest = text.Substring(startIndex: firstIndexOfSep);
                return new Tuple<string, string>(first, rest);
            }

            // When the separator is absent, the whole text becomes the first item only if this
            // flag is set; otherwise both items are empty.
            if (allowSeparatorToNotExistInText)
            {
                return new Tuple<string, string>(text, string.Empty);
            }
            return new Tuple<string, string>(string.Empty, string.Empty);
        }

        public Tuple<string, string> SplitFirst_RestStartsAfterSeparator(string text, string separator)
        {
            var firstIndexOfSep = text.IndexOf(separator, StringComparison.Ordinal);
            if (firstIndexOfSep >= 0)
            {
                // Same first split, but the separator is dropped: "k=v=w" gives ("k", "v=w").
                return new Tuple<string, string>(item1: text.Substring(startIndex: 0, length: firstIndexOfSep), item2: text.Substring(startIndex: firstIndexOfSep + separator.Length));
            }

            return new Tuple<string, string>(item1: string.Empty, item2: string.Empty);
        }

        public Tuple<string, string> SplitRest_LastStartsAfterSeparator(string text, string separator)
        {
            // Splits at the last separator: "k=v=w" gives ("k=v", "w").
            var lastIndexOfSep = text.LastIndexOf(separator, StringComparison.Ordinal);
            if (lastIndexOfSep >= 0)
            {
                return new Tuple<string, string>(item1: text.Substring(startIndex: 0, length: lastIndexOfSep), item2: text.Substring(startIndex: lastIndexOfSep + separator.Length));
            }

            return new Tuple<string, string>(item1: string.Empty, item2: string.Empty);
        }

        public string GetBeginning_Nothrow(string text, int countOfChars)
        {
            // Null text gives null; a count past the end is clamped, so ("abc", 5) gives "abc".
            return text?.Substring(0, countOfChars < text.Length ? countOfChars : text.Length);
        }

        public string GetEnd_Nothrow(string text, int countOfChars)
        {
            // Null text, or a count longer than the text, returns the text unchanged; ("abcd", 2)
            // gives "cd".
            if (text == null || (countOfChars > text.Length)) return text;

            return text?.Substring(startIndex: text.Length - countOfChars, length: countOfChars);
        }

        public List<string> GetLines(string text)
        {
            var result = new List<string>();
            using (var sr = new StringReader(text))
            {
                while (true)
                {
                    // ReadLine ends lines at \r\n, \n or \r and returns null at the end, so a
                    // trailing line break adds no empty final line and empty text gives an empty
                    // list.
                    var line = sr.ReadLine();
                    if (line == null) break;
                    result.Add(line);
                }
            }

            return result;
        }
    }
}
