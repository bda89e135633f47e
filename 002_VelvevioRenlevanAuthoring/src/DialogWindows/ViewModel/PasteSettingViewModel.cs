/*
 * Edits the paste options as a working copy of the application settings: bold, italic, underline,
 * ruby with its mono and original variants, ruby text type, indent conversion and paste position.
 * The fields start from Properties.Settings.Default, the bound properties change only the fields,
 * and OnOK copies every field back before setting DialogResult, so closing the dialog any other
 * way leaves the settings unchanged. IsPasteAtCursor and IsPasteAtPhrase share one field as
 * opposite views of a single choice. Only the in-memory settings values are written; Save is not
 * called here.
 */
using System.Collections.ObjectModel;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using static Velvevio.Utility.Content.Single.Authoring.Html.RubyExtensions;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// [ビューモデルクラス]
    /// 貼付特殊処理設定ダイアログビューモデルクラスです。
    /// </summary>
    public class PasteSettingViewModel : DialogViewModelBase
    {
        #region フィールド =====================================

        /// <summary>貼付処理での太字を有効にする</summary>
        protected bool isStyleBold;
        /// <summary>貼付処理での斜体を有効にする</summary>
        protected bool isStyleItalic;
        /// <summary>貼付処理での下線を有効にする</summary>
        protected bool isStyleUnderline;
        /// <summary>貼付処理でのルビを有効にする</summary>
        protected bool isStyleRuby;
        /// <summary>貼りこんだルビをモノ情報付きにする</summary>
        protected bool isRubyMono;
        /// <summary>貼りこんだルビをオリジナルルビにする</summary>
        protected bool isRubyTextually;
        /// <summary>貼付時のインデントの変換処理を有効にする</summary>
        protected bool isConvertIndent = Properties.Settings.Default.IsPasteConvertIndent;
        /// <summary>貼付時のルビテキスト種別</summary>
        protected int pasteRubyTextType;
        /// <summary>コンボボックス用 貼付時のルビテキスト種別一覧保持用</summary>
        protected ObservableCollection<ComboBoxItem> comboItemRubyTextTypeCollection = null;
        /// <summary>OK▲コマンド▲フィールド</summary>
        protected BaseCommand okCommand;
        /// <summary>貼り付け先を現在のカーソル位置に設定する</summary>
        protected bool isPasteAtCursor = Properties.Settings.Default.IsPasteAtCursor;

        #endregion

        #region コンストラクタ =================================

        /// <summary>
        /// [コンストラクタ]
        /// 貼付特殊処理設定ダイアログビューモデルクラスを初期化する。
        /// </summary>
        public PasteSettingViewModel()
        {
            // Every field except isConvertIndent is loaded here. isConvertIndent takes its value
            // only from its field initializer, and isPasteAtCursor is loaded both there and here.
            this.isStyleBold = Properties.Settings.Default.PasteSettingStyleBold;
            this.isStyleItalic = Properties.Settings.Default.PasteSettingStyleItalic;
            this.isStyleUnderline = Properties.Settings.Default.PasteSettingStyleUnderline;
            this.isStyleRuby = Properties.Settings.Default.PasteSettingStyleRuby;
            this.isRubyMono = Properties.Settings.Default.PasteSettingMonoRuby;
            this.isRubyTextually = Properties.Settings.Default.PasteSettingOriginalRuby;
            this.pasteRubyTextType = Properties.Settings.Default.PasteSettingRuby;
            this.isPasteAtCursor = Properties.Settings.Default.IsPasteAtCursor;        }
        #endregion


        #region プロパティ =====================================
        /// <summary>プロパティ▲貼付時に強調書体を有効にする(太字)</summary>
        public bool IsStyleBold
        {
            // The style and ruby flag setters raise no change notification, unlike
            // PasteRubyTextType, IsConvertIndent and the two paste position properties.
            get { return this.isStyleBold; }
            set { this.isStyleBold = value; }
        }
        /// <summary>プロパティ▲貼付時に強調書体を有効にする(斜体)</summary>
        public bool IsStyleItalic
        {
            get { return this.isStyleItalic; }
            set { this.isStyleItalic = value; }
        }
        /// <summary>プロパティ▲貼付時に強調書体を有効にする(下線)</summary>
        public bool IsStyleUnderline
        {
            get { return this.isStyleUnderline; }
            set { this.isStyleUnderline = value; }
        }
        /// <summary>プロパティ▲貼付時にルビ情報を設定する</summary>
        public bool IsStyleRuby
        {
            get { return this.isStyleRuby; }
            set { this.isStyleRuby = value; }
        }
        /// <summary>プロパティ▲貼りこんだルビをモノ情報付きにする</summary>
        public bool IsRubyMono
        {
            get { return this.isRubyMono; }
            set { this.isRubyMono = value; }
        }
        /// <summary>プロパティ▲貼りこんだルビをオリジナルルビにする</summary>
        public bool IsRubyTextually
        {
            get { return this.isRubyTextually; }
            set { this.isRubyTextually = value; }
        }
        /// <summary>プロパティ▲貼り付けるルビテキストの種別を設定する</summary>
        public int PasteRubyTextType
        {
            get { return this.pasteRubyTextType; }
            set
            {
                // This value is kept as an int and copied to PasteSettingRuby by
                // SaveDefaultSettings.
                this.pasteRubyTextType = value;
                OnPropertyChanged("PasteRubyTextType");
            }
        }
        /// <summary>プロパティ▲インデントの変換処理設定</summary>
        public bool IsConvertIndent
        {
            get { return this.isConvertIndent; }
            set
            {
                this.isConvertIndent = value;
                this.OnPropertyChanged("IsConvertIndent");
            }
        }

        /// <summary>プロパティ▲貼付ルビテキスト種別用リスト</summary>
        public ObservableCollection<ComboBoxItem> ComboItemRubyTextType
        {
            get
            {
                // Built once from the members of ImportRubyTextTypeEnum, with false as the second
                // argument, and kept for later reads.
                if (comboItemRubyTextTypeCollection == null)
                {
                    comboItemRubyTextTypeCollection = ComboBoxItem.CreateItemCollectionByEnum(
                            typeof(ImportRubyTextTypeEnum), false);
                }
                return comboItemRubyTextTypeCollection;
            }
        }

        /// <summary>プロパティ▲貼り付け先を現在のカーソル位置に設定する</summary>
        public bool IsPasteAtCursor
        {
            get
            {
                return this.isPasteAtCursor;
            }
            set
            {
                this.isPasteAtCursor = value;
                OnPropertyChanged("IsPasteAtCursor");
            }
        }
        /// <summary>プロパティ▲貼り付ける時に所属開始フレーズにジャンプする</summary>
        public bool IsPasteAtPhrase
        {
            get
            {
                // The inverse of IsPasteAtCursor over the same field. For example, isPasteAtCursor
                // true gives false here, and setting this property to true stores false in
                // isPasteAtCursor.
                return !this.isPasteAtCursor;
            }
            set
            {
                this.isPasteAtCursor = !value;
                OnPropertyChanged("IsPasteAtPhrase");
            }
        }
        #endregion

        #region コマンドプロパティ ============================
        /// <summary>OK▲コマンドプロパティ</summary>
        public BaseCommand OKCommand
        {
            get
            {
                if (this.okCommand == null)
                {
                    this.okCommand = new BaseCommand(new SimpleAction(OnOK), null);
                }
                return this.okCommand;
            }
        }
        #endregion

        #region メソッド =======================================
        /// <summary>OK▲コマンド実行メソッドです。</summary>
        protected virtual void OnOK()
        {
            // デフォルト設定転送
            SaveDefaultSettings();
            // The settings are copied before DialogResult is set, so they already hold the new
            // values when the dialog reports success.
            DialogResult = true;
        }
        /// <summary>
        /// 詳細設定情報をデフォルト設定保存プロパティに転送します
        /// </summary>
        protected void SaveDefaultSettings()
        {
            // 貼付時のスタイル書体設定用
            Properties.Settings.Default.PasteSettingStyleBold = this.isStyleBold;
            // Each field maps one to one onto a settings property; the three style flags come
            // first.
            Properties.Settings.Default.PasteSettingStyleItalic = this.isStyleItalic;
            Properties.Settings.Default.PasteSettingStyleUnderline = this.isStyleUnderline;

            // 貼付時のルビ情報設定用
            Properties.Settings.Default.PasteSettingStyleRuby = this.isStyleRuby;
            Properties.Settings.Default.PasteSettingMonoRuby = this.isRubyMono;
            Properties.Settings.Default.PasteSettingOriginalRuby = this.isRubyTextually;
            // The ruby text type is stored as the same int that the dialog edits.
            Properties.Settings.Default.PasteSettingRuby = pasteRubyTextType;

            // 貼付時のインデントの変換処理設定
            Properties.Settings.Default.IsPasteConvertIndent = this.isConvertIndent;

            // 貼付時のカーソル位置をデフォルト設定保存プロパティに転送します
            Properties.Settings.Default.IsPasteAtCursor = this.isPasteAtCursor;
        }

        #endregion
    }
}
