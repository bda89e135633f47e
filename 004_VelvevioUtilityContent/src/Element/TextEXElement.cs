/*
 * Text element with an extra Value and Offset. The empty constructor leaves TextElement's defaults
 * in place, so Type is still Text and Value starts null.
 */
using System;

namespace Velvevio.Utility.Content.Element
{
    public class TextEXElement : TextElement
    {
        public TextEXElement()
        {
        }

        public String Value { get; set; }

        // 編集情報として用いる
        public Int32 Offset { get; set; }

        public override string ToString()
        {
            return String.Format("{0} Value:{1}", base.ToString(), Value);
        }

    }
}
