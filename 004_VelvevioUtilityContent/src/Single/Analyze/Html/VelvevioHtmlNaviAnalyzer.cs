/*
 * Builds the navigation list for an HTML page whose skippable spans are marked with epub:type.
 * SetNaviElements copies IsHtmlText onto the mshtml accessor and adds one SectionElement for the
 * first heading found. That section takes vertical writing from the stylesheet link or IsVertical,
 * and a column name from the enclosing section text. Every SPAN is then converted through
 * ConvertElement and kept if it matches a type mask. ConvertElement turns group spans into blocks
 * and asks GetSkippableType, which maps epub:type (and, for page breaks, the class) to an element
 * kind. The list ends up framed by Begin and End, and Page searches it under the read lock.
 */
using mshtml;
using Velvevio.Utility.Content.Access.Html;
using Velvevio.Utility.Content.Element;
using System;
using System.Text.RegularExpressions;

namespace Velvevio.Utility.Content.Single.Analyze.Html
{
    /// <summary>
    /// SKC方式で作成されたHTMLのナビデータを抽出する解析クラスです。
    /// </summary>
    public class VelvevioHtmlNaviAnalyzer :
        HtmlNaviAnalyzer
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VelvevioHtmlNaviAnalyzer()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="typeName">タイプ名</param>
        public VelvevioHtmlNaviAnalyzer(string typeName)
            : base(typeName)
        {
        }
        #endregion

        #region public プロパティ
        /// <summary>
        /// 次のBaseElement取得
        /// </summary>
        public override BaseElement Page
        {
            get
            {
                // Under the read lock, returns what GetPrevElement finds among the Begin and End
                // markers, page breaks and skippable kinds, or null before analysis is done.
                rwlock.EnterReadLock();
                try
                {
                    if (IsAnalyze)
                    {
                        ElementType type = ElementType.Begin|
                                            ElementType.End|
                                            ElementType.PageNormal|
                                            ElementType.PageFront|
                                            ElementType.PageSpecial|
                                            ElementType.Sidebar|
                                            ElementType.Note|
                                            ElementType.Prodnote|
                                            ElementType.Noteref|
                                            ElementType.LineNumber|
                                            ElementType.Annotation;

                        return GetPrevElement(type);
                    }
                    else
                    {
                        return null;
                    }
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// HTMLテキスト(スクリプト取得用)
        /// </summary>
        public bool IsHtmlText
        {
            set;
            protected get;
        }

        /// <summary>
        /// 縦書きフラグ
        /// </summary>
        public bool IsVertical
        {
            set;
            // Consulted only when the page has no link element at all; see SetNaviElements.
            protected get;
        }
        #endregion

        #region 継承メソッド
        /// <summary>
        /// コンテンツ情報を解析し、プロパティに設定します。
        /// </summary>
        protected override void SetContentInfo()
        {
            // The span count is stored as TotalTime; a null result leaves it unchanged.
            object[] objs = dom.GetElements("span");
            if (objs != null)
            {
                this.ContentInfo.TotalTime = objs.Length;
            }
            return;
        }

        /// <summary>
        /// ナビゲーションデータを解析し、プロパティに設定します。
        /// </summary>
        protected override void SetNaviElements()
        {
            ((HtmlAccessByMshtml)this.dom).IsHtmlText = this.IsHtmlText;
            // Levels are tried from H1 up to H6, and the break after the first hit means at most
            // one SectionElement is built, from the first element of the lowest level present. For
            // example, a page with H2 and H3 gets one level-2 section.
            for (var level = 1; level <= 6; level++)
            {
                var headers = dom.GetElements($"H{level}");
                if(headers.Length !=0)
                {
                    // 必要なタグはlevelで見つかったタグは1つだけだと思っている

                    var h = headers[0];
                    // The section's id and text come from the heading's first child element, not
                    // from the heading itself.
                    var f = dom.GetFirstChildElement(h);
                    var navID = dom.GetAttribute(f, "id");
                    var str = dom.GetValue(f);      // note タグの表示される文字列を取得

                    var section = new SectionElement();
                    section.Level = level;
                    section.Value = str;
                    section.NaviID = navID;

                    var link = dom.GetElements("link"); 
                    // Only the first link element is checked. A matching href sets VerticalWrite,
                    // while a link that does not match leaves VerticalWrite at its default rather
                    // than falling back to IsVertical.
                    if (link.Length != 0 )
                    {
                        var href = dom.GetAttribute(link[0], "href");
                        if (Regex.IsMatch(href, @".*ebook_style_v.css"))
                        {
                            section.VerticalWrite = true;
                        }
                    }
                    else
                    {
                        section.VerticalWrite = this.IsVertical;
                    }

                    var parent = dom.GetParentElement(h);
                    // The parent's value is searched as text for "section class=multicol",
                    // ignoring case.
                    var className = dom.GetValue(parent);
                    int index = className.IndexOf("section class=multicol", StringComparison.OrdinalIgnoreCase);
                    if (0 <= index)
                    {
                        // Skipping 14 characters passes "section class=", and 9 characters are
                        // taken from "multicol" on, so "section class=multicol3 ..." gives Column
                        // "multicol3". With fewer than 9 characters left, Substring throws
                        // ArgumentOutOfRangeException.
                        section.Column = className.Substring(index + 14, 9);

                    }
                    naviElements.Add(section);

                    break; // 抽出したのでこれ以上見る必要ない

                }

            }

            // The heading section is added before the spans, so after the markers below the order
            // is Begin, section, spans, End.
            object[] objects = dom.GetElements("SPAN");
            if (objects != null)
            {
                foreach (object obj in objects)
                {
                    if (IsCancel)
                    {
                        // A cancel returns at once, without the Begin and End markers being added.
                        return;
                    }
                    BaseElement be = ConvertElement(obj);
                    // Only converted elements whose Type shares a bit with the mask 785792 are
                    // kept.
                    if (be != null && 0 < ((int)be.Type & 785792))
                    {
                        this.naviElements.Add(be);
                    }
                }
            }
            this.naviElements.Insert(0, BaseElement.Begin);
            this.naviElements.Add(BaseElement.End);

            return;
        }

        /// <summary>
        /// 要素を変換します。
        /// </summary>
        /// <param name="obj">要素</param>
        /// <returns></returns>
        protected override BaseElement ConvertElement(object obj)
        {
            string innerText = string.Empty;
            string navID = dom.GetAttribute(obj, "id");
            string className = dom.GetAttribute(obj, "class");
            // A "group" class takes priority: such a span becomes a BlockElement even if it also
            // has an epub:type.
            if (!string.IsNullOrEmpty(className))
            {
                innerText = dom.GetValue(obj);
                if (className == "group")
                {
                    // ブロック
                    return new BlockElement() { Value = innerText, NaviID = navID };
                }
            }
            // Other spans are classified by epub:type alone; a span with neither a group class nor
            // an epub:type yields a plain BaseElement, never null.
            if (!string.IsNullOrEmpty(dom.GetAttribute(obj, "epub:type")))
            {
                innerText = dom.GetValue(obj);
                ElementType elementType = GetSkippableType(obj);

                if (elementType != ElementType.None)
                {
                    return new SkippableElement(elementType) { Value = innerText, NaviID = navID };
                }
            }
            return new BaseElement();
        }

        /// <summary>
        /// スキップ可能な要素のタイプを取得します。
        /// </summary>
        /// <param name="obj">要素</param>
        /// <returns>要素タイプ</returns>
        protected override ElementType GetSkippableType(object obj)
        {
            var attrEpubType = dom.GetAttribute(obj, "epub:type");
            if (!string.IsNullOrEmpty(attrEpubType))
            {
                // The epub:type value is matched in lower case, so "NoteRef" and "noteref" both
                // map to Noteref.
                switch (attrEpubType.ToLower()) // toLowerで文字列を小文字に変換
                {
                    // A pagebreak also needs a class of normal, front or special, compared in
                    // lower case. For example, class "Front" gives PageFront, while a missing or
                    // other class breaks out to None.
                    case "pagebreak":
                        var attrClass = dom.GetAttribute(obj, "class");
                        if (!string.IsNullOrEmpty(attrClass))
                        {
                            switch (attrClass.ToLower())// toLowerで文字列を小文字に変換
                            {
                                case "normal":
                                    return ElementType.PageNormal;
                                case "front":
                                    return ElementType.PageFront;
                                case "special":
                                    return ElementType.PageSpecial;
                            }
                        }
                        break;
                    // Some values map to differently named kinds: "index" becomes LineNumber and
                    // "help" becomes Prodnote.
                    case "index":
                        return ElementType.LineNumber;
                    case "note":
                        return ElementType.Note;
                    case "noteref":
                        return ElementType.Noteref;
                    case "annotation":
                        return ElementType.Annotation;
                    case "help":
                        return ElementType.Prodnote;
                    case "sidebar":
                        return ElementType.Sidebar;
                }
            }
            // Unknown values and an empty epub:type both give None, which ConvertElement treats as
            // not skippable.
            return ElementType.None;
        }
        #endregion
    }
}
