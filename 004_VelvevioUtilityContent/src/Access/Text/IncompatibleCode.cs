/*
 * Removes every run of control characters, plus the characters named by the IncompatibleCodeType
 * enum, from a string in place, using one combined regex whose matches are replaced with nothing.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Velvevio.Utility.Content.Access.Text
{
    public static class IncompatibleCode
    {
        /// <summary>
        /// Tab, line feed and carriage return lie outside these ranges, so they are kept.
        /// </summary>
        private const System.String controlCharacters = "[\\u0001-\\u0008]|[\\u000B]|[\\u000C]|[\\u000E-\\u001f]|[\\u007f]";

        public static void RemoveCode(ref System.String text)
        {
            System.String pattern = "(" + controlCharacters + "|" + GetRegexIncompatibleCode() + ")+";
            text = System.Text.RegularExpressions.Regex.Replace(text, pattern, System.String.Empty);
        }

        private static System.String GetRegexIncompatibleCode()
        {
            System.String[] names = System.Enum.GetNames(typeof(IncompatibleCodeType));
            // Each enum member name goes after a backslash in its own bracket class, so every name
            // must form a valid regex escape.
            return "([\\" + System.String.Join("]|[\\", names) + "])+";
        }
    }
}
