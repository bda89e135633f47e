/*
 * Sync converter for HTML output. Each Add method first points the VelvevioHtmlAuthoring at the
 * given parent, cast to XElement (null for any other object), then forwards the element to the
 * matching authoring method and returns its result. GetParent and GetCurrent read the position
 * back from the authoring, so the authoring's own state is the only record of where output goes.
 */
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Authoring.Html;
using Velvevio.Utility.Content.Single.Convert.Core;
using System.Xml.Linq;

namespace Velvevio.Utility.Content.Single.Convert.Html
{
    public class HtmlSyncConverter : AbstractSyncConverter
    {
        public HtmlSyncConverter(VelvevioHtmlAuthoring authoring)
        {
            this.authoring = authoring;
        }

        /// <summary>
        /// The navi name and both IDs are ignored; only the parent and the text reach the
        /// authoring.
        /// </summary>
        public override bool AddTextElement(object parent, TextElement text, string naviName, string naviID, string syncID)
        {
            (authoring as VelvevioHtmlAuthoring).SetParent(parent as XElement);
            return authoring.AddTextElement(text);
        }

        public override bool AddImageElement(object parent, ImageElement image)
        {
            (authoring as VelvevioHtmlAuthoring).SetParent(parent as XElement);
            return authoring.AddImageElement(image);
        }

        public override bool AddTableElement(object parent, TableElement table)
        {
            (authoring as VelvevioHtmlAuthoring).SetParent(parent as XElement);
            return authoring.AddTableElement(table);
        }

        public override bool AddFrameElement(object parent, FrameElement frame)
        {
            (authoring as VelvevioHtmlAuthoring).SetParent(parent as XElement);
            return authoring.AddFrameElement(frame);
        }

        public override bool AddBoundaryElement(object parent, BoundaryElement boundary)
        {
            (authoring as VelvevioHtmlAuthoring).SetParent(parent as XElement);
            return authoring.AddBoundaryElement(boundary);
        }

        public override bool AddListElement(object parent, ListElement list)
        {
            (authoring as VelvevioHtmlAuthoring).SetParent(parent as XElement);
            return authoring.AddListElement(list);
        }

        public override bool AddBrElement(object parent, BrElement br)
        {
            (authoring as VelvevioHtmlAuthoring).SetParent(parent as XElement);
            return authoring.AddBrElement(br);
        }

        public override bool AddPElement(object parent, PtagElement p)
        {
            (authoring as VelvevioHtmlAuthoring).SetParent(parent as XElement);
            return authoring.AddPElement(p);
        }

        /// <summary>
        /// The argument is ignored; the parent comes from the authoring's own state.
        /// </summary>
        public override object GetParent(object obj)
        {
            return (authoring as VelvevioHtmlAuthoring).GetParent();
        }

        public override object GetCurrent()
        {
            return (authoring as VelvevioHtmlAuthoring).GetCurrent();
        }
    }
}
