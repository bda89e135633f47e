/*
 * Walks an analyzer's element tree depth-first and sends each element to two pluggable outputs: a
 * sync converter, which builds nested sync nodes, and a navi converter, which receives section,
 * page and skippable entries. ConvertContentCore owns the run: it resets the counters, clones the
 * content info, copies extra files, opens the navi file, and opens a new sync file each time the
 * analyzer's sync file path changes. The ID makers share counters held in fields, so the order in
 * which they are called decides every generated ID. The per-run state lives in fields, so one
 * instance should run only one conversion at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Content.Single.Authoring.Core;
using Velvevio.Utility.Event;
using Velvevio.Utility.Factory;

namespace Velvevio.Utility.Content.Single.Convert.Core
{
    /// <summary>
    /// 変換機構
    /// </summary>
    public abstract class AbstractConverter : IConverter, IFactoryObject
    {
        /// <summary>
        /// NaviConverter生成
        /// </summary>
        protected abstract INaviConverter CreateNaviConverter();

        /// <summary>
        /// SyncConverter生成
        /// </summary>
        protected abstract ISyncConverter CreateSyncConverter();

        #region 派生クラスによって初期化したほうがいいメンバー変数

        /// <summary>
        /// Naviファイルを管理するクラス
        /// </summary>
        protected INaviConverter naviConverter;

        /// <summary>
        /// Syncファイルを管理するクラス
        /// </summary>
        protected ISyncConverter syncConverter;

        #endregion 派生クラスによって初期化したほうがいいメンバー変数

        #region メンバー変数

        /// <summary>
        /// 解析オブジェクト
        /// </summary>
        protected IAnalyzer analyzer;

        /// <summary>
        /// 変換情報
        /// </summary>
        protected ConvertInfo converterInfo;

        /// <summary>
        /// コンテンツ情報
        /// </summary>
        protected ContentInfo contentInfo;

        /// <summary>
        /// 最終セクションエレメント
        /// </summary>
        protected SectionElement lastSection;

        /// <summary>
        /// 最終スキップエレメント
        /// </summary>
        protected SkippableElement lastPage;

        /// <summary>
        /// 最終ブロックエレメント
        /// </summary>
        protected BlockElement lastBlock;

        /// <summary>
        /// Naviのインデックス
        /// </summary>
        protected int naviIndex;

        /// <summary>
        /// Syncのインデックス
        /// </summary>
        protected int syncIndex;

        /// <summary>
        /// Audioのインデックス
        /// </summary>
        protected int audioIndex;

        /// <summary>
        /// Tableのインデックス
        /// </summary>
        protected int tableIndex;

        /// <summary>
        /// Syncファイルのインデックス
        /// </summary>
        protected int syncFileIndex;

        /// <summary>
        /// Syncファイルのパス
        /// </summary>
        protected string syncFilePath;

        /// <summary>
        /// 現在のナビID
        /// </summary>
        protected string curNaviID;

        /// <summary>
        /// 現在のシンクID
        /// </summary>
        protected string curSyncID;

        /// <summary>
        /// コピーしたファイル一覧
        /// </summary>
        protected List<string> copyFiles;

        /// <summary>
        /// SMILファイルごとの再生時間リスト
        /// </summary>
        protected List<long> playTimePerSmil;

        #endregion メンバー変数

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <remarks>
        /// 生成するファイルの初期化
        /// </remarks>
        public AbstractConverter()
        {
            // Defaults to true; nothing in this class reads it.
            IsConvertContentInfo = true;

            // Created once per instance; copyFiles is cleared at the start of each run, so it
            // lists only the files copied by the current run.
            this.copyFiles = new List<string>();
            this.playTimePerSmil = new List<long>();
        }

        /// <summary>
        /// ファイルコピーイベント
        /// </summary>
        public virtual event ReturnObjectEventHandler<SimpleEventArgs<string[]>> ConvertCopyFile;

        /// <summary>
        /// 進捗率
        /// </summary>
        public int PercentProgress
        {
            // Holds 0–100 while converting; only SetPercentProgress and the reset at the start of
            // a run write it.
            get;
            protected set;
        }

        /// <summary>
        /// コンテンツ情報を生成するか（デフォルト：コンバートする）
        /// </summary>
        public bool IsConvertContentInfo
        {
            get;
            set;
        }

        /// <summary>
        /// ナビゲーションID番号
        /// </summary>
        public int NaviIndex
        {
            get
            {
                return this.naviIndex;
            }

        }

        /// <summary>
        /// シンクロID番号
        /// </summary>
        public int SyncIndex
        {
            get
            {
                return this.syncIndex;
            }
        }

        /// <summary>
        /// 変換中止フラグ
        /// </summary>
        protected bool IsCancel
        {
            // Polled by both traversal loops, so a cancel takes effect between elements, not in
            // the middle of one.
            get;
            set;
        }

        /// <summary>
        /// 変換キャンセル
        /// </summary>
        public void Cancel()
        {
            // After a cancel the run still closes the navi and sync files and reports true, not
            // false.
            this.IsCancel = true;
        }

        /// <summary>
        /// コンテンツ情報を変換
        /// </summary>
        /// <param name="analyzer">解析情報</param>
        /// <param name="path">DTBパス</param>
        /// <param name="info">変換情報</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public virtual bool ConvertContent(IAnalyzer analyzer, string path, ConvertInfo info)
        {
            // Subclasses can override this to wrap the core run; the simple converter opens and
            // closes a project around it.
            return ConvertContentCore(analyzer, path, info);
        }

        /// <summary>
        /// コンテンツを変換
        /// </summary>
        /// <param name="info">変換情報</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        protected virtual bool ConvertContentCore(IAnalyzer analyzer, string path, ConvertInfo info )
        {
            // Any exception deletes every file copied during this run and returns false; a step
            // that returns false leaves the copied files in place.
            try
            {
                // Reset per run so a reused instance starts again from ID 1, 0% progress and no
                // remembered section, page or block.
                this.copyFiles.Clear();
                this.converterInfo = info;
                this.IsCancel = false;
                this.naviIndex = 0;
                this.syncIndex = 0;
                this.audioIndex = 0;
                this.tableIndex = 0;
                this.syncFileIndex = 0;
                this.PercentProgress = 0;
                this.lastSection = null;
                this.lastPage = null;
                this.lastBlock = null;

                // Starts empty, so the first element whose analyzer reports a different sync path
                // opens a sync file.
                string curSyncPath = string.Empty;
                object curSyncParent = null;

                // Fresh converters are built for each run, before CreateNaviFile, which uses
                // naviConverter.
                naviConverter = CreateNaviConverter();
                syncConverter = CreateSyncConverter();


                // With a null analyzer nothing is converted and the run still returns true.
                if (analyzer != null)
                {
                    // The work is done on a clone of the analyzer's content info; its skippable
                    // list is then replaced by the ConvertInfo entries and its total time is reset
                    // to zero.
                    this.contentInfo = (ContentInfo)analyzer.ContentInfo.Clone();
                    this.contentInfo.Generator = info.Generator;
                    this.contentInfo.FormatVersion = info.FormatVersion;
                    this.contentInfo.SkippableDataList.Clear();
                    this.contentInfo.TotalTime = 0;

                    foreach (ContentInfo.SkippableData data in info.SkippableDataList)
                    {
                        this.contentInfo.SkippableDataList.Add(data);
                    }

                    // Extra files are copied before any navi or sync output is produced.
                    if (!CopyFiles(path)) return false;

                    // Stored in a field because AddNaviElement and the ID logic read the
                    // analyzer's current section, block and page through it.
                    this.analyzer = analyzer;
                    // If the analyzer cannot move to the beginning, no files are opened and the
                    // run returns true.
                    if (this.analyzer.SetCurrent(BaseElement.Begin))
                    {
                        if (CreateNaviFile(path))
                        {
                            // Outer loop: GetNext moves to the next sibling; the inner loop below
                            // then descends to the deepest first child.
                            while (!this.IsCancel)
                            {
                                var element = this.analyzer.GetNext();

                                // 次の要素がなければ親へ戻る
                                if (element == null)
                                {
                                    // Climbing one level in the analyzer also climbs one level in
                                    // the sync tree, which keeps the two trees aligned.
                                    this.analyzer.GetParent();
                                    curSyncParent = syncConverter.GetParent(curSyncParent);
                                    continue;
                                }

                                // 終端を読み込んだらStop
                                if (element.Type == ElementType.End)
                                {
                                    break;
                                }

                                #region SMILファイル

                                // Checked for every element the outer loop takes; a change of sync
                                // path starts a new sync file.
                                if (!curSyncPath.Equals(this.analyzer.SyncFilePath))
                                {
                                    // Each call advances syncFileIndex, even when a subclass
                                    // returns an empty path and no file is created.
                                    this.syncFilePath = CreateSyncPath(path);
                                    if (!string.IsNullOrEmpty(this.syncFilePath))
                                    {
                                        // On the first change no sync file exists yet, so the sync
                                        // converter's close has to accept being called with
                                        // nothing open.
                                        if (!CloseSyncFile()) return false;
                                        if (!CreateSyncFile(this.syncFilePath)) return false;
                                    }

                                    curSyncPath = this.analyzer.SyncFilePath;
                                    curSyncParent = null;
                                    // Sync, audio and table counters restart for each sync file,
                                    // while naviIndex keeps counting across files.
                                    this.syncIndex = 0;
                                    this.audioIndex = 0;
                                    this.tableIndex = 0;
                                }

                                #endregion SMILファイル

                                // Sync runs before navi because adding a par sets curSyncID, which
                                // AddNaviElement then passes on to the navi converter.
                                if (!AddSyncElement(curSyncParent, element)) return false;
                                if (!AddNaviElement(element)) return false;
                                SetPercentProgress(this.analyzer);

                                // Descends through first children; each child's sync parent is the
                                // node the sync converter added last, which gives the sync tree
                                // the same nesting as the analyzer.
                                while (!this.IsCancel)
                                {
                                    var firstChild = this.analyzer.GetFirstChild();
                                    if (firstChild == null)
                                    {
                                        break;
                                    }

                                    curSyncParent = syncConverter.GetCurrent();
                                    if (!AddSyncElement(curSyncParent, firstChild)) return false;
                                    if (!AddNaviElement(firstChild)) return false;
                                    SetPercentProgress(this.analyzer);
                                }
                            }

                            // Reached on a normal end and on cancel alike.
                            if (!CloseNaviFile()) return false;
                        }
                        else
                        {
                            // A failed navi setup returns before any sync file is closed.
                            return false;
                        }

                        // Closes the last sync file opened in the loop.
                        if (!CloseSyncFile()) return false;
                    }
                }

                return true;
            }
            catch (Exception)
            {
                // The list holds only destination paths that this run wrote.
                foreach (string file in copyFiles)
                {
                    File.Delete(file);
                }

                return false;
            }
        }

        /// <summary>
        /// ファイル出力
        /// </summary>
        /// <param name="output">出力パス</param>
        /// <returns>正常終了:true 異常終了:false</returns>
        protected virtual bool CopyFiles(string output)
        {
            // Sources that do not exist are skipped without an error.
            foreach (string path in this.converterInfo.CopyFiles)
            {
                if (File.Exists(path))
                {
                    string newPath = string.Empty;

                    // A subscribed handler receives the output path and the source path and
                    // returns the destination; a null or empty result skips that file.
                    if (this.ConvertCopyFile != null)
                    {
                        newPath = (string)this.ConvertCopyFile(this, new SimpleEventArgs<string[]>(new string[] { output, path }));
                    }
                    else
                    {
                        // By default the file goes next to the output with its own name; for
                        // example, output C:\out\ncc.html and source D:\img\a.jpg give
                        // C:\out\a.jpg.
                        newPath = Path.Combine(Path.GetDirectoryName(output), Path.GetFileName(path));
                    }


                    if (!string.IsNullOrEmpty(newPath))
                    {
                        // An existing destination is overwritten; its attributes are set to
                        // Normal, which clears read-only, and all three timestamps are set to the
                        // copy time.
                        File.Copy(path, newPath, true);
                        File.SetAttributes(newPath, FileAttributes.Normal);
                        var date = DateTime.Now;
                        File.SetCreationTime(newPath, date);
                        File.SetLastAccessTime(newPath, date);
                        File.SetLastWriteTime(newPath, date);

                        this.copyFiles.Add(newPath);
                    }
                }
            }
            // Always true; copy failures surface as exceptions, which the caller's catch handles.
            return true;
        }

        /// <summary>
        /// 進捗情報を計算
        /// </summary>
        /// <param name="analyzer">解析情報</param>
        protected void SetPercentProgress(IAnalyzer analyzer)
        {
            // Time-based when a total time is known, for example elapsed 4500 of total 9000 gives
            // 50; otherwise it uses the TOC position, for example index 3 of 12 gives 25. If
            // neither is available, the previous value stays.
            if (analyzer.ContentInfo != null && analyzer.ContentInfo.TotalTime != 0)
            {
                this.PercentProgress = (int)((analyzer.ElapsedTime * 100) / analyzer.ContentInfo.TotalTime);
            }
            else if (analyzer.TocItems != 0)
            {
                this.PercentProgress = analyzer.CurTocIndex * 100 / analyzer.TocItems;
            }
        }

        /// <summary>
        /// Syncファイルのパスを生成
        /// </summary>
        /// <param name="basePath">親のパス</param>
        /// <returns>生成したパス</returns>
        protected virtual string CreateSyncPath(string basePath)
        {
            // The directory of basePath plus FormatSyncName filled with the pre-incremented file
            // index; for example, C:\out\ncc.html with s{0:D4}.smil gives C:\out\s0001.smil first,
            // then s0002.smil.
            return Path.GetDirectoryName(basePath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar + string.Format(this.converterInfo.FormatSyncName, ++this.syncFileIndex);
        }

        /// <summary>
        /// Naviエレメント追加
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        protected virtual bool AddNaviElement(BaseElement element)
        {
            // One section entry per distinct content section, added at the first element met
            // inside it; each entry uses a new navi ID.
            if (this.analyzer.Section.Type.HasFlag(ElementType.Content) && lastSection != this.analyzer.Section)
            {
                lastSection = (SectionElement)this.analyzer.Section;
                if (!naviConverter.AddSectionElement(lastSection, element, MakeNaviID(), this.syncFilePath, this.curSyncID))
                {
                    return false;
                }
            }
            else if (this.analyzer.Block.Type.HasFlag(ElementType.BlockDisplay) && lastBlock != this.analyzer.Block)
            {
                lastBlock = (BlockElement)this.analyzer.Block;
            }

            // One skippable entry per distinct skippable page, independent of the section check
            // above.
            if ((this.analyzer.Page.Type & ElementType.Skippable) != 0)
            {
                if (lastPage != this.analyzer.Page)
                {
                    lastPage = (SkippableElement)this.analyzer.Page;

                    if (!naviConverter.AddSkippableElement(lastPage, element, MakeNaviID(), this.syncFilePath, this.curSyncID))
                    {
                        return false;
                    }
                }
            }

            if (element is ParElement)
            {
                ParElement par = (ParElement)element;
                // Non-page skippable pars get an entry of their own, with a null skippable, each
                // time one is met.
                if (par.IsSkippable && !par.SkippableType.HasFlag(ElementType.Page))
                {
                    if (!naviConverter.AddSkippableElement(null, element, MakeNaviID(), this.syncFilePath, this.curSyncID))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Syncエレメント追加
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        protected virtual bool AddSyncElement(object parent, BaseElement element)
        {
            // Dispatches on the runtime type; only a par receives a generated sync ID, other types
            // are ignored, and the sync converter's results are discarded, so this always returns
            // true.
            if (element is SeqElement)
            {
                syncConverter.AddSeqElement(parent, (SeqElement)element, null, null, null);
            }
            else if (element is ParElement)
            {
                syncConverter.AddParElement(parent, (ParElement)element, null, null, MakeSyncID());
            }
            else if (element is TextElement)
            {
                syncConverter.AddTextElement(parent, (TextElement)element, null, null, null);
            }
            else if (element is AudioElement)
            {
                syncConverter.AddAudioElement(parent, (AudioElement)element, null);
            }

            return true;
        }

        /// <summary>
        /// ナビIDを生成
        /// </summary>
        protected virtual string MakeNaviID()
        {
            // In common mode, navi, sync, audio and table IDs all draw from naviIndex, so they
            // form one sequence, for example id_1, id_2, id_3. Otherwise each kind uses its own
            // format and counter. Without a format, it returns an empty string and no counter
            // moves.
            if (this.converterInfo != null)
            {
                if (this.converterInfo.IsCommonID)
                {
                    if (!string.IsNullOrEmpty(this.converterInfo.FormatCommonID))
                    {
                        return this.curNaviID = string.Format(this.converterInfo.FormatCommonID, ++this.naviIndex);
                    }
                }
                else if (!string.IsNullOrEmpty(this.converterInfo.FormatNaviID))
                {
                    return this.curNaviID = string.Format(this.converterInfo.FormatNaviID, ++this.naviIndex);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// シンクIDを生成
        /// </summary>
        protected virtual string MakeSyncID()
        {
            if (this.converterInfo != null)
            {
                if (this.converterInfo.IsCommonID)
                {
                    if (!string.IsNullOrEmpty(this.converterInfo.FormatCommonID))
                    {
                        // Common mode advances naviIndex here too, so a sync ID uses up a number
                        // that the next navi ID would otherwise get.
                        return this.curSyncID = string.Format(this.converterInfo.FormatCommonID, ++this.naviIndex);
                    }
                }
                else if (!string.IsNullOrEmpty(this.converterInfo.FormatSyncID))
                {
                    // In separate mode syncIndex restarts for each sync file, so these IDs repeat
                    // across files.
                    return this.curSyncID = string.Format(this.converterInfo.FormatSyncID, ++this.syncIndex);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// オーディオIDを生成
        /// </summary>
        protected virtual string MakeAudioID()
        {
            if (this.converterInfo != null)
            {
                if (this.converterInfo.IsCommonID)
                {
                    if (!string.IsNullOrEmpty(this.converterInfo.FormatCommonID))
                    {
                        // Unlike the navi and sync makers, the audio ID is not stored as a current
                        // ID.
                        return string.Format(this.converterInfo.FormatCommonID, ++this.naviIndex);
                    }
                }
                else if (!string.IsNullOrEmpty(this.converterInfo.FormatAudioID))
                {
                    return string.Format(this.converterInfo.FormatAudioID, ++this.audioIndex);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// テーブルIDを生成
        /// </summary>
        protected virtual string MakeTableID()
        {
            if (this.converterInfo != null)
            {
                if (this.converterInfo.IsCommonID)
                {
                    if (!string.IsNullOrEmpty(this.converterInfo.FormatCommonID))
                    {
                        // Like audio IDs, table IDs are returned without being stored as a current
                        // ID.
                        return string.Format(this.converterInfo.FormatCommonID, ++this.naviIndex);
                    }
                }
                else if (!string.IsNullOrEmpty(this.converterInfo.FormatTableID))
                {
                    return string.Format(this.converterInfo.FormatTableID, ++this.tableIndex);
                }
            }
            return string.Empty;
        }

        #region 仮想メソッド

        /// <summary>
        /// Navi生成
        /// </summary>
        /// <param name="name">ファイル名</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        protected virtual bool CreateNaviFile(string name)
        {
            // The steps short-circuit: if creating the file fails, structure and info are not set.
            return this.naviConverter.CreateNaviFile(name) && this.naviConverter.SetNaviStructure() && this.naviConverter.SetNaviInfo(this.contentInfo);
        }

        /// <summary>
        /// Navi保存
        /// </summary>
        /// <returns>正常終了：true、異常終了：false</returns>
        protected virtual bool CloseNaviFile()
        {
            // Always closes with save requested.
            return this.naviConverter.CloseNaviFile(true);
        }

        /// <summary>
        /// Sync生成
        /// </summary>
        /// <param name="name">ファイル名</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        protected virtual bool CreateSyncFile(string name)
        {
            // Same three-step, short-circuit setup as the navi file, applied to the sync
            // converter.
            return this.syncConverter.CreateSyncFile(name) && this.syncConverter.SetSyncStructure() && this.syncConverter.SetSyncInfo(this.contentInfo);
        }

        /// <summary>
        /// Sync保存
        /// </summary>
        /// <returns>正常終了：true、異常終了：false(重複配下)</returns>
        protected virtual bool CloseSyncFile()
        {
            return this.syncConverter.CloseSyncFile(true);
        }

        /// <summary>
        /// 配下ファイルの生成方法
        /// </summary>
        /// <param name="filename">ファイル名</param>
        /// <param name="cnt">カウント</param>
        /// <param name="format">フォーマット</param>
        /// <param name="level">深さ</param>
        /// <returns>正常終了：true、異常終了：false(重複配下)</returns>
        protected virtual bool GerenateTextFileName(ref string filename, ref int cnt, string format, int level)
        {
            // Returns true only when a new file number was used. For example, with format
            // t{0}.html and cnt 2: Section gives t3.html and true; Project always gives t1.html
            // and false; any other unit gives t3.html for level 1 and t2.html for deeper levels.
            bool result = false;

            if (this.converterInfo.DivisionUnit == ConvertInfo.DivTextFile.Section)
            {
                filename = string.Format(format, ++cnt);
                result = true;
            }
            else if (this.converterInfo.DivisionUnit == ConvertInfo.DivTextFile.Project)
            {
                filename = string.Format(format, 1);
            }
            else if (level == 1)
            {
                filename = string.Format(format, ++cnt);
                result = true;
            }
            else
            {
                filename = string.Format(format, cnt);
            }

            return result;
        }
        #endregion
    }
}
