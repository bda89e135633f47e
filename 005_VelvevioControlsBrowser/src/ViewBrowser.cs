/*
 * Hosts an Awesomium web view that shows a page and lets callers change its writing direction,
 * line height, font size, font family, ruby text size and scroll behaviour. The constructor starts
 * WebCore, opens a session with file access from file URLs turned on, then builds one shared
 * reader-writer lock plus the CSS, scroll and font managers. Setting Source to a new URL clears
 * the CSS, the cached window and document objects and the completed flag before navigating.
 * OnDocumentReady then fetches window and document with retries, parses the style sheets, applies
 * the font settings, resets the scroll type and raises DocumentCompletedEvent through
 * OnDocumentCompleted. The public style properties forward to FontViewManager under this control's
 * lock, and FontViewManager guards its own fields with a second lock and pushes each changed value
 * to the page through its update methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Awesomium.Core;
using System.Drawing;

namespace Velvevio.Controls.Browser
{
    /// <summary>
    /// View用コントロールクラス
    /// </summary>
    [Description("View用コントロールクラス")]
    public partial class ViewBrowser : VelvevioWebControl
    {
        #region 変数定義
        /// <summary>
        /// Lock
        /// </summary>
        protected IReaderWriterLock slimLock;

        /// <summary>
        /// window
        /// </summary>
        protected dynamic window;

        /// <summary>
        /// document
        /// </summary>
        protected dynamic document;

        /// <summary>
        /// CSS制御管理
        /// </summary>
        protected CssEditManager cssManager;

        /// <summary>
        /// フォント制御管理
        /// </summary>
        protected FontViewManager fontManager;

        /// <summary>
        /// スクロール管理
        /// </summary>
        protected ScrollManager scrollManager;

        /// <summary>
        /// OS VERSION
        /// </summary>
        protected Version version;
        #endregion
        #region イベント
        /// <summary>
        /// ドキュメントロードイベント
        /// </summary>
        public event UrlEventHandler DocumentCompletedEvent;
        #endregion
        #region コンストラクタ・デストラクタ
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public ViewBrowser()
            : base()
        {
            // OS VERSION の取得
            version = Environment.OSVersion.Version;

            // WebCoreの初期化
            try
            {
                // Any exception from initialization is swallowed, so the constructor always goes
                // on to create the session; WebCore is used through static calls, so every
                // ViewBrowser that is built reaches this call again.
                WebCore.Initialize(new WebConfig { LogLevel = LogLevel.None });
            }
            catch { }

            // Each instance gets its own session, stored in WebSession. The lock and managers
            // below are created after it, and ReaderWriterLockFactory and FontManagerFactory are
            // virtual, so a derived override runs here, before the derived constructor body.
            WebSession = WebCore.CreateWebSession(new WebPreferences { FileAccessFromFileURL = true });

            // Lock
            slimLock = ReaderWriterLockFactory();
            // CSS制御クラス生成
            cssManager = new CssEditManager(this);
            // スクロール管理クラス生成
            scrollManager = new ScrollManager(this);
            // フォント制御クラス生成
            fontManager = FontManagerFactory();
        }
        #endregion
        #region プロパティ
        /// <summary>
        /// ブラウザページズーム
        /// </summary>
        [Browsable(false)]
        [Description("ブラウザページズーム(0-100)")]
        public new int Zoom
        {
            get
            {
                return base.Zoom;
            }
            set
            {
                // Scales the existing zoom field by the new percentage before the base property
                // takes the value, with integer truncation; for example zoom 80 and value 50 give
                // (50 * 80) / 100 = 40, and a value of 100 leaves zoom unchanged.
                zoom = (value * zoom) / 100;
                base.Zoom = value;
            }
        }

        /// <summary>
        /// ソース
        /// </summary>
        [Browsable(false)]
        [Description("ソース")]
        public override Uri Source
        {
            get
            {
                // Reads take the shared lock so the URL is never read while the setter below is
                // partway through clearing state and navigating.
                slimLock.EnterReadLock();
                try
                {
                    return base.Source;
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }
            set
            {
                // The write lock spans the whole check, clear and navigate sequence, so readers of
                // Source and of the style properties wait until the old page's state is gone.
                slimLock.EnterWriteLock();
                try
                {
                    // NullまたはAbsoluteUriが空ならabout:blankに変更
                    if (value == null || string.IsNullOrEmpty(value.AbsoluteUri))
                    {
                        // 強制リフレッシュのためabout:blank
                        value = new Uri("about:blank");
                    }
                    // 現在のURLと同じじゃなければ
                    if (!value.Equals(base.Source))
                    {
                        // スタイルシートを初期化 スタイルは破棄
                        cssManager.Clear(false);
                        // Reached only when the URL differs from the current one, so assigning the
                        // same Uri twice, or null twice (both become about:blank), navigates only
                        // once. Dropping the cached window and document makes OnDocumentReady
                        // fetch them again for the new page.
                        window = null;
                        document = null;
                        // Resets the recorded original writing mode to None for the new page; this
                        // takes FontViewManager's own lock while this thread already holds the
                        // control's write lock.
                        fontManager.OriginalWritingMode = WriteingModeEnum.None;
                        // Stays false until OnDocumentCompleted sets it after the new page has
                        // been parsed, and also stays false if OnDocumentReady gives up.
                        IsDocumentCompleated = false;
                        // Navigation is started last, after every per-page field has been reset.
                        base.Source = value;
                    }
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// 縦横書き
        /// </summary>
        [Description("縦横書き")]
        public WriteingModeEnum WritingMode
        {
            get
            {
                // In these style properties the control's lock is taken first and
                // FontViewManager's lock second.
                slimLock.EnterReadLock();
                try
                {
                    return fontManager.WritingMode;
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }
            set
            {
                slimLock.EnterWriteLock();
                try
                {
                    // FontViewManager reacts only when the value differs from the current one; a
                    // change re-applies writing mode, underline and sup/sub handling on the page.
                    fontManager.WritingMode = value;                
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// 元の縦横書き
        /// </summary>
        [Browsable(false)]
        [Description("元の縦横書き")]
        public WriteingModeEnum OriginalWritingMode
        {
            get
            {
                slimLock.EnterReadLock();
                try
                {
                    return fontManager.OriginalWritingMode;
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }
            protected set
            {
                // Unlike the other setters, this protected setter takes no control lock; only
                // FontViewManager's lock is involved.
                fontManager.OriginalWritingMode = value;
            }
        }

        /// <summary>
        /// 行の高さ
        /// </summary>
        [Description("行の高さ")]
        public LineHeightEnum LineHeight
        {
            get
            {
                slimLock.EnterReadLock();
                try
                {
                    return fontManager.LineHeight;
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }
            set
            {
                slimLock.EnterWriteLock();
                try
                {
                    // A changed value triggers UpdateLineHeight in FontViewManager; an equal value
                    // does nothing.
                    fontManager.LineHeight = value;
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// フォーカスがあたっているかどうか
        /// </summary>
        [Browsable(false)]
        [Description("フォーカスがあたっているかどうか")]
        public new bool IsFocused
        {
            get
            {
                return base.IsFocused;
            }
        }

        /// <summary>
        /// フォントサイズ
        /// </summary>
        [Description("フォントサイズ")]
        public FontSizeEnum FontSize
        {
            get
            {
                slimLock.EnterReadLock();
                try
                {
                    return fontManager.FontSize;
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }
            set
            {
                slimLock.EnterWriteLock();
                try
                {
                    // A changed size calls UpdateFontSize in FontViewManager, the same update the
                    // ruby size setter uses.
                    fontManager.FontSize = value;
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// フォントファミリー
        /// </summary>
        [Description("フォントファミリー")]
        public string FontFamily
        {
            get
            {
                slimLock.EnterReadLock();
                try
                {
                    return fontManager.FontFamily;
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }
            set
            {
                slimLock.EnterWriteLock();
                try
                {
                    // Changing the family re-runs the same three updates as a writing-mode change,
                    // not the font-size update; assigning an equal string, or null when already
                    // null, changes nothing.
                    fontManager.FontFamily = value;
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// ルビ用フォントサイズ
        /// </summary>
        [Description("ルビ用フォントサイズ")]
        public RubyFontSizeEnum RubyTextFontSize
        {
            get
            {
                slimLock.EnterReadLock();
                try
                {
                    return fontManager.RubyTextFontSize;
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }
            set
            {
                slimLock.EnterWriteLock();
                try
                {
                    fontManager.RubyTextFontSize = value;
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// ドキュメントが読み込み可能かどうか
        /// </summary>
        [Browsable(false)]
        [Description("ドキュメントが読み込み可能かどうか")]
        public new bool IsDocumentReady
        {
            get
            {
                return base.IsDocumentReady;
            }
        }
        #endregion
        #region メソッド
        /// <summary>
        /// スクロール停止位置変更
        /// </summary>
        /// <param name="position">設定位置</param>
        /// <returns>結果</returns>
        public bool SetScrollPos(ScrollPositionEnum position)
        {
            // スクロール位置別処理
            scrollManager.Type = position;
            // Only records the position on the scroll manager and returns true in every case;
            // OnDocumentReady replaces the value with WindowFix on each page load.
            return true;
        }
        /// <summary>
        /// スクロールロック状態設定
        /// </summary>
        /// <param name="isLock">設定状態</param>
        /// <returns>結果</returns>
        public bool SetScrollLock(bool isLock)
        {
            // スクロールロック
            scrollManager.ScrollLock = isLock;
            // Returns true in every case; the lock state itself lives in the scroll manager.
            return true;
        }
        /// <summary>
        /// 要素の操作(単一)
        /// </summary>
        /// <param name="elementID">要素ID</param>
        /// <returns>結果</returns>
        public bool Scroll(string elementID)
        {
            // Takes no lock; the result comes straight from the scroll manager for the given
            // element ID.
            return scrollManager.Scroll(elementID);
        }
        /// <summary>
        /// 要素の操作(範囲)
        /// </summary>
        /// <param name="startID">開始要素ID</param>
        /// <param name="endID">終了要素ID</param>
        /// <returns>結果</returns>
        public bool Scroll(string startID, string endID)
        {
            // Same as the single-element overload, passing both IDs through unchanged.
            return scrollManager.Scroll(startID, endID);
        }
        #endregion
        #region イベント
        /// <summary>
        /// ドキュメントを読み込み完了時の処理
        /// </summary>
        /// <param name="e">Urlのイベント</param>
        protected override void OnDocumentReady(UrlEventArgs e)
        {
            // The whole load sequence runs under the write lock, so Source and the style
            // properties block until window, document, CSS and fonts for the new page are in
            // place; with the default lock, recursion support lets the managers called below
            // re-enter it on this thread.
            slimLock.EnterWriteLock();
            try
            {
                // Base handling runs first, before any JavaScript objects are fetched.
                base.OnDocumentReady(e);

                // window取得
                int i;
                // Polls for the JavaScript window up to BrowserAccessRetryCnt times, sleeping
                // BrowserAccessRetryIntarval after each failed try and not at all after a success.
                // With, say, 5 tries and a 200 ms interval, giving up takes at least one second of
                // sleeping.
                for (i = 0; i < Properties.Settings.Default.BrowserAccessRetryCnt; i++)
                {
                    try
                    {
                        // The cast happens inside the try, so a failed JavaScript call or
                        // conversion counts as one failed attempt instead of escaping.
                        window = (JSObject)ExecuteJavascriptWithResult("window");
                        if (window != null)
                        {
                            break;
                        }
                        // Reached only for a null result; after an exception the loop skips the
                        // message pump and goes straight to the sleep.
                        System.Windows.Forms.Application.DoEvents();
                    }
                    catch { }
                    System.Threading.Thread.Sleep(Properties.Settings.Default.BrowserAccessRetryIntarval);
                }
                if (window == null)
                {
                    // Thrown only to reach the catch below, which returns quietly with the
                    // completed flag still false and no event raised.
                    throw new InvalidOperationException("window error.");
                }

                // document取得
                for (i = 0; i < Properties.Settings.Default.BrowserAccessRetryCnt; i++)
                {
                    try
                    {
                        // Same retry scheme as for window, with the same count and interval.
                        document = (JSObject)ExecuteJavascriptWithResult("document");
                        if (document != null)
                        {
                            break;
                        }
                        System.Windows.Forms.Application.DoEvents();
                    }
                    catch { }
                    System.Threading.Thread.Sleep(Properties.Settings.Default.BrowserAccessRetryIntarval);
                }
                // window is tested again together with document, so either one missing ends the
                // load here.
                if (window == null || document == null)
                {
                    throw new InvalidOperationException("window or document error.");
                }

                // シートのパース 有効にしたシートタグならtrue
                if (!cssManager.Parse())
                {
                    // A false result from the CSS parser stops the load the same way, before fonts
                    // are applied and before the scroll type is reset to WindowFix.
                    throw new InvalidOperationException("css parse error.");
                }
                // フォントを更新
                fontManager.Update();
                // スクロール開始位置
                scrollManager.Type = ScrollPositionEnum.WindowFix;

                // ドキュメントロード完了
                OnDocumentCompleted(typeof(ViewBrowser).FullName, e);
            }
            catch (InvalidOperationException)
            {
                // Any InvalidOperationException from the steps above, including one raised inside
                // the managers, ends processing silently; other exception types still propagate
                // once the finally has released the lock.
                return;
            }
            finally
            {
                // Released on every exit path, including the early return.
                slimLock.ExitWriteLock();
            }
        }
        /// <summary>
        /// マウス左ボタンを離した時のイベント
        /// </summary>
        /// <param name="e">イベント</param>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // After the base handling, a null argument is passed so OnCursorChanged forwards to
            // the base instead of marking the event handled.
            base.OnPreviewMouseLeftButtonUp(e);
            // カーソルが変わってしまうので元に戻す工夫
            OnCursorChanged(null);
        }
        /// <summary>
        /// カーソル変化イベント
        /// </summary>
        /// <param name="e">イベント</param>
        protected override void OnCursorChanged(CursorChangedEventArgs e)
        {
            // Within this class null is passed only by the mouse-up override above, and that is
            // the only path reaching the base handler.
            if (e == null)
            {
                base.OnCursorChanged(e);
            }
            else
            {
                // Every non-null cursor-change event is marked handled and not passed to the base.
                e.Handled = true;
            }
        }
        /// <summary>
        /// エディットキャプション実行イベント
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">イベント</param>
        protected virtual void OnEditCaption(object sender, JavascriptMethodEventArgs e)
        {
        }
        /// <summary>
        /// デリートフレーズイベント
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">イベント</param>
        protected virtual void OnDeletePhrase(object sender, JavascriptMethodEventArgs e)
        {
        }
        /// <summary>
        /// デバッグイベント
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">イベント</param>
        protected virtual void OnDebug(object sender, JavascriptMethodEventArgs e)
        {
            if (e.Arguments.Length != 0)
            {
                foreach (JSValue arg in e.Arguments)
                {
                }
            }
        }
        /// <summary>
        /// ReaderWriterLock生成
        /// </summary>
        /// <returns></returns>
        protected virtual IReaderWriterLock ReaderWriterLockFactory()
        {
            // Recursion is allowed so a thread already holding the write lock, as in the Source
            // setter or OnDocumentReady, can take the read or write lock again through nested
            // calls without ReaderWriterLockSlim throwing LockRecursionException.
            return new ReaderWriterLock(LockRecursionPolicy.SupportsRecursion);
        }
        /// <summary>
        /// FontViewManager生成
        /// </summary>
        /// <returns></returns>
        protected virtual FontViewManager FontManagerFactory()
        {
            // Virtual so a derived class can supply its own manager; it runs during the base
            // constructor, before the derived constructor body.
            return new FontViewManager(this);
        }
        /// <summary>
        /// ドキュメントの読み込みを完了したときの処理
        /// </summary>
        /// <param name="clazzName">呼び出し元のクラス名</param>
        /// <param name="e">Urlのイベント</param>
        protected virtual void OnDocumentCompleted(string clazzName, UrlEventArgs e)
        {
            // 自クラスから呼ばれたらドキュメントを読み込んだフラグカット
            if (clazzName.Equals(this.GetType().FullName))
            {
                // Runs only when the caller's name equals this object's runtime type name.
                // OnDocumentReady passes ViewBrowser's name, so for an instance of a derived type
                // nothing happens here unless that type's full name is passed. Styles are applied
                // before the flag is set and subscribers are told.
                cssManager.UpdateStyle();
                // Set only here; the Source setter clears it for each new URL.
                IsDocumentCompleated = true;
                // ドキュメントロードイベント実行
                if (DocumentCompletedEvent != null)
                {
                    // Raised synchronously while OnDocumentReady still holds the write lock; with
                    // the default recursive lock, handlers on this thread can read the style
                    // properties, while other threads wait until it returns.
                    DocumentCompletedEvent(this, e);
                }
            }
        }

        /// <summary>
        /// エディットキャプション実行イベントを発火させる
        /// </summary>
        protected virtual void SendEditCaption()
        {
        }
        /// <summary>
        /// デリートフレーズイベントを発火させる
        /// </summary>
        protected virtual void SendDeletePhrase()
        {
        }
        #endregion
        #region クラス定義
        /// <summary>
        /// ファクトリークラス
        /// </summary>
        /// <typeparam name="T">保存時のクラス</typeparam>
        protected abstract class AbstractFactory<T>
        {
            #region 変数定義
            /// <summary>
            /// T要素
            /// </summary>
            protected ICollection<T> collection;
            #endregion
            #region プロパティ
            /// <summary>
            /// 生成済み要素数
            /// </summary>
            public int Count
            {
                // Find-or-create store: Factory first searches the collection with GetItem, which
                // asks each element's CheckParams whether it matches the parameters, and calls
                // ItemFactory only when none match.
                get
                {
                    // The collection comes from the abstract CollectionFactory, which the
                    // constructor calls, so a subclass override runs before that subclass's
                    // constructor body.
                    return collection.Count;
                }
            }
            #endregion
            #region コンストラクタ・デストラクタ
            /// <summary>
            /// デフォルトコンストラクタ
            /// </summary>
            public AbstractFactory() { collection = CollectionFactory(); }
            #endregion
            #region 抽象メソッド（サブクラスで実装）
            /// <summary>
            /// コレクション生成
            /// </summary>
            /// <returns>コレクション</returns>
            protected abstract ICollection<T> CollectionFactory();
            /// <summary>
            /// T要素生成
            /// </summary>
            /// <param name="param">生成パラメータ</param>
            /// <returns>T要素(失敗ならnull)</returns>
            protected abstract IFactoryItem ItemFactory(params string[] param);
            #endregion
            #region メソッド
            /// <summary>
            /// T要素取得生成
            /// </summary>
            /// <param name="param">取得パラメータ</param>
            /// <returns>T要素</returns>
            public virtual IFactoryItem Factory(params string[] param)
            {
                // The first element whose CheckParams accepts the parameters wins, in the
                // collection's enumeration order.
                IFactoryItem item = GetItem(param);
                // When nothing matches, ItemFactory creates a new item. This method does not add
                // it to the collection, so any storing has to happen in ItemFactory itself, and a
                // null from ItemFactory is returned as is.
                if (item == null)
                {
                    // 取得できなかったら新規生成
                    item = ItemFactory(param);
                }
                return item;
            }
            /// <summary>
            /// T要素存在チェック
            /// </summary>
            /// <param name="param">存在パラメータ</param>
            /// <returns>存在フラグ</returns>
            public virtual bool Exist(params string[] param)
            {
                // Uses the same matching as Factory but never creates an item.
                return GetItem(param) != null;
            }
            /// <summary>
            /// T要素削除
            /// </summary>
            /// <param name="item">削除要素</param>
            /// <returns>削除フラグ</returns>
            public virtual bool Remove(T item)
            {
                // Returns false when the item is not in the collection.
                return collection.Remove(item);
            }
            /// <summary>
            /// T要素全削除
            /// </summary>
            public virtual void Clear()
            {
                collection.Clear();
            }
            /// <summary>
            /// T要素要素
            /// </summary>
            /// <returns>イテレータ</returns>
            public virtual IEnumerable<T> Iterator()
            {
                // Returns the collection itself rather than a copy, so callers see later additions
                // and removals; ToArray gives a snapshot.
                return collection;
            }
            /// <summary>
            /// T要素アレイ化
            /// </summary>
            /// <returns>T要素配列</returns>
            public virtual T[] ToArray()
            {
                // Copies every element into a new array, so later changes to the collection do not
                // affect the result; an empty collection gives an empty array.
                var items = new List<T>();
                foreach (var item in collection)
                {
                    items.Add(item);
                }
                return items.ToArray();
            }
            /// <summary>
            /// T要素取得
            /// <param name="param">取得パラメータ</param>
            /// </summary>
            /// <returns>T要素</returns>
            protected virtual IFactoryItem GetItem(params string[] param)
            {
                foreach (var item in collection)
                {
                    // Every element must implement IFactoryItem, or this cast throws
                    // InvalidCastException.
                    var entry = (IFactoryItem)item;
                    // パラメータチェック
                    if (entry.CheckParams(param))
                    {
                        return entry;
                    }
                }
                // No match, including an empty collection, gives null.
                return null;
            }
            #endregion
        }

        /// <summary>
        /// ReaderWriterLockSlim自作クラス
        /// </summary>
        protected class ReaderWriterLock : IReaderWriterLock
        {
            #region 変数定義
            /// <summary>
            /// Lockクラスのオブジェクト
            /// </summary>
            protected ReaderWriterLockSlim slimLock;
            #endregion
            #region コンストラクタ・デストラクタ
            /// <summary>
            /// デフォルトコンストラクタ
            /// </summary>
            public ReaderWriterLock() : base()
            {
                // With no argument ReaderWriterLockSlim uses LockRecursionPolicy.NoRecursion, so
                // re-entering on the same thread throws LockRecursionException; the control's
                // factory uses the other constructor.
                slimLock = new ReaderWriterLockSlim();
            }
            /// <summary>
            /// ReaderWriterLock生成
            /// </summary>
            /// <param name="recursionPolicy">LockRecursionPolicy.SupportsRecursion:ロックの再帰ネストを許可  LockRecursionPolicy.NoRecursion:ロックの再帰ネストを許可しません</param>
            public ReaderWriterLock(LockRecursionPolicy recursionPolicy) : base()
            {
                // ViewBrowser's ReaderWriterLockFactory passes SupportsRecursion here.
                slimLock = new ReaderWriterLockSlim(recursionPolicy);
            }
            #endregion
            #region プロパティ
            /// <summary>
            /// 読み取りロックを保持しているスレッド数
            /// </summary>
            public int CurrentReadCount
            {
                // This and every member below forward straight to the wrapped ReaderWriterLockSlim
                // with no added logic.
                get
                {
                    return slimLock.CurrentReadCount;
                }
            }
            /// <summary>
            /// 現在のスレッドが読み取りロックを保持しているかどうかを示す値
            /// </summary>
            public bool IsReadLockHeld
            {
                get
                {
                    return slimLock.IsReadLockHeld;
                }
            }
            /// <summary>
            /// 現在のスレッドがアップグレード可能な読み取りロックを保持しているかどうかを示す値
            /// </summary>
            public bool IsUpgradeableReadLockHeld
            {
                get
                {
                    return slimLock.IsUpgradeableReadLockHeld;
                }
            }
            /// <summary>
            /// 現在のスレッドが書き込みロックを保持しているかどうかを示す値
            /// </summary>
            public bool IsWriteLockHeld
            {
                get
                {
                    return slimLock.IsWriteLockHeld;
                }
            }
            /// <summary>
            /// ロックの再帰ポリシー
            /// </summary>
            public LockRecursionPolicy RecursionPolicy
            {
                get
                {
                    return slimLock.RecursionPolicy;
                }
            }
            /// <summary>
            /// 現在のスレッドが読み取りロックを再帰的に取得した回数
            /// </summary>
            public int RecursiveReadCount
            {
                get
                {
                    return slimLock.RecursiveReadCount;
                }
            }
            /// <summary>
            /// 現在のスレッドがアップグレード可能な読み取りロックを再帰的に取得した回数
            /// </summary>
            public int RecursiveUpgradeCount
            {
                get
                {
                    return slimLock.RecursiveUpgradeCount;
                }
            }
            /// <summary>
            /// 現在のスレッドが書き込みロックを再帰的に取得した回数
            /// </summary>
            public int RecursiveWriteCount
            {
                get
                {
                    return slimLock.RecursiveWriteCount;
                }
            }
            /// <summary>
            /// This count and the two after it report threads currently blocked waiting for read,
            /// upgradeable-read and write mode.
            /// </summary>
            public int WaitingReadCount
            {
                get
                {
                    return slimLock.WaitingReadCount;
                }
            }
            public int WaitingUpgradeCount
            {
                get
                {
                    return slimLock.WaitingUpgradeCount;
                }
            }
            public int WaitingWriteCount
            {
                get
                {
                    return slimLock.WaitingWriteCount;
                }
            }
            #endregion
            #region メソッド
            /// <summary>
            /// Disposeメソッド
            /// </summary>
            public void Dispose()
            {
                // Once disposed, ReaderWriterLockSlim throws ObjectDisposedException from its
                // enter methods, and every style property of the control enters this lock.
                slimLock.Dispose();
            }
            /// <summary>
            /// 読み取りロックの取得
            /// </summary>
            public void EnterReadLock()
            {
                slimLock.EnterReadLock();
            }
            /// <summary>
            /// アップグレード可能な読み取りロックメソッドの取得
            /// </summary>
            public void EnterUpgradeableReadLock()
            {
                // Only one thread at a time may hold upgradeable mode, and it can later enter the
                // write lock without releasing it first.
                slimLock.EnterUpgradeableReadLock();
            }
            /// <summary>
            /// 書き込みロックメソッドの取得
            /// </summary>
            public void EnterWriteLock()
            {
                slimLock.EnterWriteLock();
            }
            /// <summary>
            /// 読み取りロックを解除メソッド
            /// </summary>
            public void ExitReadLock()
            {
                // Throws SynchronizationLockException if this thread holds no read lock, so each
                // exit must pair with an earlier enter on the same thread.
                slimLock.ExitReadLock();
            }
            /// <summary>
            /// アップグレード可能な読み取りロックを解除メソッド
            /// </summary>
            public void ExitUpgradeableReadLock()
            {
                slimLock.ExitUpgradeableReadLock();
            }
            /// <summary>
            /// 書き込みロックを解除メソッド
            /// </summary>
            public void ExitWriteLock()
            {
                // Throws SynchronizationLockException if this thread does not hold the write lock;
                // the control always calls this from a finally after a matching EnterWriteLock.
                slimLock.ExitWriteLock();
            }
            /// <summary>
            /// 読み取りロックを試すメソッドの取得
            /// </summary>
            /// <param name="millisecondsTimeout">ロック取得の最大待機時間</param>
            public bool TryEnterReadLock(int millisecondsTimeout)
            {
                // Returns false instead of blocking past the timeout; -1 waits indefinitely and 0
                // tries once without waiting.
                return slimLock.TryEnterReadLock(millisecondsTimeout);
            }
            /// <summary>
            /// 読み取りロックを試すメソッドの取得
            /// </summary>
            /// <param name="timeout">ロック取得の最大待機時間</param>
            public bool TryEnterReadLock(TimeSpan timeout)
            {
                return slimLock.TryEnterReadLock(timeout);
            }
            /// <summary>
            /// アップグレード可能な読み取りロックを試すメソッドの取得
            /// </summary>
            /// <param name="millisecondsTimeout">ロック取得の最大待機時間</param>
            public bool TryEnterUpgradeableReadLock(int millisecondsTimeout)
            {
                // Same timeout rules as TryEnterReadLock, but only one thread at a time can
                // succeed.
                return slimLock.TryEnterUpgradeableReadLock(millisecondsTimeout);
            }
            /// <summary>
            /// アップグレード可能な読み取りロックを試すメソッドの取得
            /// </summary>
            /// <param name="timeout">ロック取得の最大待機時間</param>
            public bool TryEnterUpgradeableReadLock(TimeSpan timeout)
            {
                return slimLock.TryEnterUpgradeableReadLock(timeout);
            }
            /// <summary>
            /// 書き込みロックを試すメソッドの取得
            /// </summary>
            /// <param name="millisecondsTimeout">ロック取得の最大待機時間</param>
            public bool TryEnterWriteLock(int millisecondsTimeout)
            {
                // Returns false when readers or another writer still hold the lock when the
                // timeout runs out.
                return slimLock.TryEnterWriteLock(millisecondsTimeout);
            }
            /// <summary>
            /// 書き込みロックを試すメソッドの取得
            /// </summary>
            /// <param name="timeout">ロック取得の最大待機時間</param>
            public bool TryEnterWriteLock(TimeSpan timeout)
            {
                return slimLock.TryEnterWriteLock(timeout);
            }
            #endregion
        }

        /// <summary>
        /// Font系の管理クラス
        /// </summary>
        protected partial class FontViewManager
        {
            #region 変数定義
            /// <summary>
            /// 外部のオブジェクト
            /// </summary>
            protected ViewBrowser outer;
            /// <summary>
            /// Lock
            /// </summary>
            protected ReaderWriterLockSlim slimLock;
            /// <summary>
            /// 縦横書きのモード
            /// </summary>
            protected WriteingModeEnum writeingMode = WriteingModeEnum.Original;
            /// <summary>
            /// 元の縦横書きのモード
            /// </summary>
            protected WriteingModeEnum originalWritingMode;
            /// <summary>
            /// 行の高さ
            /// </summary>
            protected LineHeightEnum lineHeight = LineHeightEnum.Small;
            /// <summary>
            /// フォントのサイズ
            /// </summary>
            protected FontSizeEnum fontSize;
            /// <summary>
            /// フォントタイプ
            /// </summary>
            protected string fontFamily;
            /// <summary>
            /// ルビのサイズ
            /// </summary>
            protected RubyFontSizeEnum rubyTextFontSize;
            /// <summary>
            /// 背景色
            /// </summary>
            protected System.Drawing.Color backgroundColor = System.Drawing.Color.White;
            /// <summary>
            /// 文字色
            /// </summary>
            protected System.Drawing.Color fontColor = System.Drawing.Color.Empty;
            /// <summary>
            /// 背景色スタイル
            /// </summary>
            protected StringBuilder backgroundColorStyle;
            /// <summary>
            /// 文字色スタイル
            /// </summary>
            protected StringBuilder fontColorStyle;
            #endregion
            #region プロパティ
            /// <summary>
            /// 元の縦横書き
            /// </summary>
            public WriteingModeEnum OriginalWritingMode
            {
                // FontViewManager keeps the chosen style values behind its own recursive lock;
                // setters compare before storing and call the matching update only on change, with
                // the whole update running inside the write lock.
                get
                {
                    slimLock.EnterReadLock();
                    try
                    {
                        return originalWritingMode;
                    }
                    finally
                    {
                        slimLock.ExitReadLock();
                    }
                }
                set
                {
                    slimLock.EnterReadLock();
                    try
                    {
                        // Holds the writing mode recorded for the current page; ViewBrowser resets
                        // it to None whenever Source changes.
                        originalWritingMode = value;
                    }
                    finally
                    {
                        slimLock.ExitReadLock();
                    }
                }
            }
            /// <summary>
            /// 縦横書き
            /// </summary>
            public WriteingModeEnum WritingMode
            {
                get
                {
                    slimLock.EnterReadLock();
                    try
                    {
                        return writeingMode;
                    }
                    finally
                    {
                        slimLock.ExitReadLock();
                    }
                }
                set
                {
                    slimLock.EnterWriteLock();
                    try
                    {
                        // Equal values are ignored, so assigning the current mode again does no
                        // work on the page.
                        if (writeingMode != value)
                        {
                            writeingMode = value;
                            // The three updates run in this order on every change of mode, and
                            // FontFamily uses the same sequence.
                            UpdateWriteingMode();
                            UpdateUnderline();
                            UpdateSupSub();
                        }
                    }
                    finally
                    {
                       slimLock.ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// フォントのサイズ
            /// </summary>
            public FontSizeEnum FontSize
            {
                get
                {
                    slimLock.EnterReadLock();
                    try
                    {
                        return fontSize;
                    }
                    finally
                    {
                        slimLock.ExitReadLock();
                    }
                }
                set
                {
                    slimLock.EnterWriteLock();
                    try
                    {
                        if (fontSize != value)
                        {
                            fontSize = value;
                            // Font size changes only need the size update; the ruby size setter
                            // reuses it as well.
                            UpdateFontSize();
                        }
                    }
                    finally
                    {
                        slimLock.ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// フォントタイプ
            /// </summary>
            public string FontFamily
            {
                get
                {
                    slimLock.EnterReadLock();
                    try
                    {
                        return fontFamily;
                    }
                    finally
                    {
                        slimLock.ExitReadLock();
                    }
                }
                set
                {
                    slimLock.EnterWriteLock();
                    try
                    {
                        // Strings compare by value here, so an equal family, or null to null,
                        // counts as no change.
                        if (fontFamily != value)
                        {
                            fontFamily = value;
                            UpdateWriteingMode();
                            UpdateUnderline();
                            UpdateSupSub();
                        }
                    }
                    finally
                    {
                        slimLock.ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// ルビのサイズ
            /// </summary>
            public RubyFontSizeEnum RubyTextFontSize
            {
                get
                {
                    slimLock.EnterReadLock();
                    try
                    {
                        return rubyTextFontSize;
                    }
                    finally
                    {
                        slimLock.ExitReadLock();
                    }
                }
                set
                {
                    slimLock.EnterWriteLock();
                    try
                    {
                        if (rubyTextFontSize != value)
                        {
                            rubyTextFontSize = value;
                            // Ruby size is applied by the general font-size update, not by a
                            // separate one.
                            UpdateFontSize();
                        }
                    }
                    finally
                    {
                        slimLock.ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// 行の高さ
            /// </summary>
            public LineHeightEnum LineHeight
            {
                get
                {
                    slimLock.EnterReadLock();
                    try
                    {
                        return lineHeight;
                    }
                    finally
                    {
                        slimLock.ExitReadLock();
                    }
                }
                set
                {
                    slimLock.EnterWriteLock();
                    try
                    {
                        if (lineHeight != value)
                        {
                            lineHeight = value;
                            // Only the line-height update is run; nothing else is re-applied.
                            UpdateLineHeight();
                        }
                    }
                    finally
                    {
                        slimLock.ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// 背景色
            /// </summary>
            public System.Drawing.Color BackgroundColor
            {
                get
                {
                    slimLock.EnterReadLock();
                    try
                    {
                        return backgroundColor;
                    }
                    finally
                    {
                        slimLock.ExitReadLock();
                    }
                }
                set
                {
                    slimLock.EnterWriteLock();
                    try
                    {
                        if (backgroundColor != value)
                        {
                            backgroundColor = value;
                            // The cached colour string is emptied before UpdateBackColor runs, so
                            // BackgroundColorStyle rebuilds it from the new colour on its next
                            // read.
                            backgroundColorStyle.Clear();
                            UpdateBackColor();
                        }
                    }
                    finally
                    {
                        slimLock.ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// 文字色
            /// </summary>
            public System.Drawing.Color FontColor
            {
                get
                {
                    slimLock.EnterReadLock();
                    try
                    {
                        return fontColor;
                    }
                    finally
                    {
                        slimLock.ExitReadLock();
                    }
                }
                set
                {
                    slimLock.EnterWriteLock();
                    try
                    {
                        if (fontColor != value)
                        {
                            fontColor = value;
                            // Same cache reset as for the background colour, ahead of
                            // UpdateFontColor.
                            fontColorStyle.Clear();
                            UpdateFontColor();
                        }
                    }
                    finally
                    {
                        slimLock.ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// 背景色スタイル
            /// </summary>
            protected string BackgroundColorStyle
            {
                // This getter takes no lock itself; the setters that clear the cache hold the
                // write lock.
                get
                {
                    // Builds the CSS colour once and keeps it until the colour changes. ToArgb
                    // formatted as X8 gives eight hex digits AARRGGBB and Substring(2) drops the
                    // alpha pair: Color.White gives FFFFFFFF, then FFFFFF, so #FFFFFF. A
                    // half-transparent red still yields #FF0000.
                    if (backgroundColorStyle.Length == 0 && backgroundColor != System.Drawing.Color.Empty)
                    {
                        backgroundColorStyle.Append("#");
                        backgroundColorStyle.Append(backgroundColor.ToArgb().ToString("X8").Substring(2));
                    }
                    // When the colour equals Color.Empty nothing is appended, so the result is an
                    // empty string.
                    return backgroundColorStyle.ToString();
                }
            }
            /// <summary>
            /// 文字色スタイル
            /// </summary>
            protected string FontColorStyle
            {
                get
                {
                    // Same caching and #RRGGBB format as the background; fontColor starts as
                    // Color.Empty, so this stays empty until a colour is set.
                    if (fontColorStyle.Length == 0 && fontColor != System.Drawing.Color.Empty)
                    {
                        fontColorStyle.Append("#");
                        fontColorStyle.Append(fontColor.ToArgb().ToString("X8").Substring(2));
                    }
                    return fontColorStyle.ToString();
                }
            }
            #endregion
            #region コンストラクタ・デストラクタ
            /// <summary>
            /// デフォルトコンストラクタ
            /// </summary>
            /// <param name="outer">ViewBrowser</param>
            public FontViewManager(ViewBrowser outer)
            {
                this.outer = outer;
                // Separate from the control's lock and recursive, so an update method running
                // inside a setter can read these properties on the same thread without
                // LockRecursionException.
                slimLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
                // Both style caches start empty and are filled on demand by the style getters.
                backgroundColorStyle = new StringBuilder();
                fontColorStyle = new StringBuilder();
            }
            #endregion
        }
        #endregion
    }
}
