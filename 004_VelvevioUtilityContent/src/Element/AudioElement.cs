/*
 * Describes one audio clip as an element. It holds a relative file path, millisecond positions for
 * the seek point, clip start and clip end, the recorded length, a SMIL sync flag, a mark flag and
 * a note. The constructor fixes the element type to Audio and gives the strings, the mark and the
 * sync type their defaults, while the four millisecond values start at zero. ToString extends the
 * base text with the path and the timings.
 */
using System;


namespace Velvevio.Utility.Content.Element
{
    /// <summary>
    /// オーディオ要素
    /// </summary>
    public class AudioElement : BaseElement
    {
        #region メンバ変数

        /// <summary>
        /// SMIL同期属性（非同期）
        /// </summary>
        public const short NoSync = 0;

        /// <summary>
        /// SMIL同期属性（同期）
        /// </summary>
        public const short Sync = 1;

        #endregion // メンバ変数

        #region コンストラクタ

        /// <summary>
        /// 初期化を行うコンストラクタ
        /// </summary>
        public AudioElement() : base()
        {
            // The base constructor runs first, so this assignment decides the type whatever the
            // base leaves there.
            this.Type = ElementType.Audio;
            this.AudioPath = string.Empty;
            this.Mark = false;
            // New clips start unsynchronized; Sync (1) has to be assigned explicitly, and the
            // setter accepts any short.
            this.SyncType = NoSync;
            this.Comment = string.Empty;
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// ファイルの頭出し位置（ms単位）
        /// </summary>
        public long ElapsedMills
        {
            get;
            set;
        }

        /// <summary>
        /// ファイルの切り出し開始位置（ms単位）
        /// </summary>
        public long MillsBegin
        {
            get;
            set;
        }

        /// <summary>
        /// ファイルの切り出し終了位置（ms単位）
        /// </summary>
        public long MillsEnd
        {
            get;
            set;
        }

        /// <summary>
        /// 録音時間（ms単位）
        /// </summary>
        public long Length
        {
            get;
            set;
        }

        /// <summary>
        /// SMIL同期属性
        /// </summary>
        public short SyncType
        {
            get;
            set;
        }

        /// <summary>
        /// ファイルの相対パス及びファイル名
        /// </summary>
        public string AudioPath
        {
            get;
            set;
        }

        /// <summary>
        /// 注釈
        /// </summary>
        public string Comment
        {
            get;
            set;
        }

        /// <summary>
        /// マーク属性
        /// </summary>
        public bool Mark
        {
            get;
            set;
        }

        #endregion // プロパティ

        #region 公開メソッド

        /// <summary>
        /// 要素の文字列表記
        /// </summary>
        /// <returns>要素の文字列表記</returns>
        public override string ToString()
        {
            // Example: with path "a.wav", ElapsedMills 0, MillsBegin 1000, MillsEnd 2500 and
            // Length 1500, the text is the base text followed by "a.wav ElapsedMills: 0[ms]
            // MillsBegin: 1000[ms] MillsEnd: 2500[ms] Length: 1500[ms]"; SyncType, Mark and
            // Comment are left out.
            return string.Format("{0} {1} ElapsedMills: {2}[ms] MillsBegin: {3}[ms] MillsEnd: {4}[ms] Length: {5}[ms]", base.ToString(), AudioPath, ElapsedMills, MillsBegin, MillsEnd, Length);
        }

        #endregion // 公開メソッド
    }
}
