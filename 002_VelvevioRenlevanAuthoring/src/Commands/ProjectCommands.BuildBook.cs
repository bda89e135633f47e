/*
 * Exports the selected project as a DAISY 2.02, DAISY 3 or EPUB 3 book. BuildBook fills one
 * ContentConverterArgs from the project, settings and resources, and gathers the support files to
 * copy for the chosen format, using GetCopyCssFileName for the language- and layout-specific
 * stylesheets. It also sets the audio format and output folder of the shared text2audio converter,
 * then runs BuildBookDoWork as a progress dialog's DoWork handler with that args object as the
 * worker argument. BuildBookDoWork wires up the converter events and dispatches by format;
 * BuidDaisy202 runs the DAISY 2.02 conversion and, for text output, converts each HTML in
 * orderdHtmlXmlMap to XML in turn. Static fields carry state between the UI side and the worker,
 * and after a successful run the phrases listed in ttsChangedElementList get their TTS type
 * changed, are marked and commented, and are saved.
 */
using System;
using System.Text.RegularExpressions;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.DialogWindows;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.SubWindows;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single;
using Velvevio.Utility.Content.Single.Convert.Core;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Windows;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using System.Text;
using System.Diagnostics;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;

namespace Velvevio.Renlevan.Authoring.Commands
{
    /// <summary>
    /// プロジェクトに関する Command を定義します。
    /// </summary>
    public static partial class ProjectCommands
    {
        /// <summary>
        /// コンテンツを指定された形式で出力します。
        /// </summary>
        /// <param name="isAutoAudioAttach">親文章化により音声が自動添付されるか</param>
        static private void BuildBook(string path, string copyPath,
                                      bool[] skippables,
                                      DaisyTypes daisyType, AudioTypes audioType,
                                      ConvertInfo.DivTextFile divisionUnit, System.Text.Encoding fileEncoding,
                                      bool isXhtml11, bool isPageHidden,
                                      ConvertInfo.RubyOutput rubyOutputs,
                                      ContentInfo contentInfo, string readmeSaveFolder, ref bool isAutoAudioAttach)
        {
            Regex nonDigitRegex = new Regex("[^0-9]");

            // 引数の設定（共通部分）
            ContentConverter.ContentConverterArgs setting = new ContentConverter.ContentConverterArgs();

            // The source of the conversion is the selected project's ID, not a folder path;
            // everything set on this object is later read back by BuildBookDoWork and the builders
            // through args.Argument.
            setting.SrcPath = WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID;
            setting.DestPath = path;
            setting.CopyPath = copyPath;
            setting.DatabasePath = DaisyAuthoringSingleton.Instance.GetDataBasePath();
            setting.TableDictionary = tableDictionary;

            setting.Info.FormatNaviID = Resources.ExportNaviIDFormat;
            setting.Info.FormatSyncID = Resources.ExportSyncIDFormat;
            setting.Info.FormatTableID = Resources.ExportTableIDFormat;
            setting.Info.FormatSyncName = Resources.ExportSyncNameFormat;
            setting.Info.IsCommonID = false;
            // Partial audio output is enabled only when the saved NormalVoiceType setting equals
            // 7.
            setting.Info.IsPartAudioOutput = Settings.Default.NormalVoiceType == 7;

            setting.Info.CntInfo = contentInfo;

            setting.Info.ContentTitle = WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectName;
            setting.Info.Generator = Resources.ProductName + " ver " + Settings.Default.ProductVersion;

            setting.Info.FormatTextID = Resources.ImportTextCommonIDFormat;

            setting.Info.RubyOutputs = rubyOutputs;

            if (Settings.Default.RestrictedTtsFunction == true)
            {
                // In restricted TTS mode the ruby choice is ignored and the ID is the base content
                // ID with the SuffixNoRuby resource text removed.
                setting.Info.ContentID = contentInfo.ContentID.Replace(Resources.SuffixNoRuby, string.Empty);
            }
            else
            {
                // Without restricted TTS the content ID follows the ruby mode: original ruby and
                // all-ruby each have their own ID, and any other mode falls back to the plain
                // ContentID.
                switch (setting.Info.RubyOutputs)
                {
                    case ConvertInfo.RubyOutput.OriginalRuby:
                        setting.Info.ContentID = contentInfo.ContentIDTextuallyRuby;
                        break;
                    case ConvertInfo.RubyOutput.AllRuby:
                        setting.Info.ContentID = contentInfo.ContentIDAllRuby;
                        break;
                    default:
                        setting.Info.ContentID = contentInfo.ContentID;
                        break;
                }
            }

            setting.Info.DivisionUnit = divisionUnit;

            // 出力物ごとのアプリケーションデータのフォルダ
            string exportDataInfoBasePath = string.Empty;


            // 共通部分の追加と、各出力物に応じて共通部分の変更
            if (daisyType == DaisyTypes.Daisy2_AudioNcc || daisyType == DaisyTypes.Daisy2_AudioFullText)
            {
                // Both DAISY 2.02 variants copy the XHTML and SMIL 1 DTDs; only the full-text
                // variant also gets stylesheets and images.
                string daisy2Base = Path.Combine(Settings.Default.AppDataPath,
                                                  Resources.ApplicationDataDaisy2FolderName);

                setting.Info.CopyFiles.Add(Path.Combine(daisy2Base, Resources.ExportXhtmlDtdFileName));
                setting.Info.CopyFiles.Add(Path.Combine(daisy2Base, Resources.ExportSmil1DtdFileName));

                setting.Info.FormatTextName = Resources.ExportDAISY202TextNameFormat;

                exportDataInfoBasePath = daisy2Base;

                // XHTMLの場合
                if (daisyType != DaisyTypes.Daisy2_AudioNcc)
                {
                    // The type passed to GetCopyCssFileName is always Daisy2_AudioFullText here,
                    // because that is the only DAISY 2.02 case it returns files for.
                    foreach (var file in
                        GetCopyCssFileName(daisy2Base, isPageHidden, DaisyTypes.Daisy2_AudioFullText, setting.Info.DivisionUnit))
                    {
                        setting.Info.CopyFiles.Add(file);
                    }

                    // 画像ファイルの配置をセットする。
                    SetImageFile(setting);
                }
            }
            else if (daisyType == DaisyTypes.Daisy3_AudioFullText ||
                     daisyType == DaisyTypes.Daisy3_TextNCX ||
                     daisyType == DaisyTypes.Daisy3_AudioNCX)
            {
                // All three DAISY 3 variants copy the same stylesheet, XSL and resource files,
                // since Daisy3_TextNCX is passed whatever the actual variant.
                setting.Info.FormatTextName = Resources.ExportXmlNameFormat;

                string daisy3Base = Path.Combine(Settings.Default.AppDataPath,
                                                  Resources.ApplicationDataDaisy3FolderName);

                foreach (var file in
                    GetCopyCssFileName(daisy3Base, isPageHidden, DaisyTypes.Daisy3_TextNCX, setting.Info.DivisionUnit))
                {
                    setting.Info.CopyFiles.Add(file);
                }

                setting.Info.CopyFiles.Add(Path.Combine(daisy3Base, Resources.ExportDtbookDtdFileName));
                setting.Info.CopyFiles.Add(Path.Combine(daisy3Base, Resources.ExportOebDtdFileName));
                setting.Info.CopyFiles.Add(Path.Combine(daisy3Base, Resources.ExportOebEntFileName));
                setting.Info.CopyFiles.Add(Path.Combine(daisy3Base, Resources.ExportNcxDtdFileName));
                setting.Info.CopyFiles.Add(Path.Combine(daisy3Base, Resources.ExportSmil2DtdFileName));
                setting.Info.CopyFiles.Add(Path.Combine(daisy3Base, Resources.ExportResourceDtdFileName));

                // Images are placed for DAISY 3 text NCX and full-text output, but not for the
                // audio-only NCX variant.
                if (daisyType != DaisyTypes.Daisy3_AudioNCX)
                {
                    // 画像ファイルの配置をセットする。
                    SetImageFile(setting);
                }

                exportDataInfoBasePath = daisy3Base;
            }
            else if (daisyType == DaisyTypes.EPUB3 ||
                     daisyType == DaisyTypes.EPUB3_MediaOverlays)
            {
                setting.Info.FormatTextName = Resources.ExportXhtmlNameFormat;

                string epub3Base = Path.Combine(Settings.Default.AppDataPath,
                                                  Resources.ApplicationDataEpub3FolderName);

                // The shared EPUB stylesheet is added before the page-style and language
                // stylesheets that GetCopyCssFileName returns.
                setting.Info.CopyFiles.Add(Path.Combine(epub3Base, Resources.ExportCommonCssFileName));

                foreach (var file in
                    GetCopyCssFileName(epub3Base, isPageHidden, DaisyTypes.EPUB3, setting.Info.DivisionUnit))
                {
                    setting.Info.CopyFiles.Add(file);
                }

                if (daisyType != DaisyTypes.Daisy3_AudioNCX)
                {
                    // 画像ファイルの配置をセットする。
                    SetImageFile(setting);
                }

                exportDataInfoBasePath = epub3Base;
            }

            // Maps the skippables array to element types by fixed index: 0 normal page, 1 front
            // page, 2 special page, 3 note, 4 noteref, 5 prodnote, 6 sidebar, 7 annotation, 8
            // linenum. The caller must pass at least nine entries.
            setting.Info.SkippableDataList.Add(new ContentInfo.SkippableData(ElementType.PageNormal, "normal", skippables[0], true));
            setting.Info.SkippableDataList.Add(new ContentInfo.SkippableData(ElementType.PageFront, "front", skippables[1], true));
            setting.Info.SkippableDataList.Add(new ContentInfo.SkippableData(ElementType.PageSpecial, "special", skippables[2], true));
            setting.Info.SkippableDataList.Add(new ContentInfo.SkippableData(ElementType.Note, "note", skippables[3], true));  // ENCORE 脚注を追加
            setting.Info.SkippableDataList.Add(new ContentInfo.SkippableData(ElementType.Noteref, "noteref", skippables[4], true));   // ENCORE 参照脚注を追加
            setting.Info.SkippableDataList.Add(new ContentInfo.SkippableData(ElementType.Annotation, "annotation", skippables[7], true));
            setting.Info.SkippableDataList.Add(new ContentInfo.SkippableData(ElementType.LineNumber, "linenum", skippables[8], true));
            setting.Info.SkippableDataList.Add(new ContentInfo.SkippableData(ElementType.Sidebar, "sidebar", skippables[6], true));   // 0.9.0「サイドバー」を追加
            setting.Info.SkippableDataList.Add(new ContentInfo.SkippableData(ElementType.Prodnote, "prodnote", skippables[5], true)); // ENCORE 製作上の注記を追加

            // Sets the output version and which outputs are produced; a type not listed leaves
            // ConvertDaisy at its default, and BuildBookDoWork then runs no builder. IsXHTML11 is
            // applied only for DAISY 2.02 full text.
            switch (daisyType)
            {
                case DaisyTypes.Daisy2_AudioNcc:
                    setting.Info.ConvertDaisy = ConvertInfo.DaisyVersion.Daisy2;
                    setting.Info.IsAudioOutput = true;
                    setting.Info.IsTextOutput = false;
                    break;
                case DaisyTypes.Daisy2_AudioFullText:
                    setting.Info.ConvertDaisy = ConvertInfo.DaisyVersion.Daisy2;
                    setting.Info.IsAudioOutput = true;
                    setting.Info.IsTextOutput = true;
                    setting.Info.IsXHTML11 = isXhtml11;
                    break;
                case DaisyTypes.Daisy3_TextNCX:
                    setting.Info.ConvertDaisy = ConvertInfo.DaisyVersion.Daisy3;
                    setting.Info.IsAudioOutput = false;
                    setting.Info.IsTextOutput = true;
                    break;
                case DaisyTypes.Daisy3_AudioNCX:
                    setting.Info.ConvertDaisy = ConvertInfo.DaisyVersion.Daisy3;
                    setting.Info.IsAudioOutput = true;
                    setting.Info.IsTextOutput = false;
                    break;
                case DaisyTypes.Daisy3_AudioFullText:
                    setting.Info.ConvertDaisy = ConvertInfo.DaisyVersion.Daisy3;
                    setting.Info.IsAudioOutput = true;
                    setting.Info.IsTextOutput = true;
                    break;
                case DaisyTypes.EPUB3:
                    setting.Info.ConvertDaisy = ConvertInfo.DaisyVersion.EPUB3;
                    setting.Info.IsAudioOutput = false;
                    setting.Info.IsTextOutput = true;
                    break;
                case DaisyTypes.EPUB3_MediaOverlays:
                    setting.Info.ConvertDaisy = ConvertInfo.DaisyVersion.EPUB3;
                    setting.Info.IsAudioOutput = true;
                    setting.Info.IsTextOutput = true;
                    break;
            }

            setting.OutputEncoding = fileEncoding;


            #region -- Getting audio format and bit setting --
            // Assigns the shared static converter for the whole build, because BuildBookDoWork
            // calls text2audio.ConvertInit on the worker. The using block disposes it on every
            // exit, including the exceptions thrown after a cancelled or failed dialog.
            using (text2audio = new ConvertText2Audio())
            {
                // PCM cases turn off the encoder bitrate; Pcm_2205_M and the mono MP3 cases set
                // only the bitrate and leave frequency and channels as the new converter holds
                // them. An unlisted audio type changes nothing.
                switch (audioType)
                {
                    case AudioTypes.Pcm_4410_S:
                        text2audio.SoundInfo.EncBitrate = 0;
                        text2audio.SoundInfo.Frequency = 44100;
                        text2audio.SoundInfo.Channels = 2;
                        break;
                    case AudioTypes.Pcm_4410_M:
                        text2audio.SoundInfo.EncBitrate = 0;
                        text2audio.SoundInfo.Frequency = 44100;
                        text2audio.SoundInfo.Channels = 1;
                        break;
                    case AudioTypes.Pcm_2205_M:
                        text2audio.SoundInfo.EncBitrate = 0;
                        break;
                    case AudioTypes.Mp3_256kbps_S:
                        text2audio.SoundInfo.EncBitrate = 256000; // bps
                        text2audio.SoundInfo.Channels = 2;
                        break;
                    case AudioTypes.Mp3_128kbps_S:
                        text2audio.SoundInfo.EncBitrate = 128000; // bps
                        text2audio.SoundInfo.Channels = 2;
                        break;
                    case AudioTypes.Mp3_64kbps_M:
                        text2audio.SoundInfo.EncBitrate = 64000;  // bps
                        break;
                    case AudioTypes.Mp3_32kbps_M:
                        text2audio.SoundInfo.EncBitrate = 32000;  // bps
                        break;
                }
                #endregion

                text2audio.AudioIDFormat = Resources.ExportAudioIDFormat;
                text2audio.AudioNameFormat = Resources.ExportAudioNameFormat;

                if (daisyType == DaisyTypes.EPUB3_MediaOverlays)
                {
                    // For EPUB 3 media overlays, audio goes to OEBPS/text beside the destination
                    // path, so audio sits with the XHTML it syncs with. For example, destination
                    // C:\out\book.opf gives C:\out\OEBPS\text.
                    string mediaOverlaysOutputTextPath = Path.Combine(Path.GetDirectoryName(path), "OEBPS", "text");
                    text2audio.OutputPath = mediaOverlaysOutputTextPath;
                    if (Directory.Exists(mediaOverlaysOutputTextPath) == false)
                    {
                        Directory.CreateDirectory(mediaOverlaysOutputTextPath);
                    }
                }
                else
                {
                    text2audio.OutputPath = Path.GetDirectoryName(path);
                }

                // Cleared before the run so that the post-build step only handles entries added
                // during this build.
                ttsChangedElementList.Clear();

                // メインの処理開始
                var dialog = new ProgressDialog();
                dialog.DoWork += new DoWorkEventHandler(BuildBookDoWork);

                // setting becomes the worker argument; a false return from the dialog is treated
                // as cancellation or failure.
                bool cancelled = !dialog.ShowDialog(false,
                                                   Resources.ProgressDialogBuildBookTitle,
                                                   Resources.ProgressDialogBuildBookMessage1,
                                                   100,
                                                   setting);

                if (cancelled)
                {
                    // Project elements are refreshed even on failure, before the error is raised
                    // to the caller.
                    DaisyAuthoringSingleton.Instance.RefreshProjectElements();

                    switch (dialog.Result)
                    {
                        case DialogResult.Cancel:
                            // ユーザによるキャンセル押下
                            throw new CommandExecuteException(ExecuteErrorType.Cancel);

                        case DialogResult.Ignore:
                            // 無視は実行エラーを意味します
                            throw new CommandExecuteException(ExecuteErrorType.ExecuteError);

                        default:
                            // Any other result rethrows the exception the dialog stored in
                            // ResultArgument, which must therefore hold an Exception.
                            throw (Exception)dialog.ResultArgument;
                    }
                }

                // readmeファイルを所定の場所にコピーする
                if (string.IsNullOrEmpty(readmeSaveFolder) == false)
                {
                    // The readme is always taken from the format folder's "ja" subfolder and
                    // overwrites any existing copy; if it is missing, nothing is copied and no
                    // error is raised.
                    string readmeFile = Path.Combine(exportDataInfoBasePath, "ja", Resources.ExportReadmeFileName);
                    if (File.Exists(readmeFile) == true)
                    {
                        File.Copy(readmeFile, Path.Combine(readmeSaveFolder, Resources.ExportReadmeFileName), true);
                    }
                }

                // IBUKIのTTS読み上げモードを短文に設定しました。
                if (ttsChangedElementList.Count > 0)
                {
                    var changing = new List<TextElement>();
                    foreach (var el in ttsChangedElementList)
                    {
                        // Each entry holds two values that are passed straight to GetTextElement
                        // to fetch the stored phrase.
                        var phraseEl = (TextElement)DaisyAuthoringSingleton.Instance.GetTextElement(el[0], el[1]);

                        // Phrases already at TTS type 5 are skipped, so they are neither marked,
                        // commented nor saved again.
                        if (phraseEl.TtsType.Equals((short)5) == false)
                        {
                            // Undo/Redo対応のためマークを動的に変化させる
                            phraseEl.Mark = true;
                            
                            phraseEl.TtsType = (short)5;

                            // The resource comment is appended only if it is not already present,
                            // so repeated builds do not duplicate it.
                            if (phraseEl.Comment.Contains(Resources.AssignedShortTTSPhraseItemComment) == false)
                            {
                                phraseEl.Comment += Resources.AssignedShortTTSPhraseItemComment;
                            }

                            changing.Add(phraseEl);
                        }
                    }

                    if (changing.Count > 0)
                    {
                        // Only the phrases that actually changed are saved, and the phrase list
                        // view is then reloaded so it shows the new values.
                        DaisyAuthoringSingleton.Instance.SetTextElements(changing.ToList());

                        // 文節リストビューの更新
                        PhraseCommands.LoadItemsCommand.Execute(null);

                        // Set only when at least one phrase changed; otherwise the caller's value
                        // is left as it was.
                        isAutoAudioAttach = true;
                    }
                }
                // On the success path the project elements are refreshed once more after any
                // phrase edits.
                DaisyAuthoringSingleton.Instance.RefreshProjectElements();
            }
        }

        /// <summary>
        /// コンテンツに含まれる段落、または指定した階層の段落に縦書き
        /// と横書きの段落が混在しているかを取得する
        /// </summary>
        private static void CheckVerticalFlagInProject(ref bool isVertical, ref bool isHorizontal, ConvertInfo.DivTextFile divTextFile)
        {
            // Both flags are reset first, so nothing carries over between calls; they are then
            // only ever set to true by CheckVerticalFlag.
            isVertical = false;
            isHorizontal = false;

            SectionViewModel sectionViewModel = WindowStateManager.SectionViewModel;

            // 階層ごとにファイルを分割している場合は、すべての段落を判定
            if (divTextFile == ConvertInfo.DivTextFile.Section)
            {
                // With one output file per section, every top-level item is checked, and the loop
                // stops as soon as both layouts have been seen.
                foreach (var rootItem in sectionViewModel.ListViewControl.Items)
                {
                    if (CheckVerticalFlag((SectionViewModel.ViewModelItem)rootItem, ref isVertical, ref isHorizontal))
                    {
                        return;
                    }
                }
            }
            // 第一階層ごとにファイルを分割している場合は、第一階層のみチェック
            else if (divTextFile == ConvertInfo.DivTextFile.Level1)
            {
                // With division at level 1, only level-1 items count; the loop variable's type
                // casts each item.
                foreach (SectionViewModel.ViewModelItem rootItem in sectionViewModel.ListViewControl.Items)
                {
                    if (rootItem.Level == 1 && CheckVerticalFlag(rootItem, ref isVertical, ref isHorizontal))
                    {
                        return;
                    }
                }
            }
            else
            {
                // For any other division unit only the first item decides the result, so the list
                // must hold at least one item.
                CheckVerticalFlag((SectionViewModel.ViewModelItem)sectionViewModel.ListViewControl.Items.GetItemAt(0),
                    ref isVertical, ref isHorizontal);
            }
        }

        /// <summary>
        /// ViewModelItemに含まれる段落に縦書きと横書きの段落が混在しているかを取得する
        /// </summary>
        private static bool CheckVerticalFlag(SectionViewModel.ViewModelItem item, ref bool isVertical, ref bool isHorizontal)
        {
            // Items without a model add nothing. The flags accumulate across calls because they
            // are passed by ref, so the return value reports the state after all items seen so
            // far.
            if (item.Model != null)
            {
                if (item.Model.VerticalWrite)
                {
                    isVertical = true;
                }
                else
                {
                    isHorizontal = true;
                }
            }

            return (isVertical && isHorizontal);
        }

        /// <summary>
        /// コピーすべきCSSファイルのリストを取得する
        /// </summary>
        private static List<string> GetCopyCssFileName(string folderPath, bool isPageHidden, DaisyTypes type, ConvertInfo.DivTextFile divTextFile)
        {
            // Builds the stylesheet list for one output type, choosing the "ja" or "ar" subfolder
            // of folderPath by language. Types not listed in the switch, such as Daisy2_AudioNcc,
            // return an empty list.
            var list = new List<string>();

            ContentInfo info = DaisyAuthoringSingleton.Instance.GetContentInfo();

            bool isJapanese = false;

            // 本文の言語が日本語である場合は横書きと縦書きのcssを切り替える
            bool isVertical = false;
            bool isHorizontal = false;
            string folder = "ar";

            // Content counts as Japanese if its language is ja, or if it is en with a Japanese
            // edit language; only then is the layout scan run, so for other content both layout
            // flags stay false.
            if (info.Language.Equals(LanguageTyps.ja.ToString()) ||
               (info.Language.Equals(LanguageTyps.en.ToString()) &&
                 info.EditLanguage.Equals("japanese", StringComparison.OrdinalIgnoreCase)))
            {
                isJapanese = true;
                folder = "ja";

                CheckVerticalFlagInProject(ref isVertical, ref isHorizontal, divTextFile);
            }

            switch (type)
            {
                case DaisyTypes.Daisy2_AudioFullText:

                    // For Japanese DAISY 2.02 the vertical and horizontal stylesheets are added by
                    // what the scan found. Mixed layouts give two files and all-horizontal gives
                    // only the horizontal one; if no item had a model, neither is added.
                    // Non-Japanese content always gets the horizontal file.
                    if (isPageHidden == true)
                    {
                        if (isJapanese == true)
                        {
                            if (isVertical == true)
                            {
                                list.Add(Path.Combine(folderPath, folder, Resources.ExportDAISY202PageHiddenCssFileNameVertical));
                            }
                            if (isHorizontal == true)
                            {
                                list.Add(Path.Combine(folderPath, folder, Resources.ExportDAISY202PageHiddenCssFileName));
                            }
                        }
                        else
                        {
                            list.Add(Path.Combine(folderPath, folder, Resources.ExportDAISY202PageHiddenCssFileName));
                        }
                    }
                    else
                    {
                        if (isJapanese == true)
                        {
                            if (isVertical == true)
                            {
                                list.Add(Path.Combine(folderPath, folder, Resources.ExportDAISY202CssFileNameVertical));
                            }
                            if (isHorizontal == true)
                            {
                                list.Add(Path.Combine(folderPath, folder, Resources.ExportDAISY202CssFileName));
                            }
                        }
                        else
                        {
                            list.Add(Path.Combine(folderPath, folder, Resources.ExportDAISY202CssFileName));
                        }
                    }

                    break;
                case DaisyTypes.Daisy3_TextNCX:
                case DaisyTypes.Daisy3_AudioFullText:

                    // DAISY 3 uses the language folder but ignores the layout flags: a stylesheet,
                    // its XSL and the resource file, with page-hidden variants of the first two.
                    if (isPageHidden == true)
                    {
                        list.Add(Path.Combine(folderPath, folder, Resources.ExportPageHiddenCssFileName));
                        list.Add(Path.Combine(folderPath, folder, Resources.ExportPageHiddenXslFileName));
                    }
                    else
                    {
                        list.Add(Path.Combine(folderPath, folder, Resources.ExportCssFileName));
                        list.Add(Path.Combine(folderPath, folder, Resources.ExportXslFileName));
                    }

                    list.Add(Path.Combine(folderPath, folder, Resources.ExportResourceFileName));

                    break;
                case DaisyTypes.EPUB3:
                case DaisyTypes.EPUB3_MediaOverlays:

                    // The EPUB page stylesheet sits directly in folderPath, not in a language
                    // subfolder.
                    if (isPageHidden == true)
                    {
                        list.Add(Path.Combine(folderPath, Resources.ExportStylePageHiddenCssFileName));
                    }
                    else
                    {
                        list.Add(Path.Combine(folderPath, Resources.ExportStyleCssFileName));
                    }

                    // Japanese EPUB always gets both vertical and horizontal stylesheets whatever
                    // the scan found; other content gets the "ar" stylesheet.
                    if (isJapanese == true)
                    {
                        list.Add(Path.Combine(folderPath, folder, Resources.ExportStyleVCssFileName));
                        list.Add(Path.Combine(folderPath, folder, Resources.ExportStyleHCssFileName));
                    }
                    else
                    {
                        list.Add(Path.Combine(folderPath, folder, Resources.ExportStyleCssFileNameAr));
                    }
                    break;
            }

            return list;
        }

        /// <summary>
        /// コンテンツの作成を実行します。
        /// </summary>
        /// <param name="sender">非同期処理を実施したクラス</param>
        /// <param name="args">処理引数</param>
        static private void BuildBookDoWork(object sender, DoWorkEventArgs args)
        {
            // Runs on the progress dialog's worker. A new converter is created for each run and
            // its events are wired before any conversion, so callbacks reach this class.
            ContentConverter convert = new ContentConverter(Settings.Default.AppDataPath);
            convert.ConvertText2Audio += new Velvevio.Utility.Event.ReturnObjectEventHandler<Velvevio.Utility.Event.SimpleEventArgs<TextElement>>(Converter_ConvertText2Audio);
            convert.ConvertText += new EventHandler<Velvevio.Utility.Event.SimpleEventArgs<Dictionary<string, string>>>(Converter_ConvertText);
            convert.ConvertCopyFile += new Velvevio.Utility.Event.ReturnObjectEventHandler<Velvevio.Utility.Event.SimpleEventArgs<string[]>>(Converter_ConvertCopyFile);
            // The args object comes back from the argument passed to ShowDialog in BuildBook.
            ContentConverter.ContentConverterArgs setting = (ContentConverter.ContentConverterArgs)args.Argument;
            text2audio.ConvertInit();

            // The HTML-to-XML map is emptied before each run, but only if it already exists; it is
            // not created here.
            if (orderdHtmlXmlMap != null)
            {
                orderdHtmlXmlMap.Clear();
            }

            if (setting.Info.ConvertDaisy == ConvertInfo.DaisyVersion.Daisy2)
            {
                BuidDaisy202(convert, sender, args);
            }
            else if (setting.Info.ConvertDaisy == ConvertInfo.DaisyVersion.Daisy3)
            {
                BuidDaisy300(convert, sender, args);
            }
            else if (setting.Info.ConvertDaisy == ConvertInfo.DaisyVersion.EPUB3)
            {
                BuidEpub(convert, sender, args);
            }
        }

        /// <summary>
        /// DAISY2.02の作成を行います。
        /// </summary>
        /// <param name="converter">変換器</param>
        /// <param name="sender">非同期処理を呼び出したクラス</param>
        /// <param name="args">処理引数</param>
        static private void BuidDaisy202(ContentConverter converter, object sender, DoWorkEventArgs args)
        {
            // Text-plus-audio runs the full DAISY 2.02 converter, and audio-only runs the audio
            // converter. Both report success as a bool in args.Result, which the code below casts.
            ContentConverter.ContentConverterArgs setting = (ContentConverter.ContentConverterArgs)args.Argument;
            if (setting.Info.IsTextOutput == true &&
                setting.Info.IsAudioOutput == true)
            {
                converter.DB2Daisy2Converter(sender, args);
            }
            else
            {
                converter.DB2Daisy2AudioConverter(sender, args);
            }

            // On failure caused by TTS, the navigation and sync IDs where it failed are copied
            // into static fields for use after the worker ends.
            if ((bool)args.Result == false)
            {
                if (TtsSingleton.Instance.IsFailedTTS == true) // ENCORE 音声ファイルが見つからないエラーを追加
                {
                    errorNaviID = setting.Info.ErrorNaviID;
                    errorSyncID = setting.Info.ErrorSyncID;
                }                
            }

            // The HTML-to-XML pass runs only if the first pass succeeded, no cancel is pending and
            // text output was requested.
            if ((bool)args.Result == true &&
                ((BackgroundWorker)sender).CancellationPending == false &&
                setting.Info.IsTextOutput == true)
            {
                // HTMLからXMLへの変換に使うイベントを登録する
                converter.Html2XmlGetXmlConvertInfo += new Velvevio.Utility.Event.ReturnObjectEventHandler<Velvevio.Utility.Event.SimpleEventArgs<string[]>>(Converter_Html2XmlGetXmlConvertInfo);

                converter.Html2XmlRequestTableID += new Velvevio.Utility.Event.ReturnObjectEventHandler<Velvevio.Utility.Event.SimpleEventArgs<string[]>>(Converter_Html2XmlRequestTableID);
                converter.Html2XmlIsLastHtml += new Velvevio.Utility.Event.ReturnObjectEventHandler<Velvevio.Utility.Event.SimpleEventArgs<string>>(Converter_Html2XmlIsLastHtml);


                // Keys are copied to an array so each HTML source path can be read by position
                // next to the entry at the same index.
                object[] htmlFilePath = new object[orderdHtmlXmlMap.Keys.Count];
                orderdHtmlXmlMap.Keys.CopyTo(htmlFilePath, 0);

                // 本文の縦書き/横書き設定をtextPathをキーに辞書化しておく
                Dictionary<string, bool> verticalSettings = new Dictionary<string, bool>();

                // Every section's TextPath must be unique, since Add would otherwise throw, and
                // every map key must be one of these paths for the lookup below to succeed.
                foreach (SectionViewModel.ViewModelItem rootItem in WindowStateManager.SectionViewModel.Items)
                {
                    verticalSettings.Add(rootItem.Model.TextPath, rootItem.VerticalWrite);
                }
                (sender as BackgroundWorker).ReportProgress(0, Resources.ProgressDialogBuildBookMessage2);
                Stopwatch stopwatch1 = new Stopwatch();
                stopwatch1.Start();
                for (int i = 0; i < orderdHtmlXmlMap.Keys.Count; i++)
                {
                    setting.SrcPath = (string)htmlFilePath[i];
                    // Only the file name changes from one iteration to the next, so every XML file
                    // lands in the directory of the original destination.
                    setting.DestPath = Path.Combine(Path.GetDirectoryName(setting.DestPath),
                        ((XmlExportData)orderdHtmlXmlMap[i]).GetXmlFileName());
                    setting.Info.CntInfo.IsVertical = verticalSettings[setting.SrcPath];

                    // Scales progress across the files: with 4 files, i = 2 gives a base of 50
                    // percent and a denominator of 4.
                    converter.BasePercentProgress = (i * 100) / orderdHtmlXmlMap.Keys.Count;
                    converter.Denominator = orderdHtmlXmlMap.Keys.Count;

                    // IsLastHtml is true when this HTML is the last one written into its XML file,
                    // because the next entry targets a different XML name or there is no next
                    // entry. For a.html and b.html both feeding book.xml, a.html gets false and
                    // b.html gets true.
                    if (i == orderdHtmlXmlMap.Keys.Count - 1)
                    {
                        IsLastHtml = true;
                    }
                    else
                    {
                        string tempPath = Path.Combine(Path.GetDirectoryName(setting.DestPath),
                            ((XmlExportData)orderdHtmlXmlMap[i + 1]).GetXmlFileName());

                        if (setting.DestPath.Equals(tempPath))
                        {
                            IsLastHtml = false;
                        }
                        else
                        {
                            IsLastHtml = true;
                        }
                    }


                    converter.HTML2XHTML_1_TRADITIONALConverter(sender, args);

                    // The loop stops at the first failed conversion or as soon as a cancel is
                    // pending, leaving args.Result as the overall outcome.
                    if ((bool)args.Result == false || ((BackgroundWorker)sender).CancellationPending)
                    {
                        break;
                    }

                }

                // プログレスバーの変更を再度戻します。
                converter.BasePercentProgress = 0;
                // Progress scaling is reset so later reports from the converter are not offset or
                // divided by this loop's values.
                converter.Denominator = 1;
                stopwatch1.Stop();
            }
        }
    }
}
