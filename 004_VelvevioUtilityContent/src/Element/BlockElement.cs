/*
 * Holds the data of a block element: an image path and value, an audio file path with begin and
 * end times, and a text file path with a text ID. One constructor fixes the type to Block, and the
 * other takes the type from the caller so that subclasses can pick their own. Both set the same
 * defaults, empty strings and zero times. ToString adds only Url to the base text.
 */
using System;


namespace Velvevio.Utility.Content.Element
{
    /// <summary>
    /// Block要素
    /// </summary>
    public class BlockElement : BaseElement
    {
        #region コンストラクタ

        /// <summary>
        /// 初期化を行うコンストラクタ
        /// </summary>
        public BlockElement()
            : base()
        {
            // Subclasses that call this constructor, such as SectionElement, overwrite Type
            // afterwards in their own constructor body.
            this.Type = ElementType.Block;
            this.Url = string.Empty;
            this.Value = string.Empty;

            this.AudioPath = string.Empty;
            this.AudioBegin = 0;
            this.AudioEnd = 0;

            this.TextPath = string.Empty;
            this.TextID = string.Empty;
        }

        /// <summary>
        /// 要素種別を指定して初期化を行うコンストラクタ
        /// </summary>
        /// <param name="type">要素種別</param>
        public BlockElement(ElementType type)
            : base(type)
        {
            // Type is already set by base(type); the defaults below repeat those of the
            // parameterless constructor, so a new property needs initializing in both places.
            this.Url = string.Empty;
            this.Value = string.Empty;

            this.AudioPath = string.Empty;
            this.AudioBegin = 0;
            this.AudioEnd = 0;

            this.TextPath = string.Empty;
            this.TextID = string.Empty;
        }
        

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// 画像のファイルパス
        /// </summary>
        public string Url
        {
            get;
            set;
        }

        /// <summary>
        /// 画像の値
        /// </summary>
        public string Value
        {
            get;
            set;
        }

        /// <summary>
        /// 音声ファイルのファイルパス
        /// </summary>
        public string AudioPath
        {
            get;
            set;
        }

        /// <summary>
        /// 音声ファイルの開始時間
        /// </summary>
        public long AudioBegin
        {
            get;
            set;
        }

        /// <summary>
        /// 音声ファイルの終了時間
        /// </summary>
        public long AudioEnd
        {
            get;
            set;
        }

        /// <summary>
        /// テキストファイルのファイルパス
        /// </summary>
        public string TextPath
        {
            get;
            set;
        }

        /// <summary>
        /// テキストのID
        /// </summary>
        public string TextID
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
            // For Url "img/p1.png" the result is the base text followed by " Url:img/p1.png"; the
            // audio and text fields are not shown.
            return string.Format("{0} Url:{1}", base.ToString(), Url);
        }

        #endregion // 公開メソッド
    }
}
