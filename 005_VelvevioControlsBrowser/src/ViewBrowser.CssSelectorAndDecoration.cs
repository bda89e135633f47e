/*
 * Keeps page styling and text decoration in step with an Awesomium-hosted page. CssEditManager
 * inserts or removes a style element in the page head under a write lock, retrying with pauses
 * when the browser call throws. CssSelector collects unique-named property pairs and renders them
 * as one CSS rule, and CssSelectorFactory stores selectors in a dictionary keyed by their text and
 * refuses duplicates. Decoration describes an HTML tag with optional class and style, builds its
 * start and end tags, classifies itself from its name and attribute patterns, and matches against
 * name, class and style triples. DecorationCharacter pairs a character with its own decoration
 * factory.
 */
using Awesomium.Core;
using Velvevio.Controls.Browser;
using Velvevio.Controls.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace Velvevio.Controls.Browser {
    public partial class ViewBrowser : VelvevioWebControl {
        protected partial class CssEditManager {
            /// <summary>
            /// The write lock is taken before the null check, so removal waits for any other
            /// holder. Each attempt removes styleElement from the first head element; if every
            /// attempt throws, the method returns silently, and a retry count of zero makes no
            /// attempt at all.
            /// </summary>
            public void RemoveDummyStyle() {
                // コンストラクタ実行中はスルー。
                slimLock.EnterWriteLock();
                // This branch sits outside the try/finally, so it must release the lock itself.
                if (outer == null || outer.document == null) {
                    slimLock.ExitWriteLock();
                } else {
                    try {
                        // retry
                        for (int i = 0; i < Velvevio.Controls.Properties.Settings.Default.BrowserAccessRetryCnt; i++) {
                            try {
                                outer.document.getElementsByTagName("head").item(0).removeChild(styleElement);
                                // Returning from inside the try still runs the finally, so the
                                // lock is released exactly once.
                                return;
                            } catch {
                                // The exception is discarded; pending window messages are pumped
                                // and the thread waits the configured interval before the next
                                // attempt.
                                Application.DoEvents();
                                Thread.Sleep(Velvevio.Controls.Properties.Settings.Default.BrowserAccessRetryIntarval);
                            }
                        }
                    } finally {
                        slimLock.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// The script builds a JavaScript Function that takes an existing style element, or
            /// creates a text/css one when given undefined, appends it to the first head element
            /// and returns it. The function is then called with styleElement and, on success,
            /// UpdateStyle runs while the write lock is still held.
            /// </summary>
            public void AppendDummyStyle() {
                slimLock.EnterWriteLock();
                try {
                    // retry
                    for (int i = 0; i < Velvevio.Controls.Properties.Settings.Default.BrowserAccessRetryCnt; i++) {
                        try {
                            dynamic headJSObject = (JSObject)outer.ExecuteJavascriptWithResult(
                                @"new Function('styleElement','if(styleElement == undefined){var styleElement = document.createElement(""style"");styleElement.type = ""text/css"";}document.getElementsByTagName(""head"").item(0).appendChild(styleElement);return styleElement;')"
                            );
                            // Disposing the JSObject wrapper happens even on the early return.
                            using (headJSObject) {
                                // A null result throws nothing, so the loop moves straight to the
                                // next attempt without sleeping.
                                if (headJSObject != null) {
                                    headJSObject(styleElement);
                                    UpdateStyle();
                                    return;
                                }
                            }
                        } catch {
                            Application.DoEvents();
                            Thread.Sleep(Velvevio.Controls.Properties.Settings.Default.BrowserAccessRetryIntarval);
                        }
                    }
                } finally {
                    slimLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// A single CSS declaration, held as a name and value pair.
        /// </summary>
        protected class CssProperty {
            public CssProperty() {
                //nop
            }

            public string Name {
                get; set;
            }

            public string Value {
                get; set;
            }
        }

        /// <summary>
        /// A selector plus its declarations in insertion order; SetCssProperty keeps names unique
        /// within the list.
        /// </summary>
        protected class CssSelector : IFactoryItem {
            public CssSelector(string selector) {
                CssPropertyList = new List<CssProperty>();
                Selector = selector;
            }

            public string Selector {
                get; set;
            }

            public List<CssProperty> CssPropertyList {
                get; set;
            }

            /// <summary>
            /// Only the first argument is compared, by exact case-sensitive string equality, and an
            /// empty selector never matches.
            /// </summary>
            public bool CheckParams(params string[] param) {
                if (param == null || param.Length == 0)
                    return false;
                if (string.IsNullOrEmpty(this.Selector))
                    return false;
                return this.Selector.Equals(param[0]);
            }

            /// <summary>
            /// An existing property is updated in place, so it keeps the position where it was
            /// first added.
            /// </summary>
            public void SetCssProperty(string name, string value) {
                // 同名のプロパティが存在してるのか探す。
                var prop = GetCssProperty(name);
                if (prop == null) {
                    // ないなら追加
                    CssPropertyList.Add(new CssProperty {
                        Name = name,
                        Value = value,
                    });
                } else {
                    // あるなら更新
                    prop.Value = value;
                }
            }

            /// <summary>
            /// The value acts as a condition. Null or empty deletes the named property whatever it
            /// holds; otherwise the property is deleted only on an exact match, so with "red"
            /// stored, passing "blue" leaves it in place.
            /// </summary>
            public void DeleteCssProperty(string name, string value) {
                // 同名のプロパティが存在してるのか探す。
                var prop = GetCssProperty(name);
                if (prop != null && (string.IsNullOrEmpty(value) || value.Equals(prop.Value))) {
                    // 存在チェックだけなら削除する。
                    CssPropertyList.Remove(prop);
                }
            }

            public CssProperty GetCssProperty(string name) {
                // Find returns the first match or null. Names are compared case-sensitively, so
                // "Color" and "color" become separate entries.
                return CssPropertyList.Find(property => property.Name.Equals(name));
            }

            /// <summary>
            /// With selector ".a" and one property color red, the builder holds " color: red; " and
            /// the result is ".a {  color: red;  }". An empty list gives ".a {  }", and the doubled
            /// braces in the format string yield literal braces.
            /// </summary>
            public override string ToString() {
                StringBuilder sb = new StringBuilder();
                foreach (var item in this.CssPropertyList) {
                    sb.Append(String.Format(" {0}: {1}; ", item.Name, item.Value));
                }
                return string.Format("{0} {{ {1} }}", this.Selector, sb.ToString());
            }
        }

        /// <summary>
        /// Selectors are kept in the Dictionary that CollectionFactory creates, so each method
        /// casts the base collection back to that type.
        /// </summary>
        protected class CssSelectorFactory : AbstractFactory<KeyValuePair<string, CssSelector>> {
            /// <summary>
            /// Lookup is by selector text only, so a different instance with the same text removes
            /// the stored one. An absent key also returns true, so true means the selector is not
            /// stored afterwards.
            /// </summary>
            public bool Remove(CssSelector selector) {
                var colloection = collection as Dictionary<string, CssSelector>;
                if (!colloection.ContainsKey(selector.Selector)) {
                    return true;
                }
                return colloection.Remove(selector.Selector);
            }

            protected override ICollection<KeyValuePair<string, CssSelector>> CollectionFactory() {
                return new Dictionary<string, CssSelector>();
            }

            /// <summary>
            /// Returns null when no argument is given or the text is already stored, so an existing
            /// selector is never replaced; GetItem is the way to reach an existing one.
            /// </summary>
            protected override IFactoryItem ItemFactory(params string[] param) {
                if (param == null || param.Length == 0) {
                    return null;
                }

                var colloection = collection as Dictionary<string, CssSelector>;
                if (colloection.ContainsKey(param[0])) {
                    return null;
                }
                var result = new CssSelector(param[0]);
                colloection.Add(param[0], result);
                return result;
            }

            /// <summary>
            /// Returns null when no argument is given or the selector text is not stored.
            /// </summary>
            protected override IFactoryItem GetItem(params string[] param) {
                var colloection = collection as Dictionary<string, CssSelector>;
                if (param == null || param.Length == 0 || !colloection.ContainsKey(param[0])) {
                    return null;
                }
                return colloection[param[0]];
            }
        }

        /// <summary>
        /// An HTML tag name with optional class and inline style; Priority starts at 0.
        /// </summary>
        protected class Decoration : IFactoryItem {
            public Decoration() {
                this.Priority = 0;
            }

            public string Name {
                get; set;
            }

            public string Clazz {
                get; set;
            }

            public string Style {
                get; set;
            }

            public int Priority {
                get; set;
            }

            /// <summary>
            /// For example, name "span" with class "underline-solid" and no style gives &lt;span
            /// class="underline-solid"&gt;. For ruby tags the style is left out even when set.
            /// </summary>
            public string StratTag {
                get {
                    var result = "<" + Name;
                    if (!this.IsRuby()) {
                        if (!string.IsNullOrEmpty(Clazz)) {
                            result += @" class=""" + Clazz + @"""";
                        }
                        if (!string.IsNullOrEmpty(Style)) {
                            result += @" style=""" + Style + @"""";
                        }
                    } else {
                        // Ruby 専用スタイル
                        if (!string.IsNullOrEmpty(Clazz)) {
                            result += @" class=""" + Clazz + @"""";
                        }
                    }
                    result += ">";
                    return result;
                }
            }

            public string EndTag {
                get {
                    return "</" + Name + ">";
                }
            }

            /// <summary>
            /// The tag name must equal the name given for UnderLineSolid, and the anchored pattern
            /// requires the whole class to be one of the four underline classes, so
            /// "underline-solid x" fails; the style is not examined.
            /// </summary>
            public static bool IsUnderLine(string name, string clazz, string style) {
                if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(clazz)
                    && name.Equals(NameAttribute.GetName(DecorationEnum.UnderLineSolid)) // 略式にしたかったけど、取り出せないので仕方なく。
                    && Regex.IsMatch(clazz, "^underline-(solid|dotted|dashed|double)$")) {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Same shape as the underline test, with the whole class required to be one of the
            /// five em_ emphasis classes.
            /// </summary>
            public static bool IsEmphasis(string name, string clazz, string style) {
                if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(clazz)
                    && name.Equals(NameAttribute.GetName(DecorationEnum.EmphasisDot)) // 略式にしたかったけど、取り出せないので仕方なく。
                    && Regex.IsMatch(clazz, "^em_(disc|large-circle|accent|dot|triangle)$")) {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// The lazy group can match nothing, so this is only a prefix test: the style must
            /// start with "color:" or "COLOR:", and "Color:" or a leading space fails.
            /// </summary>
            public static bool IsFontColor(string name, string clazz, string style) {
                if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(style)
                    && name.Equals(NameAttribute.GetName(DecorationEnum.FontColor)) // 略式にしたかったけど、取り出せないので仕方なく。
                    && Regex.IsMatch(style, "^(color|COLOR):(.*?)")) {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Only the tag name decides a ruby tag; class and style are ignored.
            /// </summary>
            public static bool IsRuby(string name, string clazz, string style) {
                if (!string.IsNullOrEmpty(name)
                    && name.Equals(NameAttribute.GetName(RubyEnum.ruby))) {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Only the tag name is checked.
            /// </summary>
            public static bool IsSuperscript(string name, string clazz, string style) {
                if (!string.IsNullOrEmpty(name)
                    && name.Equals(NameAttribute.GetName(DecorationEnum.Superscript))) {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Only the tag name is checked.
            /// </summary>
            public static bool IsSubscript(string name, string clazz, string style) {
                if (!string.IsNullOrEmpty(name)
                    && name.Equals(NameAttribute.GetName(DecorationEnum.Subscript))) {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Arguments are name, class and style in that order, and whenever the name matches,
            /// the class and style slots are read. Ruby compares the class only. An undecorated tag
            /// matches only when both class and style arguments are empty. When only the class is
            /// set, the style argument is ignored, so class "em_dot" matches ("span", "em_dot",
            /// "color:red").
            /// </summary>
            public bool CheckParams(params string[] param) {
                if (param == null || param.Length == 0) {
                    return false;
                }
                if (string.IsNullOrEmpty(this.Name)) {
                    return false;
                }
                if (this.Name.Equals(param[0])) {
                    if (this.IsRuby()) {
                        return Clazz.Equals(param[1]);
                    } else {
                        if (string.IsNullOrEmpty(this.Clazz) && string.IsNullOrEmpty(this.Style)) {
                            // Clazz と Style がない場合、引数もなければ一致（※装飾なし状態）
                            if (string.IsNullOrEmpty(param[1]) && string.IsNullOrEmpty(param[2])) {
                                return true;
                            }
                        } else {
                            if (string.IsNullOrEmpty(this.Style)) {
                                return this.Clazz.Equals(param[1]);
                            } else if (string.IsNullOrEmpty(this.Clazz)) {
                                return this.Style.Equals(param[2]);
                            } else {
                                return this.Clazz.Equals(param[1]) && this.Style.Equals(param[2]);
                            }
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Delegates to CheckParams using the other decoration's name, class and style.
            /// </summary>
            public override bool Equals(object obj) {
                var decoration = obj as Decoration;
                if (decoration == null) {
                    return false;
                } else {
                    return this.CheckParams(decoration.Name, decoration.Clazz, decoration.Style);
                }
            }

            /// <summary>
            /// Compares only the style, treating null and empty as equal; a null argument gives
            /// false.
            /// </summary>
            public bool StyleEquals(Decoration decoration) {
                if (decoration != null) {
                    if (!string.IsNullOrEmpty(Style)) {
                        return Style.Equals(decoration.Style);
                    } else {
                        return string.IsNullOrEmpty(decoration.Style);
                    }
                }
                return false;
            }

            public override int GetHashCode() {
                // String concatenation treats a null part as empty.
                return (this.Name + this.Clazz + this.Style).GetHashCode();
            }

            /// <summary>
            /// This and the following instance tests pass the object's own fields to the static
            /// tests above.
            /// </summary>
            public bool IsUnderLine() {
                return IsUnderLine(this.Name, this.Clazz, this.Style);
            }

            public bool IsEmphasis() {
                return IsEmphasis(this.Name, this.Clazz, this.Style);
            }

            public bool IsFontColor() {
                return IsFontColor(this.Name, this.Clazz, this.Style);
            }

            public bool IsRuby() {
                return IsRuby(this.Name, this.Clazz, this.Style);
            }

            public bool IsSuperscript() {
                return IsSuperscript(this.Name, this.Clazz, this.Style);
            }

            public bool IsSubscript() {
                return IsSubscript(this.Name, this.Clazz, this.Style);
            }
        }

        protected partial class DecorationCharacter {
            /// <summary>
            /// Exposed read-only through Character.
            /// </summary>
            protected char character;

            /// <summary>
            /// Each instance gets its own factory in the parameterless constructor.
            /// </summary>
            protected DecorationFactory decorationFactory;

            public DecorationCharacter() {
                this.decorationFactory = new DecorationFactory();
            }

            /// <summary>
            /// Chaining to this() creates the factory before SetCharacterDecoration runs.
            /// </summary>
            public DecorationCharacter(string value) : this() {
                SetCharacterDecoration(value);
            }

            /// <summary>
            /// Reports the number of items held by this character's own factory.
            /// </summary>
            public int DecorationCount {
                get {
                    return decorationFactory.Count;
                }
            }

            public char Character {
                get {
                    return character;
                }
            }
        }
    }
}
