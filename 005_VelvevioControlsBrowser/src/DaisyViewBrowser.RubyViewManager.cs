/*
 * Turns ruby visibility flags into CSS rule changes on the outer browser's cssManager, and
 * attaches mousedown handlers to images through injected script. Setting IsTextuallyRubyVisible
 * calls Update(true) at once. Update reads the inherited isVisible flag: hidden ruby inserts an rt
 * display none rule, while visible ruby deletes it and then adds or removes a background colour on
 * ruby.original rt. The immed argument is passed unchanged to every cssManager call.
 */
using Velvevio.Controls.Properties;
using System.Windows.Controls;
using System.Windows.Forms;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyViewBrowser : ViewBrowser
    {
        protected class RubyViewManager : AbstractVisibleManager
        {
            protected bool isTextuallyRubyVisible;

            public RubyViewManager(DaisyViewBrowser outer) : base(outer) { }

            public bool IsTextuallyRubyVisible
            {
                get { return isTextuallyRubyVisible; }
                set
                {
                    isTextuallyRubyVisible = value;
                    this.Update(true);
                }
            }

            public override void Update(bool immed)
            {
                if (isVisible)
                {
                    outer.cssManager.DeleteRule("rt", "display", string.Empty, immed);

                    if (isTextuallyRubyVisible)
                    {
                        // Builds a #RRGGBB string, with X2 padding each channel to two hex digits,
                        // so red 255, green 0, blue 10 gives #FF000A.
                        string rgbText = "#" + Settings.Default.OriginalRubyColor.R.ToString("X2") + Settings.Default.OriginalRubyColor.G.ToString("X2") + Settings.Default.OriginalRubyColor.B.ToString("X2");
                        outer.cssManager.InsertRule("ruby.original rt", "background-color", rgbText, immed);
                    }
                    else
                    {
                        outer.cssManager.DeleteRule("ruby.original rt", "background-color", string.Empty, immed);
                    }
                }
                else
                {
                    outer.cssManager.InsertRule("rt", "display", "none", immed);
                }
            }
        }

        protected partial class ImageViewManager : AbstractVisibleManager
        {
            private void SetFuncToOnclick()
            {
                // Wrapping the script in new Function yields a callable JSObject, invoked below,
                // whose handler selects each clicked image's contents.
                dynamic jSObject = (Awesomium.Core.JSObject)outer.ExecuteJavascriptWithResult("new Function('var elements = document.getElementsByTagName(\"img\");if (0 < elements.length){for(var i=0; i<elements.length; i++){elements[i].onmousedown = function(e){window.getSelection().selectAllChildren(e.target);}}}')");
                using(jSObject)
                {
                    if (jSObject != null)
                    {
                        jSObject();
                    }
                }
            }
        }

    }
}
