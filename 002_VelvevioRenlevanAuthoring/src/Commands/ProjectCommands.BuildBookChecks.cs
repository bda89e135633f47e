/*
 * Runs the pre-build checks and then the background book build for the selected project.
 * OnBuildBook calls CheckBeforeBuildBook for the output path, book info and voice checks and for
 * recreating the export folder. It then checks disk space, runs cleanup, warns about leftover
 * fixed phrases, reopens the project, fills content IDs and per-section last phrases, and calls
 * BuildBook once per requested output variant. Its parameters array is positional: index 0 is the
 * output file path, 2 the DAISY type, 10 the ruby flags, 12 the skip-check flag and 13 an output
 * flag written back to the caller. CheckEdit runs the section, page, noteref and style checks
 * inside a ProcessingDialog worker, keeping the first failure in the shared checkEditMessage
 * field. Failures travel as CommandExecuteException, and OnBuildBook's catch reports them before
 * rethrowing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

using mshtml;

using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single;
using Velvevio.Utility.Content.Single.Convert.Core;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Renlevan.Authoring.DialogWindows;

namespace Velvevio.Renlevan.Authoring.Commands
{
    /// <summary>プロジェクト系のコマンドを定義したクラスです。</summary>
    public static partial class ProjectCommands
    {
        #region Command Imprements.

        #region BuildBook

        /// <summary>バックグラウンドでの書籍作成処理を実行します。</summary>
        /// <param name="parameters">各種生成バックグラウンドワーカー引数</param>
        private static void OnBuildBook(object[] parameters)
        {
            // Every catch below reports and rethrows, so the caller still sees the failure, and
            // the finally block resets IsSaveResumeLastPhraseID even when the build aborts.
            try
            {
                // The checks throw Cancel or ParameterError; both reach the first catch and are
                // rethrown without a further message, since only ExecuteError gets one there.
                CheckBeforeBuildBook(parameters);
                // A failed free-space check shows the cleanup error message and aborts as a
                // parameter error before any cleanup runs.
                if (!CheckDiscFreeSpace())
                {
                    MessageManager.Error(Resources.MessageErrorCleanupWorkspace);
                    throw new CommandExecuteException(ExecuteErrorType.ParameterError);
                }

                // The flag stays true for the whole cleanup and build, and is set back to false
                // only in the finally block.
                IsSaveResumeLastPhraseID = true;
                // DoCleanUp gets a fixed three-flag array, the worker parameters and the
                // skip-check flag from index 12; a false result aborts the build.
                if (!DoCleanUp(new object[] { false, false, true }, parameters, (bool)parameters[12]))
                {
                    throw new CommandExecuteException(ExecuteErrorType.ParameterError);
                }

                // 定型フレーズが残っている場合は確認する
                if (htmlDBFixedPhraseList != null && htmlDBFixedPhraseList[0] != null)
                {
                    // Slot 0 of htmlDBFixedPhraseList holds the fixed phrases still left in the
                    // text, as TextElement items.
                    List<TextElement> fixedPhrases = (List<TextElement>)htmlDBFixedPhraseList[0];
                    // The user is asked only when at least one fixed phrase remains. Choosing
                    // anything but OK selects the first such phrase in the phrase view, when it
                    // can be found, and aborts.
                    if (fixedPhrases.Count() > 0 &&
                        MessageManager.QuestionOKCancel(Resources.BuildBookDialogFixedPhraseExistWargning) != MessageBoxResult.OK)
                    {
                        // The lookup may return null, so the selection is changed only when the
                        // phrase is actually listed.
                        PhraseViewModel.ViewModelItem phraseItem = WindowStateManager.PhraseViewModel.FindItemByTextID(fixedPhrases.First().TextID);
                        if (phraseItem != null)
                        {
                            WindowStateManager.PhraseViewModel.SelectedItem = phraseItem;
                        }
                        throw new CommandExecuteException(ExecuteErrorType.ParameterError);
                    }
                }

                // The currently selected project is reopened by its ID before the authoring
                // singleton is cleared for background output.
                OpenCommand.Execute(WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID);

                // バックグラウンドで出力を回すためにDaisyAuthoringオブジェクトをいったんクリアする
                DaisyAuthoringSingleton.Instance.Clear();

                // Nine flags in a fixed order: normal page, front page, special page, note,
                // reference note, producer note, sidebar, annotation and line number. Every
                // BuildBook call receives the same array, so the order must be kept.
                bool[] skipFlags = new bool[]
                {
                    Settings.Default.SkippableIsNormalPageSkip,
                    Settings.Default.SkippableIsFrontPageSkip,
                    Settings.Default.SkippableIsSpecialPageSkip,
                    Settings.Default.SkippableIsNoteSkip,
                    Settings.Default.SkippableIsReferenceNoteSkip,
                    Settings.Default.SkippableIsProdNoteSkip,
                    Settings.Default.SkippableIsSidebarSkip,
                    Settings.Default.SkippableIsAnnotationSkip,
                    Settings.Default.SkippableIsLineNoSkip
                };
                // Parameter 0 is the full output file path; it is split here into the file name
                // and its folder.
                string fileName = Path.GetFileName((string)parameters[0]);
                string exportDirectory = Path.GetDirectoryName((string)parameters[0]);

                ContentInfo contentInfo = DaisyAuthoringSingleton.Instance.GetContentInfo();
                // Vertical writing for the whole book is taken from the first section only.
                if (WindowStateManager.SectionViewModel.Items[0] != null)
                {
                    contentInfo.IsVertical = WindowStateManager.SectionViewModel.Items[0].VerticalWrite;
                }

                // コンテンツIDが未設定の場合はプロジェクト作成日時から生成する
                Regex nonDigitRegex = new Regex("[^0-9]");
                // Every non-digit character of the creation date's string form is removed, so the
                // resulting digits follow the current culture's date format.
                string creationDate = nonDigitRegex.Replace(WindowStateManager.ProjectViewModel.SelectedItem.Model.CreationDate.ToString(), string.Empty);
                // Each of the three content IDs is generated only when it is empty, so IDs the
                // user already set are kept. Each generated ID gets its own suffix, so the three
                // variants differ.
                if (string.IsNullOrEmpty(contentInfo.ContentID))
                {
                    contentInfo.ContentID = creationDate + Resources.SuffixNoRuby;
                }
                if (string.IsNullOrEmpty(contentInfo.ContentIDTextuallyRuby))
                {
                    contentInfo.ContentIDTextuallyRuby = creationDate + Resources.SuffixOriginalRuby;
                }
                if (string.IsNullOrEmpty(contentInfo.ContentIDAllRuby))
                {
                    contentInfo.ContentIDAllRuby = creationDate + Resources.SuffixAllRuby;
                }

                // 各節の最終フレーズを設定する
                TtsSettings ttsSettings = new TtsSettings();
                // For each section the skip names of its phrases go to GetSectionLastPhraseIndex.
                // The phrase at the returned index gives the TextID appended to SectionLastPhrase,
                // in section order; every phrase is assumed to be a TextElement.
                foreach (SectionViewModel.ViewModelItem section in WindowStateManager.SectionViewModel.Items)
                {
                    List<BaseElement> phrases = DaisyAuthoringSingleton.Instance.GetPhraseElements(section.Model.NaviID);
                    string[] skipNames = Array.ConvertAll(phrases.ToArray(), phrase => ((TextElement)phrase).SkipName);
                    string lastTextID = ((TextElement)phrases[ttsSettings.GetSectionLastPhraseIndex(skipNames)]).TextID;
                    contentInfo.SectionLastPhrase.Add(lastTextID);
                }

                // outputFlag is passed by reference through every BuildBook call and stored back
                // into parameters[13] only when the whole build succeeds.
                bool outputFlag = (bool)parameters[13];
                DaisyTypes daisyType = (DaisyTypes)parameters[2];
                AudioTypes audioType = (AudioTypes)parameters[3];
                ConvertInfo.DivTextFile divTextFile = (ConvertInfo.DivTextFile)parameters[4];
                Encoding encoding = (Encoding)parameters[5];
                string outputOption = (string)parameters[7];

                // DAISY 2 audio NCC output is built once, without ruby and without a base
                // directory, directly in the freshly recreated export folder.
                if (daisyType.Equals(DaisyTypes.Daisy2_AudioNcc))
                {
                    RemakeDirectory(new DirectoryInfo(exportDirectory));
                    BuildBook(Path.Combine(exportDirectory, fileName), outputOption, skipFlags, daisyType, audioType, divTextFile, encoding,
                              (bool)parameters[8], (bool)parameters[9], ConvertInfo.RubyOutput.NoRuby, contentInfo, string.Empty, ref outputFlag);
                }
                else
                {
                    string baseDirectory = string.Empty;
                    // With the TTS function unrestricted, output goes into folders named after the
                    // file without its extension plus a ruby suffix. For example, folder D:\out
                    // and file book.html give D:\out\book followed by the suffix.
                    if (!Settings.Default.RestrictedTtsFunction)
                    {
                        // Parameter 11 decides whether the original export folder is passed on as
                        // the base directory; otherwise BuildBook gets an empty string.
                        if ((bool)parameters[11])
                        {
                            baseDirectory = exportDirectory;
                        }
                        exportDirectory = exportDirectory + "\\" + Path.GetFileNameWithoutExtension(fileName);

                        ConvertInfo.RubyOutput rubyOutput = (ConvertInfo.RubyOutput)parameters[10];
                        // The ruby value is a flag set. Each selected variant is built in turn
                        // (all ruby, original ruby, then no ruby), each into its own recreated
                        // folder, followed by FileTransferring for that folder. The same
                        // contentInfo is shared by every variant.
                        if ((rubyOutput & ConvertInfo.RubyOutput.AllRuby) > 0)
                        {
                            RemakeDirectory(new DirectoryInfo(exportDirectory + Resources.SuffixAllRuby));
                            BuildBook(Path.Combine(exportDirectory + Resources.SuffixAllRuby, fileName), outputOption, skipFlags, daisyType, audioType, divTextFile, encoding,
                                      (bool)parameters[8], (bool)parameters[9], ConvertInfo.RubyOutput.AllRuby, contentInfo, baseDirectory, ref outputFlag);
                            FileTransferring(parameters, exportDirectory + Resources.SuffixAllRuby, fileName);
                        }
                        if ((rubyOutput & ConvertInfo.RubyOutput.OriginalRuby) > 0)
                        {
                            RemakeDirectory(new DirectoryInfo(exportDirectory + Resources.SuffixOriginalRuby));
                            BuildBook(Path.Combine(exportDirectory + Resources.SuffixOriginalRuby, fileName), outputOption, skipFlags, daisyType, audioType, divTextFile, encoding,
                                      (bool)parameters[8], (bool)parameters[9], ConvertInfo.RubyOutput.OriginalRuby, contentInfo, baseDirectory, ref outputFlag);
                            FileTransferring(parameters, exportDirectory + Resources.SuffixOriginalRuby, fileName);
                        }
                        if ((rubyOutput & ConvertInfo.RubyOutput.NoRuby) > 0)
                        {
                            RemakeDirectory(new DirectoryInfo(exportDirectory + Resources.SuffixNoRuby));
                            BuildBook(Path.Combine(exportDirectory + Resources.SuffixNoRuby, fileName), outputOption, skipFlags, daisyType, audioType, divTextFile, encoding,
                                      (bool)parameters[8], (bool)parameters[9], ConvertInfo.RubyOutput.NoRuby, contentInfo, baseDirectory, ref outputFlag);
                            FileTransferring(parameters, exportDirectory + Resources.SuffixNoRuby, fileName);
                        }
                    }
                    else
                    {
                        // In restricted mode there is one build without ruby into the export
                        // folder, with no RemakeDirectory here; it relies on CheckBeforeBuildBook
                        // having prepared the folder.
                        BuildBook(Path.Combine(exportDirectory, fileName), outputOption, skipFlags, daisyType, audioType, divTextFile, encoding,
                                  (bool)parameters[8], (bool)parameters[9], ConvertInfo.RubyOutput.NoRuby, contentInfo, baseDirectory, ref outputFlag);
                        FileTransferring(parameters, exportDirectory, fileName);
                    }
                }

                parameters[13] = outputFlag;
            }
            catch (CommandExecuteException ex)
            {
                // Only ExecuteError is reported here; other error types are rethrown without a
                // message from this catch.
                if (ex.ErrorType == ExecuteErrorType.ExecuteError)
                {
                    // After a TTS failure the section window is shown, and SelectPhrase is asked
                    // to select the failing phrase from the stored navigation and sync IDs. The
                    // dialog then shows the selected phrase's number.
                    if (TtsSingleton.Instance.IsFailedTTS)
                    {
                        WindowStateManager.SectionViewModel.WindowVisibility = Visibility.Visible;
                        if (SelectPhrase(errorNaviID, errorSyncID))
                        {
                            string message = string.Format(Resources.MessageErrorTtsOutput,
                                                            WindowStateManager.PhraseViewModel.SelectedItem.No);
                            BuildBookErrorWarningDialog dialog = new BuildBookErrorWarningDialog();
                            BuildBookErrorWarningViewModel viewModel = new BuildBookErrorWarningViewModel(true,
                                                                            Resources.BuildBookTtsOutputErrorTitle,
                                                                            Resources.BuildBookTtsOutputErrorHeaderMessage,
                                                                            message);
                            dialog.DataContext = viewModel;
                            dialog.ShowDialog();
                        }
                        else
                        {
                            // When the failing phrase cannot be selected, only the generic build
                            // error is shown.
                            MessageManager.Error(Resources.MessageErrorBuildBook);
                        }
                        // The stored error IDs are cleared after being reported so that a later
                        // failure cannot reuse them.
                        errorNaviID = string.Empty;
                        errorSyncID = string.Empty;
                    }
                    else
                    {
                        MessageManager.Error(Resources.MessageErrorBuildBook);
                    }
                }

                throw;
            }
            catch (IOException ioe)
            {
                // IO errors are logged and reported with the directory deletion message, then
                // rethrown.
                CommonFunctions.WriteLog(ioe);
                MessageManager.Error(Resources.MessageErrorDeleteDirectory);
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is logged and reported with the generic build error before
                // being rethrown.
                CommonFunctions.WriteLog(ex);
                MessageManager.Error(Resources.MessageErrorBuildBook);
                throw;
            }
            finally
            {
                IsSaveResumeLastPhraseID = false;
            }
        }

        /// <summary>書籍作成前のチェックを行います。</summary>
        /// <param name="parameters">各種生成バックグラウンドワーカー引数</param>
        private static void CheckBeforeBuildBook(object[] parameters)
        {
            // A true skip flag bypasses only the book info and voice checks; the output path
            // check, folder recreation and save always run.
            bool isSkipCheck = (bool)parameters[12];
            string exportRoot = Path.GetDirectoryName((string)parameters[0]);
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            // The shared table dictionary is emptied at the start of every build check.
            tableDictionary.Clear();

            // This runs first, so a forbidden output folder cancels the build before any dialog or
            // folder change.
            CheckUnableOutputPath(exportRoot);

            if (!isSkipCheck)
            {
                CheckBookInfo();
                CheckTextPartAudio((DaisyTypes)parameters[2]);
            }

            // A positive int in parameter 1 is handed to RemakeDirectoryAfterCheck; zero or a
            // negative value simply recreates the export folder.
            if ((int)parameters[1] > 0)
            {
                RemakeDirectoryAfterCheck(exportRoot, (int)parameters[1]);
            }
            else
            {
                RemakeDirectory(new DirectoryInfo(exportRoot));
            }
            // The current text edit is saved only after every check has passed and the folder is
            // ready.
            TextEditCommands.SaveCommand.Execute(string.Empty);

            stopWatch.Stop();
        }

        /// <summary>出力不可フォルダをチェックを行います。</summary>
        /// <param name="exportPath">出力フォルダの親フォルダパス</param>
        private static void CheckUnableOutputPath(string exportPath)
        {
            // The export folder is rejected when it equals the desktop, system, 32-bit system,
            // documents or favorites folder, compared case-insensitively. It is also rejected when
            // it lies inside common application data, the custom user workspace or any project
            // folder.
            bool isException = false;
            if (exportPath.Equals(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), StringComparison.OrdinalIgnoreCase) ||
               exportPath.Equals(Environment.GetFolderPath(Environment.SpecialFolder.System), StringComparison.OrdinalIgnoreCase) ||
               exportPath.Equals(Environment.GetFolderPath(Environment.SpecialFolder.SystemX86), StringComparison.OrdinalIgnoreCase) ||
               exportPath.Equals(Environment.GetFolderPath(Environment.SpecialFolder.Personal), StringComparison.OrdinalIgnoreCase) ||
               exportPath.Equals(Environment.GetFolderPath(Environment.SpecialFolder.Favorites), StringComparison.OrdinalIgnoreCase))
            {
                isException = true;
            }
            string commandAppdataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\";
            // A trailing backslash is added before the prefix tests so that they match whole path
            // segments. For example, C:\Work\A\ matches project C:\Work\A itself but not
            // C:\Work\AB.
            exportPath += "\\";
            if (exportPath.StartsWith(commandAppdataPath, StringComparison.OrdinalIgnoreCase))
            {
                isException = true;
            }
            // The user workspace is checked only when the default workspace type is off, meaning a
            // custom workspace path is in use.
            if (!Settings.Default.DefaultWorkSpaceType &&
                exportPath.StartsWith(Settings.Default.UserWorkSpace + "\\", StringComparison.OrdinalIgnoreCase))
            {
                isException = true;
            }

            DaisyAuthoringSingleton.Instance.GetProjectElements();

            // The loop stops at the first project folder that contains the export path.
            foreach (ProjectElement project in DaisyAuthoringSingleton.Instance.GetProjectElements())
            {
                if (exportPath.StartsWith(project.ProjectPath + "\\", StringComparison.OrdinalIgnoreCase))
                {
                    isException = true;
                    break;
                }
            }

            if (isException)
            {
                MessageManager.Warning(Resources.BuildBookExportFolderErrorMessage);
                // Cancel is used, so OnBuildBook's catch adds no error message on top of this
                // warning.
                throw new CommandExecuteException(ExecuteErrorType.Cancel);
            }
        }

        /// <summary>書籍情報のチェックを行います。</summary>
        private static void CheckBookInfo()
        {
            // In easy mode the book info is filled automatically by SetEasyData before being
            // validated.
            if (Settings.Default.IsEasyMode)
            {
                BookInfoSettingViewModel.SetEasyData();
            }
            // A null message means no problems. Otherwise the problems are shown as a warning, and
            // the build continues only when the dialog returns true.
            string message = BookInfoSettingViewModel.GetErrorData();
            if (message != null)
            {
                BuildBookErrorWarningDialog dialog = new BuildBookErrorWarningDialog();
                BuildBookErrorWarningViewModel viewModel = new BuildBookErrorWarningViewModel(false, Resources.BuildBookBookInfoWarningTitle,
                                                                            Resources.BuildBookBookInfoWarningHeaderMessage, message);
                dialog.DataContext = viewModel;

                if (!dialog.ShowDialog())
                {
                    throw new CommandExecuteException(ExecuteErrorType.ParameterError);
                }
            }
        }

        /// <summary>本文読み上げ音声のチェックを行います。</summary>
        /// <param name="daisyTypes">Daisyのバージョン</param>
        private static void CheckTextPartAudio(DaisyTypes daisyTypes)
        {
            // The warning appears only when no normal voice type is set and the output is neither
            // DAISY 3 text NCX nor EPUB 3. OK continues the build and Cancel aborts it.
            if (Settings.Default.NormalVoiceType == (int)VoiceTypes.None &&
                !daisyTypes.Equals(DaisyTypes.Daisy3_TextNCX) &&
                !daisyTypes.Equals(DaisyTypes.EPUB3))
            {
                if (MessageManager.QuestionOKCancel(Resources.BuildBookDialogTTSNotSelectedWargning)
                    == MessageBoxResult.Cancel)
                {
                    throw new CommandExecuteException(ExecuteErrorType.ParameterError);
                }
            }
        }

        /// <summary>プロジェクト編集状態をチェックを行います。</summary>
        private static void CheckEdit()
        {
            // The shared message is reset first because CheckEdit_DoWork only writes it on
            // failure; a non-null value after the dialog closes means a check failed.
            checkEditMessage = null;
            ProcessingDialog dialog = new ProcessingDialog();
            dialog.DoWork += new DoWorkEventHandler(CheckEdit_DoWork);
            dialog.ShowDialog(Resources.BuildBookDialogCheckTitle, Resources.BuildBookProcessCheckEditMessage, null);
            if (checkEditMessage != null)
            {
                DisplayErrorReason(checkEditMessage);
            }
        }

        /// <summary>プロジェクト編集状態をチェックを行います。ProcessingDialog処理</summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private static void CheckEdit_DoWork(object sender, DoWorkEventArgs e)
        {
            // All sections are checked when IsCleanupAll is set or when no cleanup section IDs
            // exist. The heading level check runs only in that mode.
            bool isAllSection = Settings.Default.IsCleanupAll;
            if (CleanupSectionIDs == null)
            {
                isAllSection = true;
            }

            if ((isAllSection)
                && (!CheckEditSection(ref checkEditMessage)))
            {
                return;
            }

            // 指定した節のスキップ可能文の抜き出し
            List<SkippableElement> skipElements = DaisyAuthoringSingleton.Instance.GetSkippableElements();
            // The list is walked backwards so that RemoveAt does not shift elements still to be
            // visited. Only elements whose SectionID is in CleanupSectionIDs are kept; for IDs
            // {s2} and elements in s1, s2, s1, only the middle one remains.
            if (!isAllSection)
            {
                for (int i = skipElements.Count - 1; i >= 0; --i)
                {
                    bool match = false;
                    for (int j = 0; j < CleanupSectionIDs.Count(); ++j)
                    {
                        if (skipElements[i].SectionID.Equals(CleanupSectionIDs[j]))
                        {
                            match = true;
                            break;
                        }
                    }
                    if (!match)
                    {
                        skipElements.RemoveAt(i);
                    }
                }
            }

            // The checks run in a fixed order: page numbers, noteref structure, then styles. The
            // first failure leaves its message in checkEditMessage and stops the rest; the last
            // check's result is ignored because its failure is reported through the same
            // reference.
            if (!CheckEditPageNormalValue(ref checkEditMessage, skipElements))
            {
                return;
            }
            if (!CheckEditNoterefStructure(ref checkEditMessage, skipElements))
            {
                return;
            }
            CheckEditSkippableStyle(ref checkEditMessage, skipElements);
        }

        /// <summary>本文のタグ構造を修正します。</summary>
        /// <returns>
        /// true   : 修正あり</br>
        /// false : 修正なし</br>
        /// </returns>
        private static bool CheckEditTagStructure()
        {
            string[] naviIDs;
            // Without cleanup section IDs, every section in the section view is processed.
            if (CleanupSectionIDs == null)
            {
                naviIDs = Array.ConvertAll(WindowStateManager.SectionViewModel.Items.ToArray(), section => section.Model.NaviID);
            }
            else
            {
                naviIDs = CleanupSectionIDs;
            }

            bool isChange = false;

            using (XhtmlParser parser = new XhtmlParser())
            {
                foreach (string naviID in naviIDs)
                {
                    SectionElement element = DaisyAuthoringSingleton.Instance.GetSectionElement(naviID);
                    // Each section's text file is parsed and passed to FixTagUncorrect. The file
                    // is saved only when that call reports a change, and isChange collects the
                    // result over all sections.
                    parser.Parse(element.TextPath);

                    bool isSectionChange = FixTagUncorrect(parser);
                    isChange |= isSectionChange;
                    if (isSectionChange)
                    {
                        parser.SaveXHTMLDocument(element.TextPath);
                        // 対象ファイルを開いている場合
                        Uri uri = WindowStateManager.SentenceEditViewModel.BrowserControl.Source;
                        if (uri.LocalPath.Equals(element.TextPath))
                        {
                            WindowStateManager.SentenceEditViewModel.BrowserControl.Source = null;
                            WindowStateManager.SentenceEditViewModel.BrowserControl.Source = uri;
                        }
                    }
                }
            }

            return isChange;
        }

        /// <summary>注なしの注釈文に正しいスタイルがあるかチェックを行います</summary>
        /// <param name="message">NGのメッセージ</param>
        /// <param name="skipElements">スキップ可能要素</param>
        /// <returns>true : OK, false : NG</returns>
        private static bool CheckEditSkippableStyle(ref ErrorMessage message, List<SkippableElement> skipElements)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            try
            {
                using (HtmlParser parser = new HtmlParser())
                {
                    bool isSaveContents = false;
                    // Elements are handled in list order, with the parser loading each element's
                    // file and looking up the element by its TextID.
                    for (int i = 0; i < skipElements.Count; ++i)
                    {
                        SkippableElement element = (skipElements[i]);
                        parser.Parse(element.TextPath);

                        IHTMLElement target = parser.Document.getElementById(element.TextID);
                        // Page elements must carry the class matching their type: front, special
                        // or normal. The class is rewritten when it is missing or different, and
                        // the file is then marked for saving.
                        if ((element.Type & ElementType.Page) > 0)
                        {
                            string className = string.Empty;
                            switch (element.Type)
                            {
                                case ElementType.PageFront:
                                    className = "front";
                                    break;
                                case ElementType.PageSpecial:
                                    className = "special";
                                    break;
                                case ElementType.PageNormal:
                                    className = "normal";
                                    break;
                            }
                            if ((string.IsNullOrEmpty(target.className))
                                || (!target.className.Equals(className)))
                            {
                                target.className = className;
                                isSaveContents = true;
                            }
                        }
                        // 注なしの注釈文がtdに囲まれていた場合
                        if (((element.Type & (ElementType.Page | ElementType.Noteref | ElementType.Prodnote)) == 0) && (target.parentElement.tagName.Equals("td", StringComparison.OrdinalIgnoreCase)))
                        {
                            message = new ErrorMessage();
                            message.ErrorPage = 3;
                            message.ErrorKey = element.NaviID;
                            message.Message = Resources.MessageErrorBuildBookSkippable;
                            return false;
                        }
                        // 段落にdivが含まれていた場合
                        if (((element.Type & (ElementType.Page | ElementType.Sidebar | ElementType.Prodnote)) == 0) && (target.parentElement.tagName.Equals("div", StringComparison.OrdinalIgnoreCase)))
                        {
                            message = new ErrorMessage();
                            message.ErrorPage = 4;
                            message.ErrorKey = element.NaviID;
                            message.Message = Resources.MessageErrorBuildBookSkippable;
                            return false;
                        }

                        // 特殊要素にclass属性を付加した場合
                        if (isSaveContents)
                        {
                            // Pending class changes are saved when this is the last element or the
                            // next element lives in a different file. One save then covers a run
                            // of adjacent elements from the same file.
                            if ((i + 1 == skipElements.Count)
                                 || (!element.TextPath.Equals(skipElements[i + 1].TextPath)))
                            {
                                parser.SaveXHTMLDocument(element.TextPath);
                                isSaveContents = false;
                            }
                        }
                    }
                }

                return true;
            }
            finally
            {
                sw.Stop();
            }
        }

        /// <summary>脚注の注釈構造が正しいかチェックを行います。</summary>
        /// <param name="message">NGのメッセージ</param>
        /// <param name="skipElements">スキップ可能要素</param>
        /// <returns>true : OK, false : NG</returns>
        private static bool CheckEditNoterefStructure(ref ErrorMessage message, List<SkippableElement> skipElements)
        {
            // The phrase list is cached per section and reloaded only when the noteref's section
            // differs from the previous one.
            string sectionID = string.Empty;
            List<BaseElement> phraseElements = null;
            for (int i = 0; i < skipElements.Count; ++i)
            {
                SkippableElement element = (skipElements[i]);
                try
                {
                    // Each noteref must be followed directly in the skippable list by a note from
                    // the same section. In that section's phrase list, the phrase right after the
                    // noteref's sync ID must be that note. Any violation, or any exception from
                    // these lookups, is caught below and reported.
                    if (element.Type != ElementType.Noteref)
                    {
                        continue;
                    }
                    if ((skipElements.Count <= (i + 1)) || (skipElements[i + 1].Type != ElementType.Note))
                    {
                        throw new Exception();
                    }
                    if (!element.SectionID.Equals(skipElements[i + 1].SectionID))
                    {
                        throw new Exception();
                    }
                    if (String.IsNullOrEmpty(sectionID) || (!sectionID.Equals(element.SectionID)))
                    {
                        phraseElements = DaisyAuthoringSingleton.Instance.GetPhraseElements(element.SectionID);
                        sectionID = element.SectionID;
                    }
                    int noteIndex = phraseElements.FindIndex(phrase => phrase.SyncID.Equals(element.SyncID));
                    if (!phraseElements[noteIndex + 1].SyncID.Equals(skipElements[i + 1].SyncID))
                    {
                        throw new Exception();
                    }
                }
                catch (Exception)
                {
                    message = new ErrorMessage();
                    // The number shown is the 1-based position in the skippable list, so a noteref
                    // at index 4 is reported as 5; the error page is 2.
                    message.Message = string.Format(Resources.BuildBookEditErrorNoteref, i + 1);
                    message.ErrorPage = 2;
                    message.ErrorKey = element.NaviID;
                    return false;
                }
            }

            return true;
        }

        /// <summary>編集ページに特定のスキップ要素が含まれているかを行います。</summary>
        /// <param name="elementTypes">確認するスキップ要素</param>
        /// <returns>
        /// true   : 含む</br>
        /// false : 含まない</br>
        /// </returns>
        private static bool CheckContainSkippable(ElementType[] elementTypes)
        {
            // The whole project's skippable list is searched, not a section-filtered one. The
            // method returns true at the first element whose type exactly equals one of the given
            // types.
            List<SkippableElement> skipElements = DaisyAuthoringSingleton.Instance.GetSkippableElements();
            for(int i = 0; i < skipElements.Count; i++)
            {
                SkippableElement element = (skipElements[i]);
                foreach (ElementType elementType in elementTypes)
                {
                    if (element.Type == elementType)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>ページ番号の値が正しいかチェックを行います。</summary>
        /// <param name="message">NGのメッセージ</param>
        /// <param name="skipElements">スキップ可能要素</param>
        /// <returns>true : OK, false : NG</returns>
        private static bool CheckEditPageNormalValue(ref ErrorMessage message, List<SkippableElement> skipElements)
        {
            // Only normal page numbers are checked: each must be all digits and strictly greater
            // than the previous one. Starting from 0 means the first must be at least 1; the
            // sequence 3, 5, 5 fails at the third with previous value 5.
            Regex regex = new Regex(@"^[0-9]+$");
            int lastPageValue = 0;
            for (int i = 0; i < skipElements.Count; ++i)
            {
                SkippableElement element = (skipElements[i]);
                if (element.Type == ElementType.PageNormal)
                {
                    if (!regex.IsMatch(element.Value))
                    {
                        message = new ErrorMessage();
                        message.Message = string.Format(Resources.BuildBookEditErrorPageNum1, i + 1);
                        message.ErrorPage = 2;
                        message.ErrorKey = element.NaviID;
                        return false;
                    }
                    int now = int.Parse(element.Value);
                    if (now <= lastPageValue)
                    {
                        message = new ErrorMessage();
                        message.Message = string.Format(Resources.BuildBookEditErrorPageNum2, i + 1, lastPageValue);
                        message.ErrorPage = 2;
                        message.ErrorKey = element.NaviID;
                        return false;
                    }
                    lastPageValue = now;
                }
            }

            return true;
        }

        /// <summary>見出しのレベルが正しいかチェックを行います。</summary>
        /// <param name="message">NGのメッセージ</param>
        /// <returns>true : OK, false : NG</returns>
        private static bool CheckEditSection(ref ErrorMessage message)
        {
            // A heading level may rise by at most one from the previous section, and the first
            // section may be at most level 1. Levels 1, 2, 4 fail at the third section with 3
            // given as the allowed level; any drop in level is accepted.
            List<SectionElement> sections = DaisyAuthoringSingleton.Instance.GetSectionElements();
            int lastLevel = 0;
            for (int i = 0; i < sections.Count; ++i)
            {
                if (lastLevel + 1 < sections[i].Level)
                {
                    message = new ErrorMessage();
                    message.Message = string.Format(Resources.BuildBookEditErrorSecLevel, i + 1, lastLevel + 1);
                    message.ErrorPage = 1;
                    message.ErrorKey = sections[i].NaviID;
                    return false;
                }
                lastLevel = (sections[i].Level);
            }

            return true;
        }
        #endregion

        #endregion
    }
}
