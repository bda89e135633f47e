namespace Velvevio.Utility.Content.Operation
{
    /// <summary>
    /// オペレーション情報
    /// </summary>
    public class OperationItem
    {
        #region オペレーションの種類

        /// <summary>
        /// オペレーションの種類
        /// </summary>
        public enum OperationEnum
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
            /// 削除
            /// </summary>
            Delete,

            /// <summary>
            /// 変更
            /// </summary>
            Update,

            /// <summary>
            /// 追加
            /// </summary>
            Add,

            /// <summary>
            /// 移動
            /// </summary>
            Move,
        }

        #endregion // オペレーションの種類

        #region コンストラクタ

        /// <summary>
        /// オペレーション情報を初期化する
        /// </summary>
        public OperationItem()
        {
            // Every subclass starts with Operation None and with ProjectId and PhraseId empty
            // rather than null.
            this.Operation = OperationEnum.None;
            this.ProjectId = string.Empty;
            this.PhraseId = string.Empty;
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// オペレーションの種類
        /// </summary>
        public OperationEnum Operation
        {
            // None is the first enum member, value 0, and marks an item whose kind was never set.
            get;
            set;
        }

        /// <summary>
        /// プロジェクトID
        /// </summary>
        public string ProjectId
        {
            get;
            set;
        }

        /// <summary>
        /// 発声ID
        /// </summary>
        public string PhraseId
        {
            get;
            set;
        }

        #endregion // プロパティ
    }
}
