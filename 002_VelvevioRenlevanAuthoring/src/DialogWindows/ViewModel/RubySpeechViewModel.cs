/*
 * Backs a dialog for adjusting the pronunciation string of the phrase selected in the main
 * window's phrase list. GetSpeech loads the phrase's base text, inner HTML and stored
 * pronunciation from the sentence editor's browser control, chooses a voice type (which also
 * switches the IME mode), and asks the TTS engine for a pronunciation when none is stored. Every
 * assignment to PronText re-validates it and updates IsPronEnable and CanMove. The navigation
 * commands change the section and phrase list selections in the shared window state and then block
 * until the browser document is ready. OK writes the pronunciation back, starts a save and records
 * the phrase as the project's resume point. The last entry of the section and phrase lists is left
 * out of the displayed counts, the navigation and the ID searches.
 */
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content.Element;
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Input;
using Properties = Velvevio.Renlevan.Authoring.Properties;


namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// 読み調整ダイアログ用のビューモデルです
    /// </summary>
    public class RubySpeechViewModel : DialogViewModelBase
    {
        #region レンジの移動用コマンド群

        /// <summary>
        /// レンジを後方に移動するコマンド
        /// </summary>
        protected BaseCommand moveNextSectionCommand;

        /// <summary>
        /// レンジを前方に移動するコマンド
        /// </summary>
        protected BaseCommand movePrevSectionCommand;

        /// <summary>
        /// レンジフレーズを後方に移動するコマンド
        /// </summary>
        protected BaseCommand moveNextPhraseCommand;

        /// <summary>
        /// レンジフレーズを前方に移動するコマンド
        /// </summary>
        protected BaseCommand movePrevPhraseCommand;

        /// <summary>
        /// 現在のフレーズのinnerHTMLを取得する
        /// </summary>
        protected BaseCommand getCurrentPhraseInnerHtmlCommand;

        /// <summary>
        /// innerHTMLを指定したphraseに設定する
        /// </summary>
        protected BaseCommand setPhraseInnerHtmlCommand;

        #endregion

        /// <summary>
        /// 最新の発音データ
        /// </summary>
        private string pronText;

        /// <summary>
        /// 発音の元となるテキスト
        /// </summary>
        private string baseText;

        #region ダイアログ操作コマンド

        /// <summary>
        /// 音声再生コマンド
        /// </summary>
        private BaseCommand playVoiceCommand = null;

        /// <summary>
        /// 音声停止コマンド
        /// </summary>
        private BaseCommand stopVoiceCommand = null;

        /// <summary>
        /// 音声再取得コマンド
        /// </summary>
        private BaseCommand getVoiceCommand = null;

        /// <summary>
        /// OKコマンド
        /// </summary>
        private BaseCommand okCommand = null;

        #endregion

        /// <summary>
        /// 音声合成.Voice
        /// </summary>
        private VoiceTypes voice;


        /// <summary>
        /// Sectionのデフォルト情報
        /// </summary>
        protected string sectionInfo = Properties.Resources.MainHeaderHomeSectionCaption;


        /// <summary>
        /// Phraseのデフォルト情報
        /// </summary>
        protected string phraseInfo = Properties.Resources.MainHeaderHomePhraseCaption;

        /// <summary>
        /// 読み調整文字正規表現
        /// </summary>
        private Regex regexPron = new Regex(@"^([ｦ-ﾟ]|'[0-9]?|!|\?|\|[0-9]?|/|\.|%|\-)*(_)*$", RegexOptions.Singleline);


        /// <summary>
        /// 移動可否フラグ
        /// </summary>
        private bool canMove = true;

        /// <summary>
        /// 音声合成名称
        /// </summary>
        private string ttsName = string.Empty;

        #region コンストラクタ&プロパティ

        /// <summary>
        /// 本クラスのインスタンスを初期化します
        /// </summary>
        public RubySpeechViewModel()
            : base()
        {
            // The field is set directly, so no validation or change notification runs until
            // PronText is first assigned through its setter.
            pronText = string.Empty;
        }

        /// <summary>
        /// 最新の発音データを取得/設定します
        /// </summary>
        public string PronText
        {
            get { return pronText; }
            set
            {
                // The field is stored before validation because ChackPronText reads the field, not
                // the incoming value.
                pronText = value;
                // A pronunciation that fails the character check clears both IsPronEnable and
                // CanMove. A valid, empty or null pronunciation sets both back to true.
                if (false == ChackPronText())
                {
                    // IsPronEnable is an auto-property with no notification of its own, so its
                    // change is raised here by hand.
                    IsPronEnable = false;
                    OnPropertyChanged("IsPronEnable");
                    // The CanMove setter raises its own notification as well, so "CanMove" is
                    // announced twice per assignment.
                    CanMove = false;
                    OnPropertyChanged("CanMove");
                }
                else
                {
                    IsPronEnable = true;
                    OnPropertyChanged("IsPronEnable");
                    CanMove = true;
                    OnPropertyChanged("CanMove");
                }
                // PronText is announced last, after both flags already hold their new values.
                OnPropertyChanged("PronText");
            }
        }
        /// <summary>
        /// 移動ボタン押下可否フラグ
        /// </summary>
        public bool IsPronEnable
        {
            // Written only by the PronText setter, which also raises its change notification.
            get;
            set;
        }


        /// <summary>
        /// 発音の元となるテキストを取得/設定します
        /// </summary>
        public string BaseText
        {
            get { return baseText; }
            set
            {
                baseText = value;
                OnPropertyChanged("BaseText");
            }
        }
        /// <summary>
        /// フレーズ
        /// </summary>
        public string PhraseHtml
        {
            get; set;
        }
        /// <summary>
        /// 音声合成の種類を取得/設定します
        /// </summary>
        public VoiceTypes Voice
        {
            get { return voice; }
            set
            {
                // Unlike the other setters, this one raises no property change notification.
                voice = value;
                // The IME is switched to suit the expected input. Sapi gets full-width native
                // input, because its pronunciation is plain text copied from BaseText. The four
                // numbered voices get native katakana input.
                switch (value)
                {
                    case VoiceTypes.Sapi:
                        InputMethod.Current.ImeState = InputMethodState.On;
                        InputMethod.Current.ImeConversionMode =
                           ImeConversionModeValues.Native | ImeConversionModeValues.FullShape;
                        break;

                    case VoiceTypes.Voice1:
                    case VoiceTypes.Voice2:
                    case VoiceTypes.Voice3:
                    case VoiceTypes.Voice4:
                        InputMethod.Current.ImeState = InputMethodState.On;
                        InputMethod.Current.ImeConversionMode =
                          ImeConversionModeValues.Native | ImeConversionModeValues.Katakana;

                        break;
                    // Default and any other voice types leave the IME state as it was.
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// セクション番号/件数を取得/設定します
        /// </summary>
        public string SectionInfo
        {
            get { return sectionInfo; }
            set
            {
                sectionInfo = value;
                OnPropertyChanged("SectionInfo");
            }
        }
        
        /// <summary>
        /// フレーズ情報を取得/設定します
        /// </summary>
        public string PhraseInfo
        {
            get { return phraseInfo; }
            set
            {
                phraseInfo = value;
                OnPropertyChanged("PhraseInfo");
            }
        }


        /// <summary>
        /// 現在のフレーズのinnerHTMLを取得/設定します
        /// </summary>
        public string CurrentInnerHtml { get; set; }

        /// <summary>
        /// 変更前の発音データを取得/設定します
        /// </summary>
        public string BeforPron { get; set; }

        /// <summary>
        /// 移動可否フラグを取得/設定します
        /// </summary>
        public bool CanMove
        {
            get { return canMove; }
            set
            {
                canMove = value;
                OnPropertyChanged("CanMove");
            }
        }

        /// <summary>
        /// 音声合成名称を取得/設定します
        /// </summary>
        public string TtsName
        {
            get { return ttsName; }
            set
            {
                ttsName = value;
                OnPropertyChanged("TtsName");
            }
        }

        #endregion
        
        #region コマンド

        /// <summary>
        /// 音声の再生コマンドを取得します
        /// </summary>
        public BaseCommand PlayVoiceCommand
        {
            get
            {
                // Each command is created on first access and cached, so every binding to the
                // property shares one instance.
                if (playVoiceCommand == null)
                {
                    playVoiceCommand =
                        new BaseCommand(OnPlayVoice);
                }
                return playVoiceCommand;
            }
        }

        /// <summary>
        /// 音声の停止コマンドを取得します
        /// </summary>
        public BaseCommand StopVoiceCommand
        {
            get
            {
                if (stopVoiceCommand == null)
                {
                    stopVoiceCommand =
                        new BaseCommand(OnStopVoice);
                }
                return stopVoiceCommand;
            }
        }
        /// <summary>
        /// 音声の取得コマンドを取得します
        /// </summary>
        public BaseCommand GetVoiceCommand
        {
            get
            {
                if (getVoiceCommand == null)
                {
                    getVoiceCommand =
                        new BaseCommand(OnGetVoice);
                }
                return getVoiceCommand;
            }
        }

        /// <summary>
        /// OKボタンのコマンドを取得します
        /// </summary>
        public BaseCommand OKCommand
        {
            get
            {
                if (okCommand == null)
                {
                    okCommand =
                        new BaseCommand(OnOK);
                }
                return okCommand;
            }
        }

        /// <summary>
        /// 指定範囲を次のセクションに移動するコマンドを設定/取得する
        /// </summary>
        public BaseCommand MoveNextSectionCommand
        {
            get
            {
                // The same lazy caching, written with the null-coalescing form.
                return moveNextSectionCommand ?? (moveNextSectionCommand = new BaseCommand(OnMoveNextSection));
            }
        }
        /// <summary>
        /// 指定範囲を前のセクションに移動するコマンドを設定/取得する
        /// </summary>
        public BaseCommand MovePrevSectionCommand
        {
            get
            {
                return movePrevSectionCommand ?? (movePrevSectionCommand = new BaseCommand(OnMovePrevSection));
            }
        }
        /// <summary>
        /// 指定範囲を次のフレーズに移動するコマンドを設定/取得する
        /// </summary>
        public BaseCommand MoveNextPhraseCommand
        {
            get
            {
                return moveNextPhraseCommand ?? (moveNextPhraseCommand = new BaseCommand(OnMoveNextPhrase));
            }
        }
        /// <summary>
        /// 指定範囲を前のフレーズに移動するコマンドを設定/取得する
        /// </summary>
        public BaseCommand MovePrevPhraseCommand
        {
            get
            {
                return movePrevPhraseCommand ?? (movePrevPhraseCommand = new BaseCommand(OnMovePrevPhrase));
            }
        }

        /// <summary>
        /// 現在のフレーズのinnerHTMLを取得する
        /// </summary>
        public BaseCommand GetCurrentPhraseInnerHtmlCommand
        {
            get
            {
                return getCurrentPhraseInnerHtmlCommand ?? (getCurrentPhraseInnerHtmlCommand = new BaseCommand(OnGetCurrentPhraseInnerHtml));
            }
        }

        /// <summary>
        /// innerHTMLを指定したphraseに設定する
        /// </summary>
        public BaseCommand SetPhraseInnerHtmlCommand
        {
            get
            {
                return setPhraseInnerHtmlCommand ?? (setPhraseInnerHtmlCommand = new BaseCommand(OnSetPhraseInnerHtmlCommand));
            }
        }


        #endregion


        #region メソッド

        /// <summary>
        /// プロジェクトに保存されたフレーズIDを取得します
        /// </summary>
        /// <returns>フレーズID</returns>
        public string GetPhraseID()
        {
            string phraseId = string.Empty;
            ProjectElement project = DaisyAuthoringSingleton.Instance.GetProjectElement();
            // With no project element, an empty string is returned instead of a resume ID.
            if (project != null)
            {
                phraseId = project.ResumeID;
            }
            return phraseId;
        }

        /// <summary>
        /// 選択中のフレーズIDをプロジェクトに保存します
        /// </summary>
        public void SavePhraseID()
        {
            // Assumes a phrase is selected and that its model is a TextElement. Otherwise the cast
            // throws.
            TextElement text = (TextElement)WindowStateManager.PhraseViewModel.SelectedItem.Model;
            ProjectElement project = DaisyAuthoringSingleton.Instance.GetProjectElement();
            project.ResumeID = text.TextID;
            if (!DaisyAuthoringSingleton.Instance.SetProjectElement(project))
            {
                // A failed write surfaces as a CommandExecuteException, which also stops OnOK
                // before it sets DialogResult.
                throw new CommandExecuteException(ExecuteErrorType.DBAccess, "SetProjectElement");
            }
        }

        /// <summary>
        /// 発音データを保存します
        /// </summary>
        public void SavePron()
        {
            PhraseViewModel phrase = WindowStateManager.PhraseViewModel;
            // Pronunciation is stored only for synthesized phrases whose synthesis type is not 5,
            // 6 or 7. GetSpeech uses the inverse of this test to leave the pronunciation empty.
            if (phrase.SelectedItem.IsVoiceSynthesis
                && phrase.SelectedItem.VoiceSynthesisType != 6
                && phrase.SelectedItem.VoiceSynthesisType != 5
                && phrase.SelectedItem.VoiceSynthesisType != 7)
            {
                SentenceEditViewModel sentence = WindowStateManager.SentenceEditViewModel;
                if (phrase == null)
                {
                    return;
                }
                TextElement text = (TextElement)phrase.SelectedItem.Model;
                // The browser is written when a pronunciation is already stored for the phrase or
                // the text differs from BeforPron. An unchanged text for a phrase without a stored
                // pronunciation is therefore not added.
                if (sentence.BrowserControl.GetPronText(text.TextID).Length > 0 || BeforPron != PronText)
                {
                    // Clearing the text deletes the stored pronunciation instead of saving an
                    // empty string. Example: stored "ｱﾒ", user clears the field, the first
                    // condition holds, and DeletePronText runs.
                    if (PronText.Length == 0)
                    {
                        sentence.BrowserControl.DeletePronText(text.TextID);
                        return;
                    }
                    sentence.BrowserControl.SetPronText(text.TextID, PronText);
                }
            }
        }

        /// <summary>
        /// フレーズの音声合成の種類を取得します
        /// </summary>
        /// <param name="elemText">テキスト要素</param>
        public void GetVoice(TextElement elemText)
        {
            PhraseViewModel phrase = WindowStateManager.PhraseViewModel;
            if (phrase == null)
            {
                return;
            }
            // A phrase whose VoiceLength parses to a positive number keeps the current Voice
            // without consulting the TTS settings. Example: "1.5" returns here, while "0" or an
            // empty value continues.
            if (!string.IsNullOrEmpty(phrase.SelectedItem.VoiceLength) && 0f < float.Parse(phrase.SelectedItem.VoiceLength))
            {
                return;
            }
            TtsSettings settings = new TtsSettings();
            VoiceTypes voiceType = VoiceTypes.Default;
            // The second argument is true when TextType shares any bit with the mask 0xBFC00. On
            // success ChangeVoice fills voiceType through the ref parameter.
            if (settings.ChangeVoice(elemText.TtsType, 0 < ((int)elemText.TextType & 0xBFC00), elemText.SkipName, ref voiceType, elemText.SapiVoice))
            {
                Voice = voiceType;
                return;
            }
            // When ChangeVoice fails, Voice falls back to Default, which leaves the IME untouched.
            Voice = VoiceTypes.Default;
        }

        /// <summary>
        /// 選択中のフレーズの読みを取得します
        /// </summary>
        /// <param name="isAutoPlayBack">取得後に自動再生するかどうか</param>
        public void GetSpeech(bool isAutoPlayBack)
        {
            SentenceEditViewModel sentence = WindowStateManager.SentenceEditViewModel;
            PhraseViewModel phrase = WindowStateManager.PhraseViewModel;
            if (phrase == null)
            {
                return;
            }
            TextElement text = (TextElement)phrase.SelectedItem.Model;
            // GetVoice must run first: the later PronText assignment validates against Voice, and
            // OnGetVoice branches on it.
            GetVoice(text);
            // BaseText and PhraseHtml are filled before OnGetVoice, which copies BaseText for Sapi
            // or converts PhraseHtml for the other voices.
            BaseText = sentence.BrowserControl.GetBaseText(text.TextID);
            PhraseHtml = sentence.BrowserControl.GetInnerHtml(text.TextID);
            // Non-synthesized phrases and types 5, 6 and 7 get an empty pronunciation, which
            // always passes validation.
            if (!phrase.SelectedItem.IsVoiceSynthesis
                || phrase.SelectedItem.VoiceSynthesisType == 6
                || phrase.SelectedItem.VoiceSynthesisType == 5
                || phrase.SelectedItem.VoiceSynthesisType == 7)
            {
                PronText = string.Empty;
            }
            else
            {
                PronText = sentence.BrowserControl.GetPronText(text.TextID);
                // Stored text is shown as saved. A fresh pronunciation is generated only when
                // nothing is stored for the phrase.
                if (string.IsNullOrEmpty(PronText))
                {
                    OnGetVoice();
                }
            }
            // A phrase with a non-empty Voice value is labelled with the audio caption. Otherwise
            // VoiceSynthesisList is indexed by the synthesis type, and "－" is shown for an empty
            // entry.
            if (!string.IsNullOrEmpty(text.Voice))
            {
                TtsName = Properties.Resources.PhraseTypes_Audio;
            }
            else
            {
                string name = phrase.SelectedItem.VoiceSynthesisList[(int)phrase.SelectedItem.VoiceSynthesisType];
                if (string.IsNullOrEmpty(name))
                {
                    TtsName = "－";
                }
                else
                {
                    TtsName = name;
                }
            }
            if (isAutoPlayBack)
            {
                // Auto playback goes through the command, so OnPlayVoice's conditions still apply.
                PlayVoiceCommand.Execute();
            }
        }

        /// <summary>
        /// フレーズ情報を設定します
        /// </summary>
        public void SetPhraseInfo()
        {
            string info = Properties.Resources.MainHeaderHomePhraseCaption + "：";
            PhraseViewModel phrase = WindowStateManager.PhraseViewModel;
            // The last list item is not counted, and the selection is shown one-based. Example: 6
            // items with index 2 selected give caption + "：3/5"; no selection (-1) shows 0 as the
            // current number.
            string count = (phrase.ListViewControl.Items.Count - 1).ToString();
            string current = (phrase.ListViewControl.SelectedIndex + 1).ToString();
            info = info + current + "/" + count;
            PhraseInfo = info;
        }

        /// <summary>
        /// セクション情報を設定します
        /// </summary>
        public void SetSectionInfo()
        {
            string info = Properties.Resources.MainHeaderHomeSectionCaption + "：";
            SectionViewModel section = WindowStateManager.SectionViewModel;
            // Same format and counting as SetPhraseInfo, applied to the section list.
            string count = (section.ListViewControl.Items.Count - 1).ToString();
            string current = (section.ListViewControl.SelectedIndex + 1).ToString();
            info = info + current + "/" + count;
            SectionInfo = info;
        }

        /// <summary>
        /// フレーズIDが存在するかどうかを確認し、所属するセクションの位置を取得します
        /// </summary>
        /// <param name="phraseID">フレーズID</param>
        /// <param name="secIndex">セクションの位置</param>
        /// <returns>存在する場合はtrue</returns>
        public bool IsExistPhraseID(string phraseID, ref int secIndex)
        {
            try
            {
                // The phrase ID is resolved through the data layer first, so an unknown ID returns
                // false without scanning the list.
                TextElement text = (TextElement)DaisyAuthoringSingleton.Instance.GetTextElement(string.Empty, phraseID);
                if (text != null)
                {
                    SectionViewModel section = WindowStateManager.SectionViewModel;
                    // Sections are scanned up to but not including the last list item. The first
                    // one whose NaviID equals the text element's gives the index, and secIndex is
                    // left unchanged when none matches.
                    for (int i = 0; i < section.ListViewControl.Items.Count - 1; i++)
                    {
                        SectionViewModel.ViewModelItem item = (SectionViewModel.ViewModelItem)section.ListViewControl.Items[i];
                        if (item.Model.NaviID == text.NaviID)
                        {
                            secIndex = i;
                            return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
                // Any exception raised during the lookup or the casts is reported as "not found".
                return false;
            }
        }

        /// <summary>
        /// 指定したフレーズを選択します
        /// </summary>
        /// <param name="phraseID">フレーズID</param>
        /// <param name="secIndex">セクションの位置</param>
        public void SetCurrentPhrase(string phraseID, int secIndex)
        {
            SectionViewModel section = WindowStateManager.SectionViewModel;
            PhraseViewModel phrase = WindowStateManager.PhraseViewModel;
            // An out-of-range index does nothing. This bound admits the last list item, which the
            // phrase search below skips.
            if (secIndex < 0 || secIndex >= section.ListViewControl.Items.Count)
            {
                return;
            }
            section.ListViewControl.SelectedIndex = secIndex;
            // The phrase list is searched only after the section selection has changed. If no ID
            // matches, the phrase selection is left as the list has it.
            for (int i = 0; i < phrase.ListViewControl.Items.Count - 1; i++)
            {
                if (phraseID.Equals(phrase.GetPhraseIDInViewModelItem((PhraseViewModel.ViewModelItem)phrase.ListViewControl.Items[i])))
                {
                    phrase.ListViewControl.SelectedIndex = i;
                    return;
                }
            }
        }

        #region デリゲート

        /// <summary>
        /// PlayVoiceCommandデリゲート
        /// </summary>
        protected virtual void OnPlayVoice()
        {
            // Playback needs a non-empty pronunciation and a synthesized selected phrase. The
            // unsaved pronunciation string itself is handed to the play command, so edits can be
            // heard before OK.
            if (pronText.Length > 0 && WindowStateManager.PhraseViewModel.SelectedItem.IsVoiceSynthesis)
            {
                PlaySoundCommands.PronPlayCommand.Execute(pronText);
            }
        }
            
        /// <summary>
        /// StopVoiceCommandデリゲート
        /// </summary>
        protected virtual void OnStopVoice()
        {
            PlaySoundCommands.StopPlayCommand.Execute();
        }
        /// <summary>
        /// GetVoiceCommandデリゲート
        /// </summary>
        protected virtual void OnGetVoice()
        {
            // For every voice except Sapi, the phrase HTML is converted to speech text, and the
            // TTS engine writes the pronunciation into the builder.
            if (Voice != VoiceTypes.Sapi)
            {
                StringBuilder sLine = new StringBuilder();
                try {
                    string speechText = TtsSingleton.Instance.ConvertSpeechText(PhraseHtml);
                    // A non-zero return code, like an exception, yields an empty pronunciation
                    // rather than partial output.
                    if (TtsSingleton.Instance.TextToPron(speechText, sLine) != 0) {
                        PronText = string.Empty;
                    }
                    else {
                        PronText = sLine.ToString();
                    }
                }
                catch
                {
                    PronText = string.Empty;
                }
            }
            else //SAPI5はそのままテキストで作る
            {
                // This still goes through the PronText setter, but ChackPronText skips the pattern
                // check for Sapi, so the copied text always passes.
                PronText = BaseText;
            }
        }
        /// <summary>
        /// OKCommandデリゲート
        /// </summary>
        protected virtual void OnOK()
        {
            // The pronunciation is written into the browser document before the asynchronous save
            // command runs. The resume ID is recorded after that.
            SavePron();
            TextEditCommands.SaveAsyncCommand.Execute(string.Empty);
            SavePhraseID();
            // Reached only if none of the earlier steps threw.
            DialogResult = true;
        }



        /// <summary>
        /// 指定範囲を次のセクションに移動するコマンド
        /// </summary>
        protected virtual void OnMoveNextSection()
        {
            SectionViewModel section = WindowStateManager.SectionViewModel;
            // At or past the last countable section, the selection jumps to the last countable
            // phrase and returns without waiting. Example: 5 section items at index 3 gives 3 >=
            // 3, so the phrase index becomes the phrase count minus 2.
            if (section.ListViewControl.SelectedIndex >= section.ListViewControl.Items.Count - 2)
            {
                PhraseViewModel phrase = WindowStateManager.PhraseViewModel;
                phrase.ListViewControl.SelectedIndex = phrase.ListViewControl.Items.Count - 2;
                return;
            }
            else
            {
                section.ListViewControl.SelectedIndex++;
            }
            // Blocks until the browser reports its document ready, so later commands read it only
            // after the selection change has been applied.
            WaitDocumentReady();
        }
        /// <summary>
        /// 指定範囲を前のセクションに移動するコマンド
        /// </summary>
        protected virtual void OnMovePrevSection()
        {
            SectionViewModel section = WindowStateManager.SectionViewModel;
            PhraseViewModel phrase = WindowStateManager.PhraseViewModel;

            // From the first phrase, this moves to the previous section; at the first phrase of
            // the first section it does nothing. From any other phrase, including no selection, it
            // moves to the first phrase of the current section.
            if (phrase.ListViewControl.SelectedIndex == 0)
            {
                if (section.ListViewControl.SelectedIndex <= 0)
                {
                    return;
                }
                else
                {
                    section.ListViewControl.SelectedIndex--;
                }
            }
            else
            {
                phrase.ListViewControl.SelectedIndex = 0;
            }
            WaitDocumentReady();
        }
        /// <summary>
        /// 指定範囲を次のフレーズに移動するコマンド
        /// </summary>
        protected virtual void OnMoveNextPhrase()
        {
            PhraseViewModel phrase = WindowStateManager.PhraseViewModel;
            // From the last countable phrase, navigation continues through OnMoveNextSection,
            // which also covers the last section. Example: 8 phrase items at index 6 gives 6 >= 6,
            // so it moves to the next section.
            if (phrase.ListViewControl.SelectedIndex >= phrase.ListViewControl.Items.Count - 2)
            {
                OnMoveNextSection();
                return;
            }
            else
            {
                phrase.ListViewControl.SelectedIndex++;
            }
            WaitDocumentReady();
        }
        /// <summary>
        /// 指定範囲を前のフレーズに移動するコマンド
        /// </summary>
        protected virtual void OnMovePrevPhrase()
        {
            SectionViewModel section = WindowStateManager.SectionViewModel;
            PhraseViewModel phrase = WindowStateManager.PhraseViewModel;

            // At the first phrase, or with no selection, in the first section, nothing happens.
            if (phrase.ListViewControl.SelectedIndex <= 0)
            {
                if (section.ListViewControl.SelectedIndex <= 0)
                {
                    return;
                }
                // OnMovePrevSection changes the selection and waits for the document. The phrase
                // selection is then set to the last countable item, with no second wait
                // afterwards.
                OnMovePrevSection();
                phrase.ListViewControl.SelectedIndex = phrase.ListViewControl.Items.Count - 2;
                return;
            }
            else
            {
                phrase.ListViewControl.SelectedIndex--;
            }
            WaitDocumentReady();
        }

        /// <summary>
        /// 現在のフレーズのinnerHTMLを取得する
        /// </summary>
        protected virtual void OnGetCurrentPhraseInnerHtml()
        {
            var phrase = WindowStateManager.PhraseViewModel;
            // Together with OnSetPhraseInnerHtmlCommand, this lets a caller take a snapshot of the
            // selected phrase's HTML in CurrentInnerHtml and later write it back.
            string phraseId = phrase.GetPhraseIDInViewModelItem(phrase.SelectedItem);
            var sentence = WindowStateManager.SentenceEditViewModel;
            this.CurrentInnerHtml = sentence.BrowserControl.GetInnerHtml(phraseId);
        }

        /// <summary>
        /// innerHTMLを指定したphraseに設定する
        /// </summary>
        protected virtual void OnSetPhraseInnerHtmlCommand()
        {
            var phrase = WindowStateManager.PhraseViewModel;
            string phraseId = phrase.GetPhraseIDInViewModelItem(phrase.SelectedItem);
            // The phrase written is the one selected now, which may differ from the phrase the
            // snapshot came from if the selection changed in between.
            WindowStateManager.SentenceEditViewModel.BrowserControl.SetInnerHtml(phraseId, this.CurrentInnerHtml);
        }

        #endregion

        /// <summary>
        /// 発音記号チェック
        /// </summary>
        /// <returns></returns>
        protected virtual bool ChackPronText()
        {
            bool isOK = true;
            // A null or empty pronunciation is always valid.
            if (string.IsNullOrEmpty(pronText)) {
                isOK = true;
            }
            else if (Voice != VoiceTypes.Sapi) //Sapi音声合成時はチェックを行わない
            {
                StringReader sr = null;
                // The text is checked line by line.
                sr = new StringReader(pronText);
                string line;
                while ((line = sr.ReadLine()) != null) {
                    // A line passes when it holds only half-width katakana from ｦ to ﾟ, an
                    // apostrophe or bar each optionally followed by one digit, or the marks ! ? /
                    // . % -, optionally ending in underscores. An empty line also passes. Example:
                    // "ｱﾒ'2|ｶﾞ" passes, while "ame" fails.
                    if (!regexPron.IsMatch(line)) {
                        isOK = false;
                        // The first failing line decides the result.
                        break;
                    }
                }
            }
            return isOK;
        }


        #endregion

        /// <summary>
        /// Runs on the calling thread and has no timeout. The navigation commands call it after
        /// changing a selection, before returning.
        /// </summary>
        private void WaitDocumentReady()
        {
            var sentence = WindowStateManager.SentenceEditViewModel;
            // This processes pending dispatcher work and polls every 50 ms. It has no timeout and
            // returns only once the browser reports the document as ready.
            while (!sentence.BrowserControl.IsDocumentReady)
            {
                // Invoking an empty delegate at Background priority lets the dispatcher run the
                // work queued ahead of it between checks, so the UI keeps processing while this
                // loop holds the thread.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => { }));
                Thread.Sleep(50);
            }
        }
    }
}
