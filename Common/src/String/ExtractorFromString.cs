/*
 * Cuts substrings out of text by ordinal search for marker strings and returns empty results when
 * a marker is absent; GetLines splits by line breaks instead.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Common.String
{
    public class ExtractorFromString
    {
        public string GetStringBetween(string text, string start, string end, bool allowEndToNotExistInText = true)
        {
            var extractedText = string.Empty;

            var startIndex = text.IndexOf(start, StringComparison.Ordinal);
            if (startIndex >= 0)
            {
                // The end marker is searched only after the start marker, so "a[x]b]" with markers
                // "[" and "]" gives "x".
                var endIndex = text.IndexOf(end, startIndex + start.Length, StringComparison.Ordinal);
                // When the end marker is missing, allowEndToNotExistInText chooses between the
                // rest of the text after the start marker and an empty string.
                if (endIndex >= 0)
                    extractedText = text.Substring(startIndex + start.Length, endIndex - (startIndex + start.Length));
                else if (endIndex == -1 & allowEndToNotExistInText)
                    extractedText = text.Substring(startIndex + start.Length);
            }

            return extractedText;
        }


        public string GetStringAfter(string text, string separator)
        {
            var extractedText = string.Empty;

            var startIndex = text.IndexOf(separator, StringComparison.Ordinal);
            if (startIndex >= 0) extractedText = text.Substring(startIndex + separator.Length);

            return extractedText;
        }


        public Tuple<string, string> SplitFirst_RestBeginsWithSeparator(string text, string separator, bool allowSeparatorToNotExistInText = false)
        {
            var indexOfSeparator = text.IndexOf(separator, StringComparison.Ordinal);
            if (indexOfSeparator >= 0)
            {
                var first = text.Substring(0, indexOfSeparator);
                // Unlike SplitFirst_RestStartsAfterSeparator, rest keeps the separator: "k=v"
                // split on "=" gives ("k", "=v").
                var rest = text.Substring(indexOfSeparator);

                return new Tuple<string, string>(first, rest);
            }

            // Without the separator the whole text becomes the first part only when allowed;
            // otherwise both parts are empty, as in the other split methods.
            if (allowSeparatorToNotExistInText) return new Tuple<string, string>(text, string.Empty);

            return new Tuple<string, string>(string.Empty, string.Empty);
        }

        public Tuple<string, string> SplitFirst_RestStartsAfterSeparator(string text, string separator)
        {
            var indexOfSeparator = text.IndexOf(separator, StringComparison.Ordinal);
            if (indexOfSeparator >= 0)
            {
                var first = text.Substring(0, indexOfSeparator);
                var rest = text.Substring(indexOfSeparator + separator.Length);

                return new Tuple<string, string>(first, rest);
            }

            return new Tuple<string, string>(string.Empty, string.Empty);
        }


        public Tuple<string, string> SplitRest_LastStartsAfterSeparator(string text, string separator)
        {
            // LastIndexOf splits at the last separator, so "a.b.c" on "." gives ("a.b", "c").
            var indexOfSeparator = text.LastIndexOf(separator, StringComparison.Ordinal);
            if (indexOfSeparator >= 0)
            {
                var first = text.Substring(0, indexOfSeparator);
                var rest = text.Substring(indexOfSeparator + separator.Length);

                return new Tuple<string, string>(first, rest);
            }

            return new Tuple<string, string>(string.Empty, string.Empty);
        }


        public string GetBeginning_Nothrow(string text, int countOfChars)
        {
            // Null text yields null, and a count beyond the length returns the whole text.
            return text?.Substring(0, countOfChars < text.Length ? countOfChars : text.Length);
        }

        public string GetEnd_Nothrow(string text, int countOfChars)
        {
            // A count beyond the length returns the whole text; otherwise the last chars are
            // taken, so "abcdef" with 2 gives "ef".
            if (text != null && countOfChars > text.Length) return text;

            return text?.Substring(text.Length - countOfChars, countOfChars);
        }


        public List<string> GetLines(string text)
        {
            var lines = new List<string>();
            // StringReader.ReadLine splits on "\r\n", "\n" or "\r" and drops the terminators, so a
            // trailing line break adds no empty last line.
            using (var reader = new StringReader(text))
            {
                while (true)
                {
                    var s = reader.ReadLine();
                    if (s == null) break;

                    lines.Add(s);
                }
            }

            return lines;
        }
    }
}
