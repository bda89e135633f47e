/*
 * Specializes the XHTML 4 authoring class by overriding two members: the table style is the table
 * element's Border value unchanged, and image size is read from the semicolon-separated style text
 * held in the image element's Width and written out as separate width and height attributes.
 */
using Velvevio.Utility.Content.Element;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Velvevio.Utility.Content.Single.Authoring.Xml
{

    public class VelvevioHtml2DAISY2Authoring : VelvevioXhtml4Authoring
    {
        #region コンストラクター
        #endregion

        protected override string GetTableStyle(TableElement element)
        {
            return element.Border;
        }

        protected override void SetImageSize(ImageElement element, XElement img)
        {
            //タテ、ヨコ方向のサイズ指定が個別のケース
            if (!string.IsNullOrEmpty(element.Width))
            {
                foreach (string stleData in element.Width.Split(';'))
                {
                    // Strips every non-digit and then re-adds a percent sign if the segment had
                    // one. For example, "width:50%;height:30px" yields width="50%" and then
                    // height="30".
                    string value = Regex.Replace(stleData, @"\D+", string.Empty);
                    if (stleData.Contains("%"))
                    {
                        value += "%";
                    }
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
    }
}
