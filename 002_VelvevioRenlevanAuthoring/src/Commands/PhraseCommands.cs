/*
 * Exposes the phrase-list commands as lazily created static command objects, each pairing an On
 * handler with a Can check that reads shared view models from WindowStateManager. Handlers change
 * content in one of two ways. Some go through the browser control, whose edits come back through
 * OnTextEditChanged and are then written into DaisyAuthoringSingleton. Others write to the
 * singleton directly, then rebuild the list with an OnLoadItems variant and redraw the waveform
 * via PlaySoundCommands. Multi-step edits raise IsCommitLock and save the IME state, restoring
 * both in finally blocks, and the static constructor hooks three singleton events.
 */
#define TRACE
using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Windows.Input;
using System.Threading;
using System.Collections.Generic;
using System.Windows;

using Velvevio.Controls.Browser;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Velvevio.Utility;
using Velvevio.Utility.Event;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;


namespace Velvevio.Renlevan.Authoring.Commands
{
    /// <summary>
    /// フレーズコマンド
    /// </summary>
    public static class PhraseCommands
    {
        #region プライベート変数

        /// <summary>
        /// Set only while OnUserDictionary waits for the dictionary editor process it started, and
        /// cleared once that process is closed and disposed; OnUserDictionary does nothing while
        /// this field is non-null.
        /// </summary>
        private static Process userDicProcess = null;
        //---- 通常コマンド----
        private static BaseCommandGenericArg<string> loadItemsCommand = null; //アイテムロード
        /// <summary>
        /// Each command field here stays null until its property is first read; the property then
        /// builds the command once and returns that same instance on every later read.
        /// </summary>
        private static BaseCommandGenericArg<string> markChangeCommand = null; //マーク設定変更
        private static BaseCommandGenericArg<string> markMoveCommand = null; //マーク移動
        private static BaseCommand createCommand = null; //新規
        private static BaseCommand joinCommand = null; //結合
        private static BaseCommand removeCommand = null; //削除
        private static BaseCommand separateCommand = null; //単語自動分割
        private static BaseCommand speechCommand = null; //読み上げ代入
        private static BaseCommand speechResetCommand = null; //読み上げ代入
        //移動
        private static BaseCommandGenericArg<object[]> moveUpCommand = null; //上へ移動
        private static BaseCommandGenericArg<object[]> moveDownCommand = null; //下へ移動
        private static BaseCommandGenericArg<object[]> moveDirectCommand = null; //直接移動
        private static BaseCommandGenericArg<PhraseViewModel.ViewModelItem> saveElementCommand = null;
        private static BaseCommandGenericArg<System.Collections.IList> saveElementsCommand = null;
        /// <summary>
        /// Backs TextEditChangedCommand, whose handler OnTextEditChanged turns a
        /// SentenceChangedEventArgs from the text editor into inserted phrases, split or joined
        /// audio and removed elements in the data store.
        /// </summary>
        private static BaseCommandGenericArg<SentenceChangedEventArgs> textEdtiChangedCommand = null; //システムからの戻りイベント
        private static BaseCommand setCommand = null; // 属性設定
        //集合設定
        private static BaseCommand groupSetCommand = null; //集合設定
        private static BaseCommand groupResetCommand = null; //集合解除
        //サウンド移動イベント
        private static BaseCommandGenericArg<object[]> serialAudioSyncPointMoveCommand; //シリアルオーディオ同期点移動
        //---- ユーザー辞書用コマンド
        private static BaseCommand userDictionaryCommand = null; //ユーザー辞書
        //---- フレーズ同期コマンド
        private static BaseCommand copyPhraseSoundCommand = null; //フレーズ音声コピー
        private static BaseCommand pastePhraseSoundCommand = null; //フレーズ音声貼り付け
        private static BaseCommand unbindPhraseSoundCommand = null; // フレーズ音声同期解除
        private static BaseCommand unbindAllPhraseSoundCommand = null; // フレーズ音声すべて同期解除
        private static BaseCommand waveformCutCommand = null; //切り取り
        private static BaseCommand waveformCopyCommand = null; //コピー
        private static BaseCommand waveformPasteCommand = null; //貼り付け
        private static BaseCommand waveformDeleteCommand = null; //削除
        private static BaseCommandGenericArg<string> moveNextPhraseCommand = null;    //次のフレーズ
        private static BaseCommandGenericArg<string> movePrevPhraseCommand = null;    //前のフレーズ
        private static BaseCommandGenericArg<string> movePhraseTopCommand = null;     //波形位置変更
        private static BaseCommandGenericArg<string> movePhraseCommand = null;     //波形位置変更
        private static BaseCommandGenericArg<string> phraseSelectionCommand = null;
        #endregion

        #region コンストラクタ

        /// <summary>
        /// The type initializer runs once, before the first use of any static member, so these
        /// three handlers are attached only after some code first touches PhraseCommands.
        /// </summary>
        static PhraseCommands()
        {
            // A phrase change in the data store triggers a list reload and, when linked audio
            // changed, a full waveform redraw.
            DaisyAuthoringSingleton.Instance.PhraseChangedEvent += new EventHandler(DaisyAuthoring_PhraseChangedEvent);
            // A selected-ID query is answered by writing the current phrase SyncID into slot 1 of
            // the shared string array.
            DaisyAuthoringSingleton.Instance.SelectedIdEvent += new EventHandler<Velvevio.Utility.Event.SimpleEventArgs<string[]>>(DaisyAuthoring_SelectedIdEvent);
            // Restoring a selection reads slot 1 back and applies it to the phrase list, the
            // browser and the waveform.
            DaisyAuthoringSingleton.Instance.RestoreSelectionIdEvent += new EventHandler<Velvevio.Utility.Event.SimpleEventArgs<string[]>>(Instance_RestoreSelectionIdEvent);
        }

        #endregion

        #region プロパティ

        public static BaseCommandGenericArg<string> LoadItemsCommand
        {
            // The command's argument type is string, so it binds to the OnLoadItems overload that
            // reselects by SyncID; null is passed as the can-execute delegate.
            get { return loadItemsCommand ?? (loadItemsCommand = new BaseCommandGenericArg<string>(OnLoadItems, null)); }
        }

        public static BaseCommandGenericArg<string> MarkChangeCommand
        {
            // The argument is the mode string; CanMarkChange enables "set" only for an unmarked
            // phrase and any other mode only for a marked one.
            get { return markChangeCommand ?? (markChangeCommand = new PlayStopBaseCommandGenericArg<string>(OnMarkChange, CanMarkChange)); }
        }

        public static BaseCommandGenericArg<string> MarkMoveCommand
        {
            // The argument "next" jumps to the following marked phrase; any other string jumps to
            // the preceding one.
            get { return markMoveCommand ?? (markMoveCommand = new PlayStopBaseCommandGenericArg<string>(OnMarkMove, CanMarkMove)); }
        }

        /// <summary>
        /// フレーズ新規コマンド
        /// </summary>
        public static BaseCommand CreateCommand
        {
            get 
            {
                if (createCommand == null)
                {
                    // Created on first read, with IsUndoRedoMode assigned right after
                    // construction; the same pattern repeats for the editing commands below.
                    createCommand = new PlayStopBaseCommand(OnPhraseCreate, CanPhraseCreate);
                    createCommand.IsUndoRedoMode = true;
                }
                return createCommand;
            }
        }

        /// <summary>
        /// フレーズ結合コマンド
        /// </summary>
        public static BaseCommand JoinCommand
        {
            get 
            { 
                if (joinCommand == null)
                {
                    // OnPhraseJoin sorts the selection by list number before handing the TextIDs
                    // to the browser.
                    joinCommand = new PlayStopBaseCommand(OnPhraseJoin, CanPhraseJoin);
                    joinCommand.IsUndoRedoMode = true;
                }
                return joinCommand;
            }
        }

        /// <summary>
        /// フレーズ削除コマンド
        /// </summary>
        public static BaseCommand RemoveCommand
        {
            get 
            {
                if (removeCommand == null)
                {
                    // OnPhraseRemove asks the user to confirm before deleting in the browser.
                    removeCommand = new PlayStopBaseCommand(OnPhraseRemove, CanPhraseRemove);
                    removeCommand.IsUndoRedoMode = true;
                }
                return removeCommand;
            }
        }

        /// <summary>
        /// フレーズ分割コマンド
        /// </summary>
        public static BaseCommand SeparateCommand
        {
            get 
            { 
                if (separateCommand == null)
                {
                    // OnPhraseSeparate opens the separation dialog and only changes content when
                    // it closes with true.
                    separateCommand = new PlayStopBaseCommand(OnPhraseSeparate, CanPhraseSeparate);
                    separateCommand.IsUndoRedoMode = true;
                }
                return separateCommand;
            }
        }

        /// <summary>
        /// フレーズ読み上げコマンド
        /// </summary>
        public static BaseCommand SpeechCommand
        {
            get
            {
                if (speechCommand == null)
                {
                    // The handler takes one of two paths depending on
                    // Settings.Default.RestrictedTtsFunction.
                    speechCommand = new PlayStopBaseCommand(OnPhraseSpeech, CanPhraseSpeech);
                    speechCommand.IsUndoRedoMode = true;
                }
                return speechCommand;
            }
        }

        /// <summary>
        /// フレーズ代入解除コマンド
        /// </summary>
        public static BaseCommand SpeechResetCommand
        {
            get
            {
                if (speechResetCommand == null)
                {
                    // Shares CanPhraseSpeech with SpeechCommand, so removing a reading is enabled
                    // under exactly the same conditions as setting one.
                    speechResetCommand = new PlayStopBaseCommand(OnPhraseSpeechReset, CanPhraseSpeech);
                    speechResetCommand.IsUndoRedoMode = true;
                }
                return speechResetCommand;
            }
        }

        /// <summary>
        /// フレーズ上移動コマンド
        /// </summary>
        public static BaseCommandGenericArg<object[]> MoveUpCommand
        {
            get 
            {
                if (moveUpCommand == null)
                {
                    // A plain BaseCommandGenericArg rather than a PlayStop variant; the argument
                    // is null for a one-step move of the selected phrase, or an array of a SyncID
                    // and an offset.
                    moveUpCommand = new BaseCommandGenericArg<object[]>(OnPhraseMoveUp, CanPhraseMoveUp);
                    moveUpCommand.IsUndoRedoMode = true;
                }
                return moveUpCommand;
            }
        }

        /// <summary>
        /// フレーズ下移動コマンド
        /// </summary>
        public static BaseCommandGenericArg<object[]> MoveDownCommand
        {
            get
            {
                if (moveDownCommand == null)
                {
                    // Same argument layout as MoveUpCommand, moving in the opposite direction.
                    moveDownCommand = new BaseCommandGenericArg<object[]>(OnPhraseMoveDown, CanPhraseMoveDown);
                    moveDownCommand.IsUndoRedoMode = true;
                }
                return moveDownCommand;
            }
        }

        /// <summary>
        /// フレーズ直接移動コマンド
        /// </summary>
        public static BaseCommandGenericArg<object[]> MoveDirectCommand
        {
            get
            {
                if (moveDirectCommand == null)
                {
                    // The argument is a three-slot array of SyncID, signed distance and the SyncID
                    // to select afterwards; OnPhraseMoveDirect explains how the sign is read.
                    moveDirectCommand = new BaseCommandGenericArg<object[]>(OnPhraseMoveDirect, CanPhraseMoveDirect);
                    moveDirectCommand.IsUndoRedoMode = true;
                }
                return moveDirectCommand;
            }
        }

        /// <summary>
        /// フレーズ単一DB更新コマンド
        /// </summary>
        public static BaseCommandGenericArg<PhraseViewModel.ViewModelItem> SaveElementCommand
        {
            get
            {
                if (saveElementCommand == null)
                {
                    // No can-execute method is given; the handler throws CommandExecuteException
                    // when the data store rejects the write.
                    saveElementCommand = new BaseCommandGenericArg<PhraseViewModel.ViewModelItem>(OnSaveElement);
                    saveElementCommand.IsUndoRedoMode = true;
                }
                return saveElementCommand;
            }
        }

        /// <summary>
        /// フレーズ複数DB更新コマンド
        /// </summary>
        public static BaseCommandGenericArg<System.Collections.IList> SaveElementsCommand
        {
            get
            {
                if (saveElementsCommand == null)
                {
                    // After writing all items, the handler rebuilds the phrase list while keeping
                    // the current selection.
                    saveElementsCommand = new BaseCommandGenericArg<System.Collections.IList>(OnSaveElements);
                    saveElementsCommand.IsUndoRedoMode = true;
                }
                return saveElementsCommand;
            }
        }

        /// <summary>
        /// 次のフレーズ
        /// </summary>
        public static BaseCommandGenericArg<string> MoveNextPhraseCommand
        {
            get
            {
                // Navigation commands never set IsUndoRedoMode; the string argument is only read
                // by CanMovePhrase, while OnMoveNextPhrase ignores it.
                if (moveNextPhraseCommand == null)
                    moveNextPhraseCommand = new BaseCommandGenericArg<string>(OnMoveNextPhrase, CanMovePhrase);
                return moveNextPhraseCommand;
            }
        }

        /// <summary>
        /// 前のフレーズ
        /// </summary>
        public static BaseCommandGenericArg<string> MovePrevPhraseCommand
        {
            get
            {
                // Shares CanMovePhrase with the next-phrase command; the argument decides which
                // end of the list is tested.
                if (movePrevPhraseCommand == null)
                    movePrevPhraseCommand = new BaseCommandGenericArg<string>(OnMovePrevPhrase, CanMovePhrase);
                return movePrevPhraseCommand;
            }
        }

        /// <summary>
        /// 波形 開始位置調整
        /// </summary>
        public static BaseCommandGenericArg<string> MovePhraseTopCommand
        {
            get
            {
                if (movePhraseTopCommand == null)
                {
                    // Converts a millisecond step into a move of the waveform sync line; see
                    // OnMovePhraseTop for the arithmetic.
                    movePhraseTopCommand = new PlayStopBaseCommandGenericArg<string>(OnMovePhraseTop, CanMovePhraseTop);
                    movePhraseTopCommand.IsUndoRedoMode = true;
                }
                return movePhraseTopCommand;
            }
        }

        /// <summary>
        /// 波形 終了位置調整
        /// </summary>
        public static BaseCommandGenericArg<string> MovePhraseCommand
        {
            get
            {
                if (movePhraseCommand == null)
                {
                    // Reuses CanMovePhraseTop, so both position adjustment commands are enabled
                    // under the same conditions.
                    movePhraseCommand = new PlayStopBaseCommandGenericArg<string>(OnMovePhrase, CanMovePhraseTop);
                    movePhraseCommand.IsUndoRedoMode = true;
                }
                return movePhraseCommand;
            }
        }

        /// <summary>
        /// フレーズ複数選択コマンド
        /// </summary>
        public static BaseCommandGenericArg<string> PhraseSelectionCommand
        {
            // Extends or shrinks a multi-phrase selection by one item; the string argument must
            // parse as a bool, true meaning downward.
            get { return phraseSelectionCommand ?? (phraseSelectionCommand = new BaseCommandGenericArg<string>(OnPhraseSelection, CanPhraseSelection)); }
        }

        /// <summary>
        /// テキスト更新コマンド
        /// </summary>
        public static BaseCommandGenericArg<SentenceChangedEventArgs> TextEditChangedCommand
        {
            // No can-execute delegate; the command is raised with the editor's change arguments
            // rather than from a user control.
            get{return textEdtiChangedCommand ?? (textEdtiChangedCommand = new BaseCommandGenericArg<SentenceChangedEventArgs>(OnTextEditChanged));}
        }

        /// <summary>
        /// 属性設定コマンド（システムからの戻り）
        /// </summary>
        public static BaseCommand SetCommand
        {
            get
            {
                if (setCommand == null)
                {
                    // OnPhraseSet runs the same checks and browser steps as separation, but passes
                    // null phrase strings and shows no dialog.
                    setCommand = new PlayStopBaseCommand(OnPhraseSet, CanPhraseSet);
                    setCommand.IsUndoRedoMode = true;
                }
                return setCommand;
            }
        }

        /// <summary>
        /// 集合設定コマンド
        /// </summary>
        public static BaseCommand GroupSetCommand
        {
            get
            {
                if (groupSetCommand == null)
                {
                    // Enabled only when Settings.Default.IsEditDaisy2 is on and a single Text-type
                    // phrase is selected.
                    groupSetCommand = new PlayStopBaseCommand(OnPhraseGroupSet, CanPhraseGroupSet);
                    groupSetCommand.IsUndoRedoMode = true;
                }
                return groupSetCommand;
            }
        }

        /// <summary>
        /// 集合解除コマンド
        /// </summary>
        public static BaseCommand GroupResetCommand
        {
            get
            {
                if (groupResetCommand == null)
                {
                    // The reverse of GroupSetCommand, enabled only for a single Group-type phrase.
                    groupResetCommand = new PlayStopBaseCommand(OnPhraseGroupReset, CanPhraseGroupReset);
                    groupResetCommand.IsUndoRedoMode = true;
                }
                return groupResetCommand;
            }
        }

        /// <summary>
        /// 連続音声同期移動コマンド
        /// </summary>
        public static BaseCommandGenericArg<object[]> SerialAudioSyncPointMoveCommand
        {
            get
            {
                if (serialAudioSyncPointMoveCommand == null)
                {
                    // The argument holds the earlier phrase, the later phrase and a boxed long
                    // offset; CanSerialAudioSyncPointMove only checks that it has three entries.
                    serialAudioSyncPointMoveCommand = new BaseCommandGenericArg<object[]>(OnSerialAudioSyncPointMove, CanSerialAudioSyncPointMove);
                    serialAudioSyncPointMoveCommand.IsUndoRedoMode = true;
                }
                return serialAudioSyncPointMoveCommand;
            }
        }

        /// <summary>
        /// ユーザー辞書コマンド
        /// </summary>
        public static BaseCommand UserDictionaryCommand
        {
            // No undo flag is set, and the handler blocks until the external dictionary editor
            // exits.
            get { return userDictionaryCommand ?? (userDictionaryCommand = new PlayStopBaseCommand(OnUserDictionary, CanUserDictionary)); }
        }

        /// <summary>
        /// フレーズ音声同期コピーコマンド
        /// </summary>
        public static BaseCommand CopyPhraseSoundCommand
        {
            get
            {
                if (copyPhraseSoundCommand == null)
                {
                    copyPhraseSoundCommand = new PlayStopBaseCommand(OnCopyPhraseSound, CanCopyPhraseSound);
                    // Explicitly false, unlike the paste and unbind commands beside it, all of
                    // which set true.
                    copyPhraseSoundCommand.IsUndoRedoMode = false;
                }
                return copyPhraseSoundCommand;
            }
        }

        /// <summary>
        /// フレーズ音声貼り付けコマンド
        /// </summary>
        public static BaseCommand PastePhraseSoundCommand
        {
            get
            {
                if (pastePhraseSoundCommand == null)
                {
                    // Enabled with just a selected phrase in edit mode; unlike copy, the phrase
                    // need not have a voice file.
                    pastePhraseSoundCommand = new PlayStopBaseCommand(OnPastePhraseSound, CanPastePhraseSound);
                    pastePhraseSoundCommand.IsUndoRedoMode = true;
                }
                return pastePhraseSoundCommand;
            }
        }

        /// <summary>
        /// フレーズ音声同期解除コマンド
        /// </summary>
        public static BaseCommand UnbindPhraseSoundCommand
        {
            get
            {
                if (unbindPhraseSoundCommand == null)
                {
                    // Unbinds only the selected phrase, through
                    // WaveformDisplayViewModel.PhraseDelete.
                    unbindPhraseSoundCommand = new PlayStopBaseCommand(OnUnbindPhraseSound, CanUnbindPhraseSound);
                    unbindPhraseSoundCommand.IsUndoRedoMode = true;
                }
                return unbindPhraseSoundCommand;
            }
        }

        /// <summary>
        /// フレーズ全て音声同期解除コマンド
        /// </summary>
        public static BaseCommand UnbindAllPhraseSoundCommand
        {
            get
            {
                if (unbindAllPhraseSoundCommand == null)
                {
                    // Unbinds every phrase of the selected section through SectionDelete.
                    unbindAllPhraseSoundCommand = new PlayStopBaseCommand(OnUnbindAllPhraseSound, CanUnbindAllPhraseSound);
                    unbindAllPhraseSoundCommand.IsUndoRedoMode = true;
                }
                return unbindAllPhraseSoundCommand;
            }
        }

        /// <summary>
        /// 切り取りコマンド
        /// </summary>
        public static BaseCommand WaveformCutCommand
        {
            get
            {
                // The four waveform edit commands are plain BaseCommand objects without the undo
                // flag; all share CanWaveformEdit and differ only in whether a range must be
                // shown.
                return waveformCutCommand ?? (waveformCutCommand = new BaseCommand(OnWaveformCut, CanWaveformCut));
            }
        }
        /// <summary>
        /// コピーコマンド
        /// </summary>
        public static BaseCommand WaveformCopyCommand
        {
            get
            {
                return waveformCopyCommand ?? (waveformCopyCommand = new BaseCommand(OnWaveformCopy, CanWaveformCopy));
            }
        }
        /// <summary>
        /// 貼り付けコマンド
        /// </summary>
        public static BaseCommand WaveformPasteCommand
        {
            get
            {
                return waveformPasteCommand ?? (waveformPasteCommand = new BaseCommand(OnWaveformPaste, CanWaveformPaste));
            }
        }
        /// <summary>
        /// 削除コマンド
        /// </summary>
        public static BaseCommand WaveformDeleteCommand
        {
            get
            {
                return waveformDeleteCommand ?? (waveformDeleteCommand = new BaseCommand(OnWaveformDelete, CanWaveformDelete));
            }
        }
        #endregion

        #region グローバルコマンド定義

        /// <summary>
        /// 直接移動コマンド
        /// </summary>
        /// <param name="parameter"></param>
        public static bool CanPhraseMoveDirect(object parameter)
        {
            // Unlike CanPhraseMove, this check skips the easy-mode, number-zero and
            // play-order-dialog tests, and it is public while every other Can method in the class
            // is private.
            ProjectViewModel vmD = WindowStateManager.ProjectViewModel;
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            if (vmD == null || vm == null)
            {
                return false;
            }
            // A backup view of the project disables moving.
            if (vmD.IsBackup)
            {
                return false;
            }

            // 複数選択状態
            if (1 != vm.ListViewControl.SelectedItems.Count) return false;

            // A null selection is rejected before the cast below dereferences it.
            if(vm.SelectedItem == null) return false;
            // Page-type phrases cannot be moved directly.
            if ((vm.SelectedItem.Model as TextElement).TextType == ElementType.Page) return false;


            // ひとつの場合は移動有効なし
            if (vm.Items.Count < 2) return false;

            //ＰＤＦ履歴表示モードなら無効
            if (CanCommand.IsPDFViewerMode())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ライブラリ変更イベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void DaisyAuthoring_PhraseChangedEvent(object sender, EventArgs e)
        {
            // Snapshots the audio-linked phrases before reloading, so the waveform is redrawn in
            // full only when linked audio changed; otherwise only sync lines and phrase texts are
            // redrawn.
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            WaveformDisplayViewModel wfvm = WindowStateManager.WaveformDisplayViewModel;

            //------------------------
            //ライブラリ更新前フレーズリスト
            //------------------------
            List<TextElement> oldPhrases = vm.GetAudioPhraseList();
            // oldAudios holds the audio entries derived from the phrase list as it was before the
            // reload; the comparison below depends on both lists being built the same way.
            List<TextElement> oldAudios = wfvm.CreateLinkAudioList(oldPhrases);

            // The reload keeps the current SyncID selected; SetVal_mousDown is raised only for the
            // duration of that call.
            WindowStateManager.WaveformDisplayViewModel.SetVal_mousDown(true);
            OnLoadItems(vm.SelectedPhraseID);
            WindowStateManager.WaveformDisplayViewModel.SetVal_mousDown(false);

            //------------------------
            //ライブラリ更新後フレーズリスト
            //------------------------
            List<TextElement> newPhrases = vm.GetAudioPhraseList();
            List<TextElement> newAudios = wfvm.CreateLinkAudioList(newPhrases);

            //　リンク音声の数が違う場合は、波形描画
            if (oldAudios.Count != newAudios.Count)
            {
                // A different count of linked entries, for example 3 before and 2 after, triggers
                // a full redraw and reapplies the range for the selected phrase; the return skips
                // the lighter redraw at the end.
                PlaySoundCommands.ViewTheWaveformCommand.Execute();
                if (vm.SelectedPhraseID != null)
                {
                    WindowStateManager.MainWindow.waveform.SelectRangeSetData(vm.SelectedPhraseID);
                }
                return;
            }


            //　リンク音声の数が同じでも位置の変更があった場合、波形描画
            for (int idx = 0; idx < oldAudios.Count; idx++)
            {
                // Entries are compared by position, so both lists must come out in the same order;
                // a change of file, length or offset in any pair, such as an offset going from
                // 1200 to 1500, forces a full redraw.
                TextElement midTe = oldAudios[idx];
                TextElement CheckSoundInfo = newAudios[idx];
                if (!midTe.Voice.Equals(CheckSoundInfo.Voice) ||
                                    midTe.VoiceLength != CheckSoundInfo.VoiceLength ||
                                    midTe.VoiceOffset != CheckSoundInfo.VoiceOffset)
                {
                    PlaySoundCommands.ViewTheWaveformCommand.Execute();
                    return;
                }
            }

            //---- 同期点再描画
            wfvm.DrawTextSyncLines(newPhrases);
            // Reached only when every pair matched, so redrawing sync lines and phrase texts is
            // enough.
            wfvm.DrawPhraseTexts(newPhrases);
        }

        /// <summary>
        /// データライブラリ選択ID変更イベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void DaisyAuthoring_SelectedIdEvent(object sender, Velvevio.Utility.Event.SimpleEventArgs<string[]> e)
        {
            // Answers a selected-ID query by writing into slot 1 of the caller's array, which
            // therefore needs at least two entries.
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;

            if (string.IsNullOrEmpty(vm.SelectedPhraseID))
            {
                // With no selection the first phrase's SyncID is reported; with an empty list slot
                // 1 keeps whatever the caller put there.
                if (0 < vm.Items.Count)
                {
                    e.Value[1] = vm.Items[0].Model.SyncID;
                }
            }
            else
            {
                e.Value[1] = vm.SelectedPhraseID;
            }
        }


        /// <summary>
        /// 選択状態復元変更通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Instance_RestoreSelectionIdEvent(object sender, Velvevio.Utility.Event.SimpleEventArgs<string[]> e)
        {
            PhraseViewModel pvm = WindowStateManager.PhraseViewModel;
            // Selects by the SyncID stored in slot 1, then mirrors that selection into the browser
            // and the waveform.
            pvm.SelectByPhraseID(e.Value[1]);

            SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;
            if (pvm.SelectedItem != null)
            {
                // The browser is moved only when the lookup found a phrase; the waveform calls
                // below run in any case.
                sevm.BrowserControl.SetSelection(pvm.SelectedItem.TextID, -1);
            }
            WaveformDisplayViewModel wvm = WindowStateManager.WaveformDisplayViewModel;
            wvm.SetCursorPointPhraseTop();
            wvm.ShowingPhraseIdTextSyncCursor(e.Value[1]);
        }


        #region フレーズアイテムロード
        /// <summary>
        /// フレーズアイテムロードを行います
        /// </summary>
        private static void OnLoadItems(string selectedID)
        {
            // Rebuilds the list for the selected section and reselects the phrase whose SyncID
            // equals selectedID, falling back to the first item; the outer finally restores the
            // original cursor even on early returns.
            Cursor cursor = WindowStateManager.MainWindow.Cursor;
            try
            {
                WindowStateManager.MainWindow.Cursor = Cursors.Wait;

                PhraseViewModel vm = WindowStateManager.PhraseViewModel;
                if (vm == null)
                {
                    return;
                }

                // Raised for the whole rebuild together with IsPlayEnabled lowered; the inner
                // finally clears both, also after the early return below.
                TextEditCommands.IsSuspendSelectPhrase = true;
                try
                {
                    //  ツリー切替のロードループ中断用フラグ
                    vm.IsPlayEnabled = false;

                    // Clearing happens before the section check, so with no selected section the
                    // list is simply left empty.
                    vm.Items.Clear();

                    SectionViewModel sectionVM = WindowStateManager.SectionViewModel;
                    if (sectionVM == null || sectionVM.SelectedItem == null || 0 == sectionVM.Items.Count)
                    {
                        return;
                    }

                    // Phrases are fetched by the NaviID of the selected section.
                    List<BaseElement> phraseElements = DaisyAuthoringSingleton.Instance.GetPhraseElements(sectionVM.SelectedItem.Model.NaviID);
                    PhraseViewModel.ViewModelItem selectedItem = null;
                    for (int i = 0; i < phraseElements.Count; i++)
                    {
                        // Items are numbered from 1 (i + 1), so the checks elsewhere that reject
                        // No == 0 never match an item built in this loop.
                        PhraseViewModel.ViewModelItem item = new PhraseViewModel.ViewModelItem(i + 1, phraseElements[i]);
                        vm.Items.Add(item);
                        // A null selectedID never matches, so the fallback to the first item
                        // applies.
                        if ((selectedID != null) && (selectedID.Equals(item.Model.SyncID)))
                        {
                            selectedItem = item;
                        }
                    }

                    // IsSelectItem is lowered around AddNewItem only when a match was found, and
                    // the finally sets it back to true even if AddNewItem throws.
                    try
                    {
                        if (selectedItem != null)
                            vm.IsSelectItem = false;
                        vm.AddNewItem();
                    }
                    finally
                    {
                        vm.IsSelectItem = true;
                    }

                    // The explicit selection happens after AddNewItem, so the matched item, or
                    // else the first item, is what ends up selected.
                    if (selectedItem != null)
                    {
                        vm.SelectedItem = selectedItem;
                    }
                    else if (vm.Items.Count > 0)
                    {
                        vm.SelectedItem = vm.Items[0];
                    }

                    // 章の時間を更新する。(メインコントロールに反映しないので直接更新する）
                    long sum = WindowStateManager.PhraseViewModel.GetSumPhraseListVoiceLength();
                    // Stores the total as decimal text on the selected section item, e.g. phrases
                    // of 1200 and 800 give "2000".
                    WindowStateManager.SectionViewModel.SelectedItem.VoiceLength = sum.ToString();
                }
                finally
                {
                    TextEditCommands.IsSuspendSelectPhrase = false;
                    vm.IsPlayEnabled = true;
                }
            }
            finally
            {
                WindowStateManager.MainWindow.Cursor = cursor;
            }
        }

        /// <summary>
        /// Same rebuild as the string overload but matches by zero-based position; it serves the
        /// one-step moves and, unlike the string overload, neither lowers IsSelectItem nor updates
        /// the section's total time.
        /// </summary>
        private static void OnLoadItems(int selectedIndex)
        {
            Cursor cursor = WindowStateManager.MainWindow.Cursor;
            try
            {
                WindowStateManager.MainWindow.Cursor = Cursors.Wait;

                PhraseViewModel vm = WindowStateManager.PhraseViewModel;
                if (vm == null)
                {
                    return;
                }

                TextEditCommands.IsSuspendSelectPhrase = true;
                try
                {
                    //  ツリー切替のロードループ中断用フラグ
                    vm.IsPlayEnabled = false;

                    vm.Items.Clear();

                    SectionViewModel sectionVM = WindowStateManager.SectionViewModel;
                    if (sectionVM == null || sectionVM.SelectedItem == null || 0 == sectionVM.Items.Count)
                    {
                        return;
                    }

                    List<BaseElement> phraseElements = DaisyAuthoringSingleton.Instance.GetPhraseElements(sectionVM.SelectedItem.Model.NaviID);
                    PhraseViewModel.ViewModelItem selectedItem = null;
                    for (int i = 0; i < phraseElements.Count; i++)
                    {
                        PhraseViewModel.ViewModelItem item = new PhraseViewModel.ViewModelItem(i + 1, phraseElements[i]);
                        vm.Items.Add(item);
                        // selectedIndex counts from 0 while item numbers count from 1, so index 2
                        // selects the item numbered 3; an index outside the range falls back to
                        // the first item.
                        if (i == selectedIndex)
                        {
                            selectedItem = item;
                        }
                    }

                    vm.AddNewItem();
                    if (selectedItem != null)
                    {
                        vm.SelectedItem = selectedItem;
                    }
                    else if (vm.Items.Count > 0)
                    {
                        vm.SelectedItem = vm.Items[0];
                    }
                }
                finally
                {
                    TextEditCommands.IsSuspendSelectPhrase = false;
                    vm.IsPlayEnabled = true;
                }
            }
            finally
            {
                WindowStateManager.MainWindow.Cursor = cursor;
            }
        }
        #endregion

        #region フレーズマーク設定変更
        /// <summary>
        /// 情報理解フレーズマーク設定変更コマンド使用可判別
        /// </summary>
        /// <param name="mode"></param>
        /// <returns>trueなら使用可能</returns>
        private static bool CanMarkChange(string mode)
        {
            // Requires edit mode and exactly one selected phrase before the mode is compared with
            // the current flag.
            if (!CanCommand.IsEditMode())
            {
                return false;
            }
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            if (vm == null)
            {
                return false;
            }
            if (vm.SelectedItem == null)
            {
                return false;
            }
            if (1 < vm.ListViewControl.SelectedItems.Count)
            {
                return false;
            }

            // == binds tighter than ?:, so this returns true when Mark differs from (mode ==
            // "set"): "set" is enabled for an unmarked phrase (false against true) and any other
            // mode for a marked one (true against false).
            return vm.SelectedItem.Mark == mode.Equals("set") ? false : true;
        }

        /// <summary>
        /// 情報理解フレーズマーク設定変更コマンド
        /// </summary>
        /// <param name="mode"></param>
        private static void OnMarkChange(string mode)
        {
            PhraseViewModel.ViewModelItem target = WindowStateManager.PhraseViewModel.SelectedItem;
            // Simply inverts the flag whatever the mode is; CanMarkChange keeps mode and current
            // flag consistent.
            target.Mark = !target.Mark;
        }
        #endregion

        #region フレーズマーク移動
        /// <summary>
        /// 情報理解フレーズ移動コマンド使用可判別
        /// </summary>
        /// <param name="mode"></param>
        /// <returns>trueなら使用可能</returns>
        private static bool CanMarkMove(string mode)
        {
            if (!CanCommand.IsEditMode())
            {
                return false;
            }
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            if (vm == null)
            {
                return false;
            }
            if (vm.SelectedItem == null)
            {
                return false;
            }
            if (1 < vm.ListViewControl.SelectedItems.Count)
            {
                return false;
            }

            try
            {

                // Any exception from the mark lookup disables the command instead of leaving the
                // can-execute check.
                return DaisyAuthoringSingleton.Instance.ExistsMark();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 情報理解フレーズ移動コマンド
        /// </summary>
        /// <param name="mode"></param>
        private static void OnMarkMove(string mode)
        {
            // Shows the wait cursor while searching for a marked phrase and restores the original
            // cursor in finally.
            Cursor cursor = WindowStateManager.MainWindow.Cursor;
            try
            {
                WindowStateManager.MainWindow.Cursor = Cursors.Wait;

                PhraseViewModel vm = WindowStateManager.PhraseViewModel;
                BaseElement target = null;
                // Only the exact string "next" searches forward; every other mode searches
                // backward from the selected phrase's SyncID.
                if (mode.Equals("next"))
                {
                    target = DaisyAuthoringSingleton.Instance.GetNextMarkElement(vm.SelectedItem.Model.SyncID);
                }
                else
                {
                    target = DaisyAuthoringSingleton.Instance.GetPrevMarkElement(vm.SelectedItem.Model.SyncID);
                }

                // A null result means there is no mark in that direction and leaves the selection
                // unchanged.
                if (target != null)
                {
                    SectionViewModel svm = WindowStateManager.SectionViewModel;
                    // When the mark lies in another section, that section is selected first, and
                    // only afterwards is the phrase looked up by SyncID in the phrase list.
                    if (!svm.SelectedItem.Model.NaviID.Equals(target.NaviID))
                    {
                        svm.SelectedItem = svm.FindItemByNaviID(target.NaviID);
                    }
                    vm.SelectedItem = vm.FindItemBySyncID(target.SyncID);
                }
            }
            finally
            {
                WindowStateManager.MainWindow.Cursor = cursor;
            }
        }
        #endregion

        #region フレーズ新規

        /// <summary>
        /// フレーズ新規コマンド使用可判別
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>trueなら使用可能</returns>
        private static bool CanPhraseCreate(object parameter)
        {
            if (!CanCommand.IsEditMode())
            {
                return false;
            }
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            if (vm == null)
            {
                return false;
            }
            // Exactly one item must be selected; the item numbered 0 is accepted at once, before
            // the page-type test.
            if (1 != vm.ListViewControl.SelectedItems.Count) return false;
            if (vm.ListViewControl.SelectedItems[0] is PhraseViewModel.ViewModelItem item && 0 == item.No) return true;

            // Any other single selection is rejected when the selected phrase is a page element.
            if ((vm.SelectedItem.Model as TextElement).TextType == ElementType.Page) return false;


            return true;
        }

        /// <summary>
        /// フレーズ新規コマンド
        /// （無音フレーズ） をデフォルトで指定したテキストで作成します。
        /// </summary>
        private static void OnPhraseCreate()
        {
            // The IME state is saved here and put back in finally, whatever the browser calls
            // below do to it.
            InputMethodState bak = InputMethod.Current.ImeState;
            // New phrases start with the default text from settings.
            String txt = Settings.Default.DefaultPhraseText;
            try
            {
                PhraseViewModel vm = WindowStateManager.PhraseViewModel;
                // Without a selected phrase, text is appended through AddPhrase only when the list
                // has items; an empty list does nothing.
                if (vm.SelectedItem == null)
                {
                    if (0 < vm.Items.Count)
                    {
                        if (!WindowStateManager.SentenceEditViewModel.BrowserControl.AddPhrase(txt))
                        {
                            MessageManager.Error(Resources.MessageErrorCreatePhraseTextEdit);
                        }
                    }
                    return;
                }
                SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;

                
                // The caption test reads the browser's current ID rather than the selected
                // phrase's TextID.
                if(sevm.BrowserControl.IsImageCaptionPhrase(sevm.BrowserControl.CurrentID))
                {
                    MessageManager.Warning(Resources.MessageErrorCreatePhrase);
                    return;
                }

                // Otherwise the new phrase is inserted next to the selected phrase's TextID; the
                // data store is not written in this method.
                if (!WindowStateManager.SentenceEditViewModel.BrowserControl.InsertPhrase(vm.SelectedItem.TextID, txt))
                {
                    MessageManager.Error(Resources.MessageErrorCreatePhraseTextEdit);
                }

            }
            finally
            {
                InputMethod.Current.ImeState = bak;
            }
        }

        #endregion

        #region フレーズ結合

        /// <summary>
        /// フレーズ結合コマンド使用可判別
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>trueなら使用可能</returns>
        private static bool CanPhraseJoin(object parameter)
        {
            // Needs edit mode and a selection of 2 to 1000 phrases.
            if (!CanCommand.IsEditMode())
            {
                return false;
            }
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            if (vm == null || vm.SelectedItem == null)
            {
                return false;
            }
            // 複数選択されていなければ結合不可
            if (vm.ListViewControl.SelectedItems.Count < 2)
            {
                return false;
            }
            // 上限数超え
            if(1000 < vm.ListViewControl.SelectedItems.Count)
            {
                return false;
            }
            foreach (var item in vm.ListViewControl.SelectedItems)
            {
                // Any selected item numbered 0 disables the join.
                if (((PhraseViewModel.ViewModelItem)item).No == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// フレーズ結合コマンド
        /// </summary>
        private static void OnPhraseJoin()
        {
            InputMethodState bak = InputMethod.Current.ImeState;
            try
            {
                PhraseViewModel vm = WindowStateManager.PhraseViewModel;
                //      選択順にしていないのでここで番号順に並び替える
                PhraseViewModel.ViewModelItem[] items = new PhraseViewModel.ViewModelItem[vm.ListViewControl.SelectedItems.Count];
                // Copying to an array lets the selection be sorted without touching the list
                // control's own selection.
                vm.ListViewControl.SelectedItems.CopyTo(items, 0);
                // Sorts by list number, e.g. a selection made as 7, 3, 5 becomes 3, 5, 7, so the
                // browser receives the IDs in list order.
                Array.Sort(items, ((x, y) => { return x.No.CompareTo(y.No); }));
                SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;
                if (sevm == null || sevm.BrowserControl == null)
                {
                    MessageManager.Warning(Resources.MessageWarningJoinPhrase);
                    return;
                }
                // Each guard below shows a warning and returns before anything is changed.
                string[] ids = Array.ConvertAll(items, (value) => { return value.TextID; });
                if (sevm.BrowserControl.IsImageCaptionPhrase(ids))
                {
                    MessageManager.Warning(Resources.MessageWarningJoinPhrase);
                    return;
                }
                if(sevm.BrowserControl.IsItemizationInSelection(ids))
                {
                    MessageManager.Warning(Resources.MessageWarningJoinPhrase);
                    return;
                }
                if (sevm.BrowserControl.IsCrossElementInSelection("td", ids))
                {
                    MessageManager.Warning(Resources.MessageWarningJoinPhrase);
                    return;
                }
                if (sevm.BrowserControl.IsCrossElementInSelection("figure", ids))
                {
                    MessageManager.Warning(Resources.MessageWarningJoinPhrase);
                    return;
                }
                foreach(string id in ids)
                {
                    // A skippable phrase anywhere in the selection blocks the join.
                    if(WindowStateManager.PhraseViewModel.FindItemByTextID(id).Type == PhraseTypes.Skippable)
                    {
                        MessageManager.Warning(Resources.MessageWarningJoinPhrase);
                        return;
                    }
                }

                // Phrases with and without a voice file cannot be joined together.
                if (IsMixPhrase(ids))
                {
                    MessageManager.Warning(Resources.MessageWarningCreateSentence_mix);
                    return;
                }
                // The IDs are already in list order, so no re-sort is requested; their linked
                // audio must form one contiguous run in one file.
                if (!IsSeqAudio(ids, false))
                {
                    MessageManager.Warning(Resources.MessageWarningLinkAudioFile);
                    return;
                }

                // The lock covers the browser join and the heading update; the finally releases it
                // also on the early returns inside the try.
                DaisyAuthoringSingleton.Instance.IsCommitLock = true;
                try
                {
                    // The browser performs the join; this method writes nothing to the data store
                    // itself.
                    if (!sevm.BrowserControl.JoinPhrase(ids))
                    {
                        MessageManager.Warning(Resources.MessageErrorJoinPhraseTextEdit);
                        return;
                    }

                    //　結合フレーズに見出しが存在する場合、見出しを再取得し更新する。
                    if (!WindowStateManager.ProjectViewModel.SelectedItem.Model.IsSyncHeading) return;
                    // Runs only when the project syncs headings; for each Section-type item the
                    // base texts of all joined items are concatenated in list order, e.g.
                    // "Chapter" and " One" give "Chapter One", and set as that section's header.
                    foreach (PhraseViewModel.ViewModelItem item in items)
                    {
                        //　章にのみ見出しが存在する為、章のみ確認
                        if (item.Type == PhraseTypes.Section)
                        {
                            string concatHeading = string.Empty;
                            foreach (PhraseViewModel.ViewModelItem viewModelItem in items)
                            {
                                if (!string.IsNullOrEmpty(viewModelItem.TextID))
                                {
                                    concatHeading += WindowStateManager.SentenceEditViewModel.BrowserControl.GetBaseText(viewModelItem.TextID);
                                }
                            }
                            //　DBに更新処理後の見出しを設定する。
                            string htmlFileName = item.HtmlFileName;
                            // The section is found through the text element's NaviID, read from
                            // the data store by HTML file name and TextID.
                            BaseElement textElement = DaisyAuthoringSingleton.Instance.GetTextElement(htmlFileName, item.TextID);
                            WindowStateManager.SectionViewModel.FindItemByNaviID(textElement.NaviID).Header = concatHeading;
                        }
                    }
                }
                finally
                {
                    DaisyAuthoringSingleton.Instance.IsCommitLock = false;
                }
                
            }
            finally
            {
                InputMethod.Current.ImeState = bak;
            }
        }

        #endregion

        #region フレーズ削除
        /// <summary>
        /// フレーズ削除コマンド使用可判別
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>trueなら使用可能</returns>
        private static bool CanPhraseRemove(object parameter)
        {
            if (!CanCommand.IsEditMode())
            {
                return false;
            }
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            if (vm == null)
            {
                return false;
            }

            if (1 > vm.ListViewControl.SelectedItems.Count)
            {
                return false;
            }
            // 上限数超え
            if (1000 < vm.ListViewControl.SelectedItems.Count)
            {
                return false;
            }
            // One to 1000 items may be selected, and each must have a non-zero number and must not
            // be a Section phrase.
            foreach (PhraseViewModel.ViewModelItem item in vm.ListViewControl.SelectedItems)
            {
                if (item.No == 0)
                {
                    return false;
                }
                if (item.Type == PhraseTypes.Section)
                {
                   return false;
                }
            }
            return true;
        }

        /// <summary>
        /// フレーズ削除コマンド（ノード全体が削除可能な状態であること）
        /// </summary>
        private static void OnPhraseRemove()
        {
            // The lock is raised before the try, so the finally always releases it, including when
            // the user cancels.
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;
            InputMethodState bak = InputMethod.Current.ImeState;
            try
            {
                PhraseViewModel vm = WindowStateManager.PhraseViewModel;
                if (vm == null)
                {
                    return;
                }

                TextElement element = (TextElement)vm.SelectedItem.Model;
                // 削除
                List<string> ids = new List<string>();
                // TextIDs are collected in the control's selection order.
                foreach(PhraseViewModel.ViewModelItem item in vm.ListViewControl.SelectedItems)
                {
                    ids.Add(item.TextID);
                }
                // データベースと音声は、イベント経由で削除
                SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;
                // 画像キャプションのPrase削除は、対応予定がないため対応しない。
                if (sevm.BrowserControl.IsImageCaptionPhrase(ids.ToArray()))
                {
                    // Image caption phrases are refused with a warning before the user is asked
                    // anything.
                    MessageManager.Warning(Resources.MessageWarningDeletePhrase);
                    return;
                }
                // ユーザー確認付き
                if (MessageManager.QuestionOKCancel(Resources.MessageQuestionRemovePhrase) == MessageBoxResult.Cancel)
                {
                    // Cancel in the confirmation leaves content unchanged.
                    return;
                }

                // Only the browser deletes in this method; a false result is reported as an error
                // while lock and IME state are still restored.
                if (!sevm.BrowserControl.DeletePhrase(ids.ToArray()))
                {
                    MessageManager.Error(Resources.MessageErrorDeletePhraseTextEdit);
                }

            }
            finally
            {
                InputMethod.Current.ImeState = bak;

                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
            }

        }
        #endregion

        #region フレーズ上移動

        private static bool CanPhraseMove()
        {
            // Shared checks for one-step moves: backup, easy mode, PDF viewer mode and an open
            // play-order dialog disable it, and exactly one non-zero, non-page phrase must be
            // selected in a list of at least two.
            ProjectViewModel vmD = WindowStateManager.ProjectViewModel;
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            if (vmD == null || vm == null)
            {
                return false;
            }

            if (Settings.Default.IsEasyMode)
            {
                return false;
            }
            if(vmD.IsBackup)
            {
                return false;
            }

            // 複数選択状態
            if(1 != vm.ListViewControl.SelectedItems.Count) return false;
            foreach (PhraseViewModel.ViewModelItem item in vm.ListViewControl.SelectedItems)
            {
                if (item.No == 0) return false;
            }

            if ((vm.SelectedItem.Model as TextElement).TextType == ElementType.Page) return false;


            // ひとつの場合は移動有効なし
            if (vm.Items.Count < 2) return false;

            //ＰＤＦ履歴表示モードなら無効
            if (CanCommand.IsPDFViewerMode())  return false;

            // An open play-order dialog also blocks moving.
            if (CanCommand.IsOpenPlayOderDialog()) return false;
            return true;
        }


        /// <summary>
        /// フレーズ上移動コマンド使用可判別
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>trueなら使用可能</returns>
        private static bool CanPhraseMoveUp(object[] parameter)
        {
            if (!CanPhraseMove()) return false;

            PhraseViewModel vm = WindowStateManager.PhraseViewModel;

            // 最上部である
            if (1 > vm.ListViewControl.SelectedIndex) return false;


            // The item above must not be a page element, e.g. with the selection at index 4, index
            // 3 is checked; index 0 was already rejected.
            TextElement te = vm.Items[vm.ListViewControl.SelectedIndex - 1].Model as TextElement;

            if (te.TextType == ElementType.Page) return false;

            return true;
        }

        /// <summary>
        /// フレーズ上移動コマンド
        /// </summary>
        private static void OnPhraseMoveUp(object[] parameter)
        {

            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            string syncID = string.Empty;
            // srcNo is read before the move; afterwards the list is rebuilt with OnLoadItems(srcNo
            // - off), so a phrase at index 4 moved up by 1 stays selected at index 3.
            int srcNo = vm.ListViewControl.SelectedIndex;
            int off = 0;
            // A null argument moves the selected phrase one step; otherwise slot 0 is a SyncID and
            // slot 1 a boxed int offset.
            if (parameter == null)
            {
                syncID = vm.Items[vm.ListViewControl.SelectedIndex].Model.SyncID;
                off = 1;
            }
            else
            {
                syncID = (string)parameter[0];
                off = (int)parameter[1];
            }
            Trace.WriteLine(String.Format("off={0} SyncID={1}", off, syncID));

            // The bare catch also catches the DBAccess exception thrown inside the try, so callers
            // see ExecuteErrorType.Exception both for a false return and for a thrown error.
            try
            {
                if (!DaisyAuthoringSingleton.Instance.MoveTextElement(syncID, true, off))
                {
                    throw new CommandExecuteException(ExecuteErrorType.DBAccess, "MoveUpPhrase");
                }
            }
            catch
            {
                throw new CommandExecuteException(ExecuteErrorType.Exception, "MoveUpPhrase(DBException)");
            }

            // ウィンドウの更新
            OnLoadItems(srcNo - off);

            // 波形データ更新

            PlaySoundCommands.ViewTheMoveWaveformCommand.Execute();

            // 再生
            if (PlaySoundSingleton.Instance.IsAutoPlay)
            {
                // After the list and waveform are refreshed, the selected phrase is played only
                // when auto play is on.
                PlaySoundCommands.PhrasePlayByPhraseSelectChangedCommand.Execute();
            }

            // The skippable list is reloaded after every move, since the phrase order changed.
            PageSkippableCommands.LoadItemsCommand.Execute(null);
        }

        #endregion

        #region フレーズ下移動

        /// <summary>
        /// フレーズ下移動コマンド使用可判別
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>trueなら使用可能</returns>
        private static bool CanPhraseMoveDown(object[] parameter)
        {
            if (!CanPhraseMove()) return false;

            PhraseViewModel vm = WindowStateManager.PhraseViewModel;

            // 最下部である
            if ((vm.Items.Count - 1) <= vm.ListViewControl.SelectedIndex) return false;

            
            // Enabled while the index is at most Count - 2; with 10 items, index 8 can still move
            // down and index 9 cannot.
            return true;
        }

        /// <summary>
        /// フレーズ下移動コマンド
        /// </summary>
        private static void OnPhraseMoveDown(object[] parameter)
        {
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            string syncID = string.Empty;
            int off = 0;
            // Mirror of the upward move: the rebuild selects srcNo + off, so a phrase at index 4
            // moved down by 1 stays selected at index 5.
            int srcNo = vm.ListViewControl.SelectedIndex;
            if (parameter == null)
            {
                syncID = vm.Items[vm.ListViewControl.SelectedIndex].Model.SyncID;
                off = 1;
            }
            else
            {
                syncID = (string)parameter[0];
                off = (int)parameter[1];
            }
            Trace.WriteLine(String.Format("off={0} SyncID={1}", off, syncID));

            // As in the upward move, any failure surfaces as ExecuteErrorType.Exception.
            try
            {
                if (!DaisyAuthoringSingleton.Instance.MoveTextElement(syncID, false, off))
                {
                    throw new CommandExecuteException(ExecuteErrorType.DBAccess, "MoveDownPhrase");
                }
            }
            catch
            {
                throw new CommandExecuteException(ExecuteErrorType.Exception, "MoveDownPhrase(DBException)");
            }

            // ウィンドウの更新
            OnLoadItems(srcNo + off);

            // 波形データ更新

            PlaySoundCommands.ViewTheMoveWaveformCommand.Execute();

            // 再生
            if (PlaySoundSingleton.Instance.IsAutoPlay)
            {
                PlaySoundCommands.PhrasePlayByPhraseSelectChangedCommand.Execute();
            }

            PageSkippableCommands.LoadItemsCommand.Execute(null);
        }
        #endregion

        #region フレーズ直接移動

        /// <summary>
        /// フレーズ直接移動コマンド
        /// </summary>
        /// <param name="parameter">0:移動対象ID , 1:移動距離 , 2:移動後に選択するID
        /// 移動距離が、負数の場合は、下へ移動 , 0:挿入
        /// </param>
        private static void OnPhraseMoveDirect(object[] parameter)
        {
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;

            // Slots are cast directly, so the array must hold a string, a boxed int and a string
            // in that order.
            string syncID = (string)parameter[0];
            int off = (int)parameter[1];
            string selectID = (string)parameter[2];

            // A positive distance moves up with one subtracted, e.g. 3 passes offset 2; zero or a
            // negative distance moves down with the absolute value, e.g. -2 passes 2 and 0 passes
            // 0.
            bool isUp = (off > 0) ? true : false;

            if(isUp)
            {
                off = off - 1;
                Trace.WriteLine(String.Format("上へ移動 off={0} SyncID={1}", off, syncID));
            }
            else
            {
                off = Math.Abs(off);
                Trace.WriteLine(String.Format("下へ移動 off={0} SyncID={1}", off, syncID));
            }

            // After the move the list is reloaded by the SyncID from slot 2, not by position as
            // the one-step moves do.
            try
            {
                if (!DaisyAuthoringSingleton.Instance.MoveTextElement(syncID, isUp, off))
                {
                    throw new CommandExecuteException(ExecuteErrorType.DBAccess, "MoveDownPhrase");
                }
            }
            catch
            {
                throw new CommandExecuteException(ExecuteErrorType.Exception, "MoveDirectPhrase(DBException)");
            }

            // ウィンドウの更新
            OnLoadItems(selectID);

            // 波形データ更新

            PlaySoundCommands.ViewTheMoveWaveformCommand.Execute();

            // 再生
            if (PlaySoundSingleton.Instance.IsAutoPlay)
            {
                PlaySoundCommands.PhrasePlayByPhraseSelectChangedCommand.Execute();
            }

            // スキップ可能位置更新
            PageSkippableCommands.LoadItemsCommand.Execute(null);
        }

        #endregion

        #region 次のフレーズ / 前のフレーズ
        /// <summary>
        /// フレーズ移動（次のフレーズ / 前のフレーズ）コマンド使用可判別
        /// </summary>
        /// <param name="isNext"></param>
        /// <returns></returns>
        private static bool CanMovePhrase(object parameter)
        {
            // Recording disables navigation entirely.
            if (CanCommand.IsRecording()) return false;

            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            // A null or empty argument skips the boundary tests; otherwise it must parse as a
            // bool, true meaning next.
            if (!string.IsNullOrEmpty((string)parameter))
            {
                // While a range is being extended, MultiSelectedIndex marks its moving end and the
                // bounds are checked against it instead of the control's index.
                int selIdx = vm.MultiSelectedIndex;
                if (-1 < selIdx)
                {
                    if (bool.Parse((string)parameter))
                    {
                        // Next
                        if (selIdx == vm.Items.Count - 1)
                            return false;
                    }
                    else
                    {
                        if (selIdx == 0)
                            return false;
                    }
                }
                else
                {
                    if (bool.Parse((string)parameter))
                    {
                        // Next
                        if (vm.ListViewControl.SelectedIndex == vm.Items.Count - 1)
                            return false;
                        // Moving next also needs a selected item when no range is active.
                        if (vm.SelectedItem == null)
                            return false;
                    }
                    else
                    {
                        if (vm.ListViewControl.SelectedIndex == 0)
                            return false;
                    }
                }
            }
            // Whatever the argument, a selected section is required.
            SectionViewModel svm = WindowStateManager.SectionViewModel;
            if (svm == null || svm.SelectedItem == null) return false;

            return true;
        }

        private static void OnMoveNextPhrase(string isNext)
        {
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            int selIndex = vm.ListViewControl.SelectedIndex;
            // The moving end of an extended range, when present, is the starting point instead of
            // the control's index.
            if (vm.MultiSelectedIndex > -1)
                selIndex = vm.MultiSelectedIndex;

            // Returns when the start is at Count - 2 or later, e.g. with 10 items index 8 stays
            // while index 7 moves to 8.
            if (selIndex >= vm.ListViewControl.Items.Count - 2)
                return;
            // If the control already sits on the target, it is first set back to the start so the
            // assignment below is a real change; assigning SelectedIndex its current value changes
            // nothing.
            if (vm.ListViewControl.SelectedIndex == selIndex + 1)
            {
                vm.ListViewControl.SelectedIndex = selIndex;
            }
            vm.ListViewControl.SelectedIndex = selIndex + 1;
            // Blocks until the browser reports the document ready, so the caller continues with
            // the new phrase shown.
            WaitDocumentReady();
        }

        private static void OnMovePrevPhrase(string isNext)
        {

            SectionViewModel vm = WindowStateManager.SectionViewModel;
            PhraseViewModel pVm = WindowStateManager.PhraseViewModel;
            int selIndex = pVm.ListViewControl.SelectedIndex;

            if (pVm.MultiSelectedIndex > -1)
                selIndex = pVm.MultiSelectedIndex;

            // Index 0 or no selection (-1) leaves the selection as it is.
            if (selIndex <= 0)
                return;

            // Same re-select step as in OnMoveNextPhrase, for when the control already shows the
            // target.
            if (pVm.ListViewControl.SelectedIndex == selIndex - 1)
            {
                pVm.ListViewControl.SelectedIndex = selIndex;
            }
            pVm.ListViewControl.SelectedIndex = selIndex - 1;
            WaitDocumentReady();
        }
        #endregion

        #region フレーズ位置調整

        private static bool CanMovePhraseTop(string parameter)
        {
            if (!CanCommand.IsEditMode())
            {
                return false;
            }
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            // The voice test applies only when the list has a selection; with SelectedIndex -1 or
            // a null view model this part passes.
            if (vm != null && vm.ListViewControl.SelectedIndex > -1)
            {
                if (vm.SelectedItem == null)
                {
                    return false;
                }
                if (vm.SelectedItem != null)
                {
                    TextElement te = (TextElement)vm.SelectedItem.Model;
                    // A selected phrase without a voice file cannot have its sync line moved.
                    if (te == null || String.IsNullOrEmpty(te.Voice))
                    {
                        return false;
                    }
                }
            }

            SectionViewModel svm = WindowStateManager.SectionViewModel;
            // A null section view model passes; only an existing view model with no selected
            // section disables the command.
            if (svm != null && svm.SelectedItem == null) return false;

            return true;
        }

        /// <summary>
        /// 波形終端フレーズ開始位置調整
        /// </summary>
        private static void OnMovePhraseTop(string moveValue)
        {
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;
            try
            {
                PhraseViewModel vm = WindowStateManager.PhraseViewModel;
                // An active range is first collapsed to its moving end so the sync line move
                // applies to that phrase.
                if (vm.MultiSelectedIndex > -1)
                    vm.ListViewControl.SelectedIndex = vm.MultiSelectedIndex;
                WaveformDisplayViewModel wvm = WindowStateManager.WaveformDisplayViewModel;
                // Converts milliseconds to samples and divides by CullNum, e.g. "100" at a
                // SamplingRate of 44100 with CullNum 441 gives 100 × 44100 / 441000 = 10.
                double moveTime = ((double.Parse(moveValue) * (double)wvm.SamplingRate) / (double)(wvm.CullNum * 1000));
                // The second argument is always true here, while OnMovePhrase passes the
                // waveform's IsPhraseMoveTop.
                wvm.MoveSyncLine(moveTime, true);
            }
            finally
            {
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
            }
        }

        /// <summary>
        ///  波形終端フレーズ終了位置調整
        /// </summary>
        private static void OnMovePhrase(string moveValue)
        {
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;
            try
            {
                PhraseViewModel vm = WindowStateManager.PhraseViewModel;
                if (vm.MultiSelectedIndex > -1)
                    vm.ListViewControl.SelectedIndex = vm.MultiSelectedIndex;
                WaveformDisplayViewModel wvm = WindowStateManager.WaveformDisplayViewModel;
                double moveTime = ((double.Parse(moveValue) * (double)wvm.SamplingRate) / (double)(wvm.CullNum * 1000));

                // The waveform's own IsPhraseMoveTop flag chooses which line moves.
                wvm.MoveSyncLine(moveTime, wvm.IsPhraseMoveTop);
            }
            finally
            {
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
            }
        }
        #endregion

        #region フレーズ複数選択
        /// <summary>
        /// フレーズ複数選択コマンド使用可判別
        /// </summary>
        /// <param name="isNext"></param>
        /// <returns></returns>
        private static bool CanPhraseSelection(string parameter)
        {
            // Same boundary tests as CanMovePhrase, but edit mode is required and the argument is
            // always parsed, so it must be a bool string.
            if (!CanCommand.IsEditMode())
            {
                return false;
            }

            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            if (vm == null)
            {
                return false;
            }

            int selIdx = vm.MultiSelectedIndex;
            if (-1 < selIdx)
            {
                if (bool.Parse(parameter))
                {
                    // Next
                    if (selIdx == vm.Items.Count - 1)
                        return false;
                }
                else
                {
                    if (selIdx == 0)
                        return false;
                }
            }
            else
            {
                if (bool.Parse(parameter))
                {
                    // Next
                    if (vm.ListViewControl.SelectedIndex == vm.Items.Count - 1)
                        return false;
                    if (vm.SelectedItem == null)
                        return false;
                }
                else
                {
                    if (vm.ListViewControl.SelectedIndex == 0)
                        return false;
                }
            }

            // A null section view model passes; an existing one without a selected section
            // disables the command.
            SectionViewModel svm = WindowStateManager.SectionViewModel;

            //再生：設定されていない場合は、再生指示をしない
            if (svm != null && svm.SelectedItem == null) return false;

            return true;
        }

        private static void OnPhraseSelection(string isNext)
        {
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            // With a range in progress, the handler continues only if the control's selection
            // still equals the recorded MultiSelectedItems; any other selection change made
            // meanwhile makes it return unchanged.
            if (vm.MultiSelectedIndex > -1)
            {
                if (vm.MultiSelectedItems.Count == vm.ListViewControl.SelectedItems.Count)
                {
                    foreach (PhraseViewModel.ViewModelItem item in vm.MultiSelectedItems)
                    {
                        if (!vm.ListViewControl.SelectedItems.Contains(item))
                            return;
                    }
                }
                else
                    return;
            }
            else
            {
                // Starting a new range records the current selection and makes the control's index
                // its moving end.
                vm.MultiSelectedItems.Clear();
                foreach (PhraseViewModel.ViewModelItem item in vm.ListViewControl.SelectedItems)
                {
                    vm.MultiSelectedItems.Add(item);
                }
                vm.MultiSelectedIndex = vm.ListViewControl.SelectedIndex;
            }
            // The moving end steps by one; a selection of index 3 moved next becomes index 4.
            if (bool.Parse(isNext))
                vm.MultiSelectedIndex = vm.MultiSelectedIndex + 1;
            else
                vm.MultiSelectedIndex = vm.MultiSelectedIndex - 1;

            // A newly reached item is added; if it was already selected the range is shrinking, so
            // the item just left is removed: from indexes 3 and 4 with the end at 4, a previous
            // step goes to 3 and removes index 4.
            if (!vm.ListViewControl.SelectedItems.Contains(vm.ListViewControl.Items[vm.MultiSelectedIndex]))
            {
                vm.MultiSelectedItems.Add((PhraseViewModel.ViewModelItem)vm.ListViewControl.Items[vm.MultiSelectedIndex]);
                vm.ListViewControl.SelectedItems.Add(vm.ListViewControl.Items[vm.MultiSelectedIndex]);
            }
            else
            {
                if (bool.Parse(isNext))
                {
                    vm.MultiSelectedItems.Remove((PhraseViewModel.ViewModelItem)vm.ListViewControl.Items[vm.MultiSelectedIndex - 1]);
                    vm.ListViewControl.SelectedItems.Remove(vm.ListViewControl.Items[vm.MultiSelectedIndex - 1]);
                }
                else
                {
                    vm.MultiSelectedItems.Remove((PhraseViewModel.ViewModelItem)vm.ListViewControl.Items[vm.MultiSelectedIndex + 1]);
                    vm.ListViewControl.SelectedItems.Remove(vm.ListViewControl.Items[vm.MultiSelectedIndex + 1]);
                }
            }
            // The waveform range follows the new moving end.
            WindowStateManager.MainWindow.waveform.SelectRangeSetData(((PhraseViewModel.ViewModelItem)vm.ListViewControl.Items[vm.MultiSelectedIndex]).Model.SyncID);

            // 再生
            if (PlaySoundSingleton.Instance.IsAutoPlay)
                PlaySoundCommands.PhrasePlayByPunchInCommand.Execute(((PhraseViewModel.ViewModelItem)vm.ListViewControl.Items[vm.MultiSelectedIndex]).No);
        }

        private static void WaitDocumentReady()
        {
            SentenceEditViewModel vm = WindowStateManager.SentenceEditViewModel;
            // Processes pending dispatcher work and waits in 50 ms steps, with no timeout, until the
            // browser reports that the document is ready.
            while (!vm.BrowserControl.IsDocumentReady)
            {
                // Invoking an empty action at Background priority lets queued work of higher
                // priority run on this thread before the readiness flag is read again.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => { }));
                Thread.Sleep(50);
            }
        }
        #endregion
        #region フレーズ分割

        /// <summary>
        /// フレーズ分割コマンド使用可判別
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>trueなら使用可能</returns>
        private static bool CanPhraseSeparate(object parameter)
        {
            // Requires text edit mode rather than edit mode, plus at least one selected item.
            if(!CanCommand.IsTextEditMode())
            {
                return false;
            }
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            if (vm == null)
            {
                return false;
            }

            if (1 > vm.ListViewControl.SelectedItems.Count)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// フレーズ分割コマンド
        /// （テキスト編集設定コントロールからの分割結果は、HTMLに直接反映の為、改めて反映は行わない）
        /// </summary>
        private static void OnPhraseSeparate()
        {
            InputMethodState bak = InputMethod.Current.ImeState;
            try
            {
                UndoRedoDaisyEditBrowser browserControl = WindowStateManager.SentenceEditViewModel.BrowserControl;

                // The IDs come from the browser's selection, not from the phrase list.
                string[] aryIds = browserControl.GetSelection();
                if (IsMixPhrase(aryIds))
                {
                    MessageManager.Warning(Resources.MessageWarningCreateSentence_mix);
                    return;
                }
                // sort = true reorders the IDs by list position before checking that their audio
                // is contiguous in one file.
                if (!IsSeqAudio(aryIds, true))
                {
                    MessageManager.Warning(Resources.MessageWarningLinkAudioFile);
                    return;
                }
                if (browserControl.IsImageCaptionPhrase(aryIds))
                {
                    MessageManager.Error(Resources.MessageWarningCreateSentence);
                    return;
                }
                if (browserControl.IsItemization)
                {
                    MessageManager.Error(Resources.MessageWarningCreateSentence);
                    return;
                }
                if (browserControl.IsCrossFigureInSelection)
                {
                    MessageManager.Error(Resources.MessageWarningCreateSentence);
                    return;
                }

                PhraseSeparateViewModel xvm = new PhraseSeparateViewModel();
                // Ruby that would be divided is tested against the new view model's
                // SeparateStrings before the dialog opens.
                if (browserControl.IsDivideRuby(xvm.SeparateStrings))
                {
                    MessageManager.Error(Resources.MessageWarningDivideRuby + "\r\n" + Resources.MessageWarningCreateSentence);
                    return;
                }

                CallWindowCommands.CallSeparateSettingCommand.Execute(xvm);
                // Nothing changes unless the dialog closes with true; null or false leave content
                // as it is.
                if (xvm.DialogResult.HasValue)
                {
                    if (xvm.DialogResult.Value)
                    {
                        Stopwatch sw = new Stopwatch();
                        sw.Start();

                        Cursor orgCursor = WindowStateManager.MainWindow.Cursor;
                        // The lock is held over ExtractSelectionTag and SetPhrase; the finally
                        // releases it and restores the cursor also when SetPhrase fails.
                        DaisyAuthoringSingleton.Instance.IsCommitLock = true;
                        try
                        {
                            WindowStateManager.MainWindow.Cursor = Cursors.Wait;

                            // The selection tag is extracted before the new phrase boundaries are
                            // applied.
                            browserControl.ExtractSelectionTag(false);
                            // 構成の変更は、イベントを通して行われるため、入力変更通知は不要（通知されても、後で変更される）
                            if (!browserControl.SetPhrase(xvm.SeparateStrings))
                            {
                                MessageManager.Error(Resources.MessageErrorAutoSeparatePhraseTextEdit);
                                return;
                            }
                        }
                        finally
                        {
                            DaisyAuthoringSingleton.Instance.IsCommitLock = false;
                            WindowStateManager.MainWindow.Cursor = orgCursor;
                            sw.Stop();
                        }
                    }
                }
            }
            finally
            {
                InputMethod.Current.ImeState = bak;
            }

        }

        #endregion

        #region フレーズ読み上げ

        /// <summary>
        /// フレーズ読み上げコマンド使用可判別
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>trueなら使用可能</returns>
        private static bool CanPhraseSpeech(object parameter)
        {
            if (!CanCommand.IsEditMode())
            {
                return false;
            }
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            if (vm == null)
            {
                return false;
            }

            if (1 > vm.ListViewControl.SelectedItems.Count)
            {
                return false;
            }
            // Any selection that includes the item numbered 0 is rejected; one or more other items
            // enable the command.
            foreach (PhraseViewModel.ViewModelItem item in vm.ListViewControl.SelectedItems)
            {
                if (item.No == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// フレーズ読み上げコマンド
        /// </summary>
        private static void OnPhraseSpeech()
        {
            InputMethodState ims = InputMethodState.DoNotCare;
            ImeConversionModeValues md = ImeConversionModeValues.DoNotCare;
            // Both the IME state and conversion mode are captured up front; each branch restores
            // them in its own finally.
            ims = InputMethod.Current.ImeState;
            md = InputMethod.Current.ImeConversionMode;

            // With restricted TTS the reading of the selected phrase is edited here; otherwise the
            // speech window is opened without a view model.
            if (Settings.Default.RestrictedTtsFunction)
            {
                try
                {
                    PhraseViewModel evm = WindowStateManager.PhraseViewModel;
                    if (evm == null)
                    {
                        return;
                    }
                    TextElement te = (TextElement)evm.SelectedItem.Model;
                    SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;
                    if (sevm == null)
                    {
                        return;
                    }
                    // A phrase with recorded audio cannot get a reading: "1200" is refused, while
                    // an empty value or "0" continues.
                    if (!string.IsNullOrEmpty(evm.SelectedItem.VoiceLength) && float.Parse(evm.SelectedItem.VoiceLength) > (float)0.0)
                    {
                        MessageManager.Error(Resources.MessageErrorCannotPronSetup);
                        return;
                    }


                    SpeechViewModel xvm = new SpeechViewModel();
                    TtsSettings settings = new TtsSettings();
                    VoiceTypes vtype = VoiceTypes.Default;
                    // The skippable flags are tested bitwise, so any skippable type counts.
                    if (settings.ChangeVoice(te.TtsType, 0 < (te.TextType & ElementType.Skippable), te.SkipName, ref vtype, te.SapiVoice))
                    {
                        // When ChangeVoice reports a match its voice type is used; otherwise the
                        // view model falls back to Default.
                        xvm.Voice = vtype;
                    }
                    else
                    {
                        xvm.Voice = VoiceTypes.Default;
                    }
                    // Long and Short voice types, and None below, are refused with their own
                    // messages; these checks read vtype as ChangeVoice left it.
                    if (VoiceTypes.Long == vtype || VoiceTypes.Short == vtype)
                    {
                        MessageManager.Error(Resources.MessageErrorCannotPronSetupPausePhrase);
                        return;
                    }
                    if (VoiceTypes.None == vtype)
                    {
                        MessageManager.Error(Resources.MessageErrorCannotPronSetupNonTTSPhrase);
                        return;
                    }

                    // The dialog is filled from the browser with the base text, the current
                    // reading and the phrase HTML.
                    xvm.BaseText = sevm.BrowserControl.GetBaseText(te.TextID);
                    xvm.PronText = sevm.BrowserControl.GetPronText(te.TextID);
                    xvm.PhraseHtml = sevm.BrowserControl.GetInnerHtml(te.TextID);

                    // An empty reading is prefilled by running the view model's GetVoiceCommand
                    // before the dialog opens.
                    if (string.IsNullOrEmpty(xvm.PronText))
                    {
                        xvm.GetVoiceCommand.Execute();
                    }
                    CallWindowCommands.CallSetSpeechCommand.Execute(xvm);

                    if (xvm.DialogResult.HasValue)
                    {
                        // Only an OK result writes the reading into the browser; the data store is
                        // not written here.
                        if (xvm.DialogResult.Value)
                        {
                            // 後でテキストを構成検査対象から除外のため、ハイライト表示はしない
                            // 変更情報は、他の接点で受けられ、taggedは保護されているはず
                            sevm.BrowserControl.SetPronText(te.TextID, xvm.PronText);

                        }
                    }
                }
                finally
                {
                    // Restores the saved IME state; when restoring Off and the current mode is
                    // exactly one of these two combinations, the mode is switched to Native |
                    // FullShape.
                    ImeConversionModeValues katakana = ImeConversionModeValues.Native | ImeConversionModeValues.Katakana | ImeConversionModeValues.Roman;
                    ImeConversionModeValues hiragana = ImeConversionModeValues.Native | ImeConversionModeValues.Katakana;
                    InputMethod.Current.ImeState = ims;
                    if (ims == InputMethodState.Off)
                    {
                        if(InputMethod.Current.ImeConversionMode == hiragana || InputMethod.Current.ImeConversionMode == katakana)
                        {
                            InputMethod.Current.ImeConversionMode = ImeConversionModeValues.Native | ImeConversionModeValues.FullShape;
                        }
                    }
                    // When restoring On, the mode is first set to DoNotCare and then to the saved
                    // value.
                    if (ims == InputMethodState.On)
                    {
                        InputMethod.Current.ImeConversionMode = ImeConversionModeValues.DoNotCare;
                        InputMethod.Current.ImeConversionMode = md;
                    }
                }
            }
            else
            {
                try
                {
                    // The unrestricted branch opens the speech window without a view model and
                    // restores the IME in the same way.
                    CallWindowCommands.CallSetSpeechCommand.Execute(null);
                }
                finally
                {
                    ImeConversionModeValues katakana = ImeConversionModeValues.Native | ImeConversionModeValues.Katakana | ImeConversionModeValues.Roman;
                    ImeConversionModeValues hiragana = ImeConversionModeValues.Native | ImeConversionModeValues.Katakana;
                    InputMethod.Current.ImeState = ims;
                    if (ims == InputMethodState.Off)
                    {
                        if (InputMethod.Current.ImeConversionMode == hiragana || InputMethod.Current.ImeConversionMode == katakana)
                        {
                            InputMethod.Current.ImeConversionMode = ImeConversionModeValues.Native | ImeConversionModeValues.FullShape;
                        }
                    }
                    if (ims == InputMethodState.On)
                    {
                        InputMethod.Current.ImeConversionMode = ImeConversionModeValues.DoNotCare;
                        InputMethod.Current.ImeConversionMode = md;
                    }
                }
            }
        }
        #endregion
        #region フレーズ解除

        /// <summary>
        /// フレーズ読み上げ解除コマンド
        /// </summary>
        private static void OnPhraseSpeechReset()
        {
            PhraseViewModel evm = WindowStateManager.PhraseViewModel;
            if (evm == null)
            {
                return;
            }
            TextElement te = (TextElement)evm.SelectedItem.Model;
            SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;
            if (sevm == null)
            {
                return;
            }
            // An empty reading has nothing to remove and only shows a warning.
            if (string.IsNullOrEmpty(sevm.BrowserControl.GetPronText(te.TextID)))
            {
                MessageManager.Warning(Resources.MessageWarningDeletePron);
                return;
            }
            // The reading is deleted in the browser only after the user confirms with OK.
            if (MessageManager.QuestionOKCancel(Resources.MessageQuestionDeletePron) == MessageBoxResult.OK)
            {
                sevm.BrowserControl.DeletePronText(te.TextID);
            }
        }
        #endregion
        #region モデル更新

        /// <summary>
        /// データベース1行更新コマンド
        /// </summary>
        private static void OnSaveElement(PhraseViewModel.ViewModelItem item)
        {
            // Writes the item's model as a TextElement; a false result becomes a DBAccess
            // CommandExecuteException.
            if (!DaisyAuthoringSingleton.Instance.SetTextElement((TextElement)item.Model))
            {
                throw new CommandExecuteException(ExecuteErrorType.DBAccess, "SetTextPhrase");
            }
        }

        /// <summary>
        /// データベース複数行更新コマンド
        /// </summary>
        /// <param name="items"></param>
        private static void OnSaveElements(System.Collections.IList items)
        {
            // All models are written in one call, then the list is rebuilt around the current
            // SyncID so the view shows what was stored.
            List<TextElement> texts = new List<TextElement>();
            foreach (PhraseViewModel.ViewModelItem item in items)
            {
                texts.Add(item.Model as TextElement);
            }
            if(!DaisyAuthoringSingleton.Instance.SetTextElements(texts))
            {
                throw new CommandExecuteException(ExecuteErrorType.DBAccess, "SetTextPhrase");
            }
            OnLoadItems(WindowStateManager.PhraseViewModel.SelectedPhraseID);
        }

        #endregion

        #region テキスト編集イベントハンドラ
        /// <summary>
        /// テキスト更新イベント ハンドラ
        /// </summary>
        /// <param name="args">更新後最新フレーズ情報</param>
        private static void OnTextEditChanged(SentenceChangedEventArgs args)
        {
            //------------------------------
            //     変更前フレーズ情報
            //------------------------------
            PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;
            // Mirrors a batch of editor changes into the data store: CreateSentence items become
            // inserted text elements with split or joined audio, AddSentence items are added to
            // the section, and every other change type, DeleteSentence included, has its audio
            // joined or removed and its text element removed.
            SectionViewModel sectionViewModel = WindowStateManager.SectionViewModel;
            SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;

            // A missing view model or browser ends the handler before the try, so the focus call
            // in finally is not reached.
            if (phraseViewModel == null || sectionViewModel == null || sevm == null || sevm.BrowserControl == null)
            {
                return;
            }

            try
            {
                TextElement target;
                if (phraseViewModel.SelectedItem == null)  //選択フレーズがNULLの場合はリストの最後を選択状態に
                {
                    if (phraseViewModel.Items.Count >= 1)
                    {
                        target = phraseViewModel.Items.Last().Model as TextElement;
                    }
                    else
                    {
                        // An empty list has no reference phrase to take the Url from, so the
                        // change cannot be mirrored.
                        throw new CommandExecuteException(ExecuteErrorType.ExecuteError , "OnTextEditChanged() ");
                    }
                }
                else
                {
                    target = (TextElement)phraseViewModel.SelectedItem.Model;
                }
                // The HTML file name of the open document keys every text element lookup below.
                string htmlFileName = Path.GetFileName(sevm.BrowserControl.Source.AbsolutePath);
                //フレーズの分割・追加・変更の場合はフレーズ位置を固定
                string url = target.Url;
                bool isChanged = false;
                bool isSelectTog = false;
                string syncID = null;
                // inserts collects new CreateSentence phrases, addps new AddSentence phrases, and
                // updateIds with updateLength all other items with their text lengths; splitAudios
                // and joinAudios collect audio pieces for the two distribution steps further down.
                List<TextElement> inserts = new List<TextElement>();
                List<TextElement> addps = new List<TextElement>();
                List<string> updateIds = new List<string>();
                List<int> updateLength = new List<int>();
                long updateLen = 0;
                AudioElement audio = null;
                List<AudioElement> splitAudios = new List<AudioElement>();
                List<AudioElement> joinAudios = new List<AudioElement>();
                List<AudioElement> updateAudios = new List<AudioElement>();
                string joinBeforeID = string.Empty;
                BaseElement nextElement = null;
                // Insertion side for InsertTextElements, later taken from the first CreateSentence
                // item's IsNext.
                bool isPcBagEqNextPhrase = true;
                foreach (SentenceChangedEventArgs.ChangedItem item in args.ChangedPhraseList)
                {
                    // 分割（先頭のみ位置名固定のため、分割順に取得を行わない）
                    if (item.ChangeType == SentenceChangedEventArgs.ChangedTypes.CreateSentence)
                    {
                        // Only the first CreateSentence item fixes the anchor element and side, so
                        // all new phrases are inserted as one block next to it.
                        if (nextElement == null)
                        {
                            nextElement = DaisyAuthoringSingleton.Instance.GetTextElement(htmlFileName , item.BeforePhraseID );
                            isPcBagEqNextPhrase = item.IsNext;
                        }
                        //フレーズ
                        var te = new TextElement();
                        te.TextID = item.PhraseID;
                        te.Url = url;
                        te.TtsType = item.TtsType;
                        inserts.Add(te);
                        //New selects
                        if (syncID == null && args.ChangedPhraseList.IndexOf(item) == 0)
                        {
                            // The new phrase becomes the selection target only when it is the very
                            // first entry of the change list.
                            syncID = te.SyncID;
                        }
                        //音声
                        audio = null;
                        // Without deletions this is a split: the first change entry contributes
                        // the original phrase's audio as splitAudios[0], and each CreateSentence
                        // item flagged IsAudioUpdate then adds an empty piece on the same file.
                        if (!args.IsExistItem(SentenceChangedEventArgs.ChangedTypes.DeleteSentence))
                        {
                            //------------------------------
                            //     変更前フレーズ情報
                            //------------------------------
                            var origPhrase = phraseViewModel.FindItemByTextID(args.ChangedPhraseList[0].BeforePhraseID);
                            if (origPhrase != null)
                            {
                                //TTS情報の引き継ぎ
                                if (origPhrase.Model is TextElement srcPhrase)
                                {
                                    // TTS type and voice are copied from the original phrase only
                                    // when the change asks for it.
                                    if (args.IsTtsCopy)
                                    {
                                        te.TtsType = srcPhrase.TtsType;
                                        te.SapiVoice = srcPhrase.SapiVoice;
                                    }
                                }
                                //音声情報の引き継ぎ
                                if (args.ChangedPhraseList.IndexOf(item) == 0)
                                {
                                    audio = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(origPhrase.Model.SyncID);
                                    if (audio != null)
                                    {
                                        splitAudios.Add(audio);
                                    }
                                }
                            }
                            // A piece is added only once the original audio was found, so a phrase
                            // without audio yields no pieces.
                            if (item.IsAudioUpdate)
                            {
                                if (0 < splitAudios.Count)
                                {
                                    audio = new AudioElement();
                                    audio.AudioPath = splitAudios[0].AudioPath;
                                    splitAudios.Add(audio);
                                }
                            }
                        }
                        else
                        {
                            // With deletions present this is a join: each new phrase gets an audio
                            // piece carrying only its text length, positioned later against the
                            // audio of the removed phrases.
                            var origPhrase = phraseViewModel.FindItemByTextID(args.ChangedPhraseList[0].BeforePhraseID);
                            if (origPhrase != null)
                            {
                                //TTS情報の引き継ぎ
                                if (origPhrase.Model is TextElement srcPhrase)
                                {
                                    if (args.IsTtsCopy)
                                    {
                                        te.TtsType = srcPhrase.TtsType;
                                        te.SapiVoice = srcPhrase.SapiVoice;
                                    }
                                }
                            }

                            //以下は見出し分割・音声コピー
                            //見出しの場合、音声が引き継がれた後にページ番号削除で音声を分割

                            audio = new AudioElement();
                            audio.Length = item.TextLength;
                            joinAudios.Add(audio);
                        }
                    }
                    // フレーズ情報の変更
                    else if (item.ChangeType == SentenceChangedEventArgs.ChangedTypes.AddSentence)
                    {
                        // Added phrases take the reference Url and are stored further down with
                        // AddTextElement in the selected section.
                        TextElement te = new TextElement();
                        te.TextID = item.PhraseID;
                        te.Url = url;
                        te.TtsType = item.TtsType;
                        addps.Add(te);
                    }
                    // 情報更新（フレーズの変更はできるが、フレーズの移動はできない）
                    else
                    {
                        // Every remaining change type lands here, DeleteSentence included; an
                        // audio update that carries a before-ID names the phrase whose audio
                        // absorbs the others.
                        if (item.IsAudioUpdate)
                        {
                            if(!string.IsNullOrEmpty(item.BeforePhraseID))
                            {
                                // 結合フレーズの合体フレーズは、フレーズ内容が空、は、結合元のフレーズID 
                                joinBeforeID = item.BeforePhraseID;
                            }
                        }
                        // Each such ID is later removed as a text element, after its audio is
                        // joined or removed.
                        updateIds.Add(item.PhraseID);
                        updateLength.Add(item.TextLength);
                    }
                }
                if (0 < updateIds.Count)
                {
                    // The audio of updated phrases is loaded and each piece's Length is set to the
                    // new text length of the phrase with the same SyncID.
                    updateAudios = DaisyAuthoringSingleton.Instance.GetAudioElements(updateIds.ToArray());

                    foreach (var audioUpdated in updateAudios)
                    {
                        for (int cnt = 0; cnt < updateIds.Count; cnt++)
                        {
                            if (audioUpdated.SyncID == phraseViewModel.FindItemByTextID(updateIds[cnt]).Model.SyncID)
                            {
                                audioUpdated.Length = updateLength[cnt];
                                break;
                            }
                        }
                    }
                }
                if (0 < inserts.Count)
                {
                    //前に選択されていたフレーズの位置をキープしたいので、beforeIDに指定
                    if (!DaisyAuthoringSingleton.Instance.InsertTextElements(nextElement.SyncID, inserts.ToArray(), isPcBagEqNextPhrase))
                    {
                        throw new CommandExecuteException(ExecuteErrorType.DBAccess, "InsertTextPhrase");
                    }
                    // A successful insert requests the section reload further down.
                    isSelectTog = true;

                }
                // Splits the original time range in proportion to cumulative text length: each
                // piece's Length becomes the running total, and each end is org plus oldlen times
                // that total over the grand total.
                if(1 < splitAudios.Count)
                {
                    long org = 0;
                    long oldlen = 0;
                    long lenb = 0;
                    org = splitAudios[0].MillsBegin;
                    oldlen = splitAudios[0].MillsEnd - splitAudios[0].MillsBegin;

                    // コントロールの情報を使用するため、コントロールの情報を取得更新する。
                    var altered = phraseViewModel.FindItemBySyncID(splitAudios[0].SyncID);
                    // The first piece's length is the original phrase's inner text length as the
                    // browser now shows it.
                    splitAudios[0].Length = WindowStateManager.SentenceEditViewModel.BrowserControl.GetInnerText(altered.TextID).Length;
                    updateLen = splitAudios[0].Length;
                    for (int cnt = 1; cnt < splitAudios.Count; cnt++)
                    {
                        updateLen += WindowStateManager.SentenceEditViewModel.BrowserControl.GetInnerText(inserts[cnt - 1].TextID).Length;
                        // Piece cnt belongs to inserts[cnt - 1] and gets SyncType 0.
                        splitAudios[cnt].SyncID = inserts[cnt - 1].SyncID;
                        splitAudios[cnt].Length = updateLen;
                        splitAudios[cnt].SyncType = 0;
                    }
                    foreach (var audioUpdated in splitAudios)
                    {
                        // Example: an original range of 1000 to 4000 ms with texts of 3 and 1
                        // characters gives totals 3 and 4; the first piece ends at 1000 +
                        // (int)(3000 × 0.75) = 3250 and the second runs from 3250 to 4000.
                        double work = (double)audioUpdated.Length / (double)updateLen;
                        // lenb == 0 marks the first piece, which starts at org; later pieces start
                        // where the previous one ended, so consecutive pieces share their
                        // boundary.
                        if (lenb == 0)
                        {
                            audioUpdated.MillsBegin = org;
                        }
                        else
                        {
                            audioUpdated.MillsBegin = lenb;
                        }
                        audioUpdated.MillsEnd = org + (int)(oldlen * work);
                        lenb = audioUpdated.MillsEnd;
                    }
                    if (!DaisyAuthoringSingleton.Instance.SetAudioElements(splitAudios.ToArray()))
                    {
                        throw new CommandExecuteException(ExecuteErrorType.DBAccess, "SetAudioElements");
                    }
                    isSelectTog = true;

                }
                // Join: the new phrases' pieces are laid over the updated phrases' audio, which
                // the loop walks in the order GetAudioElements returned it.
                if (0 < joinAudios.Count && 0 < updateAudios.Count)
                {
                    long org = 0;
                    long oldlen = 0;
                    long lenb = 0;
                    org = updateAudios[0].MillsBegin;
                    
                    for (int cnt = 0; cnt < joinAudios.Count; cnt++)
                    {
                        joinAudios[cnt].AudioPath = updateAudios[0].AudioPath;
                        // Piece cnt belongs to inserts[cnt]; only the first keeps the SyncType of
                        // the first updated audio.
                        joinAudios[cnt].SyncID = inserts[cnt].SyncID;
                        if (cnt == 0)
                        {
                            joinAudios[cnt].SyncType = updateAudios[0].SyncType;
                        }
                        else
                        {
                            joinAudios[cnt].SyncType = 0;
                        }
                    }
                    updateLen = 0;
                    foreach (var joinaudio in joinAudios)
                    {
                        bool isSetEnd = false;
                        // updateLen is the running text total of the new pieces, while aft below
                        // is the running total of the old audio lengths.
                        updateLen += joinaudio.Length;
                        if (lenb == 0)
                        {
                            joinaudio.MillsBegin = org;
                        }
                        else
                        {
                            joinaudio.MillsBegin = lenb;
                        }
                        AudioElement addaudio = null;
                        long bef = 0;
                        long aft = 0;
                        foreach (var updateAudio in updateAudios)
                        {
                            aft += updateAudio.Length;
                            // Equal totals mean the piece ends exactly where an old audio ended,
                            // so that end is copied.
                            if (updateLen == aft)
                            {
                                joinaudio.MillsEnd = updateAudio.MillsEnd;
                                isSetEnd = true;
                                break;
                            }
                            if (updateLen < aft)
                            {
                                if (addaudio == null)
                                    addaudio = updateAudio;
                            }
                            else
                            {
                                bef = aft;
                            }
                        }
                        if (!isSetEnd)
                        {
                            // Otherwise the end is interpolated inside the first old audio whose
                            // total exceeds the new one. Example: old A of length 4 at 0 to 2000
                            // and B of length 6 at 2000 to 5000, new pieces 7 and 3: the first
                            // gets (7 - 4) / 6 = 0.5 and ends at 3500; the second ends exactly
                            // with B at 5000.
                            double work = (double)(updateLen - bef) / (double)addaudio.Length;
                            joinaudio.MillsEnd = addaudio.MillsBegin + (int)((addaudio.MillsEnd - addaudio.MillsBegin) * work);
                        }
                        lenb = joinaudio.MillsEnd;
                    }
                    if (!DaisyAuthoringSingleton.Instance.SetAudioElements(joinAudios.ToArray()))
                    {
                        throw new CommandExecuteException(ExecuteErrorType.DBAccess, "SetAudioElements");
                    }
                    isSelectTog = true;
                }
                if (isSelectTog)
                {
                    // The section is reloaded for the NaviID of the first inserted phrase, once,
                    // after all inserts and audio writes.
                    SectionCommands.SelectLoadItemsCommand.Execute(inserts[0].NaviID);
                }
                //　画像キャプション or ページ番号の場合は、ページ位置を再ロードする。
                if (0 < addps.Count)
                {
                    foreach (var inserted in addps)
                    {
                        // Each added phrase is stored in the selected section, and the section is
                        // reloaded for the first added phrase after each one.
                        if (!DaisyAuthoringSingleton.Instance.AddTextElement(sectionViewModel.SelectedSectionID, inserted))
                        {
                            throw new CommandExecuteException(ExecuteErrorType.DBAccess, "InsertTextPhrase");
                        }
                        SectionCommands.SelectLoadItemsCommand.Execute(addps[0].NaviID);
                    }
                }
                if (0 < updateIds.Count)
                {
                    // 文字列を構成する時間が必要な場合は、変則的だが、同期をとるようにする。
                    if (!string.IsNullOrEmpty(joinBeforeID))
                    {
                        // メイン > 逐次同期の場合は、beforeIDが指定されていないため、動作を変更
                        if (0 < updateAudios.Count)
                        {
                            //　タグ統合
                            var altered = phraseViewModel.FindItemByTextID(joinBeforeID);
                            // With a join before-ID and loaded audio, the updated phrases' audio
                            // is merged into that phrase's audio through JoinAudioElement.
                            if (altered != null)
                            {
                                audio = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(altered.Model.SyncID);
                                if (audio != null)
                                {
                                    if (!DaisyAuthoringSingleton.Instance.JoinAudioElement(audio, updateAudios.ToArray()))
                                    {
                                        throw new CommandExecuteException(ExecuteErrorType.DBAccess, "JoinAudioElement");
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // 削除
                        List<string> updated = new List<string>();
                        // Without a join before-ID, the audio of every updated phrase still found
                        // in the list is removed.
                        foreach (string id in updateIds)
                        {
                            var altered = phraseViewModel.FindItemByTextID(id);
                            if (altered != null)
                            {
                                updated.Add(altered.Model.SyncID);
                            }
                            
                        }
                        if (0 < updated.Count)
                        {
                            if (!DaisyAuthoringSingleton.Instance.RemoveAudioElements(updated.ToArray()))
                            {
                                throw new CommandExecuteException(ExecuteErrorType.DBAccess, "RemoveAudioElements");
                            }
                        }
                       
                    }

                 
                    // After the audio step, the updated phrases' text elements are read from the
                    // data store by file and ID and removed.
                    var elements = DaisyAuthoringSingleton.Instance.GetTextElements(htmlFileName, updateIds.ToArray());
                    if (0 < elements.Count)
                    {
                        foreach (var removed in elements)
                        {
                            // This is an exact match on the skippable type, while OnPhraseSpeech
                            // tests the same flags with a bitwise AND.
                            if (((TextElement)removed).TextType == ElementType.Skippable)
                            {
                                isChanged = true;
                                break;
                            }
                        }
                        // Removing a skippable phrase changes the skippable positions, so the skippable
                        // list is reloaded below.
                        if (!DaisyAuthoringSingleton.Instance.RemoveTextElements(Array.ConvertAll(elements.ToArray(), element => element.SyncID), true))
                        {
                            throw new CommandExecuteException(ExecuteErrorType.DBAccess, "RemoveTextPhrase");
                        }
                    }
                }
               
                if (isChanged)
                {
                    PageSkippableCommands.LoadItemsCommand.Execute(null);
                }

                // フラグのON位置を場合は、そのIDでシンクロする。
                if (!string.IsNullOrEmpty(args.SelectPhraseID))
                {
                    // An explicit SelectPhraseID from the change wins over the first inserted
                    // phrase.
                    BaseElement element = DaisyAuthoringSingleton.Instance.GetTextElement(htmlFileName, args.SelectPhraseID);
                    if (element != null)
                    {
                        syncID = element.SyncID;
                    }
                }
                else if (syncID == null && sevm.BrowserControl.CurrentID != null)
                {
                    // Only when no target exists yet does the browser's current ID supply one.
                    var element = DaisyAuthoringSingleton.Instance.GetTextElement(htmlFileName, sevm.BrowserControl.CurrentID);
                    if (element != null)
                    {
                        syncID = element.SyncID;
                    }
                }
                try
                {
                    // SelectPhraseIndex is set only for the reload and reset to -1 in finally.
                    phraseViewModel.SelectItemIndex = args.SelectPhraseIndex;
                    LoadItemsCommand.Execute(syncID);
                    string moveIdStr = sevm.BrowserControl.CurrentRangeID;
                    if (!string.IsNullOrEmpty(syncID) && !syncID.Equals(moveIdStr))
                    {
                        // The browser highlight is moved to its current range ID when that differs
                        // from the selected SyncID.
                        sevm.BrowserControl.SetSingleHighlight(moveIdStr);
                    }

                }
                finally
                {
                    phraseViewModel.SelectItemIndex = -1;
                }
                int waveformChangedIdx = 0;
                // Counts non-delete items: none means only deletions, redrawn as a merge when a
                // join before-ID exists and as a move otherwise; any other item forces the merge
                // and divide redraw.
                foreach (SentenceChangedEventArgs.ChangedItem item in args.ChangedPhraseList)
                {
                    if (item.ChangeType != SentenceChangedEventArgs.ChangedTypes.DeleteSentence)
                    {
                        waveformChangedIdx++;
                    }
                }
                if (waveformChangedIdx == 0)
                {
                    if (!string.IsNullOrEmpty(joinBeforeID))
                    {
                        PlaySoundCommands.ViewTheMeargeDevideWaveformCommand.Execute();
                    }
                    else
                    {
                        PlaySoundCommands.ViewTheMoveWaveformCommand.Execute();
                    }
                }
                else
                {
                    PlaySoundCommands.ViewTheMeargeDevideWaveformCommand.Execute();
                }

                // 再生（上移動、下移動も同じ更新方法から、ここで行わす。
                if (PlaySoundSingleton.Instance.IsAutoPlay)
                {
                    PlaySoundCommands.PhrasePlayByPhraseSelectChangedCommand.Execute();
                }
            }
            finally
            {
                // Focus returns to the browser whatever happened above, including thrown
                // exceptions.
                sevm.BrowserControl.Focus();
            }
        }


        /// <summary>
        ///　属性設定イベント
        /// </summary>
        /// <param name="args"></param>
        private static void OnSetPhraseAttribute(Velvevio.Controls.Browser.SimpleEventArgs<List<string[]>> args)
        {
            SentenceEditViewModel vm = WindowStateManager.SentenceEditViewModel;
            if (vm != null)
            {
                string htmlFileName = Path.GetFileName(vm.BrowserControl.Source.AbsolutePath);
                string[] ids = Array.ConvertAll<string[], string>(args.Value.ToArray(), (value) => { return value[0]; });
                DaisyAuthoringSingleton.Instance.GetTextElements(htmlFileName, ids);
            }
            return;
        }
        #endregion
       #region フレーズ属性設定

        /// <summary>
        /// フレーズ属性設定コマンド使用可判別
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>trueなら使用可能</returns>
        private static bool CanPhraseSet(object parameter)
        {
            // Same enabling rule as separation: text edit mode and at least one selected item.
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            if (vm == null)
            {
                return false;
            }

            if (1 > vm.ListViewControl.SelectedItems.Count)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// フレーズ属性設定コマンド
        ///  => 分割属性コマンドを統合し、属性設定コマンドとした。
        ///  => 分割属性の解除は行えなくなったので注意
        /// </summary>
        private static void OnPhraseSet()
        {
            // The lock is raised before the try and released in finally on every path, including
            // the early returns.
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;
            InputMethodState bak = InputMethod.Current.ImeState;
            try
            {
                UndoRedoDaisyEditBrowser browserControl = WindowStateManager.SentenceEditViewModel.BrowserControl;
                string[] aryIds = null;
                try
                {
                    // A failing selection read is reported as an invalid range instead of
                    // propagating.
                    aryIds = browserControl.GetSelection();
                }
                catch
                {
                    MessageManager.Warning(Resources.MessageWarningPhraseSetRange);
                    return;
                }
                // More than 1000 IDs are refused, the same limit used by join and remove.
                if (aryIds != null && 1000 < aryIds.Count())
                {
                    MessageManager.Warning(Resources.MessageWarningPhraseSetRange);
                    return;
                }
                if (IsMixPhrase(aryIds))
                {
                    MessageManager.Warning(Resources.MessageWarningCreateSentence_mix);
                    return;
                }
                if (!IsSeqAudio(aryIds, true))
                {
                    MessageManager.Warning(Resources.MessageWarningLinkAudioFile);
                    return;
                }

                if (browserControl.IsImageCaptionPhrase(aryIds))
                {
                    MessageManager.Warning(Resources.MessageWarningPhraseSetRange);
                    return;
                }
                if (browserControl.IsItemization)
                {
                    MessageManager.Warning(Resources.MessageWarningPhraseSetRange);
                    return;
                }
                if (browserControl.IsCrossFigureInSelection)
                {
                    MessageManager.Error(Resources.MessageWarningCreateSentence);
                    return;
                }

                // Same two browser steps as separation, but SetPhrase gets null instead of dialog
                // strings.
                browserControl.ExtractSelectionTag(false);
                if (!browserControl.SetPhrase(null))
                {
                    MessageManager.Error(Resources.MessageErrorSetPhraseTextEdit);
                    return;
                }
            }
            finally
            {
                InputMethod.Current.ImeState = bak;

                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
            }
        }
        #endregion

        #region 集合設定

        /// <summary>
        /// 集合設定コマンド使用可判別
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>trueなら使用可能</returns>
        private static bool CanPhraseGroupSet(object parameter)
        {
            // Group commands are available only when Settings.Default.IsEditDaisy2 is on.
            if (!Settings.Default.IsEditDaisy2)
            {
                return false;
            }
            // 共通判別
            if (!CanCommand.IsEditMode())
            {
                return false;
            }

            // 固有判別
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            if (vm == null)
            {
                return false;
            }
            // 一つ以上選択されているのはわかり切っている
            if (vm.SelectedItem == null)
            {
                return false;
            }
            // １つ以上選択できないが、明示的に選択している場合は、可能性はある。
            if (vm.ListViewControl.SelectedItems.Count > 1)
            {
                // Only a single selection of Type Text can become a group.
                return false;
            }
            // フレーズ属性では、ここまで
            if (vm.SelectedItem.Type != PhraseTypes.Text)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 集合設定コマンド
        /// </summary>
        private static void OnPhraseGroupSet()
        {
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;
            try
            {
                PhraseViewModel vm = WindowStateManager.PhraseViewModel;
                TextElement target = (TextElement)vm.SelectedItem.Model;
                SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;
                // Image caption phrases and itemized selections are refused before anything is
                // written.
                if (sevm.BrowserControl.IsImageCaptionPhrase(target.TextID))
                {
                    MessageManager.Warning(Resources.MessageErrorCannotGroupSetup);
                    return;
                }
                if (sevm.BrowserControl.IsItemization)
                {
                    MessageManager.Warning(Resources.MessageErrorCannotGroupSetup);
                    return;
                }
                // The data store is updated before the browser; a false result from either is
                // raised as a CommandExecuteException.
                if (!DaisyAuthoringSingleton.Instance.SetBlockElement(vm.SelectedItem.Model.SyncID))
                {
                    throw new CommandExecuteException(ExecuteErrorType.DBAccess, "SetBlockElement");
                }
                if (!sevm.BrowserControl.SetGroup(vm.SelectedItem.TextID))
                {
                    throw new CommandExecuteException(ExecuteErrorType.Exception, "SetGroup");
                }
                sevm.BrowserControl.SetSelection(vm.SelectedItem.TextID, -1);
                // The phrase is read back from the data store and swapped into the list item so
                // its type reflects the new group.
                BaseElement be = DaisyAuthoringSingleton.Instance.GetPhraseElement(vm.SelectedItem.Model.SyncID);
                vm.SelectedItem.ChangeModel(be);
            }
            finally
            {
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
            }
        }

        /// <summary>
        /// 集合解除コマンド使用可判別
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>trueなら使用可能</returns>
        private static bool CanPhraseGroupReset(object parameter)
        {
            if (!Settings.Default.IsEditDaisy2)
            {
                return false;
            }
            // 共通判別
            if (!CanCommand.IsEditMode())
            {
                return false;
            }

            // 固有判別
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            if (vm == null)
            {
                return false;
            }
            // 一つ以上選択されているのはわかり切っている
            if (vm.SelectedItem == null)
            {
                return false;
            }
            // １つ以上選択できないが、明示的に選択している場合は、可能性はある。
            if (vm.ListViewControl.SelectedItems.Count > 1)
            {
                return false;
            }
            // フレーズ属性では、ここまで
            if (vm.SelectedItem.Type != PhraseTypes.Group)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 集合解除コマンド
        /// </summary>
        private static void OnPhraseGroupReset()
        {
            DaisyAuthoringSingleton.Instance.IsCommitLock = true;
            try
            {
                PhraseViewModel vm = WindowStateManager.PhraseViewModel;
                // Mirror of group set: the block is removed in the data store, the group in the
                // browser, then the item's model is reloaded.
                if (!DaisyAuthoringSingleton.Instance.RemoveBlockElement(vm.SelectedItem.Model.SyncID))
                {
                    throw new CommandExecuteException(ExecuteErrorType.DBAccess, "RemoveBlockElement");
                }
                if (!WindowStateManager.SentenceEditViewModel.BrowserControl.DeleteGroup(vm.SelectedItem.TextID))
                {
                    throw new CommandExecuteException(ExecuteErrorType.Exception, "SetGroup");
                }
                BaseElement be = DaisyAuthoringSingleton.Instance.GetPhraseElement(vm.SelectedItem.Model.SyncID);
                vm.SelectedItem.ChangeModel(be);
            }
            finally
            {
                DaisyAuthoringSingleton.Instance.IsCommitLock = false;
            }
        }
        #endregion

         #region サウンド波形変更
        /// <summary>
        /// シリアルオーディオ同期点移動コマンド使用可判別
        /// </summary>
        /// <param name="parameter">先行フレーズ、後進フレーズ、移動量 </param>
        /// <returns>trueなら使用可能</returns>
        private static bool CanSerialAudioSyncPointMove(object[] parameter)
        {
            // Only the length of the argument is checked here; the casts happen in the handler.
            if (3 != parameter.Length)
            {
                return false;
            }
            return true;
        }

        // 通常は使われない
        private static void OnSerialAudioSyncPointMove(object[] parameter)
        {
            TextElement prev = (TextElement)parameter[0];
            TextElement next = (TextElement)parameter[1];
            // Unboxing requires a boxed long; a boxed int would throw InvalidCastException.
            long off = (long)parameter[2];
            
            // 音声情報更新
            prev.VoiceLength += off;
            // Shifts the boundary between the two phrases by off: prev at offset 0 with length
            // 1000 and next at 1000 with 500, moved by 200, become prev 0 to 1200 and next 1200 to
            // 1500, so next's end stays put.
            next.VoiceOffset += off;
            next.VoiceLength -= off;

            AudioElement prea = new AudioElement();
            prea.SyncID = prev.SyncID;
            prea.AudioPath = prev.Voice;
            prea.MillsBegin = prev.VoiceOffset;
            prea.MillsEnd = prev.VoiceOffset + prev.VoiceLength;
            prea.Mark = prev.Mark;
            prea.Comment = prev.Comment;
            prea.SyncType = prev.SyncType;

            AudioElement nexa = new AudioElement();
            nexa.SyncID = next.SyncID;
            nexa.AudioPath = next.Voice;
            nexa.MillsBegin = next.VoiceOffset;
            nexa.MillsEnd = next.VoiceOffset + next.VoiceLength;
            nexa.Mark = next.Mark;
            nexa.Comment = next.Comment;
            // The later phrase always gets SyncType 1, while the earlier one keeps its own.
            nexa.SyncType = 1;

            DaisyAuthoringSingleton.Instance.SetAudioElements(new AudioElement[] { prea, nexa });

            // Commits explicitly, then reloads with the variant that reselects only when the
            // selected phrase moved, and redraws texts and the waveform data list.
            DaisyAuthoringSingleton.Instance.Commit();

            //アイテムの再ロード
            OnLoadItems_SyncMove(WindowStateManager.PhraseViewModel.SelectedPhraseID);
            
            //リンク情報の再取得
            List<TextElement> RenewPhrases = WindowStateManager.PhraseViewModel.GetAudioPhraseList();
            WindowStateManager.WaveformDisplayViewModel.DrawPhraseTexts(RenewPhrases);
            WindowStateManager.WaveformDisplayViewModel.SetWaveDataListCtrl(RenewPhrases);
        }

        #endregion

        /// <summary>
        /// ユーザー辞書コマンド使用可判別
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>trueなら使用可能</returns>
        private static bool CanUserDictionary(object parameter)
        {
            // システムTTSの場合は、ユーザー辞書は無効
            if (Settings.Default.RestrictedTtsFunction)
            {
                return false;
            }
            // 共通判別
            if (CanCommand.IsRecording())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ユーザー辞書コマンド
        /// </summary>
        private static void OnUserDictionary()
        {
            if (userDicProcess == null)
            {
                // Looks for the dictionary editor executable in the application's startup folder;
                // if it is missing, nothing happens.
                string exe_name = Path.Combine(System.Windows.Forms.Application.StartupPath, "VSDictionary.exe");

                if (File.Exists(exe_name))
                {
                    // A CSV file named like DicPath is passed to the editor in quotes when it
                    // exists; otherwise the editor starts without arguments.
                    string csv_path = Path.ChangeExtension(Settings.Default.DicPath, "csv");
                    if (File.Exists(csv_path))
                    {
                        userDicProcess = Process.Start(exe_name, "\"" + csv_path + "\"");
                    }
                    else
                    {
                        userDicProcess = Process.Start(exe_name);
                    }
                    // Waits on the calling thread until the editor exits, then reloads the user
                    // dictionary from DicPath before releasing the process.
                    userDicProcess.WaitForExit();
                    TtsSingleton.Instance.ChangeUserDic(Settings.Default.DicPath);

                    userDicProcess.Close();
                    userDicProcess.Dispose();
                    userDicProcess = null;

                    if (string.IsNullOrEmpty(csv_path))
                    {
                        // 前に空だったら、再確認
                        if (MessageManager.QuestionOKCancel(Resources.MessageQuestionTtsSetting) == MessageBoxResult.OK)
                        {
                            TtsSettingViewModel xvm = new TtsSettingViewModel();
                            CallWindowCommands.CallTtsSettingCommand.Execute(xvm); 
                        }
                    }
                }
            }
        }
        #endregion

        #region フレーズ同期コマンド定義
        /// <summary>
        /// フレーズ音声コピーコマンド使用可判別
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>trueなら使用可能</returns>
        private static bool CanCopyPhraseSound(object parameter)
        {
            if (!CanCommand.IsEditMode())
            {
                return false;
            }

            PhraseViewModel vm = WindowStateManager.PhraseViewModel;

            if (vm.SelectedItem == null)
            {
                return false;
            }

            // Copy, like unbind, needs a selected phrase with a voice file.
            if (string.IsNullOrEmpty(((TextElement)vm.SelectedItem.Model).Voice))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// フレーズ音声コピー
        /// </summary>
        private static void OnCopyPhraseSound()
        {
            WaveformDisplayViewModel wdvm = WindowStateManager.WaveformDisplayViewModel;
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            if (wdvm != null && vm != null)
            {
                // Copies the selected phrase's sound, identified by SyncID, inside the waveform
                // view model.
                wdvm.PhraseCopy(vm.SelectedPhraseID);
            }
        }

        /// <summary>
        /// フレーズ音声貼り付けコマンド使用可判別
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>trueなら使用可能</returns>
        private static bool CanPastePhraseSound(object parameter)
        {
            if (!CanCommand.IsEditMode())
            {
                return false;
            }

            if (WindowStateManager.PhraseViewModel.SelectedItem == null)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// 音声貼り付けコマンド
        /// </summary>
        private static void OnPastePhraseSound()
        {
            WaveformDisplayViewModel wdvm = WindowStateManager.WaveformDisplayViewModel;
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            if (wdvm != null && vm != null)
            {
                // Pastes into the selected phrase, passing its SyncID and the NaviID of its
                // section.
                wdvm.PhraseInsert(vm.SelectedPhraseID,vm.SelectedItem.Model.NaviID);
            }
        }

        /// <summary>
        /// フレーズ音声同期解除コマンド使用可判別
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>trueなら使用可能</returns>
        private static bool CanUnbindPhraseSound(object parameter)
        {
            if (!CanCommand.IsEditMode())
            {
                return false;
            }

            PhraseViewModel vm = WindowStateManager.PhraseViewModel;

            if (vm.SelectedItem == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(((TextElement)vm.SelectedItem.Model).Voice))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// フレーズ音声同期解除
        /// </summary>
        private static void OnUnbindPhraseSound()
        {
            WaveformDisplayViewModel wdvm = WindowStateManager.WaveformDisplayViewModel;
            PhraseViewModel vm = WindowStateManager.PhraseViewModel;
            // Releases the audio link of the selected phrase only.
            wdvm.PhraseDelete(vm.SelectedPhraseID);
        }

        /// <summary>
        /// フレーズ全て音声同期解除コマンド使用可判別
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>trueなら使用可能</returns>
        private static bool CanUnbindAllPhraseSound(object parameter)
        {
            if (!CanCommand.IsEditMode())
            {
                return false;
            }
            SectionViewModel vm = WindowStateManager.SectionViewModel;
            if (vm.SelectedItem == null)
            {
                return false;
            }

            // The section model's VoiceLength is parsed as an int: empty or "0" disables, "2000"
            // enables.
            if (String.IsNullOrEmpty(vm.SelectedItem.Model.VoiceLength) || int.Parse(vm.SelectedItem.Model.VoiceLength) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// フレーズ全て音声同期解除
        /// </summary>
        private static void OnUnbindAllPhraseSound()
        {
            // Unbinds the whole selected section in one call.
            WindowStateManager.WaveformDisplayViewModel.SectionDelete();
        }
        #endregion

        #region フレーズ波形編集

        #region 切り取りコマンド定義
        //---------------- <切り取りコマンドの" CanExecuteメソッド"> ----------------
        private static bool CanWaveformCut(object parameter)
        {
            //「常に使用不可能を除く編集可能状態」でなければ使用不可能
            if (!CanWaveformEdit()) { return false; }
            //範囲選択が行われていなければ使用不可能にする
            if (!WindowStateManager.WaveformDisplayViewModel.GetVal_RangeShowing()) { return false; }
            return true;
        }

        //---------------- <切り取りコマンドの" 実行処理"> ----------------
        private static void OnWaveformCut()
        {
            WaveformDisplayViewModel wvm =  WindowStateManager.WaveformDisplayViewModel;
            // Deletion runs only after a successful copy, so a failed copy leaves the audio
            // untouched; RangeDelete gets false here and true in the delete command.
            if (wvm.RangeCopy())
            {
                wvm.RangeDelete(false);
            }
        }
        #endregion

        #region コピーコマンド定義
        //---------------- <コピーコマンドの" CanExecuteメソッド"> ----------------
        private static bool CanWaveformCopy(object parameter)
        {
            //「常に使用不可能を除く編集可能状態」でなければ使用不可能
            if (!CanWaveformEdit()) { return false; }
            //範囲選択が行われていなければ使用不可能にする
            if (!WindowStateManager.WaveformDisplayViewModel.GetVal_RangeShowing()) { return false; }
            return true;
        }

        //---------------- <コピーコマンドの" 実行処理"> ----------------
        private static void OnWaveformCopy()
        {
            // Copying leaves the range display in place, unlike paste and delete.
            WindowStateManager.WaveformDisplayViewModel.RangeCopy();
        }
        #endregion

        #region 貼り付けコマンド定義
        //---------------- <貼り付けコマンドの" CanExecuteメソッド"> ----------------
        private static bool CanWaveformPaste(object parameter)
        {
            //「常に使用不可能を除く編集可能状態」でなければ使用不可能
            if (!CanWaveformEdit()){ return false; }
            //範囲選択が行われていれば使用不可能にする
            if (WindowStateManager.WaveformDisplayViewModel.GetVal_RangeShowing()) { return false; }
            return true;
        }

        //---------------- <貼り付けコマンドの" 実行処理"> ----------------
        private static void OnWaveformPaste()
        {
            // Paste, enabled only when no range is shown (the reverse of cut, copy and delete),
            // inserts first and then clears the range display.
            WindowStateManager.WaveformDisplayViewModel.RangeInsert();
            WindowStateManager.MainWindow.waveform.ClearRangeSet();
        }
        #endregion

        #region 削除コマンド定義
        //---------------- <削除コマンドの" CanExecuteメソッド"> ----------------
        private static bool CanWaveformDelete(object parameter)
        {
            //「常に使用不可能を除く編集可能状態」でなければ使用不可能
            if (!CanWaveformEdit()){ return false; }
            //範囲選択が行われていなければ使用不可能にする
            if (!WindowStateManager.WaveformDisplayViewModel.GetVal_RangeShowing()) { return false; }
            return true;
        }

        //---------------- <削除コマンドの" 実行処理"> ----------------
        private static void OnWaveformDelete()
        {
            WindowStateManager.WaveformDisplayViewModel.RangeDelete(true);
            // Deletes with true and then clears the range display.
            WindowStateManager.MainWindow.waveform.ClearRangeSet();
        }
        #endregion

        #region その他（波形操作の可否判定）
        /// <summary>
        /// 「常に使用不可能を除く」編集可能判定処理
        /// 音声再生中以外で選択フレーズが有り、同期音声が存在していて、ビューモデルの波形ビューが設定済みで編集モードの時に「true」を返す
        /// </summary>
        /// <returns></returns>
        private static bool CanWaveformEdit()
        {
            //再生状態でなく
            if (PlaySoundSingleton.Instance.PlayStatus != PlaySoundSingleton.PLAY_STATUS.Stop)
            {
                return false;
            }

            // The audio lookup below queries the data store each time any of the four waveform
            // commands is evaluated.
            PhraseViewModel phrVM = WindowStateManager.PhraseViewModel;
            if (phrVM == null || phrVM.SelectedItem == null)
            {
                return false;
            }

            //フレーズに音声設定済みで
            if (DaisyAuthoringSingleton.Instance.GetAudioElement(phrVM.SelectedItem.Model.SyncID) as AudioElement == null)
            {
                return false;
            }

            //ビューモデルの波形ビューは設定済みで
            if (WindowStateManager.WaveformDisplayViewModel == null)
            {
                return false;
            }

            if (!CanCommand.IsEditMode())
            {
                return false;
            }

            return true;
        }
        #endregion
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// Reports whether the IDs mix phrases with and without a voice file; fewer than two IDs
        /// give false.
        /// </summary>
        private static bool IsMixPhrase(string[] ids)
        {
            if (1 < ids.Length)
            {
                PhraseViewModel vm = WindowStateManager.PhraseViewModel;
                bool tts = false;
                bool audio = false;
                foreach (string id in ids)
                {
                    // The flag named tts is set for a phrase with a Voice and audio for one
                    // without; A with a Voice followed by B without sets both and returns true at
                    // B.
                    if (!String.IsNullOrEmpty(((TextElement)vm.FindItemByTextID(id).Model).Voice)) tts = true;
                    else audio = true;

                    if (tts && audio)
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Checks that the audio of the given phrases forms one contiguous run within one file;
        /// fewer than two IDs pass.
        /// </summary>
        private static bool IsSeqAudio(string[] ids, bool sort)
        {
            if (1 < ids.Length)
            {
                PhraseViewModel vm = WindowStateManager.PhraseViewModel;
                if (sort)
                {
                    List<string> list = new List<string>();
                    foreach (PhraseViewModel.ViewModelItem item in vm.Items)
                    {
                        // With sort, the IDs are rebuilt in list order, which also drops IDs not
                        // found in the list.
                        if (ids.Contains(item.TextID)) list.Add(item.TextID);
                    }
                    ids = list.ToArray();
                }
                long pos = 0;
                string file = string.Empty;
                foreach (string id in ids)
                {
                    TextElement element = (TextElement)vm.FindItemByTextID(id).Model;
                    // Phrases with neither voice length nor file are skipped and do not move pos.
                    if (0 < element.VoiceLength || !String.IsNullOrEmpty(element.Voice))
                    {
                        if (String.IsNullOrEmpty(file))
                            file = element.Voice;
                        else if (!file.Equals(element.Voice) || element.VoiceOffset != pos)
                            return false;
                        // Each phrase must start where the previous one ended: A at offset 0 with
                        // length 1000 then B at 1000 passes, B at 1200 fails; the first audio
                        // phrase only fixes the file.
                        pos = element.VoiceOffset + element.VoiceLength;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// フレーズアイテムロードを行います(見出しフレーズ移動用)
        /// </summary>
        private static void OnLoadItems_SyncMove(string selectedID)
        {
            // Like OnLoadItems(string), but remembers the selected item's number first and
            // reassigns the selection only when the match now has a different number.
            Cursor cursor = WindowStateManager.MainWindow.Cursor;
            try
            {
                WindowStateManager.MainWindow.Cursor = Cursors.Wait;

                PhraseViewModel vm = WindowStateManager.PhraseViewModel;
                if (vm == null)
                {
                    return;
                }

                TextEditCommands.IsSuspendSelectPhrase = true;
                try
                {
                    //  ツリー切替のロードループ中断用フラグ
                    vm.IsPlayEnabled = false;
                    int selectIndex = 0;
                    if(vm.SelectedItem != null)
                    {
                        // Without a selection the remembered number is 0.
                        selectIndex = vm.SelectedItem.No;
                    }

                    vm.Items.Clear();

                    SectionViewModel sectionVM = WindowStateManager.SectionViewModel;
                    if (sectionVM == null || sectionVM.SelectedItem == null || 0 == sectionVM.Items.Count)
                    {
                        return;
                    }

                    List<BaseElement> phraseElements = DaisyAuthoringSingleton.Instance.GetPhraseElements(sectionVM.SelectedItem.Model.NaviID);
                    PhraseViewModel.ViewModelItem selectedItem = null;
                    for (int i = 0; i < phraseElements.Count; i++)
                    {
                        PhraseViewModel.ViewModelItem item = new PhraseViewModel.ViewModelItem(i + 1, phraseElements[i]);
                        vm.Items.Add(item);
                        if ((selectedID != null) && (selectedID.Equals(item.Model.SyncID)))
                        {
                            selectedItem = item;
                        }
                    }

                    vm.AddNewItem();
                    if (selectedItem != null)
                    {
                        //見出しフレーズの場合(移動用)
                        if (selectedItem.No != selectIndex)
                        {
                            // With No 5 selected, a match still numbered 5 is not reassigned,
                            // while a match now numbered 6 is selected.
                            vm.SelectedItem = selectedItem;
                        }
                    }
                    else if (vm.Items.Count > 0)
                    {
                        // No match falls back to the first item, as in the other loaders.
                        vm.SelectedItem = vm.Items[0];
                    }

                    // 章の時間を更新する。(メインコントロールに反映しないので直接更新する）
                    long sum = WindowStateManager.PhraseViewModel.GetSumPhraseListVoiceLength();
                    // The section's total time is refreshed as in OnLoadItems(string).
                    WindowStateManager.SectionViewModel.SelectedItem.VoiceLength = sum.ToString();
                }
                finally
                {
                    TextEditCommands.IsSuspendSelectPhrase = false;
                    vm.IsPlayEnabled = true;
                }
            }
            finally
            {
                WindowStateManager.MainWindow.Cursor = cursor;
            }
        }
        #endregion
    }
}
