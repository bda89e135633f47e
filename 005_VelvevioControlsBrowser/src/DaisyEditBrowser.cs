/*
 * Extends the DAISY view browser with editing. The constructor builds a set of edit and view
 * managers, each bound to this browser, registers decoration priorities, sets the box colours and
 * wires highlight events to image alt-text display. Properties that read or change editing state
 * take slimLock, a read lock for queries and a write lock for changes. Several queries run a
 * JavaScript function in the page through ExecuteJavascriptWithResult, call it dynamically and
 * fall back to false when no function object comes back. The other selection checks hand off to
 * IsCrossElementInSelection with a tag name, or to the decoration and ruby managers.
 */
using Awesomium.Core;
using System;

namespace Velvevio.Controls.Browser
{
    /// <summary>
    /// Contentブラウザのクラスです。DAISY編集画面で使用されています。
    /// </summary>
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        #region メンバ

        /// <summary>
        /// 送りID最大値取得（bookmark用のオブジェクトは通知しない）
        /// </summary>
        public event EventHandler<SimpleEventArgs<long>> GetMaxTextID;

        /// <summary>
        /// 送りID最大値設定（bookmark用のオブジェクトは通知しない）
        /// </summary>
        public event EventHandler<SimpleEventArgs<long>> SetMaxTextID;

        /// <summary>
        /// Both events use SentenceChangedEventHandler, so subscribers to sentence changes and
        /// caption changes receive the same argument type.
        /// </summary>
        public event SentenceChangedEventHandler SentenceChanged;
        public event SentenceChangedEventHandler CaptionChanged;

        /// <summary>
        /// 変換したテキストを通知するイベントハンドラ
        /// </summary>
        public event EventHandler<SimpleEventArgs<string>> ConvertTag2Text;

        /// <summary>
        /// DAISYをHTMLに戻すイベント
        /// </summary>
        public event EventHandler RollbackHTML;

        /// <summary>
        /// 選択文の変更を通知するキャッシュ
        /// </summary>
        protected SentenceChangedEventArgs editCaptionArgs;

        /// <summary>
        /// 調整文切除を通知するキャッシュ
        /// </summary>
        protected SentenceChangedEventArgs deletePhraseArgs;

        /// <summary>
        /// テキスト表示用の文字列フォーマットを返します。
        /// </summary>
        protected string textFormat;

        /// <summary>
        /// 編集可能フラグ
        /// </summary>
        protected bool isContentEditable = true;
        /// <summary>
        /// The getter reads under the read lock. The setter holds the write lock across both the
        /// assignment and UpdateDesignMode, so another thread cannot read the flag between the
        /// change and the design-mode update.
        /// </summary>
        public bool IsContentEditable
        {
            get
            {
                slimLock.EnterReadLock();
                try
                {
                    return this.isContentEditable;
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
                    // Assigning the current value again skips UpdateDesignMode, so repeated sets
                    // with the same value do no page work.
                    if (this.isContentEditable != value)
                    {
                        this.isContentEditable = value;
                        this.UpdateDesignMode();
                    }
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// 音声エリア表示擬状況を取得・設定します。
        /// </summary>
        public bool IsPronTextVisible
        {
            // Reads the visibility of pronManager, which is set up outside this class, under the
            // shared read lock. The setter forwards the value under the write lock.
            get
            {
                this.slimLock.EnterReadLock();
                try
                {
                    return this.pronManager.IsVisible;
                }
                finally
                {
                    this.slimLock.ExitReadLock();
                }
            }
            set
            {
                this.slimLock.EnterWriteLock();
                try
                {
                    this.pronManager.IsVisible = value;
                }
                finally
                {
                    this.slimLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// 文の背景表示を取得・設定します。
        /// </summary>
        public bool IsPhraseBoxVisible
        {
            // Works the same way as IsPronTextVisible, but against phraseBoxManager, which the
            // constructor creates first.
            get
            {
                this.slimLock.EnterReadLock();
                try
                {
                    return this.phraseBoxManager.IsVisible;
                }
                finally
                {
                    this.slimLock.ExitReadLock();
                }
            }
            set
            {
                this.slimLock.EnterWriteLock();
                try
                {
                    this.phraseBoxManager.IsVisible = value;
                }
                finally
                {
                    this.slimLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// itemization入れ子の最大数
        /// </summary>
        protected int itemizationNestMax = 5;

        /// <summary>
        /// 表示の管理と編集の管理に分けてみた。
        /// </summary>
        protected PhraseBoxViewManager phraseBoxManager;
        /// <summary>
        /// Each of these managers is created in the constructor with this browser as its argument,
        /// in the order the constructor shows.
        /// </summary>
        protected PhraseEditManager phraseEditManager;
        protected TextEditManager textEditManager;
        protected DecorationEditManager decorationEditManager;
        protected HighlightViewManager multiHighlightManager;
        protected TableEditManager tableManager;
        protected BoxEditManager boxManager;
        protected LineEditManager lineManager;
        protected ParagraphEditManager paragraphManager;
        protected ListEditManager listManager;
        protected ColumnEditManager columnManager;

        /// <summary>
        /// イメージ範囲選択状態を取得します。
        /// </summary>
        public bool IsImageInSelection
        {
            get
            {
                this.slimLock.EnterReadLock();
                try
                {
                    // The script checks every img element and then every figcaption element.
                    // Passing true to containsNode also counts partial overlap, so a selection
                    // that only clips the edge of an image still returns true. When getSelection
                    // gives null, the script returns false.
                    dynamic func = (JSObject)base.ExecuteJavascriptWithResult(
                                  @"new Function('var selection = window.getSelection();if(selection != null){var imgs = document.getElementsByTagName(""img"");for(var i=0; i<imgs.length; i++){if(selection.containsNode(imgs[i], true) == true){return true;}}var figcaptions = document.getElementsByTagName(""figcaption"");for(var i=0; i<figcaptions.length; i++){if(selection.containsNode(figcaptions[i], true) == true){return true;}}}return false;')");
                    // The using block disposes the JSObject after the call. If it is null, the
                    // existing fallback returns false.
                    using (func)
                    {
                        if (func != null)
                        {
                            return (bool)func();
                        }
                    }
                    //	大量文だとnullで返ってくるため也
                    return false;
                }
                finally
                {
                    this.slimLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// 写真範囲選択状態を取得します。
        /// </summary>
        public bool IsFigureInSelection
        {
            get
            {
                this.slimLock.EnterReadLock();
                try
                {
                    this.GetCurrentPhraseID();
                    // Like IsImageInSelection, but only figure elements are tested. Partial
                    // containment also counts here.
                    dynamic func = (JSObject)base.ExecuteJavascriptWithResult(@"new Function('return isFigureInSelection();function isFigureInSelection(){var selection = window.getSelection();if(selection != null){var figures = document.getElementsByTagName(""figure"");for(var i=0; i<figures.length; i++){if(selection.containsNode(figures[i], true) == true){return true;}}}return false;}')");
                    using (func)
                    {
                        if (func != null)
                        {
                            return (bool)func();
                        }
                    }
                    //	大量文だとnullで返ってくるため也
                    return false;
                }
                finally
                {
                    this.slimLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// 段落を跨ぐ範囲選択状態を取得します。
        /// </summary>
        public bool IsCrossParagraphInSelection
        {
            get
            {
                // Each cross-selection property passes a tag name to IsCrossElementInSelection:
                // "p" here, then "td", "figure" and "ul". None of these properties takes slimLock
                // itself.
                return this.IsCrossElementInSelection("p");
            }
        }

        /// <summary>
        /// セルを跨ぐ範囲選択状態を取得します。
        /// </summary>
        public bool IsCrossCellInSelection
        {
            get
            {
                return this.IsCrossElementInSelection("td");
            }
        }

        /// <summary>
        /// 写真を跨ぐ範囲選択状態を取得します。
        /// </summary>
        public bool IsCrossFigureInSelection
        {
            get
            {
                return this.IsCrossElementInSelection("figure");
            }
        }

        /// <summary>
        /// リストを跨ぐ範囲選択状態を取得します。
        /// </summary>
        public bool IsCrossUlInSelection
        {
            get
            {
                return this.IsCrossElementInSelection("ul");
            }
        }

        /// <summary>
        /// 傍点範囲選択状態を取得します。
        /// </summary>
        public bool IsEmphasisInSelection
        {
            get
            {
                // The array lists the five emphasis-mark kinds: dot, circle, sesame, double circle
                // and triangle. It is passed in one call, so other decorations such as ruby are
                // not part of this check.
                DecorationEnum[] searchDels = new DecorationEnum[]{
                    DecorationEnum.EmphasisDot,
                    DecorationEnum.EmphasisCircle,
                    DecorationEnum.EmphasisSesame,
                    DecorationEnum.EmphasisDoubleCircle,
                    DecorationEnum.EmphasisTriangle
                };
                return this.decorationEditManager.ExistDecorationInSelection(searchDels);
            }
        }

        /// <summary>
        /// ルビ範囲選択状態を取得します。
        /// </summary>
        public bool IsRubyInSelection
        {
            get
            {
                // rubyManager is cast to RubyEditManager. If it holds another type, the cast
                // throws InvalidCastException. IsRubyInSelection asks whether ruby lies within the
                // selection, while IsSelectionInRuby below asks whether the cursor sits inside
                // ruby.
                return ((RubyEditManager)this.rubyManager).CheckRubyInSelection();
            }
        }

        /// <summary>
        /// ルビ内でのカーソル状態を取得します。
        /// </summary>
        public bool IsSelectionInRuby
        {
            get
            {
                return ((RubyEditManager)this.rubyManager).CheckSelectionInRuby();
            }
        }

        /// <summary>
        /// 見出し位置のカーソル状態を取得します。
        /// </summary>
        public bool IsHeader
        {
            get
            {
                this.slimLock.EnterReadLock();
                try
                {
                    // Only the anchorNode itself is tested, and it must be an element whose tag
                    // matches h1 to h6. With the caret in the text of an h2, the anchor is a text
                    // node and the result is false. It is true only when the anchor is the h2
                    // element.
                    dynamic func = (JSObject)base.ExecuteJavascriptWithResult(
                                 @"new Function('var selection = window.getSelection();if(selection != null){node = selection.anchorNode;return isHeadingNode(node);}return false;function isHeadingNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){if(node.tagName.match(/^(h|H)[1-6]$/) != null){return true;}}return false;}')");
                    using (func)
                    {
                        if (func != null)
                        {
                            return (bool)func();
                        }
                    }
                    //	大量文だとnullで返ってくるため也
                    return false;
                }
                finally
                {
                    this.slimLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Looks for a heading or a section element inside the first range of the selection, under
        /// the read lock.
        /// </summary>
        public bool IsHeaderInSelection
        {
            get
            {
                this.slimLock.EnterReadLock();
                try
                {
                    // The script clones range 0 and walks only the top-level children of the
                    // cloned fragment, skipping text nodes (nodeType 3). Selecting
                    // "<h2>A</h2><p>B</p>" finds the h2 and returns true. A heading nested inside
                    // a div in the fragment is not reached. The script returns false when the
                    // anchor or focus is null.
                    dynamic func = (JSObject)base.ExecuteJavascriptWithResult(
                                       @"new Function('return isHeadInSelection();function isHeadInSelection(){var selObj = window.getSelection();if ((selObj.anchorNode != null)&&(selObj.focusNode != null)){var range  = selObj.getRangeAt(0);var selhtml= range.cloneContents();var pcnt = 0;var nxtele = selhtml.firstChild;while(nxtele != null) {if (nxtele.nodeType != 3){if (isHeadingNode(nxtele) == true ){return true;}if (isSectionNode(nxtele) == true ){return true;}}nxtele = nxtele.nextSibling;}}return false;function isHeadingNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){if(node.tagName.match(/^(h|H)[1-6]$/) != null){return true;}}return false;}function isSectionNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""section""){return true;}}return false;}}')");
                    using (func)
                    {
                        if (func != null)
                        {
                            return (bool)func();
                        }
                    }
                    //	大量文だとnullで返ってくるため也
                    return false;
                }
                finally
                {
                    this.slimLock.ExitReadLock();
                }
            }
        }
        /// <summary>
        /// Forwards to IsItemizationInSelection without taking slimLock here.
        /// </summary>
        public bool IsItemization
        {
            get
            {
                return this.IsItemizationInSelection();
            }
        }

        /// <summary>
        /// Starts empty rather than null, so it can be compared as a string before any IME input is
        /// recorded.
        /// </summary>
        protected string beforeImeInput = string.Empty;
        #endregion

        #region 構築・破棄

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public DaisyEditBrowser()
            : base()
        {
            this.isContentEditable = true;
            //	初期化順を間違うとNullPointExceptionとなるため変更しないこと
            this.phraseBoxManager = new PhraseBoxViewManager(this);
            // The managers are created one after another, each receiving this browser, before the
            // decoration and highlight wiring below uses them.
            this.phraseEditManager = new PhraseEditManager(this);
            this.textEditManager = new TextEditManager(this);
            this.tableManager = new TableEditManager(this);
            this.boxManager = new BoxEditManager(this);
            this.lineManager = new LineEditManager(this);
            this.paragraphManager = new ParagraphEditManager(this);
            this.listManager = new ListEditManager(this);
            this.columnManager = new ColumnEditManager(this);
            this.multiHighlightManager = new HighlightViewManager(this);

            // Formats an ID as "t" plus a number zero-padded to seven digits. For example, 42
            // becomes "t0000042". A number with more digits, such as 12345678, gives "t12345678"
            // without truncation.
            this.textFormat = "t{0,7:D7}";

            // Created before the loop below, which registers priorities on it, and before
            // CompleteDecorate is subscribed.
            this.decorationEditManager = new DecorationEditManager(this);

            // Every DecorationEnum value is visited. Values whose GetName is null or empty are
            // skipped. Each of the others is registered with its name, class, style and priority.
            foreach (DecorationEnum value in Enum.GetValues(typeof(DecorationEnum)))
            {
                if (!string.IsNullOrEmpty(value.GetName()))
                {
                    this.decorationEditManager.SetDecorationPriority(
                        value.GetName(),
                        value.GetClazz(),
                        value.GetStyle(),
                        value.GetPriority());
                }
            }
            // Subscribes the browser's handler so it runs when the decoration manager raises
            // CompleteDecorate.
            decorationEditManager.CompleteDecorate += DecorationEditManager_CompleteDecorate;

            // Default box colours for heading, skippable, group, phrase and paragraph boxes. The
            // paragraph colour is built from ARGB with a fully opaque alpha of 0xFF.
            this.HeadingBoxColor = System.Drawing.Color.Red;
            this.SkippableBoxColor = System.Drawing.Color.Blue;
            this.GroupBoxColor = System.Drawing.Color.Green;
            this.PhraseBoxColor = System.Drawing.Color.Orange;
            this.ParagraphBoxColor = System.Drawing.Color.FromArgb(0xFF, 0x4B, 0xAC, 0xC6);

            // singleHighlightManager and imageManager are not created in this constructor.
            // imageManager is cast to ImageEditManager for each subscription. Both highlight
            // managers show alt text on set and hide it on hide. multiHighlightManager must
            // already exist at this point, which the earlier creation ensures.
            this.singleHighlightManager.SetHighlightEvent += ((ImageEditManager)this.imageManager).ShowAltText;
            this.singleHighlightManager.HideHighlightEvent += ((ImageEditManager)this.imageManager).HideAltText;
            this.multiHighlightManager.SetHighlightEvent += ((ImageEditManager)this.imageManager).ShowAltText;
            this.multiHighlightManager.HideHighlightEvent += ((ImageEditManager)this.imageManager).HideAltText;
        }


        #endregion

        #region スクリプトアクセス

        /// <summary>
        /// Static, so one delegate value is shared by every DaisyEditBrowser instance rather than
        /// held per browser.
        /// </summary>
        private static GetMonoRubyDelegate getMonoRuby;
        #endregion
    }
}
