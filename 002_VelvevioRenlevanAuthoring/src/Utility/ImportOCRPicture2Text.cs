/*
 * Runs OCR on one image file in the background, shows the recognized text in a comparison dialog
 * for the user to confirm or edit, and turns the confirmed text into phrase HTML for pasting.
 * ConvertOCR records the outcome in ChangeOCRInfo and the body content in PasteData, and callers
 * read both after it returns. The OCR view model is put on WindowStateManager before recognition,
 * so the engine and the dialog share its state.
 */
using System;
using System.Collections.Generic;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.DialogWindows;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Utility.Content.Single.Authoring.Html;

namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// 文章中の画像をOCRで読み取り、確認した文章を貼り付け用のHTMLにするクラス
    /// </summary>
    public class ImportOCRPicture2Text
    {
        /// <summary>
        /// OCR実行結果
        /// </summary>
        public enum RunOcrData
        {
            /// <summary>貼り付けデータを作成した</summary>
            OCR_CHENGE_OK,
            /// <summary>画像に文字がない</summary>
            OCR_CHENGE_NON_TEXT,
            /// <summary>OCRに失敗した</summary>
            OCR_CHENGE_FAILED,
            /// <summary>確認ダイアログで中止した</summary>
            OCR_CHENGE_CHANCEL,
        }

        /// <summary>
        /// OCR実行結果
        /// </summary>
        public RunOcrData ChangeOCRInfo { get; private set; } = RunOcrData.OCR_CHENGE_FAILED;

        /// <summary>
        /// 貼り付けるHTML（bodyの内容）。結果がOCR_CHENGE_OKの時のみ設定する
        /// </summary>
        public string PasteData { get; private set; } = string.Empty;

        /// <summary>
        /// 画像をOCRで読み取り、確認ダイアログで確認した文章から貼り付けデータを作成する
        /// </summary>
        /// <param name="filePath">画像ファイルのパス</param>
        /// <param name="maxTextID">使用済みのテキストIDの最大値</param>
        /// <param name="list">貼り付けデータで採番したテキストIDのリスト</param>
        /// <returns>処理できなかった場合はfalse</returns>
        public bool ConvertOCR(string filePath, long maxTextID, List<string> list)
        {
            // The return value only tells a caught exception (false) from every other outcome
            // (true). OCR failure, empty text and cancel all return true, with the reason in
            // ChangeOCRInfo.
            try
            {
                // The OCR and the confirmation dialog share this view model; the caller closes it.
                WindowStateManager.ImportOCRViewModel = new ImportOCRViewModel();
                WindowStateManager.ImportOCRViewModel.DialogTitle = Resources.OcrComparDialogTitle;

                // 文字認識（バックグラウンド）
                string ocrText = string.Empty;
                ProcessingDialog processingDialog = new ProcessingDialog();
                processingDialog.DoWork += (sender, args) =>
                {
                    OcrEngineSingleton.Instance.OcrThreadRecognit(filePath, true, out ocrText);
                };
                // ShowDialog returns false when the background work did not finish normally. An
                // Abort result carries the thrown exception in ResultArgument, which is logged
                // before failure is reported.
                if (!processingDialog.ShowDialog(Resources.OcrComparDialogTitle, Resources.RecognizingTextProgressMessage, null))
                {
                    if (processingDialog.Result == System.Windows.Forms.DialogResult.Abort)
                    {
                        CommonFunctions.WriteLog((Exception)processingDialog.ResultArgument);
                    }
                    this.ChangeOCRInfo = RunOcrData.OCR_CHENGE_FAILED;
                    return true;
                }

                // Text made only of line breaks and whitespace, such as two blank lines, counts as
                // no text.
                if (string.IsNullOrEmpty(ocrText) || ocrText.Replace("\r\n", string.Empty).Trim().Length == 0)
                {
                    this.ChangeOCRInfo = RunOcrData.OCR_CHENGE_NON_TEXT;
                    return true;
                }

                // 認識結果の確認
                ImportOcrComparDialog comparDialog = new ImportOcrComparDialog();
                comparDialog.PictureFilePath = filePath;
                // The dialog gets LF line ends. The edited text is turned back to CRLF before
                // conversion, with any CRLF first folded to LF so that no line end is doubled.
                comparDialog.OcrTextData = ocrText.Replace("\r\n", "\n");
                comparDialog.ShowDialog();
                if (!comparDialog.OkCancel)
                {
                    this.ChangeOCRInfo = RunOcrData.OCR_CHENGE_CHANCEL;
                    return true;
                }

                // 貼り付けデータの作成（OCRのルビは《》で付く）
                string text = comparDialog.OcrTextData.Replace("\r\n", "\n").Replace("\n", "\r\n");
                // The static ruby settings are saved here and restored in the finally block, so
                // they are the same as before this call even when conversion throws.
                RubyExtensions.ImportRubyTextTypeEnum rubyTextType = RubyExtensions.RubyTextType;
                bool isOriginalRuby = RubyExtensions.IsOriginalRuby;
                try
                {
                    ConvertText2Html convert = new ConvertText2Html();
                    convert.SetSentenceSeparate(new PasteSeparateViewModel().SeparateStrings);
                    convert.IsOriginalRuby = true;
                    convert.RubyTextType = 3;
                    // maxTextID is the highest ID already in use, and each ID the converter
                    // assigns is added to list.
                    string html = convert.Convert(text, WindowStateManager.SentenceEditViewModel.BrowserControl.TextFormat, maxTextID, list);

                    // bodyタグから貼り付けに必要な値を取ってくる
                    string pasteData = string.Empty;
                    if (!string.IsNullOrEmpty(html))
                    {
                        // Takes the text between the first <body> and the first </body>. For
                        // "<html><body>abc</body></html>", stidx is 12 and the length is 15 − 12 =
                        // 3, giving "abc".
                        int stidx = html.IndexOf("<body>") + "<body>".Length;
                        pasteData = html.Substring(stidx, html.IndexOf("</body>") - stidx);
                    }
                    this.PasteData = pasteData;
                }
                finally
                {
                    RubyExtensions.RubyTextType = rubyTextType;
                    RubyExtensions.IsOriginalRuby = isOriginalRuby;
                }

                this.ChangeOCRInfo = RunOcrData.OCR_CHENGE_OK;
                return true;
            }
            catch (Exception ex)
            {
                CommonFunctions.WriteLog(ex);
                this.ChangeOCRInfo = RunOcrData.OCR_CHENGE_FAILED;
                return false;
            }
        }
    }
}
