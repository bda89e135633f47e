/*
 * Adds undo and redo to an Awesomium-based editing browser by recording each edit as a text diff
 * of the document body's inner HTML. ReaderWriterLockFactory hands out a remoting transparent
 * proxy over a ReaderWriterLockRemote. UndoRedoManager.Invoke intercepts the outermost
 * EnterWriteLock and ExitWriteLock calls on that proxy. When the method that took the lock is one
 * registered in Initialize, it snapshots the body into beforeHtml on entry and into afterHtml on
 * exit. OnChangeHtml then finds the shared prefix and suffix of the two snapshots, stores the
 * differing middle in a ChangeValue built by CreateChangeValue, and raises ChangeHtml. Undo and
 * Redo later rewrite the whole body from that ChangeValue, and the snapshot fields are cleared
 * once a change has been reported.
 */
using Awesomium.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Windows.Input;

/// <summary>
/// 編集ブラウザ
/// </summary>
namespace Velvevio.Controls.Browser
{
    /// <summary>
    /// Undo/Redo機能対応のDaisy編集ブラウザ
    /// </summary>
    public class UndoRedoDaisyEditBrowser : DaisyEditBrowser
    {
        /// <summary>
        /// Undo/Redo実行マネージャー
        /// </summary>
        protected UndoRedoManager undoRedoManager;
        /// <summary>
        /// 編集前HTML情報
        /// </summary>
        protected string beforeHtml;
        /// <summary>
        /// 編集後HTML情報
        /// </summary>
        protected string afterHtml;
        /// <summary>
        /// IME実行開始メソッドリスト情報
        /// </summary>
        protected List<MethodBase> imeMethodList;

        /// <summary>
        /// 初期化
        /// </summary>
        public UndoRedoDaisyEditBrowser()
            : base()
        {
            // Builds the IME method list and the UndoRedoManager with its registered edit methods;
            // the null checks inside let ReaderWriterLockFactory call it again without building
            // either twice.
            Initialize();
        }

        /// <summary>
        /// 変更ハンドラ
        /// </summary>
        public event EventHandler<SimpleEventArgs<ChangeValue>> ChangeHtml;
        /// <summary>
        /// 変更前ハンドラ
        /// </summary>
        public event EventHandler ChangingHtml;
        /// <summary>
        /// 変更後ハンドラ
        /// </summary>
        public event EventHandler ChangedHtml;
        /// <summary>
        /// クラッシュハンドラ
        /// </summary>
        public event CrashingEventHandler Crashing;

        /// <summary>
        /// 回復処理。
        /// </summary>
        /// <param name="value">変更情報</param>
        /// <returns>処理可否</returns>
        /// <remarks>
        /// WebBrowserのUI処理スレッド以外から回復処理を行う場合は、<br/>
        /// Dispatcherにより、回復処理のラップが必要となる。
        /// </remarks>
        public bool Undo(ChangeValue value)
        {
            // The write lock is held for the whole undo and released in the finally block on every
            // return path.
            slimLock.EnterWriteLock();
            try
            {
                // A ChangeValue applies only to the document it was recorded on; if the browser
                // now shows another local path, nothing is changed and false is returned.
                if (this.Source.LocalPath.Equals(value.Path))
                {
                    // Rebuilds the body as StartString + BeforeValue.DiffString + EndString, which
                    // is the full body HTML captured before the edit; UndoMethod is called only
                    // after that rewrite.
                    if (this.RollbackHtml(value, value.BeforeValue))
                    {
                        value.UndoMethod();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 再実行処理
        /// </summary>
        /// <param name="value">変更情報</param>
        /// <returns>処理可否</returns>
        /// <remarks>
        /// WebBrowserのUI処理スレッド以外から再実行処理を行う場合は、<br/>
        /// Dispatcherにより、再実行処理のラップが必要となる。
        /// </remarks>
        public bool Redo(ChangeValue value)
        {
            slimLock.EnterWriteLock();
            try
            {
                // Same document check as Undo: a change recorded on another local path is refused
                // with false.
                if (this.Source.LocalPath.Equals(value.Path))
                {
                    // With AfterValue the rebuilt body is StartString + AfterValue.DiffString +
                    // EndString; because StartString and EndString are the prefix and suffix both
                    // snapshots share, this equals the body captured after the edit.
                    if (this.RollbackHtml(value, value.AfterValue))
                    {
                        value.RedoMethod();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// browserの編集前Htmlをセット
        /// </summary>
        public void SetBeforeHtml()
        {
            // Stores the current body HTML as the before snapshot; it is replaced by the next
            // registered edit's snapshot and cleared after each reported change.
            this.beforeHtml = this.GetBodyInnerHtml();
        }

        /// <summary>
        /// 編集前Htmlに戻す。
        /// </summary>
        /// <returns>success</returns>
        public bool RollbackHtmlWithBeforeHtml()
        {
            // An empty snapshot, as left after OnChangeHtml has reported a change, makes this
            // return false without touching the page.
            if (!String.IsNullOrEmpty(this.beforeHtml))
            {
                try
                {
                    // The JavaScript function takes the HTML as an argument, so the markup is
                    // passed as a value rather than spliced into script source; the whole body is
                    // replaced.
                    using (dynamic setBodyHtml = (JSObject)base.ExecuteJavascriptWithResult("new Function('value','document.body.innerHTML = value;')"))
                    {
                        setBodyHtml(new JSValue(this.beforeHtml));
                        ((PronEditManager)this.pronManager).UpdatePron();
                        this.imageManager.Update(true);
                        return true;
                    }
                }
                catch
                {
                    // Any exception from the script call or the updates is turned into a false
                    // result instead of propagating.
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected void Initialize()
        {
            if (this.imeMethodList == null)
            {
                // Public and non-public instance methods are looked up on the runtime type, so
                // methods declared on a derived type are found too.
                var typeFlags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
                this.imeMethodList = new List<MethodBase>();
                // The parameter-type array selects the OnPreviewKeyDown overload taking
                // KeyEventArgs; the name-only GetMethod form throws AmbiguousMatchException when
                // more than one method matches.
                this.imeMethodList.Add(this.GetType().GetMethod("OnPreviewKeyDown", typeFlags, null, new Type[] { typeof(KeyEventArgs) }, null));
                // These two input handlers are the ones OnChangingMessage checks when deciding
                // whether the IME snapshot replaces a read of the page.
                this.imeMethodList.Add(this.GetType().GetMethod("OnPreviewTextInput", typeFlags));
            }

            if (this.undoRedoManager == null)
            {
                var typeFlags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
                // The manager starts with an empty method list; only the methods added below
                // trigger snapshots when they take the write lock.
                this.undoRedoManager = new UndoRedoManager(this);
                // GetMethod returns null for a name the runtime type does not have, and
                // SetUndoRedoMethod ignores null, so such a name simply stays unregistered.
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("DeletePhrase", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("SetPhrase", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("JoinPhrase", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("InsertPhrase", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("AddPhrase", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("AutoSplitPhrase", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("SetGroup", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("DeleteGroup", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("ChangePhraseType", typeFlags));

                // The input handlers are registered as well, so keys and typed text are recorded
                // as undoable changes in the same way as the editing commands above.
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("OnPreviewKeyDown", typeFlags, null, new Type[] { typeof(KeyEventArgs) }, null));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("OnPreviewTextInput", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("TextInput", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("DeleteSelection", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("TextPaste", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("TextReplacePaste", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("TextCurretPaste", typeFlags));

                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("SetDecoration", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("DeleteAllDecoration", typeFlags));

                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("EditRubyText", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("EditEachRuby", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("RemoveRubyText", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("ChangeRubyType", typeFlags));

                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("InsertImage", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("EditImage", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("DeleteImage", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("PasteImage", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("ClearFloatBoth", typeFlags));

                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("InsertTable", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("EditTable", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("DeleteTable", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("AddRow", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("DelRow", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("AddColum", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("DelColum", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("JoinColum", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("SplitColum", typeFlags));

                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("InsertBox", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("EditBox", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("DeleteBox", typeFlags));

                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("InsertLine", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("DeleteLine", typeFlags));

                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("SetTextAlign", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("SetTextIndent", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("SetItemization", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("RemoveItemization", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("SetColumn", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("RemoveColumn", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("BreakColumn", typeFlags));

                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("SetPronText", typeFlags));
                this.undoRedoManager.SetUndoRedoMethod(this.GetType().GetMethod("DeletePronText", typeFlags));
            }
        }

        /// <summary>
        /// 処理開始メッセージ
        /// </summary>
        /// <param name="method">メソッド</param>
        protected void OnChangingMessage(MethodBase method)
        {
            // Matching compares only the declaring type's simple name and the method name, so
            // every overload with a listed name counts as a match.
            var findMethod = this.imeMethodList.Exists(value => method.DeclaringType.Name.Equals(value.DeclaringType.Name) && method.Name.Equals(value.Name));
            // While IsImeInput is set and the lock was taken by one of the input handlers, the
            // before snapshot comes from beforeImeEditHtml rather than from the page.
            if (this.IsImeInput && findMethod)
            {
                this.beforeHtml = this.beforeImeEditHtml;
            }
            else
            {
                //ブラウザへのスレッドアクセスで行われるSTAThreadとの競合時のリトライソース
                for (int i = 0; i < Properties.Settings.Default.BrowserAccessRetryCnt; i++)
                {
                    // A failed read pumps pending Windows Forms messages and sleeps before the
                    // next try, for at most BrowserAccessRetryCnt attempts; if all fail,
                    // beforeHtml keeps its previous value.
                    try
                    {
                        // The script works on a clone of body and removes div elements with id
                        // altID from the clone only, so the live page is not altered and those
                        // divs stay out of the diff.
                        using (dynamic getBodyHtml = (JSObject)base.ExecuteJavascriptWithResult("new Function('var body = document.body.cloneNode(true);var elements = body.getElementsByTagName(\"div\");for (var i = 0; i < elements.length; i++){if(elements[i].id == \"altID\"){elements[i].parentElement.removeChild(elements[i]);}}return body.innerHTML;')"))
                        {
                            var result = getBodyHtml();
                            // A null result raises no exception, so the loop retries at once
                            // without the pause.
                            if (result != null)
                            {
                                this.beforeHtml = (string)result;
                                break;
                            }
                        }
                    }
                    catch
                    {
                        //ブラウザからのレスポンス受付
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(Properties.Settings.Default.BrowserAccessRetryIntarval);
                    }
                }
            }
        }
        /// <summary>
        /// 処理終了メッセージ
        /// </summary>
        /// <param name="method">メソッド</param>
        protected void OnChangedMessage(MethodBase method)
        {
            //ブラウザへのスレッドアクセスで行われるSTAThreadとの競合時のリトライソース
            for (int i = 0; i < Properties.Settings.Default.BrowserAccessRetryCnt; i++)
            {
                // Same retry loop as OnChangingMessage; if every attempt fails, afterHtml is not
                // updated and no change is reported.
                try
                {
                    // Uses the same altID-stripping script as the before snapshot, so both strings
                    // can be compared character by character.
                    using (dynamic getBodyHtml = (JSObject)base.ExecuteJavascriptWithResult("new Function('var body = document.body.cloneNode(true);var elements = body.getElementsByTagName(\"div\");for (var i = 0; i < elements.length; i++){if(elements[i].id == \"altID\"){elements[i].parentElement.removeChild(elements[i]);}}return body.innerHTML;')"))
                    {
                        var result = getBodyHtml();
                        if (result != null)
                        {
                            this.afterHtml = (string)result;
                            // The diff is reported as soon as a snapshot has been read, and the
                            // loop then stops.
                            OnChangeHtml(method);
                            break;
                        }
                    }
                }
                catch
                {
                    //ブラウザからのレスポンス受付
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(Properties.Settings.Default.BrowserAccessRetryIntarval);
                }
            }
        }
        /// <summary>
        /// 変更イベント
        /// </summary>
        /// <param name="method">メソッド</param>
        protected void OnChangeHtml(MethodBase method)
        {
            // Nothing is reported without a ChangeHtml subscriber or when either snapshot is
            // empty, for example when the before snapshot was already consumed by an earlier
            // report.
            if (this.ChangeHtml != null && !String.IsNullOrEmpty(this.beforeHtml) && !String.IsNullOrEmpty(this.afterHtml))
            {
                // The prefix scan stops at the shorter length so indexing never runs past either
                // string.
                var min = (this.beforeHtml.Length < this.afterHtml.Length) ? this.beforeHtml.Length : this.afterHtml.Length;
                var beginIndex = -1;
                for (int i = 0; i < min; i++)
                {
                    if (this.beforeHtml[i] != this.afterHtml[i])
                    {
                        beginIndex = i;
                        break;
                    }
                }

                // Identical snapshots (no mismatch and the same length) report nothing and leave
                // the snapshots in place.
                if (0 <= beginIndex || this.beforeHtml.Length != this.afterHtml.Length)
                {
                    // No mismatch but different lengths means one string is a prefix of the other,
                    // so the change starts where the shorter one ends; "ab" to "abc" gives
                    // beginIndex 2.
                    if (beginIndex < 0)
                    {
                        beginIndex = min;
                    }
                    // endIndex counts characters that match from the end and is capped at min -
                    // beginIndex, so the suffix never overlaps the prefix inside the shorter
                    // string.
                    var endIndex = min - beginIndex;
                    // Example: before "abcXdef", after "abcYYdef": min is 7 and beginIndex 3; from
                    // the end f, e and d match, then X against Y fails at i = 4, so endIndex
                    // becomes 3.
                    for (int i = 1; i <= min - beginIndex; i++)
                    {
                        if (this.beforeHtml[this.beforeHtml.Length - i] != this.afterHtml[this.afterHtml.Length - i])
                        {
                            endIndex = i - 1;
                            break;
                        }
                    }
                    // CreateChangeValue receives the prefix length and the matching suffix length;
                    // in the example the before middle is "X" and the after middle is "YY".
                    this.ChangeHtml(this, new SimpleEventArgs<ChangeValue>(this.CreateChangeValue(method, beginIndex, endIndex)));
                    
                    // Clearing all three snapshots, the IME one included, means each captured
                    // change is reported once, and RollbackHtmlWithBeforeHtml returns false until
                    // a new snapshot is taken.
                    this.beforeHtml = String.Empty;
                    this.afterHtml = String.Empty;
                    this.beforeImeEditHtml = String.Empty;
                }
            }
        }
        /// <summary>
        /// HTML情報を復元
        /// </summary>
        /// <param name="before">変更前情報</param>
        /// <param name="after">変更後情報</param>
        /// <returns>success</returns>
        protected bool RollbackHtml(ChangeValue.Value before, ChangeValue.Value after)
        {
            // Splices into the live body HTML at after.StartIndex; with both sides non-empty,
            // after.Length characters there are replaced by before.DiffString.
            if (0 < before.Length && 0 < after.Length)
            {
                using(dynamic setBodyHtml = (JSObject)base.ExecuteJavascriptWithResult("new Function('value','index','length','innerHTML = document.body.innerHTML;document.body.innerHTML = innerHTML.substring(0, index) + value + innerHTML.substring(index + length);')"))
                {
                    setBodyHtml(new JSValue(before.DiffString), new JSValue(after.StartIndex), new JSValue(after.Length));
                    return true;
                }
            }
            else if (0 < before.Length && after.Length <= 0)
            {
                // Only the before side has text: before.DiffString is inserted at the index and
                // nothing is removed.
                using (dynamic setBodyHtml = (JSObject)base.ExecuteJavascriptWithResult("new Function('value','index','innerHTML = document.body.innerHTML;document.body.innerHTML = innerHTML.substring(0, index) + value + innerHTML.substring(index);')"))
                {
                    setBodyHtml(new JSValue(before.DiffString), new JSValue(after.StartIndex));
                    return true;
                }
            }
            else if (before.Length <= 0 && 0 < after.Length)
            {
                // Only the after side has text: after.Length characters at the index are removed.
                using (dynamic setBodyHtml = (JSObject)base.ExecuteJavascriptWithResult("new Function('index','length','innerHTML = document.body.innerHTML;document.body.innerHTML = innerHTML.substring(0, index) + innerHTML.substring(index + length);')"))
                {
                    setBodyHtml(new JSValue(after.StartIndex), new JSValue(after.Length));
                    return true;
                }
            }
            else
            {
                // Both sides empty leaves nothing to splice, so false is returned.
                return false;
            }
        }
        /// <summary>
        /// HTML情報を復元
        /// </summary>
        /// <param name="value">変更情報</param>
        /// <param name="before">元に戻す位置情報</param>
        /// <returns>success</returns>
        protected bool RollbackHtml(ChangeValue value, ChangeValue.Value before)
        {
            // Replaces the entire body rather than splicing, so the result does not depend on what
            // the page currently holds at the change position.
            using (dynamic setBodyHtml = (JSObject)base.ExecuteJavascriptWithResult("new Function('value','document.body.innerHTML = value;')"))
            {
                setBodyHtml(new JSValue(value.StartString + before.DiffString + value.EndString));
                return true;
            }
        }
        /// <summary>
        /// 変更情報生成
        /// </summary>
        /// <param name="method">メソッド</param>
        /// <param name="start">変更開始位置</param>
        /// <param name="end">末尾からの一致文字数</param>
        /// <returns>変更情報</returns>
        protected ChangeValue CreateChangeValue(MethodBase method, int start, int end)
        {
            // Path lets Undo and Redo refuse the change on another document; Method is the
            // registered method that made the edit and decides the UpdatePron call in the handlers
            // below.
            var result = new ChangeValue() { Path = this.Source.LocalPath, Method = method };
            result.BeforeValue.StartIndex = start;
            // Middle length is total length minus prefix minus matching suffix; for "abcXdef" with
            // start 3 and end 3 this is 7 - 3 - 3 = 1, giving "X".
            result.BeforeValue.Length = this.beforeHtml.Length - start - end;
            result.BeforeValue.DiffString = this.beforeHtml.Substring(result.BeforeValue.StartIndex, result.BeforeValue.Length);

            result.AfterValue.StartIndex = start;
            // The after side uses the same start and suffix length on afterHtml; for "abcYYdef"
            // this is 8 - 3 - 3 = 2, giving "YY".
            result.AfterValue.Length = this.afterHtml.Length - start - end;
            result.AfterValue.DiffString = this.afterHtml.Substring(result.AfterValue.StartIndex, result.AfterValue.Length);

            // Prefix and suffix are cut from beforeHtml only; both snapshots agree on those
            // ranges, so one copy serves Undo and Redo.
            result.StartString = this.beforeHtml.Substring(0, result.BeforeValue.StartIndex);
            result.EndString = this.beforeHtml.Substring(result.BeforeValue.StartIndex + result.BeforeValue.Length);

            // Each handler refreshes images and calls UpdatePron only when the recorded method is
            // SetPronText, DeletePronText, TextPaste or OnPreviewKeyDown.
            result.RedoMethodEvent += (s, e) =>
            {
                this.imageManager.Update(true);
                if (s is ChangeValue)
                {
                    var value = s as ChangeValue;
                    if (value.Method.Name.Equals("SetPronText") || value.Method.Name.Equals("DeletePronText") || 
                        value.Method.Name.Equals("TextPaste") || value.Method.Name.Equals("OnPreviewKeyDown"))
                    {
                        ((PronEditManager)this.pronManager).UpdatePron();
                    }
                }
            };
            // Does the same work as the redo handler, attached separately to the undo event.
            result.UndoMethodEvent += (s, e) =>
                {
                    this.imageManager.Update(true);
                    if (s is ChangeValue)
                    {
                        var value = s as ChangeValue;
                        if (value.Method.Name.Equals("SetPronText") || value.Method.Name.Equals("DeletePronText") || 
                            value.Method.Name.Equals("TextPaste") || value.Method.Name.Equals("OnPreviewKeyDown"))
                        {
                            ((PronEditManager)this.pronManager).UpdatePron();
                        }
                    }
                };

            return result;
        }

        /// <summary>
        /// 読み書きロックファクトリ
        /// </summary>
        /// <returns>読み書きロック</returns>
        protected override IReaderWriterLock ReaderWriterLockFactory()
        {
            // Initialize is called here too so the manager exists whenever a lock is requested,
            // whichever of the factory and the constructor runs first.
            this.Initialize();
            // The result is the transparent proxy, so every call on it goes through
            // UndoRedoManager.Invoke; the cast works because ReaderWriterLockRemote implements
            // IReaderWriterLock.
            return this.undoRedoManager.GetTransparentProxy() as IReaderWriterLock;
        }

        /// <summary>
        /// クラッシュイベント
        /// </summary>
        /// <param name="e">クラッシングイベント情報</param>
        protected override void OnCrashed(CrashedEventArgs e)
        {
            // The Crashing payload is the pending before snapshot, so nothing is raised when none
            // is held, for example right after a change was reported; base handling runs in every
            // case.
            if (this.Crashing != null && !String.IsNullOrEmpty(this.beforeHtml))
            {
                this.Crashing(this, new CrashingEventArgs() { BodyInnerHtml = this.beforeHtml });
            }
            base.OnCrashed(e);
        }
        /// <summary>
        /// Document読み込み完了イベント
        /// </summary>
        /// <param name="e">URLイベント引数</param>
        protected override void OnDocumentReady(UrlEventArgs e)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Document loading runs under the write lock, and OnDocumentCompleted is called after
            // the base handler with this type's full name.
            this.slimLock.EnterWriteLock();
            try
            {
                base.OnDocumentReady(e);
                this.OnDocumentCompleted(typeof(UndoRedoDaisyEditBrowser).FullName, e);
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException during loading is swallowed; the finally block
                // still releases the lock.
                return;
            }
            finally
            {
                this.slimLock.ExitWriteLock();
                sw.Stop();
            }
        }
        /// <summary>
        /// テキスト入力時
        /// </summary>
        /// <param name="e">テキスト構成イベント引数</param>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // The write lock is held from before ChangingHtml until after ChangedHtml, so both
            // events and the base handler fall inside one locked span.
            this.slimLock.EnterWriteLock();
            if (this.ChangingHtml != null)
            {
                this.ChangingHtml(this, EventArgs.Empty);
            }
            try
            {
                base.OnPreviewTextInput(e);
            }
            finally
            {
                // ChangedHtml is raised in the finally block, so subscribers get it even when the
                // base handler throws, and before the lock is released.
                if (this.ChangedHtml != null)
                {
                    this.ChangedHtml(this, EventArgs.Empty);
                }
                this.slimLock.ExitWriteLock();
            }
        }
        /// <summary>
        /// キー入力時
        /// </summary>
        /// <param name="e">キーイベント引数</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Page Up, Page Down and the arrow keys (Prior, Next, Up, Down, Right, Left) go
            // straight to the base handler, without the lock or the ChangingHtml and ChangedHtml
            // events.
            if (e.Key == Key.Prior || e.Key == Key.Next || e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Right || e.Key == Key.Left)
            {
                base.OnPreviewKeyDown(e);
            }
            else
            {
                // Every other key runs through the same locked sequence as OnPreviewTextInput.
                this.slimLock.EnterWriteLock();
                if (this.ChangingHtml != null)
                {
                    this.ChangingHtml(this, EventArgs.Empty);
                }
                try
                {
                    base.OnPreviewKeyDown(e);
                }
                finally
                {
                    if (this.ChangedHtml != null)
                    {
                        this.ChangedHtml(this, EventArgs.Empty);
                    }
                    this.slimLock.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// 読み書きロック対応（クロスドメイン対応）
        /// </summary>
        /// <remarks>
        /// ReaderWriterLockSlimをクロスドメイン対応するため、<br/>
        /// MarshalByRefObjectとして実装して対応。
        /// </remarks>
        protected class ReaderWriterLockRemote : MarshalByRefObject, IReaderWriterLock
        {
            /// <summary>
            /// ReaderWriterLockSlim（許可ポリシー：NoRecursion）
            /// </summary>
            protected ReaderWriterLockSlim slimLock;

            /// <summary>
            /// 初期化（許可ポリシー：NoRecursion）
            /// </summary>
            public ReaderWriterLockRemote()
            {
                // The parameterless ReaderWriterLockSlim constructor uses
                // LockRecursionPolicy.NoRecursion; as a MarshalByRefObject this wrapper can stand
                // behind a RealProxy, and each member below forwards to the wrapped lock.
                this.slimLock = new ReaderWriterLockSlim();
            }
            /// <summary>
            /// 初期化（許可ポリシー：引数）
            /// </summary>
            /// <param name="recursionPolicy">再帰ポリシー</param>
            public ReaderWriterLockRemote(LockRecursionPolicy recursionPolicy)
            {
                // UndoRedoManager builds the wrapper with SupportsRecursion, letting one thread
                // re-enter the write lock; RecursiveWriteCount then identifies the outermost
                // acquisition.
                this.slimLock = new ReaderWriterLockSlim(recursionPolicy);
            }

            /// <summary>
            /// 現在のReadロック数
            /// </summary>
            public int CurrentReadCount { get { return this.slimLock.CurrentReadCount; } }
            /// <summary>
            /// Readロック取得済み
            /// </summary>
            public bool IsReadLockHeld { get { return this.slimLock.IsReadLockHeld; } }
            /// <summary>
            /// 更新可能なReadロック取得済み
            /// </summary>
            public bool IsUpgradeableReadLockHeld { get { return this.slimLock.IsUpgradeableReadLockHeld; } }
            /// <summary>
            /// Writeロック取得済み
            /// </summary>
            public bool IsWriteLockHeld { get { return this.slimLock.IsWriteLockHeld; } }
            /// <summary>
            /// 再帰ポリシー
            /// </summary>
            public LockRecursionPolicy RecursionPolicy { get { return this.slimLock.RecursionPolicy; } }
            /// <summary>
            /// Readロックの再帰数
            /// </summary>
            public int RecursiveReadCount { get { return this.slimLock.RecursiveReadCount; } }
            /// <summary>
            /// 再帰的にUpgradeableReadからのWriteロックへの昇格回数
            /// </summary>
            public int RecursiveUpgradeCount { get { return this.slimLock.RecursiveUpgradeCount; } }
            /// <summary>
            /// 再帰的なWriteロックの再帰数
            /// </summary>
            public int RecursiveWriteCount { get { return this.slimLock.RecursiveWriteCount; } }
            /// <summary>
            /// Readロック待機数
            /// </summary>
            public int WaitingReadCount { get { return this.slimLock.WaitingReadCount; } }
            /// <summary>
            /// 更新可能なReadロック待機数
            /// </summary>
            public int WaitingUpgradeCount { get { return this.slimLock.WaitingUpgradeCount; } }
            /// <summary>
            /// Writeロック待機数
            /// </summary>
            public int WaitingWriteCount { get { return this.slimLock.WaitingWriteCount; } }

            /// <summary>
            /// 解放
            /// </summary>
            public void Dispose()
            {
                // Disposes the wrapped ReaderWriterLockSlim, after which none of the forwarding
                // members can be used.
                this.slimLock.Dispose();
            }
            /// <summary>
            /// Readロックの取得
            /// </summary>
            public void EnterReadLock()
            {
                this.slimLock.EnterReadLock();
            }
            /// <summary>
            /// 更新可能なReadロックの取得
            /// </summary>
            public void EnterUpgradeableReadLock()
            {
                this.slimLock.EnterUpgradeableReadLock();
            }
            /// <summary>
            /// Writeロックの取得
            /// </summary>
            public void EnterWriteLock()
            {
                this.slimLock.EnterWriteLock();
            }
            /// <summary>
            /// Readロックの解除
            /// </summary>
            public void ExitReadLock()
            {
                this.slimLock.ExitReadLock();
            }
            /// <summary>
            /// 更新可能なReadロックの解除
            /// </summary>
            public void ExitUpgradeableReadLock()
            {
                this.slimLock.ExitUpgradeableReadLock();
            }
            /// <summary>
            /// Writeロックの解除
            /// </summary>
            public void ExitWriteLock()
            {
                this.slimLock.ExitWriteLock();
            }
            /// <summary>
            /// Readロックのタイムアウト付き試行
            /// </summary>
            /// <param name="millisecondsTimeout">ミリ秒指定</param>
            /// <returns>ロック</returns>
            public bool TryEnterReadLock(int millisecondsTimeout)
            {
                // The timed TryEnter forms return false when the lock is not obtained within the
                // timeout, exactly as ReaderWriterLockSlim reports it.
                return this.slimLock.TryEnterReadLock(millisecondsTimeout);
            }
            /// <summary>
            /// Readロックのタイムアウト付き試行
            /// </summary>
            /// <param name="timeout">TimeSpan指定</param>
            /// <returns>ロック</returns>
            public bool TryEnterReadLock(TimeSpan timeout)
            {
                return this.slimLock.TryEnterReadLock(timeout);
            }
            /// <summary>
            /// 更新可能なReadロックのタイムアウト付き試行
            /// </summary>
            /// <param name="millisecondsTimeout">ミリ秒</param>
            /// <returns>ロック</returns>
            public bool TryEnterUpgradeableReadLock(int millisecondsTimeout)
            {
                return this.slimLock.TryEnterUpgradeableReadLock(millisecondsTimeout);
            }
            /// <summary>
            /// 更新可能なReadロックのタイムアウト付き試行
            /// </summary>
            /// <param name="timeout">タイムアウト（TimeSpan指定）</param>
            /// <returns>ロック</returns>
            public bool TryEnterUpgradeableReadLock(TimeSpan timeout)
            {
                return this.slimLock.TryEnterUpgradeableReadLock(timeout);
            }
            /// <summary>
            /// Writeロックのタイムアウト付き試行
            /// </summary>
            /// <param name="millisecondsTimeout">ミリ秒指定</param>
            /// <returns>ロック</returns>
            public bool TryEnterWriteLock(int millisecondsTimeout)
            {
                return this.slimLock.TryEnterWriteLock(millisecondsTimeout);
            }
            /// <summary>
            /// Writeロックのタイムアウト付き試行
            /// </summary>
            /// <param name="timeout">タイムアウト（TimeSpan指定）</param>
            /// <returns>ロック</returns>
            public bool TryEnterWriteLock(TimeSpan timeout)
            {
                return this.slimLock.TryEnterWriteLock(timeout);
            }
        }

        /// <summary>
        /// Undo/Redo実行マネージャー
        /// </summary>
        protected class UndoRedoManager : RealProxy
        {
            /// <summary>
            /// 上位クラス
            /// </summary>
            protected UndoRedoDaisyEditBrowser outer;
            /// <summary>
            /// 読み書きロック
            /// </summary>
            protected ReaderWriterLockRemote lockRemote;
            /// <summary>
            /// 型
            /// </summary>
            protected Type type;
            /// <summary>
            /// メソッドリスト
            /// </summary>
            protected List<MethodBase> methodList;

            /// <summary>
            /// 初期化
            /// </summary>
            /// <param name="outer">上位クラス</param>
            public UndoRedoManager(UndoRedoDaisyEditBrowser outer)
                : base(typeof(ReaderWriterLockRemote))
            {
                // outer lets Invoke check whether the document is completed and call back into the
                // browser's snapshot methods.
                this.outer = outer;
                this.methodList = new List<MethodBase>();
                // GetProxiedType returns the type given to the base constructor,
                // ReaderWriterLockRemote.
                this.type = this.GetProxiedType();
                // The real lock is created with SupportsRecursion, so nested write locks on one
                // thread are allowed and can be counted.
                this.lockRemote = Activator.CreateInstance(this.type, new object[] { LockRecursionPolicy.SupportsRecursion }) as ReaderWriterLockRemote;
            }

            /// <summary>
            /// 登録情報登録
            /// </summary>
            /// <param name="method">メソッド</param>
            public void SetUndoRedoMethod(MethodBase method)
            {
                // Null entries, from names GetMethod did not find, are skipped.
                if (method != null)
                {
                    this.methodList.Add(method);
                }
            }
            /// <summary>
            /// Invokeメッセージ生成<br/>
            /// 各メソッドを呼び出した時の動作をカスタマイズ
            /// </summary>
            /// <param name="message">メッセージ情報</param>
            /// <returns>返却メッセージ情報</returns>
            public override IMessage Invoke(IMessage message)
            {
                // Every call made on the transparent proxy arrives here as a message, property
                // getters included.
                IMethodMessage methodMessage = (IMethodMessage)message;
                // The exit check runs before the real ExitWriteLock, while RecursiveWriteCount is
                // still 1 and the lock is still held, so the after snapshot is read under the
                // lock.
                if (this.CanSendMessage(methodMessage, type.GetMethod("ExitWriteLock")))
                {
                    // Skips three frames from Invoke's own frame and compares the method found
                    // there against the registered list; only a match triggers the after snapshot.
                    var method = new StackTrace(3, false).GetFrame(0).GetMethod();
                    if (this.methodList.Exists(value => method.DeclaringType.Name.Equals(value.DeclaringType.Name) && method.Name.Equals(value.Name)))
                    {
                        this.outer.OnChangedMessage(method);
                    }
                }

                // Forwards the call by name to the real ReaderWriterLockRemote and wraps its
                // return value, with no out arguments, in a ReturnMessage tied to the original
                // call's logical call context.
                ReturnMessage reply = new ReturnMessage(this.type.InvokeMember(methodMessage.MethodName, BindingFlags.InvokeMethod, null,
                    lockRemote, methodMessage.Args),
                    null, 0, ((IMethodCallMessage)message).LogicalCallContext, (IMethodCallMessage)message);

                // The enter check runs after the real EnterWriteLock, when the outermost
                // acquisition has just raised RecursiveWriteCount to 1, so nested acquisitions
                // never retake the before snapshot.
                if (this.CanSendMessage(methodMessage, type.GetMethod("EnterWriteLock")))
                {
                    var method = new StackTrace(3, false).GetFrame(0).GetMethod();
                    if (this.methodList.Exists(value => method.DeclaringType.Name.Equals(value.DeclaringType.Name) && method.Name.Equals(value.Name)))
                    {
                        // OnChangingMessage records the before snapshot for the method found on
                        // the stack.
                        this.outer.OnChangingMessage(method);
                    }
                }

                return reply;
            }
            /// <summary>
            /// メッセージ送信可能か
            /// </summary>
            /// <param name="methodMessage">メソッドメッセージ</param>
            /// <param name="method">メソッド情報</param>
            /// <returns>設定値</returns>
            protected bool CanSendMessage(IMethodMessage methodMessage, MethodBase method)
            {
                // Until the document is completed, lock calls pass straight through with no
                // snapshots.
                if (!this.outer.IsDocumentCompleated)
                {
                    return false;
                }
                // Only the outermost write lock counts; a registered method that re-enters the
                // lock reaches a count of 2, and those inner enter and exit calls are ignored.
                if (this.lockRemote.RecursiveWriteCount != 1)
                {
                    return false;
                }
                // The message must name the method being checked, EnterWriteLock or ExitWriteLock,
                // so TryEnterWriteLock calls never trigger snapshots.
                if (!methodMessage.MethodBase.Name.Equals(method.Name))
                {
                    return false;
                }

                return true;
            }
        }
    }
}
