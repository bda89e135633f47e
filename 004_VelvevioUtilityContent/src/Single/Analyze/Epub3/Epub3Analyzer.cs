/*
 * Analyzes an EPUB 3 book by pairing a navigation analyzer with a sync analyzer built from it, and
 * answers playback-position queries under the base class's reader-writer lock. GetCurrent returns
 * the navigation element at visual-section boundaries and otherwise the sync element, filling in
 * that element's skippable type and navigation ID when they are missing. SetCurrentBySyncFile and
 * SetCurrentByTextFile open the current sync content and walk it depth first until an element with
 * a matching ID turns up or an End element is reached. GetOpfPath empties a fixed temporary
 * folder, copies the archive into it, extracts it there, and returns the first .opf file found.
 */
using System;
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Content.Element;
using System.IO;
using Ionic.Zip;
using System.Windows.Forms;

namespace Velvevio.Utility.Content.Single.Analyze.Epub3 {
    /// <summary>
    /// Epub3規格解析器
    /// </summary>
    public class Epub3Analyzer : AbstractAnalyzer
    {
        /// <summary>
        /// Cache for Skippables, filled on first read after analysis and reset to null by
        /// CloseContentCore so content opened later is read afresh.
        /// </summary>
        protected BaseElement[] skippables = null;

        #region	コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Epub3Analyzer()
        {
        }
        #endregion


        #region	プロパティ
        /// <summary>
        /// パラグラフリスト
        /// </summary>
        public override BaseElement[] Skippables
        {
            get
            {
                rwlock.EnterReadLock();
                try
                {
                    // Before analysis the property yields null, not an empty array.
                    if (IsAnalyze)
                    {
                        if (skippables == null)
                        {
                            // Only the first read after analysis asks the navigation analyzer;
                            // later reads return the same array until close.
                            skippables = this.naviAnalyzer.GetElements(ElementType.SubSkippables);
                        }
                        return skippables;
                    }
                    return null;
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
            }
        }
        #endregion


        #region	メソッド
        protected override void CloseContentCore()
        {
            base.CloseContentCore();
            // Clearing after the base close makes the next Skippables read fetch from whatever
            // content is opened next.
            skippables = null;
        }

        /// <summary>
        /// 現在のエレメント取得
        /// </summary>
        public override BaseElement GetCurrent()
        {
            rwlock.EnterReadLock();
            try
            {
                //	ビジュアルセクション開始/終了
                if ((this.naviAnalyzer.Current.Type == ElementType.Begin) || (this.naviAnalyzer.Current.Type == ElementType.End))
                {
                    // Begin and End markers of a visual section come from the navigation side, so
                    // the sync position is not consulted for them.
                    return this.naviAnalyzer.Current;
                }

                //	ナビエレメント取得
                BaseElement retElem = this.syncAnalyzer.Current;

                //	パラグラフエレメントに対して、スキップ可能エレメントの設定を行う
                if (retElem is ParElement && ((ParElement)retElem).SkippableType == ElementType.Abstract)
                {
                    //	スキップ可能エレメント取得
                    ParElement parElm = (ParElement)retElem;

                    //	スキップ可能エレメント
                    if ((parElm.IsSkippable) && (parElm.SkippableType == ElementType.Abstract))
                    {
                        // Abstract serves as the unresolved marker: the type is looked up from the
                        // element's value once, then stored on the element so later calls skip the
                        // lookup.
                        parElm.SkippableType = this.GetSkippableType(parElm.Value);
                    }
                }

                //	ナビゲーションIDの設定
                if (string.IsNullOrEmpty(retElem.NaviID))
                {
                    // A sync element without its own navigation ID takes the ID of the current
                    // navigation element, and the value is written back onto the element.
                    retElem.NaviID = this.naviAnalyzer.Current.NaviID;
                }

                return retElem;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// 再生位置をSyncファイルで指定する
        /// </summary>
        /// <param name="path">Syncファイルパス</param>
        /// <param name="id">パラグラフID</param>
        public override bool SetCurrentBySyncFile(string path, string id)
        {
            rwlock.EnterWriteLock();
            try
            {
                // The navigation analyzer must accept the path first; its CurrentSyncPath
                // afterwards decides which sync content is opened.
                if (this.SetSyncPath2NavAnalyzer(path))
                {
                    string syncPath = naviAnalyzer.CurrentSyncPath;
                    if (string.IsNullOrEmpty(syncPath))
                    {
                        return false;
                    }
                    // If the sync content cannot be opened, false is returned without any search.
                    if (!syncAnalyzer.OpenSyncContent(syncPath, true))
                    {
                        return false;
                    }

                    // Depth-first walk: GetNext moves to the next sibling, and when there is none
                    // GetParent steps back up before GetNext is tried again; after each sibling,
                    // GetFirstChild descends repeatedly so nested elements are checked too. The
                    // walk ends with true at the first element whose SyncID equals id, or with
                    // false when an End element is met.
                    while (true)
                    {
                        BaseElement be;
                        be = syncAnalyzer.GetNext();
                        if (be == null)
                        {
                            //	999:なし
                            syncAnalyzer.GetParent();
                        }
                        else
                        {
                            if (be.Type == ElementType.End)
                            {
                                //	888:End確認
                                break;
                            }

                            // string.Equals is ordinal and case-sensitive; elements with a null or
                            // empty SyncID are never matched.
                            if (!string.IsNullOrEmpty(be.SyncID) && (be.SyncID.Equals(id)))
                            {
                                return true;
                            }

                            while (true)
                            {
                                be = syncAnalyzer.GetFirstChild();
                                if (be == null)
                                {
                                    break;
                                }
                                if (!string.IsNullOrEmpty(be.SyncID) && (be.SyncID.Equals(id)))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                // Also reached when the navigation analyzer rejects the path.
                return false;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 再生位置をTextファイルの指定した位置で指定する
        /// </summary>
        /// <param name="path">Textファイルパス</param>
        /// <param name="id">パラグラフID</param>
        public override bool SetCurrentByTextFile(string path, string id)
        {
            rwlock.EnterWriteLock();
            try
            {
                // The path argument is not used; the search runs in the sync content the
                // navigation analyzer currently points to.
                string syncPath = naviAnalyzer.CurrentSyncPath;
                if (string.IsNullOrEmpty(syncPath))
                {
                    return false;
                }
                if (!syncAnalyzer.OpenSyncContent(syncPath, true))
                {
                    return false;
                }

                //  テキスト検索
                while (true)
                {
                    //  テキストID検索
                    BaseElement be;
                    be = syncAnalyzer.GetNext();
                    if (be == null)
                    {
                        //    999:なし
                        syncAnalyzer.GetParent();
                    }
                    else
                    {
                        if (be.Type == ElementType.End)
                        {
                            //  888:End確認
                            break;
                        }

                        // The Type check comes before the cast to TextElement, and the match is on
                        // TextID instead of SyncID.
                        if (be.Type == ElementType.Text && !string.IsNullOrEmpty(((TextElement)be).TextID) && ((TextElement)be).TextID.Equals(id))
                        {
                            return true;
                        }

                        while (true)
                        {
                            be = syncAnalyzer.GetFirstChild();
                            if (be == null)
                            {
                                break;
                            }
                            if (be.Type == ElementType.Text && !string.IsNullOrEmpty(((TextElement)be).TextID) && ((TextElement)be).TextID.Equals(id))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }



        public String ZipThawing(String zipnm)
        {
            string ret = string.Empty;
            String WkDir;
            String ZipNm;
            
            // The same folder under the user's temp path is used on every call, so a previous
            // extraction is wiped by CheckFileDelete before the copy.
            WkDir = Path.Combine(Path.GetTempPath(), "Plextalk", "GarteVik");

           
            ZipNm = Path.Combine(WkDir, Path.GetFileName(zipnm));

            CheckFileDelete(WkDir);
            // File.Copy throws if the destination already exists; emptying the folder first keeps
            // this from happening.
            File.Copy(zipnm,ZipNm);


            String Secsp = Path.DirectorySeparatorChar.ToString();
            int PosId;
            String FWkDir;
            PosId = -1;


            // Entry names are decoded as Shift_JIS, so Japanese file names stored in that encoding
            // extract with correct names.
            using (ZipFile zf = new ZipFile(ZipNm, System.Text.Encoding.GetEncoding("shift_jis")))
            {
                // FWkDir is the directory part of ZipNm, which equals WkDir, so entries land next
                // to the copied archive.
                PosId = ZipNm.LastIndexOf(Secsp);  // lastIndexOf方式は、文字列中の指定文字の最終出現位置を返す。
                FWkDir = ZipNm.Substring(0, PosId);

                string baseFullDir = Path.GetFullPath(FWkDir);
                string baseFullDirWithSep = baseFullDir.EndsWith(Path.DirectorySeparatorChar.ToString())
                    ? baseFullDir
                    : baseFullDir + Path.DirectorySeparatorChar;

                foreach (ZipEntry entry in zf)
                {
                    // Each entry is resolved to a full path; one such as "../x.txt" resolves
                    // outside the base and throws IOException before it is written, ending the
                    // whole extraction. An entry that resolves to the base folder itself is
                    // allowed.
                    string entryFullPath = Path.GetFullPath(Path.Combine(baseFullDir, entry.FileName));
                    if (!entryFullPath.StartsWith(baseFullDirWithSep, StringComparison.OrdinalIgnoreCase)
                        && !string.Equals(entryFullPath.TrimEnd(Path.DirectorySeparatorChar), baseFullDir.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
                    {
                        throw new System.IO.IOException("Zip entry is outside of the extraction folder.");
                    }
                    // Files that already exist under the same name are replaced without any
                    // prompt.
                    entry.Extract(FWkDir, ExtractExistingFileAction.OverwriteSilently);
                }

                // All subfolders are searched; files[0] is whichever .opf the file system lists
                // first, and an archive without one yields the empty string.
                string[] files = System.IO.Directory.GetFiles(FWkDir + "\\", "*.opf", SearchOption.AllDirectories);
                if (files.Length > 0 && !string.IsNullOrEmpty(files[0]))
                {
                    ret = files[0];
                }

            }
           
            return ret;
        }

        

        public override string GetOpfPath(string daisyPath)
        {
             // The returned OPF path lies inside the temporary folder, which the next call
             // empties.
             return ZipThawing(daisyPath);   
        }

            

        /// <summary>
        /// Naviアナライザの生成
        /// </summary>
        protected override INaviAnalyzer CreateNaviAnalyzer()
        {
            return new Epub3NaviAnalyzer();
        }

        /// <summary>
        /// Syncアナライザの生成
        /// </summary>
        protected override ISyncAnalyzer CreateSyncAnalyzer()
        {
            // The sync analyzer shares the navigation analyzer's skip dictionary; if naviAnalyzer
            // holds anything but an Epub3NaviAnalyzer, the cast throws InvalidCastException.
            return new Epub3SyncAnalyzer(((Epub3NaviAnalyzer)this.naviAnalyzer).SkipDictionary);
        }

        /// <summary>
        /// スキップ可能エレメントの判定
        /// </summary>
        protected override ElementType GetSkippableType(string value)
        {
            // Skippable types are decided by the navigation analyzer from a class name, so both
            // analyzers use one classification.
            return ((Epub3NaviAnalyzer)this.naviAnalyzer).GetSkippableTypeByClassName(value);
        }

        /// <summary>
        /// ナビゲーション解析器に対し、Sync.xhtml のパスを設定します。
        /// </summary>
        /// <param name="path">Sync.xhtml のパス</param>
        /// <returns></returns>
        protected virtual bool SetSyncPath2NavAnalyzer(string path)
        {
            return ((Epub3NaviAnalyzer)this.naviAnalyzer).SetCurrentSyncPath(path);
        }

        /// <summary>
        ///  フォルダーのチェックとフォルダの削除
        /// </summary>
        /// <param name="path">フォルダー</param>
        /// <returns>true:処理成功、false：処理失敗</returns>
        private static bool CheckFileDelete(string path)
        {
            DirectoryInfo outDirInfo = new DirectoryInfo(path);
            int timeOut = 0;

            // A missing folder is created, then polled for up to about one second until the file
            // system reports it, with pending Windows messages processed meanwhile.
            if (!outDirInfo.Exists)
            {
                outDirInfo.Create();
                timeOut = Environment.TickCount;
                while (!Directory.Exists(outDirInfo.FullName))
                {
                    // Example: a start TickCount of 5000 throws once TickCount reaches 6000.
                    if (timeOut + 1000 <= Environment.TickCount)
                    {
                        throw new System.IO.IOException("Export folder is not exists.");
                    }
                    Application.DoEvents();
                }
                return true;
            }
            else if ((outDirInfo.GetFiles().Length < 1) && (outDirInfo.GetDirectories().Length < 1))
            {
                return true;
            }
            // Any file or subfolder causes the folder to be deleted and recreated.
            RemakeDirectory(outDirInfo);
            return true;
        }

        /// <summary>
        /// フォルダー削除と作成処理
        /// </summary>
        /// <param name="dir">フォルダー</param>
        private static void RemakeDirectory(DirectoryInfo dir)
        {
            int timeOut = 0;
            if (dir.Exists)
            {
                // Read-only attributes are cleared first because a recursive Delete fails on
                // read-only files.
                RemoveReadonlyAttribute(dir);
                dir.Delete(true);
                timeOut = Environment.TickCount;
                // Deletion can finish after Delete returns, so the loop waits up to about 1000 ms
                // for the folder to vanish before recreating it.
                while (Directory.Exists(dir.FullName))
                {
                    if (timeOut + 1000 <= Environment.TickCount)
                    {
                        throw new System.IO.IOException("Export folder is not deleted.");
                    }
                    Application.DoEvents();
                }
            }
            dir.Create();
            timeOut = Environment.TickCount;
            // The same one-second wait follows creation, so callers can use the folder right after
            // this returns.
            while (!Directory.Exists(dir.FullName))
            {
                if (timeOut + 1000 <= Environment.TickCount)
                {
                    throw new System.IO.IOException("Export folder is not exists.");
                }
                Application.DoEvents();
            }

        }

        /// <summary>
        /// フォルダーの属性確認
        /// </summary>
        /// <param name="dirInfo">フォルダ</param>
        private static void RemoveReadonlyAttribute(DirectoryInfo dirInfo)
        {
            //基のディレクトリが読み取り専用だったら読み取り専用を解除
            if ((dirInfo.Attributes & FileAttributes.ReadOnly) ==
                FileAttributes.ReadOnly)
            {
                // Assigning Normal replaces every attribute, not only the read-only bit.
                dirInfo.Attributes = FileAttributes.Normal;
            }

            //ディレクトリ内のすべてのファイルに対して
            foreach (System.IO.FileInfo fi in dirInfo.GetFiles())
            {
                //ファイルが読み取り専用なら、読み取り専用を解除
                if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    fi.Attributes = FileAttributes.Normal;
                }
            }

            //ディレクトリ内のすべてのディレクトリに対して再帰
            foreach (System.IO.DirectoryInfo di in dirInfo.GetDirectories())
            {
                // The recursion clears attributes in every nested folder so that the recursive
                // delete can remove all of their files.
                RemoveReadonlyAttribute(di);
            }
        }
        #endregion
    }
}
