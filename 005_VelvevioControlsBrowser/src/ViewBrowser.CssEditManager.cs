/*
 * Manages a dynamically added CSS style element in the hosted browser page, guarding shared state
 * with a write lock on slimLock. Parse must run first: it binds a debug callback on a global
 * JavaScript object and appends a new style element to the page head, retrying failed attempts.
 * InsertRule records a property on a selector object from factory and, when immediate, writes that
 * selector's rule into the document's last style sheet. Clear empties that sheet when asked and
 * drops the element and all recorded selectors, so Parse must run again before rules can be
 * inserted.
 */
using System.Collections.Concurrent;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Awesomium.Core;
using Velvevio.Controls;
using Velvevio.Controls.Properties;

namespace Velvevio.Controls.Browser
{
    public partial class ViewBrowser : VelvevioWebControl
    {
        /// <summary>
        /// CSS編集マネージャ
        /// </summary>
        protected partial class CssEditManager
        {
            /// <summary>
            /// クリア
            /// </summary>
            /// <param name="update">反映フラグ</param>
            public void Clear(bool update)
            {
                // Every public operation here takes the same write lock, so clearing, parsing and
                // inserting never overlap.
                slimLock.EnterWriteLock();

                try
                {
                    // Without a style element nothing has been appended to the page, so only the
                    // recorded selectors are cleared.
                    if (styleElement != null)
                    {
                        // When update is false the page keeps its current rules and only the
                        // tracked state is dropped.
                        if (update)
                        {
                            // スタイルシートを消去
                            dynamic clearRules = (JSObject)outer.ExecuteJavascriptWithResult(
                                "new Function('var styleSheet = document.styleSheets[document.styleSheets.length - 1];" +
                                "while(0 < styleSheet.rules.length){styleSheet.removeRule(0);}')");

                            // The Function object from the page is disposed after use; the null
                            // check below covers a failed evaluation.
                            using (clearRules)
                            {
                                // The rules are removed one at a time at index 0 until the last
                                // style sheet's rule list is empty.
                                if (clearRules != null)
                                {
                                    clearRules();
                                }
                            }
                        }

                        // スタイルエレメントを破棄
                        styleElement = null;
                    }

                    // セレクタを削除
                    factory.Clear();
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// パース
            /// </summary>
            /// <returns>成否</returns>
            public bool Parse()
            {
                // Retries below sleep while this lock is held, so other callers block for the
                // whole retry period.
                slimLock.EnterWriteLock();

                try
                {
                    // Without the owning browser or a loaded document there is nothing to attach
                    // to, so this fails at once.
                    if (outer == null || outer.document == null)
                    {
                        // 親ビューブラウザ未取得
                        return false;
                    }

                    // With BrowserAccessRetryCnt at 3, attempts run for i = 0, 1 and 2, and an
                    // exception on i = 2 ends Parse with false.
                    for (int i = 0; i < Settings.Default.BrowserAccessRetryCnt; i++)
                    {
                        try
                        {
                            // グローバルオブジェクトとしてjsobject生成
                            using (var globalObj = (JSObject)outer.CreateGlobalJavascriptObject("jsobject"))
                            {
                                // A null result throws nothing and skips the sleep, so the loop
                                // tries again immediately.
                                if (globalObj != null)
                                {
                                    // jsobjectにdebugメソッドを登録
                                    globalObj.Bind("debug", true, outer.OnDebug);
                                    break;
                                }
                            }
                        }
                        catch
                        {
                            // Only an exception on the final attempt aborts; earlier failures pump
                            // pending UI messages and wait before the next try.
                            if (i + 1 == Settings.Default.BrowserAccessRetryCnt)
                            {
                                // 最終リトライでNG
                                return false;
                            }

                            // DoEvents lets the UI thread handle queued messages so the browser
                            // can make progress before the next attempt.
                            System.Windows.Forms.Application.DoEvents();
                            Thread.Sleep(Settings.Default.BrowserAccessRetryIntarval);
                        }
                    }

                    // The page-side function creates a text/css style element when its argument is
                    // undefined, appends it to the head and returns it.
                    for (int i = 0; i < Settings.Default.BrowserAccessRetryCnt; i++)
                    {
                        // スタイルエレメント生成関数を取得
                        dynamic sheetElement = (JSObject)outer.ExecuteJavascriptWithResult(
                            "new Function('styleElement'," +
                            "'if(styleElement == undefined){" +
                            "var styleElement = document.createElement(\"style\");" +
                            "styleElement.type = \"text/css\";}" +
                            "document.getElementsByTagName(\"head\").item(0).appendChild(styleElement);" +
                            "return styleElement;')");

                        using (sheetElement)
                        {
                            try
                            {
                                // Passing default(JSValue) leaves the argument undefined, so a new
                                // element is created and becomes the document's last style sheet.
                                if (sheetElement != null)
                                {
                                    // スタイルシートにスタイルエレメントの登録
                                    styleElement = sheetElement(default(JSValue));
                                    break;
                                }

                                // A null function result counts as a failed attempt in the same
                                // way as an exception.
                                if (i + 1 == Settings.Default.BrowserAccessRetryCnt)
                                {
                                    // 最終リトライでNG
                                    return false;
                                }

                                System.Windows.Forms.Application.DoEvents();
                                Thread.Sleep(Settings.Default.BrowserAccessRetryIntarval);
                            }
                            catch
                            {
                                if (i + 1 == Settings.Default.BrowserAccessRetryCnt)
                                {
                                    // 最終リトライでNG
                                    return false;
                                }

                                System.Windows.Forms.Application.DoEvents();
                                Thread.Sleep(Settings.Default.BrowserAccessRetryIntarval);
                            }
                        }
                    }

                    // 正常終了
                    return true;
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// ルール挿入
            /// </summary>
            /// <param name="selector">セレクタ</param>
            /// <param name="property">プロパティ名称</param>
            /// <param name="value">プロパティ値</param>
            /// <returns>成否</returns>
            public bool InsertRule(string selector, string property, string value)
            {
                // Defaults to writing the rule into the page immediately.
                return InsertRule(selector, property, value, true);
            }

            /// <summary>
            /// ルール挿入
            /// </summary>
            /// <param name="selector">セレクタ</param>
            /// <param name="property">プロパティ名称</param>
            /// <param name="value">プロパティ値</param>
            /// <param name="immed">直近か</param>
            /// <returns>成否</returns>
            public bool InsertRule(string selector, string property, string value, bool immed)
            {
                // InsertRule runs under the write lock, so it cannot run at the same time as Clear
                // and cannot see a half-built style element.
                slimLock.EnterWriteLock();

                try
                {
                    // Requires a ready document and a successful Parse with no Clear since;
                    // otherwise nothing is recorded.
                    if (outer.IsDocumentReady == false || styleElement == null)
                    {
                        // 上記チェック中に未初期化状態になった
                        return false;
                    }

                    // スタイルシートを生成しプロパティを設定
                    CssSelector selec = factory.Factory(new string[] { selector }) as CssSelector;
                    // The property is stored on the selector object before the immed check, so a
                    // deferred call still keeps the value.
                    selec.SetCssProperty(property, value);

                    // A deferred insert returns false even though the property was recorded;
                    // callers cannot tell it apart from a failure by the return value.
                    if (immed != true)
                    {
                        // 遅延
                        return false;
                    }

                    // Each attempt fetches a fresh page function and calls it; only an exception
                    // moves to the next attempt.
                    for (int i = 0; i < Settings.Default.BrowserAccessRetryCnt; i++)
                    {
                        try
                        {
                            // The page function searches the last style sheet for a rule whose
                            // selectorText equals the selector, replaces it at index 0 when found,
                            // and otherwise inserts the new rule at index 0.
                            dynamic insertRule = (JSObject)outer.ExecuteJavascriptWithResult(
                                "new Function('selector','style'," +
                                "'var styleSheet = document.styleSheets[document.styleSheets.length - 1];" +
                                "var exist = false;" +
                                "for(var i=0; i<styleSheet.rules.length; i++){" +
                                "if (selector == styleSheet.rules[i].selectorText){" +
                                "exist = true;" +
                                "styleSheet.deleteRule(i);" +
                                "styleSheet.insertRule(style, 0);" +
                                "break;}}" +
                                "if (exist == false){" +
                                "styleSheet.insertRule(style, 0);}" +
                                "')");

                            using (insertRule)
                            {
                                // The rule text comes from the selector's ToString, so it carries
                                // every property recorded on that selector so far, not only this
                                // one.
                                insertRule((string)new JSValue(selector), (string)new JSValue(selec.ToString()));

                                // 正常終了
                                return true;
                            }
                        }
                        catch
                        {
                            // An exception on the last attempt ends with false; earlier exceptions
                            // lead to a UI pump and a sleep.
                            if (i + 1 == Settings.Default.BrowserAccessRetryCnt)
                            {
                                // 最終リトライでNG
                                return false;
                            }

                            System.Windows.Forms.Application.DoEvents();
                            Thread.Sleep(Settings.Default.BrowserAccessRetryIntarval);
                        }
                    }
                }
                finally
                {
                    // The lock is released on every path, including the early returns inside the
                    // retry loop.
                    slimLock.ExitWriteLock();
                }

                // 異常終了
                return false;
            }

            /// <summary>
            /// ルール削除
            /// </summary>
            /// <param name="selector">セレクタ</param>
            /// <param name="property">プロパティ名称</param>
            /// <param name="value">プロパティ値</param>
            public void DeleteRule(string selector, string property, string value)
            {
                // Like the three-argument InsertRule, this defaults to applying the change
                // immediately.
                DeleteRule(selector, property, value, true);
            }
        }
    }
}
