using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Velvevio.Utility.Content.Access.Text;
using Velvevio.Utility.Content.Single.Authoring.Html;

namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// TEXT→HTML変換を行うユーティリティクラス
    /// </summary>
    public class ConvertText2Html
    {
        /// <summary>
        /// テキストデータアクセスオブジェクト
        /// </summary>
        protected TextAccess textAccess;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConvertText2Html()
        {
            // テキストデータアクセスのインスタンスを取得する
            this.textAccess = new TextAccess();
        }

        /// <summary>
        /// ルビ文字列タイプを設定します。
        /// </summary>
        public int RubyTextType
        {
            set
            {
                // 設定値が有効な場合
                if (Enum.IsDefined(typeof(RubyExtensions.ImportRubyTextTypeEnum), value) == true)
                {
                    // RubyExtensions holds this setting as static state, so it also applies to
                    // every other converter that uses RubyExtensions. Values not defined in the
                    // enum are ignored and the previous type is kept.
                    RubyExtensions.RubyTextType = (RubyExtensions.ImportRubyTextTypeEnum)value;
                }
            }
        }

        /// <summary>
        /// モノルビ設定を設定します。
        /// </summary>
        public bool IsMonoRuby
        {
            set
            {
                // This is static too, so it changes the ruby output of all later conversions, not
                // only this instance's.
                RubyExtensions.IsMonoRuby = value;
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
            // A null or empty list leaves the current separators in place. Only a non-empty list
            // replaces them all.
            if (sentenceSeparate != null && 0 < sentenceSeparate.Count)
            {
                this.textAccess.ClearSentenceSeparate();

                foreach (string separate in sentenceSeparate)
                {
                    this.textAccess.AddSentenceSeparate(separate);
                }
            }
        }

        /// <summary>
        /// テキストをHTMLに変換します。区切文字で文に分け、文ごとにIDを採番したspanにして、
        /// 行頭の文で段落を分けます。
        /// </summary>
        /// <param name="text">テキスト</param>
        /// <param name="textFormat">IDの書式（{0}に採番値）</param>
        /// <param name="maxid">使用済みIDの最大値</param>
        /// <param name="list">採番したIDのリスト（出力順）</param>
        /// <returns>bodyタグを含むHTML文字列。テキストが空の場合は空文字列</returns>
        public string Convert(string text, string textFormat, long maxid, List<string> list)
        {
            // When Load fails, maxid is not advanced and list is left untouched.
            if (!this.textAccess.Load(text))
            {
                return string.Empty;
            }

            try
            {
                XNamespace nameSpace = RubyExtensions.NameSpace;
                XElement bodyElement = new XElement(nameSpace + "body");
                XElement paraElement = null;
                foreach (TextAccess.TextAccessElement element in this.textAccess.GetElements(string.Empty))
                {
                    // The first sentence of the text and of each line ("section", "paragraph")
                    // starts a new paragraph; the others ("text") follow in the same one.
                    if (paraElement == null || !element.Type.Equals("text"))
                    {
                        paraElement = new XElement(nameSpace + "p");
                        bodyElement.Add(paraElement);
                    }

                    // maxid is pre-incremented, so IDs start one above the used maximum. With
                    // maxid 10 and textFormat "t{0}", the sentences get t11, t12 and so on. The
                    // caller must pass a non-null list.
                    string id = string.Format(textFormat, ++maxid);
                    list.Add(id);
                    paraElement.Add(element.Text.ToRubyElement(new XElement(nameSpace + "span", new XAttribute("id", id))));
                }

                // The namespace declaration is left out, so the caller finds the plain <body> tag.
                string html = new XElement(nameSpace + "html", bodyElement).ToString(SaveOptions.DisableFormatting);
                return html.Replace(" xmlns=\"" + nameSpace.NamespaceName + "\"", string.Empty);
            }
            finally
            {
                // Runs even when the conversion throws, so Close always happens before the next
                // Load.
                this.textAccess.Close(false);
            }
        }

  
    }
}
