/*
 * Drives a dialog for editing the ruby markup of the selected phrase in an embedded browser
 * control, alongside the pronunciation text that the view model's voice commands speak. Data flows
 * through RubySpeechViewModel (the DataContext) and through shared view models reached via
 * WindowStateManager. Loaded pulls the phrase HTML from the sentence editor, the ruby buttons
 * change it in editBrowser, and SetPhraseHtmlToBase writes edits back before OK or any move. The
 * navigation handlers save, move, reload the HTML and speech, then call SpeechEmptySetting, which
 * sets the pronunciation buttons from the current text and the phrase's synthesis type. IsBusy
 * blocks most button handlers while a move runs, and SetPron keeps the reading captured at load so
 * the reset button can restore it. Window size, maximized state and three checkbox choices are
 * read from Settings on open and written back on closing.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Velvevio.Utility.Content.Element;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Commands;
using static Velvevio.Renlevan.Authoring.Commands.TextEditCommands;
using static Velvevio.Renlevan.Authoring.Commands.StyleCommands;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// RubySpeechDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class RubySpeechDialog: BaseDialog
    {
        #region 変数等

        /// <summary>
        /// Consumed by the Loaded handler: when true, that load takes the auto-open path and clears
        /// the flag, so only one load per setting uses it. Being static, the value is shared by
        /// every instance of the dialog.
        /// </summary>
        public static bool IsAutoOpen = false;
        #endregion

        #region 

        #region window操作
        /// <summary>
        /// Index passed to GetWindowLong and SetWindowLong to read and write the window style;
        /// WS_MINIMIZEBOX is the style bit cleared in OnSourceInitialized.
        /// </summary>
        private const int GWL_STYLE = (-16);
        private const int WS_MINIMIZEBOX = 0x00020000;

        /// <summary>
        /// These Win32 calls work on a native window handle, which WindowInteropHelper can only
        /// supply once the window source exists.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int GetWindowLong(
            IntPtr     wnd,
            int        index);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int SetWindowLong(
            IntPtr     wnd,
            int        index,
            int      newLong);

        #endregion

        #endregion

        
        #region 初期化

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RubySpeechDialog()
        {
            // InitializeComponent must come first so the named controls exist. DataContext must be
            // set before InitialSetting, which casts it to RubySpeechViewModel and reads PronText
            // from it.
            InitializeComponent();

            DataContext = new RubySpeechViewModel();

            this.InitialSetting();

            // IsBusy starts false so the button handlers accept input; only the four section and
            // phrase move handlers set it to true.
            this.IsBusy = false;
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// Pronunciation captured when the current phrase was loaded, with CR-LF pairs removed in
        /// the load and move paths; BtnChangeClear_Click writes it back to PronText.
        /// AutoRetrievePronunciation updates only BeforPron, so a reset still returns to this
        /// load-time text.
        /// </summary>
        private string SetPron
        {
            get;
            set;
        }

        /// <summary>
        /// True only while a section or phrase move is running; most button handlers begin by
        /// checking it and return without action while it is set.
        /// </summary>
        private bool IsBusy
        {
            get;
            set;
        }

        #endregion

        #region オーバーライド
        /// <summary>
        /// Runs once the native window exists, the earliest point a handle can be fetched. The
        /// style is read, only the WS_MINIMIZEBOX bit (0x00020000) is cleared with AND NOT, and
        /// every other bit is written back unchanged; for example, 0x16CF0000 becomes 0x16CD0000.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            IntPtr hWnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            // 現在のウィンドウ スタイルを取得する。
            int style = GetWindowLong(hWnd, GWL_STYLE);
            // 最小化ボタンを無効化する。
            style = style & ~WS_MINIMIZEBOX;
            // 指示されたウィンドウ スタイルを変更する。
            SetWindowLong(hWnd, GWL_STYLE, style);
        }
        #endregion

        #region イベントハンドラ

        #region

        /// <summary>
        /// Double-clicking applies ruby through the same command as the set button, but only when a
        /// non-image phrase is selected and GetRubyText finds ruby text. Afterwards the
        /// pronunciation is re-fetched only when auto reacquire is both checked and enabled, and
        /// SpeechEmptySetting enables it only for usable synthesis.
        /// </summary>
        private void editBrowser_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!this.IsImagePhrase()
                && !this.IsDummyPhrase()
                && this.editBrowser.GetRubyText() != null) // ふりがな付きのテキストがある場合に
            {
                SetRubyForRubySpeechCommand.ExecuteWithCan(this.editBrowser);

                var rubySpeechVM = (RubySpeechViewModel)this.DataContext;
                // PhraseHtml is read back from the browser after the command, so it holds the
                // markup with the ruby just applied.
                rubySpeechVM.PhraseHtml = this.editBrowser.GetCurrentPhraseInnerHtml();

                this.editBrowser.SetRubySetSelection();

                if (this.chkAutoReacquire.IsChecked == true
                    && this.chkAutoReacquire.IsEnabled)
                {
                    AutoRetrievePronunciation();
                }
            }
        }

        #endregion

        #region ボタン押下


        /// <summary>
        /// キャンセルボタンが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// テキスト次文字移動ボタンが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnNextPron_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            // Moves one character through the read-only pronunciation; the IsBusy guard keeps this
            // from running during a section or phrase move.
            TxtPron.NextCharacter();
        }

        /// <summary>
        /// テキスト前文字移動ボタンが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPrePron_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            TxtPron.PrevCharacter();
        }

        /// <summary>
        /// アクセント挿入ボタンが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAccent_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            // Inserts an accent mark at the current position. Unlike the Bidakuon, Museion and
            // sentence-end buttons, this handler ignores the return value of InsertCharacter, so
            // auto playback runs whatever it returns; the AccentBreak and PhraseBreak handlers
            // below behave the same way.
            TxtPron.InsertCharacter(PronTypeEnum.Accent);

            if (chkAutoPlayBack.IsChecked == true)
            {
                // The as-cast yields null for any other DataContext type, so playback is skipped
                // instead of throwing.
                var rubySpeechVM = this.DataContext as RubySpeechViewModel;
                if (rubySpeechVM != null)
                {
                    rubySpeechVM.PlayVoiceCommand.Execute();
                }
            }
        }

        /// <summary>
        /// アクセント切れ目挿入ボタンが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAccentSlash_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            TxtPron.InsertCharacter(PronTypeEnum.AccentBreak);

            if (chkAutoPlayBack.IsChecked == true)
            {
                var rubySpeechVM = this.DataContext as RubySpeechViewModel;
                if (rubySpeechVM != null)
                {
                    rubySpeechVM.PlayVoiceCommand.Execute();
                }
            }
        }

        /// <summary>
        /// フレーズ切れ目挿入ボタンが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPhraseBreak_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            TxtPron.InsertCharacter(PronTypeEnum.PhraseBreak);

            if (chkAutoPlayBack.IsChecked == true)
            {
                var rubySpeechVM = this.DataContext as RubySpeechViewModel;
                if (rubySpeechVM != null)
                {
                    rubySpeechVM.PlayVoiceCommand.Execute();
                }
            }
        }

        /// <summary>
        /// Differs from the accent buttons: playback also requires InsertCharacter to return true.
        /// For example, with auto playback checked but a false return, nothing plays.
        /// </summary>
        private void BtnBidakuon_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            var flag = false;
            flag = TxtPron.InsertCharacter(PronTypeEnum.Bidakuon);

            // 音声を再取得した時だけ再生
            if (chkAutoPlayBack.IsChecked == true)
            {
                if (flag)
                {
                    var rubySpeechVM = this.DataContext as RubySpeechViewModel;
                    if (rubySpeechVM != null)
                    {
                        rubySpeechVM.PlayVoiceCommand.Execute();
                    }
                }
            }
        }
        /// <summary>
        /// Same flow as BtnBidakuon_Click, with PronTypeEnum.Museion as the inserted type.
        /// </summary>
        private void BtnMuseion_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            var flag = false;
            flag = TxtPron.InsertCharacter(PronTypeEnum.Museion);

            // 音声を再取得した時だけ再生
            if (chkAutoPlayBack.IsChecked == true)
            {
                if (flag)
                {
                    var rubySpeechVM = this.DataContext as RubySpeechViewModel;
                    if (rubySpeechVM != null)
                    {
                        rubySpeechVM.PlayVoiceCommand.Execute();
                    }
                }
            }
        }


        /// <summary>
        /// 読み下し文読み方変更ボタンが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPronCorrection_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            // Switches to input mode only from read-only, so pressing the button while already
            // editing does nothing. TxtPron_LostFocus later switches back and recomputes the
            // buttons.
            if (TxtPron.IsReadOnly)
            {
                TxtPron.ChangeInputMode();
            }
        }

        /// <summary>
        /// 読み下し文（平文の為、コントロール自体編集不可）マウス押下時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtPron_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // ふりがな指定前は、編集出来ない
            var phraseVM = WindowStateManager.PhraseViewModel;
            // This is the same "no usable synthesis" test as in SpeechEmptySetting; keep
            // the two in step. Returning here leaves the box read-only.
            if (phraseVM.SelectedItem == null
                || !phraseVM.SelectedItem.IsVoiceSynthesis
                || phraseVM.SelectedItem.VoiceSynthesisType == (int)VoiceTypes.None
                || phraseVM.SelectedItem.VoiceSynthesisType == (int)VoiceTypes.Short
                || phraseVM.SelectedItem.VoiceSynthesisType == (int)VoiceTypes.Long)
            {
                return;
            }

            // Reached only when a phrase is selected and its synthesis type is not None, Short or
            // Long. A click then enters input mode just as the correction button does, but without
            // an IsBusy check.
            if (TxtPron.IsReadOnly)
            {
                TxtPron.ChangeInputMode();
            }
        }

        /// <summary>
        /// ルビダイアログ起動時走らせます
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RubySpeechDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // If the main window's DataContext is not a MainWindowVewModel, the browser zoom is
            // left unchanged.
            var mainVM = WindowStateManager.MainWindow.DataContext as MainWindowVewModel;
            if (mainVM != null)
            {
                // The main window scale becomes a whole percentage, truncated by the int cast:
                // Scale 1.25 gives 125 and 0.999 gives 99. Zoom is assigned only when this differs
                // from CurrentZoom.
                int zoomScale = (int)(mainVM.Scale * 100);
                if (zoomScale != this.editBrowser.CurrentZoom)
                {
                    this.editBrowser.Zoom = zoomScale;
                }
            }
            var phraseVM = WindowStateManager.PhraseViewModel;
            var sentenceEditVM = WindowStateManager.SentenceEditViewModel;
            var rubySpeechVM = this.DataContext as RubySpeechViewModel;

            // Removing the handler before adding it keeps exactly one subscription, even if Loaded
            // runs more than once for this instance.
            this.editBrowser.PreviewMouseDoubleClick -= this.editBrowser_PreviewMouseDoubleClick;
            this.editBrowser.PreviewMouseDoubleClick += this.editBrowser_PreviewMouseDoubleClick;

            // Auto-open path: the view model supplies a phrase ID. If the ID resolves, that phrase
            // is made current and its speech is fetched with the saved auto playback setting as
            // the argument.
            if (IsAutoOpen)
            {
                IsAutoOpen = false;

                string phraseID = string.Empty;
                int secIndex = 0;
                if (rubySpeechVM != null)
                {
                    phraseID = rubySpeechVM.GetPhraseID();
                }

                // For a null or empty ID the helper returns false at once, and secIndex keeps its
                // initial 0.
                if (IsExistPhraseID(phraseID, ref secIndex))
                {
                    rubySpeechVM.SetCurrentPhrase(phraseID, secIndex);
                    var html = sentenceEditVM.BrowserControl.GetInnerHtml(phraseID);
                    this.editBrowser.LoadInitialHtml(html);
                    rubySpeechVM.PhraseHtml = html;

                    // The position is reset and speech fetched before the snapshot is taken, so
                    // BeforPron and SetPron hold the TxtPron text as it stands after GetSpeech,
                    // with CR-LF pairs removed; for example, "ab\r\ncd" becomes "abcd".
                    TxtPron.ResetCurrentPosition();

                    rubySpeechVM.GetSpeech(Settings.Default.RubySpeechDialogAutoPlayBack);
                    rubySpeechVM.BeforPron = this.SetPron = Regex.Replace(TxtPron.GetInputText(), "\r\n", "");
                }
                else
                {
                    // Fallback when the ID is empty or not found: the list's selected phrase is
                    // shown, but no phrase is made current and no speech is fetched here.
                    var html = sentenceEditVM.BrowserControl.GetInnerHtml(phraseVM.GetPhraseIDInViewModelItem(phraseVM.SelectedItem));
                    this.editBrowser.LoadInitialHtml(html);
                    rubySpeechVM.PhraseHtml = html;
                }
            }
            else if (!this.IsDummySection() && !this.IsDummyPhrase())
            {
                var html = sentenceEditVM.BrowserControl.GetInnerHtml(phraseVM.GetPhraseIDInViewModelItem(phraseVM.SelectedItem));
                this.editBrowser.LoadInitialHtml(html);
                rubySpeechVM.PhraseHtml = html;
            }
            else
            {
                this.editBrowser.LoadInitialHtml(string.Empty);
                rubySpeechVM.PhraseHtml = string.Empty;
            }

            // Once the HTML is loaded, the ruby buttons, the section and phrase info, the
            // checkboxes and the pronunciation buttons are brought in line with it.
            // SpeechEmptySetting runs after the checkboxes are restored, so it can still disable
            // auto playback and auto reacquire.
            this.SetEnabledRubyFunction();

            this.SetSectionPhraseInfo();

            this.checkBoxOpen.IsChecked = Settings.Default.RubySpeechDialogAutoOpen;
            this.chkAutoPlayBack.IsChecked = Settings.Default.RubySpeechDialogAutoPlayBack;
            this.chkAutoReacquire.IsChecked = Settings.Default.RubySpeechDialogAutoReacquire;
            this.SpeechEmptySetting();

            // Moving is allowed only once setup is complete; each move handler clears CanMove and
            // restores it around its own work.
            rubySpeechVM.CanMove = true;
        }

        /// <summary>
        /// KeyUpイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RubySpeechDialog_KeyUp(object sender, KeyEventArgs e)
        {
            // キーが入力された時
            if (e.Key == Key.Escape)
            {
                Close();
                return;
            }

            // An arrow key moves through the pronunciation only when the ruby browser lacks focus,
            // the box is read-only and BtnNextPron is enabled. The Left branch tests these same
            // three conditions, and other keys fall through with no effect.
            if (e.Key == Key.Right)
            {
                if (!this.RubyBrowser.IsFocused &&
                    this.TxtPron.IsReadOnly && BtnNextPron.IsEnabled)
                {
                    TxtPron.NextCharacter();
                }
                else
                {
                    return;
                }
            }
            else if (e.Key == Key.Left)
            {
                if (!this.RubyBrowser.IsFocused &&
                    this.TxtPron.IsReadOnly && BtnNextPron.IsEnabled)
                {
                    TxtPron.PrevCharacter();
                }
                else
                {
                    return;
                }
            }
        }


        /// <summary>
        /// 音声制御
        /// </summary>
        private void SpeechEmptySetting()
        {
            // Sorts the pronunciation controls into one of three cases, tested in order: no usable
            // text or synthesis, VoiceTypes.Sapi, or any other voice. Callers run it after
            // anything that changes TxtPron or the selected phrase, because the first test reads
            // the current text.
            var viewModel = this.DataContext as RubySpeechViewModel;
            var phraseVM = WindowStateManager.PhraseViewModel;
            var TTS = viewModel.Voice;

            // For example, an empty reading after CR-LF removal and a phrase of type Short both
            // take this first branch. A phrase with usable synthesis but blank text lands here
            // too.
            if (Regex.Replace(TxtPron.GetInputText(), "\r\n", "").Length == 0
                || phraseVM.SelectedItem == null
                || !phraseVM.SelectedItem.IsVoiceSynthesis
                || phraseVM.SelectedItem.VoiceSynthesisType == (int)VoiceTypes.None
                || phraseVM.SelectedItem.VoiceSynthesisType == (int)VoiceTypes.Short
                || phraseVM.SelectedItem.VoiceSynthesisType == (int)VoiceTypes.Long
            )
            // 読み下し文のテキストが空白
            {
                // 各ボタンのEnable/Disableを制御
                BtnAccent.Visibility = Visibility.Visible;
                BtnAccentSlash.Visibility = Visibility.Visible;
                BtnPhraseBreak.Visibility = Visibility.Visible;
                BtnBidakuon.Visibility = Visibility.Visible;
                BtnMuseion.Visibility = Visibility.Visible;

                // The mark, navigation and playback buttons are disabled, not hidden. Disabling
                // chkAutoReacquire also stops the auto re-fetch in the double-click and ruby
                // handlers, which require IsEnabled.
                BtnAccent.IsEnabled = false;
                BtnAccentSlash.IsEnabled = false;
                BtnPhraseBreak.IsEnabled = false;
                BtnBidakuon.IsEnabled = false;
                BtnMuseion.IsEnabled = false;
                BtnNextPron.IsEnabled = false;
                BtnPrePron.IsEnabled = false;
                BtnEndPause.IsEnabled = false;
                BtnEndTermination.IsEnabled = false;
                BtnEndExclamation.IsEnabled = false;
                BtnEndQuestion.IsEnabled = false;
                BtnPlayback.IsEnabled = false;
                BtnPause.Visibility = Visibility.Collapsed;
                //EndPause一時停止
                BtnEndPause.Visibility = Visibility.Visible;
                BtnEndTermination.Visibility = Visibility.Visible;
                BtnEndExclamation.Visibility = Visibility.Visible;
                BtnEndQuestion.Visibility = Visibility.Visible;

                chkAutoPlayBack.IsEnabled = false;
                chkAutoReacquire.IsEnabled = false;

                //読み下し文
                if (phraseVM.SelectedItem == null
                || !phraseVM.SelectedItem.IsVoiceSynthesis
                || phraseVM.SelectedItem.VoiceSynthesisType == (int)VoiceTypes.None
                || phraseVM.SelectedItem.VoiceSynthesisType == (int)VoiceTypes.Short
                || phraseVM.SelectedItem.VoiceSynthesisType == (int)VoiceTypes.Long)
                {
                    this.BtnPronCorrection.IsEnabled = false;
                }
                else
                {
                    this.BtnPronCorrection.IsEnabled = true;
                }
            }
            else if (TTS == VoiceTypes.Sapi)
            {
                // With VoiceTypes.Sapi, the accent, break and sentence-end mark buttons are
                // collapsed rather than disabled. BtnPause is shown in place of BtnEndPause, and
                // navigation, playback, reacquire, reset and correction are enabled.
                BtnAccent.Visibility = Visibility.Collapsed;
                BtnAccentSlash.Visibility = Visibility.Collapsed;
                BtnPhraseBreak.Visibility = Visibility.Collapsed;
                BtnBidakuon.Visibility = Visibility.Collapsed;
                BtnMuseion.Visibility = Visibility.Collapsed;

                BtnNextPron.IsEnabled = true;
                BtnPrePron.IsEnabled = true;
                BtnEndPause.IsEnabled = true;
                BtnPlayback.IsEnabled = true;
                BtnPronReacquire.IsEnabled = true;
                BtnChangeClear.IsEnabled = true;
                BtnPronCorrection.IsEnabled = true;

                BtnEndTermination.Visibility = Visibility.Collapsed;
                BtnEndExclamation.Visibility = Visibility.Collapsed;
                BtnEndQuestion.Visibility = Visibility.Collapsed;
                BtnMuseion.Visibility = Visibility.Collapsed;
                BtnPause.Visibility = Visibility.Visible;
                //EndPause一時停止
                BtnEndPause.Visibility = Visibility.Collapsed;

                chkAutoPlayBack.IsEnabled = true;
                chkAutoReacquire.IsEnabled = true;
            }
            else
            {
                // Any other voice type with text shows and enables every mark button, keeps
                // BtnPause collapsed and shows BtnEndPause.
                BtnAccent.Visibility = Visibility.Visible;
                BtnAccentSlash.Visibility = Visibility.Visible;
                BtnPhraseBreak.Visibility = Visibility.Visible;
                BtnBidakuon.Visibility = Visibility.Visible;
                BtnMuseion.Visibility = Visibility.Visible;

                BtnAccent.IsEnabled = true;
                BtnAccentSlash.IsEnabled = true;
                BtnPhraseBreak.IsEnabled = true;
                BtnBidakuon.IsEnabled = true;
                BtnMuseion.IsEnabled = true;
                BtnNextPron.IsEnabled = true;
                BtnPrePron.IsEnabled = true;
                BtnPronCorrection.IsEnabled = true;
                BtnEndPause.IsEnabled = true;
                BtnEndTermination.IsEnabled = true;
                BtnEndExclamation.IsEnabled = true;
                BtnEndQuestion.IsEnabled = true;
                BtnPlayback.IsEnabled = true;
                BtnPronReacquire.IsEnabled = true;
                BtnChangeClear.IsEnabled = true;
                BtnPause.Visibility = Visibility.Collapsed;
                //EndPause一時停止
                BtnEndPause.Visibility = Visibility.Visible;
                BtnEndTermination.Visibility = Visibility.Visible;
                BtnEndExclamation.Visibility = Visibility.Visible;
                BtnEndQuestion.Visibility = Visibility.Visible;

                chkAutoPlayBack.IsEnabled = true;
                chkAutoReacquire.IsEnabled = true;
            }
        }

        /// <summary>
        /// 読み下し文テキストボックスがフォーカスを失ったとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtPron_LostFocus(object sender, RoutedEventArgs e)
        {
            // 編集モードだったら再取得を実行
            if (!TxtPron.IsReadOnly)
            {
                // Acts only when leaving edit mode: the box returns to read-only, the buttons are
                // recomputed for the edited text, and auto playback speaks the result.
                TxtPron.ChangeInputMode();


                this.SpeechEmptySetting();

                if (chkAutoPlayBack.IsChecked == true)
                {
                    var rubySpeechVM = this.DataContext as RubySpeechViewModel;
                    if (rubySpeechVM != null)
                    {
                        rubySpeechVM.PlayVoiceCommand.Execute();
                    }
                }

            }
        }

        /// <summary>
        /// 読み下し文テキストボックスがフォーカスを得た時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtPron_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only on entering edit mode does this ask the view model to fetch voice data for the
            // selected phrase. The Model is cast directly, so it must be a TextElement.
            if (!TxtPron.IsReadOnly)
            {
                var phraseViewModel = WindowStateManager.PhraseViewModel;

                if (phraseViewModel == null)
                {
                    return;
                }

                var text = (TextElement)phraseViewModel.SelectedItem.Model;
                var rubyPlayBackViewModel = this.DataContext as RubySpeechViewModel;
                if (rubyPlayBackViewModel != null)
                {
                    rubyPlayBackViewModel.GetVoice(text);
                }
            }
        }

        /// <summary>
        /// ダイアログ閉じる直前
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RubySpeechDialog_Closing(object sender, CancelEventArgs e)
        {
            // Saves the three checkbox choices, the window size and the maximized flag, which
            // InitialSetting and Loaded read on the next open, then stops any voice that is
            // playing.
            var viewMode = (RubySpeechViewModel)this.DataContext;
            Settings.Default.RubySpeechDialogAutoOpen = this.checkBoxOpen.IsChecked.Value;
            Settings.Default.RubySpeechDialogAutoPlayBack = this.chkAutoPlayBack.IsChecked.Value;
            Settings.Default.RubySpeechDialogAutoReacquire = this.chkAutoReacquire.IsChecked.Value;
            Settings.Default.RubySpeechDialogHeight = this.Height;
            Settings.Default.RubySpeechDialogWidth = this.Width;
            Settings.Default.RubySpeechDialogWindowMaximized = (WindowState == WindowState.Maximized);
            if (viewMode != null)
            {
                viewMode.StopVoiceCommand.Execute();
            }
        }

        /// <summary>
        /// OK押下時：変更内容が反映される
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // SetPhraseHtmlToBase runs first, so any ruby edits are already in the view model's
            // CurrentInnerHtml when OKCommand runs; the dialog then closes.
            var viewModel = this.DataContext as RubySpeechViewModel;
            this.SetPhraseHtmlToBase();
            viewModel.OKCommand.Execute();
            Close();
        }

        /// <summary>
        /// The four move handlers share one sequence: lock with IsBusy and CanMove, write back ruby
        /// edits, save, move, load the new HTML, refresh the buttons and info, then fetch speech.
        /// SpeechEmptySetting must follow GetSpeech because it tests the new TxtPron text. SetPron
        /// is captured last, so reset returns to the newly loaded reading.
        /// </summary>
        private void BtnNextSection_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            var viewModel = this.DataContext as RubySpeechViewModel;
            // An exception from any step ends the handler without a message. The finally block
            // still restores CanMove and IsBusy, so the dialog is not left locked.
            try
            {
                this.IsBusy = true;
                viewModel.CanMove = false;

                this.SetPhraseHtmlToBase();

                var rubySpeechVM = this.DataContext as RubySpeechViewModel;
                if (rubySpeechVM != null)
                {
                    // 次セクションを開く
                    rubySpeechVM.SavePron();
                    // SavePron and SaveAsyncCommand both run while the old phrase is still
                    // current; the move command runs only after them.
                    SaveAsyncCommand.Execute(string.Empty);
                    rubySpeechVM.MoveNextSectionCommand.Execute();
                    rubySpeechVM.GetCurrentPhraseInnerHtmlCommand.Execute();
                    // The browser receives the HTML through SetPhraseText. PhraseHtml is then read
                    // back from the browser rather than copied from CurrentInnerHtml, so it
                    // matches what the browser holds.
                    this.editBrowser.SetPhraseText(rubySpeechVM.CurrentInnerHtml);
                    rubySpeechVM.PhraseHtml = this.editBrowser.GetCurrentPhraseInnerHtml();
                }

                this.SetEnabledRubyFunction();

                this.SetSectionPhraseInfo();

                if (rubySpeechVM != null)
                {
                    TxtPron.ResetCurrentPosition();

                    // GetSpeech receives the live checkbox state here, whereas Loaded passes the
                    // saved setting and InitialSetting passes false.
                    rubySpeechVM.GetSpeech(this.chkAutoPlayBack.IsChecked.Value);
                    this.SpeechEmptySetting();
                    rubySpeechVM.BeforPron = this.SetPron = Regex.Replace(TxtPron.GetInputText(), "\r\n", "");
                }
            }
            catch
            {
                return;
            }
            finally
            {
                viewModel.CanMove = true;
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Mirror of BtnNextSection_Click using MovePrevSectionCommand; keep the two sequences in
        /// step.
        /// </summary>
        private void BtnPrevSection_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            var viewModel = this.DataContext as RubySpeechViewModel;
            try
            {
                this.IsBusy = true;
                viewModel.CanMove = false;

                this.SetPhraseHtmlToBase();

                var rubySpeechVM = this.DataContext as RubySpeechViewModel;
                if (rubySpeechVM != null)
                {
                    // 前セクションを開く
                    rubySpeechVM.SavePron();
                    SaveAsyncCommand.Execute(string.Empty);
                    rubySpeechVM.MovePrevSectionCommand.Execute();
                    rubySpeechVM.GetCurrentPhraseInnerHtmlCommand.Execute();
                    this.editBrowser.SetPhraseText(rubySpeechVM.CurrentInnerHtml);
                    rubySpeechVM.PhraseHtml = this.editBrowser.GetCurrentPhraseInnerHtml();
                }

                this.SetEnabledRubyFunction();

                this.SetSectionPhraseInfo();

                if (rubySpeechVM != null)
                {
                    TxtPron.ResetCurrentPosition();

                    rubySpeechVM.GetSpeech(this.chkAutoPlayBack.IsChecked.Value);
                    this.SpeechEmptySetting();
                    rubySpeechVM.BeforPron = this.SetPron = Regex.Replace(TxtPron.GetInputText(), "\r\n", "");
                }
            }
            catch
            {
                return;
            }
            finally
            {
                viewModel.CanMove = true;
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Same sequence as the section moves, stepping forward one phrase with
        /// MoveNextPhraseCommand.
        /// </summary>
        private void BtnNextPhrase_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            var viewModel = this.DataContext as RubySpeechViewModel;
            try
            {
                this.IsBusy = true;
                viewModel.CanMove = false;

                this.SetPhraseHtmlToBase();

                var rubySpeechVM = this.DataContext as RubySpeechViewModel;
                if (rubySpeechVM != null)
                {
                    // 次フレーズを開く
                    rubySpeechVM.SavePron();
                    SaveAsyncCommand.Execute(string.Empty);
                    rubySpeechVM.MoveNextPhraseCommand.Execute();
                    rubySpeechVM.GetCurrentPhraseInnerHtmlCommand.Execute();
                    this.editBrowser.SetPhraseText(rubySpeechVM.CurrentInnerHtml);
                    rubySpeechVM.PhraseHtml = this.editBrowser.GetCurrentPhraseInnerHtml();
                }
                
                this.SetEnabledRubyFunction();

                this.SetSectionPhraseInfo();

                if (rubySpeechVM != null)
                {
                    TxtPron.ResetCurrentPosition();

                    rubySpeechVM.GetSpeech(this.chkAutoPlayBack.IsChecked.Value);
                    this.SpeechEmptySetting();
                    rubySpeechVM.BeforPron = this.SetPron = Regex.Replace(TxtPron.GetInputText(), "\r\n", "");
                }
            }
            catch
            {
                return;
            }
            finally
            {
                viewModel.CanMove = true;
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Same sequence again, stepping back one phrase with MovePrevPhraseCommand.
        /// </summary>
        private void BtnPrevPhrase_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            var viewModel = this.DataContext as RubySpeechViewModel;
            try
            {
                this.IsBusy = true;
                viewModel.CanMove = false;

                this.SetPhraseHtmlToBase();

                var rubySpeechVM = this.DataContext as RubySpeechViewModel;
                if (rubySpeechVM != null)
                {
                    // 前フレーズを開く
                    rubySpeechVM.SavePron();
                    SaveAsyncCommand.Execute(string.Empty);
                    rubySpeechVM.MovePrevPhraseCommand.Execute();
                    rubySpeechVM.GetCurrentPhraseInnerHtmlCommand.Execute();
                    this.editBrowser.SetPhraseText(rubySpeechVM.CurrentInnerHtml);
                    rubySpeechVM.PhraseHtml = this.editBrowser.GetCurrentPhraseInnerHtml();
                }

                this.SetEnabledRubyFunction();

                this.SetSectionPhraseInfo();

                if (rubySpeechVM != null)
                {
                    TxtPron.ResetCurrentPosition();

                    rubySpeechVM.GetSpeech(this.chkAutoPlayBack.IsChecked.Value);
                    this.SpeechEmptySetting();
                    rubySpeechVM.BeforPron = this.SetPron = Regex.Replace(TxtPron.GetInputText(), "\r\n", "");
                }
            }
            catch
            {
                return;
            }
            finally
            {
                viewModel.CanMove = true;
                this.IsBusy = false;
            }
        }

        private void BtnNextRuby_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            // Ruby cursor moves change only the browser position; nothing is saved, refreshed or
            // re-fetched.
            this.editBrowser.MoveNextRuby();
        }

        private void BtnPrevRuby_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            this.editBrowser.MovePrevRuby();
        }

        /// <summary>
        /// SetRubySetIndex fixes the target before the command runs. The follow-up (PhraseHtml
        /// refresh, reselection and optional auto reacquire) happens only while this window is
        /// active, whereas BtnRemoveRuby_Click always does it.
        /// </summary>
        private void BtnSetRuby_Click(object sender, RoutedEventArgs e)
        {
            if(this.IsBusy) { return; }

            this.editBrowser.SetRubySetIndex();
            SetRubyForRubySpeechCommand.ExecuteWithCan(this.editBrowser);

            var viewModel = (RubySpeechViewModel)this.DataContext;
            if (this.IsActive)
            {
                viewModel.PhraseHtml = this.editBrowser.GetCurrentPhraseInnerHtml();

                this.editBrowser.SetRubySetSelection();

                if (this.chkAutoReacquire.IsChecked == true
                    && this.chkAutoReacquire.IsEnabled)
                {
                    // The pronunciation position is reset before the re-fetch, as in the other
                    // places that replace the reading.
                    this.TxtPron.ResetCurrentPosition();
                    this.AutoRetrievePronunciation();
                }
            }
        }

        private void BtnRemoveRuby_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            this.editBrowser.SetRubySetIndex();
            RemoveRubyForRubySpeechCommand.ExecuteWithCan(this.editBrowser);

            var viewModel = (RubySpeechViewModel)this.DataContext;
            viewModel.PhraseHtml = this.editBrowser.GetCurrentPhraseInnerHtml();

            this.editBrowser.SetRubySetSelection();

            if (this.chkAutoReacquire.IsChecked == true
                && this.chkAutoReacquire.IsEnabled)
            {
                this.TxtPron.ResetCurrentPosition();
                this.AutoRetrievePronunciation();
            }
        }

        private void BtnRubyType_Click(object sender, RoutedEventArgs e)
        {
            if(this.IsBusy) { return; }

            // Changes only the ruby type in the browser; PhraseHtml is not refreshed here and no
            // pronunciation is re-fetched.
            ChangeRubyTypeForRubySpeechCommand.ExecuteWithCan(this.editBrowser);
        }
        
        /// <summary>
        /// 再取得ボタンが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPronReacquire_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            // Always re-fetches, whatever the auto reacquire checkbox says. Voice is stopped
            // first, the position is reset, and the reading is retrieved and played if auto
            // playback is on. The buttons are then recomputed for the new text.
            var rubySpeechVM = (RubySpeechViewModel)this.DataContext;
            rubySpeechVM.StopVoiceCommand.Execute();

            TxtPron.ResetCurrentPosition();
            this.AutoRetrievePronunciation();

            this.SpeechEmptySetting();
        }

        /// <summary>
        /// 休止ボタンが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnEndPause_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            bool flag = false;
            // The four sentence-end buttons follow the Bidakuon pattern: playback needs auto
            // playback checked and a true result from InsertCharacter.
            flag = TxtPron.InsertCharacter(PronTypeEnum.EndPause);

            // 音声を再取得した時だけ再生
            if (chkAutoPlayBack.IsChecked == true)
            {
                if (flag)
                {
                    var rubySpeechVM = this.DataContext as RubySpeechViewModel;
                    if (rubySpeechVM != null)
                    {
                        rubySpeechVM.PlayVoiceCommand.Execute();
                    }
                }

            }
        }

        /// <summary>
        /// 文末下げボタンが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnEndTermination_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            bool flag = false;
            flag = TxtPron.InsertCharacter(PronTypeEnum.EndTermination);

            // 音声を再取得した時だけ再生
            if (chkAutoPlayBack.IsChecked == true)
            {
                if (flag)
                {
                    var rubySpeechVM = this.DataContext as RubySpeechViewModel;
                    if (rubySpeechVM != null)
                    {
                        rubySpeechVM.PlayVoiceCommand.Execute();
                    }
                }
            }
        }

        /// <summary>
        /// 文末上げボタンが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnEndExclamation_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            bool flag = false;
            flag = TxtPron.InsertCharacter(PronTypeEnum.EndExclamation);

            // 音声を再取得した時だけ再生
            if (chkAutoPlayBack.IsChecked == true)
            {
                if (flag)
                {
                    var rubySpeechVM = this.DataContext as RubySpeechViewModel;
                    if (rubySpeechVM != null)
                    {
                        rubySpeechVM.PlayVoiceCommand.Execute();
                    }
                }
            }
        }

        /// <summary>
        /// 文末フラットボタンが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnEndQuestion_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            bool flag = false;
            flag = TxtPron.InsertCharacter(PronTypeEnum.EndQuestion);

            // 音声を再取得した時だけ再生
            if (chkAutoPlayBack.IsChecked == true)
            {
                if (flag)
                {
                    var rubySpeechVM = this.DataContext as RubySpeechViewModel;
                    if (rubySpeechVM != null)
                    {
                        rubySpeechVM.PlayVoiceCommand.Execute();
                    }
                }
            }
        }

        /// <summary>
        /// リセットボタンが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnChangeClear_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsBusy) { return; }

            var rubySpeechVM = this.DataContext as RubySpeechViewModel;
            // Voice is stopped before the text changes. The restored value is SetPron, the reading
            // captured when the phrase was loaded, not one fetched later by
            // AutoRetrievePronunciation.
            rubySpeechVM.StopVoiceCommand.Execute();

            TxtPron.ResetCurrentPosition();
            rubySpeechVM.PronText = this.SetPron;

            //リセット後に再生を行う
            if (chkAutoPlayBack.IsChecked == true)
            {
                rubySpeechVM.PlayVoiceCommand.Execute();
            }
            // The buttons are recomputed because the restored text may be empty where the current
            // text was not, or the reverse.
            this.SpeechEmptySetting();
        }

        #endregion

        #region Enter抑止

        private void TxtPron_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return never reaches the box, so the reading stays on one line; other code still
            // strips CR-LF pairs whenever it reads TxtPron.
            if (e.Key == Key.Return)
            {
                // 改行抑制
                e.Handled = true;
            }
        }

        #endregion

        #endregion

        #region メソッド

        /// <summary>
        /// 初期設定
        /// </summary>
        private void InitialSetting()
        {
            // Restores the size and maximized state that the Closing handler saved.
            this.Height = Settings.Default.RubySpeechDialogHeight;
            this.Width = Settings.Default.RubySpeechDialogWidth;
            if (Settings.Default.RubySpeechDialogWindowMaximized)
            {
                this.WindowState = WindowState.Maximized;
            }
            // For any WindowsLanguage value other than 0 the layout is widened: a minimum width of
            // 1270, two columns at 140 and font size 12 on four buttons.
            if (Settings.Default.WindowsLanguage != 0)
            {
                this.MinWidth = 1270;
                this.colPlayback.Width = new GridLength(140);
                this.colPronRetry.Width = new GridLength(140);
                this.BtnPronReacquire.FontSize = 12;
                this.BtnPronCorrection.FontSize = 12;
                this.BtnBidakuon.FontSize = 12;
                this.BtnMuseion.FontSize = 12;
            }
            var viewModel = (RubySpeechViewModel)this.DataContext;

            // The constructor sets a new view model just before this runs, so this branch is taken
            // on each construction. PhraseHtml starts empty until Loaded fills it, and speech is
            // fetched without playback.
            if (viewModel != null)
            {
                viewModel.PhraseHtml = string.Empty;
                TxtPron.ResetCurrentPosition();
                viewModel.GetSpeech(false);
                // Both snapshots take PronText as it is, without the CR-LF removal that the load
                // and move paths apply.
                viewModel.BeforPron = this.SetPron = viewModel.PronText;

                // checkBoxOpen is hidden on each open, yet Loaded still sets its IsChecked and
                // Closing still saves it.
                this.checkBoxOpen.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// The five ruby navigation and editing buttons are all disabled for an image caption
        /// phrase or when no phrase is selected, and all enabled otherwise.
        /// </summary>
        private void SetEnabledRubyFunction()
        {
            if (this.IsImagePhrase() || this.IsDummyPhrase())
            {
                this.buttonNextRuby.IsEnabled = false;
                this.buttonPrevRuby.IsEnabled = false;
                this.buttonSetRuby.IsEnabled = false;
                this.buttonDeleteRuby.IsEnabled = false;
                this.buttonRubyType.IsEnabled = false;
            }
            else
            {
                this.buttonNextRuby.IsEnabled = true;
                this.buttonPrevRuby.IsEnabled = true;
                this.buttonSetRuby.IsEnabled = true;
                this.buttonDeleteRuby.IsEnabled = true;
                this.buttonRubyType.IsEnabled = true;
            }
        }

        /// <summary>
        /// Asks the sentence editor's browser whether the selected phrase's ID belongs to an image
        /// caption.
        /// </summary>
        private bool IsImagePhrase()
        {
            var phraseViewModel = WindowStateManager.PhraseViewModel;
            var sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;

            if (sentenceEditViewModel.BrowserControl.IsImageCaptionPhrase(
                phraseViewModel.GetPhraseIDInViewModelItem(phraseViewModel.SelectedItem)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A missing selection in the phrase list is treated as the dummy phrase.
        /// </summary>
        private bool IsDummyPhrase()
        {
            var phraseViewModel = WindowStateManager.PhraseViewModel;

            if (phraseViewModel.SelectedItem == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The last entry in the section list counts as the dummy section: with 5 items,
        /// SelectedIndex 4 returns true. An empty list with no selection compares -1 with -1 and
        /// also returns true.
        /// </summary>
        private bool IsDummySection()
        {
            var sectionViewModel = WindowStateManager.SectionViewModel;
            if (sectionViewModel.ListViewControl.SelectedIndex == sectionViewModel.ListViewControl.Items.Count - 1)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// A null or empty ID returns false before the view model is consulted, leaving secIndex as
        /// the caller set it. Otherwise the view model decides, and it may fill secIndex.
        /// </summary>
        private bool IsExistPhraseID(string phraseID, ref int secIndex)
        {
            bool isExist = false;

            if (string.IsNullOrEmpty(phraseID)) { return isExist; }

            var viewModel = this.DataContext as RubySpeechViewModel;
            if (viewModel != null)
            {
                isExist = viewModel.IsExistPhraseID(phraseID, ref secIndex);
            }

            return isExist;
        }
        
        /// <summary>
        /// Asks the view model to refresh section info and then phrase info; called after each load
        /// and after each move.
        /// </summary>
        private void SetSectionPhraseInfo()
        {
            var viewModel = this.DataContext as RubySpeechViewModel;
            if (viewModel != null)
            {
                viewModel.SetSectionInfo();
                viewModel.SetPhraseInfo();
            }
        }

        /// <summary>
        /// Writes the browser's phrase HTML back through SetPhraseInnerHtmlCommand, but only when
        /// the browser reports ruby edits. The flag is cleared first, so a second call before
        /// another edit does nothing. OK and each move handler call this before leaving the phrase.
        /// </summary>
        private void SetPhraseHtmlToBase()
        {
            if (this.editBrowser.IsEditRuby)
            {
                this.editBrowser.IsEditRuby = false;
                var viewModel = this.DataContext as RubySpeechViewModel;
                viewModel.CurrentInnerHtml = this.editBrowser.GetCurrentPhraseInnerHtml();
                viewModel.SetPhraseInnerHtmlCommand.Execute();
            }
        }

        /// <summary>
        /// Fetches a fresh reading through GetVoiceCommand, then snapshots it into BeforPron with
        /// CR-LF pairs removed. SetPron is left alone, so the reset button still restores the
        /// load-time reading. Playback follows only when auto playback is checked, and callers
        /// decide whether auto reacquire applies.
        /// </summary>
        private void AutoRetrievePronunciation()
        {
            RubySpeechViewModel viewModel = (RubySpeechViewModel)this.DataContext;

            viewModel.GetVoiceCommand.Execute();

            viewModel.BeforPron = Regex.Replace(TxtPron.GetInputText(), "\r\n", "");
            if (chkAutoPlayBack.IsChecked == true)
            {
                viewModel.PlayVoiceCommand.Execute();
            }
        }
        #endregion
    }
}
