/*
 * Adds image and element-text editing to the edit browser, with every operation passing through
 * the reader-writer lock slimLock. SetInnerHtml runs injected JavaScript under a read lock. The
 * image operations take the write lock, delegate to imageManager viewed as an ImageEditManager,
 * and raise RollbackHTML when the manager reports failure. InsertImage and EditImage share the
 * same script, which finds the figure holding the selection and the id of the next element with an
 * id after it. Sentence additions, creations and deletions are collected in a
 * SentenceChangedEventArgs and raised through SentenceChanged only after the write lock has been
 * released.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {

        /// <summary>
        /// Returns false if the document has not finished loading, if innerHtml is null or empty,
        /// or if the script throws. Otherwise it returns true once the script has run, even if no
        /// element has that id, because the script then does nothing.
        /// </summary>
        public bool SetInnerHtml(string id, string innerHtml)
        {
            slimLock.EnterReadLock();
            try
            {
                if (IsDocumentCompleated)
                {
                    if (!string.IsNullOrEmpty(innerHtml))
                    {
                        try
                        {
                            // The script builds a function of (value, id). For an img element it
                            // replaces alt only when alt is already non-empty, so an image without
                            // alt text is left unchanged. For any other element it replaces
                            // innerHTML.
                            dynamic function = (JSObject)ExecuteJavascriptWithResult("new Function('value','id','var elem = document.getElementById(id);if(elem != null){if(elem.tagName.toLowerCase() == \"img\"){if(elem.alt != null && elem.alt != \"\"){elem.alt = value;}}else{elem.innerHTML = value;}}')");
                            using ((JSObject)function) {
                                // The JSValue arguments are passed in the order the script
                                // declares them: value first, then id.
                                function(new JSValue(innerHtml), new JSValue(id));
                                return true;
                            }
                        }
                        catch
                        {
                            return false;

                        }
                    }
                    return false;
                }
                return false;
            }
            finally
            {
                slimLock.ExitReadLock();
            }
        }

        public string SetBodyInnerHtml(string innerHtml)
        {
            return string.Empty;
        }

        /// <summary>
        /// Deletes the current image through the manager while holding the write lock. The false
        /// argument is passed as it stands.
        /// </summary>
        public bool DeleteImage()
        {
            slimLock.EnterWriteLock();
            bool isDelete = false;
            try
            {
                isDelete = ((ImageEditManager)imageManager).Delete(false);
                if (!isDelete)
                {
                    // On failure RollbackHTML is raised with null arguments, unlike InsertImage
                    // and EditImage, which pass their collected event args.
                    if (RollbackHTML != null) RollbackHTML(this, null);
                }
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
            return isDelete;
        }

        /// <summary>
        /// Inserts an image and, depending on the flags, records new alt and caption sentences so
        /// that listeners can update their phrase lists.
        /// </summary>
        public bool InsertImage(string insertId, Image image, bool isSetAltID, bool isSetCaptionID)
        {
            slimLock.EnterWriteLock();
            SentenceChangedEventArgs eventArgs = new SentenceChangedEventArgs();
            bool isNotify = false;
            bool isInsert = false;
            try
            {
                // The IDs are assigned before Add so the manager stores the image with them. A
                // flag that is not set clears that ID to empty, which later decides which phrase
                // gets selected.
                image.AltID = isSetAltID ? NewTextIDString : string.Empty;
                image.CaptionID = isSetCaptionID ? NewTextIDString : string.Empty;
                isInsert = ((ImageEditManager)imageManager).Add(insertId, image);
                if (isInsert)
                {
                    ((ImageEditManager)imageManager).Update(true);
                    // With no caller-supplied anchor, the anchor is taken from the live document
                    // after Update(true). It is the id of the first element with an id that
                    // follows the figure containing the selection, or empty when nothing follows.
                    if (string.IsNullOrEmpty(insertId))
                    {
                        // getCurrentFigure climbs from the selection's anchor node to the nearest
                        // figure ancestor. getNextTag steps to the next element sibling, rising
                        // through parents when a level runs out. getNextIDNode returns that
                        // element if it has an id, otherwise its first descendant that has one,
                        // and keeps walking forward until the document ends.
                        dynamic function = (JSObject)ExecuteJavascriptWithResult("new Function('var figure = getCurrentFigure(null);if(figure != null){var phrase = getNextIDNode(figure);if(phrase != null){return phrase.id;}}return null;function getNextIDNode(node){var next;do{next = getNextTag(node);if(next != null){if(next.id != null && 0 < next.id.length){return next;}var elements = next.getElementsByTagName(\"*\");for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){return elements[i];}}node = next;}} while(next != null);return null;}function getNextTag(node){do{if(node.nextSibling != null){if(node.nextSibling.nodeType == Node.ELEMENT_NODE){return node.nextSibling;}node = node.nextSibling;}else{node = node.parentNode;}} while(node != null);return null;}function getCurrentFigure(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){return node;}}node = node.parentNode;} while(node != null);return null;}')");
                        using ((JSObject)function)
                        {
                            if (function != null)
                            {
                                dynamic val = function();
                                if (val != null)
                                {
                                    insertId = (string)val;
                                }
                                else
                                {
                                    insertId = string.Empty;
                                }
                            }
                        }
                    }
                    if (isSetAltID)
                    {
                        // An empty anchor means there is no following phrase. The sentence is then
                        // recorded as AddSentence with true as the fourth argument; otherwise it
                        // is recorded as CreateSentence against the anchor id.
                        if (insertId == string.Empty)
                        {
                            eventArgs.AddItem(SentenceChangedEventArgs.ChangedTypes.AddSentence, image.AltID, insertId, true, false, image.TtsType);
                        }
                        else
                        {
                            eventArgs.AddItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence, image.AltID, insertId, false, false, image.TtsType);
                        }
                    }
                    if (isSetCaptionID)
                    {
                        if (insertId == string.Empty)
                        {
                            eventArgs.AddItem(SentenceChangedEventArgs.ChangedTypes.AddSentence, image.CaptionID, insertId);
                        }
                        else
                        {

                            eventArgs.AddItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence, image.CaptionID, insertId, false, false);
                        }
                    }
                    // With no subscribers or no recorded changes, the method returns early and
                    // isNotify stays false, so the finally block raises nothing.
                    if (SentenceChanged == null || eventArgs.ChangedPhraseList.Count <= 0) return isInsert;
                    // Selection prefers the new alt sentence, then the caption, then the anchor.
                    // For example, when only the caption flag is set, AltID is empty and the
                    // caption ID is selected.
                    if (image.AltID != string.Empty)
                    {
                        eventArgs.SelectPhraseID = image.AltID;
                    }
                    else if (image.CaptionID != string.Empty)
                    {
                        eventArgs.SelectPhraseID = image.CaptionID;
                    }
                    else
                    {
                        eventArgs.SelectPhraseID = insertId;
                    }
                    // The event is not raised here. Raising it in the finally block after
                    // ExitWriteLock means handlers run without the write lock held and can call
                    // back into locked methods.
                    isNotify = true;
                    return isInsert;
                }
                // Only reached when Add fails; listeners get the still-empty event args for the
                // rollback.
                if (RollbackHTML != null) RollbackHTML(this, eventArgs);
            }
            finally
            {
                slimLock.ExitWriteLock();
                // Runs after the lock is released on every exit path, but fires only when the
                // success branch set isNotify.
                if (isNotify && SentenceChanged != null) SentenceChanged(this, eventArgs);
            }
            return isInsert;
        }

        /// <summary>
        /// 画像の副文と注釈を編集する
        /// </summary>
        /// <param name="image">編集する画像の情報</param>
        /// <param name="isSetAltID">副文を付ける場合はフラグを立てる</param>
        /// <param name="isSetCaptionID">注釈を付ける場合はフラグを立てる</param>
        /// <param name="isDeleteAltID">除去対象の副文だった場合はフラグを立てる</param>
        /// <param name="isDeleteCaptionID">除去対象の注釈だった場合はフラグを立てる</param>
        public bool EditImage(Image image, bool isSetAltID, bool isSetCaptionID, bool isDeleteAltID, bool isDeleteCaptionID)
        {
            slimLock.EnterWriteLock();
            SentenceChangedEventArgs eventArgs = new SentenceChangedEventArgs();
            bool isNotify = false;
            bool isSet = false;
            try
            {
                string insertId = string.Empty;
                // Unlike InsertImage, the anchor is always looked up from the current selection
                // here, because editing has no caller-supplied insertion point.
                dynamic function = (JSObject)ExecuteJavascriptWithResult("new Function('var figure = getCurrentFigure(null);if(figure != null){var phrase = getNextIDNode(figure);if(phrase != null){return phrase.id;}}return null;function getNextIDNode(node){var next;do{next = getNextTag(node);if(next != null){if(next.id != null && 0 < next.id.length){return next;}var elements = next.getElementsByTagName(\"*\");for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){return elements[i];}}node = next;}} while(next != null);return null;}function getNextTag(node){do{if(node.nextSibling != null){if(node.nextSibling.nodeType == Node.ELEMENT_NODE){return node.nextSibling;}node = node.nextSibling;}else{node = node.parentNode;}} while(node != null);return null;}function getCurrentFigure(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){return node;}}node = node.parentNode;} while(node != null);return null;}')");
                using ((JSObject)function)
                {
                    if (function != null)
                    {
                        dynamic phraseId = function();
                        if (phraseId != null)
                        {
                            insertId = (string)phraseId;
                        }
                        else
                        {
                            insertId = string.Empty;
                        }
                    }
                }

                if (isSetAltID)
                {
                    // A fresh ID is assigned even if the image already had alt text, so the new
                    // sentence gets a new identity.
                    image.AltID = NewTextIDString;

                    if (insertId == string.Empty)
                    {
                        eventArgs.AddItem(SentenceChangedEventArgs.ChangedTypes.AddSentence, image.AltID, insertId, true, false, image.TtsType);
                    }
                    else if (image.CaptionID != string.Empty)
                    {
                        // When the image already has a caption, the new alt sentence is anchored
                        // on the caption's ID instead of the following phrase. For example, with
                        // both flags set, anchor "p5" and no existing caption: alt gets a new ID A
                        // anchored on "p5". The caption then gets a new ID C, and since AltID is A
                        // it is anchored on A.
                        eventArgs.AddItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence, image.AltID, image.CaptionID, false, false, image.TtsType);
                    }
                    else
                    {
                        eventArgs.AddItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence, image.AltID, insertId, false, false, image.TtsType);
                    }
                }
                if (isSetCaptionID)
                {
                    image.CaptionID = NewTextIDString;
                    if (insertId == string.Empty)
                    {
                        eventArgs.AddItem(SentenceChangedEventArgs.ChangedTypes.AddSentence, image.CaptionID, insertId);
                    }
                    else if (image.AltID != string.Empty)
                    {
                        // AltID here can be the ID assigned just above, so a caption added
                        // together with alt text is placed relative to that new alt sentence.
                        eventArgs.AddItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence, image.CaptionID, image.AltID);
                    }
                    else
                    {
                        eventArgs.AddItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence, image.CaptionID, insertId, false, false);
                    }
                }
                // The deletion is recorded with the current ID before it is cleared, so listeners
                // learn which sentence to drop. The cleared value then reaches Set.
                if (isDeleteAltID)
                {
                    eventArgs.AddItem(SentenceChangedEventArgs.ChangedTypes.DeleteSentence, image.AltID, string.Empty);
                    image.AltID = string.Empty;
                }
                if (isDeleteCaptionID)
                {
                    eventArgs.AddItem(SentenceChangedEventArgs.ChangedTypes.DeleteSentence, image.CaptionID, string.Empty);
                    image.CaptionID = string.Empty;
                }
                // The manager applies all the ID changes at once. The collected events are only
                // raised if this succeeds.
                isSet = ((ImageEditManager)imageManager).Set(image);
                if (isSet)
                {
                    if (SentenceChanged == null || eventArgs.ChangedPhraseList.Count <= 0) return isSet;
                    if (image.AltID != string.Empty)
                    {
                        eventArgs.SelectPhraseID = image.AltID;
                    }
                    else if (image.CaptionID != string.Empty)
                    {
                        eventArgs.SelectPhraseID = image.CaptionID;
                    }
                    else
                    {
                        // With no alt and no caption left, the following phrase is selected at
                        // index 0.
                        eventArgs.SelectPhraseID = insertId;
                        eventArgs.SelectPhraseIndex = 0;
                    }
                    isNotify = true;
                    return isSet;
                }
                else
                {
                    isNotify = false;
                    // On failure the collected event args are passed to RollbackHTML instead of
                    // SentenceChanged.
                    if (RollbackHTML != null) RollbackHTML(this, eventArgs);
                }
            }
            finally
            {
                slimLock.ExitWriteLock();
                if (isNotify && SentenceChanged != null) SentenceChanged(this, eventArgs);
            }
            return isSet;
        }

        /// <summary>
        /// Return the image information in the figure cursor is in.
        /// </summary>
        /// <returns>Image information</returns>
        public Image GetImage()
        {
            // Returns null unless the browser is content-editable and the document has finished
            // loading. No lock is taken here.
            if (isContentEditable && IsDocumentCompleated)
            {
                return (Image)((ImageEditManager)imageManager).GetFigure();
            }
            return null;
        }

        /// <summary>
        /// Return the image's every uri in the figure which include the cursor.
        /// </summary>
        /// <returns>uris in the concerning figure</returns>
        public List<string> GetImageUrisInFigure()
        {
            // Delegates without checking the document state or taking the lock.
            return ((ImageEditManager)imageManager).GetImageUirsInFigure();
        }

        /// <summary>
        /// Return the image's every uri in the row which include the cursor.
        /// </summary>
        /// <returns>uris in the concerning row</returns>
        public List<string> GetImageUrisInTableRow()
        {
            // The row and column lookups come from tableManager rather than the image manager.
            return tableManager.GetImageUirsInTableRow();
        }

        /// <summary>
        /// Return the image's every uri in the column which include the cursor.
        /// </summary>
        /// <returns>uris in the concerning column</returns>
        public List<string> GetImageUrisInTableColumn()
        {
            return tableManager.GetImageUirsInTableColumn();
        }
    }
}
