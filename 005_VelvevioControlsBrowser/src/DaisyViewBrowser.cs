/*
 * Wraps the base browser view with switches for ruby text, images and pronunciation, each driven
 * by its own visibility manager, and keeps a single highlight manager in step with navigation. The
 * constructor creates all four managers once, and every property below relies on them being set.
 * Assigning Source takes the shared write lock, turns a null or empty address into about:blank and
 * clears the highlight before the page changes. CurrentID and CurrentRangeID run injected
 * JavaScript against the live selection to find the id of the element around it, and return an
 * empty string when the page is not yet complete or nothing matches.
 */
using System;
using Awesomium.Core;


namespace Velvevio.Controls.Browser
{
    public partial class DaisyViewBrowser : ViewBrowser
    {
        /// <summary>
        /// rubyManager must actually be a RubyViewManager, because IsTextuallyRubyVisible casts it
        /// and would throw InvalidCastException for any other IVisibleManager.
        /// </summary>
        protected IVisibleManager rubyManager;
        protected IVisibleManager imageManager;
        protected IVisibleManager pronManager;
        protected HighlightViewManager singleHighlightManager;

        /// <summary>
        /// The managers are built after the base constructor has run and are never replaced, so the
        /// properties below do not check for null.
        /// </summary>
        public DaisyViewBrowser() : base()
        {
            rubyManager = RubyManagerFactory();
            imageManager = ImageManagerFactory();
            pronManager = PromManagerFactory();
            // The highlight manager gets this browser so it can act on the page that is currently
            // loaded.
            singleHighlightManager = new HighlightViewManager(this);          
        }

        public event EventHandler<SimpleEventArgs<DaisyEditBrowser.Image>> ClickedImageEvent;
        
        /// <summary>
        /// Declared with new, so it hides the base property: only assignments made through a
        /// DaisyViewBrowser reference get the lock, the about:blank fallback and the highlight
        /// reset.
        /// </summary>
        public new Uri Source
        {
            get
            {
                return base.Source;
            }
            set
            {
                // The finally block releases the write lock even if clearing the highlight or
                // navigating throws.
                slimLock.EnterWriteLock();
                try
                {
                    // A null Uri, or one whose absolute form is empty, becomes about:blank so
                    // base.Source is never set to null.
                    if (value == null || String.IsNullOrEmpty(value.AbsoluteUri))
                    {
                        value = new Uri("about:blank");
                    }

                    // Assigning the address already loaded does nothing, so the page is not
                    // reloaded and its highlight survives; setting about:blank twice, for example,
                    // has no effect the second time.
                    if (!value.Equals(base.Source))
                    {
                        // The highlight is cleared before base.Source changes, so marks that
                        // belong to the old page are gone before the new page loads.
                        singleHighlightManager.Clear(false);
                        base.Source = value;
                    }
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }
        }

        public bool IsRubyTextVisible
        {
            get
            {
                return rubyManager.IsVisible;
            }
            set
            {
                // The value is passed on only when it differs, so the manager is never re-applied
                // with the state it already has.
                if (rubyManager.IsVisible != value)
                {
                    rubyManager.IsVisible = value;
                }
            }
        }

        public bool IsTextuallyRubyVisible
        {
            get
            {
                return ((RubyViewManager)rubyManager).IsTextuallyRubyVisible;
            }
            set
            {
                // Same compare-then-set pattern as IsRubyTextVisible, applied to the
                // RubyViewManager-specific flag.
                if (((RubyViewManager)rubyManager).IsTextuallyRubyVisible != value)
                {
                    ((RubyViewManager)rubyManager).IsTextuallyRubyVisible = value;
                }
            }
        }

        public bool IsImageVisible
        {
            get
            {
                return imageManager.IsVisible;
            }
            set
            {
                if (imageManager.IsVisible != value)
                {
                    imageManager.IsVisible = value;
                }
            }
        }

        /// <summary>
        /// Walks up from the selection's anchor node and returns the first element with a non-empty
        /// id. A figure is searched for its first img (its id, or nothing) or table (then the first
        /// id found in the elements after the figure in document order). Reaching a figcaption or
        /// td first yields nothing.
        /// </summary>
        public string CurrentID
        {
            get
            {

				// Before the document has finished loading no script runs, and the caller gets an
				// empty string.
				if ( !IsDocumentCompleated )
					return string.Empty;

				// Wrapping the script in new Function makes it evaluate to a function object;
				// holding it as dynamic lets the code below call it directly.
				dynamic obj = (JSObject)ExecuteJavascriptWithResult("new Function('var phrase = getCurrentIDNode();if(phrase != null){return phrase.id;}else{return null;}" +
					"function getCurrentIDNode(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.id != null && 0 < node.id.length){return node;}" +
					"if(node.tagName.toLowerCase() == \"figure\"){return getFigureIDNode(node);}if(node.tagName.toLowerCase() == \"figcaption\"){return null;}if(node.tagName.toLowerCase() == \"td\"){return null;}}node = node.parentNode;} while(node != null);}return null;}" +
					"function getFigureIDNode(figure){var elements = figure.getElementsByTagName(\"*\");for(var i=0; i<elements.length; i++){if(elements[i].tagName.toLowerCase() == \"table\"){return getNextIDNode(figure);}" +
					"if(elements[i].tagName.toLowerCase() == \"img\"){if(elements[i].id != null && 0 < elements[i].id.length){return elements[i];}return null;}}return null;}" +
					"function getNextIDNode(node){var next;do{next = getNextTag(node);if(next != null){if(next.id != null && 0 < next.id.length){return next;}var elements = next.getElementsByTagName(\"*\");" +
					"for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){return elements[i];}}node = next;}} while(next != null);return null;}" +
					"function getNextTag(node){do{if(node.nextSibling != null){if(node.nextSibling.nodeType == Node.ELEMENT_NODE){return node.nextSibling;}node = node.nextSibling;}else{node = node.parentNode;}} while(node != null);return null;}" +
					"function getNextIDNode(node){var next;do{next = getNextTag(node);if(next != null){if(next.id != null && 0 < next.id.length){return next;}var elements = next.getElementsByTagName(\"*\");" +
					"for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){return elements[i];}}node = next;}} while(next != null);return null;}" +
					"function getNextTag(node){do{if(node.nextSibling != null){if(node.nextSibling.nodeType == Node.ELEMENT_NODE){return node.nextSibling;}node = node.nextSibling;}else{node = node.parentNode;}} while(node != null);return null;}')");
				// The using block disposes the JavaScript object handle after the call, including
				// on the early return.
				using ( obj ) {
					if ( obj != null ) {
						var v = obj();
						// A null script result falls through to an empty string, so callers cannot
						// tell "no id found" apart from "page not loaded".
						if ( v != null )
							return (string)v;
					}
				}
				return string.Empty;
			}
        }

        /// <summary>
        /// Resolves the anchor with the same search as CurrentID and the focus with a variant that
        /// also stops at ul or li. When both resolve to the same element, only its id is returned.
        /// When they resolve to different elements, the result joins the two ids with a comma, and
        /// a side that resolves to nothing leaves an empty slot. A selection from p1 to p3 gives
        /// "p1,p3", one with only an anchor at p1 gives "p1,", and one with only a focus at p3
        /// gives ",p3".
        /// </summary>
        public string CurrentRangeID
        {
			get
			{

				// Same early exit as CurrentID: no script runs before the document is complete.
				if ( !IsDocumentCompleated )
					return string.Empty;

				dynamic obj = (JSObject)ExecuteJavascriptWithResult("new Function('var anchorphrase = getCurrentIDNode();var focusphrase = getCurrentIDFocusNode();if(anchorphrase != null && focusphrase != null){if(anchorphrase == focusphrase){return anchorphrase.id;}else{var text = anchorphrase.id + \",\" + focusphrase.id;return text;}}else{if(anchorphrase != null){var text = anchorphrase.id + \",\";return text;}if(focusphrase != null){var text = \",\" + focusphrase.id;return text;}return null;}" +
					"function getCurrentIDNode(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.id != null && 0 < node.id.length){return node;}" +
					"if(node.tagName.toLowerCase() == \"figure\"){return getFigureIDNode(node);}if(node.tagName.toLowerCase() == \"figcaption\"){return null;}if(node.tagName.toLowerCase() == \"td\"){return null;}}node = node.parentNode;} while(node != null);}return null;}" +
					"function getFigureIDNode(figure){var elements = figure.getElementsByTagName(\"*\");for(var i=0; i<elements.length; i++){if(elements[i].tagName.toLowerCase() == \"table\"){return getNextIDNode(figure);}" +
					"if(elements[i].tagName.toLowerCase() == \"img\"){if(elements[i].id != null && 0 < elements[i].id.length){return elements[i];}return null;}}return null;}" +
					"function getNextIDNode(node){var next;do{next = getNextTag(node);if(next != null){if(next.id != null && 0 < next.id.length){return next;}var elements = next.getElementsByTagName(\"*\");" +
					"for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){return elements[i];}}node = next;}} while(next != null);return null;}" +
					"function getNextTag(node){do{if(node.nextSibling != null){if(node.nextSibling.nodeType == Node.ELEMENT_NODE){return node.nextSibling;}node = node.nextSibling;}else{node = node.parentNode;}} while(node != null);return null;}" +
					"function getNextIDNode(node){var next;do{next = getNextTag(node);if(next != null){if(next.id != null && 0 < next.id.length){return next;}var elements = next.getElementsByTagName(\"*\");" +
					"for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){return elements[i];}}node = next;}} while(next != null);return null;}" +
					"function getNextTag(node){do{if(node.nextSibling != null){if(node.nextSibling.nodeType == Node.ELEMENT_NODE){return node.nextSibling;}node = node.nextSibling;}else{node = node.parentNode;}} while(node != null);return null;}" +
					"function getCurrentIDFocusNode(){var selection = window.getSelection();if(selection != null && selection.focusNode != null){var node = selection.focusNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.id != null && 0 < node.id.length){return node;}" +
					"if(node.tagName.toLowerCase() == \"figure\"){return getFigureIDNode(node);}if(node.tagName.toLowerCase() == \"figcaption\"){return null;}if(node.tagName.toLowerCase() == \"td\"){return null;}" +
					"if(node.tagName.toLowerCase() == \"ul\" || node.tagName.toLowerCase() == \"li\" ){return null;}}node = node.parentNode;} while(node != null);}return null;}" +
					"function getFigureIDNode(figure){var elements = figure.getElementsByTagName(\"*\");for(var i=0; i<elements.length; i++){if(elements[i].tagName.toLowerCase() == \"table\"){return getNextIDNode(figure);}" +
					"if(elements[i].tagName.toLowerCase() == \"img\"){if(elements[i].id != null && 0 < elements[i].id.length){return elements[i];}return null;}}return null;}" +
					"function getNextIDNode(node){var next;do{next = getNextTag(node);if(next != null){if(next.id != null && 0 < next.id.length){return next;}var elements = next.getElementsByTagName(\"*\");" +
					"for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){return elements[i];}}node = next;}} while(next != null);return null;}" +
					"function getNextTag(node){do{if(node.nextSibling != null){if(node.nextSibling.nodeType == Node.ELEMENT_NODE){return node.nextSibling;}node = node.nextSibling;}else{node = node.parentNode;}} while(node != null);return null;}" +
					"function getNextIDNode(node){var next;do{next = getNextTag(node);if(next != null){if(next.id != null && 0 < next.id.length){return next;}var elements = next.getElementsByTagName(\"*\");" +
					"for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){return elements[i];}}node = next;}} while(next != null);return null;}" +
					"function getNextTag(node){do{if(node.nextSibling != null){if(node.nextSibling.nodeType == Node.ELEMENT_NODE){return node.nextSibling;}node = node.nextSibling;}else{node = node.parentNode;}} while(node != null);return null;}')");
				// The function handle is disposed once it has been called, as in CurrentID.
				using ( obj ) {
					if ( obj != null ) {
						var v = obj();
						if ( v != null )
							return (string)v;
					}
				}
				// Reached when the script is missing or returns null, meaning neither end of the
				// selection resolved to an id.
				return string.Empty;
			}
        }
    }

}
