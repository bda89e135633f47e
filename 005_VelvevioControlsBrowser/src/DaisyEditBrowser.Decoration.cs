/*
 * Adds the edit browser's annotation and caret operations, which act on the page's current
 * selection through JavaScript run in the Awesomium view. Setting an annotation measures the
 * selection as a character start and length inside its enclosing phrase span. It then hands the
 * annotation's name, class, formatted style and that range to decorationEditManager. Clearing a
 * range moves the caret to offset 0 of the nearest element carrying an id, with special handling
 * for figures. Changing a priority forwards straight to the manager, and every public method here
 * holds the write lock on slimLock for its whole body.
 */
using Awesomium.Core;
using System;
using System.Windows;
using System.Web;
using System.Windows.Controls;

namespace Velvevio.Controls.Browser
{
    /// <summary>
    /// テキストの編集のための機能を再生可能にした (ビュー)ブラウザ クラスです。
    /// テキストの編集としては、アノテーションを付加する作業を支援するための機能、アノテーションの修復作業を支援するための機能が含まれています。
    /// </summary>
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        /// <summary>
        /// 原文のフレーズにアノテーションを設定する。
        /// </summary>
        /// <param name="decoration">アノテーション</param>
        /// <param name="values">アノテーションの可変引数に与える値</param>
        /// <returns>処理結果</returns>
        public bool SetDecoration(DecorationEnum decoration, string[] values)
        {
            // The write lock covers both the script run and the manager call, so the measured
            // offsets are applied before any other holder of slimLock can act.
            slimLock.EnterWriteLock();
            try
            {
                // The script builds a function rather than a value; the phrase is the nearest span
                // ancestor of the selection anchor with a non-empty id. An offset is the total
                // length of the text nodes met depth first before the anchor or focus node, plus
                // the selection's own offset. The result is [start, 0] for a bare caret, [start,
                // -1] when the focus lies in another phrase, [start, length] otherwise, or null
                // without phrase or selection. Example: text nodes "abc","def", anchor at 1 in
                // "def", focus at 1 in "abc" gives anchor 4, focus 1, so [1, 3].
                dynamic measureSelection = (JSObject)ExecuteJavascriptWithResult(
                    // 原文のフレーズ選択領域とフレーズ範囲を算出する
                //      第１戻り値 -> 選択範囲の開始位置
                //      第２戻り値 -> 選択範囲の長さ
                //          NULL:選択領域が存在しない
                    "new Function('" +
                        "var phrase = getAnchorPhrase();" +
                        "if(phrase != null)" +
                        "{" +
                            "var selection = window.getSelection();" +
                            // 選択領域とフレーズ範囲を同時に満たすオフセットを算出する
                            "if(selection != null)" +
                            "{" +
                                "var anchorOffset = new Array(1);" +
                                "anchorOffset[0] = 0;" +
                                "getNodeOffset(anchorOffset, phrase, selection.anchorNode);" +
                                "anchorOffset[0] += selection.anchorOffset;" +
                                // カレットを配置している
                                "if(selection.isCollapsed == true)" +
                                "{" +
                                    "return [anchorOffset[0], 0];" +
                                "}" +
                                // 選択領域がフレーズ範囲から外れている
                                "else" +
                                "{" +
                                    "if(phrase != getFocusPhrase())" +
                                    "{" +
                                        // 戻り値２が負の値のときは、選択領域がフレーズをまたいでいることを示す
                                        "return [anchorOffset[0], -1];" +
                                    "}" +
                                    // 選択領域を範囲内に収める
                                    "else" +
                                    "{" +
                                    // アンカーとフォーカスの配置が逆になっているケース
                                        "var focusOffset = new Array(1);" +
                                        "focusOffset[0] = 0;" +
                                        "getNodeOffset(focusOffset, phrase, selection.focusNode);" +
                                        "focusOffset[0] += selection.focusOffset;" +
                                        "if(anchorOffset[0] < focusOffset[0])" +
                                        "{" +
                                            "return [anchorOffset[0], focusOffset[0] - anchorOffset[0]];" +
                                        "}" +
                                        "else" +
                                        "{" +
                                            "return [focusOffset[0], anchorOffset[0] - focusOffset[0]];" +
                                        "}" +
                                    "}" +
                                "}" +
                            "}" +
                        "}" +
                        // 選択領域が存在しない
                        "return null;" +

                        "function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}" +
                        "function getFocusPhrase(){var selection = window.getSelection();if(selection != null && selection.focusNode != null){var node = selection.focusNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}" +
                        "function getNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++)" +
                                            "{" +
                                                "if(getNodeOffset(offset, node.childNodes[i], anchor) == false)" +
                                                "{" +
                                                    "return false;" +
                                                "}" +
                                            "}" +
                                        "}" +
                                    "}" +
                                    // テキストノードの場合はテキスト長を加算
                                    "else" +
                                    "{" +
                                        "offset[0] += node.textContent.length;" +
                                    "}" +
                                "}" +
                                "return true;" +
                            "}" +
                        "')"
                    );
                // Disposes the JavaScript function object when the block ends, including on both
                // return paths below.
                using (measureSelection)
                {
                    // Invokes the built function in the page; the result is read as a two-element
                    // array or null.
                    dynamic range = measureSelection();
                    // Only a positive length proceeds, so a caret (0), a selection reaching into
                    // another phrase (-1) and no phrase (null) all return false without touching
                    // the manager.
                    if (range != null && 0 < range[1])
                    {
                        // アノテーションのスタイル文字列
                        string style = string.Empty;
                        // With null values the style stays empty; otherwise the array supplies
                        // string.Format's arguments, in order, for the style template attached to
                        // the enum member.
                        if (values != null)
                        {
                            style = string.Format(StyleAttribute.GetStyle(decoration), values);
                        }

                        // Name and class also come from attributes on the enum member, and the
                        // manager's own result becomes this method's result.
                        return decorationEditManager.SetDecorationAuto(
                            NameAttribute.GetName(decoration)
                            , ClazzAttribute.GetClazz(decoration)
                            , style
                            , range[0]
                            , range[1]);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            finally
            {
                // Released in finally so a script or manager exception cannot leave the write lock
                // held.
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 範囲選択を解除し、カレットを現在の要素の先頭に移動する。
        /// </summary>
        public void RemoveRange()
        {
            // Same write lock as SetDecoration, so a caret move never interleaves with an
            // annotation being set.
            slimLock.EnterWriteLock();
            try
            {
                // The target is found by walking up from the anchor node: the first element with a
                // non-empty id wins, a figure is resolved through its descendants, and reaching a
                // figcaption or td first yields null, leaving the selection untouched. In a
                // figure, the first table or img in document order decides. A table sends the
                // search to the first id-bearing element after the figure: the next element
                // sibling, climbing to parents when there is none, checking it and then its
                // descendants. An img is used only if it has an id. All ranges are then removed
                // and the caret collapsed at offset 0 of the target.
                dynamic moveCaret = (JSObject)ExecuteJavascriptWithResult(
                    // カレットを現在のIDを持つ要素へ移動
                    "new Function('" +
                        "var phrase = getCurrentIDNode();" +
                        "if(phrase != null)" +
                        "{" +
                            "moveCaretNode(phrase);" +
                            "return true;" +
                        "}" +
                        "return false;" +
                    //    親方向探索
                         "function getCurrentIDNode(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.id != null && 0 < node.id.length){return node;}if(node.tagName.toLowerCase() == \"figure\"){return getFigureIDNode(node);}if(node.tagName.toLowerCase() == \"figcaption\"){return null;}if(node.tagName.toLowerCase() == \"td\"){return null;}}node = node.parentNode;} while(node != null);}return null;}" +
                         "function getFigureIDNode(figure){var elements = figure.getElementsByTagName(\"*\");for(var i=0; i<elements.length; i++){if(elements[i].tagName.toLowerCase() == \"table\"){return getNextIDNode(figure);}if(elements[i].tagName.toLowerCase() == \"img\"){if(elements[i].id != null && 0 < elements[i].id.length){return elements[i];}return null;}}return null;}" +
                    //   後続方向探索
                        "function getNextIDNode(node){var next;do{next = getNextTag(node);if(next != null){if(next.id != null && 0 < next.id.length){return next;}var elements = next.getElementsByTagName(\"*\");for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){return elements[i];}}node = next;}} while(next != null);return null;}" +
                        "function getNextTag(node){do{if(node.nextSibling != null){if(node.nextSibling.nodeType == Node.ELEMENT_NODE){return node.nextSibling;}node = node.nextSibling;}else{node = node.parentNode;}} while(node != null);return null;}" +
                        "function getNextIDNode(node){var next;do{next = getNextTag(node);if(next != null){if(next.id != null && 0 < next.id.length){return next;}var elements = next.getElementsByTagName(\"*\");for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){return elements[i];}}node = next;}} while(next != null);return null;}" +
                        "function getNextTag(node){do{if(node.nextSibling != null){if(node.nextSibling.nodeType == Node.ELEMENT_NODE){return node.nextSibling;}node = node.nextSibling;}else{node = node.parentNode;}} while(node != null);return null;}" +
                    //    カレットの配置と範囲選択の解除
                        "function moveCaretNode(node){var selection = window.getSelection();if(selection != null){selection.removeAllRanges();selection.collapse(node, 0);return true;}return false;}" +

                    "')"
                );
                // Disposes the function object after its single call.
                using (moveCaret)
                {
                    moveCaret();
                }
            }
            finally
            {
                // Released in finally so a failing script cannot keep the write lock held.
                slimLock.ExitWriteLock();
            }
            return;
        }

        /// <summary>
        /// アノテーションの優先度を再設定する。
        /// </summary>
        /// <param name="name">アノテーションの名称</param>
        /// <param name="clazz">アノテーションのクラス文字列</param>
        /// <param name="style">アノテーションのスタイル文字列</param>
        /// <param name="priority">アノテーションの優先度</param>
        public void SetDecorationPriority(string name, string clazz, string style, int priority)
        {
            // Taking the write lock keeps a priority change from interleaving with the annotation
            // setting or caret moves above.
            slimLock.EnterWriteLock();
            try
            {
                // All four values pass through unchanged; how the priority is stored and applied
                // is left to decorationEditManager.
                decorationEditManager.SetDecorationPriority(name, clazz, style, priority);
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
            return;
        }
    }
}
