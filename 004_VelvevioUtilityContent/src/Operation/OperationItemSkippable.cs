/*
 * Undo and redo record for a skippable block. It holds the block's kind, value and default flag
 * twice: the plain property for the value before the change and the Redo property for the value
 * after. The constructor sets nothing, so the strings start null and both flags false. Operation,
 * ProjectId and PhraseId come from OperationItem, which sets them to None and empty strings.
 */
using System;

namespace Velvevio.Utility.Content.Operation
{
    /// <summary>
    /// スキップオペレーション情報
    /// </summary>
    public class OperationItemSkippable : OperationItem
    {
        #region コンストラクタ

        /// <summary>
        /// オペレーション情報を初期化する
        /// </summary>
        public OperationItemSkippable()
        {
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// スキップの種別（変更前）
        /// </summary>
        public string Type
        {
            get;
            set;
        }

        /// <summary>
        /// スキップの種別（変更前）
        /// </summary>
        public string RedoType
        {
            get;
            set;
        }

        /// <summary>
        /// スキップの値（変更前）
        /// </summary>
        public string Value
        {
            get;
            set;
        }

        /// <summary>
        /// スキップの値（変更前）
        /// </summary>
        public string RedoValue
        {
            get;
            set;
        }

        /// <summary>
        /// デフォルト属性（変更前）
        /// </summary>
        public bool Auto
        {
            get;
            set;
        }

        /// <summary>
        /// デフォルト属性（変更前）
        /// </summary>
        public bool RedoAuto
        {
            get;
            set;
        }

        #endregion // プロパティ
    }
}
