/*
 * Shows an image beside its OCR text so the user can correct the text before accepting it. The
 * caller sets PictureFilePath, which decides the layout and loads the image, and sets OcrTextData,
 * which fills the text box. After the dialog closes, the caller reads OkCancel and OcrTextData.
 * Image zoom steps and text font size are saved in Settings.Default and applied again on the next
 * Window_Loaded. Read-aloud playback goes through the shared
 * WindowStateManager.ImportOCRViewModel, and the button caption doubles as the play/stop state.
 * Retry runs OCR again in the background and shows the result in a separate text recognition
 * window.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Utility;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// OCR取込比較ダイアログの処理
    /// </summary>
    public partial class ImportOcrComparDialog
    {
        /// <summary>
        /// ルビ記号
        /// </summary>
        private const string Pipu = "｜";

        /// <summary>
        /// ルビ記号
        /// </summary>
        private const string Brackets = "《》";

        /// <summary>
        /// ＯＫキャンセルステータス
        /// </summary>
        private bool okCancel;

        /// <summary>
        /// 画像ファイルパス
        /// </summary>
        private string pictureFilePath;

        /// <summary>
        /// OCR結果テキスト
        /// </summary>
        private string ocrTextData;

        /// <summary>
        /// 横表示状態フラグ
        /// </summary>
        private bool isHorizontal;

        /// <summary>
        /// 拡大縮小比率
        /// </summary>
        private readonly double zoomOutRation = 0.80;

        /// <summary>
        /// 拡大縮小比率
        /// </summary>
        private readonly double zoomInRation = 1.20;

        /// <summary>
        /// 最大拡大回数
        /// </summary>
        private readonly int zoomMaxcount = 20;

        public ImportOcrComparDialog()
        {
            // InitialSettings must run after InitializeComponent, because it reads and changes
            // named controls such as TextView, BtnAddSpace and BtnRubyKigo.
            this.InitializeComponent();
            // This reaches the shared view model through WindowStateManager directly, so it does
            // not depend on the DataContext assigned on the next line.
            this.InitialSettings();
            this.DataContext = WindowStateManager.ImportOCRViewModel;
        }

        /// <summary>
        /// 画像ファイルパス設定
        /// </summary>
        public string PictureFilePath
        {
            set
            {
                // The path is stored first because both LayoutCheck and ImageLoad read the field
                // rather than take a parameter.
                this.pictureFilePath = value;

                // This sets isHorizontal before the window loads, so Window_Loaded can apply the
                // matching layout.
                this.LayoutCheck();
                // ImageLoad sets imageView to the image's natural size, and ImageZoomRation later
                // scales from that size. A missing or unreadable file throws here, in the caller's
                // setter call.
                this.ImageLoad();
            }
        }

        /// <summary>
        /// ＯＫキャンセルステータス
        /// </summary>
        public bool OkCancel
        {
            get { return this.okCancel; }
        }

        /// <summary>
        /// OCR結果テキスト
        /// </summary>
        public string OcrTextData
        {
            get { return this.ocrTextData; }
            set
            {
                this.ocrTextData = value;
                // Assigning TextView.Text raises TextChanged, which stops any playback that is
                // running.
                this.TextLoad();
            }
        }

        /// <summary>
        /// テキスト描画
        /// </summary>
        private void TextLoad()
        {
            this.TextView.Text = this.ocrTextData;
        }

        /// <summary>
        /// 画像描画設定
        /// </summary>
        private void ImageLoad()
        {
            // The file is opened read-only. FileMode.Open throws if the path does not exist.
            using (var stream = new FileStream(this.pictureFilePath, FileMode.Open, FileAccess.Read))
            {
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad decodes the whole stream during EndInit. The image therefore stays usable
                // after the stream is closed, and the file is not kept open.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                stream.Close();

                this.imageView.Source = image;
                // The image's device-independent size becomes the starting size, and every zoom
                // step multiplies it.
                this.imageView.Width = image.Width;
                this.imageView.Height = image.Height;
            }
        }

        /// <summary>
        /// 初期設定
        /// </summary>
        private void InitialSettings()
        {
            //画面文字方向の設定
            if (Settings.Default.InputLanguage != 2)
            {
                //全言語の表示に使用している文字方向
                this.TextView.FlowDirection = FlowDirection.LeftToRight;
                // InputLanguage values other than 2 use left-to-right for both the text box and
                // the image border.
                this.imageBorder.FlowDirection = FlowDirection.LeftToRight;
            }
            else
            {
                //AR言語の表示に使用している文字方向
                this.TextView.FlowDirection = FlowDirection.RightToLeft;
                // InputLanguage 2 mirrors both the text and the image area.
                this.imageBorder.FlowDirection = FlowDirection.RightToLeft;
            }

            //アラビア語・プレストーク版２：句読点＋を表示させない
            if (Settings.Default.InputLanguage != 0)
            {
                // Any InputLanguage other than 0 hides the indent space button, so
                // BtnAddSpace_Click is reachable only when the value is 0.
                this.BtnAddSpace.Visibility = Visibility.Collapsed;
            }

            // The caption is reset to the play text on every open. PlayStopProc and
            // StopDuringPlayback compare against this string to tell whether playback is running.
            WindowStateManager.ImportOCRViewModel.PlaybackBtnCaption = Properties.Resources.PdfViewerPlayButtonCaption;

            //ルビ記号挿入ボタンの表示非表示設定
            if (Settings.Default.RestrictedTtsFunction)
            {
                // When TTS functions are restricted, both the ruby insert button and its info
                // label are hidden.
                this.BtnRubyKigo.Visibility = Visibility.Collapsed;
                this.LblRubyInfo.Visibility = Visibility.Collapsed;
            }

            // The title comes from the view model, so the caller sets DialogTitle before
            // constructing the dialog.
            this.Title = WindowStateManager.ImportOCRViewModel.DialogTitle;
        }

        /// <summary>
        /// 画像拡大ボタンクリック
        /// </summary>
        /// <param name="sender">sender</param><param name="e">e</param>
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void BtnImgZoomin_Click(object sender, RoutedEventArgs e)
        {
            // The saved counter is a net zoom step count kept within -20 to 20. Zooming in stops
            // once the counter reaches 20.
            if (Settings.Default.OcrComparDialogImageViewRation < this.zoomMaxcount)
            {
                // Each zoom in raises the counter by one, and the next Window_Loaded replays the
                // counter through ImageZoomRation.
                Settings.Default.OcrComparDialogImageViewRation += 1;
                if (this.zoomInRation == 0)
                {
                    Settings.Default.OcrComparDialogImageViewRation = 1;
                }

                // Each step multiplies both sides by 1.2, so a 500×400 image becomes 600×480.
                this.imageView.Height = this.imageView.Height * this.zoomInRation;
                this.imageView.Width = this.imageView.Width * this.zoomInRation;
            }
        }

        /// <summary>
        /// 画像縮小ボタンクリック
        /// </summary>
        /// <param name="sender">sender</param><param name="e">e</param>
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void BtnImgZoomout_Click(object sender, RoutedEventArgs e)
        {
            // Zooming out stops once the counter reaches -20.
            if (Settings.Default.OcrComparDialogImageViewRation > -this.zoomMaxcount)
            {
                Settings.Default.OcrComparDialogImageViewRation -= 1;
                if (this.zoomInRation == 0)
                {
                    Settings.Default.OcrComparDialogImageViewRation = -1;
                }

                // Each step multiplies by 0.8. Because 1.2 × 0.8 = 0.96, one zoom in followed by
                // one zoom out leaves the image at 96 percent of its size, while the counter
                // returns to zero.
                this.imageView.Width = this.imageView.Width * this.zoomOutRation;
                this.imageView.Height = this.imageView.Height * this.zoomOutRation;
            }
        }

        /// <summary>
        /// テキスト拡大ボタンクリック
        /// </summary>
        /// <param name="sender">sender</param><param name="e">e</param>
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void BtnTxtZoomin_Click(object sender, RoutedEventArgs e)
        {
            // The enum's values are cast to int[], so TextFontSizeEnum must use int as its
            // underlying type. GetValues returns the values sorted in ascending order, which gives
            // the size ladder.
            int[] sizeList = (int[])Enum.GetValues(typeof(TextFontSizeEnum));

            // The loop stops before the last entry, so at the largest size nothing changes.
            for (int i = 0; i < sizeList.Length - 1; i++)
            {
                // The size steps up only when the current size exactly matches an enum value. A
                // size that is not in the list is left unchanged.
                if (this.TextView.FontSize == sizeList[i])
                {
                    this.TextView.FontSize = sizeList[i + 1];
                    break;
                }
            }

            // The size is saved even when it did not change, and Window_Loaded reapplies it on the
            // next open.
            Settings.Default.OcrComparDialogTextViewFontSize = this.TextView.FontSize;
        }

        /// <summary>
        /// テキスト縮小ボタンクリック
        /// </summary>
        /// <param name="sender">sender</param><param name="e">e</param>
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void BtnTxtZoomout_Click(object sender, RoutedEventArgs e)
        {
            int[] sizeList = (int[])Enum.GetValues(typeof(TextFontSizeEnum));

            // The loop starts at index 1, so the smallest size has nothing below it and stays as
            // it is.
            for (int i = 1; i < sizeList.Length; i++)
            {
                if (this.TextView.FontSize == sizeList[i])
                {
                    this.TextView.FontSize = sizeList[i - 1];
                    break;
                }
            }

            // This mirrors the zoom-in handler: the current size is saved whether or not it
            // changed.
            Settings.Default.OcrComparDialogTextViewFontSize = this.TextView.FontSize;
        }

        /// <summary>
        /// ＯＫボタンクリック
        /// </summary>
        /// <param name="sender">sender</param><param name="e">e</param>
        [SuppressMessage("Microsoft.Design", "CA1031:一般的な例外の種類をキャッチしません", Justification = "要求仕様")]
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // The edited text is copied back before validation, so OcrTextData holds the box
            // contents even if the user then cancels.
            this.ocrTextData = this.TextView.Text;

            // Empty text is rejected. The dialog stays open with focus in the text box, and
            // OkCancel stays false.
            if (this.TextView.Text.Length == 0)
            {
                MessageManager.Error(Properties.Resources.OcrimportEmptyErrorMessage);
                this.TextView.Focus();

                return;
            }

            // OkCancel becomes true only on this path, and the caller reads it after Close.
            this.okCancel = true;
            this.Close();
        }

        /// <summary>
        /// キャンセルボタンクリック
        /// </summary>
        /// <param name="sender">sender</param><param name="e">e</param>
        [SuppressMessage("Microsoft.Design", "CA1031:一般的な例外の種類をキャッチしません", Justification = "要求仕様")]
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel leaves OkCancel false. The ocrTextData field keeps whatever an earlier OK
            // attempt copied into it.
            this.okCancel = false;
            this.Close();
        }

        /// <summary>
        /// レイアウトチェンジボタンクリック
        /// </summary>
        /// <param name="sender">sender</param><param name="e">e</param>
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void BtnLayout_Click(object sender, RoutedEventArgs e)
        {
            // Each click flips between the side-by-side and stacked layouts, starting from the
            // state LayoutCheck chose.
            this.isHorizontal = !this.isHorizontal;

            if (this.isHorizontal)
            {
                // LayoutHorizontal puts the image and text side by side. LayoutVertical stacks
                // them.
                this.LayoutHorizontal();
            }
            else
            {
                this.LayoutVertical();
            }
        }

        /// <summary>
        /// レイアウト変更（横）
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void LayoutVertical()
        {
            // The stacked layout uses full-width panels (1145) and short 130-pixel boxes for both
            // the image and the text.
            this.ViewPanel.Orientation = Orientation.Vertical;
            this.LblMoto.Margin = new Thickness(6, 0, 0, 0);
            this.BtnImgZoomin.Margin = new Thickness(0, 5, 20, 10);
            this.BtnImgZoomout.Margin = new Thickness(0, 5, 9, 10);
            this.BtnTxtZoomin.Margin = new Thickness(0, 5, 20, 10);
            this.BtnTxtZoomout.Margin = new Thickness(0, 5, 9, 10);
            this.imageBorder.Height = 130;
            this.TextView.Height = 130;
            this.imageView.VerticalAlignment = VerticalAlignment.Top;
            this.imageView.HorizontalAlignment = HorizontalAlignment.Left;
            this.TextView.Width = 1128;
            this.TextView.VerticalAlignment = VerticalAlignment.Top;
            this.TextView.HorizontalAlignment = HorizontalAlignment.Left;
            this.imagePanel.Width = 1145;
            this.textPanel.Width = 1145;
            this.PnlImageZoombtn.HorizontalAlignment = HorizontalAlignment.Right;
            this.BtnOK.Margin = new Thickness(1, 13, 0, 0);
            this.BtnCancel.Margin = new Thickness(0, 13, 1, 0);
            this.textBlank.Height = 40;

            // Only InputLanguage 1 changes the window height. For other languages the height stays
            // as it was.
            if (Settings.Default.InputLanguage == 1)
            {
                this.Height = 530;
            }
        }

        /// <summary>
        /// レイアウト変更（縦）
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void LayoutHorizontal()
        {
            // The side-by-side layout uses two 567-wide panels and tall 388-pixel boxes. The text
            // box is right-aligned next to the image.
            this.ViewPanel.Orientation = Orientation.Horizontal;
            this.LblMoto.Margin = new Thickness(6, 0, 0, 0);
            this.BtnImgZoomin.Margin = new Thickness(8, 5, 10, 10);
            this.BtnImgZoomout.Margin = new Thickness(10, 5, 0, 10);
            this.BtnTxtZoomin.Margin = new Thickness(0, 5, 10, 10);
            this.BtnTxtZoomout.Margin = new Thickness(10, 5, 8, 10);
            this.imageBorder.Height = 388;
            this.TextView.Height = 388;
            this.imageView.VerticalAlignment = VerticalAlignment.Top;
            this.imageView.HorizontalAlignment = HorizontalAlignment.Left;
            this.TextView.Width = 550;
            this.TextView.VerticalAlignment = VerticalAlignment.Top;
            this.TextView.HorizontalAlignment = HorizontalAlignment.Right;
            this.imagePanel.Width = 567;
            this.textPanel.Width = 567;
            this.PnlImageZoombtn.HorizontalAlignment = HorizontalAlignment.Left;
            this.BtnOK.Margin = new Thickness(2, 10, 0, 0);
            this.BtnCancel.Margin = new Thickness(0, 10, 0, 0);
            this.textBlank.Height = 40;

            // InputLanguage 1 gets a taller window, 580, for this layout.
            if (Settings.Default.InputLanguage == 1)
            {
                this.Height = 580;
            }
        }

        /// <summary>
        /// レイアウト判定チェック
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void LayoutCheck()
        {
            using (Bitmap bmp = new Bitmap(this.pictureFilePath))
            {
                // A portrait image (narrower than it is tall) gets the side-by-side layout. A
                // square or landscape image gets the stacked layout. For example, 800×1200 gives
                // true.
                if (bmp.Width < bmp.Height)
                {
                    this.isHorizontal = true;
                }
                else
                {
                    this.isHorizontal = false;
                }
            }
        }

        /// <summary>
        /// Windowロードイベント
        /// </summary>
        /// <param name="sender">sender</param><param name="e">e</param>
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // This applies the layout LayoutCheck chose, so PictureFilePath must be set before the
            // window is shown.
            if (this.isHorizontal)
            {
                this.LayoutHorizontal();
            }
            else
            {
                this.LayoutVertical();
            }

            this.TextView.Focus();

            // The saved zoom steps are replayed onto the natural size that ImageLoad set.
            this.ImageZoomRation();

            // A stored size of zero or less means no size was saved, so the XAML font size is
            // kept.
            if (Settings.Default.OcrComparDialogTextViewFontSize > 0)
            {
                this.TextView.FontSize = Settings.Default.OcrComparDialogTextViewFontSize;
            }
        }

        /// <summary>
        /// 画像ズーム率
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void ImageZoomRation()
        {
            // The loop runs as many times as the absolute counter value. For example, -2 applies
            // 0.8 twice, so a 1000-wide image becomes 640. A counter of 0 leaves the image
            // unchanged.
            int cnt = Math.Abs(Settings.Default.OcrComparDialogImageViewRation);

            for (int i = 0; i < cnt; i++)
            {
                if (Settings.Default.OcrComparDialogImageViewRation < 0)
                {
                    // The sign of the counter chooses the direction, and it cannot change inside
                    // the loop.
                    this.imageView.Width = this.imageView.Width * this.zoomOutRation;
                    this.imageView.Height = this.imageView.Height * this.zoomOutRation;
                }
                else if (Settings.Default.OcrComparDialogImageViewRation > 0)
                {
                    this.imageView.Width = this.imageView.Width * this.zoomInRation;
                    this.imageView.Height = this.imageView.Height * this.zoomInRation;
                }
            }
        }

        /// <summary>
        /// 再試行ボタン
        /// </summary>
        /// <param name="sender">sender</param><param name="e">e</param>
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        [SuppressMessage("Microsoft.Design", "CA1031:一般的な例外の種類をキャッチしません", Justification = "<保留中>")]
        private void BtnRetry_Click(object sender, RoutedEventArgs e)
        {
            bool isOpen = false;

            //再生停止
            this.StopDuringPlayback();
            var dialog = new ProcessingDialog();

            dialog.DoWork += this.ReTry_DoWork;
            // ProcessingDialog runs ReTry_DoWork while it shows the progress message.
            if (!dialog.ShowDialog(Properties.Resources.OcrComparDialogTitle, Properties.Resources.RecognizingTextProgressMessage, null))
            {
                if (dialog.Result == System.Windows.Forms.DialogResult.Abort)
                {
                    // An aborted run rethrows the exception the worker produced, and this handler
                    // does not catch it.
                    throw (Exception)dialog.ResultArgument;
                }
            }


            // If a recognition window named "RecognizeText" is already owned by this dialog, it is
            // brought to the front instead of opening another one.
            foreach (var item in this.OwnedWindows)
            {
                if (item is BaseDialog && ((BaseDialog)item).Name.Equals("RecognizeText"))
                {
                    ((BaseDialog)item).Activate();
                    isOpen = true;
                }
            }

            if (isOpen == false)
            {
                // Otherwise the command opens the recognition dialog. That dialog presumably reads
                // the RecognizeTextDialogViewModel filled in by ReTry_DoWork.
                CallWindowCommands.CallOcrRecognizeTextDialogCommand.Execute(null); 
            }
        }

        /// <summary>
        /// 再試行バックグラウンドテキスト認識
        /// </summary>
        /// <param name="sender">sender</param><param name="e">e</param>
        private void ReTry_DoWork(object sender, DoWorkEventArgs e)
        {
            // This flag on the shared view model marks that the recognition result comes from a
            // retry.
            WindowStateManager.ImportOCRViewModel.IsRetry = true;

            // The recognition view model is created only on the first retry. Window_Closed clears
            // it again.
            if (WindowStateManager.RecognizeTextDialogViewModel == null)
            {
                WindowStateManager.RecognizeTextDialogViewModel = new RecognizeTextDialogViewModel();
            }

            string textline = string.Empty;
            WindowStateManager.RecognizeTextDialogViewModel.PictureFilePath = this.pictureFilePath;
            // OCR runs again on the same image file, and the recognised text comes back through
            // the out parameter.
            OcrEngineSingleton.Instance.OcrThreadRecognit(WindowStateManager.RecognizeTextDialogViewModel.PictureFilePath, false, out textline);
            // The new text is stored for the recognition window, not written into this dialog's
            // text box.
            WindowStateManager.RecognizeTextDialogViewModel.ViewText = textline;
        }

        /// <summary>
        /// ルビ記号クリック
        /// </summary>
        /// <param name="sender">sender</param><param name="e">e</param>
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void BtnRubyKigo_Click(object sender, RoutedEventArgs e)
        {
            // nEnd records where the caret should land after the text is replaced. Replacing Text
            // resets the selection.
            int nStart = 0;
            int nEnd = 0;

            nStart = this.TextView.SelectionStart;

            if (this.TextView.SelectionLength > 0)
            {
                //選択している場合
                nEnd = nStart + this.TextView.SelectionLength + Pipu.Length + Brackets.Length;
                // The selection is wrapped as ｜selection《》. For "漢字です" with "漢字" selected at 0,
                // the result is "｜漢字《》です", nEnd is 0 + 2 + 1 + 2 = 5, and the caret lands at 4,
                // between 《 and 》.
                this.TextView.Text = this.TextView.Text.Substring(0, this.TextView.SelectionStart) + Pipu + this.TextView.SelectedText + Brackets + this.TextView.Text.Substring(this.TextView.SelectionStart + this.TextView.SelectionLength);
            }
            else
            {
                //選択していない場合
                nEnd = nStart + Brackets.Length;
                // With no selection, only 《》 is inserted at the caret. At position 3, nEnd is 5,
                // and the caret moves to 4, inside the brackets, ready for typing.
                this.TextView.Text = this.TextView.Text.Substring(0, this.TextView.SelectionStart) + Brackets + this.TextView.Text.Substring(this.TextView.SelectionStart);
            }

            this.TextView.Focus();
            // nEnd − 1 always puts the caret just before 》, so the user can type the reading
            // straight away.
            this.TextView.SelectionStart = nEnd - 1;
        }

        /// <summary>
        /// 再生送りボタン
        /// </summary>
        /// <param name="sender">sender</param><param name="e">e</param>
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void BtnPlayBack_Click(object sender, RoutedEventArgs e)
        {
            this.PlayStopProc();
        }

        /// <summary>
        /// Windowキーダウンイベント
        /// </summary>
        /// <param name="sender">sender</param><param name="e">e</param>
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5 toggles playback the same way as the playback button, and it is checked on the
            // preview pass.
            if (e.Key == Key.F5)
            {
                this.PlayStopProc();
            }
        }

        /// <summary>
        /// Windowクローズイベント
        /// </summary>
        /// <param name="sender">sender</param><param name="e">e</param>
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void Window_Closed(object sender, EventArgs e)
        {
            // Playback is stopped when the window closes, so audio does not keep running.
            WindowStateManager.ImportOCRViewModel.StopCommand.Execute();

            //テキスト認識データ削除
            WindowStateManager.RecognizeTextDialogViewModel = null;
        }

        /// <summary>
        /// 再生／停止の処理
        /// </summary>
        private void PlayStopProc()
        {
            var vm = WindowStateManager.ImportOCRViewModel;

            // Matching the play caption means playback is idle. The caption is switched to stop
            // before PlayCommand runs.
            if (vm.PlaybackBtnCaption == Properties.Resources.PdfViewerPlayButtonCaption)
            {
                vm.PlaybackBtnCaption = Properties.Resources.PdfViewerStopButtonCaption;
                // A selection, if there is one, limits playback to that part. Otherwise the whole
                // text is read.
                if (this.TextView.SelectedText.Length > 0)
                {
                    vm.PlayBackText = this.TextView.SelectedText;
                }
                else
                {
                    vm.PlayBackText = this.TextView.Text;
                }

                vm.PlayCommand.Execute();
            
            }
            else
            {
                // Any other caption is treated as playback already running.
                vm.StopCommand.Execute();
            }
        }

        /// <summary>
        /// テキストボックス　テキスト変更イベント
        /// </summary>
        /// <param name="sender">sender</param><param name="e">e</param>
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void TextView_TextChanged(object sender, TextChangedEventArgs e)
        {
            //再生停止
            this.StopDuringPlayback();
        }

        /// <summary>
        /// 再生停止の処理
        /// </summary>
        private void StopDuringPlayback()
        {
            var vm = WindowStateManager.ImportOCRViewModel;

            // This is called on every text change and before a retry, and it stops playback only
            // while the caption shows the stop state.
            if (vm.PlaybackBtnCaption != Properties.Resources.PdfViewerPlayButtonCaption)
            {
                vm.StopCommand.Execute();
            }
        }

        /// <summary>
        /// 行頭空白記号付与ボタンクリック
        /// </summary>
        /// <param name="sender">sender</param><param name="e">e</param>
        [SuppressMessage("Microsoft.Design", "CA1062:引数 'sender' を null 参照に対して検証してください。", Justification = "要求仕様")]
        private void BtnAddSpace_Click(object sender, RoutedEventArgs e)
        {
            var vm = WindowStateManager.ImportOCRViewModel;
            // The view model returns the adjusted text. Assigning it raises TextChanged, which
            // also stops playback.
            this.TextView.Text = vm.AddIndentSpace(this.TextView.Text);
            this.TextView.Focus();
        }
    }
}
