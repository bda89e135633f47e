/*
 * Holds the fixed CSS strings (selectors, property names and values) for styling the page shown in
 * the browser control, plus two nested interfaces and an event-args type. The constants come in
 * selector, property and value sets, so a matching group of names gives one complete rule. Two of
 * them are composite format strings that still need a name or text filled in. IReaderWriterLock
 * repeats the public members of ReaderWriterLockSlim so a lock can be used through an interface,
 * and CrashingEventArgs carries the page body's HTML as an event payload.
 */
using System;
using System.Threading;

namespace Velvevio.Controls.Browser
{
    /// <summary>
    /// ブラウザコントロール
    /// </summary>
    public partial class ViewBrowser : VelvevioWebControl
    {

        protected partial class ScrollTopV : AbstructScrollV {
        }

        #region CssTxt内でつかう定数の定義

        /// <summary>
        /// Every member is a const string, so its value is built into each place that uses it. Many
        /// selectors are comma lists that apply one rule to several elements; for example,
        /// HEADING_SELECTOR matches the span directly inside any of h1 to h6.
        /// </summary>
        protected static class CssText
        {
            public const string CURSOR_SELECTOR = "span";
            public const string CURSOR_PROPERTY = "cursor";
            public const string CURSOR_TEXT_VALUE = "text";
            /// <summary>
            /// This is the cursor value for the vertical case, kept beside CURSOR_TEXT_VALUE, which
            /// holds the value for horizontal text.
            /// </summary>
            public const string CURSOR_VERTICAL_TEXT_VALUE = "crosshair";
            public const string IMAGE_SELECTOR = "img";
            public const string IMAGE_HIDDEN_PROPERTY = "display";
            public const string IMAGE_HIDDEN_VALUE = "none";
            public const string IMAGE_PADDING_PROPERTY = "padding";
            public const string IMAGE_PADDING_VALUE = "3px";
            public const string FIGURE_SELECTOR = "figure";
            public const string FIGCAPTION_SELECTOR = "figcaption";
            public const string RUBY_HIDDEN_SELECTOR = "rt";
            public const string RUBY_HIDDEN_PROPERTY = "display";
            public const string RUBY_HIDDEN_VALUE = "none";
            /// <summary>
            /// This descendant selector matches only rt elements inside a ruby with class
            /// "original", while RUBY_HIDDEN_SELECTOR matches every rt.
            /// </summary>
            public const string TEXTUALLY_RUBY_VISIBLE_SELECTOR = "ruby.original rt";
            public const string TEXTUALLY_RUBY_BACKGROUND_COLOR = "background-color";
            public const string CONTENTEDITABLE_TRUE = "true";
            public const string CONTENTEDITABLE_FALSE = "false";
            public const string HEADING_SELECTOR = "h1 > span, h2 > span, h3 > span, h4 > span, h5 > span, h6 > span";
            public const string SKIPPABLE_SELECTOR = ".normal, .front, .special, .note, .noteref, .annotation, .help, .sidebar, .index";
            public const string GROUP_SELECTOR = ".group";
            /// <summary>
            /// It matches spans directly inside paragraphs, table cells, divs and list items, and
            /// it matches img and figcaption elements only when they carry an id attribute.
            /// </summary>
            public const string PHRASE_SELECTOR = "p > span, td > span, div > span, li > span, img[id], figcaption[id]";
            public const string PHRASE_BOX_PROPERTY = "border";
            public const string PHRASE_BOX_STYLE = "solid 2px";
            public const string PHRASE_BOX_MARGIN_PROPERTY = "margin";
            public const string PHRASE_BOX_MARGIN_STYLE = "auto 0.15em";
            public const string PARAGRAPH_SELECTOR = "p";
            /// <summary>
            /// This adjacent-sibling selector matches only a p that directly follows a figure;
            /// DIV_PARAGRAPH_SELECTOR does the same for a p after a div.
            /// </summary>
            public const string FIGURE_PARAGRAPH_SELECTOR = "figure + p";
            public const string PARAGRAPH_BOX_MARGINTOP_PROPERTY = "margin-top";
            public const string PARAGRAPH_BOX_MARGINRIGHT_PROPERTY = "margin-right";
            public const string PARAGRAPH_BOX_MARGIN_STYLE = "0em";
            public const string PARAGRAPH_BOX_MARGINTOP_STYLE = "0.5em";
            public const string DIV_PARAGRAPH_SELECTOR = "div + p";
            public const string WRITEINGMODE_SELECTOR = "body";
            /// <summary>
            /// The property is WebKit-prefixed. Its vertical value "vertical-rl" runs lines top to
            /// bottom and stacks them from right to left.
            /// </summary>
            public const string WRITEINGMODE_PROPERTY = "-webkit-writing-mode";
            public const string WRITEINGMODE_HORIZONTAL = "horizontal-tb";
            public const string WRITEINGMODE_VERTICAL = "vertical-rl";
            public const string DIRECTION_SELECTOR = "body";
            public const string DIRECTION_PROPERTY = "direction";
            public const string DIRECTION_LEFTTORIGHT = "ltr";
            public const string DIRECTION_RIGHTTOLEFT = "rtl";
            public const string FONTFAMILY_SELECTOR = "body, h1, h2, h3, h4, h5, h6";
            public const string FONTFAMILY_PROPERTY = "font-family";
            public const string FONTFAMILY_DEFAULT = "ＭＳ ゴシック";
            public const string FONTSIZE_SELECTOR = "body, table";
            public const string FONTSIZE_PROPERTY = "font-size";
            public const string WHITE_SPACE_SELECTOR = "body, td";
            public const string WHITE_SPACE_PROPERTY = "white-space";
            public const string WHITE_SPACE_VALUE = "pre-wrap";
            public const string RUBY_FONTSIZE_SELECTOR = "rt";
            public const string RUBY_FONTSIZE_PROPERTY = "font-size";
            public const string HEDDING_LEVEL1_FONTSIZE_SELECTOR = "h1 > span";
            public const string HEDDING_FONTSIZE_PROPERTY = "font-size";
            public const string HIGHLIGHT_FONT_COLOR = "font-color";
            public const string HIGHLIGHT_BACKGROUND_COLOR = "background-color";
            public const string UNDERLINE_SOLID_SELECTOR = ".underline-solid";
            public const string UNDERLINE_DOTTED_SELECTOR = ".underline-dotted";
            public const string UNDERLINE_DASHED_SELECTOR = ".underline-dashed";
            public const string UNDERLINE_DOUBLE_SELECTOR = ".underline-double";
            /// <summary>
            /// In vertical-rl text the underline is drawn as a right border, and in horizontal text
            /// as a bottom border, so the style and width properties are chosen as a pair by
            /// writing mode.
            /// </summary>
            public const string UNDERLINE_VERTICAL_STYLE_PROPERTY = "border-right-style";
            public const string UNDERLINE_HORIZONTAL_STYLE_PROPERTY = "border-bottom-style";
            public const string UNDERLINE_VERTICAL_WIDTH_PROPERTY = "border-right-width";
            public const string UNDERLINE_HORIZONTAL_WIDHT_PROPERTY = "border-bottom-width";
            public const string UNDERLINE_SOLID_STYLE_VALUE = "solid";
            public const string UNDERLINE_DOTTED_STYLE_VALUE = "dotted";
            public const string UNDERLINE_DASHED_STYLE_VALUE = "dashed";
            public const string UNDERLINE_DOUBLE_STYLE_VALUE = "double";
            public const string UNDERLINE_SOLID_WIDTH_VALUE = "1px";
            public const string UNDERLINE_DOTTED_WIDTH_VALUE = "1px";
            public const string UNDERLINE_DASHED_WIDTH_VALUE = "1px";
            /// <summary>
            /// A CSS double border needs at least 3px to show two lines with a gap between them; at
            /// 1px it would draw as a single line. UNDERLINE_ZERO_WIDTH_VALUE removes the line.
            /// </summary>
            public const string UNDERLINE_DOUBLE_WIDTH_VALUE = "3px";
            public const string UNDERLINE_ZERO_WIDTH_VALUE = "0px";
            public const string EMPHASIS_PROPERTY = "-webkit-text-emphasis";
            public const string EMPHASIS_DISC_SELECTOR = ".em_disc";
            public const string EMPHASIS_DISC_VALUE = "filled dot black";
            public const string EMPHASIS_LARGE_CIRCLE_SELECTOR = ".em_large-circle";
            public const string EMPHASIS_LARGE_CIRCLE_VALUE = "circle black";
            public const string EMPHASIS_ACCENT_SELECTOR = ".em_accent";
            public const string EMPHASIS_ACCENT_VALUE = "filled sesame black";
            public const string EMPHASIS_DOT_SELECTOR = ".em_dot";
            public const string EMPHASIS_DOT_VALUE = "filled double-circle black";
            public const string EMPHASIS_TRIANGLE_SELECTOR = ".em_triangle";
            public const string EMPHASIS_TRIANGLE_VALUE = "triangle black";
            public const string TEXT_COMBINE_SELECTOR = ".tcy";
            /// <summary>
            /// With the value "horizontal", characters in .tcy elements are set side by side inside
            /// a vertical line.
            /// </summary>
            public const string TEXT_COMBINE_PROPERTY = "-webkit-text-combine";
            public const string TEXT_COMBINE_HORIZONTAL_VALUE = "horizontal";
            public const string FONTCOLOR_SELECTOR = "body, a";
            public const string FONTCOLOR_PROPERTY = "color";
            public const string BACKCOLOR_SELECTOR = "body";
            public const string BACKCOLOR_PROPERTY = "background-color";
            public const string LINE_HEIGHT_SELECTOR = "p > span, td > span, section > span, li > span, div > span";
            public const string LINE_HEIGHT_PROPERTY = "line-height";
            /// <summary>
            /// These line heights are unitless digit strings: ORIGINAL and NONE are both 100, SMALL
            /// is 120, MEDIUM is 180 and LARGE is 225. Any unit or conversion is left to the code
            /// that reads them.
            /// </summary>
            public const string LINE_HEIGHT_ORIGINAL = "100";
            public const string LINE_HEIGHT_NONE = "100";
            public const string LINE_HEIGHT_SMALL = "120";
            public const string LINE_HEIGHT_MEDIUM = "180";
            public const string LINE_HEIGHT_LARGE = "225";
            /// <summary>
            /// The column-count property pairs with class selectors: .multicol2, .multicol3 and
            /// .multicol4 take the values 2, 3 and 4.
            /// </summary>
            public const string DANGUMI_PROPERTY = "-webkit-column-count";
            public const string DANGUM_2_SELECTOR = ".multicol2";
            public const string DANGUM_2_VALUE = "2";
            public const string DANGUM_3_SELECTOR = ".multicol3";
            public const string DANGUM_3_VALUE = "3";
            public const string DANGUM_4_SELECTOR = ".multicol4";
            public const string DANGUM_4_VALUE = "4";
            /// <summary>
            /// The value "always" forces a column break before every element with class
            /// columnbreak.
            /// </summary>
            public const string COLUMNBREAK_PROPERTY = "-webkit-column-break-before";
            public const string COLUMNBREAK_SELECTOR = ".columnbreak";
            public const string COLUMNBREAK_VALUE = "always";
            /// <summary>
            /// This is a format string with one placeholder used twice. For example, String.Format
            /// with "p1" gives "#p1:after, .p1:after", so the generated content matches whether the
            /// name is an element id or a class.
            /// </summary>
            public const string PRON_SELECTOR = "#{0}:after, .{0}:after";
            public const string PRON_PADDING_PROPERTY = "padding";
            public const string PRON_PADDING_VALUE = "0px 3px";
            public const string PRON_BORDERRADIUS_PROPERTY = "-webkit-border-radius";
            public const string PRON_BORDERRADIUS_VALUE = "10px";
            public const string PRON_BACKGROUND_PROPERTY = "background";
            public const string PRON_BACKGROUND_VALUE = "LimeGreen";
            public const string PRON_CONTENT_PROPERTY = "content";
            /// <summary>
            /// The CSS content property needs a quoted string, so formatting with abc yields "abc"
            /// with its double quotes included.
            /// </summary>
            public const string PRON_CONTENT_VALUE = "\"{0}\"";
            public const string LINK_SELECTOR = "a";
            public const string LINK_PROPERTY = "pointer-events";
            /// <summary>
            /// Setting pointer-events to none on every a element stops links from reacting to
            /// clicks.
            /// </summary>
            public const string LINK_VALUE = "none";
            public const string SUP_SUB_FONTSIZE_PROPERTY = "font-size";
            public const string SUP_SUB_V_ALIGN_PROPERTY = "vertical-align";
            public const string SUP_SUB_SPACING_PROPERTY = "letter-spacing";
            public const string SUP_SELECTOR = "sup";
            public const string SUP_FONTSIZE_VERTICAL_VALUE = "0.5em";
            /// <summary>
            /// Superscripts are raised by 1.0em and subscripts lowered by 0.3em. Their font sizes
            /// are 0.5em and 0.4em, and letter spacing is zero for both.
            /// </summary>
            public const string SUP_V_ALIGN_VALUE = "1.0em";
            public const string SUP_SPACING_VALUE = "0px";
            public const string SUB_SELECTOR = "sub";
            public const string SUB_FONTSIZE_VERTICAL_VALUE = "0.4em";
            public const string SUB_V_ALIGN_VALUE = "-0.3em";
            public const string SUB_SPACING_VALUE = "0px";
            /// <summary>
            /// This is the standard XHTML namespace name, used when elements are handled in a
            /// namespace-aware XHTML DOM.
            /// </summary>
            public const string XHTML_NS = "http://www.w3.org/1999/xhtml";
        }

        #endregion

        #region IFactoryItem

        /// <summary>
        /// An implementer reports through CheckParams whether the given strings are acceptable.
        /// Because of params, callers may pass zero or more strings or a ready array, so the array
        /// can be empty.
        /// </summary>
        protected interface IFactoryItem
        {
            bool CheckParams(params string[] param);
        }

        #endregion

        #region ReaderWriterLock

        /// <summary>
        /// Each member matches one of ReaderWriterLockSlim's, including Dispose, so a class can
        /// meet this interface by forwarding each call to a ReaderWriterLockSlim.
        /// </summary>
        protected interface IReaderWriterLock : IDisposable
        {
            /// <summary>
            /// These counters describe the lock state at the moment they are read. With several
            /// threads, the values can change right away, so they suit diagnostics, not decisions.
            /// </summary>
            int CurrentReadCount { get; }
            bool IsReadLockHeld { get; }
            bool IsUpgradeableReadLockHeld { get; }
            bool IsWriteLockHeld { get; }
            LockRecursionPolicy RecursionPolicy { get; }
            int RecursiveReadCount { get; }
            int RecursiveUpgradeCount { get; }
            int RecursiveWriteCount { get; }
            int WaitingReadCount { get; }
            int WaitingUpgradeCount { get; }
            int WaitingWriteCount { get; }

            /// <summary>
            /// When the lock is backed by ReaderWriterLockSlim, each Enter must be matched by the
            /// Exit of the same kind on the same thread. Only one thread at a time may hold the
            /// upgradeable read lock, and while holding it, that thread may enter the write lock.
            /// </summary>
            void EnterReadLock();
            void EnterUpgradeableReadLock();
            void EnterWriteLock();
            void ExitReadLock();
            void ExitUpgradeableReadLock();
            void ExitWriteLock();
            /// <summary>
            /// These return false if the lock is not gained within the timeout. With
            /// ReaderWriterLockSlim, a timeout of 0 tries once and -1 waits with no limit.
            /// </summary>
            bool TryEnterReadLock(int millisecondsTimeout);
            bool TryEnterReadLock(TimeSpan timeout);
            bool TryEnterUpgradeableReadLock(int millisecondsTimeout);
            bool TryEnterUpgradeableReadLock(TimeSpan timeout);
            bool TryEnterWriteLock(int millisecondsTimeout);
            bool TryEnterWriteLock(TimeSpan timeout);
        }

        #endregion
    }


    /// <summary>
    /// These event arguments carry the HTML inside the page body when the Crashing event is raised.
    /// </summary>
    public class CrashingEventArgs : EventArgs
    {

        public CrashingEventArgs()
        {
        }
        /// <summary>
        /// The parameterless constructor leaves this property null until the code raising the event
        /// sets it.
        /// </summary>
        public string BodyInnerHtml { get; set; }
    }
}
