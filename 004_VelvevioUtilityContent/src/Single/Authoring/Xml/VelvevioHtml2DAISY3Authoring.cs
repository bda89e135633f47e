/*
 * Derives directly from the XML authoring base and overrides two of its members. Tables get their
 * Border value as the style. Image size is taken from the semicolon-separated style text kept in
 * the image element's Width, parsed segment by segment into width and height attributes on the
 * output img element.
 */
using Velvevio.Utility.Content.Element;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Velvevio.Utility.Content.Single.Authoring.Xml
{
    public class VelvevioHtml2DAISY3Authoring : VelvevioXmlAuthoring
    {

        #region コンストラクター
        #endregion

        #region サブメソッド

        /// <summary>
        /// 表ツールで作成したテーブルにborderの属性値を付与する
        /// </summary>
        /// <param name="element">表</param>
        /// <returns>罫線の属性値</returns>
        protected override string GetTableStyle(TableElement element)
        {
            return element.Border;
        }

        /// <summary>
        /// 画像にサイズを付与する
        /// </summary>
        /// <param name="element">画像要素</param>
        /// <param name="img">画像</param>
        protected override void SetImageSize(ImageElement element, XElement img)
        {
            //タテ、ヨコ方向のサイズ指定が個別のケース
            if (!string.IsNullOrEmpty(element.Width))
            {
                foreach (string stleData in element.Width.Split(';'))
                {
                    // Each segment is reduced to its digits. A "%" anywhere in the segment is
                    // appended back, so "width:80%" gives "80%" and "height:120px" gives "120".
                    string value = Regex.Replace(stleData, @"\D+", string.Empty);
                    if (stleData.Contains("%"))
                    {
                        value += "%";
                    }
                    // The two keyword checks are independent. A segment with neither keyword, such
                    // as the empty segment after a trailing ';', sets no attribute. A later
                    // segment with the same keyword overwrites the earlier value.
                    if (stleData.Contains("width:"))
                    {
                        img.SetAttributeValue("width", value);
                    }
                    if (stleData.Contains("height:"))
                    {
                        img.SetAttributeValue("height", value);
                    }
                }
            }
        }
        #endregion
    }
}
