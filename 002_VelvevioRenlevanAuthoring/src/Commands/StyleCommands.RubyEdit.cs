/*
 * Provides the ruby (reading annotation) commands for section text held as XHTML files: bulk
 * replacement, cross-section search, TTS-derived readings, and the selection and setting handlers.
 * Bulk replacement runs a progress-dialog worker that writes a rewritten copy of each section file
 * to a fresh backup-named path. Only when the dialog succeeds are the copies swapped in, and the
 * moved paths are then recorded as one undo operation. Search tries the current browser page
 * first, then walks the other sections as a ring back to the starting one. PhraseRuby turns TTS
 * pronunciation output into RubyString entries, then splits combined entries into kanji runs. All
 * handlers share state through WindowStateManager's view models and Settings.Default.
 */
using Microsoft.VisualBasic;
using HTML2XHTMLLib;
using Velvevio.Controls;
using Velvevio.Controls.Browser;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.DialogWindows;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Operation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Text.RegularExpressions;

namespace Velvevio.Renlevan.Authoring.Commands
{
    public static partial class StyleCommands
    {
        /// <summary>
        /// 文中ルビを一括置換
        /// </summary>
        /// <param name="replacearg">setting value of replace ruby</param>
        private static void OnReplaceAllRuby(string[] replacearg)
        {
            SectionViewModel svm = WindowStateManager.SectionViewModel;
            SentenceEditViewModel bvm = WindowStateManager.SentenceEditViewModel;
            // Passed by ref into every ReplaceAllRuby call, so it ends up as the total number of
            // replacements across all sections; it picks the closing message.
            int iReplacecount = 0;

            // Captured before any files change, so the undo record names the section that was
            // selected when the command started.
            string strSelectedID = svm.SelectedSectionID;

            //SectionEditViewControlでの編集内容を保存
            TextEditCommands.SaveCommand.Execute(string.Empty);

            // Both lists receive entries through Insert(0, ...), so the most recent path comes
            // first; together they form the undo record built after the dialog closes.
            List<string> textpaths = new List<string>();
            List<string> backuptextpaths = new List<string>();

            try
            {
                // Each entry is {section text path, rewritten output path}, used after the dialog
                // either to swap the files in or to delete the outputs.
                List<string[]> filelist = new List<string[]>();

                ProgressDialog dialog = new ProgressDialog();
                int count = 0;
                int total = 0;

                //  コレクション操作中のスレッド処理例外回避
                var items = new SectionViewModel.ViewModelItem[svm.Items.Count];
                // The worker loops over this array copy, so changes to svm.Items during the run
                // cannot disturb the enumeration.
                svm.Items.CopyTo(items, 0);

                // Denominator for the percentage that ReplaceAllRuby reports for each phrase span.
                total = TotalPhrase;

                dialog.DoWork += (sender, e) =>
                {
                    Stopwatch sw = new Stopwatch();
                    sw.Start();

                    try
                    {
                        (sender as BackgroundWorker).ReportProgress(0);
                        foreach (SectionViewModel.ViewModelItem item in items)
                        {
                            if (item.Model != null)
                            {
                                // The original section file is left untouched here; ReplaceAllRuby
                                // saves its rewritten document to this new path instead.
                                string backupFilePath = CommonFunctions.GetNewBackupFileName(WindowStateManager.ProjectViewModel.SelectedItem.Workspace);
                                textpaths.Insert(0, backupFilePath);
                                backuptextpaths.Insert(0, item.Model.TextPath);
                                // count and iReplacecount are shared across all sections through
                                // ref, so progress and the replacement total keep growing from one
                                // file to the next.
                                ReplaceAllRuby(sender, e, item.Model.TextPath, backupFilePath, ref count, total, replacearg, ref iReplacecount);
                                filelist.Add(new string[] { item.Model.TextPath, backupFilePath });
                            }

                            // ReplaceAllRuby sets e.Cancel when cancellation is pending; returning
                            // here leaves e.Result unset, and the remaining sections are not
                            // processed.
                            if (e.Cancel)
                            {
                                return;
                            }
                        }

                        e.Result = true;

                        System.Windows.Forms.Application.DoEvents();
                    }
                    finally
                    {
                    }
                };


                // Only a successful dialog leads to the swap below; a false result takes the
                // cleanup branch instead.
                if (dialog.ShowDialog(
                    false,
                    Resources.ReplaceRubyDialogTitle,
                    Resources.ReplaceAllRubyProcessMessage, 100, null))
                {
                    filelist.ForEach(files =>
                    {
                        // Only pairs whose rewritten output actually exists on disk are swapped.
                        if (files != null && files.Length >= 2 && File.Exists(files[1]))
                        {
                            string backupFilePath = CommonFunctions.GetNewBackupFileName(WindowStateManager.ProjectViewModel.SelectedItem.Workspace);
                            textpaths.Insert(0, files[0]);
                            backuptextpaths.Insert(0, backupFilePath);

                            // The order matters: the original is first moved to a new backup name,
                            // which frees its path, and only then is the rewritten copy moved into
                            // it. File.Move throws if the destination already exists.
                            File.Move(files[0], backupFilePath);
                            File.Move(files[1], files[0]);
                        }
                    });
                }
                else
                {
                    // A user cancel ends quietly; any other dialog outcome shows the runtime
                    // error.
                    if (dialog.Result != DialogResult.Cancel)
                    {
                        MessageManager.Error(Resources.MessageErrorReplaceAllRubyRunTime);
                    }
                    // The rewritten copies are deleted so every section file stays as it was; the
                    // return skips the undo record, the message and the browser reload.
                    filelist.ForEach(files =>
                    {
                        if (files != null && files.Length >= 2 && File.Exists(files[1]))
                        {
                            File.Delete(files[1]);
                        }
                    });
                    return;
                }
            }
            catch (Exception ex)
            {
                // After an exception, control still falls through to the undo recording below,
                // using whatever paths were collected up to that point.
                CommonFunctions.WriteLog(ex);
                MessageManager.Error(Resources.MessageErrorReplaceAllRubyRunTime);
            }

            // One "allRubySet" operation covers every file moved in this run, so a single undo
            // step reverses the whole bulk replace.
            if (textpaths != null && textpaths.Count > 0)
            {
                OperationItemFile item = new OperationItemFile();
                item.OperationType = "allRubySet";
                item.SetData("sectionIDs", strSelectedID);
                item.SetData("sectionTextPaths", textpaths);
                item.SetData("sectionTextBackPaths", backuptextpaths);
                DaisyAuthoringSingleton.Instance.AddUndoStack(item);
                DaisyAuthoringSingleton.Instance.Commit();
            }

            // When the browser shows no document (path "/" or "blank"), the method stops here
            // without a result message or a reload.
            if (bvm.BrowserControl.Source.LocalPath.Equals("/"))
            {
                return;
            }

            string localpath = bvm.BrowserControl.Source.LocalPath;

            if (localpath.Equals("blank"))
            {
                return;
            }

            // The format message receives the cross-section total accumulated through ref in
            // ReplaceAllRuby.
            if (iReplacecount > 0)
            {
                MessageManager.Information(string.Format(Resources.MessageInformationReplaceRuby, iReplacecount));
            }
            else
            {
                MessageManager.Information(Resources.MessageInformationTextNotFound);
            }

            PhraseViewModel pvm = WindowStateManager.PhraseViewModel;

            // The phrase list is reloaded only when no phrase is selected, and auto-play follows
            // that reload only when it is switched on.
            if (pvm != null && pvm.SelectedItem == null)
            {
                PhraseCommands.LoadItemsCommand.Execute(null);

                if (PlaySoundSingleton.Instance.IsAutoPlay)
                {
                    PlaySoundCommands.PhrasePlayByPhraseSelectChangedCommand.Execute();
                }
            }

            // Clearing Source before assigning the same Uri forces the browser to reload the file,
            // which now holds the replaced content.
            bvm.BrowserControl.Source = null;
            bvm.BrowserControl.Source = new Uri(localpath);
        }

        /// <summary>
        /// 文中ルビを一括置換
        /// </summary>
        private static void ReplaceAllRuby(object sender, DoWorkEventArgs args, string fname, string backupPath, ref int count, int totalPhrase, string[] replaceargs, ref int replacecount)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            SentenceEditViewModel bvm = WindowStateManager.SentenceEditViewModel;

            // replaceargs layout: [0] search text, which may contain "/", [1] ruby text, [2] add
            // flag, [3] case match, [4] width match. Boolean.Parse accepts "True" or "False" in
            // any case and throws FormatException for anything else.
            string searchtext = replaceargs[0];

            string replaceRuby = replaceargs[1];
            bool isRubyAdd = Boolean.Parse(replaceargs[2]);

            bool isCaseMatch = Boolean.Parse(replaceargs[3]);
            bool isHanZenMatch = Boolean.Parse(replaceargs[4]);

            using (XhtmlParser xp = new XhtmlParser())
            {
                xp.Parse(fname);

                string content = xp.Document.ToString();

                // Only spans whose first attribute is named id count as phrases; a span with id in
                // a later position is skipped.
                IEnumerable<XElement> Phrases = from xel in xp.Document.Descendants() where xel.Name.LocalName.Equals("span") && xel.FirstAttribute != null && xel.FirstAttribute.Name.LocalName.Equals("id") select xel;

                foreach (XElement xel in Phrases)
                {
                    // Example: with totalPhrase 50, the first span reports 0*100/50+1 = 1 and the
                    // fiftieth reports 49*100/50+1 = 99; count keeps rising across files through
                    // ref.
                    worker.ReportProgress(count++ * 100 / totalPhrase + 1);
                    // Breaking still lets the document below be saved to backupPath; the caller
                    // deletes that output when the dialog does not succeed.
                    if (worker.WorkerSupportsCancellation && worker.CancellationPending)
                    {
                        args.Cancel = true;
                        break;
                    }

                    if (xel.Value == null)
                    {
                        continue;
                    }

                    bool isNormal = false;
                    // If any attribute, including id, has one of these five values, the span is
                    // left unchanged.
                    foreach (XAttribute xatt in xel.Attributes())
                    {
                        if (xatt.Value.Equals("normal") || xatt.Value.Equals("front") || xatt.Value.Equals("special") || xatt.Value.Equals("noteref") || xatt.Value.Equals("index"))
                        {
                            isNormal = true;
                            break;
                        }
                    }

                    if (isNormal)
                    {
                        continue;
                    }

                    HtmlElementOperator maki = new HtmlElementOperator();

                    // The span's inner markup is cut between the first ">" and the last "<". For
                    // example, <span id="p1">漢<b>字</b></span> yields 漢<b>字</b>.
                    string basestr = xel.ToString(SaveOptions.DisableFormatting);
                    int sttIndx = basestr.IndexOf(">");
                    int lstIndx = basestr.LastIndexOf("<");
                    basestr = basestr.Substring(sttIndx + 1, lstIndx - sttIndx - 1);

                    if (!maki.AnalyzeHtmlString(basestr))
                    {
                        continue;
                    }

                    // The current culture's comparer is used; unless matching is requested, case
                    // and half/full-width differences are ignored.
                    CompareInfo comp = CultureInfo.CurrentCulture.CompareInfo;
                    CompareOptions opt = CompareOptions.None;
                    if (!isCaseMatch)
                    {
                        opt |= CompareOptions.IgnoreCase;
                    }
                    if (!isHanZenMatch)
                    {
                        opt |= CompareOptions.IgnoreWidth;
                    }

                    List<RubyString> oldstrs = new List<RubyString>();

                    string str = maki.GetBodyText();

                    // The slashes are stripped only for matching; a span whose text has no match
                    // is skipped before any rebuilding.
                    if (comp.IndexOf(str, searchtext.Replace("/", string.Empty), 0, opt) == -1)
                    {
                        continue;
                    }

                    int index = -1;
                    int cnt = 0;
                    // Each search starts one past the previous hit in the text captured before
                    // editing, so overlapping hits count separately. For example, "ああ" in "あああ" is
                    // found at 0 and again at 1.
                    while ((index = comp.IndexOf(str, searchtext.Replace("/", string.Empty), index + 1, opt)) > -1)
                    {
                        // An emphasized range stops the loop for this span; replacements already
                        // made in the span are kept.
                        if (maki.ExistEmphasis(index, searchtext.Replace("/", string.Empty).Length))
                        {
                            break;
                        }
                        maki.ClearRuby(index, searchtext.Replace("/", string.Empty).Length);
                        // Existing ruby over the matched range is cleared first, and the new tag
                        // is built from the full search text, slashes included.
                        maki.CreateRubyTag(index, searchtext, replaceRuby, isRubyAdd);
                        cnt++;
                    }
                    replacecount += cnt;
                    string newstr = maki.CreateHtml();

                    if (!string.IsNullOrEmpty(newstr))
                    {
                        XHTMLUtilities conv = new XHTMLUtilities();

                        // Wrapping the fragment in a body element gives the converter and
                        // XElement.Parse a single root; ReplaceNodes swaps only the children, so
                        // the span and its attributes stay.
                        newstr = "<body>" + newstr + "</body>";
                        newstr = conv.convertToXHTML(newstr);

                        XElement ele = XElement.Parse(newstr, LoadOptions.PreserveWhitespace);

                        xel.ReplaceNodes(ele.Nodes());
                    }
                }

                // The result is saved to the backup-named path, never over the parsed source file;
                // the caller moves it into place later.
                xp.SaveXHTMLDocument(backupPath);
                xp.Close();
            }
        }

        /// <summary>
        /// 全セクションのリスト中から指定文字列を検索する
        /// </summary>
        private static void OnSearch(object[] parameter)
        {
            // パラメータが不当です
            if (parameter.Length != 4 || string.IsNullOrEmpty(((string)parameter[0])) || string.IsNullOrEmpty(((string)parameter[1])))
            {
                // Requires exactly four parameters: non-empty search text, a direction string,
                // then two bools for case and width matching.
                return;
            }

            SentenceEditViewModel bvm = WindowStateManager.SentenceEditViewModel;

            //  ブラウザがドキュメント化しない状態（ナビゲーション中など）であれば処理を返す
            if (!bvm.BrowserControl.IsDocumentCompleated)
            {
                return;
            }

            bool isSearchCancel = false;
            // The previous cursor is saved first so the finally block can restore it even if the
            // search throws.
            System.Windows.Input.Cursor cursorbak = WindowStateManager.MainWindow.Cursor;
            try
            {
                //処理中はカーソルを砂時計に変更し、処理終了後に戻す
                WindowStateManager.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;

                SectionViewModel svm = WindowStateManager.SectionViewModel;
                SectionViewModel.ViewModelItem selectedSection = svm.SelectedItem;
                bool isFound = false;

                string strSearch = (string)parameter[0];
                string strSearchDir = (string)parameter[1];
                bool isMatchCase = (bool)parameter[2];
                bool isMatchFullHalf = (bool)parameter[3];
                string presentPhrase = string.Empty;
                int findStartOffset = -1;
                int findEndOffset = -1;
                string resultPhrase = string.Empty;
                int resultstartoffset = -1;
                int resultendoffset = -1;

                // The search runs forwards only when the direction string equals the name of
                // SearchDirection.Next; any other string searches backwards.
                bool isForwards = HtmlSearch.SearchDirection.Next.ToString().Equals(strSearchDir);

                //カレントのフレーズ・Indexを取得し、それを起点として検索を行なう
                bool ret = bvm.BrowserControl.GetCurrentPhraseAndIndex(isForwards, out presentPhrase, out findStartOffset, out findEndOffset);

                // The current page is searched from the browser's live body, converted to XHTML,
                // not from the file on disk.
                string currentdocstr = bvm.BrowserControl.GetBodyInnerHtml();

                HTML2XHTMLLib.XHTMLUtilities conv = new HTML2XHTMLLib.XHTMLUtilities();
                string bodystr = conv.convertToXHTML(currentdocstr);
                // XML reserves the xml prefix for its own namespace, so XDocument.Parse would
                // reject this declaration; it is stripped before parsing.
                bodystr = bodystr.Replace("xmlns:xml=\"urn:xml\"", string.Empty);
                // hs stays over the current page and is reused by the final wrap-around search
                // below.
                HtmlSearch hs = new HtmlSearch(XDocument.Parse(bodystr, LoadOptions.PreserveWhitespace));

                // Only when the current phrase and offsets were obtained does the search start
                // from the caret position.
                if (ret)
                {
                    //現在のページ内での検索
                    isFound = hs.ExecuteSearchX(strSearch, presentPhrase, findStartOffset, isForwards, isMatchCase, isMatchFullHalf, out resultPhrase, out resultstartoffset, out resultendoffset);
                }

                // Sections are visited as a ring. Example: 5 sections, start 3, forwards visits 4,
                // 0, 1, 2 and stops on reaching 3. Backwards from 0 visits 4, 3, 2, 1.
                if (!isFound)
                {
                    //開始sectionの先頭から末尾まで検索
                    int selectedSectionIndex = svm.Items.IndexOf(selectedSection);
                    int lastSectionIndex = svm.Items.Count - 1;
                    presentPhrase = string.Empty;
                    findEndOffset = -1;
                    findStartOffset = -1;

                    int sindex = selectedSectionIndex;
                    while (!isSearchCancel)
                    {
                        resultPhrase = string.Empty;
                        resultstartoffset = -1;
                        resultendoffset = -1;
                        if (isForwards)
                        {
                            sindex++;
                        }
                        else
                        {
                            sindex--;
                        }

                        // Stepping past either end wraps to the other end.
                        if (sindex < 0)
                        {
                            sindex = lastSectionIndex;
                        }
                        else if (sindex > lastSectionIndex)
                        {
                            sindex = 0;
                        }

                        //文書の最後まで検索したが発見できなかった場合
                        if (sindex == selectedSectionIndex)
                        {
                            // Returning to the starting section means every other section was
                            // searched without a hit.
                            break;
                        }

                        // Other sections are read from their saved files rather than from the
                        // browser.
                        XDocument doc = XDocument.Load(svm.Items[sindex].Model.TextPath, LoadOptions.PreserveWhitespace);
                        HtmlSearch xhs = new HtmlSearch(doc);
                        // The search object polls this handler, which reports the isSearchCancel
                        // flag.
                        xhs.CancelCheckEvent += new Velvevio.Utility.Event.ReturnObjectEventHandler<EventArgs>((sender, e) =>
                        {
                            return isSearchCancel;
                        });

                        // presentPhrase is empty and findStartOffset is -1 here, so each other
                        // section is searched from its own start.
                        isFound = xhs.ExecuteSearchX(strSearch, presentPhrase, findStartOffset, isForwards, isMatchCase, isMatchFullHalf, out resultPhrase, out resultstartoffset, out resultendoffset);

                        //検索文字列が見つかった場合（ループ脱出）
                        if (isFound)
                        {
                            // selectedSection tracks the section where the hit was found.
                            selectedSection = svm.Items[sindex];
                            break;
                        }
                    }
                }

                // When no other section matched, the current page is searched once more from its
                // start, which covers the part before the caret.
                if (!isFound && !isSearchCancel)
                {
                    resultPhrase = string.Empty;
                    resultstartoffset = -1;
                    resultendoffset = -1;
                    isFound = hs.ExecuteSearchX(strSearch, string.Empty, -1, isForwards, isMatchCase, isMatchFullHalf, out resultPhrase, out resultstartoffset, out resultendoffset);

                }
            }
            finally
            {
                // Restored in finally, so the wait cursor never remains after an exception.
                WindowStateManager.MainWindow.Cursor = cursorbak;
            }
        }

        /// <summary>
        /// 指定したテキストをTTSエンジンを使用して振り仮名と音声記号の表記を得る
        /// </summary>
        /// <param name="src">変換対象の文字列</param>
        /// <param name="isAll">真で文全体、偽で文節単位で読みを得る</param>
        /// <returns>振り仮名と音声記号の表記</returns>
        private static RubyString[] PhraseRuby(string src, bool isAll)
        {
            List<RubyString> list = new List<RubyString>();
            StringBuilder prons = new StringBuilder();
            List<string[]> ccses = new List<string[]>();
            // ccses records the substitutions made here; the final loop reverses them and shifts
            // indexes to match.
            src = TtsSingleton.Instance.ReplaceCCS2BCS(src, ccses);
            // A non-zero TTS status returns an empty array.
            if (TtsSingleton.Instance.TextToWordPron(src, prons) != 0)
            {
                return list.ToArray();
            }
            // Words are located in this widened copy of the text, so every Index refers to
            // positions in it.
            string str = ConvertHankakuToZenKaku(src);
            // searchIndex is the cursor in str from which the next word is searched.
            int searchIndex = 0;
            string space = "\u3000";//'　';
            // Each enumerated word is a list whose [0] is located in str as the base text and
            // whose [1] is used as the ruby text.
            GetProns getProns = new GetProns() { Prons = prons };
            foreach (List<string> word in getProns)
            {
                if (searchIndex >= str.Length)
                {
                    break;
                }

                // A word that starts with an ideographic space has it trimmed, and the cursor
                // skips past half- and full-width spaces in str.
                if (word[0].StartsWith(space))
                {
                    word[0] = word[0].TrimStart(space.ToCharArray());
                    for (; searchIndex < str.Length; searchIndex++)
                    {
                        // ルビの割り当てをずらしてしまう有害な空白のみを除去する
                        if (!str[searchIndex].Equals(' '))
                        {
                            if (!str[searchIndex].Equals('　'))
                            {
                                break;
                            }
                        }
                    }
                }
                if (word[0].EndsWith(space))
                {
                    word[0] = word[0].TrimEnd(space.ToCharArray());
                }
                if (word[0].Length != 0)
                {
                    string baseStr = string.Empty;

                    // The word is searched from the cursor, so a repeated word matches its next
                    // occurrence, not the first one.
                    int findex = str.IndexOf(word[0], searchIndex);
                    if (findex >= 0)
                    {
                        if (findex < str.Length)
                        {
                            baseStr = str.Substring(findex, word[0].Length);
                            searchIndex = findex;
                        }
                    }
                    else if (word[0].Length > 0)
                    {
                        // A word that cannot be found moves the cursor ahead by its length, and no
                        // ruby is made for it.
                        searchIndex += word[0].Length;
                        continue;
                    }

                    searchIndex = findex;
                    // Only bases that IsKanji accepts get a ruby entry; any other base just
                    // advances the cursor.
                    if (IsKanji(baseStr))
                    {
                        // TrimRuby gets a single entry, so rubyStrs starts with exactly one item.
                        List<RubyString> rubyStrs = TrimRuby(new List<RubyString>() { new RubyString() { Index = searchIndex, BaseText = baseStr, RubyText = word[1] } });

                        int rubyCount = 0;

                        if (isAll && Settings.Default.IsMonoRubyMode)
                        {
                            // The property is read and the value discarded; only its getter runs.
                            _ = WindowStateManager.SentenceEditViewModel.BrowserControl;
                            DaisyEditBrowser.GetMonoRuby = new GetMonoRubyDelegate(GetMonoRubySet);

                            for (int i = 0; i < rubyStrs.Count; i++)
                            {
                                if (rubyStrs[i].BaseText.Length <= 1)
                                {
                                    continue;
                                }
                                // eps[0] holds the per-part readings and eps[1] the matching base
                                // parts; bases of one character are not split.
                                string[][] eps = GetMonoRubySet(rubyStrs[i].RubyText, rubyStrs[i].BaseText);
                                if (eps != null && eps[0] != null && eps[1] != null)
                                {
                                    for (int j = 0; j < eps[0].Length; j++)
                                    {
                                        RubyString rs = new RubyString();
                                        rs.BaseText = eps[1][j];
                                        rs.RubyText = eps[0][j];
                                        rs.IsOriginal = rubyStrs[i].IsOriginal;
                                        rs.Index = rubyStrs[i].Index + j;
                                        rubyStrs.Add(rs);
                                        rubyCount++;
                                    }
                                    // After the parts are appended, the combined entry at position
                                    // 0 is removed, provided the list holds more items than the
                                    // parts.
                                    if (rubyStrs.Count > eps[0].Length)
                                    {
                                        rubyStrs.RemoveAt(0);
                                    }
                                }
                            }
                        }

                        list.AddRange(rubyStrs);

                        if (rubyStrs.Count > 0)
                        {
                            // Example: base "漢字" at Index 5 split into two entries at 5 and 6
                            // gives 6+2-(2-1) = 7; unsplit, it gives 5+2 = 7. Either way the
                            // cursor lands just past the word.
                            searchIndex = rubyStrs[rubyStrs.Count - 1].Index + baseStr.Count();
                            if (Settings.Default.IsMonoRubyMode && rubyCount > 0)
                            {
                                searchIndex -= rubyCount - 1;
                            }
                        }
                    }
                    else
                    {
                        searchIndex += baseStr.Length;
                    }
                }
            }

            //文節の結合処置が施されている場合は漢字単位にルビを分割する
            for (int i = 0; i < list.Count; )
            {

                // An entry whose reading equals its base adds nothing, so it is dropped without
                // advancing i.
                if (list[i].BaseText.Equals(list[i].RubyText))
                {
                    list.RemoveAt(i);
                    continue;
                }

                MatchCollection mc = MatchesKanji(list[i].BaseText);
                // A base that is a single kanji match in its entirety stays as it is.
                if (mc.Count <= 1)
                {
                    // 追加処理漢字が一文字の場合は分割不要           
                    if (mc.Count == 1 && list[i].BaseText.Equals(mc[0].Value))
                    {
                        i++;
                        continue;
                    }
                }

                // Any exception while splitting, such as a gap text missing from the reading, is
                // caught; the entry is left unsplit and i moves on.
                try
                {

                    // indx walks the base text and rubyIndex walks the reading; oldstr collects
                    // the split entries that replace list[i].
                    List<RubyString> oldstr = new List<RubyString>();
                    int indx = 0;    //  直近の解析済み先頭index
                    int rubyIndex = 0;
                    string previousstr = string.Empty;
                    bool isAddOldstr = false;
                    foreach (Match m in mc)
                    {
                        // Text between matches must appear in the reading; where it is found there
                        // marks the end of the pending kanji run's reading.
                        if (indx < m.Index)
                        {
                            if (!string.IsNullOrEmpty(previousstr))
                            {
                                string km = list[i].BaseText.Substring(indx, m.Index - indx);
                                int kindex = list[i].RubyText.IndexOf(km, rubyIndex);

                                string rubyval = list[i].RubyText.Substring(rubyIndex, kindex - rubyIndex);
                                if (isAddOldstr)
                                {
                                    oldstr[oldstr.Count - 1].BaseText += previousstr;
                                    oldstr[oldstr.Count - 1].RubyText += rubyval;
                                }
                                else
                                {
                                    oldstr.Add(new RubyString() { BaseText = previousstr, RubyText = rubyval, IsOriginal = list[i].IsOriginal, Index = list[i].Index + indx - previousstr.Length });
                                    isAddOldstr = true;
                                }
                                previousstr = string.Empty;
                                rubyIndex = kindex;
                            }

                            string hira = list[i].BaseText.Substring(indx, m.Index - indx);

                            if (0 < hira.Length)
                            {
                                isAddOldstr = false;
                            }
                            // The gap text is assumed to appear unchanged in the reading, so both
                            // cursors advance by its length.
                            indx += hira.Length;
                            rubyIndex += hira.Length;
                        }
                        previousstr = previousstr + m.Value;
                        indx += m.Value.Length;

                    }

                    // Example: base "食べ物", reading "たべもの". The middle step yielded 食/た; here bstr
                    // is "", so 物 gets reading.Substring(2, 2) = "もの" at Index+2.
                    if (!string.IsNullOrEmpty(previousstr))
                    {
                        //末尾が漢字　漢字＋文末発見
                        string bstr = list[i].BaseText.Substring(indx);

                        string rubyStr = list[i].RubyText.Substring(rubyIndex, list[i].RubyText.Length - (rubyIndex + bstr.Length));

                        // Empty bstr counts as hiragana, so TTS is called only for a trailing part
                        // that is not all hiragana; its reading, when found at the end, decides
                        // how much to cut.
                        if (!IsHiragana(bstr))
                        {
                            StringBuilder hinshi = new StringBuilder();
                            if (TtsSingleton.Instance.TextToWordPron(bstr, hinshi) == 0)
                            {
                                // 品詞で区切られない例）問題ない  => モ ン ダ イ ナ イ　
                                // 品詞で区切られる　例）問題  => モンダイナイ

                                string strHinshi = string.Empty;
                                GetProns getPron = new GetProns() { Prons = hinshi };
                                foreach (List<string> lists in getPron)
                                {
                                    strHinshi += lists[1];
                                }

                                if (!string.IsNullOrEmpty(strHinshi) && list[i].RubyText.EndsWith(strHinshi))
                                {
                                    rubyStr = list[i].RubyText.Substring(rubyIndex, list[i].RubyText.Length - (rubyIndex + strHinshi.Length));
                                }
                            }
                        }

                        if (isAddOldstr)
                        {
                            oldstr[oldstr.Count - 1].BaseText += previousstr;
                            oldstr[oldstr.Count - 1].RubyText += rubyStr;
                        }
                        else
                        {
                            oldstr.Add(new RubyString() { BaseText = previousstr, RubyText = rubyStr, IsOriginal = list[i].IsOriginal, Index = list[i].Index + indx - previousstr.Length });
                        }
                    }

                    // The split entries are inserted before list[i], the original is removed, and
                    // i skips past them.
                    list.InsertRange(i, oldstr);
                    list.RemoveAt(i + oldstr.Count);
                    i += oldstr.Count;
                }
                catch
                {
                    // 分割ルビ解析失敗
                    i++;
                }
            }

            // Example: if a base grows from 1 to 2 characters when restored, movelen becomes 1 and
            // every later entry's Index shifts by 1.
            if (ccses.Count > 0)
            {
                int movelen = 0;
                foreach (RubyString add in list)
                {
                    add.Index += movelen;

                    if (ccses.Count > 0)
                    {
                        string basetext = TtsSingleton.Instance.ReplaceBCS2CCS(add.BaseText, ccses);
                        movelen += (basetext.Length - add.BaseText.Length);
                        add.BaseText = basetext;
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Drops trailing kana that base and reading share. Example: base "送り", reading "おくり": "り"
        /// matches and is removed, leaving 送/おく; the kanji 送 then stops the loop.
        /// </summary>
        private static void TrimEndRuby(RubyString rs)
        {
            CultureInfo ci = new CultureInfo("ja-JP");
            while (rs.BaseText.Length > 0)
            {
                // Taking the minimum length keeps both Substring calls in range when the reading
                // is shorter than the base.
                int minlen = Math.Min(rs.BaseText.Length, rs.RubyText.Length);

                if (0 >= minlen)
                {
                    break;
                }

                // Trimming stops at a kanji or at any character that is neither hiragana nor
                // katakana.
                if (IsKanji(rs.BaseText.Substring(minlen - 1)) || (!IsHiragana(rs.BaseText.Substring(minlen - 1)) && !IsKatakana(rs.BaseText.Substring(minlen - 1))))
                {
                    break;
                }

                // Under ja-JP rules that ignore case, kana type and width, ひ and ヒ compare equal.
                if (string.Compare(rs.BaseText.Substring(minlen - 1), rs.RubyText.Substring(rs.RubyText.Length - 1), ci, CompareOptions.IgnoreCase | CompareOptions.IgnoreKanaType | CompareOptions.IgnoreWidth) != 0)
                {
                    break;
                }
                rs.BaseText = rs.BaseText.Remove(minlen - 1);
                rs.RubyText = rs.RubyText.Remove(rs.RubyText.Length - 1);
            }
        }

        private static void TrimStartRuby(RubyString rs)
        {
            CultureInfo ci = new CultureInfo("ja-JP");
            while (rs.BaseText.Length == 0)
            {
                if (IsKanji(rs.BaseText.Substring(0)) || (!IsHiragana(rs.BaseText.Substring(0)) && !IsKatakana(rs.BaseText.Substring(0))))
                {
                    break;
                }

                if (string.Compare(rs.BaseText.Substring(0), rs.RubyText.Substring(0), ci, CompareOptions.IgnoreCase | CompareOptions.IgnoreKanaType | CompareOptions.IgnoreWidth) != 0)
                {
                    break;
                }
                rs.BaseText = rs.BaseText.Remove(0);
                rs.RubyText = rs.RubyText.Remove(0);
                rs.Index++;
            }
        }

        /// <summary>
        /// Items are trimmed in place, end first, then start; the returned list holds the same
        /// objects.
        /// </summary>
        private static List<RubyString> TrimRuby(List<RubyString> rubyStrings)
        {
            List<RubyString> list = new List<RubyString>();

            foreach (RubyString item in rubyStrings)
            {
                TrimEndRuby(item);
                TrimStartRuby(item);

                list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// ひらがなのみ含む文字列であるかを判定する
        /// </summary>
        private static bool IsHiragana(string str)
        {
            // The pattern uses *, so an empty string also returns true.
            return System.Text.RegularExpressions.Regex.IsMatch(str, @"^\p{IsHiragana}*$");
        }

        /// <summary>
        /// カタカナのみ含む文字列であるかを判定する
        /// </summary>
        private static bool IsKatakana(string str)
        {
            // The Katakana Unicode block does not include half-width katakana, so those characters
            // make this return false.
            return System.Text.RegularExpressions.Regex.IsMatch(str, @"^\p{IsKatakana}*$");
        }

        /// <summary>
        /// 半角カタカナを含む文字列を全角カタカナに変換する
        /// </summary>
        private static string ConvertHankakuToZenKaku(string source)
        {
            // Null or empty input returns an empty string.
            if (string.IsNullOrEmpty(source))
            {
                return string.Empty;
            }

            int lcid = new CultureInfo("ja-JP", true).LCID;
            // VbStrConv.Wide widens every narrow character, including ASCII letters, digits and
            // spaces, not only katakana.
            return Strings.StrConv(source, VbStrConv.Wide, lcid);
        }

        /// <summary>
        /// 文を対象に振り仮名
        /// </summary>
        /// <param name="src">対象文字列</param>
        /// <returns>振り仮名</returns>
        private static string SentenceRuby(string src)
        {
            // The readings of all words are joined into one string; a non-zero TTS status returns
            // an empty string.
            string ret = string.Empty;
            StringBuilder phonetic = new StringBuilder();
            if (TtsSingleton.Instance.TextToWordPron(src, phonetic) == 0)
            {
                GetProns getProns = new GetProns() { Prons = phonetic };
                foreach (List<string> list in getProns)
                {
                    ret += list[1];
                }
            }
            return ret;
        }

        /// <summary>
        /// ルビ除去コマンドが実行可能かを判定する
        /// </summary>
        private static bool CanRemoveRuby(object parameter)
        {
            // Disabled while TTS is restricted, while ruby display is off, outside text edit mode,
            // or when no phrase is selected.
            if (Settings.Default.RestrictedTtsFunction)
            {
                return false;
            }

            //  ルビ表示設定がOFFであれば処理を返す
            if (!Settings.Default.UserRubyTextVisible)
            {
                return false;
            }

            // 通常編集モードでない場合は処理を返す
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }

            PhraseViewModel pvm = WindowStateManager.PhraseViewModel;
            if (pvm == null)
            {
                return false;
            }

            // フレーズ画面で選択されていなかったら処理を返す
            if (pvm.ListViewControl.SelectedItems.Count < 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ルビを削除する
        /// </summary>
        private static void OnRemoveRuby()
        {
            // 選択範囲内のルビ削除は、取消線付き文字列になるので、箇所を確認して、未対応のお知らせをする
            UndoRedoDaisyEditBrowser bts = WindowStateManager.SentenceEditViewModel.BrowserControl;
            // The command refuses a selection that contains an image or has no ruby, and shows a
            // warning instead.
            if (bts.IsImageInSelection || !bts.IsRubyInSelection)
            {
                MessageManager.Warning(Resources.MessageWarningStyleSetRange);
                return;
            }
            else
            {
                //選択範囲で、ルビ削除
                if (MessageManager.QuestionOKCancel(Resources.MessageQuestionRemoveRangeRuby) == MessageBoxResult.Cancel)
                {
                    return;
                }
                // Runs only after the user confirms with OK.
                bts.RemoveRubyText();

            }
        }

        /// <summary>
        /// 読み分け設定の実行が可能かを判定する
        /// </summary>
        private static bool CanChangeRubyType(object parameter)
        {
            if (Settings.Default.RestrictedTtsFunction)
            {
                return false;
            }

            //  ルビ表示設定がOFFであれば処理を返す
            if (!Settings.Default.UserRubyTextVisible)
            {
                return false;
            }

            // 通常編集モードでない場合は処理を返す
            if (!CanCommand.IsTextEditMode())
            {
                return false;
            }

            PhraseViewModel pvm = WindowStateManager.PhraseViewModel;
            if (pvm == null)
            {
                return false;
            }

            // フレーズ画面で選択されていなかったら処理を返す
            if (pvm.ListViewControl.SelectedItems.Count < 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ルビの種類を順番に切り替える
        /// </summary>
        private static void OnChangeRubyType()
        {
            // 選択範囲内のルビ削除は、取消線付き文字列になるので、箇所を確認して、未対応のお知らせをする
            UndoRedoDaisyEditBrowser bts = WindowStateManager.SentenceEditViewModel.BrowserControl;
            // Same selection rule as ruby removal, but no confirmation is asked before switching
            // the type.
            if (bts.IsImageInSelection || !bts.IsRubyInSelection)
            {
                MessageManager.Warning(Resources.MessageWarningStyleSetRange);
                return;
            }
            else
            {
                bts.ChangeRubyType();
            }
        }

        /// <summary>
        /// 文中ルビ設定を変更する。
        /// </summary>
        /// <param name="parameter">文中ルビにする設定ならば真</param>
        private static void OnSetTextuallyRubyMode(bool parameter)
        {
            // The setting is assigned only when the value actually changes.
            if (Settings.Default.IsTextuallyRubyMode != parameter)
            {
                Settings.Default.IsTextuallyRubyMode = parameter;
            }
        }

        /// <summary>
        /// モノルビ設定を変更する。
        /// </summary>
        /// <param name="parameter">モノルビにする設定ならば真</param>
        private static void OnSetMonoRubyMode(bool parameter)
        {
            // The setting is assigned only when the value actually changes.
            if (Settings.Default.IsMonoRubyMode != parameter)
            {
                Settings.Default.IsMonoRubyMode = parameter;
            }
        }

        /// <summary>
        /// ルビ除去コマンドが実行可能かを判定する
        /// </summary>
        private static bool CanRemoveAllRuby(object parameter)
        {
            // Same gates as CanRemoveRuby, except that no phrase selection is required.
            if (Settings.Default.RestrictedTtsFunction)
            {
                return false;
            }

            //  ルビ表示設定がOFFであれば処理を返す
            if (!Settings.Default.UserRubyTextVisible)
            {
                return false;
            }

            // 通常編集モードでない場合は処理を返す
            return CanCommand.IsTextEditMode();
        }

        /// <summary>
        /// 文中ルビを一括取り消し
        /// </summary>
        private static void OnRemoveAllRuby()
        {
            // The property is read and the value discarded; only its getter runs.
            _ = WindowStateManager.SentenceEditViewModel.BrowserControl;

            // "確認 全ルビ削除 一つのセクションのテキストデータから 全てのルビを削除します。"
            if (MessageManager.QuestionOKCancel(Resources.MessageQuestionRemoveRuby) == MessageBoxResult.Cancel)
            {
                // Cancel leaves the files unchanged; OK continues to the file-level removal.
                return;
            }

            // ファイル上のルビを一括削除
            AutoRemoveRuby();

        }
    }
}
