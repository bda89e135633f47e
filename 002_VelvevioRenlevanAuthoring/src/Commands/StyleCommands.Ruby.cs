/*
 * Provides the ruby (reading annotation) and column commands of the static style command class.
 * The column command properties create their command objects on first read and cache them in
 * static fields. For ruby, base text is split into single characters or text elements. IME reading
 * candidates, fetched on the main window's dispatcher, are matched greedily against a ruby string
 * to give one reading per element. OnSetRuby and OnEditRuby apply ruby to the browser selection,
 * directly or through a dialog. Auto ruby runs a progress dialog whose worker rewrites each
 * section's XHTML into a new workspace file; on success these files replace the originals and an
 * undo entry is recorded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using Velvevio.Controls;
using Velvevio.Controls.Browser;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Operation;

namespace Velvevio.Renlevan.Authoring.Commands
{
    /// <summary>
    /// スタイル変更コマンド群
    /// </summary>
    public static partial class StyleCommands
    {
        #region Command

        /// <summary>
        /// セクション内すべてのフレーズに2段組を設定 / 解除コマンド
        /// </summary>
        public static BaseCommand SetColumnCommand
        {
            // The command is built on the first read and cached in setColumnCommand, so every
            // caller shares one instance; IsUndoRedoMode is set only at that moment.
            get
            {
                if (setColumnCommand == null)
                {
                    setColumnCommand = new PlayStopBaseCommand(OnSetColumn, CanSetColumn);
                    setColumnCommand.IsUndoRedoMode = true;
                }
                return setColumnCommand;
            }
        }

        /// <summary>
        /// 段組みリセット
        /// </summary>
        public static BaseCommand ResetColumnCommand
        {
            // Same lazy creation as SetColumnCommand, with its own cached field and undo/redo mode
            // turned on when first built.
            get
            {
                if (resetColumnCommand == null)
                {
                    resetColumnCommand = new PlayStopBaseCommand(OnResetColumn, CanResetColumn);
                    resetColumnCommand.IsUndoRedoMode = true;
                }
                return resetColumnCommand;
            }
        }

        /// <summary>
        /// 段組設定コマンド
        /// </summary>
        public static BaseCommandGenericArg<ColumnEnum> ColumnStyleChangeCommand
        {
            get
            {
                // The null-coalescing assignment creates the command on first read. Only an
                // execute handler is passed here, and IsUndoRedoMode is left as the constructor
                // sets it.
                return columnStyleChangeCommand ?? (columnStyleChangeCommand = new PlayStopBaseCommandGenericArg<ColumnEnum>(OnSetItemizationStyle));
            }
        }
        /// <summary>
        /// フレーズ段組解除コマンド
        /// </summary>
        public static BaseCommand BreakColumnCommand
        {
            get
            {
                if (breakColumnCommand == null)
                {
                    // Lazily created and cached like the other column commands, with undo/redo
                    // mode turned on at creation.
                    breakColumnCommand = new PlayStopBaseCommand(OnBreakColumn, CanBreakColumn);
                    breakColumnCommand.IsUndoRedoMode = true;
                }
                return breakColumnCommand;
            }
        }

        #endregion

        /// <summary>
        /// セクション内の総フレーズ数
        /// </summary>
        private static int TotalPhrase
        {
            // Adds GetPhraseCount of every section item's text file, skipping items without a
            // Model. OnSetAutoRuby uses this as the progress denominator when the whole project is
            // processed.
            get
            {
                //処理対象セクションの出力データリスト作成
                var sectionvm = WindowStateManager.SectionViewModel;
                int count = 0;
                sectionvm.Items.ToList().ForEach((item) =>
                {
                    if (item.Model != null)
                        count += item.Model.TextPath.GetPhraseCount();
                });
                return count;

            }
        }
        /// <summary>
        /// 選択されているセクション内の総フレーズ数
        /// </summary>
        private static int TotalSectionPhrase
        {
            // Same sum, limited to the items selected in the section list; it is 0 when nothing is
            // selected. OnSetAutoRuby uses it when project-wide mode is off.
            get
            {
                //処理対象セクションの出力データリスト作成
                var sectionvm = WindowStateManager.SectionViewModel;
                int totalcount = 0;
                foreach (SectionViewModel.ViewModelItem item in sectionvm.ListViewControl.SelectedItems)
                {
                    if (item.Model != null)
                        totalcount += item.Model.TextPath.GetPhraseCount();
                }

                return totalcount;
            }
        }
        /// <summary>
        /// IMEを解放する
        /// </summary>
        public static void Dispose()
        {

            // Releases the ime helper; GetImeYomi, and through it GetMonoRubySet, call this same
            // object.
            ime.Dispose();
        }
        #region Style Command

        /// <summary>
        /// ルビの候補リスト
        /// </summary>
        /// <returns></returns>
        public static List<string> GetImeYomi(string baseText)
        {
            List<string> yomilist = null;
            // The candidate lookup runs synchronously on the main window's dispatcher, so a
            // background caller blocks until it ends. The closure writes the result into yomilist,
            // which is returned once Invoke comes back.
            WindowStateManager.MainWindow.Dispatcher.Invoke(
                new System.Windows.Forms.MethodInvoker(() =>
                {
                    yomilist = ime.GetYomiCandidates(baseText);
                }));

            return yomilist;

        }
        /// <summary>
        /// モノルビに自動で分解した文字とルビを返す
        /// </summary>
        /// <param name="rubyText"></param>
        /// <param name="baseText"></param>
        /// <returns></returns>
        public static string[] GetMonoRuby(string rubyText, string baseText)
        {
            // Keeps only the per-element ruby array, index 0 of the pair from GetMonoRubySet, or
            // null when no split was found.
            string[][] result = GetMonoRubySet(rubyText, baseText);
            if (result != null && result[0] != null)
            {
                return result[0];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// ルビと文字を単漢字ごとに分けて返す
        /// </summary>
        /// <param name="rubyText"></param>
        /// <param name="baseText"></param>
        /// <returns></returns>
        public static string[][] GetMonoRubySet(string rubyText, string baseText)
        {
            // The original ruby is kept so that the final split can be checked by joining the
            // pieces and comparing the result with it.
            string oldRubyText = rubyText;
            string[] kanjis = DivideKanji(baseText);
            // A base of zero or one element has nothing to divide, so no mono ruby is produced.
            if (kanjis.Length <= 1)
                return null;

            string[] retRuby = new string[kanjis.Length];
            // Counts base elements still lacking a reading. It is decremented for each assignment,
            // and after the loop it decides whether the split is kept.
            int notNullRubyCount = kanjis.Length;

            /*
                 * rubyText : ルビ
                 * baseText : ルビに対応する文字
                 * 
                 * ルビ、文字 をそれぞれ 単漢字 ようのルビ、文字に分解し、
                 * retRuby[i] : それぞれの文字に割り当てられたルビ
                 * baseText[i] : ルビが割り当てられた漢字
                 */
            string wrongRubyString = string.Empty;
            // While the previous element got a reading, a candidate is accepted only if it sits at
            // the very start of the remaining ruby. After a miss, a match further in is also
            // accepted, and the skipped prefix is blamed on the earlier element.
            bool preFounded = true;
            for (int i = 0; i < kanjis.Length; i++)
            {
                // If the ruby runs out before the elements do, the counter is reset to the full
                // element count, which makes the later check discard the whole result.
                if (rubyText.Length == 0)
                {
                    //ルビ使い切った
                    notNullRubyCount = kanjis.Length;
                    break;
                }
                //----- Ime の読み判定 & ルビ割り当て -----//
                // ・全ての読みがかかっているフレーズもしくは文字に対して読み候補探索
                // ・ルビ中に一致するものが出てきたら、順次削除してルビとして貼り付け
                foreach (string pyomi in GetImeYomi(kanjis[i]))
                {
                  
                    // Each IME candidate for this element is searched in the ruby that remains;
                    // the first acceptable hit is cut out and assigned. For example, if the IME
                    // offers "とう" for 東 and "きょう" for 京, the ruby "とうきょう" yields ["とう", "きょう"]
                    // with no leftovers.
                    int index = rubyText.IndexOf(pyomi);
                    if (index >= 0)
                    {
                        if (!preFounded || index <= 0)
                        {
                            rubyText = rubyText.Remove(index, pyomi.Length);
                            retRuby[i] = pyomi;
                            notNullRubyCount--;
                            // A hit at index 0 leaves nothing behind. Otherwise the text in front
                            // of the hit is moved into wrongRubyString and removed from the ruby,
                            // and matching goes back to start-only mode.
                            if (0 >= index)
                            {
                                break;
                            }
                            else
                            {
                                wrongRubyString += rubyText.Substring(0, index);
                                rubyText = rubyText.Remove(0, index);
                                preFounded = true;
                                break;
                            }
                        }
                    }
                }
                // No candidate matched. The last element sends all remaining ruby into
                // wrongRubyString, and the first element gives up one leading character. Clearing
                // preFounded lets the next element match further in.
                if (retRuby[i] == null)
                {
                    if (i == kanjis.Length - 1)
                    {
                        wrongRubyString += rubyText;
                    }
                    if (i == 0)
                    {
                        wrongRubyString += rubyText.Substring(0, 1);
                        rubyText = rubyText.Remove(0, 1);
                    }
                    preFounded = false;
                }
            }
            // Exactly one element left without a reading receives the collected wrongRubyString;
            // the result is dropped if that string is empty. Two or more unassigned elements also
            // drop the result, while zero keeps it as is.
            if (notNullRubyCount == 1)
            {
                for (int i = 0; i < retRuby.Length; i++)
                {
                    if (retRuby[i] == null)
                    {
                        if (!string.IsNullOrEmpty(wrongRubyString))
                        {
                            retRuby[i] = wrongRubyString;
                            break;
                        }
                        else
                        {
                            retRuby = null;
                            break;
                        }
                    }

                }
            }
            else if (notNullRubyCount > 1)
            {

                retRuby = null;
            }
            // Final guard: the pieces joined in order must equal the original ruby exactly. This
            // rejects splits that left ruby unused or took text out of order.
            if (retRuby != null && 0 < retRuby.Count())
            {
                string checkStr = string.Empty;
                foreach (string r in retRuby)
                {
                    checkStr += r;
                }
                if (!checkStr.Equals(oldRubyText))
                {
                    retRuby = null;
                }
            }
            if (retRuby == null || kanjis == null)
            {
                return null;
            }
            else
            {
                // The pair holds the per-element readings and the base elements, which have the
                // same length and the same order.
                return new string[][] { retRuby, kanjis };
            }

        }

        /// <summary>
        /// テキストを単漢字に分割して返す
        /// </summary>
        /// <param name="kanjiText"></param>
        /// <returns></returns>
        public static string[] DivideKanji(string kanjiText)
        {
            // When IsContainCCS reports a match, the text is split into text elements. Otherwise
            // each UTF-16 code unit becomes its own element, so a surrogate pair would end up in
            // two pieces.
            if (TtsSingleton.Instance.IsContainCCS(kanjiText))
            {
                return DivideCCS(kanjiText);
            }
            else
            {
                var retStr = new string[kanjiText.Length];
                for (int i = 0; i < kanjiText.Length; i++)
                {
                    retStr[i] = kanjiText.Substring(i, 1);
                }
                return retStr;
            }
        }

        /// <summary>
        /// ３つの文字コードを解決して配列に割り当てる
        /// </summary>
        /// <param name="kanjiText"></param>
        /// <returns></returns>
        public static string[] DivideCCS(string kanjiText)
        {
            // The StringInfo enumerator yields whole text elements, such as surrogate pairs or
            // base-plus-combining sequences, each as one string.
            TextElementEnumerator ctchar = StringInfo.GetTextElementEnumerator(kanjiText); //    ③ String の文字列列挙子を取得する
            ctchar.Reset();
            var retList = new List<String>(); //   配列
            while (ctchar.MoveNext())
                retList.Add(ctchar.GetTextElement());
            return retList.ToArray();
        }

        /// <summary>
        /// テキスト中の漢字を判定
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsKanji(string str)
        {
            // True if any character is one of the listed marks, lies in the CJK Extension A,
            // Unified or Compatibility ranges, or forms a surrogate pair whose high half is
            // D840–D87F, that is, a code point in U+20000–U+2FFFF.
            return Regex.IsMatch(str, @"[仝〆〇ヶ々\u3400-\u9FFF\uF900-\uFAFF]|[\uD840-\uD87F][\uDC00-\uDFFF]");
        }

        /// <summary>
        /// 漢字の単体の抽出
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static MatchCollection MatchesKanji(string str)
        {
            // Uses the same pattern as IsKanji but returns every hit; a supplementary ideograph
            // comes back as one two-unit match.
            return Regex.Matches(str, @"[仝〆〇ヶ々\u3400-\u9FFF\uF900-\uFAFF]|[\uD840-\uD87F][\uDC00-\uDFFF]");
        }

        /// <summary>
        /// ルビを設定ができるかどうか
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private static bool CanSetRuby(object parameter)
        {
            // Setting ruby is blocked by the restricted TTS setting, by hidden user ruby, outside
            // text edit mode, without a phrase view model, or with no phrase selected.
            if (Properties.Settings.Default.RestrictedTtsFunction)
            {
                return false;
            }
            //利用者操作記述ファイルで取り消し設定されていたら不可
            if (!Properties.Settings.Default.UserRubyTextVisible) return false;

            // フレーズ、セクション、プロジェクト編集がONの場合は何もしない
            if (!CanCommand.IsTextEditMode()) return false;

            PhraseViewModel phrasevm = WindowStateManager.PhraseViewModel;
            if (phrasevm == null)
            {
                return false;
            }
            else
            {
                if (phrasevm.ListViewControl.SelectedItems.Count < 1) return false;
            }
            return true;

        }

        /// <summary>
        /// ルビを設定する
        /// </summary>
        private static void OnSetRuby()
            {
                var sentenceEditvm = WindowStateManager.SentenceEditViewModel;
                UndoRedoDaisyEditBrowser target = sentenceEditvm.BrowserControl;
                // The selection must be a single range: not an image caption, not inside or
                // containing ruby, and not containing emphasis. A selection inside existing ruby
                // is sent to OnEditRuby instead.
                string[] selectstrs = target.GetSelection();
                //複数文字の判定
                if (selectstrs.Count() > 1)
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                    return;
                }
                //画像説明フレーズじゃないか判定
                if (sentenceEditvm.BrowserControl.IsImageCaptionPhrase(selectstrs))
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                    return;
                }
                //ルビ編集を判定
                if (target.IsSelectionInRuby)
                {
                    StyleCommands.OnEditRuby();
                    return;
                }
                //ルビを含む判定
                if (target.IsRubyInSelection)
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                    return;
                }
                //現段階ではルビコメントは設定できない
                DaisyEditBrowser.Ruby oldruby=sentenceEditvm.BrowserControl.GetRubyText();
                // An empty selection only warns. If the selection already carries ruby text,
                // RubytagExclusion strips it and the selection is read again, so oldruby holds
                // plain base text.
                if (oldruby==null||oldruby.Length<=0)
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                    return;
                }
                else
                {
                    if(oldruby.RubyText.Length>0)
                    {
                        sentenceEditvm.BrowserControl.RubytagExclusion();
                        oldruby=sentenceEditvm.BrowserControl.GetRubyText();
                    }
                }
                //強調を含む判定
                if (target.IsEmphasisInSelection)
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                    return;
                }

                //ルビテキストボックスにチェックされているテキストを設定
                DaisyEditBrowser.GetMonoRuby = StyleCommands.GetMonoRubySet;
                // The browser has just been given GetMonoRubySet as its splitter. In group mode
                // one reading for the whole selection comes from SentenceRuby, and an empty
                // reading opens the edit dialog instead.
                if (isGroupRuby)
                {
                    var ruby = new DaisyEditBrowser.Ruby();
                    ruby.BaseText = oldruby.BaseText;
                    ruby.RubyText = StyleCommands.SentenceRuby(oldruby.BaseText);
                    ruby.IsTextuallyRuby = Properties.Settings.Default.IsTextuallyRubyMode;
                    ruby.IsMonoRuby = Properties.Settings.Default.IsMonoRubyMode;
                    if (string.IsNullOrEmpty(ruby.RubyText))
                    {
                        OnEditRuby();
                        return;
                    }
                    target.EditRubyText(ruby);
                }
                else
                {
                    // In the other mode PhraseRuby splits the base text. Each piece that has a
                    // reading becomes a Ruby at its Index offset, spanning its base text length,
                    // and all of them are applied in one EditEachRuby call, only if at least one
                    // exists.
                    var rubys = new List<DaisyEditBrowser.Ruby>();
                    foreach (var r in StyleCommands.PhraseRuby(oldruby.BaseText, false))
                    {
                        if (!string.IsNullOrEmpty(r.RubyText))
                        {
                            var ruby = new DaisyEditBrowser.Ruby();
                            ruby.BaseText = r.BaseText;
                            ruby.RubyText = r.RubyText;
                            ruby.Length = r.BaseText.Length;
                            ruby.Offset = r.Index;
                            ruby.IsTextuallyRuby = Properties.Settings.Default.IsTextuallyRubyMode;
                            ruby.IsMonoRuby = Properties.Settings.Default.IsMonoRubyMode;
                            rubys.Add(ruby);
                        }
                    }
                    if (rubys.Count > 0)
                        target.EditEachRuby(rubys);
                }
            }

        /// <summary>
        /// ルビを編集できるかどうか
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private static bool CanEditRuby(object parameter)
        {
            // Uses the same checks as CanSetRuby: restricted TTS, hidden user ruby, text edit
            // mode, and at least one selected phrase.
            if (Properties.Settings.Default.RestrictedTtsFunction)
            {
                return false;
            }
            //利用者操作記述ファイルで取り消し設定されていたら不可
            if (!Properties.Settings.Default.UserRubyTextVisible) return false;

            // フレーズ、セクション、プロジェクト編集がONの場合は何もしない
            if (!CanCommand.IsTextEditMode()) return false;

            PhraseViewModel phrasevm = WindowStateManager.PhraseViewModel;
            if (phrasevm == null)
            {
                return false;
            }
            else
            {
                if (phrasevm.ListViewControl.SelectedItems.Count < 1) return false;
            }
            return true;
        }

        /// <summary>
        /// ルビを編集する
        /// </summary>
        private static void OnEditRuby()
        {
            // The IME state and conversion mode are captured before the dialog, so the finally
            // block restores them even when the dialog or the edit throws.
            var imests = InputMethod.Current.ImeState;
            var conmode = InputMethod.Current.ImeConversionMode;


            try
            {
                var sentenceEditvm = WindowStateManager.SentenceEditViewModel;

                //ルビ補助モード起動
                var selectedRuby = sentenceEditvm.BrowserControl.GetRubyText();
                // With no ruby selection the method returns here, and the IME state is still
                // restored.
                if (selectedRuby == null)
                {
                    return;
                }

                // The dialog model is seeded with the current base text, reading and textual flag.
                // The result is written back only when DialogResult is true; null or false leaves
                // the text unchanged.
                var rubyvm = new RubyViewModel(selectedRuby.BaseText);

                rubyvm.BaseText = selectedRuby.BaseText;
                rubyvm.RubyText = selectedRuby.RubyText;
                rubyvm.IsTextuallyRuby = selectedRuby.IsTextuallyRuby; ;
                CallWindowCommands.CallSetRubyCommand.Execute(rubyvm);
                if (rubyvm.DialogResult != null)
                {
                    //OK以外はここで終了
                    if (rubyvm.DialogResult.Value)
                    {
                        var rubytxt = new DaisyEditBrowser.Ruby();
                        rubytxt.BaseText = rubyvm.BaseText;
                        rubytxt.RubyText = rubyvm.RubyText;
                        rubytxt.IsTextuallyRuby = rubyvm.IsTextuallyRuby;
                        sentenceEditvm.BrowserControl.EditRubyText(rubytxt);
                    }
                }

            }
            finally
            {
                InputMethod.Current.ImeState = imests;
                // When the IME was on, the conversion mode is first set to DoNotCare and then to
                // the saved mode.
                if (imests == InputMethodState.On)
                {
                    InputMethod.Current.ImeConversionMode = ImeConversionModeValues.DoNotCare;
                    InputMethod.Current.ImeConversionMode = conmode;
                }
            }
        }


        /// <summary>
        /// グループルビ指定に切り替えるかどうか
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private static bool CanSetRubyType(bool parameter)
        {
            //使われないため、常にfalse
            return false;
        }

        /// <summary>
        /// グループルビ指定に切り替える
        /// </summary>
        private static void OnSetRubyType(bool parameter)
        {
            // Stores the flag that OnSetRuby reads to choose between group ruby and per-piece
            // ruby.
            isGroupRuby = parameter;
        }

        /// <summary>
        /// 自動ルビ付けができるかどうか
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private static bool CanSetAutoRuby(object parameter)
        {
            // Auto ruby needs both view models to exist. With no single SelectedItem, at least two
            // sections must be selected and IsSectionAutoRuby must be on. User ruby must be
            // visible and edit mode must be active.
            if (Properties.Settings.Default.RestrictedTtsFunction)
            {
                return false;
            }
            //ビジー画面表示中は不可
            if (WindowStateManager.SectionViewModel == null
                || WindowStateManager.MainHeaderHomeViewModel == null)
            {
                return false;
            }

            //選択項目なしの状態で自動なら使用不可。
            if (WindowStateManager.SectionViewModel.SelectedItem == null
                && WindowStateManager.SectionViewModel.ListViewControl.SelectedItems.Count < 2)
            {
                return false;
            }

            //１以上のセクション選択状態でセクション自動が選択されていなければ使用不可
            if (WindowStateManager.SectionViewModel.SelectedItem == null
                && WindowStateManager.SectionViewModel.ListViewControl.SelectedItems.Count > 1
                && !WindowStateManager.MainHeaderHomeViewModel.IsSectionAutoRuby)
            {
                return false;
            }

            //利用者操作記述ファイルで取り消し設定されていたら不可
            if (!Properties.Settings.Default.UserRubyTextVisible) return false;

            //シナリオエディタだとダメ
            return CanCommand.IsEditMode();
        }

        /// <summary>
        /// 自動ルビ付けを実行する
        /// </summary>
        private static void OnSetAutoRuby()
        {
            var sectionvm = WindowStateManager.SectionViewModel;
            var sentenceEditvm = WindowStateManager.SentenceEditViewModel;

            // Cancelling the confirmation returns before anything is saved or written.
            if (MessageManager.QuestionOKCancel(Properties.Resources.MessageQuestionAutoRuby) == MessageBoxResult.Cancel)
                return;

            // The section ID is read first. Pending text edits are then saved, so the files
            // rewritten below match what the editor holds.
            string sectionID = sectionvm.SelectedSectionID;
            //フレーズ編集を中断するか微妙だが、フレーズを直接操作 しているのではないので、
            //操作自体をキャンセルさせない
            TextEditCommands.SaveCommand.Execute(string.Empty);

            // These parallel lists feed the undo entry and are filled newest-first through
            // Insert(0). They are declared outside the try block, so the entry is still recorded
            // after an exception.
            var textPaths = new List<string>();
            var backupTextPaths = new List<string>();
            try
            {
                var isProjectAutoRuby = Properties.Settings.Default.IsProjectAutoRuby;

                var filelist = new List<string[]>();
                var pd = new DialogWindows.ProgressDialog();
                int count = 0;
                int total = 0;
                SectionViewModel.ViewModelItem[] items = null;
                // Project mode takes every section, and the other mode takes only the selected
                // ones. The items are copied into an array before the worker starts, and total
                // comes from the matching phrase sum.
                if (isProjectAutoRuby)
                {
                    items = new SectionViewModel.ViewModelItem[sectionvm.Items.Count];
                    sectionvm.Items.CopyTo(items, 0);
                    total = TotalPhrase;
                }
                else
                {
                    items = new SectionViewModel.ViewModelItem[sectionvm.ListViewControl.SelectedItems.Count];
                    sectionvm.ListViewControl.SelectedItems.CopyTo(items, 0);
                    total = TotalSectionPhrase;
                }

                // For each section the worker asks for a fresh workspace backup name, and
                // AutoSetRuby writes the rewritten XHTML there while the source file stays as it
                // was. The source and generated paths are kept as a pair in filelist.
                pd.DoWork += new System.ComponentModel.DoWorkEventHandler((sender, e) =>
                {

                    System.Diagnostics.Stopwatch stw = new Stopwatch();
                    stw.Start();
                    try
                    {

                        var backgroundWorker = sender as System.ComponentModel.BackgroundWorker;

                        // ビジー状態設定
                        backgroundWorker.ReportProgress(0);
                        foreach (var item in items)
                        {
                            if (item.Model != null)
                            {

                                string dest = WindowStateManager.ProjectViewModel.SelectedItem.Workspace.GetNewBackupFileName();
                                textPaths.Insert(0, dest);
                                backupTextPaths.Insert(0, item.Model.TextPath);
                                AutoSetRuby(sender, e, item.Model.TextPath, dest, ref count, total);
                                filelist.Add(new string[] { item.Model.TextPath, dest });

                            }
                            // Cancellation is checked after each section; AutoSetRuby sets
                            // e.Cancel when a cancel is pending, and returning here leaves
                            // e.Result unset.
                            if (e.Cancel)
                            {
                                return;
                            }
                        }
                        // 結果通知
                        e.Result = true;


                        System.Windows.Forms.Application.DoEvents();
                    }
                    finally
                    {
                    }
                });
                // A false dialog result means the run was cancelled or failed. An error is shown
                // unless the user cancelled, the generated files are deleted, and the return skips
                // the undo entry and the reload; the original files were never touched.
                if (!pd.ShowDialog(false, Properties.Resources.AutoRubyProcessDialogTitle, Properties.Resources.AutoRubyProcessMessage, 100, null))
                {
                    //ここで処理を終了する

                    //エラーだったら
                    if (pd.Result != System.Windows.Forms.DialogResult.Cancel)
                        MessageManager.Error(Properties.Resources.MessageErrorAutoRubyRunTime);

                    // バックアップデータをもとに戻す
                    filelist.ForEach(files =>
                    {
                        //テンポラリフォルダでため込んだファイルを削除
                        if (files != null && 2 <= files.Length && System.IO.File.Exists(files[1]))
                        {
                            System.IO.File.Delete(files[1]);
                        }
                    });
                    return;
                }

                // On success, each original is moved to a new backup name and its generated file
                // moved into its place. For example, a.xhtml goes to backup c, and the generated b
                // becomes a.xhtml; a and c are put at the front of the undo lists.
                filelist.ForEach(files =>
                {
                    //ファイル置き替え
                    if (files != null && 2 <= files.Length && System.IO.File.Exists(files[1]))
                    {
                        string backupPath = WindowStateManager.ProjectViewModel.SelectedItem.Workspace.GetNewBackupFileName();
                        textPaths.Insert(0, files[0]);
                        backupTextPaths.Insert(0, backupPath);
                        System.IO.File.Move(files[0], backupPath);
                        System.IO.File.Move(files[1], files[0]);
                    }
                });
            }
            catch (Exception ex)
            {
                //実行時エラー
                CommonFunctions.WriteLog(ex);
                // After the error is logged and shown, execution continues, so the undo entry
                // below records whatever paths were collected before the failure.
                MessageManager.Error(Properties.Resources.MessageErrorAutoRubyRunTime);
            }

            // バックアップ
            if (textPaths != null && 0 < textPaths.Count)
            {
                // The undo entry, typed "allRubySet", stores the section ID and both path lists,
                // and is pushed and committed.
                OperationItemFile item = new OperationItemFile();
                item.OperationType = "allRubySet";
                item.SetData("sectionIDs", sectionID);
                item.SetData("sectionTextPaths", textPaths);
                item.SetData("sectionTextBackPaths", backupTextPaths);
                DaisyAuthoringSingleton.Instance.AddUndoStack(item);

                DaisyAuthoringSingleton.Instance.Commit();
            }


            //再読み込み（ ・・・ というか・・・ 反映するか・・・ ）
            if (sentenceEditvm.BrowserControl.Source.LocalPath.Equals("/"))
            { 
                // There is no document to refresh when the browser shows "/" or "blank".
                return;
            }
            var source = sentenceEditvm.BrowserControl.Source.LocalPath;
            if (source.Equals("blank"))
            {
                return;
            }
            var phrasevm = WindowStateManager.PhraseViewModel;
            if (phrasevm != null)
            {
                // With no phrase selected, the phrase list is reloaded, and playback starts if
                // auto play is on.
                if(phrasevm.SelectedItem==null)
                {
                    PhraseCommands.LoadItemsCommand.Execute(null);
                    if (PlaySoundSingleton.Instance.IsAutoPlay)
                    {
                        PlaySoundCommands.PhrasePlayByPhraseSelectChangedCommand.Execute();
                    }
                }
            }
            // Clearing Source and then setting the same URI makes the browser load the rewritten
            // file again.
            sentenceEditvm.BrowserControl.Source = null;
            sentenceEditvm.BrowserControl.Source = new System.Uri(source);


        }
        private static void AutoSetRuby(object sender, System.ComponentModel.DoWorkEventArgs args, string fname, string backupPath, ref int count, int totalPhrase)
        {

            // Parses fname, rewrites the ruby of each span whose first attribute is id, and saves
            // the result to backupPath; the file at fname is not written here.
            var backgroundWorker = sender as System.ComponentModel.BackgroundWorker;

            var sentenceEditvm = WindowStateManager.SentenceEditViewModel;

            using (var xhtmlParser = new XhtmlParser())
            {

                xhtmlParser.Parse(fname);
                var xmlString = xhtmlParser.Document.ToString();

                var spanXelements = xhtmlParser.Document.Descendants().Where(xel =>
                    xel.Name.LocalName.Equals("span") && xel.FirstAttribute != null && xel.FirstAttribute.Name.LocalName.Equals("id"));
                // Progress is count*100/totalPhrase+1 per span, and count is shared across
                // sections through ref. For example, total 50 and count 10 reports 21, and count
                // then becomes 11.
                foreach (XElement xel in spanXelements)
                {
                    //----- Progress ------//
                    backgroundWorker.ReportProgress(count++ * 100 / totalPhrase + 1);
                    // On cancel the loop stops, yet the partly processed document is still saved
                    // to backupPath below.
                    if (backgroundWorker.WorkerSupportsCancellation == true &&
                        backgroundWorker.CancellationPending == true)
                    {
                        args.Cancel = true;
                        break;
                    }
                    //---------------------//

                    if (xel.Value != null)
                    {
                        // Span要素の中身であるフレーズのHTMLだけを取り出す
                        var heop = new HtmlElementOperator();

                        // The span is serialized without formatting, and the text between its
                        // first '>' and last '<' is kept. For example, <span
                        // id="p1">A<b>B</b></span> gives A<b>B</b>.
                        string html = xel.ToString(SaveOptions.DisableFormatting);
                        int i1 = html.IndexOf(">");
                        int i2 = html.LastIndexOf("<");
                        html = html.Substring(i1 + 1, i2 - i1 - 1);

                        if (heop.AnalyzeHtmlString(html))
                        {
                            List<RubyString> rubyStringList = new List<RubyString>();

                            // Pieces without a reading are analysed by PhraseRuby on the UI
                            // thread, and their indices are shifted by the piece's Index to become
                            // phrase-relative. For example, results at 0 and 2 inside a piece at 5
                            // become 5 and 7. Pieces that already have a reading are kept as they
                            // are.
                            RubyString[] rsarray = heop.SplitTextElement();
                            // フレーズを形態素解析し、自動ルビを（フレーズ単位で）取得する
                            WindowStateManager.MainWindow.Dispatcher.Invoke(
                                new System.Windows.Forms.MethodInvoker(() =>
                            {
                                foreach (RubyString r in rsarray)
                                {
                                    if (string.IsNullOrEmpty(r.RubyText))
                                    {
                                        RubyString[] rss = PhraseRuby(r.BaseText, true);
                                        rss.ToList().ForEach(s =>
                                        {
                                            s.Index += r.Index;
                                        });
                                        rubyStringList.AddRange(rss);
                                    }
                                    else
                                    {
                                        // 自動ルビ割り当て済みのもの
                                        rubyStringList.Add(r);
                                    }
                                }
                            }));

                            // 取得した自動ルビをフレーズのHTMLにマーキングする
                            if (!string.IsNullOrEmpty(html) && rubyStringList != null && 0 < rubyStringList.Count)
                            {
                                // A second operator re-reads the same HTML, clears all ruby over
                                // the body text, and sets each collected reading unless it
                                // overlaps emphasis. If the body is empty or ClearRuby fails, the
                                // span is left unchanged.
                                HtmlElementOperator heop2 = new HtmlElementOperator();
                                if (heop2.AnalyzeHtmlString(html))
                                {
                                    var bodyText = heop2.GetBodyText();
                                    if (!string.IsNullOrEmpty(bodyText) && heop2.ClearRuby(0, bodyText.Length))
                                    {
                                        foreach (var r in rubyStringList)
                                        {
                                            if (r != null)
                                            {
                                                if (!heop2.ExistEmphasis(r.Index, r.BaseText.Length))
                                                {
                                                    heop2.SetRubyTag(r.Index, r.BaseText, r.RubyText, r.IsOriginal);
                                                }
                                            }
                                        }

                                        // The rebuilt HTML is cleaned, wrapped in body, converted
                                        // to XHTML and parsed with whitespace kept. Its children
                                        // replace the span's children, so the span and its id
                                        // stay.
                                        string html_new = heop2.CreateHtml();
                                        html_new = heop2.CleanupHtmlTag(html_new);

                                        if (!string.IsNullOrEmpty(html_new))
                                        {
                                            var _XhtmlUtilities = new HTML2XHTMLLib.XHTMLUtilities();
                                            html_new = "<body>" + html_new + "</body>";
                                            html_new = _XhtmlUtilities.convertToXHTML(html_new);
                                            var newXe = XElement.Parse(html_new, LoadOptions.PreserveWhitespace);
                                            //bodyのボディーを除外
                                            xel.ReplaceNodes(newXe.Nodes());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // XMLを保存
                xhtmlParser.SaveXHTMLDocument(backupPath);
                // Closes the parser after saving, inside the using block that disposes it.
                xhtmlParser.Close();
            }
        }

        /// <summary>
        /// 漢字への一括ルビ付けができるか判定
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private static bool CanReplaceAllRuby(object parameter)
        {

            // Uses the same conditions as CanSetAutoRuby: view models present, a valid section
            // selection, visible user ruby, and edit mode.
            if (Properties.Settings.Default.RestrictedTtsFunction)
            {
                return false;
            }
            //ビジー画面表示中は不可
            if (WindowStateManager.SectionViewModel == null
                || WindowStateManager.MainHeaderHomeViewModel == null)
            {
                return false;
            }

            //選択項目なしの状態ランプなら使用不可。
            if (WindowStateManager.SectionViewModel.SelectedItem == null
                && WindowStateManager.SectionViewModel.ListViewControl.SelectedItems.Count < 2)
            {
                return false;
            }


            //１以上のセクション選択状態でセクション自動が選択されていなければ使用不可
            if (WindowStateManager.SectionViewModel.SelectedItem == null
                && WindowStateManager.SectionViewModel.ListViewControl.SelectedItems.Count > 1
                && !WindowStateManager.MainHeaderHomeViewModel.IsSectionAutoRuby)
            {
                return false;
            }

            //利用者操作記述ファイルで取り消し設定されていたら不可
            if (!Properties.Settings.Default.UserRubyTextVisible) return false;

            //シナリオエディタだとダメ
            return CanCommand.IsEditMode();
        }

        #endregion Style Command
    }
}
