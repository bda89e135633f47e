using System.Collections.Generic;

namespace Velvevio.Utility.Content.Operation
{
    /// <summary>
    /// セクションオペレーション情報
    /// </summary>
    public class OperationItemSection : OperationItem
    {
        #region セクションの操作種類

        /// <summary>
        /// セクションの操作種類
        /// </summary>
        public enum SectionOperationEnum
        {
            /// <summary>
            /// 初期値
            /// </summary>
            None,

            /// <summary>
            /// 挿入
            /// </summary>
            Insert,

            /// <summary>
            /// 末尾追加
            /// </summary>
            Add,

            /// <summary>
            /// 分割
            /// </summary>
            Divid,

            /// <summary>
            /// 結合
            /// </summary>
            Join,

            /// <summary>
            /// 移動
            /// </summary>
            Move,

            /// <summary>
            /// 設定変更
            /// </summary>
            Setting,

            /// <summary>
            /// 削除
            /// </summary>
            Remove,
        }

        #endregion // セクションの操作種類

        #region セクションの追加・削除操作用情報

        /// <summary>
        /// 追加・削除時のセクション情報
        /// </summary>
        public struct SectionInfo
        {
            /// <summary>
            /// セクションID
            /// </summary>
            public string SectionId
            {
                // SectionInfo is a struct, so reading an entry of SectionInfoList yields a copy.
                // To change an entry, assign a new SectionInfo back by index.
                get;
                set;
            }

            /// <summary>
            /// 最終発声ID
            /// </summary>
            public string LastPhraseId
            {
                get;
                set;
            }
        }

        #endregion // セクションの追加・削除操作用情報

        #region コンストラクタ

        /// <summary>
        /// オペレーション情報を初期化する
        /// </summary>
        public OperationItemSection()
        {
            // The lists start non-null. SectionId, Caption, Comment and their Redo counterparts
            // start null, and Level and RedoLevel start 0.
            this.SectionOperation = SectionOperationEnum.None;

            this.SectionInfoList = new List<SectionInfo>();
            this.SectionIdList = new List<string>();
            this.PhraseIdList = new List<string>();
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// セクションの操作種類
        /// </summary>
        public SectionOperationEnum SectionOperation
        {
            get;
            set;
        }

        /// <summary>
        /// セクション情報リスト
        /// セクションの追加・削除に必要な情報
        /// </summary>
        public List<SectionInfo> SectionInfoList
        {
            get;
            set;
        }

        /// <summary>
        /// セクションID
        /// </summary>
        public string SectionId
        {
            get;
            set;
        }

        /// <summary>
        /// セクション要素のlevel属性（変更前）
        /// </summary>
        public short Level
        {
            // This is short, while SectionElement.Level is int, so a value read from a
            // SectionElement needs a cast. SectionElement documents levels 1 to 6.
            get;
            set;
        }

        /// <summary>
        /// Redo用のセクション要素のlevel属性（変更前）
        /// </summary>
        public short RedoLevel
        {
            get;
            set;
        }

        /// <summary>
        /// テキストの見出し（変更前）
        /// </summary>
        public string Caption
        {
            get;
            set;
        }

        /// <summary>
        /// テキストの見出し（変更前）
        /// </summary>
        public string RedoCaption
        {
            get;
            set;
        }

        /// <summary>
        /// セクションの注釈（変更前）
        /// </summary>
        public string Comment
        {
            get;
            set;
        }

        /// <summary>
        /// Redo用のセクションの注釈（変更前）
        /// </summary>
        public string RedoComment
        {
            get;
            set;
        }

        #endregion // プロパティ

        #region セクション移動用のプロパティ

        /// <summary>
        /// 移動方向（true:順方向へ移動、false:逆方向へ移動）
        /// </summary>
        public bool SectionMoveDirection
        {
            // true moves forward and false moves backward. MoveCount counts the steps.
            get;
            set;
        }

        /// <summary>
        /// 移動回数（移動ステップ数）
        /// </summary>
        public int MoveCount
        {
            get;
            set;
        }

        /// <summary>
        /// セクションIDリスト
        /// セクション移動のために、IsListがfalse時は移動対象となったセクションID、IsListがtrue時は移動対象となったセクションIDリストを保持
        /// </summary>
        public List<string> SectionIdList
        {
            get;
            set;
        }

        /// <summary>
        /// 発声IDリスト
        /// セクション移動のために、IsListがfalse時は移動対象となった発声ID、IsListがtrue時は移動対象となった発声IDリストを保持
        /// </summary>
        public List<string> PhraseIdList
        {
            get;
            set;
        }

        /// <summary>
        /// スキップブロックを伴って移動するかどうか
        /// </summary>
        public bool IsIncludeSkippable
        {
            get;
            set;
        }

        #endregion // セクション移動用のプロパティ

        #region Ncxの縦書き属性

        /// <summary>
        /// テキスト縦書き属性（変更前）
        /// </summary>
        public bool VerticalWrite
        {
            // SectionElement.VerticalWrite uses true for vertical writing and false for
            // horizontal.
            get;
            set;
        }

        /// <summary>
        /// Redo用のテキスト縦書き属性（変更前）
        /// </summary>
        public bool RedoVerticalWrite
        {
            get;
            set;
        }

        #endregion // Ncxの縦書き属性
    }
}
