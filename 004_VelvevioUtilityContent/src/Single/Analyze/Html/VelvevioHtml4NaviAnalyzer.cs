/*
 * Turns the span elements of an HTML page into a navigation list. SetNaviElements copies
 * IsHtmlText onto the mshtml accessor, then sends each SPAN through ConvertElement, which reads
 * the span's class. Classes h1–h6 become sections, "group" becomes a block, and page, note and
 * similar classes become skippable elements when GetSkippableType gives a kind. Kept elements are
 * wrapped between the shared Begin and End markers in naviElements. SetContentInfo separately
 * records the span count, and the Page property searches the finished list under the read lock.
 */
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Element;
using System;
using Velvevio.Utility.Content.Access.Html;
namespace Velvevio.Utility.Content.Single.Analyze.Html
{
    public class VelvevioHtml4NaviAnalyzer : HtmlNaviAnalyzer
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VelvevioHtml4NaviAnalyzer()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="typeName">タイプ名</param>
        public VelvevioHtml4NaviAnalyzer(string typeName)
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
                // The read lock is held across both the IsAnalyze check and the lookup, and the
                // finally releases it on every path, including the null return.
                rwlock.EnterReadLock();
                try
                {
                    if (IsAnalyze)
                    {
                        // Joins the Begin and End markers with every page and skippable kind into
                        // one flag set for GetPrevElement; before analysis is done the property
                        // returns null instead.
                        ElementType type = ElementType.Begin |
                                            ElementType.End |
                                            ElementType.PageNormal |
                                            ElementType.PageFront |
                                            ElementType.PageSpecial |
                                            ElementType.Sidebar |
                                            ElementType.Note |
                                            ElementType.Prodnote |
                                            ElementType.Noteref |
                                            ElementType.LineNumber |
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
            // Callers can only set this flag; SetNaviElements copies it onto the mshtml accessor
            // before any element is read.
            protected get;
        }
        #endregion

        #region 継承メソッド
        /// <summary>
        /// コンテンツ情報を解析し、プロパティに設定します。
        /// </summary>
        protected override void SetContentInfo()
        {
            // The number of span elements found is stored as ContentInfo.TotalTime; when
            // GetElements returns null, TotalTime keeps its earlier value.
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
            // Spans are visited in the order the accessor returns them, so naviElements keeps
            // document order.
            object[] objects = dom.GetElements("SPAN");
            if (objects != null)
            {
                foreach (object obj in objects)
                {
                    if (IsCancel)
                    {
                        // A cancel returns at once, leaving the elements added so far without the
                        // Begin and End markers.
                        return;
                    }
                    BaseElement be = ConvertElement(obj);
                    // Only converted elements whose Type shares a bit with the mask 785792 are
                    // kept; all others are dropped.
                    if (be != null && 0 < ((int)be.Type & 785792))
                    {
                        this.naviElements.Add(be);
                    }
                }
            }
            // Begin goes to index 0 and End to the tail after the scan. With two kept spans the
            // list reads Begin, span1, span2, End; a null or empty span result still yields Begin,
            // End.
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
            // The id is read first so every typed element built below carries it as NaviID; a
            // missing or empty class goes straight to the plain BaseElement.
            string navID = dom.GetAttribute(obj, "id");
            string className = dom.GetAttribute(obj, "class");
            if (!string.IsNullOrEmpty(className))
            {
                string innerText = dom.GetValue(obj);
                switch (className)
                {
                    // The heading level is the digit at index 1 of the class, so class "h4" gives
                    // Level 4, with the span's text as the section value.
                    case "h1":
                    case "h2":
                    case "h3":
                    case "h4":
                    case "h5":
                    case "h6":
                        // 見出し
                        return new SectionElement() {Level = int.Parse(className[1].ToString()), Value = innerText, NaviID = navID };
                    case "group":
                        // ブロック
                        return new BlockElement() { Value = innerText, NaviID = navID };
                    // These classes only mark candidates: GetSkippableType decides the kind, and
                    // when it returns None the break falls through to the plain BaseElement below.
                    case "page-front":
                    case "page-normal":
                    case "page-special":
                    case "prodnote":
                    case "sidebar":
                    case "annotation":
                    case "linenum":
                    case "note":
                    case "noteref":
                        ElementType elementType = GetSkippableType(obj);

                        if (elementType != ElementType.None)
                        {
                            return new SkippableElement(elementType) { Value = innerText, NaviID = navID };
                        }
                        break;
                }

            }
            // Any other class, or no class, ends here with a plain BaseElement, so this method
            // never returns null.
            return new BaseElement();
        }
        #endregion
    }
}
