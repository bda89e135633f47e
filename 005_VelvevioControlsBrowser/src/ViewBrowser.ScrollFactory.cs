/*
 * Brings a document element into view in the embedded browser, using a scroll strategy chosen by
 * writing mode and scroll position. ScrollFactory registers one scroll object for each supported
 * writing-mode and position pair, and all of them share the owning ViewBrowser. Each Scroll method
 * asks that browser to compile a JavaScript function through new Function, gets it back as a
 * JSObject, calls it with element IDs and then disposes it. ScrollFixH scrolls the page
 * vertically, while ScrollCenterV scrolls it sideways.
 */
namespace Velvevio.Controls.Browser
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Windows;

    public partial class ViewBrowser : VelvevioWebControl
    {
        protected partial class ScrollCenterV : AbstructScrollV
        {
            public override void Scroll(string element)
            {
                // The script starts at the element with the given ID and climbs to the nearest
                // element node. It then scrolls horizontally by rect.right - innerWidth/2 -
                // rect.width/2, which centers the element. For example, with right 900, width 100
                // and innerWidth 1000, it scrolls by 350, so the element's center moves from 850
                // to 500. If the ID is not found, nothing moves.
                dynamic obj = (Awesomium.Core.JSObject)outer.ExecuteJavascriptWithResult("new Function('elementID','var currentElement = document.getElementById(elementID);while( currentElement != null ){if(currentElement.nodeType == Node.ELEMENT_NODE){var rect = currentElement.getBoundingClientRect();var screenWidth =  window.innerWidth;window.scrollBy(rect.right - screenWidth/2 - rect.width/2, 0);return;}currentElement = currentElement.parentNode;}')");
                // The using block releases the JavaScript handle after the call. A null result is
                // allowed here, and the null check below skips the call.
                using (obj)
                {
                    if (obj != null)
                    {
                        obj(element);
                    }
                }
            }

            /// <summary>
            /// In this mode a range is centered on its start element alone, and endID is ignored.
            /// </summary>
            public override void Scroll(string startID, string endID)
            {
                Scroll(startID);
            }
        }

        /// <summary>
        /// Builds a fixed set of scroll strategies in its constructor. Callers are expected to pick
        /// an entry by its WritingMode and Position strings.
        /// </summary>
        protected class ScrollFactory : AbstractFactory<AbstructScroll>
        {
            /// <summary>
            /// The browser that every registered strategy runs its scripts against.
            /// </summary>
            protected ViewBrowser outer;

            public ScrollFactory(ViewBrowser outer)
            {
                this.outer = outer;
                // There are eight horizontal entries, covering four positions for each of ltr and
                // rtl, and four vertical entries with one per position. WritingMode and Position
                // are stored as enum names.
                collection.Add(new ScrollTopH(this.outer) { WritingMode = WriteingModeEnum.Horizontal_ltr.ToString(), Position = ScrollPositionEnum.TopRight.ToString() });
                collection.Add(new ScrollTopH(this.outer) { WritingMode = WriteingModeEnum.Horizontal_rtl.ToString(), Position = ScrollPositionEnum.TopRight.ToString() });
                collection.Add(new ScrollCenterH(this.outer) { WritingMode = WriteingModeEnum.Horizontal_ltr.ToString(), Position = ScrollPositionEnum.Center.ToString() });
                collection.Add(new ScrollCenterH(this.outer) { WritingMode = WriteingModeEnum.Horizontal_rtl.ToString(), Position = ScrollPositionEnum.Center.ToString() });
                collection.Add(new ScrollBottomH(this.outer) { WritingMode = WriteingModeEnum.Horizontal_ltr.ToString(), Position = ScrollPositionEnum.BottomLeft.ToString() });
                collection.Add(new ScrollBottomH(this.outer) { WritingMode = WriteingModeEnum.Horizontal_rtl.ToString(), Position = ScrollPositionEnum.BottomLeft.ToString() });
                collection.Add(new ScrollFixH(this.outer) { WritingMode = WriteingModeEnum.Horizontal_ltr.ToString(), Position = ScrollPositionEnum.WindowFix.ToString() });
                collection.Add(new ScrollFixH(this.outer) { WritingMode = WriteingModeEnum.Horizontal_rtl.ToString(), Position = ScrollPositionEnum.WindowFix.ToString() });

                collection.Add(new ScrollTopV(this.outer) { WritingMode = WriteingModeEnum.Vertical.ToString(), Position = ScrollPositionEnum.TopRight.ToString() });
                collection.Add(new ScrollCenterV(this.outer) { WritingMode = WriteingModeEnum.Vertical.ToString(), Position = ScrollPositionEnum.Center.ToString() });
                collection.Add(new ScrollBottomV(this.outer) { WritingMode = WriteingModeEnum.Vertical.ToString(), Position = ScrollPositionEnum.BottomLeft.ToString() });
                collection.Add(new ScrollFixV(this.outer) { WritingMode = WriteingModeEnum.Vertical.ToString(), Position = ScrollPositionEnum.WindowFix.ToString() });
            }

            /// <summary>
            /// Supplies a List as the backing store that the constructor fills.
            /// </summary>
            protected override ICollection<AbstructScroll> CollectionFactory()
            {
                return new List<AbstructScroll>();
            }

            protected override IFactoryItem ItemFactory(params string[] param)
            {
                return null;
            }
        }

        protected class ScrollFixH : AbstructScrollH
        {
            public ScrollFixH(ViewBrowser outer) : base(outer) { }
            public override void Scroll(string element)
            {
                // The default ruby font size arrives as a percentage string. The percent sign is
                // stripped so the script gets a bare number to use as rubySizeRate.
                var fontsize = FontSizeAttribute.GetFontSize(RubyFontSizeEnum.Default);
                fontsize = fontsize.Replace("%", string.Empty);

                // The script takes the element's top as the sum of offsetTop values up the
                // offsetParent chain, stopping at body, and compares that span with the visible
                // window. Inside a table cell it aligns the cell: its bottom if the element is
                // above the view, its top if the element is below. Otherwise an element above the
                // view is bottom-aligned, and one below the view is scrolled to eleTop minus
                // fontSize*rate/100. For example, top 1200 with a 20px font and rate 50 gives
                // 1190. A fully visible element is left in place.
                dynamic obj = (Awesomium.Core.JSObject)outer.ExecuteJavascriptWithResult("new Function('elementId','rubySizeRate','var currentElement = document.getElementById(elementId);if( currentElement != null ){var eleTop = getElementTop(currentElement);var bodyTop = document.body.scrollTop;var eleBtm = eleTop + currentElement.offsetHeight;var bodyBtm = bodyTop + window.innerHeight;var cell = getCurrentCell(currentElement);if(cell != null){if (eleTop < bodyTop){cell.scrollIntoView(false);}if (eleBtm > bodyBtm){cell.scrollIntoView(true);}}else{var eleStyleFont = getIdStyle(elementId, \"font-size\");var eleFontsize = parseFloat(eleStyleFont, 10);var eleRubySizeRate = parseFloat(rubySizeRate, 10);if (eleTop < bodyTop){currentElement.scrollIntoView(false);}if (eleBtm > bodyBtm){window.scroll(0, eleTop - (eleFontsize * (eleRubySizeRate / 100)));}}}function getElementTop(element){if(element.offsetParent != null && element.offsetParent.tagName.toLowerCase() != \"body\"){return element.offsetTop + getElementTop(element.offsetParent);}return element.offsetTop;}function getCurrentCell(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"td\"){return node;}}node = node.parentNode;} while(node != null);return null;}function getIdStyle(selector, propety){var element = document.getElementById(selector);if(element == null){return null;}else{var style = document.defaultView.getComputedStyle(element, \"\");return style.getPropertyValue(propety);}}')");
                using (obj)
                {
                    if (obj != null)
                    {
                        obj(element, fontsize);
                    }
                }
            }

            public override void Scroll(string startID, string endID)
            {
                var fontsize = FontSizeAttribute.GetFontSize(RubyFontSizeEnum.Default);
                fontsize = fontsize.Replace("%", string.Empty);

                // Works like the single-ID version, but the span runs from the start element's top
                // to the end element's bottom. If the span starts above the view and fits in
                // innerHeight, the end element is bottom-aligned. If it does not fit, the view
                // scrolls to the start element minus the ruby margin. A span whose end lies below
                // the view also scrolls to the start element minus that margin.
                dynamic obj = (Awesomium.Core.JSObject)outer.ExecuteJavascriptWithResult("new Function('startID','endID','rubySizeRate','var startElement = document.getElementById(startID);var endElement = document.getElementById(endID);if(startElement != null && endElement != null){var eleTop = getElementTop(startElement);var bodyTop = document.body.scrollTop;var eleBtm = getElementTop(endElement) + endElement.offsetHeight;var bodyBtm = bodyTop + window.innerHeight;var cell = getCurrentCell(startElement);if(cell != null){if (eleTop < bodyTop){cell.scrollIntoView(false);}if (eleBtm > bodyBtm){cell.scrollIntoView(true);}}else{var eleStyleFont = getIdStyle(startID, \"font-size\");var eleFontsize = parseFloat(eleStyleFont, 10);var eleRubySizeRate = parseFloat(rubySizeRate, 10);if(eleTop < bodyTop){if(window.innerHeight > (eleBtm - eleTop)){endElement.scrollIntoView(false);}else{window.scroll(0, eleTop - (eleFontsize * (eleRubySizeRate / 100)));}}if (eleBtm > bodyBtm){window.scroll(0, eleTop - (eleFontsize * (eleRubySizeRate / 100)));}}}function getElementTop(element){if(element.offsetParent != null && element.offsetParent.tagName.toLowerCase() != \"body\"){return element.offsetTop + getElementTop(element.offsetParent);}return element.offsetTop;}function getCurrentCell(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"td\"){return node;}}node = node.parentNode;} while(node != null);return null;}function getIdStyle(selector, propety){var element = document.getElementById(selector);if(element == null){return null;}else{var style = document.defaultView.getComputedStyle(element, \"\");return style.getPropertyValue(propety);}}')");
                using (obj)
                {
                    if (obj != null)
                    {
                        obj(startID, endID, fontsize);
                    }
                }
            }
        }

        protected partial class ScrollFixV : AbstructScrollV
        {
            /// <summary>
            /// Only forwards the browser to the base class, which keeps it for running scripts.
            /// </summary>
            public ScrollFixV(ViewBrowser outer) : base(outer) { }
        }
    }
}
