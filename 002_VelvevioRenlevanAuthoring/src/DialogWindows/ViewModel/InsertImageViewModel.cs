/*
 * View model for the insert-image dialog. It collects the source image, the file name it will have
 * in the project's image folder, the display size, the wrap and caption placement, the margins and
 * the alternative-text options. Setting FilePath derives FileName and reads the image's natural
 * pixel size. With the aspect-ratio lock on, the ImageWidth and ImageHeight setters recompute each
 * other from that natural size, taken from the real file or from DummyImagePath when no file is
 * given. IsVertical fills the wrap-type list and switches caption labels for vertical writing.
 * CanOK and OnOK together decide whether the dialog may close with a true result.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using Velvevio.Controls.Browser;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Utility;
using System.Diagnostics;
using System.Drawing;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    public class InsertImageViewModel : DialogViewModelBase
    {
        #region property

        /// <summary>
        /// Full source path chosen by the user, which can be anywhere on disk.
        /// </summary>
        protected string filePath;
        /// <summary>
        /// Bare file name, without a directory, that the image will have inside ImagePath.
        /// </summary>
        protected string fileName;
        protected string subText;
        protected string caption;
        /// <summary>
        /// When set through IsHighlightImage, one of the three Alt flags is guaranteed to be
        /// chosen.
        /// </summary>
        protected bool isHighlightImage;
        protected bool isSetAudioToCaption;
        protected bool isCaptionUp;

        /// <summary>
        /// Stays null until IsVertical is first set. Only that first call fills it.
        /// </summary>
        protected ObservableCollection<ComboBoxItem> comboItemRotateTypeCollection;

        /// <summary>
        /// Current display size in pixels. These fields are also written directly, without going
        /// through the setters, to avoid the two ratio setters triggering each other.
        /// </summary>
        protected int imageWidth;
        protected int imageHeight;

        /// <summary>
        /// Paired with IsMarginEm: true means pixels and false means em. The five margin values
        /// carry no unit of their own.
        /// </summary>
        protected bool isMarginPixel;
        protected bool isMarginCustom;
        protected double margin;
        protected double marginUp;
        protected double marginDown;
        protected double marginLeft;
        protected double marginRight;

        /// <summary>
        /// Defaults to no wrapping. RotateType exposes it as an int for the combo box.
        /// </summary>
        protected FloatEnum selectedRotateType = FloatEnum.None;

        // 画像サイズ：比率を変えないフラグ
        protected bool isImageRatio = true;

        // 画像サイズ：幅・高さの指定単位の選択肢
        protected bool isSizePixel = true;
        #endregion property

        #region command
        /// <summary>
        /// Created lazily by OKCommand.
        /// </summary>
        protected BaseCommand okCommand;
        #endregion command

        #region public property
        /// <summary>
        /// 挿入する画像パスを取得または設定します。
        /// </summary>
        public string FilePath
        {
            get
            {
                return this.filePath;
            }

            set
            {
                this.filePath = value;
                // Lowercases only the extension before taking the name, so "C:\pics\Cat.PNG" gives
                // the FileName "Cat.png". The FileName setter then finds a bare name and raises no
                // warning.
                this.FileName = Path.GetFileName(Path.ChangeExtension(value, Path.GetExtension(value).ToLower()));
                this.OnPropertyChanged("FilePath");
                //画像サイズを検知
                if (File.Exists(this.filePath))
                {
                    // When the file exists, its natural size replaces the current width and
                    // height. The fields are assigned directly so the ratio logic in the
                    // ImageWidth setter does not run against the previous file.
                    try
                    {
                        // The using block releases the GDI+ image at once, so the source file is
                        // not kept locked.
                        using (System.Drawing.Image img = System.Drawing.Image.FromFile(this.filePath))
                        {
                            this.imageWidth = img.Width;
                            this.imageHeight = img.Height;
                            this.OnPropertyChanged("ImageWidth");
                            this.OnPropertyChanged("ImageHeight");
                        }
                    }
                    catch
                    {
                        // Any load failure, such as a format GDI+ cannot open, shows an
                        // import-type error. FilePath keeps the new value, and the size keeps
                        // whatever it was before.
                        MessageManager.Error(Resources.MessageErrorImportFileType);
                    }
                }
            }
        }

        /// <summary>
        /// ファイル名を取得または設定します。
        /// </summary>
        public string FileName
        {
            get
            {
                return this.fileName;
            }

            set
            {
                // Strips any directory part. Only the name is stored.
                this.fileName = Path.GetFileName(value);
                // Warns if the entered value was neither a bare name nor the full path inside
                // ImagePath. For example, "sub\a.png" stores "a.png" and shows the warning.
                if (!this.fileName.Equals(value) &&
                    !Path.Combine(ImagePath, this.fileName).Equals(value))
                {
                    // ファイル名とPathが違う場合は警告を行う
                    MessageManager.Warning(Resources.MessageErrorInsertImageFilePath);
                }
                this.OnPropertyChanged("FileName");
            }
        }

        /// <summary>
        /// SUB表記を取得または設定します。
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
        /// キャプションを取得または設定します。
        /// </summary>
        public string Caption
        {
            get
            {
                return this.caption;
            }

            set
            {
                this.caption = value;
            }
        }

        /// <summary>
        /// キャプションの音声設定を取得または設定します。
        /// </summary>
        public bool IsSetAudioToCaption
        {
            get
            {
                return this.isSetAudioToCaption;
            }

            set
            {
                this.isSetAudioToCaption = value;
                this.OnPropertyChanged("IsSetAudioToCaption");
            }
        }

        /// <summary>
        /// 画像の音声をSUB表記として設定するフラグを取得または設定します。
        /// </summary>
        public bool IsHighlightImage
        {
            get 
            { 
                return this.isHighlightImage;
            }
            set 
            { 
                // Only turning the option on changes anything. Turning it off leaves the Alt flags
                // as they are.
                this.isHighlightImage = value;
                //ハイライト読み上げ指定を選択した場合は、AltをSUB表記または音声に設定しているとき
                //それ以外はAltを音声に設定する
                if (this.isHighlightImage)
                {
                    // With no SUB text, the Alt defaults to the LP form. With SUB text present, it
                    // defaults to audio. A choice the user has already made is kept.
                    if (string.IsNullOrWhiteSpace(this.SubText))
                    {
                        // The Alt flags are plain auto-properties, so the change notification is
                        // raised here by hand.
                        if (!this.IsSetLPToAlt && !this.IsSetSPToAlt && !this.IsSetAudioToAlt)
                        {
                            this.IsSetLPToAlt = true;
                            this.OnPropertyChanged("IsSetLPToAlt");
                        }
                    }
                    else
                    {
                        if (!this.IsSetLPToAlt && !this.IsSetSPToAlt && !this.IsSetAudioToAlt)
                        {
                            this.IsSetAudioToAlt = true;
                            this.OnPropertyChanged("IsSetAudioToAlt");
                        }
                    }

                }
            }
        }
        /// <summary>
        /// 疑似またはダミー画像のAlt属性を音声に設定するか否かを取得または設定します。
        /// </summary>
        public bool IsSetAudioToAlt { get; set; }
        /// <summary>
        /// 疑似またはダミー画像のAlt属性をLP表記に設定するか否かを取得または設定します。
        /// </summary>
        public bool IsSetLPToAlt { get; set; }
        /// <summary>
        /// 疑似またはダミー画像のAlt属性をSP表記に設定するか否かを取得または設定します。
        /// </summary>
        public bool IsSetSPToAlt { get; set; }

        /// <summary>
        /// 挿入するキャプションの位置を取得または設定します。
        /// </summary>
        public bool IsCaptionUp
        {
            get
            {
                return this.isCaptionUp;
            }

            set
            {
                this.isCaptionUp = value;
                this.OnPropertyChanged("IsCaptionUp");
            }
        }

        /// <summary>
        /// 挿入するキャプションの位置を取得または設定します。
        /// </summary>
        public bool IsCaptionDown
        {
            get
            {
                // IsCaptionUp and IsCaptionDown are two views of one field, suited to a pair of
                // radio buttons.
                return !this.isCaptionUp;
            }

            set
            {
                // Setting false here means the caption goes up.
                this.isCaptionUp = !value;
                this.OnPropertyChanged("IsCaptionDown");
            }
        }

        /// <summary>
        /// 画像フォルダのパスを取得します。
        /// </summary>
        public string ImagePath
        {
            get
            {
                // Needs a selected item in the project view, because the folder is derived from
                // that project's workspace.
                return CommonFunctions.GetImagePath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace);
            }
        }
        
        
        /// <summary>
        /// 回り込み方法を取得または設定します。
        /// Combobox用
        /// </summary>
        public int RotateType 
        { 
            get 
            {
                return (int)this.selectedRotateType;
            }
            
            set 
            {
                // Setting the current value again does nothing.
                if ((int)this.selectedRotateType != value)
                {
                    FloatEnum changeFloat;
                    // An int that is not a defined FloatEnum value is not stored.
                    if (Enum.IsDefined(typeof(FloatEnum), value))
                    {
                        changeFloat = (FloatEnum)value;
                        this.selectedRotateType = changeFloat;
                    }
                    // Raised even when an undefined value was ignored, so the combo box re-reads
                    // RotateType and shows the stored value again.
                    this.OnPropertyChanged("RotateType");
                }
            }
        }

        /// <summary>
        /// 回り込み方法を取得または設定します。
        /// </summary>
        public FloatEnum SelectedRotateType
        {
            get { return this.selectedRotateType; }
            set 
            { 
                this.selectedRotateType = value;
                // Raises "RotateType" because the combo box is bound to the int form rather than
                // to this property.
                this.OnPropertyChanged("RotateType");
            }
        }

        /// <summary>
        /// 画像の幅 px
        /// </summary>
        public int ImageWidth
        {
            get { return this.imageWidth; }
            set 
            {
                // With the ratio unlocked, width and height are stored independently.
                if(this.IsImageRatio)
                {
                    try
                    {
                        // The current width must already be positive. A width of 0, as before any
                        // image has been read, is stored without touching the height.
                        if (this.imageWidth > 0)
                        {
                            double _width = 0;
                            double _height = 0;
                            // The real file is preferred. DummyImagePath supplies the proportions
                            // only when no usable FilePath exists.
                            if (!string.IsNullOrEmpty(this.filePath) && File.Exists(this.filePath))
                            {
                                using (System.Drawing.Image img = System.Drawing.Image.FromFile(this.filePath))
                                {
                                    _width = img.Width;
                                    _height = img.Height;
                                }
                            }
                            else if (!string.IsNullOrEmpty(this.dummyImagePath) && File.Exists(this.dummyImagePath))
                            {
                                using (System.Drawing.Image img = System.Drawing.Image.FromFile(this.dummyImagePath))
                                {
                                    _width = img.Width;
                                    _height = img.Height;
                                }
                            }

                            // A natural width of 0, meaning no readable image, leaves the height
                            // unchanged.
                            if (_width > 0)
                            {
                                // The rate is the new width as a percentage of the natural width.
                                // For an 800×600 image and a value of 400, the rate is 50, and the
                                // height becomes 600×50/100 = 300.
                                Double rate = (value * 100.0) / _width;
                                // Writes the field rather than ImageHeight, so the height setter
                                // does not recompute the width in turn. The cast truncates any
                                // fraction.
                                this.imageHeight = (int)((_height*rate)/100.0);
                                this.OnPropertyChanged("ImageHeight");
                            }
                        }
                    }
                    catch (OutOfMemoryException)
                    {
                        // Image.FromFile signals formats it cannot decode with
                        // OutOfMemoryException. In that case the value is still stored below.
                        Trace.WriteLine(String.Format("画像形式非対応"));
                    }
                    catch (DivideByZeroException)
                    {
                        Trace.WriteLine(String.Format("ゼロによる除算"));
                    }
                    catch (FormatException )
                    {
                        Trace.WriteLine(String.Format("数値以外"));
                    }
                }
                //新規登録時、既存編集時
                this.imageWidth = value;
                // The requested width is always stored, even if the ratio step failed or was
                // skipped.
                this.OnPropertyChanged("ImageWidth");
            } 
        }
        /// <summary>
        /// 画像の高さ px
        /// </summary>
        public int ImageHeight
        {
            get { return this.imageHeight; }
            set 
            {
                // Mirror of the ImageWidth setter, with width and height swapped.
                if(this.IsImageRatio)
                {
                    try
                    {
                        // A current height of 0 skips the recalculation and just stores the value.
                        if (this.imageHeight > 0)
                        {
                            double _width = 0;
                            double _height = 0;
                            if (!string.IsNullOrEmpty(this.filePath) && File.Exists(this.filePath))
                            {
                                using (System.Drawing.Image img = System.Drawing.Image.FromFile(this.filePath))
                                {
                                    _width = img.Width;
                                    _height = img.Height;
                                }
                            }
                            else if (!string.IsNullOrEmpty(this.dummyImagePath) && File.Exists(this.dummyImagePath))
                            {
                                using (System.Drawing.Image img = System.Drawing.Image.FromFile(this.dummyImagePath))
                                {
                                    _width = img.Width;
                                    _height = img.Height;
                                }
                            }

                            // A natural height of 0 leaves the width unchanged.
                            if (_height > 0)
                            {
                                // For an 800×600 image and a value of 300, the rate is 50 and the
                                // width becomes 800×50/100 = 400.
                                Double rate = (value * 100.0) / _height;
                                // The field is written directly to avoid re-entering ImageWidth.
                                // The cast truncates.
                                this.imageWidth = (int)((_width * rate) / 100.0);
                                this.OnPropertyChanged("ImageWidth");
                            }
                        }
                    }
                    catch (OutOfMemoryException)
                    {
                        Trace.WriteLine(String.Format("画像形式非対応"));
                    }
                    catch (DivideByZeroException)
                    {
                        Trace.WriteLine(String.Format("ゼロによる除算"));
                    }
                    catch (FormatException )
                    {
                        Trace.WriteLine(String.Format("数値以外"));
                    }
                }
                // Stored whether or not the width was adjusted.
                this.imageHeight = value;
                this.OnPropertyChanged("ImageHeight");
            } 
        }
        /// <summary>
        /// 画像の比率固定指定
        /// </summary>
        public bool IsImageRatio
        {
            get { return this.isImageRatio; }
            set 
            { 
                this.isImageRatio = value; 
                this.OnPropertyChanged("IsImageRatio");
            }
        }
        /// <summary>
        /// 座標/画素指定
        /// </summary>
        public bool IsSizePixel
        {
            get { return this.isSizePixel; }
            set 
            { 
                this.isSizePixel = value; 
                this.OnPropertyChanged("IsSizePixel");
            }
        }
        /// <summary>
        /// パーセント指定
        /// </summary>
        public bool IsSizePercent
        {
            // IsSizePixel and IsSizePercent share one field, so setting either one flips the
            // other.
            get { return !this.isSizePixel; }
            set 
            { 
                this.isSizePixel = !value;
                this.OnPropertyChanged("IsSizePercent");
            }
        }

        /// <summary>
        /// CSS - Margin px指定
        /// </summary>
        public bool IsMarginPixel
        {
            get { return this.isMarginPixel; }
            set 
            { 
                this.isMarginPixel = value; 
                this.OnPropertyChanged("IsMarginPixel");
            }
        }
        /// <summary>
        /// CSS - Margin em指定
        /// </summary>
        public bool IsMarginEm
        {
            // Inverse of IsMarginPixel over the same field.
            get { return !this.isMarginPixel; }
            set 
            { 
                this.isMarginPixel = !value; 
                this.OnPropertyChanged("IsMarginEm");
            }
        }

        /// <summary>
        /// CSS - Margin カスタム指定
        /// </summary>
        public bool IsMarginCustom
        {
            get { return this.isMarginCustom; }
            set 
            { 
                this.isMarginCustom = value; 
                this.OnPropertyChanged("IsMarginCustom");
            }
        }
        /// <summary>
        /// Single margin value. The per-side values below sit alongside it, with IsMarginCustom
        /// marking the custom choice.
        /// </summary>
        public double Margin
        {
            get { return this.margin; }
            set 
            { 
                this.margin = value; 
                this.OnPropertyChanged("Margin");
            }
        }
        public double MarginUp
        {
            get { return this.marginUp; }
            set 
            { 
                this.marginUp = value; 
                this.OnPropertyChanged("MarginUp");
            }
        }
        public double MarginDown
        {
            get { return this.marginDown; }
            set 
            { 
                this.marginDown = value; 
                this.OnPropertyChanged("MarginDown");
            }
        }
        public double MarginLeft
        {
            get { return this.marginLeft; }
            set 
            { 
                this.marginLeft = value;
                this.OnPropertyChanged("MarginLeft");
            }

        }
        public double MarginRight
        {
            get { return this.marginRight; }
            set 
            { 
                this.marginRight = value; 
                this.OnPropertyChanged("MarginRight");
            }
        }

        
        /// <summary>
        /// WritingMode vertical制御
        /// </summary>
        protected bool isVertical;
        /// <summary>
        /// Chooses the wording of the wrap options and caption labels for vertical or horizontal
        /// writing.
        /// </summary>
        public bool IsVertical
        {
            get { return this.isVertical;}
            set 
            { 
                this.isVertical = value;

                // Both branches produce the same three FloatEnum values in the same order. Only
                // the labels differ, since in vertical text Left and Right are shown as wrapping
                // below and above.
                ObservableCollection<ComboBoxItem> collection = new ObservableCollection<ComboBoxItem>();

                if (this.isVertical)
                {
                    ComboBoxItem tempItem = new ComboBoxItem((int)FloatEnum.None, FloatEnum.None.ToString(), Resources.SetImageDialogNoWrap);
                    collection.Add(tempItem);

                    tempItem = new ComboBoxItem((int)FloatEnum.Left, FloatEnum.Left.ToString(), Resources.SetImageDialogWrapTheBottom);
                    collection.Add(tempItem);

                    tempItem = new ComboBoxItem((int)FloatEnum.Right, FloatEnum.Right.ToString(), Resources.SetImageDialogGoesAroundTheUpper); // 上回り込み
                    collection.Add(tempItem);
                }
                else
                {
                    ComboBoxItem tempItem = new ComboBoxItem((int)FloatEnum.None, FloatEnum.None.ToString(), Resources.SetImageDialogNoWrap);
                    collection.Add(tempItem);

                    tempItem = new ComboBoxItem((int)FloatEnum.Left, FloatEnum.Left.ToString(), Resources.SetImageDialogWrapAroundToTheRight);
                    collection.Add(tempItem);

                    tempItem = new ComboBoxItem((int)FloatEnum.Right, FloatEnum.Right.ToString(), Resources.SetImageDialogWrapAroundToTheLeft); // 左回り込み
                    collection.Add(tempItem);
                }

                // Only the first call installs the list. Later changes to IsVertical build a new
                // list that is then dropped, so the labels stay as first set.
                if (this.comboItemRotateTypeCollection == null)
                {
                    comboItemRotateTypeCollection = collection;
                }
            }
        }

        /// <summary>
        /// Label for the first caption position: "right" in vertical writing and "up" otherwise. It
        /// pairs with IsCaptionUp.
        /// </summary>
        public string PosUpRight
        { 
            get
            {
                if (this.isVertical)
                {
                    return Resources.FigureCaptionPosition_Right;
                }
                else
                {
                    return Resources.FigureCaptionPosition_Up;
                }
            }
        }
        /// <summary>
        /// Label for the opposite caption position, which pairs with IsCaptionDown.
        /// </summary>
        public string PosDwnLeft
        { 
            get
            {
                if (this.isVertical)
                {
                    return Resources.FigureCaptionPosition_Left;
                }
                else
                {
                    return Resources.FigureCaptionPosition_Down;
                }
            }
        }

        /// <summary>
        /// Placeholder image path. When set, CanOK accepts an empty FilePath, and the ratio setters
        /// take their proportions from this file.
        /// </summary>
        protected string dummyImagePath;
        public string DummyImagePath
        {
            get { return this.dummyImagePath; }
            set { this.dummyImagePath = value; }
        }

        /// <summary>
        /// 回り込みタイプのコレクションを取得します。
        /// </summary>
        public ObservableCollection<ComboBoxItem> ComboItemRotateType
        {
            // Returns null until IsVertical has been set once.
            get
            {
                return this.comboItemRotateTypeCollection;
            }
        }

        /// <summary>
        /// OKボタンが押されたときのCommand
        /// </summary>
        public BaseCommand OKCommand
        {
            get
            {
                if (this.okCommand == null)
                {
                    // Pairs OnOK with CanOK.
                    this.okCommand = new BaseCommand(new SimpleAction(this.OnOK), new Predicate<object>(this.CanOK));
                }

                return this.okCommand;
            }
        }
        #endregion public property

        /// <summary>
        /// Case-insensitive test of the source path for .jpg, .png or .svg. CanOK evaluates it only
        /// after confirming that FilePath is not empty.
        /// </summary>
        protected bool IsValidSourceImageExtension
        {
            get
            {
                return (Path.GetExtension(this.FilePath).Equals(".jpg", StringComparison.OrdinalIgnoreCase) ||
                                            Path.GetExtension(this.FilePath).Equals(".png", StringComparison.OrdinalIgnoreCase) ||
                                            Path.GetExtension(this.FilePath).Equals(".svg", StringComparison.OrdinalIgnoreCase));
            }
        }
        /// <summary>
        /// Same test applied to the destination FileName, so a renamed target must keep one of the
        /// three extensions.
        /// </summary>
        protected bool IsValidDestImageExtension
        {
            get
            {
                return (Path.GetExtension(this.FileName).Equals(".jpg", StringComparison.OrdinalIgnoreCase) ||
                                            Path.GetExtension(this.FileName).Equals(".png", StringComparison.OrdinalIgnoreCase) ||
                                            Path.GetExtension(this.FileName).Equals(".svg", StringComparison.OrdinalIgnoreCase));
            }
        }

        #region protected method
        /// <summary>
        /// OKボタンを有効にするかどうかを判定します。
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>有効フラグ</returns>
        protected virtual bool CanOK(object parameter)
        {
            // 挿入するファイルが設定されていない場合（ダミー画像の場合を除く）
            if(string.IsNullOrEmpty(this.FilePath) && string.IsNullOrEmpty(this.dummyImagePath))
            {
                // 有効にしない
                return false;
            }

            // ファイル名が入力されていない場合
            if(String.IsNullOrEmpty(this.FileName))
            {
                // 有効にしない
                return false;
            }

            // 挿入ファイルの拡張子がjpg、png、svg以外
            if (String.IsNullOrEmpty(this.dummyImagePath) && !IsValidSourceImageExtension)
            {
                // 有効にしない
                return false;
            }

            // 挿入先ファイルの拡張子がjpg、png、svg以外
            if (!IsValidDestImageExtension)
            {
                // 有効にしない
                return false;
            }
            // Reached only when some source exists (FilePath or DummyImagePath), FileName is not
            // empty, the source extension is valid unless a dummy image is used, and the target
            // extension is valid. The checks run in that order so that each extension test only
            // sees a non-empty path.
            return true;
        }

        /// <summary>
        /// OKボタンが押されたときの処理
        /// </summary>
        protected virtual void OnOK()
        {
            // 画像サイズ判定
            if (this.ImageWidth <= 0 || this.ImageHeight <= 0)
            {
                // Zero or negative sizes, including those left after an unreadable image, keep the
                // dialog open with a warning.
                MessageManager.Warning(Resources.SetImageDialogImageSizeWarningMessage);
                return;
            }
            // SUB表記に音声に当てはめる設定が有効な場合は空文字チェック
            if (this.IsHighlightImage && this.IsSetAudioToAlt &&
                string.IsNullOrWhiteSpace(this.SubText))
            {
                    // When audio is chosen as the Alt for a highlighted image, it needs SUB text
                    // to read from.
                    MessageManager.Warning(Resources.SetImageDialogAltEmptyWarningMessage);
                    return;
            }

            // ファイル名重複チェック
            if (File.Exists(Path.Combine(this.ImagePath, fileName)))
            {
                // An existing file with the same name in the image folder requires confirmation.
                // Accepting skips the name-character check below, since the name is already in
                // use.
                if (MessageManager.QuestionOKCancel(string.Format(Resources.InsertImageDialogImageFileUpdateMessage, this.fileName)) != MessageBoxResult.OK)
                {
                    return;
                }
            }
            else if (!Regex.Match(Path.GetFileNameWithoutExtension(this.fileName), @"^[a-zA-Z0-9_-]+$").Success)
            {
                // A new file's name, without its extension, must be ASCII letters, digits, '_' or
                // '-'. "photo-1.png" passes, while "my photo.png" fails.
                MessageManager.Warning(Resources.InsertImageDialogImageFileNameAsciiWarningMessage);
                return;
            }

            // Closes the dialog with a true result. The caller reads the chosen values from this
            // view model.
            this.DialogResult = true;
        }
        #endregion protected method

        #region constructor
        #endregion constructor
    }
}
