/*
 * Analyzes an HTML file into a navigation list and a flat synchronization tree, and tracks the
 * reading position as a character count. HtmlAnalyzer creates the two helpers and updates
 * ElapsedTime. HtmlNaviAnalyzer and HtmlSyncAnalyzer each create their own MSHTML-backed access
 * object and collect the h1–h6, span and div elements that one shared tag-name pattern matches.
 * The navigator keeps headings, "group" divs and spans whose class names a skippable kind, and
 * frames them with Begin and End markers. The sync side turns matched elements into TextEXElement
 * nodes keyed by id. TotalTime is the length of BODY's text and each step adds a text length, so
 * the two values use the same unit.
 */
using System;
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Analyze.Html
{
    /// <summary>
    /// HTMLファイルのナビゲーション情報・シンクロ情報解析クラスです。
    /// </summary>
    public class HtmlAnalyzer : AbstractAnalyzer
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public HtmlAnalyzer()
            : base()
        {
        }

        /// <summary>
        /// ナビゲーション情報解析者をインスタンス化します。
        /// </summary>
        protected override INaviAnalyzer CreateNaviAnalyzer()
        {
            return new HtmlNaviAnalyzer(TypeName);
        }

        /// <summary>
        /// シンクロ情報解析者をインスタンス化します。
        /// </summary>
        protected override ISyncAnalyzer CreateSyncAnalyzer()
        {
            return new HtmlSyncAnalyzer(TypeName);
        }

        /// <summary>
        /// 経過時間を更新します。
        /// </summary>
        /// <param name="element">ナビゲーション要素</param>
        /// <param name="isNext">次回判定か</param>
        protected override void SetElapsedTime(BaseElement element, bool isNext)
        {
            // A null element leaves ElapsedTime unchanged. The tests run in order, so a block or
            // text element with an empty Value falls through to the Begin and End checks on Type.
            if (element != null)
            {
                long length = 0;
                if (element is BlockElement && !string.IsNullOrEmpty(((BlockElement)element).Value))
                {
                    // Moving forward over an element adds its character count and moving back
                    // subtracts it. For example, stepping next over a block whose Value is "Intro"
                    // adds 5, and stepping back removes the same 5, so the two steps cancel.
                    length = ((BlockElement)element).Value.Length;
                    ElapsedTime += isNext ? length : -length;
                }
                else if (element is TextEXElement && !string.IsNullOrEmpty(((TextEXElement)element).Value))
                {
                    length = ((TextEXElement)element).Value.Length;
                    ElapsedTime += isNext ? length : -length;
                }
                else if (element.Type == ElementType.Begin)
                {
                    // Begin and End do not add anything; they pin the position to 0 or to the
                    // TotalTime the navigator recorded.
                    ElapsedTime = 0;
                }
                else if (element.Type == ElementType.End)
                {
                    ElapsedTime = ContentInfo.TotalTime;
                }
            }
        }
    }

    /// <summary>
    /// HTMLファイルのナビゲーション情報解析クラスです。
    /// </summary>
    public class HtmlNaviAnalyzer : AbstractNaviAnalyzer
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public HtmlNaviAnalyzer()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public HtmlNaviAnalyzer(string typeName)
            : base(typeName)
        {
        }

        /// <summary>
        /// SKC用DOMインスタンスを作成します。
        /// </summary>
        protected override Access.IVelvevioAccess CreateVelvevioDom()
        {
            return new Access.Html.HtmlAccessByMshtml();
        }

        /// <summary>
        /// コンテンツ情報を登録します。
        /// </summary>
        protected override void SetContentInfo()
        {
            // TotalTime is set only when exactly one body element is found; with none or several
            // it keeps its earlier value. It is the length of the body's text, the same unit that
            // SetElapsedTime adds per step.
            object[] topElements = dom.GetElements("body");
            if (topElements != null && topElements.Length == 1)
            {
                string value = dom.GetValue(topElements[0]);
                ContentInfo.TotalTime = value.Length;
            }
        }

        /// <summary>
        /// ナビゲーション要素リストをセットします。
        /// </summary>
        protected override void SetNaviElements()
        {
            // Each letter may be either case and the whole name must match, so "H2" and "sPaN"
            // match but "h7" and "header" do not.
            System.Text.RegularExpressions.Regex regex =
                new System.Text.RegularExpressions.Regex("^((h|H)[1-6]|(s|S)(p|P)(a|A)(n|N)|(d|D)(i|I)(v|V))$");
            object[] topElements = dom.GetElements(regex);
            if (topElements != null)
            {
                foreach (object ele in topElements)
                {
                    // Every matched tag gives a non-null element. A tag that ConvertElement cannot
                    // classify comes back as a plain BaseElement, and only elements whose Type
                    // shares a flag with Contents or LocationName are kept.
                    BaseElement element = ConvertElement(ele);

                    if (element != null && 0 < (int)(element.Type & (ElementType.Contents | ElementType.LocationName)))
                    {
                        naviElements.Add(element);
                    }
                }
            }
            // ナビゲーション要素リスト最初と最後に情報を追加します。
            naviElements.Insert(0, BaseElement.Begin);
            // The markers are added even when no tag matched or topElements is null, so Begin is
            // always first and End always last.
            naviElements.Add(BaseElement.End);
        }

        /// <summary>
        /// シンクロファイルリストをセットします。
        /// </summary>
        protected override void SetSyncFiles()
        {
            // ナビゲーションファイルと同じファイルが必要なため追加します。
            syncFiles.Add(string.Empty);
            syncFiles.Add(dom.Path);
            syncFiles.Add(string.Empty);
        }

        /// <summary>
        /// 要素をナビゲーション要素に変換します。
        /// </summary>
        /// <param name="obj">要素</param>
        protected override BaseElement ConvertElement(object obj)
        {
            string navi_id = dom.GetAttribute(obj, "id");
            switch (dom.GetName(obj).ToLower())
            {
                case "h1":
                case "h2":
                case "h3":
                case "h4":
                case "h5":
                case "h6":
                    // The level is the digit after the letter: for "h3" the character at index 1
                    // is '3', which is turned into a string and parsed to 3.
                    return new SectionElement()
                    {
                        Level = int.Parse(string.Empty + dom.GetName(obj)[1]),
                        Value = dom.GetValue(obj),
                        NaviID = navi_id
                    };
                case "div":
                    // The whole class attribute must equal "group", ignoring case. A list such as
                    // "group intro" does not match, and that div falls through to the plain
                    // BaseElement.
                    string divGroup = dom.GetAttribute(obj, "class");
                    if (!string.IsNullOrEmpty(divGroup) && divGroup.Equals("group", StringComparison.OrdinalIgnoreCase))
                    {
                        return new BlockElement()
                        {
                            Value = dom.GetValue(obj),
                            NaviID = navi_id
                        };
                    }
                    break;
                case "span":
                    // A span becomes an element only when its class maps to a skippable kind;
                    // otherwise it falls through.
                    ElementType sType = GetSkippableType(obj);
                    if (sType != ElementType.None)
                    {
                        return new SkippableElement(sType)
                        {
                            Value = dom.GetValue(obj),
                            NaviID = navi_id
                        };
                    }
                    break;
            }
            // Unclassified tags return a new BaseElement instead of null, and the caller filters
            // them by Type.
            return new BaseElement();
        }

        /// <summary>
        /// スキップ識別子のタイプを取得します。
        /// </summary>
        /// <param name="obj">HTMLタグ</param>
        protected virtual ElementType GetSkippableType(object obj)
        {
            // The class attribute is lowercased and compared as one string, so "NoteRef" gives
            // Noteref but "note extra" gives None. The method is virtual, so a derived navigator
            // can change the mapping.
            string type = dom.GetAttribute(obj, "class");
            if (!string.IsNullOrEmpty(type))
            {
                switch (type.ToLower())
                {
                    case "page-front":
                        return ElementType.PageFront;
                    case "page-normal":
                        return ElementType.PageNormal;
                    case "page-special":
                        return ElementType.PageSpecial;
                    case "prodnote":
                        return ElementType.Prodnote;
                    case "sidebar":
                        return ElementType.Sidebar;
                    case "annotation":
                        return ElementType.Annotation;
                    case "linenum":
                        return ElementType.LineNumber;
                    case "note":
                        return ElementType.Note;
                    case "noteref":
                        return ElementType.Noteref;
                    default:
                        break;
                }
            }
            return ElementType.None;
        }
    }

    /// <summary>
    /// HTMLファイルのシンクロ情報解析クラスです。
    /// </summary>
    public class HtmlSyncAnalyzer : AbstractSyncAnalyzerOfTree
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public HtmlSyncAnalyzer()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public HtmlSyncAnalyzer(string typeName)
            : base(typeName)
        {
        }

        /// <summary>
        /// SKC用DOMインスタンスを作成します。
        /// </summary>
        protected override Access.IVelvevioAccess CreateVelvevioDom()
        {
            return new Access.Html.HtmlAccessByMshtml();
        }

        /// <summary>
        /// シンクロ情報ツリー構造をセットします。
        /// </summary>
        protected override void SetSyncInfo()
        {
            // Each call starts a new root tagged with a SeqElement and empties the id table, so
            // nodes from an earlier run are not mixed in. Kept elements all become direct children
            // of this root; the HTML nesting is not reproduced.
            syncTreeNode = new System.Windows.Forms.TreeNode();
            syncTreeNode.Tag = new SeqElement();
            syncHashtable.Clear();

            System.Text.RegularExpressions.Regex regex =
                new System.Text.RegularExpressions.Regex("^((h|H)[1-6]|(s|S)(p|P)(a|A)(n|N)|(d|D)(i|I)(v|V))$");
            object[] topElements = dom.GetElements(regex);
            if (topElements != null)
            {
                foreach (object ele in topElements)
                {
                    BaseElement element = ConvertElement(ele);
                    // ConvertElement returns null for unnamed nodes and for divs without the group
                    // class, and those are dropped. Of the rest, only elements whose Type has the
                    // Text flag get a node.
                    if (element != null && 0 < (int)(element.Type & ElementType.Text))
                    {
                        System.Windows.Forms.TreeNode tree = new System.Windows.Forms.TreeNode();
                        tree.Tag = element;
                        syncTreeNode.Nodes.Add(tree);

                        // NaviID is the lookup key. An element without an id, or with an id met
                        // before, stays in the tree but is not registered for lookup.
                        if (element.NaviID != null && !syncHashtable.ContainsKey(element.NaviID))
                        {
                            syncHashtable.Add(element.NaviID, tree);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 要素をシンクロ要素に変換します。
        /// </summary>
        /// <param name="obj">要素</param>
        protected override BaseElement ConvertElement(object obj)
        {
            if (obj != null)
            {
                // A TreeNode has already been converted, so its Tag is returned as the element.
                if (obj is System.Windows.Forms.TreeNode)
                {
                    return (BaseElement)((System.Windows.Forms.TreeNode)obj).Tag;
                }
                if (string.IsNullOrEmpty(dom.GetName(obj)))
                {
                    return null;
                }
                // Here the class must equal "group" with case compared; any other div is skipped.
                if (dom.GetName(obj).Equals("div", StringComparison.OrdinalIgnoreCase))
                {
                    string divGroup = dom.GetAttribute(obj, "class");
                    if (string.IsNullOrEmpty(divGroup) || !divGroup.Equals("group"))
                    {
                        return null;
                    }
                }

                // Headings, spans and group divs all become a TextEXElement. The id serves as
                // NaviID, SyncID and TextID, and the file's Path is used as Url.
                string id = dom.GetAttribute(obj, "id");
                return new TextEXElement()
                {
                    NaviID = id,
                    SyncID = id,
                    TextID = id,
                    Url = dom.Path,
                    Value = dom.GetValue(obj),
                };
            }
            return null;
        }
    }
}
