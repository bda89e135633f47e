/*
 * Section element extending BlockElement. It adds a heading level, a total elapsed voice time kept
 * as text, a note, a vertical writing flag and a two-column setting.
 */
using System;


namespace Velvevio.Utility.Content.Element
{
    /// <summary>
    /// Section要素
    /// </summary>
    public class SectionElement : BlockElement
    {
        #region コンストラクタ

        /// <summary>
        /// 初期化を行うコンストラクタ
        /// </summary>
        public SectionElement()
            : base()
        {
            // base() has already set the type to Block, so this line replaces it with Section; the
            // URL, audio and text defaults set by the base stay as they are.
            this.Type = ElementType.Section;
            // The level is documented as 1 to 6, but the setter accepts any int, so range checks
            // rest with whoever assigns it.
            this.Level = 1;
            this.VoiceLength = string.Empty;
            this.Comment = string.Empty;
            this.VerticalWrite = false;
            this.Column = string.Empty;
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// セクション要素のlevel属性（level1～level6）
        /// </summary>
        public int Level
        {
            get;
            set;
        }

        /// <summary>
        /// smil headerのtotalElapsedTime
        /// </summary>
        public string VoiceLength
        {
            get;
            set;
        }

        /// <summary>
        /// セクションの注釈
        /// </summary>
        public string Comment
        {
            get;
            set;
        }

        /// <summary>
        /// セクション要素の縦書き属性 true:縦書き false:横書き
        /// </summary>
        public bool VerticalWrite
        {
            get;
            set;
        }

        /// <summary>
        /// セクション要素の横書き二段組属性
        /// </summary>
        public string Column
        {
            get;
            set;
        }

        #endregion // プロパティ
    }
}
