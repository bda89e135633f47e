/*
 * Carries the attributes of one project file: its identity and path, and the recording format as
 * sampling rate and channels. It also holds the last text ID, the IDs of the document title and
 * author, flags for backup and heading sync, the base project ID, a note, access and creation
 * dates, and resume data. The constructor gives every string property an empty value and sets
 * IsBackup to false. The numeric properties, IsSyncHeading and both dates keep their type
 * defaults: zero, false and DateTime.MinValue. Clone returns a member-wise copy, and because each
 * property holds a string, number, bool or DateTime, assigning a property on the copy leaves the
 * original unchanged.
 */
using System;


namespace Velvevio.Utility.Content.Element
{
    /// <summary>
    /// プロジェクト・ファイル要素
    /// </summary>
    public class ProjectElement : ICloneable
    {
        #region コンストラクタ

        /// <summary>
        /// 初期化を行うコンストラクタ
        /// </summary>
        public ProjectElement()
        {
            // Empty strings here mean these values can be compared or concatenated without a null
            // check.
            this.ProjectID = string.Empty;
            this.ProjectName = string.Empty;
            this.ProjectPath = string.Empty;
            this.Comment = string.Empty;
            this.IsBackup = false;

            // デフォルト値
            this.BaseProjectID = string.Empty;
            this.ResumeID = string.Empty;
            this.ResumeLastPhraseID = string.Empty;
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// プロジェクトID属性
        /// </summary>
        public string ProjectID
        {
            get;
            set;
        }

        /// <summary>
        /// プロジェクト名属性
        /// </summary>
        public string ProjectName
        {
            get;
            set;
        }

        /// <summary>
        /// プロジェクトパス属性
        /// </summary>
        public string ProjectPath
        {
            get;
            set;
        }

        /// <summary>
        /// サンプリングレート属性
        /// </summary>
        public int SamplingRate
        {
            // Not set by the constructor, so a new project reports 0 until the rate is assigned;
            // the same holds for Channel, MaxTextID, DocTitleID and DocAuthorID.
            get;
            set;
        }

        /// <summary>
        /// チャンネル属性
        /// </summary>
        public int Channel
        {
            get;
            set;
        }

        /// <summary>
        /// 最終TEXT-ID属性
        /// </summary>
        public long MaxTextID
        {
            get;
            set;
        }

        /// <summary>
        /// DOcumentTitle属性
        /// </summary>
        public long DocTitleID
        {
            get;
            set;
        }

        /// <summary>
        /// DOcumentAuthor属性
        /// </summary>
        public long DocAuthorID
        {
            get;
            set;
        }

        /// <summary>
        /// BACKUP属性
        /// </summary>
        public bool IsBackup
        {
            get;
            set;
        }

        /// <summary>
        /// 編集モード属性
        /// </summary>
        public bool IsSyncHeading
        {
            get;
            set;
        }

        /// <summary>
        /// 原版のプロジェクトID属性
        /// </summary>
        public string BaseProjectID
        {
            get;
            set;
        }

        /// <summary>
        /// 注釈属性
        /// </summary>
        public string Comment
        {
            get;
            set;
        }

        /// <summary>
        /// 最終アクセス属性
        /// </summary>
        public DateTime LastAccessDate
        {
            get;
            set;
        }

        /// <summary>
        /// 作成日属性
        /// </summary>
        public DateTime CreationDate
        {
            get;
            set;
        }

        /// <summary>
        /// レジューム情報設定値属性
        /// </summary>
        public string ResumeID
        {
            get;
            set;
        }

        /// <summary>
        /// レジューム情報前回取得発声属性
        /// </summary>
        public string ResumeLastPhraseID
        {
            get;
            set;
        }

        #endregion // プロパティ

        #region ICloneableメンバ

        /// <summary>
        /// ICloneable.Clone()の実装メソッド
        /// </summary>
        /// <returns>オブジェクトのコピー</returns>
        public object Clone()
        {
            // MemberwiseClone(): 各フィールドの値のコピーを作成する
            return this.MemberwiseClone();
        }

        #endregion
    }
}
