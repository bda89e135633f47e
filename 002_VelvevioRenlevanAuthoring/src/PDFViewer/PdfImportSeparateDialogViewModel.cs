/*
PDFテキストインポートウィザードダイアログ画面のビューモデルクラス（C#版）
*/
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using System.Xml.Serialization;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring;
using Velvevio.Renlevan.Authoring.PDFViewer;
using Velvevio.Renlevan.Authoring.Commands;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// Holds the separator choices for splitting imported PDF text. The fields start from the
    /// settings, and InitialSettings replaces them for the current input language.
    /// SetSeparateStrings turns the flags into the SeparateStrings list, and OnOK writes the flags
    /// back to that language's settings.
    /// </summary>
    public class PdfImportSeparateDialogViewModel : DialogViewModelBase, ICloneable
    {
        #region Variable Field

        protected BaseCommand okCommand;

        /// <summary>
        /// Field initializers run before the constructor body, so these unsuffixed settings are the
        /// starting values. InitialSettings overwrites them only for LANG_US and LANG_AR. For
        /// LANG_JA or any other language these values stay as they are.
        /// </summary>
        protected bool isAfterWord = Properties.Settings.Default.PdfImportSeparateCharIsAfterWord;
        protected bool isFullStop = Properties.Settings.Default.PdfImportSeparateCharIsFullStop;
        protected bool isComma = Properties.Settings.Default.PdfImportSeparateCharIsComma;
        protected bool isPeriod = Properties.Settings.Default.PdfImportSeparateCharIsPeriod;
        protected bool isSpace = Properties.Settings.Default.PdfImportSeparateCharIsSpace;
        protected bool isFullSpace = Properties.Settings.Default.PdfImportSeparateCharIsFullSpace;
        protected bool isTab = Properties.Settings.Default.PdfImportSeparateCharIsTab;
        /// <summary>
        /// Only set here. InitialSettings does not replace it and OnOK does not write it back, so
        /// it keeps the unsuffixed setting whatever the language.
        /// </summary>
        protected bool isTabEnabled = Properties.Settings.Default.PdfImportSeparateCharIsTabEnabled;
        protected bool isCarriageReturn = Properties.Settings.Default.PdfImportSeparateCharIsCarriageReturn;
        protected bool isFreeWord = Properties.Settings.Default.PdfImportSeparateCharIsFreeWord;
        protected string freeWord = Properties.Settings.Default.PdfImportSeparateFreeChar;

        /// <summary>
        /// SetSeparateStrings clears and refills this same instance each time, so a caller holding
        /// the reference sees the latest contents. The SeparateStrings setter swaps in another list
        /// and raises no change notification.
        /// </summary>
        protected List<string> separateStrings = new List<string>();

        #endregion

        #region Constructor

        /// <summary>
        /// InitialSettings must run first, because SetSeparateStrings reads the flags and the input
        /// language to choose which strings to add.
        /// </summary>
        public PdfImportSeparateDialogViewModel()
        {
            // 初期設定
            this.InitialSettings();

            // 区切り文字リストを更新
            this.SetSeparateStrings();
        }

        #endregion

        #region Properties

        /// <summary>
        /// OKボタンに割り当てるコマンド
        /// </summary>
        public BaseCommand OKCommand
        {
            get
            {
                if (this.okCommand == null)
                {
                    // Built once, on first access. CanOK, through IsSelectedSeparater, decides
                    // whether the command can run.
                    this.okCommand = new BaseCommand(new SimpleAction(this.OnOK), this.CanOK);
                }

                return this.okCommand;
            }
        }

        /// <summary>
        /// 「語の直後」をチェックが入っている状態にするか取得、設定
        /// </summary>
        public bool IsAfterWord
        {
            get
            {
                return this.isAfterWord;
            }
            set
            {
                // The setters only store the value and notify. SeparateStrings is not rebuilt
                // here; the list is refreshed only by the constructor and by OnOK.
                this.isAfterWord = value;
                this.OnPropertyChanged("IsAfterWord");
            }
        }

        /// <summary>
        /// 「句点（。）」をチェックが入っている状態にするか取得、設定
        /// </summary>
        public bool IsFullStop
        {
            get
            {
                return this.isFullStop;
            }
            set
            {
                this.isFullStop = value;
                this.OnPropertyChanged("IsFullStop");
            }
        }

        /// <summary>
        /// 「コンマ（,）」をチェックが入っている状態にするか取得、設定
        /// </summary>
        public bool IsComma
        {
            get
            {
                return this.isComma;
            }
            set
            {
                this.isComma = value;
                this.OnPropertyChanged("IsComma");
            }
        }

        /// <summary>
        /// 「ピリオド（.）」をチェックが入っている状態にするか取得、設定
        /// </summary>
        public bool IsPeriod
        {
            get
            {
                return this.isPeriod;
            }
            set
            {
                this.isPeriod = value;
                this.OnPropertyChanged("IsPeriod");
            }
        }


        /// <summary>
        /// 「空白（半角スペース）」をチェックが入っている状態にするか取得、設定
        /// </summary>
        public bool IsSpace
        {
            get
            {
                return this.isSpace;
            }
            set
            {
                this.isSpace = value;
                this.OnPropertyChanged("IsSpace");
            }
        }

        /// <summary>
        /// 「空白（全角スペース）」をチェックが入っている状態にするか取得、設定
        /// </summary>
        public bool IsFullSpace
        {
            get
            {
                return this.isFullSpace;
            }
            set
            {
                this.isFullSpace = value;
                this.OnPropertyChanged("IsFullSpace");
            }
        }

        /// <summary>
        /// 「タブ文字」をチェックが入っている状態にするか取得、設定
        /// </summary>
        public bool IsTab
        {
            get
            {
                return this.isTab;
            }
            set
            {
                this.isTab = value;
                this.OnPropertyChanged("IsTab");
            }
        }

        /// <summary>
        /// 「タブ文字」を有効状態にするか取得、設定
        /// </summary>
        public bool IsTabEnabled
        {
            get
            {
                return this.isTabEnabled;
            }
            set
            {
                this.isTabEnabled = value;
                this.OnPropertyChanged("IsTabEnabled");
            }
        }

        /// <summary>
        /// 「改行」をチェックが入っている状態にするか取得、設定
        /// </summary>
        public bool IsCarriageReturn
        {
            get
            {
                return this.isCarriageReturn;
            }
            set
            {
                this.isCarriageReturn = value;
                this.OnPropertyChanged("IsCarriageReturn");
            }
        }

        /// <summary>
        /// 「自由文字」をチェックが入っている状態にするか取得、設定
        /// </summary>
        public bool IsFreeWord
        {
            get
            {
                return this.isFreeWord;
            }
            set
            {
                // CanOK counts this flag only when FreeWord is non-empty as well, so ticking it
                // with an empty text box does not enable OK on its own.
                this.isFreeWord = value;
                this.OnPropertyChanged("IsFreeWord");
            }
        }

        /// <summary>
        /// 自由文字のテキストを取得、設定
        /// </summary>
        public string FreeWord
        {
            get
            {
                return this.freeWord;
            }
            set
            {
                this.freeWord = value;
                this.OnPropertyChanged("FreeWord");
            }
        }

        /// <summary>
        /// 区切り文字を入れるためのリストを公開
        /// </summary>
        public List<string> SeparateStrings
        {
            get
            {
                return this.separateStrings;
            }
            set
            {
                this.separateStrings = value;
            }
        }

        #endregion

        #region ICloneable メンバ

        public object Clone()
        {
            // MemberwiseClone is a shallow copy, so the clone shares the same separateStrings list
            // with this instance. If okCommand was already created, the clone also shares that
            // command, whose delegates point at this instance's OnOK and CanOK.
            return this.MemberwiseClone();
        }

        #endregion

        #region Method

        /// <summary>
        /// OKボタンに割り当てたコマンドのメソッド
        /// </summary>
        protected virtual bool CanOK(object parameter)
        {
            // 全ての区切り文字がチェックされていない場合は、OKボタンを非活性にする
            return this.IsSelectedSeparater();
        }

        /// <summary>
        /// The list is rebuilt first so it matches the final checkbox state when the dialog ends.
        /// The flags are then saved to the setting keys of the current input language, and the
        /// dialog result is set last.
        /// </summary>
        protected virtual void OnOK()
        {
            // ダイアログを抜ける直前に区切り文字リストを更新
            this.SetSeparateStrings();

            // LANG_JA writes the unsuffixed keys. LANG_US writes the _En keys, which have no
            // AfterWord, FullStop or FullSpace entries. Every other language, LANG_AR included,
            // writes the _Ar keys.
            if (Properties.Settings.Default.InputLanguage == (int)LanguageType.LANG_JA)
            {
                Properties.Settings.Default.PdfImportSeparateCharIsAfterWord = this.IsAfterWord;
                Properties.Settings.Default.PdfImportSeparateCharIsFullStop = this.IsFullStop;
                Properties.Settings.Default.PdfImportSeparateCharIsComma = this.IsComma;
                Properties.Settings.Default.PdfImportSeparateCharIsPeriod = this.IsPeriod;
                Properties.Settings.Default.PdfImportSeparateCharIsSpace = this.IsSpace;
                Properties.Settings.Default.PdfImportSeparateCharIsFullSpace = this.IsFullSpace;
                Properties.Settings.Default.PdfImportSeparateCharIsTab = this.IsTab;
                Properties.Settings.Default.PdfImportSeparateCharIsCarriageReturn = this.IsCarriageReturn;
                Properties.Settings.Default.PdfImportSeparateCharIsFreeWord = this.IsFreeWord;
                Properties.Settings.Default.PdfImportSeparateFreeChar = this.FreeWord;
            }
            else if (Properties.Settings.Default.InputLanguage == (int)LanguageType.LANG_US)
            {
                // IsAfterWord, IsFullStop and IsFullSpace are not stored for English.
                // InitialSettings forces them to false when the language is LANG_US.
                Properties.Settings.Default.PdfImportSeparateCharIsComma_En = this.IsComma;
                Properties.Settings.Default.PdfImportSeparateCharIsPeriod_En = this.IsPeriod;
                Properties.Settings.Default.PdfImportSeparateCharIsSpace_En = this.IsSpace;
                Properties.Settings.Default.PdfImportSeparateCharIsTab_En = this.IsTab;
                Properties.Settings.Default.PdfImportSeparateCharIsCarriageReturn_En = this.IsCarriageReturn;
                Properties.Settings.Default.PdfImportSeparateCharIsFreeWord_En = this.IsFreeWord;
                Properties.Settings.Default.PdfImportSeparateFreeChar_En = this.FreeWord;
            }
            else
            {
                // There is no FullSpace key for this branch. InitialSettings always sets
                // isFullSpace to false for LANG_AR, and SetSeparateStrings adds the full-width
                // space only for LANG_JA.
                Properties.Settings.Default.PdfImportSeparateCharIsAfterWord_Ar = this.IsAfterWord;
                Properties.Settings.Default.PdfImportSeparateCharIsFullStop_Ar = this.IsFullStop;
                Properties.Settings.Default.PdfImportSeparateCharIsComma_Ar = this.IsComma;
                Properties.Settings.Default.PdfImportSeparateCharIsPeriod_Ar = this.IsPeriod;
                Properties.Settings.Default.PdfImportSeparateCharIsSpace_Ar = this.IsSpace;
                Properties.Settings.Default.PdfImportSeparateCharIsTab_Ar = this.IsTab;
                Properties.Settings.Default.PdfImportSeparateCharIsCarriageReturn_Ar = this.IsCarriageReturn;
                Properties.Settings.Default.PdfImportSeparateCharIsFreeWord_Ar = this.IsFreeWord;
                Properties.Settings.Default.PdfImportSeparateFreeChar_Ar = this.FreeWord;
            }
            
            // Set only after SeparateStrings and the settings are updated.
            this.DialogResult = true;
        }

        /// <summary>
        /// 初期設定
        /// </summary>
        private void InitialSettings()
        {
            // English has no settings for the after-word mark, full stop or full-width space, so
            // those three are forced off. The rest come from the _En keys.
            if (Properties.Settings.Default.InputLanguage == (int)LanguageType.LANG_US)
            {
                this.isAfterWord = false;
                this.isFullStop = false;
                this.isComma = Properties.Settings.Default.PdfImportSeparateCharIsComma_En;
                this.isPeriod = Properties.Settings.Default.PdfImportSeparateCharIsPeriod_En;
                this.isSpace = Properties.Settings.Default.PdfImportSeparateCharIsSpace_En;
                this.isFullSpace = false;
                this.isTab = Properties.Settings.Default.PdfImportSeparateCharIsTab_En;
                this.isCarriageReturn = Properties.Settings.Default.PdfImportSeparateCharIsCarriageReturn_En;
                this.isFreeWord = Properties.Settings.Default.PdfImportSeparateCharIsFreeWord_En;
                this.freeWord = Properties.Settings.Default.PdfImportSeparateFreeChar_En;
            }
            else if (Properties.Settings.Default.InputLanguage == (int)LanguageType.LANG_AR)
            {
                // Arabic reads the _Ar keys, except the full-width space, which is always off. Its
                // after-word and full-stop flags map to Arabic marks in SetSeparateStrings.
                this.isAfterWord = Properties.Settings.Default.PdfImportSeparateCharIsAfterWord_Ar;
                this.isFullStop = Properties.Settings.Default.PdfImportSeparateCharIsFullStop_Ar;
                this.isComma = Properties.Settings.Default.PdfImportSeparateCharIsComma_Ar;
                this.isPeriod = Properties.Settings.Default.PdfImportSeparateCharIsPeriod_Ar;
                this.isSpace = Properties.Settings.Default.PdfImportSeparateCharIsSpace_Ar;
                this.isFullSpace = false;
                this.isTab = Properties.Settings.Default.PdfImportSeparateCharIsTab_Ar;
                this.isCarriageReturn = Properties.Settings.Default.PdfImportSeparateCharIsCarriageReturn_Ar;
                this.isFreeWord = Properties.Settings.Default.PdfImportSeparateCharIsFreeWord_Ar;
                this.freeWord = Properties.Settings.Default.PdfImportSeparateFreeChar_Ar;
            }
        }

        /// <summary>
        /// 少なくとも1つの区切り文字が選択されているかを返す
        /// </summary>
        private bool IsSelectedSeparater()
        {
            // Any one of these eight flags is enough. isTabEnabled is not part of the check.
            if (this.isAfterWord ||
                this.isFullStop ||
                this.isComma ||
                this.isPeriod ||
                this.isSpace ||
                this.isFullSpace ||
                this.isTab ||
                this.isCarriageReturn)
            {
                return true;
            }

            // 自由文字のみチェックされているかつ、文字列が入力されている場合は、trueを返す
            if (this.isFreeWord)
            {
                // The free-word flag counts only with text present. For example, with isFreeWord
                // true, every other flag false and freeWord empty, the method returns false and OK
                // stays disabled.
                if (!string.IsNullOrEmpty(this.freeWord))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 選択した区切り文字のリストを更新
        /// </summary>
        private void SetSeparateStrings()
        {
            // Cleared first so that repeated calls, from the constructor and again from OnOK, do
            // not pile up duplicate entries.
            this.SeparateStrings.Clear();

            if (this.IsAfterWord)
            {
                // For Japanese, the full-width and half-width ideographic commas are both added.
                // For Arabic, the Arabic comma is added. Other languages add nothing for this
                // flag.
                if (Properties.Settings.Default.InputLanguage == (int)LanguageType.LANG_JA)
                {
                    this.SeparateStrings.Add("、");
                    this.SeparateStrings.Add("､");
                }
                else if (Properties.Settings.Default.InputLanguage == (int)LanguageType.LANG_AR)
                {
                    this.SeparateStrings.Add("،");
                }
            }

            if (this.IsFullStop)
            {
                // Japanese adds the full-width and half-width ideographic full stops. Arabic adds
                // the Arabic semicolon. Other languages add nothing.
                if (Properties.Settings.Default.InputLanguage == (int)LanguageType.LANG_JA)
                {
                    this.SeparateStrings.Add("。");
                    this.SeparateStrings.Add("｡");
                }
                else if (Properties.Settings.Default.InputLanguage == (int)LanguageType.LANG_AR)
                {
                    this.SeparateStrings.Add("؛");
                }
            }

            if (this.IsComma)
            {
                // Both the full-width and the ASCII comma are added, whatever the language.
                this.SeparateStrings.Add("，");
                this.SeparateStrings.Add(",");
            }

            if (this.IsPeriod)
            {
                // Both the full-width and the ASCII period are added, whatever the language.
                this.SeparateStrings.Add("．");
                this.SeparateStrings.Add(".");
            }

            if (this.IsSpace)
            {
                // Only the ASCII space. The ideographic space is handled by IsFullSpace.
                this.SeparateStrings.Add(" ");
            }

            if (this.IsFullSpace)
            {
                // The ideographic space is added only for Japanese, even if the flag is set under
                // another language.
                if (Properties.Settings.Default.InputLanguage == (int)LanguageType.LANG_JA)
                {
                    this.SeparateStrings.Add("　");
                }
            }

            if (this.IsTab)
            {
                this.SeparateStrings.Add("\t");
            }

            if (this.IsCarriageReturn)
            {
                // The line break is stored as one two-character entry, CR followed by LF.
                this.SeparateStrings.Add("\r\n");
            }

            if (this.IsFreeWord)
            {
                // Each character of the free text becomes its own entry, so "ab" adds "a" and "b",
                // not "ab". Entries already added are not filtered out, so ticking IsComma and
                // typing "," puts "," in the list twice.
                foreach (char c in this.FreeWord)
                {
                    this.SeparateStrings.Add(c.ToString());
                }
            }
        }
        #endregion
    }
}
