/*
 * Reads text from elements of the page loaded in the browser, looked up by their HTML id. Each
 * method takes the shared read lock and checks that the document has finished loading. It then
 * builds a JavaScript function with ExecuteJavascriptWithResult, invokes it with the id or the id
 * array, and casts the JavaScript result to a .NET string or string array. The single-id methods
 * fall back to an empty string and the array methods to null when the page is not complete or the
 * script yields null. Only read locks are taken, so several of these queries can run together
 * while code holding the write lock on slimLock is kept out.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Awesomium.Core;
using System.Windows.Threading;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyViewBrowser : ViewBrowser
    {
        // IDからテキストを取得
        // IDがない場合は空白("")を返します。
        // IDはあるがテキストがない場合は空白("")を返します。
        // テキストがない場合＝画像の代替テキストがない場合
        public string GetBaseText(string id)
        {
            // The read lock is entered before the try so that the finally only exits a lock that
            // was actually acquired.
            slimLock.EnterReadLock();
            try
            {
                // When loading is not complete no script runs at all and the method returns an
                // empty string.
                if (IsDocumentCompleated)
                {
#pragma warning disable CS0618 // 型またはメンバーが旧型式です
                    // The script returns an img element's alt text when it is non-empty. Otherwise
                    // it copies the element's innerHTML into a detached span, blanks the content
                    // of every rt, and returns the span's textContent. For example
                    // <ruby>漢<rt>かん</rt></ruby> yields 漢, and an img with an empty alt yields an
                    // empty string because an img has no inner HTML. The using disposes the
                    // JSObject that wraps the function once the call is done.
                    using (dynamic func = (JSObject)ExecuteJavascriptWithResult("new Function('id','var elem = document.getElementById(id);" +
                        "if(elem != null){" +
                            "if(elem.tagName.toLowerCase() == \"img\"){" +
                                // imgタグで代替テキストがある場合は代替テキストを返します
                                "if(elem.alt != null && elem.alt != \"\"){" +
                                    "return elem.alt;" +
                                "}" +
                            "}" +
                            "return getNonRubyText(elem);" +
                        "}else{" +
                            "return null;" +
                        "}" +
                        "function getNonRubyText(node){" +
                            "if(node.nodeType == Node.ELEMENT_NODE){" +
                                "var ruby = document.createElement(\"span\");" +
                                "ruby.innerHTML = node.innerHTML;" +
                                "var rts = ruby.getElementsByTagName(\"rt\");" +
                                "for(var i = 0; i < rts.length; i++){" +
                                    "rts[i].textContent = \"\";" +
                                "}" +
                                "return ruby.textContent;" +
                            "}else{" +
                                "return null;" +
                            "}" +
                        "}')"))
                    {
                        // The script yields null only when no element has the given id.
                        dynamic result = func.Invoke(id);
                        if (result != null)
                        {
                            return (string)result;
                        }
                    }
#pragma warning restore CS0618
                }
                // Both an incomplete document and an unknown id end here, so the caller cannot
                // tell them apart.
                return String.Empty;
            }
            finally
            {
                // Released in finally so that an exception from the script or the cast still frees
                // the lock.
                slimLock.ExitReadLock();
            }
        }

        // IDからInnerTextを取得
        // IDがない場合は空白("")を返します。
        // IDはあるがテキストがない場合は空白("")を返します。
        public string GetInnerText(string id)
        {
            slimLock.EnterReadLock();
            try
            {
                if (IsDocumentCompleated)
                {
#pragma warning disable CS0618 // 型またはメンバーが旧型式です
                    // Unlike GetBaseText, this returns the browser's innerText, so rt readings are
                    // included and img alt text is not consulted.
                    using (dynamic func = (JSObject)ExecuteJavascriptWithResult("new Function('id','return getInnerText(id);" +
                        "function getInnerText(id){" +
                            "var elem = document.getElementById(id);" +
                            "if(elem != null){" +
                                "return elem.innerText;" +
                            "}else{" +
                                "return null;" +
                            "}" +
                        "}')"))
                    {
                        // A null result means the id has no element.
                        dynamic result = func.Invoke(id);
                        if (result != null)
                        {
                            return (string)result;
                        }
                    }
#pragma warning restore CS0618
                }
                // Covers an incomplete document and a missing id alike.
                return String.Empty;
            }
            finally
            {
                slimLock.ExitReadLock();
            }
        }

        // IDリストからすべてのInnerTextを一気に取得
        // 存在しないIDがある場合はnullを返します。
        // IDはあるがInnerTextがない場合は空白("")を返します。
        public string[] GetInnerText(string[] ids)
        {
            slimLock.EnterReadLock();
            try
            {
                if (IsDocumentCompleated)
                {
#pragma warning disable CS0618 // 型またはメンバーが旧型式です
                    // The script stops at the first id without an element and returns null for the
                    // whole batch, so one bad id discards every text. For ["a","b"] with both
                    // present it returns two strings in the same order. For ["a","x"] with x
                    // missing, the C# side gets null. An empty ids array gives an empty array.
                    using (dynamic func = (JSObject)ExecuteJavascriptWithResult("new Function('ids','var texts = new Array();" +
                        "for(var i=0; i<ids.length; i++){" +
                            "var text = getInnerText(ids[i]);" +
                            "if(text != null){" +
                                "texts.push(text);" +
                            "}else{" +
                                "return null;" +
                            "}" +
                        "}" +
                        "return texts;" +
                        "function getInnerText(id){" +
                            "var elem = document.getElementById(id);" +
                            "if(elem != null){" +
                                "return elem.innerText;" +
                            "}else{" +
                                "return null;" +
                            "}" +
                        "}')"))
                    {
                        // The JavaScript array arrives as object[], and each entry is cast to
                        // string below.
                        object[] result = func.Invoke(ids);
                        if (result != null)
                        {
                            // Each element is converted in order, so result index i matches
                            // ids[i].
                            return Array.ConvertAll(result, delegate(object value)
                            {
                                return (string)value;
                            });
                        }
                    }
#pragma warning restore CS0618
                }
                // Null here means either the document was not complete or at least one id was not
                // found.
                return null;
            }
            finally
            {
                slimLock.ExitReadLock();
            }
        }

        // IDリストから対象のIDのテキストを取得。
        // 画像の代替テキストもあり。
        // ruby要素は除外。
        public string[] GetIDText(string[] ids)
        {
            slimLock.EnterReadLock();
            try
            {
                if (IsDocumentCompleated)
                {
#pragma warning disable CS0618 // 型またはメンバーが旧型式です
                    // Applies the per-element rules of GetBaseText to a batch, with one
                    // difference: a missing id, or an img without alt text, contributes an empty
                    // string instead of ending the batch. The result therefore has one entry per
                    // id, in order. For ["pic","gone"], where pic is an img with alt "logo" and
                    // gone does not exist, the result is ["logo",""].
                    using (dynamic func = (JSObject)ExecuteJavascriptWithResult("new Function('ids','var texts = new Array();" +
                        "for(var i=0; i<ids.length; i++){" +
                            "var text = getIDNonRubyText(ids[i]);" +
                            "if(text != null){" +
                                "texts.push(text);" +
                            "}else{" + 
                                "return null;" +
                            "}" +
                        "}" +
                        "return texts;" +
                        "function getIDNonRubyText(id){" +
                            "var elem = document.getElementById(id);" +
                            "if(elem != null){" +
                                "if(elem.tagName.toLowerCase() == \"img\"){" +
                                    // imgタグで代替テキストがある場合は代替テキストを返します
                                    "if(elem.alt != null && elem.alt != \"\"){" +
                                        "return elem.alt;" +
                                    "}" +
                                    "return \"\";" +
                                "}else{" +
                                    "return getNonRubyText(elem);" +
                                "}" +
                            "}else{" +
                                "return \"\";" +
                            "}" +
                        "}" +
                        "function getNonRubyText(node){" +
                            "if(node.nodeType == Node.ELEMENT_NODE){" +
                                "var ruby = document.createElement(\"span\");" +
                                "ruby.innerHTML = node.innerHTML;" +
                                "var rts = ruby.getElementsByTagName(\"rt\");" +
                                "for(var i = 0; i < rts.length; i++){" +
                                    "rts[i].textContent = \"\";" +
                                "}" +
                                "return ruby.textContent;" +
                            "}else{" +
                                "return null;" +
                            "}" +
                        "}')"))
                    {
                        // The script only returns null if getNonRubyText receives a node that is
                        // not an element.
                        object[] result = func.Invoke(ids);
                        if (result != null)
                        {
                            // Entries keep the order of ids, so callers can pair them by index.
                            return Array.ConvertAll(result, delegate(object value)
                            {
                                return (string)value;
                            });
                        }
                    }
#pragma warning restore CS0618
                }
                // Reached mainly when the document has not finished loading.
                return null;
            }
            finally
            {
                // Exiting in finally keeps the lock balanced even if Invoke or a cast throws.
                slimLock.ExitReadLock();
            }
        }
    }
}
