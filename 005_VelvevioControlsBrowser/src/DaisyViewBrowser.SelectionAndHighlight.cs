/*
 * Reads the current selection and element contents from the loaded DAISY document by running
 * JavaScript in the Awesomium view, and exposes the colours and single-highlight state held by
 * fontManager and singleHighlightManager. Each script is built as the source of a JavaScript new
 * Function expression. Evaluating it yields a function object, which is called through dynamic,
 * and a using block then disposes the wrapper. The two selection properties run without slimLock
 * and return an empty string before the document is complete. The colour properties, the highlight
 * methods and both GetInnerHtml overloads go through slimLock as readers or writers. Only the
 * single-id GetInnerHtml retries failed browser calls.
 */
using System;
using System.Drawing;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    /// <summary>
    /// DAISYデータ用表示ブラウザー
    /// 選択範囲のIDを取得する
    /// 単一色の付加と解除を行う
    /// </summary>
    public partial class DaisyViewBrowser : ViewBrowser
    {
        #region プロパティ
        /// <summary>ドキュメント上で選択しているIDをカンマ区切りで取得する</summary>
        public string CurrentRangeIDAndFigure
        {
            get
            {
                // Before the document has finished loading, no script is run and the property
                // returns an empty string; this getter does not take slimLock.
                if (IsDocumentCompleated)    
                {
                    // The whole script is the body of a JavaScript new Function call inside single
                    // quotes, so its string literals use escaped double quotes, and any single
                    // quote added to the body would end it early. Evaluating the expression yields
                    // a function object rather than the text. Inside, getCurrentIDFigureNode
                    // starts from the selection's anchor or focus node. It climbs parentNode links
                    // to the nearest element that has a non-empty id or is a figure, figcaption,
                    // td, ul or li element, skipping text nodes on the way up.
                    dynamic jso = (JSObject)ExecuteJavascriptWithResult("new Function('var anchorphrase = getCurrentIDFigureNode(true);var focusphrase = getCurrentIDFigureNode(false);" +
                        "var text = \"\";" +
                        "if(anchorphrase != null && focusphrase != null){" +
                            "if(anchorphrase == focusphrase){" +
                                "if(anchorphrase.id != null && 0 < anchorphrase.id.length){" +
                                    "text = anchorphrase.id;" +
                                "}else{" +
                                    "text = anchorphrase.tagName.toLowerCase();" +
                                "}" +
                            "}else{" +
                                "if(anchorphrase.id != null && 0 < anchorphrase.id.length){" +
                                    "text = anchorphrase.id;" +
                                "}else{" +
                                    "text = anchorphrase.tagName.toLowerCase();" +
                                "}" +
                                "text = text + \",\";" +
                                "if(focusphrase.id != null && 0 < focusphrase.id.length){" +
                                    "text = text + focusphrase.id;" +
                                "}else{" +
                                    "text = text + focusphrase.tagName.toLowerCase();" +
                                "}" +
                            "}" +
                        "}else{" +
                            "if(anchorphrase != null){" +
                                "if(anchorphrase.id != null && 0 < anchorphrase.id.length){" +
                                    "text = anchorphrase.id;" +
                                "}else{" +
                                    "text = anchorphrase.tagName.toLowerCase();" +
                                "}" +
                            "}" +
                            "text = text + \",\";" +
                            "if(focusphrase != null){" +
                                "if(focusphrase.id != null && 0 < focusphrase.id.length){" +
                                    "text = text + focusphrase.id;" +
                                "}else{" +
                                    "text = text + focusphrase.tagName.toLowerCase();" +
                                "}" +
                            "}" +
                        "}" +
                        "return text;" +
                        "function getCurrentIDFigureNode(isAnchor){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null){" +
                                "var node = null;" +
                                "if(isAnchor == true  && selection.anchorNode != null){" +
                                    "var node = selection.anchorNode;" +
                                "}" +
                                "if(isAnchor == false  && selection.focusNode != null){" +
	                                "var node = selection.focusNode;" +
	                            "}" +
                                "if(node != null){" +
                                    "do{" +
                                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                                            "if(node.id != null && 0 < node.id.length){" +
                                                "return node;" +
                                            "}" +
                                            "if(node.tagName.toLowerCase() == \"figure\"){" +
                                                "return node;" +
                                            "}" +
                                            "if(node.tagName.toLowerCase() == \"figcaption\"){" +
                                                "return node;" +
                                            "}" +
                                            "if(node.tagName.toLowerCase() == \"td\"){" +
                                                "return node;" +
                                            "}" +
                                            "if(node.tagName.toLowerCase() == \"ul\" || node.tagName.toLowerCase() == \"li\" ){" +
                                                "return node;" +
                                            "}" +
                                        "}" +
                                        "node = node.parentNode;" +
                                    "} while(node != null);" +
                                "}" +
                            "}" +
                            "return null;" +
                        "}" +
                        "function getFigureIDNode(figure){" +
                            "var elements = figure.getElementsByTagName(\"*\");" +
                            "for(var i=0; i<elements.length; i++){" +
                                "if(elements[i].tagName.toLowerCase() == \"table\"){" +
                                    "return getNextIDNode(figure);" +
                                "}" +
                                "if(elements[i].tagName.toLowerCase() == \"img\"){" +
                                    "if(elements[i].id != null && 0 < elements[i].id.length){" +
                                        "return elements[i];" +
                                    "}" +
                                    "return null;" +
                                "}" +
                            "}" +
                            "return null;" +
                        "}" +
                        "function getNextIDNode(node){" +
                            "var next;" +
                            "do{" +
                                "next = getNextTag(node);" +
                                "if(next != null){" +
                                "if(next.id != null && 0 < next.id.length){" +
                                    "return next;" +
                                "}" +
                                "var elements = next.getElementsByTagName(\"*\");" +
                                "for(var i=0; i<elements.length; i++){" +
                                    "if(elements[i].id != null && 0 < elements[i].id.length){" +
                                        "return elements[i];" +
                                    "}" +
                                "}" +
                                "node = next;" +
                            "}" +
                        "} while(next != null);" +
                        "return null;" +
                        "}" +
                        "function getNextTag(node){" +
                            "do{" +
                                "if(node.nextSibling != null){" +
                                    "if(node.nextSibling.nodeType == Node.ELEMENT_NODE){" +
                                        "return node.nextSibling;" +
                                    "}" +
                                    "node = node.nextSibling;" +
                                "}else{" +
                                "node = node.parentNode;" +
                            "}" +
                        "} while(node != null);" +
                        "return null;" +

                        "}" +
                        "function getNextIDNode(node){" +
                            "var next;" +
                            "do{" +
                                "next = getNextTag(node);" +
                                "if(next != null){" +
                                "if(next.id != null && 0 < next.id.length){" +
                                    "return next;" +
                                "}" +
                                "var elements = next.getElementsByTagName(\"*\");" +
                                "for(var i=0; i<elements.length; i++){" +
                                    "if(elements[i].id != null && 0 < elements[i].id.length){" +
                                        "return elements[i];" +
                                    "}" +
                                "}" +
                                "node = next;" +
                            "}" +
                        "} while(next != null);" +
                        "return null;" +
                        "}" +
                        "function getNextTag(node){" +
                            "do{" +
                                "if(node.nextSibling != null){" +
                                    "if(node.nextSibling.nodeType == Node.ELEMENT_NODE){" +
                                        "return node.nextSibling;" +
                                    "}" +
                                    "node = node.nextSibling;" +
                                "}else{" +
                                "node = node.parentNode;" +
                            "}" +
                        "} while(node != null);" +
                        "return null;" +
                   "}')");
                    // The using block disposes the JavaScript function wrapper once the call below
                    // has returned or thrown.
                    using (jso)
                    {
                        // A null result from evaluating the script skips the call and falls
                        // through to the empty string.
                        if (jso != null)
                        {
                            // When anchor and focus resolve to the same element, the result is one
                            // token: its id, or else its lower-case tag name. When they differ,
                            // the two tokens are joined by a comma. For example, selecting from a
                            // span inside a p with id p1 to a td without id gives "p1,td". An end
                            // that resolves to nothing contributes an empty token, so no selection
                            // at all yields ",".
                            dynamic text = jso();
                            if(text != null)
                            {
                                return (string)text;
                            }
                        }
                    }
                }
                // Reached when the document is not complete or nothing came back from the script,
                // so callers always get a string, never null.
                return string.Empty;
            }
        }
        /// <summary>ドキュメント上にフォーカスを設定している要素のIDを取得する</summary>
        public string CurrentFocusID
        {
            get
            {
                // As in CurrentRangeIDAndFigure, an incomplete document returns the empty string
                // without running script or taking slimLock.
                if (IsDocumentCompleated)    
                {
                    // Only the focus end of the selection is used. Climbing from the focus node,
                    // the first element with a non-empty id is returned directly, and a figure
                    // without id is handed to getFigureIDNode. A figcaption, td, ul or li without
                    // id stops the search with null, so a caret inside a plain table cell or list
                    // yields an empty string rather than some ancestor's id.
                    dynamic jso = (JSObject)ExecuteJavascriptWithResult("new Function('var phrase = getCurrentIDFocusNode();" +
                        "if(phrase != null){" +
                        "return phrase.id;" +
                        "}else{" +
                        "return null;" +
                        "}" +

                        "function getCurrentIDFocusNode(){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null && selection.focusNode != null){" +
	                            "var node = selection.focusNode;" +
                                "do{" +
                                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                                        "if(node.id != null && 0 < node.id.length){" +
                                            "return node;" +
                                        "}" +
                                        "if(node.tagName.toLowerCase() == \"figure\"){" +
                                            "return getFigureIDNode(node);" +
                                        "}" +
                                        "if(node.tagName.toLowerCase() == \"figcaption\"){" +
                                            "return null;" +
                                        "}" +
                                        "if(node.tagName.toLowerCase() == \"td\"){" +
                                            "return null;" +
                                        "}" +
                                        "if(node.tagName.toLowerCase() == \"ul\" || node.tagName.toLowerCase() == \"li\" ){" +
                                            "return null;" +
                                        "}" +
                                    "}" +
                                    "node = node.parentNode;" +
                                "} while(node != null);" +
                            "}" +
                            "return null;" +
                         "}" +
                        "function getFigureIDNode(figure){" +
                            "var elements = figure.getElementsByTagName(\"*\");" +
                            "for(var i=0; i<elements.length; i++){" +
                                "if(elements[i].tagName.toLowerCase() == \"table\"){" +
                                    "return getNextIDNode(figure);" +
                                "}" +
                                "if(elements[i].tagName.toLowerCase() == \"img\"){" +
                                    "if(elements[i].id != null && 0 < elements[i].id.length){" +
                                        "return elements[i];" +
                                    "}" +
                                    "return null;" +
                                "}" +
                            "}" +
                            "return null;" +
                        "}" +
                        "function getNextIDNode(node){" +
                            "var next;" +
                            "do{" +
                                "next = getNextTag(node);" +
                                "if(next != null){" +
                                "if(next.id != null && 0 < next.id.length){" +
                                    "return next;" +
                                "}" +
                                "var elements = next.getElementsByTagName(\"*\");" +
                                "for(var i=0; i<elements.length; i++){" +
                                    "if(elements[i].id != null && 0 < elements[i].id.length){" +
                                        "return elements[i];" +
                                    "}" +
                                "}" +
                                "node = next;" +
                            "}" +
                        "} while(next != null);" +
                        "return null;" +
                        "}" +
                        "function getNextTag(node){" +
                            "do{" +
                                "if(node.nextSibling != null){" +
                                    "if(node.nextSibling.nodeType == Node.ELEMENT_NODE){" +
                                        "return node.nextSibling;" +
                                    "}" +
                                    "node = node.nextSibling;" +
                                "}else{" +
                                "node = node.parentNode;" +
                            "}" +
                        "} while(node != null);" +
                        "return null;" +

                        "}" +
                        "function getNextIDNode(node){" +
                            "var next;" +
                            "do{" +
                                "next = getNextTag(node);" +
                                "if(next != null){" +
                                "if(next.id != null && 0 < next.id.length){" +
                                    "return next;" +
                                "}" +
                                "var elements = next.getElementsByTagName(\"*\");" +
                                "for(var i=0; i<elements.length; i++){" +
                                    "if(elements[i].id != null && 0 < elements[i].id.length){" +
                                        "return elements[i];" +
                                    "}" +
                                "}" +
                                "node = next;" +
                            "}" +
                        "} while(next != null);" +
                        "return null;" +
                        "}" +
                        "function getNextTag(node){" +
                            "do{" +
                                "if(node.nextSibling != null){" +
                                    "if(node.nextSibling.nodeType == Node.ELEMENT_NODE){" +
                                        "return node.nextSibling;" +
                                    "}" +
                                    "node = node.nextSibling;" +
                                "}else{" +
                                "node = node.parentNode;" +
                            "}" +
                        "} while(node != null);" +
                        "return null;" +
                   "}')");
                    using (jso)
                    {
                        // getFigureIDNode scans the figure's descendants in document order and
                        // acts on the first table or img it meets. A table sends the search past
                        // the figure: getNextIDNode and getNextTag step through following
                        // siblings, climbing to parents when siblings run out, and return the
                        // first element that has an id or contains one. An img is returned only if
                        // it has its own id. For example, a figure holding a table and followed by
                        // a p with id p5 gives "p5".
                        dynamic text = jso();
                        // The script returns phrase.id or null, so a null here means no qualifying
                        // element was found and the getter falls through to the empty string.
                        if(text != null)
                        {
                            return (string)text;
                        }
                        
                    }
                    
                }
                return string.Empty;
            }
        }
        /// <summary>フォントの色</summary>
        public Color SingleFontColor
        {
            get
            {
                // Colour reads take slimLock as readers, so several readers may run together while
                // writers are kept out.
                slimLock.EnterReadLock();
                try
                {
                    return fontManager.FontColor;
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }
            set
            {
                // Writes take the write lock, so the colour does not change while GetInnerHtml or
                // another reader holds slimLock.
                slimLock.EnterWriteLock();
                try
                {
                    fontManager.FontColor = value;
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }
        }
        /// <summary>背景色</summary>
        public Color SingleBackColor
        {
            get
            {
                // Same read-lock pattern as SingleFontColor, applied to the background colour kept
                // by fontManager.
                slimLock.EnterReadLock();
                try
                {
                    return fontManager.BackgroundColor;
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }
            set
            {
                // Same write-lock pattern as the SingleFontColor setter.
                slimLock.EnterWriteLock();
                try
                {
                    fontManager.BackgroundColor = value;
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }
        }
        /// <summary>単一指定ハイライト背景色</summary>
        public Color SingleHighlightColor
        {
            get
            {
                // The highlight colours live in singleHighlightManager, apart from fontManager's
                // ordinary colours, but share the same lock.
                slimLock.EnterReadLock();
                try
                {
                    return singleHighlightManager.BackgroundColor;
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }
            set
            {
                // Writing the highlight background takes the write lock like the other colour
                // setters.
                slimLock.EnterWriteLock();
                try
                {
                    singleHighlightManager.BackgroundColor = value;
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }
        }
        /// <summary>単一指定ハイライトフォント色</summary>
        public Color SingleHighlightFontColor
        {
            get
            {
                // Reads the highlight text colour from singleHighlightManager under the read lock.
                slimLock.EnterReadLock();
                try
                {
                    return singleHighlightManager.FontColor;
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }
            set
            {
                // Writes the highlight text colour under the write lock.
                slimLock.EnterWriteLock();
                try
                {
                    singleHighlightManager.FontColor = value;
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// 単一指定ハイライトを行う
        /// </summary>
        /// <param name="id">要素ID</param>
        /// <returns>idが空の場合はfalse、既に指定済みの場合はtrue、それ以外は追加結果を返す</returns>
        public virtual bool SetSingleHighlight(string id)
        {
            // The whole check, clear and add sequence runs under the write lock, so no other
            // caller can change the highlight between the Exist test and the Add.
            slimLock.EnterWriteLock();
            try
            {
                if (!string.IsNullOrEmpty(id))
                {
                    // An id that is already highlighted is left in place and reported as success
                    // without clearing, so repeated calls with the same id do no work.
                    if (!singleHighlightManager.Exist(id))
                    {
                        // Clearing before adding means a new id replaces the previous highlight
                        // instead of joining it; the return value then comes from Add.
                        singleHighlightManager.Clear(true);

                        return singleHighlightManager.Add(id);
                    }
                    
                    return true;
                }
                // A null or empty id removes any current highlight and reports false, so
                // SetSingleHighlight(null) acts like ClearSingleHighlight apart from the result.
                singleHighlightManager.Clear(true);
                return false;
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }
        /// <summary>単一指定ハイライトを解除する</summary>
        public virtual void ClearSingleHighlight()
        {
            slimLock.EnterWriteLock();
            try
            {
                // Uses the same Clear(true) call that SetSingleHighlight makes before adding,
                // under the write lock.
                singleHighlightManager.Clear(true);
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }
        /// <summary>指定idの要素InnerHTMLを取得する</summary>
        /// <param name="id">要素ID</param>
        /// <returns>イメージの場合はalt属性をそれ以外はinnerHTMLを、取得できない場合は空文字を返す</returns>
        public string GetInnerHtml(string id)
        {
            // The read lock is held during each attempt and released for the message pumping and
            // sleeps between them, so writers such as SetSingleHighlight and the colour setters
            // may run in that gap.
            slimLock.EnterReadLock();
            try
            {
                // With the document not yet complete, no attempt is made and the empty string is
                // returned.
                if (IsDocumentCompleated)    
                {
                    // BrowserAccessRetryCnt bounds the number of script attempts; at zero or below
                    // the loop body never runs and the result is empty.
                    for (int cnt = 0; cnt < Velvevio.Controls.Properties.Settings.Default.BrowserAccessRetryCnt; cnt++)
                    {
                        try
                        {
                            // The id is a parameter of the new Function rather than being spliced
                            // into the source, so quotes in the id cannot alter the script. For an
                            // img element the script returns the alt text only when it is
                            // non-empty, and for any other element its innerHTML. It returns null
                            // when no element has that id.
                            dynamic jso = (JSObject)ExecuteJavascriptWithResult("new Function('id','return getInnerHtml(id);" +
                                "function getInnerHtml(id){" +
                                "var elem = document.getElementById(id);" +
                                "if(elem != null){" +
                                    "if(elem.tagName.toLowerCase() == \"img\"){" +
                                        "if(elem.alt != null && elem.alt != \"\"){" +
                                            "return elem.alt;" +
                                        "}else{" +
                                            "return null;" +
                                        "}" +
                                    "}else{" +
                                        "return elem.innerHTML;" +
                                    "}" +
                                "}else{" +
                                    "return null;" +
                                 "}" +
                               "}')");
                            using (jso)
                            {
                                // A null result does not end the loop. The next attempt runs at
                                // once, without the wait used after an exception, so an unknown id
                                // or an img without alt is queried BrowserAccessRetryCnt times
                                // before the empty string is returned.
                                dynamic text = jso(id);
                                if (text != null)
                                {
                                    return (string)text;
                                }
                            }
                        }
                        catch
                        {
                            // Only an exception leads here. With BrowserAccessRetryCnt of 3,
                            // failures at cnt 0 and 1 wait and retry, while a failure at cnt 2
                            // makes cnt+1 equal 3 and returns the empty string at once.
                            if(cnt+1 == Velvevio.Controls.Properties.Settings.Default.BrowserAccessRetryCnt)
                            {
                                return string.Empty;
                            }
                            else
                            {
                                slimLock.ExitReadLock();
                                try
                                {
                                    // Pending Windows Forms messages are processed, then the
                                    // thread sleeps for BrowserAccessRetryIntarval before the next
                                    // attempt.
                                    System.Windows.Forms.Application.DoEvents();
                                    System.Threading.Thread.Sleep(Velvevio.Controls.Properties.Settings.Default.BrowserAccessRetryIntarval);
                                }
                                finally
                                {
                                    // Re-entering in finally keeps the lock balanced: the outer
                                    // finally always calls ExitReadLock, so the read lock must be
                                    // held again even if DoEvents or Sleep throws.
                                    slimLock.EnterReadLock();
                                }
                                // Goes straight to the next attempt with the read lock held again.
                                continue;
                            }
                        }
                    }
                }
                return string.Empty;
            }
            finally
            {
                slimLock.ExitReadLock();
            }
        }
        /// <summary>指定idの要素InnerHTMLを取得する</summary>
        /// <param name="ids">要素ID配列</param>
        /// <returns>順番に対応した結果にInnerHTMLを取得した配列／取得できない場合はnullを返す</returns>
        public string[] GetInnerHtml(string[] ids)
        {
            slimLock.EnterReadLock();
            try
            {
                // Unlike the single-id overload, this makes one attempt with no retry, and an
                // incomplete document yields null rather than an empty string.
                if (IsDocumentCompleated)    
                {
                    // All ids go through one script call. The loop returns null as soon as any id
                    // has no element or names an img without alt text, so the result is all or
                    // nothing. An element whose innerHTML is empty still contributes an empty
                    // string.
                    dynamic jso = (JSObject)ExecuteJavascriptWithResult("new Function('ids','var texts = new Array();" +
                                "for(var i=0; i<ids.length; i++){" +
                                    "var html = getInnerHtml(ids[i]);" +
                                    "if(html != null){" +
                                        "texts.push(html);" +
                                    "}else{" +
                                        "return null;" +
                                    "}" +
                                "}" +
                                "return texts;" +
                                "function getInnerHtml(id){" +
                                "var elem = document.getElementById(id);" +
                                "if(elem != null){" +
                                    "if(elem.tagName.toLowerCase() == \"img\"){" +
                                        "if(elem.alt != null && elem.alt != \"\"){" +
                                            "return elem.alt;" +
                                        "}else{" +
                                            "return null;" +
                                        "}" +
                                    "}else{" +
                                        "return elem.innerHTML;" +
                                    "}" +
                                "}else{" +
                                    "return null;" +
                                 "}" +
                               "}')");
                    using (jso)
                    {
                        // The .NET array is passed as the script's ids argument and read there by
                        // length and index, and the returned JavaScript array comes back as
                        // object[]. An empty ids array makes the script return an empty array, so
                        // the result is an empty array rather than null.
                        object[] texts = jso(ids);
                        if (texts != null)
                        {
                            // Each element is cast to string in order, so position i of the result
                            // matches ids[i].
                            return Array.ConvertAll(texts, (value) => { return (string)value; });
                        }

                    }
                }
                // null stands for any failure, including a single missing id, so callers must
                // check it before indexing.
                return null;
            }
            finally
            {
                slimLock.ExitReadLock();
            }
        }
        #endregion
    }
}
