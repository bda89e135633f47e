/*
 * Undo record for text operations that stores its data in a string-keyed dictionary, with the
 * operation kind under "type". Dispose, called directly or from the finalizer, raises the static
 * RemoveBackupFiles event for the backup text files and image path groups recorded by an
 * InsertSection operation; other types raise nothing. The disposed flag and the lock make the
 * removal steps run at most once per record.
 */
using System;
using System.Collections.Generic;

using Velvevio.Utility.Event;

namespace Velvevio.Utility.Content.Operation
{
    /// <summary>
    /// テキストオペレーション情報
    /// </summary>
    public class OperationItemText : OperationItem, IDisposable
    {
        #region デリゲート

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
        public OperationItemText()
        {
            // Created once and never replaced, so the accessors assume it is present.
            dictionary = new Dictionary<string, object>();
            // Becomes true inside Dispose, which also suppresses the finalizer, so the removal
            // steps are not repeated.
            disposed = false;
        }

        /// <summary>
        /// デストラクタです。
        /// </summary>
        ~OperationItemText()
        {
            // 終了処理
            Dispose();
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// オペレーション情報（データのキー）
        /// </summary>
        public string OperationType
        {
            // Throws KeyNotFoundException until set. Dispose reads the type without this getter, so
            // an item without a type is accepted there.
            get { return (string)dictionary["type"]; }
            // Add makes the type write-once: a second assignment, or a SetData("type", ...) before
            // or after it, throws ArgumentException.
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
            if (dictionary.ContainsKey(key))
            {
                return dictionary[key];
            }
            // Null also comes back when null itself was stored, so a null result does not prove
            // the key is absent.
            return null;
        }

        /// <summary>
        /// オペレーション情報（データを追加する）
        /// </summary>
        /// <param name="key">データのキー</param>
        /// <param name="data">データ</param>
        public void SetData(string key, object data)
        {
            // Duplicate keys throw ArgumentException; existing values are replaced through
            // UpdateData instead.
            dictionary.Add(key, data);
        }

        /// <summary>
        /// オペレーション情報（データを変更する）
        /// </summary>
        /// <param name="key">データのキー</param>
        /// <param name="data">データ</param>
        public void UpdateData(string key, object data)
        {
            // Keys that were never added are skipped without error.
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
            // A live view of the keys that follows later SetData calls.
            return dictionary.Keys;
        }

        #endregion // オペレーション情報設定

        #region バックアップファイルの削除

        /// <summary>
        /// このインスタンスのリソースの解放、または初期化し直す場合に呼ぶ処理
        /// </summary>
        public void Dispose()
        {
            // Serializes Dispose calls on the same record, so the checks below never run twice at
            // once.
            lock (this)
            {
                if (!disposed)
                {
                    // box分割時に作成された複数のbak_boxを削除
                    if ("InsertSection".Equals(GetData("type")) && RemoveBackupFiles != null && dictionary.ContainsKey("backupTextPaths"))
                    {
                        // "backupTextPaths" must hold a List<string>, or the direct cast throws
                        // InvalidCastException.
                        RemoveBackupFiles(this, new SimpleEventArgs<List<string>>((List<string>)dictionary["backupTextPaths"]));
                    }

                    // box分割時に作成されたdiv.ncxを削除
                    if ("InsertSection".Equals(GetData("type")) && RemoveBackupFiles != null && dictionary.ContainsKey("backupImagePath"))
                    {
                        // Here the singular key "backupImagePath" holds a list of path lists, with
                        // one event per inner list, so two inner lists give two events; a value of
                        // any other type makes as return null, and nothing is raised.
                        List<List<string>> images = dictionary["backupImagePath"] as List<List<string>>;
                        if (images != null)
                        {
                            foreach (List<string> image in images)
                            {
                                RemoveBackupFiles(this, new SimpleEventArgs<List<string>>(image));
                            }
                        }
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
