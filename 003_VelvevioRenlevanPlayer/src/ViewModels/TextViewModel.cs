/*
 * Drives the text window's DaisyViewBrowser so that it shows and highlights the text element being
 * played, and turns cursor moves in the text into jump commands. When playback moves, OnHighlight
 * compares the element's document URL with CurrentURI. Within the same document it highlights,
 * selects and scrolls at once; otherwise it starts navigation, and WebBrowser_DocumentReady
 * repeats the highlight when the new document finishes loading. CursorChanged maps the element
 * under the cursor either to a link target or to its own file and ID, and hands that to
 * PlayerCommands. BrowserControl must be assigned before OnHighlight or OnInit runs, since both
 * use the browser.
 */
namespace Velvevio.Renlevan.Player.ViewModels {
    #region 使用規約
    using System;
    using System.Windows;

    using Velvevio.Utility.Content;
    using Velvevio.Utility.Content.Element;

    using Velvevio.Controls.Browser;

    using Velvevio.Renlevan.Player.Commands;
    using Velvevio.Renlevan.Player.Models;
    using Velvevio.Renlevan.Player.Commons;
    using Velvevio.Renlevan.Player.Properties;
    using System.Windows.Input;
    using Awesomium.Core;

    #endregion

    /// <summary>
    /// テキスト表示ウィンドウのデータを持つ ViewModel クラスです。
    /// </summary>
    public class TextViewModel : SubWindowViewModelBase {

        /// <summary>
        /// WebBrowserコントロールを保持する貯蔵庫です。
        /// </summary>
        protected DaisyViewBrowser webBrowser;

        /// <summary>
        /// 現在WebBrowserが表示している文書のURI
        /// </summary>
        protected string currentURI;

        /// <summary>
        /// ロックオブジェクトです。
        /// currentURI参照ロック
        /// </summary>
        protected object lockURIOperate = new object();

        /// <summary>
        /// ViewModel を初期化します。
        /// </summary>
        public TextViewModel() {
            // Registers this instance with WindowStateManager on construction.
            WindowStateManager.TextViewModel = this;
        }

        /// <summary>
        /// ウィンドウのタイトルを取得します。
        /// </summary>
        public override string WindowTitle {
            get {
                return Properties.Resources.SubWindowTextTitle;
            }
        }

        /// <summary>
        /// WebBrowserアクセス用のプロパティです。
        /// </summary>
        public DaisyViewBrowser BrowserControl {
            get {
                return this.webBrowser;
            }
            set {
                this.webBrowser = value;
                if (this.webBrowser != null) {
                    // Removing each handler before adding it keeps a single subscription when the
                    // same browser is assigned more than once.
                    this.webBrowser.DocumentCompletedEvent -= this.WebBrowser_DocumentReady;
                    this.webBrowser.DocumentCompletedEvent += this.WebBrowser_DocumentReady;
                    this.webBrowser.CursorChanged -= this.WebBrowser_CursorChanged;
                    this.webBrowser.CursorChanged += this.WebBrowser_CursorChanged;
                    this.webBrowser.PreviewKeyDown -= this.WebBrowser_PreviewKeyDown;
                    this.webBrowser.PreviewKeyDown += this.WebBrowser_PreviewKeyDown;

                    //保存データから読み込み
                    this.webBrowser.FontFamily = Settings.Default.DefaultFontFamily;
                    // A missing or empty saved size falls back to Default. Otherwise the text must
                    // name a FontSizeEnum member, or Enum.Parse throws.
                    if (Settings.Default.UserFontSize == null || Settings.Default.UserFontSize.Length < 1) {
                        this.webBrowser.FontSize = FontSizeEnum.Default;
                    } else {
                        this.webBrowser.FontSize = (FontSizeEnum)Enum.Parse(typeof(FontSizeEnum), Settings.Default.UserFontSize);
                    }
                    if (Settings.Default.UserRubyVisible) {
                        this.webBrowser.IsRubyTextVisible = false;
                    } else {
                        this.webBrowser.IsRubyTextVisible = true;
                    }
                    if (Settings.Default.UserImageVisible) {
                        this.webBrowser.IsImageVisible = false;
                    } else {
                        this.webBrowser.IsImageVisible = true;
                    }
                }
            }
        }

        /// <summary>
        /// 現在WebBrowserが表示している文書のURI
        /// </summary>
        protected virtual string CurrentURI {
            get {
                // The field is read and written under lockURIOperate.
                lock (this.lockURIOperate) {
                    return this.currentURI;
                }
            }
            set {
                // Assigning an equal string returns without taking the lock.
                if (this.currentURI == value) {
                    return;
                }
                lock (this.lockURIOperate) {
                    this.currentURI = value;
                }
            }
        }

        /// <summary>
        /// 再生中の文が切り替わった時に呼ばれます。
        /// </summary>
        public virtual void OnHighlight() {
            // With no current element, the browser is cleared through OnASyncNavigate(null).
            if (PlayerCommands.CurrentElement == null) {
                this.OnASyncNavigate(null);
                return;
            }

            //以前の文書と同じ場合、処理終了
            if (PlayerCommands.CurrentElement.Url.Equals(this.CurrentURI)) {
                //文書遷移無しでキャレット移動
                this.webBrowser.SetSingleHighlight(PlayerCommands.CurrentElement.TextID);
                // Highlight, selection at offset 0 and scrolling all use the element's TextID;
                // WebBrowser_DocumentReady runs the same sequence after a load.
                this.webBrowser.SetSelection(PlayerCommands.CurrentElement.TextID, 0);
                this.webBrowser.Scroll(PlayerCommands.CurrentElement.TextID);
                return;
            }

            //文書が異なる場合は、遷移後にもう一度呼ばれるので終了
            this.OnASyncNavigate(PlayerCommands.CurrentElement.Url);
        }

        /// <summary>
        /// 再生停止時処理を行います。
        /// </summary>
        public void OnInit() {
            // Clears the remembered URI first, so the next OnHighlight for any document navigates
            // again instead of taking the in-document path.
            this.CurrentURI = null;
            this.BrowserControl.Source = null;
        }
        /// <summary>
        /// 指定した文書を非同期に表示します。
        /// </summary>
        /// <param name="uri">表示したい文書の絶対パス</param>
        protected virtual void OnASyncNavigate(string uri) {
            // CurrentURI is updated before navigation starts, so an OnHighlight for the same URL
            // that arrives during the load takes the in-document path.
            this.CurrentURI = uri;
            if (string.IsNullOrEmpty(uri)) {
                this.webBrowser.Source = null;
                return;
            }
            // new Uri throws UriFormatException for text that is neither an absolute URI nor an
            // absolute file path such as C:\book\a.html.
            this.webBrowser.Source = new Uri(uri);
        }

        protected virtual string GetXMLPath(string id) {
            return string.Empty;
        }


        /// <summary>
        /// キーダウンした時に呼ばれるイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">イベント発生元の引数</param>
        protected void WebBrowser_PreviewKeyDown(object sender, KeyEventArgs e) {
        }

        /// <summary>
        /// カーソルが指すテキストが変わった時に呼ばれるイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">イベント発生元の引数</param>
        protected virtual void WebBrowser_CursorChanged(object sender, CursorChangedEventArgs e) {
            // Nothing happens when the cursor is not on an element with an ID.
            string id = this.webBrowser.CurrentID;
            if (string.IsNullOrEmpty(id)) {
                return;
            }
            //リンク属性確認
            string link = this.webBrowser.GetAttribute(id, DaisyPlayerSingleton.Instance.LINK_ATTRIBUTE);
            //リンク該当なし
            if (string.IsNullOrEmpty(link)) {
                string[] value = new string[2];
                value[0] = System.IO.Path.GetFileName(this.webBrowser.Source.LocalPath);
                value[1] = id;
                PlayerCommands.JumpTextCommand.Execute(value);
            } else {
                //リンク該当あり
                string[] values = link.Split(new char[] { '#' });
                PlayerCommands.JumpPhraseCommand.Execute(values);
            }
        }

        /// <summary>
        /// WebViewの準備完了時イベント
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト</param>
        /// <param name="e">イベント発生元の引数</param>
        private void WebBrowser_DocumentReady(object sender, UrlEventArgs e) {
            //ドキュメントロード中の場合は処理を受け付けない
            if (!this.webBrowser.IsDocumentCompleated) {
                return;
            }

            //Player上の文要素とタイミング不正が起こるかもしれないので、その対策
            if (PlayerCommands.CurrentElement != null && new Uri(PlayerCommands.CurrentElement.Url).Equals(e.Url)) {
                //文書遷移完了でキャレット移動
                this.webBrowser.SetSingleHighlight(PlayerCommands.CurrentElement.TextID);
                // Uri objects built from the element URL and from e.Url are compared, so the
                // highlight is applied only when the loaded document is still the current
                // element's document. With no current element nothing is done.
                this.webBrowser.SetSelection(PlayerCommands.CurrentElement.TextID, 0);
                this.webBrowser.Scroll(PlayerCommands.CurrentElement.TextID);
            }
        }
    }

}
