/*
 * View model for the export dialog, which writes the current book to a .zip file at a path the
 * user chooses. The last-used path is read from the application settings on construction and
 * written back just before the export runs. The start command's action checks and normalizes the
 * path and flushes unsaved editor tabs. It then runs the application's export command with the
 * chosen type and PDF flag. A failed export is shown to the user, and when the failure names a
 * section, phrase or element, that location is selected in the editor behind an error dialog.
 */
using System;
using System.Collections.ObjectModel;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Utility;
using System.IO;
using UI = System.Windows.Controls.Control;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Utility.Content.Element;
using Velvevio.Controls.Browser;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    public class ExportViewModel : DialogViewModelBase
    {
        #region property
        /// <summary>
        /// Created lazily by StartCommand, so one instance serves every binding.
        /// </summary>
        protected BaseCommand startCommand;

        /// <summary>
        /// Holds the path as typed. OnStart may append ".zip" to it before storing it back into the
        /// settings.
        /// </summary>
        protected string exportPath;
        /// <summary>
        /// Integer form of an ExportTypes value, bound to the combo box. It stays 0 until
        /// ComboBoxItemExportType is first read.
        /// </summary>
        protected int exportType;
        protected ObservableCollection<ComboBoxItem> comboboxItemExportTypeCollection;
        /// <summary>
        /// Starts true. OnStart clears it for the duration of an export and uses it to ignore a
        /// second start while one is running.
        /// </summary>
        private bool isDialogEnable = true;
        #endregion property

        #region public property

        /// <summary>
        /// 初期ディレクトリを取得します。
        /// </summary>
        public string ExportDirectory
        {
            get
            {
                // A null or empty path skips straight to the documents folder.
                if (!string.IsNullOrEmpty(this.exportPath))
                {
                    try
                    {
                        // For "C:\books\out.zip" this yields "C:\books".
                        return Path.GetDirectoryName(this.exportPath);
                    }
                    catch
                    {
                        // Any exception from parsing the path, such as one raised on illegal path
                        // characters, falls back to the user's documents folder.
                        return CommonFunctions.GetMyDocumentPath();
                    }
                }
                else
                {
                    return CommonFunctions.GetMyDocumentPath();
                }
            }
        }

        /// <summary>
        /// エクスポート先パスを取得または設定します。
        /// </summary>
        public string ExportPath
        {
            get
            {
                return this.exportPath;
            }
            set
            {
                this.exportPath = value;
                this.OnPropertyChanged("ExportPath");
            }
        }

        /// <summary>
        /// エクスポートタイプを取得または設定します。
        /// ComboBox用
        /// </summary>
        public int ExportType
        {
            get
            {
                return this.exportType;
            }
            set
            {
                this.exportType = value;
                this.OnPropertyChanged("ExportType");
            }
        }

        /// <summary>
        /// エクスポートタイプのコレクションを取得または設定します。
        /// </summary>
        public ObservableCollection<ComboBoxItem> ComboBoxItemExportType
        {
            get
            {
                if (this.comboboxItemExportTypeCollection == null)
                {
                    // Builds the items from the ExportTypes enum on first access and caches them.
                    this.comboboxItemExportTypeCollection = ComboBoxItem.CreateItemCollectionByEnum(typeof(ExportTypes), false);
                    // Reading the list for the first time also selects its first entry. This
                    // overwrites any ExportType set before the combo box was bound.
                    this.ExportType = this.comboboxItemExportTypeCollection[0].Value;
                }

                return this.comboboxItemExportTypeCollection;
            }
        }

        /// <summary>
        /// PDFのエクスポートフラグ
        /// </summary>
        public bool IsExportPdf { get; set; }

        /// <summary>
        /// PDF機能利用可能か
        /// </summary>
        public bool IsExportPdfEnable
        {
            get
            {
                // Evaluated on every read, so the PDF option follows the current option-licence
                // state stored in the registry.
                if (!NRActivation.IsOptionLicenceActivationFromRegistry())
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// ダイアログ有効フラグ
        /// </summary>
        public bool IsDialogEnable
        {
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
        #endregion public property

        #region command
        /// <summary>
        /// OKボタンが押されたときのCommand
        /// </summary>
        public BaseCommand StartCommand
        {
            get
            {
                if (this.startCommand == null)
                {
                    // Pairs OnStart with CanStart. The button is only enabled while a path has
                    // been entered.
                    this.startCommand = new BaseCommand(new SimpleAction(this.OnStart), new Predicate<object>(this.CanStart));
                }

                return this.startCommand;
            }
        }

        /// <summary>
        /// OKボタンを有効にするかどうかを判定します。
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>有効フラグ</returns>
        protected virtual bool CanStart(object parameter)
        {
            // エクスポート先が指定されていない場合
            if (string.IsNullOrEmpty(this.exportPath))
            {
                // 有効にしない
                return false;
            }

            // Only emptiness is tested here. Whether the path is rooted is checked later in
            // OnStart.
            return true;
        }

        /// <summary>
        /// OKボタンが押されたときの処理
        /// </summary>
        protected virtual void OnStart()
        {
            // Ignores the command while an earlier export on this instance is still in progress.
            if (!IsDialogEnable)
            {
                return;
            }

            try
            {
                // Disables the dialog during the export. The finally block turns it back on on
                // every exit path, including the early returns below.
                IsDialogEnable = false;

                // A relative path is rejected with a warning. Returning here also skips setting
                // DialogResult, so the dialog stays open for correction.
                if (!Path.IsPathRooted(this.exportPath))
                {
                    MessageManager.Warning(Resources.MessageWarningExportFolderRelative);
                    return;
                }

                // Any path whose extension is not exactly ".zip" gets one appended: "out" becomes
                // "out.zip" and "out.tar" becomes "out.tar.zip".
                if (Path.GetExtension(exportPath) == string.Empty || Path.GetExtension(exportPath) != ".zip")
                {
                    exportPath += ".zip";
                }

                // セクション選択IDの取得
                string[] selectIds = null;
                // For a section export, the NaviID of each item selected in the section list is
                // copied into selectIds in selection order.
                if (this.exportType == (int)ExportTypes.Section)
                {
                    var sectionViewModel = WindowStateManager.SectionViewModel;
                    selectIds = new string[sectionViewModel.ListViewControl.SelectedItems.Count];
                    for (int index = 0; index < sectionViewModel.ListViewControl.SelectedItems.Count; index++)
                    {
                        var tempViewModelItem = (SectionViewModel.ViewModelItem)sectionViewModel.ListViewControl.SelectedItems[index];
                        selectIds[index] = tempViewModelItem.Model.NaviID;
                    }
                }

                //作業ディレクトリを取得
                string importFolder = CommonFunctions.GetTempPath();

                // 言語によって方法を変える
                if (Settings.Default.InputLanguage == (int)LanguageType.Japanese)
                {
                    // 保存しているかもしれないタブをすべて保存
                    TextEditCommands.SaveAllCommand.Execute();
                }
                else
                {
                    // 自分が保存しているかもしれないタブをすべて保存
                    TextEditCommands.SaveCommand.Execute(string.Empty);
                }

                // Stores the normalized path in the settings before the export command runs, so
                // the next dialog starts from it even if this export fails.
                SetDefaultSetting();

                // エクスポート処理
                ApplicationCommands.ExportFileCommand.Execute(new object[]{
                                                                              exportPath,  
                                                                              exportType,
                                                                              true,
                                                                              IsExportPdf,
                                                                              true,  //ダイアログ用
                                                                          });

                // 完了
                MessageManager.Information(Resources.MessageInformationExportComplete);
            }
            catch (CommandExecuteException exception)
            {
                // A cancelled export returns without any message. DialogResult is left unset, so
                // the dialog stays open.
                if (exception.ErrorType == ExecuteErrorType.Cancel)
                {
                    return;
                }
                else
                {
                    // Without error details, only the generic export error message is shown.
                    if (exception.ErrorData == null)
                    {
                        MessageManager.Error(Resources.MessageErrorExportFile);
                    }
                    else
                    {
                        // エラーダイアログの表示
                        BuildBookErrorWarningDialog buildbookErrorDialog = new BuildBookErrorWarningDialog();
                        // String-array error data is read by position. Index 0 is a section ID and
                        // index 1 a phrase ID. When index 1 is empty, index 2 is an element ID in
                        // the sentence editor.
                        if (exception.ErrorData is string[])
                        {
                            var errorDatas = (string[])exception.ErrorData;

                            // Selects the failing section first, so that the phrase or element
                            // looked up next belongs to the view that is shown.
                            WindowStateManager.SectionViewModel.SelectBySectionID(errorDatas[0]);
                            // A non-empty phrase ID selects the mismatched phrase and shows the
                            // phrase-mismatch messages. Otherwise the element branch below is
                            // used.
                            if (!string.IsNullOrEmpty(errorDatas[1]))
                            {
                                // フレーズへの参照関係不整合の場合は、不整合の起こっているテキスト要素を選択する
                                WindowStateManager.PhraseViewModel.SelectByPhraseID(errorDatas[1]);

                                BuildBookErrorWarningViewModel viewModel = new BuildBookErrorWarningViewModel(true,
                                                                Resources.ExportErrorTitle,
                                                                Resources.BuildBookDBMismatchErrorHeaderMessage,
                                                                Resources.MessageErrorBuildBookDBMismatch);
                                buildbookErrorDialog.DataContext = viewModel;
                            }
                            else
                            {
                                // 「ゴミ箱」フォルダで見つかった場合は、該当要素を表示する
                                SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
                                if (string.IsNullOrEmpty(sentenceEditViewModel.BrowserControl.GetInnerHtml(errorDatas[2])))
                                {
                                    // 存在しない要素にハイライトした場合落ちるので、ダミー文字をsetInnerHtmlする。
                                    sentenceEditViewModel.BrowserControl.SetInnerHtml(errorDatas[2], " ");
                                }
                                // Highlights and scrolls to the failing element so that it is
                                // visible behind the modal error dialog.
                                sentenceEditViewModel.BrowserControl.SetSingleHighlight(errorDatas[2]);
                                sentenceEditViewModel.BrowserControl.Scroll(errorDatas[2]);

                                BuildBookErrorWarningViewModel viewModel = new BuildBookErrorWarningViewModel(true,
                                                                Resources.ExportErrorTitle,
                                                                Resources.BuildBookDBMismatchErrorHeaderMessage2,
                                                                Resources.MessageErrorBuildBookDBMismatch2);
                                buildbookErrorDialog.DataContext = viewModel;
                            }
                        }
                        // Shown modally, so OnStart waits here until the user closes the error
                        // dialog.
                        buildbookErrorDialog.ShowDialog();
                    }
                }
            }
            catch (Exception)
            {
                // Any other exception from the steps above is reported with the same generic
                // export error message.
                MessageManager.Error(Resources.MessageErrorExportFile);
            }
            finally
            {
                // Runs after the cancel and relative-path returns as well, so the dialog is never
                // left disabled.
                IsDialogEnable = true;
            }

            // Reached after a completed export and also after any reported error other than a
            // cancel, so in both cases the dialog is closed with a true result.
            this.DialogResult = true;
        }
        #endregion command

        #region constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ExportViewModel()
            : base()
        {
            // Pre-fills the path from the last export. The PDF flag is reset to false on every
            // opening.
            LoadDefaultSetting();
            IsExportPdf = false;
        }
        #endregion constructor

        #region private method

        /// <summary>
        /// デフォルトの設定を読み込む
        /// </summary>
        private void LoadDefaultSetting()
        {
            // Copies the setting without notifying, which is enough because the constructor runs
            // before any binding reads ExportPath.
            this.exportPath = Settings.Default.UserZipExportPath;
        }

        /// <summary>
        /// デフォルトの設定を保存する
        /// </summary>
        private void SetDefaultSetting()
        {
            // Called only from OnStart, after the ".zip" suffix has been applied.
            Settings.Default.UserZipExportPath = this.exportPath;
        }


        #endregion private method
    }
}
