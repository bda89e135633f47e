using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// 本アプリでコピーしたHTML（タグ付き）を貼り付け用のHTMLに変換するユーティリティクラス
    /// </summary>
    public class ConvertTag2Html
    {
        /// <summary>
        /// 画像の代替テキストの要素に付くID。フレーズではないので採番しない
        /// </summary>
        protected const string AltID = "altid";

        /// <summary>
        /// コピーしたHTMLのフレーズIDを新しいIDに付け替えます。
        /// </summary>
        /// <param name="html">コピーしたHTML（XHTMLの断片）</param>
        /// <param name="textFormat">IDの書式（{0}に採番値）</param>
        /// <param name="maxid">使用済みIDの最大値</param>
        /// <param name="replaceIdList">採番したIDのリスト（文書順）</param>
        /// <param name="skippableIdList">文字を持たないためフレーズとして貼り付けない、コピー元のIDのリスト</param>
        /// <returns>bodyタグを含むHTML文字列</returns>
        public string Convert(string html, string textFormat, long maxid, List<string> replaceIdList, List<string> skippableIdList)
        {
            XElement bodyElement = XElement.Parse("<body>" + html + "</body>", LoadOptions.PreserveWhitespace);

            // Elements are grouped by ID in document order, so an ID met again (a phrase split
            // over two elements) gets the same new ID.
            var idGroups = bodyElement.Descendants()
                .Where(el => el.Attribute("id") != null && el.Attribute("id").Value.Length != 0
                    && !el.Attribute("id").Value.Equals(AltID, StringComparison.OrdinalIgnoreCase))
                .ToList()
                .GroupBy(el => el.Attribute("id").Value);
            foreach (var idGroup in idGroups)
            {
                if (idGroup.All(el => string.IsNullOrWhiteSpace(el.Value)))
                {
                    // 文字のない要素はフレーズにしない
                    skippableIdList.Add(idGroup.Key);
                    foreach (XElement element in idGroup)
                    {
                        element.Attribute("id").Remove();
                    }
                }
                else
                {
                    string newId = string.Format(textFormat, ++maxid);
                    replaceIdList.Add(newId);
                    foreach (XElement element in idGroup)
                    {
                        element.SetAttributeValue("id", newId);
                    }
                }
            }

            return "<html>" + bodyElement.ToString(SaveOptions.DisableFormatting) + "</html>";
        }
    }
}
