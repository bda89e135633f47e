/*
 * Implements the text editor's commands as static command objects, each created on first access,
 * whose execute and can-execute callbacks work on the browser control and view models that
 * WindowStateManager holds. Selecting a phrase saves the document on screen before the browser
 * moves to another file, and every save turns the browser DOM into XHTML and writes it through
 * XDocument. Background saves fetch the DOM under a read lock and write under the write lock of
 * one shared ReaderWriterLockSlim. Copy fills a static snapshot of the selection and puts it on
 * the clipboard under a product-name key; the HTML paste handler uses the snapshot only when the
 * clipboard still holds that exact encoded string. All three paste handlers (HTML, plain text,
 * rich text) send their converted body HTML through OnPasteBrowser, and search walks the sections
 * in the chosen direction, wrapping at either end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;


using Velvevio.Controls.Browser;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Operation;
using Velvevio.Utility.Content.Single.Authoring;
using Velvevio.Utility.Content.Single.Authoring.Html;
using Velvevio.Utility.Event;

using Velvevio.Renlevan.Authoring.Properties;


namespace Velvevio.Renlevan.Authoring.Commands
{
    /// <summary>
    /// 文章編集に関するコマンドのクラス。
    /// </summary>
    public static class TextEditCommands
    {
        #region フィールド

        /// <summary>スキップ可能要素として扱うテキスト種別のビットマスク</summary>
        private const int SkippableTextTypeMask = 0xBFC00;

        /// <summary>ブロック要素として扱うテキスト種別のビットマスク</summary>
        private const int BlockTextTypeMask = 0x100;

        /// <summary>文書エディタでフレーズが選択された時に実行されるコマンドフィールド</summary>
        private static BaseCommand selectPhraseCommand = null;

        /// <summary>文章編集画面で実行される保存コマンド</summary>
        private static BaseCommandGenericArg<string> saveCommand = null;

        /// <summary>文章編集画面表示中のbodyが変更された時点で実行される非同期保存コマンド</summary>
        private static BaseCommandGenericArg<string> saveAsyncCommand = null;

        /// <summary>文章編集画面で表示している文書を、全て保存するためのコマンド</summary>
        private static BaseCommand saveAllCommand = null;

        /// <summary>文章編集画面で表示している文書の文節タイプを変更するためのコマンド</summary>
        private static BaseCommandGenericArg<string[]> phraseTypeChangedCommand = null;

        /// <summary>文章を分割するためのコマンド</summary>
        private static BaseCommand sentenceCommand = null;

        /// <summary>文章編集画面で表示している文書に対して、文字列を挿入するコマンド</summary>
        private static BaseCommandGenericArg<object[]> insertCommand = null;

        /// <summary>文章編集画面で表示している文書から、文字列を削除するコマンド</summary>
        private static BaseCommandGenericArg<string[]> removeCommand = null;

        /// <summary>文章編集画面で表示している文書から、文字列を結合するコマンド</summary>
        private static BaseCommandGenericArg<string[]> combineCommand = null;

        /// <summary>文章編集画面で表示している文書から、文字列を検索するコマンド</summary>
        private static BaseCommandGenericArg<object[]> searchCommand = null;

        /// <summary>文章編集画面で表示している文書で、状態を戻すコマンド</summary>
        private static BaseCommand undoCommand = null;
        
        /// <summary>
        /// Cancel flag shared by OnSearch and OnSearchCancel. OnSearch sets it to false when it
        /// starts, and both the section loop and the per-section HtmlSearch cancel callback read
        /// it. After a cancel it stays true until the next search begins.
        /// </summary>
        private static bool isSearchCancel = false;

        /// <summary>検索を中止するコマンド</summary>
        private static BaseCommand searchCancelCommand = null;
        /// <summary>文章編集画面で表示している文書で、状態を進めるコマンド</summary>
        private static BaseCommand redoCommand = null;

        /// <summary>フォント変更のコマンド</summary>
        private static BaseCommandGenericArg<string> fontSizeChangedCommand = null;

        /// <summary>フォントファミリー変更のコマンド</summary>
        private static BaseCommandGenericArg<string> fontFamilyChangedCommand = null;

        /// <summary>読みの表示/非表示切替コマンド</summary>
        private static BaseCommandGenericArg<object> pronunciationChangedCommand = null;

        /// <summary>ルビの表示/非表示切替コマンド</summary>
        private static BaseCommandGenericArg<object> rubyVisibleChangedCommand = null;

        /// <summary>括弧付きルビの表示/非表示切替コマンド</summary>
        private static BaseCommandGenericArg<object> textuallyRubyVisibleChangedCommand = null;

        /// <summary>枠の表示/非表示切替コマンド</summary>
        private static BaseCommandGenericArg<object> borderVisibleChangedCommand = null;

        /// <summary>文節タグの枠の表示色変更コマンド</summary>
        private static BaseCommandGenericArg<int[]> borderColorChangedCommand = null;

        /// <summary>段落タグの枠の表示色変更コマンド</summary>
        private static BaseCommandGenericArg<int[]> paragraphBorderColorChangedCommand = null;

        /// <summary>セクションタグの枠の表示色変更コマンド</summary>
        private static BaseCommandGenericArg<int[]> sectionBorderColorChangedCommand = null;

        /// <summary>スキップ可能要素タグの枠の表示色変更コマンド</summary>
        private static BaseCommandGenericArg<int[]> skippableBorderColorChangedCommand = null;

        /// <summary>グループタグの枠の表示色変更コマンド</summary>
        private static BaseCommandGenericArg<int[]> groupBorderColorChangedCommand = null;

        /// <summary>切り取り指定の場合に実行されるコマンド</summary>
        private static PlayStopBaseCommand cutCommand = null;

        /// <summary>コピー指定の場合に実行されるコマンド</summary>
        private static PlayStopBaseCommand copyCommand = null;

        /// <summary>文章をコピーするためのコマンド</summary>
        private static PlayStopBaseCommand textCopyCommand = null;

        /// <summary>貼り付け指定の場合に実行されるコマンド</summary>
        private static PlayStopBaseCommand pasteCommand = null;

        /// <summary>文章（HTML形式）を貼り付けるためのコマンド</summary>
        private static PlayStopBaseCommandGenericArg<object> htmlPasteCommand = null;

        /// <summary>文章（Text形式）を貼り付けるためのコマンド</summary>
        private static PlayStopBaseCommandGenericArg<object> textPasteCommand = null;

        /// <summary>文章（リッチテキスト形式）を貼り付けるためのコマンド</summary>
        private static PlayStopBaseCommandGenericArg<object> richTextPasteCommand = null;

        /// <summary>文書エディタでのフレーズチェンジ時の音声の再生を抑制するかしないかのフラグ</summary>
        private static bool isSuspendSelectPhrase = false;

        /// <summary>既にnativeライブラリーを見つけたフラグ</summary>
        private static bool findNativeLibrary = false;

        /// <summary>ロックオブジェクト</summary>
        private static ReaderWriterLockSlim rwlock = new ReaderWriterLockSlim();

        #endregion フィールド

        #region コンストラクタ

        /// <summary>
        /// 静的メンバ変数を初期化する。<br />
        /// 静的コンストラクタのこと。
        /// </summary>
        static TextEditCommands()
        {
            // イベントを追加
            DaisyAuthoringSingleton.Instance.RestoreSelectionTextEvent += new EventHandler(Instance_RestoreSelectionTextEvent);

            // 本文・ファイルの戻す／やり直すを反映する
            HtmlUndoRedo htmlUndoRedo = new HtmlUndoRedo();
            // The static constructor runs once, so one HtmlUndoRedo instance receives every undo
            // and redo notification for text and files for the rest of the process.
            DaisyAuthoringSingleton.Instance.UndoTextChangedEvent += htmlUndoRedo.UndoTextChanged;
            DaisyAuthoringSingleton.Instance.RedoTextChangedEvent += htmlUndoRedo.RedoTextChanged;
            DaisyAuthoringSingleton.Instance.UndoFileChangedEvent += htmlUndoRedo.UndoFileChanged;
            DaisyAuthoringSingleton.Instance.RedoFileChangedEvent += htmlUndoRedo.RedoFileChanged;
            // These events are reached through the type name, so they are static, and the shared
            // HtmlUndoRedo handles image removal and backup-file removal for both file operations
            // and text operations.
            OperationItemFile.RemoveImage += htmlUndoRedo.RemoveImage;
            OperationItemFile.RemoveBackupFiles += htmlUndoRedo.RemoveBackupFiles;
            OperationItemText.RemoveBackupFiles += htmlUndoRedo.RemoveBackupFiles;

            // The path is resolved against the application's base directory when the class is
            // first touched, and is checked only once. While it is false, CanUndo and CanRedo
            // always return false. The handler subscribed above stays attached for the life of the
            // process.
            findNativeLibrary = File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VelvevioNativeLibrary.dll"));

        }

        #endregion コンストラクタ

        #region プロパティ

        /// <summary>文書エディタでフレーズが選択された時に実行されるコマンド</summary>
        public static BaseCommand SelectPhraseCommand
        {
            // The ?? assignment builds the command on the first get and returns that same instance
            // on later gets, so every binding shares one command object. Most of the command
            // properties below use the same pattern.
            get { return TextEditCommands.selectPhraseCommand ?? (TextEditCommands.selectPhraseCommand = new BaseCommand(OnSelectPhrase)); }
        }

        /// <summary>文章編集画面で実行される保存コマンド</summary>
        public static BaseCommandGenericArg<string> SaveCommand
        {
            get { return TextEditCommands.saveCommand ?? (TextEditCommands.saveCommand = new BaseCommandGenericArg<string>(OnSaveDocument)); }
        }

        /// <summary>文章編集画面表示中のbodyが変更された時点で実行される非同期保存コマンド</summary>
        public static BaseCommandGenericArg<string> SaveAsyncCommand
        {
            get { return TextEditCommands.saveAsyncCommand ?? (TextEditCommands.saveAsyncCommand = new BaseCommandGenericArg<string>(OnSaveDocumentAsync)); }
        }

        /// <summary>文章編集画面で表示している文書を、全て保存するためのコマンド</summary>
        public static BaseCommand SaveAllCommand
        {
            get { return TextEditCommands.saveAllCommand ?? (TextEditCommands.saveAllCommand = new BaseCommand(OnSaveAllDocument)); }
        }

        /// <summary>文章編集画面で表示している文書の文節タイプを変更するためのコマンド</summary>
        public static BaseCommandGenericArg<string[]> PhraseTypeChangedCommand
        {
            // Unlike the insert, remove and combine commands, this command and the save commands
            // are built without the CanTextEdit check.
            get { return TextEditCommands.phraseTypeChangedCommand ?? (TextEditCommands.phraseTypeChangedCommand = new BaseCommandGenericArg<string[]>(OnPhraseTypeChanged)); }
        }

        /// <summary>文章を分割するためのコマンド</summary>
        public static BaseCommand SentenceCommand
        {
            get
            {
                // The long form is needed only so IsUndoRedoMode can be set in an object
                // initializer. In this class only this command and PasteCommand set that flag.
                if (TextEditCommands.sentenceCommand == null)
                {
                    TextEditCommands.sentenceCommand = new BaseCommand(OnSentence, CanTextEdit)
                    {
                        IsUndoRedoMode = true,
                    };
                }

                return TextEditCommands.sentenceCommand;
            }
        }

        /// <summary>文章編集画面で表示している文書に対して、文字列を挿入するコマンド</summary>
        public static BaseCommandGenericArg<object[]> InsertCommand
        {
            // Insert, remove, combine, cut, copy and every paste command share CanTextEdit, which
            // passes the decision to CanCommand.IsTextEditMode.
            get { return TextEditCommands.insertCommand ?? (TextEditCommands.insertCommand = new BaseCommandGenericArg<object[]>(OnInsert, CanTextEdit)); }
        }

        /// <summary>文章編集画面で表示している文書から、文字列を削除するコマンド</summary>
        public static BaseCommandGenericArg<string[]> RemoveCommand
        {
            get { return TextEditCommands.removeCommand ?? (TextEditCommands.removeCommand = new BaseCommandGenericArg<string[]>(OnRemove, CanTextEdit)); }
        }

        /// <summary>文章編集画面で表示している文書から、文字列を結合するコマンド</summary>
        public static BaseCommandGenericArg<string[]> CombineCommand
        {
            get { return TextEditCommands.combineCommand ?? (TextEditCommands.combineCommand = new BaseCommandGenericArg<string[]>(OnCombine, CanTextEdit)); }
        }

        /// <summary>文章編集画面で表示している文書から、文字列を検索するコマンド</summary>
        public static BaseCommandGenericArg<object[]> SearchCommand
        {
            get { return TextEditCommands.searchCommand ?? (TextEditCommands.searchCommand = new BaseCommandGenericArg<object[]>(OnSearch)); }
        }

        /// <summary>文章編集画面で表示している文書で、状態を戻すコマンド</summary>
        public static BaseCommand UndoCommand
        {
            // The backing field is typed BaseCommand, so storing a PlayStopBaseCommand here
            // compiles only because that class derives from BaseCommand. The same applies to
            // RedoCommand.
            get { return TextEditCommands.undoCommand ?? (TextEditCommands.undoCommand = new PlayStopBaseCommand(OnUndo, CanUndo)); }
        }

        /// <summary>検索を中止するコマンド</summary>
        public static BaseCommand SearchCancelCommand
        {
            // Executing this command only sets isSearchCancel. OnSearch reads that flag between
            // sections and through the HtmlSearch cancel callback.
            get { return TextEditCommands.searchCancelCommand ?? (TextEditCommands.searchCancelCommand = new BaseCommand(OnSearchCancel)); }
        }

        /// <summary>文章編集画面で表示している文章で、状態を進めるコマンド</summary>
        public static BaseCommand RedoCommand
        {
            get { return TextEditCommands.redoCommand ?? (TextEditCommands.redoCommand = new PlayStopBaseCommand(OnRedo, CanRedo)); }
        }

        /// <summary>フォント変更のコマンド</summary>
        public static BaseCommandGenericArg<string> FontSizeChangedCommand
        {
            // CanFontSizeChanged receives the same string that OnFontSizeChanged later gets:
            // "larger", "smaller" or a FontSizeEnum name.
            get { return TextEditCommands.fontSizeChangedCommand ?? (TextEditCommands.fontSizeChangedCommand = new BaseCommandGenericArg<string>(OnFontSizeChanged, CanFontSizeChanged)); }
        }

        /// <summary>フォントファミリー変更のコマンド</summary>
        public static BaseCommandGenericArg<string> FontFamilyChangedCommand
        {
            get { return TextEditCommands.fontFamilyChangedCommand ?? (TextEditCommands.fontFamilyChangedCommand = new BaseCommandGenericArg<string>(OnFontFamilyChanged)); }
        }

        /// <summary>読みの表示/非表示切替コマンド</summary>
        public static BaseCommandGenericArg<object> PronunciationChangedCommand
        {
            get { return TextEditCommands.pronunciationChangedCommand ?? (TextEditCommands.pronunciationChangedCommand = new BaseCommandGenericArg<object>(OnPronunciationChanged)); }
        }

        /// <summary>ルビの表示/非表示切替コマンド</summary>
        public static BaseCommandGenericArg<object> RubyVisibleChangedCommand
        {
            get { return TextEditCommands.rubyVisibleChangedCommand ?? (TextEditCommands.rubyVisibleChangedCommand = new BaseCommandGenericArg<object>(OnRubyVisibleChanged)); }
        }

        /// <summary>括弧付きルビの表示/非表示切替コマンド</summary>
        public static BaseCommandGenericArg<object> TextuallyRubyVisibleChangedCommand
        {
            get { return TextEditCommands.textuallyRubyVisibleChangedCommand ?? (TextEditCommands.textuallyRubyVisibleChangedCommand = new BaseCommandGenericArg<object>(OnTextuallyRubyVisibleChanged)); }
        }

        /// <summary>枠の表示/非表示切替コマンド</summary>
        public static BaseCommandGenericArg<object> BorderVisibleChangedCommand
        {
            get { return TextEditCommands.borderVisibleChangedCommand ?? (TextEditCommands.borderVisibleChangedCommand = new BaseCommandGenericArg<object>(OnBorderVisibleChanged)); }
        }

        /// <summary>文節タグの枠の表示色変更コマンド</summary>
        public static BaseCommandGenericArg<int[]> BorderColorChangedCommand
        {
            get { return TextEditCommands.borderColorChangedCommand ?? (TextEditCommands.borderColorChangedCommand = new BaseCommandGenericArg<int[]>(OnBorderColorChanged)); }
        }

        /// <summary>段落タグの枠の表示色変更コマンド</summary>
        public static BaseCommandGenericArg<int[]> ParagraphBorderColorChangedCommand
        {
            get { return TextEditCommands.paragraphBorderColorChangedCommand ?? (TextEditCommands.paragraphBorderColorChangedCommand = new BaseCommandGenericArg<int[]>(OnParagraphBorderColorChanged)); }
        }

        /// <summary>セクションタグの枠の表示色変更コマンド</summary>
        public static BaseCommandGenericArg<int[]> SectionColorChangedCommand
        {
            // The public name is SectionColorChangedCommand, but it is backed by
            // sectionBorderColorChangedCommand and runs OnSectionBorderColorChanged, which sets
            // the heading box color.
            get { return TextEditCommands.sectionBorderColorChangedCommand ?? (TextEditCommands.sectionBorderColorChangedCommand = new BaseCommandGenericArg<int[]>(OnSectionBorderColorChanged)); }
        }

        /// <summary>スキップ可能要素タグの枠の表示色変更コマンド</summary>
        public static BaseCommandGenericArg<int[]> SkippableBorderColorChangedCommand
        {
            get { return TextEditCommands.skippableBorderColorChangedCommand ?? (TextEditCommands.skippableBorderColorChangedCommand = new BaseCommandGenericArg<int[]>(OnSkippableBorderColorChanged)); }
        }

        /// <summary>グループタグの枠の表示色変更コマンド</summary>
        public static BaseCommandGenericArg<int[]> GroupBorderColorChangedCommand
        {
            get { return TextEditCommands.groupBorderColorChangedCommand ?? (TextEditCommands.groupBorderColorChangedCommand = new BaseCommandGenericArg<int[]>(OnGroupBorderColorChanged)); }
        }

        /// <summary>切り取り指定の場合に実行されるコマンド</summary>
        public static PlayStopBaseCommand CutCommand
        {
            // Cut and both copy commands are PlayStopBaseCommand instances gated by CanTextEdit.
            // OnCut and OnCopy also check for a selected string themselves.
            get { return TextEditCommands.cutCommand ?? (TextEditCommands.cutCommand = new PlayStopBaseCommand(OnCut, CanTextEdit)); }
        }

        /// <summary>文章をコピーするためのコマンド</summary>
        public static PlayStopBaseCommand TextCopyCommand
        {
            get { return TextEditCommands.textCopyCommand ?? (TextEditCommands.textCopyCommand = new PlayStopBaseCommand(OnTextCopy, CanTextEdit)); }
        }

        /// <summary>コピー指定の場合に実行されるコマンド</summary>
        public static PlayStopBaseCommand CopyCommand
        {
            get { return TextEditCommands.copyCommand ?? (TextEditCommands.copyCommand = new PlayStopBaseCommand(OnCopy, CanTextEdit)); }
        }

        /// <summary>貼り付け指定の場合に実行されるコマンド</summary>
        public static PlayStopBaseCommand PasteCommand
        {
            get
            {
                if (TextEditCommands.pasteCommand == null)
                {
                    TextEditCommands.pasteCommand = new PlayStopBaseCommand(OnPaste, CanTextEdit)
                    {
                        IsUndoRedoMode = true,
                    };
                }

                return TextEditCommands.pasteCommand;
            }
        }

        /// <summary>文章（HTML形式）を貼り付けるためのコマンド</summary>
        public static BaseCommandGenericArg<object> HtmlPasteCommand
        {
            // The field holds a PlayStopBaseCommandGenericArg<object>, and the property exposes it
            // as the base generic command type. The text and rich-text paste commands do the same.
            get { return TextEditCommands.htmlPasteCommand ?? (TextEditCommands.htmlPasteCommand = new PlayStopBaseCommandGenericArg<object>(OnHtmlPaste, CanTextEdit)); }
        }

        /// <summary>文章（Text形式）を貼り付けるためのコマンド</summary>
        public static BaseCommandGenericArg<object> TextPasteCommand
        {
            get { return TextEditCommands.textPasteCommand ?? (TextEditCommands.textPasteCommand = new PlayStopBaseCommandGenericArg<object>(OnTextPaste, CanTextEdit)); }
        }

        /// <summary>文章（リッチテキスト形式）を貼り付けるためのコマンド</summary>
        public static BaseCommandGenericArg<object> RichTextPasteCommand
        {
            get { return TextEditCommands.richTextPasteCommand ?? (TextEditCommands.richTextPasteCommand = new PlayStopBaseCommandGenericArg<object>(OnRichTextPaste, CanTextEdit)); }
        }

        /// <summary>コピーした文章（タグ付き）</summary>
        public static string CopyText { get; set; }

        /// <summary>コピーした文章（タグ付き、文字参照）</summary>
        public static string CopyTextNumCharRef { get; set; }

        /// <summary>コピー元のプロジェクト</summary>
        public static ProjectElement CopyProject { get; set; }

        /// <summary>コピー元の要素リスト</summary>
        public static BaseElement[] CopyTextElements { get; set; }

        /// <summary>コピー元のスキップ可能要素リスト</summary>
        public static BaseElement[] CopySkippableElements { get; set; }

        /// <summary>コピー元の音声要素リスト</summary>
        public static BaseElement[] CopyAudioElements { get; set; }

        /// <summary>コピー元の画像リンクのパス</summary>
        public static string[] CopyImagePath { get; set; }

        /// <summary>文書エディタでのフレーズチェンジ時の音声の再生を抑制するかしないかのフラグ</summary>
        public static bool IsSuspendSelectPhrase
        {
            get { return TextEditCommands.isSuspendSelectPhrase; }
            // Setting the flag to false, even when it is already false, calls OnSelectPhrase at
            // once, so the current phrase selection is processed again (a possible save and
            // navigation). Setting it to true changes nothing else.
            set
            {
                TextEditCommands.isSuspendSelectPhrase = value;

                if (!TextEditCommands.isSuspendSelectPhrase)
                {
                    // 現在、選択しているフレーズを明示的にもう 1 度選択状態にして、再生を促す。
                    TextEditCommands.OnSelectPhrase();
                }
            }
        }

        /// <summary>Undo/Redoをロックをするかのフラグ</summary>
        /// <remarks>
        /// Undo/Redoコマンドを同時に複数実行されるのを防ぐ為、
        /// 実行中のUndo/Redoコマンドが終わるまでUndo/Redoコマンドは実行させない様にするロックのフラグプロパティ
        /// </remarks>
        private static bool IsUndoRedoLock { get; set; }

        #endregion プロパティ

        #region イベント

        /// <summary>
        /// 強制的に選択文章を復元する要求イベント
        /// </summary>
        /// <param name="sender">イベント呼出し元</param>
        /// <param name="e">E</param>
        static void Instance_RestoreSelectionTextEvent(object sender, EventArgs e)
        {
            // PhraseViewModel is used without a null check here. The selection is restored only
            // when the phrase list has at least one item.
            var phrase = WindowStateManager.PhraseViewModel;
            if (0 < phrase.Items.Count)
            {
                // This goes through the command rather than calling OnSelectPhrase directly.
                // OnSelectPhrase still returns at once while IsSuspendSelectPhrase is true.
                TextEditCommands.SelectPhraseCommand.Execute();
            }
        }

        #endregion イベント

        #region メソッド

        #region CanXxxxxイベントコールバック関数群

        /// <summary>「戻す」コマンド実行可能か判断する</summary>
        /// <param name="parameter">コマンドパラメータ</param>
        /// <returns>True:実行可能 False:実行不可能</returns>
        private static bool CanUndo(object parameter)
        {
            // The guards are checked in order and the first one that matches returns false. The
            // singleton's CanUndo is consulted only when none of them block. The parameter is
            // never read.
            if (!findNativeLibrary)
            {
                return false;
            }

            // 読込保護が有効かどうか
            if (CanCommand.IsBackupMode())
            {
                return false;
            }

            // 録音中かどうか
            if (CanCommand.IsRecording())
            {
                return false;
            }

            // ロック状態のかどうか
            if (IsUndoRedoLock)
            {
                // OnUndo and OnRedo keep this flag true for their whole run, including the message
                // pumping in their finally blocks, so both commands report that they cannot run
                // during that time.
                return false;
            }

            // PDFビュワー表示中かどうか
            if (CanCommand.IsPDFViewerMode())
            {
                return false;
            }

            // 再生オーダー設定ダイアログ表示中
            if (CanCommand.IsOpenPlayOderDialog())
            {
                return false;
            }

            // 「戻す」コマンドを実行できるか
            return DaisyAuthoringSingleton.Instance.CanUndo;
        }

        /// <summary>「進む」コマンド実行可能か判断する</summary>
        /// <param name="parameter">コマンドパラメータ</param>
        /// <returns>True:実行可能 False:実行不可能</returns>
        private static bool CanRedo(object parameter)
        {
            // Same guard chain as CanUndo, in the same order. Only the final property differs.
            if (!findNativeLibrary)
            {
                return false;
            }

            // 読込保護が有効かどうか
            if (CanCommand.IsBackupMode())
            {
                return false;
            }

            // 録音中かどうか
            if (CanCommand.IsRecording())
            {
                return false;
            }

            // ロック状態のかどうか
            if (IsUndoRedoLock)
            {
                return false;
            }

            // PDFビュワー表示中かどうか
            if (CanCommand.IsPDFViewerMode())
            {
                return false;
            }

            // 再生オーダー設定ダイアログ表示中
            if (CanCommand.IsOpenPlayOderDialog())
            {
                return false;
            }

            // 「進む」コマンドを実行できるか
            return DaisyAuthoringSingleton.Instance.CanRedo;
        }

        /// <summary>本文編集処理が実行できるか判断する。</summary>
        /// <param name="value">コマンドパラメータ</param>
        /// <returns>編集処理を実行できる場合はtrue。</returns>
        private static bool CanTextEdit(object value)
        {
            // 状態対応コマンド可能判定へ委譲する
            return CanCommand.IsTextEditMode();
        }

        #endregion CanXxxxxイベントコールバック関数群

        #region OnXxxxxイベントコールバック関数群

        #region フレーズ選択

        /// <summary>
        /// 文書エディタでフレーズが選択された時に呼び出されるイベントコールバック関数<br />
        /// </summary>
        private static void OnSelectPhrase()
        {
            // フレーズ選択時の音声メッセージ再生が抑制されている場合は
            // 処理を中止する
            if (TextEditCommands.IsSuspendSelectPhrase) return;

            // The method returns without doing anything when there is no edit view model or
            // browser control.
            SentenceEditViewModel model = WindowStateManager.SentenceEditViewModel;
            if (model == null) return;
            if (model.BrowserControl == null) return;

            // The section view model matters only when no phrase is selected, to tell a selected
            // heading apart from an empty selection.
            SectionViewModel section = WindowStateManager.SectionViewModel;

            PhraseViewModel phrase = WindowStateManager.PhraseViewModel;
            // No phrase selected: the branch either clears the highlight and keeps the page, or
            // saves the page and clears the browser source.
            if (phrase == null || phrase.SelectedItem == null)
            {
                // 見出し選択時
                if (section != null && section.SelectedItem != null)
                {
                    // With a heading selected and no image in the browser, only the highlight is
                    // removed. The document stays loaded and nothing is saved.
                    var image = model.BrowserControl.GetImage();
                    if (image == null)
                    {
                        // browserにハイライトが表示されている場合は削除
                        model.BrowserControl.ClearSingleHighlight();
                        return;
                    }
                }

                // ブラウザに不正なソースが挿入されていることを防ぐために、表示中のsourceを削除する。
                if (model.BrowserControl.IsDocumentCompleated)
                {
                    // 保存処理を実行
                    TextEditCommands.SaveCommand.Execute(string.Empty);
                }

                // The save above must run first, because OnSaveDocument takes the target path from
                // Source.LocalPath. Clearing Source before it would leave no path to write to.
                model.BrowserControl.Source = null;

                return;
            }

            // before stays null until the browser has finished loading, so a half-loaded page
            // never matches after and the code takes the reload path.
            Uri before = null;
            if (model.BrowserControl.IsDocumentCompleated)
            {
                // A new Uri is built from AbsoluteUri so that Equals below compares the loaded
                // address with the phrase's DocumentURL.
                before = new Uri(model.BrowserControl.Source.AbsoluteUri);
            }

            // after is built from DocumentURL, which File.Exists below also checks as a local file
            // path.
            Uri after = new Uri(phrase.SelectedItem.DocumentURL);
            // どちらも表示されていない場合
            if (before == null && after == null) return;

            // メイン画面上で表示されている文書がない場合、
            if (before != null && after == null)
            {
                // 保存処理を実行
                if (model.BrowserControl.IsDocumentCompleated)
                {
                    TextEditCommands.SaveCommand.Execute(string.Empty);
                }

                // ブラウザに不正なソースが挿入されていることを防ぐために、表示中のsourceを削除する。
                model.BrowserControl.Source = null;

                return;
            }

            // 表示する必要がある文書がなかったら
            if (after != null
                && !File.Exists(phrase.SelectedItem.DocumentURL)
            )
            {
                // ファイルが見つからない。
                MessageManager.Error(Resources.MessageErrorTextFileNotFoundDelSectionMessage);
                // When the file is missing, an error is shown and the browser keeps the document
                // it already had. Nothing is saved.
                return;
            }

            // 現在、表示されている文書とフレーズ要素が同じ文書だったら
            if (before != null && before.Equals(after))
            {
                // フレーズ要素が指す位置へスクロールする
                model.BrowserControl.Scroll(phrase.SelectedItem.TextID);

                // フレーズタグの部分を強調表示する
                model.BrowserControl.SetSingleHighlight(phrase.SelectedItem.TextID);
            }
            else
            {
                // 保存処理を実行
                if (model.BrowserControl.IsDocumentCompleated)
                {
                    // The edited document is written back to its own file before Source changes.
                    // OnSaveDocument reads the path from the current Source, so this must happen
                    // before the assignment below.
                    TextEditCommands.SaveCommand.Execute(string.Empty);
                }

                // Editability is set before the new Source loads. The page is read-only when the
                // project is a backup or the PDF viewer is open.
                if (WindowStateManager.ProjectViewModel.IsBackup ||
                    CanCommand.IsPDFViewerOpen())
                {
                    // バックアップ読み取りモードの時は、ブラウザの表示を読み取り専用に設定して表示する
                    WindowStateManager.SentenceEditViewModel.BrowserControl.IsContentEditable = false;
                }
                else
                {
                    // 文章編集可能モードの場合は、ブラウザの表示を編集可能に設定して表示する
                    WindowStateManager.SentenceEditViewModel.BrowserControl.IsContentEditable = true;
                }

                // フレーズタグの内容を文章編集画面へ表示する。
                WindowStateManager.SentenceEditViewModel.BrowserControl.Source = new Uri(phrase.SelectedItem.DocumentURL);
                // The view model is fetched again after navigation, and the loop waits on that
                // instance.
                var tempModel = WindowStateManager.SentenceEditViewModel;

                // 画面が表示し終えるまで待つ
                while (!tempModel.BrowserControl.IsDocumentCompleated)
                {
                    // DoEvents lets the browser process messages while the UI thread waits. Other
                    // commands, including another phrase selection, can run inside this loop,
                    // which checks every 10 ms.
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(10);
                }
            }
        }

        #endregion フレーズ選択

        #region 文書を保存

        /// <summary>文書を保存するためのメソッド</summary>
        /// <param name="parameter">保存する文書</param>
        /// <remarks>
        /// parameterが空文字列かnullなら、編集画面の文書を保存する。<br />
        /// parameterにテキストが格納されていたら、`parameter`で指定されているテキストを保存する。<br />
        /// </remarks>
        private static void OnSaveDocument(string parameter)
        {
            // With an empty parameter, the live DOM is read, converted and saved. With text, that
            // text goes straight to OnSave with no XHTML conversion, so it must already parse as
            // XML.
            if (string.IsNullOrEmpty(parameter))
            {
                // 編集画面の文書を保存する。
                string document = WindowStateManager.SentenceEditViewModel.BrowserControl.GetDocumentOuterHTML(true);
                // An empty DOM string causes no write, so the file on disk is left as it was.
                if (!string.IsNullOrEmpty(document))
                {
                    var xhtmlConvert = new HTML2XHTMLLib.XHTMLUtilities();
                    document = xhtmlConvert.convertToXHTML(document);
                    // Every occurrence of this exact attribute text is removed before
                    // XDocument.Parse sees the string.
                    document = document.Replace("xmlns:xml=\"urn:xml\"", string.Empty);
                    
                    OnSave(WindowStateManager.SentenceEditViewModel.BrowserControl.Source.LocalPath, document);
                }
            }
            else
            {
                // The given text is written to the file the browser currently shows, not to a path
                // passed in.
                OnSave(WindowStateManager.SentenceEditViewModel.BrowserControl.Source.LocalPath, parameter);
            }
        }

        /// <summary>文書を非同期に保存するためのメソッド</summary>
        /// <param name="parameter">未使用</param>
        /// <remarks>
        /// 編集画面の文書を取得し、別スレッドで保存する。<br />
        /// </remarks>
        private static void OnSaveDocumentAsync(string parameter)
        {
            // The parameter is never read. The document is always the browser's current DOM.
            string document = string.Empty;
            
            // DOMを取得する呼出し部分にロックを掛ける
            TextEditCommands.rwlock.EnterReadLock();
            // The read lock lets this fetch run alongside other readers but waits while
            // OnSaveDocumentWithLock holds the write lock, so the DOM is not read mid-write.
            try
            {
                // 編集画面からDOMを取得
                document = WindowStateManager.SentenceEditViewModel.BrowserControl.GetDocumentOuterHTML(false);
            }
            finally
            {
                // ロック解除
                TextEditCommands.rwlock.ExitReadLock();
            }
            
            // 以下の保存部分は重たいので別スレッドで動かす
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            // The DOM string and its document's Source are captured now. The save, including XHTML
            // conversion, runs on a thread-pool thread.
            Uri source = WindowStateManager.SentenceEditViewModel.BrowserControl.Source;
            // Each call starts a new BackgroundWorker that is not kept anywhere. The write lock in
            // OnSaveDocumentWithLock makes overlapping saves run one at a time.
            worker.DoWork += (s, e) => { TextEditCommands.OnSaveDocumentWithLock(document, source); };
            worker.RunWorkerAsync();
        }

        /// <summary>文書を保存するためのメソッド</summary>
        /// <param name="document">編集画面のDOM</param>
        /// <param name="source">保存先の文書</param>
        private static void OnSaveDocumentWithLock(string document, Uri source)
        {
            // 保存部分にロックを掛ける
            TextEditCommands.rwlock.EnterWriteLock();
            // The write lock is exclusive, so it waits for any DOM read in OnSaveDocumentAsync or
            // any running undo or redo to release its read lock before the file is written.
            try
            {
                if (!string.IsNullOrEmpty(document))
                {
                    var xhtmlConvert = new HTML2XHTMLLib.XHTMLUtilities();
                    document = xhtmlConvert.convertToXHTML(document);
                    document = document.Replace("xmlns:xml=\"urn:xml\"", string.Empty);

                    // The file written is the one captured when the save was queued, so switching
                    // documents while this runs does not redirect the write.
                    OnSave(source.LocalPath, document);
                }
            }
            finally
            {
                // ロック解除
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>文書を全て保存するためのメソッド</summary>
        private static void OnSaveAllDocument()
        {
            // 保存処理を実行
            OnSaveDocument(string.Empty);

            // The edited page is saved from the browser first, so the file read below for that
            // section already holds the latest edits.
            string document = null;
            
            // Every section file is read from disk and written back through OnSave, so each one
            // also gets the DOCTYPE handling.
            foreach (SectionViewModel.ViewModelItem section in WindowStateManager.SectionViewModel.Items)
            {
                // ファイルから現在の文書を取得する
                document = File.ReadAllText(section.Model.TextPath, Encoding.GetEncoding("utf-8"));
                // Empty files are skipped and left unwritten.
                if (!string.IsNullOrEmpty(document))
                {
                    // 縦横設定を見て、ファイル中のCSS設定の並びを修正する。
                    if (Velvevio.Renlevan.Authoring.Properties.Settings.Default.InputLanguage == 0)
                    {
                        // 日本語原稿の場合に限る処理
                        string styleHorizontal = null;
                        string styleVertical = null;

                        // css設定要素を取り出す
                        Regex reg = new Regex("<(?<text>.*?)>");
                        // The lazy pattern matches each tag from < to the first >. When a
                        // stylesheet name appears in several tags, the last such tag wins.
                        for (Match match = reg.Match(document); match.Success; match = match.NextMatch())
                        {
                            string text = match.Groups["text"].Value;
                            if (text.Contains("ebook_style_h.css"))
                            {
                                styleHorizontal = "<" + text + ">";
                            }

                            if (text.Contains("ebook_style_v.css"))
                            {
                                styleVertical = "<" + text + ">";
                            }
                        }

                        // 取り出したcss要素が見つかった場合
                        if (!string.IsNullOrEmpty(styleHorizontal)
                            && !string.IsNullOrEmpty(styleVertical)
                        )
                        {
                            // 縦横設定を取得
                            bool isVertical = section.Model.VerticalWrite;
                            // Both positions are taken from the original string, before any
                            // removal.
                            int indexHorizontal = document.IndexOf(styleHorizontal);
                            int indexVertical = document.IndexOf(styleVertical);

                            // Example for a vertical section: horizontal link at 100, vertical
                            // link at 150. Both are removed (Replace removes every occurrence).
                            // The horizontal link is inserted at 100, then the vertical link is
                            // inserted at 100 ahead of it, so the vertical link now comes first.
                            if (isVertical && indexHorizontal < indexVertical)
                            {
                                // 2つのcss要素を削除してから、並びを入れ替えて挿入する。
                                document = document.Replace(styleHorizontal, string.Empty);
                                document = document.Replace(styleVertical, string.Empty);
                                document = document.Insert(indexHorizontal, styleHorizontal);
                                document = document.Insert(indexHorizontal, styleVertical);
                            }
                            else if (!isVertical && indexVertical < indexHorizontal)
                            {
                                // Mirror case for horizontal writing: both are inserted at the
                                // vertical link's earlier position, horizontal last, so the
                                // horizontal link ends up first. When the order already fits, the
                                // file is rewritten unchanged.
                                document = document.Replace(styleHorizontal, string.Empty);
                                document = document.Replace(styleVertical, string.Empty);
                                document = document.Insert(indexVertical, styleVertical);
                                document = document.Insert(indexVertical, styleHorizontal);
                            }
                        }
                    }

                    // ファイルに書き出す
                    OnSave(section.Model.TextPath, document);
                }
            }
        }

        /// <summary>文書をファイルに保存する</summary>
        /// <param name="path">ファイルパス</param>
        /// <param name="document">保存する文書</param>
        private static void OnSave(string path, string document)
        {
            // 文字列をXML形式に変換
            XDocument xml = XDocument.Parse(document, LoadOptions.PreserveWhitespace);

            
            // Parsing with PreserveWhitespace and saving with DisableFormatting keeps the text's
            // whitespace as it was parsed, which matters for inline content.
            if (xml != null)
            {
                // DOCTYPE宣言が存在しない場合は追加する。
                if (xml.DocumentType == null)
                {
                    // A DOCTYPE with only the name html and no public ID, system ID or subset is
                    // placed before the root element.
                    xml.AddFirst(new XDocumentType("html", null, null, null));
                }
                else
                {
                    // A DOCTYPE that is already present is kept, but its internal subset is
                    // dropped before saving.
                    if (xml.DocumentType.InternalSubset != null)
                    {
                        // 内部サブセットを取り除く
                        xml.DocumentType.InternalSubset = null;
                    }
                }

                // ファイルに書き出して保存する
                xml.Save(path, SaveOptions.DisableFormatting);
            }
        }

        /// <summary>文章編集画面で表示している文書の文節タイプを変更する</summary>
        /// <param name="parameter">
        /// 0:該当文節ID
        /// 1:文章変換先タイプ 0:文節 1:セクション 2:スキップ可能要素 3:段落 4:ページ
        /// 2:文章変換元タイプ 0:文節 1:セクション 2:スキップ可能要素 3:段落 4:ページ
        /// </param>
        /// <example>OnPhraseTypeChanged(new string[3]{"element_3","1","0"})</example>
        private static void OnPhraseTypeChanged(string[] parameter)
        {
            // 文章変換元タイプ
            PhraseTypeEnum typeFrom = 0;

            // 文章変換先タイプ
            PhraseTypeEnum typeTo = 0;
            
            // parameter[1] is parsed into typeFrom, and parameter[2] into typeTo only when the
            // array has three or more elements; otherwise typeTo stays 0. Enum.Parse accepts both
            // names and numeric strings such as "1".
            try
            {
                // Any failure in the block, including a null array, fewer than two elements or an
                // unknown name, becomes a CommandExecuteException of kind ParameterError for
                // "PhraseType".
                typeFrom = (PhraseTypeEnum)Enum.Parse(typeof(PhraseTypeEnum), parameter[1]);
                
                if (3 <= parameter.Length)
                {
                    typeTo = (PhraseTypeEnum)Enum.Parse(typeof(PhraseTypeEnum), parameter[2]);
                }
            }
            catch
            {
                // パラメータ2か3が変換できないタイプだった場合、エラーを投げる
                throw new CommandExecuteException(ExecuteErrorType.ParameterError, "PhraseType");
            }

            // 指定したフレーズのタイプを変更する
            WindowStateManager.SentenceEditViewModel.BrowserControl.ChangePhraseType(parameter[0], typeFrom, typeTo);
            // After the type change, the same element is selected again with -1 as the second
            // argument.
            WindowStateManager.SentenceEditViewModel.BrowserControl.SetSelection(parameter[0], -1);
        }

        #endregion 文書を保存

        #region 文章の分割、挿入、削除、結合

        /// <summary>
        /// `文章の分割'を行うメソッド<br />
        /// メニューから文章の分割が指定された時に呼び出されるイベントコールバック関数<br />
        /// 警告メッセージを表示します。
        /// </summary>
        private static void OnSentence()
        {
            // This handler changes nothing in the document. When a browser exists, it only shows
            // the sentence-creation warning.
            SentenceEditViewModel viewModel = WindowStateManager.SentenceEditViewModel;
            if (viewModel == null) return;
            if (viewModel.BrowserControl == null) return;

            MessageManager.Warning(Resources.MessageWarningCreateSentence);
        }

        /// <summary>
        /// `文章の挿入'を行うメソッド<br />
        /// 文書エディタで文章の挿入処理を行う時に呼び出されるイベントコールバック関数<br />
        /// ブラウザ上で選択しているテキストの間に指定した文字列を入力します。
        /// </summary>
        /// <param name="parameter">
        /// 0:挿入文字列<br />
        /// 1:形式[1は元の文章含む挿入]<br />
        /// 2:[true:フレーズ列選択時、続けて音声再生する　false:音声再生しない]<br />
        /// </param>
        /// <example>OnInsert(new object[2]{"テスト","1"})</example>
        private static void OnInsert(object[] parameter)
        {
            bool isAutoPlay = (3 <= parameter.Length)
                ? (bool)parameter[2]
                : false;
            // Elements 0 and 1 are cast to string, so the caller must pass strings in both places,
            // as in the example.
            WindowStateManager.SentenceEditViewModel.BrowserControl.InsertPhrase((string)parameter[0], (string)parameter[1]);
        }

        /// <summary>
        /// `文章の削除'を行うメソッド<br />
        /// 文書エディタで文章の削除処理を行う時に呼び出されるイベントコールバック関数<br />
        /// ブラウザ上で選択しているテキストの間に指定した要素を削除します。
        /// </summary>
        /// <param name="parameter">
        /// 0:タグ付き文字列取得[true:要取得]<br />
        /// 1:文字列取得[true:要取得]<br />
        /// 2:削除タグ[文字列の配列で左から順に削除する要素を入れる。]<br />
        /// </param>
        /// <example>OnRemove(new string[7]{"true","true","待て","あっ","てんとう虫","てんとうむし","てんとう虫"})</example>
        private static void OnRemove(string[] parameter)
        {
            // The whole array, flags included, is passed to the browser unchanged.
            WindowStateManager.SentenceEditViewModel.BrowserControl.DeletePhrase(parameter);
        }

        /// <summary>
        /// `文章の結合'を行うメソッド<br />
        /// 文書エディタで文章の結合処理を行う時に呼び出されるイベントコールバック関数<br />
        /// ブラウザ上で指定した要素の間にあるタグを削除して文節を結合します。
        /// </summary>
        /// <param name="parameter">
        /// 0:タグ付き文字列取得[true:要取得]<br />
        /// 1:文字列取得[true:要取得]<br />
        /// 2:削除タグ[文字列の配列で左から順に削除する要素を入れる。]<br />
        /// </param>
        /// <example>OnCombine(new string[6]{"true","true","あっ","てんとう虫","てんとうむし","てんとう虫"})</example>
        private static void OnCombine(string[] parameter)
        {
            // As with removal, the full array goes to JoinPhrase unchanged.
            WindowStateManager.SentenceEditViewModel.BrowserControl.JoinPhrase(parameter);
        }

        #endregion 文章の分割、挿入、削除、結合

        #region 検索・置換

        private static void OnSearchCancel()
        {
            // Only the flag is set here. A search that is running stops when it next checks the
            // flag.
            isSearchCancel = true;
        }

        /// <summary>
        /// `検索・置換'処理を行うメソッド<br />
        /// 検索・置換画面で検索ボタンがクリックされた時に呼び出されるイベントコールバック関数<br />
        /// </summary>
        /// <param name="parameter">
        /// 0:検索文字列[必須]<br />
        /// 1:方向[必須]<br />
        /// 2:大文字と小文字の区別[true:する false:しない]<br />
        /// 3:周回[true:する false:しない]<br />
        /// </param>
        private static void OnSearch(object[] parameter)
        {
            // Exactly four elements are needed, with non-empty strings in the first two places.
            // Elements 2 and 3 are later cast to bool, so they must be booleans.
            if (parameter.Length != 4 ||
                string.IsNullOrEmpty((string)parameter[0]) ||
                string.IsNullOrEmpty((string)parameter[1]))
            {
                return;
            }

            SentenceEditViewModel edit = WindowStateManager.SentenceEditViewModel;
            // Searching needs a loaded document, because the current section is read from the live
            // DOM.
            if (!edit.BrowserControl.IsDocumentCompleated)
            {
                return;
            }

            // Clears any earlier cancel before this search starts.
            isSearchCancel = false;
            // The cursor is saved here and restored in finally, so it returns to normal even after
            // an early return or an exception.
            System.Windows.Input.Cursor bfCursor = WindowStateManager.MainWindow.Cursor;
            try
            {
                WindowStateManager.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;

                SectionViewModel tempSection = WindowStateManager.SectionViewModel;
                // bftsecion is the section on screen. tsection changes only when a match is found
                // in another section, which later decides whether that section is loaded.
                SectionViewModel.ViewModelItem bftsecion = tempSection.SelectedItem;
                SectionViewModel.ViewModelItem tsection = bftsecion;
                bool isFound = false;

                // 検索文字列
                string target = (string)parameter[0];

                // 方向
                string direction = (string)parameter[1];

                bool isMatchCase = (bool)parameter[2];

                bool isWrap = (bool)parameter[3];

                string phrase = string.Empty;

                int offset = -1;
                int storePosition = -1;

                string foundPhrase = string.Empty;
                int foundPosition = -1;
                int foundLength = -1;

                // The search runs forward only when the direction string equals the name of
                // SearchDirection.Next. Any other non-empty string searches backward.
                bool searchDirection = HtmlSearch.SearchDirection.Next.ToString().Equals(direction);

                // 現在選択している文節を取得する
                bool success = edit.BrowserControl.GetCurrentPhraseAndIndex(searchDirection, out phrase, out offset, out storePosition);
                // The current section is searched from the browser's body, so unsaved edits are
                // included. Other sections are loaded from their files on disk.
                string docString = edit.BrowserControl.GetBodyInnerHtml();
                var xhtmlConvert = new HTML2XHTMLLib.XHTMLUtilities();
                docString = xhtmlConvert.convertToXHTML(docString);
                docString = docString.Replace("xmlns:xml=\"urn:xml\"", string.Empty);
                XDocument doc = XDocument.Parse(docString, LoadOptions.PreserveWhitespace);
                HtmlSearch searchTarget = new HtmlSearch(doc);

                // When the caret phrase cannot be found, the current section is not searched from
                // the cursor, and the code goes straight to the other sections.
                if (success)
                {
                    isFound = searchTarget.ExecuteSearchX(
                        target,
                        phrase,
                        offset,
                        searchDirection,
                        isMatchCase,
                        isWrap,
                        out foundPhrase,
                        out foundPosition,
                        out foundLength);
                }

                // 現在表示しているセクションで見つからなかったら、
                // その後のセクションを検索する。
                if (!isFound)
                {
                    // Example with five sections, so sectionCount is 4, starting at 3 and
                    // searching forward: indexes 4, then 0 (after 5 wraps), 1 and 2 are searched,
                    // and the loop stops when it comes back to 3.
                    int startIndex = tempSection.Items.IndexOf(bftsecion);
                    int sectionCount = tempSection.Items.Count - 1;

                    // The starting point is cleared so that each other section is searched from
                    // its beginning, not from the caret position.
                    phrase = string.Empty;
                    storePosition = -1;
                    offset = -1;

                    int target_index = startIndex;
                    while (!isSearchCancel)
                    {
                        foundPhrase = string.Empty;
                        foundPosition = -1;
                        foundLength = -1;

                        // 検索方向に応じて次のセクションへ進める
                        if (searchDirection)
                        {
                            target_index++;
                        }
                        else
                        {
                            target_index--;
                        }

                        // 0より小さい時は最後のセクションへ、
                        // sectionCountより大きい時は最初のセクションへ戻る。
                        if (target_index < 0)
                        {
                            target_index = sectionCount;
                        }
                        else if (sectionCount < target_index)
                        {
                            target_index = 0;
                        }

                        if (target_index == startIndex)
                        {
                            // 一回転した。
                            break;
                        }

                        // Each section file is loaded from disk with whitespace preserved, so
                        // positions match the saved text.
                        HtmlSearch t1 = new HtmlSearch(XDocument.Load(tempSection.Items[target_index].Model.TextPath, LoadOptions.PreserveWhitespace));
                        // The callback returns the shared flag, so a cancel can stop the search
                        // inside a long section as well as between sections.
                        t1.CancelCheckEvent += (sender, e) => { return isSearchCancel; };
                        isFound = t1.ExecuteSearchX(
                            target,
                            phrase,
                            offset,
                            searchDirection,
                            isMatchCase,
                            isWrap,
                            out foundPhrase,
                            out foundPosition,
                            out foundLength);

                        // 見つかった場合
                        if (isFound)
                        {
                            tsection = tempSection.Items[target_index];
                            break;
                        }
                    }
                }

                // As a last pass, the current section is searched again from its start, which
                // finds matches the first pass skipped, such as ones before the caret when
                // searching forward.
                if (!isFound && !isSearchCancel)
                {
                    // すべてのセクションで見つからなかったら、
                    // 現在表示しているセクションを先頭から検索する。
                    foundPhrase = string.Empty;
                    foundPosition = -1;
                    foundLength = -1;

                    isFound = searchTarget.ExecuteSearchX(target, string.Empty, -1, searchDirection, isMatchCase, isWrap, out foundPhrase, out foundPosition, out foundLength);
                }

                // The not-found message is shown only when the search was not cancelled. A
                // cancelled search ends quietly through the checks below.
                if (!isFound && !isSearchCancel)
                {
                    MessageManager.Information(Resources.MessageInformationTextNotFound);
                    return;
                }

                // A match in another section makes that section load first, with sound playback
                // locked so loading it does not start playback.
                if (tsection != bftsecion && !isSearchCancel)
                {
                    // 余計な再生をさけるロックをする
                    PlaySoundSingleton.Instance.IsPlayLock = true;
                    SectionCommands.LoadItemsCommand.Execute(tsection.Model.SyncID);

                    // ブラウザのロード完了を待つ。
                    while (!edit.BrowserControl.IsDocumentCompleated)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(10);
                    }
                    
                    // The play lock is set to false here, not set back to the value it had before
                    // the search.
                    PlaySoundSingleton.Instance.IsPlayLock = false;
                }

                if (!isSearchCancel)
                {
                    PhraseViewModel tempPhrase = WindowStateManager.PhraseViewModel;
                    // The found element is looked up by the phrase ID from the search result.
                    PhraseViewModel.ViewModelItem foundItem = tempPhrase.FindItemByTextID(foundPhrase);
                    // When the found item is a section, the list selection is first moved to the
                    // last row before SelectedItem is assigned.
                    if (foundItem.Type == PhraseTypes.Section)
                    {
                        tempPhrase.ListViewControl.SelectedIndex = tempPhrase.ListViewControl.Items.Count - 1;
                    }

                    tempPhrase.SelectedItem = foundItem;

                    // The match is selected in the browser using the phrase, position and length
                    // returned by the search.
                    edit.BrowserControl.SelectFoundTextRange(foundPhrase, foundPosition, foundLength, true);

                    // スキップ可能要素の再描画
                    PageSkippableCommands.LoadItemsCommand.Execute(null);               
                }
            }
            finally
            {
                WindowStateManager.MainWindow.Cursor = bfCursor;
            }
        }

        #endregion 検索・置換

        #region 戻す／やり直す

        /// <summary>「戻す」コマンドを実行する</summary>
        /// <remarks>
        /// UndoとRedoコマンドが同時実行されない様に、ロックフラグを使ってコマンドを実行させない様にする。
        /// </remarks>
        private static void OnUndo()
        {
            // Undo/Redoコマンドを同時に複数実行されるのを防ぐ為、
            // 実行中のUndoコマンドが終わるまでUndo/Redoコマンドは実行させない様にする。

            if (IsUndoRedoLock)
            {
                // A second undo or redo that arrives while one is running (for example during the
                // DoEvents below) returns here without doing anything.
                return;
            }

            // The read lock keeps a background save from writing the file while the undo changes
            // the document.
            TextEditCommands.rwlock.EnterReadLock();
            try
            {
                // The flag is set inside the try block, so finally always clears it again.
                IsUndoRedoLock = true;

                // 古い状態を取り出してから、余計な再生をさけるロックをする。
                bool isPlayLock = PlaySoundSingleton.Instance.IsPlayLock;
                // The previous play-lock value is saved so it can be put back after the undo, not
                // just turned off.
                PlaySoundSingleton.Instance.IsPlayLock = true;

                DaisyAuthoringSingleton.Instance.Undo();

                PlaySoundSingleton.Instance.IsPlayLock = isPlayLock;

                // In auto-play mode, the phrase selected after the undo is played, after the play
                // lock has been restored.
                if (PlaySoundSingleton.Instance.IsAutoPlay)
                {
                    // オートプレイモードの場合、オートプレイ処理を実行する
                    PlaySoundCommands.PhrasePlayByPhraseSelectChangedCommand.Execute();
                }
            }
            finally
            {
                // The read lock is released before DoEvents. With the lock's default no-recursion
                // policy, a queued async save on this thread would otherwise throw when it tries
                // to take the read lock again.
                TextEditCommands.rwlock.ExitReadLock();

                // 溜まっているメッセージを処理する。
                Application.DoEvents();

                // The flag is cleared only after the pending messages are handled, so undo or redo
                // requests handled in that DoEvents are still rejected by the check at the top.
                IsUndoRedoLock = false;
            }
        }

        /// <summary>「進む」コマンドを実行する</summary>
        /// <remarks>
        /// UndoとRedoコマンドが同時実行されない様に、ロックフラグを使ってコマンドを実行させない様にする。
        /// </remarks>
        private static void OnRedo()
        {
            // Undo/Redoコマンドを同時に複数実行されるのを防ぐ為、
            // 実行中のRedoコマンドが終わるまでUndo/Redoコマンドは実行させない様にする。
            if (IsUndoRedoLock)
            {
                return;
            }

            // Same locking and flag order as OnUndo, for the same reasons. Only the singleton call
            // differs.
            TextEditCommands.rwlock.EnterReadLock();
            try
            {
                IsUndoRedoLock = true;

                // 古い状態を取り出してから、余計な再生をさけるロックをする。
                bool isPlayLock = PlaySoundSingleton.Instance.IsPlayLock;
                PlaySoundSingleton.Instance.IsPlayLock = true;

                DaisyAuthoringSingleton.Instance.Redo();

                PlaySoundSingleton.Instance.IsPlayLock = isPlayLock;

                if (PlaySoundSingleton.Instance.IsAutoPlay)
                {
                    // オートプレイモードの場合、オートプレイ処理を実行する
                    PlaySoundCommands.PhrasePlayByPhraseSelectChangedCommand.Execute();
                }
            }
            finally
            {
                TextEditCommands.rwlock.ExitReadLock();
                // 溜まっているメッセージを処理する。
                Application.DoEvents();

                IsUndoRedoLock = false;
            }
        }

        #endregion 戻す／やり直す

        #region 文字サイズ変更

        /// <summary>
        /// 文字サイズを変更できるか判断するメソッド<br />
        /// CanFontSizeChangedとして呼び出されます。
        /// </summary>
        /// <param name="mode">larger か smaller、又は文字サイズ名を指定します。</param>
        /// <returns>文字サイズを変更できる場合は、true を返します。</returns>
        private static bool CanFontSizeChanged(string mode)
        {
            // Without an edit view model or browser, no size change is allowed.
            SentenceEditViewModel model = WindowStateManager.SentenceEditViewModel;
            if (model == null) return false;
            if (model.BrowserControl == null) return false;

            // "larger" is refused at XXLarge and "smaller" at XXSmall. Any other string is allowed
            // only when it parses as a FontSizeEnum name or number.
            if (mode.Equals("larger"))
            {
                if (model.BrowserControl.FontSize == FontSizeEnum.XXLarge)
                {
                    // 文字サイズが最大値なら大きくならない
                    return false;
                }
            }
            else if (mode.Equals("smaller"))
            {
                if (model.BrowserControl.FontSize == FontSizeEnum.XXSmall)
                {
                    // 文字サイズが最小値なら小さくならない
                    return false;
                }
            }
            else
            {
                try
                {
                    // The parsed value is thrown away. The call only tests whether parsing
                    // succeeds.
                    Enum.Parse(typeof(FontSizeEnum), mode);
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 文章編集コマンドで文字サイズを変更する時に呼び出されるコールバック関数<br />
        /// </summary>
        /// <param name="mode">larger か smaller、又は文字サイズ名を指定します。</param>
        private static void OnFontSizeChanged(string mode)
        {
            // サイズ変更する処理
            UndoRedoDaisyEditBrowser viewModel = WindowStateManager.SentenceEditViewModel.BrowserControl;
            if (mode.Equals("larger"))
            {
                // Default is handled on its own: larger goes to Large and smaller to Small. Other
                // values move by 1 through the enum's numeric values, so neighbouring sizes must
                // be declared one apart.
                if (viewModel.FontSize == FontSizeEnum.Default)
                {
                    viewModel.FontSize = FontSizeEnum.Large;
                }
                else
                {
                    // No bound check here. CanFontSizeChanged refuses "larger" at XXLarge, so the
                    // increment relies on that check having run first.
                    viewModel.FontSize += 1;
                }
            }
            else if (mode.Equals("smaller"))
            {
                if (viewModel.FontSize == FontSizeEnum.Default)
                {
                    viewModel.FontSize = FontSizeEnum.Small;
                }
                else
                {
                    viewModel.FontSize -= 1;
                }
            }
            else
            {
                // An explicit size name is parsed again here, and a name that does not parse
                // throws.
                viewModel.FontSize = (FontSizeEnum)Enum.Parse(typeof(FontSizeEnum), mode);
            }

            // ユーザー設定を保存する
            if (viewModel.FontSize == FontSizeEnum.Default)
            {
                // Default is stored as a null setting. Any other size is stored by its enum name.
                Properties.Settings.Default.UserFontSize = null;
            }
            else
            {
                // 設定に指定された文字サイズを格納する
                Properties.Settings.Default.UserFontSize = viewModel.FontSize.ToString();
            }
        }

        /// <summary>文章編集コマンドでフォントファミリーを変更するためのコールバック関数</summary>
        /// <param name="fontFamily">変更するフォントファミリー名</param>
        private static void OnFontFamilyChanged(string fontFamily)
        {
            SentenceEditViewModel viewModel = WindowStateManager.SentenceEditViewModel;
            if (viewModel == null) return;
            if (viewModel.BrowserControl == null) return;

            // The family name is passed through unchecked.
            viewModel.BrowserControl.FontFamily = fontFamily;
        }
        #endregion 文字サイズ変更
        #region ふりがな表示／非表示・枠線表示／非表示

        /// <summary>読みの表示切替の有無を変更し、文書を再描画する</summary>
        /// <param name="isVisible">表示有無フラグ</param>
        private static void OnPronunciationChanged(object isVisible)
        {
            UndoRedoDaisyEditBrowser viewModel = WindowStateManager.SentenceEditViewModel.BrowserControl;
            // The object parameter is unboxed as bool, so a non-boolean argument throws.
            viewModel.IsPronTextVisible = (bool)isVisible;

            // The setting stores the value read back from the browser after the assignment, not
            // the raw argument.
            Properties.Settings.Default.UserPronTextVisible = viewModel.IsPronTextVisible;
        }

        /// <summary>ルビの表示切替の有無を変更し、文書を再描画する</summary>
        /// <param name="isVisible">表示有無フラグ</param>
        private static void OnRubyVisibleChanged(object isVisible)
        {
            UndoRedoDaisyEditBrowser viewModel = WindowStateManager.SentenceEditViewModel.BrowserControl;
            viewModel.IsRubyTextVisible = (bool)isVisible;

            Properties.Settings.Default.UserRubyTextVisible = viewModel.IsRubyTextVisible;
        }

        /// <summary>
        /// 括弧付きルビの表示切替の有無を変更し、文書を再描画する
        /// </summary>
        /// <param name="isVisible">表示有無フラグ</param>
        private static void OnTextuallyRubyVisibleChanged(object isVisible)
        {
            UndoRedoDaisyEditBrowser viewModel = WindowStateManager.SentenceEditViewModel.BrowserControl;
            viewModel.IsTextuallyRubyVisible = (bool)isVisible;

            Properties.Settings.Default.UserTextuallyRubyVisible = viewModel.IsTextuallyRubyVisible;
        }
        /// <summary>枠線の表示切替</summary>
        /// <param name="isVisible">表示有無フラグ</param>
        private static void OnBorderVisibleChanged(object isVisible)
        {
            UndoRedoDaisyEditBrowser viewModel = WindowStateManager.SentenceEditViewModel.BrowserControl;
            // Same pattern as the ruby toggles: unbox, set on the browser, then save the browser's
            // value.
            viewModel.IsPhraseBoxVisible = (bool)isVisible;

            Properties.Settings.Default.UserBorderVisible = viewModel.IsPhraseBoxVisible;
        }

        /// <summary>文節タグの枠線の表示色を変更し、文書を再描画する。</summary>
        /// <param name="colorElems">先頭から順に、赤・緑・青の値</param>
        private static void OnBorderColorChanged(int[] colorElems)
        {
            // Color.FromArgb with three arguments gives an opaque color. The array needs at least
            // three elements, each from 0 to 255, or FromArgb throws. The same applies to the
            // other color handlers.
            UndoRedoDaisyEditBrowser viewModel = WindowStateManager.SentenceEditViewModel.BrowserControl;

            // 指定に合わせた処理をブラウザに依頼する
            viewModel.PhraseBoxColor = Color.FromArgb(colorElems[0], colorElems[1], colorElems[2]);

            // The setting stores the color the browser reports back after the assignment.
            Properties.Settings.Default.UserBorderColor = viewModel.PhraseBoxColor;
        }

        /// <summary>全ての段落タグの枠線の表示色を変更し、文書を再描画する。</summary>
        /// <param name="colorElems">先頭から順に、赤・緑・青の値</param>
        private static void OnParagraphBorderColorChanged(int[] colorElems)
        {
            UndoRedoDaisyEditBrowser viewModel = WindowStateManager.SentenceEditViewModel.BrowserControl;

            // 指定に合わせた処理をブラウザに依頼する
            viewModel.ParagraphBoxColor = Color.FromArgb(colorElems[0], colorElems[1], colorElems[2]);

            Properties.Settings.Default.UserParagraphBorderColor = viewModel.ParagraphBoxColor;
        }

        /// <summary>全ての見出しタグの枠線の表示色を変更し、文書を再描画する。</summary>
        /// <param name="colorElems">先頭から順に、赤・緑・青の値</param>
        private static void OnSectionBorderColorChanged(int[] colorElems)
        {
            UndoRedoDaisyEditBrowser viewModel = WindowStateManager.SentenceEditViewModel.BrowserControl;

            // 指定に合わせた処理をブラウザに依頼する
            viewModel.HeadingBoxColor = Color.FromArgb(colorElems[0], colorElems[1], colorElems[2]);

            Properties.Settings.Default.UserSectionBorderColor = viewModel.HeadingBoxColor;
        }

        /// <summary>全てのスキップ可能な要素タグの枠線の表示色を変更し、文書を再描画する。</summary>
        /// <param name="colorElems">先頭から順に、赤・緑・青の値</param>
        private static void OnSkippableBorderColorChanged(int[] colorElems)
        {
            UndoRedoDaisyEditBrowser viewModel = WindowStateManager.SentenceEditViewModel.BrowserControl;

            // 指定に合わせた処理をブラウザに依頼する
            viewModel.SkippableBoxColor = Color.FromArgb(colorElems[0], colorElems[1], colorElems[2]);

            Properties.Settings.Default.UserSkippableBorderColor = viewModel.SkippableBoxColor;
        }

        /// <summary>全てのグループタグの枠線の表示色を変更し、文書を再描画する。</summary>
        /// <param name="colorElems">先頭から順に、赤・緑・青の値</param>
        private static void OnGroupBorderColorChanged(int[] colorElems)
        {
            UndoRedoDaisyEditBrowser viewModel = WindowStateManager.SentenceEditViewModel.BrowserControl;

            // 指定に合わせた処理をブラウザに依頼する
            viewModel.GroupBoxColor = Color.FromArgb(colorElems[0], colorElems[1], colorElems[2]);

            Properties.Settings.Default.UserGroupBorderColor = viewModel.GroupBoxColor;
        }

        #endregion ふりがな表示／非表示・枠線表示／非表示

        #region コピー＆ペースト

        /// <summary>文章編集画面で表示している文書で、選択フレーズを切り取るコマンド</summary>
        private static void OnCut()
        {
            // コマンド状態に応じた可能判定には、
            // 選択文字列の判定が無いため、ここで判定する
            UndoRedoDaisyEditBrowser browser = WindowStateManager.SentenceEditViewModel.BrowserControl;
            // With no string selected, the cut does nothing, not even the copy.
            if (browser.IsSelectedString)
            {
                // ブラウザ上で選択している部分を切り取る。
                OnTextCopy();
                // The selection is deleted only when the copy produced tagged text, so an empty
                // extraction leaves the document untouched.
                if (!string.IsNullOrEmpty(CopyText))
                {
                    if (!browser.DeleteSelection(true))
                    {
                        // When the delete fails, the snapshot is cleared. The clipboard still
                        // holds the data, but because CopyTextNumCharRef is now empty, OnHtmlPaste
                        // will not paste it.
                        MessageManager.Warning(Resources.MessageWarningTextCut);
                        CopyText = string.Empty;
                        CopyTextNumCharRef = string.Empty;
                        CopyProject = null;
                        CopyTextElements = null;
                        CopyAudioElements = null;
                        CopySkippableElements = null;
                        CopyImagePath = null;
                    }
                }
            }
        }

        /// <summary>ブラウザで選択した文章又は文節画像を copy する</summary>
        private static void OnCopy()
        {
            // コマンド状態に応じた可能判定には、
            // 選択文字列の判定が無いため、ここで判定する
            if (WindowStateManager.SentenceEditViewModel.BrowserControl.IsSelectedString)
            {
                // With a string selected, the copy goes through TextCopyCommand instead of calling
                // OnTextCopy directly.
                TextCopyCommand.Execute();
                return;
            }

            // 選択文字列が無い場合は文節画像のコピーを行う
            StyleCommands.CopyImageCommand.Execute();
        }

        /// <summary>ブラウザの文章をペースト</summary>
        private static void OnPaste()
        {
            // IsPasteAtCursor off means whole-line paste, which is refused when the paste start
            // lies inside a heading.
            if (!Properties.Settings.Default.IsPasteAtCursor)
            {
                // RENLEVAN-1739 行ごとペーストの場合
                if (WindowStateManager.SentenceEditViewModel.BrowserControl.CheckHeadingInRange())
                {
                    // ペースト開始位置が見出し内ならエラーを出す
                    MessageManager.Error(Resources.PasteErrorHeadingPosMessage);
                    return;
                }

                TextEditCommands.OnPaste(false);
            }
            else {
                TextEditCommands.OnPaste(true);
            }
        }

        /// <summary>ブラウザの文章をペーストするメソッド</summary>
        /// <param name="isCurret">カーソル位置にペーストするか</param>
        /// <remarks>
        /// クリップボードのデータ形式に応じて、HTML・テキスト・画像・リッチテキストのペースト処理を呼び分ける。
        /// </remarks>
        private static void OnPaste(object isCurret)
        {
            // The commit lock is taken only when it was free, and finally releases it only in that
            // case, so a caller that already held it keeps it.
            bool isCommitLock = DaisyAuthoringSingleton.Instance.IsCommitLock;
            if (!isCommitLock)
            {
                DaisyAuthoringSingleton.Instance.IsCommitLock = true;
            }

            try
            {
                // テキストデータか
                bool hasRtf = System.Windows.Forms.Clipboard.ContainsText(System.Windows.Forms.TextDataFormat.Rtf);
                bool hasText = System.Windows.Forms.Clipboard.ContainsText(System.Windows.Forms.TextDataFormat.Text);
                bool hasHtml = System.Windows.Forms.Clipboard.ContainsText(System.Windows.Forms.TextDataFormat.Html);

                // 画像を保持しているか
                bool hasImg = System.Windows.Forms.Clipboard.ContainsImage();

                // This checks for the custom format that OnTextCopy writes under the configured
                // product name.
                bool isCibukiHtml = System.Windows.Forms.Clipboard.ContainsData(Properties.Settings.Default.ProductName);

                // With neither rich text nor plain text, and HTML without an image, a PNG
                // clipboard stream is treated as an image, so the image branch can handle it.
                if (!hasRtf && !hasText)
                {
                    if (hasHtml && !hasImg)
                    {
                        // PNG形式の画像を保持しているかの確認
                        var data = System.Windows.Forms.Clipboard.GetDataObject();
                        if (data != null)
                        {
                            System.IO.MemoryStream msPNG = (System.IO.MemoryStream)data.GetData("PNG");
                            if (msPNG != null)
                            {
                                // The stream is only checked for presence and then disposed. The
                                // image is read later by the image paste command.
                                msPNG.Dispose();
                                hasImg = true;
                            }
                        }
                    }
                }

                // Branches are tried in order. Example: product data only, no rich text and no
                // image, goes to the HTML paste. Rich text plus text plus image skips the first
                // three branches and goes to the rich-text paste. Rich text with an image but no
                // plain text goes to the image paste.
                if (!hasRtf && (hasHtml || isCibukiHtml) && !hasImg)
                {
                    if (isCibukiHtml)
                    {
                        // 本アプリでコピーしたhtml形式の場合
                        HtmlPasteCommand.Execute(isCurret);
                    }
                    else
                    {
                        // それ以外のhtml形式の場合はテキストとして貼り付ける
                        TextPasteCommand.Execute(isCurret);
                    }
                }
                else if (!hasRtf && hasText && !hasHtml && !hasImg)
                {
                    // テキスト形式の場合
                    TextPasteCommand.Execute(isCurret);
                }
                else if (!hasText && hasImg)
                {
                    // 画像の場合
                    StyleCommands.PasteImageCommand.Execute();
                }
                else if (hasRtf && (hasText || !hasImg))
                {
                    // リッチテキスト形式の場合
                    RichTextPasteCommand.Execute(isCurret);
                }
            }
            finally
            {
                // Released only when this call took the lock, matching the check at the top.
                if (!isCommitLock)
                {
                    DaisyAuthoringSingleton.Instance.IsCommitLock = false;
                }
            }
        }

        /// <summary>ブラウザで選択した文章をコピーする</summary>
        private static void OnTextCopy()
        {
            // The snapshot is reset first, so a copy with an empty selection leaves all of it
            // empty or null.
            CopyText = string.Empty;
            CopyTextNumCharRef = string.Empty;
            CopyProject = null;
            CopyTextElements = null;
            CopyAudioElements = null;
            CopySkippableElements = null;
            CopyImagePath = null;

            UndoRedoDaisyEditBrowser browser = WindowStateManager.SentenceEditViewModel.BrowserControl;
            // The tagged selection and the plain text are read separately. The plain text goes to
            // the clipboard as Unicode text.
            string validatedHtml = browser.ExtractSelectionTag(false);
            string text = browser.ExtractSelectionText();
            if (!string.IsNullOrEmpty(validatedHtml))
            {
                // XHTML変換処理を呼び出して、
                // 選択範囲のデータを正規化する。
                var xhtmlConvert = new HTML2XHTMLLib.XHTMLUtilities();
                // Removing the namespace only works when the attribute text has a space on both
                // sides, as in this literal.
                validatedHtml = xhtmlConvert.convertToXHTML(validatedHtml);

                // 変換時に付加されるXHTMLのネームスペースを外しておく
                validatedHtml = validatedHtml.Replace(" xmlns=\"http://www.w3.org/1999/xhtml\" ", string.Empty);
                // CopyText holds the cleaned XHTML, which OnHtmlPaste later pastes in place of the
                // clipboard value.
                CopyText = validatedHtml;

                // 選択範囲のXHTMLを要素として取得する
                XElement xml = XElement.Parse($"<body>{validatedHtml}</body>");

                // 選択範囲内のid属性を持つ要素のidを取得する
                string[] ids = xml.Descendants()
                    .Where(el => el.Attribute("id") != null && !string.IsNullOrEmpty(el.Attribute("id").Value))
                    .Select(el => el.Attribute("id").Value)
                    .ToArray();

                // 文字列を文字参照に変換して格納する
                StringBuilder sb = new StringBuilder();
                // Every UTF-16 code unit becomes a hex character reference. Example: あ (U+3042)
                // gives &#x3042; and < gives &#x3c;. A surrogate pair becomes two references.
                foreach (char c in validatedHtml)
                {
                    sb.AppendFormat("&#x{0:x};", (int)c);
                }

                // The encoded form goes to the clipboard under the product-name key and is also
                // kept here. OnHtmlPaste pastes only when the clipboard value equals this string
                // exactly.
                validatedHtml = sb.ToString();
                CopyTextNumCharRef = validatedHtml;

                // クリップボードから取り出す為に製品名をキーに保存する
                DataObject copyData = new DataObject();
                // The product-keyed value lets this application find its own copy, while the
                // Unicode text lets other programs paste plain text.
                copyData.SetData(Properties.Settings.Default.ProductName, validatedHtml);
                copyData.SetData(System.Windows.Forms.DataFormats.UnicodeText, text);
                System.Windows.Forms.Clipboard.Clear();
                // SetDataObject is called without the copy flag, so the clipboard data is not kept
                // after the application exits.
                System.Windows.Forms.Clipboard.SetDataObject(copyData);

                // ファイル名取得
                var path = browser.Source.LocalPath;
                // The file name, not the full path, is what GetTextElements uses to find the
                // copied elements.
                var fileName = System.IO.Path.GetFileName(path);

                // コピー時のプロジェクト情報格納
                CopyProject = (ProjectElement)WindowStateManager.ProjectViewModel.SelectedItem.Model.Clone();

                // コピー元のフレーズ要素格納
                var tmpTextElements = DaisyAuthoringSingleton.Instance.GetTextElements(fileName, ids);
                // The clone of the project is taken before this, so later changes to the project
                // do not affect the snapshot. The text elements are found by file name and by the
                // IDs inside the selection.
                CopyTextElements = tmpTextElements.ToArray();

                // コピー元の音声要素格納
                BaseElement[] audioElements = DaisyAuthoringSingleton.Instance.GetAudioElements(ids).ToArray();
                CopyAudioElements = audioElements;

                // コピー元のスキップ可能要素格納
                var tmpSkippableElements = DaisyAuthoringSingleton.Instance.GetSkippableElements();
                // Only skippable elements whose SyncID matches a copied text element are kept.
                // When none match, the array is empty; when the source list is null or empty, the
                // snapshot stays null.
                if (tmpSkippableElements != null && 0 < tmpSkippableElements.Count)
                {
                    List<BaseElement> skippableElements = new List<BaseElement>();
                    foreach (var skippable in tmpSkippableElements)
                    {
                        if (tmpTextElements.Exists(value => value.SyncID == skippable.SyncID))
                        {
                            skippableElements.Add(skippable);
                        }
                    }

                    CopySkippableElements = skippableElements.ToArray();
                }

                // RENLEVAN-730 選択範囲のXHTMLから必要なimgファイルパス取得を行う
                List<string> imglist = new List<string>();
                var nodelist = from el in xml.Descendants() where el.Name.LocalName.Equals("img") select el;
                foreach (var node in nodelist)
                {
                    // The query part of src (after '?') is dropped, and the path is resolved
                    // against the folder of the document on screen.
                    var filepath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), node.Attribute("src").Value.Split('?')[0]);

                    // A path already collected is not added twice.
                    if (!imglist.Exists(n => n.Equals(filepath)))
                    {
                        imglist.Add(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), filepath));
                    }
                }

                // CopyImagePath stays null when the selection has no images, which OnHtmlPaste
                // tests before copying files.
                if (0 < imglist.Count)
                {
                    CopyImagePath = imglist.ToArray();
                }
            }
        }

        /// <summary>ブラウザの文章(Html形式)をペーストするメソッド</summary>
        /// <param name="isCurret">カーソル位置にペーストするか</param>
        private static void OnHtmlPaste(object isCurret)
        {
            // 製品名をキーにデータが格納されているかどうかチェックする
            var html = (string)System.Windows.Forms.Clipboard.GetData(Properties.Settings.Default.ProductName);
            // Pasting needs the clipboard value, the snapshot and an exact match between them.
            // Otherwise nothing happens and no message is shown.
            if (!string.IsNullOrEmpty(html) && !string.IsNullOrEmpty(CopyTextNumCharRef) && html.Equals(CopyTextNumCharRef))
            {
                // The readable XHTML from the snapshot is pasted, not the encoded clipboard
                // string.
                html = CopyText;

                UndoRedoDaisyEditBrowser viewModel = WindowStateManager.SentenceEditViewModel.BrowserControl;

                // コピーしたデータからフレーズを復元させて、ペースト実行
                var tag = new ConvertTag2Html();
                var replaceIdList = new List<string>();
                var skippableIdList = new List<string>();
                var maxTextID = WindowStateManager.SentenceEditViewModel.MaxTextID;
                // The converter starts from maxTextID and fills replaceIdList with the new phrase
                // IDs and skippableIdList with the skippable IDs.
                var pasteHtml = tag.Convert(html, viewModel.TextFormat, maxTextID, replaceIdList, skippableIdList);

                // Example: MaxTextID 120 with three new IDs becomes 123. This happens before the
                // length check and the paste, so a rejected paste still moves the counter.
                if (!string.IsNullOrEmpty(pasteHtml))
                {
                    // 変更したフレーズが増えた
                    WindowStateManager.SentenceEditViewModel.MaxTextID = maxTextID + replaceIdList.Count;

                    // bodyタグから貼り付けに必要な値を取ってくる
                    int stidx = pasteHtml.IndexOf("<body>") + "<body>".Length;
                    // The body is cut out between the first "<body>" and the first "</body>".
                    // Example: in "<html><body><p/></body></html>", start = 6 + 6 = 12 and end =
                    // 16, giving "<p/>".
                    int edidx = pasteHtml.IndexOf("</body>");
                    int length = edidx - stidx;
                    string bodyhtml = pasteHtml.Substring(stidx, length);

                    // Length is counted in characters of the body HTML. OnPasteBrowser checks the
                    // same limit again.
                    if (bodyhtml.Length > Properties.Settings.Default.MaxPasteTextLen)
                    {
                        // 設定で定義されている文字数を超えてるので貼り付けない。
                        MessageManager.Error(Resources.MessageErrorPasteTextLength);
                        return;
                    }

                    BaseElement[] audioElements = CopyAudioElements;

                    ProjectElement currentProject = WindowStateManager.ProjectViewModel.SelectedItem.Model;
                    // Audio from another project can be pasted only when its sampling rate and
                    // channel count match the current project.
                    if (audioElements != null
                        && 0 < audioElements.Count()
                        && !currentProject.ProjectID.Equals(CopyProject.ProjectID)
                    )
                    {
                        // プロジェクトが異なって、音声が含まれているとき
                        // サンプリングレートかチャンネル数が違うならば貼り付けない
                        if (currentProject.SamplingRate != CopyProject.SamplingRate
                            || currentProject.Channel != CopyProject.Channel
                        )
                        {
                            MessageManager.Warning(Resources.MessageWarningSamplingRateMismatch);
                            return;
                        }
                    }

                    // コピー元と貼り付け先のプロジェクトが異なり、画像がある場合は画像ファイルをコピーする
                    List<string[]> imgConvert = new List<string[]>();
                    // Image files are copied only between different projects. Within one project
                    // the pasted src paths still point to the existing files.
                    if (!CopyProject.ProjectID.Equals(currentProject.ProjectID)
                        && CopyImagePath != null
                        && CopyImagePath.Length != 0
                    )
                    {
                        // 貼り付け先プロジェクトの画像フォルダ
                        string docRoot = Velvevio.Renlevan.Authoring.Commons.CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace);

                        foreach (string i in CopyImagePath)
                        {
                            // コピー元のファイル名
                            var orgfilename = System.IO.Path.GetFileName(i);
                            // コピー先のファイルパス
                            string cud_path = System.IO.Path.Combine(docRoot, orgfilename);

                            // 同名のファイルが既にある場合は、新しいファイル名を付ける
                            if (System.IO.File.Exists(cud_path))
                            {
                                // A copied image keeps .png only when its source ends in .png
                                // (ignoring case); any other extension gets .jpg for the new name.
                                string extend = i.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? ".png" : ".jpg";

                                // 重複しない新規ファイル名を取得する
                                string newFileName = Velvevio.Renlevan.Authoring.Commons.CommonFunctions.GetNewImageFileName(docRoot, extend, new string[] { ".png", ".jpg" });
                                cud_path = System.IO.Path.Combine(docRoot, newFileName);

                                // Each pair maps the original file name to the new unique name,
                                // for rewriting the pasted HTML.
                                imgConvert.Add(new string[] { orgfilename, newFileName });
                            }

                            // コピーする
                            System.IO.File.Copy(i, cud_path);
                        }

                        // 画像ファイル名が変わったので、貼り付ける内容の置換を行う
                        foreach (string[] s in imgConvert)
                        {
                            // Replace changes every occurrence of the old file name anywhere in
                            // the body text, not only inside src attributes.
                            bodyhtml = bodyhtml.Replace(s[0], s[1]);
                        }
                    }

                    // タグをペーストを実行して、ペーストができなかった場合は終了する
                    if (!OnPasteBrowser(bodyhtml, replaceIdList, (bool)isCurret))
                    {
                        // When the browser paste fails, the element data below is not touched.
                        return;
                    }

                    // コピー時のフレーズ要素データがある場合
                    if (CopyTextElements != null && 0 < CopyTextElements.Count())
                    {
                        // ファイル名取得
                        var path = WindowStateManager.SentenceEditViewModel.BrowserControl.Source.AbsolutePath;
                        // The file name is taken from the browser's address after the paste, to
                        // look up the new elements.
                        string fileName = System.IO.Path.GetFileName(path);

                        int count = 0;
                        // The new elements are looked up by the IDs the converter recorded. When
                        // none are found, the method stops after the browser paste.
                        var tmpTextElement = DaisyAuthoringSingleton.Instance.GetTextElements(fileName, replaceIdList.ToArray());
                        if (tmpTextElement.Count == 0)
                        {
                            return;
                        }

                        var textElements = new List<TextElement>();
                        var voiceElements = new List<AudioElement>();
                        var makeWavPath = string.Empty;
                        var list = new List<WaveformDisplayViewModel.UnionFile>();
                        // Between different projects, the audio of each copied phrase is gathered
                        // into a list, and MakeWavFile joins the list into one new file.
                        if (!CopyProject.ProjectID.Equals(currentProject.ProjectID))
                        {
                            // プロジェクトが異なる場合は、コピー元の音声区間を集めて1つの音声ファイルを作成する
                            foreach (var value in CopyTextElements)
                            {
                                // Every copied element is cast to TextElement, so the snapshot
                                // must hold only text elements.
                                var textelement = (TextElement)value;

                                // With an empty skippable list, every element is taken. Otherwise
                                // only elements whose TextID is not in the list are taken, in the
                                // same order as the second loop below.
                                if (0 >= skippableIdList.Count
                                    || 0 > skippableIdList.FindIndex(value2 => value2.Equals(textelement.TextID)))
                                {
                                    // 貼り付け先のフレーズ要素が存在することを確認する
                                    tmpTextElement.First(value2 => ((TextElement)value2).TextID == replaceIdList[count]);

                                    if (!string.IsNullOrEmpty(textelement.Voice)
                                        && CopyAudioElements != null
                                        && 0 < CopyAudioElements.Count()
                                    )
                                    {
                                        WaveformDisplayViewModel.UnionFile unionTmp = new WaveformDisplayViewModel.UnionFile();
                                        var audioTmp = (AudioElement)CopyAudioElements.First(value2 => value2.SyncID == textelement.SyncID);
                                        if (audioTmp != null)
                                        {
                                            unionTmp.FilePath = audioTmp.AudioPath;
                                            unionTmp.Offset = audioTmp.MillsBegin;
                                            // Each entry keeps the source file, start offset and
                                            // length in milliseconds. The entries are joined in
                                            // list order.
                                            unionTmp.Length = audioTmp.MillsEnd - audioTmp.MillsBegin;
                                            list.Add(unionTmp);
                                        }
                                    }
                                }
                            }

                            // When no joined file is produced, the method stops. The pasted text
                            // stays, but without copied attributes or audio.
                            makeWavPath = WindowStateManager.WaveformDisplayViewModel.MakeWavFile(list);
                            if (string.IsNullOrEmpty(makeWavPath))
                            {
                                return;
                            }
                        }

                        // pasteIndex and pasteOffset walk through the joined file. Example:
                        // lengths 1200 and 800 give segments 0–1200 and 1200–2000.
                        int pasteIndex = 0;
                        long pasteOffset = 0L;
                        foreach (var value in CopyTextElements)
                        {
                            var textelement = (TextElement)value;

                            // This filter must match the first loop exactly, so that
                            // list[pasteIndex] lines up with the phrase being handled and count
                            // lines up with replaceIdList.
                            if (0 >= skippableIdList.Count
                                || 0 > skippableIdList.FindIndex(value2 => value2.Equals(textelement.TextID)))
                            {
                                // 貼り付け先のフレーズ要素を取得して、コピー元の値を格納する
                                var tmp = (TextElement)tmpTextElement.First(value2 => ((TextElement)value2).TextID == replaceIdList[count]);

                                // Only TTS type, voice, mark and comment are copied from the
                                // source. All other fields come from the newly pasted element.
                                tmp.TtsType = textelement.TtsType;
                                tmp.SapiVoice = textelement.SapiVoice;
                                tmp.Mark = textelement.Mark;
                                tmp.Comment = textelement.Comment;

                                textElements.Add(tmp);

                                if (!string.IsNullOrEmpty(textelement.Voice)
                                    && CopyAudioElements != null
                                    && 0 < CopyAudioElements.Count()
                                )
                                {
                                    var audio = (AudioElement)CopyAudioElements.First(value2 => value2.SyncID == textelement.SyncID);
                                    if (audio != null)
                                    {
                                        AudioElement newaudio = null;
                                        // Within one project, the audio element is cloned and
                                        // keeps its file and offsets. Only its IDs are changed
                                        // below.
                                        if (currentProject.ProjectID.Equals(CopyProject.ProjectID))
                                        {
                                            // プロジェクトが同じならば、音声要素を複製する
                                            newaudio = (AudioElement)audio.Clone();
                                        }
                                        else
                                        {
                                            // プロジェクトが異なる場合は、作成した音声ファイルの区間を割り当てる
                                            newaudio = new AudioElement();
                                            // Between projects, each phrase gets a segment of the
                                            // joined file that starts where the previous one
                                            // ended.
                                            newaudio.AudioPath = makeWavPath;
                                            newaudio.MillsBegin = pasteOffset;
                                            newaudio.Length = list[pasteIndex].Length;
                                            newaudio.MillsEnd = newaudio.MillsBegin + newaudio.Length;

                                            pasteIndex++;
                                            pasteOffset += newaudio.Length;
                                        }

                                        // Audio is tied to the new phrase through its NaviID and
                                        // SyncID, so the source phrase's audio stays untouched.
                                        newaudio.NaviID = tmp.NaviID;
                                        newaudio.SyncID = tmp.SyncID;
                                        voiceElements.Add(newaudio);
                                    }
                                }

                                // A text type whose integer value shares any bit with the
                                // skippable mask is treated as skippable. The block mask is
                                // checked only when that test fails.
                                if (0 < ((int)textelement.TextType & SkippableTextTypeMask))
                                {
                                    // スキップ可能要素を複製して登録する
                                    if (CopySkippableElements != null
                                    && 0 < CopySkippableElements.Count())
                                    {
                                        var skippable = CopySkippableElements.First(
                                            value2 => value2.SyncID == textelement.SyncID);
                                        if (skippable != null)
                                        {
                                            var lastskippable = (SkippableElement)skippable.Clone();
                                            // The cloned skippable element gets the new phrase's
                                            // SyncID as its NaviID.
                                            lastskippable.NaviID = tmp.SyncID;
                                            DaisyAuthoringSingleton.Instance.SetSkippableElement(lastskippable);
                                        }
                                    }
                                }
                                else if (0 < ((int)textelement.TextType & BlockTextTypeMask))
                                {
                                    // ブロック要素として登録する
                                    DaisyAuthoringSingleton.Instance.SetBlockElement(tmp.SyncID);
                                }

                                // count moves forward only for phrases that pass the filter,
                                // keeping them paired with replaceIdList by position.
                                count++;
                            }
                        }

                        // Text attributes are saved first. Audio is saved only when at least one
                        // segment was made.
                        DaisyAuthoringSingleton.Instance.SetTextElements(textElements);
                        if (0 < voiceElements.Count)
                        {
                            // 音声要素の設定を行う
                            DaisyAuthoringSingleton.Instance.SetAudioElements(voiceElements.ToArray());
                        }

                        // 要素の再ロードを行って表示しているフレーズ要素の再描画　
                        var selectedID = WindowStateManager.PhraseViewModel.SelectedItem.Model.SyncID;
                        // The phrase list is reloaded with the current selection's SyncID, so a
                        // selected phrase is required here.
                        PhraseCommands.LoadItemsCommand.Execute(selectedID);
                        PageSkippableCommands.LoadItemsCommand.Execute(null);

                        // wavデータ描画の更新
                        PlaySoundCommands.ViewTheWaveformCommand.Execute();
                    }
                }
            }
        }

        /// <summary>ブラウザの文章(Text形式)をペーストするメソッド</summary>
        /// <param name="isCurret">カーソル位置にペーストするか</param>
        private static void OnTextPaste(object isCurret)
        {
            // A null argument falls back to the IsPasteAtCursor setting. Any other value must be a
            // boxed bool.
            bool isCurrent = false;
            if (null == isCurret)
            {
                if (!Properties.Settings.Default.IsPasteAtCursor)
                {
                    isCurrent = false;
                }
                else
                {
                    isCurrent = true;
                }
            }
            else
            {
                isCurrent = (bool)isCurret;
            }

            // Line paste refuses to start inside a heading, the same check OnPaste makes for its
            // own path.
            UndoRedoDaisyEditBrowser viewModel = WindowStateManager.SentenceEditViewModel.BrowserControl;

            // RENLEVAN-1739 行ごとペーストの場合の確認
            if (!isCurrent && viewModel.CheckHeadingInRange())
            {
                // ペースト開始位置が見出し内ならエラーを出す
                MessageManager.Error(Resources.PasteErrorHeadingPosMessage);
                return;
            }

            ConvertText2Html convert = new ConvertText2Html();
            List<string> list = new List<string>();

            var dialog = new PasteSeparateViewModel();

            // The sentence separators come from a newly created PasteSeparateViewModel.
            convert.SetSentenceSeparate(dialog.SeparateStrings);
            // The ruby text type defaults to 1 and is replaced by the stored setting only when
            // ruby styling is enabled for paste.
            convert.RubyTextType = 1;
            if (Properties.Settings.Default.PasteSettingStyleRuby)
            {
                convert.RubyTextType = Properties.Settings.Default.PasteSettingRuby;
            }

            convert.IsOriginalRuby = Properties.Settings.Default.PasteSettingOriginalRuby;
            convert.IsMonoRuby = Properties.Settings.Default.PasteSettingMonoRuby;
            // The static GetMonoRuby delegate is set on each paste so the converter can build mono
            // ruby through StyleCommands.
            RubyExtensions.GetMonoRuby = new Velvevio.Utility.Content.Single.Authoring.Html.GetMonoRubyDelegate(StyleCommands.GetMonoRubySet); // ルビのモノルビ化

            try
            {
                var maxTextID = WindowStateManager.SentenceEditViewModel.MaxTextID;
                string text = System.Windows.Forms.Clipboard.GetText();

                // 使用できない文字を除去して、改行を統一する
                Velvevio.Utility.Content.Access.Text.IncompatibleCode.RemoveCode(ref text);
                // Any run of CR and LF characters becomes one CRLF, so blank lines are removed.
                // Example: "a\r\n\r\nb" becomes "a\r\nb".
                text = Regex.Replace(text, "([\\r]|[\\n])+", "\r\n");

                // The converter numbers new phrases starting from maxTextID and adds each new ID
                // to list.
                var htmlStr = convert.Convert(text, viewModel.TextFormat, maxTextID, list);
                if (!string.IsNullOrEmpty(htmlStr))
                {
                    // 変更したフレーズが増えた
                    WindowStateManager.SentenceEditViewModel.MaxTextID = maxTextID + list.Count;

                    // bodyタグから貼り付けに必要な値を取ってくる
                    int stidx = htmlStr.IndexOf("<body>") + "<body>".Length;
                    int edidx = htmlStr.IndexOf("</body>");
                    int length = edidx - stidx;
                    string bodyhtml = htmlStr.Substring(stidx, length);

                    if (bodyhtml.Length > Properties.Settings.Default.MaxPasteTextLen)
                    {
                        // 設定で定義されている文字数を超えてるので貼り付けない。
                        MessageManager.Error(Resources.MessageErrorPasteTextLength);
                        return;
                    }

                    // タグをペーストを実行して、ペーストができなかった場合は終了する
                    if (!OnPasteBrowser(bodyhtml, list, isCurrent))
                    {
                        return;
                    }
                }
            }
            finally
            {
                // The static ruby type is reset to None even after an early return or an
                // exception, so later conversions do not inherit it.
                RubyExtensions.RubyTextType = RubyExtensions.ImportRubyTextTypeEnum.None;
            }
        }

        /// <summary>ブラウザの文章(リッチテキスト形式）をペーストするメソッド</summary>
        /// <param name="isCurret">カーソル位置にペーストするか</param>
        private static void OnRichTextPaste(object isCurret)
        {
            var viewModel = WindowStateManager.SentenceEditViewModel.BrowserControl;

            ConvertRichtext2Html convert = new ConvertRichtext2Html();
            var list = new List<string>();

            var dialog = new PasteSeparateViewModel();

            // 区切り文字に改行が含まれている場合はフラグを立てる
            convert.SetSentenceSeparate(dialog.SeparateStrings);
            // LineBrek is set when at least one separator contains CRLF.
            foreach (var _split in dialog.SeparateStrings)
            {
                if (0 <= ((_split).IndexOf("\r\n")))
                {
                    // 改行がある場合は、フラグを立てる
                    convert.LineBrek = true;
                    break;
                }
            }

            // RENLEVAN-731
            convert.SeparateList(dialog.SeparateStrings);

            // RubyTextType is set to 1 every time, while RubyTextTypeData takes the stored ruby
            // setting only when ruby styling is enabled.
            convert.RubyTextType = 1;
            if (Properties.Settings.Default.PasteSettingStyleRuby)
            {
                convert.RubyTextTypeData = Properties.Settings.Default.PasteSettingRuby;
            }

            convert.IsMonoRubyData = Properties.Settings.Default.PasteSettingMonoRuby;
            convert.IsOriginalRubyData = Properties.Settings.Default.PasteSettingOriginalRuby;

            convert.IsRuby = Properties.Settings.Default.PasteSettingStyleRuby;
            convert.IsBold = Properties.Settings.Default.PasteSettingStyleBold;
            convert.IsItalic = Properties.Settings.Default.PasteSettingStyleItalic;
            convert.IsUnderLine = Properties.Settings.Default.PasteSettingStyleUnderline;
            convert.IsIndent = Properties.Settings.Default.IsPasteConvertIndent;
            RubyExtensions.GetMonoRuby = new Velvevio.Utility.Content.Single.Authoring.Html.GetMonoRubyDelegate(StyleCommands.GetMonoRubySet); // ルビのモノルビ化

            // The rich text is read from the clipboard once, before the wait cursor is shown.
            var richText = System.Windows.Forms.Clipboard.GetText(System.Windows.Forms.TextDataFormat.Rtf); // リッチテキストを取得する

            Stopwatch sw = new Stopwatch();
            try
            {
                // The wait cursor applies to the whole application until finally clears
                // OverrideCursor.
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                sw.Start();

                if (!string.IsNullOrEmpty(richText))
                {
                    var maxTextID = WindowStateManager.SentenceEditViewModel.MaxTextID;
                    var pasteHtml = convert.Convert(richText, viewModel.TextFormat, maxTextID, list);
                    // This limit is measured on the whole converted HTML, not on a body substring
                    // as in the other paste handlers.
                    if (pasteHtml.Length > Properties.Settings.Default.MaxPasteTextLen)
                    {
                        // 設定で定義されている文字数を超えてるので貼り付けない。
                        MessageManager.Error(Resources.MessageErrorPasteTextLength);
                        return;
                    }

                    if (!string.IsNullOrEmpty(pasteHtml))
                    {
                        var converter = new HTML2XHTMLLib.XHTMLUtilities();
                        // The fragment is wrapped in body so it can be converted and later parsed
                        // as one XML document.
                        var validatedHtml = converter.convertToXHTML("<body>" + pasteHtml + "</body>");

                        // クリップボードにHTML形式がある場合は、Excelからのペーストかどうか確認して補正する
                        if (System.Windows.Forms.Clipboard.ContainsText(System.Windows.Forms.TextDataFormat.Html))
                        {
                            try
                            {
                                // Clipboard HTML starts with a header block before the markup, so
                                // everything before "<html" is cut off.
                                var htmlText = System.Windows.Forms.Clipboard.GetText(System.Windows.Forms.TextDataFormat.Html);
                                if (!string.IsNullOrEmpty(htmlText))
                                {
                                    // <html より前の部分を取る。
                                    htmlText = htmlText.Substring(htmlText.IndexOf("<html"));

                                    // <!--[if !supportMisalignedRows]><![endif]-->の部分を除去する。
                                    htmlText = Regex.Replace(htmlText, "(<!\\[if !supportMisalignedRows\\]>|<!\\[endif\\]>)", string.Empty);

                                    // validatedHtmlに合わせたスタイルに統一しておく
                                    htmlText = converter.convertToXHTML(htmlText);
                                    // RepairHtml returns null when the tables do not line up, and
                                    // the original is kept in that case.
                                    string repairHtml = RepairHtml(validatedHtml, htmlText);

                                    // 補正したデータが正しかったら
                                    if (!string.IsNullOrEmpty(repairHtml))
                                    {
                                        validatedHtml = repairHtml;
                                    }
                                }
                            }
                            catch
                            {
                                // HTMLデータが取得できない場合は無視してすすめる
                            }
                        }

                        // The body tags are removed, with any attributes, leaving only the inner
                        // markup to paste.
                        pasteHtml = Regex.Replace(validatedHtml, "<body.*?>|</body>", string.Empty);

                        // Every table is checked against a grid of rows by columns before pasting.
                        // A row without cells, too many cells or a grid cell left unfilled cancels
                        // the paste.
                        var nodes = from el in XDocument.Parse(validatedHtml).Descendants() where el.Name.LocalName.Equals("table") select el;
                        if (nodes != null && 0 < nodes.Count())
                        {
                            foreach (var node in nodes)
                            {
                                // tr要素を取得する
                                var trNodes = from el in node.Descendants() where el.Name.LocalName.Equals("tr") select el;
                                if (trNodes != null && 0 < trNodes.Count())
                                {
                                    // ペースト元の列数と行数を検査する
                                    int colum = 0;
                                    int row = trNodes.Count();
                                    bool[,] check = null;
                                    for (int i = 0; i < trNodes.Count(); i++)
                                    {
                                        // td要素を取得する
                                        var tdNodes = from el in trNodes.ElementAt(i).Descendants() where el.Name.LocalName.Equals("td") select el;
                                        // A row with no cells cancels the paste. The message shown
                                        // depends on the browser's writing mode.
                                        if (tdNodes == null || tdNodes.Count() <= 0)
                                        {
                                            // td要素がない行があるなら、キャンセルする。
                                            if (viewModel.WritingMode == WriteingModeEnum.Vertical)
                                            {
                                                MessageManager.Error(Resources.MessageErrorRichTextEmptyColum);
                                                return;
                                            }
                                            else
                                            {
                                                MessageManager.Error(Resources.MessageErrorRichTextEmptyRow);
                                                return;
                                            }
                                        }

                                        // 最初の行にきたとき作成する
                                        if (colum == 0)
                                        {
                                            foreach (var td in tdNodes)
                                            {
                                                // 横に結合している場合は結合数を考慮する
                                                var colspan = td.Attribute("colspan");
                                                // The column count comes from the first row only. A
                                                // colspan of 1 or less counts as one column, so
                                                // colspan=3 adds three.
                                                if (colspan == null || int.Parse(colspan.Value) <= 1)
                                                {
                                                    // 結合していない場合は、結合数は１
                                                    colum++;
                                                }
                                                else
                                                {
                                                    // 結合している場合は、結合数を加算する
                                                    colum += int.Parse(colspan.Value);
                                                }
                                            }

                                            // 最初の行に来たとき、2次元bool配列を作る
                                            check = new bool[row, colum];
                                        }

                                        // colspanやrowspanを考慮して、マス目が埋まっているか調べる。
                                        if (check != null)
                                        {
                                            // colnum walks the grid columns of this row and conCnt
                                            // walks its td elements. A cell goes into the first
                                            // grid column not already filled by a span from above.
                                            int colnum = 0;
                                            int conCnt = 0;
                                            while (conCnt < tdNodes.Count())
                                            {
                                                // Running out of grid columns while cells are left
                                                // means the row is wider than the first row.
                                                if (colum <= colnum)
                                                {
                                                    // 列数を越えたので、空のセルがあるとしてキャンセル
                                                    MessageManager.Error(Resources.MessageErrorRichTextEmptyCell);
                                                    return;
                                                }

                                                if (!check[i, colnum])
                                                {
                                                    // 埋まっていないマスなら、そのマスに当てはめる
                                                    check[i, colnum] = true;

                                                    // 対象のtd要素を取り出す
                                                    var dt = tdNodes.ElementAt(conCnt);
                                                    // Example: in a 2-row, 3-column grid, a first cell
                                                    // with colspan=2 marks [0,0] and [0,1], and the next
                                                    // cell takes [0,2]. A second row with only two cells
                                                    // leaves [1,2] empty.
                                                    int wide = dt.Attribute("colspan") != null ? int.Parse(dt.Attribute("colspan").Value) : 1;
                                                    int high = dt.Attribute("rowspan") != null ? int.Parse(dt.Attribute("rowspan").Value) : 1;

                                                    // 結合している場合は、結合範囲のマスをtrueにしておく
                                                    if (1 < wide || 1 < high)
                                                    {
                                                        for (int trcnt = 0; trcnt < high; trcnt++)
                                                        {
                                                            for (int tdcnt = 0; tdcnt < wide; tdcnt++)
                                                            {
                                                                if (!(trcnt == 0 && tdcnt == 0))
                                                                {
                                                                    check[i + trcnt, colnum + tdcnt] = true;
                                                                }
                                                            }
                                                        }
                                                    }

                                                    conCnt++;
                                                }

                                                colnum++;
                                            }
                                        }
                                    }

                                    // 埋まっていないマスがあるか検査する
                                    foreach (var b in check)
                                    {
                                        // 真がなければ、空白のマスがある
                                        if (!b)
                                        {
                                            MessageManager.Error(Resources.MessageErrorRichTextEmptyCell);
                                            return;
                                        }
                                    }
                                }
                            }
                        }

                        // Here the ID counter moves only after the table checks pass, just before
                        // the browser paste.
                        WindowStateManager.SentenceEditViewModel.MaxTextID = maxTextID + list.Count;

                        // タグをペーストを実行して、ペーストができなかった場合は終了する
                        if (!OnPasteBrowser(pasteHtml, list, (bool)isCurret))
                        {
                            return;
                        }
                    }
                    else
                    {
                        // リッチテキスト形式で変換できなかったら、テキスト形式で貼り付けるか確認する。
                        if (MessageManager.QuestionYesNo(Resources.MessageErrorRichTextFormatPasteTextEdit) == System.Windows.MessageBoxResult.Yes)
                        {
                            // When conversion gives nothing and the user answers Yes, the same
                            // argument goes to the plain-text paste, which reads the clipboard
                            // text itself.
                            OnTextPaste(isCurret);
                        }
                    }
                }
            }
            finally
            {
                RubyExtensions.RubyTextType = RubyExtensions.ImportRubyTextTypeEnum.None;

                // The stopwatch is stopped here and its elapsed time is not read anywhere in the
                // method.
                sw.Stop();
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>文書エディタへ文章を貼り付けるメソッド</summary>
        /// <param name="pasteHtml">文書エディタへ貼り付けるドキュメント(XHTML)</param>
        /// <param name="list">ドキュメント内の書き換えたタグ</param>
        /// <param name="isCurret">カーソル位置にペーストするかどうか</param>
        /// <returns>文字列が貼り付けられた場合はtrue。そうでない場合はfalse。</returns>
        private static bool OnPasteBrowser(string pasteHtml, List<string> list, bool isCurret)
        {
            bool isSuccess = false;
            string pasteRefuse = string.Empty;

            // 設定文字数以上のペーストをチェックして、丸ごとキャンセル
            if (pasteHtml.Length > Properties.Settings.Default.MaxPasteTextLen)
            {
                // 設定で定義されている文字数を超えてるので貼り付けない。
                MessageManager.Error(Resources.MessageErrorPasteTextLength);
                return false;
            }

            UndoRedoDaisyEditBrowser viewModel = WindowStateManager.SentenceEditViewModel.BrowserControl;
            // Line paste is refused when text is selected. Otherwise it goes through TextPaste,
            // and a false result shows the generic error.
            if (!isCurret)
            {
                // カーソル位置へのペーストではない場合
                if (viewModel.IsSelectedString)
                {
                    // 選択時の場合はペーストをキャンセルする
                    MessageManager.Error(Resources.MessageErrorTextPasteTextEdit);
                }
                else
                {
                    isSuccess = viewModel.TextPaste(pasteHtml, list, string.Empty, true);
                    if (!isSuccess)
                    {
                        MessageManager.Error(Resources.MessageErrorTextPasteTextEdit);
                    }
                }
            }
            else
            {
                // カーソル位置にペーストする場合は、カーソル周辺のタグを判定する
                string reasonText = viewModel.CheckCurretPaste(pasteHtml);

                // The reason string is searched for key words. "unable" refuses the paste,
                // "before" means the paste moved to before the cursor's element, and anything else
                // goes to the cursor paste.
                if (reasonText.Contains("unable"))
                {
                    // ペーストできない場合
                    pasteRefuse = GetPasteMessage(reasonText);
                    MessageManager.Error(pasteRefuse);
                    return false;
                }

                if (reasonText.Contains("before"))
                {
                    // The notice about the moved position appears only while its setting is on.
                    // Ticking the dialog's checkbox turns the setting off for good.
                    if (Properties.Settings.Default.IsDispConfChangePastePos)
                    {
                        // ペーストする位置を変更したことをお知らせするメッセージ
                        pasteRefuse = GetPasteMessage(reasonText);

                        // 「二度と表示しない」チェックボックス付きのダイアログで表示
                        var messageViewModel = new MessageBoxCustomViewModel(Resources.MessageTitleQuestion, pasteRefuse, Resources.CheckBoxNeverDispMessage);
                        CallWindowCommands.CallMessageBoxCustomCommand.Execute(messageViewModel);

                        // 「二度と表示しない」チェックがあったら以後表示しない
                        if (messageViewModel.IsCheck)
                        {
                            Properties.Settings.Default.IsDispConfChangePastePos = false;
                        }
                    }

                    isSuccess = viewModel.TextPaste(pasteHtml, list, string.Empty, true);
                }
                else
                {
                    // The cursor paste may rewrite reasonText, and that value then picks the error
                    // message if it fails.
                    isSuccess = viewModel.TextCurretPaste(pasteHtml, list, ref reasonText);
                }

                if (!isSuccess)
                {
                    pasteRefuse = GetPasteMessage(reasonText);
                    MessageManager.Error(pasteRefuse);
                }
            }

            return isSuccess;
        }


        /// <summary>ペースト失敗時のメッセージを取得するメソッド</summary>
        /// <param name="reason">処理時の判定理由</param>
        /// <returns>メッセージ</returns>
        private static string GetPasteMessage(string reason)
        {
            // 理由に拒絶の言葉があるか
            string result = string.Empty;
            // The first matching word decides the message. Example: "unable table ruby" gives the
            // ruby message. An "unable" reason with none of the listed words gives an empty
            // string.
            if (reason.Contains("unable"))
            {
                // ペーストできない理由によって、メッセージを変更
                if (reason.Contains("ruby"))
                {
                    result = Resources.PasteErrorHeadingRubyMessage;
                }
                else if (reason.Contains("table") || reason.Contains("box"))
                {
                    result = Resources.PasteErrorTableBoxPosMessage;
                }
                else if (reason.Contains("heading"))
                {
                    result = Resources.PasteErrorHeadingPosMessage;
                }
            }
            else if (reason.Contains("before"))
            {
                // 貼り付け位置を変更した理由に合わせてメッセージを作る
                result = Resources.PasteErrorCursorPosMessage;
                // The generic position text comes first, then one detail for the first word found.
                // Example: "before box table" adds the frame detail because box is tested before
                // table.
                if (reason.Contains("skippable"))
                {
                    result += Resources.PasteErrorChangePosBeforeSkipMessage;
                }
                else if (reason.Contains("group"))
                {
                    result += Resources.PasteErrorChangePosBeforeGroupMessage;
                }
                else if (reason.Contains("box"))
                {
                    result += Resources.PasteErrorChangePosBeforeFrameMessage;
                }
                else if (reason.Contains("table"))
                {
                    result += Resources.PasteErrorChangePosBeforeTableMessage;
                }
                else if (reason.Contains("list"))
                {
                    result += Resources.PasteErrorChangePosBeforeListMessage;
                }
                else if (reason.Contains("image"))
                {
                    result += Resources.PasteErrorChangePosBeforeImageMessage;
                }
                else if (reason.Contains("middle"))
                {
                    result += Resources.PasteErrorChangePosBeforePhraseMessage;
                }
            }
            else
            {
                // 不明な理由でテキストの貼り付けに失敗した場合
                result = Resources.MessageErrorTextPasteTextEdit;
            }

            return result;
        }

        /// <summary>Excelからペーストした場合、適切なHTMLに変換する処理</summary>
        /// <param name = "modhtml">文書エディタへ貼り付けるドキュメント(XHTML)</param>
        /// <param name = "refhtml">コピー元のHTML</param>
        /// <returns>補正されたHTMLを返す</returns>
        private static string RepairHtml(string modhtml, string refhtml)
        {
            // Both strings must parse as XML. A parse error throws to the caller, which ignores it
            // and keeps the HTML it has.
            XDocument modh = XDocument.Parse(modhtml);
            XDocument refh = XDocument.Parse(refhtml);

            if (modh != null && refh != null)
            {
                // Exactly one meta element named generator with a content attribute is needed, or
                // the HTML is returned unchanged.
                var metaNodes = from el in refh.Descendants() where el.Name.LocalName.ToLower().Equals("meta") && el.Attribute("name") != null && el.Attribute("content") != null && el.Attribute("name").Value.ToLower().Equals("generator") select el;
                if (metaNodes != null && metaNodes.Count() == 1)
                {
                    var content = metaNodes.First().Attribute("content").Value;

                    // <meta name="generator" content = "Microsoft Excel ・・・"> の要素が入っていた場合
                    if (0 < content.IndexOf("excel", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        // table要素数取得
                        var modNodes = from el in modh.Descendants() where el.Name.LocalName.ToLower().Equals("table") select el;
                        var refNodes = from el in refh.Descendants() where el.Name.LocalName.ToLower().Equals("table") select el;
                        // Both documents must have the same non-zero number of tables. Tables are
                        // then paired by position.
                        if (modNodes != null && refNodes != null && 0 < modNodes.Count() && refNodes.Count() == modNodes.Count())
                        {
                            // 要素の数だけ結合解除と補正を行う。
                            for (int i = 0; i < modNodes.Count(); i++)
                            {
                                // The converted table is expanded and its span attributes removed.
                                // The source table is expanded but keeps its spans, so both become
                                // full grids whose cells match by index.
                                if (!CancelJoinCell(modNodes.ElementAt(i), true))
                                {
                                    return null;
                                }

                                if (!CancelJoinCell(refNodes.ElementAt(i), false))
                                {
                                    return null;
                                }

                                // 結合解除の操作後に補正を行う。
                                var modTrNodes = from el in modNodes.ElementAt(i).Descendants() where el.Name.LocalName.ToLower().Equals("tr") select el;
                                var refTrNodes = from el in refNodes.ElementAt(i).Descendants() where el.Name.LocalName.ToLower().Equals("tr") select el;

                                // tr数が一致するか
                                if (modTrNodes == null || refTrNodes == null || modTrNodes.Count() != refTrNodes.Count())
                                {
                                    return null;
                                }

                                // 先頭行のtd数が一致しているかどうか
                                var modTdNodes = from el in modTrNodes.ElementAt(0).Descendants() where el.Name.LocalName.ToLower().Equals("td") select el;
                                var refTdNodes = from el in refTrNodes.ElementAt(0).Descendants() where el.Name.LocalName.ToLower().Equals("td") select el;
                                if (modTdNodes == null || refTdNodes == null || modTdNodes.Count() != refTdNodes.Count())
                                {
                                    return null;
                                }

                                // 補正する。
                                List<XElement> removeTd = new List<XElement>();

                                // Each source cell with a span copies it onto the matching
                                // converted cell, and the cells it covers are queued for removal.
                                // Example: colspan=2 at row 0, cell 0 queues row 0, cell 1.
                                for (int rowIndex = 0; rowIndex < refTrNodes.Count(); rowIndex++)
                                {
                                    // td取得
                                    refTdNodes = from el in refTrNodes.ElementAt(rowIndex).Descendants() where el.Name.LocalName.ToLower().Equals("td") select el;
                                    modTdNodes = from el in modTrNodes.ElementAt(rowIndex).Descendants() where el.Name.LocalName.ToLower().Equals("td") select el;

                                    for (int j = 0; j < refTdNodes.Count(); j++)
                                    {
                                        var refTd = refTdNodes.ElementAt(j);
                                        var rcol = refTd.Attribute("colspan");
                                        var rrow = refTd.Attribute("rowspan");

                                        int wide = 1;
                                        int high = 1;
                                        var modTd = modTdNodes.ElementAt(j);
                                        if (rcol != null && !string.IsNullOrEmpty(rcol.Value))
                                        {
                                            wide = int.Parse(rcol.Value);
                                            modTd.SetAttributeValue("colspan", rcol.Value);
                                        }

                                        if (rrow != null && !string.IsNullOrEmpty(rrow.Value))
                                        {
                                            high = int.Parse(rrow.Value);
                                            modTd.SetAttributeValue("rowspan", rrow.Value);
                                        }

                                        if (1 < wide || 1 < high)
                                        {
                                            for (int y = rowIndex; y < rowIndex + high; y++)
                                            {
                                                var modTds = from el in modTrNodes.ElementAt(y).Descendants() where el.Name.LocalName.ToLower().Equals("td") select el;
                                                for (int x = j; x < j + wide; x++)
                                                {
                                                    if (!(y == rowIndex && x == j))
                                                    {
                                                        removeTd.Add(modTds.ElementAt(x));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // Removal waits until all rows are handled, so the index lookups
                                // above still see the full grid.
                                if (0 < removeTd.Count())
                                {
                                    foreach (var el in removeTd)
                                    {
                                        el.Remove();
                                    }
                                }
                            }

                            // 補正したmodhtmlを文字列に戻す
                            StringBuilder sb = new StringBuilder();
                            using (var writer = new System.IO.StringWriter(sb))
                            {
                                // The repaired document is written without formatting, and the XML
                                // declaration is then removed from the string.
                                modh.Save(writer, SaveOptions.DisableFormatting);
                                modhtml = sb.ToString();

                                // xml宣言を取り除く
                                modhtml = Regex.Replace(modhtml, "<\\?xml.*?>", string.Empty);
                            }
                        }
                    }
                }
            }
            // Returns the input unchanged when the generator check fails, the repaired markup when
            // it passes, and null only from the early mismatch returns.
            return modhtml;
        }

        /// <summary>
        /// 'RepairHtml'メソッドから呼び出され、セルの結合解除をXML操作で行う。
        /// </summary>
        /// <param name="table">tableタグ</param>
        /// <param name="delattr">結合属性を削除するかどうか。</param>
        /// <returns>処理が行えたかどうか</returns>
        private static bool CancelJoinCell(XElement table, bool delattr)
        {
            // colMax is the first row's width with colspans counted. border is the first cell's
            // style, copied onto every cell added.
            int colMax = 0;
            int rowMax = 0;
            string border = String.Empty;

            // それぞれの最大行数・最大td数を取得
            var tr = from el in table.Descendants() where el.Name.LocalName.ToLower().Equals("tr") select el;
            if (tr != null && 0 < tr.Count())
            {
                rowMax = tr.Count();
                var td = from el in tr.ElementAt(0).Descendants() where el.Name.LocalName.ToLower().Equals("td") select el;
                if (td != null && 0 < td.Count())
                {
                    foreach (var t in td)
                    {
                        int wide = t.Attribute("colspan") != null && !string.IsNullOrEmpty(t.Attribute("colspan").Value) ? int.Parse(t.Attribute("colspan").Value) : 1;
                        colMax += wide;
                    }

                    if (td.ElementAt(0).Attribute("style") != null && !string.IsNullOrEmpty(td.ElementAt(0).Attribute("style").Value))
                    {
                        border = td.ElementAt(0).Attribute("style").Value;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // 結合されているセルを分割して、td要素を増やしていく
            for (int x = 0; x < colMax; x++)
            {
                for (int y = 0; y < rowMax; y++)
                {
                    var td = from el in tr.ElementAt(y).Descendants() where el.Name.LocalName.ToLower().Equals("td") select el;
                    // A row with no cell at the current column makes the table invalid, and the
                    // method returns false.
                    if (td != null && x < td.Count())
                    {
                        XElement trTd = td.ElementAt(x);
                        int wide = trTd.Attribute("colspan") != null && !string.IsNullOrEmpty(trTd.Attribute("colspan").Value) ? int.Parse(trTd.Attribute("colspan").Value) : 1;
                        int high = trTd.Attribute("rowspan") != null && !string.IsNullOrEmpty(trTd.Attribute("rowspan").Value) ? int.Parse(trTd.Attribute("rowspan").Value) : 1;
                        if (delattr)
                        {
                            // Setting an attribute to null removes it, so this drops the spans
                            // from the converted table only.
                            trTd.SetAttributeValue("colspan", null);
                            trTd.SetAttributeValue("rowspan", null);
                        }

                        if (1 < wide || 1 < high)
                        {
                            // 結合されている分のtd要素を増やす
                            for (int y2 = 0; y2 < high; y2++)
                            {
                                XElement xel = null;
                                for (int x2 = 0; x2 < wide; x2++)
                                {
                                    int newx = x + x2;
                                    int newy = y + y2;

                                    // 各行の最初のセルは挿入位置を決める必要がある。
                                    if (x2 == 0)
                                    {
                                        // The first row of a span reuses the real cell. Later rows
                                        // need a new cell, inserted at the row start when x is 0
                                        // or after the cell at x - 1 otherwise.
                                        if (y2 == 0)
                                        {
                                            // 最初は実在の要素をそのまま使う
                                            xel = trTd;
                                        }
                                        else if (x == 0)
                                        {
                                            // xが0の場合は、行の先頭に挿入する
                                            var tdEl = new XElement(table.Name.Namespace + "td");
                                            // New cells are created in the table's namespace so
                                            // they match the existing td elements.
                                            tdEl.SetAttributeValue("style", border);
                                            xel = tdEl;
                                            // Example: "A rowspan=2, B / C" makes row 1 become a
                                            // new cell followed by C, which fills the gap under A.
                                            tr.ElementAt(newy).AddFirst(xel);
                                        }
                                        else
                                        {
                                            // 直前のtd要素の後ろにtd要素を増やす。
                                            var tds = from el in tr.ElementAt(newy).Descendants() where el.Name.LocalName.ToLower().Equals("td") select el;
                                            // When the target row has no cell at x - 1, the new
                                            // cell has no place to go and the whole table fails.
                                            if (tds != null && (newx - 1) < tds.Count())
                                            {
                                                var tdEl = new XElement(table.Name.Namespace + "td");
                                                tdEl.SetAttributeValue("style", border);
                                                xel = tds.ElementAt(newx - 1);
                                                xel.AddAfterSelf(tdEl);
                                            }
                                            else
                                            {
                                                // 直前のelementが取れないので失敗とする。
                                                return false;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // 2列目以降のセルを追加する
                                        var tdEl = new XElement(table.Name.Namespace + "td");
                                        tdEl.SetAttributeValue("style", border);
                                        // Each extra column of a span is added right after the
                                        // cell placed before it in the same row, so the new cells
                                        // sit side by side.
                                        xel.AddAfterSelf(tdEl);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // 表の構成が不正なので失敗とする
                        return false;
                    }
                }
            }

            return true;
        }

        #endregion コピー＆ペースト

        #endregion OnXxxxxイベントコールバック関数群

        #endregion メソッド
    }
}
