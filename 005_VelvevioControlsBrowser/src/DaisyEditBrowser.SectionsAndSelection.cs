/*
 * Runs phrase and selection queries and section and paragraph edits on the document shown in the
 * edit browser. Every public method holds slimLock: a read lock for IsImageCaptionPhrase and
 * GetSelection, and a write lock for the rest. Each query builds a JavaScript function with new
 * Function, gets it through ExecuteJavascriptWithResult and calls it from C# as a dynamic object.
 * A phrase is a span element with a non-empty id, and each end of a selection belongs to its
 * nearest such ancestor. Joining and splitting sections go to phraseEditManager, and grouping goes
 * to paragraphManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        /// <summary>
        /// Returns true when any given id is "altid" in any letter case, or names an element
        /// classed as a figure caption or an image. An empty array checks CurrentID instead. The
        /// check runs in the page, so the answer reflects the DOM at the moment of the call.
        /// </summary>
        public bool IsImageCaptionPhrase(
            string[] ids)
        {
            // The lock is taken before the try, so a failed acquire never reaches the matching
            // ExitReadLock in finally.
            slimLock.EnterReadLock();
            try
            {
                // The script checks ids in order and stops at the first match. getPhraseType tests
                // heading, then skippable, then figcaption, then img, so an img inside an h1–h6 or
                // inside a span carrying epub:type is classed Heading or Skippable and does not
                // count. A heading's level comes from the direct parent's tag; for example, parent
                // H3 gives "Heading3". Only type[1] matters here. Ids with no element give null
                // and are skipped.
                dynamic isImageCaptionPhrase = (JSObject)ExecuteJavascriptWithResult(
                    "new Function('ids', " +
                    "'var type;" +
                    "for(var i=0; i<ids.length; i++){" +
                    "   if(ids[i].toLowerCase() ==\"altid\"){return true;}" +
                    "   type = getPhraseType(ids[i]);" +
                    "   if(type != null){" +
                    "       if(type[1] == \"Figcaption\"){return true;}" +
                    "       else if(type[1] == \"Img\"){return true;}" +
                    "   }" +
                    "}" +
                    "return false;" +
                    "function getPhraseType(id){" +
                    "   var element = document.getElementById(id);" +
                    "   var type = \"\";" +
                    "   var level = 0;" +
                    "   if(element != null){" +
                    "       if (isHeadingPhrase(element) == true){" +
                    "           level = element.parentNode.tagName.toLowerCase().replace(\"h\",\"\");" +
                    "           type = \"Heading\" + level;" +
                    "       }else if(isSkippablePhrase(element) == true){" +
                    "           type = \"Skippable\";" +
                    "       }else if(isFigcaptionPhrase(element) == true) {" +
                    "           type = \"Figcaption\";" +
                    "       }else if(element.tagName.toLowerCase() == \"img\"){" +
                    "           type = \"Img\";" +
                    "       }else{" +
                    "           type = \"Phrase\";" +
                    "       }" +
                    "       return [element, type, level];" +
                    "   }" +
                    "   return null;" +
                    "}" +
                    "function isHeadingPhrase(node){" +
                    "   if(node == null){" +
                    "       node = getCurrentPhrase();" +
                    "       if(node == null){return false;}" +
                    "   }" +
                    "   do{" +
                    "       if(node.nodeType == Node.ELEMENT_NODE){" +
                    "           if(node.tagName.match(/^(h|H)[1-6]$/) != null){" +
                    "               return true;" +
                    "           }" +
                    "       }" +
                    "       node = node.parentNode;" +
                    "   } while(node != null);" +
                    "   return false;" +
                    "}" +
                    "function isSkippablePhrase(node){" +
                    "   if(node == null){" +
                    "       node = getCurrentPhrase();" +
                    "   }" +
                    "   do{" +
                    "       if(node.nodeType == Node.ELEMENT_NODE){" +
                    "           if(node.tagName.toLowerCase() == \"span\"" +
                    "               && node.getAttribute(\"epub:type\") != null){" +
                    "               return true;" +
                    "           }" +
                    "       }" +
                    "       node = node.parentNode;" +
                    "   } while(node != null);" +
                    "   return false;" +
                    "}" +
                    "function isFigcaptionPhrase(node){" +
                    "   if(node == null){" +
                    "       var selection = window.getSelection();" +
                    "       if(selection == null){" +
                    "           return false;" +
                    "       }else{" +
                    "           node = selection.anchorNode;" +
                    "       }" +
                    "   }" +
                    "   do{" +
                    "       if(node.nodeType == Node.ELEMENT_NODE){" +
                    "           if(node.tagName.toLowerCase() == \"figcaption\"){" +
                    "               return true;" +
                    "           }" +
                    "       }" +
                    "       node = node.parentNode;" +
                    "   } while(node != null);" +
                    "   return false;" +
                    "}" +
                    "')"
                );

                // The using releases the function wrapper when the block exits, including on the
                // early return below.
                using (isImageCaptionPhrase)
                    if (isImageCaptionPhrase != null)
                    {
                        // An empty array means the current phrase, so it is replaced with a
                        // one-element array holding CurrentID.
                        if (ids.Length == 0)
                            ids = new string[] { CurrentID };

                        // The C# array becomes the function's ids argument; the JavaScript boolean
                        // comes back as dynamic and is converted to bool on return.
                        dynamic results = isImageCaptionPhrase(ids);
                        if(results != null)
                            return results;
                    }
                // Reached when no function object or no result came back.
                return false;
            }
            finally
            {
                // Released on every path. Exceptions are not caught in this method, unlike in
                // SelectMultiPhrase, so they still reach the caller.
                slimLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Joins sections through phraseEditManager while holding the write lock and passes its
        /// result through unchanged.
        /// </summary>
        public bool JoinSections()
        {
            // The write lock keeps readers such as GetSelection and IsImageCaptionPhrase out while
            // the document structure changes.
            slimLock.EnterWriteLock();
            try
            {
                return this.phraseEditManager.JoinSections();
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Splits the section at the phrase with the given id through phraseEditManager, under the
        /// write lock, and returns its result.
        /// </summary>
        public bool SeparateSections(string id)
        {
            slimLock.EnterWriteLock();
            try
            {
                return this.phraseEditManager.SeparateSections(id);
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Groups map to paragraphs: the work is done by paragraphManager.SetParagraph for the
        /// given id, and its boolean is passed through.
        /// </summary>
        public bool SetGroup(string id)
        {
            slimLock.EnterWriteLock();
            try
            {
                return this.paragraphManager.SetParagraph(id);
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Removes the paragraph grouping for the given id through paragraphManager.DeleteParagraph
        /// under the write lock.
        /// </summary>
        public bool DeleteGroup(string id)
        {
            slimLock.EnterWriteLock();
            try
            {
                return this.paragraphManager.DeleteParagraph(id);
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        public void SetLastSelection()
        {
            slimLock.EnterWriteLock();
            try
            {
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Reports whether the selection's anchor and focus lie in different phrases. Each end
        /// resolves to its nearest span ancestor with a non-empty id. Two null ends compare equal
        /// and give false, while exactly one null end gives true.
        /// </summary>
        public bool SelectMultiPhrase()
        {
            // Taken before the try, so the catch below covers only the script work and the finally
            // releases the lock on every path, including the catch's return.
            slimLock.EnterWriteLock();
            try
            {
                dynamic isSelectedPhrases = (JSObject)ExecuteJavascriptWithResult(
                    "new Function('return isSelectedPhrases();" +
                    "function isSelectedPhrases(){" +
                    "   var anchorphrase = getAnchorPhrase();" +
                    "   var focusphrase = getFocusPhrase();" +
                    "   return (anchorphrase != focusphrase);" +
                    "}" +
                    "function getAnchorPhrase(){" +
                    "   var selection = window.getSelection();" +
                    "   if(selection != null && selection.anchorNode != null){" +
                    "       var node = selection.anchorNode;" +
                    "       do{" +
                    "           if(node.nodeType == Node.ELEMENT_NODE){" +
                    "               if(node.tagName.toLowerCase() == \"span\"" +
                    "                   && node.id != null && 0 < node.id.length){" +
                    "                   return node;" +
                    "               }" +
                    "           }" +
                    "           node = node.parentNode;" +
                    "       } while(node != null);" +
                    "   }" +
                    "   return null;}" +
                    "function getFocusPhrase(){" +
                    "   var selection = window.getSelection();" +
                    "   if(selection != null && selection.focusNode != null){" +
                    "       var node = selection.focusNode;" +
                    "       do{" +
                    "           if(node.nodeType == Node.ELEMENT_NODE){" +
                    "               if(node.tagName.toLowerCase() == \"span\"" +
                    "                   && node.id != null && 0 < node.id.length){" +
                    "                   return node;" +
                    "               }" +
                    "           }" +
                    "           node = node.parentNode;" +
                    "       } while(node != null);" +
                    "   }" +
                    "   return null;" +
                    "}" +
                    "')");

                using (isSelectedPhrases)
                {
                    // results == true is a dynamic comparison, so any result other than a
                    // JavaScript true falls through to the final return false.
                    dynamic results = isSelectedPhrases();
                    if (results == true)
                        return true;
                }
            }
            catch
            {
                // Any exception while building, casting or calling the function becomes false
                // instead of reaching the caller.
                return false;
            }
            finally
            {
                slimLock.ExitWriteLock();
            }

            return false;
        }

        /// <summary>
        /// Returns the ids of all phrases from the selection's first phrase through its last,
        /// inclusive and in document order. It returns an empty array if the document has not
        /// finished loading, there is no selection, or either end lies outside any phrase. Example:
        /// with phrases [p1, p2, p3, p4], a selection dragged backwards from p3 into p2 gives [p2,
        /// p3], and a selection inside p2 alone gives [p2].
        /// </summary>
        public string[] GetSelection()
        {
            slimLock.EnterReadLock();
            try
            {
                // Stays empty unless a selection is resolved, so the caller always gets an array,
                // never null.
                List<string> list = new List<string>();

                //全phrase要素のIDを取得する
                if (this.IsDocumentCompleated == true)
                {
                    // getElementsByTagName yields spans in document order, so an id's index in
                    // this array is its document position. Spans without an id are left out.
                    dynamic getAllIds = (JSObject)ExecuteJavascriptWithResult(
                    "new Function('return getAllPhraseId();" +
                    "function getAllPhraseId(){" +
                    "   var elements = document.getElementsByTagName(\"span\");" +
                    "   var ids = new Array();" +
                    "   for(var i=0; i<elements.length; i++){" +
                    "       if(elements[i].id != null && 0 < elements[i].id.length){" +
                    "           ids.push(elements[i].id);" +
                    "       }" +
                    "   }" +
                    "   return ids;" +
                    "}" +
                    "')");

                    // Inside this block a second script, fetch, finds the anchor and focus phrases
                    // and returns [firstId, firstOffset, lastId, lastOffset], with the pair
                    // ordered by their indices in getAllPhraseId so the earlier phrase comes
                    // first. It returns null when there is no selection or either end has no
                    // phrase ancestor.
                    using (getAllIds)
                        {
                            //選択している文字列を含む、phraseタグのIDを取得する
                            dynamic fetch = (JSObject)ExecuteJavascriptWithResult(
                            "new Function('var selection = window.getSelection();" +
                            "if(selection != null){" +
                            "   var anchorOffset = new Array(2);" +
                            "   anchorOffset[0] = 0;" +
                            "   anchorOffset[1] = 0;" +
                            "   var anchorphrase = getAnchorPhrase();" +
                            "   if(anchorphrase != null){" +
                            "       getRubyNodeOffset(anchorOffset, anchorphrase, selection.anchorNode);" +
                            "       anchorOffset[0] += selection.anchorOffset;" +
                            "       if (selection.anchorOffset > 0){" +
                            "           anchorOffset[0] += anchorOffset[1];" +
                            "       }" +
                            "   }" +
                            "   var focusOffset = new Array(2);" +
                            "   focusOffset[0] = 0;" +
                            "   focusOffset[1] = 0;" +
                            "   var focusphrase = getFocusPhrase();" +
                            "   if(focusphrase != null){" +
                            "       getRubyNodeOffset(focusOffset, focusphrase, selection.focusNode);" +
                            "       focusOffset[0] += selection.focusOffset;" +
                            "       if (selection.focusOffset > 0){" +
                            "           focusOffset[0] += focusOffset[1];" +
                            "       }" +
                            "   }" +
                            "   if(anchorphrase != null && focusphrase != null){" +
                            "       var ids = getAllPhraseId();" +
                            "       if(ids.indexOf(anchorphrase.id) < ids.indexOf(focusphrase.id)){" +
                            "           return [anchorphrase.id, anchorOffset[0], focusphrase.id, focusOffset[0]];" +
                            "       }else{" +
                            "           return [focusphrase.id, focusOffset[0], anchorphrase.id, anchorOffset[0]];" +
                            "       }" +
                            "   }" +
                            "}" +
                            "return null;" +
                            "function getAnchorPhrase(){" +
                            "   var selection = window.getSelection();" +
                            "   if(selection != null && selection.anchorNode != null){" +
                            "       var node = selection.anchorNode;" +
                            "       do{" +
                            "           if(node.nodeType == Node.ELEMENT_NODE){" +
                            "               if(node.tagName.toLowerCase() == \"span\"" +
                            "                   && node.id != null && 0 < node.id.length){" +
                            "                   return node;" +
                            "               }" +
                            "           }" +
                            "           node = node.parentNode;" +
                            "       } while(node != null);" +
                            "   }" +
                            "   return null;}" +
                            "function getFocusPhrase(){" +
                            "   var selection = window.getSelection();" +
                            "   if(selection != null && selection.focusNode != null){" +
                            "       var node = selection.focusNode;" +
                            "       do{" +
                            "           if(node.nodeType == Node.ELEMENT_NODE){" +
                            "               if(node.tagName.toLowerCase() == \"span\"" +
                            "                   && node.id != null && 0 < node.id.length){" +
                            "                   return node;" +
                            "               }" +
                            "           }" +
                            "           node = node.parentNode;" +
                            "       } while(node != null);" +
                            "   }" +
                            "   return null;" +
                            "}" +
                            "function getRubyNodeOffset(offset, node, anchor){" +
                            "   if(node == anchor){" +
                            "       return false;" +
                            "   }else{" +
                            "       if(node.nodeType != Node.TEXT_NODE){" +
                            "           if(node.hasChildNodes() == true){" +
                            "               for(var i=0; i<node.childNodes.length; i++){" +
                            "                   if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                            "                       if(i < node.childNodes.length - 1){" +
                            "                           if(node.childNodes[i+1].localName != null){" +
                            "                               if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){" +
                            "                                   offset[1] = node.childNodes[i+1].textContent.length;" +
                            "                               }" +
                            "                           }" +
                            "                       }" +
                            "                       return false;" +
                            "                   }" +
                            "               }" +
                            "           }" +
                            "       }else{" +
                            "           offset[0] += node.textContent.length;" +
                            "       }" +
                            "   }" +
                            "   return true;" +
                            "}" +
                            "function getAllPhraseId(){" +
                            "   var elements = document.getElementsByTagName(\"span\");" +
                            "   var ids = new Array();" +
                            "   for(var i=0; i<elements.length; i++){" +
                            "       if(elements[i].id != null && 0 < elements[i].id.length){" +
                            "           ids.push(elements[i].id);" +
                            "       }" +
                            "   }" +
                            "   return ids;" +
                            "}" +
                            "')");

                            // In fetch, each offset counts text characters from the phrase start
                            // to the selection point. getRubyNodeOffset walks the phrase
                            // depth-first, adding every text node's length including rt readings,
                            // and returns false to stop once it meets the selection node. If the
                            // child holding that node is followed by an rt sibling, the rt length
                            // goes into offset[1] and is added only when the selection offset is
                            // above zero. Example: <ruby>漢<rt>かん</rt></ruby>字 with the caret after
                            // 漢 gives 0 + 1 + 2 = 3.
                            using (fetch)
                                {
                                    // Only the ids at positions 0 and 2 are read below; the
                                    // offsets at 1 and 3 are not used by this method.
                                    dynamic selectedinfo = fetch();

                                    if (selectedinfo != null)
                                    {
                                        // The JavaScript array comes back as object[] and each
                                        // element is cast to string, giving the same list of ids
                                        // the fetch script ordered by.
                                        List<string> allIds = new List<string>(
                                            Array.ConvertAll((object[])getAllIds(), delegate(object value) { return (string)value; }));

                                        // fetch already puts the earlier phrase first, so
                                        // anchorindex is normally the lower index, but the
                                        // comparison handles either order. FindIndex returns the
                                        // first matching id.
                                        int anchorindex = allIds.FindIndex(delegate (string id) { return (string)selectedinfo[0] == id; });
                                        int focusindex = allIds.FindIndex(delegate (string id) { return (string)selectedinfo[2] == id; });
                                        if (anchorindex < focusindex)
                                        {
                                            // GetRange takes a start and a count, and count = end
                                            // − start + 1 includes both ends; for example, indices
                                            // 1 and 3 give three ids.
                                            list.AddRange(allIds.GetRange(anchorindex, focusindex - anchorindex + 1));
                                        }
                                        else
                                        {
                                            // Also reached when both ends are in the same phrase,
                                            // where equal indices give a range of exactly one id.
                                            list.AddRange(allIds.GetRange(focusindex, anchorindex - focusindex + 1));
                                        }
                                    }
                                }
                        }
                }

                return list.ToArray();
            }
            finally
            {
                slimLock.ExitReadLock();
            }
        }
    }
}
