/*
 * Image element whose attributes are held as strings; Width and Height included. The constructor
 * only sets Type, so every string here starts null and IsCaptionUpper starts false.
 */
using System;

namespace Velvevio.Utility.Content.Element
{
    public class ImageElement : BaseElement
    {
        public ImageElement()
        {
            Type = ElementType.Image;
        }

        public String Url { get; set; }

        public String Uri { get; set; }

        public String Align { get; set; }

        public Int32 Level { get; set; }

        public String Width { get; set; }

        public String Height { get; set; }

        public String Alt { get; set; }

        public String AltID { get; set; }

        public String Caption { get; set; }

        public string CaptionID { get; set; }

        // Caption表示位置指定
        public Boolean IsCaptionUpper { get; set; }

    }
}
