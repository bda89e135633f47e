/*
 * Produces HTML for DAISY 2 output, turning readings written inline after a word into ruby markup.
 * The authoring class builds section, heading, paragraph and span elements under the write lock of
 * rwlock. It tracks the element that receives further content in paraElement and passes every
 * piece of text through ToRubyElement. RubyExtensions keeps its conversion settings in static
 * state shared by all callers: RubyTextType picks the conversion delegate, and IsOriginalRuby,
 * IsMonoRuby and GetMonoRuby shape the ruby elements. These settings must be made before text is
 * added, because each conversion reads them at call time.
 */
using Velvevio.Utility.Content.Element;
using System;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Velvevio.Utility.Content.Single.Authoring.Html
{
    /// <summary>
    /// ルビタググ付きＤＡＩＳＹ２用のＨＴＭＬ文書作成クラス
    /// </summary>
    public class VelvevioHtmlRubyAuthoring : VelvevioHtmlAuthoring
    {
        /// <summary>
        /// セクション要素を追加する
        /// </summary>
        /// <param name="element">文書要素</param>
        /// <param name="textpath">問い合わせ位置</param>
        /// <param name="textid">問い合わせＩＤ</param>
        /// <returns>追加成功すればＴｒｕｅ</returns>
        public override bool AddSectionElement(SectionElement element, String textpath, string textid)
        {
            rwlock.EnterWriteLock();
            try
            {
                // The new section becomes paraElement, so text added later lands inside it. The
                // heading level comes from Level; for example, Level 2 gives h2.
                paraElement = new XElement(nameSpace + "section");
                bodyElement.Add(paraElement);

                XElement secElement = new XElement(nameSpace + "h" + element.Level.ToString());
                paraElement.Add(secElement);

                // The span carrying NaviID is passed to ToRubyElement, and the returned element is
                // what gets added. The ruby conversions fill and return a copy and leave the span
                // passed in unchanged.
                XElement span = new XElement(nameSpace + "span");
                span.SetAttributeValue("id", element.NaviID);

                secElement.Add(element.Value.ToRubyElement(span));
                return true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 省略可能要素を追加する
        /// </summary>
        /// <param name="element">省略可能要素</param>
        /// <param name="textpath">問い合わせ位置</param>
        /// <param name="textid">問い合わせＩＤ</param>
        /// <returns>追加成功すればＴｒｕｅ</returns>
        public override bool AddSkippableElement(SkippableElement element, string textpath, string textid)
        {
            rwlock.EnterWriteLock();
            try
            {
                // With no current paraElement, nothing is added and true is still returned.
                // Otherwise the element type sets the span class (LineNumber gives "linenum"), and
                // an unlisted type returns false.
                if (paraElement != null)
                {
                    XElement spanElement = new XElement(nameSpace + "span");

                    string spanID = "";

                    switch (element.Type)
                    {
                        case ElementType.PageFront:
                            spanID = "page-front";
                            break;
                        case ElementType.PageNormal:
                            spanID = "page-normal";
                            break;
                        case ElementType.PageSpecial:
                            spanID = "page-special";
                            break;
                        case ElementType.Prodnote:
                            spanID = "prodnote";
                            break;
                        case ElementType.Sidebar:
                            spanID = "sidebar";
                            break;
                        case ElementType.Annotation:
                            spanID = "annotation";
                            break;
                        case ElementType.LineNumber:
                            spanID = "linenum";
                            break;
                        case ElementType.Note:
                            spanID = "note";
                            break;
                        case ElementType.Noteref:
                            spanID = "noteref";
                            break;
                        default:
                            return false;
                    }

                    spanElement.SetAttributeValue("class", spanID);
                    spanElement.SetAttributeValue("id", element.NaviID);
                    paraElement.Add(element.Value.ToRubyElement(spanElement));
                }

                return true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 文書が帳票換えしたときの段落を追加する
        /// </summary>
        public bool AddParagraphElement(TextElement element)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (paraElement != null)
                {
                    // The new p is added inside paraElement but, unlike in AddTextElement, it does
                    // not become paraElement. For a plain TextElement the p stays empty and the
                    // empty span goes directly into paraElement.
                    XElement outerParaElement = new XElement(nameSpace + "p");
                    paraElement.Add(outerParaElement);

                    XElement textSpanPart = new XElement(nameSpace + "span");
                    textSpanPart.SetAttributeValue("id", element .SyncID);

                    if (element is TextEXElement)
                    {
                        outerParaElement.Add((element as TextEXElement).Value.ToRubyElement(textSpanPart));
                    }
                    else
                    {
                        paraElement.Add(textSpanPart);
                    }
                }

                return true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }


        /// <summary>
        /// テキスト要素を追加する
        /// </summary>
        /// <param name="element">テキスト要素</param>
        /// <returns>追加成功すればＴｒｕｅ</returns>
        public override bool AddTextElement(TextElement element)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (paraElement != null)
                {
                    // There are three placements. A TextID of "1" opens a p inside the current
                    // paraElement, such as the section from AddSectionElement. A Paragraph type
                    // opens a p under the parent of the current paraElement. Anything else is
                    // appended to the current paraElement as a span. In both p cases the new p
                    // becomes paraElement.
                    if (element.TextID.Equals("1"))
                    {
                        XElement outerParaElement = new XElement(nameSpace + "p");
                        paraElement.Add(outerParaElement);

                        XElement textSpanPart = new XElement(nameSpace + "span");
                        textSpanPart.SetAttributeValue("id", element.SyncID);

                        if (element is TextEXElement)
                        {
                            if (IsConvertIndent == true && (element as TextEXElement).Value.Length > 0 && (element as TextEXElement).Value.Substring(0, 1).Trim().Length == 0)
                            {
                                outerParaElement.SetAttributeValue("style", "text-indent: 1em; ");
                                (element as TextEXElement).Value = (element as TextEXElement).Value.Substring(1, (element as TextEXElement).Value.Length - 1);
                            }

                            if ((element as TextEXElement).Value.Length > 0)
                                outerParaElement.Add((element as TextEXElement).Value.ToRubyElement(textSpanPart));
                        }
                        else
                        {
                            outerParaElement.Add(textSpanPart);
                        }

                        paraElement = outerParaElement;
                    }
                    else
                    {
                        if (element.TextType == ElementType.Paragraph)
                        {
                            XElement outerParaElement = new XElement(nameSpace + "p");
                            // The new p goes to the parent of the current paraElement, so it
                            // follows the current paragraph instead of nesting inside it.
                            paraElement.Parent.Add(outerParaElement);

                            XElement textSpanPart = new XElement(nameSpace + "span");
                            textSpanPart.SetAttributeValue("id", element.SyncID);

                            if (element is TextEXElement)
                            {
                                if (IsConvertIndent == true && (element as TextEXElement).Value.Length > 0 && (element as TextEXElement).Value.Substring(0, 1).Trim().Length == 0)
                                {
                                    outerParaElement.SetAttributeValue("style", "text-indent: 1em; ");
                                    (element as TextEXElement).Value = (element as TextEXElement).Value.Substring(1, (element as TextEXElement).Value.Length - 1);
                                }

                                if ((element as TextEXElement).Value.Length > 0)
                                    outerParaElement.Add((element as TextEXElement).Value.ToRubyElement(textSpanPart));
                            }
                            else
                            {
                                outerParaElement.Add(textSpanPart);
                            }

                            paraElement = outerParaElement;
                        }
                        else
                        {
                            // Inline continuation: the span joins the current paragraph without
                            // starting a new one.
                            XElement textSpanPart = new XElement(nameSpace + "span");
                            textSpanPart.SetAttributeValue("id", element.SyncID);

                            if (element is TextEXElement)
                            {
                                paraElement.Add((element as TextEXElement).Value.ToRubyElement(textSpanPart));
                            }
                            else
                            {
                                paraElement.Add(textSpanPart);
                            }
                        }
                    }

                }

                return true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }
    }

    /// <summary>
    /// ルビ拡張メソッドのクラス
    /// </summary>
    public static class RubyExtensions
    {
        /// <summary>ルビ単語</summary>
        private static Regex rubyRegex = new Regex(@"\(.*?\)");
        /// <summary>ルビの単語の先頭</summary>
        private static string rubyBaseStart = string.Empty;
        /// <summary>ルビ先頭文字</summary>
        private static string rubyStartWith = "(";
        /// <summary>ルビ終端文字</summary>
        private static string rubyEndWith = ")";

        /// <summary>オリジナルルビクラスの値</summary>
        public const string RUBY_CLASS_ORIGINAL_VALUE = "original";

        /// <summary>名前空間</summary>
        private static XNamespace nameSpace = "http://www.w3.org/1999/xhtml";
        /// <summary>
        /// 名前空間
        /// </summary>
        public static XNamespace NameSpace
        {
            // The setter changes the namespace of every ruby and rt element built afterwards, for
            // all callers, because the field is static.
            get { return RubyExtensions.nameSpace; }
            set { RubyExtensions.nameSpace = value; }
        }

        #region ルビをインポートするときにカッコありなしを判別する定数、変数

        /// <summary>
        /// マークアップの取り込み方法を指定する列挙体
        /// </summary>
        public enum ImportMarkupTextTypeEnum
        {
            /// <summary>指定なし</summary>
            None = 1,
            /// <summary>取り込む</summary>
            Adopt = 2
        }

        /// <summary>
        /// ファイルをインポートするときにマークアップルビのカッコの種類を指定する列挙体
        /// </summary>
        public enum ImportRubyTextTypeEnum
        {
            /// <summary>指定なし</summary>
            None = 1,
            /// <summary>カッコ</summary>
            Parentheses,
            /// <summary>二重カッコ</summary>
            DoubleParentheses
        }

        /// <summary>ルビのカッコの指定</summary>
        public static ImportRubyTextTypeEnum RubyTextType
        {
            get { return rubyTextType; }
            set 
            { 
                rubyTextType = value;
                // Besides storing the value, the setter swaps the conversion delegate. Parentheses
                // reads half-width ( ), DoubleParentheses reads 《 》 with ｜ as the base marker, and
                // None or any other value sets the text without ruby.
                switch (rubyTextType)
                {
                    case ImportRubyTextTypeEnum.Parentheses:
                        ImportRubyTextMethod = new ImportRubyText(ImportRubyTextWithParentheses);
                        break;
                    case ImportRubyTextTypeEnum.DoubleParentheses:
                        ImportRubyTextMethod = new ImportRubyText(ImportRubyTextWithDoubleParentheses);
                        break;
                    default:
                        ImportRubyTextMethod = new ImportRubyText(ImportText);
                        break;
                }

            }
        }

        /// <summary>ルビのカッコの指定内部変数</summary>
        private static ImportRubyTextTypeEnum rubyTextType = ImportRubyTextTypeEnum.None;


        /// <summary>名前空間RUBYからインポート指示デリゲート</summary>
        private delegate XElement ImportRubyText(string source, XElement element);
        /// <summary>名前空間RUBYからインポート指示デリゲート</summary>
        private static ImportRubyText importRubyTextMethod;
        /// <summary>
        /// 名前空間RUBYからインポート指示デリゲート
        /// </summary>
        private static ImportRubyText ImportRubyTextMethod
        {
            get
            {
                // Until RubyTextType is set, the delegate defaults to ImportText, so text passes
                // through without ruby.
                if (importRubyTextMethod == null)
                    importRubyTextMethod = new ImportRubyText(ImportText);
                return importRubyTextMethod;
            }
            set { importRubyTextMethod = value; }
        }

        #endregion ルビをインポートするときにマークアップルビのカッコの種類を指定する列挙体

        #region オリジナルルビを出力するか否か

        /// <summary>オリジナルルビを出力するか否かの定数および変数</summary>
        private static bool isOriginalRuby = false;
        /// <summary>
        /// オリジナルルビを出力するか否か
        /// </summary>
        public static bool IsOriginalRuby
        {
            get { return RubyExtensions.isOriginalRuby; }
            set { RubyExtensions.isOriginalRuby = value; }
        }

        #endregion オリジナルルビを出力するか否か

        #region モノルビを出力するか否か

        /// <summary>モノルビを出力するか否か</summary>
        private static bool isMonoRuby = false;
        /// <summary>
        /// モノルビを出力するか否か
        /// </summary>
        public static bool IsMonoRuby
        {
            get { return RubyExtensions.isMonoRuby; }
            set { RubyExtensions.isMonoRuby = value; }
        }

        /// <summary>モノルビの配置方法を取得するデリゲート</summary>
        private static GetMonoRubyDelegate getMonoRuby;
        #endregion モノルビを出力するか否か

        /// <summary>
        /// モノルビの配置方法を取得するデリゲートを指定する
        /// </summary>
        public static GetMonoRubyDelegate GetMonoRuby
        {
            set
            {
                // ImportRubyMarkupText calls this delegate whenever IsMonoRuby is true, so it has
                // to be set before mono ruby is turned on.
                getMonoRuby = value;
            }
        }

        #region メソッド

        /// <summary>
        /// 文字列をルビ要素に変換し、親要素のValueに設定する
        /// </summary>
        /// <param name="source">元文字列</param>
        /// <param name="element">親要素</param>
        /// <returns>ルビをマークアップした要素</returns>
        public static XElement ToRubyElement(this string source, XElement element)
        {
            // The two ruby delegates work on a copy of element and return that copy, while
            // ImportText fills and returns element itself. Callers must therefore use the returned
            // element.
            return ImportRubyTextMethod(source, element);
        }

        /// <summary>
        /// 【ルビはマークアップされていない】
        /// 元文字列から親要素のValueに設定する
        /// </summary>
        /// <param name="source">元文字列</param>
        /// <param name="element">親要素</param>
        /// <returns>親要素</returns>
        private static XElement ImportText(string source, XElement element)
        {
            // SetValue replaces any existing content with the string as text, so parentheses and
            // markup characters stay literal.
            element.SetValue(source);
            return element;
        }

        /// <summary>
        /// 【元文字列をそっくり返す】
        /// テスト用
        /// </summary>
        /// <param name="source">元文字列</param>
        /// <returns>元文字列</returns>
        private static string ImportTextData(string source)
        {
            return source;
        }

        /// <summary>
        /// 【カッコのルビ】
        /// </summary>
        /// <param name="source">元文字列</param>
        /// <param name="element">親要素</param>
        /// <returns>ルビをマークアップした要素</returns>
        private static XElement ImportRubyTextWithParentheses(string source, XElement element)
        {
            // Works on a copy so the caller's element stays as passed. The regex and delimiters go
            // into the shared static fields that ImportRubyMarkupText reads, which is why they are
            // set on every call. Any error is traced and rethrown.
            XElement _element = new XElement(element);
            rubyRegex = new Regex(@"\(.*?\)");  // カッコ（半角）ルビ
            rubyStartWith = "(";
            rubyEndWith = ")";
            rubyBaseStart = string.Empty;
            try
            {
                return ImportRubyMarkupText(source, _element);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError(e.Message);
                throw e;
            }
        }

        /// <summary>
        /// 【二重カッコのルビ】
        /// </summary>
        /// <param name="source">元文字列</param>
        /// <param name="element">親要素</param>
        /// <returns>ルビをマークアップした要素</returns>
        private static XElement ImportRubyTextWithDoubleParentheses(string source, XElement element)
        {
            // Same as the parenthesis form, but with full-width 《 》 and with ｜ marking where the
            // base text starts. For example, "彼は｜東京《とうきょう》へ" yields 彼は, then a ruby of 東京 over
            // とうきょう, then へ.
            XElement _element = new XElement(element);
            rubyRegex = new Regex(@"《.*?》");   // 二重カッコ（全角）ルビ
            rubyStartWith = "《";
            rubyEndWith = "》";
            rubyBaseStart = "｜";
            try
            {
                return ImportRubyMarkupText(source, _element);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError(e.Message);
                throw e;
            }
        }

        /// <summary>
        /// 【元文字列からカッコの種類に従ってルビをマークアップする】
        /// </summary>
        /// <param name="source">元文字列</param>
        /// <param name="element">指定要素</param>
        /// <returns>ルビをマークアップした要素</returns>
        private static XElement ImportRubyMarkupText(string source, XElement element)
        {
            //ルビを検索
            MatchCollection mc = rubyRegex.Matches(source);

            // i counts the matches already used. Split returns the text around the matches, so
            // there is one more piece than there are matches, and piece i comes just before match
            // i.
            int i = 0;

            if (mc.Count > 0)
            {
                // ルビ以外の単語
                foreach (string word in rubyRegex.Split(source))
                {
                    // Only a piece followed by a match gets a reading. The piece after the last
                    // match is copied as text.
                    if (i < mc.Count)
                    {
                        // ルビを振る文字列のからルビの単語を除いた文字列、ルビを振る文字列におけるルビとみなす文字列。
                        string rubyAhead = string.Empty;
                        // ルビ
                        string rubyBase = string.Empty;

                        // ルビを振る文字列のからルビの単語を除いた文字列、ルビを振る文字列におけるルビとみなす文字列に分ける。
                        SeparateRubyBoundary(word, out rubyAhead, out rubyBase);

                        // ルビの単語
                        string rubyWord = mc[i].Value;

                        // ルビを振る文字列からルビの単語を除いた単語が空の場合、若しくはルビの単語が空同然であればそのまま出力
                        if (rubyBase.Length == 0 || (!string.IsNullOrEmpty(rubyWord) && rubyWord.Equals(rubyStartWith + rubyEndWith)))
                        {
                            // With no base text (the piece does not end in kanji) or an empty pair
                            // such as "()", the piece and reading are kept literally: "ひらがな(よみ)"
                            // stays as written.
                            element.Add(word + rubyWord);
                            i++;

                        }
                        else // 通常ケース
                        {
                            // Delimiters are removed wherever they occur in the match, so "(かんじ)"
                            // becomes "かんじ".
                            rubyWord = rubyWord.Replace(rubyStartWith, string.Empty);
                            rubyWord = rubyWord.Replace(rubyEndWith, string.Empty);

                            string[][] rubyMonoStruct = null;

                            // 返り値に従い、モノルビであれば文字列によって分けていく
                            if (isMonoRuby)
                            {
                                // The delegate returns two rows: row 0 holds the readings and row
                                // 1 the base pieces. They are read pairwise by index below, so row
                                // 1 needs at least as many entries as row 0.
                                rubyMonoStruct = getMonoRuby(rubyWord, rubyBase);
                            }

                            // <ruby class="original"><rb>ルビを振る文字列からルビの単語を除いた文字列</rb><rt>ルビ</rt></ruby>
                            XElement rubyEle = null;
                            // モノルビであれば
                            if (rubyMonoStruct != null && rubyMonoStruct[0] != null && rubyMonoStruct[1] != null)
                                for (int j = 0; j < rubyMonoStruct[0].Length; j++)
                                {
                                    // One ruby element holds all the pairs, each base piece
                                    // followed by its rt. For example, 東/とう and 京/きょう give ruby 東
                                    // rt とう 京 rt きょう. The tag case follows the first letter of the
                                    // target element's name, so SPAN gets RUBY and RT. If a row is
                                    // null, the single-reading ruby below is used instead.
                                    if (Char.IsUpper(element.Name.LocalName[0]))
                                    {
                                        if (j == 0)
                                            rubyEle = new XElement(NameSpace + "RUBY", rubyMonoStruct[1][j], new XElement(NameSpace + "RT", rubyMonoStruct[0][j]));
                                        else
                                        {
                                            rubyEle.Add(rubyMonoStruct[1][j]);
                                            rubyEle.Add(new XElement(NameSpace + "RT", rubyMonoStruct[0][j]));
                                        }
                                    }
                                    else
                                    {
                                        if (j == 0)
                                            rubyEle = new XElement(NameSpace + "ruby", rubyMonoStruct[1][j], new XElement(NameSpace + "rt", rubyMonoStruct[0][j]));
                                        else
                                        {
                                            rubyEle.Add(rubyMonoStruct[1][j]);
                                            rubyEle.Add(new XElement(NameSpace + "rt", rubyMonoStruct[0][j]));
                                        }
                                    }

                                    if (isOriginalRuby)
                                        rubyEle.SetAttributeValue("class", RUBY_CLASS_ORIGINAL_VALUE);
                                }
                            else // モノルビでなければ普通にタグ生成
                            {
                                // Non-mono form: the whole base gets one reading. For example,
                                // "これは漢字(かんじ)" gives "これは" followed by a ruby of 漢字 over かんじ.
                                if (Char.IsUpper(element.Name.LocalName[0]))
                                {
                                    rubyEle = new XElement(NameSpace + "RUBY", rubyBase, new XElement(NameSpace + "RT", rubyWord));
                                }
                                else
                                {
                                    rubyEle = new XElement(NameSpace + "ruby", rubyBase, new XElement(NameSpace + "rt", rubyWord));
                                }
                                if (isOriginalRuby)
                                    rubyEle.SetAttributeValue("class", RUBY_CLASS_ORIGINAL_VALUE);
                            }

                            // 要素にルビを振る単語のからルビの単語を除いた単語とルビを振るしたタグをを入れる
                            element.Add(rubyAhead, rubyEle);

                            i++;
                        }
                    }
                    else
                    {
                        // Text after the last reading is copied unchanged.
                        element.Add(word);
                    }
                }
            }
            else
            {
                // If the source has no reading at all, the whole string is added as text.
                element.Add(source);
            }

            return element;
        }

        /// <summary>
        /// 【ルビを振る漢字の漢字のみとその前の文字列に分ける】
        /// </summary>
        /// <param name="text">元文字列</param>
        /// <param name="rubyAhead">ルビを振る単語からルビの単語を除いた単語</param>
        /// <param name="rubyBase">ルビを振る単語におけるルビとみなす単語</param>
        private static void SeparateRubyBoundary(string text, out string rubyAhead, out string rubyBase)
        {
            // The base is the tail of the piece measured by CountSurface, and the rest of the
            // piece goes before the ruby element. A leading ｜ on the base is dropped, so "彼は｜東京"
            // splits into "彼は" and "東京".
            int countNum = CountSurface(text);
            rubyAhead = text.Substring(0, text.Length - countNum);
            // あたり全体が漢字の場合あたり全体をルビのベース文字列にしておく
            if (countNum == text.Length)
                rubyAhead = String.Empty;
            rubyBase = text.Substring(text.Length - countNum, countNum);

            if (!string.IsNullOrEmpty(rubyBaseStart) && rubyBase.StartsWith(rubyBaseStart))
                rubyBase = rubyBase.Remove(0, 1);
        }


        /// <summary>
        /// 【末端から漢字が無くなるまで数える】
        /// </summary>
        /// <param name="text">元文字列</param>
        /// <returns>末端から数えたルビのベース文字列の長さ</returns>
        private static int CountSurface(string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;
            int count = 0;
            // If the text contains the base marker, the base runs from the marker's last
            // occurrence to the end, marker included, so "彼は｜東京" counts 3. Otherwise text elements
            // are walked back from the end while each is kanji or longer than one char (a
            // surrogate pair or combining sequence), adding its char length; "これは漢字" counts 2.
            if (!string.IsNullOrEmpty(rubyBaseStart) && text.Contains(rubyBaseStart))
            {
                int rubyBaseWasteByteCount = text.LastIndexOf(rubyBaseStart);
                count = text.Length - rubyBaseWasteByteCount;
            }
            else
            {
                System.Globalization.StringInfo strInfo = new System.Globalization.StringInfo(text);

                int i = System.Globalization.StringInfo.ParseCombiningCharacters(text).Length - 1;

                string str = strInfo.SubstringByTextElements(i, 1);
                while (IsKanji(str) || str.Length > 1)
                {
                    count += str.Length;

                    // The walk stops after the first text element is counted, so a piece that is
                    // all kanji returns its full length.
                    if (i <= 0)
                        break;

                    i--;
                    str = strInfo.SubstringByTextElements(i, 1);
                }
            }

            return count;
        }

        /// <summary>
        /// 入力された文字列が漢字文字列かを判定する
        /// </summary>
        /// <param name="str">判定する文字列</param>
        /// <returns>漢字文字列ならTrue</returns>
        private static bool IsKanji(string str)
        {
            // Matches CJK Extension A and the unified ideographs (U+3400–U+9FFF), the
            // compatibility ideographs (U+F900–U+FAFF), surrogate pairs for U+20000–U+2FFFF, and
            // the five listed characters. A match anywhere in str counts.
            return Regex.IsMatch(str, "[仝〆〇ヶ々\u3400-\u9FFF\uF900-\uFAFF]|[\uD840-\uD87F][\uDC00-\uDFFF]");
        }

        /// <summary>
        /// 漢字を分割する
        /// </summary>
        /// <param name="kanjiText">漢字列</param>
        /// <returns>分割された漢字配列</returns>
        private static string[] DivideKanji(string kanjiText)
        {
            // Splits per UTF-16 code unit, so a kanji stored as a surrogate pair becomes two
            // entries.
            string[] kanji = new string[kanjiText.Length];

            for (int i = 0; i < kanjiText.Length; i++)
                kanji[i] = kanjiText.Substring(i, 1);

            return kanji;
        }

        #endregion メソッド
    }
}
