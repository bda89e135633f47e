/*
 * Keeps a model of CSS rules, held in the factory and keyed by selector, in step with the last
 * stylesheet of the page shown in the Awesomium view. DeleteRule removes properties from the model
 * and can rewrite the matching page rule at once. GetValue reads the model first and falls back to
 * the page's computed style. UpdateStyle rebuilds the whole last stylesheet from the model. All
 * three share slimLock: DeleteRule and UpdateStyle take it exclusively, GetValue takes it shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Awesomium.Core;
using Awesomium.Windows.Forms;
namespace Velvevio.Controls.Browser
{
    /// <summary>
    /// ブラウザ表示クラスです。
    /// </summary>
    public partial class ViewBrowser : VelvevioWebControl
    {
        /// <summary>
        /// CSS編集管理クラスです。
        /// </summary>
        protected partial class CssEditManager
        {
            /// <summary>
            /// ルール削除を行います。
            /// </summary>
            /// <param name="selector">セレクター</param>
            /// <param name="property">プロパティ</param>
            /// <param name="value">値</param>
            /// <param name="immed">即時反映指定</param>
            public void DeleteRule(string selector, string property, string value, bool immed)
            {
                // The write lock keeps the model and the page rule changing together; the finally
                // block releases it on the early return inside as well.
                this.slimLock.EnterWriteLock();
                try
                {
                    // Nothing happens unless the document is ready and a style element exists; an
                    // unknown selector is silently ignored.
                    if (this.outer.IsDocumentReady && null != styleElement)
                    {
                        if (this.factory.Exist(selector))
                        {
                            var selectorClass = this.factory.Factory(selector) as CssSelector;
                            // A null or empty property clears every property of the selector, so
                            // the selector is dropped further down.
                            if (string.IsNullOrEmpty(property))
                            {
                                selectorClass.CssPropertyList.Clear();
                            }
                            else
                            {
                                var cssProperty = selectorClass.GetCssProperty(property);
                                if (null != cssProperty)
                                {
                                    // A non-empty value acts as a guard: if property color holds
                                    // "red" and value is "blue", the method returns with no change
                                    // and runs no script. An empty value deletes whatever is
                                    // there.
                                    if (!string.IsNullOrEmpty(value) && !value.Equals(cssProperty.Value))
                                    {
                                        return;
                                    }
                                    selectorClass.CssPropertyList.Remove(cssProperty);
                                }
                            }
                            if (immed)
                            {
                                // The script scans the last stylesheet for the first rule whose
                                // selectorText exactly equals selector, deletes it, and re-appends
                                // the rebuilt rule at the end when the style text is non-empty. If
                                // no rule matches, nothing is inserted.
                                using (dynamic jsObject = (JSObject)this.outer.ExecuteJavascriptWithResult("new Function('selector','style','var styleSheet = document.styleSheets[document.styleSheets.length - 1];for(var i=0; i<styleSheet.rules.length; i++){if (selector == styleSheet.rules[i].selectorText){styleSheet.deleteRule(i);if(0 < style.length){styleSheet.insertRule(style, styleSheet.rules.length);}break;}}')"))
                                {
                                    if (null != jsObject)
                                    {
                                        // An empty string tells the script to delete the rule
                                        // without reinserting it.
                                        JSValue style = (0 < selectorClass.CssPropertyList.Count) ? new JSValue(selectorClass.ToString()) : new JSValue(string.Empty);
                                        jsObject(new JSValue(selector), style);
                                    }
                                }
                            }
                            // A selector left with no properties is removed from the factory, so
                            // UpdateStyle no longer emits it.
                            if (selectorClass.CssPropertyList.Count <= 0)
                            {
                                this.factory.Remove(selectorClass);
                            }
                        }
                    }
                }
                finally
                {
                    this.slimLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// プロパティの値を取得します。
            /// </summary>
            /// <param name="selector">セレクタ</param>
            /// <param name="property">プロパティ</param>
            /// <returns>プロパティの値</returns>
            public string GetValue(string selector, string property)
            {
                // Several readers may hold the read lock together; it waits while a delete or
                // update holds the write lock.
                this.slimLock.EnterReadLock();
                try
                {
                    if (this.outer.IsDocumentReady)
                    {
                        // Each attempt's exceptions are caught. An attempt that finishes without a
                        // value runs again straight away, and when the count is used up an empty
                        // string is returned.
                        for (int i = 0; i < Velvevio.Controls.Properties.Settings.Default.BrowserAccessRetryCnt; i++)
                        {
                            try
                            {
                                // A value held in the model wins over the page's computed style.
                                if (this.factory.Exist(selector))
                                {
                                    var selectorClass = this.factory.Factory(selector) as CssSelector;
                                    var cssProperty = selectorClass.GetCssProperty(property);
                                    if (null != cssProperty)
                                    {
                                        return cssProperty.Value;
                                    }
                                }
                                // Only a bare alphanumeric tag such as "div", or a tag with an id
                                // such as "div#main", reaches the page. Selectors like ".cls" or
                                // "div p" yield an empty string unless the model holds them.
                                if (Regex.IsMatch(selector, @"^([a-zA-Z0-9]+|[a-zA-Z0-9]+#[a-zA-Z0-9]+)$"))
                                {
                                    if (Regex.IsMatch(selector, @"^[a-zA-Z0-9]+$"))
                                    {
                                        // Reads the computed style of the first element with that
                                        // tag name; the script returns null when no such element
                                        // exists.
                                        using (dynamic jsObject = (JSObject)this.outer.ExecuteJavascriptWithResult("new Function('selector','propety','var elements = document.getElementsByTagName(selector);if(elements == null || elements.length == 0){return null;}else{var style = document.defaultView.getComputedStyle(elements[0], \"\");return style.getPropertyValue(propety);}')"))
                                        {
                                            var ret = jsObject(selector, property);
                                            if (null != ret)
                                            {
                                                return (string)ret;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        using (dynamic jsObject = (JSObject)this.outer.ExecuteJavascriptWithResult("new Function('selector','propety','return getIdStyle(selector, propety);function getIdStyle(selector, propety){var element = document.getElementById(selector);if(element == null){return null;}else{var style = document.defaultView.getComputedStyle(element, \"\");return style.getPropertyValue(propety);}}')"))
                                        {
                                            // For "div#main" only "main" is passed; the script
                                            // looks the element up by id alone and never checks
                                            // the tag part.
                                            var ret = jsObject(selector.Substring(selector.IndexOf('#') + 1), property);
                                            if (null != ret)
                                            {
                                                return (string)ret;
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                if (i + 1 == Velvevio.Controls.Properties.Settings.Default.BrowserAccessRetryCnt)
                                {
                                    return string.Empty;
                                }
                                // DoEvents lets the browser's message loop run before the next
                                // attempt; the read lock is still held meanwhile.
                                System.Windows.Forms.Application.DoEvents();
                                Thread.Sleep(Velvevio.Controls.Properties.Settings.Default.BrowserAccessRetryIntarval);
                            }
                        }
                    }
                    return string.Empty;
                }
                finally
                {
                    this.slimLock.ExitReadLock();
                }
            }

            /// <summary>
            /// スタイル更新を行います。
            /// </summary>
            public void UpdateStyle()
            {
                this.slimLock.EnterWriteLock();
                try
                {
                    // Each factory entry's value is turned into its rule text by ToString.
                    JSValue[] styles = Array.ConvertAll(this.factory.ToArray(), entry => new JSValue(entry.Value.ToString()));
                    // The script empties the last stylesheet and then inserts each rule at index
                    // 0, so the page order is the reverse of the array: [a, b] ends as b, a. No
                    // document-ready check is made here.
                    using (dynamic func = (JSObject)this.outer.ExecuteJavascriptWithResult("new Function('styles','var styleSheet = document.styleSheets[document.styleSheets.length - 1];while(0 < styleSheet.rules.length){styleSheet.removeRule(0);}for(var i=0; i<styles.length; i++){styleSheet.insertRule(styles[i], 0);}')"))
                    {
                        func(styles);
                    }
                }
                finally
                {
                    this.slimLock.ExitWriteLock();
                }
            }
        }
    }
}
