/*
 * Lazily splits a string on the platform newline sequence, starting at the given index.
 */
using System.Collections.Generic;

namespace Common
{
    public static class StringExtensions
    {
        public static IEnumerable<string> SplitLines(this string value, int start = 0)
        {
            int newlineLen = System.Environment.NewLine.Length;
            while (true)
            {
                int end = value.IndexOf(System.Environment.NewLine, start);
                if (end < 0)
                {
                    // The text after the last newline is always yielded, so "a", newline, "b",
                    // newline gives "a", "b" and a final "".
                    yield return value.Substring(start);
                    yield break;
                }
                yield return value.Substring(start, end - start);
                start = end + newlineLen;
            }
        }
    }
}
