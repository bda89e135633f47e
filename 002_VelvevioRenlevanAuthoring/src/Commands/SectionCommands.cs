/*
 * Exposes the section-list commands as static command objects, each built on first use, and runs
 * them against shared state held by the WindowStateManager view models and the
 * DaisyAuthoringSingleton data store. Most editing handlers follow one path. They check the
 * selection, save the open text and copy the affected XHTML files to backup names. They then close
 * the project, rewrite the files with XDocument, reopen the project, reload the section list
 * through OnLoadItems and push an undo record. Failures copy the backups back through the Repare
 * helpers. Section insertion runs a content converter and waits on the static isWorkerCompleted
 * flag, which the worker event handlers set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using Velvevio.Controls.Browser;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Operation;
using Velvevio.Utility.Event;

namespace Velvevio.Renlevan.Authoring.Commands
{
    using Velvevio.Renlevan.Authoring.Commons.Types;

    using PhraseTypes = Commons.Types.PhraseTypes;

    /// <summary>
    /// セクションのユーザコマンドを提供するクラスです
    /// </summary>
    public static class SectionCommands
    {
        /// <summary>
        /// Orders section rows by their No value, ascending. The join commands sort the selected
        /// rows with it so that index 0 is the topmost section and files are merged in list order
        /// rather than in the order the rows were clicked.
        /// </summary>
        private class SectionViewModelItemSorter : IComparer
        {
            public int Compare(object x, object y)
            {
                SectionViewModel.ViewModelItem a = x as SectionViewModel.ViewModelItem;
                SectionViewModel.ViewModelItem b = y as SectionViewModel.ViewModelItem;

                // Both arguments must be ViewModelItem instances: the as casts yield null for
                // anything else, and reading No then throws. Equal numbers compare as 0, and
                // Array.Sort does not keep the relative order of equal keys.
                return a.No.CompareTo(b.No);
            }
        }

        #region Field

        /// <summary>
        /// セクションビューモデルの項目を取得するコマンド
        /// </summary>
        private static BaseCommandGenericArg<string> loadItemsCommand;

        /// <summary>
        /// セクションビューモデルの項目を非同期で取得するコマンド
        /// </summary>
        private static BaseCommandGenericArg<string> selectLoadItemsCommand;

        /// <summary>
        /// 階層変更コマンド
        /// </summary>
        private static BaseCommand levelChangeCommand;

        /// <summary>
        /// 結合コマンド
        /// </summary>
        private static BaseCommand joinCommand;

        /// <summary>
        /// 分離コマンド
        /// </summary>
        private static BaseCommand saparateCommand;

        /// <summary>
        /// セクション作成コマンド
        /// </summary>
        private static PlayStopBaseCommandGenericArg<object[]> insertCommand;

        /// <summary>
        /// 削除コマンド
        /// </summary>
        private static BaseCommand removeCommand;

        /// <summary>
        /// 一行上に移動コマンド
        /// </summary>
        private static BaseCommandGenericArg<object[]> moveUpCommand;

        /// <summary>
        /// 一行下に移動コマンド
        /// </summary>
        private static BaseCommandGenericArg<object[]> moveDownCommand;

        /// <summary>
        /// セクションデータの保存コマンド
        /// </summary>
        private static BaseCommandGenericArg<SectionViewModel.ViewModelItem> saveElementCommand;

        /// <summary>
        /// セクションデータの全件保存コマンド
        /// </summary>
        private static BaseCommandGenericArg<IList> saveElementsCommand;

        /// <summary>
        /// 名前の変更コマンド
        /// </summary>
        private static BaseCommandGenericArg<SentenceChangedEventArgs> changeCaptionCommand;

        /// <summary>
        /// 縦書き設定変更コマンド
        /// </summary>
        private static BaseCommandGenericArg<string> verticalWriteChangeCommand;

        /// <summary>
        /// RTL変更コマンド
        /// </summary>
        private static BaseCommandGenericArg<string> directionChangeCommand;

        /// <summary>
        /// HTMLファイル結合コマンド
        /// </summary>
        private static BaseCommand htmlJoinCommand;

        /// <summary>
        /// HTMLファイル分離コマンド
        /// </summary>
        private static BaseCommand htmlSeparateCommand;

        /// <summary>
        /// ワーカート終了
        /// </summary>
        private static bool isWorkerCompleted = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Runs once, before the first use of any static member of this class, and hooks three
        /// singleton events. A section change reloads the list and keeps the current selection. A
        /// selection query writes the selected section ID into the caller's array. A restore
        /// request reselects a section by ID. Events raised before this class is first touched are
        /// not handled here.
        /// </summary>
        static SectionCommands()
        {
            DaisyAuthoringSingleton.Instance.SectionChangedEvent += new EventHandler(DaisyAuthoring_SectionChangedEvent);
            DaisyAuthoringSingleton.Instance.SelectedIdEvent += new EventHandler<Velvevio.Utility.Event.SimpleEventArgs<string[]>>(DaisyAuthoring_SelectedIdEvent);
            DaisyAuthoringSingleton.Instance.RestoreSelectionIdEvent += new EventHandler<Velvevio.Utility.Event.SimpleEventArgs<string[]>>(DaisyAuthoring_RestoreSelectionIdEvent);
        }

        #endregion

        #region Properties

        /// <summary>
        /// SectionViewModelのアイテムを取得するコマンド
        /// </summary>
        public static BaseCommandGenericArg<string> LoadItemsCommand
        {
            get
            {
                // Built on first read and cached in the static field; only the execute handler is
                // passed, with no can-execute predicate.
                loadItemsCommand = loadItemsCommand ?? new BaseCommandGenericArg<string>(OnLoadItems);
                return loadItemsCommand;
            }
        }

        /// <summary>
        /// SectionViewModelのアイテムを取得するコマンド(非同期)
        /// </summary>
        public static BaseCommandGenericArg<string> SelectLoadItemsCommand
        {
            get
            {
                // Bound to OnAsyncPhraseLoadItems, which runs OnLoadItems on the calling thread
                // while IsDisableLoadPhrase is held true.
                selectLoadItemsCommand = selectLoadItemsCommand ?? new BaseCommandGenericArg<string>(OnAsyncPhraseLoadItems);
                return selectLoadItemsCommand;
            }
        }

        /// <summary>
        /// 階層変更コマンドを取得します
        /// </summary>
        public static BaseCommand LevelChangeCommand
        {
            get
            {
                if (levelChangeCommand == null)
                {
                    // Each editing command is created once with its Can* predicate and flagged
                    // with IsUndoRedoMode. Only the two load commands and the caption command are
                    // built without that flag.
                    levelChangeCommand = new PlayStopBaseCommand(OnLevelChange, CanLevelChange);
                    levelChangeCommand.IsUndoRedoMode = true;
                }
                return levelChangeCommand;
            }
        }

        /// <summary>
        /// セクションの結合コマンドを取得します
        /// </summary>
        public static BaseCommand JoinCommand
        {
            get
            {
                if (joinCommand == null)
                {
                    // CanSectionJoin limits a join to an unbroken run of two to 1000 numbered
                    // rows.
                    joinCommand = new PlayStopBaseCommand(OnSectionJoin, CanSectionJoin);
                    joinCommand.IsUndoRedoMode = true;
                }
                return joinCommand;
            }
        }

        /// <summary>
        /// セクションの分離コマンドを取得します
        /// </summary>
        public static BaseCommand SeparateCommand
        {
            get
            {
                if (saparateCommand == null)
                {
                    // A split acts at the selected phrase of the selected section;
                    // CanSectionSeparate requires exactly one text phrase to be selected.
                    saparateCommand = new PlayStopBaseCommand(OnSectionSeparate, CanSectionSeparate);
                    saparateCommand.IsUndoRedoMode = true;
                }
                return saparateCommand;
            }
        }

        /// <summary>
        /// セクションの作成コマンドを取得します
        /// </summary>
        public static BaseCommandGenericArg<object[]> InsertCommand
        {
            get
            {
                if (insertCommand == null)
                {
                    // The object[] argument is optional. With null, OnSectionInsert inserts a
                    // default heading. Otherwise it reads indexes 0, 1 and 2: a source value, a
                    // separator list and an undo flag.
                    insertCommand = new PlayStopBaseCommandGenericArg<object[]>(OnSectionInsert, CanSectionInsert);
                    insertCommand.IsUndoRedoMode = true;
                }
                return insertCommand;
            }
        }

        /// <summary>
        /// セクションの削除コマンドを取得します
        /// </summary>
        public static BaseCommand RemoveCommand
        {
            get
            {
                if (removeCommand == null)
                {
                    // The handler asks the user to confirm before removing, then acts on every
                    // selected row.
                    removeCommand = new PlayStopBaseCommand(OnSectionRemove, CanSectionRemove);
                    removeCommand.IsUndoRedoMode = true;
                }
                return removeCommand;
            }
        }

        /// <summary>
        /// セクションを上に移動するコマンドを取得します
        /// </summary>
        public static BaseCommandGenericArg<object[]> MoveUpCommand
        {
            get
            {
                if (moveUpCommand == null)
                {
                    // The move commands use the plain generic command type rather than the
                    // PlayStop variant. Their optional object[] argument carries a start index and
                    // a step count.
                    moveUpCommand = new BaseCommandGenericArg<object[]>(OnSectionMoveUp, CanSectionMoveUp);
                    moveUpCommand.IsUndoRedoMode = true;
                }
                return moveUpCommand;
            }
        }

        /// <summary>
        /// セクションを下に移動するコマンドを取得します
        /// </summary>
        public static BaseCommandGenericArg<object[]> MoveDownCommand
        {
            get
            {
                if (moveDownCommand == null)
                {
                    moveDownCommand = new BaseCommandGenericArg<object[]>(OnSectionMoveDown, CanSectionMoveDown);
                    moveDownCommand.IsUndoRedoMode = true;
                }
                return moveDownCommand;
            }
        }

        /// <summary>
        /// セクションのデータ変更を保存するコマンドを取得します
        /// </summary>
        public static BaseCommandGenericArg<SectionViewModel.ViewModelItem> SaveElementCommand
        {
            get
            {
                if (saveElementCommand == null)
                {
                    // Built with only an execute handler: the row's model is written back with
                    // SetSectionElement, and a false result throws CommandExecuteException.
                    saveElementCommand = new BaseCommandGenericArg<SectionViewModel.ViewModelItem>(OnSaveElement);
                    saveElementCommand.IsUndoRedoMode = true;
                }
                return saveElementCommand;
            }
        }

        /// <summary>
        /// セクションのデータ変更を保存するコマンドを取得します
        /// </summary>
        public static BaseCommandGenericArg<IList> SaveElementsCommand
        {
            get
            {
                if (saveElementsCommand == null)
                {
                    // The IList-typed delegate binds to the OnSaveElement overload that takes
                    // IList, which writes all given rows in one SetSectionElement call. The
                    // vertical and direction commands pass the list view's SelectedItems here.
                    saveElementsCommand = new BaseCommandGenericArg<IList>(OnSaveElement);
                    saveElementsCommand.IsUndoRedoMode = true;
                }
                return saveElementsCommand;
            }
        }

        /// <summary>
        /// 名前の変更コマンドを取得します
        /// </summary>
        public static BaseCommandGenericArg<SentenceChangedEventArgs> ChangeCaptionCommand
        {
            get
            {
                // Caption sync has neither a predicate nor the undo flag; OnChangeCaption itself
                // returns early unless the project has heading sync enabled.
                changeCaptionCommand = changeCaptionCommand ?? new BaseCommandGenericArg<SentenceChangedEventArgs>(OnChangeCaption);
                return changeCaptionCommand;
            }
        }

        /// <summary>
        /// 縦書き設定変更コマンドを取得します
        /// </summary>
        public static BaseCommandGenericArg<string> VerticalWriteChangeCommand
        {
            get
            {
                if (verticalWriteChangeCommand == null)
                {
                    // Declared as the base generic type but built as the PlayStop variant with
                    // CanVerticalWriteChange. The string argument is parsed by
                    // OnVerticalWriteChange and may be empty.
                    verticalWriteChangeCommand = new PlayStopBaseCommandGenericArg<string>(OnVerticalWriteChange, CanVerticalWriteChange);
                    verticalWriteChangeCommand.IsUndoRedoMode = true;
                }
                return verticalWriteChangeCommand;
            }
        }

        /// <summary>
        /// 文字方向変更コマンドを取得します
        /// </summary>
        public static BaseCommandGenericArg<string> DirectionChangeCommand
        {
            get
            {
                if (directionChangeCommand == null)
                {
                    // Mirrors the vertical-writing command for right-to-left direction.
                    // CanDirectionChange gates it to Arabic input.
                    directionChangeCommand = new PlayStopBaseCommandGenericArg<string>(OnDirectionChange, CanDirectionChange);
                    directionChangeCommand.IsUndoRedoMode = true;
                }
                return directionChangeCommand;
            }
        }

        /// <summary>
        /// HTMLファイルの結合コマンドを取得します
        /// </summary>
        public static BaseCommand HtmlJoinCommand
        {
            get
            {
                if (htmlJoinCommand == null)
                {
                    // Built like the section join. Its handler, OnHtmlJoin, merges the store
                    // elements through JoinFiles before it joins the files by heading structure.
                    htmlJoinCommand = new PlayStopBaseCommand(OnHtmlJoin, CanHtmlJoin);
                    htmlJoinCommand.IsUndoRedoMode = true;
                }
                return htmlJoinCommand;
            }
        }

        /// <summary>
        /// HTMLファイルの分離コマンドを取得します
        /// </summary>
        public static BaseCommand HtmlSeparateCommand
        {
            get
            {
                if (htmlSeparateCommand == null)
                {
                    htmlSeparateCommand = new PlayStopBaseCommand(OnHtmlSeparate, CanHtmlSeparate);
                    htmlSeparateCommand.IsUndoRedoMode = true;
                }
                return htmlSeparateCommand;
            }
        }

        #endregion

        #region Event Listener

        /// <summary>
        /// Passes the current SelectedSectionID so the reloaded list reselects the same section
        /// after the change.
        /// </summary>
        private static void DaisyAuthoring_SectionChangedEvent(object sender, EventArgs e) { OnAsyncPhraseLoadItems(WindowStateManager.SectionViewModel.SelectedSectionID); }
        /// <summary>
        /// Works as an out parameter: the handler fills slot 0 of the array supplied by the sender,
        /// so that array needs at least one element.
        /// </summary>
        private static void DaisyAuthoring_SelectedIdEvent(object sender, Velvevio.Utility.Event.SimpleEventArgs<string[]> e) { SectionViewModel m = WindowStateManager.SectionViewModel; e.Value[0] = m.SelectedSectionID; }
        /// <summary>
        /// Reselects the section whose ID was placed in slot 0, pairing with the selection query
        /// above.
        /// </summary>
        private static void DaisyAuthoring_RestoreSelectionIdEvent(object sender, Velvevio.Utility.Event.SimpleEventArgs<string[]> e) { WindowStateManager.SectionViewModel.SelectBySectionID(e.Value[0]); }

        #endregion

        #region Commands

        /// <summary>
        /// Rebuilds Items from the section elements in the data store, then chooses the selection.
        /// A null ID picks the first row, and the literal "empty" picks the last entry of NewItems.
        /// Any other value picks the row whose model SyncID equals it, or no row when nothing
        /// matches.
        /// </summary>
        private static void OnLoadItems(string selectedID)
        {
            SectionViewModel viewModel = WindowStateManager.SectionViewModel;
            if (viewModel == null)
            {
                return;
            }
            // Items is cleared before the project check, so with no project, or no selected
            // project, the list ends up empty rather than stale.
            viewModel.Items.Clear();

            if (WindowStateManager.ProjectViewModel == null || WindowStateManager.ProjectViewModel.SelectedItem == null)
            {
                return;
            }

            // Each model element becomes one row, and the view model's existing collection is
            // refilled rather than replaced.
            var model = DaisyAuthoringSingleton.Instance.GetSectionElements();
            SectionViewModel.ViewModelItem sectionVMItem = null;

            // IsSectionChange stays false while rows are added and the blank item is appended. The
            // finally block sets it back to true even if reading the models throws.
            viewModel.IsSectionChange = false;
            try
            {
                // ItemをModelの値で更新する
                for (int i = 0; i < model.Count; i++)
                {
                    // A value of 256 characters or more is cut to its first 255 and written back
                    // to the store. A 300-character value is stored as 255 characters, and an
                    // exactly 256-character value loses one. Values of 255 or fewer are left as
                    // they are.
                    if (model[i].Value.Length >= 256)
                    {
                        model[i].Value = model[i].Value.Substring(0, 255);
                        DaisyAuthoringSingleton.Instance.SetSectionElement(model[i]);
                   }

                    // Rows are numbered from 1 in model order, so i = 0 gives No 1. The Can*
                    // checks elsewhere refuse any selection that contains a row numbered 0.
                    var item = new SectionViewModel.ViewModelItem(i + 1, model[i]);
                    viewModel.Items.Add(item);
                    if (selectedID != null)
                    {
                        // Matching uses the model SyncID; if several rows matched, the loop keeps
                        // overwriting sectionVMItem, so the last one wins.
                        if (item.Model.SyncID.Equals(selectedID))
                        {
                            sectionVMItem = item;
                        }
                    }
                }
                // Called inside the try, so it also runs while IsSectionChange is false.
                viewModel.AddNewItem();     // 空白ページを表示するため
            }
            finally
            {
                viewModel.IsSectionChange = true;
            }

            // 選択されているセクションがなければ、最初の項目を選択する
            if (selectedID == null)
            {
                // With an empty list, nothing is selected.
                if (viewModel.Items.Count > 0)
                {
                    viewModel.SelectedItem = viewModel.Items[0];
                }
            }
            else if (selectedID.Equals("empty"))
            {
                // "empty" is the value passed by the join, split and repair paths; the selection
                // goes to the most recently added new item, if there is one.
                if (viewModel.NewItems.Count > 0)
                {
                    viewModel.SelectedItem = viewModel.NewItems.Last();
                }
            }
            else
            {
                // sectionVMItem is still null when no row matched, which clears the selection.
                viewModel.SelectedItem = sectionVMItem;
            }
        }

        /// <summary>
        /// Holds IsDisableLoadPhrase true for the length of the reload. The section-changed event
        /// handler and SelectLoadItemsCommand both come through here.
        /// </summary>
        private static void OnAsyncPhraseLoadItems(string selectedID)
        {
            SectionViewModel viewModel = WindowStateManager.SectionViewModel;
            viewModel.IsDisableLoadPhrase = true;
            OnLoadItems(selectedID);
            viewModel.IsDisableLoadPhrase = false;
        }

        /// <summary>
        /// Enabled only in edit mode with exactly one selected section row; a second selected row
        /// disables it even though SelectedItem is set.
        /// </summary>
        private static bool CanLevelChange(object parameter)
        {
            if (!CanCommand.IsEditMode())
            {
                return false;
            }

            SectionViewModel viewModel = WindowStateManager.SectionViewModel;
            if (viewModel == null || viewModel.SelectedItem == null)
            {
                return false;
            }

            if (viewModel.ListViewControl.SelectedItems.Count > 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 階層変更コマンド
        /// </summary>
        private static void OnLevelChange()
        {
            // The commit lock is raised around the heading change and always lowered in finally.
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;
            try
            {
                SectionViewModel.ViewModelItem item = WindowStateManager.SectionViewModel.SelectedItem;
                // The new level is the chosen index plus one. Index 2 gives Level 3, so the phrase
                // type "Heading3" is sent for the section's text ID. The heading change itself is
                // delegated to TextEditCommands.
                item.Level = item.SelectedIndex + 1;
                TextEditCommands.PhraseTypeChangedCommand.Execute(new string[] { item.Model.TextID, "Heading" + item.Level });
            }
            finally
            {
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
            }
        }

        /// <summary>
        /// Enabled only in edit mode with the editor document fully loaded. The selection must hold
        /// two to 1000 rows, none numbered 0, whose numbers form an unbroken run.
        /// </summary>
        private static bool CanSectionJoin(object parameter)
        {
            if (!CanCommand.IsEditMode())
            {
                return false;
            }

            SectionViewModel sectionViewModel = WindowStateManager.SectionViewModel;
            SentenceEditViewModel editViewModel = WindowStateManager.SentenceEditViewModel;

            if (sectionViewModel == null || editViewModel == null
                || editViewModel.BrowserControl == null || !editViewModel.BrowserControl.IsDocumentCompleated)
            {
                return false;
            }

            // A single row has nothing to be joined with.
            if (sectionViewModel.ListViewControl.SelectedItems.Count < 2)
            {
                return false;
            }

            // Selections over 1000 rows are refused before the per-row loops below run.
            if (sectionViewModel.ListViewControl.SelectedItems.Count > 1000)
            {
                return false;
            }

            foreach (var item in sectionViewModel.ListViewControl.SelectedItems)
            {
                if (((SectionViewModel.ViewModelItem)item).No == 0)
                {
                    return false;
                }
            }

            // The numbers are copied and sorted because selection order follows the user's clicks.
            // For selected Nos 5, 3, 4 the sorted array is 3, 4, 5 and every step is +1, so the
            // join is allowed. For 3, 5 the step from 3 to 5 fails the check.
            var nos = new int[sectionViewModel.ListViewControl.SelectedItems.Count];
            for (int i = 0; i < sectionViewModel.ListViewControl.SelectedItems.Count; i++)
            {
                var item = sectionViewModel.ListViewControl.SelectedItems[i] as SectionViewModel.ViewModelItem;
                nos[i] = item.No;
            }
            Array.Sort<int>(nos);
            for (int i = 1; i < nos.Length; i++)
            {
                if (nos[i] != nos[i - 1] + 1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// セクションを結合するコマンド
        /// </summary>
        private static void OnSectionJoin()
        {
            // アウトラインから選択したファイルが保存できているか確認
            // 現在読込んでいるテキストファイルの拡張子が.xhtmlか、体裁設定の解析途中でないか
            if (!IsSafeProject("section_join"))
            {
                return;
            }

            // Raised before any file work and forced back to false in finally, whatever its
            // earlier value; OnSectionSeparate instead restores the value it saved.
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;
            // マウスカーソル
            Cursor currentCursor = WindowStateManager.MainWindow.Cursor;
            try
            {
                WindowStateManager.MainWindow.Cursor = Cursors.Wait;
                SectionViewModel viewModel = WindowStateManager.SectionViewModel;
                // 結合するセクションを順序付きで選択
                var selectModels = new SectionViewModel.ViewModelItem[viewModel.ListViewControl.SelectedItems.Count];
                // The selected rows are copied into an array and sorted by No, so selectModels[0]
                // is the topmost section. Its SyncID later reselects the merged section, and its
                // TextPath goes into the undo record.
                viewModel.ListViewControl.SelectedItems.CopyTo(selectModels, 0);
                Array.Sort(selectModels, new SectionViewModelItemSorter());

                // 結合するテキストの段落IDを取得
                TextEditCommands.SaveCommand.Execute(string.Empty);
                // The editor is saved first so the files being merged hold the latest text. Each
                // NaviID comes from the text element found by the row's SyncID. A lookup that does
                // not yield a TextElement leaves textElement null, and reading NaviID then throws
                // into the catch below.
                var naviIDs = new string[viewModel.ListViewControl.SelectedItems.Count];
                var textPaths = new string[viewModel.ListViewControl.SelectedItems.Count];
                for (int i = 0; i < selectModels.Length; i++)
                {
                    var textElement = DaisyAuthoringSingleton.Instance.GetPhraseElement(selectModels[i].Model.SyncID) as TextElement;
                    naviIDs[i] = textElement.NaviID;
                    textPaths[i] = selectModels[i].Model.TextPath;
                }

                // アウトラインが一時ファイルを使っている事を考慮する
                string projectID = WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID;
                // A row whose file equals the file of the row above is collapsed into it, so only
                // the first of each run of equal paths is backed up and joined. Paths A, A, B give
                // [A, B] with two backup names. A, B, A keeps three entries because only
                // neighbours are compared.
                var sectionTextPath = new List<string>();
                var sectionTextBackPath = new List<string>();
                for (int i = 0; i < textPaths.Count(); i++)
                {
                    if (i == 0 || !textPaths[i - 1].Equals(textPaths[i]))
                    {
                        sectionTextPath.Add(textPaths[i]);
                        sectionTextBackPath.Add(CommonFunctions.GetNewBackupFileName(WindowStateManager.ProjectViewModel.SelectedItem.Workspace));
                        // 結合により書き換わるテキストファイルのバックアップをとる
                        File.Copy(sectionTextPath.Last(), sectionTextBackPath.Last(), true);
                    }
                }

                // The project is closed before its files are rewritten and reopened afterwards
                // under the same project ID; the "empty" reload runs while it is closed.
                ProjectCommands.CloseCommand.Execute();
                OnLoadItems("empty");

                // ファイルを結合して
                var bRet = JoinSectionFiles(sectionTextPath);
                // If the file merge fails, the backups are copied back before the project is
                // reopened, and the steps guarded by bRet below are skipped.
                if (!bRet)
                {
                    RepareJoinSection(sectionTextPath, sectionTextBackPath, Resources.MessageErrorJoinHtml);
                }

                // IsSectionChange is held false across the reopen and restored in finally.
                viewModel.IsSectionChange = false;
                try
                {
                    ProjectCommands.OpenCommand.Execute(projectID);
                }
                finally
                {
                    viewModel.IsSectionChange = true;
                }
                // 描画も更新
                if( bRet )
                {
                    // After a successful file merge, the list is reloaded on the top section. The
                    // browser then merges the section attributes, and the store merges the
                    // elements by NaviID. A failure in either step copies the backups back over
                    // the files.
                    LoadItemsCommand.Execute(selectModels[0].Model.SyncID);

                    // セクション属性の結合
                    bRet = WindowStateManager.SentenceEditViewModel.BrowserControl.JoinSections();
                    if (!bRet)
                    {
                        RepareJoinSection(sectionTextPath, sectionTextBackPath, Resources.MessageErrorBindingOfSection);
                    }
                    else
                    {
                        // データブロック結合
                        bRet = DaisyAuthoringSingleton.Instance.JoinSectionElement(naviIDs);
                        if (!bRet)
                        {
                            RepareJoinSection(sectionTextPath, sectionTextBackPath, Resources.MessageErrorBindingOfSection);
                        }
                    }
                }

                // The section list and the page-skippable list are reloaded whatever the outcome,
                // so the view matches the reopened project.
                LoadItemsCommand.Execute(selectModels[0].Model.SyncID);
                PageSkippableCommands.LoadItemsCommand.Execute(null);
                // Undo data is stored only when every step succeeded. One extra pair is appended:
                // a fresh backup name goes to the path list and the surviving file's path to the
                // backup list. For two joined files both lists then hold three entries, and the
                // last pair points from a new backup name to the first file.
                if (bRet)
                {
                    // アンドゥ・リドゥ情報を登録する
                    sectionTextPath.Add(CommonFunctions.GetNewBackupFileName(WindowStateManager.ProjectViewModel.SelectedItem.Workspace));
                    sectionTextBackPath.Add(selectModels[0].Model.TextPath);

                    var structure = new OperationItemFile();
                    structure.OperationType = "JoinSection";
                    structure.SetData("sectionIDs", naviIDs);
                    structure.SetData("sectionTextPaths", sectionTextPath);
                    structure.SetData("sectionTextBackPaths", sectionTextBackPath);
                    DaisyAuthoringSingleton.Instance.AddUndoStack(structure);
                }
            }
            catch (Exception)
            {
                // Any exception in the steps above ends here with a generic error and a reload
                // with a null ID, which selects the first row.
                MessageManager.Error(Resources.CommandExecuteExceptionMessage);
                LoadItemsCommand.Execute(null);
                PageSkippableCommands.LoadItemsCommand.Execute(null);
            }
            finally
            {
                // The cursor and the commit lock are reset even after the catch has run.
                WindowStateManager.MainWindow.Cursor = currentCursor;
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
            }
        }

        /// <summary>
        /// Restores joined files from their backups. The lists are parallel: entry i of
        /// textBackPathList is copied over entry i of textPathList and then deleted, and backups
        /// that no longer exist are skipped. The list is cleared through the "empty" reload first,
        /// and a null or empty message shows no dialog.
        /// </summary>
        private static void RepareJoinSection(List<string> textPathList, List<string> textBackPathList, string message)
        {
            OnLoadItems("empty");
            if (!string.IsNullOrEmpty(message))
            {
                MessageManager.Error(message);
            }

            for (int i = 0; i < textPathList.Count(); i++)
            {
                if (File.Exists(textBackPathList[i]))
                {
                    File.Copy(textBackPathList[i], textPathList[i], true);
                    File.Delete(textBackPathList[i]);
                }
            }
        }

        /// <summary>
        /// Merges later files into the first one by heading structure. The last h1 to h6 element in
        /// the first file is the anchor. Each later file's headings are grafted after or inside the
        /// anchor's container, depending on how their level compares with the anchor's. Merged
        /// files are deleted and the first file is saved; if the first file has no heading, nothing
        /// is changed or deleted.
        /// </summary>
        private static void JoinFiles(List<string> fileNames)
        {
            // 結合するファイルを一つ目のファイルに結合していく
            var xDocument = XDocument.Load(fileNames[0], LoadOptions.PreserveWhitespace);
            var hTags = from el in xDocument.Descendants()
                where el.Name.LocalName.Equals("h1")
                || el.Name.LocalName.Equals("h2")
                || el.Name.LocalName.Equals("h3")
                || el.Name.LocalName.Equals("h4")
                || el.Name.LocalName.Equals("h5")
                || el.Name.LocalName.Equals("h6")
                select el;
            if (hTags.Count() > 0)
            {
                XElement wElement = hTags.Last();
                // The level is the tag name with h removed, so h3 gives 3.
                int wLevelFirstFile = int.Parse(wElement.Name.LocalName.Replace("h", string.Empty));

                for (int i = 1; i < fileNames.Count(); i++)
                {
                    var xDocumentAdd = XDocument.Load(fileNames[i], LoadOptions.PreserveWhitespace);
                    var hTagAddFile = from el in xDocumentAdd.Descendants()
                                      where el.Name.LocalName.Equals("h1")
                                            || el.Name.LocalName.Equals("h2")
                                            || el.Name.LocalName.Equals("h3")
                                            || el.Name.LocalName.Equals("h4")
                                            || el.Name.LocalName.Equals("h5")
                                            || el.Name.LocalName.Equals("h6")
                                      select el;
                    if (hTagAddFile.Count() > 0)
                    {
                        // テキストをひとつ目のファイルに結合する
                        var addElement = hTagAddFile.ElementAt(0);
                        // The first heading of the added file sets that file's top level, which
                        // decides which of its headings are grafted.
                        int wLevelAddFile = int.Parse(addElement.Name.LocalName.Replace("h", string.Empty));
                        foreach (var hTag in hTagAddFile)
                        {
                            // 結合テキストのHタグ
                            XElement curFileElement = hTag;

                            int wLevelCurAddFile = int.Parse(curFileElement.Name.LocalName.Replace("h", string.Empty));
                            // Only headings at or above the added file's first level are grafted;
                            // deeper ones are passed over.
                            if (wLevelCurAddFile > wLevelAddFile)
                            {
                                continue;
                            }

                            // Parsed from the same name as the value above, but this copy is
                            // counted down while climbing the added file's ancestors.
                            int curHtagLevel = int.Parse(curFileElement.Name.LocalName.Replace("h", string.Empty));

                            // Equal levels: the added heading's parent is inserted right after the
                            // anchor's parent as a sibling, and the anchor moves to the first
                            // child of the inserted node.
                            if (wLevelFirstFile == curHtagLevel)
                            {
                                // 結合先とHタグのレベルが一致している
                                wElement.Parent.AddAfterSelf(curFileElement.Parent);

                                wElement = (XElement)((XElement)wElement.Parent.NextNode).FirstNode;
                            }
                            else if (wLevelFirstFile < curHtagLevel)
                            {
                                // 結合先とHタグのレベルが不一致である（結合先のHタグの階層が下回っている場合）
                                string joinTagName = curFileElement.Name.LocalName;
                                // Added heading deeper than the anchor: the loop climbs from it
                                // one parent per level of difference, then appends that ancestor
                                // inside the anchor's parent. With anchor h2 and added h4 it
                                // climbs twice. The anchor becomes the first descendant of that
                                // container named like the added heading.
                                while (wLevelFirstFile.CompareTo(curHtagLevel) < 0)
                                {
                                    curFileElement = curFileElement.Parent;
                                    curHtagLevel--;
                                }

                                wElement.Parent.Add(curFileElement);
                                wElement = wElement.Parent.Descendants().Where(el => el.Name.LocalName.Equals(joinTagName)).First();

                            }
                            else
                            {
                                // 結合先とHタグのレベルが不一致である（結合先のHタグの階層が上回っている場合）
                                while (curHtagLevel.CompareTo(wLevelFirstFile) < 0)
                                {
                                    // Added heading shallower than the anchor: the anchor climbs
                                    // instead. With anchor h3 and added h1 it climbs twice and
                                    // wLevelFirstFile becomes 1, then the added heading's parent
                                    // is inserted after the anchor's parent.
                                    wElement = wElement.Parent;
                                    wLevelFirstFile--;
                                }

                                wElement.Parent.AddAfterSelf(curFileElement.Parent);
                                wElement = (XElement)((XElement)wElement.Parent.NextNode).FirstNode;
                            }

                            // After each graft the anchor's container loses its attributes. If the
                            // container holds section elements, the anchor moves to the first node
                            // of the last one, and the anchor's tag name then sets the level for
                            // the next heading.
                            wElement.Parent.RemoveAttributes();
                            wElement.Parent.Descendants();
                            var secElements = from el in wElement.Parent.Descendants()
                                              where el.Name.LocalName.Equals("section")
                                              select el;
                            if (secElements.Count() > 0)
                            {
                                wElement = (XElement)secElements.Last().FirstNode;      // セクション要素を見つける
                            }
                            wLevelFirstFile = int.Parse(wElement.Name.LocalName.Replace("h", string.Empty));
                        }
                    }
                    // Each added file is deleted once its headings are merged, before the first
                    // file is saved.
                    File.Delete(fileNames[i]);
                }
                // Reached only when the first file had a heading; OnSaveFile clears the DOCTYPE
                // internal subset and keeps whitespace as loaded.
                OnSaveFile(xDocument, fileNames[0]);
            }
        }

        /// <summary>
        /// ファイルを結合する
        /// </summary>
        /// <param name="fileNames"></param>
        /// <returns></returns>
        private static bool JoinSectionFiles(List<string> fileNames)
        {
            // Merges section elements instead of headings. Each later file's last section element,
            // matched without regard to case, is appended as the last child of the parent of the
            // first file's last section. Every later file is deleted, the first file is saved and
            // true is returned. A first file with no section, or any exception while loading,
            // editing or saving, gives false.
            try
            {
                // 結合するファイルを一つ目のファイルに結合していく
                var xDocument = XDocument.Load(fileNames[0], LoadOptions.PreserveWhitespace);
                var hTags = from el in xDocument.Descendants()
                            where el.Name.LocalName.ToLower().Equals("section")
                            select el;
                // With no section in the first file there is no anchor, so nothing is deleted or
                // saved.
                if (hTags.Count() == 0)
                {
                    return false;
                }

                XElement curSectionElement = hTags.Last();

                //  一つ目のファイルの最後にセクションを追加する
                for (int i = 1; i < fileNames.Count(); i++)
                {
                    var xDocumentAdd = XDocument.Load(fileNames[i], LoadOptions.PreserveWhitespace);
                    var hTagAddFile = from el in xDocumentAdd.Descendants()
                                      where el.Name.LocalName.ToLower().Equals("section")
                                      select el;
                    // A later file with no section adds nothing but is still deleted.
                    if (hTagAddFile.Count() > 0)
                    {
                        // テキストをひとつ目のファイルに結合する
                        curSectionElement.Parent.Add(hTagAddFile.Last());
                    }
                    File.Delete(fileNames[i]);
                }
                OnSaveFile(xDocument, fileNames[0]);
                return true;
            }

            catch {
                return false;
            }
        }

        /// <summary>
        /// セクションを分離するコマンド
        /// </summary>
        private static bool CanSectionSeparate(object parameter)
        {
            // Enabled only in edit mode with the editor loaded, one section and exactly one phrase
            // selected, and that phrase of text type, so an image phrase cannot be a split point.
            if (!CanCommand.IsEditMode())
            {
                return false;
            }

            SectionViewModel sectionViewModel = WindowStateManager.SectionViewModel;
            SentenceEditViewModel editViewModel = WindowStateManager.SentenceEditViewModel;
            PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;
            if (phraseViewModel == null || sectionViewModel == null || editViewModel == null
                || editViewModel.BrowserControl == null || !editViewModel.BrowserControl.IsDocumentCompleated)
            {
                return false;
            }

            if (phraseViewModel.SelectedItem == null || sectionViewModel.SelectedItem == null)
            {
                return false;
            }

            // 複数選択時は終了
            if (phraseViewModel.ListViewControl.SelectedItems.Count > 1)
            {
                return false;
            }

            // 画像ファイルの場合は処理しない
            if (phraseViewModel.SelectedItem.Type != PhraseTypes.Text)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Splits the selected section at the selected phrase: of the two resulting sections, the
        /// first stays in the original file and the second goes to a new file. It refuses image
        /// captions, figures and itemized numbering, and lets the browser confirm the split point.
        /// It then takes backups, splits the browser content and the files, reopens the project,
        /// updates the store and pushes an undo record.
        /// </summary>
        private static void OnSectionSeparate()
        {
            // アウトラインから選択したファイルが保存できているか確認
            // 現在読込んでいるテキストファイルの拡張子が.xhtmlか、体裁設定の解析途中でないか
            if (!IsSafeProject("section_split"))
            {
                return;
            }

            SentenceEditViewModel editViewModel = WindowStateManager.SentenceEditViewModel;
            PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;
            // 画像caption下で分離できない
            if (editViewModel.BrowserControl.IsImageCaptionPhrase(phraseViewModel.SelectedItem.TextID))
            {
                // The three refusals share one warning message and leave everything unchanged.
                MessageManager.Warning(Resources.MessageErrorSectioinSeparate);
                return;
            }
            // figure内itemで分離できない
            if (editViewModel.BrowserControl.IsFigureInSelection)
            {
                MessageManager.Warning(Resources.MessageErrorSectioinSeparate);
                return;
            }
            // 章番号編集中
            if (editViewModel.BrowserControl.IsItemization)
            {
                MessageManager.Warning(Resources.MessageErrorSectioinSeparate);
                return;
            }

            // The previous commit-lock value is saved and restored in finally rather than forced
            // to false.
            var isCommitLockBak = DaisyAuthoringSingleton.Instance.IsCommitLock;
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;
            // マウスカーソル
            Cursor currentCursor = WindowStateManager.MainWindow.Cursor;
            try
            {
                WindowStateManager.MainWindow.Cursor = Cursors.Wait;
                ////分割位置を求める
                ////分割位置は、テキスト部の最初から選択位置まで

                var sw = new System.Diagnostics.Stopwatch();
                sw.Start();
                var ret = true;
                List<string> ids = new List<string>();
                // Gathers the IDs of all phrases before the selected one, in list order. MatchIds
                // checks them against the browser content with the selected ID as the split point,
                // and a mismatch aborts before any file is touched.
                foreach (var item in phraseViewModel.Items)
                {
                    if (item.TextID.Equals(phraseViewModel.SelectedItem.TextID))
                    {
                        break;
                    }
                    ids.Add(item.TextID);
                }
                ret = editViewModel.BrowserControl.MatchIds(ids, string.Empty, phraseViewModel.SelectedItem.TextID);
                sw.Stop();

                if (!ret)
                {
                    MessageManager.Error(Resources.MessageErrorSectioinSeparateSectionInvalid);
                    return;
                }

                // The editor is saved before the file is copied, so the backup holds the current
                // text.
                TextEditCommands.SaveCommand.Execute(string.Empty);

                string textID = ((TextElement)phraseViewModel.SelectedItem.Model).TextID;

                // The new file name is generated in the workspace from the HTML file name
                // template, with 99999 passed as the limit.
                var newFileName = CommonFunctions.GetNewFileName(WindowStateManager.ProjectViewModel.SelectedItem.Workspace
                        , Resources.HtmlFileNameTemplate, 99999);

                var sectionViewModel = WindowStateManager.SectionViewModel;

                // The two lists are parallel. For an original file S they hold paths [S, B1, B2]
                // and backups [B0, S, N], where B0, B1 and B2 are fresh backup names and N is the
                // new file. B0 receives a copy of S right away. RepareSeparateSection and the undo
                // record both rely on this layout.
                var sectionTextPath = new List<string>();
                sectionTextPath.Add(sectionViewModel.SelectedItem.Model.TextPath);
                sectionTextPath.Add(CommonFunctions.GetNewBackupFileName(WindowStateManager.ProjectViewModel.SelectedItem.Workspace));
                sectionTextPath.Add(CommonFunctions.GetNewBackupFileName(WindowStateManager.ProjectViewModel.SelectedItem.Workspace));

                var sectionTextBackPath = new List<string>();       // アンドゥ用
                sectionTextBackPath.Add(CommonFunctions.GetNewBackupFileName(WindowStateManager.ProjectViewModel.SelectedItem.Workspace));
                sectionTextBackPath.Add(sectionViewModel.SelectedItem.Model.TextPath);
                sectionTextBackPath.Add(Path.Combine(WindowStateManager.ProjectViewModel.SelectedItem.Workspace, newFileName));

                File.Copy(sectionTextPath[0], sectionTextBackPath[0], true);

                string projectID = WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID;
                // アンドゥ用
                var afterNaviID = sectionViewModel.SelectedItem.Model.NaviID;
                var beforeSyncID = phraseViewModel.SelectedItem.Model.SyncID;
                var naviID = phraseViewModel.SelectedItem.Model.NaviID;

                // 編集内容の退避
                editViewModel.BrowserControl.SetBeforeHtml();
                //edit_Div1の分離
                if (!editViewModel.BrowserControl.SeparateSections(textID))
                {
                    // 編集内容の復旧
                    editViewModel.BrowserControl.RollbackHtmlWithBeforeHtml();

                    // After a failed browser split the HTML is rolled back; only the B0 copy
                    // exists, so it is deleted and no file is left changed.
                    File.Delete(sectionTextBackPath[0]);

                    MessageManager.Error(Resources.MessageErrorSeparateSectionOnText);
                }
                else
                {
                    // The new section's text is the split phrase's base text, cut to its first 256
                    // characters.
                    string sentence = editViewModel.BrowserControl.GetBaseText(textID);
                    if (sentence.Length > 256)
                    {
                        sentence = sentence.Substring(0, 256);
                    }

                    // The project is closed, then SeparateFiles writes the first section over S
                    // and the second section into N.
                    ProjectCommands.CloseCommand.Execute();
                    ret = SeparateFiles(sectionTextPath[0], sectionTextBackPath[1], sectionTextBackPath[2]);
                    if (!ret)
                    {
                        RepareSeparateSection(sectionTextPath, sectionTextBackPath, Resources.MessageErrorSeparateSectionOnText);
                    }

                    // IsSectionChange is held false across the reopen and restored in finally, as
                    // in the join.
                    sectionViewModel.IsSectionChange = false;
                    try
                    {
                        ProjectCommands.OpenCommand.Execute(projectID);
                    }
                    finally
                    {
                        sectionViewModel.IsSectionChange = true;
                    }
                    if (ret)
                    {
                        // The store divides the section at the split phrase. On failure the files
                        // are restored from the backups. On success the section element found by
                        // the phrase's SyncID is repointed to N, and the undo record stores the
                        // selected phrase's NaviID and the new section's NaviID.
                        ret = DaisyAuthoringSingleton.Instance.DivideSectionElement(afterNaviID, beforeSyncID, sentence);
                        if (!ret)
                        {
                            RepareSeparateSection(sectionTextPath, sectionTextBackPath, Resources.MessageErrorSplittingSection);
                        }
                        else
                        {
                            // データベースが更新されたので、元のテキストファイルパスも変える
                            var sectionElement = DaisyAuthoringSingleton.Instance.GetSectionElement(beforeSyncID);
                            sectionElement.TextPath = sectionTextBackPath[2];
                            ret = DaisyAuthoringSingleton.Instance.SetSectionElement(sectionElement);

                            var structure = new OperationItemFile();
                            structure.OperationType = "SeparateSection";
                            structure.SetData("sectionIDs", new[] { naviID, sectionElement.NaviID });
                            structure.SetData("sectionTextPaths", sectionTextPath);
                            structure.SetData("sectionTextBackPaths", sectionTextBackPath);
                            DaisyAuthoringSingleton.Instance.AddUndoStack(structure);
                            afterNaviID = sectionElement.NaviID;
                        }
                    }
                }
                // The list is reloaded on afterNaviID after success and after a handled failure.
                // The return still passes through finally, which resets the cursor and the commit
                // lock.
                LoadItemsCommand.Execute(afterNaviID);
                PageSkippableCommands.LoadItemsCommand.Execute(null);
                return;
            }
            catch (Exception)
            {
                // An unexpected exception shows a generic error and reloads with a null ID,
                // selecting the first row.
                MessageManager.Error(Resources.CommandExecuteExceptionMessage);
                LoadItemsCommand.Execute(null);
                PageSkippableCommands.LoadItemsCommand.Execute(null);
            }
            finally
            {
                WindowStateManager.MainWindow.Cursor = currentCursor;
                DaisyAuthoringSingleton.Instance.IsCommitLock = isCommitLockBak;
            }
        }

        /// <summary>
        /// Undoes a split from the parallel lists. Traced with paths [S, B1, B2] and backups [B0,
        /// S, N]: B0 is copied over S, restoring it, and S is copied to B1 and N to B2 where
        /// present. Every backup other than S is then deleted (B0 and N), and so is every path
        /// other than S (B1 and B2). Only S remains, holding the text from before the split.
        /// </summary>
        private static void RepareSeparateSection(List<string> textPaths, List<string> backupTextPaths, string message)
        {
            OnLoadItems("empty");
            if (!string.IsNullOrEmpty(message))
            {
                MessageManager.Error(message);
            }

            for (int i = 0; i < textPaths.Count(); i++)
            {
                if (File.Exists(backupTextPaths[i]))
                {
                    File.Copy(backupTextPaths[i], textPaths[i], true);
                }
            }

            foreach (var t in backupTextPaths)
            {
                if (t != textPaths[0])
                {
                    if (File.Exists(t)) File.Delete(t);
                }
            }

            foreach (var t in textPaths)
            {
                // 分割で作業中に作ったファイルは削除する
                if (t != textPaths[0])
                {
                    if (File.Exists(t)) File.Delete(t);
                }
            }
        }

        /// <summary>
        /// Splits a file that holds exactly two section elements whose id is "sectionstart". The
        /// first load drops the first such section and saves the rest to btmPath; the second load
        /// drops the last one and saves to upperPath. Any other count, or any exception, returns
        /// false.
        /// </summary>
        private static bool SeparateFiles(string orgPath, string upperPath, string btmPath)
        {
            try
            {
                var xDocument = XDocument.Load(orgPath, LoadOptions.PreserveWhitespace);
                var hTags = from el in xDocument.Descendants()
                            where el.Name.LocalName.ToLower().Equals("section")
                            && el.HasAttributes && el.Attribute("id") != null && el.Attribute("id").Value.Equals("sectionstart")
                            select el;
                if (hTags.Count() == 2)
                {
                    hTags.First().Remove();
                    OnSaveFile(xDocument, btmPath);
                }
                else
                {
                    return false;
                }

                // orgPath is loaded again rather than the edited document being reused. The caller
                // passes S as both orgPath and upperPath, so S is overwritten only after both
                // loads.
                var xDocumentU = XDocument.Load(orgPath, LoadOptions.PreserveWhitespace);
                var hTagsU = from el in xDocumentU.Descendants()
                            where el.Name.LocalName.ToLower().Equals("section")
                            && el.HasAttributes && el.Attribute("id") != null && el.Attribute("id").Value.Equals("sectionstart")
                            select el;
                if (hTagsU.Count() == 2)
                {
                    hTagsU.Last().Remove();
                    OnSaveFile(xDocumentU, upperPath);
                }else {
                    return false;
                }
            }
            catch {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Enabled only in edit mode with exactly one section row selected; no selection also
        /// disables it.
        /// </summary>
        private static bool CanSectionInsert(object parameter)
        {
            if (!CanCommand.IsEditMode())
            {
                return false;
            }

            SectionViewModel sectionViewModel = WindowStateManager.SectionViewModel;
            SentenceEditViewModel editViewModel = WindowStateManager.SentenceEditViewModel;

            if (WindowStateManager.PhraseViewModel == null || sectionViewModel == null
                || editViewModel == null)
            {
                return false;
            }

            // 複数選択時は終了
            if (sectionViewModel.ListViewControl.SelectedItems.Count != 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// セクションを作成するコマンド
        /// </summary>
        private static void OnSectionInsert(object[] parameters)
        {
            // アウトラインから選択したファイルが保存できているか確認
            // 現在読込んでいるテキストファイルの拡張子が.xhtmlか、体裁設定の解析途中でないか
            if (!IsSafeProject("section_create"))
            {
                return;
            }

            // The new XHTML file name is fixed before the try so that both catch blocks can delete
            // that file on failure.
            var workspace = WindowStateManager.ProjectViewModel.SelectedItem.Workspace;
            var fileName = CommonFunctions.GetNewFileName(workspace, Resources.HtmlFileNameTemplate, 99999);
            // マウスカーソル
            Cursor currentCursor = WindowStateManager.MainWindow.Cursor;
            try
            {
                WindowStateManager.MainWindow.Cursor = Cursors.Wait;

                SectionViewModel viewModel = WindowStateManager.SectionViewModel;
                SectionViewModel.ViewModelItem target = null;
                // target is the first selected row when a section is selected; its NaviID tells
                // the converter where to insert.
                if (WindowStateManager.SectionViewModel.SelectedItem != null)
                {
                    target = (SectionViewModel.ViewModelItem)viewModel.ListViewControl.SelectedItems[0];
                }
                var converterArgs = new ContentConverter.ContentConverterArgs();
                // The DoWorkEventArgs wraps converterArgs; after both passes its Argument is read
                // back for InsertedSections.
                var eventArgs = new DoWorkEventArgs(converterArgs);

                // The selected index is captured now because the list is rebuilt later; the row at
                // this same index is reselected after insertion.
                int currentItemNo = viewModel.ListViewControl.SelectedIndex;

                viewModel.IsSectionChange = false;
                string selID;
                try
                {
                    var worker = new BackgroundWorker();
                    worker.WorkerReportsProgress = true;
                    worker.WorkerSupportsCancellation = true;
                    // The worker is handed to the converter together with the two handlers that
                    // set isWorkerCompleted for WaitWorker.
                    worker.ProgressChanged += new ProgressChangedEventHandler(Worker_ProgressChanged);
                    worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
                    var converter = new ContentConverter(Settings.Default.AppDataPath);
                    // sectionを新規追加する
                    if (parameters == null)
                    {
                        // Without parameters, a default heading text followed by CR LF and a space
                        // is converted, with CR LF as the only separator.
                        var sentenceSeparate = new List<string>();
                        sentenceSeparate.Add("\r\n");
                        converterArgs.SrcPath = Settings.Default.DefaultHeadingText + "\r\n ";
                        converterArgs.SentenceSeparate = sentenceSeparate;
                    }
                    else
                    {
                        // With parameters, index 0 becomes SrcPath and index 1 the separator list
                        // (an as cast, so null for any other type); index 2 is the undo flag read
                        // further down.
                        converterArgs.SrcPath = (string)parameters[0];
                        converterArgs.SentenceSeparate = parameters[1] as List<string>;
                    }
                    // DestPath is the new file in the workspace. The database path and content
                    // info come from the store, and inserted IDs use the common ID format.
                    converterArgs.DestPath = Path.Combine(workspace, fileName);
                    converterArgs.DatabasePath = DaisyAuthoringSingleton.Instance.GetDataBasePath();
                    converterArgs.Info.FormatCommonID = Resources.ImportTextCommonIDFormat;
                    converterArgs.Info.IsCommonID = true;
                    converterArgs.Info.CntInfo = DaisyAuthoringSingleton.Instance.GetContentInfo();
                    if (target != null && target.Model != null)
                    {
                        converterArgs.Sections = new[] { target.Model.NaviID };
                    }
                    // BaseIndex starts from the project's current maximum text ID.
                    converterArgs.BaseIndex = (int)WindowStateManager.ProjectViewModel.SelectedItem.Model.MaxTextID;

                    // The flag is cleared before each converter pass, and WaitWorker loops until a
                    // handler sets it, so the two passes run one after the other.
                    isWorkerCompleted = false;
                    converter.Text2HtmlConverter(worker, eventArgs);

                    WaitWorker();

                    // The second pass reads the HTML just written and targets the project ID,
                    // turning the new file into database records.
                    converterArgs.SrcPath = converterArgs.DestPath;
                    converterArgs.DestPath = WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID;
                    // IsVertical is set from the content language: true only when the language
                    // equals the ar value.
                    if(converterArgs.Info.CntInfo.Language == LanguageTyps.ar.ToString())
                    {
                        converterArgs.Info.CntInfo.IsVertical = true;
                    }
                    else
                    {
                        converterArgs.Info.CntInfo.IsVertical = false;
                    }
                     isWorkerCompleted = false;
                    converter.Html2DBConverter(worker, eventArgs);

                     WaitWorker();
                    // The project is reopened so the list includes the inserted section;
                    // IsSectionChange stays false until finally.
                    ProjectCommands.OpenCommand.Execute(WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID);
                }
                finally
                {
                    viewModel.IsSectionChange = true;
                }
                // 選択しているセクションが存在しなければ、最後のセクションを選択する
                if (target != null && target.Model != null)
                {

                    // With a target, the row at the earlier index is reselected; otherwise the
                    // last row is. Both choices read Items after the reopen.
                    LoadItemsCommand.Execute(viewModel.Items[currentItemNo].Model.SyncID);
                }
                else
                {
                    LoadItemsCommand.Execute(viewModel.Items.Last().Model.SyncID);
                }
                PageSkippableCommands.LoadItemsCommand.Execute(null);
                // selID is read after the reload and stored in the undo record as the row to
                // highlight.
                selID = viewModel.SelectedPrevSectionID;

                // 初期作成ではない場合はアンドゥ登録を行う
                if (parameters == null || ((parameters != null) && (bool)parameters[2]))
                {
                    // アンドゥ・リドゥ情報を登録する

                    // セクション作成のための編集
                    OperationItemSection sectionEdit = new OperationItemSection();
                    // Reached when parameters is null or index 2 is true. Two records are pushed:
                    // a section Add holding the first inserted section and the SyncIDs of its
                    // phrases, then a file record holding that section's text path and a fresh
                    // backup name.
                    var cca = eventArgs.Argument as ContentConverter.ContentConverterArgs;
                    sectionEdit.SectionOperation = OperationItemSection.SectionOperationEnum.Add;
                    sectionEdit.IsIncludeSkippable = true;
                    sectionEdit.SectionId = cca.InsertedSections.First();
                    sectionEdit.PhraseIdList.AddRange(Array.ConvertAll(DaisyAuthoringSingleton.Instance.GetPhraseElements(converterArgs.InsertedSections).ToArray(), element => element.SyncID));
                    DaisyAuthoringSingleton.Instance.AddUndoStack(sectionEdit);

                    var structure = new OperationItemFile();
                    var textPaths = new List<string>();
                    var backupTextPaths = new List<string>();
                    structure.OperationType = "InsertSection";
                    structure.SetData("sectionIDs", cca.InsertedSections.ToList());


                    foreach (var item in viewModel.Items)
                    {
                        // Only rows whose NaviID equals the first inserted section add a path and
                        // a backup name, keeping the two lists parallel.
                        if (item.Model.NaviID == cca.InsertedSections.First())
                        {
                            textPaths.Add(item.Model.TextPath);
                            backupTextPaths.Add(CommonFunctions.GetNewBackupFileName(WindowStateManager.ProjectViewModel.SelectedItem.Workspace));
                        }
                    }

                    structure.SetData("TextPaths", textPaths);
                    structure.SetData("backupTextPaths", backupTextPaths);
                    structure.SetData("HilitePrevSection", selID);
                    DaisyAuthoringSingleton.Instance.AddUndoStack(structure);
                }
                return;
            }
            catch (CommandExecuteException e)
            {
                // The generated file is deleted first. Cancel returns silently. DBAccess shows an
                // import error when the detail is "Import" and a database-open error otherwise.
                // Other error types are rethrown with their stack; the general catch below does
                // not see them, since sibling catch blocks do not handle exceptions thrown from
                // one another.
                File.Delete(Path.Combine(workspace, fileName));
                if (e.ErrorType == ExecuteErrorType.Cancel)
                {
                    return;
                }
                else if (e.ErrorType == ExecuteErrorType.DBAccess)
                {
                    if (e.DetailInfo.Equals("Import"))
                    {
                        MessageManager.Error(Resources.MessageErrorImportText);
                    }
                    else
                    {
                        MessageManager.Error(Resources.MessageErrorProjectOpenDB);
                    }
                }
                else
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                // Any other exception deletes the generated file, is logged and is reported as an
                // import error.
                File.Delete(Path.Combine(workspace, fileName));
                CommonFunctions.WriteLog(ex);
                MessageManager.Error(Resources.MessageErrorImportText);
            }
            finally
            {
                WindowStateManager.MainWindow.Cursor = currentCursor;
            }
        }

        /// <summary>
        /// A report of 100 percent counts as finished, as does the completion event below.
        /// </summary>
        private static void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == 100)
            {
                isWorkerCompleted = true;
            }
        }

        private static void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Set whenever the worker reports completion, whether it ended with an error, by
            // cancellation or normally.
            isWorkerCompleted = true;
        }

        /// <summary>
        /// Waits on the UI thread by pumping Windows Forms messages until isWorkerCompleted is
        /// true, so queued input and other events can run during the wait.
        /// </summary>
        private static void WaitWorker()
        {
            while (true)
            {
                if (isWorkerCompleted)
                {
                    break;
                }
                System.Windows.Forms.Application.DoEvents();
            }
        }


        /// <summary>
        /// Enabled in edit mode when all panes are present. If the editor document is not fully
        /// loaded, any selected section is enough. Otherwise at least one phrase must be selected,
        /// no more than 1000 sections, and no row numbered 0.
        /// </summary>
        private static bool CanSectionRemove(object parameter)
        {
            if (!CanCommand.IsEditMode())
            {
                return false;
            }

            SectionViewModel sectionViewModel = WindowStateManager.SectionViewModel;
            SentenceEditViewModel editViewModel = WindowStateManager.SentenceEditViewModel;
            PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;

            if (phraseViewModel == null || sectionViewModel == null || editViewModel == null || editViewModel.BrowserControl == null)
            {
                return false;
            }

            if (!editViewModel.BrowserControl.IsDocumentCompleated)
            {
                if (sectionViewModel.SelectedItem != null)
                {
                    return true;
                }
                return false;
            }

            if (phraseViewModel.ListViewControl.SelectedItems.Count < 1)
            {
                return false;
            }

            if (sectionViewModel.ListViewControl.SelectedItems.Count > 1000)
            {
                return false;
            }

            foreach (var item in sectionViewModel.ListViewControl.SelectedItems)
            {
                if (((SectionViewModel.ViewModelItem)item).No == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// セクションを削除するコマンド
        /// </summary>
        private static void OnSectionRemove()
        {
            // ユーザが削除中止したら中止
            if (MessageManager.QuestionOKCancel(Resources.MessageQuestionRemoveSection) == MessageBoxResult.Cancel)
            {
                return;
            }

            //マウスカーソル
            Cursor currentCursor = WindowStateManager.MainWindow.Cursor;
            try
            {
                WindowStateManager.MainWindow.Cursor = Cursors.Wait;

                // アンドゥ・リドゥ情報を登録する
                var naviIDs = new List<string>();
                var textPaths = new List<string>();
                var backupTextPaths = new List<string>();

                SectionViewModel viewModel = WindowStateManager.SectionViewModel;

                // The row to highlight after removal is read before anything changes and goes into
                // the undo record.
                string selID = viewModel.SelectedPrevSectionID;

                // One fresh backup name is made per selected row, keeping the three lists
                // parallel.
                foreach (var item in viewModel.ListViewControl.SelectedItems)
                {
                    naviIDs.Add(((SectionViewModel.ViewModelItem)item).Model.NaviID);
                    textPaths.Add(((SectionViewModel.ViewModelItem)item).Model.TextPath);
                    backupTextPaths.Add(CommonFunctions.GetNewBackupFileName(WindowStateManager.ProjectViewModel.SelectedItem.Workspace));
                }

                //削除実行
                if (!DaisyAuthoringSingleton.Instance.RemoveSectionElements(naviIDs.ToArray()))
                {
                    // A store failure stops here, before any file is renamed.
                    throw new CommandExecuteException(ExecuteErrorType.DBAccess, "RemoveSectionElement");
                }

                Uri sectionUri = null;
                var sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;

                if (sentenceEditViewModel.BrowserControl.IsDocumentCompleated)
                {
                    // The editor's current URI is read only when its document is loaded; a null
                    // URI takes the early exit below.
                    sectionUri = sentenceEditViewModel.BrowserControl.Source;
                }

                // With no loaded editor document, the list is reloaded with a null ID and the
                // command ends without renaming files or recording undo.
                if (sectionUri == null)
                {
                    OnLoadItems(null);
                    return;
                }

                // 削除予定のセクションにフォーカスがある場合に、フォーカスをはずす
                TextEditCommands.SaveCommand.Execute(string.Empty);
                // The editor is saved and a dummy selection made so that the removed sections lose
                // focus before their files are renamed.
                viewModel.DummySelect();

                // Each removed section's file is renamed to its backup name; the undo record
                // stores both lists so the files can be brought back.
                CommonFunctions.RenameFiles(textPaths.ToArray(), backupTextPaths.ToArray());

                // A null or empty earlier ID falls back to selecting the first row.
                if (string.IsNullOrEmpty(selID))
                {
                    OnLoadItems(null);
                }
                else
                {
                    OnLoadItems(selID);
                }
                PageSkippableCommands.LoadItemsCommand.Execute(null);

                // The record stores the NaviIDs, the highlight ID, the original paths and the
                // backup names, the last three lists in the same order.
                var structure = new OperationItemFile();
                structure.OperationType = "RemoveSection";
                structure.SetData("sectionIDs", naviIDs);
                structure.SetData("HiliteSection", selID);
                structure.SetData("TextPaths", textPaths);
                structure.SetData("backupTextPaths", backupTextPaths);
                DaisyAuthoringSingleton.Instance.AddUndoStack(structure);
            }
            finally
            {
                WindowStateManager.MainWindow.Cursor = currentCursor;
            }
        }

        /// <summary>
        /// セクションを移動するコマンド
        /// </summary>
        /// <returns>セクションを操作できるかどうか</returns>
        private static bool CanSectionMove()
        {
            // Shared rule for both moves: all panes present with a loaded document, easy mode off,
            // and not a backup project. It also needs exactly one selected row not numbered 0, at
            // least two rows, no asynchronous PDF reading and no open play-order dialog.
            ProjectViewModel projectViewModel = WindowStateManager.ProjectViewModel;
            SectionViewModel sectionViewModel = WindowStateManager.SectionViewModel;
            SentenceEditViewModel editViewModel = WindowStateManager.SentenceEditViewModel;
            PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;

            if (projectViewModel == null || phraseViewModel == null || sectionViewModel == null || editViewModel == null || editViewModel.BrowserControl == null || !editViewModel.BrowserControl.IsDocumentCompleated)
            {
                return false;
            }

            // かんたんモードでは使用不可
            if (Settings.Default.IsEasyMode)
            {
                return false;
            }

            // 作業対象がバックアップの場合
            if (projectViewModel.IsBackup)
            {
                return false;
            }

            // 複数選択時は移動できない
            if (sectionViewModel.ListViewControl.SelectedItems.Count != 1)
            {
                return false;
            }

            //0番目のセクションの場合は操作できない
            foreach (var item in sectionViewModel.ListViewControl.SelectedItems)
            {
                if (((SectionViewModel.ViewModelItem)item).No == 0)
                {
                    return false;
                }
            }

            // アイテムが１つしか無い場合
            if (sectionViewModel.Items.Count < 2)
            {
                return false;
            }

            // PDFビューワが非同期読み上げ中の場合
            if (CanCommand.IsPDFViewerMode())
            {
                return false;
            }

            // 再生順序設定ダイアログが表示されている場合
            if (CanCommand.IsOpenPlayOderDialog())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// セクションを上に移動できるか
        /// </summary>
        /// <returns>上に移動できるかどうか</returns>
        private static bool CanSectionMoveUp(object[] parameter)
        {
            if (!CanSectionMove())
            {
                return false;
            }

            SectionViewModel viewModel = WindowStateManager.SectionViewModel;
            // The top row, at index 0, cannot move up.
            if (viewModel.ListViewControl.SelectedIndex < 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// セクションを上に移動するコマンド
        /// </summary>
        private static void OnSectionMoveUp(object[] parameter)
        {
            SectionViewModel viewModel = WindowStateManager.SectionViewModel;
            int cur = 0;
            int off = 0;
            // Without a parameter the move is one step from the current selection. With one, index
            // 0 is the start index and index 1 the step count, both unboxed as int.
            if (parameter == null)
            {
                cur = viewModel.ListViewControl.SelectedIndex;
                off = 1;
            }
            else
            {
                cur = (int)parameter[0];
                off = (int)parameter[1];
            }
            // cur appears only in this trace line; the store call needs only the NaviID, the
            // direction and off.
            Trace.WriteLine(string.Format("SectionMoveUP cur={0} off={1} comment={2}", cur, off, viewModel.SelectedItem.Model.Comment));

            try
            {
                // The CommandExecuteException thrown on a false result is itself caught below.
                // Callers therefore receive ExecuteErrorType.Exception both for a false result and
                // for an error thrown by the store.
                if (!DaisyAuthoringSingleton.Instance.MoveSectionElement(viewModel.SelectedItem.Model.NaviID, true, off))
                {
                    throw new CommandExecuteException(ExecuteErrorType.DBAccess, "MoveUpSection");
                }
            }
            catch (Exception)
            {
                throw new CommandExecuteException(ExecuteErrorType.Exception, "MoveUpSection(DBException)");
            }

            // 選択位置を戻す
            OnLoadItems(viewModel.SelectedItem.Model.SyncID);
            // The list was reloaded on the moved section's SyncID, read before the rebuild; the
            // page-skippable list is refreshed here.
            PageSkippableCommands.LoadItemsCommand.Execute(null);
        }

        /// <summary>
        /// セクションを下に移動できるか
        /// </summary>
        /// <returns>下に移動できるかどうか</returns>
        private static bool CanSectionMoveDown(object[] parameter)
        {
            if (!CanSectionMove())
            {
                return false;
            }

            SectionViewModel viewModel = WindowStateManager.SectionViewModel;
            // The last row cannot move down: with 5 rows, index 4 gives 4 <= 4 and disables the
            // command.
            if (viewModel.Items.Count - 1 <= viewModel.ListViewControl.SelectedIndex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// セクションを下に移動するコマンド
        /// </summary>
        private static void OnSectionMoveDown(object[] parameter)
        {
            // Same flow as moving up, with false passed as the direction and no trace line.
            SectionViewModel viewModel = WindowStateManager.SectionViewModel;
            int cur = 0;
            int off = 0;
            if (parameter == null)
            {
                cur = viewModel.ListViewControl.SelectedIndex;
                off = 1;
            }
            else
            {
                cur = (int)parameter[0];
                off = (int)parameter[1];
            }

            try
            {
                // As in the upward move, the false-result exception is caught and replaced by an
                // Exception-type one.
                if (!DaisyAuthoringSingleton.Instance.MoveSectionElement(viewModel.SelectedItem.Model.NaviID, false, off))
                {
                    throw new CommandExecuteException(ExecuteErrorType.DBAccess, "MoveDownSection");
                }
            }
            catch (Exception)
            {
                throw new CommandExecuteException(ExecuteErrorType.Exception, "MoveDownSection(DBException)");
            }

            // 選択位置を戻す
            OnLoadItems(viewModel.SelectedItem.Model.SyncID);
            PageSkippableCommands.LoadItemsCommand.Execute(null);
        }

        /// <summary>
        /// 見出しのテキストの変更を見てセクションの見出しも変更する
        /// </summary>
        /// <param name="e"></param>
        private static void OnChangeCaption(SentenceChangedEventArgs e)
        {
            // 自動同期中かどうか
            if (!WindowStateManager.ProjectViewModel.SelectedItem.Model.IsSyncHeading)
            {
                // Nothing happens unless the project has heading sync enabled.
                return;
            }

            SectionViewModel viewModel = WindowStateManager.SectionViewModel;
            SentenceEditViewModel editViewModel = WindowStateManager.SentenceEditViewModel;

            // Only the first changed phrase is used. Its text element is found by the editor
            // file's name and the phrase ID, and the section row by that element's NaviID. The
            // header is assigned only when it differs.
            var newName = e.ChangedPhraseList[0].PhraseText;
            var editFileName = Path.GetFileName(editViewModel.BrowserControl.Source.LocalPath);
            var textElement = DaisyAuthoringSingleton.Instance.GetTextElement(editFileName, e.ChangedPhraseList[0].PhraseID);
            var item = viewModel.FindItemByNaviID(textElement.NaviID);

            if (!item.Header.Equals(newName))
            {
                item.Header = newName;
            }
        }

        /// <summary>
        /// セクションのデータを保存する
        /// </summary>
        private static void OnSaveElement(SectionViewModel.ViewModelItem item)
        {
            // A false return from the store becomes a DBAccess CommandExecuteException.
            if (!DaisyAuthoringSingleton.Instance.SetSectionElement(item.Model))
            {
                throw new CommandExecuteException(ExecuteErrorType.DBAccess, "SetSectionElement");
            }
        }

        /// <summary>
        /// セクションのデータを保存する
        /// </summary>
        private static void OnSaveElement(IList items)
        {
            // Each entry must be a ViewModelItem, since the foreach casts and throws
            // InvalidCastException otherwise; all models reach the store in one call.
            var models = new List<SectionElement>();
            foreach (SectionViewModel.ViewModelItem item in items)
            {
                models.Add(item.Model);
            }
            if (!DaisyAuthoringSingleton.Instance.SetSectionElement(models))
            {
                throw new CommandExecuteException(ExecuteErrorType.DBAccess, "SetSectionElement");
            }
        }

        /// <summary>
        /// ファイルを保存する
        /// </summary>
        /// <param name="document"></param>
        /// <param name="path"></param>
        private static void OnSaveFile(XDocument document, string path)
        {
            // Clearing the internal subset drops any inline declarations from the DOCTYPE. The
            // document must have a DOCTYPE, because DocumentType is dereferenced. Saving without
            // formatting keeps the whitespace preserved at load.
            document.DocumentType.InternalSubset = null;
            document.Save(path, SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// 縦書き設定を変更するコマンド
        /// </summary>
        private static bool CanVerticalWriteChange(object parameter)
        {
            // 日本語以外では利用不可
            if (Settings.Default.InputLanguage != (int)LanguageType.Japanese)
            {
                // Enabled only for Japanese input with IsEditEpub3 or IsEditDaisy2 set, in edit
                // mode, with at least one selected row and none numbered 0.
                return false;
            }
            if (!Settings.Default.IsEditEpub3 && !Settings.Default.IsEditDaisy2)
            {
                return false;
            }

            if (!CanCommand.IsEditMode())
            {
                return false;
            }
            SectionViewModel viewModel = WindowStateManager.SectionViewModel;
            if (viewModel.ListViewControl.SelectedItems.Count == 0)
            {
                return false;
            }
            foreach (var item in viewModel.ListViewControl.SelectedItems)
            {
                if (((SectionViewModel.ViewModelItem)item).No == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 縦書き設定を変更するコマンド
        /// </summary>
        private static void OnVerticalWriteChange(string verticalWrite)
        {
            // A non-empty argument is parsed with bool.Parse ("true" or "false" in any case;
            // anything else throws FormatException), stored on every selected row and saved in one
            // call. A null or empty argument changes no row and only copies the first selected
            // row's setting to the header's vertical mode. The editor's writing mode is then set
            // to match.
            SectionViewModel viewModel = WindowStateManager.SectionViewModel;
            if (WindowStateManager.SectionViewModel.SelectedItem != null)
            {
                // The first selected row's current flag is the fallback value used when no
                // argument is given.
                var vertical = ((SectionViewModel.ViewModelItem)viewModel.ListViewControl.SelectedItems[0]).VerticalWrite;

                if (!string.IsNullOrEmpty(verticalWrite))
                {
                    // コマンドパラメータの数分処理する
                    foreach (SectionViewModel.ViewModelItem item in viewModel.ListViewControl.SelectedItems)
                    {
                        vertical = bool.Parse(verticalWrite);
                        item.VerticalWrite = vertical;
                    }

                    // The live SelectedItems collection goes to the IList save overload.
                    SaveElementsCommand.Execute(viewModel.ListViewControl.SelectedItems);
                }
                else
                {
                    WindowStateManager.MainHeaderHomeViewModel.IsVerticalMode = vertical;
                }

                // The editor follows vertical, which holds the parsed argument or, without one,
                // the first row's flag.
                var browser = WindowStateManager.SentenceEditViewModel.BrowserControl;
                if (vertical)
                {
                    browser.WritingMode = WriteingModeEnum.Vertical;
                }
                else
                {
                    browser.WritingMode = WriteingModeEnum.Horizontal_ltr;
                }
            }
        }

        /// <summary>
        /// 文字方向を変更するコマンド
        /// </summary>
        private static bool CanDirectionChange(object parameter)
        {
            // アラビア語以外では利用不可
            if (Settings.Default.InputLanguage != (int)LanguageType.Arabic)
            {
                // Enabled only for Arabic input, in edit mode, with at least one selected row and
                // none numbered 0.
                return false;
            }
            if (!CanCommand.IsEditMode())
            {
                return false;
            }
            SectionViewModel viewModel = WindowStateManager.SectionViewModel;
            if (viewModel.ListViewControl.SelectedItems.Count == 0)
            {
                return false;
            }
            foreach (var item in viewModel.ListViewControl.SelectedItems)
            {
                if (((SectionViewModel.ViewModelItem)item).No == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 文字方向を変更するコマンド
        /// </summary>
        private static void OnDirectionChange(string rtl)
        {
            // Follows OnVerticalWriteChange but uses the row's VerticalWrite flag as the
            // right-to-left setting. A non-empty argument is parsed and saved to every selected
            // row, and an empty one copies the first row's flag to the header's right-to-left
            // mode. The editor then switches between right-to-left and left-to-right horizontal
            // writing.
            SectionViewModel viewModel = WindowStateManager.SectionViewModel;
            if (WindowStateManager.SectionViewModel.SelectedItem != null)
            {
                var vertical = ((SectionViewModel.ViewModelItem)viewModel.ListViewControl.SelectedItems[0]).VerticalWrite;

                if (!string.IsNullOrEmpty(rtl))
                {
                    // コマンドパラメータの数分処理する
                    foreach (SectionViewModel.ViewModelItem item in viewModel.ListViewControl.SelectedItems)
                    {
                        vertical = bool.Parse(rtl);
                        item.VerticalWrite = vertical;
                    }

                    SaveElementsCommand.Execute(viewModel.ListViewControl.SelectedItems);
                }
                else
                {
                    WindowStateManager.MainHeaderHomeViewModel.IsRightToLeftMode = vertical;
                }

                var browser = WindowStateManager.SentenceEditViewModel.BrowserControl;
                if (vertical)
                {
                    browser.WritingMode = WriteingModeEnum.Horizontal_rtl;
                }
                else
                {
                    browser.WritingMode = WriteingModeEnum.Horizontal_ltr;
                }
            }
        }

        /// <summary>
        /// HTMLファイルを結合するコマンド
        /// </summary>
        private static bool CanHtmlJoin(object parameter)
        {
            return false;
        }

        /// <summary>
        /// HTMLファイルを結合するコマンド
        /// </summary>
        private static void OnHtmlJoin()
        {
            // アウトラインから選択したファイルが保存できているか確認
            // 現在読込んでいるテキストファイルの拡張子が.xhtmlか、体裁設定の解析途中でないか
            if (!IsSafeProject("html_join"))
            {
                return;
            }

            // Like the section join, this raises the commit lock and forces it false at the end.
            // It has no catch, so exceptions reach the caller after the cursor and the lock are
            // reset.
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;
            // マウスカーソル
            Cursor currentCursor = WindowStateManager.MainWindow.Cursor;
            try
            {
                WindowStateManager.MainWindow.Cursor = Cursors.Wait;
                SectionViewModel viewModel = WindowStateManager.SectionViewModel;
                var selectModels = new SectionViewModel.ViewModelItem[viewModel.ListViewControl.SelectedItems.Count];
                viewModel.ListViewControl.SelectedItems.CopyTo(selectModels, 0);
                Array.Sort(selectModels, new SectionViewModelItemSorter());

                // 結合するテキストの段落IDを取得
                TextEditCommands.SaveCommand.Execute(string.Empty);
                var naviIDs = new string[viewModel.ListViewControl.SelectedItems.Count];
                var textPaths = new string[viewModel.ListViewControl.SelectedItems.Count];
                // Each row's VerticalWrite flag is handed to JoinFiles alongside its NaviID and
                // text path, in sorted row order.
                var verticals = new bool[viewModel.ListViewControl.SelectedItems.Count];
                for (int i = 0; i < selectModels.Length; i++)
                {
                    var textElement = DaisyAuthoringSingleton.Instance.GetPhraseElement(selectModels[i].Model.SyncID) as TextElement;
                    naviIDs[i] = textElement.NaviID;
                    textPaths[i] = selectModels[i].Model.TextPath;
                    verticals[i] = selectModels[i].VerticalWrite;
                }

                // 結合するデータベースのエレメントを結合して、ひとつのファイルにファイル名をつける
                if (!DaisyAuthoringSingleton.Instance.JoinFiles(naviIDs, textPaths, verticals))
                {
                    // The store merge runs before any backup is made, and its failure throws
                    // before any file is touched.
                    throw new CommandExecuteException(ExecuteErrorType.DBAccess, "JoinFiles");
                }

                // アウトラインが一時ファイルを使っている事を考慮する
                string projectID = WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID;
                var sectionTextPath = new List<string>();
                var sectionTextBackPath = new List<string>();
                // Adjacent equal paths are collapsed, so each file gets one backup, as in
                // OnSectionJoin.
                for (int i = 0; i < textPaths.Count(); i++)
                {
                    if (i == 0 || !textPaths[i - 1].Equals(textPaths[i]))
                    {
                        sectionTextPath.Add(textPaths[i]);
                        sectionTextBackPath.Add(CommonFunctions.GetNewBackupFileName(WindowStateManager.ProjectViewModel.SelectedItem.Workspace));
                        // 結合により書き換わるテキストファイルのバックアップをとる
                        File.Copy(sectionTextPath.Last(), sectionTextBackPath.Last(), true);
                    }
                }

                ProjectCommands.CloseCommand.Execute();
                // The "empty" reload goes through LoadItemsCommand here rather than calling
                // OnLoadItems directly.
                LoadItemsCommand.Execute("empty");

                // HTMLファイルを結合する
                JoinHTML(sectionTextPath);

                viewModel.IsSectionChange = false;
                try
                {
                    ProjectCommands.OpenCommand.Execute(projectID);
                }
                finally
                {
                    viewModel.IsSectionChange = true;
                }
                // 描画も更新
                LoadItemsCommand.Execute(selectModels[0].Model.SyncID);
                // The section list is reloaded on the top section and the page-skippable list is
                // refreshed before the undo record is built.
                PageSkippableCommands.LoadItemsCommand.Execute(null);

                // アンドゥ・リドゥ情報を登録する
                sectionTextPath.Add(CommonFunctions.GetNewBackupFileName(WindowStateManager.ProjectViewModel.SelectedItem.Workspace));
                // The undo record uses the same extra-pair layout and the same "JoinSection" type
                // as the section join.
                sectionTextBackPath.Add(selectModels[0].Model.TextPath);

                var structure = new OperationItemFile();
                structure.OperationType = "JoinSection";
                structure.SetData("sectionIDs", naviIDs);
                structure.SetData("sectionTextPaths", sectionTextPath);
                structure.SetData("sectionTextBackPaths", sectionTextBackPath);
                DaisyAuthoringSingleton.Instance.AddUndoStack(structure);
            }
            finally
            {
                WindowStateManager.MainWindow.Cursor = currentCursor;
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
            }
        }

        /// <summary>
        /// HTMLファイルを結合する
        /// </summary>
        /// <param name="fileNames"></param>
        private static void JoinHTML(List<string> fileNames)
        {
            // 結合するファイルを一つ目のファイルに結合していく
            var xDocument = XDocument.Load(fileNames[0], LoadOptions.PreserveWhitespace);
            // Same heading-graft merge as JoinFiles. The last heading of the first file is the
            // anchor, and each later file's top-level headings are attached by comparing levels.
            // Every later file is deleted, and the first file is saved only if it had a heading.
            var hTags = from el in xDocument.Descendants()
                where el.Name.LocalName.Equals("h1")
                || el.Name.LocalName.Equals("h2")
                || el.Name.LocalName.Equals("h3")
                || el.Name.LocalName.Equals("h4")
                || el.Name.LocalName.Equals("h5")
                || el.Name.LocalName.Equals("h6")
                select el;
            if (hTags.Count() > 0)
            {
                XElement wElement = hTags.Last();
                int wLevelFirstFile = int.Parse(wElement.Name.LocalName.Replace("h", string.Empty));

                for (int i = 1; i < fileNames.Count(); i++)
                {
                    var xDocumentAdd = XDocument.Load(fileNames[i], LoadOptions.PreserveWhitespace);
                    var hTagAddFile = from el in xDocumentAdd.Descendants()
                                      where el.Name.LocalName.Equals("h1")
                                            || el.Name.LocalName.Equals("h2")
                                            || el.Name.LocalName.Equals("h3")
                                            || el.Name.LocalName.Equals("h4")
                                            || el.Name.LocalName.Equals("h5")
                                            || el.Name.LocalName.Equals("h6")
                                      select el;
                    if (hTagAddFile.Count() > 0)
                    {
                        // テキストをひとつ目のファイルに結合する
                        var addElement = hTagAddFile.ElementAt(0);
                        int wLevelAddFile = int.Parse(addElement.Name.LocalName.Replace("h", string.Empty));
                        foreach (var hTag in hTagAddFile)
                        {
                            // 結合テキストのHタグ
                            XElement curFileElement = hTag;

                            int wLevelCurAddFile = int.Parse(curFileElement.Name.LocalName.Replace("h", string.Empty));
                            // Headings deeper than the added file's first heading are passed over.
                            if (wLevelCurAddFile > wLevelAddFile)
                            {
                                continue;
                            }

                            int curHtagLevel = int.Parse(curFileElement.Name.LocalName.Replace("h", string.Empty));

                            // Equal levels, for example anchor h2 and added h2: the added
                            // heading's container becomes the next sibling of the anchor's
                            // container.
                            if (wLevelFirstFile == curHtagLevel)
                            {
                                // 結合先とHタグのレベルが一致している
                                wElement.Parent.AddAfterSelf(curFileElement.Parent);

                                wElement = (XElement)((XElement)wElement.Parent.NextNode).FirstNode;
                            }
                            else if (wLevelFirstFile < curHtagLevel)
                            {
                                // 結合先とHタグのレベルが不一致である（結合先のHタグの階層が下回っている場合）
                                string joinTagName = curFileElement.Name.LocalName;
                                // Deeper added heading: with anchor h1 and added h3, the added
                                // side climbs two parents before being appended inside the
                                // anchor's container.
                                while (wLevelFirstFile.CompareTo(curHtagLevel) < 0)
                                {
                                    curFileElement = curFileElement.Parent;
                                    curHtagLevel--;
                                }

                                wElement.Parent.Add(curFileElement);
                                wElement = wElement.Parent.Descendants().Where(el => el.Name.LocalName.Equals(joinTagName)).First();

                            }
                            else
                            {
                                // 結合先とHタグのレベルが不一致である（結合先のHタグの階層が上回っている場合）
                                while (curHtagLevel.CompareTo(wLevelFirstFile) < 0)
                                {
                                    // Shallower added heading: the anchor side climbs instead.
                                    // With anchor h4 and added h2 it climbs twice, leaving
                                    // wLevelFirstFile at 2.
                                    wElement = wElement.Parent;
                                    wLevelFirstFile--;
                                }

                                wElement.Parent.AddAfterSelf(curFileElement.Parent);
                                wElement = (XElement)((XElement)wElement.Parent.NextNode).FirstNode;
                            }

                            // After each graft the container's attributes are removed. The anchor
                            // is reset to the first node of the last nested section, if any, and
                            // that node's name sets the next comparison level.
                            wElement.Parent.RemoveAttributes();
                            wElement.Parent.Descendants();
                            var secElements = from el in wElement.Parent.Descendants()
                                              where el.Name.LocalName.Equals("section")
                                              select el;
                            if (secElements.Count() > 0)
                            {
                                wElement = (XElement)secElements.Last().FirstNode;      // セクション要素を見つける
                            }
                            wLevelFirstFile = int.Parse(wElement.Name.LocalName.Replace("h", string.Empty));
                        }
                    }
                    // Each added file is deleted before the first file is saved.
                    File.Delete(fileNames[i]);
                }
                OnSaveFile(xDocument, fileNames[0]);
            }
        }

        /// <summary>
        /// HTMLファイルを分割するコマンド
        /// </summary>
        private static bool CanHtmlSeparate(object parameter)
        {
            return false;
        }

        /// <summary>
        /// HTMLファイルを分割するコマンド
        /// </summary>
        private static void OnHtmlSeparate()
        {
        }

        /// <summary>
        /// 区間処理実行前の状態を確認し、それが悪ければ何もしない
        /// </summary>
        private static bool IsSafeProject(string type)
        {
            // Returns true without further checks when no phrase is selected. Otherwise the
            // selected phrase's document file must exist. If it does not, an error chosen by the
            // operation type is shown, the singleton is cleared and false is returned.
            PhraseViewModel viewModel = WindowStateManager.PhraseViewModel;
            if (viewModel.SelectedItem == null)
            {
                return true;
            }

            // ファイルが存在しなければエラーとする
            if (!File.Exists(viewModel.SelectedItem.DocumentURL))
            {
                string message = string.Empty;
                // Callers in this class pass "section_create", "section_split", "section_join" and
                // "html_join"; each key maps to its own message resource.
                if (type.Equals("section_create"))
                {
                    message = Resources.MessageErrorCreateSection;
                }
                else if (type.Equals("section_split"))
                {
                    message = Resources.MessageErrorSplittingSection;
                }
                else if (type.Equals("section_join"))
                {
                    message = Resources.MessageErrorBindingOfSection;
                }
                else if (type.Equals("section_delete"))
                {
                    message = Resources.MessageErrorDeleteSection;
                }
                else if (type.Equals("html_join"))
                {
                    message = Resources.MessageErrorJoinHtml;
                }
                else if (type.Equals("html_split"))
                {
                    message = Resources.MessageErrorSplitHtml;
                }
                MessageManager.Error(message);
                DaisyAuthoringSingleton.Instance.Clear();

                return false;
            }

            return true;
        }

        #endregion
    }
}
