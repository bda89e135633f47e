/*
 * Walks the elements under the page's single body and builds syncTreeNode, a tree of TreeNodes
 * whose Tags are the typed elements from ConvertElement, plus syncHashtable from ids to nodes.
 * SetSyncInfo tracks the current element and the node that new children attach to, entering
 * containers such as P, TABLE, DIV and lists while stepping past leaf tags. When a branch runs
 * out, IsFinishAnalyze either stops the walk or moves to an enclosing cell, item or paragraph
 * sibling. SearchNext then climbs the DOM and the tree together to find where to resume.
 * ConvertElement reads tag attributes and neighbouring FIGURE and FIGCAPTION markers into image,
 * table, frame, list, text and break elements.
 */
using mshtml;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Access.Html;
using Velvevio.Utility.Content.Element;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Velvevio.Utility.Content.Single.Analyze.Html
{
    /// <summary>
    /// HTMLのシンク情報を抽出する解析クラスです。
    /// </summary>
    public class VelvevioHtmlSyncAnalyzer :
        HtmlSyncAnalyzer
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VelvevioHtmlSyncAnalyzer()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="typeName">タイプ名</param>
        public VelvevioHtmlSyncAnalyzer(string typeName)
            : base(typeName)
        {
        }
        #endregion

        #region public プロパティ
        /// <summary>
        /// HTMLテキスト(スクリプト取得用)
        /// </summary>
        public bool IsHtmlText
        {
            // Callers can only set this flag; SetSyncInfo copies it onto the mshtml accessor
            // before reading the body.
            set;
            protected get;
        }
        #endregion

        #region 継承メソッド
        /// <summary>
        /// シンク情報を解析し、プロパティに設定します。
        /// </summary>
        protected override void SetSyncInfo()
        {
            ((HtmlAccessByMshtml)this.dom).IsHtmlText = this.IsHtmlText;
            // Each call starts a new root whose Tag is an empty SeqElement and clears
            // syncHashtable, so results from any earlier analysis are discarded.
            this.syncTreeNode = new TreeNode();
            syncTreeNode.Tag = new SeqElement();
            this.syncHashtable.Clear();
            object[] objbdy = this.dom.GetElements("body");
            // Exactly one body is required; with none or several the method returns, leaving only
            // the empty root.
            if (objbdy == null || objbdy.Length != 1)
            {
                return;
            }
            object childElem = this.dom.GetFirstChildElement(objbdy[0]);
            object nextElem = null;
            // Only these tag names get a tree node; the pattern must match the whole name and
            // ignores case.
            Regex re = new Regex("^(P|SPAN|IMG|TABLE|TR|TD|BR|DIV|HR|UL|LI)$", RegexOptions.IgnoreCase);
            TreeNode childNode = new TreeNode();
            // parentNode is where the next converted element is attached; the switch and
            // SearchNext move it up and down the tree as the walk enters and leaves containers.
            TreeNode parentNode = this.syncTreeNode;
            while (childElem != null)
            {
                if (IsCancel)
                {
                    return;
                }
                string nodeName = dom.GetName(childElem);
                if (!string.IsNullOrEmpty(nodeName) && re.IsMatch(nodeName))
                {
                    // タブ要素の要素を抽出対象とする
                    BaseElement elem = ConvertElement(childElem);
                    object parent;
                    string parentName = string.Empty;
                    // Every matched element gets a node under the current parentNode before the
                    // walk decides where to go next.
                    childNode = new TreeNode();
                    childNode.Tag = elem;
                    parentNode.Nodes.Add(childNode);
                    // Only elements with an id go into the lookup, keyed by NaviID and mapping to
                    // their tree node; an id met before keeps its first node.
                    if (!string.IsNullOrEmpty(elem.NaviID) && !syncHashtable.ContainsKey(elem.NaviID))
                    {
                        syncHashtable.Add(elem.NaviID, childNode);
                    }
                    nextElem = null;
                    // Each case picks the next element; for containers it also makes the new node
                    // the parent, so their children nest under it.
                    switch (nodeName)
                    {
                        // 抽出対象要素の場合
                        // 抽出対象要素の子要素を探し、次は子要素の解析を行う
                        case "SPAN":
                        case "IMG":
                        case "BR":
                        case "HR":
                            // Leaf tags are not entered. OuterElement records whether they sit
                            // directly in a TD, DIV or LI, and the walk moves on to their next
                            // sibling.
                            parent = dom.GetParentElement(childElem);
                            parentName = dom.GetName(parent);
                            if (parentName.Equals("TD"))
                            {
                                elem.OuterElement = ElementType.Table;
                            }
                            else if (parentName.Equals("DIV"))
                            {
                                elem.OuterElement = ElementType.Frame;
                            }
                            else if (parentName.Equals("LI"))
                            {
                                elem.OuterElement = ElementType.List;
                            }
                            nextElem = dom.GetNextElement(childElem);
                            if (nextElem != null && parentName.Equals("LI") && dom.GetName(nextElem).Equals("UL"))
                            {
                                parentNode = childNode.Parent.Parent;   // '<li>'の親要素の要素'<ul>'が見つかった場合、2段目の'<ul>'として扱う
                            }
                            break;
                        case "P":
                            // A P is entered only when it has a child element, and its node then
                            // becomes the parent; an empty P moves on to its sibling.
                            object firstElem = dom.GetFirstChildElement(childElem);
                            if (firstElem == null)
                            {
                                nextElem = dom.GetNextElement(childElem);
                            }
                            else
                            {
                                 nextElem = firstElem;
                                 parentNode = childNode;
                            }
                            break;
                        case "TABLE":
                        case "TR":
                        case "TD":
                        case "DIV":
                            // Table parts and DIVs are always entered; with no child, nextElem
                            // stays null and the step below looks for a way out.
                            nextElem = dom.GetFirstChildElement(childElem);
                            parentNode = childNode;
                            break;
                        case "UL":
                        case "LI":
                            // Lists record only a TD or DIV parent (not LI) before being entered.
                            parent = dom.GetParentElement(childElem);
                            parentName = dom.GetName(parent);
                            if (parentName.Equals("TD"))
                            {
                                elem.OuterElement = ElementType.Table;
                            }
                            else if (parentName.Equals("DIV"))
                            {
                                elem.OuterElement = ElementType.Frame;
                            }
                            nextElem = dom.GetFirstChildElement(childElem);
                            parentNode = childNode;
                            break;
                    }
                    if (nextElem == null)
                    {
                        // With no next element, IsFinishAnalyze may move childElem up to an
                        // enclosing TD or LI and pick a sibling, and true ends the walk. Otherwise
                        // SearchNext sets childElem and parentNode, and continue skips the
                        // assignment at the loop's end.
                        if (IsFinishAnalyze(ref nextElem, ref childElem))
                        {
                            // 親要素が'body'の場合、解析を終了する
                            break;
                        }
                        SearchNext(ref nextElem, ref parentNode, ref childNode, ref childElem);
                        continue;
                    }
                }
                else
                {
                    // 抽出対象でない要素の場合
                    object nextTargetElem = GetNextTargetElement(childElem);
                    if (nextTargetElem == null)
                    {
                        if (IsFinishAnalyze(ref nextElem, ref childElem))
                        {
                            // 親要素が'body'の場合、解析を終了する
                            break;
                        }
                        SearchNext(ref nextElem, ref parentNode, ref childNode, ref childElem);
                        continue;
                    }
                    childElem = nextTargetElem;
                    continue;
                }
                // The loop ends when childElem becomes null, which SearchNext produces on reaching
                // BODY or the top of the document.
                childElem = nextElem;
            }

            return;
        }
        #endregion

        #region 探索メソッド
        /// <summary>
        /// 次の要素を探索し、追加先のノードを設定します。
        /// </summary>
        /// <param name="next">次要素</param>
        /// <param name="node">追加先ノード</param>
        /// <param name="childNode">子ノード</param>
        /// <param name="child">子要素</param>
        protected void SearchNext(ref object next, ref TreeNode node, ref TreeNode childNode, ref object child)
        {
            
            // With a next element already known, new nodes go beside the last node, under
            // childNode.Parent, and one level higher when that element is an LI.
            if (next != null)
            {
                // 次要素が存在する
                node = childNode.Parent;
                if (dom.GetName(next).Equals("LI", StringComparison.OrdinalIgnoreCase))
                {
                    node = node.Parent;
                }
                child = next;
                return;

            }
            else
            {
                // 次要素が存在しない
                // ネストされた子ノード内に兄弟要素が存在するかチェック
                next = dom.GetParentElement(child);
                // Otherwise the walk steps to the sibling of the current element's parent;
                // reaching it closes two tree levels, or three when it is a UL or LI.
                next = dom.GetNextElement(next);
                if (next != null)
                {
                    if (dom.GetName(next).Equals("UL", StringComparison.OrdinalIgnoreCase) || dom.GetName(next).Equals("LI", StringComparison.OrdinalIgnoreCase))
                    {
                        node = childNode.Parent.Parent.Parent;
                    }
                    else
                    {
                        node = childNode.Parent.Parent;
                    }

                    child = next;
                    return;
                }


                // ネストされた子ノード内に兄弟要素が存在しない場合はチェックしつつ遡る
                int nest = 0;
                TreeNode tmpNode = childNode;   // 最後に見つかった目的ノードは条件分岐が終わった段階で消えているため、TreeNodeもとっておく
                while (true)
                {


                    // With no such sibling, the walk climbs one parent per pass; BODY or null sets
                    // child to null so the caller's loop stops.
                    child = dom.GetParentElement(child);
                    if (child == null || dom.GetName(child).Equals("BODY", StringComparison.OrdinalIgnoreCase))
                    {
                        child = null;
                        return;
                    }

                    // A TABLE or DIV ancestor sends new nodes back to the root and resumes at its
                    // next sibling, which may be null and then also ends the walk.
                    if (dom.GetName(child).Equals("TABLE", StringComparison.OrdinalIgnoreCase) 
                        || dom.GetName(child).Equals("DIV", StringComparison.OrdinalIgnoreCase))
                    {
                        // 親要素が"TABLE"は遡るのが正解
                        // 親要素が"DIV"は MS DAISY1.1仕様のプロダクションノートの出力方法によるもの
                        node = syncTreeNode;
                        child = dom.GetNextElement(child);
                        return;
                    }

                    if (dom.GetName(child).Equals("UL", StringComparison.OrdinalIgnoreCase))
                    {
                        // 親ノードが "UL"
                        next = dom.GetNextElement(child);
                        // Each UL passed raises nest by one, even when it has no sibling and the
                        // climb continues.
                        nest++;
                        if(next == null)                                                                        // 兄弟ノードが存在しなかった(ローカル)
                        {
                            continue;
                        }
                        if (0 < nest)       // 子ノードを下っている場合の処理
                        {
                            BaseElement ul;

                            // The inner loop walks tmpNode upward and makes each List-typed node
                            // the target, lowering nest each time, until nest falls below zero.
                            // With nest 1, the second List node found becomes node. tmpNode is
                            // kept across passes, so a later search resumes above where this one
                            // stopped.
                            while (true)    // 親ノードを辿って、親ノードが"UL"の兄弟ノードが存在するか確認する
                            {
                                tmpNode = tmpNode.Parent;
                                ul = (BaseElement)tmpNode.Tag;
                                if(ul != null)
                                {
                                    if (ul.Type == ElementType.List)
                                    {
                                        node = tmpNode;
                                        nest--;
                                        if (nest < 0) break;
                                    }
                                }
                            }
                        }

                        // The UL's sibling becomes the resume point, and the break leads to the
                        // final assignment.
                        child = next;

                        break;
                    }
                    else if (dom.GetName(child).Equals("LI", StringComparison.OrdinalIgnoreCase))
                    {
                        // 親ノードが "LI" の場合、nestカウントは上げない(タグ内がULなしなので)
                        // 上げないがnestカウント下限（ゼロ）を超えなかった場合は処理を行う
                        if (0 <= nest)       // 子ノードを下っている場合の処理
                        {
                            BaseElement ul;

                            // Unlike the UL case this also runs with nest 0, and then the first
                            // List-typed node above tmpNode becomes node.
                            while (true)    // 親ノードを辿って、親ノードが"UL"の兄弟ノードが存在するか確かめる
                            {
                                tmpNode = tmpNode.Parent;
                                ul = (BaseElement)tmpNode.Tag;
                                if (ul != null)
                                {
                                    if (ul.Type == ElementType.List)
                                    {
                                        node = tmpNode;
                                        nest--;
                                        if (nest < 0) break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A negative nest passes the LI without moving up the tree.
                            continue;
                        }

                        // 最終的に親ノードが"UL"のノードが見つかった場合
                        next = dom.GetNextElement(child);
                        // After the LI's List ancestors are matched, its next sibling is the
                        // resume point; an LI with no sibling keeps the climb going.
                        if (next == null)
                        {
                            continue;
                        }

                        child = next;

                        break;
                    }
                    else if (dom.GetName(child).Equals("TD", StringComparison.OrdinalIgnoreCase))
                    {
                        // A TD ends the climb only when nest is non-zero and the TD has a next
                        // sibling; the break carries that sibling to the final assignment while
                        // node keeps its last value.
                        if (0 != nest)
                        {
                            next = dom.GetNextElement(child);
                            if (next != null)
                            {
                                break;                                                                                                    // 終わった
                            }
                        }
                    }

                    
                }
            }
            // Only breaks out of the climb reach here, taking next as the element to resume from.
            child = next;
        }
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// 次の対象要素を取得します。
        /// </summary>
        protected object GetNextTargetElement(object obj)
        {
            // Returns the first child element, else the next sibling, else null; it never climbs
            // to a parent, leaving that to IsFinishAnalyze and SearchNext.
            object ret = null;
            ret = dom.GetFirstChildElement(obj);
            if (ret == null)
            {
                ret = dom.GetNextElement(obj);
            }
            return ret;
        }

        /// <summary>
        /// 親要素が'body'か判定します。
        /// </summary>
        /// <param name="next">次要素</param>
        /// <param name="child">子要素</param>
        /// <returns></returns>
        protected bool IsFinishAnalyze(ref object next, ref object child)
        {
            // Decides from the current element and its parent how to leave a finished branch; it
            // returns true only when the walk should stop.
            object parent = dom.GetParentElement(child);
            bool finsh = false;
            // Inside a TD or LI, the walk moves up to that cell or item and takes its next
            // sibling, which may be null.
            if (dom.GetName(parent).Equals("TD") || dom.GetName(parent).Equals("LI"))
            {
                child = parent;
                next = dom.GetNextElement(child);
            }
            else if (dom.GetName(child).Equals("TD")  || dom.GetName(child).Equals("DIV"))
            {
                // A TD or DIV that is itself the current element moves on to its own sibling.
                next = dom.GetNextElement(child);
            }
            else if (dom.GetName(parent).Equals("H1") || dom.GetName(parent).Equals("H2")
                || dom.GetName(parent).Equals("H3") || dom.GetName(parent).Equals("H4")
                || dom.GetName(parent).Equals("H5") || dom.GetName(parent).Equals("H6")
                || dom.GetName(parent).Equals("P")  || dom.GetName(parent).Equals("DIV"))
            {
                // Under a heading, P or DIV, a current element named "/SECTION" ends the walk.
                // Under a DIV, next is set to null so SearchNext climbs; under the others, the
                // parent's sibling is next.
                if (dom.GetName(child).Equals("/SECTION"))
                {
                    finsh = true;
                }
                else if (dom.GetName(parent).Equals("DIV"))
                {
                    next = null;
                }
                else
                {
                    next = dom.GetNextElement(parent);
                }
            }
            else
            {
                // Any other combination, such as a SPAN directly under BODY, ends the walk.
                finsh = true;
            }
            return finsh;    // trueなら解析終了
        }
        #endregion

        #region 継承メソッド
        /// <summary>
        /// 要素を変換します。
        /// </summary>
        /// <param name="obj">要素</param>
        /// <returns></returns>
        protected override BaseElement ConvertElement(object obj)
        {
            if (obj != null)
            {
                // A TreeNode passed in is unwrapped to its existing Tag rather than converted
                // again.
                if (obj is TreeNode)
                {
                    return (BaseElement)((TreeNode)obj).Tag;
                }
                string name = dom.GetName(obj);
                if (!string.IsNullOrEmpty(name))
                {
                    // Names are compared in upper case as GetName returns them; unlisted names
                    // give null.
                    switch (name)
                    {
                        case "IMG":
                            ImageElement image = new ImageElement();
                            string src = ((HtmlAccessByMshtml)this.dom).GetAttribute(obj, "src");
                            // Uri keeps only the last folder and the file name, joined by '/', so
                            // src "C:\book\img\p1.png" gives "img/p1.png".
                            image.Uri = System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(src)) + System.IO.Path.AltDirectorySeparatorChar + Path.GetFileName(src);
                            var align = ((HtmlAccessByMshtml)dom).GetAttribute(obj, "align");
                            if (!string.IsNullOrEmpty(align))
                            {
                                image.Align = align;
                            }


                            var width = ((HtmlAccessByMshtml)dom).GetAttribute(obj, "width");
                            // Width is kept as written, units included, but only when the number
                            // left after removing "px" and "%" is positive. "120px" is stored as
                            // "120px" and "0" is dropped, while text such as "auto" makes
                            // int.Parse throw FormatException; height below follows the same rule.
                            if (!string.IsNullOrEmpty(width) && int.Parse(width.Replace("px", string.Empty).Replace("%", string.Empty)) > 0)
                            {
                                
                                image.Width = width;
                            }

                            var height = ((HtmlAccessByMshtml)dom).GetAttribute(obj, "height");
                            if (!string.IsNullOrEmpty(height) && int.Parse(height.Replace("px", string.Empty).Replace("%", string.Empty)) > 0)
                            {
                                
                                image.Height = height;
                            }

                            var alt = ((HtmlAccessByMshtml)dom).GetAttribute(obj, "alt");
                            // AltID is read only when alt text is present.
                            if (!string.IsNullOrEmpty(alt))
                            {
                                image.Alt = alt;
                                var altId = ((HtmlAccessByMshtml)dom).GetAttribute(obj, "id");
                                if (!string.IsNullOrEmpty(altId))
                                {
                                    image.AltID = altId;
                                }
                            }
                            // 画像の位置指定
                            var elm = ((HtmlAccessByMshtml)this.dom).GetPrevElement(obj);
                            // When the element just before the image is a FIGURE, its lowercased
                            // style gives the alignment; a FIGCAPTION right after the image means
                            // the caption sits below.
                            if (dom.GetName(elm).Equals("FIGURE"))
                            {
                                image.Align = dom.GetAttribute(elm,"style").ToLower();

                                elm = ((HtmlAccessByMshtml)this.dom).GetNextElement(obj);
                                if (dom.GetName(elm).Equals("FIGCAPTION"))                             // キャプションを挿入しておく
                                {                                                                      // すぐのところに"</figurecaption>"があったらだめ
                                    // The node after the FIGCAPTION start is taken as the caption
                                    // text unless it is already the end tag (an empty caption);
                                    // IsCaptionUpper is false whenever a FIGCAPTION follows.
                                    var next = ((HtmlAccessByMshtml)this.dom).GetNextElement(elm);
                                    if (!dom.GetName(next).Equals("/FIGCAPTION"))
                                    {
                                        image.CaptionID = ((HtmlAccessByMshtml)this.dom).GetAttribute(elm, "id");
                                        image.Caption=((IHTMLDOMNode)next).nodeValue;
                                    }
                                    image.IsCaptionUpper = false;
                                }

                            }
                            else if (dom.GetName(elm).Equals("/FIGCAPTION"))
                            {
                                image.IsCaptionUpper = true;                // アップパー側にキャプションがある
                                // An end tag just before the image means the caption is above: the
                                // element before it is the text, and the one before that is the
                                // FIGCAPTION start holding the id.
                                elm = ((HtmlAccessByMshtml)this.dom).GetPrevElement(elm);
                                if (!dom.GetName(elm).Equals("FIGCAPTION"))  // すぐのところに"<figurecaption>"があったらだめ
                                {
                                    var prev = ((HtmlAccessByMshtml)this.dom).GetPrevElement(elm);
                                    image.CaptionID = ((HtmlAccessByMshtml)this.dom).GetAttribute(prev, "id");
                                    image.Caption = ((IHTMLDOMNode)elm).nodeValue;
                                }

                                // ありえないとこからたぐって、見つけたらその位置と思う
                                for (int j = 0; j < 5; j++)                // 図、表は１行とは限らないので本当は違う
                                {                                          // 最初figureが見つかるまで繰り返し
                                    // Up to five more steps back look for the FIGURE that supplies
                                    // alignment; if none is found, Align keeps the value from the
                                    // align attribute.
                                    elm = ((HtmlAccessByMshtml)this.dom).GetPrevElement(elm);
                                    if (dom.GetName(elm).Equals("FIGURE"))
                                    {
                                        image.Align = dom.GetAttribute(elm, "style").ToLower();
                                        break;
                                    }
                                }
                            }

                            // Url is set only when the image has an alt id or a caption id.
                            if (!string.IsNullOrEmpty(image.AltID) || !string.IsNullOrEmpty(image.CaptionID))
                            {
                                image.Url = dom.Path;
                            }

                            return image;

                        case "TABLE":
                        case "TR":
                        case "TD":
                        case "TBODY":
                            TableElement table = new TableElement(name);

                            if (name.Equals("TABLE"))
                            {
                                // Only a TABLE reads a border style and figure or caption
                                // placement; TR and TBODY carry just their name.
                                string border = ((HtmlAccessByMshtml)this.dom).GetAttribute(obj, "style").ToLower();
                                if (!string.IsNullOrEmpty(border))
                                {
                                    table.Border = border;
                                }

                                // 表の位置指定
                                var elem = ((HtmlAccessByMshtml)this.dom).GetPrevElement(obj);
                                if (dom.GetName(elem).Equals("FIGURE"))
                                {
                                    // Unlike images, IsCaptionUpper is set false whenever a FIGURE
                                    // precedes the table, with or without a caption.
                                    table.IsCaptionUpper = false;
                                    table.Align = dom.GetAttribute(elem, "style").ToLower();
                                    elem = ((HtmlAccessByMshtml)this.dom).GetNextElement(obj);
                                    if (dom.GetName(elem).Equals("FIGCAPTION"))                             // キャプションを挿入しておく
                                    {                                                                       // すぐのところに"</figurecaption>"があったらだめ
                                        var next = ((HtmlAccessByMshtml)this.dom).GetNextElement(elem);
                                        if (!dom.GetName(next).Equals("/FIGCAPTION"))
                                        {
                                            table.CaptionID = ((HtmlAccessByMshtml)this.dom).GetAttribute(elem, "id");
                                            table.Caption= ((IHTMLDOMNode)next).nodeValue;
                                        }
                                    }

                                }
                                else if (dom.GetName(elem).Equals("/FIGCAPTION"))
                                {
                                    table.IsCaptionUpper = true;                // アップパー側にキャプションがある
                                    elem = ((HtmlAccessByMshtml)this.dom).GetPrevElement(elem);
                                    if (!dom.GetName(elem).Equals("FIGCAPTION"))                            // すぐのところに"<figurecaption>"があったらだめ
                                    {
                                        var prev = ((HtmlAccessByMshtml)this.dom).GetPrevElement(elem);
                                        table.CaptionID = ((HtmlAccessByMshtml)this.dom).GetAttribute(prev, "id");
                                        table.Caption = ((IHTMLDOMNode)elem).nodeValue;
                                    }

                                    // ありえないとこからたぐって、見つけたらその位置と思う
                                    for (int j = 0; j < 5; j++)                                             // 図、表は１行とは限らないので本当は違う
                                    {                                                                       // 最初figureが見つかるまで繰り返し
                                        elem = ((HtmlAccessByMshtml)this.dom).GetPrevElement(elem);
                                        if (dom.GetName(elem).Equals("FIGURE"))
                                        {
                                            table.Align = dom.GetAttribute(elem, "style").ToLower();
                                            break;
                                        }
                                    }
                                }
                                // Url is set only when a caption id was found.
                                if (!string.IsNullOrEmpty(table.CaptionID)){
                                    table.Url = dom.Path;
                                }
                            }
                            else if (name.Equals("TD"))
                            {
                                // A TD's lowercased style is stored as its alignment.
                                var style = ((HtmlAccessByMshtml)dom).GetAttribute(obj, "style").ToLower();
                                table.Align = style;
                            }
                            return table;
                        case "DIV":
                            var frame = new FrameElement();
                            // A DIV's lowercased style becomes the frame border, and a preceding
                            // FIGURE supplies the alignment.
                            frame.Border = ((HtmlAccessByMshtml)dom).GetAttribute(obj, "style").ToLower();
                            var e = ((HtmlAccessByMshtml)this.dom).GetPrevElement(obj);
                            if (dom.GetName(e).Equals("FIGURE"))
                            {
                                frame.Align = ((HtmlAccessByMshtml)dom).GetAttribute(e, "style").ToLower();
                            }

                            return frame;
                        case "UL":
                        case "LI":
                            var list = new ListElement(name);
                            if (name.Equals("UL"))
                            {
                                // Only a UL reads a list mark from its style; an LI carries just
                                // its name.
                                string mark = ((HtmlAccessByMshtml)this.dom).GetAttribute(obj, "style").ToLower();
                                if (!string.IsNullOrEmpty(mark))
                                {
                                    list.Mark = mark;
                                }
                            }
                            return list;
                        case "HR":
                            var boundary = new BoundaryElement();
                            // An HR takes its alignment from a FIGURE just before it, if there is
                            // one.
                            var ele = ((HtmlAccessByMshtml)this.dom).GetPrevElement(obj);
                            if (dom.GetName(ele).Equals("FIGURE"))
                            {
                                boundary.Align = dom.GetAttribute(ele, "style").ToLower();
                            }
                            return boundary;
                        case "SPAN":
                            // One id feeds NaviID, SyncID and TextID, so SetSyncInfo indexes a
                            // span by the same id that navigation uses.
                            string id = ((HtmlAccessByMshtml)this.dom).GetAttribute(obj, "id");
                            TextEXElement text = new TextEXElement()
                            {
                                NaviID = id,
                                SyncID = id,
                                TextID = id,
                                Url = dom.Path,
                                Value = dom.GetValue(obj)
                            };

                            // epub:type is stored as SkipName exactly as written, with no case
                            // change.
                            var epubType = ((HtmlAccessByMshtml)this.dom).GetAttribute(obj, "epub:type");
                            if (!string.IsNullOrEmpty(epubType))
                            {
                                text.SkipName =  epubType;
                            }
                            return text;
                        case "BR":
                            var br = new BrElement();
                            // IsOutParagraph is set when the parent's lowercased name does not
                            // match (p|td|h[1-6]). The pattern is unanchored, so "div" sets it
                            // while "span", which contains "p", does not.
                            var pare = ((HtmlAccessByMshtml)this.dom).GetParentElement(obj);
                            //  ただのフラグについてはイケてないが、<p>,<h>,<td>以外に<span>、<div>が存在する
                            if (pare != null && !Regex.IsMatch(this.dom.GetName(pare).ToLower(), @"(p|td|h[1-6])"))
                            {
                                br.IsOutParagraph = true;
                            }
                            br.Clear = ((HtmlAccessByMshtml)this.dom).GetAttribute(obj, "style");
                            return br;
                        case "P":
                            var P = new PtagElement();
                            // A P keeps its style as Arrange and its class as Break, both
                            // unchanged.
                            P.Arrange = ((HtmlAccessByMshtml)this.dom).GetAttribute(obj, "style");
                            P.Break = ((HtmlAccessByMshtml)this.dom).GetAttribute(obj, "class");
                            return P;
                        default:
                            return null;
                    }
                }

            }
            // A null obj or an empty name also returns null.
            return null;
        }
        #endregion
    }
}
