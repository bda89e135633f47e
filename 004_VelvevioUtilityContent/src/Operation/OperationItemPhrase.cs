/*
 * Undo and redo record for a phrase. Each attribute is kept as a pair: the plain property holds
 * the value before the change and the Redo property the value after. The pairs cover the note,
 * voice name, mark, text path, text ID and text kind. A second group describes a phrase move:
 * direction, step count, the phrase IDs moved, the related phrase records, and whether skippable
 * blocks move along. Only the two lists are created by the constructor; the strings start null,
 * the flags false and the numbers 0.
 */
using System.Collections.Generic;

namespace Velvevio.Utility.Content.Operation
{
    /// <summary>
    /// 発声オペレーション情報
    /// </summary>
    public class OperationItemPhrase : OperationItem
    {
        #region コンストラクタ

        /// <summary>
        /// オペレーション情報を初期化する
        /// </summary>
        public OperationItemPhrase()
        {
            // Created empty so that moved IDs can be added at once; assigning null through the
            // setter removes that guarantee.
            this.PhraseIdList = new List<string>();
            // Holds nested OperationItemPhrase records for the additional data; each nested record
            // starts with empty lists of its own.
            this.PhraseList = new List<OperationItemPhrase>();
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// 注釈（変更前）
        /// </summary>
        public string Comment
        {
            get;
            set;
        }

        /// <summary>
        /// 注釈（変更前）
        /// </summary>
        public string RedoComment
        {
            get;
            set;
        }

        /// <summary>
        /// SapiVoice属性（変更前）
        /// </summary>
        public string SapiVoice
        {
            get;
            set;
        }

        /// <summary>
        /// SapiVoice属性（変更前）
        /// </summary>
        public string RedoSapiVoice
        {
            get;
            set;
        }

        /// <summary>
        /// マーク属性（変更前）
        /// </summary>
        public bool Mark
        {
            get;
            set;
        }

        /// <summary>
        /// マーク属性（変更前）
        /// </summary>
        public bool RedoMark
        {
            get;
            set;
        }

        /// <summary>
        /// テキストパス（変更前）
        /// </summary>
        public string TextPath
        {
            get;
            set;
        }

        /// <summary>
        /// テキストパス（変更前）
        /// </summary>
        public string RedoTextPath
        {
            get;
            set;
        }

        /// <summary>
        /// テキストID（変更前）
        /// </summary>
        public string TextId
        {
            get;
            set;
        }

        /// <summary>
        /// テキストID（変更前）
        /// </summary>
        public string RedoTextId
        {
            get;
            set;
        }

        /// <summary>
        /// TEXT種別
        /// </summary>
        public short TtsType
        {
            get;
            set;
        }

        /// <summary>
        /// TEXT種別
        /// </summary>
        public short RedoTtsType
        {
            get;
            set;
        }

        #endregion // プロパティ

        #region 発声移動用のプロパティ

        /// <summary>
        /// 移動方向（true:順方向へ移動、false:逆方向へ移動）
        /// </summary>
        public bool PhraseMoveDirection
        {
            get;
            set;
        }

        /// <summary>
        /// 移動回数（移動ステップ数）
        /// </summary>
        public int MoveCount
        {
            // The count is a number of steps read together with PhraseMoveDirection; nothing here
            // limits it to positive values.
            get;
            set;
        }

        /// <summary>
        /// 発声IDリスト
        /// 発声移動のために、IsListがfalse時は移動対象となった発声ID、IsListがtrue時は移動対象となった発声IDリストを保持
        /// </summary>
        public List<string> PhraseIdList
        {
            get;
            set;
        }

        /// <summary>
        /// 発声リスト
        /// 発声が持つAddition情報を保持
        /// </summary>
        public List<OperationItemPhrase> PhraseList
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

        #endregion // 発声移動用のプロパティ
    }
}
