/*
 * Implements the sentence editor's text-styling commands. Each Can… method enables a command based
 * on user settings, input language, writing direction and text-edit mode. Each On… method checks
 * the browser selection and then passes the change to the edit browser. Most inline decorations go
 * through SetStyle, which turns the saved colours into an "rgb(r,g,b)" attribute. The speech ruby
 * commands edit ruby in the phrase browser directly or through a dialog, and restore the IME state
 * afterwards. AutoRemoveRuby strips ruby from every section file on a background worker. It writes
 * the results to temporary files, swaps them in only after the progress dialog succeeds, and
 * records one undo operation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using Velvevio.Controls;
using Velvevio.Controls.Browser;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Operation;

namespace Velvevio.Renlevan.Authoring.Commands
{
    /// <summary>
    /// 編集コマンド用スタイルコマンド定義クラス
    /// </summary>
    public static partial class StyleCommands
    {
        #region 自動ルビ削除
        /// <summary>
        /// Removes ruby from every section of the selected project in two phases. First, a
        /// background pass writes a ruby-free copy of each section file to a new backup path. Only
        /// when the progress dialog ends successfully are the originals moved aside and the copies
        /// moved into their place. On cancel or error the copies are deleted and the section files
        /// stay as they were.
        /// </summary>
        private static void AutoRemoveRuby()
        {
            SectionViewModel svm = Commons.WindowStateManager.SectionViewModel;
            SentenceEditViewModel sevm = Commons.WindowStateManager.SentenceEditViewModel;
            // Saving first puts any unsaved editor text into the section file, because the
            // background pass reads the files from disk rather than from the browser.
            TextEditCommands.SaveCommand.Execute(string.Empty);

            // Both lists are shared with the worker delegate and later become the undo data.
            // Entries are inserted at index 0, so the entry added last comes first.
            List<string> textPaths = new List<string>();
            List<string> backupTextPaths = new List<string>();
            try
            {
                // Each entry is a pair: index 0 is the section's text path and index 1 is the
                // temporary file holding its ruby-free copy.
                List<string[]> filelist = new List<string[]>();
                //プログレスバーを使用したルビ削除処理
                DialogWindows.ProgressDialog progressDlg = new DialogWindows.ProgressDialog();
                progressDlg.DoWork += delegate(object sender, DoWorkEventArgs e)
                {
                    // count is passed by reference into RemoveAllRuby, so it keeps growing across
                    // sections. The progress bar therefore spans the whole project instead of
                    // restarting for each file.
                    int count = 0;
                    // TotalPhrase is read once before the loop and used as the divisor for every
                    // progress value.
                    int total = TotalPhrase;
                    (sender as BackgroundWorker).ReportProgress(0);
                    foreach (SectionViewModel.ViewModelItem item in svm.Items)
                    {
                        // A fresh name is requested for each section, so copies of different
                        // sections never share a file.
                        string newBackupFileName = Commons.CommonFunctions.GetNewBackupFileName(Commons.WindowStateManager.ProjectViewModel.SelectedItem.Workspace);
                        textPaths.Insert(0, newBackupFileName);
                        backupTextPaths.Insert(0, item.Model.TextPath);
                        // Writes the stripped copy to newBackupFileName; the section file itself
                        // is not written here.
                        RemoveAllRuby(sender, e, item.Model.TextPath, newBackupFileName, ref count, total);
                        filelist.Add(new string[] { item.Model.TextPath, newBackupFileName });
                        // RemoveAllRuby sets Cancel when the user cancels. Returning here leaves
                        // e.Result unset, and the pairs already in filelist are cleaned up by the
                        // failure branch below.
                        if (e.Cancel)
                        {
                            return;
                        }
                    }
                    // Result becomes true only after every section has been processed, marking a
                    // complete pass.
                    e.Result = true;
                    System.Windows.Forms.Application.DoEvents();
                };
                //処理がキャンセルされた
                if (!(progressDlg.ShowDialog(false, Properties.Resources.RemoveRubyProcessDialogTitle, Properties.Resources.RemoveRubyProcessMessage, 100, null)))
                {
                    if (progressDlg.Result != System.Windows.Forms.DialogResult.Cancel)
                    {
                        //ルビ削除のエラー
                        MessageManager.Error(Properties.Resources.MessageErrorRemoveRubyRunTime);
                    }

                    // Deletes only the temporary copies at index 1. The section files at index 0
                    // were never written, so nothing else needs reverting.
                    filelist.ForEach(files =>
                    {
                        if (files != null && 2 <= files.Length)
                        {
                            //Back fileを削除
                            if (System.IO.File.Exists(files[1]))
                            {
                                System.IO.File.Delete(files[1]);
                            }
                        }
                    });
                    return;
                }
                //undo用に変更があったファイルを保持
                filelist.ForEach(files =>
                {
                    // Commit phase: for each pair whose temporary copy exists, the current section
                    // file is moved to a newly named backup, and the copy then takes the section
                    // path.
                    if (files != null && 2 <= files.Length)
                    {
                        if (System.IO.File.Exists(files[1]))
                        {
                            // The section file is moved to this new name before the copy is moved
                            // in, because File.Move throws when the destination already exists.
                            // The moved original is recorded in backupTextPaths as the pre-edit
                            // content.
                            string newBackupFileName = Commons.CommonFunctions.GetNewBackupFileName(Commons.WindowStateManager.ProjectViewModel.SelectedItem.Workspace);
                            textPaths.Insert(0, files[0]);
                            backupTextPaths.Insert(0, newBackupFileName);
                            //Backupを行う
                            System.IO.File.Move(files[0], newBackupFileName);
                            //ファイルを移動
                            System.IO.File.Move(files[1], files[0]);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // Any exception from building or swapping files is logged and reported. Execution
                // then continues, so whatever entries the lists hold at that point are still
                // recorded for undo below.
                Commons.CommonFunctions.WriteLog(ex);
                MessageManager.Error(Properties.Resources.MessageErrorRemoveRubyRunTime);
            }

            // One undo entry of type "allRubySet" covers the whole run. It holds the section paths
            // and their backup paths as two parallel lists and is committed immediately.
            if (textPaths != null && 0 < textPaths.Count)
            {
                OperationItemFile operation = new OperationItemFile();
                operation.OperationType = "allRubySet";
                operation.SetData("sectionTextPaths", textPaths);
                operation.SetData("sectionTextBackPaths", backupTextPaths);
                Utility.DaisyAuthoringSingleton.Instance.AddUndoStack(operation);
                Utility.DaisyAuthoringSingleton.Instance.Commit();
            }

            // The remaining steps reload the sentence view from disk. A root path or "blank" means
            // no section page is shown, so there is nothing to reload.
            if (sevm.BrowserControl.Source.LocalPath.Equals("/"))
                return;
            string viewpath = sevm.BrowserControl.Source.LocalPath;
            if (viewpath.Equals("blank"))
                return;
            PhraseViewModel pvm = Commons.WindowStateManager.PhraseViewModel;
            // When no phrase is selected, the phrase list is reloaded, and with auto-play on the
            // phrase-selection playback command is run.
            if (pvm != null && pvm.SelectedItem == null)
            {
                PhraseCommands.LoadItemsCommand.Execute(null);
                if (Utility.PlaySoundSingleton.Instance.IsAutoPlay)
                {
                    PlaySoundCommands.PhrasePlayByPhraseSelectChangedCommand.Execute();
                }
            }
            // Clearing Source before assigning the same Uri makes the browser navigate again and
            // show the file that was just swapped in.
            sevm.BrowserControl.Source = null;
            sevm.BrowserControl.Source = new Uri(viewpath);
        }

        /// <summary>
        /// Parses one section file, strips ruby from every span whose first attribute is named id,
        /// and saves the result to backupPath. Progress is reported once per such span, using the
        /// shared count.
        /// </summary>
        private static void RemoveAllRuby(object sender, DoWorkEventArgs args, string fname, string backupPath, ref int count, int totalPhrase)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            SentenceEditViewModel sevm = Commons.WindowStateManager.SentenceEditViewModel;

            using (Utility.XhtmlParser parser = new Utility.XhtmlParser())
            {
                parser.Parse(fname);
                string xhtml = parser.Document.ToString();

                // Only spans whose first attribute is id are visited; a span whose id is a later
                // attribute is skipped. Progress is count*100/total+1 by integer division. For
                // example, with 50 spans in total the first span reports 1 and the fiftieth
                // reports 99.
                foreach (XElement xel in parser.Document.Descendants().Where(xel => (xel.Name.LocalName.Equals("span") && xel.FirstAttribute != null && xel.FirstAttribute.Name.LocalName.Equals("id"))))
                {
                    //キャンセルが発生した場合は処理を中止する
                    worker.ReportProgress((count++ * 100 / totalPhrase) + 1);
                    // Cancellation is checked only between spans. The break still falls through to
                    // saving, so a partial copy is written to backupPath, and the caller's cancel
                    // branch then deletes it.
                    if (worker.WorkerSupportsCancellation && worker.CancellationPending)
                    {
                        args.Cancel = true;
                        break;
                    }
                    if (xel.Value != null)
                    {
                        //span要素の中のhtmlタグを取得する
                        HtmlElementOperator hel = new HtmlElementOperator();
                        // Serialising without formatting keeps the span's inner markup as stored.
                        // The outer tags are then cut off at the first '>' and the last '<'. For
                        // example, <span id="a">xy</span> has '>' at index 12 and '<' at 15, so
                        // Substring(13, 2) yields "xy".
                        string src = xel.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
                        int start = src.IndexOf(">");
                        int end = src.LastIndexOf("<");
                        src = src.Substring(start + 1, end - start - 1);
                        // HtmlElementOperator parses the inner markup, and ClearRuby over 0 to
                        // text.Length covers the whole body text. If parsing or clearing returns
                        // false, the span is left unchanged.
                        if (hel.AnalyzeHtmlString(src))
                        {
                            string text = hel.GetBodyText();

                            //ルビを取り除く
                            if (!string.IsNullOrEmpty(text) && hel.ClearRuby(0, text.Length))
                            {
                                string ruby = hel.CreateHtml();
                                if (!string.IsNullOrEmpty(ruby))
                                {
                                    // Wrapping the rebuilt markup in a body element gives it a
                                    // single root for the XHTML conversion and for XElement.Parse.
                                    ruby = "<body>" + ruby + "</body>";

                                    //XElementobjに変換するには無視されるWhiteSpaceを除去しなければならない
                                    //XWhiteSpaceを取り除かないように設定して
                                    //(空白などは詰められてしまう)
                                    HTML2XHTMLLib.XHTMLUtilities cmp = new HTML2XHTMLLib.XHTMLUtilities();
                                    ruby = cmp.convertToXHTML(ruby);

                                    // PreserveWhitespace keeps spaces between inline nodes. The
                                    // parsed body's child nodes replace the span's children, while
                                    // the span element and its attributes remain.
                                    var xmldoc = XElement.Parse(ruby, LoadOptions.PreserveWhitespace);
                                    xel.ReplaceNodes(xmldoc.Nodes());
                                }
                            }
                        }
                    }
                }
                // The result is written only to backupPath and never back to fname, so the section
                // file keeps its content until the caller swaps the files.
                parser.SaveXHTMLDocument(backupPath);
                parser.Close();
            }
        }
        #endregion

        #region ルビ 音声用
        /// <summary>
        /// ルビ置き換えコマンドの実行可否を取得します。
        /// </summary>
        /// <returns>真偽値</returns>
        private static bool CanReplaceRuby(object parameter)
        {    
            // Enabled only when TTS functions are not restricted, user ruby text is visible, the
            // editor is in text-edit mode and a project item is selected. Each failed check
            // returns false at once.
            if (Properties.Settings.Default.RestrictedTtsFunction)
            {
                return false;
            }
            if (!Properties.Settings.Default.UserRubyTextVisible)
            {
                return false;
            }
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }
            ProjectViewModel pvm = Commons.WindowStateManager.ProjectViewModel;
            if ((pvm == null) || (pvm.SelectedItem == null))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// ルビ置き換えコマンドを実行します
        /// </summary>
        private static void OnReplaceRuby()
        {
            // The dialog is prefilled from the ruby at the current selection. When GetRubyText
            // returns null, the view model keeps its defaults.
            DialogWindows.ViewModel.ReplaceRubyViewModel vm = new DialogWindows.ViewModel.ReplaceRubyViewModel();
            DaisyEditBrowser.Ruby ruby = Commons.WindowStateManager.SentenceEditViewModel.BrowserControl.GetRubyText();
            if (ruby != null)
            {
                vm.ReplaceText = ruby.BaseText;
                vm.ReplaceRuby = ruby.RubyText;
                vm.IsTextuallyRuby = ruby.IsTextuallyRuby;
            }
            CallWindowCommands.CallReplaceRubyCommand.ExecuteWithCan(vm);
        }

        /// <summary>
        /// Only the restricted-TTS setting decides this; the selection checks happen inside
        /// OnSetRubyForRubySpeech.
        /// </summary>
        private static bool CanSetRubyForRubySpeech(object parameter)
        {
            if (Properties.Settings.Default.RestrictedTtsFunction)
            {
                return false;
            }
            return true;
        }
        private static void OnSetRubyForRubySpeech(CustomTool.PhraseEditBrowser editBrowser)
        {
            // The checks run in order: more than one phrase, an image caption, a selection inside
            // existing ruby, ruby inside the selection, an empty selection, then emphasis. A
            // selection inside ruby opens the edit dialog; every other failed check ends with the
            // same warning.
            string[] sels = editBrowser.GetSelection();
            if (sels.Count() > 1)
            {
                MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                return;
            }
            //選択範囲の中に画像キャプションが含まれていた場合
            if (editBrowser.IsImageCaptionPhrase(sels))
            {
                MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                return;
            }
            //選択部分がルビに含まれる場合
            if (editBrowser.IsSelectionInRuby)
            {
                OnEditRubyForRubySpeech(editBrowser);
                return;
            }
            //ルビの文を範囲選択を行っていた場合
            if (editBrowser.IsRubyInSelection)
            {
                MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                return;
            }
            //選択範囲が空の場合
            DaisyEditBrowser.Ruby ruby = editBrowser.GetRubyText();
            // A null ruby or a Length of zero means nothing is selected.
            if ((ruby == null) || (!(0 < ruby.Length)))
            {
                MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                return;
            }
            //選択範囲の中に強調が含まれていた場合
            if (editBrowser.IsEmphasisInSelection)
            {
                MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                return;
            }
            // The static GetMonoRuby callback is set to GetMonoRubySet before SentenceRuby
            // generates the reading.
            DaisyEditBrowser.GetMonoRuby = new GetMonoRubyDelegate(GetMonoRubySet);
            // The automatic reading is stored as mono ruby, not as textual ruby.
            DaisyEditBrowser.Ruby setruby = new DaisyEditBrowser.Ruby();
            setruby.BaseText = ruby.BaseText;
            setruby.RubyText = SentenceRuby(ruby.BaseText);
            setruby.IsTextuallyRuby = false;
            setruby.IsMonoRuby = true;

            // When no reading can be generated, the ruby dialog opens so the user can type one.
            if (string.IsNullOrEmpty(setruby.RubyText))
            {
                OnEditRubyForRubySpeech(editBrowser);
                return;
            }
            editBrowser.EditRubyText(setruby);
            // Every command in this region that changes ruby sets IsEditRuby afterwards.
            editBrowser.IsEditRuby = true;
        }
        private static void OnEditRubyForRubySpeech(CustomTool.PhraseEditBrowser editBrowser)
        {
            // The IME open state and conversion mode are captured before the dialog, which may
            // change them. The finally block restores them even if the dialog throws.
            InputMethodState state = InputMethodState.DoNotCare;
            ImeConversionModeValues conv = ImeConversionModeValues.DoNotCare;
            state = InputMethod.Current.ImeState;
            conv = InputMethod.Current.ImeConversionMode;
            try
            {
                DaisyEditBrowser.Ruby ruby = editBrowser.GetRubyText();
                // Without ruby text at the selection there is nothing to edit, and the finally
                // block still restores the IME.
                if (ruby == null)
                {
                    return;
                }
                DialogWindows.ViewModel.RubyViewModel vm = new DialogWindows.ViewModel.RubyViewModel(ruby.BaseText);
                vm.BaseText = ruby.BaseText;
                vm.RubyText = ruby.RubyText;
                vm.IsTextuallyRuby = ruby.IsTextuallyRuby;
                CallWindowCommands.CallSetRubyCommand.Execute(vm);
                // Only a confirmed dialog changes the text; a closed or cancelled dialog leaves it
                // unchanged. The replacement ruby is built from the dialog's values.
                if ((vm.DialogResult.HasValue) && (vm.DialogResult.Value))
                {
                    DaisyEditBrowser.Ruby ruby2 = new DaisyEditBrowser.Ruby();
                    ruby2.BaseText = vm.BaseText;
                    ruby2.RubyText = vm.RubyText;
                    ruby2.IsTextuallyRuby = vm.IsTextuallyRuby;
                    editBrowser.EditRubyText(ruby2);
                    editBrowser.IsEditRuby = true;
                }
            }
            finally
            {
                InputMethod.Current.ImeState = state;
                // The conversion mode is restored only when the saved state was On; with the IME
                // off, only its state is put back.
                if (state == InputMethodState.On)
                {
                    InputMethod.Current.ImeConversionMode = ImeConversionModeValues.DoNotCare;
                    InputMethod.Current.ImeConversionMode = conv;
                }
            }
        }
        private static bool CanRemoveRubyForRubySpeech(object parameter)
        {
            if (Properties.Settings.Default.RestrictedTtsFunction)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Removal needs a selection that contains ruby and no image. After the user confirms, all
        /// ruby in the range is removed; Cancel leaves the text unchanged.
        /// </summary>
        private static void OnRemoveRubyForRubySpeech(CustomTool.PhraseEditBrowser editBrowser)
        {
            //画像キャプションがある
            if (editBrowser.IsImageInSelection)
            {
                MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                return;
            }
            if (!editBrowser.IsRubyInSelection)
            {
                MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                return;
            }
            if (MessageManager.QuestionOKCancel(Properties.Resources.MessageQuestionRemoveRangeRuby) == MessageBoxResult.Cancel)
            {
                return;
            }
            editBrowser.RemoveRubyText();
            editBrowser.IsEditRuby = true;
        }
        private static bool CanChangeRubyTypeForRubySpeech(object parameter)
        {
            if (Properties.Settings.Default.RestrictedTtsFunction)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Uses the same selection checks as removal, but without a confirmation step.
        /// </summary>
        private static void OnChangeRubyTypeForRubySpeech(CustomTool.PhraseEditBrowser editBrowser)
        {
            //画像キャプションがある
            if (editBrowser.IsImageInSelection)
            {
                MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                return;
            }
            if (!editBrowser.IsRubyInSelection)
            {
                MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                return;
            }
            editBrowser.ChangeRubyType();
            editBrowser.IsEditRuby = true;
        }
        #endregion

        #region 文字色(一般)
        /// <summary>
        /// 文字色(一般)の実行可否を取得します
        /// </summary>
        /// <param name="parameter">使用されません</param>
        /// <returns>真偽値</returns>
        static bool CanSetCharacterColor(object parameter)
        {
            // Character colour has no language or EPUB 3 restriction; text-edit mode alone
            // decides.
            return CanCommand.IsTextEditMode();
        }

        /// <summary>
        /// 文字色(一般)を実行します
        /// </summary>
        private static void OnSetCharacterColor()
        {
            SetStyle(DecorationEnum.FontColor);
        }

        /// <summary>
        /// 文字色(一般)の色を変更したイベント
        /// </summary>
        /// <param name="colorElems"></param>
        private static void OnSetCharacterColorChange(Int32[] colorElems)
        {
            // colorElems must hold at least three values, read as red, green and blue at indices
            // 0, 1 and 2. The three-argument FromArgb makes the colour fully opaque. The colour is
            // only saved here, for the next character colour command, and is not applied to any
            // text.
            Properties.Settings.Default.UserCharactorColor = System.Drawing.Color.FromArgb(colorElems[0], colorElems[1], colorElems[2]);
        }
        #endregion

        #region 強調
        /// <summary>
        /// 強調の実行可否を取得します
        /// </summary>
        /// <param name="parameter">使用されません</param>
        /// <returns>真偽値</returns>
        static bool CanSetEmphasis(object parameter)
        {
            //日本語のみ
            if (Velvevio.Renlevan.Authoring.Properties.Settings.Default.InputLanguage != 0) { return false; }
            // Emphasis also requires EPUB 3 editing to be enabled.
            if (!Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsEditEpub3) { return false; }

            return CanCommand.IsTextEditMode();
        }

        /// <summary>
        /// 強調を実行します
        /// </summary>
        private static void OnSetEmphasis()
        {
            // Before styling, the document must have finished loading and the selection must not
            // contain ruby; either failure shows the range warning.
            SentenceEditViewModel svm =  Commons.WindowStateManager.SentenceEditViewModel;
            UndoRedoDaisyEditBrowser browser = svm.BrowserControl;
            if ((svm == null) || (svm.BrowserControl == null) || !svm.BrowserControl.IsDocumentCompleated)
            {
                MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                return;
            }
            //選択範囲にルビがあるか
            if (browser.IsRubyInSelection)
            {
                MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                return;
            }
            // emphasis is the type chosen most recently through OnSetEmphasisStyle.
            SetStyle(emphasis);
        }

        /// <summary>
        /// 強調のスタイルを設定します
        /// </summary>
        /// <param name="value">スタイル特性</param>
        private static void OnSetEmphasisStyle(DecorationEnum value)
        {
            // The field holds the type used by OnSetEmphasis, and the same value is kept in user
            // settings.
            emphasis = value;
            Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserEmphasisType = value;
        }
        #endregion

        #region 下線
        /// <summary>
        /// 下線の実行可否を取得します
        /// </summary>
        /// <param name="parameter">使用されません</param>
        /// <returns>真偽値</returns>
        static bool CanSetUnderline(object parameter)
        {
            return CanCommand.IsTextEditMode();
        }

        /// <summary>
        /// 下線を実行します
        /// </summary>
        private static void OnSetUnderline()
        {
            // Uses the style stored by OnSetUnderlineStyle. SetStyle adds the saved underline
            // colour for the four underline styles.
            SetStyle(Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserUnderLineStyle);
        }

        /// <summary>
        /// 下線のスタイルを設定します
        /// </summary>
        /// <param name="value">スタイル特性</param>
        private static void OnSetUnderlineStyle(DecorationEnum value)
        {
            // The style is only stored; nothing is applied until the underline command runs.
            Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserUnderLineStyle = value;
        }

        /// <summary>
        /// 下線の色を変更した
        /// </summary>
        /// <param name="colorElems"></param>
        private static void OnSetUnderlineColor(Int32[] colorElems)
        {
            // As with the character colour, indices 0 to 2 are red, green and blue, and the colour
            // is only saved.
            Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserUnderLineColor = System.Drawing.Color.FromArgb(colorElems[0], colorElems[1], colorElems[2]);
        }
        #endregion

        #region 太字
        /// <summary>
        /// 太字の実行可否を取得します
        /// </summary>
        /// <param name="parameter">使用されません</param>
        /// <returns>真偽値</returns>
        static bool CanSetBold(object parameter)
        {
            return CanCommand.IsTextEditMode();
        }

        /// <summary>
        /// 太字を実行します
        /// </summary>
        private static void OnSetBold()
        {
            // Bold, italic, superscript and subscript pass null attributes to SetDecoration.
            SetStyle(DecorationEnum.Bold);
        }
        #endregion

        #region 斜体
        /// <summary>
        /// 斜体の実行可否を取得します
        /// </summary>
        /// <param name="parameter">使用されません</param>
        /// <returns>真偽値</returns>
        static bool CanSetItalic(object parameter)
        {
            return CanCommand.IsTextEditMode();
        }

        /// <summary>
        /// 斜体を実行します
        /// </summary>
        private static void OnSetItalic()
        {
            SetStyle(DecorationEnum.Italic);
        }
        #endregion

        #region 上付き文字
        /// <summary>
        /// 上付き文字の実行可否を取得します
        /// </summary>
        /// <param name="parameter">使用されません</param>
        /// <returns>真偽値</returns>
        static bool CanSetSuperscript(object parameter)
        {
            return CanCommand.IsTextEditMode();
        }

        /// <summary>
        /// 上付き文字を実行します
        /// </summary>
        private static void OnSetSuperscript()
        {
            SetStyle(DecorationEnum.Superscript);
        }
        #endregion

        #region 下付き文字
        /// <summary>
        /// 下付き文字の実行可否を取得します
        /// </summary>
        /// <param name="parameter">使用されません</param>
        /// <returns>真偽値</returns>
        static bool CanSetSubscript(object parameter)
        {
            return CanCommand.IsTextEditMode();
        }

        /// <summary>
        /// 下付き文字を実行します
        /// </summary>
        private static void OnSetSubscript()
        {
            SetStyle(DecorationEnum.Subscript);
        }
        #endregion

        #region スタイル削除
        /// <summary>
        /// スタイル削除の実行可否を取得します
        /// </summary>
        /// <param name="parameter">使用されません</param>
        static bool CanRemoveStyle(object parameter)
        {
            return CanCommand.IsTextEditMode();
        }

        /// <summary>
        /// スタイル削除を実行します
        /// </summary>
        private static void OnRemoveStyle()
        {
            // Removes all decoration through the browser, without the caption check that SetStyle
            // makes.
            Commons.WindowStateManager.SentenceEditViewModel.BrowserControl.DeleteAllDecoration();
        }

        #endregion

        #region スタイル実行
        /// <summary>
        /// Common path for inline decorations. After ExtractSelectionTag(false), a selection
        /// touching an image caption is rejected with a warning. Otherwise the decoration and any
        /// colour attribute go to the browser, and RemoveRange runs only when SetDecoration returns
        /// true.
        /// </summary>
        private static void SetStyle(DecorationEnum style)
        {
            SentenceEditViewModel sevm = Commons.WindowStateManager.SentenceEditViewModel;
            UndoRedoDaisyEditBrowser browser = sevm.BrowserControl;
            sevm.BrowserControl.ExtractSelectionTag(false);
            string[] ids = browser.GetSelection();
            if (sevm.BrowserControl.IsImageCaptionPhrase(ids))
            {
                MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                return;
            }
            string tagid = browser.CurrentID;
            browser.GetInnerHtml(tagid);

            string[] attributes = null;
            switch (style)
            {
                case DecorationEnum.UnderLineSolid:
                case DecorationEnum.UnderLineDouble:
                case DecorationEnum.UnderLineDotted:
                case DecorationEnum.UnderLineDashed:
                // The four underline styles take the underline colour. For
                // example, red 255, green 0, blue 0 becomes "rgb(255,0,0)". Any style not listed
                // here passes null attributes.
                string emphasisColor =
                    String.Format("rgb({0},{1},{2})", Properties.Settings.Default.UserUnderLineColor.R.ToString(), Properties.Settings.Default.UserUnderLineColor.G.ToString(), Properties.Settings.Default.UserUnderLineColor.B.ToString());
                        attributes = new string[] { emphasisColor };
                        break;
                // Character colour uses the saved colour in the same form; for example 0, 128 and
                // 255 become "rgb(0,128,255)".
                case DecorationEnum.FontColor:
                        string color = String.Format("rgb({0},{1},{2})", Properties.Settings.Default.UserCharactorColor.R.ToString(), Properties.Settings.Default.UserCharactorColor.G.ToString(), Properties.Settings.Default.UserCharactorColor.B.ToString());
                        attributes = new string[] { color };
                        break;
            }

            if (browser.SetDecoration(style, attributes))
            {
                browser.RemoveRange();
            }

        }
        private static void SetCharactorColor(System.Drawing.Color color)
        {

        }


        #endregion

        #region 文字の向き
        /// <summary>
        /// Combined text needs Japanese input, EPUB 3 editing and text-edit mode.
        /// </summary>
        static bool CanSetVerticalCenterHorizontal(object parameter)
        {
            //日本語のみ
            if (Velvevio.Renlevan.Authoring.Properties.Settings.Default.InputLanguage != 0) { return false; }
            if (!Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsEditEpub3) { return false; }
            return CanCommand.IsTextEditMode();
        }
        private static void OnSetVerticalCenterHorizontal()
        {
            // TextCombine goes through SetStyle with null attributes.
            SetStyle(DecorationEnum.TextCombine);
        }
        #endregion

        #region 字下げ

        /// <summary>
        /// Unlike emphasis and combined text, indent makes no EPUB 3 check.
        /// </summary>
        private static bool CanSetIndent(object parameter)
        {
            //日本語のみ
            if (Velvevio.Renlevan.Authoring.Properties.Settings.Default.InputLanguage != 0) { return false; }
            return CanCommand.IsTextEditMode();
        }
        /// <summary>
        /// Indent applies to one phrase. A caption selection shows a warning, and a selection of
        /// more than one phrase returns without a message.
        /// </summary>
        private static void OnSetIndent()
        {
            SentenceEditViewModel sevm = Commons.WindowStateManager.SentenceEditViewModel;
            UndoRedoDaisyEditBrowser browser = sevm.BrowserControl;
            string[] ids = browser.GetSelection();
            if (sevm.BrowserControl.IsImageCaptionPhrase(ids))
            {
                MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                return;
            }
            if (1 < ids.Length)
            {
                return;
            }
            browser.SetTextIndent();
        }
        #endregion

        #region 縦書きの天地移動
        /// <summary>
        /// The vertical alignment commands are disabled in horizontal mode and when the header view
        /// model is missing.
        /// </summary>
        private static bool CanSetVertical(object parameter)
        {
            //日本語のみ
            if (Velvevio.Renlevan.Authoring.Properties.Settings.Default.InputLanguage != 0) { return false; }
            if (WindowStateManager.MainHeaderHomeViewModel == null || WindowStateManager.MainHeaderHomeViewModel.IsHorizontalMode)
            {
                return false;
            }
            return CanCommand.IsTextEditMode();
        }

        /// <summary>
        /// The top position is sent as TextAlignEnum.Left. A caption selection shows a warning, and
        /// a selection over several phrases is ignored without a message.
        /// </summary>
        private static void OnSetVerticalTop()
        {
            if (WindowStateManager.MainHeaderHomeViewModel != null)
            {
                SentenceEditViewModel sevm = Commons.WindowStateManager.SentenceEditViewModel;
                UndoRedoDaisyEditBrowser browser = sevm.BrowserControl;
                string[] ids = browser.GetSelection();
                if (sevm.BrowserControl.IsImageCaptionPhrase(ids))
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                    return;
                }
                if (1 < ids.Length) { return; }
                browser.SetTextAlign(TextAlignEnum.Left);
            }
        }

        /// <summary>
        /// Same checks as OnSetVerticalTop; the middle position is sent as Center.
        /// </summary>
        private static void OnSetVerticalMiddle()
        {
            if (WindowStateManager.MainHeaderHomeViewModel != null)
            {
                SentenceEditViewModel sevm = Commons.WindowStateManager.SentenceEditViewModel;
                UndoRedoDaisyEditBrowser browser = sevm.BrowserControl;
                string[] ids = browser.GetSelection();
                if (sevm.BrowserControl.IsImageCaptionPhrase(ids))
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                    return;
                }
                if (1 < ids.Length) { return; }
                browser.SetTextAlign(TextAlignEnum.Center);
            }
        }

        /// <summary>
        /// Same checks again; the bottom position is sent as Right.
        /// </summary>
        private static void OnSetVerticalBottom()
        {
            if (WindowStateManager.MainHeaderHomeViewModel != null)
            {
                SentenceEditViewModel sevm = Commons.WindowStateManager.SentenceEditViewModel;
                UndoRedoDaisyEditBrowser browser = sevm.BrowserControl;
                string[] ids = browser.GetSelection();
                if (sevm.BrowserControl.IsImageCaptionPhrase(ids))
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                    return;
                }
                if (1 < ids.Length) { return; }
                browser.SetTextAlign(TextAlignEnum.Right);
            }
        }

        #endregion

        #region 横書きの左右移動
        /// <summary>
        /// Horizontal alignment is disabled in vertical mode and without the header view model.
        /// Unlike the vertical commands, it does not check the input language.
        /// </summary>
        private static bool CanSetHorizontal(object parameter)
        {
            if (WindowStateManager.MainHeaderHomeViewModel == null || WindowStateManager.MainHeaderHomeViewModel.IsVerticalMode)
            {
                return false;
            }
            return CanCommand.IsTextEditMode();
        }

        /// <summary>
        /// Follows the same order of checks as the vertical alignment commands.
        /// </summary>
        private static void OnSetHorizontalLeft()
        {
            if (WindowStateManager.MainHeaderHomeViewModel != null)
            {
                SentenceEditViewModel sevm = Commons.WindowStateManager.SentenceEditViewModel;
                UndoRedoDaisyEditBrowser browser = sevm.BrowserControl;
                string[] ids = browser.GetSelection();
                if (sevm.BrowserControl.IsImageCaptionPhrase(ids))
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                    return;
                }
                if (1 < ids.Length) { return; }
                // In vertical writing the same values align to the top, middle and bottom.
                browser.SetTextAlign(TextAlignEnum.Left);
            }
        }

        private static void OnSetHorizontalCenter()
        {
            if (WindowStateManager.MainHeaderHomeViewModel != null)
            {
                SentenceEditViewModel sevm = Commons.WindowStateManager.SentenceEditViewModel;
                UndoRedoDaisyEditBrowser browser = sevm.BrowserControl;
                string[] ids = browser.GetSelection();
                if (sevm.BrowserControl.IsImageCaptionPhrase(ids))
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                    return;
                }
                if (1 < ids.Length) { return; }
                browser.SetTextAlign(TextAlignEnum.Center);
            }
        }

        private static void OnSetHorizontalRight()
        {
            if (WindowStateManager.MainHeaderHomeViewModel != null)
            {
                SentenceEditViewModel sevm = Commons.WindowStateManager.SentenceEditViewModel;
                UndoRedoDaisyEditBrowser browser = sevm.BrowserControl;
                string[] ids = browser.GetSelection();
                if (sevm.BrowserControl.IsImageCaptionPhrase(ids))
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningStyleSetRange);
                    return;
                }
                if (1 < ids.Length) { return; }
                browser.SetTextAlign(TextAlignEnum.Right);
            }
        }
        #endregion

        #region イメージ挿入
        /// <summary>
        /// イメージ挿入の実行可否を取得します
        /// </summary>
        /// <param name="parameter">使用されません</param>
        /// <returns>真偽値</returns>
        static bool CanInsertImage(object parameter)
        {
            //テキスト編集モード限定
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }
            // Image insertion needs a phrase view model, and a selected phrase must not have the
            // Section type; with no selected phrase this check passes. The sentence document must
            // also have finished loading.
            PhraseViewModel pvm = Commons.WindowStateManager.PhraseViewModel;
            if (pvm == null)
            { return false; }
            if (pvm.SelectedItem != null && pvm.SelectedItem.Type == Commons.Types.PhraseTypes.Section)
            { return false; }
            SentenceEditViewModel sevm = Commons.WindowStateManager.SentenceEditViewModel;
            if ((sevm == null) || (sevm.BrowserControl == null) || !sevm.BrowserControl.IsDocumentCompleated)
            {
                return false;
            };

            return true;
        }
        #endregion
    }
}
