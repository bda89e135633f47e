/*
 * Backs the new-project dialog. It collects a project name, a workspace, the audio format
 * (sampling rate and mono or stereo), an optional book import type and an image rate, and OK runs
 * the whole creation. OnOK follows a fixed sequence: it checks the path length, asks for the
 * import file through SelectFile, creates the project through CreateProject, then imports through
 * ImportDaisy, and calls DeleteProject on the new project if the import fails. The ImportType
 * setter keeps the section-creation and image-rate enable flags in step with the chosen import,
 * and IsSamplingRate forces mono for the lower rate. Choices are written back to the application
 * settings only after every step has succeeded.
 */
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Convert.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using DaisyVersion = Velvevio.Utility.Content.Single.Convert.Core.ConvertInfo.DaisyVersion;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// プロジェクト新規作成ダイアログのViewModelクラス
    /// </summary>
    public class ProjectNewViewModel : DialogViewModelBase
    {
        #region フィールド
        protected string projectName;
        protected string workspace;
        protected string filePath;
        protected bool isStereoEnabled;
        protected bool isCreateSection = true;
        /// <summary>
        /// True makes CreateProject send the 22050 value and false the 44100 value;
        /// IsSamplingRate44 reads and writes the inverse of this same field.
        /// </summary>
        protected bool isSamplingRate = true;
        /// <summary>
        /// True means monaural in CreateProject and false means stereo; IsChannelStereo is the
        /// inverse view of this field.
        /// </summary>
        protected bool isChannel = true;
        protected ObservableCollection<ComboBoxItem> comboBoxItemImportTypeCollection = null;
        /// <summary>
        /// Starts at NotImport, so by default no import file is asked for and CanSeparate returns
        /// false.
        /// </summary>
        protected ImportTypes importType = ImportTypes.NotImport;
        /// <summary>
        /// Also serves as a re-entry guard for OnOK: while it is false, further OK clicks return at
        /// once.
        /// </summary>
        protected bool isDialogEnable = true;

        protected BaseCommand okCommand = null;
        protected BaseCommand setSeparateCommand = null;
        /// <summary>
        /// Created lazily by SeparateViewModel and replaced only when the separate-settings dialog
        /// ends with OK.
        /// </summary>
        protected PhraseSeparateViewModel separateViewModel;

        protected bool isImageRate;
        protected bool isImageRateEnabled;
        protected bool isUseImageRateEnabled;
        /// <summary>
        /// Seeded from the last saved rate; OnOK saves it back only when IsImageRate is checked.
        /// </summary>
        protected int imageRate = Settings.Default.ProjectImportImageRate;

        #endregion

        #region プロパティ

        /// <summary>
        /// プロジェクト名を取得・設定します
        /// </summary>
        public string ProjectName
        {
            get { return this.projectName; }
            set
            {
                // Each name change rebuilds Workspace from WorkspaceBase, so with base "C:\Work"
                // and name "Book" the workspace becomes "C:\Work\Book", replacing whatever
                // Workspace held before.
                this.projectName = value;
                this.OnPropertyChanged("ProjectName");

                // プロジェクトパスにワークスペースが含まれる可能性があるので
                this.Workspace = Path.Combine(this.WorkspaceBase, this.ProjectName);
            }
        }

        /// <summary>
        /// セクション作成可否を取得・設定します
        /// </summary>
        public bool IsCreateSection
        {
            get { return this.isCreateSection; }
            set
            {
                this.isCreateSection = value;
                this.OnPropertyChanged("IsCreateSection");
            }
        }

        /// <summary>
        /// Raises no change notice of its own; the ImportType setter raises IsEnableCreateSection
        /// by hand after updating it.
        /// </summary>
        public bool IsEnableCreateSection { get; set; }//一時的フィールドだと非同期でバインドされなくて描画されない

        /// <summary>
        /// ワークスペースのパスを取得・設定します
        /// </summary>
        public string Workspace
        {
            get { return this.workspace; }
            set
            {
                this.workspace = value;
                this.OnPropertyChanged("Workspace");
            }
        }

        /// <summary>
        /// サンプリングレートの値を取得・設定します
        /// </summary>
        public bool IsSamplingRate
        {
            get { return this.isSamplingRate; }
            set
            {
                this.isSamplingRate = value;
                // Choosing the lower rate (true) forces monaural and disables the stereo option.
                // Choosing 44.1 kHz only re-enables stereo and leaves the current channel as it
                // was.
                if (this.isSamplingRate)
                {
                    this.IsChannel = true; //サンプリングレートがtrueの場合はモノラルのみ
                    this.IsStereoEnabled = false;
                }
                else
                {
                    this.IsStereoEnabled = true;
                }
                this.OnPropertyChanged("SamplingRate");
            }
        }

        /// <summary>
        /// サンプリングレート44.1kHzの選択状態を取得・設定します
        /// </summary>
        public bool IsSamplingRate44
        {
            // Inverse view of isSamplingRate for the 44.1 kHz option. Its setter changes only the
            // field, so the mono rule runs only when IsSamplingRate itself is set.
            get { return !this.isSamplingRate; }
            set
            {
                this.isSamplingRate = !value;
                this.OnPropertyChanged("IsSamplingRate44");
            }
        }

        /// <summary>
        /// チャンネルの値を取得・設定します
        /// </summary>
        public bool IsChannel
        {
            get { return this.isChannel; }
            set
            {
                this.isChannel = value;
                this.OnPropertyChanged("IsChannel");
            }
        }

        /// <summary>
        /// ステレオの選択状態を取得・設定します
        /// </summary>
        public bool IsChannelStereo
        {
            // Inverse view of isChannel for the stereo option; both properties share one field.
            get { return !this.isChannel; }
            set
            {
                this.isChannel = !value;
                this.OnPropertyChanged("IsChannelStereo");
            }
        }

        /// <summary>
        /// ステレオが使用可能かどうか
        /// </summary>
        public bool IsStereoEnabled
        {
            get { return this.isStereoEnabled; }
            set
            {
                this.isStereoEnabled = value;
                this.OnPropertyChanged("IsStereoEnabled");
            }
        }

        /// <summary>
        /// ディジタル図書の取込み方法設定
        /// </summary>
        public int ImportType
        {
            get
            {
                return (int)this.importType;
            }
            set
            {
                // Setting the current value again skips all updates but still raises ImportType. A
                // number that is not an ImportTypes member is ignored the same way.
                if ((int)this.importType != value)
                {
                    int type = value;
                    if (Enum.IsDefined(typeof(ImportTypes), type))
                    {
                        // Example: choosing TextOnly turns section creation off and makes the
                        // image-rate checkbox usable. Switching to NotImport, or to any member
                        // other than the two text types, turns section creation back on and
                        // disables both image-rate controls.
                        this.importType = (ImportTypes)type;

                        // 取り込み対象を「取り込まなない」以外に指定した場合はテキストファイルを取り込むこととなるため、
                        // フレーズ分割は不要となる
                        if (this.importType.Equals(ImportTypes.TextAndAudio)
                            || this.importType.Equals(ImportTypes.TextOnly))
                        {
                            // 各パターンに応じて読上の条件追加
                            this.IsEnableCreateSection = false;

                            // For a text import, the rate input is enabled only if IsImageRate is
                            // already checked, while the IsImageRate checkbox itself always
                            // becomes usable.
                            if (this.IsImageRate)
                            {
                                this.IsImageRateEnabled = true;

                            }
                            this.IsUseImageRateEnabled = true;



                        }
                        else
                        {

                            this.IsEnableCreateSection = true;
                            this.IsImageRateEnabled = false;
                            this.IsUseImageRateEnabled = false;

                        }
                        // Raised by hand because IsEnableCreateSection is an auto-property with no
                        // notification.
                        this.OnPropertyChanged("IsEnableCreateSection");
                    }
                }
                this.OnPropertyChanged("ImportType");
            }
        }

        /// <summary>
        /// コンボボックスアイテム(デイジーメッセージ)を取得・設定します
        /// </summary>
        public ObservableCollection<ComboBoxItem> ComboBoxItemImportType
        {
            get
            {
                // The constructor already fills this collection; the null check only rebuilds the
                // list if the field has been set back to null.
                return this.comboBoxItemImportTypeCollection = this.comboBoxItemImportTypeCollection ?? 
                    ComboBoxItem.CreateItemCollectionByEnum(typeof(ImportTypes));
            }
        }

        /// <summary>
        /// ディジタル図書ダイアログボックス有効/無効
        /// </summary>
        public bool IsDialogEnable
        {
            get { return this.isDialogEnable; }
            set
            {
                this.isDialogEnable = value;
                this.OnPropertyChanged("IsDialogEnable");
            }
        }

        /// ワークスペースルート
        public string WorkspaceBase { get; protected set; }

        /// デフォルトのワークスペース位置か否か
        public bool IsDefaultPath { get; protected set; }


        /// <summary>
        /// 画像ページレートを取得設定します
        /// </summary>
        public bool IsImageRate
        {
            get { return this.isImageRate; }
            set
            {
                this.isImageRate = value;
                // Checking or unchecking the rate option enables or disables the rate input
                // directly, regardless of the import type.
                this.IsImageRateEnabled = value;
                this.OnPropertyChanged("IsImageRate");
            }
        }


        /// <summary>
        /// 画像ページレートを設定可能なりのか
        /// </summary>
        public bool IsImageRateEnabled
        {
            get { return this.isImageRateEnabled; }
            set
            {
                this.isImageRateEnabled = value;
                this.OnPropertyChanged("IsImageRateEnabled");
            }
        }

        /// <summary>
        /// 画像率を設定可能なりのか
        /// </summary>
        public bool IsUseImageRateEnabled
        {
            get { return this.isUseImageRateEnabled; }
            set
            {
                this.isUseImageRateEnabled = value;
                this.OnPropertyChanged("IsUseImageRateEnabled");
            }
        }


        /// <summary>
        /// 画像率を取得・設定します
        /// </summary>
        public int ImageRate
        {
            get
            {

                return this.imageRate;
            }

            set
            {
                // Clamps the value to 10..100: 5 becomes 10, 150 becomes 100, and 55 is kept.
                if (value < 10)
                {
                    value = 10;
                }
                else if (value > 100)
                {
                    value = 100;
                }

                this.imageRate = value;
                this.OnPropertyChanged("ImageRate");
            }
        }

        /// <summary>
        /// フレーズ処理設定情報を取得・設定します
        /// </summary>
        protected PhraseSeparateViewModel SeparateViewModel
        {
            // Lazily creates default phrase-separation settings if the separate dialog was never
            // confirmed.
            get { return this.separateViewModel = this.separateViewModel ?? new PhraseSeparateViewModel(); }
            set { this.separateViewModel = value; }
        }

        /// <summary>
        /// 取込みファイルパスの初期ディレクトリパスを取得・設定します
        /// </summary>
        public string FilePath
        {
            get { return this.filePath; }
            set
            {
                // SelectFile binds the file dialog to this property by the string "FilePath", so
                // the chosen path arrives through this setter; renaming the property breaks that
                // link.
                this.filePath = value;
                this.OnPropertyChanged("FilePath");
            }
        }

        #endregion

        #region コマンドプロパティ
        /// <summary>
        /// OKボタンクリックコマンド処理取得
        /// </summary>
        public BaseCommand OKCommand
        {
            // Created once and cached; CanOK keeps OK disabled until both a name and a workspace
            // are present.
            get { return this.okCommand = this.okCommand ?? new BaseCommand(this.OnOK, this.CanOK); }
        }

        /// <summary>
        /// 分割設定ボタンクリックコマンド処理取得
        /// </summary>
        public BaseCommand SetSeparateCommand
        {
            // Enabled only when some import type is chosen; see CanSeparate.
            get { return this.setSeparateCommand = this.setSeparateCommand ?? new BaseCommand(this.OnSetSeparate, this.CanSeparate); }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// プロジェクト新規作成ダイアログのViewModelクラスのインスタンスを生成します
        /// </summary>
        public ProjectNewViewModel()
        {
            this.comboBoxItemImportTypeCollection = ComboBoxItem.CreateItemCollectionByEnum(typeof(ImportTypes));

            this.isCreateSection = Settings.Default.IsCreateSection;

            // With the default workspace type, WorkspaceBase is only the display name from
            // resources. OnOK and CreateProject then build the real folder under AppDataPath
            // instead of using Workspace.
            if (Settings.Default.DefaultWorkSpaceType)
            {
                this.WorkspaceBase = Resources.DefaultWorkspaceName;
                this.IsDefaultPath = true;
            }
            else
            {
                this.WorkspaceBase = Settings.Default.UserWorkSpace;
                this.IsDefaultPath = false;
            }
            // Workspace starts as the bare root and gains the project name through the ProjectName
            // setter.
            this.Workspace = this.WorkspaceBase;

            this.IsEnableCreateSection = true;
        }

        #endregion

        #region コマンド処理メソッド

        /// <summary>
        /// OKボタンクリック可否判定
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>入力文字列有無</returns>
        protected virtual bool CanOK(object parameter)
        {
            // Both values must be non-empty; a value made only of spaces still passes.
            if (string.IsNullOrEmpty(this.ProjectName)
                || string.IsNullOrEmpty(this.Workspace))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// OKボタンクリック処理
        /// </summary>
        protected virtual void OnOK()
        {
            // A second OK while the first is still running returns here, because IsDialogEnable
            // stays false during processing.
            if (!this.isDialogEnable)
            {
                return;
            }

            try
            {
                this.IsDialogEnable = false;

                string projectPath = string.Empty;

                // For the default workspace, the real path is AppDataPath, then the workspace
                // folder name, then the project name. Otherwise the Workspace text is used as it
                // stands.
                if (this.IsDefaultPath)
                {
                    projectPath = Path.Combine(Path.Combine(Settings.Default.AppDataPath, Resources.ApplicationDataWorkspaceFolderName), this.ProjectName);
                }
                else
                {
                    projectPath = this.Workspace;
                }

                //パス文字列の長さがMAXを超えないかチェック
                if (Settings.Default.MAX_PATH < projectPath.Length)
                {
                    // Stops before any file dialog or folder creation and leaves the dialog open.
                    MessageManager.Error(Resources.MessageErrorWorkSpaceMaxPath);
                    return;
                }

                // The import file is chosen before the project is created, so cancelling the file
                // dialog leaves nothing on disk or in the database. SelectFile returns true at
                // once when no import is wanted.
                if (!this.SelectFile())
                {
                    return;
                }

                if (!this.CreateProject())
                {
                    return;
                }

                if (this.ImportType != (int)ImportTypes.NotImport)
                {
                    // If the import fails or is cancelled, the project just created is removed so
                    // that no empty project remains.
                    if (!this.ImportDaisy())
                    {
                        this.DeleteProject();
                        return;
                    }
                }

                // Reached only after every step succeeded. The image rate is remembered only when
                // the rate option was used.
                Settings.Default.IsCreateSection = this.isCreateSection;
                if (this.isImageRate)
                {
                    Settings.Default.ProjectImportImageRate = this.imageRate;
                }
                Settings.Default.Save();
            }
            finally
            {
                // Runs on every exit, including the early returns, so the dialog is usable again
                // after an error.
                this.IsDialogEnable = true;
            }

            // The returns inside the try skip this line, so the dialog closes only on full
            // success.
            this.DialogResult = true;
        }
        /// <summary>
        /// 分割設定ボタンクリック可否判定
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns></returns>
        protected virtual bool CanSeparate(object parameter)
        {
            // Phrase separation settings matter only for an import, so the button is disabled for
            // NotImport.
            if (this.ImportType == (int)ImportTypes.NotImport)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 分割設定ボタンクリック処理
        /// </summary>
        protected virtual void OnSetSeparate()
        {
            // A fresh settings model is shown each time. Only an OK result replaces the stored
            // settings with a clone; cancelling, or a dialog with no result, keeps the previous
            // ones.
            var viewModel = new PhraseSeparateViewModel();
            CallWindowCommands.CallSeparateSettingCommand.Execute(viewModel);
            if (viewModel.DialogResult.HasValue)
            {
                if (viewModel.DialogResult.Value)
                {
                    this.SeparateViewModel = (PhraseSeparateViewModel)viewModel.Clone();
                }
            }
        }
        #endregion

        #region その他メソッド

        /// <summary>
        /// 読み込むdaisyファイルを選択
        /// </summary>
        /// <returns>入力文字列有無</returns>
        protected virtual bool SelectFile()
        {
            // 取り込まなかったら、終了
            if (this.ImportType == (int)ImportTypes.NotImport)
            {
                return true;
            }

            // Cleared first so that a cancelled dialog, which leaves FilePath empty, cannot be
            // mistaken for an earlier choice.
            this.filePath = string.Empty;

            var parameter = new CommonDialogCommandParameter();
            parameter.DialogType = CommonDialogCommandParameter.DialogTypes.File;
            parameter.DialogTitleOrMessage = Resources.ProjectNewDialogImportTitle;
            parameter.DialogFileFilter = Resources.FileDialogFilterImportDaisy;
            parameter.BindViewModel = this;
            parameter.BindPropertyName = "FilePath";

            // The dialog writes the chosen path back into FilePath through BindViewModel and
            // BindPropertyName; if it writes nothing, FilePath stays empty.
            CallWindowCommands.CallCommonDialogCommand.Execute(parameter);

            if (string.IsNullOrEmpty(this.FilePath))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// プロジェクト作成コマンド実行処理
        /// </summary>
        /// <returns>プロジェクト作成</returns>
        protected virtual bool CreateProject()
        {
            // The create command takes four strings in this fixed order: name, project folder,
            // sampling rate value, channel value.
            string[] cmdParameter = new string[4];

            // プロジェクト名
            cmdParameter[0] = this.ProjectName;

            // プロジェクトファイル格納パス
            if (this.IsDefaultPath)
            {
                try
                {
                    cmdParameter[1] = Path.Combine(Path.Combine(Settings.Default.AppDataPath, Resources.ApplicationDataWorkspaceFolderName), this.ProjectName);
                }
                //パス文字列に使えない文字(ファイル名記号)が入っていないかチェック
                catch
                {
                    MessageManager.Error(Resources.MessageErrorIllegalProjectName);
                    return false;
                }
            }
            else
            {
                cmdParameter[1] = this.Workspace;
            }

            // サンプリングレート
            if (this.IsSamplingRate)
            {
                cmdParameter[2] = Resources.ProjectTableSamplingRateValue_22050;
            }
            else
            {
                cmdParameter[2] = Resources.ProjectTableSamplingRateValue_44100;
            }

            // チャンネル（モノラル・ステレオ）
            if (this.IsChannel)
            {
                cmdParameter[3] = Resources.ProjectTableChannelValue_Monaural;
            }
            else
            {
                cmdParameter[3] = Resources.ProjectTableChannelValue_Stereo;
            }

            try
            {
                ProjectCommands.CreateCommand.Execute(cmdParameter);

                // A first section named after the project is added only when no import follows,
                // because an import brings its own sections.
                if (this.isCreateSection && this.ImportType == (int)ImportTypes.NotImport)
                {
                    // 最初のセクションを生成
                    List<string> content = new List<string>();
                    content.Add("\r\n");
                    SectionCommands.InsertCommand.Execute(new object[] { this.ProjectName + "\r\n ", content, false });
                }
            }
            // プロジェクトファイルのエラー
            catch (CommandExecuteException ex)
            {
                // ParameterError covers problems the user can correct: an existing project, a
                // folder that may not be created, or an unusable name. In these cases nothing is
                // deleted.
                if (ex.ErrorType == ExecuteErrorType.ParameterError)
                {
                    // 同名のプロジェクトあり
                    if (ex.DetailInfo.Equals("ProjectExists"))
                    {
                        MessageManager.Error(Resources.MessageErrorProjectExists);
                    }
                    //作成権限がない
                    else if (Regex.IsMatch(ex.DetailInfo, @"のアクセスが拒否されました"))
                    {
                        MessageManager.Error(Resources.MessageErrorFailedCreateFolder);
                    }
                    // プロジェクト名に使用不可文字列
                    else
                    {
                        MessageManager.Error(Resources.MessageErrorIllegalProjectName);
                    }
                }
                //データベースへの新規プロジェクト作成にエラー
                else
                {
                    // Any other error type is reported as a database failure, and whatever was
                    // created is removed through DeleteProject.
                    MessageManager.Error(Resources.MessageErrorProjectCreateDB);
                    this.DeleteProject();
                }
                return false;
            }
            catch (Exception ex)
            {
                // Unexpected errors are logged and then handled like a database failure.
                CommonFunctions.WriteLog(ex);
                MessageManager.Error(Resources.MessageErrorProjectCreateDB);
                this.DeleteProject();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 作成済みのデータを削除
        /// </summary>
        protected void DeleteProject()
        {
            // When a project element is loaded, deletion goes through the project delete command.
            // Without one, only the workspace folder is removed directly.
            var projectElement = DaisyAuthoringSingleton.Instance.GetProjectElement();
            if (projectElement != null)
            {
                ProjectCommands.DeleteCommand.Execute(new object[] { projectElement, true });
            }
            else
            {
                if (Directory.Exists(this.Workspace))
                {
                    // The folder was created new for this project, so whatever was written into
                    // it goes with it.
                    Directory.Delete(this.Workspace, true);
                }
            }
        }

        /// <summary>
        /// ディジタル図書取込み処理
        /// </summary>
        /// <returns></returns>
        protected bool ImportDaisy()
        {
            // The selected section, if any, becomes the parent the import attaches to; with no
            // selection an empty navigation ID is passed.
            var view = WindowStateManager.SectionViewModel;

            SectionViewModel.ViewModelItem dependItemParent = null;
            if (WindowStateManager.SectionViewModel.SelectedItem != null)
            {
                dependItemParent = (SectionViewModel.ViewModelItem)view.ListViewControl.SelectedItems[0];
            }

            try
            {
                // パスの存在（絶対パス）チェック

                if (!Path.IsPathRooted(this.FilePath))
                {
                    // Relative paths are refused before any file access.
                    MessageManager.Warning(Resources.MessageWarningImportFileRelative);
                    return false;
                }

                DaisyVersion version;
                // An exact, case-sensitive file name of ncc.html means DAISY 2.02. Otherwise the
                // extension decides, ignoring case: .opf is DAISY 3, .epub is EPUB 3, and anything
                // else, including no extension, is rejected.
                if (Path.GetFileName(this.filePath).Equals("ncc.html"))
                {
                    version = DaisyVersion.Daisy2;
                }
                else
                {
                    // 拡張子判定
                    var fileExtension = Path.GetExtension(this.FilePath);
                    if (string.IsNullOrEmpty(fileExtension))
                    {
                        MessageManager.Error(Resources.MessageErrorImportFileType);
                        return false;
                    }
                    else if (fileExtension.Equals(".opf", StringComparison.OrdinalIgnoreCase))
                    {
                        version = DaisyVersion.Daisy3;
                    }
                    else if (fileExtension.Equals(".epub", StringComparison.OrdinalIgnoreCase))
                    {
                        version = DaisyVersion.EPUB3;
                    }
                    else
                    {
                        MessageManager.Error(Resources.MessageErrorImportFileType);
                        return false;
                    }
                }
                // ファイルの存在チェック
                if (!File.Exists(this.FilePath))
                {
                    MessageManager.Error(Resources.MessageErrorImportFileNotExists);
                    return false;
                }

                // Import is allowed only into a project that has no sections yet.
                if (WindowStateManager.SectionViewModel != null)
                {
                    if (WindowStateManager.SectionViewModel.Items.Count != 0)
                    {
                        MessageManager.Warning(Resources.MessageWarningImportDaisy);
                        return false;
                    }
                }

                // Without the image-rate option the full rate 100 is sent; with it, the clamped
                // 10..100 value from ImageRate is sent.
                var rate = 100;
                if (this.IsImageRate)
                {
                    rate = ImageRate;
                }
                // Parameter order: file path, 0, parent navigation ID or empty, import type
                // number, DAISY version, image rate.
                var cmdParameter = new object[] { this.FilePath, 0, dependItemParent == null ? string.Empty : dependItemParent.Model.NaviID, this.ImportType, version, rate };


                // DAISY2.02・3.0の場合
                if (version == DaisyVersion.Daisy2 || version == DaisyVersion.Daisy3)
                {
                    // DAISY 2.02 and 3 share one import command; EPUB 3 has its own.
                    ApplicationCommands.ImportDaisyFileCommand.Execute(cmdParameter);
                }
                else
                {
                    ApplicationCommands.ImportEpubFileCommand.Execute(cmdParameter);
                }

                // After the import, the first section is selected and the section window is shown.
                // If the import added no items, First throws and the general catch reports an
                // import error.
                WindowStateManager.SectionViewModel.SelectedItem = WindowStateManager.SectionViewModel.Items.First<SectionViewModel.ViewModelItem>();
                WindowStateManager.SectionViewModel.WindowVisibility = Visibility.Visible;

                MessageManager.Information(Resources.MessageInformationImportComplete);
            }
            catch (CommandExecuteException ex)
            {
                // A cancelled import returns false without a message; OnOK then still deletes the
                // new project.
                if (ex.ErrorType == ExecuteErrorType.Cancel)
                {
                    return false;
                }

                if (ex.ErrorType == ExecuteErrorType.DBAccess)
                {
                    // DBAccess with detail ImportOpfFile is reported as a file import error, and
                    // any other DBAccess as a project database error.
                    if (ex.DetailInfo.Equals("ImportOpfFile"))
                    {
                        MessageManager.Error(Resources.MessageErrorImportFile);
                    }
                    else
                    {
                        MessageManager.Error(Resources.MessageErrorProjectOpenDB);
                    }
                }
                else if (ex.ErrorType == ExecuteErrorType.Exception)
                {
                    // ErrorType Exception is reported as a missing import file; all other error
                    // types get the generic import error.
                    MessageManager.Error(Resources.MessageErrorImportFileNotExists);
                }
                else
                {
                    MessageManager.Error(Resources.MessageErrorImportFile);
                }
                return false;
            }
            catch (Exception ex)
            {
                CommonFunctions.WriteLog(ex);
                MessageManager.Error(Resources.MessageErrorImportFile);
                return false;
            }
            return true;
        }
        #endregion
    }
}
