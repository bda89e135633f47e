namespace Velvevio.Renlevan.Authoring.Commands
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using Velvevio.Controls.Browser;
    using Velvevio.Renlevan.Authoring.Commons;
    using Velvevio.Renlevan.Authoring.DialogWindows;
    using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
    using Velvevio.Renlevan.Authoring.Properties;
    using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
    using Velvevio.Renlevan.Authoring.Utility;
    using Velvevio.Utility.Content;
    using Velvevio.Utility.Content.Element;
    using Application = System.Windows.Forms.Application;

    /// <summary>
    /// Provides project commands.
    /// </summary>
    public static partial class ProjectCommands
    {
        /// <summary>
        /// This function issues an error notice.
        /// </summary>
        /// <param name="message">Notice information.</param>
        private static void DisplayErrorReason(ErrorMessage message)
        {
            var title = Resources.BuildBookEditErrorTitle;
            var basemessage = Resources.BuildBookEditErrorHeaderMessage;
            // ErrorPage 1 selects in the section view, 2 in the page-skippable view, and 3 (table)
            // or 4 (frame) in the page-skippable view with its own header. Any other value selects
            // nothing but still shows the dialog with the default header.
            if (message.ErrorPage == 1)
            {
                // in order to set tag's inof in CheckAllSectionTag.
                WindowStateManager.SectionViewModel.WindowVisibility = Visibility.Visible;
                var selectItem =
                    WindowStateManager.SectionViewModel.FindItemByNaviID(
                        message.ErrorKey);
                WindowStateManager.SectionViewModel.SelectedItem = selectItem;
            }
            else if (message.ErrorPage == 2)
            {
                // Set tag's info in CheckPageTag.
                WindowStateManager.PageSkippableViewModel.WindowVisibility = Visibility.Visible;
                var selectItem =
                    WindowStateManager.PageSkippableViewModel.FindItemByNaviID(
                        message.ErrorKey);
                WindowStateManager.PageSkippableViewModel.SelectedItem = selectItem;
            }
            else if (message.ErrorPage == 3 || message.ErrorPage == 4)
            {
                // Set tableskip's and frameskip's info in CheckBookSkippable.
                WindowStateManager.PageSkippableViewModel.WindowVisibility = Visibility.Visible;
                var selectItem =
                    WindowStateManager.PageSkippableViewModel.FindItemByNaviID(
                        message.ErrorKey);
                WindowStateManager.PageSkippableViewModel.SelectedItem = selectItem;
                // Only the header changes between 3 and 4; the title and message body come from
                // the caller as before.
                if (message.ErrorPage == 3)
                {
                    basemessage = Resources.BuildBookTableSkippableErrorHeaderMessage;
                }
                else
                {
                    basemessage = Resources.BuildBookFrameSkippableErrorHeaderMessage;
                }

                // after above process, error page message change to 2(so, it does not happen error that phrase id doesn't be found in PhraseViewModel.FindItemByTextID).
                message.ErrorPage = 2;
            }

            var dialog = new BuildBookErrorWarningDialog();
            BuildBookErrorWarningViewModel viewModel =
                new BuildBookErrorWarningViewModel(true, title, basemessage, message.Message);
            dialog.DataContext = viewModel;
            dialog.ShowDialog();
            // This always throws after the dialog closes, so this method never returns normally
            // and the build stops here; callers must treat it as terminating.
            throw new CommandExecuteException(ExecuteErrorType.ParameterError);
        }

        /// <summary>
        /// This function checks mismatch of DB and HTML.
        /// </summary>
        /// <param name="buildParam">Notice information.</param>
        /// <param name="cleanParam">Notice information.</param>
        /// <param name="isHiddenWarning">True hidden warning.</param>
        private static void CheckDBHtmlMismatch(object[] buildParam, object[] cleanParam, bool isHiddenWarning)
        {
            ////Checking DB's mismatch only of fixed phrase HTML at when Build Book Check process.
            string refTag = string.Empty;
            string refID = string.Empty;
            // CheckBookEditError fills refTag and refID by ref. An empty result means no error was
            // found, and the fixed-phrase check below may still set one.
            string checkResult = CheckBookEditError(ref refTag, ref refID, buildParam, cleanParam, isHiddenWarning);

            // It re-sets the player and the list about the phrase.
            PlaySoundCommands.ViewTheMoveWaveformCommand.Execute();
            PageSkippableCommands.LoadItemsCommand.Execute(null);

            // When CheckBookEditError's show errormessage is success, the processing does not end.
            // There is a fixed place in htmlDBFixedPhraseList when processing continues.
            // Proceed to the processing of every fixed phrase.
            if (string.IsNullOrEmpty(checkResult) && htmlDBFixedPhraseList != null && htmlDBFixedPhraseList[1] != null)
            {
                //// Look It checks only fixed phrase HTML when process of Build Book Check.
                ////Phrase's handling is not Check.
                ////if (htmlDBFixedPhraseList is [0] ListDialogReuslt)[0] is as expected, [1] is empty at null.
                ////if (htmlDBFixedPhraseList is [0] ListOnlyInsertReuslt)[0] is as expected, [1] is empty at not null.
                List<TextElement> fixphraseTitleList = (List<TextElement>)htmlDBFixedPhraseList[1];
                // Only the first unfixed phrase is reported. It overwrites refTag and refID,
                // because an empty checkResult means nothing was set before.
                if (fixphraseTitleList.Count() > 0)
                {
                    // This literal must match the "needFix" comparison below exactly, since every
                    // result is compared with case-sensitive Equals.
                    checkResult = "needFix";
                    refTag = fixphraseTitleList.First().NaviID;
                    refID = fixphraseTitleList.First().TextID;

                    // When there are fixed phrases, open Phrase parrent window.
                    PhraseCommands.LoadItemsCommand.Execute(refID);
                }
            }

            // When error happens, this process is carried out
            if (!string.IsNullOrEmpty(checkResult))
            {
                // refTag is a NaviID and selects the section. If no section matches, no phrase is
                // selected and no dialog appears, but the exception below is still thrown.
                WindowStateManager.SectionViewModel.WindowVisibility = Visibility.Visible;
                var selectItem = WindowStateManager.SectionViewModel.FindItemByNaviID(refTag);
                // This stays null when the phrase lookup fails for needFix, DBInvalid,
                // TableInvalid or Audiofileunjust, and always stays null for the empty-phrase,
                // audio-attached and TTS results. In those cases the build stops without a dialog.
                BuildBookErrorWarningViewModel dialogViewModel = null;
                if (selectItem != null)
                {
                    WindowStateManager.SectionViewModel.SelectedItem = selectItem;
                    if (checkResult.Equals("needFix"))
                    {
                        // When checkResult is needFix, open Phrase parent windows.
                        var phraseItem = WindowStateManager.PhraseViewModel.FindItemByTextID(refID);
                        if (phraseItem != null)
                        {
                            WindowStateManager.PhraseViewModel.SelectedItem = phraseItem;
                            dialogViewModel = new BuildBookErrorWarningViewModel(
                                        true,
                                        Resources.CheckEditErrorTitle,
                                        Resources.BuildBookDBMismatchErrorHeaderMessage,
                                        Resources.MessageErrorBuildBookUnfixedPhrase);
                        }
                    }
                    else if (checkResult.Equals("DBInvalid"))
                    {
                        // When checkResult is DBInvalid, open Phrase parent windows.
                        var phraseItem = WindowStateManager.PhraseViewModel.FindItemByTextID(refID);
                        if (phraseItem != null)
                        {
                            WindowStateManager.PhraseViewModel.SelectedItem = phraseItem;
                            dialogViewModel =
                                    new BuildBookErrorWarningViewModel(
                                        true,
                                        Resources.CheckEditErrorTitle,
                                        Resources.BuildBookDBMismatchErrorHeaderMessage,
                                        Resources.MessageErrorBuildBookDBMismatch);
                        }
                    }
                    else if (checkResult.Equals("htmlInvalid"))
                    {
                        // When checkResult is htmlInvalid, show sentence window with inner html.
                        SentenceEditViewModel sentenceViewModel = WindowStateManager.SentenceEditViewModel;

                        // The sentence is located by refID in the browser control, not in the
                        // phrase list, because htmlInvalid points at the HTML text.
                        if (string.IsNullOrEmpty(sentenceViewModel.BrowserControl.GetInnerHtml(refID)))
                        {
                            // ensure the target sentence is not empty.
                            sentenceViewModel.BrowserControl.SetInnerHtml(refID, " ");
                        }

                        // set the border of the target sentence, and scroll view to the sentence.
                        sentenceViewModel.BrowserControl.SetSingleHighlight(refID);
                        sentenceViewModel.BrowserControl.Scroll(refID);

                        dialogViewModel =
                                    new BuildBookErrorWarningViewModel(
                                        true,
                                        Resources.CheckEditErrorTitle,
                                        Resources.BuildBookDBMismatchErrorHeaderMessage2,
                                        Resources.MessageErrorBuildBookDBMismatch2);
                    }
                    else if (checkResult.Equals("TableEmpty"))
                    {
                        // When checkResult is TableEmpty, open Phrase parent windows.
                        var phraseItem = WindowStateManager.PhraseViewModel.FindItemByTextID(refID);
                        // Unlike TableInvalid, the TableEmpty dialog is shown even when the phrase
                        // cannot be found.
                        if (phraseItem != null)
                        {
                            WindowStateManager.PhraseViewModel.SelectedItem = phraseItem;
                        }

                        dialogViewModel =
                            new BuildBookErrorWarningViewModel(
                                true,
                                Resources.CheckEditErrorTitle,
                                Resources.BuildBookEditErrorHeaderMessage,
                                Resources.MessageErrorBuildBookTableEmpty);
                    }
                    else if (checkResult.Equals("TableInvalid"))
                    {
                        // When checkResult is TableInvalid, open Phrase parent windows.
                        var phraseItem = WindowStateManager.PhraseViewModel.FindItemByTextID(refID);
                        if (phraseItem != null)
                        {
                            WindowStateManager.PhraseViewModel.SelectedItem = phraseItem;
                            dialogViewModel =
                                    new BuildBookErrorWarningViewModel(
                                        true,
                                        Resources.CheckEditErrorTitle,
                                        Resources.BuildBookEditErrorHeaderMessage,
                                        Resources.MessageErrorBuildBookTableMismatch);
                        }
                    }
                    else if (checkResult.Equals("FrameEmpty"))
                    {
                        // When checkResult is FrameEmpty, open Phrase parent windows.
                        var phraseItem = WindowStateManager.PhraseViewModel.FindItemByTextID(refID);
                        // As with TableEmpty, the FrameEmpty dialog is shown whether or not the
                        // phrase is found.
                        if (phraseItem != null)
                        {
                            WindowStateManager.PhraseViewModel.SelectedItem = phraseItem;
                        }

                        dialogViewModel =
                                new BuildBookErrorWarningViewModel(
                                    true,
                                    Resources.CheckEditErrorTitle,
                                    Resources.BuildBookEditErrorHeaderMessage,
                                    Resources.MessageErrorBuildBookFrameEmpty);
                    }
                    else if (checkResult.Equals("Audiofileunjust"))
                    {
                        // When checkResult is Audiofileunjust, open Phrase parent windows.
                        var phraseItem = WindowStateManager.PhraseViewModel.FindItemByTextID(refID);
                        if (phraseItem != null)
                        {
                            WindowStateManager.PhraseViewModel.SelectedItem = phraseItem;
                            // The phrase's No is passed as the first format argument, so the
                            // message names the phrase the user must fix.
                            var message = string.Format(Resources.MessageErrorBuildBookAudiofileunjust, phraseItem.No);
                            dialogViewModel =
                                    new BuildBookErrorWarningViewModel(
                                        true,
                                        Resources.CheckEditErrorTitle,
                                        Resources.BuildBookEditErrorHeaderMessage,
                                        message);
                        }
                    }
                    else if (checkResult.Equals("emptyPhraseInvalid") || checkResult.Equals("audioAttchaced") || checkResult.Equals("TTSset"))
                    {
                        // When "emptyPhrase", "audioAttchaced", "TTSset", open Phrase parent windows.
                        var phraseItem = WindowStateManager.PhraseViewModel.FindItemByTextID(refID);
                        if (phraseItem != null)
                        {
                            WindowStateManager.PhraseViewModel.SelectedItem = phraseItem;
                        }
                    }
                }

                // The dialog is optional, but the exception is thrown for every non-empty
                // checkResult, including unknown ones.
                if (dialogViewModel != null)
                {
                    BuildBookErrorWarningDialog dialog = new BuildBookErrorWarningDialog();
                    dialog.DataContext = dialogViewModel;
                    dialog.ShowDialog();
                }

                throw new CommandExecuteException(ExecuteErrorType.ParameterError);
            }
        }

        /// <summary>
        /// It is made in a blank directory, and if and not is asked if it deletes and makes. it is executed.
        /// </summary>
        /// <param name="path">Create folder target path.</param>
        /// <param name="isDisplayDialog">1 displayes dialogs after check process, 2 display do not display.</param>
        /// <returns>True if create is successful.</returns>
        private static bool RemakeDirectoryAfterCheck(string path, int isDisplayDialog)
        {
            // Zero or negative skips all checks and returns true without touching the folder.
            // Every path that does not throw returns true.
            if (isDisplayDialog > 0)
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                var cnt = 0;
                if (!dir.Exists)
                {
                    dir.Create();
                    // TickCount is in milliseconds, so the wait ends 1000 ms after creation.
                    // DoEvents keeps the UI pumping while the loop polls.
                    cnt = Environment.TickCount;

                    // Timeout: 1seccond
                    while (!Directory.Exists(dir.FullName))
                    {
                        if (cnt + 1000 <= Environment.TickCount)
                        {
                            // A creation timeout surfaces as IOException rather than
                            // CommandExecuteException, so callers see a different failure type
                            // here.
                            throw new IOException("Export folder is not exists.");
                        }

                        Application.DoEvents();
                    }

                    return true;
                }

                // An existing empty folder is used as is and is not recreated.
                if (dir.GetFiles().Length < 1 && dir.GetDirectories().Length < 1)
                {
                    return true;
                }

                // Only 1 asks first. Any other positive value, such as 2, deletes the non-empty
                // folder without asking.
                if (isDisplayDialog == 1)
                {
                    if (MessageManager.QuestionOKCancel(Resources.MessageQuestionBuildBookContinueFileDel) != MessageBoxResult.OK)
                    {
                        // Declining cancels the build before anything is deleted.
                        throw new CommandExecuteException(ExecuteErrorType.Cancel);
                    }
                }

                // Everything already in the folder is removed recursively before it is recreated.
                RemakeDirectory(dir);
            }

            return true;
        }

        /// <summary>
        /// It is made in a blank directory.
        /// </summary>
        /// <param name="dir">Directory info.</param>
        private static void RemakeDirectory(DirectoryInfo dir)
        {
            int cnt = 0;

            if (dir.Exists)
            {
                // The folder can still be reported as existing for a short time after Delete
                // returns, so the code polls until it is gone before recreating it.
                dir.Delete(true);
                cnt = Environment.TickCount;

                // Timeout: 1seccond
                while (Directory.Exists(dir.FullName))
                {
                    if (cnt + 1000 <= Environment.TickCount)
                    {
                        // A deletion timeout tells the user and cancels the build, while a
                        // creation timeout below throws IOException with no message.
                        MessageManager.Error(Resources.BuildBookExportFolderErrorMessage);
                        throw new CommandExecuteException(ExecuteErrorType.Cancel);
                    }

                    Application.DoEvents();
                }
            }

            // Create also runs when the folder did not exist, so the result is always an empty
            // folder.
            dir.Create();

            // The timer is restarted so that creation gets its own full second, separate from the
            // time spent deleting.
            cnt = Environment.TickCount;

            // Timeout: 1seccond
            while (!Directory.Exists(dir.FullName))
            {
                if (cnt + 1000 <= Environment.TickCount)
                {
                    throw new IOException("Export folder is not exists.");
                }

                Application.DoEvents();
            }
        }

        /// <summary>
        /// This procedure checks whether Skippable is in the case of DAISY2 and DAISY3.
        /// </summary>
        /// <param name="daisyType">DaisyAuthoring type of values(0:STANDARD 1:DAISY2 2:DAISY3).</param>
        private static void CheckSkippableTag(int daisyType)
        {
            // STANDARD books skip this check entirely. Only DAISY2 and DAISY3 ask about skippable
            // elements.
            if (daisyType == (int)DaisyAuthoring.EnumDaisyAuthoring.DAISY2 ||
                daisyType == (int)DaisyAuthoring.EnumDaisyAuthoring.DAISY3)
            {
                if (DaisyAuthoringSingleton.Instance.GetSkippableElements().Count > 0)
                {
                    // The question is asked once, whatever the number of skippable elements. Any
                    // answer other than OK cancels the build.
                    if (MessageManager.QuestionOKCancel(Resources.BuildBookDialogDAISY202Wargning) != MessageBoxResult.OK)
                    {
                        throw new CommandExecuteException(ExecuteErrorType.Cancel);
                    }
                }
            }
        }
    }
}
