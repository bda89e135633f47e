/*
 * Holds every value the image-settings dialog edits (size, margins, caption, alt sources and float
 * type) and validates them when OK runs. ImageUri must be set before width or height are edited
 * with the aspect ratio locked, because its setter derives filePath, which the ratio setters and
 * the paint command read. Several radio-button pairs, such as IsCaptionUp and IsCaptionDown, are
 * two views of one boolean field. The paint command launches an external editor on filePath and
 * waits for it to close. It then refreshes the browser image through
 * WindowStateManager.SentenceEditViewModel and copies any new pixel size back into the dialog and
 * the document.
 */
using Velvevio.Controls.Browser;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;


namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// 画像ファイルを編集するダイアログに使用されるViewModelクラス
    /// </summary>
    public class SetImageViewModel : DialogViewModelBase
    {

        /// <summary>
        /// 画像幅
        /// </summary>
        protected int imageWidth;

        /// <summary>
        /// 画像高さ
        /// </summary>
        protected int imageHeight;

        /// <summary>
        /// 図解説
        /// </summary>
        protected string subText;

        /// <summary>
        /// キャプション
        /// </summary>
        protected string caption;

        /// <summary>
        /// ハイライト画像とする？ 
        /// </summary>
        protected bool isHighlightImage;

        /// <summary>
        /// キャプションにオーディオを埋め込む
        /// </summary>
        protected bool isSetAudioToCaption;

        /// <summary>
        /// キャプションの文字を上方向に表示する場合
        /// </summary>
        protected bool isCaptionUp;

        /// <summary>
        /// マージンカスタムテキストボックス
        /// </summary>
        protected bool isMarginCustom;

        /// <summary>
        /// マージン デフォルト
        /// </summary>
        protected double margin;

        /// <summary>
        /// マージン上
        /// </summary>
        protected double marginUp;

        /// <summary>
        /// マージン下
        /// </summary>
        protected double marginDown;

        /// <summary>
        /// マージン左
        /// </summary>
        protected double marginLeft;

        /// <summary>
        /// マージン右
        /// </summary>
        protected double marginRight;

        /// <summary>
        /// 回り込みの設定を格納するコレクション
        /// </summary>
        protected ObservableCollection<ComboBoxItem> comboItemRotateTypeCollection;

        /// <summary>
        /// OKボタンでダイアログを閉じる
        /// </summary>
        protected BaseCommand okCommand;






        /// <summary>
        /// Set through IsVertical; it selects which label texts the float combo items and the
        /// caption-position properties return.
        /// </summary>
        private bool isVertical = false;

        /// <summary>
        /// 編集した画像ファイルのURI
        /// </summary>
        private string imageUri;

        /// <summary>
        /// 編集した画像ファイルのパス
        /// </summary>
        private string filePath;

        /// <summary>
        /// 図解説プロパティRaise
        /// </summary>
        public string SubText
        {
            get
            {
                return this.subText;
            }
            set
            {
                this.subText = value;
                this.OnPropertyChanged("SubText");
            }
        }

        /// <summary>
        /// 画像幅プロパティRaise
        /// </summary>
        public int ImageWidth
        {
            set
            {
                // With the ratio locked, a new width rescales the height from the image file's own
                // proportions, not from the current height value.
                if (this.IsImageRatio)
                {
                    try
                    {
                        // The test reads the width held before this set, so the first assignment
                        // from zero only stores the value and never opens the file.
                        if (this.imageWidth > 0)
                        {
                            using (System.Drawing.Image image = System.Drawing.Image.FromFile(filePath))
                            {
                                // Example: a 400x300 file and a new width of 200 give ratio 50, so
                                // the height becomes 300 * 50 / 100 = 150; a width of 333 gives
                                // 249.75, truncated to 249.
                                double ratio = value * 100d / image.Width;
                                // The backing field is written directly, so the ImageHeight setter
                                // and its own rescaling do not run back into this one.
                                this.imageHeight = (int)(image.Height * ratio / 100);
                                this.OnPropertyChanged("ImageHeight");
                            }
                        }
                    }
                    catch (DivideByZeroException ex)
                    {
                        Trace.WriteLine("ゼロによる除算");
                    }
                    catch (FormatException ex)
                    {
                        Trace.WriteLine("数値以外");
                    }

                }

                this.imageWidth = value;
                this.OnPropertyChanged("ImageWidth");
            }

            get
            {
                return this.imageWidth;
            }
        }

        /// <summary>
        /// 画像高さプロパティRaise
        /// </summary>
        public int ImageHeight
        {
            set
            {
                if (this.IsImageRatio)
                {
                    try
                    {
                        // Same guard as in ImageWidth: the height held before this set must
                        // already be positive for the file to be read.
                        if (this.imageHeight > 0)
                        {
                            using (System.Drawing.Image image = System.Drawing.Image.FromFile(filePath))
                            {
                                // Mirror of the width case: a 400x300 file and a new height of 150
                                // give ratio 50 and a width of 200.
                                double ratio = value * 100d / image.Height;
                                this.imageWidth = (int)(image.Width * ratio / 100);
                                this.OnPropertyChanged("ImageWidth");
                            }
                        }
                    }
                    catch (DivideByZeroException ex)
                    {
                        Trace.WriteLine("ゼロによる除算");
                    }
                    catch (FormatException ex)
                    {
                        Trace.WriteLine("数値以外");
                    }
                }

                this.imageHeight = value;
                this.OnPropertyChanged("ImageHeight");
            }

            get
            {
                return this.imageHeight;
            }
        }

        /// <summary>
        /// 画像縦横比プロパティRaise　Trueだと幅高さが互いにリンク
        /// </summary>
        public bool IsImageRatio
        {
            set
            {
                this.isImageRatio = value;
                this.OnPropertyChanged ("IsImageRatio");
            }

            get
            {
                return this.isImageRatio;
            }
        }

        /// <summary>
        /// キャプションプロパティRaise
        /// </summary>
        public string Caption
        {
            set
            {
                this.caption = value;
                this.OnPropertyChanged("Caption");
            }

            get
            {
                return this.caption;
            }
        }

        /// <summary>
        /// キャプションにオーディオを埋め込むプロパティ
        /// </summary>
        public bool IsSetAudioToCaption
        {
            set
            {
                // Unlike most setters here, this one raises no change notification.
                this.isSetAudioToCaption = value;
            }

            get
            {
                return this.isSetAudioToCaption;
            }
        }

        /// <summary>
        /// ハイライト画像とする プロパティ
        /// </summary>
        public bool IsHighlightImage
        {
            set
            {
                this.isHighlightImage = value;

                // Only switching on assigns an alt source, and only when none of the three is
                // chosen yet, so an earlier choice survives; switching off changes nothing else.
                if (this.isHighlightImage)
                {
                    // With no figure description IsSetLPToAlt becomes the default source; with a
                    // description, IsSetAudioToAlt does.
                    if (string.IsNullOrWhiteSpace(this.SubText))
                    {
                        if (!this.IsSetLPToAlt && !this.IsSetSPToAlt && !this.IsSetAudioToAlt)
                        {
                            // 初回はデフォルトを変更
                            this.IsSetLPToAlt = true;
                            this.OnPropertyChanged("IsSetLPToAlt");
                        }
                    }
                    else
                    {
                        if (!this.IsSetLPToAlt && !this.IsSetSPToAlt && !this.IsSetAudioToAlt)
                        {
                            // 初回はデフォルトを変更
                            this.IsSetAudioToAlt = true;
                            this.OnPropertyChanged("IsSetAudioToAlt");
                        }
                    }
                }
            }

            get
            {
                return this.isHighlightImage;
            }
        }

        /// <summary>
        /// オーディオからAltを取得する
        /// </summary>
        public bool IsSetAudioToAlt { get; set; }

        /// <summary>
        /// 見出しから Altを取得する
        /// </summary>
        public bool IsSetLPToAlt { get; set; }

        /// <summary>
        /// 図解説からAltを取得する
        /// </summary>
        public bool IsSetSPToAlt { get; set; }

        /// <summary>
        /// テキスト読み上げを使う
        /// </summary>
        public bool IsUseTTS { get; set; }

        /// <summary>
        /// Alt入力可否プロパティ
        /// </summary>
        public bool IsEnableAlt
        {
            get
            {
                // Alt input is offered only when SubText contains non-whitespace text.
                if (string.IsNullOrWhiteSpace(this.SubText))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        ///　キャプションの文字を上方向に表示する場合 Trueに設定プロパティ
        /// </summary>
        public bool IsCaptionUp
        {
            set
            {
                this.isCaptionUp = value;
                this.OnPropertyChanged("IsCaptionUp");
            }

            get
            {
                return this.isCaptionUp;
            }
        }

        /// <summary>
        /// キャプションの文字を下方向に表示する場合 Trueに設定プロパティ
        /// </summary>
        public bool IsCaptionDown
        {
            set
            {
                // Stored inverted in the same field as IsCaptionUp, so the two always read as
                // opposites.
                this.isCaptionUp = !value;
                this.OnPropertyChanged("IsCaptionDown");
            }

            get
            {
                return !this.isCaptionUp;
            }
        }

        /// <summary>
        /// 大きさピクセル指定の場合Trueに設定プロパティ
        /// </summary>
        public bool IsSizePixel
        {
            set
            {
                this.isSizePixel = value;
                this.OnPropertyChanged("IsSizePixel");
            }

            get
            {
                return this.isSizePixel;
            }
        }

        /// <summary>
        /// 大きさ割合指定の場合Trueに設定プロパティ
        /// </summary>
        public bool IsSizePercent
        {
            set
            {
                // Same single-field pairing as IsCaptionDown: IsSizePixel and IsSizePercent always
                // read as opposites.
                this.isSizePixel = !value;
                this.OnPropertyChanged("IsSizePercent");
            }

            get
            {
                return !this.isSizePixel;
            }
        }

        /// <summary>
        /// マージンピクセル指定の場合Trueに設定プロパティ
        /// </summary>
        public bool IsMarginPixel
        {
            set
            {
                this.isMarginPixel = value;
                this.OnPropertyChanged("IsMarginPixel");
            }

            get
            {
                return this.isMarginPixel;
            }
        }

        /// <summary>
        /// マージン割合指定の場合Trueに設定プロパティ
        /// </summary>
        public bool IsMarginEm
        {
            set
            {
                // Shares isMarginPixel with IsMarginPixel in the same inverted way.
                this.isMarginPixel = !value;
                this.OnPropertyChanged("IsMarginEm");
            }

            get
            {
                return !this.isMarginPixel;
            }
        }

        /// <summary>
        /// マージンカスタムの場合Trueに設定プロパティ
        /// </summary>
        public bool IsMarginCustom
        {
            set
            {
                this.isMarginCustom = value;
                this.OnPropertyChanged("IsMarginCustom");
            }

            get
            {
                return this.isMarginCustom;
            }
        }

        /// <summary>
        /// 回り込みプロパティRaise
        /// </summary>
        public int RotateType
        {
            set
            {
                // An int equal to the current value is ignored. A different int that is not a
                // defined FloatEnum member leaves the selection unchanged but still raises
                // RotateType, so a bound control reads the kept value back.
                if ((int)this.selectedRotateType != value)
                {
                    if (Enum.IsDefined(typeof(FloatEnum), value))
                    {

                        this.selectedRotateType = (FloatEnum)value;
                    }
                    this.OnPropertyChanged("RotateType");
                }
            }

            get
            {
                return (int)selectedRotateType;
            }
        }

        /// <summary>
        /// 回り込みプロパティ
        /// </summary>
        public FloatEnum SelectedRotateType
        {
            set
            {
                // Raises RotateType, so listeners of the int property also see changes made
                // through the enum.
                this.selectedRotateType = value;
                this.OnPropertyChanged("RotateType");
            }

            get
            {
                return this.selectedRotateType;
            }
        }

        /// <summary>
        /// マージンデフォルト値プロパティRaise
        /// </summary>
        public double Margin
        {
            set
            {
                this.margin = value;
                this.OnPropertyChanged("Margin");
            }

            get
            {
                return this.margin;
            }
        }

        /// <summary>
        /// マージン上値プロパティRaise
        /// </summary>
        public double MarginUp
        {
            set
            {
                this.marginUp = value;
                this.OnPropertyChanged("MarginUp");
            }

            get
            {
                return this.marginUp;
            }
        }

        /// <summary>
        /// マージン下値プロパティRaise
        /// </summary>
        public double MarginDown
        {
            set
            {
                this.marginDown = value;
                this.OnPropertyChanged("MarginDown");
            }

            get
            {
                return this.marginDown;
            }
        }

        /// <summary>
        /// マージン左値プロパティRaise
        /// </summary>
        public double MarginLeft
        {
            set
            {
                this.marginLeft = value;
                this.OnPropertyChanged("MarginLeft");
            }

            get
            {
                return this.marginLeft;
            }
        }

        /// <summary>
        /// マージン右値プロパティRaise
        /// </summary>
        public double MarginRight
        {
            set
            {
                this.marginRight = value;
                this.OnPropertyChanged("MarginRight");
            }

            get
            {
                return this.marginRight;
            }
        }

        /// <summary>
        /// 回り込みコンボボックスのコレクションを取得する
        /// </summary>
        public bool IsVertical
        {
            get
            {
                return this.isVertical;
            }
            set
            {
                this.isVertical = value;
                ObservableCollection<ComboBoxItem> comboItemRotateTypeCollection = new ObservableCollection<ComboBoxItem>();
                // Both branches use the same three values None, Left and Right and change only the
                // display labels, so a stored RotateType keeps its meaning across orientations.
                if (this.isVertical)
                {
                    ComboBoxItem item = new ComboBoxItem((int)FloatEnum.None, FloatEnum.None.ToString(),
                                                            Properties.Resources.SetImageDialogNoWrap);
                    comboItemRotateTypeCollection.Add(item);

                    item = new ComboBoxItem((int)FloatEnum.Left, FloatEnum.Left.ToString(),
                                                            Properties.Resources.SetImageDialogWrapTheBottom);
                    comboItemRotateTypeCollection.Add(item);

                    item = new ComboBoxItem((int)FloatEnum.Right, FloatEnum.Right.ToString(),
                                                            Properties.Resources.SetImageDialogGoesAroundTheUpper);
                    comboItemRotateTypeCollection.Add(item);

                }
                else
                {
                    ComboBoxItem item = new ComboBoxItem((int)FloatEnum.None, FloatEnum.None.ToString(),
                                                            Properties.Resources.SetImageDialogNoWrap);
                    comboItemRotateTypeCollection.Add(item);

                    item = new ComboBoxItem((int)FloatEnum.Left, FloatEnum.Left.ToString(),
                                                            Properties.Resources.SetImageDialogWrapAroundToTheRight);
                    comboItemRotateTypeCollection.Add(item);

                    item = new ComboBoxItem((int)FloatEnum.Right, FloatEnum.Right.ToString(),
                                                            Properties.Resources.SetImageDialogWrapAroundToTheLeft);
                    comboItemRotateTypeCollection.Add(item);
                }

                // The field is assigned only while it is null, so the first set fixes the combo
                // labels; later sets still update isVertical and the caption-position texts.
                if (this.comboItemRotateTypeCollection == null)
                {
                    this.comboItemRotateTypeCollection = comboItemRotateTypeCollection;
                }
            }
        }

        /// <summary>
        /// キャプション下・右
        /// </summary>
        public string PosUpRight
        {
            get
            {
                // Vertical layout returns the right-side label and horizontal layout the upper
                // one; PosDwnLeft pairs left with down the same way.
                if (isVertical == true)
                {
                    return Properties.Resources.FigureCaptionPosition_Right;
                }
                else
                {
                    return Properties.Resources.FigureCaptionPosition_Up;
                }
            }
        }

        /// <summary>
        /// キャプション上・左
        /// </summary>
        public string PosDwnLeft
        {
            get
            {
                if (isVertical == true)
                {
                    return Properties.Resources.FigureCaptionPosition_Left;
                }
                else
                {
                    return Properties.Resources.FigureCaptionPosition_Down;
                }
            }
        }

        /// <summary>
        /// 回り込みコンボボックスのコレクションプロパティ
        /// </summary>
        public ObservableCollection<ComboBoxItem> ComboItemRotateType
        {
            // Null until IsVertical has been set at least once.
            get { return this.comboItemRotateTypeCollection; }
        }

        /// <summary>
        /// 編集した画像ファイルのURI
        /// </summary>
        public string ImageUri
        {
            get
            {
                return this.imageUri;
            }
            set
            {
                this.imageUri = value;

                // Everything from the first '?' on is dropped, so a query added to a re-edited
                // image does not reach the file path; a '?' at position 0 is kept because only an
                // index above 0 triggers the cut.
                if (imageUri.IndexOf("?") > 0)
                {
                    // 編集した画像の再編集対応
                    imageUri = imageUri.Substring(0, imageUri.IndexOf("?"));

                }
                // new Uri(string) needs an absolute URI and throws UriFormatException otherwise.
                Uri uri = new Uri(this.imageUri);
                this.filePath = uri.LocalPath + Uri.UnescapeDataString(uri.Fragment);
            }
        }

        /// <summary>
        /// OKコマンドプロパティ
        /// </summary>
        public BaseCommand OKCommand
        {
            get
            {
                if (this.okCommand == null)
                {
                    this.okCommand = new BaseCommand(OnOK, CanOK);
                }

                return this.okCommand;
            }
        }

        /// <summary>
        /// OKコマンドに対してCanExecuteが発行されたときに呼ばれる
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>true = 実行可能</returns>
        protected virtual bool CanOK(object parameter)
        {
            // OK is always enabled; the checks happen in OnOK instead.
            return true;
        }

        /// <summary>
        /// OKコマンドに対してExecuteが発行されたときに呼ばれる
        /// </summary>
        protected virtual void OnOK()
        {
            // Both sizes must be positive, so a zero width or height keeps the dialog open with a
            // warning.
            if (this.ImageWidth <= 0 || this.ImageHeight <= 0)
            {
                MessageManager.Warning(Properties.Resources.SetImageDialogImageSizeWarningMessage);
                return;
            }

            // altの自動設定の警告
            if (this.IsHighlightImage && this.IsSetAudioToAlt && string.IsNullOrWhiteSpace(this.SubText) && this.IsUseTTS)
            {
                // Shown only when the highlight image takes its alt from audio, IsUseTTS is on and
                // SubText is blank; any other combination is accepted.
                MessageManager.Warning(Properties.Resources.SetImageDialogAltEmptyWarningMessage);
                return;
            }

            this.DialogResult = true;
        }

        /// <summary>
        /// 回り込みタイプのデフォルト値
        /// </summary>
        protected FloatEnum selectedRotateType = FloatEnum.None;

        /// <summary>
        /// 画像縦横比を固定にするかどうか
        /// </summary>
        protected bool isImageRatio = true;

        /// <summary>
        /// 大きさはピクセル指定？
        /// </summary>
        protected bool isSizePixel = true;

        /// <summary>
        /// マージンはピクセル指定？
        /// </summary>
        protected bool isMarginPixel = true;

        /// <summary>
        /// ペイントで起動
        /// </summary>
        private BaseCommand startPaintCommand;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetImageViewModel() : base()
        {
        }

        /// <summary>
        /// ペイントで起動のコマンドプロパティ
        /// </summary>
        public BaseCommand StartPaintCommand
        {
            get
            {
                if (this.startPaintCommand == null)
                {
                    this.startPaintCommand = new BaseCommand(OnStartPaint, CanStartPaint);
                }
                return this.startPaintCommand;
            }
        }

        /// <summary>
        /// ペイントで起動Commandが実行可能かどうかを判断する為の処理
        /// </summary>
        /// <param name="parameter">常にnull</param>
        /// <returns>trueの場合、実行可能</returns>
        private bool CanStartPaint(object parameter)
        {
            return true;
        }

        /// <summary>
        /// ペイントで起動Commandの実行
        /// </summary>
        private void OnStartPaint()
        {
            try
            {
                // 現在の画像サイズ取得
                Bitmap imgBefor = new Bitmap(this.filePath);
                // The size is taken before editing so that UpdateImageSize can tell whether the
                // edit resized the image.
                Size befSize = imgBefor.Size;
                // Disposing right away releases the lock that Bitmap holds on its file so the
                // editor can overwrite it; the path is then quoted so spaces keep it a single
                // argument.
                imgBefor.Dispose();

                // ペイントに画像のパスを渡して起動
                Process psInfo = Process.Start("mspaint", "\"" + this.filePath + "\"");

                // ペイントが閉じるまで待機
                psInfo.WaitForExit();
                // Runs only after WaitForExit returns, which blocks the calling thread until the
                // editor closes; the browser then reloads the edited image.
                SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;
                sevm.BrowserControl.UpdateImage();

                // ペイントで画像のサイズ変更を行った場合に画像ダイアログの値を更新する
                if (UpdateImageSize(this.filePath, befSize) == false)
                {
                    // A false result means the document's image could not be resized to match; the
                    // edit already saved to the file is not undone.
                    MessageManager.Error(Properties.Resources.MessageErrorEditImage);
                }
            }
            catch (Exception comEx)
            {
                // Any failure, such as an unreadable file or a missing executable, is shown as a
                // warning with the exception's message instead of being thrown to the caller.
                MessageManager.Warning(comEx.Message);
            }
        }

        /// <summary>
        /// ペイント起動前後の画像サイズを比較して変更があれば、変更内容と実際の値を反映する
        /// </summary>
        /// <param name="imagepath"></param>
        /// <param name="imgBefor"></param>
        private bool UpdateImageSize(string imagepath, Size imgBefor)
        {
            SentenceEditViewModel sevm = WindowStateManager.SentenceEditViewModel;

            // An unchanged size returns true without touching the dialog or the document.
            bool retFlg = true;
            Bitmap imgAfter = new Bitmap(imagepath);
            Size afterSize = imgAfter.Size;
            imgAfter.Dispose();

            // Example: an image resized in the editor from 400x300 to 800x600 sets ImageWidth to
            // 800, ImageHeight to 600 and the unit to pixels.
            if (imgBefor.Width != afterSize.Width || imgBefor.Height != afterSize.Height)
            {
                bool tmpIsImgRatio = this.IsImageRatio;

                // The ratio lock is lifted so each setter takes its value as given instead of
                // rescaling the other side from the file, and the user's choice is restored
                // afterwards.
                this.IsImageRatio = false;
                this.ImageWidth = afterSize.Width;
                this.ImageHeight = afterSize.Height;
                // Both radio properties are set even though they share isSizePixel, so each raises
                // its own notification and both buttons refresh.
                this.IsSizePercent = false;
                this.IsSizePixel = true;
                this.IsImageRatio = tmpIsImgRatio;

                // Starts from what the browser's GetImage returns and overrides only the size and
                // the unit before EditImage applies them; the EditImage result becomes the return
                // value.
                DaisyEditBrowser.Image tmpImg = new DaisyEditBrowser.Image();
                tmpImg.Set(sevm.BrowserControl.GetImage());
                tmpImg.Width = this.ImageWidth;
                tmpImg.Height = this.ImageHeight;
                tmpImg.SizeUnit = "px";
                retFlg = sevm.BrowserControl.EditImage(tmpImg, false, false, false, false);
            }

            return retFlg;
        }
    }
}
