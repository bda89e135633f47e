/*
 * Builds a TreeNode tree of typed content elements from an XHTML page, after first rewriting the
 * loaded page in memory into a normalized form. SetSyncInfo runs the rewrite steps first: wrapping
 * figures, unwrapping p inside div or table, lifting figure and ul up to the section, grouping
 * loose spans into p, and stripping attributes and adding default styles. It then walks the
 * matched elements in order and hangs each converted BaseElement under the latest open section,
 * foundation, example, frame, list or list-item node. ConvertElement maps one element to a
 * BaseElement by tag name and reads captions, alignment and sizes from its neighbours and parent.
 * Output paths and image copying come from the GetDistPathEvent and CopyImageFileEvent handlers,
 * which are invoked without a null check, and no code in this class saves the rewritten DOM.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Access.Xml;
using System.Xml.Linq;
using System.Drawing;
using Velvevio.Utility.Event;

namespace Velvevio.Utility.Content.Single.Analyze.Xhtml
{
    /// <summary>
    /// SyncTreeNode 作成クラス(拡張)
    /// (2017/04/11)
    /// XhtmlSyncAnalyzer を継承したクラスです。
    /// 親クラスの XhtmlSyncAnalyzer は XML で実装していましたが、このクラスでは LINQ で実装して、下記機能が追加されています。
    /// ・自動変換機能追加(figure タグ挿入・div / table 直下にある ul を div の外に移動)
    /// ・syncTreeNode 作成時に image タグに逆変換できるような情報追加(ファイルサイズの取得)
    /// ・alt より XHTML preview 時の attr の取得に切り替え
    /// ・p / br タグ削除
    /// ・figure タグの variation 化(段落復活用情報も付加)
    /// 内部では変換処理を書いて元の XHTML 情報を変更しますが、保存はしません。必要な時以外は保存などは行わないでください。
    /// ※ 動作チェックは行っていません。使用する際はご注意ください。
    /// ※ 現行のSyncTreeNode 作成クラス(XmlAccess)と互換性のないところがあります。使用する際はご注意ください。
    /// (2017/11/29)追加
    /// ※ 変換先の　XHTML のスタイルを変更する際は、XhtmlSyncAnalyzer2.SetDefaultStyle を編集してください。
    /// </summary>
    public class XhtmlSyncAnalyzer2: XhtmlSyncAnalyzer
    {
        /// <summary>
        /// Strips the first opening tag and a closing tag at the very end of an element's markup,
        /// so that ConvertElement's default branch keeps only the inner content. It is created in
        /// SetSyncInfo just before the first ConvertElement call there, so that branch depends on
        /// SetSyncInfo having run first. Example: "&lt;span
        /// id="t1"&gt;ab&lt;b&gt;c&lt;/b&gt;&lt;/span&gt;" becomes "ab&lt;b&gt;c&lt;/b&gt;",
        /// because the lazy ".*?" stops at the first "&gt;".
        /// </summary>
        private Regex outerTagRegex;

        #region 独自イベントの定義

        /// <summary>
        /// Raised once for each img with a src, in SetDefaultStyle, with Value holding the current
        /// src and the directory of the output path. A handler returns the new src as a string, and
        /// a null or empty result leaves src unchanged. It is invoked whenever an output path
        /// exists and an img has a src, so it needs a subscriber in that case.
        /// </summary>
        public virtual event ReturnObjectEventHandler<SimpleEventArgs<string[]>> CopyImageFileEvent;
        /// <summary>
        /// Raised with Value set to dom.Path, and the handler returns the output file path as a
        /// string. GetImageSize and SetDefaultStyle use only its directory. An empty or null result
        /// makes size lookup give 0 x 0 and skips image copying. SetDefaultStyle always raises it,
        /// so a handler must be attached before SetSyncInfo runs.
        /// </summary>
        public virtual event ReturnObjectEventHandler<SimpleEventArgs<string>> GetDistPathEvent;

        #endregion

        #region 独自コンストラクタ

        public XhtmlSyncAnalyzer2()
            : base()
        {
        }

        public XhtmlSyncAnalyzer2(string typeName) : base(typeName)
        {
        }
        #endregion

        #region ISynctreeNodeAnalyzer メンバー(基本)

        /// <summary>
        /// 解析用 VelvevioDom を準備します。
        /// アナライザの各場面で CreateVelvevioDom() が呼ばれるので、ここで VelvevioDom を new して返却してください。
        /// (2017/04/11)追加
        /// </summary>
        /// <returns>X(HT)ML 型 VelvevioDom(XmlAccessByLinq)を返却します。</returns>
        protected override Content.Access.IVelvevioAccess CreateVelvevioDom()
        {
            // Each call returns a new XmlAccessByLinq, so no two calls hand out the same access
            // object.
            return new XmlAccessByLinq();
        }

        #endregion

        #region ISynctreeNodeAnalyzer メンバー(継承)

        /// <summary>
        /// SyncInfo を設定します(*1)。
        /// </summary>
        /// <remarks>
        /// (あらかじめ各値が設定されているので、ご注意ください。)
        /// ・SyncTreeNode(TreeNode)が element を参照していて、何かの値を設定、もしくは変更すると element にも適用されます。
        /// ・syncHashtable(Hashtable)が navimap.navi(NaviID) --> SyncTreeNode(TreeNode) を参照しています。
        /// </remarks>
        /// (2017/04/11)追加
        /// この実装では以下の制約が付きます。
        /// ・element は VelvevioFileAnalyzer の ContenXmldataElement が使われています。これに含まれない Example 型は返却しません。
        /// ・v18 で行われている中の下の階層が作られずツリー構造が作られません。(現在、見出しを2つより下に作成できない)
        /// 変更後より親クラスを書き換え
        protected override void SetSyncInfo()
        {
            // The rewrite has to run before the tree is built. The parent checks further down
            // (figure, td, div, li, ul) expect the figure wrappers and the lifted figure and ul
            // positions that these steps leave in the DOM.
            ConvertXHTMLToProducerXHTML();
            // Each call rebuilds everything. The old tree and the NaviID map are dropped, and the
            // root's SeqElement tag is only a holder for the top-level nodes.
            syncTreeNode = new TreeNode();
            syncTreeNode.Tag = new SeqElement();
            syncHashtable.Clear();

            //親子関係を解析目的、および本文ツリー表示目的で、
            //各ツリーノード(タグ)の開始タグ情報を取得します。

            //DOM のすべての子孫要素タグを Array として取得します
            Regex reg = new Regex("^(span|img|table|tr|td|div|hr|ul|li|p|br)$",
                RegexOptions.IgnoreCase);
            // The pattern is matched against element names, ignoring case. The loop below needs
            // the array in document order, so that a container is always met before the elements
            // it holds.
            object[] objs = dom.GetElements(reg);
            //要素が取得できた場合のみ以下の処理を実行
            if (objs.Length > 0)
            {
                //最上位ノードから order by で処理する
                int i = 0;
                // obj always holds the raw element at index i and element holds its conversion.
                // Both move forward together at the bottom of the loop.
                object obj = objs[i];

                //完全な開始タグの後に >...</body> の部分を削除する正規表現
                outerTagRegex = new Regex("(^<.*?>|</([a-z]|[A-Z])*?>$)");

                //一つ目の element 情報を取得する
                BaseElement element = ConvertElement(obj);
                // A null conversion of the first entry, meaning it has no name, skips the whole
                // build and leaves only the empty root.
                if (element != null)
                {
                    // Type is tested with bitwise AND, so an element carrying several flags takes
                    // the first matching branch: Level, then Section/Foundation/Example, then
                    // Frame, then List/Boundary, otherwise the generic branch.
                    TreeNode wSection = null;
                    // Each w node is the most recent open container of its kind. A later element
                    // is hung under whichever one its kind or its DOM parent points to, and it
                    // stays the target until the next element of that kind replaces it.
                    TreeNode wFoundation = null;
                    TreeNode wExample = null;
                    TreeNode wFrame = null;
                    TreeNode wList = null;
                    TreeNode wListItem = null;
                    // wSecLevel carries a heading level from a Level element to the next element
                    // placed at the root. If that element is an image it takes the level, and the
                    // value is then cleared.
                    int wSecLevel = 0;

                    //全 tag 数分のループ
                    while (i < objs.Length)
                    {
                        //index を1つ増やして、結果が Array の範囲を超えていたら終了
                        if (element != null)
                        {
                            //見出しレベル
                            if ((element.Type & ElementType.Level) > 0)
                            {
                                //レベルを保持しておく
                                wSecLevel = (element as SectionElement).Level;
                            }
                            //Section or Foundation or Example
                            else if ((element.Type & (ElementType.Section | ElementType.Foundation | ElementType.Example)) > 0)
                            {
                                //section の処理
                                if ((element.Type & ElementType.Section) > 0)
                                {
                                    // Sections always hang directly under the root. Every later
                                    // Foundation attaches to the latest one.
                                    wSection = new TreeNode();
                                    wSection.Tag = element;
                                    syncTreeNode.Nodes.Add(wSection);
                                }
                                //foundation の処理
                                else if ((element.Type & ElementType.Foundation) > 0)
                                {
                                    // A Foundation needs a Section earlier in the array, because
                                    // it is added to wSection. In the same way an Example needs an
                                    // earlier Foundation.
                                    wFoundation = new TreeNode();
                                    wFoundation.Tag = element;
                                    wSection.Nodes.Add(wFoundation);
                                }
                                //example の処理
                                else if ((element.Type & ElementType.Example) > 0)
                                {
                                    wExample = new TreeNode();
                                    wExample.Tag = element;
                                    wFoundation.Nodes.Add(wExample);
                                }

                                // Every non-Level branch ends with this check, so the loop leaves
                                // before objs[++i] below steps past the end. With 5 entries, the
                                // branch handling index 4 breaks here.
                                if (i >= objs.Length - 1)
                                {
                                    break;
                                }
                            }
                            //Frame
                            else if ((element.Type & ElementType.Frame) > 0)
                            {
                                //frame の処理
                                wFrame = new TreeNode();
                                // A Frame always hangs on the root, never inside a section. It
                                // becomes the target for later lists and for elements whose DOM
                                // parent is a div.
                                wFrame.Tag = element;
                                syncTreeNode.Nodes.Add(wFrame);

                                if (i >= objs.Length - 1)
                                {
                                    break;
                                }
                            }
                            //boundary or list
                            else if ((element.Type & (ElementType.Boundary | ElementType.List)) > 0)
                            {
                                //list tag の処理
                                if ((element.Type & ElementType.List) > 0)
                                {
                                    // wParentLi keeps the list node that was open before this one,
                                    // so a list whose DOM parent is a ul can nest under that
                                    // earlier list's tree node.
                                    TreeNode wParentLi = wList;
                                    wList = new TreeNode();
                                    wList.Tag = element;

                                    //親階層が td なら table，親階層が div なら frame，親階層が li なら wParentLi に
                                    //親階層がそれ以外なら section に追加する
                                    object wParent = dom.GetParentElement(obj);
                                    // Parent names are compared with exact, case-sensitive Equals,
                                    // so lower-case tag names are expected here and in the generic
                                    // branch.
                                    string wName = dom.GetName(wParent);
                                    if (wName.Equals("td"))
                                    {
                                        // A list inside a table cell goes under the latest Example
                                        // node. OuterElement records the table context on the
                                        // element itself.
                                        element.OuterElement = ElementType.Table;
                                        wExample.Nodes.Add(wList);
                                    }
                                    else if (wName.Equals("div"))
                                    {
                                        // A list inside a div goes under the latest Frame node and
                                        // is marked with the Frame context.
                                        element.OuterElement = ElementType.Frame;
                                        wFrame.Nodes.Add(wList);
                                    }
                                    else if (wName.Equals("ul"))
                                    {
                                        wParentLi.Nodes.Add(wList);
                                    }
                                    else
                                    {
                                        // Any other parent puts the list at the top level of the
                                        // tree.
                                        syncTreeNode.Nodes.Add(wList);
                                    }
                                }
                                //li tag の処理
                                else if ((element.Type & ElementType.Boundary) > 0)
                                {
                                    // A Boundary element always attaches to the latest list node.
                                    // It becomes wListItem, the target for later elements whose
                                    // DOM parent is an li.
                                    wListItem = new TreeNode();
                                    wListItem.Tag = element;
                                    wList.Nodes.Add(wListItem);
                                }

                                if (i >= objs.Length - 1)
                                {
                                    break;
                                }
                            }
                            //それ以外の tag は以下の処理を実行
                            else
                            {
                                // Elements of no container kind are placed by their DOM parent,
                                // with a one-level skip over a figure wrapper.
                                object wParent = dom.GetParentElement(obj);
                                string wName = dom.GetName(wParent);
                                TreeNode wTreeNode = new TreeNode();

                                //親階層が figure だったら，画像以外の figure に該当することになるので，
                                //さらに一つ親階層を取る。
                                if (wName.Equals("figure"))
                                {
                                    // Only one figure level is skipped, so the grandparent's name
                                    // decides the placement.
                                    wParent = dom.GetParentElement(wParent);
                                    wName = dom.GetName(wParent);
                                }

                                //親階層が td なら table，親階層が div なら frame，親階層が li なら listItem の子供としたTreeNode、
                                //それ以外は全て section に追加する
                                TreeNode wParentNode;

                                // Parents named td, div and li send the node to the latest
                                // Example, Frame and list-item node in turn, and record that
                                // context in OuterElement. Only nodes placed at the root get an
                                // entry in syncHashtable.
                                if (wName.Equals("td"))
                                {
                                    element.OuterElement = ElementType.Table;
                                    wTreeNode.Tag = element;
                                    wParentNode = wExample;
                                }
                                else if (wName.Equals("div"))
                                {
                                    element.OuterElement = ElementType.Frame;
                                    wTreeNode.Tag = element;
                                    wParentNode = wFrame;
                                }
                                else if (wName.Equals("li"))
                                {
                                    element.OuterElement = ElementType.List;
                                    wTreeNode.Tag = element;
                                    wParentNode = wListItem;
                                }
                                else
                                {
                                    //一行画像の場合のための処理(逆変換で ImageElement から style 属性にデータを戻すのに必要)
                                    if (0 < (element.Type & ElementType.Image) && wSecLevel > 0)
                                    {
                                        ((ImageElement)element).Level = wSecLevel;
                                    }

                                    //Level の初期化
                                    wSecLevel = 0;

                                    // Root placement. Example: a level2 followed by a root img
                                    // gives the image Level 2 and clears wSecLevel, while a level2
                                    // followed by a root text element just clears it.
                                    wTreeNode.Tag = element;
                                    wParentNode = syncTreeNode;

                                    if (!(string.IsNullOrEmpty(element.NaviID)))
                                    {
                                        // The map is keyed by NaviID, and empty ids are left out.
                                        // A NaviID that repeats among root-level elements makes
                                        // Add throw, as Hashtable.Add does for a duplicate key.
                                        syncHashtable.Add(element.NaviID, wTreeNode);
                                    }
                                }
                                //当該、親階層の treenode の子供とする
                                wParentNode.Nodes.Add(wTreeNode);
                                //exit
                                if (i >= objs.Length - 1)
                                {
                                    break;
                                }
                            }
                        }
                        // The index moves forward first, then lists are rewound. The check below
                        // looks at the new element's previous sibling, so leaving a list takes
                        // effect on the first element after its closing tag.
                        obj = objs[++i];
                        //直前の ul 階層を抜けた分だけリスト階層を戻す
                        element = ConvertElement(obj);
                        object prevElement = dom.GetPrevElement(obj);
                        while (prevElement != null && dom.GetName(prevElement).Equals("ul"))
                        {
                            // Each step up matches one ul that closed just before this element.
                            // The step then goes down to that ul's last child and continues only
                            // while that child is also a ul. Example: for "</ul><span>", wList
                            // moves once, from that list's node to its parent node.
                            wList = wList.Parent;
                            prevElement = dom.GetLastChildElement(prevElement);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// X(HT)ML の Element を synctreenode 用の Element に変換します。
        /// </summary>
        /// <param name="obj">TreeNode(Tag にElement が入っている), S, X, XmlDataElement の何れかのタイプが入ってき得ます。</param>
        /// <returns>変換後の BaseElement を返却する。</returns>
        /// <remarks>
        /// obj の型をチェックして、Tag から BaseElement を取得するか、
        /// XEmementInfo から satus や name などの情報を取得をして、
        /// 必要なオプションがあれば付加して、合致するBaseElement に変換してください。
        /// 
        /// ビジネスロジック(元 XHTML チェック、同値取得の再帰、XHTML 書き換え、など)はここに書いてはいけない。
        /// 
        /// </remarks>
        /// (2017/04/11)追加
        /// 変更後より親クラスを書き換え
        protected override BaseElement ConvertElement(object obj)
        {
            // Returns null for a null object or one with no name. A TreeNode input returns its Tag
            // as it is, with nothing rebuilt.
            if (obj != null)
            {
                if (obj is TreeNode)
                {
                    //変換済みの場合 1 . Tag から BaseElement を返す
                    return (BaseElement)((TreeNode)obj).Tag;
                }
                else
                {
                    //未変換の場合 2 . タグ名を見て BaseElement に変換して返す
                    string wElmName = dom.GetName(obj);

                    // The switch matches names exactly and case-sensitively. Any name not listed,
                    // such as span or h1 to h6, falls to the default text branch.
                    if (!string.IsNullOrEmpty(wElmName))
                    {
                        //タグ名に対する処理
                        switch (wElmName)
                        {
                            case "img":
                                ImageElement wImage = new ImageElement();
                                // Width holds whatever ArrangeImageStyle makes of the img's own
                                // style. An empty result starts the file-size lookup further down.
                                wImage.Width = ArrangeImageStyle(GetAttributeValue(obj, "style"));
                                // Backslashes become slashes and any query is cut off, so
                                // "img\a.png?v=2" is stored as "img/a.png".
                                wImage.Uri = GetAttributeValue(obj, "src").Replace("\\", "/");
                                //URIのクエリも外したもので比較するようにした。
                                if (0 <= wImage.Uri.IndexOf('?'))
                                {
                                    wImage.Uri = wImage.Uri.Split('?')[0];
                                }

                                wImage.Alt = dom.GetAttribute(obj, "alt");
                                wImage.AltID = GetAttributeValue(obj, "id");

                                object wParent = dom.GetParentElement(obj);

                                // Alignment comes from the parent's style, which after
                                // AddFigureTag is normally the wrapping figure.
                                wImage.Align = RoundFigureAttribute(GetAttributeValue(wParent, "style"));
                                wParent = dom.GetNextElement(obj);

                                // The caption is looked for after the image first. When the image
                                // has no next sibling element, the previous one is checked instead
                                // and IsCaptionUpper is set.
                                if (wParent == null)
                                {
                                    wParent = dom.GetPrevElement(obj);
                                    wImage.IsCaptionUpper = true;
                                }

                                if (dom.GetName(wParent).Equals("figcaption"))
                                {
                                    wImage.Caption = dom.GetValue(wParent);
                                    wImage.CaptionID = GetAttributeValue(wParent, "id");
                                }

                                if (!string.IsNullOrEmpty(wImage.AltID) || !string.IsNullOrEmpty(wImage.CaptionID))
                                {
                                    wImage.Url = dom.Path;
                                }

                                //image の逆変換のための情報(幅と高さ)が取得できなかったら、image のサイズを取得
                                if (wImage.Width.Length == 0)
                                {
                                    int wWidth = 0;
                                    int wHeight = 0;
                                    GetImageSize(wImage.Uri, out wWidth, out wHeight);
                                    // Fallback size string built from the image file. A 120 x 80
                                    // file gives "width: 120px; height: 80px;", and a file that
                                    // can't be found gives "width: 0px; height: 0px;".
                                    wImage.Width = string.Format("width: {0}px; height: {1}px;", wWidth, wHeight);
                                }

                                return wImage;

                            case "table":
                                TableElement wTable = new TableElement("TABLE");
                                wTable.Border = ArrangeTableStyle(GetAttributeValue(obj, "style"));

                                wParent = dom.GetParentElement(obj);

                                if (dom.GetName(wParent).Equals("figure"))
                                {
                                    // Align is filled only when the table sits in a figure.
                                    // Otherwise it keeps whatever TableElement starts with.
                                    wTable.Align = RoundFigureAttribute(GetAttributeValue(wParent, "style"));
                                }

                                // Tables check the other way round from images. The previous
                                // sibling is checked first, and a figcaption there marks the
                                // caption as upper; only a table with no previous sibling element
                                // checks the next one.
                                wParent = dom.GetPrevElement(obj);

                                if (wParent == null)
                                {
                                    wParent = dom.GetNextElement(obj);

                                    if (dom.GetName(wParent).Equals("figcaption"))
                                    {
                                        wTable.Caption = dom.GetValue(wParent);
                                        wTable.CaptionID = GetAttributeValue(wParent, "id");
                                    }
                                }
                                else if (dom.GetName(wParent).Equals("figcaption"))
                                {
                                    wTable.IsCaptionUpper = true;
                                    wTable.Caption = dom.GetValue(wParent);
                                    wTable.CaptionID = GetAttributeValue(wParent, "id");
                                }

                                if (!string.IsNullOrEmpty(wTable.CaptionID))
                                {
                                    wTable.Url = dom.Path;
                                }

                                return wTable;

                            case "tr":
                                // A tr carries no data of its own; only its kind name is recorded.
                                return new TableElement("TR");

                            case "td":
                                // A td records its border from RoundTdAttribute and its raw
                                // colspan and rowspan values.
                                return new TableElement("TD")
                                {
                                    Border = RoundTdAttribute(GetAttributeValue(obj, "style")),
                                    Colspan = dom.GetAttribute(obj, "colspan"),
                                    Rowspan = dom.GetAttribute(obj, "rowspan")
                                };

                            case "div":
                                FrameElement wFrame = new FrameElement();
                                // The div's own style gives the border. Align comes only from a
                                // wrapping figure, as for hr below.
                                wFrame.Border = RoundFrameAttribute(GetAttributeValue(obj, "style"));
                                wParent = dom.GetParentElement(obj);

                                if (dom.GetName(wParent).Equals("figure"))
                                {
                                    wFrame.Align = RoundFigureAttribute(GetAttributeValue(wParent, "style"));
                                }

                                return wFrame;

                            case "hr":
                                BoundaryElement wBoundary = new BoundaryElement();

                                wParent = dom.GetParentElement(obj);

                                if (dom.GetName(wParent).Equals("figure"))
                                {
                                    wBoundary.Align = RoundFigureAttribute(GetAttributeValue(wParent, "style"));
                                }

                                return wBoundary;

                            case "ul":
                                // The ul's whole style string is kept as Mark. After
                                // SetDefaultStyle, a ul that had no attributes carries
                                // "list-style-type: disc;".
                                return new ListElement("UL")
                                {
                                    Mark = GetAttributeValue(obj, "style")
                                };

                            case "li":
                                return new ListElement("LI");

                            case "p":
                                // A p keeps its raw style as Arrange and its raw class as Break.
                                return new PtagElement()
                                {
                                    Arrange = GetAttributeValue(obj, "style"),
                                    Break = GetAttributeValue(obj, "class")
                                };

                            case "br":
                                BrElement wBr = new BrElement();
                                wParent = dom.GetParentElement(obj);

                                // IsOutParagraph is set when the br has a parent whose lower-cased
                                // name doesn't match "(p|td|h[1-6])". A br with no parent keeps
                                // the default.
                                if (wParent != null && !Regex.IsMatch(dom.GetName(wParent).ToLower(), "(p|td|h[1-6])"))
                                {
                                    wBr.IsOutParagraph = true;
                                }

                                wBr.Clear = GetAttributeValue(obj, "style");
                                return wBr;

                            case "level1":
                            case "level2":
                            case "level3":
                            case "level4":
                            case "level5":
                            case "level6":
                                SectionElement wSection = new SectionElement();
                                // The level number is cut from the tag name, so "level3" gives
                                // Level 3. Only level1 to level6 reach this case.
                                wSection.Level = int.Parse(wElmName.Replace("level", string.Empty));
                                return wSection;

                            default:
                                // The element's id fills NaviID, SyncID and TextID alike, and Url
                                // is the page path.
                                string wID = GetAttributeValue(obj, "id");
                                TextEXElement wTextElm = new TextEXElement()
                                {
                                    NaviID = wID,
                                    SyncID = wID,
                                    TextID = wID,
                                    Url = dom.Path
                                };

                                //文字列としてタグを取得して、ルートタグと改行コードを削除
                                string wString = obj.ToString();
                                string wConvString = outerTagRegex.Replace(wString, string.Empty);
                                // Each CRLF is removed together with the spaces around it.
                                // Example: "a  \r\n  b" becomes "ab". Line breaks without a CR are
                                // left as they are.
                                wTextElm.Value = Regex.Replace(wConvString, "[ ]*\r\n[ ]*", string.Empty);

                                return wTextElm;
                        }
                    }
                }
            }

            return null;
        }
        #endregion

        #region 画像ファイルのサイズ取得

        private void GetImageSize(string uri, out int width, out int height)
        {
            // Sizes are read from the image beside the output file, so GetDistPathEvent must
            // resolve that path. An empty answer gives 0 x 0.
            SimpleEventArgs<string> args = new SimpleEventArgs<string>();
            args.Value = dom.Path;

            string wDistPath = (string)GetDistPathEvent(this, args);
            if (string.IsNullOrEmpty(wDistPath))
            {
                width = 0;
                height = 0;
                return;
            }
            string wFilePath = Path.GetDirectoryName(wDistPath);
            string wImgFile = Path.GetFileName(uri);
            // The image is looked up in an "image" folder next to the output file, using only the
            // file name from uri. With an output path "out/ch1.xhtml" and uri "img/pic.png" it
            // opens "out/image/pic.png". Both sizes stay 0 when the file is missing.
            string wSrcPath = Path.Combine(Path.Combine(wFilePath, "image"), wImgFile);

            width = 0;
            height = 0;
            if (File.Exists(wSrcPath))
            {
                //image サイズの取得
                if (Path.GetExtension(wSrcPath).Equals(".png", StringComparison.OrdinalIgnoreCase))
                {
                    using (FileStream wStream = new FileStream(wSrcPath, FileMode.Open))
                    {
                        wStream.Seek(16, System.IO.SeekOrigin.Begin);
                        byte[] buff = new byte[8];
                        wStream.Read(buff, 0, 8);
                        // PNG stores width and height as big-endian 32-bit values at bytes 16 to
                        // 23, after the 8-byte signature and the IHDR length and type. Reversing
                        // the 8 bytes puts height first and width last, each now in little-endian
                        // order, so on a little-endian machine offset 4 gives width and offset 0
                        // gives height. Example: 00 00 01 E0 00 00 01 40 gives width 480 and
                        // height 320.
                        Array.Reverse(buff);
                        width = BitConverter.ToInt32(buff, 4);
                        height = BitConverter.ToInt32(buff, 0);
                    }
                }
                else if (Path.GetExtension(wSrcPath).Equals(".jpg", StringComparison.OrdinalIgnoreCase))
                {
                    // The extension check matches only ".jpg". A ".jpeg" file goes to the
                    // Image.FromFile fallback below.
                    using (FileStream wStream = new FileStream(wSrcPath, FileMode.Open))
                    {
                        byte[] buff = new byte[8];
                        while (wStream.Read(buff, 0, 2) == 2 && buff[0] == 0xFF) // 最初は「FFD8」がなければならない
                        {
                            if (buff[1] == 0xC0 && wStream.Read(buff, 0, 7) == 7) // 「FFC0」が来たら長さを掴む
                            {
                                // After FFC0, the 7 bytes read are length (2), precision (1),
                                // height (2) and width (2), all big-endian. Example: buff[3..4] =
                                // 02 58 and buff[5..6] = 03 20 give height 600 and width 800.
                                width = buff[5] * 0x100 + buff[6];  // 横幅を収める          
                                height = buff[3] * 0x100 + buff[4]; // 縦幅を収める
                                break;
                            }
                            if (buff[1] == 0xD8) continue; // FFD8は読み飛ばす
                            if (wStream.Read(buff, 0, 2) != 2) break; // 最後まで読まれた 
                            // Every marker other than FFD8 is followed by a big-endian length that
                            // counts its own two bytes, so the stream jumps length minus 2.
                            // Example: FFE0 with length 00 10 skips 14 bytes to the next marker.
                            wStream.Position += buff[0] * 0x100 + buff[1] - 2;// 読み飛ばすポイントを持つ
                        }
                    }
                }

                // The fallback also covers PNG or JPEG files whose header gave no size, such as a
                // JPEG whose frame marker isn't FFC0. System.Drawing decodes the file to read its
                // size.
                if (width <= 0 || height <= 0)
                {
                    // PNG/JPEG以外の画像ファイルは、読み込んだ時に画像サイズも取得できるのでそこから取得
                    using (Image wImg = Image.FromFile(wSrcPath))
                    {
                        width = wImg.Width;
                        height = wImg.Height;
                    }
                }
            }
        }

        #endregion

        #region XHTMLをSynctreeNode作成用に自動変換

        /// <summary>
        /// XHTMLをSynctreeNode作成用に自動変換
        /// 1.図表(img/hr/div/table) -> figure タグ挿入
        /// 2.div/table 配下の p -> 中身に置き換え
        /// 3.figure/ul -> section 直下に移動
        /// 4.section 直下の span -> p 囲いに修正
        /// 5.不要な属性の削除とデフォルトスタイルの付与
        /// 
        /// (2017/11/29)
        /// この関数の末尾で書き出しやファイル保存はしないので、必要な時以外は処理を実行を避けてください。
        /// </summary>
        private void ConvertXHTMLToProducerXHTML()
        {
            //figureタグの挿入
            AddFigureTag();

            //直下の要素階層出ないところの移動
            SortElementLevel();

            //span を p で囲う
            TransferSpanInParagraph();

            //デフォルトの属性付与
            SetDefaultStyle();
        }

        /// <summary>
        /// Producer 再生のために、figure タグを挿入する。
        /// </summary>
        private void AddFigureTag()
        {
            // Each rewrite step starts from the same element: the first section in GetElements
            // order that has no section among its ancestors. The walks below stay inside it.
            object[] objs = dom.GetElements("section");

            if (objs != null)
            {
                XElement wStartElement = null;
                foreach (var item in objs)
                {
                    XElement wSection = (XElement)item;
                    bool wchk = true;
                    // Climbs parent by parent. Finding a section above means this one is nested,
                    // so it is passed over.
                    while (wchk && wSection.Parent != null)
                    {
                        if (wSection.Parent.Name.LocalName.Equals("section"))
                        {
                            wchk = false;
                            break;
                        }
                        wSection = (XElement)dom.GetParentElement(wSection);
                    }

                    if (wchk)
                    {
                        wStartElement = (XElement)item;
                        break;
                    }
                }

                //図表をfigureタグで囲む
                if (wStartElement != null)
                {
                    // The walk restarts from the start element's first child after every change,
                    // because the node that was replaced is no longer in the tree. The loop ends
                    // after a full pass finds nothing left to wrap.
                    bool whilechk = true;
                    while (whilechk)
                    {
                        whilechk = false;
                        XElement wChild = (XElement)dom.GetFirstChildElement(wStartElement);
                        while (wChild != null)
                        {
                            string wParent = dom.GetName(wChild).ToLower();
                            // The name match ignores case. Once an element is wrapped its parent
                            // is the figure, so later passes skip it.
                            Regex wregex = new Regex("^(img|hr|div|table)$", RegexOptions.IgnoreCase);
                            Match m = wregex.Match(wParent);
                            if (m.Success)
                            {
                                XElement wParentElement = (XElement)dom.GetParentElement(wChild);
                                //親要素がfigureでなければ
                                if (!wParentElement.Name.LocalName.ToLower().Equals("figure"))
                                {
                                    // The figure is created in the parent's default namespace, so
                                    // it belongs to the same XHTML namespace as its neighbours
                                    // rather than to no namespace.
                                    XElement wInsertEle = new XElement(wParentElement.GetDefaultNamespace() + "figure");

                                    //画像が入っていた場合は、図の下のキャプションまで取得を行う
                                    XElement wWorkEle;
                                    switch (m.Value)
                                    {
                                        case "img":
                                            // For an img, the first figcaption among its following
                                            // siblings goes into the figure. hr, div and table are
                                            // wrapped alone.
                                            wWorkEle = wChild;
                                            while (dom.GetNextElement(wWorkEle) != null)
                                            {
                                                wWorkEle = (XElement)dom.GetNextElement(wWorkEle);
                                                if (wWorkEle.Name.LocalName.ToLower().Equals("figcaption"))
                                                {
                                                    wInsertEle.Add(wWorkEle);
                                                    wWorkEle.Remove();
                                                    break;
                                                }
                                            }
                                            break;

                                        default:
                                            break;
                                    }

                                    // wChild still has a parent, so LINQ to XML adds a copy of it
                                    // to the new figure. The original is then replaced by the
                                    // figure in ReplaceConvertElement. A figcaption added above is
                                    // copied too, and its original is removed right after.
                                    wInsertEle.AddFirst(wChild);
                                    // ReplaceConvertElement puts the figure where wChild stood.
                                    // The walk then restarts from the top.
                                    ReplaceConvertElement(wChild, wInsertEle);
                                    wChild = null;
                                    whilechk = true;
                                    break;
                                }
                            }

                            // Pre-order step: go down to the first child element if there is one.
                            // Otherwise climb until a node has a next sibling or its parent is a
                            // section, then move to that sibling. A null result ends the pass, and
                            // the later walks use the same step.
                            if (dom.GetFirstChildElement(wChild) != null)
                            {
                                wChild = (XElement)dom.GetFirstChildElement(wChild);
                            }
                            else
                            {
                                while (!wChild.Parent.Name.LocalName.ToLower().Equals("section")
                                    && dom.GetNextElement(wChild) == null)
                                {
                                    wChild = (XElement)dom.GetParentElement(wChild);
                                }

                                if (wChild != null)
                                { 
                                    wChild = (XElement)dom.GetNextElement(wChild);
                                }
                            }
                        }
                    }

                    // Second pass: unwraps p elements that have a div or table above them below
                    // the section. Like the first pass, it restarts after every change.
                    whilechk = true;
                    while (whilechk)
                    {
                        whilechk = false;
                        XElement wChild = (XElement)dom.GetFirstChildElement(wStartElement);
                        while (wChild != null)
                        {
                            string wParent = dom.GetName(wChild).ToLower();
                            Regex wregex = new Regex("^(p)$", RegexOptions.IgnoreCase);
                            Match m = wregex.Match(wParent);
                            if (m.Success)
                            {
                                XElement wParentElement = (XElement)dom.GetParentElement(wChild);
                                // Looks at the ancestors of the p up to the nearest section. The
                                // first div or table found starts the unwrap, and a p with neither
                                // is left as it is.
                                while (!wParentElement.Name.LocalName.ToLower().Equals("section"))
                                {
                                    //親要素がdiv/tableであれば
                                    if (wParentElement.Name.LocalName.ToLower().Equals("div") 
                                        || wParentElement.Name.LocalName.ToLower().Equals("table"))
                                    {
                                        XElement wDirectParent = wChild.Parent;
                                        //p配下にある子要素をpの位置に持っていく
                                        if (wChild.HasElements)
                                        {
                                            // Gathers the p's child elements in order. Only
                                            // element children are gathered, so text lying
                                            // directly in the p is not carried over.
                                            List<XElement> wlist = new List<XElement>();
                                            XElement wElement = (XElement)dom.GetFirstChildElement(wChild);
                                            wlist.Add(wElement);
                                            while (wElement != null)
                                            {
                                                if (wElement.NextNode != null) wlist.Add((XElement)dom.GetNextElement(wElement));
                                                wElement = (XElement)dom.GetNextElement(wElement);
                                            }
                                            if (wChild.PreviousNode == null)
                                            {
                                                // As the p is the first node, it is removed and its
                                                // children are added at the front in reverse, so
                                                // they keep their original order. They still belong
                                                // to the removed p, so LINQ to XML adds copies.
                                                wDirectParent.FirstNode.Remove();
                                                foreach (XElement item in Enumerable.Reverse(wlist))
                                                {
                                                    wDirectParent.AddFirst(item);
                                                }
                                            }
                                            else if (wChild.NextNode == null)
                                            {
                                                // As the p is the last node, it is removed and its
                                                // children are appended in order.
                                                wDirectParent.LastNode.Remove();
                                                foreach (XElement item in wlist)
                                                {
                                                    wDirectParent.Add(item);
                                                }
                                            }
                                            else
                                            {
                                                foreach (XElement item in wlist)
                                                {
                                                    wChild.AddBeforeSelf(item);
                                                }
                                                // The children now stand before the p, so the p's
                                                // next node has the p as its previous node, and this
                                                // removes the p.
                                                wChild.NextNode.PreviousNode.Remove();
                                            }
                                        }
                                        //前後に消していく
                                        else if (wChild.PreviousNode == null)
                                        {
                                            // A p with no child elements is simply dropped. Each
                                            // of these three lines removes the p itself, chosen by
                                            // its position.
                                            wDirectParent.FirstNode.Remove();
                                        }
                                        else if (wChild.NextNode == null)
                                        {
                                            wDirectParent.LastNode.Remove();
                                        }
                                        else
                                        {
                                            wChild.PreviousNode.NextNode.Remove();
                                        }

                                        whilechk = true;
                                        wChild = null;
                                        break;
                                    }
                                    wParentElement = (XElement)dom.GetParentElement(wParentElement);
                                }
                            }

                            if (!whilechk)
                            {
                                if (dom.GetFirstChildElement(wChild) != null)
                                {
                                    wChild = (XElement)dom.GetFirstChildElement(wChild);
                                }
                                else
                                {
                                    while (!wChild.Parent.Name.LocalName.ToLower().Equals("section")
                                        && dom.GetNextElement(wChild) == null)
                                    {
                                        wChild = (XElement)dom.GetParentElement(wChild);
                                    }

                                    if (wChild != null)
                                    {
                                        wChild = (XElement)dom.GetNextElement(wChild);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// figure / ul 要素を section の直下に持って行く
        /// </summary>
        private void SortElementLevel()
        {
            // Uses the same start-section choice and the same restart-after-change walk as
            // AddFigureTag. It relies on the figure wrappers that AddFigureTag added.
            object[] objs = dom.GetElements("section");

            if (objs != null)
            {
                XElement wStartElement = null;
                foreach (var item in objs)
                {
                    XElement wSection = (XElement)item;
                    bool wchk = true;
                    while (wchk && wSection.Parent != null)
                    {
                        if (wSection.Parent.Name.LocalName.Equals("section"))
                        {
                            wchk = false;
                            break;
                        }
                        wSection = (XElement)dom.GetParentElement(wSection);
                    }

                    if (wchk)
                    {
                        wStartElement = (XElement)item;
                        break;
                    }
                }

                if (wStartElement != null)
                {
                    bool whilechk = true;
                    while (whilechk)
                    {
                        whilechk = false;
                        XElement wChild = (XElement)dom.GetFirstChildElement(wStartElement);
                        while (wChild != null)
                        {
                            string wParent = dom.GetName(wChild).ToLower();
                            // Only figure and ul elements not directly under a section move. Each
                            // pass lifts one of them by one level and the walk restarts, so an
                            // element three levels deep takes three passes.
                            if (wParent.Equals("figure") || wParent.Equals("ul"))
                            {
                                XElement wFigureElement = wChild;
                                //figureタグがSection直下にいなければ、
                                if (!wFigureElement.Parent.Name.LocalName.ToLower().Equals("section"))
                                {
                                    //liタグ直下にいた場合
                                    if (wParent.Equals("figure") && wFigureElement.Parent.Name.LocalName.ToLower().Equals("li"))
                                    {
                                        //liタグ直下にあるulタグの場を探す
                                        XElement wulElement = (XElement)dom.GetParentElement(wFigureElement);
                                        // wulElement holds the li that contains the figure. When
                                        // that li sits in a ul, wliElement holds that ul, and the
                                        // figure is cut from the li and placed right after the
                                        // whole list.
                                        if (wulElement.Parent.Name.LocalName.ToLower().Equals("ul"))
                                        {
                                            //その親要素もおさえておく
                                            XElement wliElement = (XElement)dom.GetParentElement(wulElement);

                                            //直下にいた場合は片側だけ切り取る
                                            if (wFigureElement.PreviousNode == null)
                                            {
                                                // The figure is detached before AddAfterSelf, so the
                                                // element itself, not a copy, goes after the list.
                                                // Each of these lines removes the figure, chosen by
                                                // its position in the li.
                                                wulElement.FirstNode.Remove();
                                            }
                                            else if (wFigureElement.NextNode == null)
                                            {
                                                wulElement.LastNode.Remove();
                                            }
                                            else
                                            {
                                                wFigureElement.PreviousNode.NextNode.Remove();
                                            }

                                            wliElement.AddAfterSelf(wFigureElement);

                                            wChild = null;
                                            whilechk = true;
                                        }
                                        else
                                        {
                                            // A figure in an li that isn't inside a ul stays where
                                            // it is, and the walk goes on into it.
                                            if (dom.GetFirstChildElement(wChild) != null)
                                            {
                                                wChild = (XElement)dom.GetFirstChildElement(wChild);
                                            }
                                            else
                                            {
                                                while (!wChild.Parent.Name.LocalName.ToLower().Equals("section")
                                                    && dom.GetNextElement(wChild) == null)
                                                {
                                                    wChild = (XElement)dom.GetParentElement(wChild);
                                                }

                                                if (wChild != null)
                                                {
                                                    wChild = (XElement)dom.GetNextElement(wChild);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // p is a bit mask of what surrounds the moving element: 1
                                        // = a node before it, 2 = a node after it, 4 = a node
                                        // before its parent, 8 = a node after its parent. Bits 4
                                        // and 8 only set case 0 apart, where the parent is its
                                        // grandparent's only node.
                                        int p = 0;
                                        XElement wParentElement = (XElement)dom.GetParentElement(wFigureElement);
                                        XElement wGrandParentElement = (XElement)dom.GetParentElement(wParentElement);
                                        bool isInFigure = false;
                                        if (wParent.Equals("figure"))
                                        {
                                            // isInFigure is set when any element above the
                                            // figure's parent is a figure. Such a figure stays
                                            // where it is and the walk goes down into it. A ul is
                                            // always lifted, with no such check.
                                            XElement wgrandfatherelm = (XElement)dom.GetParentElement(wFigureElement);
                                            while (!isInFigure && wgrandfatherelm.Parent != null)
                                            {
                                                if (wgrandfatherelm.Parent.Name.LocalName.Equals("figure"))
                                                {
                                                    isInFigure = true;
                                                    break;
                                                }
                                                wgrandfatherelm = (XElement)dom.GetParentElement(wgrandfatherelm);
                                            }
                                        }

                                        if (!isInFigure)
                                        {
                                            if (wFigureElement.PreviousNode != null)
                                            {
                                                p = p + 1;
                                            }
                                            if (wFigureElement.NextNode != null)
                                            {
                                                p = p + 2;
                                            }
                                            if (wParentElement.PreviousNode != null)
                                            {
                                                p = p + 4;
                                            }
                                            if (wParentElement.NextNode != null)
                                            {
                                                p = p + 8;
                                            }
                                            switch (p)
                                            {
                                                case 0:
                                                    // Case 0: the element and its parent stand alone. A
                                                    // copy of the element goes to the end of the
                                                    // grandparent (it still has a parent, so it is
                                                    // copied) and the emptied parent is removed.
                                                    wGrandParentElement.Add(wFigureElement);
                                                    wParentElement.Remove();
                                                    break;

                                                case 4:
                                                case 8:
                                                case 12:
                                                    // Cases 4, 8 and 12: the element is its parent's
                                                    // only node, so a copy takes the parent's place and
                                                    // the parent is removed.
                                                    wParentElement.AddAfterSelf(wFigureElement);
                                                    wParentElement.Remove();
                                                    break;

                                                case 1:
                                                case 5:
                                                case 9:
                                                case 13:
                                                    // Cases 1, 5, 9 and 13: there are nodes only before
                                                    // the element. A copy goes right after the parent,
                                                    // the original leaves it, and the parent keeps the
                                                    // earlier content.
                                                    wParentElement.AddAfterSelf(wFigureElement);
                                                    wFigureElement.Remove();
                                                    break;

                                                case 2:
                                                case 6:
                                                case 10:
                                                case 14:
                                                    // Cases 2, 6, 10 and 14: there are nodes only after
                                                    // the element, so the copy goes right before the
                                                    // parent.
                                                    wParentElement.AddBeforeSelf(wFigureElement);
                                                    wFigureElement.Remove();
                                                    break;

                                                case 3:
                                                case 7:
                                                case 11:
                                                case 15:
                                                    IEnumerable<XNode> prevnodes = wFigureElement.NodesBeforeSelf();
                                                    IEnumerable<XNode> nextnodes = wFigureElement.NodesAfterSelf();
                                                    // Cases 3, 7, 11 and 15: the parent is split into
                                                    // two new elements with its lower-cased local name
                                                    // and none of its attributes. They hold the nodes
                                                    // before and after the element, with the element
                                                    // between them. Example: <p>a<figure/>b</p> becomes
                                                    // <p>a</p><figure/><p>b</p>.
                                                    XElement wprevElement = new XElement(wParentElement.GetDefaultNamespace() + wParentElement.Name.LocalName.ToLower());
                                                    XElement wnextElment = new XElement(wParentElement.GetDefaultNamespace() + wParentElement.Name.LocalName.ToLower());
                                                    foreach (XNode item in prevnodes)
                                                    {
                                                        wprevElement.Add(item);
                                                    }
                                                    foreach (XNode item in nextnodes)
                                                    {
                                                        wnextElment.Add(item);
                                                    }
                                                    wParentElement.AddBeforeSelf(wprevElement);
                                                    wParentElement.AddBeforeSelf(wFigureElement);
                                                    wParentElement.AddAfterSelf(wnextElment);
                                                    wParentElement.Remove();
                                                    break;

                                                default:
                                                    break;
                                            }

                                            // Every case above changed the tree, so the walk
                                            // restarts from the top.
                                            wChild = null;
                                            whilechk = true;
                                        }
                                        else
                                        {
                                            if (dom.GetFirstChildElement(wChild) != null)
                                            {
                                                wChild = (XElement)dom.GetFirstChildElement(wChild);
                                            }
                                            else
                                            {
                                                while (!wChild.Parent.Name.LocalName.ToLower().Equals("section")
                                                    && dom.GetNextElement(wChild) == null)
                                                {
                                                    wChild = (XElement)dom.GetParentElement(wChild);
                                                }

                                                if (wChild != null)
                                                {
                                                    wChild = (XElement)dom.GetNextElement(wChild);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (dom.GetFirstChildElement(wChild) != null)
                                    {
                                        wChild = (XElement)dom.GetFirstChildElement(wChild);
                                    }
                                    else
                                    {
                                        while (!wChild.Parent.Name.LocalName.ToLower().Equals("section")
                                            && dom.GetNextElement(wChild) == null)
                                        {
                                            wChild = (XElement)dom.GetParentElement(wChild);
                                        }

                                        if (wChild != null)
                                        {
                                            wChild = (XElement)dom.GetNextElement(wChild);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (dom.GetFirstChildElement(wChild) != null)
                                {
                                    wChild = (XElement)dom.GetFirstChildElement(wChild);
                                }
                                else
                                {
                                    while (!wChild.Parent.Name.LocalName.ToLower().Equals("section")
                                        && dom.GetNextElement(wChild) == null)
                                    {
                                        wChild = (XElement)dom.GetParentElement(wChild);
                                    }

                                    if (wChild != null)
                                    {
                                        wChild = (XElement)dom.GetNextElement(wChild);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// section 直下の span タグを p タグで囲う
        /// </summary>
        private void TransferSpanInParagraph()
        {
            //対象要素の取得
            object[] objs = dom.GetElements("section");

            if (objs != null)
            {
                XElement wStartElement = null;
                foreach (var item in objs)
                {
                    XElement wSection = (XElement)item;
                    bool wchk = true;
                    while (wchk && wSection.Parent != null)
                    {
                        if (wSection.Parent.Name.LocalName.Equals("section"))
                        {
                            wchk = false;
                            break;
                        }
                        wSection = (XElement)dom.GetParentElement(wSection);
                    }

                    if (wchk)
                    {
                        //最も浅いsection階層を取得する
                        wStartElement = (XElement)item;
                        break;
                    }
                }

                //対象要素の直下にあるspanタグを取得する
                if (wStartElement != null)
                {
                    // Runs of neighbouring spans among the returned elements are wrapped. The
                    // grouping expects neighbouring span siblings to be neighbouring entries in
                    // wChildren.
                    object[] wChildren = dom.GetChildElements(wStartElement, "span");
                    //spanタグが存在した場合のみ処理を行う
                    if (wChildren != null)
                    {
                        // i moves forward inside the body, by one for each span taken into the
                        // current p. Example: span, span, img, span gives p(span, span), img,
                        // p(span).
                        for (int i = 0; i < wChildren.Length;)
                        {
                            //p要素を作る
                            XElement wpElement = new XElement(wStartElement.GetDefaultNamespace() + "p");
                            //span配下の文章を受け取る
                            XElement wEachChild = (XElement)wChildren[i];
                            int p = i;
                            // The span still has its parent, so the p gets a copy. The original
                            // marks where the p goes and is removed in the last loop.
                            wpElement.Add((XElement)wChildren[i]);
                            i = i + 1;

                            // The run continues while the next sibling element is a span, and
                            // stops at the first other element or at the end.
                            while (dom.GetNextElement(wEachChild) != null)
                            {
                                XElement wEachElm = (XElement)dom.GetNextElement(wEachChild);

                                if (!wEachElm.Name.LocalName.ToLower().Equals("span"))
                                {
                                    break;
                                }

                                wpElement.Add((XElement)wChildren[i]);
                                wEachChild = (XElement)dom.GetNextElement(wEachChild);
                                i = i + 1;
                            }

                            ((XElement)wChildren[p]).AddBeforeSelf(wpElement);
                        }

                        // The originals are removed only after every p is in place, because each p
                        // is inserted before the first original of its run.
                        for (int i = 0; i < wChildren.Length; i++)
                        {
                            ((XElement)wChildren[i]).Remove();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 属性付与
        /// </summary>
        private void SetDefaultStyle()
        {
            //対象要素の取得
            object[] objs = dom.GetElements("section");

            if (objs != null)
            {
                XElement wStartElement = null;
                foreach (var item in objs)
                {
                    XElement wSection = (XElement)item;
                    bool wchk = true;
                    while (wchk && wSection.Parent != null)
                    {
                        if (wSection.Parent.Name.LocalName.Equals("section"))
                        {
                            wchk = false;
                            break;
                        }
                        wSection = (XElement)dom.GetParentElement(wSection);
                    }

                    if (wchk)
                    {
                        //最も浅いsection階層を取得する
                        wStartElement = (XElement)item;
                        break;
                    }
                }

                // There is no null check on the start element here, so an outermost section must
                // exist. Its own attributes are all removed.
                wStartElement.RemoveAttributes();

                bool whilechk = true;
                bool wKeepId = false;
                bool wKeepImageAttrs = false;
                bool wKeepRubyClass = false;
                object[] wAttributes = null;
                // First pass strips attributes. A change to one element restarts the walk, and an
                // element left with only kept attributes no longer triggers one, so the loop ends.
                while (whilechk)
                {
                    //要素の削除
                    whilechk = false;
                    XElement wChild = (XElement)dom.GetFirstChildElement(wStartElement);
                    while (wChild != null)
                    {
                        // The three flags are reset for each element. wKeepId keeps id on a
                        // span. wKeepImageAttrs keeps src, alt and style. wKeepRubyClass keeps
                        // class="original" on a ruby.
                        wKeepId = false;
                        wKeepImageAttrs = false;
                        wKeepRubyClass = false;
                        wAttributes = dom.GetAttributes(wChild);
                        if (wAttributes != null)
                        {
                            foreach (object item in wAttributes)
                            {
                                //ID属性以外の属性は削除
                                XAttribute myitem = (XAttribute)item;
                                // id survives only on a span, and on a ruby only class="original"
                                // survives. On an img, only id triggers a rewrite. On other
                                // elements, every attribute except style, src and alt triggers
                                // one, and those three are saved wherever they appear.
                                if (!myitem.Name.LocalName.ToLower().Equals("id"))
                                {
                                    if (wChild.Name.LocalName.ToLower().Equals("ruby"))
                                    {
                                        if (myitem.Name.LocalName.ToLower().Equals("class"))
                                        {
                                            if (myitem.Value.ToLower().Equals("original"))
                                            {
                                                wKeepRubyClass = true;
                                                continue;
                                            }
                                        }
                                        whilechk = true;
                                    }
                                    else
                                    {
                                        if (!wChild.Name.LocalName.ToLower().Equals("img") 
                                            && !myitem.Name.LocalName.ToLower().Equals("style") 
                                            && !myitem.Name.LocalName.ToLower().Equals("src") 
                                            && !myitem.Name.LocalName.ToLower().Equals("alt"))
                                        {
                                            whilechk = true;
                                        }
                                        else
                                        {
                                            wKeepImageAttrs = true;
                                        }
                                    }
                                }
                                else
                                {
                                    if (wChild.Name.LocalName.ToLower().Equals("span"))
                                    {
                                        wKeepId = true;
                                    }
                                    else
                                    {
                                        whilechk = true;
                                    }
                                }
                            }
                        }

                        //ターゲット以外の属性を含んだ時
                        if (whilechk)
                        {
                            // Example: <span id="s1" class="x"> becomes <span id="s1">, and <div
                            // class="box" style="padding: 0"> keeps only its style. Saved values
                            // that are empty are not written back.
                            string wimgID = string.Empty;
                            string wimgsrc = string.Empty;
                            string wimgalt = string.Empty;
                            string wimgstyle = string.Empty;

                            if (wKeepId) wimgID = dom.GetAttribute(wChild, "id");
                            if (wKeepImageAttrs)
                            {
                                wimgsrc = dom.GetAttribute(wChild, "src");
                                wimgalt = dom.GetAttribute(wChild, "alt");
                                wimgstyle = dom.GetAttribute(wChild, "style");
                            }

                            wChild.RemoveAttributes();
                            if (!string.IsNullOrEmpty(wimgID)) wChild.SetAttributeValue("id", wimgID);
                            if (!string.IsNullOrEmpty(wimgsrc)) wChild.SetAttributeValue("src", wimgsrc);
                            if (!string.IsNullOrEmpty(wimgalt)) wChild.SetAttributeValue("alt", wimgalt);
                            if (!string.IsNullOrEmpty(wimgstyle)) wChild.SetAttributeValue("style", wimgstyle);
                            if (wKeepRubyClass) wChild.SetAttributeValue("class", "original");
                            // A null wChild ends this pass with whilechk still true, so the next
                            // pass starts again from the first child.
                            wChild = null;
                        }
                        else
                        {
                            if(dom.GetFirstChildElement(wChild) != null)
                            {
                                wChild = (XElement)dom.GetFirstChildElement(wChild);
                            }
                            else
                            {
                                while (!wChild.Parent.Name.LocalName.ToLower().Equals("section")
                                    && dom.GetNextElement(wChild) == null)
                                {
                                    wChild = (XElement)dom.GetParentElement(wChild);
                                }

                                if (wChild != null)
                                {
                                    wChild = (XElement)dom.GetNextElement(wChild);
                                }
                            }
                        }
                    }
                }

                whilechk = true;
                // Second pass adds default styles, but only to elements left with no attributes at
                // all. An element that kept its own style keeps it unchanged, and an element
                // styled here has an attribute, so later passes skip it.
                while (whilechk)
                {
                    //タグごとに属性をセッティング
                    whilechk = false;
                    XElement wChild = (XElement)dom.GetFirstChildElement(wStartElement);
                    while (wChild != null)
                    {
                        //図のスタイル属性
                        if (dom.GetAttributes(wChild) == null)
                        {
                            switch (wChild.Name.LocalName.ToLower())
                            {
                                case "figure":
                                    wChild.SetAttributeValue("style", "margin-top: 0px; margin-bottom: 0px; margin-right: 0px; margin-left: 0px;");
                                    whilechk = true;
                                    break;

                                case "table":
                                    wChild.SetAttributeValue("style",
                                        "border-collapse: collapse; " +
                                        "table-layout: auto;");
                                    whilechk = true;
                                    break;

                                case "td":
                                    wChild.SetAttributeValue("style",
                                        "border-width: 1px; " +
                                        "border-style: solid; " +
                                        "border-color: initial; " +
                                        "border-image: initial; " +
                                        "padding: 10px;");
                                    whilechk = true;
                                    break;

                                case "div":
                                    wChild.SetAttributeValue("style",
                                        "border-width: 1px; " +
                                        "border-style: solid; " +
                                        "border-color: rgb(0, 0, 0); " +
                                        "padding: 10px; " +
                                        "display:inline-block;");
                                    whilechk = true;
                                    break;

                                case "ul":
                                    wChild.SetAttributeValue("style",
                                        "list-style-type: disc;");
                                    whilechk = true;
                                    break;

                                default:
                                    break;
                            }
                        }

                        if (!whilechk)
                        {
                            if (dom.GetFirstChildElement(wChild) != null)
                            {
                                wChild = (XElement)dom.GetFirstChildElement(wChild);
                            }
                            else
                            {
                                while (!wChild.Parent.Name.LocalName.ToLower().Equals("section")
                                    && dom.GetNextElement(wChild) == null)
                                {
                                    wChild = (XElement)dom.GetParentElement(wChild);
                                }

                                if (wChild != null)
                                {
                                    wChild = (XElement)dom.GetNextElement(wChild);
                                }
                            }
                        }
                        else
                        {
                            wChild = null;
                        }
                    }
                }

                #region 画像置き換え

                //画像置き換え
                SimpleEventArgs<string> args = new SimpleEventArgs<string>();
                args.Value = dom.Path;
                string wDistPath = (string)GetDistPathEvent(this, args);
                if (!string.IsNullOrEmpty(wDistPath))
                {
                    List<XElement> wImgAllNodeList = new List<XElement>();
                    // Image copying covers the whole document, not only the start section. Each
                    // img with a src is offered to CopyImageFileEvent together with the output
                    // directory.
                    object[] wImgAllNodes = dom.GetElements("img");
                    if (wImgAllNodes != null)
                    {
                        foreach (var item in wImgAllNodes)
                        {
                            wImgAllNodeList.Add((XElement)item);
                        }

                        foreach (var item in wImgAllNodeList)
                        {
                            if (dom.GetAttribute(item, "src") != null)
                            {
                                SimpleEventArgs<string[]> argsArr = new SimpleEventArgs<string[]>(
                                    new string[] { dom.GetAttribute(item, "src"), Path.GetDirectoryName(wDistPath) });
                                // A non-empty answer becomes the new src, so afterwards src points
                                // to wherever the handler copied the file. An empty answer leaves
                                // the original src.
                                string distFile = (string)CopyImageFileEvent(this, argsArr);
                                if (!string.IsNullOrEmpty(distFile))
                                {
                                    item.SetAttributeValue("src", distFile);
                                }
                            }
                        }
                    }
                }

                #endregion
            }
        }
        #endregion

        #region XML のタグ要素を置き換え
        private void ReplaceConvertElement(XElement element)
        {
            XElement wparentElement = (XElement)dom.GetParentElement(element);
            //直下の場合
            if (element.PreviousNode == null)
            {
                wparentElement.FirstNode.Remove();
                wparentElement.AddFirst(element);
            }
            else if (element.NextNode == null)
            {
                wparentElement.LastNode.Remove();
                wparentElement.Add(element);
            }
            else
            {
                element.PreviousNode.AddAfterSelf(element);
                element.NextNode.PreviousNode.Remove();
            }
        }

        private void ReplaceConvertElement(XElement element, string convertText)
        {
            XElement wConvertElement = XElement.Parse(convertText);
            XElement wparentElement = (XElement)dom.GetParentElement(element);
            //直下の場合
            if (element.PreviousNode == null)
            {
                wparentElement.FirstNode.Remove();
                wparentElement.AddFirst(wConvertElement);
            }
            else if (element.NextNode == null)
            {
                wparentElement.LastNode.Remove();
                wparentElement.Add(wConvertElement);
            }
            else
            {
                element.PreviousNode.AddAfterSelf(wConvertElement);
                element.NextNode.PreviousNode.Remove();
            }
        }

        /// <summary>
        /// Puts convertElement where element stands in its parent and removes element. AddFigureTag
        /// uses this to swap a wrapped node for its figure, and element must have a parent.
        /// </summary>
        private void ReplaceConvertElement(XElement element, XElement convertElement)
        {
            XElement wparentElement = (XElement)dom.GetParentElement(element);
            //直下の場合
            if (element.PreviousNode == null)
            {
                // element is the parent's first node here, so FirstNode is element itself. The
                // same holds for LastNode in the next branch.
                wparentElement.FirstNode.Remove();
                wparentElement.AddFirst(convertElement);
            }
            else if (element.NextNode == null)
            {
                wparentElement.LastNode.Remove();
                wparentElement.Add(convertElement);
            }
            else
            {
                // convertElement is added after the previous node, so it lands just before
                // element. element.NextNode.PreviousNode is then element, which is removed.
                element.PreviousNode.AddAfterSelf(convertElement);
                element.NextNode.PreviousNode.Remove();
            }
        }
        #endregion
    }
}
