/*
 * Builds XHTML fragments for pasted content: a heading, paragraphs of sentences, or a figure.
 * ToSection and ToSpan give each sentence a span whose id comes from a counter read from
 * WindowStateManager.SentenceEditViewModel.MaxTextID and written back afterwards, so successive
 * calls continue the numbering. Both also set static RubyExtensions options before converting text
 * to ruby markup, and those options stay set for any other code that uses RubyExtensions. ToFigure
 * does not touch the counter.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Velvevio.Utility.Content.Access.Text;
using Velvevio.Renlevan.Authoring.Commons;
using System.Text.RegularExpressions;
using Velvevio.Utility.Content.Single.Authoring.Html;

namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// ＨＴＭＬ出力前のコンテンツ作成クラス
    /// </summary>
    public class HtmlConvert
    {
        #region メンバ変数
        /// <summary>
        /// テキストアクセスユーティリティ
        /// </summary>
        private TextAccess textAccess;

		/// <summary>
		/// xhtmlの名前空間文字列定数
		/// </summary>
		private XNamespace nameSpace = (XNamespace)"http://www.w3.org/1999/xhtml";
		#endregion

		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public HtmlConvert()
		{
			// TextAccess splits text into sentences using the separators set through
			// SetSentenceSeparate.
			this.textAccess = new TextAccess();
		}
		#endregion

		#region IConvert メンバ
        /// <summary>
        /// ルビ文字列タイプを設定します
        /// </summary>
        public int RubyTextType
        {
            set
            {
                // Values not defined in ImportRubyTextTypeEnum are ignored, and the previous
                // static setting stays.
                if (Enum.IsDefined(typeof(RubyExtensions.ImportRubyTextTypeEnum), value) == true)
                {
                    RubyExtensions.RubyTextType = (RubyExtensions.ImportRubyTextTypeEnum)value;
                }
            }
        }

        /// <summary>
        /// 原文字設定を設定します。
        /// </summary>
        public bool IsOriginalRuby
        {
            get { return RubyExtensions.IsOriginalRuby; }
            set { RubyExtensions.IsOriginalRuby = value; }
        }

        /// <summary>
        /// 文の区切文字指定を行います。
        /// </summary>
        /// <param name="sentenceSeparate">文の区切文字</param>
        public void SetSentenceSeparate(List<string> sentenceSeparate)
        {
            // A null or empty list keeps the current separators instead of clearing them.
            if (sentenceSeparate != null && sentenceSeparate.Count > 0)
            {
                this.textAccess.ClearSentenceSeparate();

                foreach (string separate in sentenceSeparate)
                {
                    this.textAccess.AddSentenceSeparate(separate);
                }

            }
        }

        /// <summary>
        /// ＨＴＭＬのセクション要素を作成する
        /// </summary>
        /// <param name="text">元データテキスト</param>
        /// <returns>ＨＴＭＬ用のｈ１要素</returns>
        public List<XElement> ToSection(string text)
        {
            // 採番文字数IDベースはシステム情報より取得
            long maxTextId = WindowStateManager.SentenceEditViewModel.MaxTextID;

            // 戻り値
            List<XElement> divList = new List<XElement>();

            // ｈ１要素
            XElement divElement = new XElement(nameSpace + "h1");
            // The returned list always holds exactly one h1 element.
            divList.Add(divElement);

            // 非互換文字は削除する
            Velvevio.Utility.Content.Access.Text.IncompatibleCode.RemoveCode(ref text);     // 2018.06.07 add
            // テキストは修正後に改行文字は削除する
            text = Regex.Replace(text, @"([\r]|[\n])+",string.Empty);

            // idは採番値から生成
            string id = String.Format("t{0,7:D7}", ++maxTextId);

            // spanタグ作成＋id付与
            XElement spanElement = new XElement(nameSpace + "span", new XAttribute("id", id));
            // 原文字に対するルビ
            RubyExtensions.IsOriginalRuby = true;
            // ルビもspanタグかで作る
            RubyTextType = 3;
            // The whole text becomes one span. Runs of CR and LF were removed without inserting a
            // space, so "ab\r\ncd" becomes "abcd". With MaxTextID at 41, the span id is t0000042.
            divElement.Add(RubyExtensions.ToRubyElement(text, spanElement));

            // Writing the counter back reserves the id used here from later calls.
            WindowStateManager.SentenceEditViewModel.MaxTextID = maxTextId;

            return divList;
        }

        /// <summary>
        /// ＨＴＭＬの文章の要素を作成する
        /// </summary>
        /// <param name="text">元データテキスト</param>
        /// <param name="elemntCount">取り込むページのエリア数</param>
        /// <returns>ＨＴＭＬ用のｐ要素（文ごとのｓｐａｎ要素を持つ）</returns>
        public List<XElement> ToSpan(string text, int elemntCount)
        {
            // 採番文字数IDベースはシステム情報より取得
            long maxTextId = WindowStateManager.SentenceEditViewModel.MaxTextID;

            // 戻り値
            List<XElement> divList = new List<XElement>();

            // 非互換文字は削除する
            Velvevio.Utility.Content.Access.Text.IncompatibleCode.RemoveCode(ref text);

            // 原文字に対するルビ
            RubyExtensions.IsOriginalRuby = true;
            // ルビもspanタグかで作る
            RubyTextType = 3;

            // When Load fails, no paragraphs are produced and the counter is written back
            // unchanged.
            if (this.textAccess.Load(text))
            {
                try
                {
                    XElement paraElement = null;
                    // The first sentence, and each element whose type is not "text", starts a new
                    // p element; "text" elements join the current one.
                    foreach (TextAccess.TextAccessElement element in this.textAccess.GetElements(string.Empty))
                    {
                        string value = element.Text;
                        // 行頭の文でｐ要素を分ける
                        if (paraElement == null || !element.Type.Equals("text"))
                        {
                            paraElement = new XElement(nameSpace + "p");
                            divList.Add(paraElement);

                            // 字下げ変換の設定時は、行頭の空白を字下げのスタイルにする
                            if (Properties.Settings.Default.IsImportConvertIndent && value.Substring(0, 1).Trim().Length == 0)
                            {
                                // With IsImportConvertIndent on, one leading whitespace character
                                // of a paragraph's first sentence becomes a 1em text indent and is
                                // removed from the text.
                                paraElement.SetAttributeValue("style", "text-indent: 1em; ");
                                value = value.Substring(1);
                            }
                        }
                        // A sentence that was only that whitespace is skipped without using an id,
                        // although its p element has already been added.
                        if (value.Length == 0)
                        {
                            continue;
                        }

                        // idは採番値から生成
                        string id = String.Format("t{0,7:D7}", ++maxTextId);

                        // spanタグ作成＋id付与
                        XElement spanElement = new XElement(nameSpace + "span", new XAttribute("id", id));
                        // Ids are zero-padded to seven digits: with MaxTextID at 41, the spans get
                        // t0000042, t0000043 and so on.
                        paraElement.Add(RubyExtensions.ToRubyElement(value, spanElement));
                    }
                }
                finally
                {
                    // Close runs even if conversion throws; in that case the counter is not
                    // written back.
                    this.textAccess.Close(false);
                }
            }

            WindowStateManager.SentenceEditViewModel.MaxTextID = maxTextId;

            return divList;
        }

        /// <summary>
        /// ＨＴＭＬの図の要素を作成する
        /// </summary>
        /// <param name="text">元データテキスト</param>
        /// <returns>ＨＴＭＬ用のｆｉｇｕｒｅ要素</returns>
        public List<XElement> ToFigure(string text)
        {
            // 戻り値
            List<XElement> divList = new List<XElement>();

            // ｆｉｇｕｒｅ要素
            XElement divElement = new XElement(nameSpace + "figure");
            XElement imgElement = new XElement(nameSpace + "img");

            divElement.Add(imgElement);                     // ｆｉｇｕｒｅ要素追加
            divList.Add(divElement);

            // ＠区切りで ファイル名＠高さ＠幅 を指定する
            string[] strlist = text.Split(Convert.ToChar("@"));

			// 貼付け規定値をスタイルを採用する
			divElement.SetAttributeValue("style", "margin-top: 0em; margin-right: 0em; margin-bottom: 0em; margin-left: 0em; ");    // 2019.07.31 Update

			// Only text of the form name@height@width, such as "a.png@120@80", sets src to
			// image/a.png and the style to height: 120px; width: 80px. Any other number of parts
			// leaves the img without attributes, while the figure still gets its margin style.
			if (strlist.Length == 3)
            {
                imgElement.SetAttributeValue("src", "image/" + strlist[0]);
                // スタイルで
                imgElement.SetAttributeValue("style", "height: " + strlist[1] + "px; width: " + strlist[2] + "px;");
            }
            return divList;
        }
        #endregion
    }
}
