/*
 * Turns an image or PDF file into recognized text with the FREngine OCR engine, or through an
 * external debug converter process when the debug setting is on. Convert reads the layout,
 * language and any existing FRDocument from WindowStateManager.ImportOCRViewModel. It then runs
 * recognition and walks every page, block, paragraph and character to build textList, a flat list
 * of per-character PdfTextInfo boxes. Runs of digits and spaces in that list are normalized, and
 * PdfDocAccess.CompositionForOCR assembles the final string. The engine must be loaded through
 * LoadEngine before conversion, and the document is written back to the view model so a later call
 * can re-recognize it instead of reloading the file.
 */
using FREngine;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.VisualBasic;
namespace Velvevio.Renlevan.Authoring.Utility
{
    public class ConverterOCR2Text
    {
        /// <summary>
        /// Set only by LoadEngine and cleared by UnloadEngine; its Engine is used for profiles,
        /// documents and parameter objects throughout.
        /// </summary>
        private Velvevio.Renlevan.Authoring.Utility.OcrEngineLoader engineLoader;
        /// <summary>
        /// Page dimensions of the most recently walked layout, overwritten page by page; width is
        /// used to mirror baselines of vertical text.
        /// </summary>
        private int width;
        private int height;
        public bool IsLoad
        {
            get
            {
                if (engineLoader == null)
                {
                    return false;
                }
                return true;
            }
        }
        public FREngine.FRDocument Document { get; set; }
        /// <summary>
        /// Per-character recognition results for the current ProcessImage call; cleared at its
        /// start and filled by CalculateCharStatisticsForParagraph.
        /// </summary>
        List<PdfTextInfo> textList = new List<PdfTextInfo>();
        /// <summary>
        /// Holds the requested layout on entry and is overwritten with the layout detected from the
        /// last text block walked.
        /// </summary>
        private string textLayout = string.Empty;
        string recognitLanguage = string.Empty;
        private FREngine.DocumentProcessingParams dpp;

        public ConverterOCR2Text()
        {
            // Registers this instance globally so other parts of the application can reach the
            // converter.
            WindowStateManager.ConverterOCR2Text = this;
        }

        /// <summary>
        /// The dpp argument is kept in a field because ProcessImage sets the recognition language
        /// on it and passes it to Document.Process. The detected layout is only written back to the
        /// view model on the engine path, not in debug mode.
        /// </summary>
        public string Convert(string filePath, bool isRuby, DocumentProcessingParams dpp)
        {
            string text = string.Empty;
            textLayout = WindowStateManager.ImportOCRViewModel.TextLayout;
            recognitLanguage = WindowStateManager.ImportOCRViewModel.RecognitLanguage;
            this.Document = WindowStateManager.ImportOCRViewModel.FrDocument;
            this.dpp = dpp;
            if (Settings.Default.PdfViewerTestFlg_OcrDebug)
            {
                text = this.ConvertForDebug(filePath, isRuby);
            }
            else
            {
                text = ProcessWithEngine(filePath, isRuby);
                WindowStateManager.ImportOCRViewModel.TextLayout = this.textLayout;
            }
            return text;
        }

        /// <summary>
        /// The loader is created only when the caller's reference is null, and only then stored in
        /// this instance's field. Any failure is replaced by the generic engine-load error message.
        /// </summary>
        public void LoadEngine(ref OcrEngineLoader engineloader)
        {
            try
            {
                if (engineloader == null)
                {
                    engineloader = new OcrEngineLoader("YOUR_OCR_ENGINE_SERIAL_NUMBER");
                    if (engineloader == null)
                    {
                        throw new Exception(Properties.Resources.PdfViewerErrorMessageOCREngineLoad);
                    }
                    engineLoader = engineloader;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(Properties.Resources.PdfViewerErrorMessageOCREngineLoad);
            }
        }

        public void UnloadEngine()
        {
            // After unloading, IsLoad reports false and LoadProfile silently does nothing.
            if (engineLoader != null)
            {
                engineLoader.Dispose();
                engineLoader = null;
            }
        }

        /// <summary>
        /// Runs an external converter executable and waits for it to finish. The result is read
        /// from ocr.txt in the work folder rather than from standard output.
        /// </summary>
        public string ConvertForDebug(string filePath, bool isRuby)
        {
            var result = string.Empty;
            // Relative path, resolved against the process working directory.
            string ocrWorkpath = @"..\..\..\..\OcrSDK\Debug";
            string startupPath = Application.StartupPath;
            Process myProcess = new Process();
            myProcess.StartInfo.FileName = Path.Combine(ocrWorkpath, "OCRConverterForDebug.exe");
            myProcess.StartInfo.UseShellExecute = false;
            myProcess.StartInfo.RedirectStandardOutput = true;
            myProcess.StartInfo.RedirectStandardInput = false;
            myProcess.StartInfo.CreateNoWindow = true;
            if (File.Exists(filePath))
            {
                // Removes the previous run's output so a stale ocr.txt is never read back as this
                // run's result.
                if (File.Exists(Path.Combine(ocrWorkpath, "ocr.txt")))
                {
                    File.Delete(Path.Combine(ocrWorkpath, "ocr.txt"));
                }
                bool double_byte = isRuby;
                bool plaste = Settings.Default.PasteSettingStyleRuby;
                // Arguments in order: the quoted file path, the ruby flag, the paste-style-ruby
                // setting, the quoted language, the quoted work folder and the quoted startup
                // folder.
                myProcess.StartInfo.Arguments = string.Format("\"{0}\" {1} {2} \"{3}\" \"{4}\" \"{5}\"", filePath, double_byte, plaste, this.recognitLanguage, ocrWorkpath, startupPath);
            }
            myProcess.Start();
            myProcess.WaitForExit();
            // Negative exit codes mean extraction failed, and 101 means the arguments were
            // rejected; any other code is treated as success.
            if (myProcess.ExitCode < 0)
            {
                throw new Exception(Properties.Resources.MessageErrorOCRExtractionFailed);
            }
            if (myProcess.ExitCode == 101)
            {
                throw new Exception(Properties.Resources.MessageErrorOCRArgumentError);
            }
            myProcess.Close();
            return ReadResultString(ocrWorkpath);
        }

        public void DocumentClose()
        {
            this.Document.Close();
            this.Document = null;
        }

        /// <summary>
        /// Recognizes once, then compares the layout the engine detected with the one that was
        /// requested. On a retry where they differ, the requested layout is restored and
        /// recognition runs again on the existing document, which CreateDocument re-orients.
        /// </summary>
        private string ProcessWithEngine(string filepath, bool isRuby)
        {
            string recognizedText = string.Empty;
            try
            {
                SetupFREngine();
                // Captured before ProcessImage, because CalculateStatisticsForText overwrites
                // textLayout with the detected reading direction.
                string tempTextLayout = this.textLayout;
                bool isRetry = WindowStateManager.ImportOCRViewModel.IsRetry;
                recognizedText = ProcessImage(filepath, isRuby);
                if (isRetry && tempTextLayout != this.textLayout)
                {
                    this.textLayout = tempTextLayout;
                    // Set again because ProcessImage's finally block always clears IsRetry.
                    WindowStateManager.ImportOCRViewModel.IsRetry = true;
                    recognizedText = ProcessImage(filepath, isRuby);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return recognizedText;
        }

        private void LoadProfile()
        {
            try
            {
                // Without a loaded engine the profile step is skipped and no error is raised here.
                if (engineLoader != null)
                {
                    engineLoader.Engine.LoadPredefinedProfile("Default");
                }
            }
            catch
            {
                throw new Exception(Properties.Resources.PdfViewerErrorMessageOCREngineLoad);
            }
        }

        private void SetupFREngine()
        {
            LoadProfile();
        }

        /// <summary>
        /// For an existing document, every text block on every page gets a new orientation:
        /// lines-based reading for Horizontal, columns-based for anything else. Each block also
        /// gets the current language. Otherwise a fresh document is created from the file.
        /// </summary>
        private void CreateDocument(string filepath)
        {
            // Convert copies FrDocument into this.Document, so this check and the loop over
            // this.Document refer to the same object.
            if (WindowStateManager.ImportOCRViewModel.FrDocument != null)
            {
                for (int i = 0; i < this.Document.Pages.Count; i++)
                {
                    ILayoutBlocks layoutBlocks = this.Document.Pages[i].Layout.Blocks;
                    for (int i2 = 0; i2 < layoutBlocks.Count; i2++)
                    {
                        if (layoutBlocks[i2].Type == BlockTypeEnum.BT_Text)
                        {
                            ITextBlock asTextBlock = layoutBlocks[i2].GetAsTextBlock();
                            ITextOrientation textOrientation = engineLoader.Engine.CreateTextOrientation();
                            if (textLayout == PdfTextLayoutEnum.Horizontal.ToString())
                            {
                                textOrientation.ReadingType = ReadingTypeEnum.TRT_LinesBased;
                            }
                            else
                            {
                                textOrientation.ReadingType = ReadingTypeEnum.TRT_ColumnsBased;
                            }

                            asTextBlock.TextOrientation = textOrientation;
                            asTextBlock.RecognizerParams.SetPredefinedTextLanguage(this.recognitLanguage);
                        }
                    }
                }
            }
            else
            {
                this.Document = engineLoader.Engine.CreateFRDocument();
                this.Document.AddImageFile(filepath, null, null);
            }
        }

        public class TextRect
        {
            public Rectangle Rect { get; set; }
            public string Text { get; set; }
        }

        /// <summary>
        /// Leaves the document in the view model and IsRetry cleared whether recognition succeeds
        /// or fails. Any exception is replaced by the generic OCR extraction message.
        /// </summary>
        private string ProcessImage(string filepath, bool isRuby)
        {
            PdfDocAccess pdfdac = new PdfDocAccess();
            string textBuf = string.Empty;

            string convText = string.Empty;
            bool isNew = false;

            try
            {
                this.textList.Clear();
                // Decided before CreateDocument, which creates the document when none exists.
                if (this.Document == null)
                {
                    isNew = true;
                }
                else
                {
                    isNew = false;
                }

                // OCRソフトに言語設定追加
                this.dpp.PageProcessingParams.RecognizerParams.SetPredefinedTextLanguage(
                                                                           this.recognitLanguage);

                CreateDocument(filepath);

                if (isNew)
                {
                    // A brand-new document runs the full processing pipeline with dpp, while an
                    // existing one is only re-recognized with its current, possibly re-oriented,
                    // layout.
                    this.Document.Process(dpp);
                }
                else
                {
                    // 再OCRの場合は未認識部分のみOCR処理を実行し差し替え
                    var synParam = engineLoader.Engine.CreateSynthesisParamsForPage();
                    var objExtractionParams = engineLoader.Engine.CreateObjectsExtractionParams();
                    this.Document.Recognize(synParam, objExtractionParams);
                }

                // The string each page returns is ignored; these calls matter only because they
                // fill textList and update textLayout.
                for (int i = 0; i < this.Document.Pages.Count; i++)
                {
                    this.CalculateStatisticsForLayout(this.Document.Pages[i].Layout);
                }

                // Must run after every page has been walked, since it looks across the whole
                // character list.
                FalseRecognitionCorrected(ref textList);

                textBuf = pdfdac.CompositionForOCR(textList, isRuby);
                return textBuf;
            }
            catch
            {
                throw new Exception(Properties.Resources.PdfViewerErrorMessageOCRExtraction);
            }
            finally
            {
                WindowStateManager.ImportOCRViewModel.FrDocument = this.Document;
                WindowStateManager.ImportOCRViewModel.IsRetry = false;
            }
        }

        /// <summary>
        /// Finds runs of consecutive entries whose half-width form contains a digit or a space, and
        /// passes each run of two or more to EditOcrText. Single matches are left alone. Entries
        /// are single characters, so the regex effectively tests for one digit or space.
        /// </summary>
        private void FalseRecognitionCorrected(ref List<PdfTextInfo> ocrString)
        {
            var numberString = new List<PdfTextInfo>();
            var startIndex = 0;
            CultureInfo culture = new CultureInfo("ja-JP", true);
            int lcid = culture.LCID;
            for (int i = 0; i < ocrString.Count; i++)
            {
                // StrConv Narrow turns full-width characters such as "１" or an ideographic space
                // into their half-width forms before matching.
                var str = Strings.StrConv(ocrString[i].Text, VbStrConv.Narrow, lcid);
                if (Regex.IsMatch(str, @"[0-9]| "))
                {
                    if (numberString.Count == 0)
                    {
                        startIndex = i;
                    }
                    // The caller passes textList itself by ref, so textList[i] and ocrString[i]
                    // are the same entry.
                    numberString.Add(this.textList[i]);
                }
                else
                {
                    if (numberString.Count > 1)
                    {
                        this.EditOcrText(ref ocrString, numberString, startIndex, lcid);
                    }
                    numberString.Clear();
                    startIndex = 0;
                }
            }

            // Handles a run that reaches the end of the list, which the loop's else branch never
            // sees.
            if (numberString.Count > 1)
            {
                this.EditOcrText(ref ocrString, numberString, startIndex, lcid);
            }
        }

        /// <summary>
        /// Writes half-width text into every entry of the run. For Japanese recognition it also
        /// blanks a single space that sits between two non-space characters, so "1", " ", "2"
        /// becomes "1", "", "2" and reads as "12". Doubled spaces and a space at the run's first
        /// position are kept.
        /// </summary>
        private void EditOcrText(ref List<PdfTextInfo> ocrString, List<PdfTextInfo> numericString, int startIndex, int lcid)
        {
            for (int i = 0; i < numericString.Count; i++)
            {
                numericString[i].Text = Strings.StrConv(numericString[i].Text, VbStrConv.Narrow, lcid);
            }

            if (this.recognitLanguage == "Japanese,English" || this.recognitLanguage == "Japanese")
            {
                int j = 0;
                for (int i = startIndex; i < (startIndex + numericString.Count); i++)
                {
                    if (j != 0 && j != (startIndex + numericString.Count) &&
                        numericString[j].Text.Equals(" "))
                    {
                        string before = string.Empty;
                        string after = string.Empty;
                        if (j > 0)
                        {
                            before = numericString[j - 1].Text;
                        }
                        if ((j + 1) < numericString.Count)
                        {
                            after = numericString[j + 1].Text;
                        }

                        if (!before.Equals(" ") && !after.Equals(" "))
                        {
                            numericString[j].Text = string.Empty;
                        }
                    }
                    // Writes each run entry back to its original position, from startIndex onward.
                    ocrString[i] = numericString[j];
                    j++;
                }
            }
        }


        /// <summary>
        /// レイアウト(1ページ分のバウンダリボックス(コンテンツ枠))の情報取得
        /// </summary>
        /// <param name="layout"></param>
        private string CalculateStatisticsForLayout(ILayout layout)
        {
            // Width here also drives the vertical mirroring in CalculateCharStatisticsForParagraph
            // for this page's characters.
            width = layout.Width;
            height = layout.Height;
            string result = string.Empty;
            ILayoutBlocks layoutBlocks = layout.Blocks;
            for (int i = 0; i < layoutBlocks.Count; i++)
            {
                // Only the last block's string is returned; earlier results are dropped, while
                // textList still collects all of them.
                result = CalculateStatisticsForBlock(layoutBlocks[i]);
            }
            return result;
        }

        /// <summary>
        /// BLockの情報を取得
        /// </summary>
        /// <param name="block"></param>
        private string CalculateStatisticsForBlock(IBlock block)
        {
            var result = string.Empty;
            if (block.Type == BlockTypeEnum.BT_Text)
            {
                // Block types other than text and table yield an empty string and add nothing to
                // textList.
                result = this.CalculateStatisticsForTextBlock(block.GetAsTextBlock());
            }
            else if (block.Type == BlockTypeEnum.BT_Table)
            {
                result = this.CalculateStatisticsForTableBlock(block.GetAsTableBlock());
            }
            return result;
        }

        /// <summary>
        /// テキストブロック情報を取得（絶対座標に変換）
        /// </summary>
        /// <param name="textBlockProperties"></param>
        private string CalculateStatisticsForTextBlock(ITextBlock textBlockProperties)
        {
            string result = string.Empty;
            return this.CalculateStatisticsForText(textBlockProperties.Text);
        }

        /// <summary>
        /// テーブルブロック情報を取得（絶対座標に変換）
        /// </summary>
        /// <param name="tableBlockProperties"></param>
        private string CalculateStatisticsForTableBlock(ITableBlock tableBlockProperties)
        {
            var result = string.Empty;
            for (int i = 0; i < tableBlockProperties.Cells.Count; i++)
            {
                string content = string.Empty;
                // Each cell is walked as a block of its own, so its characters reach textList; the
                // returned text is discarded and the method returns empty.
                CalculateStatisticsForBlock(tableBlockProperties.Cells[i].Block);
            }
            return result;
        }

        /// <summary>
        /// テキスト情報を取得（絶対座標に変換）
        /// </summary>
        /// <param name="text"></param>
        private string CalculateStatisticsForText(IText text)
        {
            var resultText = new StringBuilder();
            var isHorizontal = true;
            IParagraphs paragraphs = text.Paragraphs;
            // Sets textLayout from this block's reading type, so after a full walk it reflects the
            // last text block seen.
            if (text.TextOrientation.ReadingType == ReadingTypeEnum.TRT_ColumnsBased)
            {
                isHorizontal = false;
                this.textLayout = PdfTextLayoutEnum.Vertical.ToString();
            }
            else
            {
                this.textLayout = PdfTextLayoutEnum.Horizontal.ToString();
            }

            for (int j = 0; j < paragraphs.Count; j++)
            {
                resultText.Append(paragraphs[j].Text);
                this.CalculateCharStatisticsForParagraph(paragraphs[j], isHorizontal);
            }

            return resultText.ToString();
        }

        /// <summary>
        /// 絶対座標に位置情報を変換
        /// </summary>
        /// <param name="paragraph"></param>
        /// <param name="isHorizontal"></param>
        private void CalculateCharStatisticsForParagraph(IParagraph paragraph, bool isHorizontal)
        {
            int maxWidth = 0;
            int maxHeight = 0;
            List<PdfTextInfo> content = new List<PdfTextInfo>();
            // A paragraph holding only a line feed contributes no characters.
            if (paragraph.Text.Length == 1 && paragraph.Text == "\n")
            {
                return;
            }
            // One CharParams object is reused; GetCharParams overwrites it for each index.
            ICharParams charParameters = engineLoader.Engine.CreateCharParams();
            for (int i = 0; i < paragraph.Text.Length; i++)
            {
                PdfTextInfo charProperties = new PdfTextInfo();
                charProperties.Text = paragraph.Text[i].ToString();
                paragraph.GetCharParams(i, charParameters);
                // Characters made only of U+2028 line or U+2029 paragraph separators are dropped.
                if (Regex.Replace(charProperties.Text, "([\u2028]|[\u2029])+", string.Empty).Length > 0)
                {
                    if (isHorizontal)
                    {
                        if (maxHeight < charParameters.Bottom - charParameters.Top)
                        {
                            maxHeight = charParameters.Bottom - charParameters.Top;
                        }

                        // Top starts equal to Bottom at the baseline and is raised by maxHeight in
                        // the second loop. For example, baseline 200 with a tallest character of
                        // 30 gives Top 170 and Height 30.
                        charProperties.Bottom = charParameters.BaseLine;
                        charProperties.Top = charProperties.Bottom;
                        charProperties.Left = charParameters.Left;
                        charProperties.Right = charParameters.Right;
                        charProperties.BaseLine = charParameters.BaseLine;
                    }
                    else
                    {
                        if (maxWidth < charParameters.Right - charParameters.Left)
                        {
                            maxWidth = charParameters.Right - charParameters.Left;
                        }

                        // Mirrors the baseline against the page width. With width 1000 and
                        // baseline 300, Left becomes 700 and the second loop pushes Right to 700
                        // plus maxWidth.
                        charProperties.BaseLine = width - charParameters.BaseLine;
                        charProperties.Left = charProperties.BaseLine;
                        charProperties.Right = charProperties.Left;
                        charProperties.Bottom = charParameters.Bottom;
                        charProperties.Top = charParameters.Top;
                    }

                    // A tab becomes two spaces, so one entry may carry more than one character.
                    charProperties.Text = charProperties.Text.Replace("\t", "  ");

                    content.Add(charProperties);
                }
            }

            // Runs after the first loop because maxHeight and maxWidth are only known once the
            // whole paragraph has been scanned.
            for (int index = 0; index < content.Count; index++)
            {
                if (isHorizontal)
                {
                    content[index].Top -= maxHeight;
                }
                else
                {
                    content[index].Right += maxWidth;
                }

                content[index].Width = content[index].Right - content[index].Left;
                content[index].Height = content[index].Bottom - content[index].Top;
            }

            textList.AddRange(content);
        }

        /// <summary>
        /// OCR認識結果一時ファイルから認識結果文字列を取得
        /// </summary>
        private string ReadResultString(string ocrWorkpath)
        {
            // Reads the whole debug output as UTF-8. The reader is closed in the finally block
            // even if the read throws, and a missing file propagates as an exception.
            string result = string.Empty;
            StreamReader sr = null;

            try
            {
                // 認識結果を取得
                sr = new StreamReader(Path.Combine(ocrWorkpath, "ocr.txt"), Encoding.GetEncoding("utf-8"));
                result = sr.ReadToEnd();
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
            return result;
        }
    }
}
