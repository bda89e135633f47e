/*
 * Hosts one editable phrase in a browser control and moves the selection between ruby annotations
 * and runs of kanji in it. LoadInitialHtml and SetPhraseText write the phrase HTML into a span
 * with a fixed id, each adding one trailing space that GetCurrentPhraseInnerHtml strips again.
 * MoveNextRuby and MovePrevRuby work out a search start from the current caret or selection. They
 * then ask an injected-JavaScript ruby search and a C# character scan for candidates, select the
 * nearer one and scroll it into view. Only arrow keys get through, both on the WPF side and inside
 * the page, and script calls run under slimLock's write lock.
 */
using System;
using System.Collections.Generic;
using Awesomium.Core;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Controls.Browser;
using System.Diagnostics;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Input;

namespace Velvevio.Renlevan.Authoring.CustomTool
{
    /// <summary>
    /// Besides what the base browser holds, the class keeps a constant span id that every script
    /// and selection call targets, an edit flag exposed through IsEditRuby and an IME flag cleared
    /// on each key-down message. It also keeps the saved ruby start offset and base-text length.
    /// SetRubySetIndex writes those two values and SetRubySetSelection reads them. The first must
    /// therefore run before the second, or the restore points at a stale or zero position.
    /// </summary>
    public class PhraseEditBrowser : DaisyEditBrowser
    {
        #region [定数定義]
        /// <summary>my phrase id</summary>
        private const string MyPhraseID = "t1";
        #endregion
        #region [メンバー変数]
        /// <summary>ルビ編集中フラグ</summary>
        private bool isEditRuby = false;
        /// <summary>ルビ文字選択開始位置</summary>
        private int rubySetSelectionIndex = 0;
        /// <summary>ルビ文字選択長さ</summary>
        private int rubySetBaseTextCount = 0;
        /// <summary>IME入力フラグ</summary>
        private bool isImeInput = false;
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="PhraseEditBrowser"/> class.
        /// </summary>
        public PhraseEditBrowser()
            : base()
        {
            // Every new instance starts with the medium font size and textual ruby display; both
            // are inherited properties set before any HTML is loaded, so a caller wanting other
            // values sets them after construction.
            this.FontSize = FontSizeEnum.Medium;
            this.IsTextuallyRubyVisible = true;
        }

        // ルビ編集中フラグ
        public bool IsEditRuby
        {
            // The getter and setter only read and write isEditRuby; changing it does not touch the
            // loaded page, the selection or key handling in this class.
            get
            {
                return isEditRuby;
            }
            set
            {
                isEditRuby = value;
            }
        }

        public void LoadInitialHtml(string innerHtml)
        {
            // Builds an XHTML page whose body is editable and whose single phrase span carries
            // MyPhraseID, so every later id-based call in this class reaches the caller's markup.
            // The two stylesheet links are relative paths, one for horizontal and one for vertical
            // layout, and resolve against the base the browser gives the loaded HTML.
            string header = "<?xml version=\"1.0\" encoding=\"utf-8\"?><!DOCTYPE html ><html xmlns:epub=\"http://www.idpf.org/2007/ops\" lang=\"ja\" xml:lang=\"ja\" xmlns=\"http://www.w3.org/1999/xhtml\"><meta charset=\"UTF-8\" /><link rel=\"stylesheet\" href=\"../styles/ebook_style_h.css\" type=\"text/css\" class=\"horizontal\" title=\"横組\" /><link rel=\"stylesheet\" href=\"../styles/ebook_style_v.css\" type=\"text/css\" class=\"vertical\" title=\"縦組\" /><title>xxx</title></head><body contenteditable=\"true\">" + "<section>" + "<span id=\"" + MyPhraseID + "\">";
            // Closes the span, section, body and html opened by the header in reverse order; the
            // caller's markup ends up as direct children of the span, which is what the injected
            // search scripts walk.
            string footer = "</span></section></body></html>";
            // Editing is switched on in the control as well as through the body's contenteditable
            // attribute in the header.
            this.IsContentEditable = true;
            // One space is placed after the caller's markup inside the span;
            // GetCurrentPhraseInnerHtml removes exactly one trailing space, so the round trip
            // returns the markup unchanged. Example: innerHtml "ab" is stored as "ab " and read
            // back as "ab".
            this.LoadHTML(header + innerHtml + " " + footer);
        }

        /// <summary>
        /// ブラウザの読み込み開始まで待機する
        /// </summary>
        public void WaitDocumentReady()
        {
            // Polls IsLoading every 50 ms on the calling thread and returns as soon as it is true,
            // which marks that loading has begun rather than finished; if IsLoading never becomes
            // true the loop never returns.
            while (IsLoading == false)
            {
                // Thread.Sleep blocks the calling thread for each 50 ms interval, so anything else
                // that thread would process waits as well.
                System.Threading.Thread.Sleep(50);
            }
        }

        public bool SetPhraseText(string innerHtml)
        {
            try
            {
                // Appends the same single trailing space LoadInitialHtml uses, keeping the span
                // content in the form GetCurrentPhraseInnerHtml expects: the caller's markup plus
                // one extra space at the end.
                bool ret = SetInnerHtml(MyPhraseID, innerHtml + " ");
                // The selection goes to offset 0 with length 0 after the content is replaced, so
                // later navigation starts from the beginning instead of from an offset taken from
                // the old text.
                SetSelRange(MyPhraseID, 0, 0);

                // Returns what SetInnerHtml reported; the selection reset above runs whether that
                // result was true or false.
                return ret;
            }
            catch
            {
                // Any exception from SetInnerHtml or SetSelRange becomes false; if only
                // SetSelRange threw, the new content may already be in place even though false is
                // returned.
                return false;
            }
        }

        public string GetCurrentPhraseInnerHtml()
        {
            // The phrase is read only once the base class reports the document complete; before
            // that an empty string comes back, so callers cannot tell a page still loading from an
            // empty phrase.
            if (IsDocumentCompleated == true)
            {
                string strResult = GetInnerHtml(MyPhraseID);
                // Only the last character is examined and at most one space removed, matching the
                // single space the write paths append. A phrase the user ended with a space keeps
                // it: stored "ab  " (user space plus appended space) reads back as "ab ".
                if (strResult.Substring(strResult.Length - 1).Equals(" ") == true)
                {
                    strResult = strResult.Substring(0, strResult.Length - 1);
                }
                return strResult;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 次ルビ文字へ移動
        /// </summary>
        public void MoveNextRuby()
        {
            // Computes where the forward search begins; with a selection it starts just past that
            // selection, so repeated calls step onward instead of finding the same ruby again.
            int startIndex = GetSearchStartPosition(true);

            // The span's text is the string both searches index into; newline characters are
            // removed so an index counts only the remaining characters, the same units the kanji
            // scan and the script offsets are compared in.
            string strTagText = GetInnerText(PhraseEditBrowser.MyPhraseID);
            strTagText = strTagText.Replace("\n", string.Empty);

            // Both searches move the caret as a probe through SetSelRange and GetRubyText, so the
            // caret position after these two calls means nothing; only the selection set below
            // counts.
            int[] rubyArray = SearchNextRuby(startIndex, strTagText);
            int[] kanjiArray = SearchNextKanji(startIndex, strTagText);

            int selStart, selEnd;
            // The candidate with the smaller start wins; a search that found nothing reports
            // Int32.MaxValue and so loses to any real result, and a tie goes to the ruby. Example:
            // a ruby starting at 5 and a kanji run starting at 3 select the kanji run.
            if (rubyArray[0] <= kanjiArray[0])
            {
                selStart = rubyArray[0];
                selEnd = rubyArray[1];
            }
            else
            {
                selStart = kanjiArray[0];
                selEnd = kanjiArray[1];
            }

            // The chosen start is still Int32.MaxValue only when both searches failed; the caret
            // then goes to the last character offset of the text with nothing selected.
            if (selStart == Int32.MaxValue)
            {
                // 最後尾
                SetSelRange(MyPhraseID, strTagText.Length - 1, 0);
            }
            else
            {
                // SetSelectRange turns the half-open [start, end) pair from the search into a
                // start and a length.
                SetSelectRange(selStart, selEnd);
            }

            // Scrolling comes after the selection is set because the script measures the rectangle
            // of the live selection.
            ScrollToSearchPos();
        }

        /// <summary>
        /// 前ルビ文字へ移動
        /// </summary>
        public void MovePrevRuby()
        {
            // Backward counterpart of MoveNextRuby: with a selection the search starts one
            // character before it, so the current ruby is not found again.
            int startIndex = GetSearchStartPosition(false);

            string strTagText = GetInnerText(PhraseEditBrowser.MyPhraseID);
            strTagText = strTagText.Replace("\n", string.Empty);

            int[] rubyArray = SearchPrevRuby(startIndex, strTagText);
            int[] kanjiArray = SearchPrevKanji(startIndex, strTagText);

            int selStart, selEnd;
            // The candidate with the larger start, the one closest before the caret, wins; a
            // failed search reports Int32.MinValue and so always loses, and a tie goes to the
            // ruby. Example: ruby at 2 and kanji run at 6 select the kanji run.
            if (rubyArray[0] >= kanjiArray[0])
            {
                selStart = rubyArray[0];
                selEnd = rubyArray[1];
            }
            else
            {
                selStart = kanjiArray[0];
                selEnd = kanjiArray[1];
            }

            // Both searches found nothing before the start offset: the caret goes to the beginning
            // of the phrase with no selection.
            if (selStart == Int32.MinValue)
            {
                // 先頭
                SetSelRange(MyPhraseID, 0, 0);
            }
            else
            {
                SetSelectRange(selStart, selEnd);
            }

            ScrollToSearchPos();
        }

        public void SetRubySetIndex()
        {
            int offset;
            int length;
            // The current selection offset and length are saved first as the fallback. They are
            // kept when no ruby is found at the caret or when its reading is empty.
            GetSelectOfset(out offset, out length);
            rubySetSelectionIndex = offset;
            rubySetBaseTextCount = length;

            Ruby ruby = GetRubyText();
            if (ruby != null)
            {
                // Slashes are removed before the reading's length is taken, so they do not count
                // as annotation characters.
                string strRubyText = ruby.RubyText.Replace("/", string.Empty);
                if (0 < strRubyText.Length)
                {
                    // With a non-empty reading, the saved start becomes the ruby's own offset and
                    // the base count becomes its total length minus the reading. Example:
                    // Ruby.Length 5 and RubyText "x/yz" give a reading of 3 and a base count of 2.
                    rubySetSelectionIndex = ruby.Offset;
                    int rudiLength = strRubyText.Length;
                    rubySetBaseTextCount = ruby.Length - rudiLength;
                }
            }
        }

        public void SetRubySetSelection()
        {
            // A length-1 selection is placed at the saved start first, so GetRubyText looks at the
            // ruby beginning there rather than wherever the caret was. If no ruby is found, that
            // one-character selection is what remains.
            SetSelRange(MyPhraseID, rubySetSelectionIndex, 1);

            Ruby ruby = GetRubyText();
            if (ruby != null)
            {
                string strRubyText = ruby.RubyText.Replace("/", string.Empty);
                if (0 < strRubyText.Length)
                {
                    string strRubyTextDir;
                    // The last segment is the text after the final slash; with no slash the whole
                    // reading counts as the last segment.
                    if (ruby.RubyText.IndexOf("/") >= 0)
                    {
                        strRubyTextDir = ruby.RubyText.Substring(ruby.RubyText.LastIndexOf("/") + 1);
                    }
                    else
                    {
                        strRubyTextDir = ruby.RubyText;
                    }

                    // The selection covers the base plus every reading segment except the last.
                    // Example: base count 2, RubyText "x/yz": stripped length 3, last segment "yz"
                    // of length 2, selection length 2 + 3 - 2 = 3.
                    SetSelRange(MyPhraseID, rubySetSelectionIndex, rubySetBaseTextCount + strRubyText.Length - strRubyTextDir.Length);
                }
                else
                {
                    // A ruby whose reading is empty, or made only of slashes, selects just the
                    // saved base length.
                    SetSelRange(MyPhraseID, rubySetSelectionIndex, rubySetBaseTextCount);
                }
            }
        }

        /// <summary>
        /// Called once before a message is dispatched for translation.
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public override bool PreProcessMessage(ref System.Windows.Forms.Message msg)
        {
            // Each key-down message clears isImeInput before processing continues; every message,
            // key-down or not, is still handed to the base implementation.
            if (msg.Msg == 0x100) // WM_KEYDOWN
            {
                isImeInput = false;
            }
            return base.PreProcessMessage(ref msg);
        }

        protected override void OnDocumentReady(UrlEventArgs e)
        {
            // The whole document setup runs under slimLock's write lock, so no script call or
            // search of this class interleaves with it. The stopwatch is started here and stopped
            // in the finally block.
            Stopwatch sw = new Stopwatch();
            sw.Start();

            slimLock.EnterWriteLock();
            try
            {
                // The base handling runs first, then OnDocumentCompleted with this type's full
                // name, then the caret reset and the key listener, which both act on the newly
                // loaded document.
                base.OnDocumentReady(e);
                OnDocumentCompleted(typeof(PhraseEditBrowser).FullName, e);

                // The caret starts at offset 0 of the phrase, so the first MoveNextRuby searches
                // from the beginning.
                SetSelRange(MyPhraseID, 0, 0);
                // Installs the page-side key filter for each newly loaded document;
                // SetKeyDownEvent enters slimLock's write lock again while this method already
                // holds it on the same thread.
                SetKeyDownEvent();
            }
            catch (InvalidOperationException)
            {
            }
            finally
            {
                // The lock is released and the timer stopped in every case: on success, after a
                // swallowed InvalidOperationException, or when another exception propagates.
                slimLock.ExitWriteLock();
                sw.Stop();
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            slimLock.EnterWriteLock();
            try
            {
                // Only the four arrow keys reach the base class. Every other key is marked handled
                // and goes no further, so typing, deletion and shortcuts cannot change the phrase
                // through this control. The keydown listener installed in the page applies the
                // same rule inside the document.
                if ((e.Key == Key.Up) || (e.Key == Key.Down) || (e.Key == Key.Left) || (e.Key == Key.Right))
                {
                    base.OnPreviewKeyDown(e);
                }
                else
                {
                    e.Handled = true;
                    // Returning inside the try block still runs finally, so the write lock is
                    // released on this path too.
                    return;
                }
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 検索開始位置取得
        /// </summary>
        /// <param name="isNext"></param>
        /// <returns></returns>
        private int GetSearchStartPosition(bool isNext)
        {
            // Returns the character offset in the phrase where the next or previous search starts;
            // the result is never negative.
            string strPhraseText;
            // selStart and selEnd first receive the selection offset and length from
            // GetSelectOfset. With a selection they are overwritten by the script's start and
            // length.
            int selStart = 0;
            int selAnchor = 0;
            int selEnd = 0;
            int startIndex = 0;

            // 選択開始位置、選択範囲取得
            GetSelectOfset(out selStart, out selEnd);
            // A zero length means a plain caret; GetCurrentPhraseAndIndex then supplies selAnchor,
            // the caret offset used as the search start.
            if (selEnd == 0)
            {
                // 選択範囲なし

                // 選択位置からルビ開始、終了位置取得
                int lastIndex;
                GetCurrentPhraseAndIndex(isNext, out strPhraseText, out lastIndex, out selAnchor);

                // A forward search starts at the caret itself.
                if (isNext == true)
                {
                    // 次ルビ検索位置
                    startIndex = selAnchor;
                }
                else
                {
                    Ruby ruby = GetRubyText();
                    if (ruby != null)
                    {
                        // This tests whether selAnchor lies in [ruby.Offset, ruby.Offset +
                        // ruby.Length). Example: Offset 4 and Length 5 cover anchors 4 to 8, and
                        // the start becomes selStart. Anchor 9 does not match, and the search
                        // starts at 9.
                        if ((ruby.Offset <= selAnchor) && (selAnchor < (ruby.Offset + ruby.Length)))
                        {
                            // キャレット位置を含むルビが前ルビの場合はルビ文字の先頭から検索
                            startIndex = selStart;
                        }
                        else
                        {
                            // 前ルビ検索位置
                            startIndex = selAnchor;
                        }
                    }
                    else
                    {
                        // 前ルビ検索位置
                        startIndex = selAnchor;
                    }
                }
            }
            else
            {
                // 選択範囲あり
                // 選択位置からルビ開始、終了位置取得
                int[] startEndArray = GetRubyTagStartEndIndex();
                // The script returns the selection start within the phrase and its length, both
                // stretched to cover whole rubies at either end; when the script yields nothing
                // both stay Int32.MaxValue.
                selStart = startEndArray[0];
                selEnd = startEndArray[1];

                // Forward starts one past the selection: start 3 and length 2 give 5. Backward
                // starts one before it: start 3 gives 2. If the script yielded nothing, MaxValue +
                // MaxValue wraps to -2 in the default unchecked context, and the clamp below makes
                // it 0.
                if (isNext == true)
                {
                    // ルビ required end position+1
                    startIndex = selStart + selEnd;
                }
                else
                {
                    // ルビ required start position-1
                    startIndex = selStart - 1;
                }
            }

            // A negative start becomes 0. It comes from a backward step at offset 0 or from a
            // wrapped sum.
            if (startIndex < 0)
            {
                startIndex = 0;
            }

            return startIndex;
        }

        /// <summary>
        /// ルビ開始位置、ルビ長さ取得
        /// </summary>
        /// <returns></returns>
        private int[] GetRubyTagStartEndIndex()
        {
            // These defaults are returned unchanged when the script yields nothing or any step
            // throws, so callers see Int32.MaxValue in both slots when nothing could be read.
            int phraseStartIndex = System.Int32.MaxValue;
            int rubyLength = System.Int32.MaxValue;

            // The script reads window.getSelection(), so the write lock keeps other calls of this
            // class from moving the selection while it runs.
            slimLock.EnterWriteLock();
            try
            {
                // The script body sits inside the single quotes of new Function('...'), so edits
                // must use only double quotes inside it. For each selection end it finds the
                // nearest ancestor span with a non-empty id, then an offset within that span.
                // Inside a ruby, the offset is the ruby's own start, summed by getNodeBeginOffset
                // over all earlier text nodes. Otherwise it is the text before the end's node plus
                // the end's offset, plus a following rt's length when that offset is past 0.
                JSObject jsInfo = (JSObject)ExecuteJavascriptWithResult("new Function('" +
                          "var selection = window.getSelection();" +
                          "if(selection != null){" +
                              "var anchorOffset = new Array(2);" +
                              "anchorOffset[0] = 0;" +
                              "anchorOffset[1] = 0;" +
                              "var anchorphrase = getAnchorPhrase();" +
                              "var anchorLength = 0;" +
                              "var anchorRuby;" +
                              "if(anchorphrase == null){" +
                                  "return null;" +
                              "}" +
                              "else{" +
                                  "" +
                                  "if(isAnchorCaretInRuby()){" +
                                      "anchorRuby = getRubyNode(true);" +
                                      "getNodeBeginOffset(anchorOffset, anchorphrase, anchorRuby);" +
                                  "}" +
                                  "else{" +
                                      "getRubyNodeOffset(anchorOffset, anchorphrase, selection.anchorNode);" +
                                      "anchorOffset[0] += selection.anchorOffset;" +
                                      "if (selection.anchorOffset > 0){" +
                                          "anchorOffset[0] += anchorOffset[1];" +
                                      "}" +
                                  "}" +
                                  "" +
                                  "anchorLength = anchorphrase.textContent.length - anchorOffset[0];" +
                              "}" +
                              "var focusOffset = new Array(2);" +
                              "focusOffset[0] = 0;" +
                              "focusOffset[1] = 0;" +
                              "var focusphrase = getFocusPhrase();" +
                              "var focusLength = 0;" +
                              "var focusRuby;" +
                              "if(focusphrase == null){" +
                                  "return null;" +
                              "}" +
                              "else{" +
                                  "" +
                                  "if(isFocusCaretInRuby()){" +
                                      "focusRuby = getRubyNode(false);" +
                                      "getNodeBeginOffset(focusOffset, focusphrase, focusRuby);" +
                                  "}" +
                                  "else{" +
                                      "getRubyNodeOffset(focusOffset, focusphrase, selection.focusNode);" +
                                      "focusOffset[0] += selection.focusOffset;" +
                                      "if (selection.focusOffset > 0){" +
                                          "focusOffset[0] += focusOffset[1];" +
                                      "}" +
                                  "}" +
                                  "" +
                                  "focusLength = focusphrase.textContent.length - focusOffset[0];" +
                              "}" +
                              "var ids = getAllPhraseId();" +
                              "if(ids.indexOf(anchorphrase.id) == ids.indexOf(focusphrase.id)){" +
                                  "if(anchorOffset[0] <= focusOffset[0]){" +
                                      "if(focusRuby != null){" +
                                          "focusOffset[0] += focusRuby.textContent.length;" +
                                      "}" +
                                      "anchorLength -= (anchorphrase.textContent.length - focusOffset[0]);" +
                                      "return [anchorphrase.id, anchorOffset[0], focusphrase.id, focusOffset[0], anchorLength];" +
                                  "}" +
                                  "else{" +
                                      "if(anchorRuby != null){" +
                                          "anchorOffset[0] += anchorRuby.textContent.length;" +
                                      "}" +
                                      "focusLength -= (anchorphrase.textContent.length - anchorOffset[0]);" +
                                      "return [focusphrase.id, focusOffset[0], anchorphrase.id, anchorOffset[0], focusLength];" +
                                  "}" +
                              "}" +
                              "if(ids.indexOf(anchorphrase.id) < ids.indexOf(focusphrase.id)){" +
                                  "if(focusRuby != null){" +
                                      "focusOffset[0] += focusRuby.textContent.length;" +
                                  "}" +
                                  "return [anchorphrase.id, anchorOffset[0], focusphrase.id, focusOffset[0], anchorLength];" +
                              "}" +
                              "else{" +
                                  "if(anchorRuby != null){" +
                                      "anchorOffset[0] += anchorRuby.textContent.length;" +
                                  "}" +
                                  "return [focusphrase.id, focusOffset[0], anchorphrase.id, anchorOffset[0], focusLength];" +
                              "}" +
                          "}" +
                          "" +
                          "function getAnchorPhrase(){" +
                              "var selection = window.getSelection();" +
                              "if(selection != null && selection.anchorNode != null){" +
                                  "var node = selection.anchorNode;" +
                                  "do{" +
                                      "if(node.nodeType == Node.ELEMENT_NODE){" +
                                          "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                                              "return node;" +
                                      "}" +
                                  "}" +
                                  "node = node.parentNode;" +
                              "} while(node != null);" +
                          "}" +
                          "return null;" +
                          "}" +
                          "" +
                          "function getFocusPhrase(){" +
                              "var selection = window.getSelection();" +
                              "if(selection != null && selection.focusNode != null){" +
                                  "var node = selection.focusNode;" +
                                  "do{" +
                                      "if(node.nodeType == Node.ELEMENT_NODE){" +
                                          "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                                              "return node;" +
                                      "}" +
                                  "}" +
                                  "node = node.parentNode;" +
                              "} while(node != null);" +
                          "}" +
                          "return null;" +
                          "}" +
                          "" +
                          "function isAnchorCaretInRuby(){" +
                              "var node = getRubyNode(true);" +
                              "if(node != null){" +
                                  "var selection = window.getSelection();" +
                                  "if(selection != null){" +
                                      "if(selection.anchorNode.parentNode.localName.toLowerCase() == \"rt\"){" +
                                          "return true;" +
                                      "}" +
                                      "else{" +
                                          "var offset = new Array(2);" +
                                          "offset[0] = 0;" +
                                          "offset[1] = 0;" +
                                          "getRubyNodeOffset(offset, node, selection.anchorNode);" +
                                          "offset[0] += selection.anchorOffset;" +
                                          "if (selection.anchorOffset > 0){" +
                                              "offset[0] += offset[1];" +
                                          "}" +
                                          "if(0 < offset[0] && offset[0] < node.textContent.length){" +
                                              "return true;" +
                                          "}" +
                                      "}" +
                                  "}" +
                              "}" +
                              "return false;" +
                          "}" +
                          "" +
                          "function getRubyNode(anchor){" +
                              "var selection = window.getSelection();" +
                              "if(selection != null){" +
                                  "var node = null;" +
                                  "if(anchor == true){" +
                                      "node = selection.anchorNode;" +
                                  "}" +
                                  "else{" +
                                      "node = selection.focusNode;" +
                                  "}" +
                                  "do{" +
                                      "if(node.nodeType == Node.ELEMENT_NODE){" +
                                          "if(node.tagName.toLowerCase() == \"ruby\"){" +
                                              "return node;" +
                                      "}" +
                                  "}" +
                                  "node = node.parentNode;" +
                              "} while(node != null);" +
                          "}" +
                          "return null;" +
                          "}" +
                          "" +
                          "function getRubyNodeOffset(offset, node, anchor){" +
                              "if(node == anchor){" +
                                  "return false;" +
                              "}" +
                              "else{" +
                                  "if(node.nodeType != Node.TEXT_NODE){" +
                                      "if(node.hasChildNodes() == true){" +
                                          "for(var i=0; i<node.childNodes.length; i++){" +
                                              "if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                                                  "if(i < node.childNodes.length - 1){" +
                                                      "if(node.childNodes[i+1].localName != null){" +
                                                          "if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){" +
                                                              "offset[1] = node.childNodes[i+1].textContent.length;" +
                                                          "}" +
                                                      "}" +
                                                  "}" +
                                                  "return false;" +
                                              "}" +
                                          "}" +
                                      "}" +
                                  "}" +
                                  "else{" +
                                      "offset[0] += node.textContent.length;" +
                                  "}" +
                              "}" +
                              "return true;" +
                          "}" +
                          "" +
                          "function isFocusCaretInRuby(){" +
                              "var node = getRubyNode(false);" +
                              "if(node != null){" +
                                  "var selection = window.getSelection();" +
                                  "if(selection != null){" +
                                      "if(selection.focusNode.parentNode.localName.toLowerCase() == \"rt\"){" +
                                          "return true;" +
                                      "}" +
                                      "else{" +
                                          "var offset = new Array(2);" +
                                          "offset[0] = 0;" +
                                          "offset[1] = 0;" +
                                          "getRubyNodeOffset(offset, node, selection.focusNode);" +
                                          "offset[0] += selection.focusOffset;" +
                                          "if (selection.focusOffset > 0){" +
                                              "offset[0] += offset[1];" +
                                          "}" +
                                          "if(0 < offset[0] && offset[0] < node.textContent.length){" +
                                              "return true;" +
                                          "}" +
                                      "}" +
                                  "}" +
                              "}" +
                              "return false;" +
                          "}" +
                          "" +
                          "function getRubyNode(anchor){" +
                              "var selection = window.getSelection();" +
                              "if(selection != null){" +
                                  "var node = null;" +
                                  "if(anchor == true){" +
                                      "node = selection.anchorNode;" +
                                  "}" +
                                  "else{" +
                                      "node = selection.focusNode;" +
                                  "}" +
                                  "do{" +
                                      "if(node.nodeType == Node.ELEMENT_NODE){" +
                                          "if(node.tagName.toLowerCase() == \"ruby\"){" +
                                              "return node;" +
                                      "}" +
                                  "}" +
                                  "node = node.parentNode;" +
                              "} while(node != null);" +
                          "}" +
                          "return null;" +
                          "}" +
                          "" +
                          "function getRubyNodeOffset(offset, node, anchor){" +
                              "if(node == anchor){" +
                                  "return false;" +
                              "}" +
                              "else{" +
                                  "if(node.nodeType != Node.TEXT_NODE){" +
                                      "if(node.hasChildNodes() == true){" +
                                          "for(var i=0; i<node.childNodes.length; i++){" +
                                              "if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                                                  "if(i < node.childNodes.length - 1){" +
                                                      "if(node.childNodes[i+1].localName != null){" +
                                                          "if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){" +
                                                              "offset[1] = node.childNodes[i+1].textContent.length;" +
                                                          "}" +
                                                      "}" +
                                                  "}" +
                                                  "return false;" +
                                              "}" +
                                          "}" +
                                      "}" +
                                  "}" +
                                  "else{" +
                                      "offset[0] += node.textContent.length;" +
                                  "}" +
                              "}" +
                              "return true;" +
                          "}" +
                          "" +
                          "function getRubyNode(anchor){" +
                              "var selection = window.getSelection();" +
                              "if(selection != null){" +
                                  "var node = null;" +
                                  "if(anchor == true){" +
                                      "node = selection.anchorNode;" +
                                  "}" +
                                  "else{" +
                                      "node = selection.focusNode;" +
                                  "}" +
                                  "do{" +
                                      "if(node.nodeType == Node.ELEMENT_NODE){" +
                                          "if(node.tagName.toLowerCase() == \"ruby\"){" +
                                              "return node;" +
                                      "}" +
                                  "}" +
                                  "node = node.parentNode;" +
                              "} while(node != null);" +
                          "}" +
                          "return null;" +
                          "}" +
                          "" +
                          "function getNodeOffset(offset, node, anchor){" +
                              "if(node == anchor){" +
                                  "return false;" +
                              "}" +
                              "else{" +
                                  "if(node.nodeType != Node.TEXT_NODE){" +
                                      "if(node.hasChildNodes() == true){" +
                                          "for(var i=0; i<node.childNodes.length; i++){" +
                                              "if(getNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                                                  "return false;" +
                                              "}" +
                                          "}" +
                                      "}" +
                                  "}" +
                                  "else{" +
                                      "offset[0] += node.textContent.length;" +
                                  "}" +
                              "}" +
                              "return true;" +
                          "}" +
                          "" +
                          "function getNodeBeginOffset(offset, node, anchor){" +
                              "if(node.nodeType != Node.TEXT_NODE){" +
                                  "if(node == anchor){" +
                                      "return false;" +
                                  "}" +
                                  "else if(node.hasChildNodes() == true){" +
                                      "for(var i=0; i<node.childNodes.length; i++){" +
                                          "if(getNodeBeginOffset(offset, node.childNodes[i], anchor) == false){" +
                                              "return false;" +
                                          "}" +
                                      "}" +
                                  "}" +
                              "}" +
                              "else{" +
                                  "if(node != anchor){" +
                                      "offset[0] += node.textContent.length;" +
                                  "}" +
                                  "else{" +
                                      "return false;" +
                                  "}" +
                              "}" +
                              "return true;" +
                          "}" +
                          "" +
                          "function getAllPhraseId(){" +
                              "var elements = document.getElementsByTagName(\"span\");" +
                              "var ids = new Array();" +
                              "for(var i=0; i<elements.length; i++){" +
                                  "if(elements[i].id != null && 0 < elements[i].id.length){" +
                                      "ids.push(elements[i].id);" +
                                  "}" +
                              "}" +
                              "return ids;" +
                          "}" +
                      "')");

                // With both ends in one span, the earlier offset becomes the start and a ruby at
                // the later end stretches the end over its whole text. The fifth element is end
                // minus start. Example: anchor at 2, focus inside a ruby starting at 6 with text
                // length 4: end 10, length 8. Ends in different spans are ordered by
                // getAllPhraseId's document order. The length then runs from the start to the end
                // of its own span.
                using (dynamic result = jsInfo)
                {
                    // An end counts as inside a ruby when its parent is an rt element or when its
                    // offset within the ruby lies strictly between 0 and the ruby's text length. A
                    // caret exactly at a ruby's first position is therefore treated as outside it.
                    // The script returns null when either end has no id-bearing span.
                    if (result != null)
                    {
                        dynamic arr = result();
                        if (arr != null)
                        {
                            // Only the start offset (element 1) and the length (element 4) are
                            // used; the span ids at elements 0 and 2 and the end offset at element
                            // 3 are ignored here.
                            phraseStartIndex = arr[1];
                            rubyLength = arr[4];
                        }
                    }
                }
                return new int[] { phraseStartIndex, rubyLength };
            }
            catch
            {
                // An exception returns whatever was assigned before it, normally the
                // Int32.MaxValue defaults.
                return new int[] { phraseStartIndex, rubyLength };
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 次ルビ文字のオフセット配列を返します
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="searchString"></param>
        /// <returns></returns>
        private int[] SearchNextRuby(int startIndex, string searchString)
        {
            // Int32.MaxValue in both slots means no ruby was found, which MoveNextRuby's
            // smaller-start comparison ranks behind any kanji result.
            int selStart = System.Int32.MaxValue;
            int selEnd = System.Int32.MaxValue;

            slimLock.EnterWriteLock();
            try
            {
                // The caret moves to startIndex first because the script finds its starting child
                // from the live selection, not from the index argument.
                SetSelRange(MyPhraseID, startIndex, 0);
                // At or past the end of the text there is nothing to search and the defaults come
                // back, although the caret move above has already happened.
                if (startIndex < searchString.Length)
                {
                    // The script takes index as its single parameter. It finds the span around the
                    // caret, takes the ruby around the selection or else the anchor node, and
                    // finds that node's position among the span's direct children. From there it
                    // walks forward over direct children. It returns the first RUBY whose base
                    // ends at or after index, as [ruby start, ruby start + base length], counted
                    // over the span's text.
                    JSObject jsInfo = (JSObject)ExecuteJavascriptWithResult("new Function('index'," +
                              "'var phrase = getAnchorPhrase();" +
                              "if(phrase != null){" +
                                  "var node = getRubyInSelection();" +
                                  "if(node == null){" +
                                      "var selection = window.getSelection();" +
                                      "node = selection.anchorNode;" +
                                      "}" +
                                      "for(i=0; i<phrase.childNodes.length; i++){" +
                                          "if (node == phrase.childNodes[i]){" +
                                              "startIndex = i;" +
                                              "break;" +
                                          "}" +
                                      "}" +
                                      "for(i=startIndex; i<phrase.childNodes.length; i++){" +
                                          "if(phrase.childNodes[i].nodeName == \"RUBY\"){" +
                                              "var rubyNode = phrase.childNodes[i];" +
                                              "var anchorOffset = new Array(1);" +
                                              "anchorOffset[0] = 0;" +
                                              "getNodeBeginOffset(anchorOffset, phrase, rubyNode);" +
                                              "var length = rubyNode.textContent.length;" +
                                              "var baseLength = getRubyBaseLength(rubyNode);" +
                                              "var baseText = rubyNode.firstChild.textContent;" +
                                              "var lastRtLength = length - baseLength;" +
                                              "if (index > (anchorOffset[0] + length - lastRtLength)){" +
                                                  "continue;" +
                                              "}" +
                                              "if (baseText.length != baseLength){" +
                                                  "for (r = rubyNode.childNodes.length - 1; r >= 0; r--){" +
                                                      "if (rubyNode.childNodes[r].nodeName.toLowerCase() == \"rt\"){" +
                                                          "lastRtLength = rubyNode.childNodes[r].innerText.length;" +
                                                          "break;" +
                                                      "}" +
                                                  "}" +
                                              "}" +
                                              "return [anchorOffset[0], (anchorOffset[0] + length - lastRtLength)]" +
                                          "}" +
                                      "}" +
                                  "}" +
                                  "return null;" +
                                  "" +
                                  "function getAnchorPhrase(){" +
                                      "var selection = window.getSelection();" +
                                      "if(selection != null && selection.anchorNode != null){" +
                                          "var node = selection.anchorNode;" +
                                          "do{" +
                                              "if(node.nodeType == Node.ELEMENT_NODE){" +
                                                  "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                                                      "return node;" +
                                                  "}" +
                                              "}" +
                                              "node = node.parentNode;" +
                                          "} while(node != null);" +
                                      "}" +
                                      "return null;" +
                                  "}" +
                                  "" +
                                  "function getRubyInSelection(){" +
                                      "var selection = window.getSelection();" +
                                      "if(selection.isCollapsed == true){" +
                                          "return getRubyNode(true);" +
                                      "}" +
                                      "else{" +
                                          "var node = getRubyNode(true);" +
                                          "if (node != null){" +
                                              "return node;" +
                                          "}" +
                                          "else {" +
                                              "node = getRubyNode(false);" +
                                              "if (node != null){" +
                                                  "return node;" +
                                              "}" +
                                              "else{" +
                                                  "var range = selection.getRangeAt(0);" +
                                                  "var documentFragment = range.cloneContents();" +
                                                  "var children = documentFragment.childNodes;" +
                                                  "for (var i = 0; i < children.length; i++){" +
                                                      "if( children[i].nodeType == Node.ELEMENT_NODE){" +
                                                          "if(children[i].tagName.toLowerCase() == \"ruby\"){" +
                                                              "var rangeNode = range.startContainer;" +
                                                              "while (rangeNode != null){" +
                                                                  "if(rangeNode.nodeType == Node.ELEMENT_NODE && rangeNode.tagName.toLowerCase() == \"ruby\"){" +
                                                                      "break;" +
                                                                  "}" +
                                                                  "rangeNode = rangeNode.nextSibling;" +
                                                              "}" +
                                                              "return rangeNode;" +
                                                          "}" +
                                                      "}" +
                                                  "}" +
                                              "}" +
                                          "}" +
                                          "return null;" +
                                      "}" +
                                  "}" +
                                  "" +
                                  "function getRubyNode(anchor){" +
                                      "var selection = window.getSelection();" +
                                      "if(selection != null){" +
                                          "var node = null;" +
                                          "if(anchor == true){" +
                                              "node = selection.anchorNode;" +
                                          "}" +
                                          "else{" +
                                              "node = selection.focusNode;" +
                                          "}" +
                                          "do{" +
                                              "if(node.nodeType == Node.ELEMENT_NODE){" +
                                                  "if(node.tagName.toLowerCase() == \"ruby\"){" +
                                                      "return node;" +
                                                  "}" +
                                              "}" +
                                              "node = node.parentNode;" +
                                          "} while(node != null);" +
                                      "}" +
                                      "return null;" +
                                  "}" +
                                  "" +
                                  "function isAnchorFocusCaretInRuby(){" +
                                      "if(isAnchorCaretInRuby() == true){" +
                                          "return true;" +
                                      "}" +
                                      "else{" +
                                          "return isFocusCaretInRuby();" +
                                      "}" +
                                  "}" +
                                  "" +
                                  "function isAnchorCaretInRuby(){" +
                                      "var node = getRubyNode(true);" +
                                      "if(node != null){" +
                                          "var selection = window.getSelection();" +
                                          "if(selection != null){" +
                                              "if(selection.anchorNode.parentNode.localName.toLowerCase() == \"rt\"){" +
                                                  "return true;" +
                                              "}" +
                                              "else{" +
                                                  "var offset = new Array(2);" +
                                                  "offset[0] = 0;" +
                                                  "offset[1] = 0;" +
                                                  "getRubyNodeOffset(offset, node, selection.anchorNode);" +
                                                  "offset[0] += selection.anchorOffset;" +
                                                  "if (selection.anchorOffset > 0){" +
                                                      "offset[0] += offset[1];" +
                                                  "}" +
                                                  "if(0 < offset[0] && offset[0] < node.textContent.length){" +
                                                      "return true;" +
                                                  "}" +
                                              "}" +
                                          "}" +
                                      "}" +
                                      "return false;" +
                                  "}" +
                                  "" +
                                  "function getRubyNode(anchor){" +
                                      "var selection = window.getSelection();" +
                                      "if(selection != null){" +
                                          "var node = null;" +
                                          "if(anchor == true){" +
                                              "node = selection.anchorNode;" +
                                          "}" +
                                          "else{" +
                                              "node = selection.focusNode;" +
                                          "}" +
                                          "do{" +
                                              "if(node.nodeType == Node.ELEMENT_NODE){" +
                                                  "if(node.tagName.toLowerCase() == \"ruby\"){" +
                                                      "return node;" +
                                                  "}" +
                                              "}" +
                                              "node = node.parentNode;" +
                                          "} while(node != null);" +
                                      "}" +
                                      "return null;" +
                                  "}" +
                                  "" +
                                  "function getRubyNodeOffset(offset, node, anchor){" +
                                      "if(node == anchor){" +
                                          "return false;" +
                                      "}" +
                                      "else{" +
                                          "if(node.nodeType != Node.TEXT_NODE){" +
                                              "if(node.hasChildNodes() == true){" +
                                                  "for(var i=0; i<node.childNodes.length; i++){" +
                                                      "if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                                                          "if(i < node.childNodes.length - 1){" +
                                                              "if(node.childNodes[i+1].localName != null){" +
                                                                  "if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){" +
                                                                      "offset[1] = node.childNodes[i+1].textContent.length;" +
                                                                  "}" +
                                                              "}" +
                                                          "}" +
                                                          "return false;" +
                                                      "}" +
                                                  "}" +
                                              "}" +
                                          "}" +
                                          "else{" +
                                              "offset[0] += node.textContent.length;" +
                                          "}" +
                                      "}" +
                                      "return true;" +
                                  "}" +
                                  "" +
                                  "function isFocusCaretInRuby(){" +
                                      "var node = getRubyNode(false);" +
                                      "if(node != null){" +
                                          "var selection = window.getSelection();" +
                                          "if(selection != null){" +
                                              "if(selection.focusNode.parentNode.localName.toLowerCase() == \"rt\"){" +
                                                  "return true;" +
                                              "}" +
                                              "else{" +
                                                  "var offset = new Array(2);" +
                                                  "offset[0] = 0;" +
                                                  "offset[1] = 0;" +
                                                  "getRubyNodeOffset(offset, node, selection.focusNode);" +
                                                  "offset[0] += selection.focusOffset;" +
                                                  "if (selection.focusOffset > 0){" +
                                                      "offset[0] += offset[1];" +
                                                  "}" +
                                                  "if(0 < offset[0] && offset[0] < node.textContent.length){" +
                                                      "return true;" +
                                                  "}" +
                                              "}" +
                                          "}" +
                                      "}" +
                                      "return false;" +
                                  "}" +
                                  "" +
                                  "function getRubyNode(anchor){" +
                                      "var selection = window.getSelection();" +
                                      "if(selection != null){" +
                                          "var node = null;" +
                                          "if(anchor == true){" +
                                              "node = selection.anchorNode;" +
                                          "}" +
                                          "else{" +
                                              "node = selection.focusNode;" +
                                          "}" +
                                          "do{" +
                                              "if(node.nodeType == Node.ELEMENT_NODE){" +
                                                  "if(node.tagName.toLowerCase() == \"ruby\"){" +
                                                      "return node;" +
                                                  "}" +
                                              "}" +
                                              "node = node.parentNode;" +
                                          "} while(node != null);" +
                                      "}" +
                                      "return null;" +
                                  "}" +
                                  "" +
                                  "function getRubyNodeOffset(offset, node, anchor){" +
                                      "if(node == anchor){" +
                                          "return false;" +
                                      "}" +
                                      "else{" +
                                          "if(node.nodeType != Node.TEXT_NODE){" +
                                              "if(node.hasChildNodes() == true){" +
                                                  "for(var i=0; i<node.childNodes.length; i++){" +
                                                      "if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                                                          "if(i < node.childNodes.length - 1){" +
                                                              "if(node.childNodes[i+1].localName != null){" +
                                                                  "if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){" +
                                                                      "offset[1] = node.childNodes[i+1].textContent.length;" +
                                                                  "}" +
                                                              "}" +
                                                          "}" +
                                                          "return false;" +
                                                      "}" +
                                                  "}" +
                                              "}" +
                                          "}" +
                                          "else{" +
                                              "offset[0] += node.textContent.length;" +
                                          "}" +
                                      "}" +
                                      "return true;" +
                                  "}" +
                                  "" +
                                  "function getNodeBeginOffset(offset, node, anchor){" +
                                      "if(node.nodeType != Node.TEXT_NODE){" +
                                          "if(node == anchor){" +
                                              "return false;" +
                                          "}" +
                                          "else if(node.hasChildNodes() == true){" +
                                              "for(var i=0; i<node.childNodes.length; i++){" +
                                                  "if(getNodeBeginOffset(offset, node.childNodes[i], anchor) == false){" +
                                                      "return false;" +
                                                  "}" +
                                              "}" +
                                          "}" +
                                      "}" +
                                      "else{" +
                                          "if(node != anchor){" +
                                              "offset[0] += node.textContent.length;" +
                                          "}" +
                                          "else{" +
                                              "return false;" +
                                          "}" +
                                      "}" +
                                      "return true;" +
                                  "}" +
                                  "" +
                                  "function getRubyBaseLength(ruby){" +
                                      "if(ruby == null){" +
                                          "ruby = getRubyNode(true);" +
                                      "}" +
                                      "if(ruby != null){" +
                                          "var length = 0;" +
                                          "for(var i=0; i<ruby.childNodes.length; i++){" +
                                              "if(ruby.childNodes[i].nodeType == Node.TEXT_NODE){" +
                                                  "if(ruby.childNodes[i].textContent != null && 0 < ruby.childNodes[i].textContent.length){" +
                                                      "length += ruby.childNodes[i].textContent.length;" +
                                                  "}" +
                                              "}" +
                                              "else if(ruby.childNodes[i].nodeType == Node.ELEMENT_NODE && ruby.childNodes[i].tagName.toLowerCase() != \"rt\"){" +
                                                  "if(ruby.childNodes[i].innerText != null && 0 < ruby.childNodes[i].innerText.length){" +
                                                      "length += ruby.childNodes[i].innerText.length;" +
                                                  "}" +
                                              "}" +
                                          "}" +
                                          "return length;" +
                                      "}" +
                                      "return -1;" +
                                  "}" +
                              "')");
                    // The base length normally excludes every rt: a ruby with 2 base and 3 reading
                    // characters starting at 4 yields [4, 6]. The first child's text can differ
                    // from getRubyBaseLength when the base is split over several nodes. Then only
                    // the last rt's length is subtracted, and earlier rt text falls inside the
                    // range.
                    using (dynamic result = jsInfo)
                    {
                        // getRubyInSelection uses the ruby around the anchor for a collapsed
                        // selection. Otherwise it tries the ruby around the anchor, then around
                        // the focus. Failing both, if the selected fragment holds a ruby at its
                        // top level, it takes the first ruby sibling reached from the range's
                        // start container.
                        if (result != null)
                        {
                            // startIndex is passed as the script's index argument.
                            dynamic objOffset = result(startIndex);
                            // A result is accepted only when its end lies past startIndex, so a
                            // ruby ending exactly at the start is not found again. Example: start
                            // 6 with result [4, 6] is rejected and the defaults stay.
                            if (objOffset != null && startIndex < objOffset[1])
                            {
                                selStart = objOffset[0];
                                selEnd = objOffset[1];
                            }
                        }
                    }
                }

                return new int[] { selStart, selEnd };
            }
            catch
            {
                // Any exception returns the pair as it stands, normally the Int32.MaxValue
                // defaults.
                return new int[] { selStart, selEnd };
            }
            finally
            {
                // The write lock is released on every path, including the returns inside try and
                // catch.
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 次漢字のオフセットを返します
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="searchString"></param>
        /// <returns></returns>
        private int[] SearchNextKanji(int startIndex, string searchString)
        {
            // Takes no lock itself. It scans the C# string and touches the page only through
            // SetSelRange and GetRubyText probes, leaving the caret wherever the last probe put
            // it.
            int selStart = Int32.MaxValue;
            int selEnd = Int32.MaxValue;

            if (startIndex < searchString.Length)
            {
                // 次漢字を検索
                for (int i = startIndex; i < searchString.Length; i++)
                {
                    // Looks for the first character at or after startIndex that
                    // StyleCommands.IsKanji accepts. Only that first one is tried: if the caret
                    // placed just after it gets a non-null GetRubyText, the search ends with no
                    // result. Bare kanji further on are not examined in this call.
                    if (StyleCommands.IsKanji(searchString.Substring(i, 1)) == true)
                    {
                        // 漢字の場合
                        SetSelRange(MyPhraseID, i + 1, 0);
                        if (GetRubyText() != null)
                        {
                            // ルビ文字の場合
                            break;
                        }

                        // A bare kanji was found; its index is the provisional start of the run.
                        selStart = i;
                        break;
                    }
                }
            }

            // The run is widened backwards from the found kanji itself. The start moves to the
            // index after the first non-kanji met, or to 0 when every character back to the
            // beginning passes IsKanji.
            if (selStart != Int32.MaxValue)
            {
                // 漢字がある場合
                for (int i = selStart; i >= 0; i--)
                {
                    if (StyleCommands.IsKanji(searchString.Substring(i, 1)) == false)
                    {
                        selStart = i + 1;
                        break;
                    }
                    if (i == 0)
                    {
                        selStart = 0;
                        break;
                    }
                }

                // The exclusive end is found going forward. It is the first non-kanji, or the
                // first kanji after which the caret lands in a ruby, or the last index of the
                // text. Example: "ab漢字c" with startIndex 0 finds index 2, keeps start 2, and stops
                // at 'c' at 4, giving [2, 4), two characters.
                for (int i = selStart; i < searchString.Length; i++)
                {
                    if (StyleCommands.IsKanji(searchString.Substring(i, 1)) == false)
                    {
                        selEnd = i;
                        break;
                    }

                    // Each kanji of the run is probed; if the caret after it is inside a ruby, the
                    // run ends before that kanji so annotated text stays with the ruby search.
                    SetSelRange(MyPhraseID, i + 1, 0);
                    if (GetRubyText() != null)
                    {
                        selEnd = i;
                        break;
                    }

                    if (i == (searchString.Length - 1))
                    {
                        selEnd = searchString.Length - 1;
                        break;
                    }
                }
            }
            // Both slots stay Int32.MaxValue when no bare kanji was found from startIndex on.
            return new int[] { selStart, selEnd };
        }

        /// <summary>
        /// 前ルビ文字のオフセットを返します
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="searchString"></param>
        /// <returns></returns>
        private int[] SearchPrevRuby(int startIndex, string searchString)
        {
            // Int32.MinValue in both slots means no ruby before the start, which MovePrevRuby's
            // larger-start comparison ranks behind any kanji result.
            int selStart = Int32.MinValue;
            int selEnd = Int32.MinValue;

            slimLock.EnterWriteLock();
            try
            {
                // As in the forward search, the caret moves first because the script reads the
                // live selection.
                SetSelRange(MyPhraseID, startIndex, 0);
                // At offset 0 nothing lies before the caret, so the defaults are returned.
                if (startIndex > 0)
                {
                    // Unlike the forward script, this one takes no parameter and applies no index
                    // filter. From the caret's child position in the span it walks backwards over
                    // direct children, its own position included. It returns the first RUBY as
                    // [start, start + base length], using the same base-length rule as the forward
                    // search.
                    JSObject jsInfo = (JSObject)ExecuteJavascriptWithResult("new Function(" +
                              "'var phrase = getAnchorPhrase();" +
                              "if(phrase != null){" +
                                  "var node = getRubyInSelection();" +
                                  "if(node == null){" +
                                      "var selection = window.getSelection();" +
                                      "node = selection.anchorNode;" +
                                  "}" +
                                  "for(i=0; i<phrase.childNodes.length; i++){" +
                                      "if (node == phrase.childNodes[i]){" +
                                          "startIndex = i;" +
                                          "break;" +
                                      "}" +
                                  "}" +
                                  "for(i=startIndex; i>=0; i--){" +
                                      "if(phrase.childNodes[i].nodeName == \"RUBY\"){" +
                                          "var rubyNode = phrase.childNodes[i];" +
                                          "var anchorOffset = new Array(1);" +
                                          "anchorOffset[0] = 0;" +
                                          "getNodeBeginOffset(anchorOffset, phrase, rubyNode);" +
                                          "var length = rubyNode.textContent.length;" +
                                          "var baseLength = getRubyBaseLength(rubyNode);" +
                                          "var baseText = rubyNode.firstChild.textContent;" +
                                          "var lastRtLength = length - baseLength;" +
                                          "if (baseText.length != baseLength){" +
                                              "for (r = rubyNode.childNodes.length - 1; r >= 0; r--){" +
                                                  "if (rubyNode.childNodes[r].nodeName.toLowerCase() == \"rt\"){" +
                                                      "lastRtLength = rubyNode.childNodes[r].innerText.length;" +
                                                      "break;" +
                                                  "}" +
                                              "}" +
                                          "}" +
                                          "return [anchorOffset[0], (anchorOffset[0] + length - lastRtLength)]" +
                                      "}" +
                                  "}" +
                              "}" +
                              "return null;" +
                              "" +
                              "function getAnchorPhrase(){" +
                                  "var selection = window.getSelection();" +
                                  "if(selection != null && selection.anchorNode != null){" +
                                      "var node = selection.anchorNode;" +
                                      "do{" +
                                          "if(node.nodeType == Node.ELEMENT_NODE){" +
                                              "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                                                  "return node;" +
                                              "}" +
                                          "}" +
                                          "node = node.parentNode;" +
                                      "} while(node != null);" +
                                  "}" +
                                  "return null;" +
                              "}" +
                              "" +
                              "function getRubyInSelection(){" +
                                  "var selection = window.getSelection();" +
                                  "if(selection.isCollapsed == true){" +
                                      "return getRubyNode(true);" +
                                  "}" +
                                  "else{" +
                                      "var node = getRubyNode(true);" +
                                      "if (node != null){" +
                                          "return node;" +
                                      "}" +
                                      "else {" +
                                          "node = getRubyNode(false);" +
                                          "if (node != null){" +
                                              "return node;" +
                                          "}" +
                                          "else{" +
                                              "var range = selection.getRangeAt(0);" +
                                              "var documentFragment = range.cloneContents();" +
                                              "var children = documentFragment.childNodes;" +
                                              "for (var i = 0; i < children.length; i++){" +
                                                  "if( children[i].nodeType == Node.ELEMENT_NODE){" +
                                                      "if(children[i].tagName.toLowerCase() == \"ruby\"){" +
                                                          "var rangeNode = range.startContainer;" +
                                                          "while (rangeNode != null){" +
                                                              "if(rangeNode.nodeType == Node.ELEMENT_NODE && rangeNode.tagName.toLowerCase() == \"ruby\"){" +
                                                                  "break;" +
                                                              "}" +
                                                              "rangeNode = rangeNode.nextSibling;" +
                                                          "}" +
                                                          "return rangeNode;" +
                                                      "}" +
                                                  "}" +
                                              "}" +
                                          "}" +
                                      "}" +
                                      "return null;" +
                                  "}" +
                              "}" +
                              "" +
                              "function getRubyNode(anchor){" +
                                  "var selection = window.getSelection();" +
                                  "if(selection != null){" +
                                      "var node = null;" +
                                      "if(anchor == true){" +
                                          "node = selection.anchorNode;" +
                                      "}" +
                                      "else{" +
                                          "node = selection.focusNode;" +
                                      "}" +
                                      "do{" +
                                          "if(node.nodeType == Node.ELEMENT_NODE){" +
                                              "if(node.tagName.toLowerCase() == \"ruby\"){" +
                                                  "return node;" +
                                              "}" +
                                          "}" +
                                          "node = node.parentNode;" +
                                      "} while(node != null);" +
                                  "}" +
                                  "return null;" +
                              "}" +
                              "" +
                              "function isAnchorFocusCaretInRuby(){" +
                                  "if(isAnchorCaretInRuby() == true){" +
                                      "return true;" +
                                  "}" +
                                  "else{" +
                                      "return isFocusCaretInRuby();" +
                                  "}" +
                              "}" +
                              "" +
                              "function isAnchorCaretInRuby(){" +
                                  "var node = getRubyNode(true);" +
                                  "if(node != null){" +
                                      "var selection = window.getSelection();" +
                                      "if(selection != null){" +
                                          "if(selection.anchorNode.parentNode.localName.toLowerCase() == \"rt\"){" +
                                              "return true;" +
                                          "}" +
                                          "else{" +
                                              "var offset = new Array(2);" +
                                              "offset[0] = 0;" +
                                              "offset[1] = 0;" +
                                              "getRubyNodeOffset(offset, node, selection.anchorNode);" +
                                              "offset[0] += selection.anchorOffset;" +
                                              "if (selection.anchorOffset > 0){" +
                                                  "offset[0] += offset[1];" +
                                              "}" +
                                              "if(0 < offset[0] && offset[0] < node.textContent.length){" +
                                                  "return true;" +
                                              "}" +
                                          "}" +
                                      "}" +
                                  "}" +
                                  "return false;" +
                              "}" +
                              "" +
                              "function getRubyNode(anchor){" +
                                  "var selection = window.getSelection();" +
                                  "if(selection != null){" +
                                      "var node = null;" +
                                      "if(anchor == true){" +
                                          "node = selection.anchorNode;" +
                                      "}" +
                                      "else{" +
                                          "node = selection.focusNode;" +
                                      "}" +
                                      "do{" +
                                          "if(node.nodeType == Node.ELEMENT_NODE){" +
                                              "if(node.tagName.toLowerCase() == \"ruby\"){" +
                                                  "return node;" +
                                              "}" +
                                          "}" +
                                          "node = node.parentNode;" +
                                      "} while(node != null);" +
                                  "}" +
                                  "return null;" +
                              "}" +
                              "" +
                              "function getRubyNodeOffset(offset, node, anchor){" +
                                  "if(node == anchor){" +
                                      "return false;" +
                                  "}" +
                                  "else{" +
                                      "if(node.nodeType != Node.TEXT_NODE){" +
                                          "if(node.hasChildNodes() == true){" +
                                              "for(var i=0; i<node.childNodes.length; i++){" +
                                                  "if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                                                      "if(i < node.childNodes.length - 1){" +
                                                          "if(node.childNodes[i+1].localName != null){" +
                                                              "if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){" +
                                                                  "offset[1] = node.childNodes[i+1].textContent.length;" +
                                                              "}" +
                                                          "}" +
                                                      "}" +
                                                      "return false;" +
                                                  "}" +
                                              "}" +
                                          "}" +
                                      "}" +
                                      "else{" +
                                          "offset[0] += node.textContent.length;" +
                                      "}" +
                                  "}" +
                                  "return true;" +
                              "}" +
                              "" +
                              "function isFocusCaretInRuby(){" +
                                  "var node = getRubyNode(false);" +
                                  "if(node != null){" +
                                      "var selection = window.getSelection();" +
                                      "if(selection != null){" +
                                          "if(selection.focusNode.parentNode.localName.toLowerCase() == \"rt\"){" +
                                              "return true;" +
                                          "}" +
                                          "else{" +
                                              "var offset = new Array(2);" +
                                              "offset[0] = 0;" +
                                              "offset[1] = 0;" +
                                              "getRubyNodeOffset(offset, node, selection.focusNode);" +
                                              "offset[0] += selection.focusOffset;" +
                                              "if (selection.focusOffset > 0){" +
                                                  "offset[0] += offset[1];" +
                                              "}" +
                                              "if(0 < offset[0] && offset[0] < node.textContent.length){" +
                                                  "return true;" +
                                              "}" +
                                          "}" +
                                      "}" +
                                  "}" +
                                  "return false;" +
                              "}" +
                              "" +
                              "function getRubyNode(anchor){" +
                                  "var selection = window.getSelection();" +
                                  "if(selection != null){" +
                                      "var node = null;" +
                                      "if(anchor == true){" +
                                          "node = selection.anchorNode;" +
                                      "}" +
                                      "else{" +
                                          "node = selection.focusNode;" +
                                      "}" +
                                      "do{" +
                                          "if(node.nodeType == Node.ELEMENT_NODE){" +
                                              "if(node.tagName.toLowerCase() == \"ruby\"){" +
                                                  "return node;" +
                                              "}" +
                                          "}" +
                                          "node = node.parentNode;" +
                                      "} while(node != null);" +
                                  "}" +
                                  "return null;" +
                              "}" +
                              "" +
                              "function getRubyNodeOffset(offset, node, anchor){" +
                                  "if(node == anchor){" +
                                      "return false;" +
                                  "}" +
                                  "else{" +
                                      "if(node.nodeType != Node.TEXT_NODE){" +
                                          "if(node.hasChildNodes() == true){" +
                                              "for(var i=0; i<node.childNodes.length; i++){" +
                                                  "if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                                                      "if(i < node.childNodes.length - 1){" +
                                                          "if(node.childNodes[i+1].localName != null){" +
                                                              "if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){" +
                                                                  "offset[1] = node.childNodes[i+1].textContent.length;" +
                                                              "}" +
                                                          "}" +
                                                      "}" +
                                                      "return false;" +
                                                  "}" +
                                              "}" +
                                          "}" +
                                      "}" +
                                      "else{" +
                                          "offset[0] += node.textContent.length;" +
                                      "}" +
                                  "}" +
                                  "return true;" +
                              "}" +
                              "" +
                              "function getNodeBeginOffset(offset, node, anchor){" +
                                  "if(node.nodeType != Node.TEXT_NODE){" +
                                      "if(node == anchor){" +
                                          "return false;" +
                                      "}" +
                                      "else if(node.hasChildNodes() == true){" +
                                          "for(var i=0; i<node.childNodes.length; i++){" +
                                              "if(getNodeBeginOffset(offset, node.childNodes[i], anchor) == false){" +
                                                  "return false;" +
                                              "}" +
                                          "}" +
                                      "}" +
                                  "}" +
                                  "else{" +
                                      "if(node != anchor){" +
                                          "offset[0] += node.textContent.length;" +
                                      "}" +
                                      "else{" +
                                          "return false;" +
                                      "}" +
                                  "}" +
                                  "return true;" +
                              "}" +
                              "" +
                              "function getRubyBaseLength(ruby){" +
                                  "if(ruby == null){" +
                                      "ruby = getRubyNode(true);" +
                                  "}" +
                                  "if(ruby != null){" +
                                      "var length = 0;" +
                                      "for(var i=0; i<ruby.childNodes.length; i++){" +
                                          "if(ruby.childNodes[i].nodeType == Node.TEXT_NODE){" +
                                              "if(ruby.childNodes[i].textContent != null && 0 < ruby.childNodes[i].textContent.length){" +
                                                  "length += ruby.childNodes[i].textContent.length;" +
                                              "}" +
                                          "}" +
                                          "else if(ruby.childNodes[i].nodeType == Node.ELEMENT_NODE && ruby.childNodes[i].tagName.toLowerCase() != \"rt\"){" +
                                              "if(ruby.childNodes[i].innerText != null && 0 < ruby.childNodes[i].innerText.length){" +
                                                  "length += ruby.childNodes[i].innerText.length;" +
                                              "}" +
                                          "}" +
                                      "}" +
                                      "return length;" +
                                  "}" +
                                  "return -1;" +
                              "}" +
                          "')");
                    using (dynamic result = jsInfo)
                    {
                        if (result != null)
                        {
                            dynamic objOffset = result();
                            // The result is kept only when the ruby starts before startIndex, so a
                            // ruby beginning at the caret is rejected. Example: startIndex 4 with
                            // [4, 6] is rejected, while [1, 3] is kept.
                            if (objOffset != null && startIndex > objOffset[0])
                            {
                                selStart = objOffset[0];
                                selEnd = objOffset[1];
                            }
                        }
                    }
                }

                return new int[] { selStart, selEnd };
            }
            catch
            {
                // Any exception returns the pair as it stands, normally the Int32.MinValue
                // defaults.
                return new int[] { selStart, selEnd };
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 漢字のオフセットを返します
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="searchString"></param>
        /// <returns></returns>
        private int[] SearchPrevKanji(int startIndex, string searchString)
        {
            // Takes no lock; like the forward kanji search, it moves the caret with each
            // SetSelRange probe.
            int selStart = Int32.MinValue;
            int selEnd = Int32.MinValue;

            // The scan starts at startIndex clamped to the last index, so a start at or past the
            // end still begins on a real character; an empty string gives -1 and no iterations.
            if (startIndex > 0)
            {
                // 前漢字を検索
                for (int i = Math.Min(startIndex, searchString.Length - 1); i >= 0; i--)
                {
                    if (StyleCommands.IsKanji(searchString.Substring(i, 1)) == true)
                    {
                        // 漢字の場合
                        SetSelRange(MyPhraseID, i + 1, 0);
                        // The first kanji met going backwards is tested the same way as going
                        // forward: a non-null GetRubyText after it ends the search with no result.
                        if (GetRubyText() != null)
                        {
                            // ルビ文字の場合
                            break;
                        }

                        selStart = i;
                        break;
                    }
                }
            }

            if (selStart != Int32.MinValue)
            {
                // Widening starts from the character before the found kanji. When the kanji is at
                // 0 this loop does not run and the start stays 0.
                for (int i = selStart - 1; i >= 0; i--)
                {
                    if (StyleCommands.IsKanji(searchString.Substring(i, 1)) == false)
                    {
                        selStart = i + 1;
                        break;
                    }
                    if (i == 0)
                    {
                        selStart = 0;
                        break;
                    }
                }

                // 選択範囲を求める
                for (int i = selStart; i < searchString.Length; i++)
                {
                    // The end is found forward from the run's start with the same three stopping
                    // rules as SearchNextKanji. Example: "a漢字bc" with startIndex 4 scans 'c', 'b',
                    // then '字' at 2. Widening stops at 'a', giving start 1. The end is 'b' at 3,
                    // so the range is [1, 3).
                    if (StyleCommands.IsKanji(searchString.Substring(i, 1)) == false)
                    {
                        selEnd = i;
                        break;
                    }

                    SetSelRange(MyPhraseID, i + 1, 0);
                    if (GetRubyText() != null)
                    {
                        selEnd = i;
                        break;
                    }

                    if (i == searchString.Length - 1)
                    {
                        selEnd = searchString.Length - 1;
                        break;
                    }
                }
            }
            // Both slots stay Int32.MinValue when no bare kanji lies before the start.
            return new int[] { selStart, selEnd };
        }

        /// <summary>
        /// 選択範囲をセット
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        private void SetSelectRange(int startIndex, int endIndex)
        {
            // Turns the half-open [startIndex, endIndex) pair from the searches into a start and
            // length: [3, 5) selects 2 characters from offset 3.
            SelectFoundTextRange(MyPhraseID, startIndex, endIndex - startIndex, true);
        }

        /// <summary>
        /// ルビ文字のふりがなの位置情報を作成する
        /// </summary>
        /// <param name="rubyString"></param>
        /// <returns></returns>
        private List<int> GetRubyFlagListFromString(string rubyString)
        {
            // Produces one flag per non-newline character. Each newline toggles between outside
            // (0) and inside (1) and is itself dropped. Example: "ab\ncd\ne" gives 0, 0, 1, 1, 0.
            // With an odd number of newlines, everything after the last one is flagged 1.
            List<int> rubyFlagCollection = new List<int>();

            bool isRuby = false;

            for (int i = 0; i < rubyString.Length; i++)
            {
                // Characters are compared one at a time; a carriage return is not a toggle and is
                // flagged like any other character.
                if (rubyString.Substring(i, 1).Equals("\n") == true)
                {
                    isRuby = !isRuby;
                }
                else if (isRuby == true)
                {
                    rubyFlagCollection.Add(1);
                }
                else
                {
                    rubyFlagCollection.Add(0);
                }
            }
            return rubyFlagCollection;
        }

        /// <summary>
        /// WebBrowser:スクロール位置セット
        /// </summary>
        private void ScrollToSearchPos()
        {
            // The script reads the live selection, so it runs under the write lock like the
            // searches that set that selection.
            slimLock.EnterWriteLock();
            try
            {
                // Takes the first client rectangle of the selection's first range and computes a
                // document Y half a line above its top (top - height/2 + pageYOffset). It scrolls
                // only when that point is above the visible top or below the bottom minus one line
                // height. Example: scrollY 100, innerHeight 500 and height 20 leave any target
                // from 100 to 580 unscrolled.
                JSObject jsInfo = (JSObject)ExecuteJavascriptWithResult("new Function(" +
                          "'var selection = window.getSelection();" +
                          "if(selection != null){" +
                              "var range = selection.getRangeAt(0);" +
                              "var rect = range.getClientRects();" +
                              "if (rect != null){" +
                                  "var pos = rect[0].top - (rect[0].height  / 2) + window.pageYOffset;" +
                                  "var screenTop = window.scrollY;" +
                                  "var screenBottom = screenTop + window.innerHeight - rect[0].height;" +
                                  "if ((pos < screenTop) || (pos > screenBottom)){" +
                                      "window.scrollTo(0, pos);" +
                                  "}" +
                              "}" +
                          "}" +
                      "')");
                using (dynamic result = jsInfo)
                {
                    // Calling the returned function performs the scroll and no value is read back.
                    // If result is null the call throws, and the empty catch swallows that and
                    // every other exception, leaving the view where it was.
                    result();
                }
            }
            catch { }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// ブラウザのキーダウン操作を抑止する
        /// </summary>
        private void SetKeyDownEvent()
        {
            // Runs under the write lock; when called from OnDocumentReady, that lock is already
            // held by the same thread.
            slimLock.EnterWriteLock();
            try
            {
                // Adds a keydown listener to the current document that calls preventDefault for
                // every key code except 37 to 40, the arrow keys, matching OnPreviewKeyDown on the
                // page side. The function returns true whether or not addEventListener exists.
                JSObject jsInfo = (JSObject)ExecuteJavascriptWithResult("new Function(" +
                          "'" +
                          "if (document.addEventListener){" +
                              "document.addEventListener(\"keydown\", KeyDownFunc);" +
                          "}" +
                          "return true;" +
                          "" +
                          "function KeyDownFunc(e){" +
                              "if (e.keyCode == 37 || e.keyCode == 38 || e.keyCode == 39 || e.keyCode == 40){" +
                              "}" +
                              "else{" +
                                  "e.preventDefault();" +
                              "}" +
                              "return true;" +
                          "}" +
                      "')");

                using (dynamic result = jsInfo)
                {
                    // A null function object skips the call; no listener is added, and keys are
                    // then filtered only by OnPreviewKeyDown.
                    if (result != null)
                    {
                        result();
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Any failure leaves the page without the listener and goes unreported; the lock
                // is still released.
                slimLock.ExitWriteLock();
            }
        }
    }
}
