/*
 * Pastes an HTML fragment into the editable page shown in the browser, either next to an element
 * given by id or at the caret. The method takes the write lock, builds a JavaScript function in
 * the page from one source string, calls it with the fragment, the id, the paragraph-split flag
 * and the before/after flag, and turns its answer into a bool. All placement logic runs in the
 * page. It walks up the DOM from the target to find a paragraph, frame, list, figure or section,
 * and picks an insertion method from what it finds. A null answer, a false answer or any exception
 * gives false.
 */
using System;
using System.Windows.Threading;
using Awesomium.Core;
using System.Web;
using System.Windows;
using System.Windows.Controls;

namespace Velvevio.Controls.Browser
{
    /// <summary>
    /// 編集可能なブラウザ
    /// </summary>
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        /// <summary>
        /// テキスト編集管理クラス
        /// </summary>
        protected partial class TextEditManager
        {
            /// <summary>
            /// text値のテキストをブラウザの指定要素の後にペーストする
            /// </summary>
            /// <param name="text">テキスト</param>
            /// <param name="id">要素ID</param>
            /// <param name="dived">段落分割有り</param>
            /// <param name="isBefore">指定要素の前か後</param>
            /// <returns>テキストの追加結果</returns>
            public bool TextPaste(string text, string id, bool dived, bool isBefore)
            {
                // 編集操作同士の排他ロック
                slimLock.EnterWriteLock();

                // The lock is taken before the try, so finally only releases a lock this call
                // actually holds. Every exit below passes through finally: the early returns, the
                // final return and the catch. So the lock covers exactly the building and calling
                // of the script, and it is released even when the script throws. Other edit
                // operations that take the same lock cannot change the document between the moment
                // the selection is read and the moment the fragment is inserted.
                try
                {
                    // Evaluating new Function yields a page function, which is cast to JSObject
                    // and held as dynamic so it can be invoked below. The function collapses a
                    // range selection to its start, and isbefore false means afterend, anything
                    // else beforebegin. With an id, the element's p, td/div frame, ul or epub:type
                    // span decides whether the fragment goes beside the element, its paragraph or
                    // its list. Without an id, and with div true and a fragment holding more than
                    // br elements, a caret inside a p is split at an inserted dummy marker. For
                    // example, <p><span id=a>X</span>[mark]<span id=b>Y</span></p> with <p>Z</p>
                    // becomes X's p, then <p>Z</p>, then Y's p.
                    dynamic pasteFunction = (JSObject)outer.ExecuteJavascriptWithResult(
                        "new Function('text','id','div','isbefore','return pasteText(text,id,div,isbefore);" +
                        "function pasteText(text,id,div,isbefore){" +
                        "var selection = window.getSelection();" +
                        "if(selection != null){" +
                            "if(selection.isCollapsed == false){" +
                                "selection.collapseToStart();" +
                            "}" +
                            "if(selection.isCollapsed == true){" +    // 文字列が選択されていないか
                                "var insertpos = \"beforebegin\";" +
                                "if(isbefore == false){" +
                                    "insertpos = \"afterend\";" +
                                "}" +
                                "if(id != null && 0 < id.length){" +    // 指定要素からテキスト挿入位置を特定
                                    "var elem = document.getElementById(id);" +
                                    "if(elem != null){" +
                                        "var parent = getCurrentParagraph(elem);" +
                                        "if(parent != null){" +
                                            "if(div != true){" +    // 指定要素の段落に挿入
                                                "elem.insertAdjacentHTML(insertpos, text);" +
                                                "return true;" +
                                            "}" +
                                            "else{" +
                                                "var brtag = true;" +    // テキストのタグ確認用フラグ
                                                "var dummy = document.createElement(\"dummy\");" +
                                                "dummy.innerHTML = text;" +
                                                "for(var i=0; i<dummy.childNodes.length; i++){" +
                                                    "if(dummy.childNodes[i].nodeType != Node.ELEMENT_NODE || dummy.childNodes[i].tagName.toLowerCase() != \"br\"){" +    // テキストが改行以外を含んでいれば段落分割が必要
                                                        "brtag = false;" +
                                                        "break;" +
                                                    "}" +
                                                "}" +

                                                "if(brtag == true){" +    // 指定要素の段落に挿入
                                                    "elem.insertAdjacentHTML(insertpos, text);" +
                                                    "return true;" +
                                                "}" +
                                                "else{" +
                                                    "var dived = divedParagraph(elem, isbefore);" +    // 段落分割
                                                    "if(dived == true){" +
                                                        "parent = getCurrentParagraph(elem);" +    // 指定要素の段落に挿入
                                                        "parent.insertAdjacentHTML(insertpos, text);" +
                                                        "return true;" +
                                                    "}" +
                                                    "else{" +
                                                        "var paragraph = getCurrentParagraph(null);" +    // キャレットの段落を段落分割
                                                        "if(paragraph != null){" +
                                                            "var parentNode = paragraph.parentNode;" +
                                                            "if(isbefore == false){" +
                                                                "paragraph.outerHTML = paragraph.outerHTML.replace(elem.outerHTML, elem.outerHTML + \"</p>\" + text+ \"<p>\");" +
                                                            "}" +
                                                            "else{" +
                                                                "paragraph.outerHTML = paragraph.outerHTML.replace(elem.outerHTML, \"</p>\" + text + \"<p>\" + elem.outerHTML);" +
                                                            "}" +
                                                            "deleteEmptyParagraph(parentNode);" +
                                                        "return true;" +
                                                        "}" +
                                                    "}" +
                                                    "return false;" +
                                                "}" +
                                            "}" +
                                        "}" +

                                        "parent = getCurrentFrame(elem);" +    // 枠内に挿入
                                        "list = getCurrentList(elem);" +
                                        "if(parent != null && list == null){" +
                                            "elem.insertAdjacentHTML(insertpos, text);" +
                                            "return true;" +
                                        "}" +
                                        "if(list != null){" +    // リスト内に挿入
                                            "list.insertAdjacentHTML(insertpos, text);" +
                                            "return true;" +
                                        "}" +
                                        "if(isSkippableNode(elem) == true){" +
                                            "elem.insertAdjacentHTML(insertpos, text);" +
                                            "return true;" +
                                        "}" +
                                    "}" +
                                "}" +
                                "else{" +
                                    "if(isCaretInParagraph() == true){" +    // 段落内に挿入
                                        "if(div != true){" +    // 改行なしでペースト
                                            "document.execCommand(\"insertHTML\", false, text);" +
                                            "return true;" +
                                        "}" +
                                        "else{" +    // 改行ありでペースト
                                            "var paragraph = getCurrentParagraph(null);" +    // キャレットの段落を段落分割
                                            "if(paragraph != null){" +
                                                "var brtag = true;" +    // テキストのタグ確認用フラグ
                                                "var dummy = document.createElement(\"dummy\");" +
                                                "dummy.innerHTML = text;" +
                                                "for(var i=0; i<dummy.childNodes.length; i++){" +
                                                    "if(dummy.childNodes[i].nodeType != Node.ELEMENT_NODE || dummy.childNodes[i].tagName.toLowerCase() != \"br\"){" +    // テキストが改行以外を含んでいれば段落分割が必要
                                                        "brtag = false;" +
                                                        "break;" +
                                                    "}" +
                                                "}" +
                                                "if(brtag == true){" +
                                                    "document.execCommand(\"insertHTML\", false, text);" +
                                                    "return true;" +
                                                "}" +
                                                "else{" +
                                                "var parentNode = paragraph.parentNode;" +
                                                "var dummy = \"<dummy></dummy>\";" +    // 段落分割用文字
                                                "document.execCommand(\"insertHTML\", false, dummy);" +    // 段落分割
                                                "var dummypos = paragraph.innerHTML.indexOf(dummy);" +    // 分割部の特定
                                                "if(dummypos < paragraph.innerHTML.indexOf(\"<span \")){" +    // 前の段落内分割の場合
                                                    "if(text.indexOf(\"<p>\") == 0){" +    // 先頭の<p>タグを削除してペースト
                                                        "text = text.substring(3);" +
                                                    "}" +
                                                "paragraph.outerHTML = paragraph.outerHTML.replace(dummy, text + \"<p>\");" +
                                                "}" +
                                                "else if(paragraph.innerHTML.lastIndexOf(\"<span \") < dummypos){" +    // 後ろの段落内分割の場合
                                                    "if(text.lastIndexOf(\"</p>\", text.length) == text.length - 4){" +    // 末尾の</p>タグを削除してペースト
                                                        "text = text.substring(0, text.length - 4);" +
                                                    "}" +
                                                    "paragraph.outerHTML = paragraph.outerHTML.replace(dummy, \"</p>\"+ text);" +
                                                "}" +
                                                "else{" +    // 間に段落で挿入
                                                    "paragraph.outerHTML = paragraph.outerHTML.replace(dummy, \"</p>\" + text + \"<p>\");" +
                                                "}" +
                                                "deleteEmptyParagraph(parentNode);" +
                                                "return true;" +
                                                "}" +
                                            "}" +
                                        "}" +
                                    "}" +
                                    "else{" +    // 段落外にペースト
                                    "var node = selection.anchorNode;" +
                                    "if(getCurrentImg() != null){" +    // 画像要素なら画像の後にペースト
                                        "elem = getCurrentFigure(node);" +
                                        "elem.insertAdjacentHTML(insertpos, text);" +
                                        "return true;" +
                                    "}" +
                                    "elem = getCurrentList(node);" +    // リスト要素ならリストの前か後に貼り付け
                                    "if(elem != null){" +
                                        "elem.insertAdjacentHTML(insertpos, text);" +
                                        "return true;" +
                                    "}" +
                                    "elem = getCurrentFrame(node);" +    // 枠内ならキャレット位置に貼り付け
                                    "if(elem != null){" +
                                        "var dummy = \"<dummy></dummy>\";" +    // キャレットの位置を指定する要素を挿入
                                        "document.execCommand(\"insertHTML\", false, dummy);" +
                                        "elem.outerHTML = elem.outerHTML.replace(dummy, text);" +
                                        "return true;" +
                                    "}" +
                                    "elem = getFirstFigure(node);" +    // 最初の画像の前か後ろに貼り付け
                                    "if(elem != null){" +
                                        "elem.insertAdjacentHTML(insertpos, text);" +
                                        "return true;" +
                                    "}" +
                                    "if(isSectionNode(node) == true){" +
                                        "var dummy = \"<dummy></dummy>\";" +    // キャレットの位置を指定する要素を挿入
                                        "document.execCommand(\"insertHTML\", false, dummy);" +
                                        "node.outerHTML = node.outerHTML.replace(dummy, text);" +
                                        "return true;" +
                                    "}" +
                                    "}" +
                                "}" +
                            "}" +
                        "}" +
                        "return false;" +

                        // 指定ノードの段落を返す
                        "function getCurrentParagraph(node){" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +    // キャレットのアンカーノードを取得
                                "if(selection != null && selection.anchorNode != null){" +
                                    "node = selection.anchorNode;" +
                                "}" +
                            "}" +
                            "do{" +    // return目的のためdoを使用
                                "if(node.nodeType == Node.ELEMENT_NODE){" +    // エレメントノードなら
                                    "if(node.tagName.toLowerCase() == \"p\"){" +    // タグがpなら引数ノードを返す
                                        "return node;" +
                                    "}" +
                                "}" +
                                "node = node.parentNode;" +
                            "}while(node != null);" +
                            "return null;" +
                        "}" +

                        // 指定ノードの見出しタグまたはノードを取得
                        "function getCurrentHeading(node){" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +    // キャレットのアンカーノードを取得
                                "if(selection != null && selection.anchorNode != null){" +
                                    "node = selection.anchorNode;" +
                                "}" +
                            "}" +
                            "do{" +
                                "if(node.nodeType == Node.ELEMENT_NODE){" +
                                "if(node.tagName.match(/^(h|H)[1-6]$/) != null){" +    // 見出しタグなら
                                        "return node;" +
                                    "}" +
                                "}" +
                                "node = node.parentNode;" +
                            "}while(node != null);" +
                            "return null;" +
                        "}" +

                        // フレーズの前後に別のフレーズがあれば段落分割して前後どちらかにフレーズを移動する
                        "function divedParagraph(phrase, before){" +    // フレージング要素とその前後フレージング要素の格納用
                            "var endphrase = null;" +
                            "var startphrase = null;" +
                            "if(before == true){" +    // 指定フレーズの前に段落分割
                                "startphrase = phrase;" +
                                "while(phrase.previousSibling != null){" +
                                    "if(isPhraseNode(phrase.previousSibling) == true){" +    // 一つ前にフレーズ要素があれば、指定位置までのフレーズを戻す
                                        "endphrase = phrase.previousSibling;" +
                                        "break;" +
                                    "}" +
                                    "else{" +    // 次のフレーズが無ければ、次の存在チェック
                                        "phrase = phrase.previousSibling;" +
                                    "}" +
                                "}" +
                            "}" +
                            "else{" +    // 指定フレーズの後ろで段落分割
                                "endphrase = phrase;" +
                                "while(phrase.nextSibling != null){" +
                                    "if(isPhraseNode(phrase.nextSibling) == true){" +    // 一つ後にフレーズ要素があれば、指定位置以降のフレーズを次に行に送る
                                        "startphrase = phrase.nextSibling;" +
                                        "break;" +
                                    "}" +
                                    "else{" +    // 次のフレーズが無ければ、次の存在チェック
                                        "phrase = phrase.nextSibling;" +
                                    "}" +
                                "}" +
                            "}" +
                            "if(endphrase != null && startphrase != null){" +    // 前後フレーズがあればフレーズを移動
                                "var beforeparag = endphrase.parentNode;" +
                                "if(beforeparag.nodeType == Node.ELEMENT_NODE && beforeparag.tagName.toLowerCase() == \"p\"){" +
                                    "beforeparag.insertAdjacentHTML(\"afterend\", \"<p/>\");" +                       // 空のpタグ記入
                                    "var afterparag = beforeparag.nextSibling;" +    // 元の段落の次の段落を取得
                                    "var movenode = startphrase.previousSibling;" +    // 後ろのフレーズを次の段落に移動させるため、次のフレーズノードを取得
                                    "if(before == false){" +    // 前後の判定
                                        "movenode = endphrase;" +
                                    "}" +
                                    "while(movenode.nextSibling != null){" +    // 次のフレーズが未だ存在していたら、次段落に移動
                                        "var node = movenode.nextSibling;" +
                                        "beforeparag.removeChild(node);" +
                                        "afterparag.appendChild(node);" +
                                    "}" +
                                    "return true;" +
                                "}" +
                            "}" +
                            "return false;" +
                        "}" +

                        // 指定ノードがフレージング要素かを判定する
                        "function isPhraseNode(node){" +
                            "if(node != null && node.nodeType == Node.ELEMENT_NODE){" +    // エレメントノードかつ
                                "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +    // フレージング要素なら
                                    "return true;" +
                                "}" +
                            "}" +
                            "return false;" +
                        "}" +

                        // 一番近い先祖または自らのフレージング要素を取得する
                        "function getCurrentPhrase(){" +
                            "return getAnchorPhrase();" +
                        "}" +

                        // カーソルのアンカーノードの一番近い先祖または自ノードのフレージング要素を取得する
                        "function getAnchorPhrase(){" +
                            "var selection = window.getSelection();" +    // キャレットのアンカーノードを取得
                            "if(selection != null && selection.anchorNode != null){" +
                                "var node = selection.anchorNode;" +
                                "do{" +    // returnがあるのでdoを使用
                                    "if(node.nodeType == Node.ELEMENT_NODE){" +
                                        "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +    // フレージング要素なら
                                            "return node;" +
                                        "}" +
                                    "}" +
                                    "node = node.parentNode;" +
                                "}while(node != null);" +
                            "}" +
                            "return null;" +
                        "}" +

                        // キャレットが段落タグ内にあるか
                        "function isCaretInParagraph(){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null){" +
                                "var node = selection.anchorNode;" +
                                "do{" +    // return目的のためにdoを使用
                                    "if(node.nodeType == Node.ELEMENT_NODE){" +    // エレメントノードなら
                                        "if(node.tagName.toLowerCase() == \"p\"){" +    // タグがpなら
                                            "return true;" +
                                        "}" +
                                    "}" +
                                    "node = node.parentNode;" +
                                "}while(node != null);" +
                            "}" +
                            "return false;" +
                        "}" +

                        // ノードがスキップ可能要素かを判定
                        "function isSkippableNode(node){" +
                            "if(node != null && node.nodeType == Node.ELEMENT_NODE){" +    // エレメントノードかつ
                                "if(node.tagName.toLowerCase() == \"span\" && node.getAttribute(\"epub:type\") != null){" +    // epub:type属性をもっているなら
                                    "return true;" +
                                "}" +
                            "}" +
                            "return false;" +
                        "}" +

                        // ノードが章であるかを判定
                        "function isSectionNode(node){" +
                            "if(node != null && node.nodeType == Node.ELEMENT_NODE){" +    // エレメントノードかつ
                                "if(node.tagName.toLowerCase() == \"section\"){" +    // タグがsectionなら
                                    "return true;" +
                                "}" +
                            "}" +
                            "return false;" +
                        "}" +


                        // 指定ノードの祖先または自らの枠(td/div)を返す
                        "function getCurrentFrame(node){" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +    // キャレットのアンカーノードを取得
                                "if(selection != null && selection.anchorNode != null){" +
                                    "node = selection.anchorNode;" +
                                "}" +
                            "}" +
                            "do{" +
                                "if(node.nodeType == Node.ELEMENT_NODE){" +    // td/div要素ならば
                                    "if(node.tagName.toLowerCase() == \"td\" || node.tagName.toLowerCase() == \"div\"){" +
                                        "return node;" +
                                    "}" +
                                "}" +
                                "node = node.parentNode;" +
                            "}while(node != null);" +
                            "return null;" +
                        "}" +

                        // 指定ノードの祖先で最寄りの図を取得
                        "function getCurrentFigure(node){" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +    // キャレットのアンカーノードを取得
                                "if(selection != null && selection.anchorNode != null){" +
                                    "node = selection.anchorNode;" +
                                "}" +
                            "}" +
                            "do{" +
                                "if(node.nodeType == Node.ELEMENT_NODE){" +    // figureタグ要素ならば
                                    "if(node.tagName.toLowerCase() == \"figure\"){" +
                                        "return node;" +
                                    "}" +
                                "}" +
                                "node = node.parentNode;" +
                            "}while(node != null);" +
                            "return null;" +
                        "}" +

                        // 指定ノードの祖先で最寄りのリストまたは自らがリスト要素か
                        "function getCurrentList(node){" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +    // キャレットのアンカーノードを取得
                                "if(selection != null && selection.anchorNode != null){" +
                                    "node = selection.anchorNode;" +
                                "}else{" +
                                    "return null;" +
                                "}" +
                            "}" +
                            "do{" +
                                "if(node.nodeType == Node.ELEMENT_NODE){" +    // ulタグ要素ならば
                                    "if(node.tagName.toLowerCase() == \"ul\"){" +
                                        "return node;" +
                                    "}" +
                                "}" +
                                "node = node.parentNode;" +
                            "}while(node != null);" +
                            "return null;" +
                        "}" +

                        // ノードの祖先にある図のうち最も外側のものを返す
                        "function getFirstFigure(node){" +
                            "var figueNode = null;" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +    // キャレットのアンカーノードを取得
                                "if(selection != null && selection.anchorNode != null){" +
                                    "node = selection.anchorNode;" +
                                "}" +
                            "}" +
                            "do{" +
                                "if(node.nodeType == Node.ELEMENT_NODE){" +    // figure要素なら
                                    "if(node.tagName.toLowerCase() == \"figure\"){" +
                                        "figueNode = node;" +
                                    "}" +
                                "}" +
                                "node = node.parentNode;" +
                            "}while(node != null);" +
                            "return figueNode;" +
                        "}" +

                        // figcaption要素内かを判定
                        "function isFigcaptionPhrase(node){" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +    // キャレットのアンカーノードを取得
                                "if(selection == null){" +
                                    "return false;" +
                                "}else{" +
                                    "node = selection.anchorNode;" +    // アンカーノードからフレージング要素を確認
                                "}" +
                            "}" +
                            "do{" +
                                "if(node.nodeType == Node.ELEMENT_NODE){" +
                                    "if(node.tagName.toLowerCase() == \"figcaption\"){" +    // タグがfigcaptionならtrue
                                        "return true;" +
                                    "}" +
                                "}" +
                                "node = node.parentNode;" +
                            "}while(node != null);" +
                            "return false;" +
                        "}" +

                        // キャレットの図の子要素にある画像要素を返す
                        "function getCurrentImg(){" +
                            "var figure = getCurrentFigure(null);" +
                            "if(figure == null){" +
                                "return null;" +
                            "}else{" +
                                "var children = figure.childNodes;" +    // 先祖の子要素を走査
                                "for (var i = 0; i < children.length; i++){" +
                                    "if(children[i].nodeType == Node.ELEMENT_NODE && children[i].tagName.toLowerCase() == \"img\"){" +    // 画像要素
                                        "return children[i];" +
                                    "}" +
                                "}" +
                            "}" +
                            "return null;" +

                            // 指定ノードの最寄りの図を取得
                            "function getCurrentFigure(node){" +
                                "if(node == null){" +
                                    "var selection = window.getSelection();" +    // キャレットのアンカーノードを取得
                                    "if(selection != null && selection.anchorNode != null){" +
                                        "node = selection.anchorNode;" +
                                    "}" +
                                "}" +
                                "do{" +
                                    "if(node.nodeType == Node.ELEMENT_NODE){" +    // figureタグ要素ならば
                                        "if(node.tagName.toLowerCase() == \"figure\"){" +
                                            "return node;" +
                                        "}" +
                                    "}" +
                                    "node = node.parentNode;" +
                                "}while(node != null);" +
                                "return null;" +
                            "}" +
                        "}" +

                        // 段落タグでテキストの無い段落要素があれば削除
                        "function deleteEmptyParagraph(node){" +
                            "if(node != null && node.hasChildNodes() == true){" +    // 編集要素が子要素を持っているならそれに対して行う
                                "var nodes = node.childNodes;" +    // 子要素の配列格納用
                                "for(var i=0; i<nodes.length; i++){" +
                                    "if(nodes[i].nodeType == Node.ELEMENT_NODE){" +    // エレメントノードかつ
                                        "if(nodes[i].tagName.toLowerCase() == \"p\" && nodes[i].textContent.length == 0){" +    // テキスト要素を含んでいない段落要素なら
                                            "node.removeChild(nodes[i]);" +    // 段落要素を削除
                                        "}" +
                                    "}" +
                                "}" +
                        "}" +
                        "}" +
                        "}')");

                    // The using disposes the function object as soon as the call below finishes.
                    // This happens on every path: the two returns inside the block, falling
                    // through to the end, or an exception that the catch then turns into false.
                    // The object is never reused, so each paste builds a fresh page function and
                    // releases it within the same locked section.
                    using ((IDisposable)pasteFunction)
                    {
                        // The arguments map in order onto text, id, div and isbefore. The text is
                        // markup, not plain text: it reaches insertAdjacentHTML, innerHTML or
                        // execCommand insertHTML, so its tags become elements. An empty id sends
                        // the script down the caret path. With an id and dived true,
                        // divedParagraph looks from the element toward the chosen side for a
                        // sibling span with an id. If one exists under a p, it adds an empty p
                        // after that paragraph and moves every node past the split point into it.
                        // For example, with spans A, B, C and a split after B, C moves out and the
                        // fragment lands between <p>A B</p> and <p>C</p>.
                        var result = pasteFunction(new JSValue(text), new JSValue(id), new JSValue(dived), new JSValue(isBefore));

                        // テキストがペーストされなかった
                        if (null == result)
                        {
                            // A null answer is treated the same as a paste that found no place.
                            // The script itself returns true only right after one of its
                            // insertions. In every other case it reaches its final return false,
                            // for example when no element matches the id, or when the caret sits
                            // outside every paragraph, figure, list, frame or section it checks.
                            // So the caller only ever sees true or false, never the script's raw
                            // value.
                            return false;

                        }
                        // 結果取得
                        if ((Boolean)result)
                        {
                            // The (Boolean) conversion unboxes the dynamic result. If the value is
                            // not a bool, the conversion throws, and the catch below turns that
                            // into false. True means the script performed an insertion. For
                            // example, with an id, an element inside a p and div false, the
                            // fragment is inserted directly before or after that element, and the
                            // paragraph is not split.
                            return true;
                        }
                    }

                }
                catch
                {
                    // This bare catch absorbs every exception and reports it as a failed paste.
                    // That includes exceptions from building or calling the script, from the
                    // Boolean conversion and from disposing the function object. The caller
                    // therefore cannot tell a script error from a paste that simply found no
                    // place. The finally block still runs after this return and releases the write
                    // lock.
                    return false;
                }
                finally
                {
                    // 編集操作同士の排他ロック解除
                    slimLock.ExitWriteLock();
                }

                // This point is reached when the script answered false. That happens when no
                // insertion branch matched: an id naming no element; an element outside any p, td,
                // div, ul or epub:type span; a div split where neither a neighbouring phrase nor a
                // caret paragraph was found; or a caret outside any paragraph with no figure,
                // list, frame or section as its anchor. Whatever the reason, the caller only sees
                // false, and the lock has already been released in finally.
                return false;
            }
        }
    }
}
