using System;
using System.Linq;
using System.Xml.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Convert.Core;

namespace Velvevio.Utility.Content.Single.Authoring.Core
{
    /// <summary>
    /// BuildTextを使った場合のAuthoringのBaseです。
    /// </summary>
    public class BuildTextAuthoring : BaseAuthoring
    {
        #region メンバー変数

        /// <summary>
        /// spanタグの内容部分を抽出する正規表現
        /// </summary>
        protected Regex regexInnerSpan;

        /// <summary>
        /// TextのIDから連番を除外するための正規表現
        /// </summary>
        protected Regex regexTextFormat;

        /// <summary>
        /// Ruby削除時に使用するルビタグのパターン
        /// </summary>
        private Regex regexRuby;

        /// <summary>
        /// Ruby削除時に使用するRTタグのパターン
        /// </summary>
        private Regex regexRt;

        /// <summary>
        /// 未サポートタグを削除するための正規表現
        /// </summary>
        private Regex unsupportedTagElement;

        /// <summary>
        /// 全タグを削除するための正規表現
        /// </summary>
        private Regex removeTag;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public BuildTextAuthoring()
        {
            // The lazy match with Singleline pairs each span with its nearest closing tag, even
            // across line breaks.
            this.regexInnerSpan = new Regex(@"<span>(?<spanstyle>.*?)</span>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Matches trailing digits only; "text0012" gives "0012", and removing the match leaves
            // "text".
            this.regexTextFormat = new Regex(@"[0-9]+$");
            // Matches opening and closing ruby tags, bare or with class="original"; any other
            // attribute prevents a match.
            this.regexRuby = new Regex(@"</?ruby( class=""original"")?>", RegexOptions.IgnoreCase);
            // The lazy match takes each rt on its own. Without Singleline, an rt spanning a line
            // break is not matched.
            this.regexRt = new Regex(@"<rt>.*?</rt>", RegexOptions.IgnoreCase);
            this.unsupportedTagElement = new Regex(@"(?<unsupported><(?<name1>[^>]+) xmlns="""">(?<innerHtml>.*?)<\/(?<name2>[^>]+)>)");
            // The lazy match removes each tag on its own and keeps the text between them;
            // "<b>a</b>" becomes "a".
            this.removeTag = new Regex(@"<.*?>");
        }
        #endregion

        /// <summary>
        /// ルビを削除します。
        /// </summary>
        /// <param name="rubyString">元となるルビ付き文字列</param>
        /// <param name="rubyOutput">ルビ出力方法</param>
        /// <returns>ルビ削除済み文字列</returns>
        protected string RemoveRuby(string rubyString, ConvertInfo.RubyOutput rubyOutput)
        {
            // A string with no rt is returned unchanged, ruby tags included.
            if (regexRt.IsMatch(rubyString))
            {
                if (rubyOutput.Equals(ConvertInfo.RubyOutput.NoRuby))
                {
                    rubyString = regexRt.Replace(rubyString, string.Empty);
                    rubyString = regexRuby.Replace(rubyString, string.Empty);
                }
                else
                {
                    string rubyTag;
                    string removeRuby;
                    // This case-sensitive pattern finds only bare <ruby> blocks, so a ruby with
                    // class="original" is left whole in this mode.
                    foreach (Match match in Regex.Matches(rubyString, @"<ruby>.*?</ruby>"))
                    {
                        rubyTag = match.Value;
                        removeRuby = regexRt.Replace(match.Value, string.Empty);
                        removeRuby = regexRuby.Replace(removeRuby, string.Empty);
                        // String.Replace changes every identical copy of the block, so repeated
                        // blocks are all handled on the first match.
                        rubyString = rubyString.Replace(rubyTag, removeRuby);
                    }
                }
            }

            return rubyString;
        }

        /// <summary>
        /// 未サポートタグを削除します。
        /// </summary>
        /// <param name="htmlText">HTMLテキスト</param>
        /// <returns>未サポートタグを削除したHTMLテキスト</returns>
        protected string RemoveUnsupportedTag(string htmlText)
        {
            // Unwraps one tag per pass and rescans from the start, peeling nested tags from the
            // outside. "<x xmlns=""><y xmlns="">a</y></x>" becomes "a" after two passes.
            while (true)
            {
                string unsupportedTag = ExistUnsupportedTag(htmlText);

                if (string.IsNullOrEmpty(unsupportedTag))
                {
                    break;
                }

                // The closing tag is matched by name and the inner part is lazy, so the content
                // ends at the first closing tag of that name.
                Match unsupported = Regex.Match(htmlText, string.Format(@"(?<outerHTML><(?<tagName>[^>]+) xmlns="""">(?<innerHtml>.*?)</{0}>)", Regex.Escape(unsupportedTag)));

                if (unsupported != null)
                {
                    if (!string.IsNullOrEmpty(unsupported.Groups["outerHTML"].Value))
                    {
                        StringBuilder bdr = new StringBuilder(htmlText);
                        // Replacing only inside the matched span leaves identical text elsewhere
                        // in the string untouched.
                        bdr.Replace(unsupported.Groups["outerHTML"].Value,
                            unsupported.Groups["innerHtml"].Value,
                            unsupported.Index,
                            unsupported.Groups["outerHTML"].Value.Length);
                        htmlText = bdr.ToString();
                        continue;
                    }
                }

                // Ends the loop when a tag has no matching close, leaving that tag in place.
                break;
            }

            return htmlText;
        }

        /// <summary>
        /// 未サポートタグの存在をチェックします。
        /// </summary>
        /// <param name="styleElement">チェック対象のスタイル要素文字列</param>
        /// <returns>存在するタグ名（なければ、空文字）</returns>
        protected string ExistUnsupportedTag(string styleElement)
        {
            // Returns the empty string when nothing is found, since a failed Match gives empty
            // group values.
            string name = string.Empty;

            Match unsupported = Regex.Match(styleElement, @"<(?<name1>[^>]+) xmlns="""">");
            if (unsupported != null)
            {
                name = unsupported.Groups["name1"].Value;
            }

            return name;
        }

        /// <summary>
        /// 全タグを削除するメソッドです。
        /// </summary>
        /// <param name="htmlText">全タグを削除するHTMLテキスト</param>
        /// <returns>全タグを削除したテキスト</returns>
        protected string RemoveAllTag(string htmlText)
        {
            return this.removeTag.Replace(htmlText, string.Empty);
        }

        /// <summary>
        /// HTMLをXMLに変換する
        /// </summary>
        /// <param name="elementText">HTMLテキスト</param>
        /// <returns>XMLテキスト</returns>
        protected XElement ParseElement(string elementText)
        {
            // Builds a tree under a "style" root. Decoded text goes into the current element, an
            // opening tag becomes a child and the new current element, a self-closing tag is left
            // out, and a closing tag steps back to the parent. "a<b>c</b>" gives
            // <style>a<b>c</b></style>.
            int idx = 0;
            string text = elementText;
            XElement elem = new XElement("style");
            StringBuilder sb = new StringBuilder();
            while ((text.Length >= (idx + 1)) && (text.IndexOf("<", idx, StringComparison.Ordinal) >= idx))
            {
                int startIndex = text.IndexOf("<", idx, StringComparison.Ordinal);

                if (idx != startIndex)
                {
                    sb.Clear();
                    sb.Append(HttpUtility.HtmlDecode(text.Substring(idx, startIndex - idx)));
                    elem.Add(sb);
                    idx = startIndex;
                }
                else if (text.Substring(idx + 1, 1).Equals("/"))
                {
                    // Closing tag names are not compared, so the input must have balanced tags for
                    // the walk to end back at the root.
                    elem = elem.Parent;
                    idx = text.IndexOf(">", idx, StringComparison.Ordinal) + 1;
                }
                else
                {
                    int endIndex = text.IndexOf(">", idx, StringComparison.Ordinal);
                    // Tag text is split on spaces outside double quotes and each attribute at its
                    // first '='; one without a value gets an empty value. Double quotes are
                    // dropped, so class="a" gives class=a.
                    string tagText = text.Substring(idx + 1, endIndex - idx - 1);
                    bool selfClosing = tagText.EndsWith("/", StringComparison.Ordinal);
                    string[] vs = Regex.Split(tagText.TrimEnd('/'), @" (?=(?:[^""]*""[^""]*"")*[^""]*$)");
                    XElement child = new XElement(vs[0]);
                    for (int i = 1; i < vs.Length; i++)
                    {
                        if (!string.IsNullOrWhiteSpace(vs[i]))
                        {
                            string[] attr = vs[i].Trim().Split(new[] { '=' }, 2);
                            child.SetAttributeValue(attr[0].Trim(), attr.Length > 1 ? attr[1].Trim().Replace("\"", string.Empty) : string.Empty);
                        }
                    }
                    idx = endIndex + 1;
                    // A self-closing tag has no content to keep, and as an element it would be
                    // written outside the document's namespace, so it is left out.
                    if (!selfClosing)
                    {
                        elem.Add(child);
                        elem = child;
                    }
                }
            }

            // Text after the last tag is decoded and appended to the current element.
            if (text.Length >= (idx + 1))
            {
                elem.Add(HttpUtility.HtmlDecode(text.Substring(idx)));
            }
            return elem;
        }
    }
}
