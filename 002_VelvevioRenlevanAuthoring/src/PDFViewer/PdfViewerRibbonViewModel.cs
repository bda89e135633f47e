/*
 * Backs the PDF viewer ribbon and holds the state its controls bind to: area type and shape,
 * page-layout toggles, highlight, OCR resolution and recognition language. The toggles are seeded
 * once from Properties.Settings.Default. The OCR properties read and write settings live, picking
 * a per-language setting from InputLanguage. Window view-model properties forward to
 * WindowStateManager. ChangeAreaType and ChangeAreaShape need RibbonView to be set first; the
 * ribbon sets it right after creating this object.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Commons;


namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// PdfViewerRibbon.xaml の表示に使用できます。
    /// </summary>
    public class PdfViewerRibbonViewModel : DialogViewModelBase
    {
         /// <summary>
         /// Member values equal the DPI numbers that ocrDpi holds (600, 400, 200). OcrDpiPath maps
         /// those same numbers to display strings.
         /// </summary>
         public enum OcrDpiEnum
        {
            high = 600, 
            medium = 400, 
            low = 200 
        }

        /// <summary>
        /// OCR解像度
        /// </summary>
        protected int ocrDpi;

        /// <summary>
        /// Created on first read of OcrDpiItems and then reused.
        /// </summary>
        protected Infragistics.Windows.Editors.ComboBoxItemsProvider comboItemOcrDpiCollection;
        /// <summary>
        /// Filled on first read of ComboBoxItemRecognitLanguageCollection. SelectedRecognitLanguage
        /// enumerates this field directly, so it relies on that getter having run first.
        /// </summary>
        protected  ObservableCollection<Velvevio.Renlevan.Authoring.Commons.ComboBoxItem> comboBoxItemRecognitLanguageCollection;

        /// <summary>
        /// Area type starts as Text. The shape starts as the enum default until a setter assigns
        /// it.
        /// </summary>
        private PdfAreaTypeEnum selectAreaType = PdfAreaTypeEnum.Text;
        private PdfAreaShapeEnum selectAreaShape;
        private bool isHilight = false;
        private bool isDoublePage;
        private bool isCoverAnother;
        private bool isDispFrame;
        private bool isRight;
        private PdfAreaShapeEnum pdfAreaShape;
        private PdfViewerRibbon ribbonView;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PdfViewerRibbonViewModel()
        {
            // Registers in WindowStateManager before reading any settings, so the most recently
            // constructed instance is the one other code reaches.
            WindowStateManager.PdfViewerRibbonViewModel = this;

            // Seeded once here. The setters below only change the fields and never write back to
            // settings.
            this.isDoublePage = Properties.Settings.Default.PdfViewerIsDoublePage;
            this.isCoverAnother = Properties.Settings.Default.PdfViewerIsCoverAnother;
            this.isDispFrame = Properties.Settings.Default.PdfViewerIsFrameDisp;

            //解析度
            this.ocrDpi = 400;

            // InputLanguage 0 reads the plain setting, 2 reads the _Ar setting, and every other
            // value, including 1, reads the _En setting.
            if (Properties.Settings.Default.InputLanguage == 0)         // 日本語
            {
                this.isRight = Properties.Settings.Default.PdfViewerIsRight;
            }
            else if (Properties.Settings.Default.InputLanguage == 2)    // アラブ
            {
                this.isRight = Properties.Settings.Default.PdfViewerIsRight_Ar;
            }
            else                                                        // 英語
            {
                this.isRight = Properties.Settings.Default.PdfViewerIsRight_En;
            }
            
            this.isHilight = Properties.Settings.Default.PdfViewerIsHilight;
        }


        /// <summary>
        /// 範囲形状
        /// </summary>
        public PdfAreaShapeEnum SelectAreaShape
        {
            get
            {
                return selectAreaShape;
            }
            set
            {
                // NotSetting is ignored and the previous shape is kept, so callers can pass it to
                // mean "no change".
                if (value != PdfAreaShapeEnum.NotSetting)
                    selectAreaShape = value;
            }
        }

        /// <summary>
        /// 範囲種類
        /// </summary>
        public PdfAreaTypeEnum SelectAreaType
        {
            get
            {
                return selectAreaType;
            }
            set
            {
                // Same rule as SelectAreaShape: NotSetting leaves the current type untouched.
                if (value != PdfAreaTypeEnum.NotSetting)
                    selectAreaType = value;
            }
        }


        /// <summary>
        /// 範囲形状
        /// </summary>
        public PdfAreaShapeEnum PdfAreaShape
        {
            get
            {
                return pdfAreaShape;
            }
        }

        /// <summary>
        /// カバー挿入
        /// </summary>
        public bool IsCoverAnother
        {
            get
            {
                return isCoverAnother;
            }
            set
            {
                // Every set shifts the page when double-page view is on, even if the value did not
                // change; setting true twice moves forward twice. No change notification is
                // raised.
                isCoverAnother = value;
                PdfViewerViewModel main = WindowStateManager.PdfViewerViewModel;

                // In spread view, turning the cover on moves PdfManager.PageNumber forward by one
                // and turning it off moves it back, which shifts the pairing. For example, page 4
                // becomes 5 when the cover is enabled.
                if (isDoublePage)
                {
                    if (isCoverAnother)
                    {
                        main.PdfManager.PageNumber++;
                    }
                    else
                    {
                        main.PdfManager.PageNumber--;
                    }
                }
            }
        }

        /// <summary>
        /// 見開き表示
        /// </summary>
        public bool IsDoublePage
        {
            get
            {
                return isDoublePage;
            }
            set
            {
                // Only the field changes: no page adjustment and no change notification, unlike
                // IsCoverAnother.
                isDoublePage = value;
            }
        }

        /// <summary>
        /// 右開き表示
        /// </summary>
        public bool IsRight
        {
            get
            {
                return isRight;
            }
            set
            {
                isRight = value;
            }
        }

        /// <summary>
        /// 範囲枠表示
        /// </summary>
        public bool IsFrameDisp
        {
            get
            {
                return isDispFrame;
            }
            set
            {
                isDispFrame = value;
            }
        }

        /// <summary>
        /// インポート管理ダイアログ VM……インポート管理を開くメニューを作るに当たり、必要とのことで
        /// </summary>
        public ImportAreaListWindowViewModel ImportAreaListWindowViewModel
        {
            get { return WindowStateManager.ImportAreaListWindowViewModel; }
        }

        /// <summary>
        /// サムネール表示 VM……サムネイルを開くメニューを作るに当たり、必要とのことで
        /// </summary>
        public ThumbnailWindowViewModel ThumbnailWindowViewModel
        {
            get { return WindowStateManager.ThumbnailWindowViewModel; }
        }

        /// <summary>
        /// ファイルビュー VM……ファイルビューを開くメニューを作るに当たり、必要とのことで
        /// </summary>
        public FileViewWindowViewModel FileViewWindowViewModel
        {
            get { return WindowStateManager.FileViewWindowViewModel; }
        }

        /// <summary>
        /// ハイライト
        /// </summary>
        public bool IsHilight
        {
            get
            {
                return isHilight;
            }
            set
            {
                // Unlike the other display toggles, this one raises a change notification.
                isHilight = value;
                this.OnPropertyChanged("IsHilight");
            }
        }

        /// <summary>
        /// PdfViewerRibbon
        /// </summary>
        public PdfViewerRibbon RibbonView
        {
            get { return ribbonView; }
            set { ribbonView = value; }
        }

        /// <summary>OCR解像度候補</summary>
        public Infragistics.Windows.Editors.ComboBoxItemsProvider OcrDpiItems
        {
            get
            {
                // Built once. The items run high, medium, low, matching the resource strings that
                // OcrDpiPath compares against.
                if (this.comboItemOcrDpiCollection == null)
                {
                    this.comboItemOcrDpiCollection = new Infragistics.Windows.Editors.ComboBoxItemsProvider();
                    this.comboItemOcrDpiCollection.ItemsSource = new string[] { Resources.OcrDpiEnum_high, Resources.OcrDpiEnum_medium, Resources.OcrDpiEnum_low };
                }
                return this.comboItemOcrDpiCollection;
            }
        }

        /// <summary>
        /// OCR解像度選択値
        /// </summary>
        public string OcrDpiPath
        {
            get
            {
                // Any ocrDpi other than 200, 400 or 600 yields an empty string. Only those three
                // values are ever assigned in this class.
                string result = string.Empty;

                if (this.ocrDpi == 200)
                {
                    result = Resources.OcrDpiEnum_low;
                }
                else if (this.ocrDpi == 400)
                {
                    result = Resources.OcrDpiEnum_medium;
                }
                else if (this.ocrDpi == 600)
                {
                    result = Resources.OcrDpiEnum_high;
                }

                return result;
            }
            set
            {
                // An unrecognized string leaves ocrDpi unchanged, but the change notification is
                // still raised.
                if (value == Resources.OcrDpiEnum_low)
                {
                    this.ocrDpi = 200;
                }
                else if (value == Resources.OcrDpiEnum_medium)
                {
                    this.ocrDpi = 400;
                }
                else  if (value == Resources.OcrDpiEnum_high)
                {
                    this.ocrDpi = 600;
                }

                this.OnPropertyChanged("OcrDpiPath");
            }
        }

        /// <summary>
        /// Read-only numeric form of the selection. It changes only through the OcrDpiPath setter.
        /// </summary>
        public int OcrDpi
        {
            get
            {
                return this.ocrDpi;
            }
        }

        /// <summary>
        /// Reads and writes settings live. InputLanguage 2 uses the _Ar setting, 1 uses _En, and
        /// every other value uses the plain setting. Note the fallback is Japanese here but English
        /// for isRight in the constructor.
        /// </summary>
        public bool IsRecognizeOCRCheck
        {
            get
            {
                if (Settings.Default.InputLanguage == 2)
                {
                    return Settings.Default.PdfViewerIsRecognizeOCR_Ar;
                }
                else if (Settings.Default.InputLanguage == 1)
                {
                    return Settings.Default.PdfViewerIsRecognizeOCR_En;
                }
                else
                {
                    return Settings.Default.PdfViewerIsRecognizeOCR;
                }
            }
            set
            {
                if (Settings.Default.InputLanguage == 2)     /// アラブ包
                {
                    Settings.Default.PdfViewerIsRecognizeOCR_Ar = value;
                }
                else if (Settings.Default.InputLanguage == 1)/// 英語のみ
                {
                    Settings.Default.PdfViewerIsRecognizeOCR_En = value;
                }
                else                                        /// 日本語包
                {
                    Settings.Default.PdfViewerIsRecognizeOCR = value;
                }

                this.OnPropertyChanged("IsRecognizeOCR");
            }
        }

        public Velvevio.Renlevan.Authoring.Commons.ComboBoxItem SelectedRecognitLanguage
        {
            get
            {
                // Linear search through the language items, returning null when none matches. The
                // stored settings strings "Arabic,English" and "Japanese,English" are first turned
                // into the enum names ArabicEnglish and JapaneseEnglish so they can match
                // item.ValueString.
                foreach (Velvevio.Renlevan.Authoring.Commons.ComboBoxItem item in this.comboBoxItemRecognitLanguageCollection)
                {
                    string selectValue = Velvevio.Renlevan.Authoring.Properties.Settings.Default.PdfViewerOcrTextLanguage;

                    // 拡張対応
                    if (Velvevio.Renlevan.Authoring.Properties.Settings.Default.PdfViewerOcrTextLanguage == "Arabic,English")
                    {
                        selectValue = Velvevio.Renlevan.Authoring.Commons.Types.PdfRecognitLanguageEnum.ArabicEnglish.ToString();
                    }
                    else if (Velvevio.Renlevan.Authoring.Properties.Settings.Default.PdfViewerOcrTextLanguage == "Japanese,English")
                    {
                        selectValue = Velvevio.Renlevan.Authoring.Commons.Types.PdfRecognitLanguageEnum.JapaneseEnglish.ToString();
                    }

                    if (item.ValueString.Equals(selectValue))
                    {
                        return item;
                    }
                }
                return null;
            }
            set
            {
                // Inverse of the getter's mapping: an item whose ValueString is "ArabicEnglish" is
                // stored as "Arabic,English", and any other item stores its ValueString unchanged.
                if (value.ValueString == Velvevio.Renlevan.Authoring.Commons.Types.PdfRecognitLanguageEnum.ArabicEnglish.ToString())
                {
                    // 英語／アラビア語固定
                    Velvevio.Renlevan.Authoring.Properties.Settings.Default.PdfViewerOcrTextLanguage = "Arabic,English";
                }
                else if (value.ValueString == Velvevio.Renlevan.Authoring.Commons.Types.PdfRecognitLanguageEnum.JapaneseEnglish.ToString())
                {
                    // 英語／日本語固定
                    Velvevio.Renlevan.Authoring.Properties.Settings.Default.PdfViewerOcrTextLanguage = "Japanese,English";
                }
                else
                {
                    Velvevio.Renlevan.Authoring.Properties.Settings.Default.PdfViewerOcrTextLanguage = value.ValueString;
                }
                this.OnPropertyChanged("SelectedRecognitLanguage");
            }
        }


        /// <summary>認識言語文字列</summary>
        public string RecognitLanguage
        {
            get
            {
                // Raw settings value with no enum-name mapping and no change notification, unlike
                // SelectedRecognitLanguage.
                return Velvevio.Renlevan.Authoring.Properties.Settings.Default.PdfViewerOcrTextLanguage;
            }
            set
            {
                Velvevio.Renlevan.Authoring.Properties.Settings.Default.PdfViewerOcrTextLanguage = value;
            }
        }

        // 認識言語用
        public ObservableCollection<Velvevio.Renlevan.Authoring.Commons.ComboBoxItem> ComboBoxItemRecognitLanguageCollection
        {
            get
            {
                if (this.comboBoxItemRecognitLanguageCollection == null)
                {
                    // Built from the enum once, then trimmed by index. RemoveAt shifts later items
                    // down: for InputLanguage 0, RemoveAt(1) then RemoveAt(3) removes original
                    // positions 1 and 4. For 2, RemoveAt(0) then RemoveAt(2) removes original
                    // positions 0 and 3. Any other value keeps every item.
                    this.comboBoxItemRecognitLanguageCollection = Velvevio.Renlevan.Authoring.Commons.ComboBoxItem.CreateItemCollectionByEnum(typeof(Velvevio.Renlevan.Authoring.Commons.Types.PdfRecognitLanguageEnum), true);
                    if (Velvevio.Renlevan.Authoring.Properties.Settings.Default.InputLanguage == 0) // 日本語の場合
                    {
                        comboBoxItemRecognitLanguageCollection.RemoveAt(1); // アラビア語、英語
                        comboBoxItemRecognitLanguageCollection.RemoveAt(3); // 日本語、英語
                    }
                    else if (Velvevio.Renlevan.Authoring.Properties.Settings.Default.InputLanguage == 2)
                    {
                        comboBoxItemRecognitLanguageCollection.RemoveAt(0);
                        comboBoxItemRecognitLanguageCollection.RemoveAt(2);
                    }
                }

                return this.comboBoxItemRecognitLanguageCollection;
            }
        }

        public bool IsInputLanguageVisibility
        {
            get
            {
                // True for every InputLanguage except 1.
                if (Velvevio.Renlevan.Authoring.Properties.Settings.Default.InputLanguage != 1) {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Selects the ribbon radio button whose name matches. Unknown names do nothing. ribbonView
        /// must already be set, or this throws.
        /// </summary>
        public void ChangeAreaType(string selectRdobutton)
        {
            if (selectRdobutton == "textRdBtn")
            {
                this.ribbonView.textRdBtn.IsChecked = true;
            }
            else if (selectRdobutton == "imageRdBtn")
            {
                this.ribbonView.imageRdBtn.IsChecked = true;
            }
            else if (selectRdobutton == "titleRdBtn")
            {
                this.ribbonView.titleRdBtn.IsChecked = true;
            }
        }

        /// <summary>
        /// Same pattern for shapes. The accepted names also include selectRdBtn, the value the
        /// ribbon's Loaded handler passes to ChangeAreaSelectCommand.
        /// </summary>
        public void ChangeAreaShape(string selectRdobutton)
        {
            if (selectRdobutton == "rectRdBtn")
            {
                this.ribbonView.rectRdBtn.IsChecked = true;
            }
            else if (selectRdobutton == "circleRdBtn")
            {
                this.ribbonView.circleRdBtn.IsChecked = true;
            }
            else if (selectRdobutton == "polygonRdBtn")
            {
                this.ribbonView.polygonRdBtn.IsChecked = true;
            }
            else if (selectRdobutton == "selectRdBtn")
            {
                this.ribbonView.selectRdBtn.IsChecked = true;
            }
        }
    }
}
