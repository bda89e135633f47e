/*
 * Supplies the markup pieces a tag document is built from, namely the angle-bracket delimiters,
 * bare element names, and element names that carry a class or style attribute, all as static
 * read-only string properties. A private list gathers eight of these names for callers that need
 * to enumerate them.
 */
using System.Linq;

namespace Velvevio.Controls {
    public class TagCharEnum {
        /// <summary>
        /// Holds eight names, not every property below; the delimiters and the SPAN, ruby base,
        /// ruby parenthesis, original ruby, emphasis, font colour and text-combine tags are left
        /// out.
        /// </summary>
        private static readonly string[] tagCharList = {
            TagCharEnum.RUBY_TAG,
            TagCharEnum.RUBY_TEXT_TAG,
            TagCharEnum.UNDERLINE_TAG,
            TagCharEnum.UNDERLINE_STYLE_TAG,
            TagCharEnum.ITALIC_TAG,
            TagCharEnum.BOLD_TAG,
            TagCharEnum.SUPERSCRIPT_TAG,
            TagCharEnum.SUBSCRIPT_TAG
        };

        public static string OPEN_TAG {
            get { return "<"; }
        }

        public static string CLOSE_TAG {
            get { return ">"; }
        }

        public static string END_TAG {
            // Joined with BOLD_TAG and CLOSE_TAG this gives "</B>".
            get { return "</"; }
        }
        public static string SPAN_TAG {
            get { return "SPAN"; }
        }
        public static string RUBY_TAG {
            get { return "RUBY"; }
        }
        public static string RUBY_ORIGINAL_TAG {
            get { return "RUBY class=original"; }
        }
        public static string RUBY_BASE_TAG {
            get { return "RB"; }
        }
        public static string RUBY_TEXT_TAG {
            get { return "RT"; }
        }
        public static string RUBY_PARENTH_TAG {
            get { return "RP"; }
        }
        public static string BOLD_TAG {
            get { return "B"; }
        }
        public static string ITALIC_TAG {
            get { return "I"; }
        }
        public static string UNDERLINE_TAG {
            get { return "U"; }
        }
        public static string UNDERLINE_STYLE_TAG {
            get { return "SPAN class=underline"; }
        }
        public static string EMPHASIS_STYLE_TAG {
            get { return "SPAN class=em_"; }
        }
        public static string FONTCOLOR_STYLE_TAG {
            get { return "SPAN style=color"; }
        }
        public static string TEXTCOMBINE_STYLE_TAG {
            get { return "SPAN class=tcy"; }
        }
        public static string SUPERSCRIPT_TAG {
            get { return "SUP"; }
        }
        public static string SUBSCRIPT_TAG {
            get { return "SUB"; }
        }
        /// <summary>
        /// ToArray returns a new array on each read, so callers cannot change the private list or
        /// its order.
        /// </summary>
        public static string[] TAG_CHAR_ENUM_LIST {
            get { return tagCharList.ToArray(); }
        }
    }
}
