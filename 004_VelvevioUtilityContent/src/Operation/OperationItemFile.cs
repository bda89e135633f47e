/*
 * Undo record for file operations that keeps its data in a string-keyed dictionary, with the
 * operation kind under the key "type". When the record is disposed, Dispose looks at the type and
 * raises the static RemoveImage or RemoveBackupFiles event with the backup paths stored under
 * fixed keys, so subscribers can remove those files. The same happens when a record with a type
 * set is finalized without having been disposed. Both events are static, so one subscriber hears
 * the removals of every record, with the record as sender. The type must be set through
 * OperationType before Dispose runs, and each key can be added only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Velvevio.Utility.Event;

namespace Velvevio.Utility.Content.Operation
{
    /// <summary>
    /// ファイルオペレーション情報
    /// </summary>
    public class OperationItemFile : OperationItem, IDisposable
    {
        #region デリゲート

        /// <summary>
        /// イメージ削除イベント
        /// ブロック削除時にブロックに紐付いたイメージを削除する
        /// </summary>
        public static event EventHandler<SimpleEventArgs<string>> RemoveImage;
        /// <summary>
        /// リスト削除イベント
        /// 削除したオペレーション情報のリストでバックアップデータを削除する
        /// </summary>
        public static event EventHandler<SimpleEventArgs<List<string>>> RemoveBackupFiles;

        #endregion // デリゲート

        #region メンバ変数

        /// <summary>
        /// オペレーション情報
        /// </summary>
        protected Dictionary<string, object> dictionary;

        /// <summary>
        /// この インスタンスによって使用されているすべてのリソースを解放します。
        /// </summary>
        private bool disposed;

        #endregion // メンバ変数

        #region コンストラクタ

        /// <summary>
        /// オペレーション情報を初期化する
        /// </summary>
        public OperationItemFile()
        {
            // The dictionary is created here and never replaced, so the accessors below do no null
            // checks.
            dictionary = new Dictionary<string, object>();
            disposed = false;
        }

        /// <summary>
        /// デストラクタです。
        /// </summary>
        ~OperationItemFile()
        {
            // 終了処理（オペレーション種別が未設定の場合は何もしない）
            if (dictionary != null && dictionary.ContainsKey("type"))
            {
                // The guard matters because Dispose reads OperationType, whose getter throws
                // KeyNotFoundException when "type" was never added. This call runs on the
                // finalizer thread, so event handlers can be called from that thread.
                Dispose();
            }
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// オペレーション情報（データのキー）
        /// </summary>
        public string OperationType
        {
            // Throws KeyNotFoundException before a type is set, and InvalidCastException if
            // SetData stored a non-string under "type".
            get { return (string)dictionary["type"]; }
            // Uses Add, so a second assignment throws ArgumentException; the type is fixed once
            // set, and SetData("type", ...) competes for the same key.
            set { dictionary.Add("type", value); }
        }

        #endregion // プロパティ

        #region オペレーション情報設定

        /// <summary>
        /// オペレーション情報（データの取得）
        /// </summary>
        /// <param name="key">データのキー</param>
        /// <returns>データ（対応するデータがない場合はnull）</returns>
        public object GetData(string key)
        {
            // Example: GetData("x") returns null both when "x" is absent and when null was stored
            // under it.
            if (dictionary.ContainsKey(key))
            {
                return dictionary[key];
            }
            return null;
        }

        /// <summary>
        /// オペレーション情報（データを追加する）
        /// </summary>
        /// <param name="key">データのキー</param>
        /// <param name="data">データ</param>
        public void SetData(string key, object data)
        {
            // Add rejects a duplicate key with ArgumentException and a null key with
            // ArgumentNullException; UpdateData is the way to replace a stored value.
            dictionary.Add(key, data);
        }

        /// <summary>
        /// オペレーション情報（データを変更する）
        /// </summary>
        /// <param name="key">データのキー</param>
        /// <param name="data">データ</param>
        public void UpdateData(string key, object data)
        {
            // A key that was never added is ignored without error, so UpdateData cannot create an
            // entry.
            if (dictionary.ContainsKey(key))
            {
                dictionary[key] = data;
            }
        }

        /// <summary>
        /// オペレーション情報（データのキーのI/Fリストの取得）
        /// </summary>
        /// <returns>データのキーのI/Fリスト</returns>
        public Dictionary<string, object>.KeyCollection GetKeyCollection()
        {
            // Returns the dictionary's live key view, which reflects later SetData calls; adding
            // keys while enumerating it throws InvalidOperationException.
            return dictionary.Keys;
        }

        #endregion // オペレーション情報設定

        #region バックアップファイルの削除

        /// <summary>
        /// このインスタンスのリソースの解放、または初期化し直す場合に呼ぶ処理
        /// </summary>
        public void Dispose()
        {
            // Locking on the instance keeps concurrent Dispose calls from running the removal
            // steps twice.
            lock (this)
            {
                // Each check below is a separate if, so a type runs only the blocks that name it;
                // InsertSection and RemoveSection match two blocks and can raise RemoveBackupFiles
                // several times for one record.
                if (!disposed)
                {
                    // ブロック削除時にブロックに紐付いたイメージを削除する
                    if (OperationType.Equals("imageInserted") || OperationType.Equals("imageUpdate") || OperationType.Equals("imageRemoved"))
                    {
                        // When a RemoveImage subscriber exists, image operations need
                        // "backupImagePath" stored as a string, because the direct index and cast
                        // throw otherwise.
                        if (RemoveImage != null)
                        {
                            SimpleEventArgs<string> args = new SimpleEventArgs<string>((string)dictionary["backupImagePath"]);
                            RemoveImage(this, args);
                        }
                    }

                    // boxの削除
                    if (OperationType.Equals("InsertSection") || OperationType.Equals("RemoveSection"))
                    {
                        if (RemoveBackupFiles != null && dictionary.ContainsKey("backupTextPaths"))
                        {
                            // "backupTextPaths" must hold a List<string>; the direct cast throws
                            // InvalidCastException for any other type.
                            RemoveBackupFiles(this, new SimpleEventArgs<List<string>>((List<string>)dictionary["backupTextPaths"]));
                        }
                    }

                    // boxの削除
                    // boxに紐付いたdiv.ncxの削除
                    if (OperationType.Equals("InsertSection") || OperationType.Equals("RemoveSection"))
                    {
                        if (RemoveBackupFiles != null)
                        {
                            // boxの削除
                            if (dictionary.ContainsKey("backupImagePaths"))
                            {
                                // For section operations this key holds one list of paths per
                                // image, and one event is raised per inner list; a value of
                                // another shape makes as return null, and the step is skipped.
                                List<List<string>> images = dictionary["backupImagePaths"] as List<List<string>>;
                                if (images != null)
                                {
                                    foreach (List<string> image in images)
                                    {
                                        RemoveBackupFiles(this, new SimpleEventArgs<List<string>>(image));
                                    }
                                }
                            }

                            // div.ncxの削除
                            // boxのimageUpdateのopearation
                            if (dictionary.ContainsKey("imageUpdate"))
                            {
                                // "imageUpdate" must hold a string[][] whose inner arrays each
                                // have at least two entries, and only entry [1] of each is
                                // collected. Example: {{"a","a.bak"},{"b","b.bak"}} yields one
                                // event with "a.bak" and "b.bak".
                                string[] backupList = Array.ConvertAll<string[], string>
                                        (
                                            dictionary["imageUpdate"] as string[][], 
                                            delegate(string[] value) 
                                            { 
                                                return value[1]; 
                                            }
                                        );
                                RemoveBackupFiles(this, new SimpleEventArgs<List<string>>(new List<string>(backupList)));
                            }
                        }
                    }

                    // テーブル・枠の削除
                    if (OperationType.Equals("tableRemoved") && RemoveBackupFiles != null && dictionary.ContainsKey("backupImagePaths"))
                    {
                        // For table and box removals the same key holds a flat List<string>, sent
                        // as a single event; a list of lists here makes as return null, and
                        // nothing is raised.
                        List<string> images = dictionary["backupImagePaths"] as List<string>;
                        if (images != null)
                        {
                            RemoveBackupFiles(this, new SimpleEventArgs<List<string>>(images));
                        }
                    }

                    // テーブル（行削除）
                    if (OperationType.Equals("tableRemovedRow") && RemoveBackupFiles != null && dictionary.ContainsKey("backupImagePaths"))
                    {
                        List<string> images = dictionary["backupImagePaths"] as List<string>;
                        if (images != null)
                        {
                            RemoveBackupFiles(this, new SimpleEventArgs<List<string>>(images));
                        }
                    }

                    // テーブル（列削除）
                    if (OperationType.Equals("tableRemovedCol") && RemoveBackupFiles != null && dictionary.ContainsKey("backupImagePaths"))
                    {
                        List<string> images = dictionary["backupImagePaths"] as List<string>;
                        if (images != null)
                        {
                            RemoveBackupFiles(this, new SimpleEventArgs<List<string>>(images));
                        }
                    }

                    // テーブル・枠の削除
                    if (OperationType.Equals("boxRemoved") && RemoveBackupFiles != null && dictionary.ContainsKey("backupImagePaths"))
                    {
                        List<string> images = dictionary["backupImagePaths"] as List<string>;
                        if (images != null)
                        {
                            RemoveBackupFiles(this, new SimpleEventArgs<List<string>>(images));
                        }
                    }

                    // テキストの削除
                    if (OperationType.Equals("SeparateSection") || OperationType.Equals("JoinSection"))
                    {
                        // Only "sectionTextPaths" is checked, yet "sectionTextBackPaths" is read
                        // as well, so both must be present as List<string> when this type is
                        // disposed.
                        if (RemoveBackupFiles != null && dictionary.ContainsKey("sectionTextPaths"))
                        {
                            List<string> backupFilePathList = new List<string>();
                            foreach (string backupFilePath in (List<string>)dictionary["sectionTextPaths"])
                            {
                                // Contains is an ordinal, case-sensitive substring test:
                                // "s1.bak.xhtml" and "dir.bak/s1.xhtml" pass, while "s1.BAK" does
                                // not.
                                if (backupFilePath.Contains(".bak"))
                                {
                                    backupFilePathList.Add(backupFilePath);
                                }
                            }
                            foreach (string backupFilePath in (List<string>)dictionary["sectionTextBackPaths"])
                            {
                                if (backupFilePath.Contains(".bak"))
                                {
                                    backupFilePathList.Add(backupFilePath);
                                }
                            }
                            // The event is raised even when no path passed the filter, in which
                            // case handlers receive an empty list.
                            RemoveBackupFiles(this, new SimpleEventArgs<List<string>>(backupFilePathList));
                        }
                    }

                    // テキストの削除
                    if (OperationType.Equals("allRubySet") && RemoveBackupFiles != null && dictionary.ContainsKey("sectionTextPaths"))
                    {
                        // Same filtering and key rules as the section split and join block above,
                        // applied to the allRubySet operation.
                        List<string> backupFilePathList = new List<string>();
                        foreach (string backupFilePath in (List<string>)dictionary["sectionTextPaths"])
                        {
                            if (backupFilePath.Contains(".bak"))
                            {
                                backupFilePathList.Add(backupFilePath);
                            }
                        }
                        foreach (string backupFilePath in (List<string>)dictionary["sectionTextBackPaths"])
                        {
                            if (backupFilePath.Contains(".bak"))
                            {
                                backupFilePathList.Add(backupFilePath);
                            }
                        }
                        RemoveBackupFiles(this, new SimpleEventArgs<List<string>>(backupFilePathList));
                    }
                }
                // リソース解放・初期化が終了したことを示すフラグをオンにする
                disposed = true;

                // ファイナライザを呼ばせる必要がないことをGCに通知する
                System.GC.SuppressFinalize(this);
            }
        }

        #endregion // バックアップファイルの削除
    }
}
