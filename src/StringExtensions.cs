/*
 * Removes one occurrence of a string from the end or start of another when it matches under the
 * given comparison; otherwise the input is returned unchanged.
 */
using System;

namespace Blog
{
    public static class StringExtensions
    {
        public static string TrimEnd(this string input, string toRemove, StringComparison comparison)
        {
            if (input.EndsWith(toRemove, comparison))
            {
                // Only one copy is cut: "a.md.md" minus ".md" gives "a.md".
                return input.Substring(0, input.Length - toRemove.Length);
            }

            return input;
        }

        public static string TrimStart(this string input, string toRemove, StringComparison comparison)
        {
            if (input.StartsWith(toRemove, comparison))
            {
                return input.Substring(toRemove.Length);
            }

            return input;
        }
    }
}
