/*
 * Turns the areas selected in the PDF viewer into a series of numbered XHTML files in a temporary
 * folder, doing the work on a background worker behind a progress dialog. Exec opens the dialog
 * with the content settings, and the dialog's worker runs Convert. Convert orders the import areas
 * by page and area number, pairing facing pages in double-page mode, and groups them with
 * CreateList. It then takes each area's text from OCR or from its stored HtmlData and builds XHTML
 * elements from it. CreateList runs before the first progress report because it sets the static
 * progress divisor. The progress dialog, the progress divisor and the OCR cancel flag are static
 * and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.IO;
using Velvevio.Renlevan.Authoring.DialogWindows;
using Velvevio.Renlevan.Authoring.PDFViewer;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using System.ComponentModel;
using Velvevio.Utility.Content;
using static Velvevio.Utility.Content.ContentConverter;

namespace Velvevio.Renlevan.Authoring.Utility {
    /// <summary>
    /// PdfドキュメントをIbukiDAisyのサブセットにインポートします。<br/>
    /// </summary>
    public class PdfDocImport {
        /// <summary>
        /// Shared progress dialog; each Exec call replaces it with a new instance.
        /// </summary>
        public static ProgressDialog ProgressBar = null;

        /// <summary>
        /// 進捗バー用変数
        /// 範囲指定の数(目次を作成する分を含める)
        /// </summary>
        static int basePercentProgress = 0;

        /// <summary>
        /// Backing field for ComparOCRCancell. Convert checks it after each OCR read and after each
        /// area, and resets it to false when it stops because of it.
        /// </summary>
        private static bool comparOCRCancell;
        /// <summary>
        /// 比較OCRキャンセルフラグ
        /// </summary>
        public static bool ComparOCRCancell {
            get {
                return PdfDocImport.comparOCRCancell;
            }
            set {
                PdfDocImport.comparOCRCancell = value;
            }
        }

        /// <summary>
        /// インポートダイアログからインポートボタンが押された際の処理を実行
        /// </summary>
        /// <returns>true/false</returns>
        public bool Exec() {
            // Returned as the result; the finally block deletes the generated .html files only
            // when this is false.
            bool finish = true;
            ProgressBar = new ProgressDialog();
            ProgressBar.Title = Resources.PdfViewerProgressDialogTitle;
            ProgressBar.txtMessage.Text = Resources.PdfViewerProgressMessageCaption;

            // Convert runs as the dialog's DoWork handler and expects args below to arrive as its
            // DoWorkEventArgs.Argument.
            ProgressBar.DoWork += Convert;

            // マルチシーンプロパティ等のユーザ設定情報をインポート処理用のデータセットに設定
            ContentConverterArgs args = new ContentConverterArgs();
            // The content info supplies the document language; Convert falls back to Japanese when
            // it is null.
            args.Info.CntInfo = DaisyAuthoringSingleton.Instance.GetContentInfo();

            try {
                // A false return means the work did not end normally. Cancel becomes a cancel
                // error, Ignore becomes an execution error, and any other result rethrows the
                // exception held in ResultArgument.
                if (ProgressBar.ShowDialog(false, Resources.ProgressDialogImportTitle, Resources.PdfViewerImportProcessMessage, 100, args) == false) {
                    switch (ProgressBar.Result) {
                        case System.Windows.Forms.DialogResult.Cancel:
                            throw new CommandExecuteException(Commands.ExecuteErrorType.Cancel);
                        case System.Windows.Forms.DialogResult.Ignore: 
                            throw new CommandExecuteException(Commands.ExecuteErrorType.ExecuteError);
                        default:
                            throw (Exception)ProgressBar.ResultArgument;
                    }
                }
            } finally {
                //作成した.htmlファイルを全て削除
                if (finish == false) {
                    // Deletes every .html file in the temp import folder, including files left by
                    // earlier runs.
                    DirectoryInfo ediHtmlDI = new DirectoryInfo(Path.Combine(CommonFunctions.GetTempPath(), Resources.PdfViewerTmpFolderName));
                    foreach (var htmlFile in ediHtmlDI.GetFiles("*.html")) {
                        htmlFile.Delete();
                    }
                }
            }
            return finish;
        }

        private static void Convert(object sender, DoWorkEventArgs args) {
            // Counts processed areas, with a linked pair counting twice; it is the numerator of
            // the progress percentage.
            int convertCount = 0; 
            // Numbers the output files through the "00#" format, so group 1 writes 001.html and
            // group 10 writes 010.html.
            int xhtmlSectionCounter = 1;
            // True marks success; the loops check it after each area and after each group.
            args.Result = true;

            // Holds the latest OCR result and is reused from one area to the next.
            string text = string.Empty;

            PdfDocAccess pdfAccess = new PdfDocAccess();

            // マルチシーンプロパティ等のユーザ設定情報をインポート処理用のデータセットに設定
            ContentConverterArgs ccArgs = (ContentConverterArgs)args.Argument;

            try {
                // The sender is the dialog's BackgroundWorker, used for ReportProgress and
                // CancellationPending.
                BackgroundWorker backgroundWorker = (BackgroundWorker)sender; //進捗バーを回すスレッド
                //--- ビューモデル
                PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
                PdfViewerRibbonViewModel pdfViewerRibbonViewModel = WindowStateManager.PdfViewerRibbonViewModel;
                ImportManageDialogViewModel importManageDialogViewModel = WindowStateManager.ImportManageDialogViewModel;
                //--- リスト
                List<PdfEditInfo> areaList = pdfViewerViewModel.PdfManager.ImportList;
                //--- ページ数
                int pageCount = pdfViewerViewModel.PdfManager.LastPageNumber;

                // DPI handed to every Read call.
                int ImageDpi = importManageDialogViewModel.ImageDpi;
                
                //--- 実行リスト
                List<PdfEditInfo> workList = new List<PdfEditInfo>();

                //作業リストに対象のエリアを格納
                if (pdfViewerRibbonViewModel.IsDoublePage == false) {
                    //見開きでない
                    foreach (var areaItem in
                                from x in areaList orderby x.PageNumber, x.OrderManagedNumber select x) {
                        // Single-page mode: areas are ordered by page, then by their managed order
                        // number within the page.
                        workList.Add(areaItem);
                    }
                } else {
                    //見開き
                    if (pdfViewerRibbonViewModel.IsCoverAnother == false) {
                        //表紙は抜かない
                        for (int page = 1; page <= pageCount; page += 2) {
                            //内部エリア番号順、ページ順でソートして作業リストに追加
                            foreach (var areaItem in
                                        from x in areaList where x.PageNumber == page | x.PageNumber == (page + 1) orderby x.OrderManagedNumber, x.PageNumber select x) {
                                // Double-page mode without a separate cover pairs pages (1,2),
                                // (3,4) and so on. Inside a spread, areas are sorted by order
                                // number first, so the two pages interleave by number, with page
                                // number breaking ties. With 5 pages the spreads are (1,2), (3,4)
                                // and (5,6), and page 6 matches nothing.
                                workList.Add(areaItem);
                            }
                        }
                    } else {
                        //表紙は抜く
                        foreach (var areaItem in
                                    from x in areaList where x.PageNumber == 1 orderby x.OrderManagedNumber, x.PageNumber select x) {
                            // With the cover set apart, page 1 is emitted alone first.
                            workList.Add(areaItem);
                        }
                        // The remaining spreads start at page 2: (2,3), (4,5) and so on. Areas
                        // with equal order numbers keep their input order because LINQ orderby is
                        // stable.
                        for (int page = 2; page <= pageCount; page += 2) {
                            //内部エリア番号順でソートして作業リストに追加
                            foreach (var areaItem in
                                        from x in areaList where x.PageNumber == page | x.PageNumber == (page + 1) orderby x.OrderManagedNumber select x) {
                                workList.Add(areaItem);
                            }
                        }
                    }
                }

                //生成したリストに従って、文章化する
                foreach (List<PdfEditInfo> areaInPage in CreateList(workList)) {
                    // Set when this group emits a heading. It decides whether the whole XHTML
                    // document or only the inner markup of the section is written.
                    bool AddHead = false;
                    // Each group gets its own file in the temp folder. The file is overwritten
                    // rather than appended to and is written as UTF-8.
                    using (StreamWriter resultFile = new StreamWriter(
                                                        new DirectoryInfo(Path.Combine(CommonFunctions.GetTempPath(), Resources.PdfViewerTmpFolderName)).FullName
                                                        + "/" + xhtmlSectionCounter.ToString("00#") + ".html"
                                                        , false
                                                        , Encoding.UTF8)) {
                        // All elements below are created in the XHTML namespace.
                        XNamespace aw = "http://www.w3.org/1999/xhtml";
                        //<html xmlns="http://www.w3.org/1999/xhtml">
                        XDocument xDoc = new XDocument(new XDeclaration("1.0", "utf-8", null));
                        // Puts the html doctype ahead of the root element, which is added later.
                        xDoc.AddFirst(new XDocumentType("html", null, null, null));


                        XElement xHtml = new XElement(aw + "html");
                        xHtml.SetAttributeValue(XNamespace.Xmlns + "epub", "http://www.idpf.org/2007/ops");
                        if (ccArgs.Info.CntInfo == null) {
                            xHtml.SetAttributeValue("lang", "ja");                     // ※ Html5での文書言語の宣言
                            xHtml.SetAttributeValue(XNamespace.Xml + "lang", "ja");    // ※ Xhtmlでの文書言語の宣言
                        } else {
                            xHtml.SetAttributeValue("lang", ccArgs.Info.CntInfo.Language);                     // ※ Html5での文書言語の宣言
                            xHtml.SetAttributeValue(XNamespace.Xml + "lang", ccArgs.Info.CntInfo.Language);    // ※ Xhtmlでの文書言語の宣言
                        }
                        // Also writes xmlns as a plain attribute, matching the namespace the
                        // elements already use.
                        xHtml.SetAttributeValue("xmlns", "http://www.w3.org/1999/xhtml");


                        XElement xHead = new XElement(aw + "head");

                        XElement xMeta = new XElement(aw + "meta");
                        xMeta.SetAttributeValue("charset", "UTF-8");

                        XElement xLinkStyleH = new XElement(aw + "link");
                        xLinkStyleH.SetAttributeValue("rel", "stylesheet");
                        xLinkStyleH.SetAttributeValue("href", "../styles/ebook_style_h.css");
                        xLinkStyleH.SetAttributeValue("type", "text/css");
                        xLinkStyleH.SetAttributeValue("class", "horizontal");
                        xLinkStyleH.SetAttributeValue("title", "横組");

                        XElement xLinkStyleV = new XElement(aw + "link");
                        xLinkStyleV.SetAttributeValue("rel", "stylesheet");
                        xLinkStyleV.SetAttributeValue("href", "../styles/ebook_style_v.css");
                        xLinkStyleV.SetAttributeValue("type", "text/css");
                        xLinkStyleV.SetAttributeValue("class", "vertical");
                        xLinkStyleV.SetAttributeValue("title", "縦組");

                        XElement xTitle = new XElement(aw + "title");
                        xTitle.Value = "xxx";

                        XElement xBody = new XElement(aw + "body");
                        // Marks the body as editable.
                        xBody.SetAttributeValue("contenteditable", "true");

                        XElement xSection = new XElement(aw + "section");

                        //エレメントの追加

                        xDoc.Add(xHtml);
                        xHtml.Add(xHead);
                        xHead.Add(xMeta);

                        // The horizontal and vertical stylesheet links are added only when the
                        // InputLanguage setting is 0.
                        if (Settings.Default.InputLanguage == 0) {
                            xHead.Add(xLinkStyleH);
                            xHead.Add(xLinkStyleV);
                        }

                        xHead.Add(xTitle);
                        xHtml.Add(xBody);
                        xBody.Add(xSection);

                        // When an area links to the next one, i advances by two. The partner is
                        // read together with it through readEntryArea and is not processed again
                        // on its own.
                        for (int i = 0; i < areaInPage.Count; i++) {
                            List<PdfEditInfo> readEntryArea = new List<PdfEditInfo>();
                            readEntryArea.Add(areaInPage[i]);
                            // A link joins an area only to the area directly after it in the
                            // group.
                            if (i + 1 < areaInPage.Count && areaInPage[i].LinkAreaID == areaInPage[i + 1].AreaID) {
                                //リンク指定されている.
                                //結合対象のエリアも文章に追加.
                                readEntryArea.Add(areaInPage[i + 1]);
                                i++;
                                convertCount++;
                            }

                            //見出し
                            if (importManageDialogViewModel.IsTopAreaInsertHeading == true) {
                                importManageDialogViewModel.IsTopAreaInsertHeading = false;
                                AddHead = true;
                                foreach (XElement xCell in pdfAccess.Tohtml(PdfAreaTypeEnum.Heading, Settings.Default.DefaultHeadingText, 0)) {
                                    xSection.Add(xCell);
                                }
                            }


                            //見出しエリア，または見出しに変更するテキストの読み込み
                            if (areaInPage[i].AreaType == PdfAreaTypeEnum.Heading || (areaInPage[i].AreaType == PdfAreaTypeEnum.Text && importManageDialogViewModel.IsTopAreaChangeHeading == true)) {
                                List<XElement> workHeadingEntries = new List<XElement>();
                                AddHead = true;
                                //<<OCR読み取り
                                if (areaInPage[i].HtmlData.Length == 0) {
                                    // ここでOCRの文字読み取りを呼び出し
                                    text = pdfAccess.Read(readEntryArea, ImageDpi);//範囲内の文字読み取り
                                    if (PdfDocImport.comparOCRCancell == false) {
                                        if (text.Length == 0) {
                                            // An empty OCR result still yields a heading, using
                                            // the default heading text.
                                            text = Settings.Default.DefaultHeadingText;
                                        }
                                        //文章化
                                        workHeadingEntries = pdfAccess.Tohtml(PdfAreaTypeEnum.Heading, text, 0);
                                    }
                                } else {
                                    // Normalizes line breaks to CRLF. CRLF is first reduced to LF
                                    // and every LF is then expanded, so existing pairs are not
                                    // doubled; for example "a\r\nb\nc" becomes "a\r\nb\r\nc".
                                    areaInPage[i].HtmlData = areaInPage[i].HtmlData.Replace("\r\n", "\n");
                                    areaInPage[i].HtmlData = areaInPage[i].HtmlData.Replace("\n", "\r\n");
                                    //見出し
                                    workHeadingEntries = pdfAccess.Tohtml(PdfAreaTypeEnum.Heading, areaInPage[i].HtmlData,0);
                                }

                                foreach (XElement xCell in workHeadingEntries) {
                                    xSection.Add(xCell);
                                }
                                // After a heading area is handled while the flag is set, the flag
                                // is cleared and continue skips the Text branch, the progress
                                // report and the cancel check for this area.
                                if (importManageDialogViewModel.IsTopAreaChangeHeading == true) {
                                    importManageDialogViewModel.IsTopAreaChangeHeading = false;//フラグ戻す
                                    continue;//次へ飛ばす
                                }


                            }
                            // A Text area that was not turned into a heading becomes body text.
                            if (areaInPage[i].AreaType == PdfAreaTypeEnum.Text) {
                                List<XElement> workEntries = new List<XElement>();
                                //<<OCR読み取り
                                if (areaInPage[i].HtmlData.Length == 0) {
                                    text = pdfAccess.Read(readEntryArea, ImageDpi);//範囲内の文字読み取り
                                    if (PdfDocImport.comparOCRCancell == false) {
                                        if (text.Length == 0) {
                                            // An empty OCR result drops the area. Through continue
                                            // it also skips the area's progress report and cancel
                                            // check.
                                            continue;
                                        } 
                                        int textCount = areaInPage.Select(x => x.AreaType == PdfAreaTypeEnum.Text || x.AreaType == PdfAreaTypeEnum.Heading).Count(); ;
                                        //文章化
                                        workEntries = pdfAccess.Tohtml(readEntryArea[0].AreaType, text, textCount);
                                    }
                                } else {
                                    areaInPage[i].HtmlData = areaInPage[i].HtmlData.Replace("\r\n", "\n");
                                    areaInPage[i].HtmlData = areaInPage[i].HtmlData.Replace("\n", "\r\n");
                                    // An area whose stored text is empty after normalizing adds
                                    // nothing.
                                    if (areaInPage[i].HtmlData.Length == 0) {
                                        continue;
                                    }
                                    //文章化
                                    workEntries = pdfAccess.Tohtml(readEntryArea[0].AreaType, areaInPage[i].HtmlData, areaInPage.Count());
                                }
                                    //結合
                                foreach (XElement xCell in workEntries) {
                                    xSection.Add(xCell);
                                }
                            }


                            // Image areas also go through Read. The returned text is formatted
                            // with the Image type and skipped when it is empty.
                            if (areaInPage[i].AreaType == PdfAreaTypeEnum.Image) {
                                text = pdfAccess.Read(readEntryArea, ImageDpi);//範囲内の文字読み取り

                                if (text.Length == 0) {
                                    continue;
                                }
                                List<XElement> workEntries = pdfAccess.Tohtml(readEntryArea[0].AreaType, text, 0);//整形文章化
                                foreach (XElement xCell in workEntries) {
                                    xSection.Add(xCell);
                                }
                            }

                            // Progress is convertCount * 100 / basePercentProgress with integer
                            // division; after 3 counted areas out of 8 work items, 300 / 8 = 37.
                            convertCount++;
                            backgroundWorker.ReportProgress((convertCount * 100) / basePercentProgress);
                            if ((bool)args.Result == false) break;

                            // Either the dialog's cancel or the OCR cancel flag stops the group.
                            // The OCR flag is reset so the next import does not start out
                            // cancelled.
                            if (backgroundWorker.CancellationPending || PdfDocImport.comparOCRCancell) {
                                args.Cancel = true;
                                PdfDocImport.comparOCRCancell = false;
                                break;
                            }
                        }

                        // キャンセルの検出
                        if (args.Cancel == true || (bool)args.Result == false) {
                            // Stops all later groups. This group's file was already created by the
                            // StreamWriter but receives no content.
                            break;
                        }

                        //XhtmlをStringに格納
                        StringBuilder stringBuilder = new StringBuilder();
                        try {
                            // Serializes without indentation. An ArgumentException here is treated
                            // as text that cannot be stored.
                            xDoc.Save(new StringWriter(stringBuilder), SaveOptions.DisableFormatting);
                        } catch (ArgumentException) {
                            //取り込めない文字が含まれているため、読み取り結果をクリア
                            foreach (var workItem in workList) {
                                // Clears the stored read results and text-check flags of every
                                // imported area in the whole work list, not just this group. The
                                // error message is thrown afterward.
                                if (workItem.IsImport) {
                                    workItem.HtmlData = string.Empty;
                                    workItem.IsCheckText = false;
                                }
                            }
                            throw new Exception(Resources.PdfViewerNoImportCharErrorMessage);
                        }
                        String xhtmlString = stringBuilder.ToString();
                        // The declaration written through a StringWriter names utf-16. It is
                        // switched to utf-8 to match the file's encoding.
                        xhtmlString = xhtmlString.Replace("utf-16", "utf-8");

                        if (AddHead) {
                            resultFile.Write(xhtmlString);
                            AddHead = false;
                        } else {
                            // A group without a heading writes only the markup between <section>
                            // and </section>. An empty section serializes as <section />, so both
                            // IndexOf calls return -1: indexStart becomes 8 and indexEnd becomes
                            // -9, and nothing is written.
                            Int32 indexStart = xhtmlString.IndexOf("<section>") + ("<section>").Length;
                            var indexEnd = xhtmlString.IndexOf("</section>") - indexStart;
                            string sectionContent = string.Empty;
                            if (indexEnd > 0) {
                                sectionContent = xhtmlString.Substring(indexStart, indexEnd);
                            }
                            resultFile.Write(sectionContent);
                        }

                        // Advances only after a file was written; the cancel break above leaves it
                        // unchanged.
                        xhtmlSectionCounter++;
                    }
                }//テキスト化が終了
            } catch (Exception E) {
                throw E;
            }
        }

        /// <summary>
        /// Cuts the ordered work list into groups, each starting at a Heading area, and keeps only
        /// imported areas within the page count. In double-page mode, an area linked to a later
        /// area on the same page with a higher order number is placed right before that partner,
        /// and the partner is not added again. It also stores the total item count, imported or
        /// not, as the progress divisor.
        /// </summary>
        private static List<List<PdfEditInfo>> CreateList(List<PdfEditInfo> areaList) {
            // Counts every item, including skipped ones. After the increment it also equals the
            // index just past the current item, where the partner search starts.
            int workCounter = 0;//ブロック数取得用
            
            PdfViewerViewModel pdfViewerViewModel = WindowStateManager.PdfViewerViewModel;
            PdfViewerRibbonViewModel pdfViewerRibbonViewModel = WindowStateManager.PdfViewerRibbonViewModel;
            PdfDocAccess pdfAccess = pdfViewerViewModel.PdfDocAccess;
            //まず,ページごとに信頼度評価リスト作り, 
            // <信頼度評価><ページ順ソート><ページごとにリンク指定エリア結合><エリア番号ソート>
            List<List<PdfEditInfo>> readList = new List<List<PdfEditInfo>>();//これがページ分作られる．
            List<PdfEditInfo> workEntries = new List<PdfEditInfo>();//ページごとに作って，ブロックごとに細分化

            int pageCount = pdfViewerViewModel.PdfManager.LastPageNumber;

            // True right after a partner is joined, so the next area does not start a new group
            // even when it is a Heading.
            bool combineFlag = false;
            // Partners already placed by a join; they are skipped when the loop reaches them.
            List<PdfEditInfo> combinedList = new List<PdfEditInfo>();//結合済みのエントリ

            foreach (var areaItem in areaList) {
                workCounter++;//作業数カウント

                //見開く
                if (areaItem.PageNumber <= pageCount && areaItem.IsImport) {
                    if (combineFlag == false && areaItem.AreaType == PdfAreaTypeEnum.Heading) { //見出し
                        // A Heading closes the current group; only non-empty groups are kept.
                        if (workEntries.Count > 0) readList.Add(workEntries);
                        workEntries = new List<PdfEditInfo>();//ブロック細切れにしたものを格納
                    }
                    combineFlag = false;
                    if (combinedList.Contains(areaItem)) continue;

                    //見開きで挿入する場合
                    if (pdfViewerRibbonViewModel.IsDoublePage && areaItem.LinkAreaID != -1) {
                        for (int i = workCounter; i < areaList.Count; i++) {
                            if (areaItem.LinkAreaID == areaList[i].AreaID) {
                                // Joining only goes forward: the partner needs a higher order
                                // number.
                                if (areaItem.OrderManagedNumber >= areaList[i].OrderManagedNumber) {
                                    //IDが,結合先よりも小さくない
                                    break;
                                }
                                //念のため
                                workEntries.Add(areaItem);

                                // No join when the partner is not imported or is not on the same
                                // page as the area.
                                if (areaList[i].IsImport == false || pdfViewerViewModel.PdfManager.GetAreaListInPage(areaItem.PageNumber).IndexOf(areaList[i]) <= -1) {
                                    //重複読み込み回避，「読み込み」が行われていないエントリは結合しない
                                    break;
                                }
                                workEntries.Add(areaList[i]);
                                combinedList.Add(areaList[i]);
                                combineFlag = true;
                                break;
                            }
                        }

                        if (combineFlag == false && workEntries.Find(a => a.AreaID == areaItem.AreaID) == null) {
                            workEntries.Add(areaItem);
                        }
                    } else {
                        workEntries.Add(areaItem);
                    }
                }
            }

            // Keeps the last open group.
            if (workEntries.Count > 0) readList.Add(workEntries);

            // Includes items filtered out above, so the divisor can exceed the number of areas
            // actually reported.
            basePercentProgress = workCounter;
            
            return readList;
        }
    }
}
