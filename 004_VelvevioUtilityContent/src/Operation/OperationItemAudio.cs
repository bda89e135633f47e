using System.Collections.Generic;


using System.Windows.Forms;

namespace Velvevio.Utility.Content.Operation
{
    /// <summary>
    /// 音声オペレーション情報
    /// </summary>
    public class OperationItemAudio : OperationItem
    {
        #region コンストラクタ

        /// <summary>
        /// オペレーション情報を初期化する
        /// </summary>
        public OperationItemAudio()
        {
            // The list is created here so callers can add entries at once. The setter can still
            // replace it. SyncType and RedoSyncType use the same short type and label as
            // AudioElement.SyncType, whose constants are NoSync = 0 and Sync = 1.
            List = new List<AudioList>();
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// オペレーションが行われたリスト
        /// </summary>
        public List<AudioList> List { get; set; }

        #endregion // プロパティ

        #region 内部クラス

        /// <summary>
        /// 音声リスト
        /// </summary>
        public class AudioList
        {
            /// <summary>
            /// ファイルパス
            /// </summary>
            public string AudioPath { get; set; }
            /// <summary>
            /// ファイルパス
            /// </summary>
            public string RedoAudioPath { get; set; }

            /// <summary>
            /// 音声ID
            /// </summary>
            public string PhraseId { get; set; }

            /// <summary>
            /// 開始時間
            /// </summary>
            public long TimeOffset { get; set; }
            /// <summary>
            /// 開始時間
            /// </summary>
            public long RedoTimeOffset { get; set; }

            /// <summary>
            /// 時間
            /// </summary>
            public long Length { get; set; }
            /// <summary>
            /// 時間
            /// </summary>
            public long RedoLength { get; set; }

            /// <summary>
            /// SMIL同期属性
            /// </summary>
            public short SyncType { get; set; }
            /// <summary>
            /// SMIL同期属性
            /// </summary>
            public short RedoSyncType { get; set; }
        }

        #endregion // 内部クラス
    }
}
