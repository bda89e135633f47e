/*
 * Loads the phrases of one section from the content database into a TreeNode tree and a lookup
 * table keyed by SyncID, which the inherited tree-based sync logic walks during playback.
 * OpenSyncContent rebuilds the tree only when a different section ID is requested. It then places
 * the position at the Begin or End marker and derives the elapsed time from the totals.
 * SetSyncInfo turns each text record into a Par node holding its text node and a Seq of the audio
 * nodes that follow it. ConvertElement maps records to TextElement or AudioElement and resolves
 * their paths. CloseSyncContent clears the state, so the next open always rebuilds.
 */
using System;
using System.Windows.Forms;

using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;
using System.IO;

namespace Velvevio.Utility.Content.Single.Analyze.DB
{
    /// <summary>
    /// DBのSyncAnalyzer
    /// </summary>
    public class DBSyncAnalyzer : AbstractSyncAnalyzerOfTree
    {
        #region コンストラクタ

        /// <summary>
        /// DBSyncAnalyzer のインスタンスを初期化します。
        /// </summary>
        /// <param name="access">IVelvevioAccessを継承したクラスのインスタンスです。</param>
        public DBSyncAnalyzer(IVelvevioAccess access)
        {
            // The access object passed in is shared, and CreateVelvevioDom returns this same
            // instance.
            dom = access;
        }

        #endregion

        #region メンバ変数

        /// <summary>
        /// sectionIDを格納するプロパティです。
        /// </summary>
        protected string SectionID { get; set; }

        #endregion
        #region 上位からアクセスされるメソッド

        /// <summary>
        /// DBを読み込みます
        /// </summary>
        /// <param name="syncPath">ファイル名(sectionIDの予定)</param>
        /// <param name="begin">Begin 地点を現在位置とする場合は true、End 地点を現在位置とする場合は false です。</param>
        /// <returns>解析が正常に行われたら true、異常終了した場合は false です。</returns>
        public override bool OpenSyncContent(string syncPath, bool begin)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                // IsAnalyze is set before the work starts, so the normal path returns true.
                this.IsAnalyze = true;

                // The comparison is ordinal and case-sensitive. Reopening the same section skips
                // SetSyncInfo and reuses the existing tree.
                if (string.IsNullOrEmpty(this.SectionID) || !this.SectionID.Equals(syncPath))
                {
                    this.SectionID = syncPath;
                    SetSyncInfo();
                }

                // The position restarts at a marker even when the tree is reused.
                this.Current = begin ? BaseElement.Begin : BaseElement.End;
                this.current = null;

                // Example: TotalElapsedTime 10 and TimeInThisFile 4 give 10 when opening at the
                // begin and 14 when opening at the end. If either value is negative, ElapsedTime
                // becomes -1.
                if (0 <= this.TotalElapsedTime && 0 <= this.TimeInThisFile)
                {
                    this.ElapsedTime = begin ? this.TotalElapsedTime : this.TotalElapsedTime + this.TimeInThisFile;
                }
                else
                {
                    this.ElapsedTime = -1;
                }
                return this.IsAnalyze;
            }
            catch (System.Exception)
            {
                // Any exception during loading closes the sync content and reports IsAnalyze
                // instead of rethrowing.
                this.CloseSyncContentCore();
                return this.IsAnalyze;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// DBを切断します
        /// </summary>
        public override void CloseSyncContent()
        {
            this.rwlock.EnterWriteLock();
            try
            {
                // Emptying SectionID makes the next OpenSyncContent rebuild the tree even for the
                // same section.
                this.SectionID = string.Empty;
                this.syncHashtable.Clear();
                if (this.syncTreeNode != null)
                {
                    this.syncTreeNode.Remove();
                }
                this.IsAnalyze = false;
                this.Current = null;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }
        #endregion

        #region Abstractからoverrideしたメソッド

        /// <summary>
        /// Skcdom要素を返します。
        /// </summary>
        /// <returns>Skcdom要素を返します。</returns>
        protected override IVelvevioAccess CreateVelvevioDom()
        {
            return dom;
        }

        /// <summary>
        /// 目次内容の設定を行います。
        /// </summary>
        protected override void SetSyncInfo()
        {
            // phraseごとで設置するTreeNode（1単語でひとつのTreeNode
            TreeNode phraseSectionNode = null;
            // audioでひとつのTreeNode
            TreeNode phraseAudioNode = null;

            // A fresh root node tagged with a Seq and an emptied table are prepared before
            // reading, so nothing from the previous section remains.
            this.syncTreeNode = new TreeNode();
            this.syncTreeNode.Tag = new SeqElement();
            this.syncHashtable.Clear();


            //読み上げリストの取得 
            var sectionPhraseList = dom.GetElements("secphrase", SectionID);

            if (sectionPhraseList != null)
            {
                foreach (var item in sectionPhraseList)
                {
                    BaseElement element = this.ConvertElement(item);

                    if (element == null) continue;

                    if (element is TextElement)
                    {
                        //並びを作成（TreeNode内に、ParElement、TextElement、AudioElementが入ってくる
                        ParElement par = new ParElement();

                        // Skippable records additionally mark the Par with their type and value,
                        // read through GetSkippableType and GetValue.
                        if (dom.GetName(item).Equals("skippable") == true)
                        {
                            par.IsSkippable = true;
                            par.SkippableType = GetSkippableType(item);
                            par.Value = dom.GetValue(item);
                        }

                        // PhraseごとにTreeNodeを作成
                        phraseSectionNode = new TreeNode();
                        phraseSectionNode.Tag = par;
                        this.syncTreeNode.Nodes.Add(phraseSectionNode);

                        // TextElement作成
                        TreeNode node = new TreeNode();
                        node.Tag = element;

                        //テキストArrayを追加
                        phraseSectionNode.Nodes.Add(node);
                        // The text node is registered under its SyncID. The Par node above it is
                        // reached only through the tree.
                        this.syncHashtable.Add(element.SyncID, node);

                        // Resetting here makes the audio records after this text collect in a new
                        // Seq under this phrase. Example: text A, audio a1, audio a2, text B gives
                        // root[Par A[text A, Seq[a1, a2]], Par B[text B]].
                        phraseAudioNode = null;
                    }
                    else if (element is AudioElement)
                    {
                        // The Seq is created on the first audio record that follows a text.
                        if (phraseAudioNode == null)
                        {
                            phraseAudioNode = new TreeNode();
                            phraseAudioNode.Tag = new SeqElement();
                            phraseSectionNode.Nodes.Add(phraseAudioNode);
                        }

                        TreeNode node = new TreeNode();
                        node.Tag = element;

                        phraseAudioNode.Nodes.Add(node);
                        // Audio nodes are registered under their own SyncID, just like text nodes.
                        this.syncHashtable.Add(element.SyncID, node);
                    }
                }
            }
        }

        /// <summary>
        /// object を BaseElement を継承した具体クラスへ変換します。
        /// </summary>
        /// <param name="obj">変換したい object です。</param>
        /// <returns>変換した BaseElement を返します。</returns>
        protected override BaseElement ConvertElement(object obj)
        {
            // Pharseの各要素を返す
            if (obj != null)
            {
                // オーディオデータのAccessオブジェクト
                if (obj is TreeNode)
                {
                    // A TreeNode already carries its element in Tag, so the element is returned
                    // without reading the database.
                    return (BaseElement)((TreeNode)obj).Tag;
                }

                string name = dom.GetName(obj);
                switch (name)
                {
                    case "section":
                    case "skippable":
                    case "group":
                    case "sentence"://ブロックとセンテンスがほとんど。それにスキップ可能な要素
                        {
                            TextElement element = new TextElement();
                            var phraseID = dom.GetAttribute(obj, "phraseid");
                            // A section is identified by its sectionid. Every other text record
                            // uses its phraseid as both NaviID and SyncID.
                            if (name.Equals("section"))
                            {
                                element.NaviID = dom.GetAttribute(obj, "sectionid");
                            }
                            else
                            {
                                element.NaviID = phraseID;
                            }
                            element.SyncID = phraseID;
                            element.TextID = dom.GetAttribute(obj, "textid");
                            // rootpath is read from the root record, which is returned for an
                            // empty name.
                            var rootElement = dom.GetElement(string.Empty);
                            string rootpath = dom.GetAttribute(rootElement, "rootpath");

                            string textPath = dom.GetAttribute(obj, "textpath");

                            // The separator is trimmed and re-added so rootpath acts as a
                            // directory. For example, C:\book with sect_0001.html gives
                            // C:\book\sect_0001.html.
                            element.Url = new Uri(new Uri(rootpath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar), textPath).LocalPath;

                            return element;
                        }
                    case "audio":
                        {
                            AudioElement element = new AudioElement();
                            element.SyncID = dom.GetAttribute(obj, "phraseid");
                            string relativeAudioPath = dom.GetAttribute(obj, "audiopath");
                            // The audio path is resolved against dom.Path itself, not a directory,
                            // so the last segment of dom.Path is replaced. For example,
                            // C:\data\book.db with audio\p1.mp3 gives C:\data\audio\p1.mp3.
                            var audioPath = new Uri(new Uri(dom.Path), relativeAudioPath).LocalPath;
                            element.AudioPath = audioPath;

                            return element;
                        }
                }
            }
            // A null object or any other record name gives null, and SetSyncInfo skips it.
            return null;
        }

        #endregion

        #region スキップ種別の取得

        /// <summary>
        /// スキップできる要素(ページ番号のなど種別)を返します。
        /// </summary>
        /// <param name="obj">読み取りを行う要素</param>
        /// <returns>読み取れる要素</returns>
        protected ElementType GetSkippableType(object obj)
        {
            // An unknown or missing skippabletype falls through to ElementType.None.
            switch (dom.GetAttribute(obj, "skippabletype"))
            {
                case "page-normal":
                    return ElementType.PageNormal;
                case "page-front":
                    return ElementType.PageFront;
                case "page-special":
                    return ElementType.PageSpecial;
                case "annotation":
                    return ElementType.Annotation;
                case "note":
                    return ElementType.Note;
                case "noteref":
                    return ElementType.Noteref;
                case "sidebar":
                    return ElementType.Sidebar;
                case "prodnote":
                    return ElementType.Prodnote;
                case "linenumber":
                    return ElementType.LineNumber;
            }
            return ElementType.None;
        }

        #endregion
    }
}
