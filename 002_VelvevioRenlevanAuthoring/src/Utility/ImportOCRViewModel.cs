/*
 * Holds the state that the OCR comparison dialog binds to and shares with the OCR run: the title,
 * layout and language (each raising PropertyChanged on set), the open OCR document, the retry
 * flag, and speech playback of PlayBackText. The Play and Stop commands drive PlaySoundSingleton
 * and reset the play button caption when playback ends or is stopped. Close releases the OCR
 * document and clears the retry flag.
 */
using System;
using System.Text.RegularExpressions;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// OCR取込比較ダイアログのビューモデル。OCRの状態（認識中の文書、再試行、レイアウト、言語）と
    /// 認識結果の読み上げを持つ
    /// </summary>
    public class ImportOCRViewModel : ViewModelBase
    {
        #region 変数

        protected string dialogTitle = string.Empty;
        protected string playbackBtnCaption = string.Empty;
        protected string textLayout = string.Empty;
        /// <summary>
        /// Starts from the saved PDF viewer OCR language setting, so each new view model uses that
        /// language until it is changed.
        /// </summary>
        protected string recognitLanguage = Settings.Default.PdfViewerOcrTextLanguage;
        protected BaseCommand playCommand;
        protected BaseCommand stopCommand;

        #endregion

        #region 公開プロパティ

        /// <summary>
        /// ダイアログのタイトル
        /// </summary>
        public string DialogTitle
        {
            get { return this.dialogTitle; }
            set
            {
                this.dialogTitle = value;
                // The string passed must match the property name exactly, or bound controls are
                // not updated.
                OnPropertyChanged("DialogTitle");
            }
        }

        /// <summary>
        /// 再生ボタンの表示。再生のキャプションなら停止中
        /// </summary>
        public string PlaybackBtnCaption
        {
            get { return this.playbackBtnCaption; }
            set
            {
                this.playbackBtnCaption = value;
                OnPropertyChanged("PlaybackBtnCaption");
            }
        }

        /// <summary>
        /// 読み上げる文章
        /// </summary>
        public string PlayBackText { get; set; }

        /// <summary>
        /// 再認識中か
        /// </summary>
        public bool IsRetry { get; set; }

        /// <summary>
        /// 文章のレイアウト（PdfTextLayoutEnumの名前。OCRが判定した値が書き戻される）
        /// </summary>
        public string TextLayout
        {
            get { return this.textLayout; }
            set
            {
                this.textLayout = value;
                OnPropertyChanged("TextLayout");
            }
        }

        /// <summary>
        /// OCRの認識言語
        /// </summary>
        public string RecognitLanguage
        {
            get { return this.recognitLanguage; }
            set
            {
                this.recognitLanguage = value;
                OnPropertyChanged("RecognitLanguage");
            }
        }

        /// <summary>
        /// 認識中のOCR文書。再認識ではこの文書の文章ブロックを認識し直す
        /// </summary>
        public FREngine.FRDocument FrDocument { get; set; }

        /// <summary>
        /// 読み上げコマンド
        /// </summary>
        public BaseCommand PlayCommand
        {
            // The command is created on first read and reused after that, so bindings and code all
            // see one command object.
            get { return this.playCommand ?? (this.playCommand = new BaseCommand(new SimpleAction(this.OnPlay), null)); }
        }

        /// <summary>
        /// 読み上げ停止コマンド
        /// </summary>
        public BaseCommand StopCommand
        {
            get { return this.stopCommand ?? (this.stopCommand = new BaseCommand(new SimpleAction(this.OnStop), null)); }
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// 各行の行頭に字下げの空白を付ける。すでに空白で始まる行と空行はそのまま
        /// </summary>
        /// <param name="text">文章</param>
        /// <returns>字下げした文章</returns>
        public string AddIndentSpace(string text)
        {
            return Regex.Replace(text, @"^(?=[^\s])", "　", RegexOptions.Multiline);
        }

        /// <summary>
        /// OCRの状態を終了する。認識中の文書を閉じる
        /// </summary>
        public void Close()
        {
            // FrDocument is set to null after closing, so calling Close a second time does nothing
            // to the document.
            if (this.FrDocument != null)
            {
                this.FrDocument.Close();
                this.FrDocument = null;
            }
            this.IsRetry = false;
        }

        #endregion

        #region コマンド処理

        /// <summary>
        /// 通常の音声でPlayBackTextを読み上げる。終わると再生ボタンの表示を戻す
        /// </summary>
        protected virtual void OnPlay()
        {
            TtsSettings ttsSettings = new TtsSettings();
            string speechText = this.PlayBackText;
            VoiceTypes voiceType = ttsSettings.NormalVoiceType;
            // ChangeVoice may change voiceType through the ref argument. When there is nothing to
            // speak or the voice cannot be set, only the caption is reset and nothing plays.
            if (string.IsNullOrEmpty(speechText)
                || !ttsSettings.ChangeVoice((int)voiceType, false, string.Empty, ref voiceType, ttsSettings.NormalSapiVoice))
            {
                this.PlaybackBtnCaption = Resources.PdfViewerPlayButtonCaption;
                return;
            }

            if (voiceType == VoiceTypes.Sapi)
            {
                // Only the SAPI voice type gets this prefix; other voice types receive the text
                // unchanged.
                speechText = PlaySoundSingleton.SAPI_FORMAT + speechText;
            }
            // The completion handler is attached before Play starts, so an early end is still
            // caught. The handler detaches itself when it is called.
            PlaySoundSingleton.Instance.SoundPlayCompletedEvent += this.OnPlayCompleted;
            PlaySoundSingleton.Instance.Play(speechText, false);
        }

        /// <summary>
        /// 読み上げを止めて再生ボタンの表示を戻す
        /// </summary>
        protected virtual void OnStop()
        {
            // The handler is removed before stopping, so it is not left attached after a stop. The
            // caption is then reset here, on the calling thread.
            PlaySoundSingleton.Instance.SoundPlayCompletedEvent -= this.OnPlayCompleted;
            PlaySoundSingleton.Instance.Stop();
            this.PlaybackBtnCaption = Resources.PdfViewerPlayButtonCaption;
        }

        /// <summary>
        /// 読み上げ終了（再生スレッドから呼ばれる）
        /// </summary>
        private void OnPlayCompleted(int endTime)
        {
            PlaySoundSingleton.Instance.SoundPlayCompletedEvent -= this.OnPlayCompleted;
            // The caption raises PropertyChanged for bound UI, so the update is queued to the
            // application dispatcher instead of running on the playback thread.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.PlaybackBtnCaption = Resources.PdfViewerPlayButtonCaption;
            }));
        }

        #endregion
    }
}
