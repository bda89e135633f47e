/*
 * Backs a dialog that edits bibliographic data through two tab items: one wraps the ContentInfo
 * returned by the authoring singleton, and the other wraps a fresh ContentInfo filled from stored
 * default settings. The constructor runs the refresh command, which adds the project item first
 * and the defaults item second, and BookInfoItem and DefaultItem depend on that order. The default
 * command copies the non-empty fields of the defaults item into the project item. OK validates
 * both ISBNs, saves the project item through the project save command, and only after that
 * succeeds writes the defaults item back to Settings and sets DialogResult. The static helpers
 * GetErrorData and SetEasyData work on the singleton's content info directly and do not need a
 * dialog instance. ViewModelItem maps bindable properties onto ContentInfo fields and supplies
 * layout sizes taken from settings.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Text.RegularExpressions;
using System.Text;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Single;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// 「書誌情報設定」ダイアログウインのViewModelクラスです。
    /// </summary>
    /// <seealso cref="Velvevio.Renlevan.Authoring.Commons.DialogViewModelBase" />
    public class BookInfoSettingViewModel : DialogViewModelBase
    {
        /// <summary>
        /// 「更新」ボタンクリックで実行するコマンド
        /// </summary>
        protected BaseCommand refleshCommand = null;

        /// <summary>
        /// 「OK」ボタンクリックで実行するコマンド
        /// </summary>
        protected BaseCommand okCommand = null;

        /// <summary>
        /// 「既定値を使用する」ボタンクリックで実行するコマンド
        /// </summary>
        protected BaseCommandGenericArg<string> defaultCommand = null;

        /// <summary>
        /// コントロール用のViewModelのリスト
        /// </summary>
        protected ObservableCollection<ViewModelItem> tabItems
                            = new ObservableCollection<ViewModelItem>();

        /// <summary>
        /// 「書誌情報設定」ダイアログウインのViewModelクラスです。
        /// </summary>
        public BookInfoSettingViewModel()
        {
            // Fills Items while the view model is being built, so BookInfoItem and DefaultItem can
            // index into the collection right away; on an empty collection both accessors would
            // throw.
            RefleshListCommand.Execute();
        }

        /// <summary>
        /// コントロールにバインドする用のリストです。
        /// </summary>
        /// <value>コントロールにバインドするアイテム群</value>
        public ObservableCollection<ViewModelItem> Items
        {
            get { return this.tabItems; }
        }

        /// <summary>
        /// 「書誌情報」用のViewModelを取得します。
        /// </summary>
        /// <value>ConterntInfo用のViewModel</value>
        public ViewModelItem BookInfoItem
        {
            get
            {
                // Index 0 is the project item because OnReflesh adds it first; changing the add
                // order there changes what this returns.
                return this.tabItems[0];
            }
        }

        /// <summary>
        /// 「起動時の書誌情報」用のViewModelを取得します。
        /// </summary>
        /// <value>ConterntInfo用のViewModel</value>
        public ViewModelItem DefaultItem
        {
            get
            {
                // Index 1 is the defaults item, which OnReflesh adds second.
                return this.tabItems[1];
            }
        }

        /// <summary>
        /// 「コントロール更新」用のコマンドハンドラ
        /// </summary>
        public BaseCommand RefleshListCommand
        {
            get
            {
                // Created on first access and then reused, so every binding and the constructor
                // share one command instance.
                if (this.refleshCommand == null)
                {
                    this.refleshCommand = new BaseCommand(OnReflesh);
                }
                return this.refleshCommand;
            }
        }

        /// <summary>
        /// 「OK」ボタン用のコマンドハンドラ
        /// </summary>
        public BaseCommand OKCommand
        {
            get
            {
                if (this.okCommand == null)
                {
                    // Availability comes from CanOK; all validation happens inside OnOK.
                    this.okCommand = new BaseCommand(OnOK, CanOK);
                }
                return this.okCommand;
            }
        }

        /// <summary>
        /// 「起動時の書誌情報」ボタン用のコマンドハンドラ
        /// </summary>
        public BaseCommandGenericArg<string> DefaultCommand
        {
            get
            {
                if (this.defaultCommand == null)
                {
                    // Gated by CanDefault, so the copy runs only while the project item's tab is
                    // marked selected; the string parameter becomes the fallback title in
                    // OnDefault.
                    this.defaultCommand = new BaseCommandGenericArg<string>(OnDefault, CanDefault);
                }
                return this.defaultCommand;
            }
        }

        /// <summary>
        /// オンラインデータ作成位エラーを取得する。
        /// </summary>
        /// <returns>エラー文言一覧</returns>
        public static string GetErrorData()
        {
            // Adds one resource message and one newline for each missing required field; every
            // check also fires when the model itself is null, so a null model reports all of them.
            ContentInfo model = DaisyAuthoringSingleton.Instance.GetContentInfo();
            StringBuilder errors = new StringBuilder();

            if ((null == model) || String.IsNullOrEmpty(model.Title))
            {
                errors.Append(Resources.BuildbookBookInfoWarningNameTitle);
                errors.Append(Environment.NewLine);
            }
            
            // A null Creators list and an empty one produce the same writer warning.
            if (null == model || model.Creators == null)
            {
                errors.Append(Resources.BuildbookBookInfoWarningNameWriter);
                errors.Append(Environment.NewLine);
            }
            else if (model.Creators.Count == 0)
            {
                errors.Append(Resources.BuildbookBookInfoWarningNameWriter);
                errors.Append(Environment.NewLine);
            }
            // The ISBN is required only outside easy mode.
            if (! Settings.Default.IsEasyMode)
            {
                if ((null == model) || String.IsNullOrEmpty(model.Isbn))
                {
                    errors.Append(Resources.BuildbookBookInfoWarningNameISBNISCN);
                    errors.Append(Environment.NewLine);
                }
            }
            if ((null == model) || String.IsNullOrEmpty(model.Publisher))
            {
                errors.Append(Resources.BuildbookBookInfoWarningNameFacilityGroup);
                errors.Append(Environment.NewLine);
            }

            if ((null == model) || String.IsNullOrEmpty(model.Date))
            {
                errors.Append(Resources.BuildbookBookInfoWarningNameDate);
                errors.Append(Environment.NewLine);
            }

            // 入力補助機能を呼んだ状態だと、yyyy-mm-ddと表示されて、　
            // yyyyで入力確定したら わからなかったので対応
            if (null != model && !String.IsNullOrEmpty(model.SourceDate))
            {
                // Warns about a publication date that holds only a year or a year and month. Four
                // digits match the first pattern. Four digits, a hyphen and two digits match the
                // second. A full yyyy-mm-dd value matches neither and adds no warning.
                if (Regex.IsMatch(model.SourceDate, "^[0-9][0-9][0-9][0-9]$"))
                {
                    // yyyyだけ場合
                    errors.Append(Resources.BuildbookBookInfoWarningSourceDate1);
                    errors.Append(Environment.NewLine);
                }
                else if (Regex.IsMatch(model.SourceDate, "^[0-9][0-9][0-9][0-9]-[0-9][0-9]$"))
                {
                    // yyyy-mmだけ場合
                    errors.Append(Resources.BuildbookBookInfoWarningSourceDate2);
                    errors.Append(Environment.NewLine);
                }
            }

            // Drops the trailing newline after the last message, so two warnings A and B come back
            // as A, newline, B. Returns null rather than an empty string when nothing is missing,
            // so callers test for null.
            if (errors.Length > 0)
            {
                return errors.ToString().Substring(0, errors.Length - Environment.NewLine.Length);
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// 簡単モードの場合入力作成日を設定する。
        /// </summary>
        public static void SetEasyData()
        {
            // Fills empty required fields with generated or resource values and writes the model
            // back. It expects a non-null model with a non-null Creators list, because neither is
            // checked here.
            ContentInfo model = DaisyAuthoringSingleton.Instance.GetContentInfo();

            if(String.IsNullOrEmpty(model.Title))
            {
                // The title is the current short date with slashes turned into hyphens, a space,
                // and the short time, so its exact form follows the current culture's formats.
                model.Title = DateTime.Now.ToShortDateString().Replace('/', '-') + " " + DateTime.Now.ToShortTimeString();
            }
            
            // Adds one placeholder writer from resources only when there are no creators at all.
            if (model.Creators.Count == 0)
            {
                model.Creators.Clear();
                model.Creators.Add(Resources.BookInfoSettingDialogWriter);
            }

            if (String.IsNullOrEmpty(model.Publisher))
            {
                model.Publisher = Resources.BookInfoSettingDialogFacilityGroup;
            }

            // The ISBN is left untouched here, which matches GetErrorData not requiring it in easy
            // mode.
            if (String.IsNullOrEmpty(model.Date))
            {
                model.Date = DateTime.Now.ToShortDateString().Replace('/', '-');
            }

            // Writing the model back to the singleton makes the filled values visible to later
            // GetContentInfo calls.
            DaisyAuthoringSingleton.Instance.SetContentInfo(model);
        }

        /// <summary>
        /// 「起動時の書誌情報」ボタンが実行可能か判定する。
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>実行可否</returns>
        protected virtual bool CanDefault(object parameter)
        {
            // Only the project item's IsSelected flag counts; the defaults tab's selection is
            // never checked.
            if (!this.BookInfoItem.IsSelected)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 「起動時の書誌情報」ボタンが実行された際の処理の定義です。
        /// </summary>
        protected virtual void OnDefault(string title)
        {
            // 起動時の書誌情報をコピー
            BookInfoItem.Copy(DefaultItem);
            // publishDate : SourceDate連動
            this.BookInfoItem.UpdateSourceDateMask();
            // 書名が空の場合は、引数のタイトルを設定する
            if (string.IsNullOrEmpty(this.BookInfoItem.Title) && !string.IsNullOrEmpty(title))
            {
                // Copy skips empty source fields, so the project title survives when the default
                // title is blank. The argument is used only when both titles are empty.
                this.BookInfoItem.Title = title;
            }
        }

        /// <summary>
        /// 「更新」ボタンが実行された際の処理の定義です。
        /// </summary>
        protected virtual void OnReflesh()
        {
            // Clearing first means each refresh rebuilds exactly two items, always in the same
            // order.
            Items.Clear();

            ContentInfo info = DaisyAuthoringSingleton.Instance.GetContentInfo();

            // 制作物情報
            Items.Add(new ViewModelItem(Resources.BookInfoSettingDialogBookTabHeader, info, false));

            // 起動時の書誌情報
            // Projectクラスではなく、ViewModelにて個別に生成
            ContentInfo workinfo = new ContentInfo();
            // The defaults item wraps a new ContentInfo, so edits in that tab stay apart from the
            // project data until they are copied over by OnDefault.
            ViewModelItem defaultItem = new ViewModelItem(Resources.BookInfoSettingDialogDefaultTabHeader, workinfo, true);
            // Runs after the constructor, and ReadDefaultSettings blanks the three identifiers, so
            // the defaults item drops the date-based identifiers the constructor just generated.
            ReadDefaultSettings(defaultItem);
            Items.Add(defaultItem);
        }

        /// <summary>
        /// 「OK」ボタンが実行可能か判定する。
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>実行可否</returns>
        protected virtual bool CanOK(object parameter)
        {
            // OK is always enabled; rejection happens inside OnOK.
            return true;
        }

        /// <summary>
        /// 「OK」ボタンが実行された際の処理の定義です。
        /// </summary>
        protected virtual void OnOK()
        {

            // ISBN番号のバリデーションチェック
            if (!String.IsNullOrEmpty(DefaultItem.ISBN) && !new Regex(@"^([0-9]|-|X)+$").IsMatch(DefaultItem.ISBN))
            {
                // The ISBN pattern accepts one or more characters, each a digit, a hyphen or an
                // uppercase X. For example, digits joined by hyphens pass, while a space or a
                // lowercase x fails. Empty values are not checked. The defaults item is checked
                // first, and either failure shows the same warning and returns before anything is
                // saved.
                MessageManager.Warning(Resources.MessageWarningBookISBN);
                return;
            }
            if (!String.IsNullOrEmpty(BookInfoItem.ISBN) && !new Regex(@"^([0-9]|-|X)+$").IsMatch(BookInfoItem.ISBN))
            {
                MessageManager.Warning(Resources.MessageWarningBookISBN);
                return;
            }

            //アラビア語以外はナレーター情報はクリアする。
            if (Settings.Default.InputLanguage != (int)Commons.Types.InputLanguageTypes.ar)
            {
                // Only the project item's narrators are cleared; the defaults item's narrators are
                // still written to Settings later.
                BookInfoItem.Narrators = string.Empty;
            }
           
            try
            {
                // The save command receives the whole project item, and failures come back as
                // exceptions, not as a return value.
                ProjectCommands.SaveBookInfoCommand.Execute(BookInfoItem);
            }
            catch (CommandExecuteException ex)
            {
                // A cancel returns with no message. Any other command error shows the settings
                // error, and DialogResult stays unset in both cases.
                if (ex.ErrorType == ExecuteErrorType.Cancel)
                {
                    return;
                }
                MessageManager.Error(Resources.MessageErrorBookInfoSetting);
                return;
            }
            catch(Exception ex)
            {
                // 予期せぬエラーの場合。
                CommonFunctions.WriteLog(ex);
                // Unexpected exceptions are logged first and then show the same message as command
                // failures.
                MessageManager.Error(Resources.MessageErrorBookInfoSetting);
                return;
            }
            // DefaultValue保存
            SaveDefaultSettings(DefaultItem);

            // Reached only after the save succeeded and the defaults were written to Settings;
            // every failure path returns earlier, so defaults are never stored for a failed save.
            this.DialogResult = true;
        }

        /// <summary>
        /// 規定値の読み込み
        /// </summary>
        /// <param name="item">更新対象アイテム</param>
        protected void ReadDefaultSettings(ViewModelItem item) // 読み込み
        {
            // Identifiers are not among the stored defaults, so the defaults item always starts
            // with empty ones.
            item.IdentifierAll = String.Empty;
            item.IdentifierNoRuby = String.Empty;
            item.IdentifierTextually = String.Empty;

            // Each field is overwritten only when its stored setting is non-empty; otherwise the
            // fresh ContentInfo keeps its initial value.
            if (!String.IsNullOrEmpty(Settings.Default.DefaultBookInfoTitle))
            {
                item.Title = Settings.Default.DefaultBookInfoTitle;
            }
            if (!String.IsNullOrEmpty(Settings.Default.DefaultBookInfoCreators))
            {
                item.Writer = Settings.Default.DefaultBookInfoCreators;
            }
            if (!String.IsNullOrEmpty(Settings.Default.DefaultBookInfoSourcePublisher))
            {
                item.Publisher = Settings.Default.DefaultBookInfoSourcePublisher;
            }
            if (!String.IsNullOrEmpty(Settings.Default.DefaultBookInfoSourceDate))
            {
                item.PublishDate = Settings.Default.DefaultBookInfoSourceDate;
                // The mask is recomputed after the date is set so the combo box matches its
                // format; a stored four-digit year, for example, selects the first mask entry.
                item.UpdateSourceDateMask();
            }
            if (!String.IsNullOrEmpty(Settings.Default.DefaultBookInfoIsbn))
            {
                item.ISBN = Settings.Default.DefaultBookInfoIsbn;
            }
            // 編集言語により保存する既定値の変更
            if (Settings.Default.InputLanguage == (int)InputLanguageTypes.ja)
            {
                // Each input language has its own stored language setting; an input language other
                // than these three leaves the language unset.
                if (!String.IsNullOrEmpty(Settings.Default.DefaultBookInfoLanguage))
                {
                    // LanguageCode writes Model.Language directly, so the combo box shows it only
                    // if the code is in this item's filtered language list.
                    item.LanguageCode = Settings.Default.DefaultBookInfoLanguage;
                }
            }
            else if (Settings.Default.InputLanguage == (int)InputLanguageTypes.En)
            {
                if (!String.IsNullOrEmpty(Settings.Default.DefaultBookInfoLanguage_En))
                {
                    item.LanguageCode = Settings.Default.DefaultBookInfoLanguage_En;
                }
            }
            else if (Settings.Default.InputLanguage == (int)InputLanguageTypes.ar)
            {
                if (!String.IsNullOrEmpty(Settings.Default.DefaultBookInfoLanguage_Ar))
                {
                    item.LanguageCode = Settings.Default.DefaultBookInfoLanguage_Ar;
                }
            }

            if (!String.IsNullOrEmpty(Settings.Default.DefaultBookInfoPublisher))
            {
                item.CreateFacility = Settings.Default.DefaultBookInfoPublisher;
            }
            if (!String.IsNullOrEmpty(Settings.Default.DefaultBookInfoDate))
            {
                item.CreateYearMonth = Settings.Default.DefaultBookInfoDate;
            }
            if (!String.IsNullOrEmpty(Settings.Default.DefaultBookInfoNarrator))
            {
                item.Narrators = Settings.Default.DefaultBookInfoNarrator;
            }
        }

        /// <summary>
        /// 規定値の保存
        /// </summary>
        /// <param name="item">保存対象アイテム</param>
        protected void SaveDefaultSettings(ViewModelItem item) // 保存
        {
            // Mirrors ReadDefaultSettings field by field but writes without checks, empty values
            // included, so clearing a field in the defaults tab also clears that stored default.
            Settings.Default.DefaultBookInfoTitle = item.Title;
            Settings.Default.DefaultBookInfoCreators = item.Writer;
            Settings.Default.DefaultBookInfoSourcePublisher = item.Publisher;
            Settings.Default.DefaultBookInfoSourceDate = item.PublishDate;
            Settings.Default.DefaultBookInfoIsbn = item.ISBN;
            // 編集言語により保存する既定値の変更
            if (Settings.Default.InputLanguage == (int)InputLanguageTypes.ja)
            {
                // Chooses the same per-language setting that ReadDefaultSettings reads, so a
                // default saved under one input language is not seen under another.
                Settings.Default.DefaultBookInfoLanguage = item.LanguageCode;
            }
            else if (Settings.Default.InputLanguage == (int)InputLanguageTypes.En)
            {
                Settings.Default.DefaultBookInfoLanguage_En = item.LanguageCode;
            }
            else if (Settings.Default.InputLanguage == (int)InputLanguageTypes.ar)
            {
                Settings.Default.DefaultBookInfoLanguage_Ar = item.LanguageCode;
            }
            Settings.Default.DefaultBookInfoPublisher = item.CreateFacility;
            Settings.Default.DefaultBookInfoDate = item.CreateYearMonth;
            Settings.Default.DefaultBookInfoNarrator = item.Narrators;
        }

        /// <summary>
        /// コントロールからのバインド用のデータクラス
        /// </summary>
        public class ViewModelItem : ViewModelBase
        {
            /// <summary>
            /// 言語の選択肢
            /// </summary>
            protected ObservableCollection<ComboBoxItem> comboboxItemLanguageCollection = null;

            /// <summary>
            /// 日時の表現方法の選択肢
            /// </summary>
            protected ObservableCollection<ComboBoxItem> comboboxItemDateMaskCollection = null;

            /// <summary>
            /// 選択されている日時の表現方法
            /// </summary>
            protected ComboBoxItem dateMaskItem = null;

            /// <summary>
            /// デフォルトの入力フォーマット
            /// </summary>
            protected string publishDateMask = "yyyy-mm-dd";

            /// <summary>
            /// コントロールからのバインド用のデータクラスです。
            /// </summary>
            /// <param name="header">ヘッダ文字</param>
            /// <param name="info">ContentInfo</param>
            /// <param name="isDefault">true:起動時の書誌情報, false:書誌情報</param>
            public ViewModelItem(string header, ContentInfo info, bool isDefault)
            {
                // The language list starts from the enum, and the two removal steps that follow
                // trim it by input language and by which tab the item belongs to.
                comboboxItemLanguageCollection = ComboBoxItem.CreateItemCollectionByEnum(typeof(LanguageTyps), isDefault);

                // For a non-Arabic input language, the project item loses entry 1 and the defaults
                // item loses entry 2.
                if (Settings.Default.InputLanguage != (int)InputLanguageTypes.ar)
                {
                    if (isDefault == false)
                    {
                        comboboxItemLanguageCollection.RemoveAt(1);
                    }
                    else
                    {
                        comboboxItemLanguageCollection.RemoveAt(2);
                    }
                }
                // This runs after the first removal, so its indexes refer to the shortened list.
                // For English input, the project item first loses entry 1 and then entry 0 of what
                // remains, which removes the first two original entries. Japanese input skips this
                // step, and Arabic input skips only the first step.
                if (Settings.Default.InputLanguage != (int)InputLanguageTypes.ja)
                {
                    if (isDefault == false)
                    {
                        comboboxItemLanguageCollection.RemoveAt(0);
                    }
                    else
                    {
                        comboboxItemLanguageCollection.RemoveAt(1);
                    }
                }

                // UpdateSourceDateMask reads entries 0, 1 and 2 by position, so this list needs at
                // least three entries in that order.
                comboboxItemDateMaskCollection = ComboBoxItem.CreateItemCollectionByEnum(typeof(DateMaskTyps), false);

                // These are set before the language selection and the mask update because both
                // read Model.
                this.IsDefault = isDefault;
                this.Header = header;
                this.Model = info;

                // Only the project item gets a fallback language: the first list entry, used when
                // its model language is missing or not in the list. The defaults item can stay
                // with no selection.
                if (IsDefault == false && this.LanguageItem == null && this.comboboxItemLanguageCollection.Count > 0)
                {
                    this.LanguageItem = this.comboboxItemLanguageCollection[0];
                }

                // The mask is chosen to fit the current date's format, so the setter's truncation
                // only affects full-date values longer than 11 characters.
                this.UpdateSourceDateMask();

                //========================================================================
                // 選択中のプロジェクトの作成日時から数字のみを切り出し、識別子の初期値に埋め込む。
                // 識別子が未入力の場合のみ、設定を実施。
                //========================================================================
                Regex p = new Regex(@"[^0-9]"); 
                // Removes every non-digit, such as separators and spaces, from the selected
                // project's creation date text, so the result depends on the culture's date
                // format. A selected project must exist when the item is built.
                string dateTime = p.Replace(WindowStateManager.ProjectViewModel.SelectedItem.Model.CreationDate.ToString(),"");
                                
                // Each identifier is filled only when it is empty, so identifiers already saved
                // are kept. The three resource suffixes tell the variants apart while sharing the
                // same digit prefix.
                if (string.IsNullOrEmpty(Model.ContentID))
                {
                    Model.ContentID = dateTime + Resources.SuffixNoRuby;
                }
                if (string.IsNullOrEmpty(Model.ContentIDTextuallyRuby))
                {
                    Model.ContentIDTextuallyRuby = dateTime + Resources.SuffixOriginalRuby;
                }
                if (string.IsNullOrEmpty(Model.ContentIDAllRuby))
                {
                    Model.ContentIDAllRuby = dateTime + Resources.SuffixAllRuby;
                }


                //========================================================================
                // 編集言語に現在の入力言語を設定する。
                //========================================================================
                // Convert int to InputLanguageTypes
                InputLanguageTypes language = (InputLanguageTypes)(Properties.Settings.Default.InputLanguage);
                // Convert InputLanguageTypes to String
                this.Model.EditLanguage = language.ToString();
            }


            /// <summary>
            /// コンボボックスの言語リスト
            /// </summary>
            /// <value>言語リスト</value>
            public ObservableCollection<ComboBoxItem> ComboBoxItemLanguage
            {
                get { return (this.comboboxItemLanguageCollection); }
            }

            /// <summary>
            ///  コンボボックスの日時の表現リスト
            /// </summary>
            /// <value>日時の表現リスト</value>
            public ObservableCollection<ComboBoxItem> ComboBoxItemDateMask
            {
                get { return (this.comboboxItemDateMaskCollection); }
            }

            /// <summary>
            /// 「起動時の書誌情報」データかどうか
            /// </summary>
            public bool IsDefault
            {
                get;
                protected set;
            }

            /// <summary>
            /// タブ選択状態かどうか
            /// </summary>
            public bool IsSelected
            {
                // CanDefault reads this flag on the project item; nothing in this class sets it.
                get;
                set;
            }

            /// <summary>
            /// ContentInfoモデル
            /// </summary>
            public ContentInfo Model
            {
                // Set once in the constructor, and every data property reads or writes through it,
                // so edits in the project tab change the ContentInfo object that OnReflesh
                // received.
                get;
                protected set;
            }

            /// <summary>
            /// タブのタイトル
            /// </summary>
            public string Header
            {
                get;
                set;
            }

            /// <summary>
            /// 書名
            /// </summary>
            public string Title
            {
                get
                {
                    return (this.Model.Title);
                }
                set
                {
                    this.Model.Title = value;
                   this.OnPropertyChanged("Title");
                }
            }

            /// <summary>
            /// 著作者
            /// </summary>
            public string Writer
            {
                get
                {
                    // Joins creators with Environment.NewLine. The setter splits only on CR LF and
                    // drops empty entries, so writers separated by a blank line come back as two
                    // entries with one newline between them.
                    StringBuilder sb = new StringBuilder();
                    foreach (string creator in this.Model.Creators)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(Environment.NewLine);
                        }
                        sb.Append(creator);
                    }
                    return sb.ToString();
                }
                set
                {
                    // The value must not be null, since it is split directly after the list is
                    // cleared.
                    this.Model.Creators.Clear();
                    foreach (string item in value.Split(new string[] { "\r\n" },
                                    StringSplitOptions.RemoveEmptyEntries))
                    {
                        this.Model.Creators.Add(item);
                    }
                    this.OnPropertyChanged("Writer");
                }
            }

            /// <summary>
            /// 出版社
            /// </summary>
            public string Publisher
            {
                get
                {
                    // Publisher is the source publication's publisher (SourcePublisher). The
                    // production publisher that GetErrorData requires is exposed as
                    // CreateFacility.
                    return (this.Model.SourcePublisher);
                }
                set
                {
                    this.Model.SourcePublisher = value;
                   this.OnPropertyChanged("Publisher");
                }
            }

            /// <summary>
            /// 出版年月日
            /// </summary>
            public string PublishDate
            {
                get
                {
                    // Maps to SourceDate. Setting it does not update the mask, so callers that
                    // load a new date call UpdateSourceDateMask afterwards, as OnDefault and
                    // ReadDefaultSettings do.
                    return (this.Model.SourceDate);
                }
                set
                {
                    this.Model.SourceDate = value;
                   this.OnPropertyChanged("PublishDate");
                }
            }

            /// <summary>
            /// 出版年月日の入力規則文字列
            /// </summary>
            public string PublishDateMask
            {
                get { return (this.publishDateMask); }
                set
                {
                    this.publishDateMask = value;
                    this.OnPropertyChanged("PublishDateMask");
                }
            }

            /// <summary>
            /// 出版年月日の表現選択リスト
            /// </summary>
            public ComboBoxItem DateMaskItem
            {
                get { return (this.dateMaskItem); }
                set
                {
                    // Chooses the mask by comparing the display text with resource strings, and
                    // the value must be non-null. The year mask cuts a yyyy-mm-dd value to its
                    // first four characters and the year-month mask to seven. Any other selection
                    // keeps up to 11 characters. Each cut goes through PublishDate, so its change
                    // notification fires too.
                    this.dateMaskItem = value;
                    // 表示と内部の実値
                    if (dateMaskItem.DisplayString.Equals(Resources.DateMaskTyps_Year))
                    {
                        this.PublishDateMask = "{char:4:0-9}";
                        if (!string.IsNullOrEmpty(PublishDate))
                        {
                            if (PublishDate.Length > 4)
                            {
                                PublishDate = PublishDate.Substring(0, 4);
                            }
                        }
                    }
                    else if (dateMaskItem.DisplayString.Equals(Resources.DateMaskTyps_YearMonth))
                    {
                        this.PublishDateMask = "yyyy-mm";
                        if (!string.IsNullOrEmpty(PublishDate))
                        {
                            if (PublishDate.Length > 7)
                            {
                                PublishDate = PublishDate.Substring(0, 7);
                            }
                        }
                    }
                    else
                    {
                        this.PublishDateMask = "yyyy-mm-dd"; // デフォルト規定値
                        if (!string.IsNullOrEmpty(PublishDate))
                        {
                            if (PublishDate.Length > 11)
                            {
                                PublishDate = PublishDate.Substring(0, 11);
                            }
                        }
                    }
                    this.OnPropertyChanged("DateMaskItem");
                }
            }

            /// <summary>
            /// ISBN/ISCN
            /// </summary>
            public string ISBN
            {
                get
                {
                    return (this.Model.Isbn);
                }
                set
                {
                    this.Model.Isbn = value;
                   this.OnPropertyChanged("ISBN");
                }
            }

            /// <summary>
            /// 制作物の言語
            /// </summary>
            public string LanguageCode
            {
                get
                {
                    // Derived from the matched list item, not from Model.Language, so a code
                    // missing from this item's list reads back as null. The setter raises
                    // LanguageItem's notification so the combo box picks up the new code.
                    if (this.LanguageItem == null) return null;
                    return this.LanguageItem.ValueString;
                }
                set
                {
                    this.Model.Language = value;
                    this.OnPropertyChanged("LanguageItem");
                }
            }

            /// <summary>
            /// 制作物の言語
            /// </summary>
            public ComboBoxItem LanguageItem
            {
                get
                {
                    // A linear search on ValueString where the first match wins; a null model
                    // language returns null before the search.
                    if (this.Model.Language == null) return null;
                    foreach (ComboBoxItem item in this.comboboxItemLanguageCollection)
                    {
                        if (item.ValueString.Equals(this.Model.Language))
                        {
                            return item;
                        }
                    }
                    return null;
                }
                set
                {
                    // The value must be non-null because its ValueString is read directly.
                    this.Model.Language = value.ValueString;
                   this.OnPropertyChanged("LanguageItem");
                }
            }

            /// <summary>
            /// 制作発行者
            /// </summary>
            public string CreateFacility
            {
                get
                {
                    // Maps to Model.Publisher, which GetErrorData checks and SetEasyData fills.
                    return (this.Model.Publisher);
                }
                set
                {
                    this.Model.Publisher = value;
                   this.OnPropertyChanged("CreateFacility");
                }
            }

            /// <summary>
            /// 制作年月
            /// </summary>
            public string CreateYearMonth
            {
                get
                {
                    // Maps to Model.Date, the field that GetErrorData requires and SetEasyData
                    // fills with the current date.
                    return (this.Model.Date);
                }
                set
                {
                    this.Model.Date = value;
                   this.OnPropertyChanged("CreateYearMonth");
                }
            }

            /// <summary>
            /// 識別子
            /// </summary>
            public string IdentifierNoRuby
            {
                get
                {
                    // The three identifier properties map to ContentID, ContentIDTextuallyRuby and
                    // ContentIDAllRuby, the same fields the constructor seeds with suffixed
                    // digits.
                    return this.Model.ContentID;
                }
                set
                {
                    this.Model.ContentID = value;
                   this.OnPropertyChanged("IdentifierNoRuby");
                }
            }

            /// <summary>
            /// 識別子
            /// </summary>
            public string IdentifierTextually
            {
                get
                {
                    return this.Model.ContentIDTextuallyRuby;
                }
                set
                {
                    this.Model.ContentIDTextuallyRuby = value;
                   this.OnPropertyChanged("IdentifierTextually");
                }
            }

            /// <summary>
            /// 識別子
            /// </summary>
            public string IdentifierAll
            {
                get
                {
                    return this.Model.ContentIDAllRuby;
                }
                set
                {
                    this.Model.ContentIDAllRuby = value;
                   this.OnPropertyChanged("IdentifierAll");
                }
            }
            /// <summary>
            /// ナレータ
            /// </summary>
            /// <value>リストで保持している値を改行で接続して表示</value>
            public string Narrators
            {
                get {
                    // Uses the same join and split rules as Writer: joined with
                    // Environment.NewLine, split on CR LF with empty lines dropped.
                    StringBuilder sb = new StringBuilder();
                    foreach (string narrator in this.Model.Narrators)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(Environment.NewLine);
                        }
                        sb.Append(narrator);
                    }
                    return sb.ToString();
                }
                set
                {
                    // The value must be non-null; OnOK sets it to an empty string, which clears
                    // the list.
                    this.Model.Narrators.Clear();
                    foreach (string item in value.Split(new string[] { "\r\n" },
                                    StringSplitOptions.RemoveEmptyEntries))
                    {
                        this.Model.Narrators.Add(item);
                    }
                    this.OnPropertyChanged("Narrators");
                }

            }

            //====================================================================
            // 画面制御のプロパティ
            //====================================================================

            /// <summary>
            /// 識別子専用のGridの表示・非表示
            /// </summary>
            /// <value>Visibility.Visible:表示、 Visibility.Collaped:非表示</value>
            public Visibility GrdIdentifierVisibility
            {
               get {
                  // The identifier grid is hidden when the restricted TTS setting is on, and
                  // RowIdentifierHeight lets that row shrink to its content.
                  if (Settings.Default.RestrictedTtsFunction) return Visibility.Collapsed;
                  return Visibility.Visible;
               }
            }


            /// <summary>
            /// 識別子専用のGridの高さ
            /// </summary>
            /// <value>グリッドの高さ</value>
            public GridLength RowIdentifierHeight
            {
               get {
                  // With the grid hidden, Auto gives the row only the space its content needs;
                  // otherwise the row takes a 5-star share of the height.
                  if (Settings.Default.RestrictedTtsFunction)
                     return GridLength.Auto;

                  return new GridLength(5, GridUnitType.Star);
               }
            }

            /// <summary>
            /// ラベル列の幅
            /// </summary>
            /// <value>ラベル列の幅</value>
            public GridLength ColRequiredLabel
            {
               get {
                  // Any Windows language setting other than 0 widens the layout: 80 instead of 40
                  // here, 250 instead of 170 for the label area, and 130 instead of 80 for the
                  // date area.
                  if (Settings.Default.WindowsLanguage != 0)
                     return new GridLength(80);

                  return new GridLength(40);
               }
            }

            /// <summary>
            /// 項目エリアの幅
            /// </summary>
            /// <value>項目エリアの幅</value>
            public GridLength ColLabelArea
            {
               get {
                  if (Settings.Default.WindowsLanguage != 0)
                     return new GridLength(250);

                  return new GridLength(170);
               }
            }

            /// <summary>
            /// 作成年月定専用のGridの幅
            /// </summary>
            public GridLength ColYMDArea
            {
                get {
                    if (Settings.Default.WindowsLanguage != 0)
                        return new GridLength(130);

                    return new GridLength(80);
                }
            }

            /// <summary>
            /// ナレーター入力欄の行情報
            /// </summary>
            public GridLength RowNarratorHeight
            {
                get {
                    // The narrator row has height only for Arabic input, which matches OnOK
                    // clearing narrators for every other language.
                    if (Settings.Default.InputLanguage == (int)Commons.Types.InputLanguageTypes.ar)
                        return new GridLength(2, GridUnitType.Star);

                    return new GridLength(0);
                }
            }

            /// <summary>
            /// 作成日の表現方法を発行日yyyy-mm-ddの内容から判定して補正。
            /// </summary>
            public void UpdateSourceDateMask()
            {
                // Picks the mask by exact pattern. Four digits select entry 0, four digits with a
                // hyphen and two digits select entry 1, and anything else, including empty or a
                // one-digit month, selects entry 2.
                if (string.IsNullOrEmpty(Model.SourceDate))
                {
                    this.DateMaskItem = this.comboboxItemDateMaskCollection[2];  // yyyy-mm-dd
                }
                else if (Regex.IsMatch(Model.SourceDate, "^[0-9][0-9][0-9][0-9]$"))   // yyyy --> yyyyに変更
                {
                    this.DateMaskItem = this.comboboxItemDateMaskCollection[0];  // yyyy
                }
                else if (Regex.IsMatch(Model.SourceDate, "^[0-9][0-9][0-9][0-9]-[0-9][0-9]$"))  // yyyy-mm --> yyyy-mmに変更
                {
                    this.DateMaskItem = this.comboboxItemDateMaskCollection[1];  // yyyy-mm
                }
                else
                {
                    this.DateMaskItem = this.comboboxItemDateMaskCollection[2];  // yyyy-mm-dd
                }
            }

            /// <summary>
            /// 他から個別にコピー
            /// </summary>
            /// <param name="sourceItem">コピー対象</param>
            public void Copy(ViewModelItem sourceItem)
            {
                // Each field is copied only when the source value is non-empty, so blank defaults
                // leave the target's current values alone. Writer and Narrators pass through the
                // join-and-split round trip.
                if (sourceItem.Title != null && sourceItem.Title.Length > 0)
                {
                    this.Title = sourceItem.Title;
                }
                if (sourceItem.Writer != null && sourceItem.Writer.Length > 0)
                {
                    this.Writer = sourceItem.Writer;
                }
                if (sourceItem.Publisher != null && sourceItem.Publisher.Length > 0)
                {
                    this.Publisher = sourceItem.Publisher;
                }
                if (sourceItem.PublishDate != null && sourceItem.PublishDate.Length > 0)
                {
                    // Copying the date does not reset the mask; OnDefault calls
                    // UpdateSourceDateMask right after Copy.
                    this.PublishDate = sourceItem.PublishDate;
                }
                if (sourceItem.ISBN != null && sourceItem.ISBN.Length > 0)
                {
                    this.ISBN = sourceItem.ISBN;
                }
                // A non-empty LanguageCode can only come from a matched LanguageItem, so that item
                // has a value here. The target shows the copied code only if the code is also in
                // the target's own language list.
                if(!string.IsNullOrEmpty(sourceItem.LanguageCode)
                    && !sourceItem.LanguageCode.Equals("None"))
                {
                    this.LanguageCode = sourceItem.LanguageItem.ValueString;
                }
                if (sourceItem.CreateFacility != null && sourceItem.CreateFacility.Length > 0)
                {
                    this.CreateFacility = sourceItem.CreateFacility;
                }
                if (sourceItem.CreateYearMonth != null && sourceItem.CreateYearMonth.Length > 0)
                {
                    this.CreateYearMonth = sourceItem.CreateYearMonth;
                }
                if (sourceItem.Narrators != null && sourceItem.Narrators.Length > 0)
                {
                    this.Narrators = sourceItem.Narrators;
                }
            }

        }
    }
}
