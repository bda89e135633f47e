/*
 * Runs OCR on a single image file behind an indeterminate progress bar and closes itself when the
 * recognition finishes. The caller sets ImageDataPath before showing the dialog. After it closes,
 * the caller reads IsCancel, Image2TextData and OcrErrorMessage. The work runs on a background
 * task, and a continuation on the UI context closes the window.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Utility;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// OCR変換プログレスダイアログクラス
    /// </summary>
    public partial class ImportOcrProgressDialog
    {
        /// <summary>
        /// キャンセルフラグ
        /// </summary>
        private bool isCancel;

        /// <summary>
        /// クローズフラグ
        /// </summary>
        private bool isCloseOn;

        /// <summary>
        /// 画像ファイルパス
        /// </summary>
        private string imageDataPath;

        /// <summary>
        /// OCR変換結果
        /// </summary>
        private string image2TextData;

        /// <summary>
        /// OCRエラーメッセージ
        /// </summary>
        private string ocrErrorMessage;

        public ImportOcrProgressDialog()
        {
            // IsCancel starts as true and becomes false only when recognition completes without an
            // exception.
            this.isCancel = true;
            this.isCloseOn = false;
            this.InitializeComponent();
        }

        /// <summary>
        /// キャンセルフラグ
        /// </summary>
        public bool IsCancel
        {
            get
            {
                return this.isCancel;
            }
        }

        /// <summary>
        /// 画像ファイルパス
        /// </summary>
        public string ImageDataPath
        {
            set
            {
                this.imageDataPath = value;
            }
        }

        /// <summary>
        /// 変換テキスト
        /// </summary>
        public string Image2TextData
        {
            get
            {
                return this.image2TextData;
            }
        }

        /// <summary>
        /// OCRエラーメッセージ
        /// </summary>
        public string OcrErrorMessage
        {
            get
            {
                return this.ocrErrorMessage;
            }

            set
            {
                this.ocrErrorMessage = value;
            }
        }

        /// <summary>
        /// Windowロードイベント
        /// </summary>
        /// <param name="sender">Window</param>
        /// <param name="e">イベント引数</param>
        [SuppressMessage("Microsoft.Design", "CA1031:一般的な例外の種類をキャッチしません", Justification = "要求仕様")]
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The try/catch covers only starting the task. Exceptions raised during OCR are caught
            // inside OCRImage2TextRun and stored in ocrErrorMessage.
            this.ocrProgress.IsIndeterminate = true;
            try
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    // OCR runs off the UI thread so the progress bar keeps animating.
                    this.OCRImage2TextRun();
                }).ContinueWith((System.Threading.Tasks.Task OCR) => { this.OCRClose(); }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (AggregateException ex)
            {
                MessageManager.Error(Properties.Resources.ImportOCRErrorMessage + ex.InnerExceptions[0].Message);
            }
            catch
            {
                MessageManager.Error(Properties.Resources.ImportOCRErrorMessage);
            }
        }

        /// <summary>
        /// 画像ファイルをOCRでテキストに変換する。
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:一般的な例外の種類をキャッチしません", Justification = "要求仕様")]
        private void OCRImage2TextRun()
        {
            string textline = string.Empty;
            try
            {
                // The result comes back through textline.
                OcrEngineSingleton.Instance.OcrThreadRecognit(this.imageDataPath, false, out textline);

                if (!this.isCloseOn)
                {
                    // When OCR throws, this line is skipped, so IsCancel stays true and
                    // Image2TextData keeps its earlier value, which is null on first use.
                    this.isCancel = false;
                }

                this.image2TextData = textline.ToString();
            }
            catch (Exception ex)
            {
                // The error message is stored for the caller instead of being shown here.
                this.ocrErrorMessage = Properties.Resources.ImportOCRErrorMessage + ex.Message;
            }
        }

        /// <summary>
        /// OcrClose
        /// </summary>
        private void OCRClose()
        {
            if (!this.isCloseOn)
            {
                // Close runs only when isCloseOn is false.
                this.Close();
            }
        }
    }
}
