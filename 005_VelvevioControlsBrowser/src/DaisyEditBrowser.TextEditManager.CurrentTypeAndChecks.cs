/*
 * Inspects the editing caret inside the page hosted by the outer browser, and repairs text typed
 * through an IME. Each method compiles a JavaScript body into a Function with
 * outer.ExecuteJavascriptWithResult, calls it, and converts the JSObject result into a C# string
 * or bool. All three methods share slimLock. CheckImeInputText takes the write lock because it may
 * rewrite a phrase's HTML. GetCurrentType and CheckTextPaste only read the selection, so they take
 * the read lock. The scripts are wrapped in single-quoted Function bodies, so any string inside
 * them must use escaped double quotes, or the body would end early.
 */
using System;
using System.Collections.Generic;

namespace Velvevio.Controls.Browser
{
    /// <summary>
    /// 編集向けデイジーブラウザ
    /// </summary>
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {

        /// <summary>
        /// テキスト編集管理
        /// </summary>
        protected partial class TextEditManager
        {
            /// <summary>
            /// IMEによるテキスト入力を行う
            /// </summary>
            /// <param name="before"></param>
            /// <returns></returns>
            public bool CheckImeInputText(string before)
            {
                // 書き込みの同期ロックを取得
                slimLock.EnterWriteLock();
                // Both texts have CR/LF runs stripped, so line-break differences alone never count
                // as a change. A repair happens only when the phrase text ends with the old text
                // and the phrase HTML starts with "<ruby>" plus the new prefix. Example: before
                // "ab", current "xab", so str is "x". The HTML "<ruby>xab<rt>…" becomes
                // "x<ruby>ab<rt>…", which moves the typed prefix out in front of the ruby element.
                // The caret is then placed at offset 1. Replace rewrites every occurrence of
                // "<ruby>x", not only the first one. Every path returns true, including the early
                // exit for an unfinished document.
                try
                {
                    // 文書が読み込み完了していない場合
                    if (!outer.IsDocumentCompleated)
                    {
                        // 処理しない
                        return true;
                    }

                    // カーソル位置のフレーズＩＤ
                    string id = outer.GetCurrentPhraseID();
                    // 改行、復帰を取り除く
                    string beforeText = System.Text.RegularExpressions.Regex.Replace(before, "([\\r]|[\\n])+", string.Empty);
                    // 改行、復帰を取り除く
                    string currentText = System.Text.RegularExpressions.Regex.Replace(outer.GetInnerText(id), "([\\r]|[\\n])+", string.Empty);

                    // 文字列が同じではない
                    if (!beforeText.Equals(currentText))
                    {
                        // 後ろが同じである
                        if (currentText.EndsWith(beforeText))
                        {
                            // 文字列
                            string str = currentText.Remove(currentText.Length - beforeText.Length, beforeText.Length);
                            // 内部HTML
                            string html = outer.GetInnerHtml(id);
                            // 文字列があり、ルビを持つ
                            if (!String.IsNullOrEmpty(html) && html.StartsWith("<ruby>" + str))
                            {
                                // ルビを含む部分を抽出
                                html = str + html.Replace("<ruby>" + str, "<ruby>");
                                // デイジー用マークアップ付き文書を設定する
                                outer.SetInnerHtml(id, html);
                                // 開始位置から選択する
                                outer.SetSelection(id, 1);
                            }
                        }
                    }
                    // 常に成功を返す
                    return true;
                }
                finally
                {
                    // Releasing the lock here runs on every exit from the try. That covers the
                    // early return when the document is not yet complete, the normal return, and
                    // any exception thrown by the browser calls. Without it, the write lock would
                    // stay held and block every later reader and writer.
                    slimLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// カーソル位置の種類を取得
            /// </summary>
            /// <returns></returns>
            public string GetCurrentType()
            {
                // 読み込みの同期ロックを取得
                slimLock.EnterReadLock();
                // The script builds a string from the nodes above the selection anchor. It first
                // sets "list" or "image". It then appends ",box", or ",table" for a td, or
                // ",caption" for a table inside a figure. "heading" replaces everything gathered
                // so far, while ",figcaption" and ",paragraph" are appended. Last comes one of
                // ",group", ",skippable" (an ancestor span with epub:type), or
                // ",phrase[id,anchorOffset]". Example: caret at offset 4 in span "s1" inside a
                // plain p gives ",paragraph,phrase[s1,4]", which keeps a leading comma because
                // text started empty. A null result falls through to string.Empty after the lock
                // is released.
                try
                {
                    // 戻り値
                    dynamic text;

                    // 選択範囲操作
                    using (dynamic selection = (Awesomium.Core.JSObject)outer.ExecuteJavascriptWithResult("new Function('" +
                        "var text = \"\";" +
                        // リストが存在する場合
                        "if(getCurrentList(null) != null){text = \"list\";}" +
                        // 画像が存在する場合
                        "else if(getCurrentImg(null) != null){text = \"image\";}" +
                        // ボックスの場合
                        "if(getCurrentDiv(null) != null){text = text + \",box\";}" +
                        // 表の場合
                        "else if(getCurrentCell(null) != null){text = text + \",table\";}" +
                        // 表題の場合
                        "else if(getCurrentTable(null) != null){text = text + \",caption\";}" +
                        // 見出しの場合
                        "if(isHeadingPhrase(null) == true){text = \"heading\";}" +
                        // 画像解説である場合
                        "if(isFigcaptionPhrase(null) == true){text = text + \",figcaption\";}" +
                        // 段落である場合
                        "if(isCaretInParagraph() == true){text = text + \",paragraph\";}" +
                        // フレーズを取得する
                        "var element = getAnchorPhrase();" +
                        // フレーズが存在する場合
                        "if(element != null){" +
                        // グループ属性が存在する場合
                        "if(element.getAttribute(\"class\") != null && element.getAttribute(\"class\") == \"group\"){text = text + \",group\";}" +
                        // スキップ可能な場合
                        "else if(isSkippablePhrase(element) == true){text = text + \",skippable\";}" +
                        // その他の場合
                        "else if(element.id != null && element.id != \"\"){" +
                          // 範囲を取得する
                          "var selection = window.getSelection();" +
                          // 範囲が存在する場合
                          "text = text + \",phrase[\"+element.id + \",\" + selection.anchorOffset + \"]\";" +
                        "}" +
                      "}" +
                      "return text;" +

                      // 段落内にキャレットが存在する
                      "function isCaretInParagraph(){" +
                      // 範囲が存在する
                      "var selection = window.getSelection();" +
                      // 範囲が存在する場合
                      "if(selection != null){" +
                      // 要素と等しい
                      "var node = selection.anchorNode;" +
                      // do文開始
                      "do{" +
                      // 要素ノードの場合
                      "if(node.nodeType == Node.ELEMENT_NODE){" +
                      // タグが段落の場合
                      "if(node.tagName.toLowerCase() == \"p\"){" +
                      // 処理を中断する
                      "return true;" +
                      "}" +
                      "}" +
                      // ノードが存在する間
                      "node = node.parentNode;" +
                      "}" +
                      "while(node != null);" +
                      // 範囲が存在する場合終了
                      "}" +
                      // 偽
                      "return false;" +
                      "}" +

                      // 見出しフレーズを取得する
                      "function isHeadingPhrase(node){" +
                      // 要素がない場合
                      "if(node == null){" +
                      // フレーズを取得する
                      "node = getCurrentPhrase();" +
                      // フレーズがない場合
                      "if(node == null){" +
                      // 偽を返す
                      "return false;" +
                      "}" +
                      "}" +
                      // do文開始
                      "do{" +
                      // ノードが要素ノードである
                      "if(node.nodeType == Node.ELEMENT_NODE){" +
                      // 見出しの指定がある
                      "if(node.tagName.match(/^(h|H)[1-6]$/) != null){" +
                      // 処理を中断する
                      "return true;" +
                      "}" +
                      "}" +
                      // ノードが存在する
                      "node = node.parentNode;" +
                      "}" +
                      // ノードが無くなるまで、ループする。
                      "while(node != null);" +
                      // 偽を返す
                      "return false;" +
                      "}" +

                      // 現在位置にあるフレーズを取得する
                      "function getCurrentPhrase(){" +
                      // 現在位置にあるフレーズを取得する
                      "return getAnchorPhrase();" +
                      // 関数終了
                      "}" +

                      // アンカー位置にあるフレーズを取得する
                      "function getAnchorPhrase(){" +
                      // 文書範囲を取得する
                      "var selection = window.getSelection();" +
                      // 文書範囲がある場合
                      "if(selection != null && selection.anchorNode != null){" +
                      // 要素と等しい
                      "var node = selection.anchorNode;" +
                      // do文開始
                      "do{" +
                      // 要素ノードの場合
                      "if(node.nodeType == Node.ELEMENT_NODE){" +
                      // タグがスパンの場合
                      "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                      // 処理を中断する
                      "return node;" +
                      "}" +
                      "}" +
                      // ノードが存在する
                      "node = node.parentNode;" +
                      "}" +
                      // ノードが無くなるまで、ループする。
                      "while(node != null);" +
                      // 選択範囲が存在する場合終了
                      "}" +
                      // ヌルを返す
                      "return null;" +
                      "}" +

                      // リストを取得する
                      "function getCurrentList(node){" +
                      // 要素がない場合
                      "if(node == null){" +
                      // 文書範囲を取得する
                      "var selection = window.getSelection();" +
                      // 文書範囲がある場合
                      "if(selection != null && selection.anchorNode != null){" +
                      // 要素と等しい
                      "node = selection.anchorNode;" +
                      // 文書範囲がない場合
                      "}else{" +
                      // 処理を中断する
                      "return null;" +
                      // 文書範囲がある場合終了
                      "}" +
                      // 要素がない場合終了
                      "}" +
                      // do文開始
                      "do{" +
                      // 要素ノードの場合
                      "if(node.nodeType == Node.ELEMENT_NODE){" +
                      // タグが結合子の場合
                      "if(node.tagName.toLowerCase() == \"ul\"){" +
                      // 処理を中断する
                      "return node;" +
                      "}" +
                      "}" +
                      // ノードが存在する
                      "node = node.parentNode;" +
                      "}" +
                      // ノードが無くなるまで、ループする。
                      "while(node != null);" +
                      // ヌルを返す
                      "return null;" +
                      "}" +

                      // 画像を取得する
                      "function getCurrentImg(){" +
                      // フィギュアを取得する
                      "var figure = getCurrentFigure(null);" +
                      // フィギュアがない場合
                      "if(figure == null){" +
                      // ヌルを返す
                      "return null;" +
                      // フィギュアがある場合
                      "}else{" +
                      // 子孫ノードを取得
                      "var children = figure.childNodes;" +
                      // 子孫ノードの文だけ繰り返す
                      "for (var i = 0; i < children.length; i++){" +
                      // 要素である場合
                      "if(children[i].nodeType == Node.ELEMENT_NODE && children[i].tagName.toLowerCase() == \"img\"){" +
                      // 子孫要素を返す
                      "return children[i];" +
                      // 要素である場合終了
                      "}" +
                      // 子孫ノードの文だけ繰り返す（終了）
                      "}" +
                      // フィギュアがある場合終了
                      "}" +
                      // ヌルを返す
                      "return null;" +

                      // フィギュアを取得する
                      "function getCurrentFigure(node){" +
                      // 要素がない場合
                      "if(node == null){" +
                      // 文書範囲を取得する
                      "var selection = window.getSelection();" +
                      // 文書範囲がある場合
                      "if(selection != null && selection.anchorNode != null){" +
                      // 要素と等しい
                      "node = selection.anchorNode;" +
                      // 要素がない場合終了
                      "}" +
                      // 要素がない場合終了
                      "}" +
                      // do文開始
                      "do{" +
                      // 要素ノードの場合
                      "if(node.nodeType == Node.ELEMENT_NODE){" +
                      // タグがフィギュアの場合
                      "if(node.tagName.toLowerCase() == \"figure\"){" +
                      // 要素返す
                      "return node;" +
                      "}" +
                      "}" +
                      // ノードが存在する
                      "node = node.parentNode;" +
                      "}" +
                      // ノードが無くなるまで、ループする。
                      "while(node != null);" +
                      // ヌルを返す
                      "return null;" +
                      // 関数終了
                      "}" +
                      // 関数終了
                      "}" +

                      // ボックスを取得する
                      "function getCurrentDiv(node){" +
                      // 要素がない場合
                      "if(node == null){" +
                      // 文書範囲を取得する
                      "var selection = window.getSelection();" +
                      // 文書範囲がある場合
                      "if(selection != null && selection.anchorNode != null){" +
                      // 要素と等しい
                      "node = selection.anchorNode;" +
                      // 要素がない場合終了
                      "}" +
                      // 要素がない場合終了
                      "}" +
                      // do文開始
                      "do{" +
                      // 要素ノードの場合
                      "if(node.nodeType == Node.ELEMENT_NODE){" +
                      // タグが結合子の場合
                      "if(node.tagName.toLowerCase() == \"div\"){" +
                      // 処理を中断する
                      "return node;" +
                      "}" +
                      "}" +
                      // ノードが存在する
                      "node = node.parentNode;" +
                      "}" +
                      // ノードが無くなるまで、ループする。
                      "while(node != null);" +
                      // ヌルを返す
                      "return null;" +
                      // 関数終了
                      "}" +

                      // セルを取得する
                      "function getCurrentCell(node){" +
                      // 要素がない場合
                      "if(node == null){" +
                      // 文書範囲を取得する
                      "var selection = window.getSelection();" +
                      // 文書範囲がある場合
                      "if(selection != null && selection.anchorNode != null){" +
                      // 要素と等しい
                      "node = selection.anchorNode;" +
                      // 要素がない場合終了
                      "}" +
                      // 要素がない場合終了
                      "}" +
                      // do文開始
                      "do{" +
                      // 要素ノードの場合
                      "if(node.nodeType == Node.ELEMENT_NODE){" +
                      // タグが結合子の場合
                      "if(node.tagName.toLowerCase() == \"td\"){" +
                      // 処理を中断する
                      "return node;" +
                      "}" +
                      "}" +
                      // ノードが存在する
                      "node = node.parentNode;" +
                      "}" +
                      // ノードが無くなるまで、ループする。
                      "while(node != null);" +
                      // ヌルを返す
                      "return null;" +
                      // 関数終了
                      "}" +

                      // 表を取得する
                      "function getCurrentTable(){" +
                      // フィギュアを取得する
                      "var figure = getFirstFigure(null);" +
                      // フィギュアがない場合
                      "if(figure == null){" +
                      // ヌルを返す
                      "return null;" +
                      // フィギュアがある場合
                      "}else{" +
                      // 要素を取得する
                      "var elements = figure.getElementsByTagName(\"table\");" +
                      // 要素がある場合
                      "if(elements[0] != null){" +
                      // 要素を返す
                      "return elements[0];" +
                      // 要素がある場合終了
                      "}" +
                      // フィギュアがある場合終了
                      "}" +
                      // ヌルを返す
                      "return null;" +

                      // 最初に見つかるフィギュアを取得する
                      "function getFirstFigure(node){" +
                      // フィギュアを空にする
                      "var figueNode = null;" +
                      // 要素がない場合
                      "if(node == null){" +
                      // 文書範囲を取得する
                      "var selection = window.getSelection();" +
                      // 文書範囲がある場合
                      "if(selection != null && selection.anchorNode != null){" +
                      // 要素と等しい
                      "node = selection.anchorNode;" +
                      // 要素がない場合終了
                      "}" +
                      // 要素がない場合終了
                      "}" +
                      // do文開始
                      "do{" +
                      // 要素ノードの場合
                      "if(node.nodeType == Node.ELEMENT_NODE){" +
                      // タグがフィギュアの場合
                      "if(node.tagName.toLowerCase() == \"figure\"){" +
                      // フィギュアノードに要素ノードを格納を格納する。
                      "figueNode = node;" +
                      "}" +
                      "}" +
                      // ノードが存在する
                      "node = node.parentNode;" +
                      "}" +
                      // ノードが無くなるまで、ループする。
                      "while(node != null);" +
                      // フィギュアを返す
                      "return figueNode;" +
                      // 関数終了
                      "}" +
                      // 関数終了
                      "}" +

                      // 画像解説フレーズを取得する
                      "function isFigcaptionPhrase(node){" +
                      // 要素がない場合
                      "if(node == null){" +
                      // 文書範囲を取得する
                      "var selection = window.getSelection();" +
                      // 文書範囲がない場合
                      "if(selection == null){" +
                      // 偽を返す
                      "return false;" +
                      // 文書範囲がある場合
                      "}else{" +
                      // 文書範囲の要素を取得
                      "node = selection.anchorNode;" +
                      // 文書範囲がある場合終了
                      "}" +
                      // 要素がない場合終了
                      "}" +
                      // do文開始
                      "do{" +
                      // 要素ノードの場合
                      "if(node.nodeType == Node.ELEMENT_NODE){" +
                      // タグが画像解説場合
                      "if(node.tagName.toLowerCase() == \"figcaption\"){" +
                      // 真を返す
                      "return true;" +
                      "}" +
                      "}" +
                      // ノードが存在する
                      "node = node.parentNode;" +
                      "}" +
                      // ノードが無くなるまで、ループする。
                      "while(node != null);" +
                      // 偽を返す
                      "return false;" +
                      // 関数終了
                      "}" +

                      // アンカー位置にあるフレーズを取得する
                      "function getAnchorPhrase(){" +
                      // 文書範囲を取得する
                      "var selection = window.getSelection();" +
                      // 文書範囲がある場合
                      "if(selection != null && selection.anchorNode != null){" +
                      // 要素と等しい
                      "var node = selection.anchorNode;" +
                      // do文開始
                      "do{" +
                      // 要素ノードの場合
                      "if(node.nodeType == Node.ELEMENT_NODE){" +
                      // タグがスパンの場合
                      "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                      // 処理を中断する
                      "return node;" +
                      "}" +
                      "}" +
                      // ノードが存在する
                      "node = node.parentNode;" +
                      "}" +
                      // ノードが無くなるまで、ループする。
                      "while(node != null);" +
                      // 選択範囲が存在する場合終了
                      "}" +
                      // ヌルを返す
                      "return null;" +
                      "}" +

                      // フレーズがスキップ可能なものを取得する
                      "function isSkippablePhrase(node){" +
                      // 要素がない場合
                      "if(node == null){" +
                      // フレーズを取得する
                      "node = getCurrentPhrase();" +
                      // 要素がない場合終了
                      "}" +
                      // do文開始
                      "do{" +
                      // 要素ノードの場合
                      "if(node.nodeType == Node.ELEMENT_NODE){" +
                      // タグがスパンでＩＤが存在する
                      "if(node.tagName.toLowerCase() == \"span\" && node.getAttribute(\"epub:type\") != null){" +
                      "return true;" +
                      "}" +
                      "}" +
                      // ノードが存在する
                      "node = node.parentNode;" +
                      "}" +
                      // ノードが無くなるまで、ループする。
                      "while(node != null);" +
                      // 偽を返す
                      "return false;" +
                      "}" +
                    "')")) 
                    {
                        // 関数を実行して戻り値を取得する
                        text = selection();
                        // 戻り値がある場合
                        if (text != null)
                        {
                            // テキストを返す
                            return (string)text;
                        }
                    }
                }
                finally
                {
                    // 読み込みの同期ロックを解除
                    slimLock.ExitReadLock();
                }

                // 空白を返す
                return string.Empty;
            }

            /// <summary>
            /// 貼り付け処理をすべきかどうかを確認する
            /// </summary>
            public bool CheckTextPaste(bool shift, ref string type)
            {
                // 読み込みの同期ロックを取得
                slimLock.EnterReadLock();
                // The script returns false or a string, and the C# side maps that result onto the
                // return value and type. A bool sets type to empty and is returned as is, a string
                // sets type and returns true, and null returns false. If the anchor or focus sits
                // inside ruby, only a collapsed caret with shift held can succeed, yielding "box"
                // or "table". A non-collapsed selection returns false. Otherwise the result is
                // "phrase", "list" or "image", with "box", "table" or "figcaption" appended
                // without commas, for example "listbox".
                try
                {
                    // 文書範囲操作
                    using (dynamic selection = (Awesomium.Core.JSObject)outer.ExecuteJavascriptWithResult("new Function('shift'," +
                        "'" +
                        "var selection = window.getSelection();" +
                        // 文書範囲がある場合
                        "if(selection != null){" +
                        // ふりがな編集中である場合
                        "if(isAnchorFocusCaretInRuby() == true){" +
                        // シフトキーが押されていて、かつ文書範囲がカーソルの場合
                        "if(shift == true && selection.isCollapsed == true){" +
                        // ボックスがある場合
                        "if(getCurrentDiv(null) != null){return \"box\";}" +
                        // 表がある場合
                        "else if(getCurrentTable(null) != null){return \"table\";}" +
                        // シフトキーが押されていて、かつ文書範囲がカーソルの場合終了
                        "}" +
                        // だめなものは偽
                        "return false;" +
                        // ふりがな編集中である場合終了
                        "}" +
                        // カーソルではない場合
                        "else if(selection.isCollapsed == false){" +
                        // だめなものは偽
                        "return false;" +
                        // カーソルではない場合終了
                        "}" +
                        // テキストを空文字にする
                        "var text = \"phrase\";" +
                        // リストが存在する場合
                        "if(getCurrentList(null) != null){text = \"list\";}" +
                        // 画像が存在する場合
                        "else if(getCurrentImg(null) != null){text = \"image\";}" +
                        // ボックスである場合
                        "if(getCurrentDiv(null) != null){text = text + \"box\";}" +
                        // 表である場合
                        "else if(getCurrentTable(null) != null){text = text + \"table\";}" +
                        // 画像解説である場合
                        "if(isFigcaptionPhrase(null) == true){text = text + \"figcaption\";}" +
                        //テキスト文字列を返す
                        "return text;" +
                        // 文書範囲がある場合終了
                        "}" +
                        // だめなものは偽
                        "return false;" +

                        // フレーズのアンカー位置でのフォーカス位置の判定に、
                        // ルビ内の文字にキャレットがあるかどうかの結果を返す。
                        // ふりがな編集中かどうかを取得する
                        "function isAnchorFocusCaretInRuby(){" +
                        // アンカー位置が文書範囲内にあるかどうかを取得する
                        "if(isAnchorCaretInRuby() == true){" +
                        // 真を返す
                        "return true;" +
                        // アンカー位置が文書範囲内にあるかどうかを取得する場合終了
                        "}" +
                        // フォーカス位置が文書範囲内にあるかどうかを取得する
                        "else{" +
                        // 文書範囲内にカーソルがあるかどうかを返す
                        "return isFocusCaretInRuby();" +
                        // フォーカス位置が文書範囲内にあるかどうかを取得する場合終了
                        "}" +
                        // 関数終了
                        "}" +
                        // 文書範囲の開始位置がルビの文字であるかどうかを取得する
                        "function isAnchorCaretInRuby(){" +
                        // ルビを取得する
                        "var node = getRubyNode(true);" +
                        // ルビがあるような場合
                        "if(node != null){" +
                        // 文書範囲を取得する
                        "var selection = window.getSelection();" +
                        // 文書範囲がある場合
                        "if(selection != null){" +
                        // 文書範囲内にルビテキストがある場合
                        "if(selection.anchorNode.parentNode.localName.toLowerCase() == \"rt\"){" +
                        // 真を返す
                        "return true;" +
                        // 文書範囲内にルビテキストがない場合
                        "}" +
                        // 文書範囲内にルビテキストが無い場合
                        "else{" +
                        // オフセットを作成する
                        "var offset = new Array(2);" +
                        // オフセットにゼロを設定する
                        "offset[0] = 0;" +
                        // オフセットにゼロを設定する
                        "offset[1] = 0;" +
                        // ルビ文字までのオフセットを取得する
                        "getRubyNodeOffset(offset, node, selection.anchorNode);" +
                        // オフセットを足しこみ位置を計算する
                        "offset[0] += selection.anchorOffset;" +
                        // アンカーオフセットが０より大きい
                        "if (selection.anchorOffset > 0){" +
                        // オフセットを足しこみ位置を計算する
                        "offset[0] += offset[1];" +
                        // アンカーオフセットが０より大きい場合終了
                        "}" +
                        // オフセット位置がゼロより大きくルビの文字数より小さい
                        "if(0 < offset[0] && offset[0] < node.textContent.length){" +
                        // 真を返す
                        "return true;" +
                        // オフセット位置がゼロより大きくルビの文字数より小さい場合終了
                        "}" +
                        // 文書範囲内にルビテキストが無い場合終了
                        "}" +
                        // 文書範囲がある場合終了
                        "}" +
                        // ルビがあるような場合終了
                        "}" +
                        // 偽を返す
                        "return false;" +
                        // 文書範囲の開始位置がルビの文字であるかどうかを取得する場合終了
                        "}" +
                        // アンカー向けのルビ文章点要素を取得する
                        "function getRubyNode(anchor){" +
                        // 文書範囲を取得する
                        "var selection = window.getSelection();" +
                        // 文書範囲がある場合
                        "if(selection != null){" +
                        // 要素を作る
                        "var node = null;" +
                        // アンカーが真である
                        "if(anchor == true){" +
                        // アンカーフォーカスノードを格納する
                        "node = selection.anchorNode;" +
                        // アンカーフォーカスノード外である
                        "}else{" +
                        // フォーカスフォーカスノードを格納する
                        "node = selection.focusNode;" +
                        // アンカーフォーカスノード外である場合終了
                        "}" +
                        // do文開始
                        "do{" +
                        // 要素ノードの場合
                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                         // 要素ノードのローカル名がルビの場合
                        "if(node.tagName.toLowerCase() == \"ruby\"){" +
                        // 要素ノードを返す
                        "return node;" +
                        // 要素ノードのローカル名がルビの場合終了
                        "}" +
                        // 要素ノードの場合終了
                        "}" +
                        // ノードが存在する
                        "node = node.parentNode;" +
                        // ノードが無くなるまで、ループする。
                        "} while(node != null);" +
                        // 文書範囲がある場合終了
                        "}" +
                        // ヌルを返す
                        "return null;" +
                        // アンカー向けのルビ文章点要素を取得する場合終了
                        "}" +
                        // ルビ要素のオフセットを作成する
                        "function getRubyNodeOffset(offset, node, anchor){" +
                        // アンカーと等しい
                        "if(node == anchor){" +
                        // 偽を返す
                        "return false;" +
                        // アンカーと等しくない
                        "}else{" +
                        // ノードがテキストノードではない
                        "if(node.nodeType != Node.TEXT_NODE){" +
                        // 子孫を持つ
                        "if(node.hasChildNodes() == true){" +
                        // 子要素数だけ繰り返す
                        "for(var i=0; i<node.childNodes.length; i++){" +
                        // ルビオフセットの結果が偽である
                        "if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                        // 子数－１より小さい場合
                        "if(i < node.childNodes.length - 1){" +
                        // 次のローカル名が存在する場合
                        "if(node.childNodes[i+1].localName != null){" +
                        // 次のローカル名がルビの場合
                        "if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){" +
                        // オフセット１にルビの長さを設定する
                        "offset[1] = node.childNodes[i+1].textContent.length;" +
                        // 次のローカル名がルビの場合終了
                        "}" +
                        // 次のローカル名が存在する場合終了
                        "}" +
                        // 子数－１より小さい場合終了
                        "}" +
                        // 偽を返す
                        "return false;" +
                        // ルビオフセットの結果が偽である場合終了
                        "}" +
                        // 子要素数だけ繰り返す場合終了
                        "}" +
                        // 子孫を持つ場合終了
                        "}" +
                        // ノードがテキストノードではない場合
                        "}else{" +
                        // オフセットの長さを足す
                        "offset[0] += node.textContent.length;" +
                        // ノードがテキストノードではない場合終了
                        "}" +
                        // アンカーと等しくない場合終了
                        "}" +
                        // 真を返す
                        "return true;" +
                        // ルビ要素のオフセットを作成する場合終了
                        "}" +
                        // 文書範囲の終了位置がルビの文字であるかどうかを取得する
                        "function isFocusCaretInRuby(){" +
                        // ルビを取得する
                        "var node = getRubyNode(false);" +
                        // ルビがあるような場合
                        "if(node != null){" +
                        // 文書範囲を取得する
                        "var selection = window.getSelection();" +
                        // 文書範囲がある場合
                        "if(selection != null){" +
                        // フォーカスノードの親ローカル名がルビの場合
                        "if(selection.focusNode.parentNode.localName.toLowerCase() == \"rt\"){" +
                        // 真を返す
                        "return true;" +
                        // フォーカスノードの親ローカル名がルビの場合終了
                        "}" +
                        // フォーカスノードの親ローカル名がルビでない場合
                        "else{" +
                        // オフセットを作成する
                        "var offset = new Array(2);" +
                        // オフセットにゼロを設定する
                        "offset[0] = 0;" +
                        // オフセットにゼロを設定する
                        "offset[1] = 0;" +
                        // ルビ文字までのオフセットを取得する
                        "getRubyNodeOffset(offset, node, selection.focusNode);" +
                        // オフセットを足しこみ位置を計算する
                        "offset[0] += selection.focusOffset;" +
                        // フォーカスオフセットが０より大きい
                        "if (selection.focusOffset > 0){" +
                        // オフセットを足しこみ位置を計算する
                        "offset[0] += offset[1];" +
                        // フォーカスオフセットが０より大きい場合終了
                        "}" +
                        // オフセット位置がゼロより大きくルビの文字数より小さい
                        "if(0 < offset[0] && offset[0] < node.textContent.length){" +
                        // 真を返す
                        "return true;" +
                        // オフセット位置がゼロより大きくルビの文字数より小さい場合終了
                        "}" +
                        // フォーカスノードの親ローカル名がルビでない場合終了
                        "}" +
                        // 文書範囲がある場合終了
                        "}" +
                        // ルビがあるような場合終了
                        "}" +
                        // 偽を返す
                        "return false;" +
                        // 文書範囲の終了位置がルビの文字であるかどうかを取得する場合終了
                        "}" +
                        // フォーカス向けのルビ文章点要素を取得する
                        "function getRubyNode(anchor){" +
                        // 文書範囲を取得する
                        "var selection = window.getSelection();" +
                        // 文書範囲がある場合
                        "if(selection != null){" +
                        // 要素を作る
                        "var node = null;" +
                        // アンカーが真である
                        "if(anchor == true){" +
                        // アンカーフォーカスノードを格納する
                        "node = selection.anchorNode;" +
                        // アンカーアンカーフォーカスでない
                        "}else{" +
                        // フォーカスアンカーフォーカスノードを格納する
                        "node = selection.focusNode;" +
                        // アンカーアンカーフォーカスでない場合終了
                        "}" +
                        // do文開始
                        "do{" +
                        // 要素ノードの場合
                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                         // 要素ノードのローカル名がルビの場合
                        "if(node.tagName.toLowerCase() == \"ruby\"){" +
                        // 要素ノードを返す
                        "return node;" +
                        // 要素ノードのローカル名がルビの場合終了
                        "}" +
                        // 要素ノードの場合終了
                        "}" +
                        // ノードが存在する
                        "node = node.parentNode;" +
                        // ノードが無くなるまで、ループする。
                        "} while(node != null);" +
                        // 文書範囲がある場合終了
                        "}" +
                        // ヌルを返す
                        "return null;" +
                        // フォーカス向けのルビ文章点要素を取得する場合終了
                        "}" +
                        // ルビ要素のオフセットを作成する
                        "function getRubyNodeOffset(offset, node, anchor){" +
                        // アンカーと等しい
                        "if(node == anchor){" +
                        // 偽を返す
                        "return false;" +
                        // アンカーと等しくない
                        "}else{" +
                        // ノードがテキストノードではない
                        "if(node.nodeType != Node.TEXT_NODE){" +
                        // 子孫を持つ
                        "if(node.hasChildNodes() == true){" +
                        // 子要素数だけ繰り返す
                        "for(var i=0; i<node.childNodes.length; i++){" +
                        // ルビオフセットの結果が偽である
                        "if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                        // 子数－１より小さい場合
                        "if(i < node.childNodes.length - 1){" +
                        // 次のローカル名が存在する場合
                        "if(node.childNodes[i+1].localName != null){" +
                        // 次のローカル名がルビの場合
                        "if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){" +
                        // オフセット１にルビの長さを設定する
                        "offset[1] = node.childNodes[i+1].textContent.length;" +
                        // 次のローカル名がルビの場合終了
                        "}" +
                        // 次のローカル名が存在する場合終了
                        "}" +
                        // 子数－１より小さい場合終了
                        "}" +
                        // 偽を返す
                        "return false;" +
                        // ルビオフセットの結果が偽である場合終了
                        "}" +
                        // 子要素数だけ繰り返す場合終了
                        "}" +
                        // 子孫を持つ場合終了
                        "}" +
                        // ノードがテキストノードではない場合
                        "}else{" +
                        // オフセットの長さを足す
                        "offset[0] += node.textContent.length;" +
                        // ノードがテキストノードではない場合終了
                        "}" +
                        // アンカーと等しくない場合終了
                        "}" +
                        // 真を返す
                        "return true;" +
                        // ルビ要素のオフセットを作成する場合終了
                        "}" +
                        // アンカー位置にあるフレーズを取得する
                        "function getAnchorPhrase(){" +
                        // 文書範囲を取得する
                        "var selection = window.getSelection();" +
                        // 文書範囲がある場合
                        "if(selection != null && selection.anchorNode != null){" +
                        // 要素と等しい
                        "var node = selection.anchorNode;" +
                        // do文開始
                        "do{" +
                        // 要素ノードの場合
                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                        // タグがスパンの場合
                        "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                        // 処理を中断する
                        "return node;" +
                        "}" +
                        "}" +
                        // ノードが存在する
                        "node = node.parentNode;" +
                        "}" +
                        // ノードが無くなるまで、ループする。
                        "while(node != null);" +
                        // 選択範囲が存在する場合終了
                        "}" +
                        // ヌルを返す
                        "return null;" +
                        "}" +

                        // フォーカス位置にあるフレーズを取得する
                        "function getFocusPhrase(){" +
                        // 文書範囲を取得する
                        "var selection = window.getSelection();" +
                        // 文書範囲がある場合
                        "if(selection != null && selection.focusNode != null){" +
                        // 要素と等しい
                        "var node = selection.focusNode;" +
                        // do文開始
                        "do{" +
                        // 要素ノードの場合
                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                        // タグがスパンの場合
                        "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                        // 処理を中断する
                        "return node;" +
                        "}" +
                        "}" +
                        // ノードが存在する
                        "node = node.parentNode;" +
                        "}" +
                        // ノードが無くなるまで、ループする。
                        "while(node != null);" +
                        // 選択範囲が存在する場合終了
                        "}" +
                        // ヌルを返す
                        "return null;" +
                        "}" +

                        // アンカー位置がルビの中にあるかどうかを取得する
                        "function isAnchorCaretInRuby(){" +
                        // ルビを取得する
                        "var node = getRubyNode(true);" +
                        // ルビがあるような場合
                        "if(node != null){" +
                        // 文書範囲を取得する
                        "var selection = window.getSelection();" +
                        // 文書範囲がある場合
                        "if(selection != null){" +
                        // 文書範囲にルビテキストがある場合
                        "if(selection.anchorNode.parentNode.localName.toLowerCase() == \"rt\"){" +
                        // 真を返す
                        "return true;" +
                        // 文書範囲内にルビテキストがない場合
                        "}" +
                        // 文書範囲内にルビテキストが無い場合
                        "else{" +
                        // オフセットを作成する
                        "var offset = new Array(2);" +
                        // オフセットにゼロを設定する
                        "offset[0] = 0;" +
                        // オフセットにゼロを設定する
                        "offset[1] = 0;" +
                        // ルビ文字までのオフセットを取得する
                        "getRubyNodeOffset(offset, node, selection.anchorNode);" +
                        // オフセットを足しこみ位置を計算する
                        "offset[0] += selection.anchorOffset;" +
                        // アンカーオフセットが０より大きい
                        "if (selection.anchorOffset > 0){" +
                        // オフセットを足しこみ位置を計算する
                        "offset[0] += offset[1];" +
                        // アンカーオフセットが０より大きい場合終了
                        "}" +
                        // オフセット位置がゼロより大きくルビの文字数より小さい
                        "if(0 < offset[0] && offset[0] < node.textContent.length){" +
                        // 真を返す
                        "return true;" +
                        // オフセット位置がゼロより大きくルビの文字数より小さい場合終了
                        "}" +
                        // 文書範囲内にルビテキストが無い場合終了
                        "}" +
                        // 文書範囲がある場合終了
                        "}" +
                        // ルビがあるような場合終了
                        "}" +
                        // 偽を返す
                        "return false;" +
                        "}" +

                        // アンカー向けのルビ文章点要素を取得する
                        "function getRubyNode(anchor){" +
                        // 文書範囲を取得する
                        "var selection = window.getSelection();" +
                        // 文書範囲がある場合
                        "if(selection != null){" +
                        // 要素を作る
                        "var node = null;" +
                        // アンカーが真である
                        "if(anchor == true){" +
                        // アンカーフォーカスノードを格納する
                        "node = selection.anchorNode;" +
                        // アンカーフォーカスノード外である
                        "}else{" +
                        // フォーカスフォーカスノードを格納する
                        "node = selection.focusNode;" +
                        // アンカーフォーカスノード外である場合終了
                        "}" +
                        // do文開始
                        "do{" +
                        // 要素ノードの場合
                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                         // 要素ノードのローカル名がルビの場合
                        "if(node.tagName.toLowerCase() == \"ruby\"){" +
                        // 要素ノードを返す
                        "return node;" +
                        // 要素ノードのローカル名がルビの場合終了
                        "}" +
                        // 要素ノードの場合終了
                        "}" +
                        // ノードが存在する
                        "node = node.parentNode;" +
                        // ノードが無くなるまで、ループする。
                        "} while(node != null);" +
                        // 文書範囲がある場合終了
                        "}" +
                        // ヌルを返す
                        "return null;" +
                        // フォーカス向けのルビ文章点要素を取得する場合終了
                        "}" +
                        // ルビ要素のオフセットを作成する
                        "function getRubyNodeOffset(offset, node, anchor){" +
                        // アンカーと等しい
                        "if(node == anchor){" +
                        // 偽を返す
                        "return false;" +
                        // アンカーと等しくない
                        "}else{" +
                        // ノードがテキストノードではない
                        "if(node.nodeType != Node.TEXT_NODE){" +
                        // 子孫を持つ
                        "if(node.hasChildNodes() == true){" +
                        // 子要素数だけ繰り返す
                        "for(var i=0; i<node.childNodes.length; i++){" +
                        // ルビオフセットの結果が偽である
                        "if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                        // 子数－１より小さい場合
                        "if(i < node.childNodes.length - 1){" +
                        // 次のローカル名が存在する場合
                        "if(node.childNodes[i+1].localName != null){" +
                        // 次のローカル名がルビの場合
                        "if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){" +
                        // オフセット１にルビの長さを設定する
                        "offset[1] = node.childNodes[i+1].textContent.length;" +
                        // 次のローカル名がルビの場合終了
                        "}" +
                        // 次のローカル名が存在する場合終了
                        "}" +
                        // 子数－１より小さい場合終了
                        "}" +
                        // 偽を返す
                        "return false;" +
                        // ルビオフセットの結果が偽である場合終了
                        "}" +
                        // 子要素数だけ繰り返す場合終了
                        "}" +
                        // 子孫を持つ場合終了
                        "}" +
                        // ノードがテキストノードではない場合
                        "}else{" +
                        // オフセットの長さを足す
                        "offset[0] += node.textContent.length;" +
                        // ノードがテキストノードではない場合終了
                        "}" +
                        // アンカーと等しくない場合終了
                        "}" +
                        // 真を返す
                        "return true;" +
                        "}" +

                        // リストを取得する
                        "function getCurrentList(node){" +
                        // 要素がない場合
                        "if(node == null){" +
                        // 文書範囲を取得する
                        "var selection = window.getSelection();" +
                        // 文書範囲がある場合
                        "if(selection != null && selection.anchorNode != null){" +
                        // 要素と等しい
                        "node = selection.anchorNode;" +
                        // 文書範囲がない場合
                        "}else{" +
                        // 処理を中断する
                        "return null;" +
                        // 文書範囲がある場合終了
                        "}" +
                        // 要素がない場合終了
                        "}" +
                        // do文開始
                        "do{" +
                        // 要素ノードの場合
                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                        // タグが結合子の場合
                        "if(node.tagName.toLowerCase() == \"ul\"){" +
                        // 処理を中断する
                        "return node;" +
                        "}" +
                        "}" +
                        // ノードが存在する
                        "node = node.parentNode;" +
                        "}" +
                        // ノードが無くなるまで、ループする。
                        "while(node != null);" +
                        // ヌルを返す
                        "return null;" +
                        "}" +

                        // ボックスを取得する
                        "function getCurrentDiv(node){" +
                        // 要素がない場合
                        "if(node == null){" +
                        // 文書範囲を取得する
                        "var selection = window.getSelection();" +
                        // 文書範囲がある場合
                        "if(selection != null && selection.anchorNode != null){" +
                        // 要素と等しい
                        "node = selection.anchorNode;" +
                        // 要素がない場合終了
                        "}" +
                        // 要素がない場合終了
                        "}" +
                        // do文開始
                        "do{" +
                        // 要素ノードの場合
                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                        // タグが結合子の場合
                        "if(node.tagName.toLowerCase() == \"div\"){" +
                        // 処理を中断する
                        "return node;" +
                        "}" +
                        "}" +
                        // ノードが存在する
                        "node = node.parentNode;" +
                        "}" +
                        // ノードが無くなるまで、ループする。
                        "while(node != null);" +
                        // ヌルを返す
                        "return null;" +
                        "}" +

                        // 表を取得する
                        "function getCurrentTable(){" +
                        // フィギュアを取得する
                        "var figure = getFirstFigure(null);" +
                        // フィギュアがない場合
                        "if(figure == null){" +
                        // ヌルを返す
                        "return null;" +
                        // フィギュアがある場合
                        "}else{" +
                        // 要素を取得する
                        "var elements = figure.getElementsByTagName(\"table\");" +
                        // 要素がある場合
                        "if(elements[0] != null){" +
                        // 要素を返す
                        "return elements[0];" +
                        // 要素がある場合終了
                        "}" +
                        // フィギュアがある場合終了
                        "}" +
                        // ヌルを返す
                        "return null;" +

                        // 最初に見つかるフィギュアを取得する
                        "function getFirstFigure(node){" +
                        // フィギュアを空にする
                        "var figueNode = null;" +
                        // 要素がない場合
                        "if(node == null){" +
                        // 文書範囲を取得する
                        "var selection = window.getSelection();" +
                        // 文書範囲がある場合
                        "if(selection != null && selection.anchorNode != null){" +
                        // 要素と等しい
                        "node = selection.anchorNode;" +
                        // 要素がない場合終了
                        "}" +
                        // 要素がない場合終了
                        "}" +
                        // do文開始
                        "do{" +
                        // 要素ノードの場合
                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                        // タグがフィギュアの場合
                        "if(node.tagName.toLowerCase() == \"figure\"){" +
                        // フィギュアノードに要素ノードを格納を格納する。
                        "figueNode = node;" +
                        "}" +
                        "}" +
                        // ノードが存在する
                        "node = node.parentNode;" +
                        "}" +
                        // ノードが無くなるまで、ループする。
                        "while(node != null);" +
                        // フィギュアを返す
                        "return figueNode;" +
                        "}" +
                        "}" +

                        // 画像を取得する
                        "function getCurrentImg(){" +
                        // フィギュアを取得する
                        "var figure = getCurrentFigure(null);" +
                        // フィギュアがない場合
                        "if(figure == null){" +
                        // ヌルを返す
                        "return null;" +
                        // フィギュアがある場合
                        "}else{" +
                        // 子孫ノードを取得
                        "var children = figure.childNodes;" +
                        // 子孫ノードの文だけ繰り返す
                        "for (var i = 0; i < children.length; i++){" +
                        // 要素である場合
                        "if(children[i].nodeType == Node.ELEMENT_NODE && children[i].tagName.toLowerCase() == \"img\"){" +
                        // 子孫要素を返す
                        "return children[i];" +
                        // 要素である場合終了
                        "}" +
                        // 子孫ノードの文だけ繰り返す（終了）
                        "}" +
                        // フィギュアがある場合終了
                        "}" +
                        // ヌルを返す
                        "return null;" +

                        // フィギュアを取得する
                        "function getCurrentFigure(node){" +
                        // 要素がない場合
                        "if(node == null){" +
                        // 文書範囲を取得する
                        "var selection = window.getSelection();" +
                        // 文書範囲がある場合
                        "if(selection != null && selection.anchorNode != null){" +
                        // 要素と等しい
                        "node = selection.anchorNode;" +
                        // 要素がない場合終了
                        "}" +
                        // 要素がない場合終了
                        "}" +
                        // do文開始
                        "do{" +
                        // 要素ノードの場合
                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                        // タグがフィギュアの場合
                        "if(node.tagName.toLowerCase() == \"figure\"){" +
                        // 要素返す
                        "return node;" +
                        "}" +
                        "}" +
                        // ノードが存在する
                        "node = node.parentNode;" +
                        "}" +
                        // ノードが無くなるまで、ループする。
                        "while(node != null);" +
                        // ヌルを返す
                        "return null;" +
                        // 関数終了
                        "}" +
                        // 関数終了
                        "}" +

                        // 画像解説フレーズを取得する
                        "function isFigcaptionPhrase(node){" +
                        // 要素がない場合
                        "if(node == null){" +
                        // 文書範囲を取得する
                        "var selection = window.getSelection();" +
                        // 文書範囲がない場合
                        "if(selection == null){" +
                        // 偽を返す
                        "return false;" +
                        // 文書範囲がある場合
                        "}else{" +
                        // 文書範囲の要素を取得
                        "node = selection.anchorNode;" +
                        // 文書範囲がある場合終了
                        "}" +
                        // 要素がない場合終了
                        "}" +
                        // do文開始
                        "do{" +
                        // 要素ノードの場合
                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                        // タグが画像解説場合
                        "if(node.tagName.toLowerCase() == \"figcaption\"){" +
                        // 真を返す
                        "return true;" +
                        "}" +
                        "}" +
                        // ノードが存在する
                        "node = node.parentNode;" +
                        "}" +
                        // ノードが無くなるまで、ループする。
                        "while(node != null);" +
                        // 偽を返す
                        "return false;" +
                        "}" +

                        // 現在位置にあるフレーズを取得する
                        "function getCurrentPhrase(){" +
                        // フレーズを取得する
                        "return getAnchorPhrase();" +
                        // 関数終了
                        "}" +

                        // アンカー位置にあるフレーズを取得する
                        "function getAnchorPhrase(){" +
                        // 文書範囲を取得する
                        "var selection = window.getSelection();" +
                        // 文書範囲がある場合
                        "if(selection != null && selection.anchorNode != null){" +
                        // 要素と等しい
                        "var node = selection.anchorNode;" +
                        // do文開始
                        "do{" +
                        // 要素ノードの場合
                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                        // タグがスパンの場合
                        "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                        // 処理を中断する
                        "return node;" +
                        "}" +
                        "}" +
                        // ノードが存在する
                        "node = node.parentNode;" +
                        "}" +
                        // ノードが無くなるまで、ループする。
                        "while(node != null);" +
                        // 選択範囲が存在する場合終了
                        "}" +
                        // ヌルを返す
                        "return null;" +
                        "}')"))
                    {
                        // シフトキーの状態を渡して関数を実行する
                        dynamic result = selection(new Awesomium.Core.JSValue(shift));
                        // 戻り値がある場合
                        if (result != null)
                        {
                            // 真偽値が返された場合
                            if (result is bool)
                            {
                                // 種類を空にする
                                type = string.Empty;
                                // 戻り値を返す
                                return (bool)result;
                            }
                            else
                            {
                                // 戻り値を文字列に入れる
                                type = (string)result;
                                // 真を返す
                                return true;
                            }
                        }
                    }
                }
                finally
                {
                    // 読み込みの同期ロックを解除
                    slimLock.ExitReadLock();
                }

                // だめなものは偽
                return false;
            }
        }
    }
}
