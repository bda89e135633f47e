/*
 * Builds a flat synchronization tree from the text access that the analyzer shares. Every element
 * the access returns becomes a child of a SeqElement root and is registered by its id. Line breaks
 * become BrElement, paragraphs become TextEXElement marked Paragraph, and any other name becomes a
 * plain TextEXElement whose text comes from the value attribute.
 */
using System.Windows.Forms;
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Analyze.Text
{
    /// <summary>
    /// テキストファイルのシンクロ情報解析クラスです。
    /// </summary>
    public class TextSyncAnalyzer : AbstractSyncAnalyzerOfTree
    {
        /// <summary>
        /// テキスト情報にアクセスするインスタンスです。
        /// </summary>
        protected IVelvevioAccess access;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public TextSyncAnalyzer()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public TextSyncAnalyzer(string typeName, IVelvevioAccess access)
            : base(typeName)
        {
            this.access = access;
        }

        /// <summary>
        /// SKC用DOMインスタンスを作成します。
        /// </summary>
        protected override IVelvevioAccess CreateVelvevioDom()
        {
            return access;
        }

        /// <summary>
        /// シンクロ情報を初期状態に戻します。
        /// </summary>
        protected override void CloseSyncContentCore()
        {
            // Only IsAnalyze and Current are reset; the tree and the id table are rebuilt by the
            // next SetSyncInfo.
            if (IsAnalyze)
            {
                IsAnalyze = false;
                Current = null;
            }
        }

        /// <summary>
        /// シンクロ情報ツリー構造をセットします。
        /// </summary>
        protected override void SetSyncInfo()
        {
            // The root and the id table are rebuilt on every call, so nodes from an earlier run
            // are not kept.
            syncTreeNode = new TreeNode();
            syncTreeNode.Tag = new SeqElement();
            syncHashtable.Clear();

            object[] topElements = dom.GetElements(string.Empty);
            if (topElements != null)
            {
                foreach (object ele in topElements)
                {
                    BaseElement element = ConvertElement(ele);
                    if (element != null)
                    {
                        TreeNode tree = new TreeNode();
                        tree.Tag = element;
                        syncTreeNode.Nodes.Add(tree);

                        // Elements are added without a ContainsKey check, so this relies on every
                        // NaviID being distinct and non-null.
                        syncHashtable.Add(element.NaviID, tree);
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
                if (obj is TreeNode)
                {
                    // A TreeNode has already been converted, so its Tag is returned.
                    return (BaseElement)((TreeNode)obj).Tag;
                }
                string id = dom.GetAttribute(obj, "id");
                // The name is lowercased before matching. The id fills NaviID and SyncID for every
                // kind, and also TextID for text.
                switch (dom.GetName(obj).ToLower())
                {
                    case "br":
                        return new BrElement()
                        {
                            NaviID = id,
                            SyncID = id
                        };
                    case "paragraph":
                        return new TextEXElement()
                        {
                            NaviID = id,
                            SyncID = id,
                            TextID = id,
                            Url = dom.Path,
                            Value = dom.GetAttribute(obj, "value"),
                            TextType = ElementType.Paragraph
                        };
                    // Any name other than "br" and "paragraph" becomes text with no TextType set.
                    default:
                        return new TextEXElement()
                        {
                            NaviID = id,
                            SyncID = id,
                            TextID = id,
                            Url = dom.Path,
                            Value = dom.GetAttribute(obj, "value"),
                        };
                }
            }
            return null;
        }
    }
}
