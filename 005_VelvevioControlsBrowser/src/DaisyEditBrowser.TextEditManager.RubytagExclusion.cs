/*
 * Moves the page's current text selection so that neither end lies inside a ruby annotation, by
 * running two JavaScript functions in the page through the outer browser. The first function turns
 * each selection end into the id of its nearest enclosing span with a non-empty id (a phrase) and
 * a character position in that span, moving an end inside a ruby out to the ruby's edge, and
 * returns both ends ordered by phrase position in the document. The second function rebuilds a DOM
 * Range from those values and makes it the only selection, all under the manager's read lock.
 */
using System;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    /// <summary>
    /// DAISY編集ブラウザ。
    /// </summary>
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        protected partial class TextEditManager
        {
            //-------------------------------------------------
            /// ルビタグを除いた範囲で選択し直します。
            //-------------------------------------------------
            public bool RubytagExclusion()
            {
                // The read lock is taken before the try, so the finally block only releases a lock
                // this call actually holds. It stays held across both script calls, so the range
                // is computed and applied to the page within one lock acquisition rather than two.
                this.slimLock.EnterReadLock();
                // Everything after acquiring the lock is inside the try. An exception from a
                // script call, from a dynamic member lookup on the result, or from the JSObject
                // cast still reaches the finally block and releases the lock.
                try
                {
                    // The scripts only run when the outer browser reports IsDocumentCompleated as
                    // true. They read window.getSelection and look up spans by id, so they need
                    // the page's DOM to be in place. Otherwise control falls through to return
                    // false and the selection is not touched.
                    if (this.outer.IsDocumentCompleated == true)
                    {
                        // The whole script is the body of one new Function call, wrapped in single
                        // quotes, so every string inside it uses escaped double quotes; a single
                        // quote would end the body early. The pieces are joined without line
                        // breaks, so each statement ends with its own semicolon or brace, and the
                        // C# comments between pieces are not part of the script. The helper
                        // functions are declared after the return statements yet still callable,
                        // because JavaScript hoists function declarations to the top of the body;
                        // where one name is declared more than once, the last declaration is the
                        // one called.
                        dynamic js = (JSObject)this.outer.ExecuteJavascriptWithResult("new Function('" +
                            // 現在選択している範囲を取得する

                            // 取得できなければ終わる
                            "var selection = window.getSelection();" +
                            "if(selection != null){" +

                            // 始点計算
                            "var anchorOffset = new Array(2);" + // 始点位置
                            "anchorOffset[0] = 0;" +
                            "anchorOffset[1] = 0;" +
                            // 始点のあるspanタグを取得する
                            "var anchorphrase = getAnchorPhrase();" +
                            // 始点の相対位置を求めるための単語長
                            "var anchorLength = 0;" +
                            "var anchorRuby;" +
                            // 取得できなければ終わる
                            "if(anchorphrase == null){" +
                            "return null;" +
                            "}else{" +

                            // 始点がルビ内にあるかどうか
                            "if(isAnchorCaretInRuby()){" +

                            // 始点にルビがある場合、ルビのあるノード位置まで移動し
                            // ルビのあるノードの取得
                            "anchorRuby = getRubyNode(true);" +
                            // ルビのあるノード位置までspan要素のoffsetを算出する
                            "getNodeBeginOffset(anchorOffset, anchorphrase, anchorRuby);" +

                            "}else{" +

                            // 始点がルビ内にない場合、ルビを除去した始点位置まで移動する
                            // ルビがあるかどうか取得する
                            "getRubyNodeOffset(anchorOffset, anchorphrase, selection.anchorNode);" +
                            "anchorOffset[0] += selection.anchorOffset;" +
                            // ルビがあるなら、ルビの文字列長を足して補正する
                            "if (selection.anchorOffset > 0)" +
                            "{" +
                            "anchorOffset[0] += anchorOffset[1];" +
                            "}" +

                            "}" +

                            // 始点の相対位置を取得するための単語長を取得する
                            "anchorLength = anchorphrase.textContent.length - anchorOffset[0];" +

                            "}" +



                            // 終点計算
                            "var focusOffset = new Array(2);" + // 終点位置
                            "focusOffset[0] = 0;" +
                            "focusOffset[1] = 0;" +
                            // 終点のあるspanタグを取得する
                            "var focusphrase = getFocusPhrase();" +
                            // 終点の相対位置を求めるための単語長
                            "var focusLength = 0;" +
                            "var focusRuby;" +
                            // 取得できなければ終わる
                            "if(focusphrase == null){" +
                            "return null;" +
                            "}else{" +

                            // 終点がルビ内にあるかどうか
                            "if(isFocusCaretInRuby()){" +

                            // 終点にルビがある場合、ルビのあるノード位置まで移動
                            // ルビのあるノードの取得
                            "focusRuby = getRubyNode(false);" +
                            // ルビのあるノード位置までspan要素のoffsetを算出する
                            "getNodeBeginOffset(focusOffset, focusphrase, focusRuby);" +

                            "}else{" +

                            // 終点がルビ内にない場合、ルビを除去した終点位置まで移動する
                            // ルビがあるかどうか取得する
                            "getRubyNodeOffset(focusOffset, focusphrase, selection.focusNode);" +
                            "focusOffset[0] += selection.focusOffset;" +
                            // ルビがあるなら、ルビの文字列長を足して補正する
                            "if (selection.focusOffset > 0)" +
                            "{" +
                            "focusOffset[0] += focusOffset[1];" +
                            "}" +

                            "}" +

                            // 終点の相対位置を取得するための単語長を取得する
                            "focusLength = focusphrase.textContent.length - focusOffset[0];" +

                            "}" +



                            // 文章内での文節の前後関係で値を返す要素を変える
                            "var ids = getAllPhraseId();" +

                            // 始点と終点が同じ文節であるかどうか
                            // 同じ文節である場合、始点位置の大小により戻り値を変える
                            // 戻り値：文章全体で始点位置が前に来る文節id、文節内開始位置、文章全体で終点位置が後に来る文節id、文節内終了位置、文節長
                            "if(ids.indexOf(anchorphrase.id) == ids.indexOf(focusphrase.id)){" +

                            // 始点 < 終点
                            "if(anchorOffset[0] <= focusOffset[0]){" +

                            // 終点位置をルビの長さ分補正
                            "if(focusRuby != null){" +
                            "focusOffset[0] += focusRuby.textContent.length;" +
                            "}" +

                            // 文節長にルビの長さを含めるため足して補正
                            "anchorLength -= (anchorphrase.textContent.length - focusOffset[0]);" +
                            "return [anchorphrase.id, anchorOffset[0], focusphrase.id, focusOffset[0], anchorLength];" +

                            "}else{" +

                            // 文節長にルビの長さを含めるため足して補正
                            "if(anchorRuby != null){" +
                            "anchorOffset[0] += anchorRuby.textContent.length;" +
                            "}" +

                            // 終点 < 始点
                            "focusLength -= (anchorphrase.textContent.length - anchorOffset[0]);" +
                            "return [focusphrase.id, focusOffset[0], anchorphrase.id, anchorOffset[0], focusLength];" +

                            "}" +

                            "}" +
                            
                            
                            // 始点の文節が文章前方にあるかどうか
                            // 戻り値：文章全体で始点位置が前に来る文節id、文節内開始位置、文章全体で終点位置が後に来る文節id、文節内終了位置、文節長
                            "if(ids.indexOf(anchorphrase.id) < ids.indexOf(focusphrase.id)){" +

                            // 終点位置をルビの長さ分補正
                            "if(focusRuby != null){" +
                            "focusOffset[0] += focusRuby.textContent.length;" +
                            "}" +

                            // 文節長をそのまま返す(ルビは始点位置にあり)
                            "return [anchorphrase.id, anchorOffset[0], focusphrase.id, focusOffset[0], anchorLength];" +

                            "}else{" +

                            // 文節長にルビの長さを含めるため足して補正
                            "if(anchorRuby != null){" +
                            "anchorOffset[0] += anchorRuby.textContent.length;" +
                            "}" +

                            // 文節長をそのまま返す
                            "return [focusphrase.id, focusOffset[0], anchorphrase.id, anchorOffset[0], focusLength];" +

                            "}" +

                            "}" +


                            // 始点が文節内にあるかどうか
                            "function getAnchorPhrase(){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null && selection.anchorNode != null){" +
                            "var node = selection.anchorNode;" +
                            "do {" +
                            // タグか
                            "if(node.nodeType == Node.ELEMENT_NODE){" +
                            // spanタグか
                            "if(node.tagName.toLowerCase() == \"span\"){" +
                            "if(node.id != null){" +
                            "if(0 < node.id.length){" +
                            "return node;" +
                            "}" +
                            "}" +
                            "}" +
                            "}" +
                            "node = node.parentNode;" +
                            "} while(node != null);" +
                            "}" +
                            "return null;" +
                            "}" +


                            // 終点が文節内にあるかどうか
                            "function getFocusPhrase(){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null && selection.focusNode != null){" +
                            "var node = selection.focusNode;" +
                            "do {" +
                            // タグか
                            "if(node.nodeType == Node.ELEMENT_NODE){" +
                            // spanタグか
                            "if(node.tagName.toLowerCase() == \"span\"){" +
                            "if(node.id != null){" +
                            "if(0 < node.id.length){" +
                            "return node;" +
                            "}" +
                            "}" +
                            "}" +
                            "}" +
                            "node = node.parentNode;" +
                            "} while(node != null);" +
                            "}" +
                            "return null;" +
                            "}" +


                            // 始点がルビ内にあるかどうか
                            "function isAnchorCaretInRuby(){" +

                            // 始点にrubyタグがあるか
                            "var node = getRubyNode(true);" +
                            "if(node != null){" +

                            // 始点がrtタグ上にあるか
                            "var selection = window.getSelection();" +
                            "if(selection != null){" +
                            "if(selection.anchorNode.parentNode.localName.toLowerCase() == \"rt\"){" +
                            "return true;" +
                            "}else{" +

                            // 始点位置を、始点のあるノードまでのspan要素のoffsetから、会った場合の判定を行う
                            "var offset = new Array(2);" +
                            "offset[0] = 0;" +
                            "offset[1] = 0;" +
                            "getRubyNodeOffset(offset, node, selection.anchorNode);" +
                            "offset[0] += selection.anchorOffset;" +
                            "if (selection.anchorOffset > 0)" +
                            "{" +
                            "offset[0] += offset[1];" +
                            "}" +

                            // ルビタグ内であるか
                            "if(0 < offset[0] && offset[0] < node.textContent.length){" +
                            "return true;" +
                            "}" +

                            "}" +

                            "}" +

                            "}" +

                            "return false;" +

                            "}" +


                            // 始点を含む、親をたどってrubyタグを取得する
                            "function getRubyNode(anchor){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null){" +

                            // 始点のあるノードから探索してみる
                            "var node = null;" +
                            "if(anchor == true){" +
                            "node = selection.anchorNode;" +
                            "}else{" +
                            "node = selection.focusNode;" +
                            "}" +

                            "do {" +
                            // タグか
                            "if(node.nodeType == Node.ELEMENT_NODE){" +
                            // rubyタグか
                            "if(node.tagName.toLowerCase() == \"ruby\"){" +
                            "return node;" +
                            "}" +
                            "}" +
                            "node = node.parentNode;" +
                            "} while(node != null);" +

                            "}" +

                            "return null;" +
                            "}" +


                            // ノードまでspan要素のoffsetを算出する(ルビのある場合、ルビを含めない文字数のoffsetを算出する)
                            "function getRubyNodeOffset(offset, node, anchor){" +

                            // エンドポイントならばここで終わり
                            "if(node == anchor){" +
                            "return false;" +

                            "}else{" +

                            // 子供がいるならば
                            "if(node.nodeType != Node.TEXT_NODE){" +
                            "if(node.hasChildNodes() == true){" +

                            // 子供ノードをたどっていく
                            "for(var i=0; i<node.childNodes.length; i++){" +
                            "if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +

                            // 親にここより後方にrtがあればoffsetに足す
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
                            // 文字列ならoffsetに文字列長足す
                            "offset[0] += node.textContent.length;" +
                            "}" +

                            "}" +
                            
                            "return true;" +
                            "}" +



                            // 終点がルビ内にあるかどうか
                            "function isFocusCaretInRuby(){" +

                            // 終点にrubyタグがあるか
                            "var node = getRubyNode(false);" +
                            "if(node != null){" +

                            // 終点がrtタグ上にあるか
                            "var selection = window.getSelection();" +
                            "if(selection != null){" +
                            "if(selection.focusNode.parentNode.localName.toLowerCase() == \"rt\"){" +
                            "return true;" +
                            "}else{" +

                            // 終点位置を、終点のあるノードまでのspan要素のoffsetから、会った場合の判定を行う
                            "var offset = new Array(2);" +
                            "offset[0] = 0;" +
                            "offset[1] = 0;" +
                            "getRubyNodeOffset(offset, node, selection.focusNode);" +
                            "offset[0] += selection.focusOffset;" +
                            "if (selection.focusOffset > 0)" +
                            "{" +
                            "offset[0] += offset[1];" +
                            "}" +
                            
                            // ルビタグ内であるか
                            "if(0 < offset[0] && offset[0] < node.textContent.length){" +
                            "return true;" +
                            "}" +

                            "}" +

                            "}" +

                            "}" +

                            "return false;" +

                            "}" +


                            // 終点を含む、親をたどってrubyタグを取得する
                            "function getRubyNode(anchor){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null){" +

                            // 始点のあるノードから探索してみる
                            "var node = null;" +
                            "if(anchor == true){" +
                            "node = selection.anchorNode;" +
                            "}else{" +
                            "node = selection.focusNode;" +
                            "}" +

                            "do {" +
                            // タグか
                            "if(node.nodeType == Node.ELEMENT_NODE){" +
                            // rubyタグか
                            "if(node.tagName.toLowerCase() == \"ruby\"){" +
                            "return node;" +
                            "}" +
                            "}" +
                            "node = node.parentNode;" +
                            "} while(node != null);" +

                            "}" +

                            "return null;" +

                            "}" +


                            // ノードまでspan要素のoffsetを算出する(ルビのある場合、ルビを含めない文字数のoffsetを算出する)
                            "function getRubyNodeOffset(offset, node, anchor){" +

                            // エンドポイントならばここで終わり
                            "if(node == anchor){" +
                            "return false;" +

                            "}else{" +

                            // 子供がいるならば
                            "if(node.nodeType != Node.TEXT_NODE){" +
                            "if(node.hasChildNodes() == true){" +

                            // 子供ノードをたどっていく
                            "for(var i=0; i<node.childNodes.length; i++){" +
                            "if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +

                            // 親にここより後方にrtがあればoffsetに足す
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
                            // 文字列ならoffsetに文字列長足す
                            "offset[0] += node.textContent.length;" +
                            "}" +

                            "}" +

                            "return true;" +
                            "}" +




                            "function getRubyNode(anchor){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null){" +

                            // 始点のあるノードから探索してみる
                            "var node = null;" +
                            "if(anchor == true){" +
                            "node = selection.anchorNode;" +
                            "}else{" +
                            "node = selection.focusNode;" +
                            "}" +

                            "do {" +
                            // タグか
                            "if(node.nodeType == Node.ELEMENT_NODE){" +
                            // rubyタグか
                            "if(node.tagName.toLowerCase() == \"ruby\"){" +
                            "return node;" +
                            "}" +
                            "}" +
                            "node = node.parentNode;" +
                            "} while(node != null);" +

                            "}" +

                            "return null;" +
                            "}" +


                            // ノードまでspan要素のoffsetを算出する(ルビも含めた文字数のoffsetを算出する)
                            "function getNodeOffset(offset, node, anchor){" +

                            // エンドポイントならばここで終わり
                            "if(node == anchor){" +
                            "return false;" +

                            "}else{" +

                            // 子供がいるならば
                            "if(node.nodeType != Node.TEXT_NODE){" +
                            "if(node.hasChildNodes() == true){" +

                            // 子供ノードをたどっていく
                            "for(var i=0; i<node.childNodes.length; i++){" +
                            "if(getNodeOffset(offset, node.childNodes[i], anchor) == false){" +

                            "return false;" +
                            "}" +
                            "}" +
                            "}" +
                            "}else{" +
                            // 文字列ならoffsetに文字列長足す
                            "offset[0] += node.textContent.length;" +
                            "}" +
                            "}" +

                            "return true;" +
                            "}" +




                            // ノードまでspan要素のoffsetを算出する(始点のあるノードでここで終わり)
                            "function getNodeBeginOffset(offset, node, anchor){" +

                            // 文字ノードでない場合
                            "if(node.nodeType != Node.TEXT_NODE){" +

                            // 始点のあるノードならここで終わり
                            "if(node == anchor){" +
                            "return false;" +
                            "}else if(node.hasChildNodes() == true){" +

                            // 子供ノードをたどっていく
                            "for(var i=0; i<node.childNodes.length; i++){" +
                            "if(getNodeBeginOffset(offset, node.childNodes[i], anchor) == false){" +

                            "return false;" +
                            "}" +
                            "}" +
                            "}" +
                            "}else{" +

                            // 始点のあるノードならここで終わり
                            "if(node != anchor){" +
                            "offset[0] += node.textContent.length;" +
                            "}else{" +
                            "return false;" +
                            "}" +
                            "}" +

                            "return true;" +
                            "}" +




                            // 全てのspanのidを抽出する
                            "function getAllPhraseId(){" +

                            // 文章仲のすべてのspanタグを取得する
                            "var elements = document.getElementsByTagName(\"span\");" +
                            // idの入った配列の定義
                            "var ids = new Array();" +

                            "for(var i=0; i<elements.length; i++){" +

                            // idがあるなら
                            "if(elements[i].id != null){" +
                            "if(0 < elements[i].id.length){" +
                            "ids.push(elements[i].id);" +
                            "}" +
                            "}" +

                            "}" +

                            "return ids;" +
                            "}" +

                            "')");

                        // Disposing js releases the page function object after both calls. Calling
                        // js() resolves each end inside its phrase span. An end counts as inside a
                        // ruby when its parent is rt, or when its position within the ruby is
                        // strictly between 0 and the ruby's text length. For example, with base 漢字
                        // and rt かんじ, caret offset 1 gives 1 + 3 = 4, which is inside, while
                        // offset 2 gives 2 + 3 = 5, equal to the length, so it is outside. An
                        // outside end with an offset above zero has the following rt's length
                        // added, so it lands after the rt text.
                        using (js)
                        {
                            // ルビを除いた選択範囲を取得する
                            dynamic range = js();
                            // range is null when the script returned null, which happens when the
                            // anchor or the focus has no enclosing phrase span. Otherwise it holds
                            // the earlier end first. Example: span q with text nodes は, 漢字 and rt
                            // かんじ, six characters, anchor before は and focus between 漢 and 字. The
                            // anchor maps to 0. The focus is inside the ruby, so
                            // getNodeBeginOffset gives 1, the text before the ruby. Because it is
                            // the later end, the ruby's length 5 is then added, giving [q, 0, q,
                            // 6, 6].
                            if (range == null)
                            {
                                // Returning here skips building the second function, so the
                                // selection stays as the user made it. getAnchorPhrase and
                                // getFocusPhrase walk parent nodes up to the document root and
                                // give null when no span with a non-empty id is found, so both
                                // ends must sit in such a phrase for anything to be reselected.
                                return false;
                            }

                            // This takes the start phrase id, the start position, the end phrase
                            // id and the end position, each position counted as in the first
                            // script: over every text node under its span in document order, rt
                            // text included. Its body is quoted the same way as the first script.
                            // The walk goes depth first and keeps pending next siblings on a
                            // stack. It ends when pop on the empty stack gives undefined, which
                            // equals null under !=, so it never leaves the span. nodeType 3 is a
                            // text node. The start test uses > and the end test uses >=, so a
                            // position on a node boundary starts at the beginning of the next node
                            // and ends at the end of the previous one. Example: text nodes 漢, 字,
                            // じ, は with left 1 and right 3 give setStart(字, 0) and setEnd(じ, 1).
                            dynamic select = (JSObject)this.outer.ExecuteJavascriptWithResult("new Function('id', 'left', 'endid', 'right','" +
                                // 文節内の文字ノードを順にたどって集める
                                "function collect(span){" +
                                "var list = [];" +
                                "var stack = [];" +
                                "var node = span.firstChild;" +
                                "while (node != null){" +
                                "if (node.nodeType == 3){" +
                                "list.push(node);" +
                                "}" +
                                "if (node.firstChild != null){" +
                                "if (node.nextSibling != null){" +
                                "stack.push(node.nextSibling);" +
                                "}" +
                                "node = node.firstChild;" +
                                "}else if (node.nextSibling != null){" +
                                "node = node.nextSibling;" +
                                "}else{" +
                                "node = stack.pop();" +
                                "}" +
                                "}" +
                                "return list;" +
                                "}" +
                                "var list = collect(document.getElementById(id));" +

                                // 開始位置を設定する
                                "var lencnt = 0;" +
                                "var oRange = document.createRange();" +
                                "for (var i=0; i < list.length; i++){" +
                                "if ((lencnt + list[i].length) > left){" +
                                "oRange.setStart(list[i], left - lencnt);" +
                                "break;" +
                                "}else{" +
                                "lencnt += list[i].length;" +
                                "}" +
                                "}" +

                                // 終了位置を設定する
                                "lencnt = 0;" +
                                "list = collect(document.getElementById(endid));" +
                                "for (var i=0; i < list.length; i++){" +
                                "if ((lencnt + list[i].length) >= right){" +
                                "oRange.setEnd(list[i], right - lencnt);" +
                                "break;" +
                                "}else{" +
                                "lencnt += list[i].length;" +
                                "}" +
                                "}" +

                                // 選択範囲を置き換える
                                "var sel = getSelection();" +
                                "sel.removeAllRanges();" +
                                "sel.addRange(oRange);" +

                                "')");

                            // The start is the phrase with the lower index in getAllPhraseId,
                            // which lists the ids of all spans with a non-empty id in document
                            // order. This holds even for a backward selection; within one phrase,
                            // the smaller position is the start, and ties go to the anchor. The
                            // later end gets its ruby's full text length added, so an end inside a
                            // ruby moves past the rt, while a start inside one stays at the ruby's
                            // beginning. The fifth element is the selected length within one
                            // phrase, or the length from the start to the end of its phrase.
                            // Disposing select releases the second function object.
                            using (select)
                            {
                                // range[0] and range[1] are the start phrase id and offset;
                                // range[2] and range[3] are the end phrase id and offset.
                                select(range[0], range[1], range[2], range[3]);
                            }
                        }

                        // True means a range was computed and handed to the second function. That
                        // function returns nothing, so no result from applying the positions is
                        // checked here.
                        return true;
                    }

                    // Reached only when IsDocumentCompleated is not true. No script is run, no
                    // function object is created, and the page selection is left exactly as it
                    // was.
                    return false;
                }
                finally
                {
                    // Runs on every exit, including the early false return inside the using block
                    // and any exception from the script calls, so the read lock entered at the top
                    // is released once per call.
                    this.slimLock.ExitReadLock();
                }
            }
        }
    }
}
