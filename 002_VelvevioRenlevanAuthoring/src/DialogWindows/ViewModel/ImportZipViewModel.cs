/*
 * Collects a ZIP path and a book-info choice through bindings, then, when the start command runs,
 * validates the path and passes it with the section window's selected item to the shared import
 * command. The start command is enabled only while a path is entered. IsDialogEnable is cleared
 * for the whole run so a second press returns at once, and it is restored on every exit.
 * DialogResult becomes true only after the import command returns without throwing; failed checks
 * and errors return with the dialog still open.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// Dialog view model that imports a project ZIP (exported by this tool) after the selected
    /// section, optionally replacing its book info with the current project's.
    /// </summary>
    public class ImportZipViewModel : DialogViewModelBase
    {
        /// <summary>
        /// ファイルパス
        /// </summary>
        protected string filePath;

        /// <summary>
        /// 図書情報の扱い
        /// </summary>
        protected int bookInfoType = (int)BookInfoTypes.NoUse;

        /// <summary>
        /// 図書情報の扱いのリスト
        /// </summary>
        protected ObservableCollection<ComboBoxItem> comboItemBookInfoTypeCollection;

        /// <summary>
        /// ダイアログ操作可否
        /// </summary>
        protected bool isDialogEnable = true;

        /// <summary>
        /// インポートコマンドバインド
        /// </summary>
        protected BaseCommand startCommand;

        #region プロパティ

        public BaseCommand StartCommand
        {
            // Built on first read and reused afterwards; CanStart supplies its enabled state.
            get { return startCommand ?? (startCommand = new BaseCommand(new SimpleAction(this.OnStart), this.CanStart)); }
        }

        /// <summary>
        /// ファイルパス
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set
            {
                // No check happens here; the path is only validated when the import starts.
                filePath = value;
                OnPropertyChanged("FilePath");
            }
        }

        /// <summary>
        /// 図書情報の扱い（BookInfoTypesの値）
        /// </summary>
        public int BookInfoType
        {
            get { return bookInfoType; }
            set
            {
                // OnStart casts this int back to BookInfoTypes when it builds the command
                // argument.
                bookInfoType = value;
                OnPropertyChanged("BookInfoType");
            }
        }

        /// <summary>
        /// コンボボックスの図書情報の扱いリスト設定用コレクション
        /// </summary>
        public ObservableCollection<ComboBoxItem> ComboItemBookInfoType
        {
            get
            {
                // Built once from the BookInfoTypes enum on first read and kept for the dialog's
                // lifetime.
                return comboItemBookInfoTypeCollection ?? (comboItemBookInfoTypeCollection = ComboBoxItem.CreateItemCollectionByEnum(typeof(BookInfoTypes), true));
            }
        }

        /// <summary>
        /// Cleared while an import runs; OnStart tests it first, so a repeated press during a run
        /// does nothing.
        /// </summary>
        public bool IsDialogEnable
        {
            get { return isDialogEnable; }
            set
            {
                isDialogEnable = value;
                OnPropertyChanged("IsDialogEnable");
            }
        }

        #endregion

        /// <summary>
        /// インポート開始ボタン押下時処理
        /// </summary>
        /// <param name="parameter">引数</param>
        /// <returns>有効・無効／（true:有効 / false:無効）</returns>
        protected virtual bool CanStart(Object parameter)
        {
            // Only emptiness is checked here, and the parameter is ignored; whether the path is
            // rooted, ends in .zip and exists is checked in OnStart, each with its own message.
            return !string.IsNullOrEmpty(this.FilePath);
        }

        /// <summary>
        /// インポート開始ボタン押下時処理
        /// </summary>
        protected virtual void OnStart()
        {
            if (!IsDialogEnable)
            {
                return;
            }

            try
            {
                // Cleared before the checks, so even the early returns below pass through finally
                // and re-enable the dialog.
                IsDialogEnable = false;

                // A relative path such as "book.zip" is refused with a warning, before any file
                // system access.
                if (!Path.IsPathRooted(this.FilePath))
                {
                    MessageManager.Warning(Resources.MessageWarningImportFileRelative);
                    return;
                }
                // The extension is compared case-insensitively: "C:\data\book.ZIP" passes, while
                // "C:\data\book.zip.bak" fails because GetExtension returns ".bak".
                if (!Path.GetExtension(this.FilePath).Equals(".zip", StringComparison.OrdinalIgnoreCase))
                {
                    MessageManager.Error(Resources.MessageErrorImportFileType);
                    return;
                }
                if (!File.Exists(this.FilePath))
                {
                    MessageManager.Error(Resources.MessageErrorImportFileNotExists);
                    return;
                }

                // 追加先のセクション要素
                SectionViewModel.ViewModelItem selectedViewModelItem = WindowStateManager.SectionViewModel.SelectedItem;

                // Order is path, 0 (unused), NaviID to insert after (empty when nothing is
                // selected), book info use.
                object[] param = { this.FilePath, 0, selectedViewModelItem != null ? selectedViewModelItem.Model.NaviID : string.Empty, (BookInfoTypes)this.BookInfoType };
                // Any exception this throws skips the lines below and is sorted by the catch
                // blocks.
                ApplicationCommands.ImportZipFileCommand.Execute(param);

                // Reached only when the import command returned without throwing.
                WindowStateManager.SectionViewModel.WindowVisibility = Visibility.Visible;

                MessageManager.Information(Resources.MessageInformationImportComplete);
            }
            catch (CommandExecuteException error)
            {
                // A cancel shows nothing and keeps the dialog open.
                if (error.ErrorType == ExecuteErrorType.Cancel)
                {
                    // メッセージなし
                }
                else if (error.ErrorType == ExecuteErrorType.ExecuteError)
                {
                    // The archive was made by a newer version.
                    MessageManager.Error(Resources.MessageErrorImportFileVersion);
                }
                else
                {
                    // Every other error type gets the generic import error message.
                    MessageManager.Error(Resources.MessageErrorImportFile);
                }
                return;
            }
            catch (Exception exc)
            {
                // Unexpected exceptions are logged, and the user sees the same generic message as
                // an unclassified command error.
                CommonFunctions.WriteLog(exc);
                MessageManager.Error(Resources.MessageErrorImportFile);
                return;
            }
            finally
            {
                IsDialogEnable = true;
            }

            // ウィンドウクローズ
            this.DialogResult = true;
        }
    }
}
