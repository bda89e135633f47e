/*
 * Backs up, restores, rolls back and cleans up the open project's workspace, and sends an exported
 * EPUB3 file to a portable device. Backup and recovery do their file work in ProcessingDialog
 * DoWork handlers. Each handler gets its input (the backup comment or the recovery flag) through
 * e.Argument and reports success through e.Result, and the callers treat a false ShowDialog result
 * as failure. Cleanup first records the selected sections and phrases by position number. It then
 * saves pending text edits, runs pre-checks, and runs the data, audio and, when all sections are
 * covered, image DoWork handlers in order. It shares the static CleanupSectionIDs and
 * htmlDBFixedPhraseList with the rest of the class. Afterwards it reopens the project and restores
 * the selection by those position numbers.
 */
using Microsoft.VisualBasic.FileIO;
using Velvevio.Controls.Browser;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.DialogWindows;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Velvevio.Renlevan.Authoring.Commands
{
    public static partial class ProjectCommands
    {
        #region プロジェクトの読み込み

        /// <summary>
        /// Runs only for EPUB3 exports, and only when parameters[1] as an int is above zero and
        /// parameters[6] is true. It sends the .epub file that matches the export name to a folder
        /// on any connected MTP device whose description equals a fixed string. It shows an error
        /// when no such device is present or when no transfer reported success.
        /// </summary>
        private static void FileTransferring(object[] parameters, string exportPath, string exportFileName)
        {
            // parameters[2] holds the export format, so any other DaisyTypes value makes the whole
            // method a no-op.
            if (
                (DaisyTypes) parameters[2] == DaisyTypes.EPUB3 ||
                (DaisyTypes) parameters[2] == DaisyTypes.EPUB3_MediaOverlays)
            {
                // EPUB3出力時にファイル転送
                if ((int) parameters[1] > 0 &&
                    (bool) parameters[6])
                {
                    // Only the base name of exportFileName is kept. For example, exportPath
                    // "C:\out" and exportFileName "book.zip" give "C:\out\book.epub".
                    string entrypath = Path.Combine(exportPath,
                        Path.GetFileNameWithoutExtension(exportFileName) + ".epub");
                    Velvevio.Utility.Device.MtpDevice mtp = new Velvevio.Utility.Device.MtpDevice();
                    List<Velvevio.Utility.Device.Device> Devices = mtp.GetDevices();
                    // complete holds the result of the most recent transfer attempt, so it stays
                    // false when a matching device has no folder ending in "DaisyBooks".
                    bool complete = false;
                    bool foundDevice = false;
                    // Every matching device is visited, so with several matching devices the file
                    // is sent to each of them, and the last attempt decides complete.
                    foreach (Velvevio.Utility.Device.Device item in Devices)
                    {
                        if (item.Description.Equals("Nexus 7"))
                        {
                            foundDevice = true;
                            foreach (Velvevio.Utility.Device.DeviceObject content in mtp.GetContents(item.DeviceID))
                            {
                                // The folder is matched by the end of its name, and the break
                                // stops at the first match on that device only; the outer loop
                                // continues with the next device.
                                if (content.ObjectName.EndsWith("DaisyBooks"))
                                {
                                    complete = mtp.TransferFile(item.DeviceID, content.ObjectID, entrypath);
                                    break;
                                }
                            }
                        }
                    }
                    // A missing device and a failed transfer give different messages. A device
                    // that has no target folder falls into the failed-transfer case.
                    if (!foundDevice)
                    {
                        MessageManager.Error(Resources.MessageErrorFindNotDevice);
                    }
                    else
                    {
                        if (!complete)
                        {
                            MessageManager.Error(Resources.MessageErrorTransferFile);
                        }
                    }
                }
            }
        }

        #endregion プロジェクトの読み込み

        #region プロジェクトの再構築

        /// <summary>
        /// プロジェクトのバックアップが実施できるか
        /// </summary>
        /// <param name="parameter">発行者</param>
        /// <returns>実施できるならtrue</returns>
        private static bool CanBackup(object parameter)
        {
            //DRTプレビュー中は、バックアップ処理の停止
            if (CanCommand.IsPDFViewerOpen())
            {
                // While the PDF viewer is open, backup is blocked even in edit mode.
                return false;
            }

            return CanCommand.IsEditMode();
        }

        /// <summary>
        /// プロジェクトのバックアップを行う
        /// </summary>
        /// <param name="parameter">発行者</param>
        private static void OnBackup(object parameter)
        {
            // The comment dialog comes first, so cancelling it returns before anything is saved or
            // copied.
            BackupCommentDialog dialog1 = new BackupCommentDialog();
            BackupCommentViewModel viewModel1 = new BackupCommentViewModel();
            dialog1.DataContext = viewModel1;
            if (!dialog1.ShowDialog())
            {
                return;
            }
            // Saves the current text edit first, so the html files copied by Backup_DoWork include
            // what is on screen.
            TextEditCommands.SaveCommand.Execute(string.Empty);

            ProcessingDialog dialog = new ProcessingDialog();
            dialog.DoWork += Backup_DoWork;
            // The comment entered in the dialog becomes e.Argument in Backup_DoWork, which stores
            // it with the backup record.
            if (!dialog.ShowDialog(Resources.BackupProcessingTitle, Resources.BackupProcessingMessage, viewModel1.Comment))
            {
                MessageManager.Error(Resources.MessageErrorBackup);
            }
            else
            {
                MessageManager.Information(Resources.MessageInformationBackupComplete);

                // A count above MaxBackupCount only raises a warning; the new backup is kept and
                // no older backup is removed here.
                int backupCount = Utility.DaisyAuthoringSingleton.Instance.GetBackupProjectCount();
                if (Settings.Default.MaxBackupCount < backupCount)
                {
                    MessageManager.Warning(string.Format(Resources.MessageWarningBackupCount,
                        Settings.Default.MaxBackupCount));
                }
            }
            // Runs whether the backup succeeded or failed, because the copy may have used disk
            // space even when it later failed.
            WindowStateManager.MainWindowViewModel.SetFreeSpace();
        }

        /// <summary>
        /// プロジェクトの内容を戻す
        /// </summary>
        /// <param name="isBackup">リカバリーと同時にバックアップを行うか</param>
        private static void OnBackupRecovery(bool isBackup)
        {
            // isBackup is passed to BackupCommit_DoWork, where it decides whether the original
            // workspace is snapshotted before being overwritten.
            ProcessingDialog dialog = new ProcessingDialog();
            dialog.DoWork += BackupCommit_DoWork;
            if (!dialog.ShowDialog(Resources.BackupCommitProcessingTitle, Resources.BackupCommitProcessingMessage, isBackup))
            {
                MessageManager.Error(Resources.MessageErrorBackupCommit);
                return;
            }
            // OriginalProject is cleared only after a successful recovery. On failure the method
            // returns early, so OriginalProject is left unchanged.
            WindowStateManager.ProjectViewModel.OriginalProject = null;

            // Reloads the item lists so the views show the restored files, and the completion
            // message comes after this reload.
            LoadItemsCommand.Execute(null);

            MessageManager.Information(Resources.MessageInformationBackupCommitComplete);
        }

        /// <summary>
        /// プロジェクトのバックアップを行う
        /// </summary>
        /// <param name="sender">発行者</param>
        /// <param name="e">イベント引数</param>
        private static void Backup_DoWork(object sender, DoWorkEventArgs e)
        {
            //プロジェクトのバックアップ
            string outPath = Path.Combine(WindowStateManager.ProjectViewModel.SelectedItem.Workspace,
                @"Backup\" + DateTime.Now.ToString("yyyyMMddHHmmss"));
            // Each backup goes to Workspace\Backup\ followed by a 14-digit local timestamp, so two
            // backups started within the same second share one folder.
            try
            {
                Directory.CreateDirectory(outPath);

                // Polls for up to about 1000 ms until the new folder is visible and pumps UI
                // messages while it waits. If the folder never appears, the IOException lands in
                // the catch below and the result becomes false.
                int current = Environment.TickCount;
                while (!Directory.Exists(outPath))
                {
                    if ((current + 1000) <= Environment.TickCount)
                    {
                        throw new System.IO.IOException("Export folder is not exists.");
                    }
                    System.Windows.Forms.Application.DoEvents();
                }

                // html and wav files are copied from the workspace root. Images and PDFs are
                // copied into their own subfolders, which are created first so the copies have a
                // target.
                CommonFunctions.CopyFiles("html", WindowStateManager.ProjectViewModel.SelectedItem.Workspace, outPath);
                Thread.Sleep(100);
                CommonFunctions.CopyFiles("wav", WindowStateManager.ProjectViewModel.SelectedItem.Workspace, outPath);
                Directory.CreateDirectory(CommonFunctions.GetImagePath(outPath));
                CommonFunctions.CopyFiles("*", CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace), CommonFunctions.GetImagePath(outPath));
                Directory.CreateDirectory(CommonFunctions.GetPdfPath(outPath));
                CommonFunctions.CopyFiles("*", CommonFunctions.GetPdfPath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace), CommonFunctions.GetPdfPath(outPath));
                try
                {
                    // Writes backup.zip with ExportTypes.Project. Any export exception is
                    // swallowed, so the backup can still succeed without the zip.
                    ApplicationCommands.ExportFileCommand.Execute(new object[] {Path.Combine(outPath, "backup.zip"), ExportTypes.Project, false, true, false});
                }
                catch
                {
                }

                // The comment comes from OnBackup through ShowDialog's third argument.
                string comment = (string) e.Argument;
                // When BackupProject fails, the throw sends control to the catch, which sets the
                // result to false and deletes the whole timestamped folder.
                if (!Utility.DaisyAuthoringSingleton.Instance.BackupProject(outPath, comment))
                {
                    throw new System.Exception("Export error.");
                }
                e.Result = true;
            }
            catch
            {
                // Every failure in the try ends here, including the folder timeout and the
                // BackupProject failure.
                e.Result = false;
                if (Directory.Exists(outPath))
                {
                    Directory.Delete(outPath, true);
                }
            }
        }

        /// <summary>
        /// 変更前の状態に戻す
        /// </summary>
        /// <param name="sender">発行者</param>
        /// <param name="e">イベント引数</param>
        private static void BackupCommit_DoWork(object sender, DoWorkEventArgs e)
        {
            // True means the original workspace is first saved as a new backup before being
            // overwritten by the edited copy.
            bool isBackup = (bool) e.Argument;
            //バックアップの実施
            string nowDate = DateTime.Now.ToString("yyyyMMddHHmmss");
            // outPath is built under the original project's workspace and is passed to
            // RecoveryProject even when isBackup is false and no folder was created.
            string outPath = Path.Combine(WindowStateManager.ProjectViewModel.OriginalProject.Workspace,
                @"Backup\" + nowDate);
            // The snapshot copies the same file sets as Backup_DoWork, but it uses OriginalProject
            // instead of SelectedItem and has no wait loop.
            if (isBackup)
            {
                try
                {
                    //バックアップを保存
                    Directory.CreateDirectory(outPath);
                    CommonFunctions.CopyFiles("html", WindowStateManager.ProjectViewModel.OriginalProject.Workspace, outPath);
                    CommonFunctions.CopyFiles("wav", WindowStateManager.ProjectViewModel.OriginalProject.Workspace, outPath);
                    Directory.CreateDirectory(CommonFunctions.GetImagePath(outPath));
                    CommonFunctions.CopyFiles("*", CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.OriginalProject.Workspace), CommonFunctions.GetImagePath(outPath));
                    Directory.CreateDirectory(CommonFunctions.GetPdfPath(outPath));
                    CommonFunctions.CopyFiles("*", CommonFunctions.GetPdfPath(WindowStateManager.ProjectViewModel.OriginalProject.Workspace), CommonFunctions.GetPdfPath(outPath));
                }
                catch
                {
                    // A copy failure stops recovery before anything in the original workspace is
                    // changed.
                    e.Result = false;
                    return;
                }

                //バックアップ用にプロジェクトのエクスポートの実施
                try
                {
                    // This export uses ExportTypes.None with a four-element parameter array.
                    // Unlike Backup_DoWork, a failure here deletes outPath and aborts the
                    // recovery.
                    ApplicationCommands.ExportFileCommand.Execute(new object[] { Path.Combine(outPath, "backup.zip"), ExportTypes.None, false, true });
                }
                catch
                {
                    System.IO.Directory.Delete(outPath, true);
                    e.Result = false;
                    return;
                }
            }
            //編集したプロジェクトをバックアップデータの内容に入れ替える
            if (!Utility.DaisyAuthoringSingleton.Instance.RecoveryProject(!isBackup, outPath, Resources.BackupRecoveryComment))
            {
                e.Result = false;
                return;
            }

            //dtbファイルの削除
            DirectoryInfo beforeDir = new DirectoryInfo(WindowStateManager.ProjectViewModel.OriginalProject.Workspace);
            string deleteFileBaseName = Resources.HtmlFileNameTemplate;
            // The template's placeholder is replaced by exactly five digits. The trailing
            // backslash in the verbatim string escapes, in the regex, the template character that
            // follows the placeholder.
            Regex regFilter = new Regex(string.Format(deleteFileBaseName, @"\d{5}\"));
            // GetFiles with "*" in place of the number is only a coarse filter; the regex then
            // keeps only names with exactly five digits there.
            foreach (FileInfo fileInfo in beforeDir.GetFiles(string.Format(deleteFileBaseName, @"*")))
            {
                if (regFilter.IsMatch(fileInfo.Name))
                {
                    fileInfo.Delete();
                }
            }

            // Applies the same five-digit filter to audio file names, using the audio template.
            deleteFileBaseName = Resources.AudioFileNameTemplate;
            regFilter = new Regex(string.Format(deleteFileBaseName, @"\d{5}\"));
            foreach (FileInfo fileInfo in beforeDir.GetFiles(string.Format(deleteFileBaseName, @"*")))
            {
                if (regFilter.IsMatch(fileInfo.Name))
                {
                    fileInfo.Delete();
                }
            }
            // The image and PDF folders are deleted with their contents and recreated empty, so
            // the later copies leave only the edited project's files.
            if (Directory.Exists(CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.OriginalProject.Workspace)))
            {
                Directory.Delete(CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.OriginalProject.Workspace), true);
            }
            Directory.CreateDirectory(CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.OriginalProject.Workspace));

            if (Directory.Exists(CommonFunctions.GetPdfPath(WindowStateManager.ProjectViewModel.OriginalProject.Workspace)))
            {
                Directory.Delete(CommonFunctions.GetPdfPath(WindowStateManager.ProjectViewModel.OriginalProject.Workspace), true);
            }
            Directory.CreateDirectory(CommonFunctions.GetPdfPath(WindowStateManager.ProjectViewModel.OriginalProject.Workspace));

            //dtbファイルの一括コピー
            CommonFunctions.CopyFiles("html", WindowStateManager.ProjectViewModel.SelectedItem.Workspace,
                WindowStateManager.ProjectViewModel.OriginalProject.Workspace);
            //音声ファイルの一括コピー
            CommonFunctions.CopyFiles("wav", WindowStateManager.ProjectViewModel.SelectedItem.Workspace,
                WindowStateManager.ProjectViewModel.OriginalProject.Workspace);
            CommonFunctions.CopyFiles("*", CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace), CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.OriginalProject.Workspace));
            CommonFunctions.CopyFiles("*", CommonFunctions.GetPdfPath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace), CommonFunctions.GetPdfPath(WindowStateManager.ProjectViewModel.OriginalProject.Workspace));
            // Success is reported only after all deletions and copies have run; an exception in
            // this part is not caught here.
            e.Result = true;
        }

        #endregion プロジェクトの再構築

        #region プロジェクトのロールバック

        /// <summary>
        /// プロジェクトのロールバックが実行できるか
        /// </summary>
        /// <param name="parameters">パラメータ
        /// <para>[0]:プロジェクトID</para>
        /// </param>
        /// <returns>実行できる場合はtrue</returns>
        private static bool CanRollback(object[] parameters)
        {
            //バックアップモードならロールバックが可能
            return CanCommand.IsBackupMode();
        }

        /// <summary>
        /// プロジェクトのロールバックを実行する
        /// </summary>
        /// <param name="parameters">パラメータ
        /// <para>[0]:プロジェクトID</para>
        /// </param>
        private static void OnRollback(object[] parameters)
        {
            //プロジェクトモデルのオリジナル保持値クリア
            string workID = WindowStateManager.ProjectViewModel.OriginalProject.Model.ProjectID;
            // The ProjectID is read before OriginalProject is cleared, because it is reached
            // through that property.
            WindowStateManager.ProjectViewModel.OriginalProject = null;

            //プロジェクトを開くコマンド
            try
            {
                // Reopening the original project by ID replaces the edited view. An exception from
                // the open is reported as a database open error.
                OpenCommand.Execute(workID);
            }
            catch
            {
                MessageManager.Error(Resources.MessageErrorProjectOpenDB);
            }
        }

        #endregion プロジェクトのロールバック

        #region プロジェクトのクリンナップ

        /// <summary>
        /// プロジェクトのクリーンアップを実行する
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        private static void OnCleanup(object parameter)
        {
            //空き容量が足りているか確認
            if (!CheckDiscFreeSpace())
            {
                // Cleanup is refused when the drive lacks room for another copy of the workspace's
                // wav files.
                MessageManager.Error(Resources.MessageErrorCleanupWorkspace);
                return;
            }

            bool result;
            // Playback is locked for the whole cleanup and unlocked after DoCleanUp returns,
            // whether it succeeded or not.
            Utility.PlaySoundSingleton.Instance.IsPlayLock = true;

            // Section and phrase selections are saved both by ID and by list position. The
            // position is used later because cleanup can give items new IDs.
            string selectNaviId = string.Empty;
            string selectSyncId = string.Empty;
            int naviNO = 0;
            int syncNO = 0;

            //選択位置の確保
            if (WindowStateManager.SectionViewModel.SelectedItem != null)
            {
                selectNaviId = WindowStateManager.SectionViewModel.SelectedItem.Model.NaviID;
                naviNO = WindowStateManager.SectionViewModel.SelectedItem.No;
            }

            if (WindowStateManager.PhraseViewModel.SelectedItem != null)
            {
                selectSyncId = WindowStateManager.PhraseViewModel.SelectedItem.Model.SyncID;
                syncNO = WindowStateManager.PhraseViewModel.SelectedItem.No;
            }

            //処理本体を実行
            result = DoCleanUp(parameter, null, false);

            //編集対象の再設定
            if (result)
            {
                //再表示
                OpenCommand.Execute(Commons.WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID);
                //位置の復元
                var naviArr = WindowStateManager.SectionViewModel.Items.Where(Item => Item.No == naviNO).ToArray();
                if (naviArr.Count() > 0)
                {
                    selectNaviId = naviArr[0].Model.NaviID;
                }
                // The section is selected first so the phrase list is filled. The phrase is then
                // found by its saved position in that list and selected by a second call.
                SelectPhrase(selectNaviId, selectSyncId);
                //位置の復元
                var syncArr = WindowStateManager.PhraseViewModel.Items.Where(Item => Item.No == syncNO).ToArray();
                if (syncArr.Count() > 0)
                {
                    selectSyncId = syncArr[0].Model.SyncID;
                }
                SelectPhrase(selectNaviId, selectSyncId);
            }

            //Undo,Redoキャンセル
            DaisyAuthoringSingleton.Instance.Clear();
            Utility.PlaySoundSingleton.Instance.IsPlayLock = false;

            //終わったらメッセージ表示
            if (result)
            {
                string message1;
                // The message depends on IsCleanupAll, which also decided in DoCleanUp whether
                // only the selected sections were processed.
                if (Settings.Default.IsCleanupAll)
                {
                    message1 = Resources.MessageInformationCleanupComplete;
                }
                else
                {
                    message1 = Resources.MessageInformationCleanupSectionComplete;
                }
                // Entry [0] of htmlDBFixedPhraseList is a list of TextElement; if it is not empty,
                // the message also reports that phrases were corrected automatically.
                if (htmlDBFixedPhraseList != null && ((List<TextElement>)htmlDBFixedPhraseList[0]).Count() > 0)
                {
                    message1 += Resources.MessageInformationCleanupCompleteAutoPhraseFixed;
                }
                MessageManager.Information(message1);
            }
        }

        /// <summary>
        /// クリンナップ前にチェックをする
        /// </summary>
        /// <param name="buildParam">再構築時に再構築できないときに確認時に無視して再構築するのに使うもの</param>
        /// <param name="cleanParam">DRT向けのクリーンナップが必要なとき用</param>
        private static void CheckBeforeCleanup(object[] buildParam, object[] cleanParam, bool isHiddenWarning)
        {
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            // The checks run in this order: DB and html mismatch, tag structure, phrase display
            // mode, then TTS text patterns.
            CheckDBHtmlMismatch(buildParam, cleanParam, isHiddenWarning);

            //<para> <phrase class="page" の重複補正
            if (CheckEditTagStructure())
            {
                OpenCommand.Execute(Commons.WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID);
            }

            //フレーズ表示モードの変更
            CheckEdit();

            //TTS対象テキスト箇所の確認
            CheckTtsTextPattern();

            stopWatch.Stop();
        }

        #region ウォーニング項目の検知や警告文の作成　　※閉じているが変更が必要な場合に：Main_WindowToolsDaisyCheckerDialog.cs

        /// <summary>
        /// 利用容量をチェック
        /// </summary>
        /// <returns>足りていない場合はfalse</returns>
        private static bool CheckDiscFreeSpace()
        {
            // Compares the total size of the .wav files directly in the workspace with the free
            // space on its drive. It returns true when there are none. For example, 3 GB of wav
            // files and 2 GB free gives false.
            long freeSpace = 0;
            long usedSize = 0;

            //ワークスペースの取得
            string workSpace = string.Empty;
            string driveName = string.Empty;

            workSpace = Commons.WindowStateManager.ProjectViewModel.SelectedItem.Workspace;

            string[] waveFiles = Directory.GetFiles(workSpace, "*.wav");
            if (waveFiles == null || waveFiles.Length == 0)
            {
                // With no wav files in the workspace, cleanup can run no matter how little space
                // is free.
                return true;
            }

            FileInfo fileInfo = null;
            foreach (var item in waveFiles)
            {
                fileInfo = new FileInfo(item);
                usedSize += fileInfo.Length;
            }

            //ドライブ情報の取得
            driveName = workSpace.Substring(0, 1);
            // The drive letter is the first character of the workspace path, and "A" or "a" is
            // checked on drive D instead.
            if (driveName.Equals("A") || driveName.Equals("a"))
            {
                driveName = "D";
            }
            DriveInfo drive = new DriveInfo(driveName);
            // If the drive is not ready, freeSpace stays 0, so any wav files at all make the check
            // fail.
            if (drive.IsReady)
            {
                freeSpace = drive.AvailableFreeSpace;
            }

            if (freeSpace < usedSize)
            {
                return false;
            }

            return true;
        }

        #endregion ウォーニング項目の検知や警告文の作成　　※閉じているが変更が必要な場合に：Main_WindowToolsDaisyCheckerDialog.cs

        /// <summary>
        /// 編集結果を確定
        /// </summary>
        private static void SaveTextEdit()
        {
            // クリーンアップ対象SectionIDを取得
            string[] _sectionIDs = null;

            // A null CleanupSectionIDs means every section in the section list; otherwise only the
            // IDs chosen in DoCleanUp are saved.
            if (CleanupSectionIDs == null)
            {
                _sectionIDs = Array.ConvertAll(WindowStateManager.SectionViewModel.Items.ToArray(), section => section.Model.NaviID);
            }
            else
            {
                _sectionIDs = CleanupSectionIDs;
            }

            // 編集結果をファイルへ反映
            using (var parser = new XhtmlParser())
            {
                // Each section file is parsed as XHTML. The section currently shown in the browser
                // is saved from the browser through SaveCommand, and every other section is
                // rewritten by the parser.
                foreach (var sectionID in _sectionIDs)
                {
                    var _section = Utility.DaisyAuthoringSingleton.Instance.GetSectionElement(sectionID);

                    // より WBrowser を正とするように修正
                    try
                    {
                        parser.Parse(_section.TextPath);
                        if (WindowStateManager.SentenceEditViewModel.BrowserControl.Source.LocalPath.Equals(_section.TextPath))
                        {
                            TextEditCommands.SaveCommand.Execute(string.Empty);
                        }
                        else
                        {
                            parser.SaveXHTMLDocument(_section.TextPath);
                        }
                    }
                    catch
                    {
                        // When XHTML parsing or saving throws, the same save is retried with the
                        // HTML parser, including the same check for the section shown in the
                        // browser.
                        using (var htmlParser = new HtmlParser())
                        {
                            htmlParser.Parse(_section.TextPath);
                            if (WindowStateManager.SentenceEditViewModel.BrowserControl.Source.LocalPath.Equals(_section.TextPath))
                            {
                                TextEditCommands.SaveCommand.Execute(string.Empty);
                            }
                            else
                            {
                                htmlParser.SaveXHTMLDocument(_section.TextPath);
                            }
                        }
                    }
                }// foreach (var sectionID in _sectionIDs)
            }
        }

        /// <summary>
        /// プロジェクトデータを整備する処理
        /// </summary>
        /// <param name="parameter">処理対象(オプション)</param>
        private static bool DoCleanUp(object parameter, object[] buildParam, bool isHiddenWarning)
        {
            //処理中メッセージ表示
            try
            {
                // Returns true only when every processing dialog succeeded. A
                // CommandExecuteException becomes false, and any other exception is left to the
                // caller.
                var viewmodel = WindowStateManager.SectionViewModel;
                SectionViewModel.ViewModelItem[] _selectedSections = null;

                string title = Resources.CleanupProcessingTitle;

                // クリップボードをクリア
                Clipboard.Clear();
                // 画像ファイルのクリーンアップは全ファイルを対象にするので編集時の痕跡を残さないためにリストを再現させる
                List<int> selectedNoList = new List<int>();

                //セクションごとモードの場合の選択処理
                if (buildParam == null)
                {
                    if (!Settings.Default.IsCleanupAll)
                    {
                        title = Resources.CleanupProcessingSectionTitle;
                        _selectedSections = new SectionViewModel.ViewModelItem[viewmodel.ListViewControl.SelectedItems.Count];
                        viewmodel.ListViewControl.SelectedItems.CopyTo(_selectedSections, 0);

                        // 全ファイルに適用することを回避するための修正
                        List<string> _tempNaviIDList = new List<string>();
                        // 画像ファイルのクリーンアップは全ファイルを対象にするので編集時の痕跡を残さないためにリストを再現させる
                        for (var i = 0; i < _selectedSections.Count(); i++)
                        {
                            // Sections without a model are skipped in both lists, which keeps the
                            // two lists the same length and in the same order.
                            if (_selectedSections[i].Model != null)
                            {
                                _tempNaviIDList.Add(_selectedSections[i].Model.NaviID);
                                selectedNoList.Add(_selectedSections[i].No);
                            }
                        }
                        // A selection with no usable sections falls back to null, so the cleanup
                        // covers all sections.
                        if (_tempNaviIDList.Count > 0)
                        {
                            CleanupSectionIDs = _tempNaviIDList.ToArray();
                        }
                        else
                        {
                            CleanupSectionIDs = null;
                        }
                    }
                    else
                    {
                        CleanupSectionIDs = null;
                    }
                }
                else
                {
                    CleanupSectionIDs = null;
                }

                // 編集結果を確定
                SaveTextEdit();
                // parameter is also passed to the checks as their cleanup arguments.
                CheckBeforeCleanup(buildParam, (object[])parameter, isHiddenWarning);

                //NCX再生成・フレーズファイルの再生成・SMIL再生成
                var dialog = new ProcessingDialog();
                dialog.DoWork += CleanupProjectData_DoWork;
                // A failed dialog throws, and the catch below turns that into an error message and
                // a false result.
                if (!dialog.ShowDialog(title, Resources.CleanupProcessingMessage, parameter))
                {
                    throw new CommandExecuteException(ExecuteErrorType.ExecuteError);
                }

                object[] param = (object[])parameter;

                // NCX再生成・フレーズファイルの再生成・SMIL再生成に自動フレーズ補正が行われているとすれば標準再構築ルートin-01
                // クリーンアップで再構築が行われているとしても補正が行われているなら補正のDB保存再取得が必要。
                if ((bool)param[0] || (bool)param[1])//[0]:引用の正規化 [1]:自動フレーズ補正
                {
                    // The automatically corrected phrases are matched by text ID, written to the
                    // database, and the phrase list is reloaded to show them.
                    if (htmlDBFixedPhraseList != null && ((List<TextElement>)htmlDBFixedPhraseList[0]).Count() > 0)
                    {
                        List<TextElement> updateElmList = UpdatePhraseListByTextID((List<TextElement>)htmlDBFixedPhraseList[0]);
                        DaisyAuthoringSingleton.Instance.SetTextElements(updateElmList.ToList());
                        PhraseCommands.LoadItemsCommand.Execute(null);// 最終結果を再度表示しなおす。
                    }
                }

                // プロジェクトの再表示
                OpenCommand.Execute(WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID);
                var iview = viewmodel.Items;

                // 対象となるセクションの更新
                for (int i = 0; i < selectedNoList.Count; i++)
                {
                    var sListviewItems = iview.Where(Item => Item.No == selectedNoList[i]);
                    if (sListviewItems.Count() > 0)
                    {
                        CleanupSectionIDs[i] = sListviewItems.ToArray()[0].Model.NaviID;
                    }
                }

                //音声ファイルのコピー
                ProcessingDialog aldialog = new ProcessingDialog();
                aldialog.DoWork += CleanupAudioFile_DoWork;
                if (!aldialog.ShowDialog(title, Resources.CleanupAudioProcessingMessage, parameter))
                {
                    throw new CommandExecuteException(ExecuteErrorType.ExecuteError);
                }
                // Image cleanup runs only in all-sections mode, because it works on every image
                // file.
                if (CleanupSectionIDs == null)
                {
                    //画像ファイルのコピー
                    ProcessingDialog dialog1 = new ProcessingDialog();
                    dialog1.DoWork += CleanupImageFile_DoWork;
                    if (!dialog1.ShowDialog(title, Resources.CleanupImageProcessingMessage, null))
                    {
                        throw new CommandExecuteException(ExecuteErrorType.ExecuteError);
                    }
                }
                return true;
            }
            catch (CommandExecuteException ex)
            {
                // Only ExecuteError shows a message; other error types return false without one.
                if (ex.ErrorType == ExecuteErrorType.ExecuteError)
                {
                    MessageManager.Error(Resources.MessageErrorCleanup);
                }

                return false;
            }
        }
        #endregion プロジェクトのクリンナップ
    }
}
