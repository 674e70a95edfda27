/*
 * Converts PascalCase strings to lowercase hyphenated text.
 */
using System.Text.RegularExpressions;

namespace DalviVik.Helpers
{
    public static class StringExtensions
    {
        /// <summary>
        /// "SnippetImplementation" becomes "snippet-implementation".
        /// </summary>
        public static string ToKebabCase(this string value)
        {
            // Each capital not at the start gets a hyphen, so runs split letter by letter:
            // "HTMLPage" becomes "h-t-m-l-page".
            return Regex.Replace(value, "(?<!^)([A-Z])", "-$1").ToLowerInvariant();
        }
    }
}
