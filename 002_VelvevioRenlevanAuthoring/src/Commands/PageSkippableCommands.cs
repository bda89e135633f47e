/*
 * Static commands that turn a selected text phrase into a skippable page element, change the
 * element's type, and remove it again. After each change they keep the store, the skippable list
 * and the phrase list in step. Each command is created on first read and cached, and every command
 * except LoadItemsCommand is switched to undo/redo mode. Writes go through DaisyAuthoringSingleton
 * and throw CommandExecuteException when the store reports failure. Each successful write then
 * runs PhraseTypeChangedCommand, rebuilds the skippable list with OnLoadItems, and swaps the
 * phrase row's model for one freshly read from the store. The static constructor hooks singleton
 * events so the list reloads whenever pages or skippables change. The shared IsSetFocus flag makes
 * the next such reload run once without a selected ID.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Utility;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;
using Velvevio.Controls.Browser;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Renlevan.Authoring.SubWindows;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Utility.Event;

namespace Velvevio.Renlevan.Authoring.Commands {
    public static class PageSkippableCommands {
        /// <summary>
        /// Backing fields for the lazily built commands; each stays null until its property is
        /// first read.
        /// </summary>
        static BaseCommandGenericArg<string> loadItemsCommand = null;
        static BaseCommand setPageSkippableCommand = null;
        static BaseCommandGenericArg<object[]> setSkippableDirectCommand = null;
        static BaseCommand releasePageSkippableCommand = null;
        static BaseCommandGenericArg<PageSkippableViewModel.ViewModelItem> saveElementCommand = null;
        static BaseCommandGenericArg<object[]> changeTypeElementCommand = null;
        static BaseCommand setPageCommand = null;
        static BaseCommand resetPageCommand = null;
        /// <summary>
        /// Starts true. The insert paths set it to false just before writing, so the next
        /// ReloadList reloads without a selection and then sets it back to true.
        /// </summary>
        static Boolean isSetFocus = true;

        static PageSkippableCommands() {
            // Page renewal and skippable changes both end in ReloadList, so the list is rebuilt
            // the same way for either event.
            DaisyAuthoringSingleton.Instance.RenewAutoPage += new EventHandler((s, e) => {
                ReloadList();
            });

            // ページスキップ一覧情報更新
            DaisyAuthoringSingleton.Instance.SkippableChangedEvent += new EventHandler(Instance_SkippableChangedEvent);
            // These handlers are attached once, the first time the class is touched, and are never
            // detached.
            DaisyAuthoringSingleton.Instance.SelectedIdEvent += new EventHandler<Velvevio.Utility.Event.SimpleEventArgs<String[]>>(DaisyAuthoring_SelectedIdEvent);
            DaisyAuthoringSingleton.Instance.RestoreSelectionIdEvent += new EventHandler<Velvevio.Utility.Event.SimpleEventArgs<String[]>>(DaisyAuthoring_RestoreSelectionIdEvent);
        }

        /// <summary>
        /// Writes the current skippable ID into slot 2 of the shared array, so whoever raises the
        /// event must pass an array of at least three elements.
        /// </summary>
        static void DaisyAuthoring_SelectedIdEvent(object sender, Velvevio.Utility.Event.SimpleEventArgs<String[]> e) {
            PageSkippableViewModel viewModel = WindowStateManager.PageSkippableViewModel;
            e.Value[2] = viewModel.SelectedSkippableID;
        }

        // 再読込
        static void Instance_SkippableChangedEvent(object sender, EventArgs e) {
            PageSkippableViewModel viewModel = WindowStateManager.PageSkippableViewModel;
            // Bringing the window forward is queued on the list control's dispatcher with
            // BeginInvoke, so it runs later rather than before the reload below.
            viewModel.ListViewControl.Dispatcher.BeginInvoke(new Action(viewModel.SetForegroundWindow));
            ReloadList();
        }

        // 選択位置復元
        static void DaisyAuthoring_RestoreSelectionIdEvent(object sender, Velvevio.Utility.Event.SimpleEventArgs<String[]> e) {
        }

        // 再読込
        private static void ReloadList() {

            // One-shot path: when an insert has cleared the flag, the list is rebuilt with a null
            // ID, which leaves the selection alone, and the flag is restored for later reloads.
            if (IsSetFocus == false) {
                OnLoadItems(null);
                IsSetFocus = true;
                return;
            }

            // Otherwise the row to reselect is the one whose NaviID matches the SyncID of the
            // selected phrase. With no phrase selected, the ID stays empty rather than null, so
            // OnLoadItems still assigns whatever match it finds.
            String id = String.Empty;
            PhraseViewModel viewModel = WindowStateManager.PhraseViewModel;
            if (viewModel.SelectedItem != null && viewModel.SelectedItem.Model != null) {
                id = viewModel.SelectedItem.Model.SyncID;
            }
            OnLoadItems(id);
        }

        // 一覧表示
        public static BaseCommandGenericArg<String> LoadItemsCommand {
            get {
                // Built on first read and reused on every later read.
                return loadItemsCommand = loadItemsCommand ?? new BaseCommandGenericArg<String>(OnLoadItems);
            }
        }

        /// <summary>
        /// Rebuilds the skippable list from the store. With a null selectedID the selection is not
        /// assigned. With a non-null ID the row whose NaviID equals it is selected, or null if no
        /// row matches.
        /// </summary>
        private static void OnLoadItems(String selectedID) {
            PageSkippableViewModel viewModel = WindowStateManager.PageSkippableViewModel;
            SectionViewModel sectionViewModel = WindowStateManager.SectionViewModel;

            if (viewModel == null || sectionViewModel == null) {
                return;
            }

            int index = viewModel.SelectedFilterIndex;
            // The filter string is captured before Items is cleared and the index reset, so the
            // user's filter can be re-applied at the end.
            String filterString = viewModel.FilterTypes[viewModel.SelectedFilterIndex];

            viewModel.Items.Clear();
            // With no project item selected, the list stays empty but the filter types are still
            // refreshed.
            if (WindowStateManager.ProjectViewModel == null || WindowStateManager.ProjectViewModel.SelectedItem == null) {
                viewModel.SetFilterTypes();
                return;
            }

            List<SkippableElement> items = DaisyAuthoringSingleton.Instance.GetSkippableElements();

            PageSkippableViewModel.ViewModelItem selectedItem = null;
            for (int i = 0; i < items.Count; i++) {
                String sectionUid = items[i].SectionID;
                // Rows are numbered from 1 in store order, so the third stored element shows as 3,
                // and each row is linked to the section found by its SectionID.
                PageSkippableViewModel.ViewModelItem newItem = new PageSkippableViewModel.ViewModelItem(i + 1, items[i], sectionViewModel.FindItemByNaviID(sectionUid));
                viewModel.Items.Add(newItem);
                if (selectedID != null && items[i].NaviID.Equals(selectedID)) {
                    selectedItem = newItem;
                }
            }

            // Appended after all stored rows, and before the selection and filters are restored.
            viewModel.AddNewItem();

            // The filter is reset to index 0 before the selection is assigned, then restored
            // through SetFilterTypes and the saved string.
            viewModel.SelectedFilterIndex = 0;
            if (selectedID != null) {
                viewModel.SelectedItem = selectedItem;
            }

            viewModel.SetFilterTypes();
            viewModel.SelectedFilterString = filterString;
        }

        // ページ位置の設定
        public static BaseCommand SetPageSkippableCommand {
            get {
                if (setPageSkippableCommand == null) {
                    // The undo/redo flag is set only here, at creation, so it is applied once to
                    // the cached instance.
                    setPageSkippableCommand = new PlayStopBaseCommand(OnSetPageSkippable, CanSetPageSkippable);
                    setPageSkippableCommand.IsUndoRedoMode = true;
                }
                return setPageSkippableCommand;
            }
        }

        // ページ位置の設定の実行可否
        private static Boolean CanSetPageSkippable(Object parameter) {
            // Enabled only in edit mode, with exactly one selected phrase that is either plain
            // text or already skippable. A missing view model or selection disables it.
            if (CanCommand.IsEditMode() == false) {
                return false;
            }

            PhraseViewModel viewModel = WindowStateManager.PhraseViewModel;
            if (viewModel == null)
                return false;

            if (viewModel.SelectedItem == null)
                return false;

            if (viewModel.ListViewControl.SelectedItems.Count > 1)
                return false;

            if (viewModel.SelectedItem.Type != PhraseTypes.Text && viewModel.SelectedItem.Type != PhraseTypes.Skippable) {
                return false;
            }

            return true;
        }

        private static void OnSetPageSkippable() {
            // Cycles the phrase's type. A text phrase is inserted as PageNormal; a skippable
            // phrase moves to the next entry in its row's combo box.
            if (WindowStateManager.PhraseViewModel.SelectedItem.Type == PhraseTypes.Text) {
                OnSetSkippableDirect(new Object[] { ElementType.PageNormal });
                return;
            }

            PageSkippableViewModel viewModel = WindowStateManager.PageSkippableViewModel;
            // The row is matched by SyncID; if no row matches, the command does nothing.
            PageSkippableViewModel.ViewModelItem skipItem = viewModel.FindItemByNaviID(WindowStateManager.PhraseViewModel.SelectedItem.Model.SyncID);
            if (skipItem == null) {
                return;
            }
            int index = skipItem.SelectedIndex;
            index++;
            // Wraps around. With 3 types, index 2 becomes 3 and then 0. This path uses the row in
            // the skippable list that matches the selected phrase.
            if (index >= skipItem.ComboBoxItems.Count) {
                index = 0;
            }

            OnSetSkippableDirect(new Object[] { skipItem.ComboBoxItems[index].Value });
        }

        // ページ位置の設定
        public static BaseCommandGenericArg<Object[]> SetSkippableDirectCommand {
            get {
                if (setSkippableDirectCommand == null) {
                    // Shares the enable rule of SetPageSkippableCommand; parameter[0] must hold
                    // the target ElementType.
                    setSkippableDirectCommand = new BaseCommandGenericArg<Object[]>(OnSetSkippableDirect, CanSetPageSkippable);
                    setSkippableDirectCommand.IsUndoRedoMode = true;
                }
                return setSkippableDirectCommand;
            }
        }

        private static void OnSetSkippableDirect(Object[] parameter) {
            // oldType is the PhraseTypeEnum whose name equals the skip type read as
            // SkippableTypes, so both enums must share those names or Enum.Parse throws.
            ElementType skipType = (ElementType)parameter[0];

            PhraseTypeEnum oldType = (PhraseTypeEnum)Enum.Parse(typeof(PhraseTypeEnum), ((SkippableTypes)skipType).ToString());
            // The previous commit-lock state is saved and put back in finally, so the early
            // returns and thrown errors below also restore it.
            Boolean isSaveLock = DaisyAuthoringSingleton.Instance.IsCommitLock;
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;

            try {
                PhraseViewModel viewModel = WindowStateManager.PhraseViewModel;
                TextElement element = (TextElement)viewModel.SelectedItem.Model;

                SentenceEditViewModel sentenceEditVM = WindowStateManager.SentenceEditViewModel;
                // Image-caption phrases and itemized content are refused with a warning before
                // anything is written.
                if (sentenceEditVM.BrowserControl.IsImageCaptionPhrase(element.TextID)) {
                    MessageManager.Warning(Velvevio.Renlevan.Authoring.Properties.Resources.MessageErrorCannotPageSetup);
                    return;
                }

                if (sentenceEditVM.BrowserControl.IsItemization) {
                    MessageManager.Warning(Velvevio.Renlevan.Authoring.Properties.Resources.MessageErrorCannotPageSetup);
                    return;
                }

                // Text phrase: a new skippable element is stored under the phrase's SyncID. The
                // phrase type is changed, the list is reloaded with the new row selected, and the
                // phrase row is refreshed.
                if (viewModel.SelectedItem.Type == PhraseTypes.Text) {
                    IsSetFocus = false;
                    SkippableElement newItem = new SkippableElement(skipType);
                    newItem.NaviID = viewModel.SelectedItem.Model.SyncID;
                    if (DaisyAuthoringSingleton.Instance.SetSkippableElement(newItem) == false) {
                        throw new CommandExecuteException(ExecuteErrorType.DBAccess, "SetSkippableElement");
                    }
                    // The command receives the TextID, the new type name and the Phrase type name;
                    // the change-type branch below passes only the first two.
                    TextEditCommands.PhraseTypeChangedCommand.Execute(new String[] { element.TextID, oldType.ToString(), PhraseTypeEnum.Phrase.ToString() });

                    // Reloads with the new NaviID so the freshly added row becomes the selection.
                    LoadItemsCommand.Execute(newItem.NaviID);

                    // Phrase一覧リフレッシュ
                    BaseElement baseElement = DaisyAuthoringSingleton.Instance.GetPhraseElement(viewModel.SelectedItem.Model.SyncID);
                    // Replaces the row's model with the element re-read from the store, so the
                    // phrase list shows the new type.
                    viewModel.SelectedItem.ChangeModel(baseElement);

                    return;
                }

                // Already-skippable phrase: only the matching row's type is changed, and nothing
                // happens if no row matches.
                PageSkippableViewModel.ViewModelItem skipItem = WindowStateManager.PageSkippableViewModel.FindItemByNaviID(element.SyncID);
                if (skipItem == null) {
                    return;
                }
                // The ElementType is stored on the row as its integer value.
                skipItem.Type = (Int32)skipType;
                TextEditCommands.PhraseTypeChangedCommand.Execute(new String[] { element.TextID, oldType.ToString() });
            }
            finally {
                DaisyAuthoringSingleton.Instance.IsCommitLock = isSaveLock;
            }
        }

        // ページ位置の解除
        public static BaseCommand ReleasePageSkippableCommand {
            get {
                if (releasePageSkippableCommand == null) {
                    releasePageSkippableCommand = new PlayStopBaseCommand(OnReleasePageSkippable, CanReleasePageSkippable);
                    releasePageSkippableCommand.IsUndoRedoMode = true;
                }
                return releasePageSkippableCommand;
            }
        }

        /// <summary>
        /// Same checks as CanSetPageSkippable, except the single selected phrase must already be
        /// skippable.
        /// </summary>
        private static Boolean CanReleasePageSkippable(Object parameter) {
            if (CanCommand.IsEditMode() == false) {
                return false;
            }

            PhraseViewModel viewModel = WindowStateManager.PhraseViewModel;
            if (viewModel == null)
                return false;

            if (viewModel.SelectedItem == null)
                return false;

            if (viewModel.ListViewControl.SelectedItems.Count > 1)
                return false;

            if (viewModel.SelectedItem.Type != PhraseTypes.Skippable)
                return false;

            return true;
        }

        private static void OnReleasePageSkippable() {
            PhraseViewModel viewModel = WindowStateManager.PhraseViewModel;
            PageSkippableViewModel pageViewModel = WindowStateManager.PageSkippableViewModel;

            int selectedIndex = -1;
            if (pageViewModel.SelectedItem != null) {
                selectedIndex = pageViewModel.SelectedItem.SelectedIndex;
            }

            TextElement nextElement = viewModel.SelectedItem.Model as TextElement;
            // The phrase row and its SyncID are kept before removal, so the same row can be
            // refreshed and reselected after the list reload.
            PhraseViewModel.ViewModelItem backupSelectedItem = viewModel.SelectedItem;
            String syncId = viewModel.SelectedItem.Model.SyncID;

            // The element is removed from the store first, so a failure throws before the phrase
            // type or any list is touched.
            if (DaisyAuthoringSingleton.Instance.RemoveSkippableElement(viewModel.SelectedItem.Model.SyncID) == false) {
                throw new CommandExecuteException(ExecuteErrorType.DBAccess, "RemoveSkippableElement");
            }
            // The phrase type goes back to Phrase, then the skippable list is reloaded with no
            // selection.
            TextEditCommands.PhraseTypeChangedCommand.Execute(new String[] { nextElement.TextID, PhraseTypeEnum.Phrase.ToString() });

            // ページスキップ箇所の更新
            LoadItemsCommand.Execute(null);

            // Phrase一覧リフレッシュ
            BaseElement baseElement = DaisyAuthoringSingleton.Instance.GetPhraseElement(syncId);
            // Refreshes the kept row from the store and selects it again in the phrase list.
            backupSelectedItem.ChangeModel(baseElement);
            viewModel.SelectedItem = backupSelectedItem;
        }

        // ページスキップ箇所の更新保存時
        public static BaseCommandGenericArg<PageSkippableViewModel.ViewModelItem> SaveElementCommand {
            get {
                if (saveElementCommand == null) {
                    saveElementCommand = new BaseCommandGenericArg<PageSkippableViewModel.ViewModelItem>(OnSaveElement);
                    saveElementCommand.IsUndoRedoMode = true;
                }
                return saveElementCommand;
            }
        }

        /// <summary>
        /// Writes the row's model back to the store. There is no enable predicate, so the caller
        /// must pass a row with a model.
        /// </summary>
        private static void OnSaveElement(PageSkippableViewModel.ViewModelItem item) {
            if (DaisyAuthoringSingleton.Instance.SetSkippableElement(item.Model) == false) {
                throw new CommandExecuteException(ExecuteErrorType.DBAccess, "SetSkippableElement");
            }
        }

        // ページスキップ箇所をスキップタイプを変更
        public static BaseCommandGenericArg<Object[]> ChangeTypeElementCommand {
            get {
                if (changeTypeElementCommand == null) {
                    changeTypeElementCommand = new BaseCommandGenericArg<Object[]>(OnChangeTypeElement);
                    changeTypeElementCommand.IsUndoRedoMode = true;
                }
                return changeTypeElementCommand;
            }
        }

        /// <summary>
        /// parameter[0] is the list row and parameter[1] the new ElementType. The store changes
        /// first, and that type's name read as SkippableTypes is then sent to
        /// PhraseTypeChangedCommand.
        /// </summary>
        private static void OnChangeTypeElement(object[] parameter) {
            PageSkippableViewModel.ViewModelItem item = parameter[0] as PageSkippableViewModel.ViewModelItem;

            if (DaisyAuthoringSingleton.Instance.ChangeSkippableType(item.Model.NaviID, (ElementType)parameter[1]) == false) {
                throw new CommandExecuteException(ExecuteErrorType.DBAccess, "ChangeSkippableType");
            }

            TextEditCommands.PhraseTypeChangedCommand.Execute(new String[] { item.Model.TextID, ((SkippableTypes)parameter[1]).ToString() });

            // The store and phrase type have been updated. With no phrase selected, only the
            // phrase list refresh is skipped.
            if (WindowStateManager.PhraseViewModel.SelectedItem == null)
                return;

            // Phrase一覧リフレッシュ
            PhraseViewModel viewModel = WindowStateManager.PhraseViewModel;
            // Refreshes the selected phrase row from the store by its SyncID.
            BaseElement baseElement = DaisyAuthoringSingleton.Instance.GetPhraseElement(viewModel.SelectedItem.Model.SyncID);
            viewModel.SelectedItem.ChangeModel(baseElement);
        }

        // ページスキップの挿入
        public static BaseCommand SetPageCommand {
            get {
                if (setPageCommand == null) {
                    // Same lazy pattern; the enable rule below requires a single text phrase.
                    setPageCommand = new PlayStopBaseCommand(OnSetPage, CanSetPage);
                    setPageCommand.IsUndoRedoMode = true;
                }
                return setPageCommand;
            }
        }

        /// <summary>
        /// Requires edit mode and exactly one row selected in the list control, and that row must
        /// be plain text; a null SelectedItem also disables it.
        /// </summary>
        private static Boolean CanSetPage(Object parameter) {
            
            if (CanCommand.IsEditMode() == false) {
                return false;
            }

            PhraseViewModel viewModel = WindowStateManager.PhraseViewModel;
            if (viewModel == null)
                return false;

            if (viewModel.SelectedItem == null)
                return false;

            if (viewModel.ListViewControl.SelectedItems.Count != 1)
                return false;

            if (((PhraseViewModel.ViewModelItem)viewModel.ListViewControl.SelectedItems[0]).Type != PhraseTypes.Text)
                return false;

            return true;
        }

        // ページスキップの挿入実処理
        private static void OnSetPage() {
            // Refuses when the phrase's document file is missing; IsSafeProject shows an error and
            // clears the singleton state.
            if (IsSafeProject("page_set") == false) {
                return;
            }

            PhraseViewModel viewModel = WindowStateManager.PhraseViewModel;
            TextElement element = (TextElement)viewModel.SelectedItem.Model;

            SentenceEditViewModel sentenceEditVM = WindowStateManager.SentenceEditViewModel;
            // Image-caption phrases and itemized content are refused with a warning before the
            // commit lock is taken.
            if (sentenceEditVM.BrowserControl.IsImageCaptionPhrase(element.TextID)) {
                MessageManager.Warning(Velvevio.Renlevan.Authoring.Properties.Resources.MessageErrorCannotPageSetup);
                return;
            }

            if (sentenceEditVM.BrowserControl.IsItemization) {
                MessageManager.Warning(Velvevio.Renlevan.Authoring.Properties.Resources.MessageErrorCannotPageSetup);
                return;
            }

            try {
                // The lock is taken inside try, and finally sets it back to false.
                DaisyAuthoringSingleton.Instance.IsCommitLock = true;
                IsSetFocus = false;
                // Unlike SetSkippableDirect, this always inserts a PageNormal element.
                SkippableElement newItem = new SkippableElement(ElementType.PageNormal);
                newItem.NaviID = viewModel.SelectedItem.Model.SyncID;
                if (DaisyAuthoringSingleton.Instance.SetSkippableElement(newItem) == false) {
                    throw new CommandExecuteException(ExecuteErrorType.DBAccess, "SetSkippableElement");
                }

                // Here the command receives only the TextID and PageNormal.
                TextEditCommands.PhraseTypeChangedCommand.Execute(new String[] { element.TextID, PhraseTypeEnum.PageNormal.ToString() });

                // Reloads the list with the new row selected, then refreshes the phrase row from
                // the store.
                LoadItemsCommand.Execute(newItem.NaviID);

                // Phrase一覧リフレッシュ
                BaseElement baseElement = DaisyAuthoringSingleton.Instance.GetPhraseElement(viewModel.SelectedItem.Model.SyncID);
                viewModel.SelectedItem.ChangeModel(baseElement);
            }
            finally {
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
            }
        }

        // ページスキップの削除
        public static BaseCommand ResetPageCommand {
            get {
                if (resetPageCommand == null) {
                    // Same lazy pattern; the enable rule below requires a single skippable phrase.
                    resetPageCommand = new PlayStopBaseCommand(OnResetPage, CanResetPage);
                    resetPageCommand.IsUndoRedoMode = true;
                }
                return resetPageCommand;
            }
        }

        /// <summary>
        /// Mirrors CanSetPage, but the single selected row must already be skippable.
        /// </summary>
        private static Boolean CanResetPage(Object parameter) {
            if (CanCommand.IsEditMode() == false) {
                return false;
            }

            PhraseViewModel viewModel = WindowStateManager.PhraseViewModel;
            if (viewModel == null)
                return false;

            if (viewModel.SelectedItem == null)
                return false;

            if (viewModel.ListViewControl.SelectedItems.Count != 1)
                return false;

            if (((PhraseViewModel.ViewModelItem)viewModel.ListViewControl.SelectedItems[0]).Type != PhraseTypes.Skippable)
                return false;

            return true;

        }

        // ページスキップの削除実処理
        private static void OnResetPage() {
            // Checks that the document file still exists before removing anything.
            if (IsSafeProject("page_reset") == false) {
                return;
            }
            PhraseViewModel viewModel = WindowStateManager.PhraseViewModel;
            PageSkippableViewModel pageViewModel = WindowStateManager.PageSkippableViewModel;

            int selectedIndex = -1;
            if (pageViewModel.SelectedItem != null) {
                selectedIndex = pageViewModel.SelectedItem.SelectedIndex;
            }

            TextElement nextElement = (TextElement)viewModel.SelectedItem.Model;
            PhraseViewModel.ViewModelItem backupSelectedItem = viewModel.SelectedItem;
            // The SyncID is copied before the reload, so the store lookup below uses the ID of the
            // phrase that was reset.
            String backupSyncId = viewModel.SelectedItem.Model.SyncID;

            // Removal happens in the store first; a failure throws before the phrase type or lists
            // change.
            if (DaisyAuthoringSingleton.Instance.RemoveSkippableElement(viewModel.SelectedItem.Model.SyncID) == false) {
                throw new CommandExecuteException(ExecuteErrorType.DBAccess, "RemoveSkippableElement");
            }

            TextEditCommands.PhraseTypeChangedCommand.Execute(new String[] { nextElement.TextID, PhraseTypeEnum.Phrase.ToString() });

            // ページスキップ箇所の更新
            LoadItemsCommand.Execute(null);

            // Phrase一覧リフレッシュ
            BaseElement baseElement = DaisyAuthoringSingleton.Instance.GetPhraseElement(backupSyncId);
            // Refreshes the kept row from the store, then selects it again in the phrase list.
            backupSelectedItem.ChangeModel(baseElement);
            viewModel.SelectedItem = backupSelectedItem;
        }

        // 保護されていなければ
        static Boolean IsSafeProject(String type) {
            // Only "page_set" and "page_reset" pick an error text. When the file is missing, the
            // error is shown, the singleton is cleared, and false is returned.
            if (File.Exists(WindowStateManager.PhraseViewModel.SelectedItem.DocumentURL) == false) {
                String messageType = String.Empty;
                if (type.Equals("page_set")) {
                    messageType = Velvevio.Renlevan.Authoring.Properties.Resources.MessageErrorPageSetup;
                }
                else if (type.Equals("page_reset")) {
                    messageType = Velvevio.Renlevan.Authoring.Properties.Resources.MessageErrorPageRelease;
                }
                MessageManager.Error(messageType);
                DaisyAuthoringSingleton.Instance.Clear();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Public so other code can arm or read the one-shot flag that ReloadList consumes.
        /// </summary>
        public static Boolean IsSetFocus {
            set { isSetFocus = value; }
            get { return isSetFocus; }
        }

    }
}
