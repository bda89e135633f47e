/*
 * Builds DAISY 3.0 and EPUB 3 books from the project database and section HTML, and checks and
 * repairs the project before a build or cleanup. BuidDaisy300 and BuidEpub run inside a
 * BackgroundWorker. Each first calls a database-to-format converter chosen by the text and audio
 * output flags. If that returns true in args.Result and no cancellation is pending, each converts
 * the HTML sections in the order of orderdHtmlXmlMap, changing the shared convArgs and converter
 * progress fields before every call. CheckBookEditError shows a ProcessingDialog whose worker
 * first repairs mismatches between HTML phrase ids and database phrases, then runs per-section
 * checks, with results passed back through static fields.
 */
using Microsoft.VisualBasic.FileIO;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.DialogWindows;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Event;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using System.Diagnostics;

using System.IO;
using System.Linq;



using System.Windows;
using System.Windows.Controls;

using System.Windows.Threading;

using System.Xml.Linq;
using System.Xml.XPath;

namespace Velvevio.Renlevan.Authoring.Commands
{
    public static partial class ProjectCommands
    {
        #region Methods

        /// <summary>
        /// Daisy3.0形式の本を作成します。
        /// </summary>
        /// <param name="converter">コンバータ</param>
        /// <param name="sender">Workerへの送信者オブジェクト</param>
        /// <param name="args">Workerへの実行時引数</param>
        private static void BuidDaisy300(ContentConverter converter, object sender, DoWorkEventArgs args)
        {
            // The worker argument carries the output flags, the source and destination paths, the
            // copy folder and the error ids used throughout this method.
            ContentConverter.ContentConverterArgs convArgs = (ContentConverter.ContentConverterArgs)(args.Argument);

            // Text plus audio uses the combined converter, and text-only and audio-only each use
            // their own converter; each converter writes its boolean outcome to args.Result.
            if (convArgs.Info.IsTextOutput && convArgs.Info.IsAudioOutput)
            {
                converter.DB2Daisy3Converter(sender, args);

                // When the failure came from speech synthesis, the navigation and sync ids of the
                // failing phrase are kept in the static errorNaviID and errorSyncID fields.
                if (false == (bool)args.Result && TtsSingleton.Instance.IsFailedTTS)
                {
                    errorNaviID = convArgs.Info.ErrorNaviID;
                    errorSyncID = convArgs.Info.ErrorSyncID;
                }
            }
            else if (convArgs.Info.IsTextOutput)
            {
                converter.DB2Daisy3TextConverter(sender, args);
            }
            else if (convArgs.Info.IsAudioOutput)
            {
                converter.DB2Daisy3AudioConverter(sender, args);

                if (false == (bool)args.Result && TtsSingleton.Instance.IsFailedTTS)
                {
                    errorNaviID = convArgs.Info.ErrorNaviID;
                    errorSyncID = convArgs.Info.ErrorSyncID;
                }
            }


            // The HTML-to-DTBook stage runs only after a successful database stage and while no
            // cancellation is pending.
            if (((bool)(args.Result)) && !(((BackgroundWorker)(sender)).CancellationPending))
            {
                // These handlers answer the converter's requests for XML conversion info, table
                // ids and the last-HTML state while it converts HTML to XML.
                converter.Html2XmlGetXmlConvertInfo += new ReturnObjectEventHandler<SimpleEventArgs<string[]>>(Converter_Html2XmlGetXmlConvertInfo);
                converter.Html2XmlRequestTableID += new ReturnObjectEventHandler<SimpleEventArgs<string[]>>(Converter_Html2XmlRequestTableID);
                converter.Html2XmlIsLastHtml += new ReturnObjectEventHandler<SimpleEventArgs<string>>(Converter_Html2XmlIsLastHtml);

                // The keys are copied so that index i gives the i-th source HTML path; the same
                // index i selects the export data from orderdHtmlXmlMap, so both rely on the same
                // ordering.
                object[] preHtmlPaths = new object[orderdHtmlXmlMap.Keys.Count];
                orderdHtmlXmlMap.Keys.CopyTo(preHtmlPaths, 0);

                #region 横書き/縦書き情報事前取得

                // Maps each section's text path to its vertical-writing flag; Dictionary.Add
                // throws if two sections share a TextPath.
                Dictionary <string,bool> htmlDirectionDic= new Dictionary<string,bool>();

                // The lookup below throws KeyNotFoundException if a map key is not the TextPath of
                // any section in this list.
                foreach (SectionViewModel.ViewModelItem viewModelItem in WindowStateManager.SectionViewModel.Items)
                {
                    htmlDirectionDic.Add(viewModelItem.Model.TextPath, viewModelItem.VerticalWrite);
                }

                #endregion

                (sender as BackgroundWorker).ReportProgress(0, Properties.Resources.ProgressDialogBuildBookMessage2);
                Stopwatch sw = new Stopwatch();
                sw.Start();
                for (int i = 0; i < orderdHtmlXmlMap.Keys.Count; i++)
                {

                    // Source, destination and writing direction are set on convArgs before each
                    // converter call, so every call sees the values for file i.
                    convArgs.SrcPath = (string)preHtmlPaths[i];
                    // The directory of the previous destination is kept and only the file name is
                    // replaced, so every XML file lands in the folder of the first destination
                    // path.
                    convArgs.DestPath = Path.Combine(Path.GetDirectoryName(convArgs.DestPath), ((XmlExportData)orderdHtmlXmlMap[i]).GetXmlFileName());                    
                    convArgs.Info.CntInfo.IsVertical = htmlDirectionDic[convArgs.SrcPath];
                    // Progress base for file i, using integer division: with 4 files, i = 2 gives
                    // 2 * 100 / 4 = 50; with 3 files, i = 1 gives 33.
                    converter.BasePercentProgress = (i * 100 / orderdHtmlXmlMap.Keys.Count);
                    converter.Denominator = orderdHtmlXmlMap.Keys.Count;
                    // IsLastHtml is true for the final entry, or when the next entry writes to a
                    // different XML file. If entries 0 and 1 both map to the same XML name, entry
                    // 0 gets false and entry 1 closes that file.
                    if (i == (orderdHtmlXmlMap.Keys.Count - 1))
                    {
                        IsLastHtml = true;
                    }
                    else
                    {

                        string nextXmlfile = Path.Combine(Path.GetDirectoryName(convArgs.DestPath), ((XmlExportData)orderdHtmlXmlMap[i + 1]).GetXmlFileName());
                        if(convArgs.DestPath.Equals(nextXmlfile))
                        {
                            IsLastHtml = false;
                        }
                        else
                        {
                            IsLastHtml = true;
                        }
                    }

                    // The converter overwrites args.Result, so the loop stops at the first failed
                    // file or at a cancellation request.
                    converter.HTML2DTBOOK_2005_3Converter(sender, args);
                    if (!((bool)(args.Result)) || ((BackgroundWorker)(sender)).CancellationPending)
                    {
                        break;
                    }                    
                }
               // Restores the neutral progress values, base 0 and denominator 1, once the loop
               // ends.
               converter.BasePercentProgress = 0;
               converter.Denominator = 1;
                


                sw.Stop();

            }            
        }

        /// <summary>
        /// ePubファイルを作成します
        /// </summary>
        /// <param name="converter">コンバータ</param>
        /// /// <param name="sender">Workerへの送信者オブジェクト</param>
        /// <param name="args">Workerへの実行時引数</param>
        private static void BuidEpub(ContentConverter converter, object sender, DoWorkEventArgs args)
        {
            // Same argument object as in the DAISY build; its DestPath is rewritten below.
            ContentConverter.ContentConverterArgs convArgs = (ContentConverter.ContentConverterArgs)(args.Argument);

            // EPUB has no audio-only branch: only text plus audio and text-only output start a
            // conversion here.
            if (convArgs.Info.IsTextOutput && convArgs.Info.IsAudioOutput)
            {
                converter.DB2EPUB3Converter(sender, args);

                // TTS反映音声をまとめるためにキャッシュフォルダの中身を削らずに持っておく
                text2audio.Dispose();

                // A speech synthesis failure keeps the ids of the failing phrase, as in the DAISY
                // build.
                if (false == (bool)args.Result && TtsSingleton.Instance.IsFailedTTS)
                {
                    errorNaviID = convArgs.Info.ErrorNaviID;
                    errorSyncID = convArgs.Info.ErrorSyncID;
                }
            }
            else if (convArgs.Info.IsTextOutput)
            {
                converter.DB2EPUB3TextConverter(sender, args);
            }


            // The XHTML stage and packaging run only after a successful database stage and while
            // no cancellation is pending.
            if (((bool)(args.Result)) && !(((BackgroundWorker)(sender)).CancellationPending))
            {

                //EPUBにも渡せるようにする
                converter.Html2XmlGetXmlConvertInfo += new ReturnObjectEventHandler<SimpleEventArgs<string[]>>(Converter_Html2XmlGetXmlConvertInfo);
                converter.Html2XmlRequestTableID += new ReturnObjectEventHandler<SimpleEventArgs<string[]>>(Converter_Html2XmlRequestTableID);
                converter.Html2XmlIsLastHtml += new ReturnObjectEventHandler<SimpleEventArgs<string>>(Converter_Html2XmlIsLastHtml);

                // Index i of this array and index i of orderdHtmlXmlMap must describe the same
                // section, as in the DAISY build.
                object[] preHtmlPaths = new object[orderdHtmlXmlMap.Keys.Count];
                orderdHtmlXmlMap.Keys.CopyTo(preHtmlPaths, 0);

                #region 横書き/縦書き情報事前取得

                // Dictionary.Add throws on a duplicate TextPath, and the lookup below throws for a
                // path that has no section.
                Dictionary<string, bool> dicHtmlDir = new Dictionary<string, bool>();

                foreach (SectionViewModel.ViewModelItem viewModelItem in WindowStateManager.SectionViewModel.Items)
                {
                    dicHtmlDir.Add(viewModelItem.Model.TextPath, viewModelItem.VerticalWrite);
                }

                #endregion

                (sender as BackgroundWorker).ReportProgress(0, Properties.Resources.ProgressDialogBuildBookMessage2);
                Stopwatch sw = new Stopwatch();
                sw.Start();
                // The original destination is kept for naming the .epub file and for finding the
                // folder that is emptied at the end.
                string destFilePath = convArgs.DestPath;
                // Moves the destination into OEBPS/text under the original folder. For example,
                // C:\out\book.x becomes C:\out\OEBPS\text\book.x, and the loop then swaps in each
                // section's file name inside that folder.
                convArgs.DestPath = Path.Combine(Path.GetDirectoryName(convArgs.DestPath), "OEBPS", "text", Path.GetFileName(convArgs.DestPath));
                
                for (int i = 0; i < orderdHtmlXmlMap.Keys.Count; i++)
                {
                    convArgs.SrcPath = (string)preHtmlPaths[i];
                    convArgs.DestPath = Path.Combine(Path.GetDirectoryName(convArgs.DestPath), ((XmlExportData)orderdHtmlXmlMap[i]).GetXmlFileName());
                    convArgs.Info.CntInfo.IsVertical = dicHtmlDir[convArgs.SrcPath];
                    // Progress base follows the same integer formula as the DAISY build, for
                    // example 50 for i = 2 of 4.
                    converter.BasePercentProgress = (i * 100 / orderdHtmlXmlMap.Keys.Count);
                    converter.Denominator = orderdHtmlXmlMap.Keys.Count;
                    // Every HTML file is treated as the end of its own output, so nothing is
                    // merged across sections here.
                    IsLastHtml = true;
                    converter.HTML2XHTMLConverter(sender, args);
                    // Stops at the first failed file or at a cancellation request, which also
                    // skips packaging below.
                    if (!((bool)(args.Result)) || ((BackgroundWorker)(sender)).CancellationPending)
                    {
                        break;
                    }
                }


                // The archive step runs only if every XHTML conversion succeeded and no
                // cancellation is pending.
                if ((bool)(args.Result) && false == ((BackgroundWorker)(sender)).CancellationPending )
                {
                    // The .epub name comes from the original destination: C:\out\book.x gives
                    // C:\out\book.epub.
                    string destepubpath = Path.Combine(Path.GetDirectoryName(destFilePath), Path.GetFileNameWithoutExtension(destFilePath) + ".epub");

                    //epubファイルをアーカイ　ブ化する
                    ArchiveEpub3(destepubpath);

                    //エクスポート先フォルダが指定されていれば
                    if(false == string.IsNullOrEmpty(convArgs.CopyPath))
                    {                        
                        // Copies the archive into the export folder under the same file name;
                        // File.Copy with true overwrites any existing file there.
                        string newPath = Path.Combine(convArgs.CopyPath, Path.GetFileName(destepubpath));
                        File.Copy(destepubpath, newPath, true);                        
                    }

                    //ディレクトリを削除
                    string[] PreRemoveDirs = Directory.GetDirectories(Path.GetDirectoryName(destFilePath), "*", System.IO.SearchOption.TopDirectoryOnly);

                    foreach (string oneDir in PreRemoveDirs)
                    {
                        Directory.Delete(oneDir, true);
                    }

                }

                // Restores the neutral progress values, base 0 and denominator 1, whether or not
                // packaging ran.
                converter.BasePercentProgress = 0;
                converter.Denominator = 1;
                sw.Stop();

            }            
        }

        /// <summary>
        /// 本作成条件の画像ファイルを設定します。
        /// </summary>
        /// <param name="convertArgs">コンバータ引数オブジェクト</param>
        private static void SetImageFile(ContentConverter.ContentConverterArgs convertArgs)
        {
            // Collects the image paths of every section's HTML into convertArgs.Info.CopyFiles;
            // the paths are appended as returned, with no duplicate removal.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            //Html内の画像ファイルを取得
            foreach (SectionViewModel.ViewModelItem viewModelItem in WindowStateManager.SectionViewModel.ListViewControl.Items)
            {
                // List entries without a model are skipped.
                if (null != viewModelItem.Model)
                {
                    using (HtmlParser parser = new HtmlParser())
                    {
                        parser.Parse(viewModelItem.Model.TextPath);

                        string[] imagePath = parser.GetImagePathInHtml();

                        // A section whose parser returns null for image paths adds nothing.
                        if (null != imagePath)
                        {
                            convertArgs.Info.CopyFiles.AddRange(imagePath);
                        }
                    }
                }
            }

            sw.Stop();
        }

        /// <summary>
        /// すべての見出しのプロジェクトエディットの段階で存在してはいけない情報をチェックする。
        /// </summary>
        /// <param name="buildParam">作成/クリーンアップ設定項目</param>
        /// <returns>チェック結果文字列（エラーがない場合は空文字）</returns>
        private static string CheckBookEditError(ref string sectionID, ref string textID, object[] buildParam, object[] cleanParam ,bool isHiddenWarning)
        {
            // The static result fields and both answer flags are reset so that each check starts
            // without earlier answers or errors.
            checkBookEditErrorSectionID = string.Empty;
            checkBookEditErrorTextID = string.Empty;
            checkBookEditErrorResult = string.Empty;

            emptyPhraseOutput = false;
            ignoreAudioAttached = false;

            // The dialog runs CheckBookEditError_DoWork with { buildParam, cleanParam } as its
            // argument, and this handler reacts to each progress report from that worker.
            ProcessingDialog checkErrorDialog = new ProcessingDialog();
            checkErrorDialog.DoWork += CheckBookEditError_DoWork;
            checkErrorDialog.ProgressChanged += ((sender, e) =>
                {

                    // With warnings hidden, both answer flags are set to true without asking.
                    if (!isHiddenWarning)
                    {
                        // The audio-attached warning is asked only while building (buildParam not
                        // null) and only until the user answers OK once; later reports of it skip
                        // the question. Cancel leaves the flag false.
                        if (null != e.UserState && ((string)e.UserState).Equals(Resources.BuildBookDialogAudioAttachedPhraseWargning))
                        {
                            // 音声が設定されている空フレーズがあります
                            // 音声糊付け情報がある未確認フレーズが存在します。
                            // 本を作成してもよろしいですか？
                            if (ignoreAudioAttached == false)
                            {
                                if (null != buildParam)
                                {
                                    if (MessageManager.QuestionOKCancel(Resources.BuildBookDialogAudioAttachedPhraseWargning) == MessageBoxResult.OK)
                                    {
                                        ignoreAudioAttached = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // 本を作成してもよろしいですか？(空フレーズあり)
                            if (emptyPhraseOutput == false)
                            {
                                // Any other report is treated as the empty-phrase warning; its
                                // text is the cleanup variant when buildParam is null.
                                string msgEmptyPhrase = Resources.BuildBookDialogEmptyPhraseWargning;
                                if (buildParam == null)
                                {
                                    msgEmptyPhrase = Resources.CleanupDialogEmptyPhraseWargning;
                                }
                                if (MessageManager.QuestionOKCancel(msgEmptyPhrase) == MessageBoxResult.OK)
                                {
                                    emptyPhraseOutput = true;
                                }
                            }
                        } 
                    }
                    else
                    {
                        emptyPhraseOutput = true;
                        ignoreAudioAttached = true;
                    }

                    // The event is signalled after every progress report, whatever the answer was.
                    emptyPhraseEvent.Set();
                });
            // The dialog receives { buildParam, cleanParam }, which the worker reads as
            // sectionParam[0] and sectionParam[1].
            checkErrorDialog.ShowDialog(Resources.BuildBookDialogCheckTitle, Resources.BuildBookProcessCheckBookMessage, new object[] { buildParam, cleanParam });

            // Once ShowDialog returns, the section and text ids recorded by the worker and its
            // helpers are copied to the ref parameters.
            sectionID = checkBookEditErrorSectionID;
            textID = checkBookEditErrorTextID;

            // In this file the result is set only by the repair helpers, to "DBInvalid" or
            // "htmlInvalid"; the per-section checks below record only a section id.
            return checkBookEditErrorResult;
        }

        private static void CheckBookEditError_DoWork(object sender, DoWorkEventArgs e)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            try
            {
                // 本作成対象見出しIDリスト
                string[] searchSectionIDs = null;

                // Without cleanup targets, every section in the view model is checked; otherwise
                // only the ids in CleanupSectionIDs are checked.
                if (null == CleanupSectionIDs)
                {
                    searchSectionIDs = Array.ConvertAll(WindowStateManager.SectionViewModel.Items.ToArray(), section => section.Model.NaviID);
                }
                else
                {
                    searchSectionIDs = CleanupSectionIDs;
                }

                // Index 0 holds the build settings (null for cleanup) and index 1 holds the
                // cleanup settings.
                object[] sectionParam = (object[])e.Argument;

                // 本基本情報作成/クリーンアップ情報設定項目
                List<TextElement> htmlFixedPhraseList = null;
                List<TextElement> htmlUnfixPhraseList = null;                

                // 本基本情報作成は横書きHTMLは自動修正できず、クリーンアップ、EPUBは縦書きHTMLは自動修正できないため、
                // 本基本情報作成以外は作成対象かどうか、本基本情報作成ならパラグラフモードかどうかを判定用の共通フラグで渡す。
                object[] cleanupparam = (object[])sectionParam[1];
                // 本作成する対象ページに対して、HTMLのセマンティクスとDBをチェックし自動修正する。
                // htmlFixedPhraseListには自動修正で追加されたフレーズが登録される。
                // htmlUnfixPhraseListには、自動修正できなかったフレーズの情報を記録する。
                bool isFixed = FixAutoDBTextMismatch(searchSectionIDs,
                    ref htmlFixedPhraseList, ref htmlUnfixPhraseList, (bool)cleanupparam[2]);
                // Both repair lists are stored together as { fixed, unfixed } in
                // htmlDBFixedPhraseList after the repair attempt.
                htmlDBFixedPhraseList = new object[] { htmlFixedPhraseList,htmlUnfixPhraseList};
                // Checking stops when repair failed or when phrases are left unrepaired; the
                // repair method always assigns both lists, so Count does not see null here.
                if (!isFixed || 0 < htmlUnfixPhraseList.Count())
                {
                    return;
                }

                // htmlの empty-phraseと未確認フレーズのチェック
                foreach (string sid in searchSectionIDs)
                {
                    // Section ids with no section element are skipped.
                    SectionElement section = DaisyAuthoringSingleton.Instance.GetSectionElement(sid);
                    if (null != section)
                    {
                        List<BaseElement> phraseElements = DaisyAuthoringSingleton.Instance.GetPhraseElements(sid);
                        using (XhtmlParser htmlparser = new XhtmlParser())
                        {
                            htmlparser.Parse(section.TextPath);
                            // 空フレーズとHTML・DBの不一致を調べる（照合したフレーズはリストから除かれるので写しを渡す）
                            if (!CheckTextDBMismatch(new List<BaseElement>(phraseElements), htmlparser, (BackgroundWorker)sender, false))
                            {
                                // The first failing check records its section id and ends the
                                // whole run, so later sections are not checked.
                                checkBookEditErrorSectionID = sid;
                                return;
                            }
                            // 再生時間が0.1秒以下のフレーズ（空フレーズ、prod対象）が存在するかを調べる
                            if (!CheckAudioLength(phraseElements))
                            {
                                checkBookEditErrorSectionID = sid;
                                return;
                            }
                            // 連続テーブル情報の重複チェック
                            if (!CheckTableContinuity(phraseElements, htmlparser, sid))
                            {
                                checkBookEditErrorSectionID = sid;
                                return;
                            }
                            // CheckPhraseが存在するかを調べる
                            if (!CheckFramePhrase(phraseElements, htmlparser))
                            {
                                checkBookEditErrorSectionID = sid;
                                return;
                            }
                            // 音声付/ハイブリッドの場合、音声が登録されているが未確認のフレーズが存在しないかを調べる
                            if (sectionParam[0] != null)
                            {
                                // The audio-attached check applies only when the build type at
                                // buildParam[2] is Daisy3_TextNCX or EPUB3; it is skipped for
                                // cleanup because buildParam is null then.
                                if (((DaisyTypes)((object[])sectionParam[0])[2]).Equals(DaisyTypes.Daisy3_TextNCX) || ((DaisyTypes)((object[])sectionParam[0])[2]).Equals(DaisyTypes.EPUB3))
                                {
                                    if (!CheckAttachedAudio(phraseElements, (BackgroundWorker)sender))
                                    {
                                        checkBookEditErrorSectionID = sid;
                                        return;
                                    }
                                }
                            }
                        }                                
                    }
                }
            }
            finally
            {
                // The stopwatch stops on every exit path, including the early returns.
                sw.Stop();
            }
        }

        /// <summary>
        /// 自動のDBとHtmlの自動修正を試みる。
        /// </summary>
        /// <param name="autoFixedList">自動修正に成功したフレーズの情報</param>        
        /// <returns>
        /// 自動修正可否
        /// true: htmlとDBの不整合がなかったか、または不整合は自動修正された
        /// false:自動修正できなかった
        ///       autoFixedListは不定
        /// </returns>
        static private bool FixAutoDBTextMismatch(string[] sectionids,
            ref List<TextElement> autoFixedList,
            ref List<TextElement> unfixeedList,
            bool unfixAudioAttachedPhrase)
        {
            // These lists collect results across all sections. Phrase insertions happen per run of
            // unmatched elements, but skippable, group and delete changes are applied only after
            // every section has been scanned.
            List<TextElement> delTestList = new List<TextElement>();
            List<TextElement> addTestlist = new List<TextElement>();
            List<SkippableElement> addSkiplist = new List<SkippableElement>();
            List<string> addGrouplist = new List<string>();

            List<XElement> paragraphList = new List<XElement>();
            bool isSuccess = true;

            foreach (string sid in sectionids)
            {
                // paragraphList holds the current run of HTML elements that have no database
                // phrase and is cleared for each section.
                paragraphList.Clear();
                SectionElement section = DaisyAuthoringSingleton.Instance.GetSectionElement(sid);
                if (null != section)
                {
                    // The phrase list shrinks as HTML ids are matched, so whatever is left at the
                    // end has no element in the HTML.
                    List<BaseElement> phraseList = DaisyAuthoringSingleton.Instance.GetPhraseElements(sid);
                    bool isPreStatusHtml = false;
                    using (XhtmlParser lparser = new XhtmlParser())
                    {
                        bool isUpdateHtml = false;

                        lparser.Parse(section.TextPath);

                        // Phrase candidates are span, img and figcaption elements, in document
                        // order; only those with a non-empty id are processed.
                        IEnumerable<XElement> phraseElmList = lparser.Document.Descendants().Where<XElement>(el =>
                            el.Name.LocalName.Equals("span") ||
                            el.Name.LocalName.Equals("img") ||
                            el.Name.LocalName.Equals("figcaption"));

                        foreach (XElement el in phraseElmList)
                        {
                            XAttribute idatt = el.Attribute("id");
                            if (null != idatt && !string.IsNullOrEmpty(idatt.Value))
                            {
                                string xmlStr = string.Empty;

                                if (el.Name.LocalName.Equals("img"))
                                {
                                    xmlStr = (string)el.Attribute("alt") ?? string.Empty;
                                }
                                else if (el.Name.LocalName.Equals("figcaption"))
                                {
                                    xmlStr = el.Value;
                                }
                                else
                                {
                                    xmlStr = el.Value;
                                }

                                bool foundInDB = false;

                                // Linear search for a database phrase with the same TextID. A
                                // match is removed from the list, so the same phrase cannot match
                                // twice.
                                for (int j = 0; j < phraseList.Count; ++j)
                                {
                                    if (((TextElement)phraseList[j]).TextID.Equals(idatt.Value))
                                    {
                                        //CheckPhraseは次処理へ送らず,HTMLのstyle削除する
                                        if (((TextElement)phraseList[j]).TextType == ElementType.Page &&
                                             el.Attribute("class")!=null )
                                        {
                                            // For a page phrase, the element's class value is
                                            // cleared and the HTML is marked for saving.
                                            el.Attribute("class").Value = string.Empty;
                                            isUpdateHtml = true;
                                        }
                                        foundInDB = true;
                                        // A run of unmatched elements before this match is
                                        // inserted with the matched phrase as base. For HTML ids
                                        // a, x, y, b and database phrases a, b, the run x, y is
                                        // inserted when b matches.
                                        if (isPreStatusHtml)
                                        {
                                            isSuccess = AddPhraseToDBForFix(paragraphList, phraseList[j], section,
                                                addTestlist, addSkiplist, addGrouplist);
                                            isPreStatusHtml = false;
                                            paragraphList.Clear();
                                        }
                                        phraseList.RemoveAt(j);
                                        break;
                                    }
                                }
                                if (!foundInDB)
                                {
                                    // Unmatched elements accumulate until the next match or the
                                    // end of the section.
                                    paragraphList.Add(el);
                                    isPreStatusHtml = true;
                                }
                            }
                        }

                        // Database phrases with no element in the HTML are queued for deletion.
                        if (0 < phraseList.Count())
                        {
                            for (int j = 0; j < phraseList.Count; ++j)
                            {
                                delTestList.Add((TextElement)phraseList[j]);
                            }
                        }

                        // The HTML file is rewritten only when a page phrase's class was cleared.
                        if (isUpdateHtml)
                        {
                            lparser.SaveXHTMLDocument(section.TextPath);
                        }

                        // A trailing run with no later match is added with a null base, which
                        // AddPhraseToDBForFix handles by appending to the section.
                        if (isPreStatusHtml)
                        {
                            isSuccess = AddPhraseToDBForFix(paragraphList, null, section,
                                addTestlist, addSkiplist, addGrouplist);
                        }
                    }
                }
            }

            // 補正対象フレーズに対する処理
            string errorStatus = string.Empty;

            // errorStatus collects a label for each failed step, for example
            // "addPhrase,delPhrase,"; the method returns true only when it stays empty.
            if (!isSuccess)
            {
                errorStatus += "addPhrase,";
            }

            if (addSkiplist.Count() > 0)
            {
                // The page and skip selection focus is turned off before skippable elements are
                // written, as is also done before deletions.
                PageSkippableCommands.IsSetFocus = false;
                isSuccess = DaisyAuthoringSingleton.Instance.SetSkippableElements(addSkiplist);
                if (!isSuccess)
                {
                    errorStatus += "addSkip,";
                }
            }
            if (addGrouplist.Count() > 0)
            {
                isSuccess = DaisyAuthoringSingleton.Instance.SetBlockElements(addGrouplist);
                if (!isSuccess)
                {
                    errorStatus += "addGroup,";
                }
            }
            if (delTestList.Count > 0)
            {
                // Deletion may shrink delTestList to the audio-attached phrases it kept, or clear
                // it entirely.
                isSuccess = DelPhraseFromDBForFix(ref delTestList, unfixAudioAttachedPhrase);
                if (!isSuccess)
                {
                    errorStatus += "delPhrase,";
                }
            }

            // Outputs are the phrases added from the HTML and the phrases still unfixed after
            // deletion; a failed deletion leaves every deletion candidate in the unfixed list.
            autoFixedList = addTestlist;
            unfixeedList = delTestList;
            return string.IsNullOrEmpty(errorStatus);
        }

        /// <summary>
        /// フレーズ情報をフレーズ追加分を除いて削除
        /// </summary>
        /// <param name="delPhraseList">削除対象フレーズ</param>        
        /// <returns>フレーズ削除結果</returns>
        static private bool DelPhraseFromDBForFix(
            ref List<TextElement> delPhraseList,
            bool unfixAudioAttachedPhrase)
        {

            bool isSuccess = true;
            // 未確認音声ありと未確認音声なしで分ける
            IEnumerable<TextElement> audioAttachedPhrases = delPhraseList.Where(delPhrase => (!string.IsNullOrEmpty(delPhrase.Voice) || delPhrase.TtsType > 0));
            // When audio-attached phrases are to be kept and some exist, only phrases with no
            // voice and TtsType 0 are removed. A phrase with no voice and a negative TtsType falls
            // in neither group and stays.
            if (unfixAudioAttachedPhrase && audioAttachedPhrases.Count() > 0)
            {
                IEnumerable<TextElement> delPhrases = delPhraseList.Where(delPhrase => (string.IsNullOrEmpty(delPhrase.Voice) && delPhrase.TtsType == 0));
                if (delPhrases.Count() > 0)
                {
                    // 選択候補に残るのでページ・SKIP用青色選択状態を解除する
                    PageSkippableCommands.IsSetFocus = false;

                    // Phrases are removed by SyncID.
                    isSuccess = DaisyAuthoringSingleton.Instance.RemoveTextElements(Array.ConvertAll(delPhrases.ToArray(), element => element.SyncID), true);
                }
            }
            else
            {
                // 選択候補に残るのでページ・SKIP用青色選択状態を解除する
                PageSkippableCommands.IsSetFocus = false;

                // Otherwise every deletion candidate is removed, audio-attached or not.
                isSuccess = DaisyAuthoringSingleton.Instance.RemoveTextElements(Array.ConvertAll(delPhraseList.ToArray(), element => element.SyncID), true);
            }

            if (isSuccess)
            {
                // Add対象とDelete対象で残る対象は、本来糊付け対象であった聞き取り不可フレーズになり
                // ユーザーの目に触れないまま残るので、更新情報を付けてユーザー対処可能な状態にする
                if (audioAttachedPhrases != null && audioAttachedPhrases.Count() > 0 && unfixAudioAttachedPhrase != false)
                {
                    foreach (TextElement phrase in audioAttachedPhrases)
                    {
                        // UI的に見えないフレーズだといやなので「誤」を付ける
                        phrase.Mark = true;
                        if (!phrase.Comment.Contains(Resources.UnfixedPhraseItemComment))
                        {
                            phrase.Comment += Resources.UnfixedPhraseItemComment;
                        }
                    }
                    isSuccess = DaisyAuthoringSingleton.Instance.SetTextElements(audioAttachedPhrases.ToList());
                    delPhraseList = audioAttachedPhrases.ToList();
                }
                else
                {
                    // An empty list tells the caller that nothing is left unfixed.
                    delPhraseList.Clear();
                }
            }
            else
            {
                // フレーズの削除が失敗した場合
                checkBookEditErrorResult = "DBInvalid";
                // The caller calls this only with a non-empty list, so First gives the ids of the
                // first deletion candidate for the error location.
                checkBookEditErrorSectionID = delPhraseList.First().NaviID;
                checkBookEditErrorTextID = delPhraseList.First().TextID;
            }

            return isSuccess;
        }

        /// <summary>
        /// 補正対象フレーズをDBに登録
        /// </summary>
        /// <param name="phraseList">追加したいフレーズのエレメントリスト</param>
        /// <param name="basePhrase">追加したいフレーズの基準フレーズ</param>
        /// <param name="section">追加対象のセクション</param>
        /// <returns>フレーズ追加結果</returns>
        static private bool AddPhraseToDBForFix(List<XElement> phraseList,
                                                    BaseElement basePhrase, SectionElement section,
                                                    List<TextElement> addList, List<SkippableElement> skipList, List < string > groupList)
        {

            // Keyed by HTML id; an id repeated within one run makes Dictionary.Add throw.
            Dictionary<string, TextElement> addPhraseList = new Dictionary<string, TextElement>();

            List<SkippableElement> skipElementList = null;
            List<string> groupElementList = null;

            foreach (XElement xel in phraseList)
            {
                TextElement addPhrase = new TextElement();
                // The caller only collects elements with a non-empty id attribute, so
                // Attribute("id") is not null here.
                addPhrase.TextID = xel.Attribute("id").Value;
                addPhrase.Url = section.TextPath;
                // New phrases start with TtsType 0, the fixed-phrase comment and Mark set.
                addPhrase.TtsType = (short)0;
                addPhrase.Comment = Resources.FixedPhraseItemComment;
                addPhrase.Mark = true; // フレーズ修正のため誤
                addPhraseList.Add(addPhrase.TextID, addPhrase);

                // 細目対象のスキップ・グループ情報を取得しておく
                if (null != xel.Attribute("class"))
                {
                    // The text check covers the element's whole markup, descendants included. If
                    // "epub:type" appears, a skippable element is built from the class value.
                    // Otherwise a class of exactly "group" queues a group.
                    if (xel.ToString().Contains("epub:type"))
                    {
                        {

                            // ユーザースキップとページ番号以外のオフセットはオブジェクトに入らないので、とりあえず無条件で追加可能。
                            if (null == skipElementList)
                            {
                                skipElementList = new List<SkippableElement>();
                            }
                            SkippableElement addSkip = new SkippableElement(GetSkipType(xel.Attribute("class").Value));
                            addSkip.TextID = addPhrase.TextID;
                            skipElementList.Add(addSkip);
                        }
                    }
                    else if (xel.Attribute("class") != null && xel.Attribute("class").Value.Equals("group"))
                    {
                        if (null == groupElementList)
                        {
                            groupElementList = new List<string>();
                        }
                        groupElementList.Add(addPhrase.TextID);
                    }
                }
            }

            // 【フレーズDB登録】

            bool isSuccess = false;

            // With no base phrase the run is appended to the section; otherwise it is inserted
            // relative to the base phrase's SyncID.
            if (basePhrase == null) // 最先頭でmapAddするとき
            {
                isSuccess = DaisyAuthoringSingleton.Instance.AddTextElements(section.NaviID, new List<TextElement>(addPhraseList.Values));
            }
            else
            {
                isSuccess = DaisyAuthoringSingleton.Instance.InsertTextElements(
                     basePhrase.SyncID, new List<TextElement>(addPhraseList.Values).ToArray(), false);
            }

            if (isSuccess)
            {
                // Skippable and group entries are queued only after the phrases were stored. Each
                // takes the SyncID read from the TextElement objects that were passed to the
                // database call.
                addList.AddRange(addPhraseList.Values);
                if (null != skipElementList)
                {
                    foreach (SkippableElement skip in skipElementList)
                    {
                        skip.NaviID = addPhraseList[skip.TextID].SyncID;
                            skipList.Add(skip);
                    }
                }
                if (null != groupElementList)
                {
                    foreach (string groupId in groupElementList)
                    {
                        groupList.Add(addPhraseList[groupId].SyncID);
                    }
                }
            }
            else
            {
                // A failed insert records "htmlInvalid", the section id and the id of the run's
                // first element, and the skip and group entries of this run are dropped.
                checkBookEditErrorResult = "htmlInvalid";
                checkBookEditErrorSectionID = section.NaviID;
                checkBookEditErrorTextID = phraseList.First().Attribute("id").Value;
                return false;
            }
            return true;
        }

        /// <summary>
        /// skipタイプ文字列からElementのenum型に変換
        /// </summary>
        /// <param name="type">type文字列</param>
        /// <returns>enum型のSkippableElement</returns>
        static private ElementType GetSkipType(string type)
        {
            // The whole class value is matched, so multi-word class lists and unknown names fall
            // back to PageNormal; "index" maps to LineNumber.
            switch (type)
            {
                case "normal": return ElementType.PageNormal;
                case "front": return ElementType.PageFront;
                case "special": return ElementType.PageSpecial;
                case "note": return ElementType.Note;
                case "noteref": return ElementType.Noteref;
                case "annotation": return ElementType.Annotation;
                case "index": return ElementType.LineNumber;
                case "sidebar": return ElementType.Sidebar;
                case "help": return ElementType.Prodnote;
                default: return ElementType.PageNormal;

            }
        }
        #endregion Methods

    }
}
