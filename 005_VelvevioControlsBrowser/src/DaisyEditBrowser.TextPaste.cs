/*
 * Pastes HTML text into the edited document under a write lock, after adjusting it to the kind of
 * element the caret is in. The current type from textEditManager decides three things: whether the
 * paste is refused, whether paragraph tags are stripped, and whether the text is treated as
 * spanning several paragraphs. When no start id is given, a script run in the page finds the first
 * selected span in document order. After textEditManager performs the paste, SentenceChanged
 * subscribers receive one CreateSentence item per id in ids, chained in order. Image and
 * pronunciation managers then refresh if the text contains matching markup, while a failed paste
 * raises RollbackHTML instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using Awesomium.Core;

namespace Velvevio.Controls.Browser {
  public partial class DaisyEditBrowser : DaisyViewBrowser {
    #region 文章編集
    /// <summary>
    /// Returns true only when textEditManager.TextPaste succeeds and, in the list or no-start-id
    /// path with a non-empty ids, a previous phrase id comes back from the page. isBefore is passed
    /// to the manager and, negated, to each event item in the startid path.
    /// </summary>
    public bool TextPaste(string text, List<string> ids, string startid, Boolean isBefore = true) {
      // The write lock covers the whole method, early returns included, and the finally block
      // releases it on every exit path.
      slimLock.EnterWriteLock();
      try {
        var ret = false;
        // The type is matched by substring, so any type string containing "heading", "table",
        // "box", "paragraph" or "list" takes the matching branch.
        var type = textEditManager.GetCurrentType();

        // Pasting before a heading is refused outright, while a heading with isBefore false goes
        // on.
        if(0 <= type.IndexOf("heading") && isBefore) return false;
        if(0 <= type.IndexOf("table") || 0 <= type.IndexOf("box")) {
          // Inside a table or box, text with a prohibited tag is rejected before anything in the
          // page changes; otherwise its paragraph tags are stripped.
          if(ContainProhibitedTagInTable(text)) return false;
          text = DeleteParagraphTag(text);
        }

        bool outSidePFlag = false;
        // Splitting on "<p" counts tags starting with that prefix. "<p>a</p><p>b</p>" gives three
        // pieces, so two or more such tags set outSidePFlag, while "<p>a</p>" gives two pieces and
        // falls through to the other checks. The prefix also matches other tag names that begin
        // with p.
        var pArray = text.Split(new string[] { "<p" }, StringSplitOptions.None);
        if(pArray != null && 2 < pArray.Length) {
          outSidePFlag = true;
        } else if(ContainOutsidePTag(text)) {
          outSidePFlag = true;
        } else if(0 <= type.IndexOf("paragraph")) {
          text = DeleteParagraphTag(text);
        }

        if(string.IsNullOrEmpty(startid)) {
          // The script returns [startId, startOffset, endId, endOffset], where each id belongs to
          // the nearest ancestor span with a non-empty id of the anchor or focus node. The two
          // ends are ordered by position in the list of all id-bearing spans, and the script
          // returns null when either end has no such span. Each offset adds the text length before
          // the selected node within its span, plus the length of a following rt element when the
          // selection offset is above zero.
          dynamic selection = (JSObject)ExecuteJavascriptWithResult(
            "new Function('" +
              "var selection = window.getSelection();" +
              "if(selection != null){" +
                "var anchorOffset = new Array(2);" +
                "anchorOffset[0] = 0;" +
                "anchorOffset[1] = 0;" +
                "var anchorphrase = getAnchorPhrase();" +
                "if(anchorphrase != null){" +
                  "getRubyNodeOffset(anchorOffset, anchorphrase, selection.anchorNode);" +
                  "anchorOffset[0] += selection.anchorOffset;" +
                  "if (selection.anchorOffset > 0){" +
                    "anchorOffset[0] += anchorOffset[1];" +
                  "}" +
                "}" +
                "var focusOffset = new Array(2);" +
                "focusOffset[0] = 0;" +
                "focusOffset[1] = 0;" +
                "var focusphrase = getFocusPhrase();" +
                "if(focusphrase != null){" +
                  "getRubyNodeOffset(focusOffset, focusphrase, selection.focusNode);" +
                  "focusOffset[0] += selection.focusOffset;" +
                  "if (selection.focusOffset > 0){" +
                    "focusOffset[0] += focusOffset[1];" +
                  "}" +
                "}" +
                "if(anchorphrase != null && focusphrase != null){" +
                  "var ids = getAllPhraseId();" +
                  "if(ids.indexOf(anchorphrase.id) < ids.indexOf(focusphrase.id)){" +
                    "return [anchorphrase.id, anchorOffset[0], focusphrase.id, focusOffset[0]];" +
                  "}else{" +
                    "return [focusphrase.id, focusOffset[0], anchorphrase.id, anchorOffset[0]];" +
                  "}" +
                "}" +
              "}" +
              "return null;" +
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
              "function getRubyNodeOffset(offset, node, anchor){" +
                "if(node == anchor){" +
                  "return false;" +
                "}else{" +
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
                  "}else{" +
                    "offset[0] += node.textContent.length;" +
                  "}" +
                "}" +
                "return true;" +
              "}" +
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
            "')"
          );

          // The JSObject is disposed after the call; only element 0, the start id, is used, and a
          // null result leaves startid empty.
          using (selection) {
            var result = selection();
            if(result != null) {
              startid = result[0];
            }
          }
        }

        // The manager performs the actual change to the page and reports whether it succeeded.
        ret = textEditManager.TextPaste(text, startid, outSidePFlag, isBefore);
        if(ret) {
          if(SentenceChanged != null) {
            var args = new SentenceChangedEventArgs();
            // List items, and pastes that had no start id, link the new sentences to the phrase
            // found just before the first new id in the page after the paste; other types chain
            // from startid.
            if(0 <= type.IndexOf("list") || string.IsNullOrEmpty(startid)) {
              if(ids.Count() > 0) {
                // The script walks all body elements in document order, finds the one whose id
                // equals the argument, and returns the id of the nearest earlier element with a
                // non-empty id other than "altid", or an empty string. A null argument would make
                // it use the span at the selection anchor instead.
                dynamic prevfunc = (JSObject)ExecuteJavascriptWithResult(
                  "new Function('id','" +
                    "var prev = getPrevPhrase(id);" +
                    "if(prev != null){return prev.id;}" +
                    "return \"\";" +
                    "function getPrevPhrase(id){" +
                      "var phrase = null;" +
                      "if(id == null){" +
                        "phrase = getCurrentPhrase();" +
                      "}else{" +
                        "phrase = document.getElementById(id);" +
                      "}" +
                      "if(phrase != null){" +
                        "var elements = document.body.getElementsByTagName(\"*\");" +
                        "for(var i=1; i<elements.length; i++){" +
                          "if(elements[i].id != null && elements[i].id == phrase.id){" +
                            "for(var j=i-1; 0 <= j; j--){" +
                              "if(elements[j].id != null && elements[j].id.toLowerCase() != \"altid\" && 0 < elements[j].id.length){" +
                                "return elements[j];" +
                              "}" +
                            "}" +
                            "break;" +
                          "}" +
                        "}" +
                      "}" +
                      "return null;" +
                    "}" +
                    "function getCurrentPhrase(){" +
                      "return getAnchorPhrase();" +
                    "}" +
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
                  "')"
                );

                using (prevfunc) {
                  var previd = prevfunc(new JSValue(ids[0]));
                  if(previd != null) {
                    // For a previous id p1 and ids n1, n2, the items added are (n1, p1) then (n2,
                    // n1), so each new sentence is paired with the one before it.
                    startid = (string)previd;
                    var currPhraseId = startid;
                    for(int i = 0; i < ids.Count; i++) {
                      args.AddItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence, ids[i], currPhraseId);
                      currPhraseId = ids[i];
                    }
                  } else {
                    // Returns false here without raising SentenceChanged or RollbackHTML; the
                    // finally block still releases the lock.
                    return false;
                  }
                }
              }
            } else {
              var currPhraseId = startid;
              for(int i = 0; i < ids.Count; i++) {
                // Same chaining from startid, with !isBefore passed as the fourth argument of
                // every item.
                args.AddItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence, ids[i], currPhraseId, !isBefore);
                currPhraseId = ids[i];
              }
            }

            // The selection target is the first new id, or startid when ids is empty.
            args.SelectPhraseID = (ids != null && 0 < ids.Count) ? ids[0] : startid;
            if(!string.IsNullOrWhiteSpace(args.SelectPhraseID)) {
              // The caret is moved only when no phrase is currently selected, with -1 passed as
              // the offset argument.
              if(string.IsNullOrEmpty(GetCurrentPhraseID())) {
                SetSelection(args.SelectPhraseID, -1);
              }
            }
            // Subscribers receive the event after the selection has been adjusted.
            SentenceChanged(this, args);
          }

          // Images are detected by a plain substring check on the pasted text, and this refresh
          // runs even when SentenceChanged has no subscribers.
          if(0 <= text.IndexOf("<img ")) {
            ((ImageEditManager)imageManager).Update(true);
          }

          // Pronunciation data is refreshed only when the pasted text carries the JEITA alphabet
          // attribute in exactly this form.
          if(0 <= text.IndexOf("ssml:alphabet=\"x-JEITA\"")) {
            ((PronEditManager)pronManager).UpdatePron();
          }
        } else {
          // A failed paste notifies RollbackHTML listeners with null event data before returning
          // false.
          if(RollbackHTML != null) RollbackHTML(this, null);
          return false;
        }
        return ret;
      } finally {
        // Releasing here pairs with the EnterWriteLock at the top, whether the method returns or
        // throws.
        slimLock.ExitWriteLock();
      }
    }
    #endregion
  }
}
