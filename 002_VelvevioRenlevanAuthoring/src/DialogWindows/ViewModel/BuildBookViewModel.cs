/*
 * Drives the book-build dialog: it loads the last build options from application settings into
 * bindable properties, whose setters keep dependent flags in step. On Start it stores the options,
 * runs ProjectCommands.BuildBookCommand with a fixed fourteen-slot argument array, then optionally
 * validates the result and starts the quick player. The DaisyType setter is the hub for the UI
 * state, choosing the tab and the text, audio and division flags for each format. The
 * isExportSetting flag, fixed by the constructor used, decides whether the bound export path is
 * shown, whether the ruby options act as independent checkboxes or an exclusive choice, and which
 * settings keys are read and written. Validation runs an external checker inside a
 * ProcessingDialog worker and parses its XML or text output into error items, which Validate shows
 * in a separate dialog.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;

using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commands;
using System.Diagnostics;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>デイジー作成ビューモデル</summary>
    public class BuildBookViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Values equal tab positions: the DaisyType setter casts them to int and assigns
        /// SelectedTabIndex, so Daisy202 selects tab 0, Daisy30 tab 1 and EPUB3 tab 2. Reordering
        /// the members changes which tab opens.
        /// </summary>
        private enum DaisyTypeTab { Daisy202 = 0, Daisy30 = 1, EPUB3 = 2 };

        #region フィールド
        /// <summary>既存ファイル削除指定</summary>
        protected int isClearExistFile = 1;

        /// <summary>デイジー種別コンボボックスアイテム一覧</summary>
        protected ObservableCollection<ComboBoxItem> comboItemDaisyTypeCollection;
        /// <summary>選択デイジー種別</summary>
        protected Commons.Types.DaisyTypes selectedDaisyType = Commons.Types.DaisyTypes.Daisy3_AudioFullText;
        /// <summary>オーディオデイジーフラグ</summary>
        protected bool isAudioDaisy;

        /// <summary>音声種別コンボボックスアイテム一覧</summary>
        protected ObservableCollection<ComboBoxItem> comboItemAudioTypeCollection;
        /// <summary>選択音声種別</summary>
        protected Commons.Types.AudioTypes selectedAudioType = Commons.Types.AudioTypes.Mp3_64kbps_M;

        /// <summary>スキップ可能項目ビューモデル</summary>
        protected SkippableViewModel skippableItem = new SkippableViewModel(false);

        /// <summary>デイジーファイルの出力場所</summary>
        protected string exportFolder;

        /// <summary>テキストデイジラジオボタンの状態</summary>
        protected bool isTextDaisy = true;
        /// <summary>分割データファイル判定</summary>
        private Velvevio.Utility.Content.Single.Convert.Core.ConvertInfo.DivTextFile divFileUnit
            = Velvevio.Utility.Content.Single.Convert.Core.ConvertInfo.DivTextFile.Section;
        /// <summary>テキスト分割選択可否</summary>
        protected bool canTextDivSelect;
        /// <summary>詳細設定定義への組込みフラグ</summary>
        protected bool isExportSetting = true;
        /// <summary>自動転送フラグ</summary>
        protected bool isTransferFile;
        /// <summary>オープンフォルダフラグ</summary>
        protected bool isOpenFolder;
        /// <summary>頁情報非表示フラグ</summary>
        protected bool isPageHidden;
        /// <summary>TTS警告非表示</summary>
        protected bool isWarningHidden;
        /// <summary>バリデータ起動フラグ</summary>
        protected bool isValidator = true;
        /// <summary>終了メッセージ使用フラグ</summary>
        protected bool isEndMessage = true;
        /// <summary>バリデータ結果出力</summary>
        private StringBuilder validationOutputSB = new StringBuilder();
        /// <summary>ダイアログ有効性</summary>
        protected bool isDialogEnable = true;
        /// <summary>簡易再生有効性</summary>
        protected bool isExecQAPlayer = true;
        /// <summary>簡易再生選択可能性</summary>
        protected bool isExecQAPlayerSelect = true;

        /// <summary>ファイルコピー可否</summary>
        protected bool isCopyFile = true;

        /// <summary>
        /// These three ruby flags are read directly by CanStart, OnStart and SetDefaultSetting.
        /// LoadDefaultSetting overwrites the true initial values from either the build keys or the
        /// quick-play keys, depending on the constructor used.
        /// </summary>
        private bool isAllRubyOutput = true;
        private bool isOriginalRubyOutput = true;
        private bool isNoRubyOutput = true;

        /// <summary>開始ボタンクリックイベント</summary>
        protected BaseCommand startCommand;
        /// <summary>選択中のタブインデックス</summary>
        protected int selectedTabIndex;
        /// <summary>文字セットコンボボックスアイテム一覧</summary>
        protected ObservableCollection<ComboBoxItem> comboboxItemCharSetCollection;

        #endregion

        #region コンストラクタ

        /// <summary>デイジー作成ダイアログビューモデル</summary>
        public BuildBookViewModel()
            : base()
        {
            // An empty path selects the branch of LoadDefaultSetting that reads the saved export
            // path together with the build-specific flags and ruby keys.
            LoadDefaultSetting(string.Empty);
        }

        /// <summary>デイジー作成ダイアログビューモデル
        /// 詳細設定定義出力が使えない場合に使用
        /// </summary>
        /// <param name="exportPath">デイジー出力フォルダパス</param>
        public BuildBookViewModel(string exportPath)
            : base()
        {
            // Must run before LoadDefaultSetting. With isExportSetting false, the ruby setters
            // become exclusive, the ExportFolder getter returns an empty string and
            // IsExecQAPlayerSelect reports false. The exportFolder field still holds exportPath,
            // and CanStart and OnStart use that field.
            this.IsExportSetting = false;
            // Set directly because the path-based branch of LoadDefaultSetting does not read
            // IsExecQAPlayer from settings, so quick playback after the build stays on.
            this.isExecQAPlayer = true;
            this.LoadDefaultSetting(exportPath);

        }

        #endregion

        #region プロパティ(バインド変数）

        public int DaisyType
        {
            // A value that differs from the current one but is not a defined DaisyTypes member
            // leaves the selection unchanged, yet still raises the three notifications. The switch
            // below runs on every set, even with an unchanged value, so assigning the current
            // value again refreshes the tab and the text, audio and division flags.
            set
            {
                int newVal = value;
                if ((int)selectedDaisyType != value)
                {
                    if (Enum.IsDefined(typeof(Commons.Types.DaisyTypes), newVal))
                    {
                        selectedDaisyType = (Commons.Types.DaisyTypes)newVal;
                    }
                    OnPropertyChanged("DaisyType");
                    // IsCopyFile and IsCopyFileEnable are computed from the selected type (copying
                    // is only enabled for the two EPUB3 types), so bindings must be told to
                    // re-read them.
                    OnPropertyChanged("IsCopyFile");
                    OnPropertyChanged("IsCopyFileEnable");
                }
                // Reset to true on every set; the getter still ANDs it with isExportSetting, so on
                // the path-based dialog the option stays unavailable.
                this.IsExecQAPlayerSelect = true;
                switch (selectedDaisyType)
                {
                    case Commons.Types.DaisyTypes.Daisy3_TextNCX:
                        // Text
                        this.IsTextDaisy = true;
                        this.CanTextDivSelect = true;
                        // The IsDaisy202AudioNotSelected setter ignores the assigned value and
                        // only raises the notification; its getter derives the result from
                        // selectedDaisyType.
                        this.IsDaisy202AudioNotSelected = true;

                        this.IsAudioDaisy = false;
                        this.SelectedTabIndex = (int)DaisyTypeTab.Daisy30;
                        break;
                    case Commons.Types.DaisyTypes.Daisy3_AudioFullText:
                        // Text
                        this.IsTextDaisy = true;
                        this.CanTextDivSelect = true;

                        this.IsAudioDaisy = true;
                        this.IsDaisy202AudioNotSelected = true;
                        this.SelectedTabIndex = (int)DaisyTypeTab.Daisy30;
                        break;
                    case Commons.Types.DaisyTypes.Daisy3_AudioNCX:
                        // Text
                        this.IsTextDaisy = false;
                        this.CanTextDivSelect = false;

                        this.IsAudioDaisy = true;
                        this.IsDaisy202AudioNotSelected = true;
                        this.SelectedTabIndex = (int)DaisyTypeTab.Daisy30;
                        break;
                    // Text division is disabled here because OnStart forces project-level division
                    // for this type, and CanStart skips the ruby check for it.
                    case Commons.Types.DaisyTypes.Daisy2_AudioNcc:
                        this.IsTextDaisy = true;

                        this.IsAudioDaisy = true;
                        this.CanTextDivSelect = false;
                        this.IsDaisy202AudioNotSelected = false;
                        this.SelectedTabIndex = (int)DaisyTypeTab.Daisy202;
                        break;
                    case Commons.Types.DaisyTypes.Daisy2_AudioFullText:
                        // Text
                        this.IsTextDaisy = true;
                        this.CanTextDivSelect = true;

                        this.IsAudioDaisy = true;
                        this.IsDaisy202AudioNotSelected = true;
                        this.SelectedTabIndex = (int)DaisyTypeTab.Daisy202;
                        break;
                    case Commons.Types.DaisyTypes.EPUB3:
                        // Text
                        this.IsTextDaisy = true;
                        this.CanTextDivSelect = false;

                        this.IsAudioDaisy = false;
                        this.IsDaisy202AudioNotSelected = true;
                        this.SelectedTabIndex = (int)DaisyTypeTab.EPUB3;
                        break;
                    case Commons.Types.DaisyTypes.EPUB3_MediaOverlays:
                        // Text
                        this.IsTextDaisy = true;
                        this.CanTextDivSelect = false;

                        this.IsAudioDaisy = true;
                        this.IsDaisy202AudioNotSelected = true;
                        this.SelectedTabIndex = (int)DaisyTypeTab.EPUB3;
                        break;
                    // Any other DaisyTypes member lands here and gets the same flags as a DAISY 3
                    // audio book on tab 1, with text division disabled.
                    default:
                        // Text
                        this.IsTextDaisy = true;
                        this.CanTextDivSelect = false;

                        this.IsAudioDaisy = true;
                        this.IsDaisy202AudioNotSelected = true;
                        this.SelectedTabIndex = (int)DaisyTypeTab.Daisy30;
                        break;
                }
            }
            get
            {
                return (int)selectedDaisyType;
            }
        }

        /// <summary>デイジー種別コンボボックス</summary>
        public ObservableCollection<ComboBoxItem> ComboItemDaisyType
        {
            get
            {
                if (comboItemDaisyTypeCollection == null)
                {
                    // Builds the list once from the DaisyTypes enum, then removes the item at
                    // index 4. The null check ensures later reads do not remove a second item.
                    comboItemDaisyTypeCollection = ComboBoxItem.CreateItemCollectionByEnum(typeof(Commons.Types.DaisyTypes), false);
                    comboItemDaisyTypeCollection.RemoveAt(4);
                }
                return comboItemDaisyTypeCollection;
            }
        }

        /// <summary>
        /// Set by the DaisyType setter: false for Daisy3_TextNCX and EPUB3, true for every other
        /// type.
        /// </summary>
        public bool IsAudioDaisy
        {
            set
            {
                isAudioDaisy = value;
                OnPropertyChanged("IsAudioDaisy");
            }
            get
            {
                return isAudioDaisy;
            }
        }

        public int AudioType
        {
            // As with DaisyType, an undefined number is ignored and the previous choice is kept.
            // Unlike DaisyType, no change notification is raised, so a bound control is not told
            // about changes made in code.
            set
            {
                int newVal = value;
                if ((int)selectedAudioType != value)
                {
                    if (Enum.IsDefined(typeof(Commons.Types.AudioTypes), newVal))
                    {
                        selectedAudioType = (Commons.Types.AudioTypes)newVal;
                    }

                }
            }
            get
            {
                return (int)selectedAudioType;
            }
        }

        /// <summary>音声種別コンボボックス</summary>
        public ObservableCollection<ComboBoxItem> ComboItemAudioType
        {
            get
            {
                if (comboItemAudioTypeCollection == null)
                {
                    // When the project's sampling rate is 22050 Hz, the item at index 3 is dropped
                    // from the enum-built list. The collection is built only once, so a later
                    // change of sampling rate is not reflected while this view model lives.
                    comboItemAudioTypeCollection = ComboBoxItem.CreateItemCollectionByEnum(typeof(Commons.Types.AudioTypes), false);
                    if (DaisyAuthoringSingleton.Instance.GetProjectElement().SamplingRate == 22050)
                    {
                        comboItemAudioTypeCollection.RemoveAt(3);
                    }
                }
                return comboItemAudioTypeCollection;
            }
        }

        /// <summary>デイジーファイルの出力場所</summary>
        public string ExportFolder
        {
            set
            {
                exportFolder = value;
                OnPropertyChanged("ExportFolder");
            }
            get
            {
                // Bindings see an empty path when the dialog was opened with a fixed export path.
                // CanStart, OnStart and SetDefaultSetting read the exportFolder field instead, so
                // they still use the path given to the constructor.
                if (!this.isExportSetting)
                {
                    return string.Empty;
                }

                return exportFolder;
            }
        }

        /// <summary>ビルド成功後にアプリケーション側へ詳細設定定義を組込むかのフラグ
        /// ※初期値：true、詳細設定定義出力未使用時にコンストラクタで直接falseを設定</summary>
        public bool IsExportSetting
        {
            // Only the path-based constructor sets this to false. The same flag turns the ruby
            // setters into an exclusive choice and gates IsExecQAPlayerSelect and
            // IsCopyFileEnable.
            set
            {
                isExportSetting = value;
                OnPropertyChanged("IsExportSetting");
            }
            get
            {
                return isExportSetting;
            }
        }

        /// <summary>バリデータ起動フラグ</summary>
        public bool IsValidator
        {
            // Write-only; OnStart reads the field to decide whether Validate runs after DAISY 3
            // and EPUB3 builds.
            set
            {
                this.isValidator = value;
            }
        }

        /// <summary>終了メッセージ起動フラグ</summary>
        public bool IsEndMessage
        {
            // Write-only; when false, and the last slot of the build arguments is false, OnStart
            // shows no completion message.
            set
            {
                this.isEndMessage = value;
            }
        }

        /// <summary>既存ファイル削除指定</summary>
        public int IsClearExistFile
        {
            // Write-only; the int is passed unchanged as the second slot of the build command's
            // arguments.
            set
            {
                this.isClearExistFile = value;
            }
        }

        /// <summary>ダイアログ操作可制御フラグ</summary>
        public bool IsDialogEnable
        {
            // OnStart sets this false while a build runs and restores it in its finally block; it
            // also ignores further clicks while the flag is false.
            get
            {
                return this.isDialogEnable;
            }
            set
            {
                this.isDialogEnable = value;
                OnPropertyChanged("IsDialogEnable");
            }
        }

        /// <summary>選択中のタブインデックス</summary>
        public int SelectedTabIndex
        {
            get
            {
                return selectedTabIndex;
            }
            set
            {
                selectedTabIndex = value;
                OnPropertyChanged("SelectedTabIndex");
            }
        }

        /// <summary>テキストデイジラジオボタンの状態</summary>
        public bool IsTextDaisy
        {
            set
            {
                isTextDaisy = value;
                OnPropertyChanged("IsTextDaisy");
            }
            get
            {
                return isTextDaisy;
            }
        }

        /// <summary>分割データファイル判定</summary>
        public Velvevio.Utility.Content.Single.Convert.Core.ConvertInfo.DivTextFile IsDivision
        {
            // The chosen division unit only takes effect for the DAISY 3 types and
            // Daisy2_AudioFullText. OnStart overrides it with Project for the NCC type and with
            // Section for both EPUB3 types.
            set
            {
                divFileUnit = value;
                OnPropertyChanged("IsDivision");
            }
            get
            {
                return divFileUnit;
            }
        }

        /// <summary>テキスト分割選択可否</summary>
        public bool CanTextDivSelect
        {
            set
            {
                this.canTextDivSelect = value;
                OnPropertyChanged("CanTextDivSelect");
            }
            get
            {
                return this.canTextDivSelect;
            }
        }

        /// <summary>スキップ可能項目ビューモデル</summary>
        public SkippableViewModel SkippableItem
        {
            get
            {
                return skippableItem;
            }
        }

        /// <summary>文字セットコンボボックス</summary>
        public ObservableCollection<ComboBoxItem> ComboBoxItemCharSet
        {
            get
            {
                if (comboboxItemCharSetCollection == null)
                {
                    // Example: if the enum produced items A, B and C, removing index 1 leaves A
                    // and C; for an input language other than Japanese, removing index 0 then
                    // leaves only C. The list is built once, so a later language change is not
                    // reflected.
                    comboboxItemCharSetCollection = ComboBoxItem.CreateItemCollectionByEnum(typeof(Commons.Types.CharSetTypes), false);
                    comboboxItemCharSetCollection.RemoveAt(1);

                    if (Properties.Settings.Default.InputLanguage != (int)Commons.Types.LanguageType.Japanese)
                    {
                        comboboxItemCharSetCollection.RemoveAt(0);
                    }
                }
                return comboboxItemCharSetCollection;
            }
        }

        /// <summary>ユーザーが選択した文字セット</summary>
        public int CharSet
        {
            // OnStart treats this as a code page and passes Encoding.GetEncoding(CharSet) to the
            // build command. LoadDefaultSetting fills it from the key for the current input
            // language; for any other language it stays 0, which GetEncoding maps to the system
            // default encoding.
            get;
            set;
        }

        /// <summary>Xhtml11出力指定</summary>
        public bool IsXhtml11
        {
            // Loaded from BuildBook202Xhtml11 by LoadDefaultSetting and passed straight through to
            // the build command after the copy path.
            get;
            set;
        }

        /// <summary>全ルビ出力指定</summary>
        public bool IsAllRubyOutput
        {
            // When isExportSetting is false, the three ruby properties act as radio buttons: any
            // assignment, true or false, makes this option the only one set and notifies the other
            // two. Otherwise each flag is stored on its own, and CanStart requires at least one of
            // the three for every type except Daisy2_AudioNcc.
            set
            {
                if (isExportSetting == false)
                {
                    isAllRubyOutput = true;
                    isOriginalRubyOutput = false;
                    isNoRubyOutput = false;
                    
                    OnPropertyChanged("IsOriginalRubyOutput");
                    OnPropertyChanged("IsNoRubyOutput");
                }
                else
                {
                    isAllRubyOutput = value;
                }
            }
            get
            {
                return isAllRubyOutput;
            }
        }

        /// <summary>原文ルビ出力指定</summary>
        public bool IsOriginalRubyOutput
        {
            // Same exclusive rule as IsAllRubyOutput, with this option as the one forced on when
            // isExportSetting is false.
            set
            {
                if (isExportSetting == false)
                {
                    isOriginalRubyOutput = true;
                    isAllRubyOutput = false;
                    isNoRubyOutput = false;

                    OnPropertyChanged("IsAllRubyOutput");
                    OnPropertyChanged("IsNoRubyOutput");
                }
                else
                {
                    isOriginalRubyOutput = value;
                }
            }
            get
            {
                return isOriginalRubyOutput;
            }
        }

        /// <summary>ルビ出力なし指定</summary>
        public bool IsNoRubyOutput
        {
            // Same exclusive rule again. With export settings on, setting only this flag makes
            // OnStart pass NoRuby alone in the ruby argument.
            set
            {
                if (isExportSetting == false)
                {
                    isNoRubyOutput = true;
                    isAllRubyOutput = false;
                    isOriginalRubyOutput = false;

                    OnPropertyChanged("IsAllRubyOutput");
                    OnPropertyChanged("IsOriginalRubyOutput");
                }
                else
                {
                    isNoRubyOutput = value;
                }
            }
            get
            {
                return isNoRubyOutput;
            }
        }


        /// <summary>簡易再生の可否</summary>
        public bool IsExecQAPlayer
        {
            // After a successful build, OnStart reads the field and, when it is true, runs
            // StartQAPlayerForBuildbookCommand with the type and the file path chosen for
            // validation.
            set
            {
                isExecQAPlayer = value;
                OnPropertyChanged("IsExecQAPlayer");
            }
            get
            {
                return isExecQAPlayer;
            }
        }

        /// <summary>簡易再生の選択可否</summary>
        public bool IsExecQAPlayerSelect
        {
            set
            {
                isExecQAPlayerSelect = value;
                OnPropertyChanged("IsExecQAPlayerSelect");
            }
            get
            {
                // The bitwise & on two bools gives the same result as && without short-circuiting.
                // The path-based dialog therefore always reports false, which also keeps OnStart
                // from opening the export folder.
                return isExecQAPlayerSelect & isExportSetting;
            }
        }

        /// <summary>自動転送可否</summary>
        public bool IsTransferFile
        {
            set
            {
                // Passed to the build command after the encoding, and saved to settings only in
                // export-setting mode.
                isTransferFile = value;
                OnPropertyChanged("IsTransferFile");
            }
            get
            {
                return isTransferFile;
            }
        }

        /// <summary>ファイルコピー有効性</summary>
        public bool IsCopyFileEnable
        {
            get
            {
                // Example: with a copy path configured and EPUB3_MediaOverlays selected, this
                // returns isExportSetting; with any DAISY type it returns false regardless of the
                // path.
                if (string.IsNullOrEmpty(Properties.Settings.Default.CopyFilePath))
                {
                    return false;
                }

                Commons.Types.DaisyTypes selectedType = (Commons.Types.DaisyTypes)DaisyType;
                if (selectedType == Commons.Types.DaisyTypes.EPUB3 || selectedType == Commons.Types.DaisyTypes.EPUB3_MediaOverlays)
                {
                    return isExportSetting;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>ファイルコピー可否</summary>
        public bool IsCopyFile
        {
            set
            {
                isCopyFile = value;
                OnPropertyChanged("IsCopyFile");
            }
            get
            {
                // The stored choice only counts when copying is possible; OnStart passes the
                // configured copy path only when this is true, and an empty string otherwise.
                return IsCopyFileEnable && isCopyFile;
            }
        }


        /// <summary>頁情報非表示</summary>
        public bool IsPageHidden
        {
            set
            {
                // Passed to the build command and saved only in export-setting mode; set from
                // settings directly into the field, without notification, on load.
                isPageHidden = value;
                OnPropertyChanged("IsPageHidden");
            }
            get
            {
                return isPageHidden;
            }
        }

        /// <summary>TTS警告非表示</summary>
        public bool IsWarningHidden
        {
            set
            {
                // Passed to the build command just before the final flag; like IsPageHidden, it is
                // saved only in export-setting mode.
                isWarningHidden = value;
                OnPropertyChanged("IsWarningHidden");
            }
            get
            {
                return isWarningHidden;
            }
        }

        /// <summary>フォルダオープン可否</summary>
        public bool IsOpenFolder
        {
            set
            {
                isOpenFolder = value;
                OnPropertyChanged("IsOpenFolder");
            }
            get
            {
                return isOpenFolder;
            }
        }

        /// <summary>DAISY2.02 NCC形式以外が選択されているか</summary>
        public bool IsDaisy202AudioNotSelected
        {
            set
            {
                // The assigned value is discarded. This setter lets the DaisyType setter raise the
                // notification, and the getter always recomputes the result from
                // selectedDaisyType.
                OnPropertyChanged("IsDaisy202AudioNotSelected");
            }
            get
            {
                // False only for Daisy2_AudioNcc, which makes CanStart skip the ruby-option check.
                if ((int)selectedDaisyType == (int)Commons.Types.DaisyTypes.Daisy2_AudioNcc)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>実行ボタンイベント</summary>
        public BaseCommand StartCommand
        {
            get
            {
                if (startCommand == null)
                {
                    // Created once and reused; the command pairs OnStart as the action with
                    // CanStart as the predicate deciding whether Start is allowed.
                    startCommand = new BaseCommand(new SimpleAction(OnStart), new Predicate<Object>(CanStart));
                }

                return startCommand;
            }
        }
        #endregion

        #region 実行ボタンイベント

        /// <summary>実行可否</summary>
        /// <param name="parameter">コマンドパラメータ</param>
        /// <returns>true:実行可能 false:実行不可能</returns>
        protected virtual bool CanStart(Object parameter)
        {
            // Checks the field, not the ExportFolder property, so the path-based dialog can start
            // even though its bound path text is empty. A null or empty folder returns false.
            if (exportFolder == null || exportFolder.Length < 1)
            {
                return false;
            }

            if (IsDaisy202AudioNotSelected)
            {
                if (!isAllRubyOutput && !isOriginalRubyOutput && !isNoRubyOutput)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>開始ボタンイベント</summary>
        protected virtual void OnStart()
        {
            // 操作不可の時はボタンイベント無視
            if (!this.isDialogEnable)
            {
                // Guards against a second start while a build is already running.
                return;
            }

            try
            {
                // ダイアログ操作と再生操作不可
                this.IsDialogEnable = false;
                // The dialog is disabled and playback locked before any check. The finally block
                // below undoes both on every exit path, including the early returns for folder
                // warnings.
                DaisyAuthoringSingleton.Instance.Clear();
                PlaySoundSingleton.Instance.IsPlayLock = true;

                // CheckExportFolder only looks at the last path segment, so a bare name such as
                // book_01 passes it and is then rejected by the next check as a relative path.
                if (this.CheckExportFolder() == false)
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningExportFolder);
                    return;
                }

                if (Path.IsPathRooted(exportFolder) == false)
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningExportFolderRelative);
                    return;
                }

                // The chosen options are stored into the settings object before the build runs, so
                // they are kept even if the build fails or is cancelled. The flag selects the
                // build keys or the quick-play ruby keys.
                SetDefaultSetting(this.isExportSetting);

                SkippableItem.SaveSettings();

                // Example: exportFolder C:\out\book gives C:\out\book\book.opf. This becomes the
                // build command's first argument and is later replaced by the path handed to the
                // validator and the player.
                string opfFilePath = Path.Combine(exportFolder, Path.GetFileName(exportFolder) + ".opf");

                Velvevio.Utility.Content.Single.Convert.Core.ConvertInfo.RubyOutput rubyOutpt
                    = new Velvevio.Utility.Content.Single.Convert.Core.ConvertInfo.RubyOutput();
                // The value starts at zero, so assigning here equals OR-ing. Choosing all ruby and
                // no ruby yields AllRuby | NoRuby.
                if (this.isAllRubyOutput)
                {
                    rubyOutpt = Velvevio.Utility.Content.Single.Convert.Core.ConvertInfo.RubyOutput.AllRuby;
                }
                if (this.isOriginalRubyOutput)
                {
                    rubyOutpt |= Velvevio.Utility.Content.Single.Convert.Core.ConvertInfo.RubyOutput.OriginalRuby;
                }
                if (this.isNoRubyOutput)
                {
                    rubyOutpt |= Velvevio.Utility.Content.Single.Convert.Core.ConvertInfo.RubyOutput.NoRuby;
                }

                // NCC builds are forced to Project division and EPUB3 builds to Section, so the
                // user's IsDivision choice only affects the other DAISY types.
                Velvevio.Utility.Content.Single.Convert.Core.ConvertInfo.DivTextFile testDivFileUnit;
                if (this.selectedDaisyType == Commons.Types.DaisyTypes.Daisy2_AudioNcc)
                {
                    // NCC分割は対象グループ単位必須
                    testDivFileUnit = Velvevio.Utility.Content.Single.Convert.Core.ConvertInfo.DivTextFile.Project;
                }
                else if (this.selectedDaisyType == Commons.Types.DaisyTypes.EPUB3 ||
                        this.selectedDaisyType == Commons.Types.DaisyTypes.EPUB3_MediaOverlays)
                {
                    testDivFileUnit = Velvevio.Utility.Content.Single.Convert.Core.ConvertInfo.DivTextFile.Section;
                }
                else
                {
                    testDivFileUnit = this.divFileUnit;
                }
                // Slot order: output path, clear flag, type, audio type, division, encoding,
                // transfer flag, copy path, XHTML 1.1 flag, page-hidden flag, ruby flags,
                // export-setting flag, warning-hidden flag, and a final bool that is read back
                // after the build.
                object[] args = { opfFilePath, this.isClearExistFile, this.selectedDaisyType,
                                        this.selectedAudioType, testDivFileUnit,
                                        System.Text.Encoding.GetEncoding(this.CharSet), this.IsTransferFile, this.IsCopyFile ? Authoring.Properties.Settings.Default.CopyFilePath : string.Empty,
                                        this.IsXhtml11, this.IsPageHidden, rubyOutpt, this.isExportSetting, this.isWarningHidden, false };

                try
                {
                    ProjectCommands.BuildBookCommand.Execute(args);
                }
                catch (CommandExecuteException ex)
                {
                    // Cancel returns with DialogResult unset, so the dialog stays open for another
                    // try. Parameter and execution errors close it with false. Any other error
                    // type falls through and is handled as a finished build.
                    switch (ex.ErrorType)
                    {
                        case ExecuteErrorType.Cancel:
                            return;
                        case ExecuteErrorType.ParameterError:
                        case ExecuteErrorType.ExecuteError:
                            this.DialogResult = false;
                            return;
                        default:
                            break;
                    }
                }
                catch
                {
                    // Any other exception closes the dialog with false without showing a message
                    // here.
                    this.DialogResult = false;
                    return;
                }


                // Chooses the file handed to the validator and the quick player. When
                // RestrictedTtsFunction is false, the file is looked up in the oldest subfolder of
                // exportFolder returned by GetOldFolderPath; otherwise it is taken directly from
                // exportFolder. DAISY 2.02 builds point at ncc.html and are never validated.
                switch (this.selectedDaisyType)
                {
                    case Commons.Types.DaisyTypes.Daisy2_AudioNcc:
                    case Commons.Types.DaisyTypes.Daisy2_AudioFullText:
                        // 簡易再生へ渡すパスをNCCへ
                        if (Authoring.Properties.Settings.Default.RestrictedTtsFunction == false)
                        {
                            // TTS制限されていない場合旧デイジーを参照
                            opfFilePath = Path.Combine(this.GetOldFolderPath(exportFolder), "ncc.html");
                        }
                        else
                        {
                            opfFilePath = Path.Combine(exportFolder, "ncc.html");
                        }

                        break;
                    case Commons.Types.DaisyTypes.Daisy3_TextNCX:
                    case Commons.Types.DaisyTypes.Daisy3_AudioFullText:
                    case Commons.Types.DaisyTypes.Daisy3_AudioNCX:
                        // Validateで使用するためOPF
                        if (Authoring.Properties.Settings.Default.RestrictedTtsFunction == false)
                        {
                            // TTS制限されていない場合旧デイジーを参照
                            opfFilePath = Path.Combine(this.GetOldFolderPath(exportFolder), Path.GetFileName(exportFolder) + ".opf");
                        }
                        else
                        {
                            opfFilePath = Path.Combine(exportFolder, Path.GetFileName(exportFolder) + ".opf");
                        }

                        // On a failed validation the method returns here, skipping the completion
                        // message and the player. Validate has already set DialogResult false, and
                        // the finally block re-enables the dialog.
                        if (this.isValidator)
                        {
                            if (!this.Validate(opfFilePath, this.selectedDaisyType))
                            {
                                return;
                            }
                        }
                        break;
                    case Commons.Types.DaisyTypes.EPUB3:
                    case Commons.Types.DaisyTypes.EPUB3_MediaOverlays:
                        // Validateで使用するためEPUB
                        if (Authoring.Properties.Settings.Default.RestrictedTtsFunction == false)
                        {
                            // TTS制限されていない場合旧デイジーを参照
                            opfFilePath = Path.Combine(this.GetOldFolderPath(exportFolder), Path.GetFileName(exportFolder) + ".epub");
                        }
                        else
                        {
                            opfFilePath = Path.Combine(exportFolder, Path.GetFileName(exportFolder) + ".epub");
                        }

                        // Same flow as for DAISY 3, except that the .epub file is checked;
                        // Validate routes EPUB3 types to the EPUB handler.
                        if (this.isValidator)
                        {
                            if (!this.Validate(opfFilePath, this.selectedDaisyType))
                            {
                                return;
                            }
                        }
                        break;
                }

                string endMessage = string.Empty;

                if (this.isEndMessage)
                {
                    endMessage = Properties.Resources.MessageSucceedBuildBook;
                }

                // The slot was created as false, so the extra line is added only when that slot
                // holds true when read here, after the build command has run.
                if ((bool)args[13])
                {
                    endMessage += "\r\n" + Properties.Resources.MessageInformationBuildbookCompleteAutoTTSFixed;
                }

                if (!string.IsNullOrEmpty(endMessage))
                {
                    MessageManager.Information(endMessage);
                }
                // Opening the folder requires both export-setting mode (through
                // IsExecQAPlayerSelect) and the user's open-folder option.
                if (this.IsExecQAPlayerSelect)
                {
                    if (this.isOpenFolder)
                    {
                        // Given a folder path, Process.Start opens it through the shell, since
                        // UseShellExecute defaults to true on .NET Framework.
                        Process.Start(exportFolder);
                    }
                }

                if (this.isExecQAPlayer)
                {
                    Commands.ApplicationCommands.StartQAPlayerForBuildbookCommand.Execute(new object[] { this.selectedDaisyType, opfFilePath });
                }
            }
            finally
            {
                // Runs on every exit, including the early returns after build errors or failed
                // validation; any DialogResult set on those paths is left as it is.
                IsDialogEnable = true;
                PlaySoundSingleton.Instance.IsPlayLock = false;
            }


            // Reached only when no return was taken inside the try, meaning the build finished and
            // validation, if it ran, did not fail. This closes the dialog with true.
            this.DialogResult = true;
        }

        /// <summary>バリデータ実行</summary>
        /// <param name="filePath">入力データファイルパス</param>
        /// <param name="type">デイジータイプ</param>
        protected bool Validate(string filePath, Commons.Types.DaisyTypes type)
        {
            try
            {
                // Returns false, after setting DialogResult false, on run-time errors or unparsed
                // checker output. It returns true when the worker succeeded, and also after the
                // error list dialog has been shown.
                ProcessingDialog processingDialog = new ProcessingDialog();
                // Only Daisy3_AudioFullText, Daisy3_AudioNCX and Daisy3_TextNCX use the DTB checker
                // handler. Every other type that reaches here runs the EPUB handler.
                if (type.Equals(Commons.Types.DaisyTypes.Daisy3_AudioFullText) ||
                    type.Equals(Commons.Types.DaisyTypes.Daisy3_AudioNCX) ||
                    type.Equals(Commons.Types.DaisyTypes.Daisy3_TextNCX))
                {
                    processingDialog.DoWork += new System.ComponentModel.DoWorkEventHandler(this.Validate_DoWork);
                }
                else
                {
                    processingDialog.DoWork += new System.ComponentModel.DoWorkEventHandler(this.ValidateEpub3_DoWork);
                }

                // The worker receives one array holding the path, the error list and the output
                // builder. The handlers fill the list (and, for EPUB, the builder), and this
                // method reads them afterwards.
                ObservableCollection<BuildBookValidaterErrorViewModel.ErrorItem> errorItemls = new ObservableCollection<BuildBookValidaterErrorViewModel.ErrorItem>();
                StringBuilder errorValidateOutputBuilder = new StringBuilder();
                // A false result leads into three cases: Abort rethrows the exception carried in
                // ResultArgument into the catch below; collected error items are shown; otherwise
                // the raw output decides the outcome.
                if (!processingDialog.ShowDialog(Properties.Resources.BuildBookDialogTitle,
                                                Properties.Resources.BuildBookProcessValidattingMessage,
                                                new object[] { filePath, errorItemls, errorValidateOutputBuilder }))
                {
                    if (processingDialog.Result == System.Windows.Forms.DialogResult.Abort)
                    {
                        throw (Exception)processingDialog.ResultArgument;
                    }

                    // With parsed errors, the list is shown in a modal error dialog and the method
                    // then falls through to return true, so OnStart continues to the completion
                    // message and the player.
                    if (errorItemls.Count > 0)
                    {
                        BuildBookValidaterErrorDialog errorDialog = new BuildBookValidaterErrorDialog();
                        BuildBookValidaterErrorViewModel viewModel = new BuildBookValidaterErrorViewModel(errorItemls);
                        errorDialog.DataContext = viewModel;
                        errorDialog.ShowDialog();

                    }
                    else
                    {
                        // Output without parsed errors, such as EPUB output lacking the 3.2 rules
                        // banner, is written to the log and reported as a validator error.
                        if (errorValidateOutputBuilder.Length > 0)
                        {
                            CommonFunctions.WriteLog(errorValidateOutputBuilder.ToString());
                            MessageManager.Error(Properties.Resources.MessageErrorBuildBookValidatorError);

                            this.DialogResult = false;

                            return false;
                        }

                        // When there are neither error items nor output, ResultArgument is thrown
                        // and handled by the catch below as a run-time failure.
                        throw (Exception)processingDialog.ResultArgument;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception, including those rethrown above, ends here: it is logged, a
                // validator run-time error is shown, and the dialog is closed with false.
                CommonFunctions.WriteLog(ex);
                MessageManager.Error(Properties.Resources.MessageErrorBuildBookValidatorRunTime);

                this.DialogResult = false;

                return false;
            }

            return true;
        }

        /// <summary>DTB検証ツール実行ハンドラ</summary>
        /// <param name="sender">送信者情報</param>
        /// <param name="e">イベント引数</param>
        protected virtual void Validate_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Expects the array built in Validate: slot 0 is the file path and slot 1 the error
            // list. This handler does not use slot 2.
            object[] arg = e.Argument as object[];

            // The argument string is a leading space followed by the path in double quotes, which
            // keeps a path containing spaces as a single argument.
            string parameter = " \"" + arg[0] + "\"";
            ObservableCollection<BuildBookValidaterErrorViewModel.ErrorItem> errorItemList = (ObservableCollection<BuildBookValidaterErrorViewModel.ErrorItem>)arg[1];

            // Reads standard output only, decoded as UTF-8, and the result is parsed below as an
            // XML report.
            string msg = this.RunValidateProcess(parameter, Properties.Resources.ValidatorName, true, false, Encoding.UTF8);

            if (string.IsNullOrEmpty(msg))
            {
                // Empty output is turned into an execution error rather than treated as an empty,
                // passing report.
                throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "No Response");
            }

            // XDocument.Parse throws on text that is not well-formed XML, and that exception
            // leaves the handler.
            System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Parse(msg);

            // Matches message elements at any depth by local name, ignoring namespace and case.
            foreach (var el in doc.Descendants().Where(el => el.Name.LocalName.Equals("message", StringComparison.OrdinalIgnoreCase)))
            {
                string messageType = el.Attribute("type").Value;

                // Only these three types are collected; all other message types are skipped. This
                // comparison is case-sensitive, unlike the element-name match.
                if (messageType.Equals("failure") || messageType.Equals("testProcessorError") || messageType.Equals("applicationError"))
                {
                    string errorDetail = string.Empty;
                    string fileName = string.Empty;
                    string lineNumber = string.Empty;

                    // エラー内容の取得
                    var ele1 = el.Elements().Where(ele => ele.Name.LocalName.Equals("detail", StringComparison.OrdinalIgnoreCase));
                    // Where never returns null, so Count alone decides whether detail text exists;
                    // only the first detail element is used.
                    if (ele1 != null && 0 < ele1.Count())
                    {
                        errorDetail = ele1.First().Value;
                    }

                    // ファイル名と行番号の取得
                    string strLine = string.Empty;
                    var ele2 = el.Elements().Where(ele => ele.Name.LocalName.Equals("file", StringComparison.OrdinalIgnoreCase));
                    if (ele2 != null && 0 < ele2.Count())
                    {
                        if (ele2.First().Attribute("name") != null)
                        {
                            fileName = ele2.First().Attribute("name").Value;
                            // Only the file name is kept, so C:\out\book\book.opf is listed as
                            // book.opf.
                            fileName = Path.GetFileName(fileName);
                        }

                        if (ele2.First().Attribute("line") != null)
                        {
                            strLine = ele2.First().Attribute("line").Value;
                        }
                    }

                    // A message with neither detail text nor a file name is dropped, even if its
                    // type is one of the three collected.
                    if (!string.IsNullOrEmpty(errorDetail) || !string.IsNullOrEmpty(fileName))
                    {

                        switch (messageType)
                        {
                            case "failure":
                                errorItemList.Add(new BuildBookValidaterErrorViewModel.ErrorItem(Commons.Types.ValidateErrorTypes.Failure, errorDetail, fileName, strLine));
                                break;
                            case "testProcessorError":
                                errorItemList.Add(new BuildBookValidaterErrorViewModel.ErrorItem(Commons.Types.ValidateErrorTypes.TestProcessorError, errorDetail, fileName, strLine));
                                break;
                            case "applicationError":
                                errorItemList.Add(new BuildBookValidaterErrorViewModel.ErrorItem(Commons.Types.ValidateErrorTypes.ApplicationError, errorDetail, fileName, strLine));
                                break;
                        }
                    }
                }
            }

            // True only when nothing was collected; Validate handles a false result as described
            // there.
            e.Result = (errorItemList.Count == 0);
        }

        /// <summary>DTB検証ツール実行ハンドラ(EPUB3)</summary>
        /// <param name="sender">送信者情報</param>
        /// <param name="e">イベント引数</param>
        protected virtual void ValidateEpub3_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            object[] arg = e.Argument as object[];

            // Japanese input runs the checker with the code ja and Shift-JIS; every other language
            // uses en and UTF-8.
            string language = "en";
            Encoding encode = Encoding.UTF8;
            if (Authoring.Properties.Settings.Default.InputLanguage == (int)Commons.Types.LanguageType.Japanese)
            {
                language = "ja";
                encode = Encoding.GetEncoding("shift-jis");
            }

            // The argument string is the language code, a space and the quoted path, for example
            // ja followed by the .epub path in double quotes.
            string parameter = language + " \"" + arg[0] + "\"";
            ObservableCollection<BuildBookValidaterErrorViewModel.ErrorItem> errorItemList = (ObservableCollection<BuildBookValidaterErrorViewModel.ErrorItem>)arg[1];

            // Both streams are requested, so RunValidateProcess gathers the text through the
            // asynchronous handlers into validationOutputSB instead of taking the single-stream
            // branches.
            string msg = this.RunValidateProcess(parameter, Properties.Resources.ValidatorEpubName, true, true, encode);
            if (!string.IsNullOrEmpty(msg))
            {
                ((StringBuilder)arg[2]).Append(msg);

                // The banner line is recognised in Japanese or English. Without it, the output is
                // treated as a failure and left in the builder for Validate to log.
                if (System.Text.RegularExpressions.Regex.IsMatch(msg, @"(EPUB version 3.2 のルールを使って検証します)|(Validating using EPUB version 3.2 rules)"))
                {
                    System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"ERROR(.+): (?<path>.+)\((?<line>[0-9]+),[0-9]+\):(?<detail>.+)\r\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    foreach (System.Text.RegularExpressions.Match match in reg.Matches(msg))
                    {
                        string fileName = string.Empty;
                        if (!string.IsNullOrEmpty(match.Groups["path"].Value))
                        {
                            fileName = System.IO.Path.GetFileName(match.Groups["path"].Value);
                        }

                        // Every match is recorded as a Failure with the file name and line; the
                        // column number is discarded.
                        errorItemList.Add(new BuildBookValidaterErrorViewModel.ErrorItem(Commons.Types.ValidateErrorTypes.Failure, match.Groups["detail"].Value, fileName, match.Groups["line"].Value));
                    }

                    // True only when no ERROR line matched after the banner was found.
                    e.Result = (errorItemList.Count == 0);
                }
                else
                {
                    e.Result = false;
                }
            }
            else
            {
                // Empty output counts as a failure. With no items and an empty builder, Validate
                // then throws ResultArgument.
                e.Result = false;
            }
        }

        /// <summary>外部アプリケーション実行（サブクラス用）</summary>
        /// <param name="fileName">ファイルパス</param>
        /// <param name="toolName">ツール名</param>
        /// <returns>ツールからの戻り値</returns>
        protected virtual string RunValidateProcess(string fileName, string toolName,
                                                    bool isStandardOutput, bool isErrorOutput,
                                                    Encoding encode)
        {
            // The tool is resolved beside the application executable and run in that folder. The
            // fileName parameter carries the whole argument string, not just a path.
            string exePath = Path.Combine(System.Windows.Forms.Application.StartupPath, toolName);
            string folderPath = System.Windows.Forms.Application.StartupPath;

            Process process = new Process();
            process.StartInfo.FileName = exePath;
            process.StartInfo.Arguments = fileName;
            process.StartInfo.WorkingDirectory = folderPath;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.UseShellExecute = false;

            // With both streams, output and error lines are gathered asynchronously, in arrival
            // order, into validationOutputSB, the one builder shared by the two handlers. Reading
            // both asynchronously avoids the blocking that synchronous reads of two redirected
            // streams can cause.
            if (isStandardOutput && isErrorOutput)
            {
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.OutputDataReceived += new DataReceivedEventHandler(OutputDataReceived);
                process.ErrorDataReceived += new DataReceivedEventHandler(ErrorDataReceived);
                process.Start();

                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                // WaitForExit without a timeout also waits for the asynchronous readers to reach
                // end of stream, so the builder is complete when it is read below.
                process.WaitForExit();
                process.Close();

                return validationOutputSB.ToString();
            }
            else if (isErrorOutput)
            {
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.StandardErrorEncoding = encode;
                process.Start();
                return process.StandardError.ReadToEnd();
            }
            else
            {
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.StandardOutputEncoding = encode;
                process.Start();
                return process.StandardOutput.ReadToEnd();
            }

        }

        /// <summary>入力データのチェック</summary>
        /// <returns>true:正常 false:異常</returns>
        protected virtual bool CheckExportFolder()
        {
            try
            {
                // Only the last segment is checked. C:\out\book_01 passes; C:\out\my book fails
                // because of the space; C:\out\ has an empty last segment and fails because the
                // pattern needs at least one character.
                string folderName = System.IO.Path.GetFileName(exportFolder);
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"^[a-zA-Z0-9_-]+$");
                return reg.IsMatch(folderName);
            }
            catch
            {
                // Exceptions, for example from a null name or invalid path characters, count as an
                // unusable folder.
                return false;
            }
        }

        /// <summary>データ受信ハンドラ</summary>
        private void OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // e.Data is null when the stream ends, which appends just a line break.
            validationOutputSB.AppendLine(e.Data);
        }

        /// <summary>エラーデータ受信ハンドラ</summary>
        private void ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            validationOutputSB.AppendLine(e.Data);
        }
        #endregion

        /// <summary>デフォルトパラメータの読み込み</summary>
        private void LoadDefaultSetting(string buildpath)
        {

            // An empty path reads the dialog's saved export path, type, player, transfer, copy,
            // open-folder and ruby keys. A given path keeps that path, reads the type and the
            // quick-play ruby keys, and leaves the other flags at their field defaults.
            if (buildpath.Equals(string.Empty))
            {
                ExportFolder = Properties.Settings.Default.UserBuildBookExportPath;
                // Assigned through the property so the DaisyType setter updates the tab and the
                // flags. The ruby fields below are set directly, bypassing the exclusive logic in
                // the ruby setters.
                DaisyType = Properties.Settings.Default.BuildBookDaisyType;
                this.isExecQAPlayer = Properties.Settings.Default.IsExecQAPlayer;
                this.isTransferFile = Properties.Settings.Default.IsTransferFile;
                this.isCopyFile = Properties.Settings.Default.IsCopyFile;
                this.isOpenFolder = Properties.Settings.Default.IsOpenFolder;
                this.isNoRubyOutput = Properties.Settings.Default.BuildBookNoRubyOutput;
                this.isOriginalRubyOutput = Properties.Settings.Default.BuildBookOriginalRubyOutput;
                this.isAllRubyOutput = Properties.Settings.Default.BuildBookAllRubyOutput;
            }
            else
            {
                ExportFolder = buildpath;
                int setType = Properties.Settings.Default.BuildBookDaisyType;
                DaisyType = setType ;
                this.isNoRubyOutput = Properties.Settings.Default.QAPlayNoRubyOutput;
                this.isOriginalRubyOutput = Properties.Settings.Default.QAPlayOriginalRubyOutput;
                this.isAllRubyOutput = Properties.Settings.Default.QAPlayAllRubyOutput;
            }

            // The AudioType setter ignores a stored value that is not a defined AudioTypes member
            // and keeps the default Mp3_64kbps_M.
            AudioType = Properties.Settings.Default.BuildBookAudioType;
            // The stored int is cast to the division enum without a range check.
            IsDivision = (Velvevio.Utility.Content.Single.Convert.Core.ConvertInfo.DivTextFile)Properties.Settings.Default.BuildBookDivideText;

            // CharSet is read only for Japanese, English and Arabic input; for any other language
            // it keeps its initial 0.
            if (Properties.Settings.Default.InputLanguage == (int)Commons.Types.LanguageType.Japanese)
            {
                CharSet = Properties.Settings.Default.BuildBook202CharSet;
            }
            else if (Properties.Settings.Default.InputLanguage == (int)Commons.Types.LanguageType.English)
            {
                CharSet = Properties.Settings.Default.BuildBook202CharSet_En;
            }
            else if (Properties.Settings.Default.InputLanguage == (int)Commons.Types.LanguageType.Arabic)
            {
                CharSet = Properties.Settings.Default.BuildBook202CharSet_Ar;
            }
            IsXhtml11 = Properties.Settings.Default.BuildBook202Xhtml11;

            // Written straight to the fields, so no change notifications are raised for these two
            // values.
            isPageHidden = Properties.Settings.Default.IsPageHidden;
            isWarningHidden = Properties.Settings.Default.IsBuildWarningHidden;
        }

        private void SetDefaultSetting(bool isSaveExportPath)
        {
            // True stores the export path, behaviour flags and ruby options under the build keys;
            // false stores only the ruby options under the quick-play keys. This matches what
            // LoadDefaultSetting reads for each mode.
            if (isSaveExportPath)
            {
                Properties.Settings.Default.UserBuildBookExportPath = exportFolder;
                Properties.Settings.Default.IsExecQAPlayer = this.isExecQAPlayer;
                Properties.Settings.Default.IsTransferFile = this.isTransferFile;
                Properties.Settings.Default.IsCopyFile = this.isCopyFile;

                Properties.Settings.Default.IsPageHidden = this.isPageHidden;
                Properties.Settings.Default.IsBuildWarningHidden = this.isWarningHidden;
                Properties.Settings.Default.IsOpenFolder = this.isOpenFolder;

                Properties.Settings.Default.BuildBookAllRubyOutput = this.isAllRubyOutput;
                Properties.Settings.Default.BuildBookOriginalRubyOutput = this.isOriginalRubyOutput;
                Properties.Settings.Default.BuildBookNoRubyOutput = this.isNoRubyOutput;
            }
            else
            {
                Properties.Settings.Default.QAPlayAllRubyOutput = this.isAllRubyOutput;
                Properties.Settings.Default.QAPlayOriginalRubyOutput = this.isOriginalRubyOutput;
                Properties.Settings.Default.QAPlayNoRubyOutput = this.isNoRubyOutput;
            }
                
            // Saved in both modes. The stored division is the user's choice, not the value OnStart
            // forces for the NCC and EPUB3 types.
            Properties.Settings.Default.BuildBookDaisyType = (int)selectedDaisyType;
            Properties.Settings.Default.BuildBookAudioType = (int)selectedAudioType;
            Properties.Settings.Default.BuildBookDivideText = (int)IsDivision;

            // Mirrors the language branches of LoadDefaultSetting, so each input language keeps
            // its own character set key.
            if (Properties.Settings.Default.InputLanguage == (int)Commons.Types.LanguageType.Japanese)
            {
                Properties.Settings.Default.BuildBook202CharSet = CharSet;
            }
            else if (Properties.Settings.Default.InputLanguage == 1)
            {
                Properties.Settings.Default.BuildBook202CharSet_En = CharSet;
            }
            else if (Properties.Settings.Default.InputLanguage == (int)Commons.Types.LanguageType.Arabic)
            {
                Properties.Settings.Default.BuildBook202CharSet_Ar = CharSet;
            }
        }

        /// <summary>旧デイジー位置を取得する</summary>
        /// <param name="folder">親フォルダ</param>
        /// <returns></returns>
        private string GetOldFolderPath(string folder)
        {
            // Subfolders are sorted by last write time, oldest first. Example: with subfolder a
            // written yesterday and b today, a is returned. With no subfolders the folder itself
            // is returned, so callers fall back to files directly in the export folder.
            // Directory.GetDirectories throws if the folder does not exist.
            var order = Directory.GetDirectories(folder)
                                            .OrderBy(f => File.GetLastWriteTime(f));

            // The ordered query is enumerated here by Count and again by First.
            if (order.Count() > 0)
            {
                return order.First();
            }

            return folder;
        }

    }
}
