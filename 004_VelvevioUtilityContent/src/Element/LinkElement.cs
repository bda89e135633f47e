/*
 * Link element that adds only an Href, null until set.
 */
using System;

namespace Velvevio.Utility.Content.Element
{
    public class LinkElement : BaseElement
    {
        public LinkElement()
        {
            Type = ElementType.Link;
        }
        public String Href { get; set; }
    }
}
