/*
 * Removes ruby annotations from the text selected in the hosted page, one phrase span (a span with
 * a non-empty id) at a time. Under the write lock of slimLock it builds three JavaScript functions
 * in the page. One reports whether the selection touches any img or figcaption element; one turns
 * the selection into start and end phrase ids with character offsets, ordered by document
 * position; one tells whether anchor and focus sit in different phrases. An image or caption in
 * the selection, or a selection end outside any phrase, makes the method return false without
 * changes. Otherwise it loads each phrase's range into rubyInfo and calls RemovePhraseRubyText:
 * first the start phrase from its offset to its end, then the end phrase from zero to its end
 * offset, then each phrase between them, and afterwards it sets the selection back to the start
 * point.
 */
using System;
using System.Collections.Generic;
using Awesomium.Core;
using Awesomium.Windows.Forms;
using System.Windows.Forms;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        protected partial class RubyEditManager : DaisyViewBrowser.RubyViewManager
        {
            #region Proterties
            #endregion
            #region Events
            #endregion

            #region Structures
            #endregion

            #region Enumerators
            #endregion

            #region Privates
            #endregion
            #region Constructors
            #endregion

            #region Public Methods
            /// <summary>
            /// Returns true only when every RemovePhraseRubyText call it makes returns true. It
            /// returns false when the selection touches an img or figcaption element, when either
            /// selection end has no phrase span among its ancestors, or when selectedfunction is
            /// null. A multi-phrase removal stops at the first phrase that returns false, and the
            /// phrases before it stay as already processed.
            /// </summary>
            public bool RemoveRubyText()
            {
                // The write lock is taken before any script runs and held until the finally block.
                // The DOM reads, the rubyInfo updates and the removals therefore form one step
                // that no other holder of slimLock can interleave with.
                slimLock.EnterWriteLock();
                // Every return below passes through the finally block, so the lock is released on
                // each early false, on success, and when a script call throws.
                try
                {
                    // Builds, but does not yet run, a page function that checks all img elements
                    // and then all figcaption elements. It returns true as soon as the selection
                    // contains any of them even partly, because the second argument of
                    // containsNode is true. It is invoked only later, after the other two
                    // functions have been built.
                    dynamic touchesImageOrCaption = (JSObject)outer.ExecuteJavascriptWithResult(
                                @"new Function('var selection = window.getSelection();" +
                                    @"if(selection != null){" +
                                        @"var imgs = document.getElementsByTagName(""img"");" +
                                        @"for(var i=0; i<imgs.length; i++){" +
                                            @"if(selection.containsNode(imgs[i], true) == true){" +
                                                @"return true;" +
                                            @"}" +
                                        @"}" +
                                        @"var figcaptions = document.getElementsByTagName(""figcaption"");" +
                                        @"for(var i=0; i<figcaptions.length; i++){" +
                                            @"if(selection.containsNode(figcaptions[i], true) == true){" +
                                                @"return true;" +
                                            @"}" +
                                        @"}" +
                                    @"}" +
                                    @"return false;')");
                    // Each page function is released by its own using block. The three blocks
                    // nest, so all three functions stay alive until the decision code at the
                    // innermost level has finished.
                    using (touchesImageOrCaption)
                    {
                        // Builds the page function that turns the selection into [startPhraseId,
                        // startOffset, endPhraseId, endOffset, length], or null when either end
                        // has no phrase span among its ancestors. Offsets count characters of the
                        // phrase's textContent, rt text included. Start and end are ordered by the
                        // phrase's index among all id-bearing spans rather than by anchor and
                        // focus. An end that lies in an rt, or strictly inside a ruby, is widened
                        // to the whole ruby: a start moves to the ruby's first character and an
                        // end to just past its last.
                        dynamic selectedfunction = (JSObject)outer.ExecuteJavascriptWithResult(
                                    @"new Function('var selection = window.getSelection();" +
                                        @"if(selection != null)" +
                                        @"{" +
                                            @"var anchorOffset = new Array(2);" +
                                            @"anchorOffset[0] = 0;" +
                                            @"anchorOffset[1] = 0;" +
                                            @"var anchorphrase = getAnchorPhrase();" +
                                            @"var anchorLength = 0;" +
                                            @"var anchorRuby;" +
                                            @"if(anchorphrase == null){" +
                                                @"return null;" +
                                            @"}" +
                                            @"else{" +
                                                @"if(isAnchorCaretInRuby())" +
                                                @"{" +
                                                    @"anchorRuby = getRubyNode(true);" +
                                                    @"getNodeBeginOffset(anchorOffset, anchorphrase, anchorRuby);" +
                                                @"}" +
                                                @"else" +
                                                @"{" +
                                                    @"getRubyNodeOffset(anchorOffset, anchorphrase, selection.anchorNode);" +
                                                    @"anchorOffset[0] += selection.anchorOffset;" +
                                                    @"if (selection.anchorOffset > 0){" +
                                                        @"anchorOffset[0] += anchorOffset[1];" +
                                                    @"}" +
                                                @"}" +
                                                @"anchorLength = anchorphrase.textContent.length - anchorOffset[0];" +
                                            @"}" +
                                            @"var focusOffset = new Array(2);" +
                                            @"focusOffset[0] = 0;" +
                                            @"focusOffset[1] = 0;" +
                                            @"var focusphrase = getFocusPhrase();" +
                                            @"var focusLength = 0;" +
                                            @"var focusRuby;" +
                                            @"if(focusphrase == null){" +
                                                @"return null;" +
                                            @"}" +
                                            @"else{" +
                                                @"if(isFocusCaretInRuby())" +
                                                @"{" +
                                                    @"focusRuby = getRubyNode(false);" +
                                                    @"getNodeBeginOffset(focusOffset, focusphrase, focusRuby);" +
                                                @"}" +
                                                @"else" +
                                                @"{" +
                                                    @"getRubyNodeOffset(focusOffset, focusphrase, selection.focusNode);" +
                                                    @"focusOffset[0] += selection.focusOffset;" +
                                                    @"if (selection.focusOffset > 0){" +
                                                        @"focusOffset[0] += focusOffset[1];" +
                                                    @"}" +
                                                @"}" +
                                                @"focusLength = focusphrase.textContent.length - focusOffset[0];" +
                                            @"}" +
                                            @"var ids = getAllPhraseId();" +
                                            @"if(ids.indexOf(anchorphrase.id) == ids.indexOf(focusphrase.id)){" +
                                                @"if(anchorOffset[0] <= focusOffset[0]){" +
                                                    @"if(focusRuby != null){" +
                                                        @"focusOffset[0] += focusRuby.textContent.length;" +
                                                    @"}" +
                                                    @"anchorLength -= (anchorphrase.textContent.length - focusOffset[0]);" +
                                                    @"return [anchorphrase.id, anchorOffset[0], focusphrase.id, focusOffset[0], anchorLength];" +
                                                @"}" +
                                                @"else{" +
                                                    @"if(anchorRuby != null){" +
                                                        @"anchorOffset[0] += anchorRuby.textContent.length;" +
                                                    @"}" +
                                                    @"focusLength -= (anchorphrase.textContent.length - anchorOffset[0]);" +
                                                    @"return [focusphrase.id, focusOffset[0], anchorphrase.id, anchorOffset[0], focusLength];" +
                                                @"}" +
                                            @"}" +
                                            @"if(ids.indexOf(anchorphrase.id) < ids.indexOf(focusphrase.id)){" +
                                                @"if(focusRuby != null){" +
                                                    @"focusOffset[0] += focusRuby.textContent.length;" +
                                                @"}" +
                                                @"return [anchorphrase.id, anchorOffset[0], focusphrase.id, focusOffset[0], anchorLength];" +
                                            @"}" +
                                            @"else{" +
                                                @"if(anchorRuby != null){" +
                                                    @"anchorOffset[0] += anchorRuby.textContent.length;" +
                                                @"}" +
                                                @"return [focusphrase.id, focusOffset[0], anchorphrase.id, anchorOffset[0], focusLength];" +
                                            @"}" +
                                        @"}" +
                                        @"function getAnchorPhrase(){" +
                                            @"var selection = window.getSelection();" +
                                            @"if(selection != null && selection.anchorNode != null){" +
                                                @"var node = selection.anchorNode;" +
                                                @"do{" +
                                                    @"if(node.nodeType == Node.ELEMENT_NODE){" +
                                                        @"if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){" +
                                                            @"return node;" +
                                                        @"}" +
                                                    @"}" +
                                                    @"node = node.parentNode;" +
                                                @"} while(node != null);" +
                                            @"}" +
                                            @"return null;" +
                                        @"}" +
                                        @"function getFocusPhrase(){" +
                                            @"var selection = window.getSelection();" +
                                            @"if(selection != null && selection.focusNode != null){" +
                                                @"var node = selection.focusNode;" +
                                                @"do{" +
                                                    @"if(node.nodeType == Node.ELEMENT_NODE){" +
                                                        @"if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){" +
                                                            @"return node;" +
                                                        @"}" +
                                                    @"}" +
                                                    @"node = node.parentNode;" +
                                                @"} while(node != null);" +
                                            @"}" +
                                            @"return null;" +
                                        @"}" +
                                        @"function isAnchorCaretInRuby(){" +
                                            @"var node = getRubyNode(true);" +
                                            @"if(node != null){" +
                                                @"var selection = window.getSelection();" +
                                                @"if(selection != null){" +
                                                    @"if(selection.anchorNode.parentNode.localName.toLowerCase() == ""rt""){" +
                                                        @"return true;" +
                                                    @"}" +
                                                    @"else{" +
                                                        @"var offset = new Array(2);" +
                                                        @"offset[0] = 0;" +
                                                        @"offset[1] = 0;" +
                                                        @"getRubyNodeOffset(offset, node, selection.anchorNode);" +
                                                        @"offset[0] += selection.anchorOffset;" +
                                                        @"if (selection.anchorOffset > 0){" +
                                                            @"offset[0] += offset[1];" +
                                                        @"}" +
                                                        @"if(0 < offset[0] && offset[0] < node.textContent.length){" +
                                                            @"return true;" +
                                                        @"}" +
                                                    @"}" +
                                                @"}" +
                                            @"}" +
                                            @"return false;" +
                                        @"}" +
                                        @"function getRubyNode(anchor){" +
                                            @"var selection = window.getSelection();" +
                                            @"if(selection != null){" +
                                                @"var node = null;" +
                                                @"if(anchor == true){" +
                                                    @"node = selection.anchorNode;" +
                                                @"}" +
                                                @"else{" +
                                                    @"node = selection.focusNode;" +
                                                @"}" +
                                                @"do{" +
                                                    @"if(node.nodeType == Node.ELEMENT_NODE){" +
                                                        @"if(node.tagName.toLowerCase() == ""ruby""){" +
                                                            @"return node;" +
                                                        @"}" +
                                                    @"}" +
                                                    @"node = node.parentNode;" +
                                                @"} while(node != null);" +
                                            @"}" +
                                            @"return null;" +
                                        @"}" +
                                        @"function getRubyNodeOffset(offset, node, anchor){" +
                                            @"if(node == anchor){" +
                                                @"return false;" +
                                            @"}" +
                                            @"else{" +
                                                @"if(node.nodeType != Node.TEXT_NODE){" +
                                                    @"if(node.hasChildNodes() == true){" +
                                                        @"for(var i=0; i<node.childNodes.length; i++){" +
                                                            @"if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                                                                @"if(i < node.childNodes.length - 1){" +
                                                                    @"if(node.childNodes[i+1].localName != null){" +
                                                                        @"if(node.childNodes[i+1].localName.toLowerCase() == ""rt""){" +
                                                                            @"offset[1] = node.childNodes[i+1].textContent.length;" +
                                                                        @"}" +
                                                                    @"}" +
                                                                @"}" +
                                                                @"return false;" +
                                                            @"}" +
                                                        @"}" +
                                                    @"}" +
                                                @"}" +
                                                @"else{" +
                                                    @"offset[0] += node.textContent.length;" +
                                                @"}" +
                                            @"}" +
                                            @"return true;" +
                                        @"}" +
                                        @"function isFocusCaretInRuby(){" +
                                            @"var node = getRubyNode(false);" +
                                            @"if(node != null){" +
                                                @"var selection = window.getSelection();" +
                                                @"if(selection != null){" +
                                                    @"if(selection.focusNode.parentNode.localName.toLowerCase() == ""rt""){" +
                                                        @"return true;" +
                                                    @"}" +
                                                    @"else{" +
                                                        @"var offset = new Array(2);" +
                                                        @"offset[0] = 0;" +
                                                        @"offset[1] = 0;" +
                                                        @"getRubyNodeOffset(offset, node, selection.focusNode);" +
                                                        @"offset[0] += selection.focusOffset;" +
                                                        @"if (selection.focusOffset > 0){" +
                                                            @"offset[0] += offset[1];" +
                                                        @"}" +
                                                        @"if(0 < offset[0] && offset[0] < node.textContent.length){" +
                                                            @"return true;" +
                                                        @"}" +
                                                    @"}" +
                                                @"}" +
                                            @"}" +
                                            @"return false;" +
                                        @"}" +
                                        @"function getRubyNode(anchor){" +
                                            @"var selection = window.getSelection();" +
                                            @"if(selection != null){" +
                                                @"var node = null;" +
                                                @"if(anchor == true){" +
                                                    @"node = selection.anchorNode;" +
                                                @"}" +
                                                @"else{" +
                                                    @"node = selection.focusNode;" +
                                                @"}" +
                                                @"do{" +
                                                    @"if(node.nodeType == Node.ELEMENT_NODE){" +
                                                        @"if(node.tagName.toLowerCase() == ""ruby""){" +
                                                            @"return node;" +
                                                        @"}" +
                                                    @"}" +
                                                    @"node = node.parentNode;" +
                                                @"} while(node != null);" +
                                            @"}" +
                                            @"return null;" +
                                        @"}" +
                                        @"function getRubyNodeOffset(offset, node, anchor){" +
                                            @"if(node == anchor){" +
                                                @"return false;" +
                                            @"}" +
                                            @"else{" +
                                                @"if(node.nodeType != Node.TEXT_NODE){" +
                                                    @"if(node.hasChildNodes() == true){" +
                                                        @"for(var i=0; i<node.childNodes.length; i++){" +
                                                            @"if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                                                                @"if(i < node.childNodes.length - 1){" +
                                                                    @"if(node.childNodes[i+1].localName != null){" +
                                                                        @"if(node.childNodes[i+1].localName.toLowerCase() == ""rt""){" +
                                                                            @"offset[1] = node.childNodes[i+1].textContent.length;" +
                                                                        @"}" +
                                                                    @"}" +
                                                                @"}" +
                                                                @"return false;" +
                                                            @"}" +
                                                        @"}" +
                                                    @"}" +
                                                @"}" +
                                                @"else{" +
                                                    @"offset[0] += node.textContent.length;" +
                                                @"}" +
                                            @"}" +
                                            @"return true;" +
                                        @"}" +
                                        @"function getRubyNode(anchor){" +
                                            @"var selection = window.getSelection();" +
                                            @"if(selection != null){" +
                                                @"var node = null;" +
                                                @"if(anchor == true){" +
                                                    @"node = selection.anchorNode;" +
                                                @"}" +
                                                @"else{" +
                                                    @"node = selection.focusNode;" +
                                                @"}" +
                                                @"do{" +
                                                    @"if(node.nodeType == Node.ELEMENT_NODE){" +
                                                        @"if(node.tagName.toLowerCase() == ""ruby""){" +
                                                            @"return node;" +
                                                        @"}" +
                                                    @"}" +
                                                    @"node = node.parentNode;" +
                                                @"} while(node != null);" +
                                            @"}" +
                                            @"return null;" +
                                        @"}" +
                                        @"function getNodeOffset(offset, node, anchor){" +
                                            @"if(node == anchor){" +
                                                @"return false;" +
                                            @"}" +
                                            @"else{" +
                                                @"if(node.nodeType != Node.TEXT_NODE){" +
                                                    @"if(node.hasChildNodes() == true){" +
                                                        @"for(var i=0; i<node.childNodes.length; i++){" +
                                                            @"if(getNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                                                                @"return false;" +
                                                            @"}" +
                                                        @"}" +
                                                    @"}" +
                                                @"}" +
                                                @"else{" +
                                                    @"offset[0] += node.textContent.length;" +
                                                @"}" +
                                            @"}" +
                                            @"return true;" +
                                        @"}" +
                                        @"function getNodeBeginOffset(offset, node, anchor){" +
                                            @"if(node.nodeType != Node.TEXT_NODE){" +
                                                @"if(node == anchor){" +
                                                    @"return false;" +
                                                @"}" +
                                                @"else if(node.hasChildNodes() == true){" +
                                                    @"for(var i=0; i<node.childNodes.length; i++){" +
                                                        @"if(getNodeBeginOffset(offset, node.childNodes[i], anchor) == false){" +
                                                            @"return false;" +
                                                        @"}" +
                                                    @"}" +
                                                @"}" +
                                            @"}" +
                                            @"else{" +
                                                @"if(node != anchor){" +
                                                    @"offset[0] += node.textContent.length;" +
                                                @"}" +
                                                @"else{" +
                                                    @"return false;" +
                                                @"}" +
                                            @"}" +
                                            @"return true;" +
                                        @"}" +
                                        @"function getAllPhraseId(){" +
                                            @"var elements = document.getElementsByTagName(""span"");" +
                                            @"var ids = new Array();" +
                                            @"for(var i=0; i<elements.length; i++){" +
                                                @"if(elements[i].id != null && 0 < elements[i].id.length){" +
                                                    @"ids.push(elements[i].id);" +
                                                @"}" +
                                            @"}" +
                                            @"return ids;" +
                                        @"}')");
                        // Disposed together with the other page functions when the method leaves
                        // this block, including through the early returns inside it.
                        using (selectedfunction)
                        {
                            // Builds a page function that returns true when the nearest phrase
                            // spans of anchor and focus are different elements; that result sends
                            // the method down the multi-phrase path. Its lookups walk up from each
                            // end in the same way as the selection function. If neither end has a
                            // phrase, both lookups give null and the function returns false.
                            dynamic isselectedphrase = (JSObject)outer.ExecuteJavascriptWithResult(
                                        @"new Function('return isSelectedPhrases();" +
                                            @"function isSelectedPhrases(){" +
                                                @"var anchorphrase = getAnchorPhrase();" +
                                                @"var focusphrase = getFocusPhrase();" +
                                                @"return (anchorphrase != focusphrase);" +
                                            @"}" +
                                            @"function getAnchorPhrase(){" +
                                                @"var selection = window.getSelection();" +
                                                @"if(selection != null && selection.anchorNode != null){" +
                                                    @"var node = selection.anchorNode;" +
                                                    @"do{" +
                                                        @"if(node.nodeType == Node.ELEMENT_NODE){" +
                                                            @"if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){" +
                                                                @"return node;" +
                                                            @"}" +
                                                        @"}" +
                                                        @"node = node.parentNode;" +
                                                    @"} while(node != null);" +
                                                @"}" +
                                                @"return null;" +
                                            @"}" +
                                            @"function getFocusPhrase(){" +
                                                @"var selection = window.getSelection();" +
                                                @"if(selection != null && selection.focusNode != null){" +
                                                    @"var node = selection.focusNode;" +
                                                    @"do{" +
                                                        @"if(node.nodeType == Node.ELEMENT_NODE){" +
                                                            @"if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){" +
                                                                @"return node;" +
                                                            @"}" +
                                                        @"}" +
                                                        @"node = node.parentNode;" +
                                                    @"} while(node != null);" +
                                                @"}" +
                                                @"return null;" +
                                            @"}')");
                            // The image and caption test runs only here, after all three functions
                            // exist, so an early false still passes through the disposal of all
                            // three.
                            using (isselectedphrase)
                            {
                                // A selection that touches any img or figcaption, even partly,
                                // removes nothing and returns false. When touchesImageOrCaption is
                                // null, the test is skipped and the removal goes on.
                                if (touchesImageOrCaption != null && touchesImageOrCaption() == true)
                                {
                                    return false;
                                }
                                // When selectedfunction is null, control falls through to the
                                // final return false and nothing changes.
                                if (selectedfunction != null)
                                {
                                    // Example within one phrase: for text "abcdef" with the anchor
                                    // at 1 and the focus at 4, anchorLength is 6-1=5, then
                                    // 5-(6-4)=3, so the result is [id, 1, id, 4, 3]. Ruby example:
                                    // in a phrase holding "ab", then a ruby whose textContent
                                    // "XYxy" has length 4, then "cd", a focus inside the ruby base
                                    // snaps to 2 (the text before the ruby) and then adds 4,
                                    // giving 6, so "XYxy" is covered whole.
                                    dynamic selectedinfo = selectedfunction();
                                    // Null means that the anchor or the focus has no phrase span,
                                    // so the selection lies outside phrase text and nothing is
                                    // removed.
                                    if (selectedinfo == null)
                                    {
                                        return false;
                                    }
                                    // rubyInfo is cleared only after a valid range exists. Each
                                    // call below sets Offset and Length right before
                                    // RemovePhraseRubyText, because that method takes only the
                                    // phrase id.
                                    rubyInfo.Clear();
                                    // When this test is false, selectedinfo holds the same id at
                                    // positions 0 and 2, and position 4 holds the selected length;
                                    // that case is handled after this block.
                                    if (isselectedphrase != null && isselectedphrase() == true)
                                    {
                                        // Fetches the ids of every span with a non-empty id, in
                                        // document order. It is the same list the selection
                                        // function used to order its ends, so the indexes found
                                        // below agree with its start and end.
                                        dynamic getAllIds = (JSObject)outer.ExecuteJavascriptWithResult(
                                                    @"new Function('return getAllPhraseId();" +
                                                        @"function getAllPhraseId(){" +
                                                            @"var elements = document.getElementsByTagName(""span"");" +
                                                            @"var ids = new Array();" +
                                                            @"for(var i=0; i<elements.length; i++){" +
                                                                @"if(elements[i].id != null && 0 < elements[i].id.length){" +
                                                                    @"ids.push(elements[i].id);" +
                                                                @"}" +
                                                            @"}" +
                                                            @"return ids;" +
                                                        @"}')");
                                        // The id-list function is disposed when this block is
                                        // left, and the block always ends in a return.
                                        using (getAllIds)
                                        {
                                            if (selectedinfo == null)
                                            {
                                                return false;
                                            }
                                            // The page call's result is taken as object[]. Each
                                            // element is cast to string in the conversion below,
                                            // so the list must hold only string ids.
                                            object[] phraseids = getAllIds();
                                            // Each id is wrapped as a JSValue so that FindIndex
                                            // can compare it by casting back to string, and so
                                            // that GetRange below can slice out the phrases lying
                                            // between start and end.
                                            List<JSValue> idlist = new List<JSValue>(Array.ConvertAll<object, JSValue>(phraseids, value => new JSValue((string)value)));
                                            // startIndex is the start phrase and endIndex the end phrase,
                                            // since selectedinfo is already ordered by this list.
                                            int startIndex = idlist.FindIndex(delegate(JSValue id) { return ((string)selectedinfo[0] == (string)id); });
                                            // Both indexes come from the same ordering as the
                                            // selection function's result, and this branch runs
                                            // only when the two phrases differ. On an unchanged
                                            // page, endIndex is therefore greater than startIndex
                                            // here.
                                            int endIndex = idlist.FindIndex(delegate(JSValue id) { return ((string)selectedinfo[2] == (string)id); });

                                            // isRemoved holds the result of the last removal tried
                                            // and becomes the return value. A failure at any step
                                            // leaves it false and skips the remaining phrases.
                                            bool isRemoved = false;
                                            // The start phrase is cleared from the start offset to
                                            // its end. For phrase text of length 10 and a start
                                            // offset of 3, position 4 of the result is 10-3=7.
                                            rubyInfo.Offset = selectedinfo[1];
                                            rubyInfo.Length = selectedinfo[4];
                                            // Phrases are handled in the order start, end, then
                                            // middle; the middle ones run only when both end
                                            // phrases succeed.
                                            isRemoved = RemovePhraseRubyText(selectedinfo[0]);
                                            // The end phrase is touched only if the start phrase
                                            // succeeded. A failure at the start phrase returns
                                            // false with only that phrase processed, and the
                                            // selection is still reset below.
                                            if (isRemoved == true)
                                            {
                                                // The end phrase is cleared from its first character
                                                // up to the end offset, so the end offset doubles as
                                                // the length. An end offset of 4 covers characters 0
                                                // through 3.
                                                rubyInfo.Offset = 0;
                                                rubyInfo.Length = selectedinfo[3];
                                                isRemoved = RemovePhraseRubyText(selectedinfo[2]);
                                                // Reached only after both end phrases have returned
                                                // true.
                                                if (isRemoved == true)
                                                {
                                                    // These are the phrases strictly between start and
                                                    // end. With startIndex 3 and endIndex 6 the call is
                                                    // GetRange(4, 2), covering indexes 4 and 5. Adjacent
                                                    // phrases (endIndex 4) give a count of zero and no
                                                    // extra calls.
                                                    foreach (JSValue id in idlist.GetRange(startIndex + 1, endIndex - (startIndex + 1)))
                                                    {
                                                        // ToString on each JSValue gives the plain id string
                                                        // that RemovePhraseRubyText takes.
                                                        string phraseid = id.ToString();

                                                        // Each middle phrase lies wholly inside the
                                                        // selection. It is given offset 0 and Length -1
                                                        // instead of a measured length.
                                                        rubyInfo.Offset = 0;
                                                        rubyInfo.Length = -1;
                                                        isRemoved = RemovePhraseRubyText(phraseid);
                                                        // Breaking here leaves isRemoved false, so the
                                                        // method reports failure even though the start
                                                        // phrase, the end phrase and any earlier middle
                                                        // phrases were already processed.
                                                        if (isRemoved == false)
                                                        {
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            // The selection is placed back at the start phrase and
                                            // start offset, with 0 as the last argument, whether
                                            // or not every removal succeeded.
                                            outer.SetSelRange(selectedinfo[0], selectedinfo[1], 0);
                                            // Returns from inside the using and try blocks, so the
                                            // id-list function, the three page functions and the
                                            // lock are all released on the way out.
                                            return isRemoved;
                                        }
                                    }
                                    // Single-phrase case: the range runs from the start offset for
                                    // the computed length. For example, offsets 1 and 4 give
                                    // Offset 1 and Length 3.
                                    rubyInfo.Offset = selectedinfo[1];
                                    rubyInfo.Length = selectedinfo[4];
                                    // Only one removal happens on this path, and its result is
                                    // returned unchanged.
                                    bool result = RemovePhraseRubyText(selectedinfo[0]);
                                    // As on the multi-phrase path, the selection is reset to the
                                    // start point after the removal, even when the removal
                                    // returned false.
                                    outer.SetSelRange(selectedinfo[0], selectedinfo[1], 0);
                                    return result;
                                }
                            }
                        }
                    }
                    // Reached only when selectedfunction is null; no phrase is touched.
                    return false;
                }
                finally
                {
                    // Runs even when a page call throws, so a failed script never leaves slimLock
                    // held for writing.
                    slimLock.ExitWriteLock();
                }
            }
            #endregion

            #region Protected Methods
            #region Virtual
            #endregion
            #region Overrides
            #endregion
            #endregion

            #region Private Methods
            #region Messages
            #endregion
            #region Etc
            #endregion
            #endregion
            #region Events handler
            #endregion

            #region delegate Methods
            #endregion
        }
    }
}
