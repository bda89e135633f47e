/*
 * Builds speech text and body markup from the loaded page by running JavaScript in the embedded
 * browser, guarded by the shared reader-writer lock slimLock. GetSpeechText prefers an image's alt
 * text; otherwise it flattens an element into characters tagged with their enclosing elements,
 * keeping ruby readings. GetBodyInnerHtml removes the single highlight, reads the body and
 * restores the highlight under the write lock.
 */
namespace Velvevio.Controls.Browser
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public partial class DaisyViewBrowser : ViewBrowser
    {
        /// <summary>
        /// 振り仮名が振られている箇所も含めて読み上げテキストを返す
        /// 画像の場合は alt を返す
        /// </summary>
        /// <param name="id">HTML要素のID</param>
        /// <returns>読み上げテキスト</returns>
        public string GetSpeechText(string id) {
            // A read lock is enough because nothing here changes the page, but it still cannot run
            // while a write-locked highlight change is under way.
            this.slimLock.EnterReadLock();
            try {
                // Before loading completes this returns null, unlike the empty string returned
                // when no element is found.
                if (this.IsDocumentCompleated) {
                    // The JavaScript function returns the alt attribute of an img with a non-empty
                    // alt, and null for anything else.
                    dynamic altTextFunction = (Awesomium.Core.JSObject)base.ExecuteJavascriptWithResult(
                        "new Function('id','var node = document.getElementById(id);" +
                        "if(node != null && node.tagName.toLowerCase() == \"img\"){var alt = node.alt;" +
                        "if(alt != null && alt != \"\"){return alt;}}return null;')");
                    // The using blocks dispose both function objects on every return path.
                    using (altTextFunction) {
                        // The function takes the element by id, or, when id is loosely equal to
                        // undefined, the nearest span with a non-empty id above the selection's
                        // anchor node. parceDecoration then walks it depth-first and emits each
                        // text character followed by [localName,className,extra] for every element
                        // below the root. For a ruby, extra is the shared node counter; otherwise
                        // it is the quoted style. Example: span > ruby > ("a", rt > "x") yields
                        // "a[ruby,,2]" and "x[ruby,,2][rt,,]".
                        dynamic characterFunction = (Awesomium.Core.JSObject)base.ExecuteJavascriptWithResult(
                            "new Function('id','var phrase;if(id == undefined){phrase = " +
                            "getCurrentPhrase();}else{phrase = document.getElementById(id);" +
                            "}if(phrase != null){var nodeindex = new Array(1);nodeindex[0]" +
                            " = 0;return parceDecoration(phrase, \"\", false, nodeindex);" +
                            "}return null;function getCurrentPhrase(){return getAnchorPh" +
                            "rase();}function getAnchorPhrase(){var selection = window.g" +
                            "etSelection();if(selection != null && selection.anchorNode " +
                            "!= null){var node = selection.anchorNode;do{if(node.nodeTyp" +
                            "e == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"s" +
                            "pan\" && node.id != null && 0 < node.id.length){return node;" +
                            "}}node = node.parentNode;} while(node != null);}return null" +
                            ";}function parceDecoration(node, decoration, parce, nodeinde" +
                            "x){var result = new Array();nodeindex[0]++;if(node.nodeType " +
                            "!= Node.TEXT_NODE){if(parce == true){if(node.nodeType == Nod" +
                            "e.ELEMENT_NODE){decoration += \"[\" + node.localName + \",\";" +
                            "if(node.className != null){decoration += node.className;}de" +
                            "coration += \",\";if(node.tagName.toLowerCase() == \"ruby\"){d" +
                            "ecoration += nodeindex;}else if(node.hasAttribute(\"style\") " +
                            "== true){decoration += \"\\'\";decoration += node.getAttribut" +
                            "e(\"style\");decoration += \"\\'\";}decoration += \"]\";}else{" +
                            "decoration += \"[\" + node.localName + \",,]\";}}if(node.hasC" +
                            "hildNodes() == true){for(var i=0; i<node.childNodes.length;" +
                            " i++){result = result.concat(parceDecoration(node.childNodes" +
                            "[i], decoration, true, nodeindex));}}}else{for(var i=0; i<no" +
                            "de.textContent.length; i++){result.push(node.textContent.cha" +
                            "rAt(i) + decoration);}}return result;}')");
                        using (characterFunction) {
                            // Alt text wins, so an image with alt never reaches the character
                            // walk.
                            if (altTextFunction != null) {
                                var value = altTextFunction(id);
                                if (value != null) {
                                    return (string)value;
                                }
                            }
                            var entries = characterFunction(id);
                            // Null means no element matched the id, or no span was found from the
                            // selection.
                            if (entries == null) {
                                return string.Empty;
                            }
                            var characters = new List<ViewBrowser.DecorationCharacter>();
                            for (var i = 0; i < entries.Length; ++i) {
                                characters.Add(new ViewBrowser.DecorationCharacter(entries[i]));
                            }
                            var sb = new StringBuilder();
                            foreach (var c in characters) {
                                var decoration = c.ToString();
                                // A character whose string form is empty is left out.
                                if (!string.IsNullOrEmpty(decoration)) {
                                    // Ruby characters are kept only when also inside rt, so the
                                    // reading is spoken in place of the base text it annotates.
                                    if (0 <= decoration.IndexOf("<ruby>")) {
                                        if (0 <= decoration.IndexOf("<rt>")) {
                                            sb.Append(c.Character);
                                        }
                                    }
                                    else {
                                        sb.Append(c.Character);
                                    }
                                }
                            }
                            return sb.ToString();
                        }
                    }
                }
                return null;
            }
            finally {
                this.slimLock.ExitReadLock();
            }
        }

        /// <summary>
        /// HTML 要素タグ指定された要素の innerHTML を返す
        /// </summary>
        /// <param name="id">読み上げ文を強調表示から戻して取得するので注意</param>
        /// <returns>読み上げテキスト</returns>
        public string GetPronText(string id) {
            this.slimLock.EnterReadLock();
            try {
                // All work is delegated to the pron manager, and the cast throws if that manager
                // is not a PronViewManager.
                return ((DaisyViewBrowser.PronViewManager)this.pronManager).GetPronText(id);
            }
            finally {
                this.slimLock.ExitReadLock();
            }
        }

        /// <summary>
        /// 強調表示を戻して body の innerHTML を返す
        /// </summary>
        /// <returns>innerHTML</returns>
        public string GetBodyInnerHtml() {
            // The write lock is used because the highlight is taken out of the DOM and put back,
            // so no read-locked call sees the page in between.
            this.slimLock.EnterWriteLock();
            try {
                if (this.IsDocumentCompleated) {
                    this.singleHighlightManager.TemporaryClear();
                    var current = (string)this.document.body.innerHTML;
                    // The highlight is reapplied after the snapshot, so the returned string keeps
                    // the unhighlighted markup.
                    this.singleHighlightManager.Update(true);
                    return current;
                }
                // When the page is not loaded this returns an empty string, not null as
                // GetSpeechText does.
                return string.Empty;
            }
            finally {
                this.slimLock.ExitWriteLock();
            }
        }
    }
}
