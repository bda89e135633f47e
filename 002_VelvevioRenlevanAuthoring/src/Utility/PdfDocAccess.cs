/*
 * Reads text and images out of areas selected on a PDF page and turns them into import text or an
 * image reference. For text areas, character boxes inside the selection are taken from the page
 * view control and sorted into lines along computed base lines. Ruby characters are then attached
 * to the parent characters they sit over or beside, and the result is serialized to an
 * intermediate JSON form and flattened into lines with ｜word《ruby》 markup. When no usable
 * characters are found, the area is rendered to a temporary image and passed to an OCR engine, and
 * a comparison dialog lets the user accept or edit the text. Image areas are rendered, clipped to
 * a rectangle, ellipse or polygon, joined side by side when two areas are given, and shrunk until
 * the PNG fits a byte limit. The static fields ocrimg and ocrtext carry the image path and text
 * between the OCR step, the dialog and the callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;

namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// Each public call works on a list of one or two PdfEditInfo areas; when a second area is
    /// present it is the linked area, and its text results are kept equal to the first area's.
    /// </summary>
    public class PdfDocAccess
    {
        /// <summary>
        /// ルビ文字と親文字の切り分け係数
        /// </summary>
        private const double RubyCharaBorder = 0.7;

        /// <summary>
        /// Used only by CreateBaseLineForOcr in the role RubyCharaBorder plays for PDF text: a
        /// character is a parent on a line when its height (horizontal) or width (vertical) exceeds
        /// 0.6 of the dominant size, e.g. a dominant size of 20 gives a threshold of 12.
        /// </summary>
        private const double RubyCharaBorderForOCR = 0.6;

        /// <summary>
        /// ルビ群と親文字の切り分け係数
        /// </summary>
        private const double RubyGroupBorder = 0.3;

        /// <summary>
        /// 誤ルビ検出防止係数
        /// </summary>
        private const double RubyEnableBorder = 2.0;

        /// <summary>
        /// 白塗り率
        /// </summary>
        private const double WhiteRate = 100.0;

        /// <summary>
        /// 選択矩形面積
        /// </summary>
        private const double SelectRectBorder = 0.8;

        /// <summary>
        /// エリア拡張率
        /// </summary>
        private const double Expansion = 1.0;

        /// <summary>
        /// 取り込みものである
        /// </summary>
        private const bool FromPdfimage = false;

        #region 定義

        /// <summary>
        /// HTML変換機能
        /// </summary>
        private HtmlConvert htmlConvert;
        /// <summary>
        /// Taken from the window state manager at construction and refreshed by GetCharacterInfo;
        /// supplies shape conversion, coordinate mapping, page rendering and text extraction.
        /// </summary>
        private Velvevio.Renlevan.Authoring.PDFViewer.FileViewWindowViewModel fileVM;
        /// <summary>
        /// Supplies the PdfManager that creates, copies and combines bitmaps in the image methods.
        /// </summary>
        private Velvevio.Renlevan.Authoring.PDFViewer.PdfViewerViewModel pdfVM;
        /// <summary>
        /// Static, so the path written by one instance is read by the static Compar and by every
        /// other instance.
        /// </summary>
        private static string ocrimg = string.Empty;
        /// <summary>
        /// Text handed to and returned from the comparison dialog; Compar empties it when the user
        /// cancels, which callers read as nothing to apply.
        /// </summary>
        private static string ocrtext = string.Empty;

        #endregion 定義

        #region コンストラクタ

        /// <summary>
        /// Sets sentence separators on the converter from a newly built separation dialog view
        /// model, and sets the static mono-ruby switch and delegate on RubyExtensions, which affect
        /// later conversions process-wide and not only this instance.
        /// </summary>
        public PdfDocAccess()
        {
            // The converter is created before its separators are set, and Tohtml relies on both.
            htmlConvert = new HtmlConvert();
            var separateVM = new Velvevio.Renlevan.Authoring.PDFViewer.PdfImportSeparateDialogViewModel();
            htmlConvert.SetSentenceSeparate(separateVM.SeparateStrings);

            Velvevio.Renlevan.Authoring.PDFViewer.ImportManageDialogViewModel importManageVM = null;
            // Uses the live import management view model when one exists so its current mono-ruby
            // choice is applied; otherwise a new one provides its default.
            if (Commons.WindowStateManager.ImportManageDialogViewModel != null)
            {
                importManageVM = Commons.WindowStateManager.ImportManageDialogViewModel;
            }
            else
            {
                importManageVM = new Velvevio.Renlevan.Authoring.PDFViewer.ImportManageDialogViewModel();
            }

            Velvevio.Utility.Content.Single.Authoring.Html.RubyExtensions.IsMonoRuby = importManageVM.IsRubyMono;
            // The delegate points at StyleCommands.GetMonoRubySet, so ruby handling in
            // RubyExtensions calls back into the style commands.
            Velvevio.Utility.Content.Single.Authoring.Html.RubyExtensions.GetMonoRuby = new Velvevio.Utility.Content.Single.Authoring.Html.GetMonoRubyDelegate(Commands.StyleCommands.GetMonoRubySet);
            // Cached references; GetCharacterInfo reads fileVM again from the window state manager
            // before extracting characters.
            fileVM = Commons.WindowStateManager.FileViewWindowViewModel;
            pdfVM = Commons.WindowStateManager.PdfViewerViewModel;
            this.ocrCnveter = new ConverterOCR2Text();
        }
        #endregion コンストラクタ

        #region プロパティ

        /// <summary>
        /// Returns the converter built in the constructor; no other code replaces it.
        /// </summary>
        public ConverterOCR2Text OcrCnveter
        {
            get { return ocrCnveter; }
        }

        /// <summary>
        /// テキスト文字列を取得する
        /// </summary>
        /// <param name="convertArea">Pdf編集対象エリア情報</param>
        /// <param name="dpi">画像の解像度</param>
        /// <returns> テキスト文字列</returns>
        public string Read(List<Velvevio.Renlevan.Authoring.PDFViewer.PdfEditInfo> convertArea, int dpi)
        {
            // Only the first area's type picks the branch. A Section or Text area is read only
            // while IsCheckText is false, whereas an Image area is rendered again on every call.
            string rtnText = string.Empty;
            bool isOcr = false; //true=OCR文字,false=PDFテンプレート文章
            // Section branch: text is extracted or recognised, passed through
            // IncompatibleCode.RemoveCode, and written to HtmlData of the first area and of the
            // linked area when there is one.
            if ((convertArea[0].AreaType == Velvevio.Renlevan.Authoring.PDFViewer.PdfAreaTypeEnum.Section) && (!convertArea[0].IsCheckText))
            {
                bool deleteSpace = true;
                // ReadText may fall back to OCR and show the comparison dialog before it returns.
                rtnText = ReadText(deleteSpace, convertArea, out isOcr, false);

                Velvevio.Utility.Content.Access.Text.IncompatibleCode.RemoveCode(ref rtnText);

                convertArea[0].HtmlData = rtnText;
                // IsCheckText is set only for non-empty text, so an area that yielded nothing is
                // read again on the next call.
                if (rtnText.Length > 0)
                {
                    convertArea[0].IsCheckText = true;
                }

                //関連エリアに同じデータを設定
                if (convertArea.Count > 1)
                {
                    convertArea[1].HtmlData = rtnText;
                    if (rtnText.Length > 0)
                    {
                        convertArea[1].IsCheckText = true;
                    }
                }

                //テキスト情報ゼロかつ画像ゼロだったら取り込み対象から外す
                if (rtnText.Length == 0)
                {
                    // Only the first area is marked as not imported when nothing was read; the
                    // linked area keeps its flag.
                    convertArea[0].IsImported = false;
                }
            }

            // Text branch, with the same steps as the Section branch; the two differ only in the
            // area type they match.
            if ((convertArea[0].AreaType == Velvevio.Renlevan.Authoring.PDFViewer.PdfAreaTypeEnum.Text) && (!convertArea[0].IsCheckText))
            {
                bool deleteSpace = true;
                rtnText = ReadText(deleteSpace, convertArea, out isOcr, false);

                Velvevio.Utility.Content.Access.Text.IncompatibleCode.RemoveCode(ref rtnText);

                convertArea[0].HtmlData = rtnText;
                if (rtnText.Length > 0)
                {
                    convertArea[0].IsCheckText = true;
                }

                //関連エリアに同じデータを設定
                if (convertArea.Count > 1)
                {
                    convertArea[1].HtmlData = rtnText;
                    if (rtnText.Length > 0)
                    {
                        convertArea[1].IsCheckText = true;
                    }
                }

                //テキスト情報ゼロかつ画像ゼロだったら取り込み対象から外す
                if (rtnText.Length == 0)
                {
                    convertArea[0].IsImported = false;
                }
            }

            if (convertArea[0].AreaType == Velvevio.Renlevan.Authoring.PDFViewer.PdfAreaTypeEnum.Image)
            {
                string cvrFile = string.Empty;
                string cvrImgPath = string.Empty;

                //取り込み画像を作成
                GetImgFilename(ref cvrFile, ref cvrImgPath);
                ResultGetImage stuReadImage = ReadImage(convertArea, cvrFile, dpi, false);
                // The result has the form name@height@width, e.g. a 640 by 480 render named x.png
                // gives "x.png@480@640". The temporary file is not deleted here, because the
                // returned name refers to it.
                rtnText = string.Format("{0}@{1}@{2}", cvrImgPath, stuReadImage.Height, stuReadImage.Width);
            }
            return rtnText;
        }

        /// <summary>
        /// Maps the area type to one HtmlConvert call: Section text to ToSection, Text to ToSpan
        /// with elemntCount, and Image strings from Read to ToFigure. Returns null for empty text
        /// or any other type, so callers must handle null.
        /// </summary>
        public List<System.Xml.Linq.XElement> Tohtml(Velvevio.Renlevan.Authoring.PDFViewer.PdfAreaTypeEnum type, string text, int elemntCount)
        {
            List<System.Xml.Linq.XElement> rtn = null;
            if ((type == Velvevio.Renlevan.Authoring.PDFViewer.PdfAreaTypeEnum.Section) && text.Length > 0)
            {
                rtn = htmlConvert.ToSection(text);
            }

            if ((type == Velvevio.Renlevan.Authoring.PDFViewer.PdfAreaTypeEnum.Text) && text.Length > 0)
            {
                rtn = htmlConvert.ToSpan(text, elemntCount);
            }

            if ((type == Velvevio.Renlevan.Authoring.PDFViewer.PdfAreaTypeEnum.Image) && text.Length > 0)
            {
                rtn = htmlConvert.ToFigure(text);
            }
            return rtn;
        }

        /// <summary>
        /// OCRで取得した文字情報から文章を再構成する
        /// </summary>
        /// <param name="characterList">文字情報リスト</param>
        /// <param name="isRuby">True=ルビを付加する</param>
        /// <returns>文章データ</returns>
        public string CompositionForOCR(List<PdfTextInfo> characterList, bool isRuby)
        {
            // The whole OCR character list is treated as one area; LayoutCheckForOcr decides
            // horizontal or vertical, and for an empty list it returns true.
            List<List<PdfTextInfo>> areaList = new List<List<PdfTextInfo>>();
            string rtnText = string.Empty;
            bool isLayout = LayoutCheckForOcr(characterList);

            if (characterList.Count > 0)
            {
                areaList.Add(characterList);
            }

            if (areaList.Count > 0)
            {
                // Composition runs with isOcr true, which skips reordering by centre point and
                // uses CreateBaseLineForOcr; CnvFromJson keeps leading spaces because delSpace is
                // false.
                rtnText = CnvFromJson(DocumentComposition(areaList, isLayout, true), false, isRuby);
            }
            return rtnText;
        }

        /// <summary>
        /// 取り込みテキストの精査を行う
        /// </summary>
        /// <param name="editInfo">Pdf編集対象エリア情報</param>
        public void TextConfirm(List<Velvevio.Renlevan.Authoring.PDFViewer.PdfEditInfo> editInfo)
        {
            // ribbonVM supplies the resolution the crop is rendered at.
            Velvevio.Renlevan.Authoring.PDFViewer.PdfViewerRibbonViewModel ribbonVM = Commons.WindowStateManager.PdfViewerRibbonViewModel;
            string cvrFile = string.Empty;
            string cvrImgPath = string.Empty;
            bool isOcr = false;
            try
            {
                //取り込み画像を作成
                GetImgFilename(ref cvrFile, ref cvrImgPath);
                ReadImage(editInfo, cvrFile, ribbonVM.OcrDpi, false);

                // A new ImportOCRViewModel replaces whatever the window state manager held before
                // any dialog opens.
                Commons.WindowStateManager.ImportOCRViewModel = new ImportOCRViewModel();
                Commons.WindowStateManager.ImportOCRViewModel.DialogTitle = Properties.Resources.PdfViewerRibbonHomeCheckTextCaption;

                // Text read earlier is shown directly for confirmation; an empty area is read
                // again first, behind a progress dialog.
                if (editInfo[0].HtmlData.Length > 0)
                {
                    ocrimg = cvrFile;
                    ocrtext = editInfo[0].HtmlData;
                    Compar();
                }
                else
                {
                    // ReadText runs in the dialog's DoWork handler with isTextConfirm true, which
                    // forces character extraction even when OCR recognition is switched on in the
                    // import settings; its out arguments write straight into the static ocrtext
                    // and the local isOcr.
                    Authoring.DialogWindows.ProcessingDialog processingDialog = new Authoring.DialogWindows.ProcessingDialog();
                    processingDialog.DoWork += (sender, args) =>
                    {
                        TextConfirm_DoWork(sender, args, editInfo, out ocrtext, out isOcr);
                    };

                    // A false return with an Abort result means the worker threw; that exception
                    // is rethrown here so the catch blocks below log it and show the OCR error
                    // message.
                    if (!processingDialog.ShowDialog(Properties.Resources.OcrComparDialogTitle, Properties.Resources.RecognizingTextProgressMessage, null)
                        && processingDialog.Result == System.Windows.Forms.DialogResult.Abort)
                    {
                        throw (Exception)processingDialog.ResultArgument;
                    }

                    //OCRでない場合は確認ダイアログを表示
                    if (!isOcr)
                    {
                        // When OCR ran, RecognitOCR has already shown the comparison dialog, so it
                        // is shown here only for text taken from the PDF itself.
                        ocrimg = cvrFile;
                        Compar();
                    }
                }

                //精査したテキストを設定
                if (ocrtext.Length > 0)
                {
                    // ocrtext is empty after a cancel in the dialog, in which case the area keeps
                    // its current text and flag.
                    editInfo[0].HtmlData = ocrtext;
                    editInfo[0].IsCheckText = true;
                    // The linked area is updated only when exactly two areas were passed.
                    if (editInfo.Count == 2)
                    {
                        editInfo[1].HtmlData = ocrtext;
                        editInfo[1].IsCheckText = true;
                    }
                }

                // Compar raises this shared flag on cancel; it is put back to false here once the
                // confirmation is finished.
                if (PdfDocImport.ComparOCRCancell)
                {
                    PdfDocImport.ComparOCRCancell = false;
                }
            }
            catch (OutOfMemoryException ex)
            {
                // ReadImage also turns failed renders and ArgumentException into this exception
                // type, so those cases reach the out-of-memory message too.
                Commons.CommonFunctions.WriteLog(ex);
                MessageManager.Error(Properties.Resources.PdfViewerOutOfMemoryErrorMessage);
            }
            catch (Exception ex)
            {
                Commons.CommonFunctions.WriteLog(ex);
                MessageManager.Error(Properties.Resources.ImportOCRErrorMessage + ex.Message);
            }
            finally
            {
                //一時イメージ削除
                if (File.Exists(cvrFile))
                {
                    // Deletion errors are swallowed so cleanup never replaces the exception being
                    // handled.
                    try
                    {
                        File.Delete(cvrFile);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 構成分析で取得した文字列をもとに文章を再構成する
        /// </summary>
        /// <param name="jsonText">JSON文字列情報</param>
        /// <param name="delSpace">True=改行文字の前にあるスペースを除去する、False=空白文字をそのままとする </param>
        /// <param name="isRuby">True=ルビを付加する</param>
        /// <returns>文章データ</returns>
        private string CnvFromJson(string jsonText, bool delSpace, bool isRuby)
        {
            // Reads back the JSON written by DocumentComposition; only the first page entry of the
            // first Emb element is used, and its Kind selects what is produced.
            StringBuilder cnv = new StringBuilder();
            StringBuilder sentence = new StringBuilder();
            // The serializer type must match the one used when writing, or ReadObject cannot map
            // the fields.
            DataContractJsonSerializer jso = new DataContractJsonSerializer(typeof(OutJson.OutText));

            MemoryStream ms1 = new MemoryStream(Encoding.UTF8.GetBytes(jsonText));
            OutJson.OutText json = (OutJson.OutText)jso.ReadObject(ms1);
            List<OutJson.OutArea> outArea = json.Emb[0].Page;

            // Only "text" produces output; "image" or any other kind returns an empty string.
            switch (outArea[0].Kind)
            {
                case "text":
                    {
                        // Each Line becomes one output line ending in CRLF, including the last
                        // one.
                        for (Int32 i = 0; i < outArea[0].Line.Count; ++i)
                        {
                            //文章を連結
                            OutJson.OutSentence line = outArea[0].Line[i];
                            // The builder is reused per line, so it is cleared rather than
                            // recreated.
                            sentence.Length = 0;

                            for (Int32 j = 0; j < line.Sentence.Count; ++j)
                            {
                                //ルビがあるかどうか
                                if (line.Sentence[j].Ruby.Length > 0)
                                {
                                    // Ruby is written as ｜word《ruby》 when isRuby is true or the
                                    // PasteSettingStyleRuby setting is on; otherwise only the base
                                    // word is kept and the reading is dropped.
                                    if (isRuby)
                                    {
                                        sentence.AppendFormat("｜{0}《{1}》", line.Sentence[j].Word, line.Sentence[j].Ruby);
                                    }
                                    else if (Velvevio.Renlevan.Authoring.Properties.Settings.Default.PasteSettingStyleRuby)
                                    {
                                        sentence.AppendFormat("｜{0}《{1}》", line.Sentence[j].Word, line.Sentence[j].Ruby);
                                    }
                                    else
                                    {
                                        sentence.Append(line.Sentence[j].Word);
                                    }
                                }
                                else
                                {
                                    sentence.Append(line.Sentence[j].Word);
                                }
                            }

                            //先頭のスペース除去チェック
                            string sentenceData = string.Empty;
                            // With delSpace, leading white space of each line is trimmed; trailing
                            // white space is kept in both cases.
                            if (delSpace)
                            {
                                cnv.Append(sentence.ToString().TrimStart());
                            }
                            else
                            {
                                cnv.Append(sentence.ToString());	//連結文を格納
                            }

                            //改行文字の付加
                            cnv.Append("\r\n");
                        }

                        break;
                    }

                case "image":
                    {
                        //何もしない
                        break;
                    }
            }
            return cnv.ToString();
        }

        #endregion プロパティ

        /// <summary>
        /// インナークラス定義
        /// </summary>
        public class WeightItem
        {
            /// <summary>
            /// Size is a character height (horizontal) or width (vertical), Count how many
            /// characters share it and Weight their product; the base line builders sort by Weight
            /// to find the dominant character size.
            /// </summary>
            public int Size;
            public int Count;
            public int Weight;
        };

        /// <summary>
        /// Created once in the constructor and exposed through OcrCnveter.
        /// </summary>
        private ConverterOCR2Text ocrCnveter;

        //ページ文章合成
        private string DocumentComposition(List<List<PdfTextInfo>> areaList, bool land, bool isOcr)
        {
            // Builds one JSON OutText from all areas. Each area is split into lines by base lines
            // and its characters are classified; unplaced characters are gathered into ruby groups
            // and attached to nearby parent runs, and each line's runs become words with their
            // ruby. The PdfTextInfo objects and the order of each area list are changed in place.
            OutJson.OutText out1 = new OutJson.OutText();
            List<OutJson.OutSentence> sentences = new List<OutJson.OutSentence>();

            // Lines from every area are appended to one sentence list, so two linked areas yield
            // one continuous run of lines.
            foreach (List<PdfTextInfo> oneArea in areaList)
            {
                if (oneArea.Count == 0)
                {
                    continue;
                }

                // Holds boxed int coordinates: y centres for horizontal text, x centres for
                // vertical text. Each PdfTextInfo.BaseLine stores an index into this list, so any
                // reorder or removal must be followed by reassigning those indexes.
                ArrayList baseLine = new ArrayList();

                if (isOcr)
                {
                    CreateBaseLineForOcr(oneArea, land, out baseLine);
                }
                else
                {
                    CreateBaseLine(oneArea, land, out baseLine);
                }
                // Horizontal lines end up in ascending y, top to bottom; vertical columns are
                // reversed so index 0 is the largest x.
                baseLine.Sort();
                if (!land)
                {
                    baseLine.Reverse();
                }

                for (int i = 0; i < oneArea.Count; i++)
                {
                    // The first test matches a blank text or a full-width space. The letter/digit,
                    // hiragana and katakana tests need the whole text to match, while the kanji
                    // and punctuation tests accept a match anywhere, so mixed text such as a kanji
                    // with kana is classed as Kanji.
                    if ((oneArea[i].Text.Trim() == string.Empty) || (oneArea[i].Text == "　"))
                    {
                        oneArea[i].CharaKind = PdfTextInfo.CharaKindCode.Space;
                    }
                    else if (Regex.IsMatch(oneArea[i].Text, @"^[0-9a-zA-Z]+$"))
                    {
                        oneArea[i].CharaKind = PdfTextInfo.CharaKindCode.Alphabet;
                    }
                    else if (Regex.IsMatch(oneArea[i].Text, @"^\p{IsHiragana}+$"))
                    {
                        oneArea[i].CharaKind = PdfTextInfo.CharaKindCode.Hiragana;
                    }
                    else if (Regex.IsMatch(oneArea[i].Text, @"^[\p{IsKatakana}\u31F0-\u31FF\u3099-\u309C\uFF65-\uFF9F]+$"))
                    {
                        oneArea[i].CharaKind = PdfTextInfo.CharaKindCode.Katakana;
                    }
                    else if (Regex.IsMatch(oneArea[i].Text, @"[\p{IsCJKUnifiedIdeographs}\p{IsCJKCompatibilityIdeographs}\p{IsCJKUnifiedIdeographsExtensionA}]|[\uD840-\uD869][\uDC00-\uDFFF]|\uD869[\uDC00-\uDEDF]"))
                    {
                        oneArea[i].CharaKind = PdfTextInfo.CharaKindCode.Kanji;
                    }
                    else if (Regex.IsMatch(oneArea[i].Text, @"[、。，．]"))
                    {
                        oneArea[i].CharaKind = PdfTextInfo.CharaKindCode.Kigou;
                    }
                    else if (Regex.IsMatch(oneArea[i].Text, @"[、-〇]"))
                    {
                        oneArea[i].CharaKind = PdfTextInfo.CharaKindCode.Kigou;
                    }
                    else
                    {
                        oneArea[i].CharaKind = PdfTextInfo.CharaKindCode.None;
                    }
                }

                // Each time a box overlaps a line the counter grows by one and becomes its
                // ParentNo, so placed characters get distinct values from 2 upward; characters
                // whose ParentNo is still -1 are treated below as ruby candidates.
                int ruby = 1;
                if (land)		//横書きのとき
                {
                    if (oneArea.Count == 1)
                    {
                        ruby += 1;
                        oneArea[0].ParentNo = ruby;
                        oneArea[0].BaseLine = 0;
                    }
                    else
                    {
                        // A line belongs to a box when it lies between Top and Bottom inclusive;
                        // if a box covers several lines, the last matching index wins.
                        for (int i = 0; i < oneArea.Count; i++)		//断落判定
                        {
                            for (int j = 0; j < baseLine.Count; j++)
                            {
                                if (oneArea[i].Bottom >= (int)baseLine[j] && oneArea[i].Top <= (int)baseLine[j])
                                {
                                    ruby += 1;
                                    oneArea[i].ParentNo = ruby;
                                    oneArea[i].BaseLine = j;
                                }
                            }
                        }
                    }
                }
                else		//縦書きのとき
                {
                    // Vertical text uses the box's left and right edges against the column
                    // positions.
                    for (int i = 0; i < oneArea.Count; i++)		//断落判定
                    {
                        for (int j = 0; j < baseLine.Count; j++)
                        {
                            if (oneArea[i].Right >= (int)baseLine[j] && oneArea[i].Left <= (int)baseLine[j])
                            {
                                ruby += 1;
                                oneArea[i].ParentNo = ruby;
                                oneArea[i].BaseLine = j;
                            }
                        }
                    }
                }

                int pCenterX = 0;
                int pCenterY = 0;
                int rCenterX = 0;
                int rCenterY = 0;

                //OCRのときはソート不要
                if (!isOcr)
                {
                    // For PDF text only, pairs on the same base line are swapped until they run by
                    // centre x (horizontal) or centre y (vertical). Characters of other lines keep
                    // their list positions, and OCR input keeps its recognised order.
                    if (land)
                    {
                        for (int i = 0; i < oneArea.Count; i++)		//ページ内の全てのPdf矩形情報
                        {
                            for (int j = i + 1; j < oneArea.Count; j++)
                            {
                                GetCenterpoint(oneArea[i], out pCenterX, out pCenterY);
                                GetCenterpoint(oneArea[j], out rCenterX, out rCenterY);
                                if (oneArea[i].BaseLine != -1 && oneArea[i].BaseLine == oneArea[j].BaseLine)
                                {
                                    if (pCenterX > rCenterX)
                                    {
                                        PdfTextInfo tmp = new PdfTextInfo();
                                        tmp = oneArea[i];
                                        oneArea[i] = oneArea[j];
                                        oneArea[j] = tmp;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < oneArea.Count; i++)		//ページ内の全てのPdf矩形情報
                        {
                            for (int j = i + 1; j < oneArea.Count; j++)
                            {
                                GetCenterpoint(oneArea[i], out pCenterX, out pCenterY);
                                GetCenterpoint(oneArea[j], out rCenterX, out rCenterY);
                                if (oneArea[i].BaseLine != -1 && oneArea[i].BaseLine == oneArea[j].BaseLine)
                                {
                                    if (pCenterY > rCenterY)
                                    {
                                        PdfTextInfo tmp = new PdfTextInfo();
                                        tmp = oneArea[i];
                                        oneArea[i] = oneArea[j];
                                        oneArea[j] = tmp;
                                    }
                                }
                            }
                        }
                    }
                }

                // Ruby grouping: each unplaced, non-space character without a group starts a new
                // group. A later unplaced character joins when its box, widened by RubyGroupBorder
                // (0.3 of its size on each side), overlaps the growing group box, which then
                // expands to cover it.
                int rubyGroup = 0;
                PdfTextInfo rubyGroupArea = new PdfTextInfo();
                for (int i = 0; i < oneArea.Count; i++)		//断落判定
                {
                    if (oneArea[i].CharaKind != PdfTextInfo.CharaKindCode.Space && oneArea[i].ParentNo == -1 && oneArea[i].RubyGroup == -1)
                    {
                        rubyGroup += 1;
                        oneArea[i].RubyGroup = rubyGroup;

                        rubyGroupArea.Top = oneArea[i].Top;
                        rubyGroupArea.Bottom = oneArea[i].Bottom;
                        rubyGroupArea.Left = oneArea[i].Left;
                        rubyGroupArea.Right = oneArea[i].Right;
                        rubyGroupArea.Text = oneArea[i].Text;

                        for (int j = i + 1; j < oneArea.Count; j++)
                        {
                            if (oneArea[j].CharaKind != PdfTextInfo.CharaKindCode.Space && oneArea[j].ParentNo == -1 && oneArea[j].RubyGroup == -1)
                            {
                                if (CheckRectIn(oneArea[j], rubyGroupArea, RubyGroupBorder))
                                {
                                    // An opening parenthesis ends the scan before it joins; a
                                    // closing one joins and then ends it.
                                    if (Regex.IsMatch(oneArea[j].Text, @"[（(]"))
                                    {
                                        break;
                                    }

                                    oneArea[j].RubyGroup = oneArea[i].RubyGroup;

                                    if (rubyGroupArea.Top > oneArea[j].Top)
                                    {
                                        rubyGroupArea.Top = oneArea[j].Top;
                                    }
                                    if (rubyGroupArea.Bottom < oneArea[j].Bottom)
                                    {
                                        rubyGroupArea.Bottom = oneArea[j].Bottom;
                                    }
                                    if (rubyGroupArea.Right < oneArea[j].Right)
                                    {
                                        rubyGroupArea.Right = oneArea[j].Right;
                                    }
                                    if (rubyGroupArea.Left > oneArea[j].Left)
                                    {
                                        rubyGroupArea.Left = oneArea[j].Left;
                                    }

                                    if (Regex.IsMatch(oneArea[j].Text, @"[）)]"))
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // For each ruby group, its bounding box and joined text are rebuilt from all
                // members, and CharaKind stays set only while every member has the same kind,
                // otherwise None.
                int parentGroup = 0;
                for (int i = 1; i <= rubyGroup; i++)
                {
                    for (int j = 0; j < oneArea.Count; j++)
                    {
                        if (oneArea[j].RubyGroup == i)
                        {
                            rubyGroupArea.Top = oneArea[j].Top;
                            rubyGroupArea.Bottom = oneArea[j].Bottom;
                            rubyGroupArea.Left = oneArea[j].Left;
                            rubyGroupArea.Right = oneArea[j].Right;
                            rubyGroupArea.CharaKind = oneArea[j].CharaKind;
                            rubyGroupArea.Text = string.Empty;


                            for (int k = 0; k < oneArea.Count; k++)
                            {
                                if (oneArea[j].RubyGroup == oneArea[k].RubyGroup)
                                {
                                    if (rubyGroupArea.Top > oneArea[k].Top)
                                    {
                                        rubyGroupArea.Top = oneArea[k].Top;
                                    }
                                    if (rubyGroupArea.Bottom < oneArea[k].Bottom)
                                    {
                                        rubyGroupArea.Bottom = oneArea[k].Bottom;
                                    }
                                    if (rubyGroupArea.Right < oneArea[k].Right)
                                    {
                                        rubyGroupArea.Right = oneArea[k].Right;
                                    }
                                    if (rubyGroupArea.Left > oneArea[k].Left)
                                    {
                                        rubyGroupArea.Left = oneArea[k].Left;
                                    }

                                    if (rubyGroupArea.CharaKind != oneArea[k].CharaKind)
                                    {
                                        rubyGroupArea.CharaKind = PdfTextInfo.CharaKindCode.None;
                                    }

                                    rubyGroupArea.Text += oneArea[k].Text;
                                }
                            }
                        }
                    }


                    // Looks for the nearest placed, non-space character whose position fits the
                    // group. In horizontal text the group's bottom must not be below the
                    // character's; in vertical text its left must not be left of the character's.
                    // The character must also fall in the group box stretched by
                    // ContainsParentRect. Distances of 9999 or more are never picked.
                    int arroundIndex = -1;
                    double minDistance = 9999;
                    for (int j = 0; j < oneArea.Count; j++)
                    {
                        if (oneArea[j].ParentNo != -1 && CheckRelativePosition(rubyGroupArea, oneArea[j], land) == true && oneArea[j].CharaKind != PdfTextInfo.CharaKindCode.Space)
                        {
                            double distance = GetPointLength(rubyGroupArea, oneArea[j]);
                            if (ContainsParentRect(rubyGroupArea, oneArea[j], Expansion, land) && distance < minDistance)
                            {
                                minDistance = distance;
                                arroundIndex = j;
                            }
                        }
                    }

                    // A parent not yet in a parent group starts one; numbers go 10, 20, 30 and so
                    // on, and ruby attached in the second pass later takes its parent's number
                    // plus one.
                    if (arroundIndex != -1)
                    {
                        if (oneArea[arroundIndex].ParentGroup == -1)
                        {
                            parentGroup += 10;
                            oneArea[arroundIndex].ParentGroup = parentGroup;

                            // Walks back along the parent's base line and adds neighbours of the
                            // same CharaKind that also fall under the stretched ruby box. A
                            // different kind ends the walk. A same-kind neighbour outside the box
                            // sets j to -1, which the decrement turns into -2 and also ends it.
                            // Characters of other lines and ruby characters are passed over.
                            for (int j = arroundIndex; j >= 0; j--)
                            {
                                if (oneArea[arroundIndex].BaseLine == oneArea[j].BaseLine)
                                {
                                    if (oneArea[j].ParentNo != -1)
                                    {
                                        if (oneArea[j].CharaKind == oneArea[arroundIndex].CharaKind)
                                        {
                                            if (ContainsParentRect(rubyGroupArea, oneArea[j], Expansion, land))
                                            {
                                                if (oneArea[j].ParentGroup == -1)
                                                {
                                                    oneArea[j].ParentGroup = parentGroup;
                                                }
                                            }
                                            else
                                            {
                                                j = -1;
                                            }
                                        }
                                        else
                                        {
                                            j = -1;
                                            break;
                                        }
                                    }
                                }
                            }
                            // The same walk forward; setting j to Count ends it after the
                            // increment.
                            for (int j = arroundIndex + 1; j < oneArea.Count; j++)
                            {
                                if (oneArea[arroundIndex].BaseLine == oneArea[j].BaseLine)
                                {
                                    if (oneArea[j].ParentNo != -1)
                                    {
                                        if (oneArea[j].CharaKind == oneArea[arroundIndex].CharaKind)
                                        {
                                            if (ContainsParentRect(rubyGroupArea, oneArea[j], Expansion, land))
                                            {
                                                oneArea[j].ParentGroup = parentGroup;
                                            }
                                            else
                                            {
                                                j = oneArea.Count;
                                            }
                                        }
                                        else
                                        {
                                            j = oneArea.Count;
                                            break;
                                        }
                                    }
                                }
                            }

                            // Every member of the ruby group takes the new parent group number.
                            for (int j = 0; j < oneArea.Count; j++)
                            {
                                if (oneArea[j].RubyGroup == i)
                                {
                                    oneArea[j].ParentGroup = parentGroup;
                                }
                            }
                        }
                        else
                        {
                            // When the parent already belongs to a group, this ruby group joins
                            // that group instead of starting one.
                            int tmpParent = oneArea[arroundIndex].ParentGroup;
                            for (int j = 0; j < oneArea.Count; j++)
                            {
                                if (oneArea[j].RubyGroup == i)
                                {
                                    oneArea[j].ParentGroup = tmpParent;
                                }
                            }
                        }
                    }
                }

                //ルビだと思われるPdf矩形情報で親を見つけている
                int tmpindex = -1;
                // Second pass for grouped ruby characters that still have no parent group. Each
                // one attaches to the nearest placed character that overlaps its box enlarged by
                // RubyEnableBorder (twice its size on each side), copying that character's
                // ParentNo and base line, taking ParentGroup plus one and leaving its ruby group.
                double rubyMinDistance = 9999;
                for (int i = 0; i < oneArea.Count; i++)
                {
                    for (int j = 0; j < oneArea.Count - 1; j++)
                    {
                        if (i == j)
                            continue;

                        if (oneArea[i].RubyGroup != -1 && oneArea[i].ParentGroup == -1 && oneArea[j].ParentNo != -1)
                        {
                            double distance = GetPointLength(oneArea[i], oneArea[j]);
                            if (CheckRectIn(oneArea[i], oneArea[j], RubyEnableBorder) && distance < rubyMinDistance)
                            {
                                rubyMinDistance = distance;
                                tmpindex = j;
                            }
                        }
                    }

                    if (tmpindex != -1)
                    {
                        oneArea[i].ParentNo = oneArea[tmpindex].ParentNo;
                        oneArea[i].ParentGroup = oneArea[tmpindex].ParentGroup + 1;
                        oneArea[i].RubyGroup = -1;
                        oneArea[i].BaseLine = oneArea[tmpindex].BaseLine;
                        rubyMinDistance = 9999;
                        tmpindex = -1;
                    }
                    else if (oneArea[i].RubyGroup != -1 && oneArea[i].ParentGroup == -1 || oneArea[i].ParentNo == 0)
                    {
                        oneArea[i].ParentNo = 0;
                        int tmpBaseLine = 0;
                        if (land)
                        {
                            tmpBaseLine = ((oneArea[i].Bottom - oneArea[i].Top) / 2) + oneArea[i].Top;
                        }
                        else
                        {
                            tmpBaseLine = ((oneArea[i].Right - oneArea[i].Left) / 2) + oneArea[i].Left;
                        }
                        int tmpIndex = baseLine.IndexOf(tmpBaseLine);
                        if (tmpIndex == -1)
                        {
                            baseLine.Add(tmpBaseLine);
                            tmpIndex = baseLine.Count - 1;
                        }
                        oneArea[i].BaseLine = tmpIndex;
                    }
                }

                // The added lines are sorted in, and every character that overlaps a line gets its
                // index reassigned against the new order; ParentNo and ParentGroup values are
                // kept.
                baseLine.Sort();
                if (!land)
                {
                    baseLine.Reverse();
                }

                if (land)
                {
                    for (int i = 0; i < oneArea.Count; i++)		//断落判定
                    {
                        for (int j = 0; j < baseLine.Count; j++)
                        {
                            if (oneArea[i].Bottom >= (int)baseLine[j] && oneArea[i].Top <= (int)baseLine[j])
                            {
                                oneArea[i].BaseLine = j;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < oneArea.Count; i++)		//断落判定
                    {
                        for (int j = 0; j < baseLine.Count; j++)
                        {
                            if (oneArea[i].Right >= (int)baseLine[j] && oneArea[i].Left <= (int)baseLine[j])
                            {
                                oneArea[i].BaseLine = j;
                            }
                        }
                    }
                }

                // Lines that one character straddles are merged before the words are built.
                BaselineCorrection(oneArea, land, isOcr, ref baseLine);

                //OCRのときはソート不要
                if (!isOcr)
                {
                    // The same-line ordering runs again because base line indexes may have changed
                    // since the first pass.
                    if (land)
                    {
                        for (int i = 0; i < oneArea.Count; i++)		//ページ内の全てのPdf矩形情報
                        {
                            for (int j = i + 1; j < oneArea.Count; j++)
                            {
                                GetCenterpoint(oneArea[i], out pCenterX, out pCenterY);
                                GetCenterpoint(oneArea[j], out rCenterX, out rCenterY);
                                if (oneArea[i].BaseLine != -1 && oneArea[i].BaseLine == oneArea[j].BaseLine)
                                {
                                    if (pCenterX > rCenterX)
                                    {
                                        PdfTextInfo tmp = new PdfTextInfo();
                                        tmp = oneArea[i];
                                        oneArea[i] = oneArea[j];
                                        oneArea[j] = tmp;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < oneArea.Count; i++)		//ページ内の全てのPdf矩形情報
                        {
                            for (int j = i + 1; j < oneArea.Count; j++)
                            {
                                GetCenterpoint(oneArea[i], out pCenterX, out pCenterY);
                                GetCenterpoint(oneArea[j], out rCenterX, out rCenterY);
                                if (oneArea[i].BaseLine != -1 && oneArea[i].BaseLine == oneArea[j].BaseLine)
                                {
                                    if (pCenterY > rCenterY)
                                    {
                                        PdfTextInfo tmp = new PdfTextInfo();
                                        tmp = oneArea[i];
                                        oneArea[i] = oneArea[j];
                                        oneArea[j] = tmp;
                                    }
                                }
                            }
                        }
                    }
                }

                //テスト
                for (int i = 1; i <= parentGroup; i++)
                {
                    string pText = string.Empty;

                    for (int j = 0; j < oneArea.Count; j++)
                    {
                        if (oneArea[j].ParentGroup == i && oneArea[j].ParentNo != -1)
                        {
                            pText += oneArea[j].Text;
                        }
                    }
                }

                //文章作成
                string sentenceText = string.Empty;
                string rubyText = string.Empty;
                out1.Textname = string.Empty;
                // Createdate is the local current time formatted by the current culture.
                out1.Createdate = DateTime.Now.ToString();

                // The output always holds one Emb entry with one "text" area; the lines of all
                // areas are put into its Line list after the loop.
                out1.Emb = new List<OutJson.OutPage>();
                OutJson.OutPage outPage = new OutJson.OutPage();
                out1.Emb.Add(outPage);

                out1.Emb[0].Page = new List<OutJson.OutArea>();
                OutJson.OutArea outArea = new OutJson.OutArea();
                outArea.Areano = 0;
                outArea.Kind = "text";
                out1.Emb[0].Page.Add(outArea);
                OutJson.OutWord outWord = new OutJson.OutWord();
                OutJson.OutSentence outSentence = new OutJson.OutSentence();
                List<OutJson.OutWord> outWordList = new List<OutJson.OutWord>();

                // Lines are emitted in base line order. Within a line, consecutive placed
                // characters with the same ParentGroup form one word, and j = k + 1 moves the scan
                // past them. Characters of other lines lying between them are skipped without
                // ending the word.
                for (int i = 0; i < baseLine.Count; i++)
                {
                    int tmp = 0;
                    int j = 0;
                    while (j < oneArea.Count)
                    {
                        if (oneArea[j].ParentNo != -1 && oneArea[j].BaseLine == i)	//ルビ以外の部分
                        {
                            tmp = oneArea[j].ParentGroup;

                            for (int k = j; k < oneArea.Count; k++)
                            {
                                if (oneArea[k].ParentNo != -1 && oneArea[k].BaseLine == i)
                                {
                                    if (oneArea[k].ParentGroup != tmp)
                                    {
                                        break;
                                    }

                                    sentenceText += oneArea[k].Text;

                                    j = k + 1;
                                }
                            }

                            // When InputLanguage is 0, a word whose share of half-width characters
                            // exceeds the configured threshold is converted to narrow form.
                            if (Properties.Settings.Default.InputLanguage == 0)
                            {
                                sentenceText = ReplaceWidthSingleChar(sentenceText);
                            }

                            // The word's ruby is every non-space character with ParentNo -1 that
                            // carries the word's ParentGroup, from anywhere in the area; these are
                            // sorted by Left (horizontal) or Top (vertical) and joined. A word
                            // whose group is -1 gets no ruby.
                            List<PdfTextInfo> tmpText = new List<PdfTextInfo>();
                            for (int k = 0; k < oneArea.Count; k++)
                            {
                                if (oneArea[k].ParentNo == -1)
                                {
                                    if (oneArea[k].CharaKind != PdfTextInfo.CharaKindCode.Space)
                                    {
                                        if (oneArea[k].ParentGroup == tmp && tmp != -1)
                                        {
                                            tmpText.Add(oneArea[k]);
                                        }
                                    }
                                }
                            }

                            if (tmpText.Count > 0)
                            {
                                if (land)
                                {
                                    tmpText.Sort(delegate (PdfTextInfo a, PdfTextInfo b)
                                    {
                                        return a.Left - b.Left;
                                    });
                                }
                                else
                                {
                                    tmpText.Sort(delegate (PdfTextInfo a, PdfTextInfo b)
                                    {
                                        return a.Top - b.Top;
                                    });
                                }

                                foreach (PdfTextInfo item in tmpText)
                                {
                                    rubyText += item.Text;
                                }
                            }

                            outWord = new OutJson.OutWord();
                            outWord.Word = sentenceText;
                            outWord.Ruby = rubyText;
                            outWordList.Add(outWord);

                            sentenceText = string.Empty;
                            rubyText = string.Empty;
                        }
                        else
                        {
                            j++;
                        }
                    }

                    outSentence = new OutJson.OutSentence();
                    outSentence.Sentence = new List<OutJson.OutWord>();
                    outSentence.Sentence = outWordList;
                    outWordList = new List<OutJson.OutWord>();
                    // A line with no words is dropped, so there can be fewer output lines than
                    // base lines.
                    if (outSentence.Sentence.Count > 0)
                    {
                        sentences.Add(outSentence);
                    }
                }
            }
            out1.Emb[0].Page[0].Line = new List<OutJson.OutSentence>();
            out1.Emb[0].Page[0].Line = sentences;

            // Written with DataContractJsonSerializer and decoded as UTF-8, the encoding
            // CnvFromJson uses to read it back.
            DataContractJsonSerializer jso = new DataContractJsonSerializer(typeof(OutJson.OutText));
            MemoryStream ms = new MemoryStream();
            jso.WriteObject(ms, out1);

            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }


        /// <summary>
        /// Repeats until no character straddles two lines. When a parent character does, its own
        /// line is folded into the other one if it holds fewer straddling characters, and the
        /// other line into its own otherwise. When a ruby character (ParentNo -1) does, its own
        /// line is folded into the other one. Each change restarts the scan because indices have
        /// shifted.
        /// </summary>
        private void BaselineCorrection(List<PdfTextInfo> textList, bool land, bool isOcr, ref ArrayList baseLine)
        {
            // The outer loop runs again whenever any merge changed an index during a pass.
            bool recheck = true;

            while (recheck)
            {
                recheck = false;

                foreach (PdfTextInfo item in textList)
                {
                    // Collects, in ascending order, the indexes of the lines this item straddles.
                    List<int> baselineIndexs = new List<int>();

                    for (int j = 0; j < baseLine.Count; j++)
                    {
                        if (land)
                        {
                            if (!isOcr)
                            {
                                // A line is straddled only when it lies strictly between Top and
                                // Bottom; a line on an edge does not count.
                                if (item.Bottom > (int)baseLine[j] && item.Top < (int)baseLine[j])
                                {
                                    baselineIndexs.Add(j);
                                }
                            }
                            else
                            {
                                if (item.Top > (int)baseLine[j] && item.Bottom < (int)baseLine[j])
                                {
                                    baselineIndexs.Add(j);
                                }
                            }
                        }
                        else
                        {
                            if (item.Right > (int)baseLine[j] && item.Left < (int)baseLine[j])
                            {
                                baselineIndexs.Add(j);
                            }
                        }

                        // Acts as soon as a second straddled line is found, so only the first two
                        // such lines matter for an item in one pass.
                        if (baselineIndexs.Count == 2)
                        {
                            if (item.ParentNo != -1)
                            {
                                int holdLineIndex = 0;
                                int deleteLineIndex = 0;

                                // The two lines are compared by CharCountOnLine at their
                                // coordinates, e.g. 3 characters across the item's line against 5
                                // across the other keeps the other line and moves everything on
                                // the item's line onto it.
                                if (baselineIndexs[0] != item.BaseLine)
                                {
                                    var ruby1Count = CharCountOnLine(textList, land, (int)baseLine[item.BaseLine]);
                                    var ruby2Count = CharCountOnLine(textList, land, (int)baseLine[baselineIndexs[0]]);

                                    if (ruby1Count < ruby2Count)
                                    {
                                        holdLineIndex = baselineIndexs[0];
                                        deleteLineIndex = item.BaseLine;
                                    }
                                    else
                                    {
                                        holdLineIndex = item.BaseLine;
                                        deleteLineIndex = baselineIndexs[0];
                                    }

                                    foreach (PdfTextInfo tmpitem in textList)
                                    {
                                        if (tmpitem.BaseLine == deleteLineIndex)
                                        {
                                            tmpitem.BaseLine = holdLineIndex;
                                            recheck = true;
                                        }
                                    }
                                }

                                // The second straddled line is compared the same way; a line whose
                                // index already equals the item's is not merged with itself.
                                if (baselineIndexs[1] != item.BaseLine)
                                {
                                    var ruby1Count = CharCountOnLine(textList, land, (int)baseLine[item.BaseLine]);
                                    var ruby2Count = CharCountOnLine(textList, land, (int)baseLine[baselineIndexs[1]]);

                                    if (ruby1Count < ruby2Count)
                                    {
                                        holdLineIndex = baselineIndexs[1];
                                        deleteLineIndex = item.BaseLine;
                                    }
                                    else
                                    {
                                        holdLineIndex = item.BaseLine;
                                        deleteLineIndex = baselineIndexs[1];
                                    }

                                    foreach (PdfTextInfo tmpitem in textList)
                                    {
                                        if (tmpitem.BaseLine == deleteLineIndex)
                                        {
                                            tmpitem.BaseLine = holdLineIndex;
                                            recheck = true;
                                        }
                                    }
                                }

                                // Removes the line chosen last, then lowers every index above it
                                // by one so each one still points at the same coordinate.
                                baseLine.RemoveAt(deleteLineIndex);

                                foreach (PdfTextInfo tmpitem in textList)
                                {
                                    if (tmpitem.BaseLine > deleteLineIndex)
                                    {
                                        tmpitem.BaseLine--;
                                    }
                                }

                                // Leaves the line loop for this item; because recheck is set, the
                                // outer while repeats the whole scan.
                                break;
                            }
                            else if (item.ParentNo == -1)
                            {
                                // For a ruby character its own line is the one folded away, and
                                // the other straddled line is kept.
                                int holdLineIndex = item.BaseLine == baselineIndexs[0] ? baselineIndexs[1] : baselineIndexs[0];
                                int deleteLineIndex = item.BaseLine == baselineIndexs[0] ? baselineIndexs[0] : baselineIndexs[1];

                                foreach (PdfTextInfo tmpitem in textList)
                                {
                                    if (tmpitem.BaseLine == item.BaseLine)
                                    {
                                        tmpitem.BaseLine = holdLineIndex;
                                        recheck = true;
                                    }
                                }

                                baseLine.RemoveAt(deleteLineIndex);

                                foreach (PdfTextInfo tmpitem in textList)
                                {
                                    if (tmpitem.BaseLine > deleteLineIndex)
                                    {
                                        tmpitem.BaseLine--;
                                    }
                                }

                                break;
                            }
                        }

                        // Stops checking further lines for this item once a merge happened, since
                        // the indexes collected so far may be stale.
                        if (recheck)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts characters, ruby included, whose box strictly contains the coordinate: between
        /// Top and Bottom for horizontal text, between Left and Right for vertical text.
        /// </summary>
        private int CharCountOnLine(List<PdfTextInfo> textList, bool land, int line)
        {
            int count = 0;
            foreach (PdfTextInfo item in textList)
            {
                if (land)
                {
                    if (item.Bottom > line && item.Top < line)
                    {
                        count++;
                    }
                }
                else
                {
                    if (item.Right > line && item.Left < line)
                    {
                        count++;
                    }
                }
            }
            return count;
        }


        /// <summary>
        /// Renders the areas for OCR, runs the shared OCR engine, shows the comparison dialog on
        /// the UI thread and returns the accepted text, or an empty string after a cancel.
        /// Exceptions are not caught here and reach the caller, while the temporary images are
        /// still removed.
        /// </summary>
        private string RecognitOCR(List<Velvevio.Renlevan.Authoring.PDFViewer.PdfEditInfo> areaInfo)
        {
            Velvevio.Renlevan.Authoring.PDFViewer.ImportManageDialogViewModel imnagerVM = Commons.WindowStateManager.ImportManageDialogViewModel;
            Velvevio.Renlevan.Authoring.PDFViewer.PdfViewerRibbonViewModel ribbonVM = Commons.WindowStateManager.PdfViewerRibbonViewModel;
            string cvrFile = string.Empty;
            string cvrImgPath = string.Empty;
            string ocrFile = string.Empty;
            string ocrFilePath = string.Empty;
            ImportOCRViewModel importOcrVM = new ImportOCRViewModel();
            importOcrVM.DialogTitle = Properties.Resources.OcrComparDialogTitle;
            // Published through the window state manager; the finally block closes its FrDocument
            // and resets IsRetry.
            Commons.WindowStateManager.ImportOCRViewModel = importOcrVM;
            try
            {
                //取り込み画像を作成
                GetImgFilename(ref cvrFile, ref cvrImgPath);
                // isOcr true renders BMP, and the shape methods also write an "_ocr" copy next to
                // the crop.
                ResultGetImage stuReImage = ReadImage(areaInfo, cvrFile, ribbonVM.OcrDpi, true);
                List<string> lstOcrData = new List<string>();

                ocrFilePath = GetOcrFileName(cvrFile);

                // Non-square single areas are recognised from the "_ocr" copy, where the outside of
                // the shape may be filled with the background colour. Squares and joined areas use
                // the crop itself.
                if (areaInfo[0].AreaShape != Velvevio.Renlevan.Authoring.PDFViewer.PdfAreaShapeEnum.Square && areaInfo.Count == 1)
                {
                    OcrEngineSingleton.Instance.OcrThreadRecognit(ocrFilePath, true, out ocrFile);
                }
                else
                {
                    OcrEngineSingleton.Instance.OcrThreadRecognit(cvrFile, true, out ocrFile);
                }

                // Line endings are reduced to LF here; Compar turns them back into CRLF after the
                // dialog.
                string strData = ocrFile.Replace("\r\n", "\n");
                ocrimg = cvrFile;
                ocrtext = strData;

                // Compar opens a modal dialog, so it is run synchronously on the application's
                // dispatcher thread, which lets this method be called from the progress dialog's
                // worker.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Compar();
                }));
            }
            finally
            {
                // Both the crop and its "_ocr" copy are deleted; any error while deleting is
                // ignored.
                try
                {
                    //一時イメージ削除
                    if (File.Exists(cvrFile))
                    {
                        File.Delete(cvrFile);
                    }
                    if (File.Exists(ocrFilePath))
                    {
                        File.Delete(ocrFilePath);
                    }
                }
                catch
                {
                }
                if (importOcrVM.FrDocument != null)
                {
                    importOcrVM.FrDocument.Close();
                    importOcrVM.FrDocument = null;
                }
                importOcrVM.IsRetry = false;
            }
            return ocrtext;
        }

        /// <summary>
        /// Shows the picture at ocrimg with ocrtext for editing. Cancel empties ocrtext and raises
        /// PdfDocImport.ComparOCRCancell. OK stores the edited text with both CRLF and LF turned
        /// into CRLF, e.g. "a\nb" becomes "a\r\nb", and text made only of line breaks and white
        /// space becomes empty.
        /// </summary>
        private static void Compar()
        {
            Authoring.DialogWindows.ImportOcrComparDialog icomparDialog = new Authoring.DialogWindows.ImportOcrComparDialog();
            icomparDialog.PictureFilePath = ocrimg;
            icomparDialog.OcrTextData = ocrtext;

            icomparDialog.ShowDialog();
            if (icomparDialog.OkCancel == false)
            {
                //中止
                ocrtext = string.Empty;
                PdfDocImport.ComparOCRCancell = true;
                return;
            }
            ocrtext = icomparDialog.OcrTextData;

            ocrtext = ocrtext.Replace("\r\n", "\n");
            ocrtext = ocrtext.Replace("\n", "\r\n");

            if (ocrtext.Replace("\r\n", string.Empty).Trim().Length == 0)
            {
                ocrtext = ocrtext.Replace("\r\n", string.Empty).Trim();
            }
        }


        /// <summary>
        /// テキスト情報取得
        /// </summary>
        /// <param name="delSpace">True=改行文字の前にあるスペースを除去する、False=空白文字をそのままとする</param>
        /// <param name="areaInfo">Pdf編集対象エリア情報</param>
        /// <param name="isOcr">True=OCR文字,False=PDFテンプレート文章</param>
        /// <param name="isTextConfirm">取り込みテキスト精査で呼び出した</param>
        /// <returns></returns>
        private string ReadText(bool delSpace, List<Velvevio.Renlevan.Authoring.PDFViewer.PdfEditInfo> areaInfo, out bool isOcr, bool isTextConfirm)
        {
            Velvevio.Renlevan.Authoring.PDFViewer.ImportManageDialogViewModel imnagerVM = Commons.WindowStateManager.ImportManageDialogViewModel;
            List<List<PdfTextInfo>> areaList = new List<List<PdfTextInfo>>();
            List<PdfTextInfo> oneArea = new List<PdfTextInfo>();
            List<PdfTextInfo> twoArea = new List<PdfTextInfo>();
            string autoText = string.Empty;

            bool isLayout = true;	//true=横書き、false=縦書き
            isOcr = false;
            // Characters are extracted when confirming text or when OCR recognition is off in the
            // import settings; otherwise areaList stays empty and the read goes to OCR.
            if (isTextConfirm || (imnagerVM.IsRecognizeOCRCheck == false))
            {
                //1エリア目の文章情報取得
                if (GetCharacterInfo(areaInfo[0], ref oneArea, 0) == false)
                {
                    return string.Empty;
                }

                string restext = string.Empty;
                foreach (PdfTextInfo item in oneArea)
                {
                    restext += item.Text;
                }
                //1エリア目の縦横判定
                isLayout = LayoutCheck(oneArea);

                //右関連エリアが存在する場合
                if (areaInfo[0].LinkAreaID != -1 && areaInfo.Count == 2)
                {

                    // The first area's rectangle gives selRect.Right, which is added to the second
                    // area's x values so its characters sit to the right of the first area's.
                    AvsDotNetGuiCtl.AvsObjectType selShape = fileVM.PdfToAvsShape(areaInfo[0].AreaShape);
                    Rectangle selRect = fileVM.GetRectangle(selShape, areaInfo[0].AreaCoordinates);

                    // Horizontal text: the second area's characters are added to the same list and
                    // treated as one area, and the layout is judged again from the combined list.
                    // Vertical text: they go to a separate list, so each area is composed on its
                    // own.
                    if (isLayout)
                    {
                        //2エリア目の文章情報取得
                        if (GetCharacterInfo(areaInfo[1], ref oneArea, selRect.Right) == false)
                        {
                            return string.Empty;
                        }
                        if (oneArea.Count > 0)
                        {
                            //2エリア目の縦横判定
                            isLayout = LayoutCheck(oneArea);
                        }
                    }
                    else
                    {
                        //2エリア目の文章情報取得
                        if (GetCharacterInfo(areaInfo[1], ref twoArea, selRect.Right) == false)
                        {
                            return string.Empty;
                        }
                    }
                }

                //文章情報格納
                if (oneArea.Count > 0)
                {
                    areaList.Add(oneArea);
                }

                if (twoArea.Count > 0)
                {
                    areaList.Add(twoArea);
                }
            }

            // If all extracted text together is blank, the list is emptied, which sends this read
            // to OCR.
            AllEmptyCheck(areaList);

            //自動認識ならば
            if (areaList.Count == 0)
            {
                // OCR path: RecognitOCR has already run the comparison dialog, and isOcr true
                // tells TextConfirm not to show it again.
                autoText = RecognitOCR(areaInfo);
                isOcr = true;
            }
            else
            {
                //文章の連結
                string strJson = DocumentComposition(areaList, isLayout, false);
                autoText = CnvFromJson(strJson, delSpace, true);
                isOcr = false;
            }
            return autoText;
        }


        /// <summary>
        /// Joins every character's text; when the result trims to nothing, all areas are removed
        /// from the list, so callers see Count 0, which an empty list also gives.
        /// </summary>
        private void AllEmptyCheck(List<List<PdfTextInfo>> areaList)
        {
            string allText = string.Empty;
            foreach (List<PdfTextInfo> item in areaList)
            {
                foreach (PdfTextInfo info in item)
                {
                    allText += info.Text;
                }
            }

            if (allText.Trim().Length == 0)
            {
                areaList.Clear();
            }
        }

        /// <summary>
        /// Bitmap でイメージファイルを作成する(Imageファイル、サイズ大で落ちるため)
        /// </summary>
        /// <param name="filename">ファイルのフルパス</param>
        /// <returns></returns>
        private System.Drawing.Image CreateImage(string filename)
        {
            System.Drawing.Image rtnImage = null;
            using (FileStream st = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                rtnImage = System.Drawing.Image.FromStream(st);
                st.Close();
            }
            return rtnImage;
        }
        /// <summary>
        /// Pixel size of the image ReadImage saved before ResizeImage runs; after a resize the file
        /// on disk may be smaller than these values.
        /// </summary>
        public struct ResultGetImage
        {
            public int Width;
            public int Height;
        }

        /// <summary>
        /// Renders the selected areas to imagefile, clips each to its shape and joins two areas
        /// side by side after trimming white edge columns. The result is saved as PNG and shrunk
        /// below the size limit. Failed renders and ArgumentException come out as
        /// OutOfMemoryException.
        /// </summary>
        private ResultGetImage ReadImage(List<Velvevio.Renlevan.Authoring.PDFViewer.PdfEditInfo> areainfo, string imagefile, int dpi, bool isOcr)
        {
            Velvevio.Renlevan.Authoring.PDFViewer.PdfViewerRibbonViewModel ribbonVM = Commons.WindowStateManager.PdfViewerRibbonViewModel;

            ResultGetImage result = new ResultGetImage();

            //情報が２つある場合作成した左右のイメージを結合させる
            Bitmap combine = null;
            Bitmap wk = null;

            Velvevio.Renlevan.Authoring.PDFViewer.PdfEditInfo[] orderAreaInfo;
            // With ribbonVM.IsRight the areas are taken in descending OrderManagedNumber,
            // otherwise ascending; the first in this order becomes the left part of a joined
            // image.
            if (ribbonVM.IsRight)
            {
                orderAreaInfo = areainfo.OrderByDescending(x => x.OrderManagedNumber).ToArray();
            }
            else
            {
                orderAreaInfo = areainfo.OrderBy(x => x.OrderManagedNumber).ToArray();
            }

            //１つの画像box内にある
            AvsDotNetGuiCtl.AvsObjectType type = fileVM.PdfToAvsShape(orderAreaInfo[0].AreaShape);
            Rectangle rect = fileVM.ChangeToOriginalCoordinates(orderAreaInfo[0].PageNumber, fileVM.GetRectangle(type, orderAreaInfo[0].AreaCoordinates));

            //座標点変換
            var ps = (Point[])orderAreaInfo[0].AreaCoordinates.ToArray(typeof(Point));

            // Sizes below 10 are raised to 10 before rendering, e.g. a 4 by 30 selection renders
            // as 10 by 30.
            if (rect.Height < 10)
            {
                rect.Height = 10;
            }
            if (rect.Width < 10)
            {
                rect.Width = 10;
            }

            //メモリ使用量を取得
            long memSize = Environment.WorkingSet;
            Console.WriteLine("★現在のメモリ使用量は{0}byteです。", memSize.ToString("N0"));

            bool nRet = false;

            //　ピクセルに縮小するイメージviewerのFitウィンドウ選択のものと同じ
            if (isOcr == false)
            {
                // PNG for a normal import, BMP when preparing OCR input; both go to the same path,
                // which the shape step then rewrites.
                nRet = fileVM.FileView.PdfPageViewCtrl.MakePngPage(orderAreaInfo[0].PageNumber, dpi, "100%", 0, AvsDotNetGuiCtl.AvsImageColor.NonPalette, rect, imagefile);
            }
            else
            {
                nRet = fileVM.FileView.PdfPageViewCtrl.MakeBmpPage(orderAreaInfo[0].PageNumber, dpi, "100%", 0, AvsDotNetGuiCtl.AvsImageColor.NonPalette, rect, imagefile);
            }

            //メモリ使用量を取得
            Console.WriteLine("◆現在のメモリ使用量は{0}byteです。", memSize.ToString("N0"));

            // A full collection follows each render, and a false render result is reported as
            // OutOfMemoryException.
            GC.Collect();

            if (nRet == false)
            {
                throw new OutOfMemoryException();
            }

            try
            {
                // Shape clipping rewrites imagefile in place; polygon points are first mapped to
                // original page coordinates so they match rect.
                if (type == AvsDotNetGuiCtl.AvsObjectType.Rectangle)
                {
                    ImageRectangle(imagefile, isOcr);
                }
                else if (type == AvsDotNetGuiCtl.AvsObjectType.Ellipse)
                {
                    ImageEllipse(imagefile, isOcr);
                }
                else if (type == AvsDotNetGuiCtl.AvsObjectType.Polygon)
                {
                    var pps = (Point[])fileVM.ChangeToOriginalPoints(orderAreaInfo[0].PageNumber, orderAreaInfo[0].AreaCoordinates).ToArray(typeof(Point));
                    ImagePolygon(imagefile, pps, rect, isOcr);
                }

                //２つ以上情報がある場合
                System.Drawing.Image image = CreateImage(imagefile);
                // combine holds the first area's clipped image, and for a single area it is saved
                // unchanged as the result.
                combine = pdfVM.PdfManager.CreateBitmap(image);

                if (orderAreaInfo.Length > 1)
                {
                    //右方向
                    type = fileVM.PdfToAvsShape(orderAreaInfo[1].AreaShape);
                    rect = fileVM.ChangeToOriginalCoordinates(orderAreaInfo[1].PageNumber, fileVM.GetRectangle(type, orderAreaInfo[1].AreaCoordinates));

                    //座標点変換
                    ps = (Point[])orderAreaInfo[1].AreaCoordinates.ToArray(typeof(Point));

                    if (isOcr == false)
                    {
                        nRet = fileVM.FileView.PdfPageViewCtrl.MakePngPage(orderAreaInfo[1].PageNumber, dpi, "100%", 0, AvsDotNetGuiCtl.AvsImageColor.NonPalette, rect, imagefile);
                    }
                    else
                    {
                        nRet = fileVM.FileView.PdfPageViewCtrl.MakeBmpPage(orderAreaInfo[1].PageNumber, dpi, "100%", 0, AvsDotNetGuiCtl.AvsImageColor.NonPalette, rect, imagefile);
                    }

                    GC.Collect();

                    if (nRet == false)
                    {
                        throw new OutOfMemoryException();
                    }

                    if (type == AvsDotNetGuiCtl.AvsObjectType.Rectangle)
                    {
                        ImageRectangle(imagefile, isOcr);
                    }
                    else if (type == AvsDotNetGuiCtl.AvsObjectType.Ellipse)
                    {
                        ImageEllipse(imagefile, isOcr);
                    }
                    else if (type == AvsDotNetGuiCtl.AvsObjectType.Polygon)
                    {
                        var pps = (Point[])fileVM.ChangeToOriginalPoints(orderAreaInfo[1].PageNumber, orderAreaInfo[1].AreaCoordinates).ToArray(typeof(Point));
                        ImagePolygon(imagefile, pps, rect, isOcr);
                    }

                    System.Drawing.Image image2 = CreateImage(imagefile);
                    wk = pdfVM.PdfManager.CreateBitmap(image2);

                    // The second image's leading columns that are entirely white (white pixels
                    // times 100 over the height reaching 100) are skipped, and comboWhiteStart
                    // records the last of them; e.g. white columns 0 to 2 give 2, so copying
                    // starts at column 3. Trimming is done only for non-OCR renders.
                    int comboWhiteStart = 0;
                    int comboWhiteEnd = 0;
                    //左から見つけて白でない線を見つける
                    if (isOcr == false)
                    {
                        for (int x = 0; x < wk.Width; x++)
                        {
                            //横方向にみてって
                            int WhitePix = 0;
                            for (int y = 0; y < wk.Height; y++)
                            {
                                //白かどうか
                                if (wk.GetPixel(x, y) == System.Drawing.Color.FromArgb(0xff, 0xff, 0xff, 0xff))
                                {
                                    //そこの縦方向だけの判定
                                    WhitePix++;
                                }
                            }
                            if (WhitePix > 0)
                            {
                                if ((double)WhitePix / (double)wk.Height * WhiteRate >= WhiteRate)
                                {
                                    comboWhiteStart = x;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        // When every column is white the start falls back to 0, so something is
                        // still copied.
                        if (comboWhiteStart + 1 == wk.Width)
                        {
                            comboWhiteStart = 0;
                        }
                    }

                    // The first image's trailing white columns are trimmed: comboWhiteEnd ends at
                    // the leftmost of them and serves as the copy width, e.g. width 100 with
                    // columns 97 to 99 white keeps 97 columns. It falls back to the full width
                    // when every column was white.
                    comboWhiteEnd = combine.Width;
                    //右から見つけて白でない線を見つける
                    if (isOcr == false)
                    {
                        for (int x = combine.Width - 1; x >= 0; x--)
                        {
                            //横方向にみてって
                            int WhitePix = 0;
                            for (int y = 0; y < combine.Height; y++)
                            {
                                //白かどうか
                                if (combine.GetPixel(x, y) == System.Drawing.Color.FromArgb(0xff, 0xff, 0xff, 0xff))
                                {
                                    //そこの縦方向だけの判定
                                    WhitePix++;
                                }
                            }
                            if (WhitePix > 0)
                            {
                                if ((double)WhitePix / (double)combine.Height * WhiteRate >= WhiteRate)
                                {
                                    comboWhiteEnd = x;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        if (comboWhiteEnd == 0)
                        {
                            comboWhiteEnd = combine.Width;
                        }
                    }

                    // Both parts are cut to the first image's height and handed to
                    // CreateCombineImage, whose result is saved as PNG over imagefile.
                    Rectangle cpRect = new Rectangle(0, 0, comboWhiteEnd, combine.Height);
                    Bitmap bmpCombine1 = combine.Clone(cpRect, combine.PixelFormat);
                    cpRect = new Rectangle(comboWhiteStart + 1, 0, wk.Width - comboWhiteStart - 1, combine.Height);
                    Bitmap bmpCombine2 = wk.Clone(cpRect, wk.PixelFormat);

                    //２つのビットマップ画像を結合する
                    Bitmap bmp = new Bitmap(bmpCombine1.Width + bmpCombine2.Width, bmpCombine1.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                    bmp.SetResolution(bmpCombine1.HorizontalResolution, bmpCombine1.VerticalResolution);
                    bmp = pdfVM.PdfManager.CreateCombineImage(bmpCombine1, bmpCombine2, isOcr);    //横
                    bmp.Save(imagefile, System.Drawing.Imaging.ImageFormat.Png);
                    // The reported size is that of the joined image.
                    result.Height = bmp.Height;
                    result.Width = bmp.Width;

                    //ビットマップの解放
                    if (wk != null)
                    {
                        wk.Dispose();
                        wk = null;
                    }
                    if (bmpCombine1 != null)
                    {
                        bmpCombine1.Dispose();
                        bmpCombine1 = null;
                    }
                    if (bmpCombine2 != null)
                    {
                        bmpCombine2.Dispose();
                        bmpCombine2 = null;
                    }
                    if (bmp != null)
                    {
                        bmp.Dispose();
                        bmp = null;
                    }
                }
                else
                {
                    combine.Save(imagefile, System.Drawing.Imaging.ImageFormat.Png);
                    result.Height = combine.Height;
                    result.Width = combine.Width;

                }

                if (combine != null)
                {
                    combine.Dispose();
                    combine = null;
                }

                if (image != null)
                {
                    image.Dispose();
                    image = null;
                }

                //画像サイズ調整
                ResizeImage(imagefile);
            }
            catch (ArgumentException)
            {
                // Mapped to OutOfMemoryException so callers such as TextConfirm show the memory
                // error message for it.
                throw new OutOfMemoryException();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                GC.Collect();
            }

            return result;
        }

        /// <summary>
        /// 画像サイズの再補正を行う
        /// </summary>
        /// <param name="path">再補正ファイル絶対パス</param>
        private void ResizeImage(string path)
        {
            //新規サイズ作成のための定義
            const double maximumSize = 3000000;		//画像ファイル最大サイズ
            System.Int64 imgFileSize = 0;			//画像ファイルサイズ
            Int32 imgWidth = 0;						//画像幅
            Int32 imgHeight = 0;					//画像高さ
            System.Drawing.Image image;				//画像取得
            Single ipHosei = 0;						//縮小率作成
            double magnification = 0;				//倍率作成

            // The limit applies to the PNG file's byte size on disk, not to its pixel count.
            using (FileStream st = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                image = System.Drawing.Image.FromStream(st);
                imgFileSize = st.Length;
                st.Close();
            }

            imgHeight = image.Height;
            imgWidth = image.Width;

            ipHosei = image.HorizontalResolution;
            float vHosei = image.VerticalResolution;



            //画像ファイルサイズのチェック
            while (imgFileSize > maximumSize)
            {
                //圧縮率の算出
                magnification = Math.Sqrt(maximumSize / imgFileSize);
                //画像サイズの再計算
                imgHeight = (Int32)(imgHeight * magnification);
                imgWidth = (Int32)(imgWidth * magnification);
                // Each pass scales both sides by the square root of limit over current size, so
                // the byte count shrinks roughly in proportion, e.g. 12,000,000 bytes against
                // 3,000,000 gives 0.5 and turns 4000 by 3000 into 2000 by 1500. Each trial is
                // drawn from the source image and measured in memory only.
                Bitmap bmp = pdfVM.PdfManager.CreateBitmap(imgWidth, imgHeight, ipHosei, vHosei);
                //描写オブジェクトを作成する
                Graphics gp = Graphics.FromImage(bmp);
                //描写作成　MemoryStreamに記録する(再チェック用)
                using (System.IO.MemoryStream ms = new MemoryStream())
                {
                    gp.DrawImage(image, 0, 0, imgWidth, imgHeight);
                    bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    /////////////////////////////////メモリ使用量の再チェック
                    imgFileSize = ms.Length;
                    ms.Close();
                }
                gp.Dispose();
                bmp.Dispose();
            }

            //画像が再計算された場合
            if (imgHeight != image.Height)
            {
                //描写のためビットマップを作成する
                Bitmap bmp = pdfVM.PdfManager.CreateBitmap(imgWidth, imgHeight, ipHosei, vHosei);
                // The file is redrawn and overwritten only when the height changed; otherwise it
                // is left as it was.
                Graphics gp = Graphics.FromImage(bmp);
                gp.DrawImage(image, 0, 0, imgWidth, imgHeight);
                //ファイルに保存する
                bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
                gp.Dispose();
                bmp.Dispose();
            }
            image.Dispose();
        }

        /// <summary>
        /// Accessデータベース出力用_画像データ取得_矩形
        /// </summary>
        /// <param name="filepath">画像ファイル名</param>
        /// <param name="isOcr">OCR用の画像も作成する</param>
        /// <returns></returns>
        private bool ImageRectangle(string filepath, bool isOcr)
        {
            Image image = null;
            Region region = null;
            Bitmap bitmap = null;
            Graphics graphic = null;
            System.Drawing.Drawing2D.GraphicsPath gPath = null;
            try
            {
                image = null;
                using (FileStream st = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                {
                    image = System.Drawing.Image.FromStream(st);
                    st.Close();
                }

                // A new bitmap of the same size and resolution receives the image through a clip
                // covering its whole surface, so the crop is copied as it is and saved again.
                bitmap = pdfVM.PdfManager.CreateBitmap(image.Width, image.Height, image.HorizontalResolution, image.VerticalResolution);

                //描写オブジェクトを作成する
                graphic = Graphics.FromImage(bitmap);

                //四角の矩形領域を作成する
                gPath = new System.Drawing.Drawing2D.GraphicsPath();
                gPath.AddRectangle(graphic.VisibleClipBounds);
                //領域を作成する
                region = new Region(gPath);

                //新規に作成した複数領域を設定する
                graphic.Clip = region;
                graphic.DrawImage(image, graphic.VisibleClipBounds);

                image.Dispose();
                // Save without a format overwrites the source path; with isOcr the same bitmap
                // also goes to the "_ocr" path that RecognitOCR reads.
                bitmap.Save(filepath);

                if (isOcr)
                {
                    var ocrPath = GetOcrFileName(filepath);
                    bitmap.Save(ocrPath);
                }
            }
            catch (Exception ex)
            {
                GC.Collect();
                throw ex;
            }
            finally
            {
                if (region != null)
                {
                    region.Dispose();
                    region = null;
                }
                if (image != null)
                {
                    image.Dispose();
                    image = null;
                }
                if (gPath != null)
                {
                    gPath.Dispose();
                    gPath = null;
                }
                if (graphic != null)
                {
                    graphic.Dispose();
                    graphic = null;
                }

                if (bitmap != null)
                {
                    bitmap.Dispose();
                    bitmap = null;
                }
                GC.Collect();
            }

            return true;
        }

        /// <summary>
        /// Accessデータベース出力用_画像データ取得_円形
        /// </summary>
        /// <param name="filepath">画像ファイルパス</param>
        /// <param name="isOcr">OCR用の画像も作成する</param>
        /// <returns></returns>
        private bool ImageEllipse(string filepath, bool isOcr)
        {
            System.Drawing.Drawing2D.GraphicsPath gPath = null;
            Graphics graphic = null;
            Bitmap bitmap = null;
            Image image = null;
            try
            {
                // Image.FromFile holds the file until the image is disposed, which happens before
                // the bitmap is saved over the same path.
                image = System.Drawing.Image.FromFile(filepath);

                bitmap = pdfVM.PdfManager.CreateBitmap(image.Width, image.Height, image.HorizontalResolution, image.VerticalResolution);

                bool useBackColor = false;
                // The four corner pixels are sampled for a background colour, but only when
                // preparing OCR input.
                var coordinate = new Point[]
                {
                    new Point(0, 0),
                    new Point(0, image.Height - 1),
                    new Point(image.Width - 1, 0),
                    new Point(image.Width - 1, image.Height - 1)
                };

                Color fillColor = new System.Drawing.Color();
                if (isOcr)
                {
                    Bitmap bmp = new Bitmap(image);
                    // useBackColor is true when at least two corners share a colour, which then
                    // becomes fillColor.
                    useBackColor = this.GetFillColor(bmp, coordinate, ref fillColor);
                    bmp.Dispose();
                    bmp = null;
                }

                //描写オブジェクトを作成する
                graphic = Graphics.FromImage(bitmap);

                //四角の矩形領域を作成する
                gPath = new System.Drawing.Drawing2D.GraphicsPath();
                // Only pixels inside the ellipse inscribed in the bitmap are drawn from the source
                // image.
                gPath.AddEllipse(graphic.VisibleClipBounds);
                //領域を作成する
                Region region = new Region(gPath);

                //新規に作成した複数領域を設定する
                graphic.Clip = region;
                graphic.DrawImage(image, graphic.VisibleClipBounds);

                image.Dispose();

                // 読み上げ用
                bitmap.Save(filepath);


                //OCR用
                var filepath2 = GetOcrFileName(filepath);

                // For OCR, pixels with alpha 0 are painted in the corner colour when one was
                // found, and a copy made by CreateBitmap is written to the "_ocr" path.
                if (isOcr)
                {
                    if (useBackColor)
                    {
                        //背景を塗りつぶし
                        FillTransparentImage(bitmap, fillColor);
                    }
                    pdfVM.PdfManager.CreateBitmap(bitmap).Save(filepath2);
                }

                GC.Collect();
            }
            catch (Exception ex)
            {
                GC.Collect();
                throw ex;
            }
            finally
            {
                if (image != null)
                {
                    image.Dispose();
                    image = null;
                }

                if (graphic != null)
                {
                    graphic.Dispose();
                    graphic = null;
                }

                if (gPath != null)
                {
                    gPath.Dispose();
                    gPath = null;
                }

                if (bitmap != null)
                {
                    bitmap.Dispose();
                    bitmap = null;
                }

                GC.Collect();
            }

            return true;
        }

        /// <summary>
        /// Clips the crop at filepath to a polygon given in original page coordinates, scaling the
        /// points from areaRect to image pixels. With isOcr it also writes an "_ocr" copy whose
        /// pixels with alpha 0 take the most common colour at the polygon's vertices.
        /// </summary>
        private bool ImagePolygon(string filepath, Point[] ps, Rectangle areaRect, bool isOcr)
        {
            Bitmap bitmap = null;
            Graphics graphic = null;
            Region region = null;
            Image image = null;
            Bitmap bmp2 = null;

            try
            {
                image = System.Drawing.Image.FromFile(filepath);

                int imgW = image.Width;
                int imgH = image.Height;

                // Scale from page units to pixels, e.g. an areaRect 200 wide rendered 400 pixels
                // wide gives wRate 2, so a point at x 150 with areaRect.X 100 maps to pixel 100;
                // results past the last column or row are clamped to it.
                float wRate = (float)image.Width / (float)areaRect.Width;
                float hRate = (float)image.Height / (float)areaRect.Height;

                var newps = new Point[ps.Length];

                for (int i = 0; i < ps.Length; i++)
                {
                    var wx = (int)((ps[i].X - areaRect.X) * wRate);
                    var hy = (int)((ps[i].Y - areaRect.Y) * hRate);

                    if (wx >= image.Width)
                    {
                        wx = image.Width - 1;
                    }
                    if (hy >= image.Height)
                    {
                        hy = image.Height - 1;
                    }
                    newps[i] = new Point(wx, hy);
                }

                bitmap = pdfVM.PdfManager.CreateBitmap(image.Width, image.Height, image.HorizontalResolution, image.VerticalResolution);

                bool useBackColor = false;
                Color fillColor = new System.Drawing.Color();
                if (isOcr)
                {
                    Bitmap bmp = new Bitmap(image);
                    // The background colour is sampled at the polygon's own vertices, not at the
                    // image corners.
                    useBackColor = this.GetFillColor(bmp, newps, ref fillColor);
                    bmp.Dispose();
                    bmp = null;
                }

                //描写オブジェクトを作成する
                graphic = Graphics.FromImage(bitmap);

                //多角形の領域を作成する
                var graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
                graphicsPath.AddPolygon(newps);
                //領域を作成する
                region = new Region(graphicsPath);

                // Replace mode drops any earlier clip before the polygon region is applied.
                graphic.SetClip(region, System.Drawing.Drawing2D.CombineMode.Replace);
                graphic.DrawImage(image, graphic.VisibleClipBounds);

                image.Dispose();

                bmp2 = pdfVM.PdfManager.CreateBitmap(bitmap);
                bmp2.Save(filepath);

                //OCR用
                var filepath2 = GetOcrFileName(filepath);

                // For OCR, the bitmap is filled when a background colour was found, and a fresh
                // copy goes to the "_ocr" path.
                if (isOcr)
                {
                    if (useBackColor)
                    {
                        //背景を塗りつぶし
                        FillTransparentImage(bitmap, fillColor);
                    }
                    bmp2 = pdfVM.PdfManager.CreateBitmap(bitmap);
                    bmp2.Save(filepath2);
                }

                GC.Collect();
            }
            catch (Exception ex)
            {
                GC.Collect();
                throw ex;
            }
            finally
            {
                if (image != null)
                {
                    image.Dispose();
                    image = null;
                }
                if (graphic != null)
                {
                    graphic.Dispose();
                    graphic = null;
                }
                if (region != null)
                {
                    region.Dispose();
                    region = null;
                }
                if (bitmap != null)
                {
                    bitmap.Dispose();
                    bitmap = null;
                }

                if (bmp2 != null)
                {
                    bmp2.Dispose();
                    bmp2 = null;
                }

                GC.Collect();
            }

            return true;
        }

        /// <summary>
        /// OCRに切り替え取り込みを行う際の、ファイル名を取得する
        /// </summary>
        /// <param name="filepath">通常の取り込みファイル</param>
        /// <returns>OCR用取り込みファイル名</returns>
        private string GetOcrFileName(string filepath)
        {
            // Adds "_ocr" before the extension in the same folder, e.g. dir\a.png becomes
            // dir\a_ocr.png.
            var fileName = System.IO.Path.GetFileNameWithoutExtension(filepath);
            fileName += "_ocr";
            fileName += System.IO.Path.GetExtension(filepath);

            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filepath), fileName);
        }

        /// <summary>
        /// 座標から文字情報を取得する
        /// </summary>
        /// <param name="area">Pdf編集対象エリア情報</param>
        /// <param name="textList">PDF文字情報リスト(取得した文字情報を追加する)</param>
        /// <param name="loc">左位置座標</param>
        /// <returns>true:正常、false:異常</returns>
        private bool GetCharacterInfo(Velvevio.Renlevan.Authoring.PDFViewer.PdfEditInfo area, ref List<PdfTextInfo> textList, int loc)
        {
            // fileVM is read from the window state manager again, and the field keeps the new
            // value for later methods.
            fileVM = Commons.WindowStateManager.FileViewWindowViewModel;

            //領域拡張
            AvsDotNetGuiCtl.AvsObjectType AreaShape = fileVM.PdfToAvsShape(area.AreaShape);
            Rectangle SelectRect = fileVM.GetRectangle(AreaShape, area.AreaCoordinates);
            // Text is fetched from the selection grown by a fifth on each side; CheckSelectArea
            // and CheckShape then filter against the ungrown rectangle and the shape.
            AreaExpansion(ref SelectRect);

            ArrayList texts = new ArrayList();
            Rectangle rect = fileVM.ChangeToOriginalCoordinates(area.PageNumber, SelectRect);
            texts = fileVM.FileView.PdfPageViewCtrl.GetTextInfoInRect(area.PageNumber, rect);

            for (int i = 0; i < texts.Count; i++)
            {
                var text = (AvsDotNetGuiCtl.AvsTextInfo)texts[i];
                var tmpText = (Rectangle)text.Rect;
                var pTextInfo = new PdfTextInfo();
                pTextInfo.Text = text.Text;
                // loc shifts only x, so a second linked area's characters land to the right of the
                // first area's; y is left as is.
                pTextInfo.Left = loc + tmpText.Left;
                pTextInfo.Right = loc + tmpText.Right;
                pTextInfo.Top = tmpText.Top;
                pTextInfo.Bottom = tmpText.Bottom;
                pTextInfo.Width = tmpText.Right - tmpText.Left;
                pTextInfo.Height = tmpText.Bottom - tmpText.Top;
                // Starts as the control's baseline value; CreateBaseLine keeps it as the line
                // position for large horizontal characters and sets it to -1 for small ones and
                // for all vertical text.
                pTextInfo.BaseLine = text.Baseline;

                // shapeInfo keeps the unshifted position because the shape coordinates carry no
                // loc offset.
                var shapeInfo = new PdfTextInfo();
                shapeInfo.Left = tmpText.Left;
                shapeInfo.Top = tmpText.Top;
                shapeInfo.Width = pTextInfo.Width;
                shapeInfo.Height = pTextInfo.Height;
                if (CheckSelectArea(area, pTextInfo, loc) && CheckShape(shapeInfo, AreaShape, rect, fileVM.ChangeToOriginalPoints(area.PageNumber, area.AreaCoordinates)))
                {
                    textList.Add(pTextInfo);
                }
            }

            return true;
        }

        /// <summary>
        /// Grows the rectangle by a fifth of its width and height on every side using integer
        /// division, e.g. 100 by 50 at (10,10) becomes 140 by 70 at (-10,0).
        /// </summary>
        private void AreaExpansion(ref Rectangle rect)
        {
            int x_ = rect.Width / 5;
            int y_ = rect.Height / 5;
            rect.X -= x_;
            rect.Y -= y_;
            rect.Width += x_ * 2;
            rect.Height += y_ * 2;
        }

        /// <summary>
        /// Rectangles always pass. For an ellipse the character's centre must lie strictly inside
        /// the ellipse with half-axes from rect, centred on the shape's centre point; for a polygon
        /// a crossing count around the centre must be odd.
        /// </summary>
        private bool CheckShape(PdfTextInfo textInfo, AvsDotNetGuiCtl.AvsObjectType type, Rectangle rect, System.Collections.ArrayList coordinates)
        {
            Velvevio.Renlevan.Authoring.PDFViewer.FileViewWindowViewModel fileVM = Commons.WindowStateManager.FileViewWindowViewModel;
            bool result = true;

            if (type == AvsDotNetGuiCtl.AvsObjectType.Ellipse)
            {
                //楕円(中心からの距離/半径)
                Point elKyokusen = fileVM.GetCenterPosition(coordinates);
                int a = rect.Width / 2;
                int b = rect.Height / 2;
                int p = textInfo.Left + (textInfo.Width / 2) - elKyokusen.X;
                int q = textInfo.Top + (textInfo.Height / 2) - elKyokusen.Y;
                // d is the normalised ellipse equation minus 1, negative inside and zero on the
                // edge; e.g. a centre at half of each half-axis gives 0.25 + 0.25 - 1 = -0.5,
                // inside.
                double d = (System.Math.Pow((double)p, 2) / System.Math.Pow((double)a, 2)) + (System.Math.Pow((double)q, 2) / System.Math.Pow((double)b, 2)) - 1.0;

                if (d >= 0)
                {
                    result = false;
                }
            }
            else if (type == AvsDotNetGuiCtl.AvsObjectType.Polygon)
            {
                //多角形(レイキャスティング法)
                System.Collections.ArrayList array = coordinates;
                Point rPoint = new Point(textInfo.Left + textInfo.Width / 2, textInfo.Top + textInfo.Height / 2);//矩形の中央座標

                int intSec = 0;
                // Each edge from the previous vertex to the current one is counted when it crosses
                // the horizontal line through the centre, in either direction, on the side the
                // cross product's sign picks out; an odd total means the centre is inside.
                for (int cnt = 0; cnt < array.Count; cnt++)
                {
                    Point p1 = (Point)array[cnt];
                    Point p2 = (cnt == 0) ? (Point)array[array.Count - 1] : (Point)array[cnt - 1];

                    Point v1 = Point.Subtract(p1, new Size(rPoint));// P1からみた矩形中央
                    Point v2 = Point.Subtract(p2, new Size(rPoint));// P2からみた矩形中央
                    float ex = (v1.X * v2.Y) - (v1.Y * v2.X);//外積

                    if ((v1.Y >= 0 && v2.Y < 0) && ex > 0)
                    { intSec++; }
                    else if ((v1.Y < 0 && v2.Y >= 0) && ex < 0)
                    { intSec++; }
                }

                if (intSec % 2 == 1)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 矩形inf1重心がinf2含まれているか
        /// </summary>
        /// <param name="inf1"></param>
        /// <param name="inf2"></param>
        /// <param name="keisu">矩形サイズを拡大する率</param>
        /// <returns></returns>
        private bool CheckRectIn(PdfTextInfo inf1, PdfTextInfo inf2, double keisu)
        {
            // inf1 is enlarged around its centre by keisu times its size on each side, e.g. a
            // 10-wide box with keisu 0.3 becomes 16 wide. The result is true when the centres are
            // closer than half the summed sizes on both axes, so boxes that only touch give false.
            double minx = inf1.Left + ((inf1.Right - inf1.Left) / 2);//矩形inf1の中心
            double miny = inf1.Top + ((inf1.Bottom - inf1.Top) / 2);
            double minwidth = (inf1.Right - inf1.Left) + ((inf1.Right - inf1.Left) * keisu * 2.0);//矩形inf1をkeisuで指定した値で拡大する
            double minheight = (inf1.Bottom - inf1.Top) + ((inf1.Bottom - inf1.Top) * keisu * 2.0);
            //それらを求める
            double maxx = inf2.Left + ((inf2.Right - inf2.Left) / 2) ;//矩形inf2の中心X座標
            double maxy = inf2.Top + ((inf2.Bottom - inf2.Top) / 2);
            double maxwidth = inf2.Right - inf2.Left;//矩形inf2の幅
            double maxheight = inf2.Bottom - inf2.Top;//矩形inf2の高さ

            if ((Math.Abs(minx - maxx) < (minwidth / 2) + (maxwidth / 2))
                && (Math.Abs(miny - maxy) < (minheight / 2) + (maxheight / 2)))
            {
                //inf1がinf2中に含まれているか
                return true;
            }

            return false;
        }


        /// <summary>
        /// 矩形inf1重心がinf2含まれているか
        /// </summary>
        /// <param name="inf1"></param>
        /// <param name="inf2"></param>
        /// <param name="keisu">矩形サイズを拡大する率</param>
        /// <param name="isLand">true=横書き、false=縦書き</param>
        /// <returns></returns>
        private bool ContainsParentRect(PdfTextInfo inf1, PdfTextInfo inf2, double keisu,bool isLand)
        {
            double minwidth;//矩形inf1の幅
            double minheight;//矩形inf1の高さ
            double maxwidth;//矩形inf2の幅
            double maxheight;//矩形inf2の高さ
            double minx;//矩形inf1の中心
            double miny;
            double maxx;//矩形inf2の中心
            double maxy;

            // Unlike CheckRectIn, inf1 grows in one direction only. In horizontal text its height
            // becomes 1 + 2·keisu times with the top fixed, so it reaches downward; in vertical
            // text its width grows with the right edge fixed, reaching leftward. With keisu 1.0 a
            // box 10 high at top 0 covers 0 to 30.
            if (isLand)
            {
                minwidth = (inf1.Right - inf1.Left);
                minheight = (inf1.Bottom - inf1.Top) + ((inf1.Bottom - inf1.Top) * keisu * 2.0);
                minx = inf1.Left + ((inf1.Right - inf1.Left) / 2);//矩形inf1の中心X座標
                miny = inf1.Top + (minheight / 2);
            }
            else
            {
                minwidth = (inf1.Right - inf1.Left) + ((inf1.Right - inf1.Left) * keisu * 2.0);
                minheight = (inf1.Bottom - inf1.Top);
                minx = inf1.Right - (minwidth / 2);
                miny = inf1.Top + ((inf1.Bottom - inf1.Top) / 2);
            }
            //矩形inf2の中心
            maxx = inf2.Left + ((inf2.Right - inf2.Left) / 2);
            maxy = inf2.Top + ((inf2.Bottom - inf2.Top) / 2);
            maxwidth = inf2.Right - inf2.Left;
            maxheight = inf2.Bottom - inf2.Top;

            if ((Math.Abs(minx - maxx) < (minwidth / 2) + (maxwidth / 2))
                && (Math.Abs(miny - maxy) < (minheight / 2) + (maxheight / 2)))
            {
                //inf1がinf2中に含まれているか
                return true; ;
            }

            return false;
        }

        /// <summary>
        /// 矩形inf1と矩形inf2の中心間の距離を取得する
        /// </summary>
        /// <param name="inf1"></param>
        /// <param name="inf2"></param>
        /// <returns></returns>
        private double GetPointLength(PdfTextInfo inf1, PdfTextInfo inf2)
        {
            //矩形inf1の中心
            int minx = ((inf1.Right - inf1.Left) / 2) + inf1.Left;
            // Centres use integer halves, e.g. Left 0 and Right 5 give centre x 2; the Euclidean
            // distance is then taken in double.
            int maxx = ((inf2.Right - inf2.Left) / 2) + inf2.Left;
            int miny = ((inf1.Bottom - inf1.Top) / 2) + inf1.Top;
            int maxy = ((inf2.Bottom - inf2.Top) / 2) + inf2.Top;

            return System.Math.Sqrt(System.Math.Pow((double)maxx - minx, 2) + System.Math.Pow((double)maxy - miny, 2));
        }

        /// <summary>
        /// 縦書き横書き判定
        /// </summary>
        /// <param name="textList"></param>
        /// <returns></returns>
        private bool LayoutCheck(List<PdfTextInfo> textList)
        {
            // Compares neighbours in list order: an equal Bottom counts as a horizontal step,
            // otherwise an equal Left as a vertical one. Vertical wins only with a strict
            // majority, so ties and lists under two items give true.
            bool isLayout = true;	//true=横,false=縦
            int vertical = 0;
            int horizontal = 0;
            for (int i = 0; i < textList.Count - 1; i++)
            {
                if (textList[i].Bottom == textList[i + 1].Bottom)
                {
                    horizontal++;
                }
                else if (textList[i].Left == textList[i + 1].Left)
                {
                    vertical++;
                }
            }

            if (vertical > horizontal)
            {
                isLayout = false;
                return isLayout;
            }

            return isLayout;
        }

        private bool LayoutCheckForOcr(List<PdfTextInfo> textList)
        {
            // Counts characters whose Bottom equals their BaseLine value as horizontal, otherwise
            // those whose Left equals it as vertical; a strict vertical majority gives false,
            // anything else true, including an empty list.
            bool isLayout = true;	//true=横,false=縦
            int vertical = 0;
            int horizontal = 0;
            for (int i = 0; i < textList.Count; i++)
            {
                if (textList[i].Bottom == textList[i].BaseLine)
                {
                    horizontal++;
                }
                else if (textList[i].Left == textList[i].BaseLine)
                {
                    vertical++;
                }
            }

            if (vertical > horizontal)
            {
                isLayout = false;
                return isLayout;
            }

            return isLayout;
        }

        /// <summary>
        /// Builds line positions for OCR characters. Blank characters are skipped, and the size
        /// with the largest Weight is taken as dominant. Each character larger than 0.6 of it, or
        /// every horizontal character when RestrictedTtsFunction is set, adds its centre. Merge
        /// passes then repeat until one makes no change.
        /// </summary>
        private void CreateBaseLineForOcr(List<PdfTextInfo> textList, bool land, out ArrayList baseLine)
        {
            baseLine = new ArrayList();
            int checkLine = 0;
            List<WeightItem> weightList = new List<WeightItem>();
            foreach (var item in textList)
            {
                if (item.Text.Trim().Length == 0)
                {
                    continue;
                }

                if (land)
                {
                    var sizeData = weightList.Find(x => x.Size == item.Height);
                    if (sizeData == null)
                    {
                        WeightItem weightItem = new WeightItem();
                        weightItem.Size = item.Height;
                        weightItem.Count = 1;
                        weightItem.Weight = (weightItem.Size * weightItem.Count);
                        weightList.Add(weightItem);
                    }
                    else
                    {
                        sizeData.Count++;
                        sizeData.Weight = (sizeData.Size * sizeData.Count);
                    }
                }
                else
                {
                    var sizeData = weightList.Find(x => x.Size == item.Width);
                    if (sizeData == null)
                    {
                        WeightItem weightItem = new WeightItem();
                        weightItem.Size = item.Width;
                        weightItem.Count = 1;
                        weightItem.Weight = (weightItem.Size * weightItem.Count);
                        weightList.Add(weightItem);
                    }
                    else
                    {
                        sizeData.Count++;
                        sizeData.Weight = (sizeData.Size * sizeData.Count);
                    }
                }
            }

            // Sorted by descending Weight so weightList[0] is the dominant size, e.g. 30
            // characters of height 20 (weight 600) beat 50 of height 10 (weight 500).
            weightList.Sort((a, b) => { return b.Weight - a.Weight; });
            var maxLen2 = weightList[0].Size;

            for (int i = 0; i < textList.Count; i++)
            {
                if (textList[i].Text.Trim().Length == 0)
                {
                    continue;
                }

                //親文字としての見方
                if (land)
                {
                    if (Properties.Settings.Default.RestrictedTtsFunction || (textList[i].Height > (maxLen2 * RubyCharaBorderForOCR)))
                    {
                        checkLine = ((textList[i].Bottom - textList[i].Top) / 2) + textList[i].Top;
                    }
                }
                else
                {
                    if (textList[i].Width > (maxLen2 * RubyCharaBorderForOCR))
                    {
                        checkLine = ((textList[i].Right - textList[i].Left) / 2) + textList[i].Left;
                    }
                }

                if (baseLine.IndexOf(checkLine) == -1)
                {
                    baseLine.Add(checkLine);
                }
            }

            baseLine.Sort();

            bool recheck = true;
            while (recheck)
            {
                recheck = false;
                foreach (PdfTextInfo item in textList)
                {
                    if (item.Text.Trim().Length == 0)
                    {
                        continue;
                    }

                    List<int> temp = new List<int>();
                    for (int j = 0; j < baseLine.Count; j++)
                    {
                        if (land)
                        {
                            if (item.Top > (int)baseLine[j] && item.Bottom < (int)baseLine[j])
                            {
                                temp.Add(j);
                            }
                        }
                        else
                        {
                            if (item.Right > (int)baseLine[j] && item.Left < (int)baseLine[j])
                            {
                                temp.Add(j);
                            }
                        }

                        if (temp.Count == 2)
                        {
                            // Two lines inside one character are replaced by their midpoint, e.g.
                            // 100 and 120 become 110; the list is sorted again and the scan
                            // restarts.
                            int firstLine = (int)baseLine[temp[0]];
                            int secondLine = (int)baseLine[temp[1]];
                            int newline = firstLine + ((secondLine - firstLine) / 2);

                            baseLine.RemoveAt(temp[1]);
                            baseLine.RemoveAt(temp[0]);
                            baseLine.Add(newline);
                            recheck = true;
                            break;
                        }
                    }

                    if (recheck)
                    {
                        break;
                    }
                }
                baseLine.Sort();
            }
        }

        /// <summary>
        /// PDF矩形の大きさから親文字のベースラインを生成する
        /// </summary>
        /// <param name="textList"></param>
        /// <returns></returns>
        private void CreateBaseLine(List<PdfTextInfo> textList, bool land, out ArrayList baseLine)
        {
            baseLine = new ArrayList();
            int checkLine = -1;
            List<WeightItem> weightList = new List<WeightItem>();

            // Vertical text ignores the extractor's baselines, so every BaseLine is reset to -1
            // first.
            if (!land)
            {
                foreach (var item in textList)
                {
                    item.BaseLine = -1;
                }
            }

            foreach (var item in textList)
            {
                if (item.Text.Trim().Length == 0)
                {
                    continue;
                }

                if (land)
                {
                    var sizeData = weightList.Find(x => x.Size == item.Height);
                    if (sizeData == null)
                    {
                        WeightItem weightItem = new WeightItem();
                        weightItem.Size = item.Height;
                        weightItem.Count = 1;
                        weightItem.Weight = (weightItem.Size * weightItem.Count);
                        weightList.Add(weightItem);
                    }
                    else
                    {
                        sizeData.Count++;
                        sizeData.Weight = (sizeData.Size * sizeData.Count);
                    }
                }
                else
                {
                    var sizeData = weightList.Find(x => x.Size == item.Width);
                    if (sizeData == null)
                    {
                        WeightItem weightItem = new WeightItem();
                        weightItem.Size = item.Width;
                        weightItem.Count = 1;
                        weightItem.Weight = (weightItem.Size * weightItem.Count);
                        weightList.Add(weightItem);
                    }
                    else
                    {
                        sizeData.Count++;
                        sizeData.Weight = (sizeData.Size * sizeData.Count);
                    }
                }
            }

            weightList.Sort((a, b) => { return b.Weight - a.Weight; });
            int maxLen2 = weightList[0].Size;
            for (int i = 0; i < textList.Count; ++i)
            {
                if (textList[i].Text.Trim().Length == 0)
                {
                    continue;
                }

                //親文字としての見方
                if (land)
                {
                    // A horizontal character taller than 0.7 of the dominant height, or any
                    // character when RestrictedTtsFunction is set, is a parent candidate (ParentNo
                    // 0); it contributes its existing BaseLine or, if that is -1, its vertical
                    // centre. Smaller characters get BaseLine -1.
                    if (Properties.Settings.Default.RestrictedTtsFunction || (textList[i].Height > (maxLen2 * RubyCharaBorder)))
                    {
                        if (textList[i].BaseLine == -1)
                        {
                            checkLine = ((textList[i].Bottom - textList[i].Top) / 2) + textList[i].Top;
                        }
                        else
                        {
                            checkLine = textList[i].BaseLine;
                        }

                        textList[i].ParentNo = 0;
                    }
                    else
                    {
                        //横書きルビのとき無視できる初期値があるので状態リセット
                        textList[i].BaseLine = -1;
                    }
                }
                else
                {
                    // Vertical text applies the same 0.7 test to widths and always uses the
                    // horizontal centre.
                    if (textList[i].Width > (maxLen2 * RubyCharaBorder))
                    {
                        checkLine = ((textList[i].Right - textList[i].Left) / 2) + textList[i].Left;
                        textList[i].ParentNo = 0;
                    }
                }

                // checkLine starts at -1 and keeps its previous value for characters below the
                // threshold, so those add nothing new: -1 is skipped and a repeated value is
                // already in the list.
                if ((checkLine > -1) && (baseLine.IndexOf(checkLine) == -1))
                {
                    baseLine.Add(checkLine);
                }
            }
            baseLine.Sort();

            bool recheck = true;
            while (recheck)
            {
                recheck = false;
                foreach (PdfTextInfo item in textList)
                {
                    if (item.Text.Trim().Length == 0)
                    {
                        continue;
                    }

                    List<int> temp = new List<int>();
                    for (int j = 0; j < baseLine.Count; j++)
                    {
                        if (land)
                        {
                            if (item.Bottom > (int)baseLine[j] && item.Top < (int)baseLine[j])
                            {
                                temp.Add(j);
                            }
                        }
                        else
                        {
                            if (item.Right > (int)baseLine[j] && item.Left < (int)baseLine[j])
                            {
                                temp.Add(j);
                            }
                        }

                        if (temp.Count == 2)
                        {
                            int firstLine = (int)baseLine[temp[0]];
                            int secondLine = (int)baseLine[temp[1]];
                            int newline = firstLine + ((secondLine - firstLine) / 2);

                            baseLine.RemoveAt(temp[1]);
                            baseLine.RemoveAt(temp[0]);
                            baseLine.Add(newline);
                            recheck = true;
                            break;
                        }
                    }

                    if (recheck)
                    {
                        break;
                    }
                }
                baseLine.Sort();
            }
        }

        /// <summary>
        /// Rejects a parent only when the ruby box ends lower (larger Bottom) in horizontal text or
        /// starts further left (smaller Left) in vertical text; equal edges pass.
        /// </summary>
        private bool CheckRelativePosition(PdfTextInfo ruby, PdfTextInfo parent, bool land)
        {
            if (land)
            {
                if (ruby.Bottom > parent.Bottom)
                {
                    return false;
                }
            }
            else
            {
                if (ruby.Left < parent.Left)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Integer centre, e.g. Left 3 and Right 8 give x 5, since 5 / 2 is 2.
        /// </summary>
        private void GetCenterpoint(PdfTextInfo target, out int x, out int y)
        {
            x = target.Left + ((target.Right - target.Left) / 2);
            y = target.Top + ((target.Bottom - target.Top) / 2);
        }

        private bool CheckSelectArea(Velvevio.Renlevan.Authoring.PDFViewer.PdfEditInfo area, PdfTextInfo textInfo, int loc)
        {
            // A character passes when at least one corner lies in the selection's bounding
            // rectangle and the part clipped to it keeps more than 80% (SelectRectBorder) of its
            // box area; e.g. a 10 by 10 box with 9 by 10 inside keeps 90 and passes, while 8 by 10
            // keeps 80 and fails.
            bool result = true;
            int t = textInfo.Top;
            int b = textInfo.Bottom;
            // loc is subtracted so a second area's shifted characters are tested in their own page
            // coordinates.
            int l = textInfo.Left - loc;
            int r = textInfo.Right - loc;
            AvsDotNetGuiCtl.AvsObjectType type = fileVM.PdfToAvsShape(area.AreaShape);
            Rectangle AreaRect = fileVM.ChangeToOriginalCoordinates(area.PageNumber, fileVM.GetRectangle(type, area.AreaCoordinates));
            if (!(AreaRect.Contains(new Point(l, t)) ||
                  AreaRect.Contains(new Point(r, t)) ||
                  AreaRect.Contains(new Point(l, b)) ||
                  AreaRect.Contains(new Point(r, b))))
            {
                return false;
            }

            if (t < AreaRect.Top) { t = AreaRect.Top; }
            if (b > AreaRect.Bottom) { b = AreaRect.Bottom; }
            if (l < AreaRect.Left) { l = AreaRect.Left; }
            if (r > AreaRect.Right) { r = AreaRect.Right; }

            int width = r - l;
            int height = b - t;
            if (width * height <= textInfo.Width * textInfo.Height * SelectRectBorder)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 一時画像フォルダパス生成
        /// </summary>
        /// <param name="imagePath"></param>
        /// <param name="imageFile"></param>
        private void GetImgFilename(ref string imagePath, ref string imageFile)
        {
            // Temporary images go under the temp folder's PDF viewer subfolder in "image", which
            // is created when absent.
            var basePath = System.IO.Path.Combine(Commons.CommonFunctions.GetTempPath(), Properties.Resources.PdfViewerTmpFolderName);
            basePath = System.IO.Path.Combine(basePath, "image");

            if (!Directory.Exists(basePath))
            {
                Directory.CreateDirectory(basePath);
            }

            string newFileName = string.Empty;
            string newImagePath = string.Empty;
            // A .png name is requested against the selected project's workspace "image" folder,
            // and requested again while a file of that name exists in the temporary folder.
            do
            {
                // 新規ファイル名を設定
                newFileName = Commons.CommonFunctions.GetNewImageFileName(System.IO.Path.Combine(Commons.WindowStateManager.ProjectViewModel.SelectedItem.Workspace, "image"), ".png", null);
            } while (File.Exists(System.IO.Path.Combine(basePath, newFileName)));

            // imageFile receives the bare name and imagePath the full temporary path.
            imageFile = newFileName;
            imagePath = System.IO.Path.Combine(basePath, newFileName);

        }


        /// <summary>
        /// 指定座標の色から最も多い背景色を取得する
        /// </summary>
        /// <param name="bmp">Bitmap</param>
        /// <param name="coordinate">色を取る座標</param>
        /// <param name="fillColor">取得した背景色</param>
        /// <returns>2つ以上同じ色があった場合true</returns>
        private bool GetFillColor(Bitmap bmp, Point[] coordinate, ref Color fillColor)
        {
            // Samples each point and picks the colour seen most often, the first one winning ties;
            // the result is true when it appears at least twice, e.g. corners white, white, black,
            // grey give white and true. Every point must lie inside the bitmap or GetPixel throws.
            List<Color> checkBaseColorList = new List<Color>();
            foreach (var item in coordinate)
            {
                int x = item.X;
                int y = item.Y;

                checkBaseColorList.Add(bmp.GetPixel(x, y));
            }

            var maxColorCount = 0;//最も同じ色数が多い数

            foreach (var color in checkBaseColorList)
            {
                var count = checkBaseColorList.Count(c => c == color);

                if (maxColorCount < count)
                {
                    maxColorCount = count;
                    fillColor = color;
                }
            }

            if (maxColorCount > 1)
            {
                //2つ以上同じ色があった場合

                return true;
            }
            else
            {
                return false;
            }
        }

        private void FillTransparentImage(Bitmap bmp, Color fillColor)
        {
            // Paints every pixel with alpha 0 in fillColor, one pixel at a time; nothing changes
            // when fillColor equals Color.Black.
            double width = bmp.Width;
            double height = bmp.Height;

            if (fillColor != Color.Black)
            {
                for (int i = 0; i < width; i++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        if (bmp.GetPixel(i, j).A == 0)
                        {
                            bmp.SetPixel(i, j, fillColor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 取り込みテキスト精査の文字認識処理
        /// </summary>
        private void TextConfirm_DoWork(object sender, DoWorkEventArgs e, List<Velvevio.Renlevan.Authoring.PDFViewer.PdfEditInfo> editInfo, out string text,out bool isOcr)
        {
            // Runs on the progress dialog's worker with isTextConfirm true; text and isOcr go back
            // through the out parameters, which TextConfirm binds to ocrtext and its local flag.
            text = ReadText(true, editInfo, out isOcr, true);
        }

        /// <summary>
        /// テキスト文字列の半角文字の割合が判定値を超えるなら、半角へ変換する
        /// </summary>
        /// <param name="textData">テキスト文字</param>
        /// <returns>変換されたテキスト文字</returns>
        private string ReplaceWidthSingleChar(string textData)
        {
            // Counts characters whose Shift_JIS byte count equals their length; if their
            // percentage exceeds EnglishSentenceJudgmentValue, the whole string is narrowed with
            // StrConv under the Japanese locale. E.g. 8 of 10 half-width against a threshold of 50
            // gives 80 and converts. An empty string gives 0/0, a NaN that never exceeds the
            // threshold, so it is returned unchanged.
            String chkText = textData;
            int harfsize = 0;
            //ネイティブ言語で動作させるために日本語ロケールを常に設定する
            var ja = new System.Globalization.CultureInfo(@"ja-JP", true);
            var lcid = ja.LCID;
            for (int i = 0; i < textData.Length; i++)
            {
                if (IsHankaku(textData[i].ToString()))
                {
                    harfsize++;
                }
            }

            if ((((float)harfsize / (float)textData.Length) * 100f) > Properties.Settings.Default.EnglishSentenceJudgmentValue)
            {
                chkText = Microsoft.VisualBasic.Strings.StrConv(textData, Microsoft.VisualBasic.VbStrConv.Narrow, lcid);
            }
            return chkText;
        }

        /// <summary>
        /// 半角の判定を行う
        /// </summary>
        /// <param name="str">判定文字列</param>
        /// <returns>半角(True),半角以外(False)</returns>
        private bool IsHankaku(string str)
        {
            //半角かどうかを判定する
            return (System.Text.Encoding.GetEncoding("Shift_JIS").GetByteCount(str) == str.Length);
        }

        /// <summary>
        /// 半角フラグのチェック
        /// 半角の場合でも、半角記号では無効とする
        /// </summary>
        /// <param name="s">判定する文字列</param>
        /// <returns>結果(True=半角,False半角以外)</returns>
        private bool IsAlphaNarrow(string s)
        {
            // True only when StrConv Narrow leaves the string unchanged and it consists only of
            // ASCII letters and spaces; digits, symbols and an empty string give false.
            bool result = false;		//最終結果

            //ネイティブ言語で動作させるために日本語ロケールを常に設定する
            var ja = new System.Globalization.CultureInfo(@"ja-JP", true);
            var lcid = ja.LCID;
            string strTmp = Microsoft.VisualBasic.Strings.StrConv(s, Microsoft.VisualBasic.VbStrConv.Narrow, lcid);

            bool chk1 = System.Text.RegularExpressions.Regex.IsMatch(strTmp, @"^[ a-zA-Z]+$");
            bool chk2 = (strTmp == s);

            if (chk1 && chk2)
            {
                result = true;
            }

            //関数終了
            return result;
        }

        private string ChangeCharAt(string str, int index, string newChar)
        {
            // Replaces the single character at index with newChar, which may be longer or empty;
            // index must lie inside the string or Remove throws.
            var tempStr = string.Empty;
            int tempIndex = index;
            int strLen = str.Length;

            //文字列を削除し、新規の文字列を挿入
            return str.Remove(index, 1).Insert(index, newChar);
        }
    }
}
