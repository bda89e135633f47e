/*
 * Fills brace placeholders in a callback string by plain text replacement, either one name for
 * every {0} or an array of names for {0}, {1} and so on; no format parsing takes place.
 */
using System;
using System.Web;

namespace Velvevio.Controls.Browser
{
    public static partial class Func
    {
        private const string REPLACE_NAME = "{0}";

        public static string SetCallbackObject(string func, string name)
        {
            if (func.IndexOf(REPLACE_NAME) < 0)
            {
                return func;
            }

            return func.Replace(REPLACE_NAME, name);
        }

        /// <summary>
        /// Fills the placeholders {0}, {1}, ... with the names in order, by the same literal replace.
        /// </summary>
        public static string SetCallbackObject(string func, object[] names)
        {
            for (int i = 0; i < names.Length; i++)
            {
                // Later passes also see text inserted by earlier ones: with names {"{1}", "x"},
                // "{0}" becomes "{1}" and then "x". A null name becomes empty text.
                func = func.Replace("{" + i + "}", Convert.ToString(names[i]));
            }
            return func;
        }
    }
}
