/*
 * Text element holding a phrase's reference data and speech settings. The constructor gives every
 * string an empty value rather than null, sets the numbers to 0 and the flags to false, and sets
 * both Type and TextType to Text.
 */
using System;
using System.Collections.Generic;

namespace Velvevio.Utility.Content.Element
{
    public class TextElement : BaseElement
    {
        public TextElement()
        {
            Type      = ElementType.Text;
            TextType  = ElementType.Text;
            Url       = String.Empty;
            TextID    = String.Empty;
            Comment   = String.Empty;
            Mark      = false;
            TtsType   = 0;
            SapiVoice = String.Empty;
            SkipName  = String.Empty;
            Voice     = String.Empty;
            VoiceLength = 0;
            VoiceOffset = 0;
            // Each instance gets its own empty list here. A Clone, however, shares the list with
            // its source, so adding an item through either one changes both.
            VoiceSynthesisList = new List<string>();
            SyncType = 0;

            HtmlFileName = String.Empty;

            IsLastTextInSection = false;

        }

        public String Url { get; set; }

        public String TextID { get; set; }

        public String Comment { get; set; }

        public Boolean Mark { get; set; }

        public Int16 TtsType { get; set; }

        public String SapiVoice { get; set; }

        public ElementType TextType { get; set; }          //スキップ定義の発話内容有無判定用

        public String SkipName { get; set; }    //スキップ定義属性値（発話内容有無判定用）

        public String Voice { get; set; }       //音声合成エンジン名（発話内容有無判定用）

        public Int64 VoiceLength { get; set; }  //音声合成データサイズ（発話内容有無判定用）
        public Int64 VoiceOffset { get; set; }  //音声サイン抜粋用

        public List<string> VoiceSynthesisList { get; set; }

        /// <summary>
        ///  0:非同期、 1:同期
        /// </summary>
        public Int16 SyncType { get; set; }

        // 指定位置のタグを検索したHTMLファイル
        public String HtmlFileName { get; set; }

        /// <summary>
        /// セクションの１番最後にレイアウトされているテキストである。
        /// </summary>
        public Boolean IsLastTextInSection { get; set; }

        /// <summary>
        /// Shows only Url, TextID, Comment and Mark after the base fields, leaving the voice, skip
        /// and sync values out of the text.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0} Url:[{1}] TextID:[{2}] Comment:[{3}] Mark:[{4}]", base.ToString(), Url, TextID, Comment, Mark);
        }
    }
}
