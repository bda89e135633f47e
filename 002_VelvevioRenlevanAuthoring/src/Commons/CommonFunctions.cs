/*
 * Gathers static helpers the editor shares: folder paths, two logging routes, unique file names,
 * file copy, rename and delete, the topmost dialog, and phrase counting. The CSV operation log is
 * gated by a counter behind IsWriteLog and reads the current project, section and phrase
 * selections from WindowStateManager. It is written to a daily file in the workspace LOG folder,
 * and any failure is swallowed. The plain-text message log is always written, one file per day
 * under the application data folder, with earlier days' files deleted when a new day starts.
 * GetTopWindow follows the chain of owned BaseDialog windows that BaseDialog uses to pick its
 * owner.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using Velvevio.Controls.Browser;
using Velvevio.Renlevan.Authoring.Commons.Types;
using System.Xml.Linq;
using Velvevio.Renlevan.Authoring.Utility;
using System.Windows.Controls;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.Commons
{
    /// <summary>
    /// 編集アプリ共通関数
    /// </summary>
    public static class CommonFunctions
    {
        /// <summary>
        /// The counter starts at 0 and the setter raises it to 1, so operation logging is on by
        /// default.
        /// </summary>
        static CommonFunctions()
        {
            isWriteLog = 0;
            IsWriteLog = true;
        }

        /// <summary>
        /// Counter behind IsWriteLog: logging is on only while it is above 0.
        /// </summary>
        private static int isWriteLog;

        public static bool IsWriteLog
        {
            get
            {
                return isWriteLog > 0;
            }

            // Setting true raises the counter and caps it at 1, while false lowers it with no
            // floor, so offs can stack: from 1, false twice gives -1, then true gives 0 (still
            // off) and a second true gives 1 (on).
            set
            {
                if (value)
                {
                    isWriteLog++;
                    if (1 <= isWriteLog)
                    {
                        isWriteLog = 1;
                    }
                }
                else
                {
                    isWriteLog--;
                }
            }
        }

        /// <summary>
        /// ユーザフォルダパスのを取得する
        /// </summary>
        /// <returns>ユーザフォルダ</returns>
        public static string GetAppDataPath()
        {
            // Yields CommonApplicationData\<Manufacture>\<ApplicationDataName>, both segments
            // taken from resource strings; the plain-text log lives here.
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),Resources.Manufacture),Resources.ApplicationDataName);
        }

        public static string GetTempPath()
        {
            // Same two resource segments, placed under the user's temporary folder instead.
            return Path.Combine(Path.Combine(Path.GetTempPath(), Resources.Manufacture),Resources.ApplicationDataName);
        }

        /// <summary>
        /// 画像保管フォルダパスを取得する
        /// </summary>
        /// <param name="path">編集アプリケーション内のPDFフォルダパス</param>
        /// <returns>ベースフォルダ</returns>
        public static string GetImagePath(string path)
        {
            return Path.Combine(path, "image");
        }
        

        /// <summary>
        /// PDF保管フォルダパスを取得する
        /// </summary>
        /// <param name="path">編集アプリケーション内のプロジェクトフォルダパス</param>
        /// <returns>PDFフォルダ</returns>
        public static string GetPdfPath(string path)
        {
            return Path.Combine(path, "PDF");
        }

        /// <summary>
        /// 画像保管フォルダパスを取得する
        /// </summary>
        /// <param name="path">編集アプリケーション内のプロジェクトフォルダパス</param>
        /// <returns>ベースフォルダ</returns>
        public static string GetImagesPath(string path)
        {
            // This and the next two helpers return fixed OEBPS subfolders of a project folder,
            // written with Windows backslash separators.
            return Path.Combine(path, @"OEBPS\images");
        }

        /// <summary>
        /// CSSフォルダパスを取得する
        /// </summary>
        /// <param name="path">編集アプリケーション内のプロジェクトフォルダパス</param>
        /// <returns>ベースフォルダ</returns>
        public static string GetStylesPath(string path)
        {
            return Path.Combine(path, @"OEBPS\styles");
        }

        /// <summary>
        /// データフォルダパスを取得する
        /// </summary>
        /// <param name="path">編集アプリケーション内のプロジェクトフォルダパス</param>
        /// <returns>ベースフォルダ</returns>
        public static string GetTextPath(string path)
        {
            return Path.Combine(path, @"OEBPS\text");
        }

        /// <summary>
        /// マイドキュメントパスを取得する
        /// </summary>
        /// <returns>マイドキュメントパス</returns>
        public static string GetMyDocumentPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }



        /// <summary>
        /// ログを記録する
        /// </summary>
        /// <param name="log">ログの種類</param>
        /// <remarks>
        /// フォーマットは 日時,プロジェクトID,アプリ上での操作,ファイル上での操作,ファイル名,階層
        /// 以下の値を記録する。
        /// * 日時
        /// * プロジェクト名
        /// * アプリ上での操作
        /// * ファイル上での操作
        /// * 階層
        /// * 段落：段落番号
        /// * SMIL：ファイル名
        /// </remarks>
        public static void WriteLog(LogTypes log)
        {
            // Logs with an empty detail column.
            WriteLog(log, string.Empty);
        }

        /// <summary>
        /// ログを記録する
        /// </summary>
        /// <param name="log">ログの種類</param>
        /// <param name="detail">詳細内容</param>
        /// <remarks>
        /// フォーマットは 日時,プロジェクトID,アプリ上での操作,ファイル上での操作,ファイル名,階層
        /// 以下の値を記録する。
        /// * 日時
        /// * プロジェクト名
        /// * アプリ上での操作
        /// * ファイル上での操作
        /// * 階層
        /// * 段落：段落番号
        /// * SMIL：ファイル名
        /// * 詳細
        /// </remarks>
        public static void WriteLog(LogTypes log, string detail)
        {
            // The whole write sits inside a catch-all, so a logging failure never reaches the
            // caller.
            if (IsWriteLog)
            {
                try
                {
                    // The LOG folder goes under the default workspace inside AppDataPath, or under
                    // UserWorkSpace when DefaultWorkSpaceType is false.
                    var path = Path.Combine(Settings.Default.AppDataPath, Resources.ApplicationDataWorkspaceFolderName);
                    if(!Settings.Default.DefaultWorkSpaceType) 
                    {
                        path = Settings.Default.UserWorkSpace;
                    }

                    // ログフォルダへのパスを作る
                    var logPath = Path.Combine(path, "LOG");
                    if (!Directory.Exists(logPath))
                    {
                        Directory.CreateDirectory(logPath);
                    }

                    //ファイル名を決める

                    //ファイル名はlog+日付.csv

                    var logFileName = string.Format("log{0}.csv", DateTime.Now.ToString("yyyyMMdd"));
                    // One CSV per day, named "log" followed by the yyyyMMdd date; later calls on
                    // the same day append to it.
                    var logFullPath = Path.Combine(logPath, logFileName);

                    //ログファイルに書く内容を整える
                    var strDateTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                    // Columns start empty so every line keeps the same column count even when
                    // nothing is selected.
                    var strProjectID = string.Empty;
                    var strSection = string.Empty;
                    var strPhrase = string.Empty;
                    var strFileName = string.Empty;
                    var strTextId = string.Empty;

                    // Each level is read only when the level above has a selection: section needs
                    // a project, phrase needs a section, and the file column needs a phrase with a
                    // non-empty TextID plus a browser control.
                    if (WindowStateManager.MainWindowViewModel.ProjectViewModel.SelectedItem != null)
                    {
                        strProjectID = WindowStateManager.MainWindowViewModel.ProjectViewModel.SelectedItem.ProjectName;

                        if (WindowStateManager.SectionViewModel != null && WindowStateManager.SectionViewModel.SelectedItem != null)
                        {
                            strSection = WindowStateManager.SectionViewModel.SelectedItem.No.ToString();

                            if (WindowStateManager.PhraseViewModel != null && WindowStateManager.PhraseViewModel.SelectedItem != null)
                            {
                                strPhrase = WindowStateManager.PhraseViewModel.SelectedItem.No.ToString();

                                if (WindowStateManager.SentenceEditViewModel != null && WindowStateManager.SentenceEditViewModel.BrowserControl != null)
                                {
                                    strTextId = WindowStateManager.PhraseViewModel.SelectedItem.TextID;

                                    if (!string.IsNullOrEmpty(strTextId))
                                    {
                                        strFileName = WindowStateManager.SentenceEditViewModel.BrowserControl.GetBaseText(strTextId);
                                    }

                                    
                                }
                            }
                        }
                    }

                    // The action text comes from the resource key "LogTypes_" plus the enum member
                    // name.
                    var logAction = Resources.ResourceManager.GetString(typeof(LogTypes).Name + "_" + log);
                    // Column order is date, project, action, section, phrase, file, detail;
                    // section and phrase are numbers and are left unquoted.
                    var writeString = string.Format("\"{0}\",\"{1}\",\"{2}\",{3},{4},\"{5}\",\"{6}\"", strDateTime, strProjectID, logAction, strSection, strPhrase, strFileName, detail);

                    // Opens in append mode and encodes the text as Shift_JIS.
                    using (StreamWriter sw = new StreamWriter(logFullPath, true, Encoding.GetEncoding("Shift_JIS")))
                    {
                        sw.WriteLine(writeString);
                    }
                }
                catch
                {
                    //ログ記録失敗は無視する
                }
            }
        }

        /// <summary>
        /// Exception.ToString includes the type, message and stack trace, which the text overload
        /// writes as one entry.
        /// </summary>
        public static void WriteLog(Exception ex)
        {
            WriteLog(ex.ToString());
        }

        /// <summary>
        /// ログを書き込む
        /// </summary>
        /// <param name="msg">ログテキスト</param>
        public static void WriteLog(string msg)
        {
            // Unlike the CSV log, this route ignores IsWriteLog and has no catch, so I/O errors
            // reach the caller.
            string LogFileName = "log{0}.txt";
            //ログファイルのディレクトリ取得
            var path = GetAppDataPath();

            //フォルダが存在しなかった場合は作る
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            //具体的なファイル名決定
            var strLogFileName = string.Format(LogFileName, DateTime.Now.ToString("yyyyMMdd"));

            var fileName = Path.Combine(path, strLogFileName);
            // Only the first write of a day runs this cleanup, because afterwards today's file
            // exists.
            if (!File.Exists(fileName))
            {
                // 今日以外の物があれば削除する
                var files = new DirectoryInfo(path).GetFiles(string.Format(LogFileName, "*"));
                // Formatting the template with "\d{8}\" yields the regex "log\d{8}\.txt", which
                // keeps only dated logs among the files matched by "log*.txt".
                var regex = new Regex(string.Format(LogFileName, @"\d{8}\"));
                foreach (var file in files)
                {
                    if (regex.IsMatch(file.Name))
                    {
                        file.Delete();
                    }
                }
            }
            // ファイルのオープン
            using (StreamWriter sw = new StreamWriter(fileName, true, Encoding.GetEncoding("Shift_JIS")))
            {
                // Each line starts with the culture-dependent long date and long time, written
                // with no separator between them.
                sw.WriteLine(DateTime.Now.ToLongDateString() + DateTime.Now.ToLongTimeString() + ":" + msg);
            }
        }

        /// <summary>
        /// 連番で新規のファイル名を取得する
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <param name="fileNamePattern">ファイル名のパターン</param>
        /// <param name="maxValue">最大値</param>
        /// <returns>新規のファイル名 nullは上限であることを意味する</returns>
        public static string GetNewFileName(string path, string fileNamePattern, int maxValue)
        {
            // Pads to the digit count of maxValue: with maxValue 999 the format is "000", so i = 7
            // turns pattern "img{0}.png" into "img007.png".
            var nMaxLength = new string('0', maxValue.ToString().Length);

            // Returns the lowest free number starting at 1, or null once every number up to
            // maxValue is taken.
            for (int i = 1; i <= maxValue; i++)
            {
                var fileName = string.Format(fileNamePattern, i.ToString(nMaxLength));

                if (!File.Exists(Path.Combine(path, fileName)))
                {
                    return fileName;
                }
            }

            return null;
        }

        /// <summary>
        /// 画像ファイル名を取得する
        /// </summary>
        /// <param name="path">パス</param>
        /// <param name="fileExtension">拡張子</param>
        /// <param name="checkExtensions">ファイル存在チェックをする拡張子配列</param>
        /// <returns>ファイル名</returns>
        public static string GetNewImageFileName(string path, string fileExtension, string[] checkExtensions)
        {
            var fileName = string.Empty;
            var fullPath = string.Empty;

            // フォルダが存在しない場合はIOエラーとなるため空を返す
            if (!Directory.Exists(path))
            {
                // A missing folder yields an empty string instead of a name.
                return fileName;
            }

            var fileExists = false;

            //現在日時のミリ秒精度のファイル名である
            //ファイル名は対象拡張子が存在しない
            //対象拡張子が存在しない
            //のファイル名とする
            do
            {
                // A millisecond timestamp serves as the base name, and the loop repeats with a
                // fresh timestamp until neither fileExtension nor any of checkExtensions already
                // exists under that base name.
                var dtFileName = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                fileName = string.Format("{0}{1}", dtFileName, fileExtension);
                // Backslashes are turned into forward slashes before the existence check;
                // File.Exists on Windows accepts either separator.
                fullPath = Path.Combine(path, fileName).Replace(@"\", "/");

                fileExists = false;
                if(checkExtensions != null){
                    foreach (var extention in checkExtensions)
                    {
                        var extFilename = string.Format("{0}{1}", dtFileName, extention);
                        if (File.Exists(Path.Combine(path, extFilename).Replace(@"\", "/")))
                        {
                            fileExists = true;
                            break;
                        }
                    }
                }
            } while (File.Exists(fullPath) | fileExists);

            return fileName;
        }


        /// <summary>
        /// バックアップファイルを作る
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>バックアップ名</returns>
        public static string GetNewBackupFileName(this string path)
        {
            // Spins until the tick count changes, so the name never reuses the tick on which the
            // call began; the result is "<ticks>.bak" inside the folder given as path.
            var tiks = DateTime.Now.Ticks;
            var newTiks = DateTime.Now.Ticks;
            while (newTiks == tiks) { newTiks = DateTime.Now.Ticks; }
            var fileName = string.Format(@"{0}.bak", newTiks.ToString());
            return Path.Combine(path, fileName);
        }

        /// <summary>
        /// ファイルサイズを取得する
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <returns>ファイルサイズ(byte)</returns>
        public static long GetFileSize(string path)
        {
            var finfo = new FileInfo(path);
            // FileInfo.Length throws FileNotFoundException when the file does not exist.
            return finfo.Length;
        }

        /// <summary>
        /// ファイルパスを取得する
        /// </summary>
        public class GetFiles
        {
            /// <summary>
            /// 拡張子
            /// </summary>
            public string Extention { get; set; }

            /// <summary>
            /// 元のパス
            /// </summary>
            public string SrcPath { get; set; }

            /// <summary>
            /// 列挙子を返す
            /// </summary>
            /// <returns>列挙子</returns>
            public IEnumerator<string> GetEnumerator()
            {
                // A public GetEnumerator lets foreach walk this class directly; the folder is read
                // only when enumeration starts, and each yielded path is SrcPath joined with a
                // file matching "*." plus Extention.
                var srcInfo = new DirectoryInfo(this.SrcPath);
                foreach (var f in srcInfo.GetFiles("*." + this.Extention))
                {
                    yield return Path.Combine(this.SrcPath, f.Name);
                }
            }
        }

        /// <summary>
        /// ファイルコピー
        /// </summary>
        /// <param name="extention">拡張子</param>
        /// <param name="srcPath">元パス</param>
        /// <param name="destPath">先パス</param>
        public static void CopyFiles(string extention, string srcPath, string destPath)
        {
            var srcInfo = new DirectoryInfo(srcPath);
            // A missing source folder copies nothing; existing files in destPath are overwritten,
            // and destPath itself must already exist.
            if (srcInfo.Exists)
            {
                foreach (var f in srcInfo.GetFiles("*." + extention))
                {
                    System.IO.File.Copy(System.IO.Path.Combine(srcPath, f.Name), System.IO.Path.Combine(destPath, f.Name), true);
                }
            }
        }

        public static void RenameFiles(string[] srcPaths, string[] destPaths)
        {
            // Sources and destinations are paired by index, and a source that does not exist is
            // skipped.
            for (int i = 0; i < srcPaths.Count(); i++)
            {
                if (File.Exists(srcPaths[i]))
                {
                    File.Move(srcPaths[i], destPaths[i]);
                }
            }
        }

        /// <summary>
        /// 一番手前にあるWindowを取得する
        /// </summary>
        /// <returns></returns>
        public static Window GetTopWindow()
        {

            // Starting from the main window, each step looks only at the first owned window and
            // follows it while it is a BaseDialog; for main -> A -> B the result is B.
            Window window = WindowStateManager.MainWindow;
            try
            {

                while (true)
                {
                    if (window.OwnedWindows.Count >= 1 && window.OwnedWindows[0] is BaseDialog)
                    {
                        window = window.OwnedWindows[0];
                    }
                    else
                    {
                        break;
                    }
                }
                return window;
            }
            catch
            {
                // On any exception the deepest window found so far is returned.
                return window;
            }
        }

        /// <summary>
        /// ファイルに含まれる<span id=の数を取得する
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns>カウント</returns>
        public static int GetPhraseCount(this string fileName)
        {
            int nCount = 0;

            using (var parser = new XhtmlParser())
            {
                parser.Parse(fileName);

                // Counts span elements, matched by local name regardless of namespace, whose first
                // attribute is id; a span whose id is not its first attribute is not counted.
                nCount = parser.Document.Descendants()
                                        .Where(xel => xel.Name.LocalName.Equals("span") && 
                                                      xel.FirstAttribute != null &&
                                                      xel.FirstAttribute.Name.LocalName.Equals("id")).Count();

                parser.Close();
            }

            return nCount;
        }


        public static bool Is64bitOs()
        {
            var is64bitOs = false;

            // IntPtr.Size is the pointer size of the running process: 4 in a 32-bit process and 8
            // in a 64-bit one, and any other size leaves the result false.
            if (IntPtr.Size == 4)
            {
                // 32bit環境
                is64bitOs = false;
            }
            else if (IntPtr.Size == 8)
            {
                // 64bit環境
                is64bitOs = true;
            }
            return is64bitOs;
        }



        public static void DeleteDirectory(DirectoryInfo di)
        {
            // Directory.Delete with recursion fails on read-only entries, so the read-only flags
            // are cleared first.
            RemoveReadonlyAttribute(di);
            di.Delete(true);
        }

        public static void RemoveReadonlyAttribute(DirectoryInfo dirInfo)
        {
            //ディレクトリの属性を削除
            if ((dirInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                // Setting Normal also clears any other attributes the entry had.
                dirInfo.Attributes = FileAttributes.Normal;
            }
            //ディレクトリ内のすべてのファイル、ディレクトリの属性を削除
            foreach (FileInfo fi in dirInfo.GetFiles())
            {
                if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    fi.Attributes = FileAttributes.Normal;
                }
            }
            // Recurses so files at every depth lose the read-only flag.
            foreach (DirectoryInfo di in dirInfo.GetDirectories())
            {
                RemoveReadonlyAttribute(di);
            }
        }
    }
}
