/*
 * Declares the editor's formatting commands as static, lazily built command objects: ruby,
 * character color, emphasis, underline, bold and other inline styles, alignment, images, tables,
 * frames, separators, lists, columns and style removal. Each property pairs an execute handler
 * with an optional can-execute check. It builds the command on its first read and caches it in a
 * private static field, so every later read returns the same instance. Ruby commands that set
 * IsUndoRedoMode set it false, and the formatting and structure commands set it true. The static
 * constructor hooks undo and redo HTML events on the shared authoring singleton, and a few static
 * fields hold starting style values.
 */
using Velvevio.Controls.Browser;
using Velvevio.Renlevan.Authoring.Utility;

namespace Velvevio.Renlevan.Authoring.Commands
{
    public static partial class StyleCommands
    {
        /// <summary>
        /// Runs once per application domain, before the first access to any static member, so
        /// reading any command property is enough to wire up undo and redo handling. The field
        /// initializers in this file, such as ime = null and isGroupRuby, run before this body.
        /// </summary>
        static StyleCommands()
        {
            // Subscribing here rather than in a property getter means each handler is added
            // exactly once. The handlers are static, so they remain attached to the singleton for
            // as long as it lives.
            Utility.DaisyAuthoringSingleton.Instance.UndoHtmlChangedEvent += WebBrowser_UndoHtmlChangedEvent;
            Utility.DaisyAuthoringSingleton.Instance.RedoHtmlChangedEvent += WebBrowser_RedoHtmlChangedEvent;
            // Creates the ImeLanguage this class keeps in ime; without this line ime keeps the
            // null from its field initializer.
            ime = new ImeLanguage();
        }

        #region ルビ編集

        /// <summary>
        /// ルビ自動付与コマンド
        /// </summary>
        public static BaseCommand SetAutoRubyCommand
        {
            get
            {
                // If the cached field is non-null, the ?? returns it; otherwise the parenthesized
                // assignment builds the command, stores it and yields the new object. So the first
                // read creates the command and every later read returns that same instance,
                // keeping bindings and can-execute state on one object. OnSetAutoRuby runs through
                // a SimpleAction wrapper, and CanSetAutoRuby decides availability.
                return setAutoRubyCommand ?? (setAutoRubyCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetAutoRuby), CanSetAutoRuby) { IsUndoRedoMode = false });
            }
        }
        /// <summary>
        /// Null until SetAutoRubyCommand is first read. It is typed BaseCommand although it holds a
        /// PlayStopBaseCommand, so code reading the field sees only the base type.
        /// </summary>
        private static BaseCommand setAutoRubyCommand;

        /// <summary>
        /// ルビ全削除コマンド
        /// </summary>
        public static BaseCommand RemoveAllRubyCommand
        {
            get
            {
                // Same lazy pattern as the auto ruby command. IsUndoRedoMode false is set on each
                // ruby command in this region that sets it at all.
                return removeAllRubyCommand ?? (removeAllRubyCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnRemoveAllRuby), CanRemoveAllRuby) { IsUndoRedoMode = false });
            }
        }
        private static BaseCommand removeAllRubyCommand;

        /// <summary>
        /// ルビ付与コマンド
        /// </summary>
        public static PlayStopBaseCommand SetRubyCommand
        {
            get
            {
                // Unlike the auto and remove-all ruby commands, this property and its field are
                // typed PlayStopBaseCommand, so callers get the more specific type without a cast.
                return setRubyCommand ?? (setRubyCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetRuby), CanSetRuby) { IsUndoRedoMode = false });
            }
        }
        private static PlayStopBaseCommand setRubyCommand;

        /// <summary>
        /// ルビ編集コマンド
        /// </summary>
        public static PlayStopBaseCommand EditRubyCommand
        {
            get
            {
                // Also exposed as PlayStopBaseCommand, matching SetRubyCommand; ReplaceRubyCommand
                // is the only other ruby region property with that type.
                return editRubyCommand ?? (editRubyCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnEditRuby), CanEditRuby) { IsUndoRedoMode = false });
            }
        }
        private static PlayStopBaseCommand editRubyCommand;

        /// <summary>
        /// ルビ削除コマンド
        /// </summary>
        public static BaseCommand RemoveRubyCommand
        {
            get
            {
                // Built as PlayStopBaseCommand but exposed as BaseCommand, like the auto,
                // remove-all and type-switch ruby commands.
                return removeRubyCommand ?? (removeRubyCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnRemoveRuby), CanRemoveRuby) { IsUndoRedoMode = false });
            }
        }
        private static BaseCommand removeRubyCommand;

        /// <summary>
        /// ルビ種別切替コマンド
        /// </summary>
        public static BaseCommand ChangeRubyTypeCommand
        {
            get
            {
                // Switches ruby type without an argument, unlike SetRubyTypeCommand further down,
                // which takes a bool and has no can-execute check.
                return changeRubyTypeCommand ?? (changeRubyTypeCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnChangeRubyType), CanChangeRubyType) { IsUndoRedoMode = false });
            }
        }
        private static BaseCommand changeRubyTypeCommand;

        /// <summary>
        /// ルビ付与コマンド
        /// </summary>
        public static BaseCommandGenericArg<CustomTool.PhraseEditBrowser> SetRubyForRubySpeechCommand
        {
            get
            {
                // The three ruby speech commands take a CustomTool.PhraseEditBrowser argument, so
                // each call acts on whichever phrase browser the caller passes. They use plain
                // BaseCommandGenericArg rather than a PlayStop variant, and their execute and
                // can-execute methods are passed as method groups without a SimpleAction wrapper.
                return setRubyForRubySpeechCommand ?? (setRubyForRubySpeechCommand
                    = new BaseCommandGenericArg<CustomTool.PhraseEditBrowser>(
                        OnSetRubyForRubySpeech, CanSetRubyForRubySpeech) { IsUndoRedoMode = false });
            }
        }
        private static BaseCommandGenericArg<CustomTool.PhraseEditBrowser> setRubyForRubySpeechCommand;

        /// <summary>
        /// ルビ削除コマンド
        /// </summary>
        public static BaseCommandGenericArg<CustomTool.PhraseEditBrowser> RemoveRubyForRubySpeechCommand
        {
            get
            {
                // Same argument type and pattern as the speech ruby set command; only the handler
                // pair differs.
                return removeRubyForRubySpeechCommand ?? (removeRubyForRubySpeechCommand
                    = new BaseCommandGenericArg<CustomTool.PhraseEditBrowser>(
                        OnRemoveRubyForRubySpeech, CanRemoveRubyForRubySpeech) { IsUndoRedoMode = false });
            }
        }
        private static BaseCommandGenericArg<CustomTool.PhraseEditBrowser> removeRubyForRubySpeechCommand;

        /// <summary>
        /// ルビ種別切替コマンド
        /// </summary>
        public static BaseCommandGenericArg<CustomTool.PhraseEditBrowser> ChangeRubyTypeForRubySpeechCommand
        {
            get
            {
                // Third speech ruby command; like the other two, it keeps IsUndoRedoMode false.
                return changeRubyTypeForRubySpeechCommand ?? (changeRubyTypeForRubySpeechCommand
                    = new BaseCommandGenericArg<CustomTool.PhraseEditBrowser>(
                        OnChangeRubyTypeForRubySpeech, CanChangeRubyTypeForRubySpeech) { IsUndoRedoMode = false });
            }
        }
        private static BaseCommandGenericArg<CustomTool.PhraseEditBrowser> changeRubyTypeForRubySpeechCommand;

        /// <summary>
        /// Built with only an execute handler: no can-execute delegate is given and IsUndoRedoMode
        /// is not set, so the command keeps whatever default its class defines. The bool argument
        /// is passed straight to OnSetTextuallyRubyMode.
        /// </summary>
        public static BaseCommandGenericArg<bool> SetTextuallyRubyModeCommand { get { return setTextuallyRubyModeCommand ?? (setTextuallyRubyModeCommand = new BaseCommandGenericArg<bool>(OnSetTextuallyRubyMode)); } }
        private static BaseCommandGenericArg<bool> setTextuallyRubyModeCommand;

        /// <summary>
        /// Same shape as the textual ruby mode command: a bool argument, no can-execute check and
        /// no IsUndoRedoMode setting.
        /// </summary>
        public static BaseCommandGenericArg<bool> SetMonoRubyModeCommand { get { return setMonoRubyModeCommand ?? (setMonoRubyModeCommand = new BaseCommandGenericArg<bool>(OnSetMonoRubyMode)); } }
        private static BaseCommandGenericArg<bool> setMonoRubyModeCommand;

        /// <summary>
        /// Also driven by a bool with no can-execute delegate; compare ChangeRubyTypeCommand, which
        /// takes no argument and has CanChangeRubyType.
        /// </summary>
        public static BaseCommandGenericArg<bool> SetRubyTypeCommand { get { return setRubyTypeCommand ?? (setRubyTypeCommand = new BaseCommandGenericArg<bool>(OnSetRubyType)); } }
        private static BaseCommandGenericArg<bool> setRubyTypeCommand;

        public static PlayStopBaseCommand ReplaceRubyCommand
        {
            get
            {
                // Exposed as PlayStopBaseCommand like SetRubyCommand and EditRubyCommand, with
                // IsUndoRedoMode false.
                return replaceRubyCommand ?? (replaceRubyCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnReplaceRuby), CanReplaceRuby) { IsUndoRedoMode = false });
            }
        }
        private static PlayStopBaseCommand replaceRubyCommand;

        /// <summary>
        /// Read from the saved settings once, when the type initializes, and inverted: IsPhraseRuby
        /// true gives false here, and IsPhraseRuby false gives true. A later change to the setting
        /// does not re-run this initializer.
        /// </summary>
        private static bool isGroupRuby = !(Properties.Settings.Default.IsPhraseRuby);

        #endregion
        public static BaseCommand CharacterColorCommand
        {
            get
            {
                // From here on, the commands that set IsUndoRedoMode set it true, the reverse of
                // the ruby region. The ruby replace-all command near the end is the exception and
                // sets it false.
                return characterColorCommand ?? (characterColorCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetCharacterColor), CanSetCharacterColor) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand characterColorCommand;

        public static BaseCommandGenericArg<int[]> CharacterColorChangeCommand
        {
            get
            {
                // The int[] argument from the caller goes straight to OnSetCharacterColorChange.
                // The instance is a PlayStopBaseCommandGenericArg exposed as its base type, with
                // no can-execute check and no IsUndoRedoMode setting.
                return characterColorChangeCommand ?? (characterColorChangeCommand = new PlayStopBaseCommandGenericArg<int[]>(OnSetCharacterColorChange));
            }
        }
        private static BaseCommandGenericArg<int[]> characterColorChangeCommand;

        // 傍線付与コマンド

        public static BaseCommand EmphasisCommand
        {
            get
            {
                return emphasisCommand ?? (emphasisCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetEmphasis), CanSetEmphasis) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand emphasisCommand;

        // 傍線種類切替コマンド

        public static BaseCommandGenericArg<DecorationEnum> EmphasisStyleChangeCommand
        {
            get
            {
                // Takes a DecorationEnum and, like the other style-change commands, has only an
                // execute handler.
                return emphasisStyleChangeCommand ?? (emphasisStyleChangeCommand = new PlayStopBaseCommandGenericArg<DecorationEnum>(OnSetEmphasisStyle));

            }
        }
        private static BaseCommandGenericArg<DecorationEnum> emphasisStyleChangeCommand;
        /// <summary>
        /// This is the decoration value held before any emphasis style change has run. It starts as
        /// EmphasisDot.
        /// </summary>
        private static DecorationEnum emphasis = DecorationEnum.EmphasisDot;

        // 下線

        public static BaseCommand UnderlineCommand
        {
            get
            {
                // Shaped like EmphasisCommand: a SimpleAction-wrapped handler, its own can-execute
                // check and IsUndoRedoMode true.
                return underlineCommand ?? (underlineCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetUnderline), CanSetUnderline) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand underlineCommand;

        // 下線

        public static BaseCommandGenericArg<DecorationEnum> UnderlineStyleChangeCommand
        {
            get
            {
                // Takes a DecorationEnum like the emphasis style command. Its backing field is
                // named underlineStyleChangCommand.
                return underlineStyleChangCommand ?? (underlineStyleChangCommand = new PlayStopBaseCommandGenericArg<DecorationEnum>(OnSetUnderlineStyle));

            }
        }
        private static BaseCommandGenericArg<DecorationEnum> underlineStyleChangCommand;

        public static BaseCommandGenericArg<int[]> UnderlineColorChangeCommand
        {
            get
            {
                // Takes an int[] like CharacterColorChangeCommand and likewise has no can-execute
                // check.
                return underlineColorChangeCommand ?? (underlineColorChangeCommand = new PlayStopBaseCommandGenericArg<int[]>(OnSetUnderlineColor));
            }
        }
        private static BaseCommandGenericArg<int[]> underlineColorChangeCommand;

        // 太字付与コマンド

        public static BaseCommand BoldCommand
        {
            get
            {
                // Bold, italic, superscript and subscript share this pattern, each with its own
                // can-execute method, so each command's enabled state is computed independently.
                return boldCommand ?? (boldCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetBold), CanSetBold) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand boldCommand;

        // 斜体付与コマンド
        public static BaseCommand ItalicCommand
        {
            get
            {
                return italicCommand ?? (italicCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetItalic), CanSetItalic) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand italicCommand;

        // 上付コマンド
        public static BaseCommand SuperscriptCommand
        {
            get
            {
                return superscriptCommand ?? (superscriptCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetSuperscript), CanSetSuperscript) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand superscriptCommand;

        // 下付コマンド
        public static BaseCommand SubscriptCommand
        {
            get
            {
                return subscriptCommand ?? (subscriptCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetSubscript), CanSetSubscript) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand subscriptCommand;

        public static BaseCommand VerticalCenterHorizontalCommand
        {
            get
            {
                // Has its own can-execute check, while the three vertical commands below share
                // CanSetVertical and the three horizontal ones share CanSetHorizontal.
                return verticalCenterHorizontalCommand ?? (verticalCenterHorizontalCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetVerticalCenterHorizontal), CanSetVerticalCenterHorizontal) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand verticalCenterHorizontalCommand;

        public static BaseCommand IndentCommand
        {
            get
            {
                // Indent follows the same pattern with its own CanSetIndent check.
                return indentCommand ?? (indentCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetIndent), CanSetIndent) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand indentCommand;

        public static BaseCommand VerticalTopCommand
        {
            get
            {
                // Top, middle and bottom all use CanSetVertical, so the three are enabled or
                // disabled together; only the execute handler differs between them.
                return verticalTopCommand ?? (verticalTopCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetVerticalTop), CanSetVertical) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand verticalTopCommand;

        public static BaseCommand VerticalMiddleCommand
        {
            get
            {
                return verticalMiddleCommand ?? (verticalMiddleCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetVerticalMiddle), CanSetVertical) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand verticalMiddleCommand;

        public static BaseCommand VerticalBottomCommand
        {
            get
            {
                return verticalBottomCommand ?? (verticalBottomCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetVerticalBottom), CanSetVertical) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand verticalBottomCommand;

        public static BaseCommand HorizontalLeftCommand
        {
            get
            {
                // Left, center and right share CanSetHorizontal, in the same way that the vertical
                // trio shares CanSetVertical.
                return horizontalLeftCommand ?? (horizontalLeftCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetHorizontalLeft), CanSetHorizontal) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand horizontalLeftCommand;

        public static BaseCommand HorizontalCenterCommand
        {
            get
            {
                return horizontalCenterCommand ?? (horizontalCenterCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetHorizontalCenter), CanSetHorizontal) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand horizontalCenterCommand;

        public static BaseCommand HorizontalRightCommand
        {
            get
            {
                return horizontalRightCommand ?? (horizontalRightCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetHorizontalRight), CanSetHorizontal) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand horizontalRightCommand;

        #region 画像操作コマンド

        /// <summary>
        /// 画像削除コマンド
        /// </summary>
        public static BaseCommand RemoveImageCommand
        {
            get
            {
                // Each image command in this region sets IsUndoRedoMode true, including copy,
                // which is built the same way as the commands that change the document.
                return removeImageCommand ?? (removeImageCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnRemoveImage), CanRemoveImage) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand removeImageCommand;

        /// <summary>
        /// 画像挿入コマンド
        /// </summary>
        public static BaseCommandGenericArg<DialogWindows.ViewModel.InsertImageViewModel> InsertImageCommand
        {
            get
            {
                // The only image command with an argument: an InsertImageViewModel supplied by the
                // caller is passed to OnInsertImage, and CanInsertImage decides whether the
                // command can run.
                return insertImageCommand ??
                    (insertImageCommand = new PlayStopBaseCommandGenericArg<DialogWindows.ViewModel.InsertImageViewModel>(OnInsertImage, CanInsertImage) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommandGenericArg<DialogWindows.ViewModel.InsertImageViewModel> insertImageCommand;

        /// <summary>
        /// 画像変更コマンド
        /// </summary>
        public static BaseCommand SetImageCommand
        {
            get
            {
                return setImageCommand ?? (setImageCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetImage), CanSetImage) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand setImageCommand;

        /// <summary>
        /// 画像配置解除コマンド
        /// </summary>
        public static BaseCommand ClearImageAlignCommand
        {
            get
            {
                return clearImageAlignCommand ?? (clearImageAlignCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnClearImageAlign), CanClearImageAlign) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand clearImageAlignCommand;

        /// <summary>
        /// 画像コピーコマンド
        /// </summary>
        public static BaseCommand CopyImageCommand
        {
            get
            {
                return copyImageCommand ?? (copyImageCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnCopyImage), CanCopyImage) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand copyImageCommand;

        /// <summary>
        /// 画像貼り付けコマンド
        /// </summary>
        public static BaseCommand PasteImageCommand
        {
            get
            {
                return pasteImageCommand ?? (pasteImageCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnPasteImage), CanPasteImage) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand pasteImageCommand;

        /// <summary>
        ///画像リプレース
        /// </summary>
        public static BaseCommand Image2TextCommand
        {
            get
            {
                return image2TextCommand ?? (image2TextCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnImage2TextChenge), CanOnImage2TextChenge) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand image2TextCommand;

        #endregion

        #region 表操作コマンド

        /// <summary>
        /// 表挿入コマンド
        /// </summary>
        public static BaseCommand InsertTableCommand
        {
            get
            {
                // Insert, change and remove table commands use PlayStopBaseCommand like the other
                // style commands.
                return insertTableCommand ?? (insertTableCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnInsertTable), CanInsertTable) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand insertTableCommand;

        /// <summary>
        /// 表変更コマンド
        /// </summary>
        public static BaseCommand SetTableCommand
        {
            get
            {
                return setTableCommand ?? (setTableCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetTable), CanSetTable) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand setTableCommand;

        /// <summary>
        /// 表削除コマンド
        /// </summary>
        public static BaseCommand RemoveTableCommand
        {
            get
            {
                // Exposed as RemoveTableCommand but stored in removwTableCommand; search for that
                // field name when tracing the cached instance.
                return removwTableCommand ?? (removwTableCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnRemoveTable), CanRemoveTable) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand removwTableCommand;

        public static BaseCommand AddRowCommand
        {
            get
            {
                // Row and column editing commands are created as plain BaseCommand, not
                // PlayStopBaseCommand, unlike the three table commands above, though they still
                // set IsUndoRedoMode true.
                return addRowCommand ?? (addRowCommand = new BaseCommand(
                    new SimpleAction(OnAddRow), CanAddRow) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand addRowCommand;

        public static BaseCommand RemoveRowCommand
        {
            get
            {
                return removeRowCommand ?? (removeRowCommand = new BaseCommand(
                    new SimpleAction(OnRemoveRow), CanRemoveRow) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand removeRowCommand;

        public static BaseCommand AddColumnCommand
        {
            get
            {
                return addColumnCommand ?? (addColumnCommand = new BaseCommand(
                    new SimpleAction(OnAddColumn), CanAddColumn) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand addColumnCommand;

        public static BaseCommand RemoveColumnCommand
        {
            get
            {
                return removeColumnCommand ?? (removeColumnCommand = new BaseCommand(
                    new SimpleAction(OnRemoveColumn), CanRemoveColumn) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand removeColumnCommand;

        public static BaseCommand JoinColumnCommand
        {
            get
            {
                // Joining and splitting also use plain BaseCommand, each with its own can-execute
                // method.
                return joinColumnCommand ?? (joinColumnCommand = new BaseCommand(
                    new SimpleAction(OnJoinColumn), CanJoinColumn) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand joinColumnCommand;

        public static BaseCommand SplitColumnCommand
        {
            get
            {
                return splitColumnCommand ?? (splitColumnCommand = new BaseCommand(
                    new SimpleAction(OnSplitColumn), CanSplitColumn) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand splitColumnCommand;

        #endregion

        #region 囲み操作コマンド

        /// <summary>
        /// 囲み挿入コマンド
        /// </summary>
        public static BaseCommand InsertFrameCommand
        {
            get
            {
                // Frame commands follow the table command pattern: PlayStopBaseCommand with a
                // SimpleAction handler and IsUndoRedoMode true.
                return insertFrameCommand ?? (insertFrameCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnInsertFrame), CanInsertFrame) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand insertFrameCommand;

        /// <summary>
        /// 囲み変更コマンド
        /// </summary>
        public static BaseCommand SetFrameCommand
        {
            get
            {
                return setFrameCommand ?? (setFrameCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetFrame), CanSetFrame) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand setFrameCommand;

        /// <summary>
        /// 囲み削除コマンド
        /// </summary>
        public static BaseCommand RemoveFrameCommand
        {
            get
            {
                return removeFrameCommand ?? (removeFrameCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnRemoveFrame), CanRemoveFrame) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand removeFrameCommand;

        #endregion

        #region 区切り線操作コマンド

        /// <summary>
        /// 区切り線挿入コマンド
        /// </summary>
        public static BaseCommand InsertSeparatorCommand
        {
            get
            {
                // Separator insert and remove are paired like the frame commands, each with its
                // own can-execute check.
                return insertSeparatorCommand ?? (insertSeparatorCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnInsertSeparator), CanInsertSeparator) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand insertSeparatorCommand;

        /// <summary>
        /// 区切り線削除コマンド
        /// </summary>
        public static BaseCommand RemoveSeparatorCommand
        {
            get
            {
                return removeSeparatorCommand ?? (removeSeparatorCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnRemoveSeparator), CanRemoveSeparator) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand removeSeparatorCommand;
        #endregion

        #region 箇条書き操作コマンド

        /// <summary>
        /// 箇条書き付与コマンド
        /// </summary>
        public static BaseCommand SetItemizationCommand
        {
            get
            {
                return setItemizationCommand ?? (setItemizationCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnSetItemization), CanSetItemization) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand setItemizationCommand;


        /// <summary>
        /// 箇条書き解除コマンド
        /// </summary>
        public static BaseCommand ResetItemizationCommand
        {
            get
            {
                // Reset pairs with SetItemizationCommand; both are PlayStopBaseCommand with
                // IsUndoRedoMode true.
                return resetItemizationCommand ?? (resetItemizationCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnResetItemization), CanResetItemization) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand resetItemizationCommand;

        #endregion

        #region 箇条書き種類切り替えコマンド

        public static BaseCommandGenericArg<ListEnum> ItemizationStyleChangeCommand
        {
            get
            {
                // Takes a ListEnum with only an execute handler, like the emphasis and underline
                // style changes.
                return itemizationStyleChangeCommand ?? (itemizationStyleChangeCommand = new PlayStopBaseCommandGenericArg<ListEnum>(OnSetItemizationStyle));

            }
        }
        private static BaseCommandGenericArg<ListEnum> itemizationStyleChangeCommand;
        /// <summary>
        /// Starting list style before any list style change has run: DECIMAL.
        /// </summary>
        private static ListEnum itemization = ListEnum.DECIMAL;

        #endregion

        #region 段組み操作コマンド

        // The column commands are declared in StyleCommands.Ruby.cs; their backing fields are here.
        private static BaseCommand setColumnCommand;
        private static BaseCommand resetColumnCommand;

        #endregion

        #region 段組み種類切り替えコマンド

        /// <summary>
        /// Typed to take a ColumnEnum, the same enum as the column field at the end of the class.
        /// </summary>
        private static BaseCommandGenericArg<ColumnEnum> columnStyleChangeCommand;
        private static BaseCommand breakColumnCommand;

        #endregion

        public static BaseCommand RemoveStyleCommand
        {
            get
            {
                // Built like the inline style commands, with CanRemoveStyle deciding availability
                // and IsUndoRedoMode true.
                return removeStyleCommand ?? (removeStyleCommand = new PlayStopBaseCommand(
                    new SimpleAction(OnRemoveStyle), CanRemoveStyle) { IsUndoRedoMode = true });
            }
        }
        private static BaseCommand removeStyleCommand;


        /// <summary>
        /// 段落スタイルのルビを編集する(一致-置換)
        /// </summary>
        public static BaseCommandGenericArg<string[]> ReplaceAllSettingRubyCommand
        {
            get
            {
                // Takes a string array and sets IsUndoRedoMode false like the ruby commands at the
                // top, even though it sits among the style commands. It is a plain
                // BaseCommandGenericArg, not a PlayStop variant.
                return replaceAllSettingRubyCommand ?? (replaceAllSettingRubyCommand
                    = new BaseCommandGenericArg<string[]>(OnReplaceAllRuby, CanReplaceAllRuby) { IsUndoRedoMode = false });
            }
        }
        private static BaseCommandGenericArg<string[]> replaceAllSettingRubyCommand;


        /// <summary>
        /// Starts null from this initializer and is then replaced by the ImeLanguage created in the
        /// static constructor, since initializers run before that body. It is non-null only once
        /// the type has initialized.
        /// </summary>
        private static ImeLanguage ime = null;

        /// <summary>
        /// This is the column layout held before any column style change has run. It starts as
        /// CL_TWO.
        /// </summary>
        private static ColumnEnum column = ColumnEnum.CL_TWO;
    }
}
