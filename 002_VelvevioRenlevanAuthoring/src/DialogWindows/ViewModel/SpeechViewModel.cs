/*
 * Backs the dialog for checking and editing the pronunciation text of a phrase. Assigning Voice
 * switches the IME to katakana input for the six listed engine voices, and off and to alphanumeric
 * for Sapi; the explanatory message properties also branch on Voice. The get-voice command fills
 * PronText either from PhraseHtml through TtsSingleton's conversion or, for Sapi, by copying
 * BaseText. Every PronText assignment reruns the format check and refreshes IsPronEnable. Because
 * that check reads Voice, Voice has to be set before PronText for IsPronEnable to reflect the
 * right rules; the play command hands the current text to the shared pronunciation play command.
 */
#nullable enable
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Utility;
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// 読み上げ／音声調整のダイアログビューモデルクラス
    /// </summary>
    public class SpeechViewModel : DialogViewModelBase
    {
        #region メンバ変数
        /// <summary> 確認用読み上げテキスト </summary>
        protected string pronText;
        /// <summary> 基準になるテキスト </summary>
        protected string baseText;
        /// <summary> 確認用読み上げ再生コマンド </summary>
        protected BaseCommand playVoiceCommand;
        /// <summary> 確認用読み上げ取得コマンド </summary>
        protected BaseCommand getVoiceCommand;
        /// <summary> ユーザ辞書表示コマンド </summary>
        protected BaseCommand userDicCommand;
        /// <summary> OKコマンド </summary>
        protected BaseCommand okCommand;
        /// <summary> 読み上げ種別 </summary>
        protected VoiceTypes voice;
        #endregion
        #region コンストラクタ
        #endregion
        #region プロパティ
        /// <summary>
        /// PRON（確認用読み上げ）テキスト
        /// </summary>
        public string PronText
        {
            get { return pronText; }
            set
            {
                // The field is stored before the check runs because ChackPronText reads pronText,
                // not the incoming value.
                pronText = value;
                // 読み上げ書式のチェック
                if (!ChackPronText())
                {
                    // IsPronEnable is an auto-property without its own notification, so both
                    // branches raise the change for it explicitly; empty or badly formatted text
                    // ends up with false.
                    IsPronEnable = false;
                    OnPropertyChanged("IsPronEnable");
                }
                else
                {
                    IsPronEnable = true;
                    OnPropertyChanged("IsPronEnable");
                }

                OnPropertyChanged("PronText");
            }
        }

        /// <summary>読み上げ有効フラグ</summary>
        public bool IsPronEnable { get; set; }

        /// <summary>
        /// 基準になるテキスト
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
        /// 元テキスト
        /// </summary>
        public string PhraseHtml { get; set; }

        /// <summary>
        /// 読み上げ種別
        /// </summary>
        public VoiceTypes Voice
        {
            get { return voice; }
            set
            {
                voice = value;
                // Changing Voice neither re-runs ChackPronText nor raises any notification.
                // IsPronEnable keeps the result computed under the previous voice until PronText
                // is assigned again, and the message properties change only when the view reads
                // them again.
                switch (Voice)
                {
                    case VoiceTypes.Voice1:
                    case VoiceTypes.Voice2:
                    case VoiceTypes.Short:
                    case VoiceTypes.Long:
                    case VoiceTypes.Voice3:
                    case VoiceTypes.Voice4:
                        // The engine voices are typed as katakana, which is what ChackPronText
                        // accepts for them, so the IME is switched on in native katakana mode.
                        InputMethod.Current.ImeState = System.Windows.Input.InputMethodState.On;
                        InputMethod.Current.ImeConversionMode = (System.Windows.Input.ImeConversionModeValues.Native | System.Windows.Input.ImeConversionModeValues.Katakana);
                        break;
                    case VoiceTypes.Sapi:
                        // Sapi text is only checked for being non-empty, so the IME is turned off
                        // and set to alphanumeric.
                        InputMethod.Current.ImeState = System.Windows.Input.InputMethodState.Off;
                        InputMethod.Current.ImeConversionMode = System.Windows.Input.ImeConversionModeValues.Alphanumeric;
                        break;
                }
            }
        }

        /// <summary>確認用読み上げ再生コマンド</summary>
        public BaseCommand PlayVoiceCommand
        {
            get
            {
                playVoiceCommand = (playVoiceCommand == null) ? new BaseCommand((SimpleAction)this.OnPlayVoice, (Predicate<object>)null) : playVoiceCommand;
                return playVoiceCommand;
            }
        }
        /// <summary>確認用読み上げ取得コマンド</summary>
        public BaseCommand GetVoiceCommand
        {
            get
            {
                getVoiceCommand = (getVoiceCommand == null) ? new BaseCommand((SimpleAction)this.OnGetVoice, (Predicate<object>)null) : getVoiceCommand;
                return getVoiceCommand;
            }
        }
        /// <summary>ユーザ辞書表示コマンド</summary>
        public BaseCommand UserDicCommand
        {
            get
            {
                userDicCommand = (userDicCommand == null) ? new BaseCommand((SimpleAction)this.OnUserDic, (Predicate<object>)null) : userDicCommand;
                return userDicCommand;
            }
        }
        /// <summary>OKコマンド</summary>
        public BaseCommand OKCommand
        {
            get
            {
                okCommand = (okCommand == null) ? new BaseCommand((SimpleAction)this.OnOK, (Predicate<object>)null) : okCommand;
                return okCommand;
            }
        }

        #region バインディングのためのプロパティ

        /// <summary>
        /// 説明メッセージ
        /// </summary>
        public string SpeechDialogHeaderMessage2
        {
            get
            {
                // Any voice other than Sapi gets the engine-specific text. The same Sapi test
                // decides all five message properties, and the last three are empty strings for
                // Sapi.
                if (Voice != VoiceTypes.Sapi)
                    return Properties.Resources.SpeechDialogHeaderMessageSommelier;
                else
                    return Properties.Resources.SpeechDialogHeaderMessageSapi;
            }
        }

        /// <summary>
        /// 説明メッセージ１
        /// </summary>
        public string SpeechDialogPron1
        {
            get
            {
                if (Voice != VoiceTypes.Sapi)
                    return Properties.Resources.SpeechDialogSymbolSommelier1;
                else
                    return Properties.Resources.SpeechDialogSymbolSapi1;
            }
        }

        /// <summary>
        /// 説明メッセージ２
        /// </summary>
        public string SpeechDialogPron2
        {
            get
            {
                if (Voice != VoiceTypes.Sapi)
                    return Properties.Resources.SpeechDialogSymbolSommelier2;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// 説明メッセージ３
        /// </summary>
        public string SpeechDialogPron3
        {
            get
            {
                if (Voice != VoiceTypes.Sapi)
                    return Properties.Resources.SpeechDialogSymbolSommelier3;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// 説明メッセージ４
        /// </summary>
        public string SpeechDialogPron4
        {
            get
            {
                if (Voice != VoiceTypes.Sapi)
                    return Properties.Resources.SpeechDialogSymbolSommelier4;
                else
                    return string.Empty;
            }
        }

        #endregion

        #endregion

        #region メソッド

        /// <summary>
        /// 確認用読み上げ開始
        /// </summary>
        protected virtual void OnPlayVoice()
        {
            // Plays the pronText field as it currently stands, whether or not it passed the format
            // check.
            PlaySoundCommands.PronPlayCommand.Execute(this.pronText);
        }
        /// <summary>
        /// 読み上げテキスト生成
        /// </summary>
        protected virtual void OnGetVoice()
        {
            if (Voice != VoiceTypes.Sapi)
            {
                // For engine voices, the phrase markup first goes through ConvertSpeechText, and
                // then TextToPron writes the pronunciation into sb. PronText is replaced only when
                // TextToPron returns 0; on any other return, the previous text and its
                // IsPronEnable state stay as they were.
                StringBuilder sb = new StringBuilder();

                // 音声変換のためのテキストチェックを行う
                string text = TtsSingleton.Instance.ConvertSpeechText(this.PhraseHtml);

                // 読み上げテキストに変換
                if (TtsSingleton.Instance.TextToPron(text, sb) == 0)
                {
                    this.PronText = sb.ToString();
                }
            }
            else
            {
                // Sapi reads ordinary text, so the base text is copied unchanged. Assigning
                // through the property still runs the check, which for Sapi only rejects empty
                // text.
                this.PronText = this.BaseText;
            }
        }
        /// <summary>
        /// ユーザ辞書表示
        /// </summary>
        protected virtual void OnUserDic()
        {
            PhraseCommands.UserDictionaryCommand.Execute();
        }
        /// <summary>
        /// OK
        /// </summary>
        protected virtual void OnOK()
        {
            // Closes with a true result without consulting IsPronEnable or re-running the check.
            this.DialogResult = true;
        }
        /// <summary>
        /// 読み上げ書式チェック
        /// </summary>
        protected virtual bool ChackPronText()
        {
            // Null or empty text fails under every voice, and for Sapi any other text passes. For
            // the other voices, each line read by StringReader must match regexPron, and the first
            // failing line ends the loop. For example, "ｺﾝﾆﾁﾜ" passes, "ｱ_ｲ" fails because
            // underscores may only close a line, and any ASCII letter fails.
            bool bCheckResult = true;

            //// 空の場合はチェックNG
            if (string.IsNullOrEmpty(this.pronText))
            {
                bCheckResult = false;
            }
            else
            {
                //// 音聖SAPIの読み上げは、入力チェックを行いません。
                if (this.Voice != VoiceTypes.Sapi)
                {
                    /// 音聖soraの場合　入力チェック用正規表現

                    StringReader reader = null;
                    reader = new StringReader(this.pronText);
                    string line;
                    // An empty line inside the text matches the pattern, since both groups may
                    // repeat zero times.
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (!regexPron.IsMatch(line))
                        {
                            bCheckResult = false;
                            break;
                        }
                    }
                }
            }
            return bCheckResult;
        }
        #endregion

        #region 変数名の説明

        /// <summary>
        /// 確認用読み上げの正規表現変数です。
        /// </summary>
        protected Regex regexPron = new Regex(@"^([ｦ-ﾟ]|'|!|\?|\||/|\.|%|\-)*(_)*$", RegexOptions.Singleline);

        #endregion
    }
}
