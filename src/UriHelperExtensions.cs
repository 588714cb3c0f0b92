// Copied from AspNetCore source code, to make it available to external NavigationManager implementers.

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Primitives;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Blog
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class UriHelperExtensions
    {
        /// <summary>
        /// Takes the text from the first '?' of the current URI. A URI with no '?', or with one at
        /// index 0, gives null.
        /// </summary>
        public static Dictionary<string, StringValues> ParseQuery(this NavigationManager navManager)
        {
            var uri = navManager.Uri;

            var start = uri.IndexOf('?');

            if (start <= 0)
                return null;

            string queryString = uri.Substring(start);

            return ParseQuery(queryString);
        }


        /// <summary>
        /// Parses "?a=1&amp;b=2&amp;a=3" into a=[1,3] and b=[2]. Items are split on '&amp;'; in
        /// each name and value, '+' becomes a space and percent escapes are decoded. An item
        /// without '=' becomes a key with an empty value and is not decoded. Null, empty or a bare
        /// "?" gives null.
        /// </summary>
        public static Dictionary<string, StringValues> ParseQuery(string queryString)
        {
            if (string.IsNullOrEmpty(queryString) || queryString == "?")
            {
                return null;
            }

            var accumulator = new Dictionary<string, StringValues>();

            int scanIndex = 0;
            if (queryString[0] == '?')
            {
                scanIndex = 1;
            }

            int textLength = queryString.Length;
            // equalIndex tracks the next '=' at or after the current item, and textLength stands
            // for none left.
            int equalIndex = queryString.IndexOf('=', StringComparison.Ordinal);
            if (equalIndex == -1)
            {
                equalIndex = textLength;
            }

            while (scanIndex < textLength)
            {
                int delimiterIndex = queryString.IndexOf('&', scanIndex);
                if (delimiterIndex == -1)
                {
                    delimiterIndex = textLength;
                }

                // The '=' belongs to this item only if it comes before the next '&'; otherwise the
                // item has no value.
                if (equalIndex < delimiterIndex)
                {
                    // Leading whitespace in the name is skipped; trailing whitespace and the value
                    // are kept as they are.
                    while (scanIndex != equalIndex && char.IsWhiteSpace(queryString[scanIndex]))
                    {
                        ++scanIndex;
                    }

                    string name = queryString.Substring(scanIndex, equalIndex - scanIndex);
                    string value = queryString.Substring(equalIndex + 1, delimiterIndex - equalIndex - 1);
                    Append(accumulator,
                        Uri.UnescapeDataString(name.Replace('+', ' ')),
                        Uri.UnescapeDataString(value.Replace('+', ' ')));

                    // The search resumes from the '&' so that the next item's '=' is found.
                    equalIndex = queryString.IndexOf('=', delimiterIndex);
                    if (equalIndex == -1)
                    {
                        equalIndex = textLength;
                    }
                }
                else
                {
                    // Empty items, such as the gap in "a=1&&b=2", add nothing.
                    if (delimiterIndex > scanIndex)
                    {
                        Append(accumulator, queryString.Substring(scanIndex, delimiterIndex - scanIndex), string.Empty);
                    }
                }

                scanIndex = delimiterIndex + 1;
            }

            return accumulator;
        }

        private static void Append(Dictionary<string, StringValues> accumulator, string key, string value)
        {
            // Repeated keys collect their values in order of appearance. Keys are compared
            // case-sensitively.
            accumulator[key] = accumulator.TryGetValue(key, out var existing)
                ? StringValues.Concat(existing, new StringValues(value))
                : new StringValues(value);
        }

        /// <summary>
        /// True only when the parameter occurs exactly once. A missing or repeated parameter, or no
        /// query at all, gives false with a null value: "?id=5" yields "5", while "?id=5&amp;id=6"
        /// gives false.
        /// </summary>
        public static bool TryParseQueryParameter(this NavigationManager navManager, string parameterName, out string value)
        {
            value = null;

            var queryParameters = ParseQuery(navManager);

            if (queryParameters == null)
                return false;

            if (queryParameters.TryGetValue(parameterName, out var values) && values.Count == 1)
            {
                value = values[0];
                return true;
            }

            return false;
        }
    }
}
