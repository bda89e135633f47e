/*
 * Builds the synchronization tree for an HTML4 page by walking BODY's descendants in document
 * order. SPAN, IMG, BR, TABLE, TR and TD elements become nodes; other elements are passed through
 * without nodes. Table parts nest as TABLE, TR and TD nodes, content found in a cell goes under
 * that cell's node, and everything else hangs from the root. SetSyncInfo moves down with
 * GetFirstChildElement and sideways with GetNextElement. When a chain of siblings runs out,
 * IsFinishAnalyze picks where to resume or reports the end, and SearchNext then moves the walk and
 * the current parent node together. ConvertElement builds elements whose style strings come from
 * tag attributes.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Velvevio.Utility.Content.Access.Html;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Analyze.Html
{
    /// <summary>
    /// SKC用HTMLファイルのシンクロ情報解析クラスです。
    /// </summary>
    public class VelvevioHtml4SyncAnalyzer : HtmlSyncAnalyzer
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public VelvevioHtml4SyncAnalyzer()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public VelvevioHtml4SyncAnalyzer(string typeName)
            : base(typeName)
        {
        }

        /// <summary>
        /// ページで同期取りするか
        /// </summary>
        public bool IsHtmlText { protected get; set; }

        /// <summary>
        /// シンクロ情報ツリー構造をセットします。
        /// </summary>
        protected override void SetSyncInfo()
        {
            ((HtmlAccessByMshtml)dom).IsHtmlText = IsHtmlText;
            // IsHtmlText, copied into the access just above, takes effect only from this point, so
            // it must be set before analysis starts. The root and the id table are rebuilt on
            // every call.
            syncTreeNode = new TreeNode();
            syncTreeNode.Tag = new SeqElement();
            syncHashtable.Clear();
            // Nothing is built unless exactly one BODY exists; otherwise the root stays empty.
            object[] topElements = dom.GetElements("body");
            if (topElements != null && topElements.Length == 1)
            {
                object child = dom.GetFirstChildElement(topElements[0]);
                object childNext = null;
                // The pattern ignores case, but the switch below and ConvertElement compare
                // upper-case names, so only the upper-case forms decide how the walk continues.
                Regex regex = new Regex("^(SPAN|IMG|TABLE|TR|TD|BR)$", RegexOptions.IgnoreCase);

                // tree is the node that receives new children. It starts at the root and moves to
                // a TABLE, TR or TD node when the walk enters one. child_tree is the node added
                // most recently.
                TreeNode child_tree = new TreeNode();
                TreeNode tree = syncTreeNode;
                // Example: BODY holds SPAN a, then a TABLE with one TR of two TDs holding SPAN b
                // and SPAN c, then SPAN d. The root gets a, TABLE and d; TABLE gets TR; TR gets
                // both TDs; each TD gets its span. After b, the walk moves to the second TD and
                // the parent goes back to TR. After c, the walk climbs to the TABLE, the parent
                // resets to the root, and the walk continues at d. A null child ends the loop.
                while (child != null)
                {
                    // On cancel the method returns at once, leaving a partly built tree and id
                    // table.
                    if (IsCancel)
                    {
                        return;
                    }

                    string name = dom.GetName(child);
                    if (!string.IsNullOrEmpty(name) && regex.IsMatch(name))
                    {
                        BaseElement element = ConvertElement(child);
                        child_tree = new TreeNode();
                        child_tree.Tag = element;
                        tree.Nodes.Add(child_tree);
                        // Elements without an id still get a tree node but cannot be looked up by
                        // id; an id met before keeps its first node.
                        if (!string.IsNullOrEmpty(element.NaviID) && !syncHashtable.ContainsKey(element.NaviID))
                        {
                            syncHashtable.Add(element.NaviID, child_tree);
                        }

                        childNext = null;
                        // Leaf tags continue with their next sibling. Table tags descend into
                        // their first child element and become the parent for what follows, which
                        // is how a cell's contents end up under its TD node.
                        switch (name)
                        {
                            case "SPAN":
                            case "IMG":
                            case "BR":
                                childNext = dom.GetNextElement(child);
                                break;
                            case "TABLE":
                            case "TR":
                            case "TD":
                                childNext = dom.GetFirstChildElement(child);
                                tree = child_tree;
                                break;
                        }

                        // At the end of a sibling chain, the walk moves on through SearchNext to the
                        // next cell or row, or to the next element after the enclosing ones; it
                        // stops when it climbs to BODY.
                        if (childNext == null)
                        {
                            if (IsFinishAnalyze(ref childNext, ref child))
                            {
                                break;
                            }
                            SearchNext(ref childNext, ref tree, ref child_tree, ref child);
                        }
                        else
                        {
                            child = childNext;
                        }
                    }
                    else
                    {
                        //SPANなどではない時
                        object next = GetNextTargetElement(child);
                        // Elements outside the pattern get no node. The walk goes into their first
                        // child element, or else to their next sibling, so a SPAN inside a
                        // wrapping P is still reached.
                        if (next == null)
                        {
                            if (IsFinishAnalyze(ref childNext, ref child))
                            {
                                break;
                            }
                            SearchNext(ref childNext, ref tree, ref child_tree, ref child);
                        }
                        else
                        {
                            child = next;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 次の親を探索する
        /// </summary>
        /// <param name="next">なし</param>
        /// <param name="node">treeオブジェクト</param>
        /// <param name="childNode">treeオブジェクト</param>
        /// <param name="child">child</param>
        protected void SearchNext(ref object next, ref TreeNode node, ref TreeNode childNode, ref object child)
        {
            // A non-null next is the following cell or element. The walk moves there, and when a
            // cell is left new nodes go under its row.
            if (next != null)
            {
                // Leaving a TD moves the parent from that cell's node back to its row node. For
                // any other element the parent stays, because the walk continues at a sibling of
                // that element or of one of its non-table wrappers.
                if (dom.GetName(child).Equals("TD"))
                {
                    node = node.Parent;
                }
                child = next;
                return;
            }

            // Otherwise climb from the cell to its row and try the next row. New rows go under the
            // table, the grandparent of the current cell.
            next = dom.GetParentElement(child);
            next = dom.GetNextElement(next);
            if (next != null)
            {
                node = node.Parent.Parent;
                child = next;
            }
            else
            {
                // After the last row, the parent returns to the root. The walk climbs from the
                // cell to its enclosing TABLE, which exists whenever the walk is inside a cell,
                // and continues with the TABLE's next sibling. A null there ends the loop in
                // SetSyncInfo.
                node = syncTreeNode;
                do
                {
                    child = dom.GetParentElement(child);
                } while (!dom.GetName(child).Equals("TABLE", StringComparison.OrdinalIgnoreCase));
                child = dom.GetNextElement(child);
            }
        }

        /// <summary>
        /// ターゲットになる要素を取得する
        /// </summary>
        /// <param name="obj">取得対象</param>
        /// <returns>取得したモノ</returns>
        protected object GetNextTargetElement(object obj)
        {
            // Moving down before moving sideways makes the walk depth-first. Null means the
            // element has neither a child element nor a following sibling.
            object next = null;

            next = dom.GetFirstChildElement(obj); //firstChildがSPANの対象
            if (next == null)
            {
                next = dom.GetNextElement(obj); //firstChildがSPANではないならnextがSPANの対象
            }

            return next;
        }

        /// <summary>
        /// 解析が完了したか判定する
        /// </summary>
        /// <param name="next">親要素</param>
        /// <param name="child">子要素</param>
        /// <returns>解析が完了した場合はtrue</returns>
        protected bool IsFinishAnalyze(ref object next, ref object child)
        {
            // There are three outcomes. Inside a TD, move to the cell after it; on a TD with no
            // child elements, take its next sibling; anywhere else climb out of wrappers to the
            // first following sibling, and true is returned only when BODY is reached.
            object parentElement = dom.GetParentElement(child);
            bool isFinished = false;
            if (dom.GetName(parentElement).Equals("TD"))
            {
                child = parentElement;
                next = dom.GetNextElement(child);
            }
            else if (dom.GetName(child).Equals("TD"))
            {
                next = dom.GetNextElement(child);//次のノード
            }
            else
            {
                // The walk resumes after the innermost wrapper that has a following sibling. For
                // example, a SPAN that is last inside a DIV followed by a P leaves the P in next,
                // and false is returned.
                while (parentElement != null && !dom.GetName(parentElement).Equals("BODY", StringComparison.OrdinalIgnoreCase) && !dom.GetName(parentElement).Equals("TD"))
                {
                    next = dom.GetNextElement(parentElement);
                    if (next != null)
                    {
                        return false;
                    }
                    parentElement = dom.GetParentElement(parentElement);
                }
                // Reaching a TD while climbing means that cell is finished. The walk moves to that
                // TD and its next sibling, and SearchNext lifts the parent node back to the row.
                if (parentElement != null && dom.GetName(parentElement).Equals("TD"))
                {
                    child = parentElement;
                    next = dom.GetNextElement(child);
                }
                else
                {
                    isFinished = true;//finish
                }
            }
            return isFinished;
        }

        /// <summary>
        /// 要素をシンクロ要素に変換します。
        /// </summary>
        /// <param name="obj">要素</param>
        protected override BaseElement ConvertElement(object obj)
        {
            if (obj != null)
            {
                // A TreeNode has already been converted, so its Tag is returned.
                if (obj is TreeNode)
                {
                    return (BaseElement)((TreeNode)obj).Tag;
                }

                string tagName = dom.GetName(obj);
                if (string.IsNullOrEmpty(tagName))
                {
                    return null;
                }

                switch (tagName)
                {
                    case "IMG":
                        ImageElement image = new ImageElement();
                        string src = ((HtmlAccessByMshtml)dom).GetAttribute(obj, "src");
                        // Uri keeps only the last folder and the file name, joined with '/'. The
                        // src "images/fig/a.png" gives "fig/a.png", and a bare "a.png" gives
                        // "/a.png".
                        image.Uri = (System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(src))) + System.IO.Path.AltDirectorySeparatorChar + System.IO.Path.GetFileName(src);
                        image.Align = "margin: 0px;";
                        string align = ((HtmlAccessByMshtml)dom).GetAttribute(obj, "align");
                        if (!string.IsNullOrEmpty(align))
                        {
                            // Align is a CSS fragment: align="left" gives "margin: 0px; float:
                            // left;".
                            image.Align += " float: " + align + ";";
                        }

                        int size;
                        string width = ((HtmlAccessByMshtml)dom).GetAttribute(obj, "width");
                        width = width.Replace("px", string.Empty);
                        // A size is kept only when, after "px" is removed, it parses as a positive
                        // integer. "120px" becomes "120", while "50%" and "0" are ignored.
                        if (!string.IsNullOrEmpty(width) && int.TryParse(width, out size) && size > 0)
                        {
                            image.Width = width;
                        }
                        string height = ((HtmlAccessByMshtml)dom).GetAttribute(obj, "height");
                        height = height.Replace("px", string.Empty);
                        if (!string.IsNullOrEmpty(height) && int.TryParse(height, out size) && size > 0)
                        {
                            image.Height = height;
                        }
                        // Width is then reused to hold the whole size style: width "120" and
                        // height "80" give "width: 120px; height: 80px;".
                        image.Width = "width: " + image.Width + "px; height: " + image.Height + "px;";
                        string alt = ((HtmlAccessByMshtml)dom).GetAttribute(obj, "alt");
                        if (!string.IsNullOrEmpty(src))
                        {
                            image.Alt = alt;
                        }
                        return image;
                    case "TABLE":
                        return new TableElement("TABLE") { Align = "margin: 0px;", Border = "table-layout: auto; border-collapse: collapse;" };
                    case "TR":
                        return new TableElement("TR");
                    case "TD":
                        TableElement table = new TableElement("TD");
                        string border = null;
                        // The border comes from the border attribute of the nearest TABLE
                        // ancestor. border="2" gives "border-width: 2px;", and a missing or empty
                        // attribute gives 1px. Both are followed by the fixed solid style and 10px
                        // padding.
                        object node = dom.GetParentElement(obj);
                        while (node != null)
                        {
                            if (dom.GetName(node).Equals("TABLE"))
                            {
                                border = dom.GetAttribute(node, "border");
                                break;
                            }
                            node = dom.GetParentElement(node);
                        }
                        if (!string.IsNullOrEmpty(border))
                        {
                            table.Border = "border-width: " + border + "px;";
                        }
                        else
                        {
                            table.Border = "border-width: 1px;";
                        }
                        table.Border += " border-style: solid; border-color: initial; border-image: initial; padding: 10px;";
                        return table;
                    case "SPAN":
                        string navi_id = dom.GetAttribute(obj, "id");
                        TextEXElement span = new TextEXElement();
                        span.NaviID = navi_id;
                        span.SyncID = navi_id;
                        span.TextID = navi_id;
                        span.Url = dom.Path;
                        span.Value = dom.GetValue(obj);

                        // The earlier siblings are scanned backwards. TextType becomes Paragraph
                        // when a TABLE or IMG is met before any P or SPAN. So a span after IMG
                        // then BR is marked, while a span after another SPAN, or with no earlier
                        // sibling, is not.
                        object prev = dom.GetPrevElement(obj);
                        while (prev != null)
                        {
                            if (dom.GetName(prev).Equals("P") || dom.GetName(prev).Equals("SPAN"))
                            {
                                break;
                            }
                            else if (dom.GetName(prev).Equals("TABLE") || dom.GetName(prev).Equals("IMG"))
                            {
                                span.TextType = ElementType.Paragraph;
                                break;
                            }
                            prev = dom.GetPrevElement(prev);
                        }
                        return span;
                    case "BR":
                        BrElement br = new BrElement();
                        string clear_attribute = ((HtmlAccessByMshtml)dom).GetAttribute(obj, "clear");
                        if (!string.IsNullOrEmpty(clear_attribute))
                        {
                            // Clear is copied only when the attribute is non-empty.
                            br.Clear = clear_attribute;
                        }
                        return br;
                    case "P":
                        return new SectionElement();
                }
            }
            // Any other tag, and a null or unnamed one, yields null.
            return null;
        }
    }
}
