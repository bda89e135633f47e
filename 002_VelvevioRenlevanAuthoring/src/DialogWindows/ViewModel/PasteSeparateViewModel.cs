/*
 * Lets the user pick which characters split pasted text and turns those choices into the
 * SeparateStrings list. It holds one flag per separator plus a free-text entry. The field
 * initializers load the unsuffixed settings; the constructor's InitialSettings then replaces them
 * with the _En or _Ar set when InputLanguage is 1 or 2, and SetSeparateStrings builds the first
 * list. OK is enabled only while at least one separator is chosen. OnOK rebuilds the list from the
 * current flags, writes the flags back to the settings of the current language and closes the
 * dialog with true.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using System;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// 区切り文字貼り付けダイアログ用ビューモデルクラスです。
    /// </summary>
    public class PasteSeparateViewModel : DialogViewModelBase, ICloneable
    {
        /// <summary>
        /// These initializers read the unsuffixed setting names. For InputLanguage 1 or 2 the
        /// constructor overwrites these values before any binding reads them.
        /// </summary>
        protected bool isAfterWord = Settings.Default.PasteSeparateCharIsAfterWord;

        protected bool isFullStop = Settings.Default.PasteSeparateCharIsFullStop;

        protected bool isComma = Settings.Default.PasteSeparateCharIsComma;

        protected bool isPeriod = Settings.Default.PasteSeparateCharIsPeriod;

        protected bool isSpace = Settings.Default.PasteSeparateCharIsSpace;

        protected bool isFullSpace = Settings.Default.PasteSeparateCharIsFullSpace;

        protected bool isTab = Settings.Default.PasteSeparateCharIsTab;

        /// <summary>
        /// Loaded from a setting without a language suffix and never written back by OnOK. The
        /// separator list depends on IsTab alone, not on this flag.
        /// </summary>
        protected bool isTabEnabled = Settings.Default.SeparateCharIsTabEnabled;

        protected bool isCarriageReturn = Settings.Default.PasteSeparateCharIsCarriageReturn;

        protected bool isFreeWord = Settings.Default.PasteSeparateCharIsFreeWord;

        protected string freeWord = Settings.Default.PasteSeparateFreeChar;

        /// <summary>
        /// SetSeparateStrings clears and refills this same instance rather than creating a new one,
        /// so anyone holding the reference sees the rebuilt contents.
        /// </summary>
        protected List<string> separateStrings = new List<string>();

        protected BaseCommand okCommand;

        /// <summary>
        /// Inicialize object
        /// </summary>
        public PasteSeparateViewModel()
        {
            // 貼り付け区切り文字設定初期値読み込み
            this.InitialSettings();

            // 区切り文字設定
            this.SetSeparateStrings();
        }

        /// <summary>
        /// OKコマンドを取得します。
        /// </summary>
        public BaseCommand OKCommand
        {
            get
            {
                if (this.okCommand == null)
                {
                    // Created on first read and reused afterwards; CanOK is re-evaluated from the
                    // current flags each time it is asked.
                    this.okCommand = new BaseCommand(this.OnOK, this.CanOK);
                }
                return this.okCommand;
            }
        }

        /// <summary>
        /// 「日本語では、」のチェック状態を設定または取得します。
        /// </summary>
        public bool IsAfterWord
        {
            get { return this.isAfterWord; }
            set
            {
                this.isAfterWord = value;
                this.OnPropertyChanged("IsAfterWord");
            }
        }

        /// <summary>
        /// 「日本語。」のチェック状態を設定または取得します。
        /// </summary>
        public bool IsFullStop
        {
            get { return this.isFullStop; }
            set
            {
                this.isFullStop = value;
                this.OnPropertyChanged("IsFullStop");
            }
        }

        /// <summary>
        /// 「，」のチェック状態を設定または取得します。
        /// </summary>
        public bool IsComma
        {
            get { return this.isComma; }
            set
            {
                this.isComma = value;
                this.OnPropertyChanged("IsComma");
            }
        }

        /// <summary>
        /// 「．」のチェック状態を設定または取得します。
        /// </summary>
        public bool IsPeriod
        {
            get { return this.isPeriod; }
            set
            {
                this.isPeriod = value;
                this.OnPropertyChanged("IsPeriod");
            }
        }

        /// <summary>
        /// 「半角スペース」のチェック状態を設定または取得します。
        /// </summary>
        public bool IsSpace
        {
            get { return this.isSpace; }
            set
            {
                this.isSpace = value;
                this.OnPropertyChanged("IsSpace");
            }
        }

        /// <summary>
        /// 「全角スペース」のチェック状態を設定または取得します。
        /// </summary>
        public bool IsFullSpace
        {
            get { return this.isFullSpace; }
            set
            {
                this.isFullSpace = value;
                this.OnPropertyChanged("IsFullSpace");
            }
        }

        /// <summary>
        /// 「TAB」のチェック状態を設定または取得します。
        /// </summary>
        public bool IsTab
        {
            get { return this.isTab; }
            set
            {
                this.isTab = value;
                this.OnPropertyChanged("IsTab");
            }
        }

        /// <summary>
        /// 「TAB」の使用可否を設定または取得します。
        /// </summary>
        public bool IsTabEnabled
        {
            get { return this.isTabEnabled; }
            set
            {
                this.isTabEnabled = value;
                this.OnPropertyChanged("IsTabEnabled");
            }
        }

        /// <summary>
        /// 「改行」のチェック状態を設定または取得します。
        /// </summary>
        public bool IsCarriageReturn
        {
            get { return this.isCarriageReturn; }
            set
            {
                this.isCarriageReturn = value;
                this.OnPropertyChanged("IsCarriageReturn");
            }
        }

        /// <summary>
        /// 「フリーワード」のチェック状態を設定または取得します。
        /// </summary>
        public bool IsFreeWord
        {
            get { return this.isFreeWord; }
            set
            {
                this.isFreeWord = value;
                this.OnPropertyChanged("IsFreeWord");
            }
        }

        /// <summary>
        /// 「フリーワード」入力文字列を設定または取得します。
        /// </summary>
        public string FreeWord
        {
            get { return this.freeWord; }
            set
            {
                this.freeWord = value;
                this.OnPropertyChanged("FreeWord");
            }
        }

        /// <summary>
        /// 区切り文字の候補を設定または取得します。
        /// </summary>
        public List<string> SeparateStrings
        {
            get { return this.separateStrings; }
            // Replacing the list raises no change notification. Later rebuilds clear and fill
            // whichever list was assigned here.
            set { this.separateStrings = value; }
        }

        /// <summary>
        /// 配置を複製します(浅いコピー)
        /// </summary>
        /// <returns>配置の複製</returns>
        public object Clone()
        {
            // MemberwiseClone copies field values, so the clone shares the same separateStrings
            // list and okCommand. Rebuilding separators on either object changes the list both
            // see, and the shared command still calls the original's OnOK and CanOK.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// OKコマンドを実行できるかどうかを示す値を返します。
        /// </summary>
        /// <param name="parameter">メッセージパラメータ</param>
        /// <returns>OKコマンドを実行できるときはtrue、それ以外の場合はfalse。</returns>
        protected virtual bool CanOK(object parameter)
        {
            // Example: with only IsFreeWord checked and an empty FreeWord this returns false;
            // checking IsTab as well makes it true.
            return this.IsSelectedSeparater();
        }

        /// <summary>
        /// OKコマンドが実行されたときの処理を行います。
        /// </summary>
        protected virtual void OnOK()
        {
            // 区切り文字設定
            this.SetSeparateStrings();

            // 貼り付け区切り文字設定を保存
            switch (Settings.Default.InputLanguage)
            {
                // The list was rebuilt just above from the current flags, so SeparateStrings
                // matches what is saved here. InputLanguage 0 writes every flag to the unsuffixed
                // settings that the field initializers read.
                case 0:
                    Settings.Default.PasteSeparateCharIsAfterWord = this.IsAfterWord;
                    Settings.Default.PasteSeparateCharIsFullStop = this.IsFullStop;
                    Settings.Default.PasteSeparateCharIsComma = this.IsComma;
                    Settings.Default.PasteSeparateCharIsPeriod = this.IsPeriod;
                    Settings.Default.PasteSeparateCharIsSpace = this.IsSpace;
                    Settings.Default.PasteSeparateCharIsFullSpace = this.IsFullSpace;
                    Settings.Default.PasteSeparateCharIsTab = this.IsTab;
                    Settings.Default.PasteSeparateCharIsCarriageReturn = this.IsCarriageReturn;
                    Settings.Default.PasteSeparateCharIsFreeWord = this.IsFreeWord;
                    Settings.Default.PasteSeparateFreeChar = this.FreeWord;
                    break;
                // InputLanguage 1 has no after-word, full-stop or full-width space settings to
                // save; those flags were forced false on load.
                case 1:
                    Settings.Default.PasteSeparateCharIsComma_En = this.IsComma;
                    Settings.Default.PasteSeparateCharIsPeriod_En = this.IsPeriod;
                    Settings.Default.PasteSeparateCharIsSpace_En = this.IsSpace;
                    Settings.Default.PasteSeparateCharIsTab_En = this.IsTab;
                    Settings.Default.PasteSeparateCharIsCarriageReturn_En = this.IsCarriageReturn;
                    Settings.Default.PasteSeparateCharIsFreeWord_En = this.IsFreeWord;
                    Settings.Default.PasteSeparateFreeChar_En = this.FreeWord;
                    break;
                // Every value other than 0 and 1, not just 2, saves to the _Ar settings. The
                // full-width space flag is not saved in this branch.
                default:
                    Settings.Default.PasteSeparateCharIsAfterWord_Ar = this.IsAfterWord;
                    Settings.Default.PasteSeparateCharIsFullStop_Ar = this.IsFullStop;
                    Settings.Default.PasteSeparateCharIsComma_Ar = this.IsComma;
                    Settings.Default.PasteSeparateCharIsPeriod_Ar = this.IsPeriod;
                    Settings.Default.PasteSeparateCharIsSpace_Ar = this.IsSpace;
                    Settings.Default.PasteSeparateCharIsTab_Ar = this.IsTab;
                    Settings.Default.PasteSeparateCharIsCarriageReturn_Ar = this.IsCarriageReturn;
                    Settings.Default.PasteSeparateCharIsFreeWord_Ar = this.IsFreeWord;
                    Settings.Default.PasteSeparateFreeChar_Ar = this.FreeWord;
                    break;
            }

            // Set last, so SeparateStrings and the settings are already updated when the dialog
            // closes with true.
            this.DialogResult = true;
        }

        /// <summary>
        /// 初期設定読み込み
        /// </summary>
        private void InitialSettings()
        {
            // Values other than 1 and 2 keep the unsuffixed values loaded by the field
            // initializers.
            switch (Settings.Default.InputLanguage)
            {
                case 0:
                    // 何も手を加えない
                    break;
                case 1:
                    // InputLanguage 1 turns off the after-word, full-stop and full-width space
                    // options, which have no _En settings. The remaining flags and the free word
                    // come from the _En values.
                    this.isAfterWord = false;
                    this.isFullStop = false;
                    this.isComma = Settings.Default.PasteSeparateCharIsComma_En;
                    this.isPeriod = Settings.Default.PasteSeparateCharIsPeriod_En;
                    this.isSpace = Settings.Default.PasteSeparateCharIsSpace_En;
                    this.isFullSpace = false;
                    this.isTab = Settings.Default.PasteSeparateCharIsTab_En;
                    this.isCarriageReturn = Settings.Default.PasteSeparateCharIsCarriageReturn_En;
                    this.isFreeWord = Settings.Default.PasteSeparateCharIsFreeWord_En;
                    this.freeWord = Settings.Default.PasteSeparateFreeChar_En;
                    break;
                case 2:
                    this.isAfterWord = Settings.Default.PasteSeparateCharIsAfterWord_Ar;
                    this.isFullStop = Settings.Default.PasteSeparateCharIsFullStop_Ar;
                    this.isComma = Settings.Default.PasteSeparateCharIsComma_Ar;
                    this.isPeriod = Settings.Default.PasteSeparateCharIsPeriod_Ar;
                    this.isSpace = Settings.Default.PasteSeparateCharIsSpace_Ar;
                    // The full-width space is always off for InputLanguage 2; the other flags and
                    // the free word come from the _Ar values.
                    this.isFullSpace = false;
                    this.isTab = Settings.Default.PasteSeparateCharIsTab_Ar;
                    this.isCarriageReturn = Settings.Default.PasteSeparateCharIsCarriageReturn_Ar;
                    this.isFreeWord = Settings.Default.PasteSeparateCharIsFreeWord_Ar;
                    this.freeWord = Settings.Default.PasteSeparateFreeChar_Ar;
                    break;
            }
        }

        /// <summary>
        /// 区切り文字が１つ以上選択されているかどうか
        /// </summary>
        /// <returns>選択されている場合はtrue、それ以外の場合はfalse</returns>
        private bool IsSelectedSeparater()
        {
            // Any one fixed flag is enough on its own. The free word counts only when its flag is
            // set and its text is non-empty.
            return this.isAfterWord || this.isFullStop
                || this.isComma || this.isPeriod || this.isSpace
                || this.isFullSpace || this.isTab || this.isCarriageReturn
                || (this.isFreeWord && string.IsNullOrEmpty(this.freeWord) == false);
        }

        /// <summary>
        /// 区切り文字の候補を設定
        /// </summary>
        private void SetSeparateStrings()
        {
            // Cleared first, so repeated calls (from the constructor, then on each OK) never keep
            // entries from earlier runs.
            this.SeparateStrings.Clear();

            if (this.IsAfterWord)
            {
                // For InputLanguage 1 this flag adds nothing, since only 0 and 2 have a case.
                // Example: InputLanguage 0 with IsAfterWord and IsComma yields four entries: the
                // two after-word marks, then the full-width and half-width commas.
                switch (Settings.Default.InputLanguage)
                {
                    case 0:
                        this.SeparateStrings.Add("、");
                        this.SeparateStrings.Add("､");	// 半角
                        break;
                    case 2:
                        this.SeparateStrings.Add("،");
                        break;
                }
            }
            if (this.IsFullStop)
            {
                switch (Settings.Default.InputLanguage)
                {
                    case 0:
                        this.SeparateStrings.Add("。");
                        this.SeparateStrings.Add("｡");	// 半角
                        break;
                    case 2:
                        this.SeparateStrings.Add("؛");
                        break;
                }
            }
            if (this.IsComma)
            {
                // Comma and period each add both the full-width and the half-width form, whatever
                // the language.
                this.SeparateStrings.Add("，");	// 全角
                this.SeparateStrings.Add(",");
            }
            if (this.IsPeriod)
            {
                this.SeparateStrings.Add("．");	// 全角
                this.SeparateStrings.Add(".");
            }
            if (this.IsSpace)
            {
                this.SeparateStrings.Add(" ");	// 半角
            }
            // The full-width space is added only for InputLanguage 0, even if IsFullSpace is set
            // for another language.
            if (this.IsFullSpace && Settings.Default.InputLanguage == 0)
            {
                this.SeparateStrings.Add("　");	// 全角
            }
            if (this.IsTab)
            {
                this.SeparateStrings.Add("\t");
            }
            if (this.IsCarriageReturn)
            {
                // A line break is added as one two-character string, carriage return plus line
                // feed, not as two separate separators.
                this.SeparateStrings.Add("\r\n");
            }
            if (this.IsFreeWord)
            {
                string freeWord = this.FreeWord;
                // Each character of FreeWord becomes its own separator, so "ab" adds "a" and "b",
                // and repeated characters add repeated entries. FreeWord must be non-null whenever
                // IsFreeWord is set, since its Length is read.
                for (int i = 0; i < freeWord.Length; i++)
                {
                    char ch = freeWord[i];
                    this.SeparateStrings.Add(ch.ToString());
                }
            }
        }
    }
}
