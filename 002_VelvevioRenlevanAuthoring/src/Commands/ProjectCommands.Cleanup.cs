/*
 * Holds the cleanup and helper logic behind the project commands: background workers that call the
 * project cleanup, rebuild or prune a project's audio files and delete unreferenced images, a
 * check of the user dictionary against a list of forbidden patterns, phrase selection, plus static
 * command fields and small data classes. The three cleanup DoWork handlers read their input from
 * e.Argument and shared statics, set e.Result to true or false, and catch every exception, so a
 * failure surfaces only as false. They share the static CleanupSectionIDs, where null means every
 * section in the section view and an array limits the audio work to those IDs. CheckTtsTextPattern
 * runs its worker through a ProcessingDialog and gets the outcome back through the static
 * checkTtsNgPatternMessage field.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows;
using Infragistics.Windows.DockManager;
using Ionic.Zip;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.DialogWindows;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.SubWindows;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Audio;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Renlevan.Authoring.Commands
{
    /// <summary>
    /// プロジェクトコマンド
    /// </summary>
    public static partial class ProjectCommands
    {
        /// <summary>
        /// 最後に編集していたフレーズIDで復帰するか
        /// </summary>
        public static bool IsSaveResumeLastPhraseID { get; set; } = false;

        /// <summary>
        /// 更新するフレーズのリストを更新する
        /// </summary>
        /// <param name="phraseList">更新対象のフレーズリスト</param>
        /// <returns>更新後のフレーズリスト</returns>
        private static List<TextElement> UpdatePhraseListByTextID(List<TextElement> phraseList)
        {
            // Groups the phrases by Url and re-fetches them through GetTextElements, one call per
            // Url. When the number fetched equals the number passed in, each result is marked and
            // gets the comment of the sorted input at the same index.
            string previousUrl = string.Empty;
            List<string> textIDList = new List<string>();
            List<BaseElement> newPhraseList = new List<BaseElement>();

            // Sorting by Url makes phrases with the same Url adjacent, so each run of equal Urls
            // becomes a single GetTextElements call carrying all of its TextIDs.
            var sortedPhraseList = phraseList.OrderBy(phrase => phrase.Url).ToList();
            foreach (var phrase in sortedPhraseList)
            {
                // The Url matches the previous phrase, so the TextID is only collected.
                if (previousUrl.Equals(phrase.Url))
                {
                    previousUrl = phrase.Url;
                    textIDList.Add(phrase.TextID);
                    continue;
                }
                else
                {
                    // A new Url closes the previous group. On the very first phrase, previousUrl
                    // is still the empty string and textIDList is empty, so this first call asks
                    // for no IDs.
                    newPhraseList.AddRange(DaisyAuthoringSingleton.Instance.GetTextElements(previousUrl, textIDList.ToArray()));
                    previousUrl = phrase.Url;
                    textIDList.Clear();
                    textIDList.Add(phrase.TextID);
                }
            }

            // Flushes the last group, which the loop itself never sends.
            newPhraseList.AddRange(DaisyAuthoringSingleton.Instance.GetTextElements(previousUrl, textIDList.ToArray()));

            // Results are paired with sortedPhraseList by index, and only when the counts match;
            // otherwise no element gets Mark or Comment set.
            if (newPhraseList.Count() == phraseList.Count())
            {
                for (int i = 0; i < newPhraseList.Count(); i++)
                {
                    ((TextElement)newPhraseList[i]).Mark = true;
                    ((TextElement)newPhraseList[i]).Comment = sortedPhraseList[i].Comment;
                }
            }

            // OfType keeps only the TextElement items of the fetched list.
            return newPhraseList.OfType<TextElement>().ToList();
        }

        /// <summary>
        /// CleanupProjectData
        /// </summary>
        private static void CleanupProjectData_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // e.Argument is cast to an object array whose first two items are booleans, and
                // they go to CleanupProject in that order together with CleanupSectionIDs. An
                // argument of the wrong shape throws and is reported as false.
                var param = (object[])e.Argument;
                e.Result = DaisyAuthoringSingleton.Instance.CleanupProject((bool)param[0], (bool)param[1], CleanupSectionIDs);
            }
            catch
            {
                // Any exception becomes a plain false result, and the exception itself is not
                // kept.
                e.Result = false;
            }
        }

        /// <summary>
        /// CleanupAudioFile
        /// </summary>
        private static void CleanupAudioFile_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Rebuilds audio section by section. A section whose voiced phrases use more than
                // one file, or one file with a gap between phrases, is re-recorded into a new wav,
                // and its phrases get new AudioElements pointing there. Afterwards, wav files in
                // the workspace that are no longer in use are deleted.
                var param = (object[])e.Argument;
                // isMark and isComment request clearing: re-recorded elements do not copy the Mark
                // or Comment, and kept elements have them reset.
                bool isMark = (bool)param[0];
                bool isComment = (bool)param[1];

                // fileTempNo ends up as the largest number among the existing wav names and is the
                // base for new file names.
                int fileNo = 0;
                int fileTempNo = 0;
                List<string> oldAudioFiles = null;

                // 更新するAudioElementリスト
                var copyToNewPathFileList = new List<AudioElement>();

                var project = DaisyAuthoringSingleton.Instance.GetProjectElement();
                // info is passed to InitAudioDecode for each source file, while engInfo describes
                // the output format and stays fixed for the whole run.
                SoundInfo info = new SoundInfo();
                SoundInfo engInfo = new SoundInfo();

                // 作品の情報を最初に保存して、全体ループの中で何度も呼び出さないように
                engInfo.Frequency = project.SamplingRate;
                engInfo.Channels = project.Channel;
                engInfo.EncType = 0;
                engInfo.EncBitrate = 0;
                engInfo.QuantumBytes = 2;

                var projectPath = WindowStateManager.ProjectViewModel.SelectedItem.Workspace;
                // Every .wav directly in the workspace starts as a deletion candidate; files shown
                // to be still in use are taken off this list later.
                oldAudioFiles = new List<string>(Directory.GetFiles(projectPath, "*.wav"));

                // 全ファイル名を走査して、使っている最大値取得
                //  例) a000101.wav→フルネーム→拡張子の無いファイル名→先頭のa(固定)なくす
                var engfileNameRoot = string.Empty;

                foreach (var oldFilePath in oldAudioFiles)
                {
                    engfileNameRoot = Path.GetFileNameWithoutExtension(oldFilePath);
                    // The name minus its first character must parse as an integer, so "a000101"
                    // gives 101. A wav whose remainder is not numeric makes Convert throw, which
                    // ends the whole run with false.
                    fileNo = Convert.ToInt32(engfileNameRoot.Substring(1, engfileNameRoot.Length - 1));

                    if (fileTempNo < fileNo)
                    {
                        fileTempNo = fileNo;
                    }
                }

                string[] sectionIds;
                // A null CleanupSectionIDs covers every section in the section view; an array
                // limits the pass to those IDs.
                if (CleanupSectionIDs == null)
                {
                    //すべてのセクション
                    sectionIds = WindowStateManager.SectionViewModel.Items.ToArray().Select<SectionViewModel.ViewModelItem, string>(section => section.Model.NaviID).ToArray();
                }
                else
                {
                    //再生UI、マルチメディアページのセクション
                    sectionIds = CleanupSectionIDs;
                }
                foreach (var sectionId in sectionIds)
                {
                    var phraseList = DaisyAuthoringSingleton.Instance.GetPhraseElements(sectionId);
                    // A section with no phrase list is skipped entirely, so neither its audio
                    // elements nor its files are touched.
                    if (phraseList != null)
                    {
                        // currentAudioFilePath holds the file of the first voiced phrase in the
                        // section, and isRecorded turns true once the section needs a rebuild.
                        var currentAudioFilePath = string.Empty;
                        bool isRecorded = false;

                        for (int i = 0; i < phraseList.Count; i++)
                        {
                            if (!string.IsNullOrEmpty(((TextElement)phraseList[i]).Voice))
                            {
                                //音声データあり（以下のいずれかの場合録音が必要）
                                //1.直前の音声データなしでない＆ファイル名が異なる
                                //2.直前の音声データなしでない＆ファイル名は同じであるがオフセットが連続していない
                                if (((TextElement)phraseList[i]).Voice.Equals(currentAudioFilePath))
                                {
                                    //音声ファイル名が同じでオフセットが連続している場合は
                                    //1.録音しない
                                    //2.oldAudioFilesから音声ファイルを削除しない
                                    //3.現在の音声ファイル名を保持する必要なし
                                    if ((((TextElement)phraseList[i - 1]).VoiceOffset + ((TextElement)phraseList[i - 1]).VoiceLength)
                                        == ((TextElement)phraseList[i]).VoiceOffset)
                                    {
                                        // Contiguous means the previous phrase ends where this one
                                        // starts. A previous offset of 1000 with length 500 and a
                                        // current offset of 1500 passes, while a current offset of
                                        // 1600 forces a rebuild.
                                        continue;
                                    }
                                    else
                                    {
                                        isRecorded = true;
                                        // One break in continuity is enough, so the rest of the
                                        // section is not scanned.
                                        break;
                                    }
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(currentAudioFilePath))
                                    {
                                        // The first voiced phrase of the section fixes the file
                                        // that every later voiced phrase must share.
                                        currentAudioFilePath = ((TextElement)phraseList[i]).Voice;
                                    }
                                    else
                                    {
                                        isRecorded = true;
                                        // A second, different file in the same section forces a
                                        // rebuild.
                                        break;
                                    }
                                }
                            }
                        }

                        // 一セクション分ループ終了
                        // 新規ファイルに録音してAudioElementを更新
                        if (isRecorded)
                        {
                            fileTempNo++;
                            // If the largest existing number is 101, the counter becomes 102 and
                            // the file is workspace\a000102.wav. The counter keeps rising for each
                            // section rebuilt in this run.
                            var newAudioFilePath = projectPath + @"\a" + fileTempNo.ToString("d6") + ".wav";

                            // 録音
                            // 音声回り
                            var recordSound = RecordSoundSingleton.Instance;
                            recordSound.IsCallBackFunc = false;
                            recordSound.SetStartRecImmediate(true);

                            // Opens the new file with the fixed output format; any result other
                            // than 1 aborts the run.
                            if (recordSound.InitFeedData(newAudioFilePath, engInfo, 8192, false) != 1)
                            {
                                // The FeedRecordData(null, 0) call is made on this and every other
                                // exit from the recording, including the normal end.
                                recordSound.FeedRecordData(null, 0);
                                // 返却値エラーの場合
                                throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "InitFeedData");
                            }

                            var soundFileName = string.Empty;
                            int position = 0;
                            int playtime = 0;
                            int dataOffset = 0;
                            int ret = 0;
                            int wretSize = 0;
                            // PCM is pulled from the decoder into this buffer in chunks of at most
                            // 1152 bytes.
                            byte[] data = new byte[1152];

                            // This second pass over the section appends each voiced phrase's slice
                            // of its source file to the new file, in phrase order.
                            for (int i = 0; i < phraseList.Count; i++)
                            {
                                soundFileName = ((TextElement)phraseList[i]).Voice;
                                if (!string.IsNullOrEmpty(soundFileName))
                                {
                                    playtime = (int)((TextElement)phraseList[i]).VoiceLength;
                                    dataOffset = (int)((TextElement)phraseList[i]).VoiceOffset;

                                    var endDataOffset = dataOffset + playtime;

                                    // A zero-length phrase writes no audio but still gets an
                                    // AudioElement below, with MillsBegin equal to MillsEnd.
                                    if (playtime != 0)
                                    {
                                        int audioPlayTime = recordSound.GetPlayTime(soundFileName, 0, 0);
                                        // A total play time below 1 for the source file is treated
                                        // as an error.
                                        if (audioPlayTime < 1)
                                        {
                                            recordSound.CloseAudioFile();

                                            // 返却値エラーの場合
                                            recordSound.FeedRecordData(null, 0);
                                            throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "GetPlayTime");
                                        }

                                        //録音可能な時間を越えている場合は、その手前までを録音する。
                                        //録音可能な時間=0時間0分0秒1ミリ
                                        if (audioPlayTime + 1 < endDataOffset)
                                        {
                                            // Clamps the slice to end at play time + 1. For
                                            // example, with play time 5000, offset 4000 and length
                                            // 2000, the end is 6000; since 5001 < 6000, the length
                                            // drops by 999 to 1001 and the end becomes 5001. The
                                            // clamped length also sets the new element's timing.
                                            playtime -= (endDataOffset - (audioPlayTime + 1));
                                            endDataOffset = dataOffset + playtime;
                                        }

                                        // -1 means failure; any other value is used below as the
                                        // remaining amount to feed for this slice.
                                        ret = recordSound.InitAudioDecode(soundFileName, dataOffset, endDataOffset, info, engInfo);
                                        if (ret == -1)
                                        {
                                            // 返却値エラーの場合
                                            recordSound.FeedRecordData(null, 0);
                                            throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "InitAudioDecode");
                                        }
                                        while ((wretSize = recordSound.GetNextPcm(data, 1152)) > 0)
                                        {
                                            // The last chunk is cut down to what remains of ret,
                                            // so no more than that is fed.
                                            if (ret < wretSize)
                                            {
                                                wretSize = ret;
                                            }
                                            if (!recordSound.FeedRecordData(data, wretSize))
                                            {
                                                recordSound.EndDecode();
                                                // 返却値エラーの場合
                                                recordSound.FeedRecordData(null, 0);
                                                throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "FeedRecordData");
                                            }
                                            ret -= wretSize;
                                            if (ret <= 0)
                                            {
                                                break;
                                            }
                                        }
                                        // The decoder is ended for each phrase before the next
                                        // phrase opens its own slice.
                                        recordSound.EndDecode();
                                    }

                                    // データを更新
                                    var newMediaElem = new AudioElement();
                                    newMediaElem.AudioPath = newAudioFilePath;
                                    newMediaElem.SyncID = phraseList[i].SyncID;
                                    // position is the running length of the new file, so phrases
                                    // of 1000 and 1500 get spans 0 to 1000 and 1000 to 2500.
                                    newMediaElem.MillsBegin = position;
                                    newMediaElem.MillsEnd = position + playtime;
                                    newMediaElem.SyncType = ((TextElement)phraseList[i]).SyncType;

                                    // Mark and Comment are copied only when they are not being
                                    // cleared; otherwise the new element keeps its default.
                                    if (!isMark)
                                    {
                                        newMediaElem.Mark = ((TextElement)phraseList[i]).Mark;
                                    }

                                    if (!isComment)
                                    {
                                        newMediaElem.Comment = ((TextElement)phraseList[i]).Comment;
                                    }
                                    copyToNewPathFileList.Add(newMediaElem);
                                    // Advancing by the possibly clamped play time keeps the spans
                                    // back to back.
                                    position += playtime;
                                }
                            }

                            recordSound.FeedRecordData(null, 0);
                        }
                        else
                        {
                            // The section's single source file stays in use, so it leaves the
                            // deletion list. The match is exact string equality against the paths
                            // from Directory.GetFiles.
                            if (!string.IsNullOrEmpty(currentAudioFilePath))
                            {
                                // 使用中の音声ファイルはoldAudioFilesから削除
                                for (int i = 0; i < oldAudioFiles.Count; i++)
                                {
                                    if (currentAudioFilePath.Equals(oldAudioFiles[i]))
                                    {
                                        oldAudioFiles.RemoveAt(i);
                                        break;
                                    }
                                }
                            }

                            // しおり・コメントだけ一括削除用
                            if (isMark || isComment)
                            {
                                // Sections that are not rebuilt still have their existing
                                // AudioElements cleared of marks and/or comments and queued for
                                // saving. Phrases with no AudioElement are skipped.
                                for (int i = 0; i < phraseList.Count; i++)
                                {
                                    var oldAudioElem = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(phraseList[i].SyncID);
                                    if (oldAudioElem != null)
                                    {
                                        if (isMark)
                                        {
                                            oldAudioElem.Mark = false;
                                        }

                                        if (isComment)
                                        {
                                            oldAudioElem.Comment = string.Empty;
                                        }

                                        copyToNewPathFileList.Add(oldAudioElem);
                                    }
                                }
                            }
                        }
                    }
                }

                // All changed elements are saved in one call and committed before any file is
                // deleted.
                DaisyAuthoringSingleton.Instance.SetAudioElements(copyToNewPathFileList.ToArray());
                //途中でロールバックされた時のために
                DaisyAuthoringSingleton.Instance.Commit();

                //全部のセクションを対象にしていない場合は使用中の音声ファイルを削除対象から外す
                if (CleanupSectionIDs != null)
                {
                    //使われていない音声ファイルを列挙しなおす
                    var enableFileNames = DaisyAuthoringSingleton.Instance.GetEnableAudioFileName();
                    // With a section subset, files used by untouched sections are still on the
                    // list, so names reported by GetEnableAudioFileName are removed. The
                    // comparison uses only the file name, and the loop runs backward so RemoveAt
                    // does not shift items not yet visited.
                    for (int i = oldAudioFiles.Count - 1; i >= 0; i--)
                    {
                        foreach (var enableFileName in enableFileNames)
                        {
                            if (enableFileName.Equals(Path.GetFileName(oldAudioFiles[i])))
                            {
                                oldAudioFiles.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }

                //使われていない音声ファイルを削除する
                foreach (var toDeleteFilepath in oldAudioFiles)
                {
                    // Whatever is left gets deleted. When all sections are covered, this includes
                    // the old files of every rebuilt section.
                    if (File.Exists(toDeleteFilepath))
                    {
                        File.Delete(toDeleteFilepath);
                    }
                }

                //削除対象の音声ファイルを削除して完了
                e.Result = true;
            }
            catch
            {
                // Any failure, including the CommandExecuteExceptions thrown above, becomes false.
                // Elements already committed and files already deleted are not restored here.
                e.Result = false;
            }
        }

        /// <summary>
        /// CleanupImageFile
        /// </summary>
        private static void CleanupImageFile_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                //全セクションのIDを取得する
                var sectionIDs = WindowStateManager.SectionViewModel.Items.ToArray().Select<SectionViewModel.ViewModelItem, string>(
                    section => section.Model.NaviID).ToArray();

                // Collects the image paths referenced from every section's text file.
                // CleanupSectionIDs plays no part, so images are always judged against all
                // sections.
                var usedImageFilepaths = new List<string>();
                foreach (var sectionID in sectionIDs)
                {
                    var sectionElement = DaisyAuthoringSingleton.Instance.GetSectionElement(sectionID);
                    if (sectionElement != null)
                    {
                        using (var htmlParser = new HtmlParser())
                        {
                            // Each section's text file is parsed with a fresh HtmlParser that is
                            // disposed afterwards.
                            htmlParser.Parse(sectionElement.TextPath);
                            foreach (var imagePath in htmlParser.GetImagePathInHtml())
                            {
                                //重複しないように追加
                                if (!usedImageFilepaths.Contains(imagePath))
                                {
                                    // The Contains check keeps duplicates out of the list.
                                    usedImageFilepaths.Add(imagePath);
                                }
                            }
                        }
                    }
                }

                //原稿ファイルで使われている画像ファイルが置かれているディレクトリ内のすべてのパスを取得する
                DirectoryInfo di = new DirectoryInfo(CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace));
                // If the image directory does not exist, nothing is deleted and the result is
                // still true.
                if (di.Exists)
                {
                    // Every file in the directory is checked, whatever its type.
                    foreach (var fi in di.GetFiles("*"))
                    {
                        var isTargetDelete = true;
                        foreach (string usedFilepath in usedImageFilepaths)
                        {
                            // Matching uses only the file name, so a referenced path with the same
                            // name in any folder keeps this file.
                            if (fi.Name.Equals(Path.GetFileName(usedFilepath)))
                            {
                                isTargetDelete = false;
                                break;
                            }
                        }

                        //使われていない画像ファイルを削除する
                        if (isTargetDelete)
                        {
                            // Files are deleted during the loop, so an error on one file ends the
                            // pass with false and leaves the later files in place.
                            File.Delete(fi.FullName);
                        }
                    }
                }

                e.Result = true;
            }
            catch
            {
                e.Result = false;
            }
        }

        /// <summary>
        ///  禁止文字パターンチェック
        /// 
        ///   ※ 不備がある場合、例外を投げる
        /// </summary>
        private static void CheckTtsTextPattern()
        {
            // 一旦初期化
            checkTtsNgPatternMessage = null;

            var workingDialog = new ProcessingDialog();
            // The worker writes checkTtsNgPatternMessage, and this method reads it after
            // ShowDialog returns, which is why the field is reset before each run.
            workingDialog.DoWork += CheckTtsTextPattern_DoWork;

            workingDialog.ShowDialog(Properties.Resources.CleanupTtsPatternCheckProcessingTitle,
                                          Properties.Resources.CleanupTtsPatternCheckProcessingMessage,
                                          null);

            // 禁止文字パターンがあった場合
            if (checkTtsNgPatternMessage != null)
            {
                string errorMessageBoxTitle = Properties.Resources.CleanupTtsPatternCheckProcessingTitle;
                string errorHeaderMessage = Properties.Resources.CleanupTtsPatternNgMessageHeader;

                var errorMessageBox = new BuildBookErrorWarningDialog();
                var viewModel = new BuildBookErrorWarningViewModel(true,
                                                                   errorMessageBoxTitle,
                                                                   errorHeaderMessage,
                                                                   checkTtsNgPatternMessage.Message);

                errorMessageBox.DataContext = viewModel;
                errorMessageBox.ShowDialog();

                // 辞書参照画面を立ち上げ強制終了する
                PhraseCommands.UserDictionaryCommand.ExecuteWithCan(null);

                // After the error dialog and the user dictionary command, the check ends by
                // throwing ParameterError to the caller.
                throw new CommandExecuteException(ExecuteErrorType.ParameterError);
            }
        }

        /// <summary>
        /// 禁止文字パターンチェック 本体
        /// </summary>
        private static void CheckTtsTextPattern_DoWork(object sender, DoWorkEventArgs e)
        {
            // This stays null when the pattern file is missing, which skips the whole check and
            // leaves the message null.
            string[] ttsCheckPatternStrings = null;

            // まず禁止文字パターンファイルを読む
            string ttsCheckPatternFile = "TTS_NG_PATTERN.csv";

            // ファイルがなければ禁止文字パターンチェックはしない=>OKで終了し
            if (File.Exists(ttsCheckPatternFile))
            {
                // The pattern file name is relative, so it is resolved against the process's
                // current directory. The file is read as UTF-8 and split on commas into substrings
                // to search for.
                using (var checkPatternReader = new StreamReader(ttsCheckPatternFile, Encoding.UTF8))
                {
                    ttsCheckPatternStrings = checkPatternReader.ReadToEnd().Split(',');
                }
            }

            if (ttsCheckPatternStrings != null)
            {
                //ユーザ辞書のCSVを読み込む
                var dicPath = Settings.Default.DicPath;
                if (!string.IsNullOrEmpty(dicPath) && File.Exists(dicPath))
                {
                    // The CSV must sit beside the dictionary file, with the same name and a .csv
                    // extension; both files must exist for the check to run.
                    var csvPath = Path.ChangeExtension(dicPath, ".csv");

                    if (File.Exists(csvPath))
                    {
                        // The file is read as Shift-JIS, line by line, with the ’ character
                        // stripped before splitting on commas.
                        using (var csvReader = new StreamReader(csvPath, Encoding.GetEncoding("Shift-JIS")))
                        {
                            while (csvReader.Peek() >= 0)
                            {
                                string[] ttsDicInfo = csvReader.ReadLine().Replace("’", string.Empty).Split(',');

                                for (int j = 0; j < ttsCheckPatternStrings.Length; j++)
                                {
                                    // Only the second column of each line is searched, and any
                                    // pattern found there as a substring sets the error message.
                                    var checkIndex = ttsDicInfo[1].IndexOf(ttsCheckPatternStrings[j]);

                                    if (checkIndex >= 0)
                                    {
                                        checkTtsNgPatternMessage = new ErrorMessage();
                                        checkTtsNgPatternMessage.Message = Properties.Resources.CleanupTtsNgPatternMessage;
                                        // The break only leaves the pattern loop, so later lines
                                        // are still read and may set the same message again.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// フレーズ選択メッセージの処理
        /// </summary>
        private static void OnSelectPhrase(string[] parameters)
        {
            // parameters[0] is the section's NaviID and parameters[1] the phrase's SyncID; the
            // bool result is discarded.
            SelectPhrase(parameters[0], parameters[1]);
        }

        private static bool SelectPhrase(string naviID, string syncID)
        {
            // The section is selected before the phrase is looked up. If the phrase is not found,
            // the section selection still stands and false is returned.
            var sectionVM = WindowStateManager.SectionViewModel.FindItemByNaviID(naviID);
            if (sectionVM != null)
            {
                WindowStateManager.SectionViewModel.SelectedItem = sectionVM;

                var phraseVM = WindowStateManager.PhraseViewModel.FindItemBySyncID(syncID);
                if (phraseVM != null)
                {
                    WindowStateManager.PhraseViewModel.SelectedItem = phraseVM;

                    return true;
                }
            }

            return false;
        }

        // コマンド
        #region ●
        // プロジェクトの一覧
        private static BaseCommandGenericArg<string> loadItemsCommand = null;
        // プロジェクトの作成
        private static BaseCommandGenericArg<string[]> createCommand = null;
        // プロジェクトの削除
        private static BaseCommandGenericArg<object[]> deleteCommand = null;
        // プロジェクトの更新
        private static BaseCommandGenericArg<object[]> updateCommand = null;
        // プロジェクト選択
        private static BaseCommandGenericArg<string> openCommand = null;
        // プロジェクト解除
        private static BaseCommand closeCommand = null;
        // プロジェクトの保存
        private static BaseCommand saveCommand = null;
        // 書籍情報__プロジェクト新規作成
        private static BaseCommandGenericArg<BookInfoSettingViewModel.ViewModelItem> saveBookInfoCommand = null;
        //プロジェクトの構築（音声＋テキスト）
        private static BaseCommandGenericArg<object[]> buildBookCommand = null;
        // プロジェクトのバックアップ
        private static BaseCommandGenericArg<object> backupCommand = null;
        //バックアップからの復帰
        private static BaseCommandGenericArg<bool> backupRecoveryCommand = null;
        // プロジェクトのロールバック
        private static BaseCommandGenericArg<object[]> rollbackProjectCommand = null;
        // プロジェクトのクリーンアップ
        private static BaseCommandGenericArg<object> cleanupCommand = null;
        // プロジェクト新規作成
        private static BaseCommand newProjectCommand = null;
        //プロジェクト管理
        private static BaseCommand manageProjectCommand = null;
        // フレーズ選択
        private static BaseCommandGenericArg<string[]> selectPhraseCommand = null;
        // FindFirstPhraseからフレーズがない場合に抜け出すための制御変数
        private static ManualResetEventSlim emptyPhraseEvent = new ManualResetEventSlim();
        // エラーが発生したURLとTextIDを保持
        private static string errorNaviID = string.Empty;
        private static string errorSyncID = string.Empty;
        #endregion

        /// <summary>
        /// Carries a message text plus a page number and a key; this file sets only Message.
        /// </summary>
        private class ErrorMessage
        {
            public string Message { get; set; }
            public int ErrorPage { get; set; }

            public string ErrorKey { get; set; }
        }

        //tts報告用
        private static List<string[]> ttsChangedElementList = new List<string[]>();

        #region 変換表利用の書き出し

        // <表記用の言葉，[変換対象のxmlファイル名,フレーズファイル名,テキストid]>
        private static Dictionary<string, List<string[]>> tableDictionary = new Dictionary<string, List<string[]>>();

        // 用いるhtmlとxmlファイルの対応付け
        private static OrderedDictionary orderdHtmlXmlMap = null;

        // 書き出し時にまとめておくxmlファイルの情報
        private class XmlExportData
        {
            /// <summary>
            /// Pairs an XML file name with a map of string arrays, stored as given and handed out
            /// by the getters as the same references.
            /// </summary>
            private string xmlFileName;
            private Dictionary<string, string[]> map;

            public XmlExportData(string xmlFileName, Dictionary<string, string[]> map)
            {
                this.xmlFileName = xmlFileName;
                this.map = map;
            }

            public Dictionary<string, string[]> GetMap()
            {
                return this.map;
            }

            public string GetXmlFileName()
            {
                return this.xmlFileName;
            }
        }
        #endregion
    }
}
