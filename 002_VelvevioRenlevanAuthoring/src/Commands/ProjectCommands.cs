/*
 * Manages the authoring project's lifecycle as static commands: each public property builds its
 * command object on first access, caches it and binds it to a private handler, sometimes with an
 * enable check. The handlers coordinate the data store reached through DaisyAuthoringSingleton,
 * the window view models held by WindowStateManager, and the workspace folders on disk. Opening a
 * project first runs the close command. Closing saves pending text edits and, while
 * IsSaveResumeLastPhraseID is set, stores the selected phrase ID, which a later open uses to
 * reselect the section and phrase. Create always closes first, and delete and update close the
 * open project when it is the one affected, before the record or folder changes. Failed store
 * calls are raised as CommandExecuteException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Velvevio.Utility.Content.Element;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;

namespace Velvevio.Renlevan.Authoring.Commands
{
    /// <summary>
    /// ファイルコマンドのクラスです。
    /// </summary>
    static public partial class ProjectCommands
    {
        #region Field
        static bool emptyPhraseOutput = false;                                  //empty出力判断（PP保存用）=>合成時DBに反映で使用
        static bool ignoreAudioAttached = false;                                //音声貼付け判断（SP保存用）
        static ErrorMessage checkEditMessage = null;                            //編集中エラーメッセージ
        static ErrorMessage checkTtsNgPatternMessage = null;                    //TTS失敗データ状態確認
        static string checkBookEditErrorSectionID = String.Empty;               //TTS失敗データをもつセクションID
        static string checkBookEditErrorTextID = String.Empty;                  //TTS失敗データをもつフレーズID
        static string checkBookEditErrorResult = String.Empty;                  //TTS失敗データの分類結果
        static object[] htmlDBFixedPhraseList = null;                           //htmlDB書き換え用語句データリスト
        static ConvertText2Audio text2audio = null;                             //テキスト音声合成クラス
        #endregion

        #region Property
        /// <summary>
        /// Load projects commands.
        /// </summary>
        public static BaseCommandGenericArg<string> LoadItemsCommand
        {
            get
            {
                // The null-coalescing assignment builds the command on the first get and returns
                // that same instance on every later get, so every binding shares one object; the
                // other command properties follow the same pattern.
                return loadItemsCommand ?? (loadItemsCommand = new BaseCommandGenericArg<string>(OnLoadItems));
            }
        }

        /// <summary>
        /// Create project command.
        /// </summary>
        public static BaseCommandGenericArg<string[]> CreateCommand
        {
            get
            {
                return createCommand ?? (createCommand = new BaseCommandGenericArg<string[]>(OnCreateProject));
            }
        }

        /// <summary>
        /// Delete project command.
        /// </summary>
        public static BaseCommandGenericArg<object[]> DeleteCommand
        {
            get
            {
                return deleteCommand ?? (deleteCommand = new BaseCommandGenericArg<object[]>(OnDeleteProject));
            }
        }

        /// <summary>
        /// Update project command.
        /// </summary>
        public static BaseCommandGenericArg<object[]> UpdateCommand
        {
            get
            {
                return updateCommand ?? (updateCommand = new BaseCommandGenericArg<object[]>(OnUpdateProject));
            }
        }

        /// <summary>
        /// Open project command.
        /// </summary>
        public static BaseCommandGenericArg<string> OpenCommand
        {
            get
            {
                return openCommand ?? (openCommand = new BaseCommandGenericArg<string>(OnOpenProject));
            }
        }

        /// <summary>
        /// Close project command.
        /// </summary>
        public static BaseCommand CloseCommand
        {
            get
            {
                // Close is enabled only under CanCloseProject: a project item must be selected and
                // the view must not be in backup mode.
                return closeCommand ?? (closeCommand = new PlayStopBaseCommand(OnCloseProject, CanCloseProject));
            }
        }

        /// <summary>
        /// 上書き保存するコマンドです。
        /// </summary>
        public static BaseCommand SaveCommand => saveCommand ?? (saveCommand = new BaseCommand());

        /// <summary>
        /// New projectコマンド
        /// </summary>
        public static BaseCommand NewProjectCommand
        {
            get
            {
                return newProjectCommand ?? (newProjectCommand = new PlayStopBaseCommand(OnProjectNew, CanProject));
            }
        }

        /// <summary>
        /// Manage projectコマンド
        /// </summary>
        public static BaseCommand ManageProjectCommand
        {
            get
            {
                return manageProjectCommand ?? (manageProjectCommand = new PlayStopBaseCommand(OnProjectManage, CanProject));
            }
        }

        /// <summary>
        /// Save client content info command.
        /// </summary>
        public static BaseCommandGenericArg<DialogWindows.ViewModel.BookInfoSettingViewModel.ViewModelItem> SaveBookInfoCommand
        {
            get
            {
                return saveBookInfoCommand ?? (saveBookInfoCommand = new BaseCommandGenericArg<DialogWindows.ViewModel.BookInfoSettingViewModel.ViewModelItem>(OnSaveElement));
            }
        }

        /// <summary>
        /// Build book command.
        /// </summary>
        public static BaseCommandGenericArg<object[]> BuildBookCommand
        {
            get
            {
                // Building the book uses the same enable check as closing, so it is available only
                // under the same conditions.
                return buildBookCommand ?? (buildBookCommand = new BaseCommandGenericArg<object[]>(OnBuildBook,CanCloseProject));
            }
        }

        /// <summary>
        /// 最終HTMLかどうかを示すプロパティです。
        /// </summary>
        public static bool IsLastHtml
        {
            // The setter is private, so only members of this class can change the flag.
            get;
            private set;
        }

        /// <summary>
        /// Backup project command.
        /// </summary>
        public static BaseCommandGenericArg<object> BackupCommand
        {
            get
            {
                return backupCommand ?? (backupCommand = new PlayStopBaseCommandGenericArg<object>(OnBackup,CanBackup));
            }
        }

        /// <summary>
        /// バックアップ復元コマンドのプロパティです。
        /// </summary>
        public static BaseCommandGenericArg<bool> BackupRecoveryCommand
        {
            get
            {
                return backupRecoveryCommand ?? (backupRecoveryCommand = new BaseCommandGenericArg<bool>(OnBackupRecovery));
            }
        }

        /// <summary>
        /// Rollback project command.
        /// </summary>
        public static BaseCommandGenericArg<object[]> RollbackProjectCommand
        {
            get
            {
                return rollbackProjectCommand ?? (rollbackProjectCommand = new PlayStopBaseCommandGenericArg<object[]>(OnRollback,CanRollback));
            }
        }

        /// <summary>
        /// Cleanup command.
        /// </summary>
        public static BaseCommandGenericArg<object> CleanupCommand
        {
            get
            {
                return cleanupCommand ?? (cleanupCommand = new BaseCommandGenericArg<object>(OnCleanup));
            }
        }

        /// <summary>
        /// Cleanupで指定するセクションIDを取得・設定するプロパティです。
        /// </summary>
        public static string[] CleanupSectionIDs
        {
            // Only code inside this class can assign the section IDs; outside callers can only
            // read them.
            get;
            private set;
        }

        /// <summary>
        /// select bookmark command
        /// </summary>
        public static BaseCommandGenericArg<string[]> SelectPhraseCommand
        {
            get
            {
                return selectPhraseCommand ?? (selectPhraseCommand = new BaseCommandGenericArg<string[]>(OnSelectPhrase));
            }
        }
        #endregion

        #region Methods

        #region command method

        /// <summary>
        /// Project item load command executed.
        /// </summary>
        private static void OnLoadItems(string selectedID)
        {
            // The list is rebuilt from scratch and holds only the single project the singleton
            // currently has loaded, not every stored project.
            var viewModel = WindowStateManager.ProjectViewModel;
            if (viewModel == null)
            {
                return;
            }
            viewModel.Items.Clear();
            viewModel.Items.Add(new ProjectItemViewModel(DaisyAuthoringSingleton.Instance.GetProjectElement()));
            // A non-null selectedID is never looked up; it only stops the automatic selection. For
            // example, Execute(null) right after an open selects the one item, and OnCreateProject
            // later reads that SelectedItem for its workspace path.
            if (selectedID == null && viewModel.Items.Count > 0)
            {
                viewModel.SelectedItem = viewModel.Items[0];
            }
        }

        /// <summary>
        /// Create Project command executed.
        /// </summary>
        /// <param name="parameters">project name, work directory path.</param>
        private static void OnCreateProject(string[] parameters)
        {
            // parameters holds the name, workspace path, sampling rate and channel count, in that
            // order; the last two go through Int32.Parse, which throws on non-numeric text. The
            // sequence is: confirm, close, clear, create the folder, open a fresh record, fill it
            // and store it, then reopen by ID.
            try
            {
                // In backup mode the user must confirm before anything changes; Cancel returns at
                // once and the finally block still resets the resume flag.
                if (CanCommand.IsBackupMode())
                {
                    if (MessageManager.QuestionOKCancel(Properties.Resources.MessageQuestionBackupCommit) == System.Windows.MessageBoxResult.Cancel)
                    {
                        return;
                    }
                }
                // The flag is set before closing so that SaveResumePhraseID, called from
                // OnCloseProject, records the resume phrase of the project being left. That method
                // clears the flag itself, and the finally block clears it again if an earlier step
                // throws.
                IsSaveResumeLastPhraseID = true;
                CloseCommand.Execute(null);
                DaisyAuthoringSingleton.Instance.Clear();

                // CreateWorkspace throws when the folder name differs from the project name or the
                // folder already exists, so the store is not touched for an unusable path.
                ProjectCommands.CreateWorkspace(parameters[0], parameters[1]);
                // Once OpenProject(null) succeeds, GetProjectElement returns the element that the
                // following lines fill in and write back.
                if (DaisyAuthoringSingleton.Instance.OpenProject(null) == false)
                {
                    throw new CommandExecuteException(ExecuteErrorType.DBAccess, "OpenProject");
                }
                var projectElement = DaisyAuthoringSingleton.Instance.GetProjectElement();
                projectElement.ProjectName = parameters[0];
                projectElement.ProjectPath = parameters[1];
                projectElement.SamplingRate = Int32.Parse(parameters[2]);
                projectElement.Channel = Int32.Parse(parameters[3]);
                if (DaisyAuthoringSingleton.Instance.SetProjectElement(projectElement) == false)
                {
                    throw new CommandExecuteException(ExecuteErrorType.DBAccess, "SetProjectElement");
                }
                // Reopening by ID runs the full open path. It closes again, rebuilds the project
                // list and selects its first item, which the directory creation below depends on
                // when it reads SelectedItem.Workspace.
                OpenCommand.Execute(projectElement.ProjectID);

                //本に書き出す時にトランザクションがタイムアウトして警告が出る対策(暫定)
                //プロジェクト作成時にプロジェクト直下のディレクトリを作成しておくことで、タイムアウトが発生しないようにする
                DialogWindows.ViewModel.BookInfoSettingViewModel vm = new DialogWindows.ViewModel.BookInfoSettingViewModel();
                // The book-info dialog's view model is driven without showing a window: refresh,
                // default title and OK run in this order, so the stored content info holds the
                // project name as its title.
                vm.RefleshListCommand.Execute();//言語リストを更新しておく
                vm.DefaultCommand.Execute(projectElement.ProjectName); // プロジェクト作成時にタイトル名を初期名に登録する
                vm.OKCommand.Execute(); // 上記でUI更新したものを登録

                //画像参照プロジェクトツリーの作成
                System.IO.Directory.CreateDirectory(CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace));
            }
            finally
            {
                // Resetting in finally means a failure at any step cannot leave the flag set for
                // some later, unrelated close.
                IsSaveResumeLastPhraseID = false;
            }
        }

        /// <summary>
        /// Delete project command executed.
        /// </summary>
        /// <param name="parameters">Project item.</param>
        private static void OnDeleteProject(object[] parameters)
        {
            // parameters[0] can take three forms: a single ProjectElement, which gets a
            // rename-based rollback; a List<ProjectElement>, whose records are removed first and
            // whose folders are deleted afterwards; or a List<string> of IDs, which removes
            // records only. parameters[1] is the bool that decides whether folders are deleted.
            // Any other type does nothing.
            if (parameters[0] is ProjectElement)
            {
                // In backup mode, once the user confirms, the open project is closed and cleared
                // whichever project is being deleted.
                if (CanCommand.IsBackupMode())
                {
                    if (MessageManager.QuestionOKCancel(Properties.Resources.MessageQuestionBackupCommit) == System.Windows.MessageBoxResult.Cancel)
                    {
                        return;
                    }
                    CloseCommand.Execute(null);
                    DaisyAuthoringSingleton.Instance.Clear();
                }

                var project = (ProjectElement)parameters[0];
                var current = DaisyAuthoringSingleton.Instance.GetProjectElement();
                // Outside backup mode, the open project is closed only when it is the one being
                // deleted.
                if (current != null && current.ProjectID.Equals(project.ProjectID))
                {
                    CloseCommand.Execute(null);
                    DaisyAuthoringSingleton.Instance.Clear();
                }

                bool alsoDelWorkspace = (bool)parameters[1];
                string srcWorkspace = project.ProjectPath;
                // For example, a workspace at C:\Work\Book1 is first renamed to C:\Work\Book1_rn,
                // so the folder can be renamed back if the record cannot be removed.
                string delWorkspace = project.ProjectPath + "_rn";
                try
                {
                    if (alsoDelWorkspace)
                    {
                        Directory.Move(srcWorkspace, delWorkspace);      // ディレクトリ削除中にエラーが発生した場合、成果物のみでも復帰できるようにディレクトリ名を変更しておく
                    }

                    // The order is: rename the folder, remove the record, then delete the renamed
                    // folder. A false result renames the folder back and throws, and that throw is
                    // caught just below.
                    if (DaisyAuthoringSingleton.Instance.RemoveProject(project.ProjectID) == false)
                    {
                        if (alsoDelWorkspace && Directory.Exists(delWorkspace))
                        {
                            Directory.Move(delWorkspace, srcWorkspace);  // DB削除でエラーが発生した場合、元通りに戻す
                        }
                        throw new CommandExecuteException(ExecuteErrorType.DBAccess, "RemoveProject");
                    }

                    if (alsoDelWorkspace && Directory.Exists(delWorkspace))
                    {
                        Directory.Delete(delWorkspace, true);
                    }
                }
                catch
                {
                    // The catch takes every failure, including the CommandExecuteException raised
                    // above. The caller sees only this error message, never an exception, and the
                    // rename back is tried only while the renamed folder still exists.
                    MessageManager.Error(string.Format(Properties.Resources.DeleteProjectsErrorMessage, project.ProjectName));
                    if (alsoDelWorkspace && Directory.Exists(delWorkspace) && Directory.Exists(delWorkspace))
                    {
                        Directory.Move(delWorkspace, srcWorkspace);      // どこかでエラーが発生して中途半端に終了した場合、元通りに戻す
                    }
                    return;
                }
            }
            else if (parameters[0] is List<ProjectElement>)
            {
                List<ProjectElement> selects = (List<ProjectElement>)parameters[0];
                string[] selectIDs = Array.ConvertAll(selects.ToArray(), (value) => { return value.ProjectID; });
                // All selected records are removed in one call; folders are deleted only after it
                // succeeds, one by one, with no rename step.
                if (DaisyAuthoringSingleton.Instance.RemoveProjects(selectIDs) == false)
                {
                    throw new CommandExecuteException(ExecuteErrorType.DBAccess, "RemoveProjects");
                }

                //プロジェクトデータ削除で成功時、プロジェクトフォルダを削除する
                bool alsoDelWorkspace = (bool)parameters[1];
                foreach(var prj in selects)
                {
                    // Folders that no longer exist are skipped, so projects whose workspace was
                    // already removed by hand still delete cleanly.
                    if (alsoDelWorkspace && Directory.Exists(prj.ProjectPath))
                    {
                        Directory.Delete(prj.ProjectPath, true);
                    }
                }
            }
            else if (parameters[0] is List<string>)
            {
                // Removing by ID list touches only the records; no folders are deleted in this
                // form.
                List<string> selectIDs = (List<string>)parameters[0];
                if (DaisyAuthoringSingleton.Instance.RemoveProjects(selectIDs.ToArray()) == false)
                {
                    throw new CommandExecuteException(ExecuteErrorType.DBAccess, "RemoveProjects");
                }
            }
            return;
        }

        /// <summary>
        /// Update project command executed.
        /// </summary>
        /// <param name="parameters">Orginal path and Project item.</param>
        private static void OnUpdateProject(object[] parameters)
        {
            // parameters[0] is the workspace path before the edit and parameters[1] is the edited
            // element carrying the new name and path. Every check runs before the store or the
            // disk is changed.
            string srcDirectory = (string)parameters[0];
            var prmProject = (ProjectElement)parameters[1];

            bool needReload = false;
            var projects = DaisyAuthoringSingleton.Instance.GetProjectElements();
            // Any stored project whose path equals the new path exactly rejects the update.
            if (projects.Exists((p) => { return prmProject.ProjectPath.Equals(p.ProjectPath); }))
            {
                throw new CommandExecuteException(ExecuteErrorType.ParameterError, "SameProjectName");
            }
            // The new path is also rejected when it lies inside a stored project's folder, or when
            // it is longer than that project's path and already exists on disk.
            if (projects.Exists((p) => { return IsContainsOtherProject(p, prmProject.ProjectPath); }))
            {
                throw new CommandExecuteException(ExecuteErrorType.ParameterError, "IsContainsOtherProject");
            }

            // The expected folder is the new name placed beside the old folder. For example, the
            // name a\b gives Name "b", which differs from "a\b" and is rejected, so names that
            // contain separators never reach the disk.
            DirectoryInfo info = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(srcDirectory), prmProject.ProjectName));
            if (!info.Name.Equals(prmProject.ProjectName))
            {
                throw new CommandExecuteException(ExecuteErrorType.ParameterError, "IllegalName");
            }

            // Only an open project is closed and cleared here; needReload records that it must be
            // reopened after the record and folder are updated.
            var current = DaisyAuthoringSingleton.Instance.GetProjectElement();
            if (current != null && current.ProjectID.Equals(prmProject.ProjectID))
            {
                CloseCommand.Execute(null);
                needReload = true;
                DaisyAuthoringSingleton.Instance.Clear();
            }
            // The record is written before the folder is moved.
            if (DaisyAuthoringSingleton.Instance.SetProjectElement(prmProject.ProjectID, prmProject) == false)
            {
                throw new CommandExecuteException(ExecuteErrorType.DBAccess, "SetProjectElement");
            }

            // The folder is moved only when the path actually changed, and MoveWorkspace refuses a
            // target that already exists.
            if (!srcDirectory.Equals(prmProject.ProjectPath))
            {
                ProjectCommands.MoveWorkspace(srcDirectory, prmProject.ProjectPath);
            }

            if (needReload)
            {
                // Reopening the edited project and reloading the list reselects its single item,
                // as after a normal open.
                if (DaisyAuthoringSingleton.Instance.OpenProject(prmProject.ProjectID) == false)
                {
                    throw new CommandExecuteException(ExecuteErrorType.DBAccess,"OpenProject");
                }
                ProjectCommands.LoadItemsCommand.Execute(null);
            }
            // Only a record that was not reopened above is closed again: SetProjectElement left it
            // cached as the current project.
            else if (DaisyAuthoringSingleton.Instance.CloseProject() == false)
            {
                throw new CommandExecuteException(ExecuteErrorType.DBAccess, "CloseProject");
            }
        }

        /// <summary>
        /// Determine of contain the other project.
        /// </summary>
        /// <param name="p">Project</param>
        /// <param name="path">Path</param>
        /// <returns>Contain or not contain.</returns>
        private static bool IsContainsOtherProject(ProjectElement p, string path)
        {
            // An exact path match counts as containment. Comparisons are ordinal string equality,
            // so paths that differ only by letter case are treated as different.
            if (path.Equals(p.ProjectPath))
            {
                return true;
            }

            // Only a path longer than the project's path is checked further, so a parent of an
            // existing project (for example C:\A against C:\A\B) returns false.
            if (path.Length > p.ProjectPath.Length)
            {
                // Any longer path that already exists on disk counts as a conflict, whichever
                // project p is.
                if (Directory.Exists(path))
                {
                    return true;
                }

                // The loop walks up from the path's parent and stops when the ancestor is shorter
                // than p's path. For example, with p at C:\A\B (6 chars) and path C:\A\B\C\D, it
                // checks C:\A\B\C (8 chars), then C:\A\B, which matches and returns true.
                for (DirectoryInfo d = Directory.GetParent(path); d.FullName.Length >= p.ProjectPath.Length; d = d.Parent)
                {
                    if (p.ProjectPath.Equals(d.FullName))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Open project command executed.
        /// </summary>
        private static void OnOpenProject(string projectID)
        {
            //open中にprojectを開きなおした際の対策
            CloseCommand.Execute(null);
            // Without a project view model the method stops after closing, so nothing is opened.
            if (WindowStateManager.ProjectViewModel == null)
            {
                return;
            }
            if (DaisyAuthoringSingleton.Instance.OpenProject(projectID) == false)
            {
                throw new CommandExecuteException(ExecuteErrorType.DBAccess,"OpenProject");
            }

            //===== 音声合成に使用できない音声を情報バーに表示
            bool isRecoveryVoice = false;
            // Voices recorded in the project that the installed TTS voice list lacks are gathered
            // and passed to RecoveryUnsupportSapiVoice. Its result triggers the warning near the
            // end, once the UI has been set up.
            var arrVoices = DaisyAuthoringSingleton.Instance.GetSapiVoices();
            if (arrVoices.Length > 0)
            {
                List<string> tempList = new List<string>();
                foreach (var voiceId in arrVoices)
                {
                    if(TtsSingleton.Instance.SapiVoices.Contains(voiceId) == false)
                    {
                        tempList.Add(voiceId);
                    }
                }
                if (0 < tempList.Count)
                {
                    isRecoveryVoice = DaisyAuthoringSingleton.Instance.RecoveryUnsupportSapiVoice(tempList.ToArray());
                }
            }
            // The status bar is refreshed right after the open and the voice recovery, before the
            // lists are loaded.
            var mainWin = WindowStateManager.MainWindow.DataContext as MainWindowVewModel;
            mainWin.RefleshStatusBar();

            //===== チェックボックスを初期化。（前に保存した状態を引き継ぐように。）

            bool tempLock = PlaySoundSingleton.Instance.IsPlayLock;
            // The play lock is held while the list is rebuilt and the resume selection is applied,
            // so those selection changes happen under the lock. The earlier value is restored
            // afterwards rather than reset to false.
            PlaySoundSingleton.Instance.IsPlayLock = true;
            LoadItemsCommand.Execute(null);
            SetResumeItem();
            PlaySoundSingleton.Instance.IsPlayLock = tempLock;

            //編集言語
            var contentInfo = DaisyAuthoringSingleton.Instance.GetContentInfo();
            // An empty edit language is filled from the application's InputLanguage setting,
            // written as the enum member's name, and stored.
            if (String.IsNullOrEmpty(contentInfo.EditLanguage))
            {
                contentInfo.EditLanguage = ((Velvevio.Renlevan.Authoring.Commons.Types.InputLanguageTypes)Renlevan.Authoring.Properties.Settings.Default.InputLanguage).ToString();
                DaisyAuthoringSingleton.Instance.SetContentInfo(contentInfo);
            }
            //横書き,縦書き
            //チェックボックス状態と同じとはいえ、一度Changedイベントを実行して実行順序を安定させる
            //（実行順序が悪いと保存してある編集テキストが正常に設定できなくなる不具合が発生するため）
            if (Properties.Settings.Default.InputLanguage == 0)
            {
                // This branch reads the application setting, not the EditLanguage just stored in
                // the content info; a setting of 0 runs the vertical-write change and any other
                // value runs the direction change.
                SectionCommands.VerticalWriteChangeCommand.Execute(null);
            }
            else
            {
                SectionCommands.DirectionChangeCommand.Execute(null);
            }

            if (isRecoveryVoice)
            {
                MessageManager.Warning(Properties.Resources.MessageWarningRecoveryVoice);
            }

            //フレーズ自動再生時有効
            if (PlaySoundSingleton.Instance.IsAutoPlay)
            {
                // Auto play starts last, after the lock is released and the phrase selection has
                // been restored.
                PlaySoundCommands.PhrasePlayByPhraseSelectChangedCommand.Execute();
            }
        }

        /// <summary>
        /// Can close project command or not.
        /// </summary>
        private static bool CanCloseProject(object parameter)
        {
            // Returns false when there is no view model or no selected item, so with no open
            // project the close and build commands stay disabled.
            var viewModel = WindowStateManager.ProjectViewModel;
            if (viewModel == null || viewModel.SelectedItem == null)
            {
                return false;
            }
            else
            {
                return (viewModel.IsBackup == false);
            }
        }

        /// <summary>
        /// Close Project command executed.
        /// </summary>
        private static void OnCloseProject()
        {
            //編集中テキストがあればDB保存
            TextEditCommands.SaveCommand.Execute(string.Empty);
            // Text edits and the resume phrase ID are both written through the singleton, so they
            // run while the project is still open; the store is closed only afterwards.
            SaveResumePhraseID();
            if (DaisyAuthoringSingleton.Instance.CloseProject() == false)
            {
                throw new CommandExecuteException(ExecuteErrorType.DBAccess,"CloseProject");
            }

            // The view is reset only after the store closes successfully; a failed close throws
            // and leaves the list as it was.
            var viewModel = WindowStateManager.ProjectViewModel;
            if (viewModel == null)
            {
                return;
            }
            viewModel.Items.Clear();
            viewModel.SelectedItem = null;
        }

        /// <summary>
        /// Can Project command or not.
        /// </summary>
        private static bool CanProject(object parameter)
        {
            // Project commands that use this check are disabled while recording.
            if (CanCommand.IsRecording())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// New Project command executed.
        /// </summary>
        private static void OnProjectNew()
        {
            // If any stored project's folder is missing, the remove dialog opens once, because of
            // the break, before the new-project dialog.
            var projects = DaisyAuthoringSingleton.Instance.GetProjectElements();

            var tempModel = new MainHeaderPanelViewModel(); //クラス生成だけして、プロパティには設定しない。
            foreach (var prj in projects)
            {
                if (!Directory.Exists(prj.ProjectPath))
                {
                    CallWindowCommands.CallProjectRemoveCommand.Execute(tempModel);
                    break;
                }
            }
            var viewModel = new DialogWindows.ViewModel.ProjectNewViewModel();
            CallWindowCommands.CallProjectNewCommand.Execute(viewModel);
        }

        /// <summary>
        /// Project Manage command executed.
        /// </summary>
        private static void OnProjectManage()
        {
            // The same missing-folder check runs before the project manager opens.
            var projects = DaisyAuthoringSingleton.Instance.GetProjectElements();

            var tempModel = new MainHeaderPanelViewModel(); //クラス生成だけして、プロパティには設定しない。
            foreach (var prj in projects)
            {
                if (!Directory.Exists(prj.ProjectPath))
                {
                    CallWindowCommands.CallProjectRemoveCommand.Execute(tempModel);
                    break;
                }
            }

            CallWindowCommands.CallProjectManagerCommand.Execute(tempModel);

            //===== Check 先文書情報が登録済みかテーブルロックが残っていないか確認 => 復帰 =====

            if ((WindowStateManager.ProjectViewModel.SelectedItem != null) && (DaisyAuthoringSingleton.Instance.IsForcedCleanup()))
            {
                CleanupCommand.Execute(new object[] { false, false });
            }
        }

        /// <summary>
        /// Create Project Workspace
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="workDirectory"></param>
        private static void CreateWorkspace(string projectName, string workDirectory)
        {
            // For example, name Tale with path D:\Books\Story is rejected as IllegalName.
            // CommandExecuteException is rethrown unchanged so it is not wrapped twice, and other
            // errors such as access denial become ParameterError carrying their message.
            try
            {
                DirectoryInfo info = new DirectoryInfo(workDirectory);
                if (!info.Name.Equals(projectName))
                {
                    throw new CommandExecuteException(ExecuteErrorType.ParameterError, "IllegalName");
                }
                if (info.Exists)
                {
                    throw new CommandExecuteException(ExecuteErrorType.ParameterError, "ProjectExists");
                }
                info.Create();
            }
            catch (CommandExecuteException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CommandExecuteException(ExecuteErrorType.ParameterError, e.Message);
            }
        }

        /// <summary>
        /// Move Project Workspace
        /// </summary>
        /// <param name="sourceDirectory"></param>
        /// <param name="targetDirectory"></param>
        private static void MoveWorkspace(string sourceDirectory, string targetDirectory)
        {
            try
            {
                // An existing target is rejected before anything moves. MoveDirectory with
                // UIOption.AllDialogs shows the shell's progress and error dialogs, and a user
                // cancel throws, which the second catch turns into ParameterError.
                if (new DirectoryInfo(targetDirectory).Exists) 
                {
                    throw new CommandExecuteException(ExecuteErrorType.ParameterError, "ProjectExists");
                }
                Microsoft.VisualBasic.FileIO.FileSystem.MoveDirectory(sourceDirectory, targetDirectory, Microsoft.VisualBasic.FileIO.UIOption.AllDialogs);

            }
            catch (CommandExecuteException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CommandExecuteException(ExecuteErrorType.ParameterError, e.Message);
            }
        }

        /// <summary>
        /// Resume Item state set
        /// </summary>
        static private void SetResumeItem()
        {

            // secIndex is filled by IsExistPhraseID; an empty resume ID skips the search, leaving
            // the default selection from LoadItems.
            int secIndex = 0;

            //最終パス取得
            string phraseID = GetResumeItem();

            //最終位置検索
            if (phraseID.Length > 0 && IsExistPhraseID(phraseID, ref secIndex))
            {
                SetCurrentPhrase(phraseID, secIndex);
            }
        }

        /// <summary>
        /// フレーズID存在チェック
        /// </summary>
        /// <param name="phraseID"></param>
        /// <param name="secIndex"></param>
        /// <returns></returns>
        static private bool IsExistPhraseID(string phraseID, ref int secIndex)
        {
            try
            {
                // The phrase is fetched by ID alone, with an empty section ID, and its NaviID is
                // matched against the section list. Any exception yields false, so a stale ID
                // simply leaves the default selection.
                TextElement textElement = (TextElement)DaisyAuthoringSingleton.Instance.GetTextElement(string.Empty, phraseID);
                if (textElement != null) 
                {
                    var viewModel = WindowStateManager.SectionViewModel;
                    for (int index = 0; index < viewModel.ListViewControl.Items.Count - 1; index++) 
                    {
                        if (((SectionViewModel.ViewModelItem)viewModel.ListViewControl.Items[index]).Model.NaviID == textElement.NaviID) 
                        {
                            secIndex = index;
                            return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 前回編集情報の反映
        /// </summary>
        /// 
        private static void SetCurrentPhrase(string phraseID, int secIndex)
        {
            // The index is checked against the section list's current count before it is used, and
            // an out-of-range value returns without changing anything.
            var secViewModel = WindowStateManager.SectionViewModel;
            var phraseViewModel = WindowStateManager.PhraseViewModel;

            //セクション範囲チェック
            if (secIndex < 0 || secIndex >= secViewModel.ListViewControl.Items.Count)
            {
                return;
            }

            //セクション選択を先に行っておくことで、フレーズがない場合にも保存され次回ロード時に活用できる
            secViewModel.ListViewControl.SelectedIndex = secIndex;

            // The phrase list is searched only after the section selection has been set; when no
            // item matches, the section stays selected and no phrase is chosen.
            for (int index = 0; index < phraseViewModel.ListViewControl.Items.Count - 1; index++)
            {
                //フレーズ番号検索
                if (phraseID.Equals(phraseViewModel.GetPhraseIDInViewModelItem((PhraseViewModel.ViewModelItem)phraseViewModel.ListViewControl.Items[index])))
                {
                    phraseViewModel.ListViewControl.SelectedIndex = index;
                    return;
                }
            }

            return;
        }

        #endregion

        /// <summary>
        /// 前回編集したフレーズID
        /// </summary>
        /// <returns></returns>
        static private string GetResumeItem()
        {
            // Returns the empty string when no project is loaded, and SetResumeItem's length check
            // then skips the search.
            var resumeLastPhraseID = "";
            var element = DaisyAuthoringSingleton.Instance.GetProjectElement();
            if (element != null)
            {
                resumeLastPhraseID = element.ResumeLastPhraseID;
            }
            return resumeLastPhraseID;
        }

        /// <summary>
        /// set resume phrase id executed.
        /// </summary>
        private static void SaveResumePhraseID()
        {
            try
            {
                // The flag gates the save and backup mode skips it. The finally block clears the
                // flag on every path, so each setting allows at most one save.
                if(IsSaveResumeLastPhraseID == false)
                {
                    return;
                }
                if (CanCommand.IsBackupMode())
                {
                    return;
                }

                //前回編集したフレーズID 保存
                var viewModel = WindowStateManager.PhraseViewModel;
                if (viewModel != null)
                {
                    var element = DaisyAuthoringSingleton.Instance.GetProjectElement();
                    if (element != null)
                    {
                        //フレーズの表示内容 保存
                        if (viewModel.SelectedItem != null)
                        {
                            //書き換えた用語ありフレーズのpattern番号は保存しない。
                            var textModel = (TextElement)viewModel.SelectedItem.Model;
                            // The selected phrase's TextID becomes the resume point; when nothing
                            // is selected the empty string is stored, which clears any earlier
                            // resume point.
                            element.ResumeLastPhraseID = textModel.TextID;
                        }
                        else
                        {
                            element.ResumeLastPhraseID = string.Empty;
                        }

                        if (DaisyAuthoringSingleton.Instance.SetProjectElement(element) == false)
                        {
                            throw new CommandExecuteException(ExecuteErrorType.DBAccess,"SetProjectElement");
                        }
                    }
                }
            }
            finally
            {
                IsSaveResumeLastPhraseID = false;
            }
        }

        /// <summary>
        /// Save element info executed.
        /// </summary>
        private static void OnSaveElement(DialogWindows.ViewModel.BookInfoSettingViewModel.ViewModelItem item)
        {
            // The dialog item's model is written as the project's content info, and a false result
            // from the store is raised as a DBAccess error.
            if (DaisyAuthoringSingleton.Instance.SetContentInfo(item.Model) == false)
            {
                throw new CommandExecuteException(ExecuteErrorType.DBAccess,"SetContentInfo");
            }
        }
        #endregion
    }
}
