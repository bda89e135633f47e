/*
 * Overrides three hooks of the XHTML authoring base: a table's style is its border value, an
 * image's size is its width, and ruby markup has its base text wrapped in rb tags before each rt.
 */
using System;
using System.Text.RegularExpressions;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Authoring.Xhtml
{
    /// <summary>
    /// 変換(デイジー２->HTML形式 用処理)
    /// </summary>
    public class VelvevioHtml2EpubAuthoring : VelvevioXhtmlAuthoring
    {
        /// <summary>
        /// Table要素の罫線を取得
        /// </summary>
        protected override string GetTableStyle(TableElement element)
        {
            return element.Border;
        }

        /// <summary>
        /// 画像の拡大・縮小率を取得
        /// </summary>
        protected override string GetImageSize(ImageElement element)
        {
            return element.Width;
        }

        /// <summary>
        /// ルビタグを変換
        /// </summary>
        /// <remarks>※rb要素は子要素を持っているので対象とならない</remarks>
        protected override string SetRB(string element)
        {
            // The pattern starts at an opening ruby tag or a closing rt tag and takes the text up
            // to the next plain <rt>, without crossing </ruby> or another <rt>; for example,
            // <ruby>漢<rt>かん</rt>字<rt>じ</rt></ruby> becomes
            // <ruby><rb>漢</rb><rt>かん</rt><rb>字</rb><rt>じ</rt></ruby>. Because "." does not match a
            // newline here, base text that spans a line break is left unwrapped.
            return Regex.Replace(element
                , @"(?<begin>\<(ruby[^\>]*|\/rt)\>)(?<base>((?:(?!\<\/ruby\>|\<rt\>).)*))\<rt\>"
                , @"${begin}<rb>${base}</rb><rt>");
        }
    }
}
