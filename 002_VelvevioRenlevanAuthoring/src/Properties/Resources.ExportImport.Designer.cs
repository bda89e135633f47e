namespace Velvevio.Renlevan.Authoring.Properties {
    public partial class Resources {
        
        public static string CommaWaitTypes_Length_300 {
            get {
                return ResourceManager.GetString("CommaWaitTypes_Length_300", resourceCulture);
            }
        }
        
        public static string CommaWaitTypes_Length_400 {
            get {
                return ResourceManager.GetString("CommaWaitTypes_Length_400", resourceCulture);
            }
        }
        
        public static string CommaWaitTypes_Length_500 {
            get {
                return ResourceManager.GetString("CommaWaitTypes_Length_500", resourceCulture);
            }
        }
        
        public static string CommaWaitTypes_Length_600 {
            get {
                return ResourceManager.GetString("CommaWaitTypes_Length_600", resourceCulture);
            }
        }
        
        public static string CommaWaitTypes_Length_700 {
            get {
                return ResourceManager.GetString("CommaWaitTypes_Length_700", resourceCulture);
            }
        }
        
        public static string CommaWaitTypes_Length_800 {
            get {
                return ResourceManager.GetString("CommaWaitTypes_Length_800", resourceCulture);
            }
        }
        
        public static string CommonButtonBack {
            get {
                return ResourceManager.GetString("CommonButtonBack", resourceCulture);
            }
        }
        
        public static string CommonButtonCancel {
            get {
                return ResourceManager.GetString("CommonButtonCancel", resourceCulture);
            }
        }
        
        public static string CommonButtonImageView {
            get {
                return ResourceManager.GetString("CommonButtonImageView", resourceCulture);
            }
        }
        
        public static string CommonButtonNext {
            get {
                return ResourceManager.GetString("CommonButtonNext", resourceCulture);
            }
        }
        
        public static string CommonButtonOK {
            get {
                return ResourceManager.GetString("CommonButtonOK", resourceCulture);
            }
        }
        
        public static string CommonButtonReference {
            get {
                return ResourceManager.GetString("CommonButtonReference", resourceCulture);
            }
        }
        
        public static string CommonButtonStart {
            get {
                return ResourceManager.GetString("CommonButtonStart", resourceCulture);
            }
        }
        
        public static string CommonRequiredMark {
            get {
                return ResourceManager.GetString("CommonRequiredMark", resourceCulture);
            }
        }
        
        public static string CompanyName {
            get {
                return ResourceManager.GetString("CompanyName", resourceCulture);
            }
        }
        
        public static string ContextMenuItemCopySoundPhrase {
            get {
                return ResourceManager.GetString("ContextMenuItemCopySoundPhrase", resourceCulture);
            }
        }
        
        public static string ContextMenuItemPasteSoundPhrase {
            get {
                return ResourceManager.GetString("ContextMenuItemPasteSoundPhrase", resourceCulture);
            }
        }
        
        public static string ContextMenuItemUnbindSoundPhrase {
            get {
                return ResourceManager.GetString("ContextMenuItemUnbindSoundPhrase", resourceCulture);
            }
        }
        
        public static string ContextMenuItemUnbindSoundSection {
            get {
                return ResourceManager.GetString("ContextMenuItemUnbindSoundSection", resourceCulture);
            }
        }
        
        public static string ConvertSpaceToIndentCaption {
            get {
                return ResourceManager.GetString("ConvertSpaceToIndentCaption", resourceCulture);
            }
        }
        
        public static string DaisyTypes_Daisy2_AudioFullText {
            get {
                return ResourceManager.GetString("DaisyTypes_Daisy2_AudioFullText", resourceCulture);
            }
        }
        
        public static string DaisyTypes_Daisy2_AudioNcc {
            get {
                return ResourceManager.GetString("DaisyTypes_Daisy2_AudioNcc", resourceCulture);
            }
        }
        
        public static string DaisyTypes_Daisy3_AudioFullText {
            get {
                return ResourceManager.GetString("DaisyTypes_Daisy3_AudioFullText", resourceCulture);
            }
        }
        
        public static string DaisyTypes_Daisy3_AudioNCX {
            get {
                return ResourceManager.GetString("DaisyTypes_Daisy3_AudioNCX", resourceCulture);
            }
        }
        
        public static string DaisyTypes_Daisy3_TextNCX {
            get {
                return ResourceManager.GetString("DaisyTypes_Daisy3_TextNCX", resourceCulture);
            }
        }
        
        public static string DaisyTypes_EPUB3 {
            get {
                return ResourceManager.GetString("DaisyTypes_EPUB3", resourceCulture);
            }
        }
        
        public static string DaisyTypes_EPUB3_MediaOverlays {
            get {
                return ResourceManager.GetString("DaisyTypes_EPUB3_MediaOverlays", resourceCulture);
            }
        }
        
        public static string DateMaskTyps_Year {
            get {
                return ResourceManager.GetString("DateMaskTyps_Year", resourceCulture);
            }
        }
        
        public static string DateMaskTyps_YearMonth {
            get {
                return ResourceManager.GetString("DateMaskTyps_YearMonth", resourceCulture);
            }
        }
        
        public static string DateMaskTyps_YearMonthDay {
            get {
                return ResourceManager.GetString("DateMaskTyps_YearMonthDay", resourceCulture);
            }
        }
        
        public static string DefaultFontName {
            get {
                return ResourceManager.GetString("DefaultFontName", resourceCulture);
            }
        }
        
        public static string DefaultWorkspaceName {
            get {
                return ResourceManager.GetString("DefaultWorkspaceName", resourceCulture);
            }
        }
        
        public static string DeleteProjectsErrorMessage {
            get {
                return ResourceManager.GetString("DeleteProjectsErrorMessage", resourceCulture);
            }
        }
        
        public static string DeleteProjectUserSettingPathDeleteMessage {
            get {
                return ResourceManager.GetString("DeleteProjectUserSettingPathDeleteMessage", resourceCulture);
            }
        }
        
        public static string DialogTextAdd {
            get {
                return ResourceManager.GetString("DialogTextAdd", resourceCulture);
            }
        }
        
        public static string DialogTextOverwrite {
            get {
                return ResourceManager.GetString("DialogTextOverwrite", resourceCulture);
            }
        }
        
        public static string DictionaryFileNotFoundLocationReSet {
            get {
                return ResourceManager.GetString("DictionaryFileNotFoundLocationReSet", resourceCulture);
            }
        }
        
        public static string EPUB3CoverImageCaption {
            get {
                return ResourceManager.GetString("EPUB3CoverImageCaption", resourceCulture);
            }
        }
        
        public static string EPUB3FrontCoverCaption {
            get {
                return ResourceManager.GetString("EPUB3FrontCoverCaption", resourceCulture);
            }
        }
        
        public static string EPUB3FrontPageCaption {
            get {
                return ResourceManager.GetString("EPUB3FrontPageCaption", resourceCulture);
            }
        }
        
        public static string ExportAudioIDFormat {
            get {
                return ResourceManager.GetString("ExportAudioIDFormat", resourceCulture);
            }
        }
        
        public static string ExportAudioNameFormat {
            get {
                return ResourceManager.GetString("ExportAudioNameFormat", resourceCulture);
            }
        }
        
        public static string ExportCommonCssFileName {
            get {
                return ResourceManager.GetString("ExportCommonCssFileName", resourceCulture);
            }
        }
        
        public static string ExportCssFileName {
            get {
                return ResourceManager.GetString("ExportCssFileName", resourceCulture);
            }
        }
        
        public static string ExportDAISY202CssFileName {
            get {
                return ResourceManager.GetString("ExportDAISY202CssFileName", resourceCulture);
            }
        }
        
        public static string ExportDAISY202CssFileNameVertical {
            get {
                return ResourceManager.GetString("ExportDAISY202CssFileNameVertical", resourceCulture);
            }
        }
        
        public static string ExportDAISY202PageHiddenCssFileName {
            get {
                return ResourceManager.GetString("ExportDAISY202PageHiddenCssFileName", resourceCulture);
            }
        }
        
        public static string ExportDAISY202PageHiddenCssFileNameVertical {
            get {
                return ResourceManager.GetString("ExportDAISY202PageHiddenCssFileNameVertical", resourceCulture);
            }
        }
        
        public static string ExportDAISY202TextNameFormat {
            get {
                return ResourceManager.GetString("ExportDAISY202TextNameFormat", resourceCulture);
            }
        }
        
        public static string ExportDialogBtnStart {
            get {
                return ResourceManager.GetString("ExportDialogBtnStart", resourceCulture);
            }
        }
        
        public static string ExportDialogComboMessage {
            get {
                return ResourceManager.GetString("ExportDialogComboMessage", resourceCulture);
            }
        }
        
        public static string ExportDialogFilePathCaption {
            get {
                return ResourceManager.GetString("ExportDialogFilePathCaption", resourceCulture);
            }
        }
        
        public static string ExportDialogHeaderMessage {
            get {
                return ResourceManager.GetString("ExportDialogHeaderMessage", resourceCulture);
            }
        }
        
        public static string ExportDialogPDF {
            get {
                return ResourceManager.GetString("ExportDialogPDF", resourceCulture);
            }
        }
        
        public static string ExportDialogSelectFileTitle {
            get {
                return ResourceManager.GetString("ExportDialogSelectFileTitle", resourceCulture);
            }
        }
        
        public static string ExportDialogTitle {
            get {
                return ResourceManager.GetString("ExportDialogTitle", resourceCulture);
            }
        }
        
        public static string ExportDtbookDtdFileName {
            get {
                return ResourceManager.GetString("ExportDtbookDtdFileName", resourceCulture);
            }
        }
        
        public static string ExportErrorTitle {
            get {
                return ResourceManager.GetString("ExportErrorTitle", resourceCulture);
            }
        }
        
        public static string ExportHtmlNameFormat {
            get {
                return ResourceManager.GetString("ExportHtmlNameFormat", resourceCulture);
            }
        }
        
        public static string ExportNaviIDFormat {
            get {
                return ResourceManager.GetString("ExportNaviIDFormat", resourceCulture);
            }
        }
        
        public static string ExportNcxDtdFileName {
            get {
                return ResourceManager.GetString("ExportNcxDtdFileName", resourceCulture);
            }
        }
        
        public static string ExportOebDtdFileName {
            get {
                return ResourceManager.GetString("ExportOebDtdFileName", resourceCulture);
            }
        }
        
        public static string ExportOebEntFileName {
            get {
                return ResourceManager.GetString("ExportOebEntFileName", resourceCulture);
            }
        }
        
        public static string ExportPageHiddenCssFileName {
            get {
                return ResourceManager.GetString("ExportPageHiddenCssFileName", resourceCulture);
            }
        }
        
        public static string ExportPageHiddenString {
            get {
                return ResourceManager.GetString("ExportPageHiddenString", resourceCulture);
            }
        }
        
        public static string ExportPageHiddenXslFileName {
            get {
                return ResourceManager.GetString("ExportPageHiddenXslFileName", resourceCulture);
            }
        }
        
        public static string ExportReadmeFileName {
            get {
                return ResourceManager.GetString("ExportReadmeFileName", resourceCulture);
            }
        }
        
        public static string ExportResourceDtdFileName {
            get {
                return ResourceManager.GetString("ExportResourceDtdFileName", resourceCulture);
            }
        }
        
        public static string ExportResourceFileName {
            get {
                return ResourceManager.GetString("ExportResourceFileName", resourceCulture);
            }
        }
        
        public static string ExportSmil1DtdFileName {
            get {
                return ResourceManager.GetString("ExportSmil1DtdFileName", resourceCulture);
            }
        }
        
        public static string ExportSmil2DtdFileName {
            get {
                return ResourceManager.GetString("ExportSmil2DtdFileName", resourceCulture);
            }
        }
        
        public static string ExportStyleCssFileName {
            get {
                return ResourceManager.GetString("ExportStyleCssFileName", resourceCulture);
            }
        }
        
        public static string ExportStyleCssFileNameAr {
            get {
                return ResourceManager.GetString("ExportStyleCssFileNameAr", resourceCulture);
            }
        }
        
        public static string ExportStyleHCssFileName {
            get {
                return ResourceManager.GetString("ExportStyleHCssFileName", resourceCulture);
            }
        }
        
        public static string ExportStylePageHiddenCssFileName {
            get {
                return ResourceManager.GetString("ExportStylePageHiddenCssFileName", resourceCulture);
            }
        }
        
        public static string ExportStyleVCssFileName {
            get {
                return ResourceManager.GetString("ExportStyleVCssFileName", resourceCulture);
            }
        }
        
        public static string ExportSyncIDFormat {
            get {
                return ResourceManager.GetString("ExportSyncIDFormat", resourceCulture);
            }
        }
        
        public static string ExportSyncNameFormat {
            get {
                return ResourceManager.GetString("ExportSyncNameFormat", resourceCulture);
            }
        }
        
        public static string ExportTableIDFormat {
            get {
                return ResourceManager.GetString("ExportTableIDFormat", resourceCulture);
            }
        }
        
        public static string ExportTypes_Project {
            get {
                return ResourceManager.GetString("ExportTypes_Project", resourceCulture);
            }
        }
        
        public static string ExportTypes_Section {
            get {
                return ResourceManager.GetString("ExportTypes_Section", resourceCulture);
            }
        }
        
        public static string ExportXhtmlDtdFileName {
            get {
                return ResourceManager.GetString("ExportXhtmlDtdFileName", resourceCulture);
            }
        }
        
        public static string ExportXhtmlNameFormat {
            get {
                return ResourceManager.GetString("ExportXhtmlNameFormat", resourceCulture);
            }
        }
        
        public static string ExportXmlNameFormat {
            get {
                return ResourceManager.GetString("ExportXmlNameFormat", resourceCulture);
            }
        }
        
        public static string ExportXslFileName {
            get {
                return ResourceManager.GetString("ExportXslFileName", resourceCulture);
            }
        }
        
        public static string ExportZipDialogImportGroupTitle {
            get {
                return ResourceManager.GetString("ExportZipDialogImportGroupTitle", resourceCulture);
            }
        }
        
        public static string FigureCaptionPosition_Down {
            get {
                return ResourceManager.GetString("FigureCaptionPosition_Down", resourceCulture);
            }
        }
        
        public static string FigureCaptionPosition_Left {
            get {
                return ResourceManager.GetString("FigureCaptionPosition_Left", resourceCulture);
            }
        }
        
        public static string FigureCaptionPosition_Right {
            get {
                return ResourceManager.GetString("FigureCaptionPosition_Right", resourceCulture);
            }
        }
        
        public static string FigureCaptionPosition_Up {
            get {
                return ResourceManager.GetString("FigureCaptionPosition_Up", resourceCulture);
            }
        }
        
        public static string FigureDialogAltText {
            get {
                return ResourceManager.GetString("FigureDialogAltText", resourceCulture);
            }
        }
        
        public static string FigureDialogAltTextLP {
            get {
                return ResourceManager.GetString("FigureDialogAltTextLP", resourceCulture);
            }
        }
        
        public static string FigureDialogAltTextSP {
            get {
                return ResourceManager.GetString("FigureDialogAltTextSP", resourceCulture);
            }
        }
        
        public static string FigureDialogAttachAudio {
            get {
                return ResourceManager.GetString("FigureDialogAttachAudio", resourceCulture);
            }
        }
        
        public static string FigureDialogCaption {
            get {
                return ResourceManager.GetString("FigureDialogCaption", resourceCulture);
            }
        }
        
        public static string FigureDialogHighlightImage {
            get {
                return ResourceManager.GetString("FigureDialogHighlightImage", resourceCulture);
            }
        }
        
        public static string FileDialogFilterDictionary {
            get {
                return ResourceManager.GetString("FileDialogFilterDictionary", resourceCulture);
            }
        }
        
        public static string FileDialogFilterExport {
            get {
                return ResourceManager.GetString("FileDialogFilterExport", resourceCulture);
            }
        }
        
        public static string FileDialogFilterImageFile {
            get {
                return ResourceManager.GetString("FileDialogFilterImageFile", resourceCulture);
            }
        }
        
        public static string FileDialogFilterImport {
            get {
                return ResourceManager.GetString("FileDialogFilterImport", resourceCulture);
            }
        }
        
        public static string FileDialogFilterImportAudio {
            get {
                return ResourceManager.GetString("FileDialogFilterImportAudio", resourceCulture);
            }
        }
        
        public static string FileDialogFilterImportDaisy {
            get {
                return ResourceManager.GetString("FileDialogFilterImportDaisy", resourceCulture);
            }
        }
        
        public static string FileDialogFilterImportZip {
            get {
                return ResourceManager.GetString("FileDialogFilterImportZip", resourceCulture);
            }
        }
        
        public static string FileDialogFilterPdfFile {
            get {
                return ResourceManager.GetString("FileDialogFilterPdfFile", resourceCulture);
            }
        }
        
        public static string FileDialogFilterPDForOtherFormat {
            get {
                return ResourceManager.GetString("FileDialogFilterPDForOtherFormat", resourceCulture);
            }
        }
        
        public static string FileDialogFilterWriteDaisy {
            get {
                return ResourceManager.GetString("FileDialogFilterWriteDaisy", resourceCulture);
            }
        }
        
        public static string FixedPhraseItemComment {
            get {
                return ResourceManager.GetString("FixedPhraseItemComment", resourceCulture);
            }
        }
        
        public static string FormatStringInputYMD {
            get {
                return ResourceManager.GetString("FormatStringInputYMD", resourceCulture);
            }
        }
        
        public static string FormatStringInputYMD2 {
            get {
                return ResourceManager.GetString("FormatStringInputYMD2", resourceCulture);
            }
        }
        
        public static string FrameLineAttrEnum_Dashed {
            get {
                return ResourceManager.GetString("FrameLineAttrEnum_Dashed", resourceCulture);
            }
        }
        
        public static string FrameLineAttrEnum_Dotted {
            get {
                return ResourceManager.GetString("FrameLineAttrEnum_Dotted", resourceCulture);
            }
        }
        
        public static string FrameLineAttrEnum_Double {
            get {
                return ResourceManager.GetString("FrameLineAttrEnum_Double", resourceCulture);
            }
        }
        
        public static string FrameLineAttrEnum_Solid {
            get {
                return ResourceManager.GetString("FrameLineAttrEnum_Solid", resourceCulture);
            }
        }
        
        public static string HtmlFileNameTemplate {
            get {
                return ResourceManager.GetString("HtmlFileNameTemplate", resourceCulture);
            }
        }
        
        public static string Image2TextCheckDialogTitle {
            get {
                return ResourceManager.GetString("Image2TextCheckDialogTitle", resourceCulture);
            }
        }
        
        public static string Image2TextProgressDialogTitle {
            get {
                return ResourceManager.GetString("Image2TextProgressDialogTitle", resourceCulture);
            }
        }
        
        public static string ImportAreaListChangeKind {
            get {
                return ResourceManager.GetString("ImportAreaListChangeKind", resourceCulture);
            }
        }
        
        public static string ImportAreaListDelete {
            get {
                return ResourceManager.GetString("ImportAreaListDelete", resourceCulture);
            }
        }
        
        public static string ImportAreaListHeading {
            get {
                return ResourceManager.GetString("ImportAreaListHeading", resourceCulture);
            }
        }
        
        public static string ImportAreaListImage {
            get {
                return ResourceManager.GetString("ImportAreaListImage", resourceCulture);
            }
        }
        
        public static string ImportAreaListImport {
            get {
                return ResourceManager.GetString("ImportAreaListImport", resourceCulture);
            }
        }
        
        public static string ImportAreaListKind {
            get {
                return ResourceManager.GetString("ImportAreaListKind", resourceCulture);
            }
        }
        
        public static string ImportAreaListNo {
            get {
                return ResourceManager.GetString("ImportAreaListNo", resourceCulture);
            }
        }
        
        public static string ImportAreaListOrder {
            get {
                return ResourceManager.GetString("ImportAreaListOrder", resourceCulture);
            }
        }
        
        public static string ImportAreaListText {
            get {
                return ResourceManager.GetString("ImportAreaListText", resourceCulture);
            }
        }
        
        public static string ImportAudioDialogBtnStart {
            get {
                return ResourceManager.GetString("ImportAudioDialogBtnStart", resourceCulture);
            }
        }
        
        public static string ImportAudioDialogFilePathCaption {
            get {
                return ResourceManager.GetString("ImportAudioDialogFilePathCaption", resourceCulture);
            }
        }
        
        public static string ImportAudioDialogHeaderMessage {
            get {
                return ResourceManager.GetString("ImportAudioDialogHeaderMessage", resourceCulture);
            }
        }
        
        public static string ImportAudioDialogSelectedPhraseCaption {
            get {
                return ResourceManager.GetString("ImportAudioDialogSelectedPhraseCaption", resourceCulture);
            }
        }
        
        public static string ImportAudioDialogSelectedSectionCaption {
            get {
                return ResourceManager.GetString("ImportAudioDialogSelectedSectionCaption", resourceCulture);
            }
        }
        
        public static string ImportAudioDialogTitle {
            get {
                return ResourceManager.GetString("ImportAudioDialogTitle", resourceCulture);
            }
        }
        
        public static string ImportDic1DialogQuestion {
            get {
                return ResourceManager.GetString("ImportDic1DialogQuestion", resourceCulture);
            }
        }
        
        public static string ImportDic2DialogQuestion {
            get {
                return ResourceManager.GetString("ImportDic2DialogQuestion", resourceCulture);
            }
        }
        
        public static string ImportDicAddDialogTitle {
            get {
                return ResourceManager.GetString("ImportDicAddDialogTitle", resourceCulture);
            }
        }
        
        public static string ImportDicAddPriorityExistingDic {
            get {
                return ResourceManager.GetString("ImportDicAddPriorityExistingDic", resourceCulture);
            }
        }
        
        public static string ImportDicAddPriorityNewDic {
            get {
                return ResourceManager.GetString("ImportDicAddPriorityNewDic", resourceCulture);
            }
        }
        
        public static string ImportDicDialogTitle {
            get {
                return ResourceManager.GetString("ImportDicDialogTitle", resourceCulture);
            }
        }
        
        public static string ImportDicImport {
            get {
                return ResourceManager.GetString("ImportDicImport", resourceCulture);
            }
        }
        
        public static string ImportDicNoImport {
            get {
                return ResourceManager.GetString("ImportDicNoImport", resourceCulture);
            }
        }
        
        public static string ImportFileConvertSpaceToIndentCaption {
            get {
                return ResourceManager.GetString("ImportFileConvertSpaceToIndentCaption", resourceCulture);
            }
        }
        
        public static string ImportFileDialogBtnClose {
            get {
                return ResourceManager.GetString("ImportFileDialogBtnClose", resourceCulture);
            }
        }
        
        public static string ImportFileDialogBtnMarkupSetting {
            get {
                return ResourceManager.GetString("ImportFileDialogBtnMarkupSetting", resourceCulture);
            }
        }
        
        public static string ImportFileDialogBtnStart {
            get {
                return ResourceManager.GetString("ImportFileDialogBtnStart", resourceCulture);
            }
        }
        
        public static string ImportFileDialogCloseDialogCaption {
            get {
                return ResourceManager.GetString("ImportFileDialogCloseDialogCaption", resourceCulture);
            }
        }
        
        public static string ImportFileDialogCloseToolTip {
            get {
                return ResourceManager.GetString("ImportFileDialogCloseToolTip", resourceCulture);
            }
        }
        
        public static string ImportFileDialogCloseToolTipTilte {
            get {
                return ResourceManager.GetString("ImportFileDialogCloseToolTipTilte", resourceCulture);
            }
        }
        
        public static string ImportFileDialogHeaderMessage1 {
            get {
                return ResourceManager.GetString("ImportFileDialogHeaderMessage1", resourceCulture);
            }
        }
        
        public static string ImportFileDialogHeaderMessage2 {
            get {
                return ResourceManager.GetString("ImportFileDialogHeaderMessage2", resourceCulture);
            }
        }
        
        public static string ImportFileDialogImportSetting {
            get {
                return ResourceManager.GetString("ImportFileDialogImportSetting", resourceCulture);
            }
        }
        
        public static string ImportFileDialogItemCharSetCaption {
            get {
                return ResourceManager.GetString("ImportFileDialogItemCharSetCaption", resourceCulture);
            }
        }
        
        public static string ImportFileDialogItemMarkupAdoptionCaption {
            get {
                return ResourceManager.GetString("ImportFileDialogItemMarkupAdoptionCaption", resourceCulture);
            }
        }
        
        public static string ImportFileDialogItemMonoRuby {
            get {
                return ResourceManager.GetString("ImportFileDialogItemMonoRuby", resourceCulture);
            }
        }
        
        public static string ImportFileDialogItemOriginalRuby {
            get {
                return ResourceManager.GetString("ImportFileDialogItemOriginalRuby", resourceCulture);
            }
        }
        
        public static string ImportFileDialogItemRubyCaption {
            get {
                return ResourceManager.GetString("ImportFileDialogItemRubyCaption", resourceCulture);
            }
        }
        
        public static string ImportFileDialogItemRubyTypeCaption {
            get {
                return ResourceManager.GetString("ImportFileDialogItemRubyTypeCaption", resourceCulture);
            }
        }
        
        public static string ImportFileDialogTitle {
            get {
                return ResourceManager.GetString("ImportFileDialogTitle", resourceCulture);
            }
        }
        
        public static string ImportMarkupTextTypeEnum_Adopt {
            get {
                return ResourceManager.GetString("ImportMarkupTextTypeEnum_Adopt", resourceCulture);
            }
        }
        
        public static string ImportMarkupTextTypeEnum_None {
            get {
                return ResourceManager.GetString("ImportMarkupTextTypeEnum_None", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogBtnStart {
            get {
                return ResourceManager.GetString("ImportOCRDialogBtnStart", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogSaveDialogTitle {
            get {
                return ResourceManager.GetString("ImportOCRDialogSaveDialogTitle", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogScalesDisplay100 {
            get {
                return ResourceManager.GetString("ImportOCRDialogScalesDisplay100", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogScalesDisplay125 {
            get {
                return ResourceManager.GetString("ImportOCRDialogScalesDisplay125", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogScalesDisplay150 {
            get {
                return ResourceManager.GetString("ImportOCRDialogScalesDisplay150", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogScalesDisplay175 {
            get {
                return ResourceManager.GetString("ImportOCRDialogScalesDisplay175", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogScalesDisplay200 {
            get {
                return ResourceManager.GetString("ImportOCRDialogScalesDisplay200", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogScalesDisplay25 {
            get {
                return ResourceManager.GetString("ImportOCRDialogScalesDisplay25", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogScalesDisplay50 {
            get {
                return ResourceManager.GetString("ImportOCRDialogScalesDisplay50", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogScalesDisplay75 {
            get {
                return ResourceManager.GetString("ImportOCRDialogScalesDisplay75", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogScalesValueString100 {
            get {
                return ResourceManager.GetString("ImportOCRDialogScalesValueString100", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogScalesValueString125 {
            get {
                return ResourceManager.GetString("ImportOCRDialogScalesValueString125", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogScalesValueString150 {
            get {
                return ResourceManager.GetString("ImportOCRDialogScalesValueString150", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogScalesValueString175 {
            get {
                return ResourceManager.GetString("ImportOCRDialogScalesValueString175", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogScalesValueString200 {
            get {
                return ResourceManager.GetString("ImportOCRDialogScalesValueString200", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogScalesValueString25 {
            get {
                return ResourceManager.GetString("ImportOCRDialogScalesValueString25", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogScalesValueString50 {
            get {
                return ResourceManager.GetString("ImportOCRDialogScalesValueString50", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogScalesValueString75 {
            get {
                return ResourceManager.GetString("ImportOCRDialogScalesValueString75", resourceCulture);
            }
        }
        
        public static string ImportOCRDialogTitle {
            get {
                return ResourceManager.GetString("ImportOCRDialogTitle", resourceCulture);
            }
        }
        
        public static string ImportOCRErrorMessage {
            get {
                return ResourceManager.GetString("ImportOCRErrorMessage", resourceCulture);
            }
        }
        
        public static string ImportRubyTextTypeEnum_DoubleParentheses {
            get {
                return ResourceManager.GetString("ImportRubyTextTypeEnum_DoubleParentheses", resourceCulture);
            }
        }
        
        public static string ImportRubyTextTypeEnum_None {
            get {
                return ResourceManager.GetString("ImportRubyTextTypeEnum_None", resourceCulture);
            }
        }
        
        public static string ImportRubyTextTypeEnum_Parentheses {
            get {
                return ResourceManager.GetString("ImportRubyTextTypeEnum_Parentheses", resourceCulture);
            }
        }
        
        public static string ImportTextCommonIDFormat {
            get {
                return ResourceManager.GetString("ImportTextCommonIDFormat", resourceCulture);
            }
        }
        
        public static string ImportTextDialogBtnSeparateSetting {
            get {
                return ResourceManager.GetString("ImportTextDialogBtnSeparateSetting", resourceCulture);
            }
        }
        
        public static string ImportTextDialogBtnStart {
            get {
                return ResourceManager.GetString("ImportTextDialogBtnStart", resourceCulture);
            }
        }
        
        public static string ImportTextDialogHeaderMessage {
            get {
                return ResourceManager.GetString("ImportTextDialogHeaderMessage", resourceCulture);
            }
        }
        
        public static string ImportTextDialogTitle {
            get {
                return ResourceManager.GetString("ImportTextDialogTitle", resourceCulture);
            }
        }
        
        public static string ImportTypes_AudioOnly {
            get {
                return ResourceManager.GetString("ImportTypes_AudioOnly", resourceCulture);
            }
        }
        
        public static string ImportTypes_NotImport {
            get {
                return ResourceManager.GetString("ImportTypes_NotImport", resourceCulture);
            }
        }
        
        public static string ImportTypes_TextAndAudio {
            get {
                return ResourceManager.GetString("ImportTypes_TextAndAudio", resourceCulture);
            }
        }
        
        public static string ImportTypes_TextOnly {
            get {
                return ResourceManager.GetString("ImportTypes_TextOnly", resourceCulture);
            }
        }
        
        public static string ImportZipDialogBookInfoCaption {
            get {
                return ResourceManager.GetString("ImportZipDialogBookInfoCaption", resourceCulture);
            }
        }
        
        public static string ImportZipDialogHeaderMessage {
            get {
                return ResourceManager.GetString("ImportZipDialogHeaderMessage", resourceCulture);
            }
        }
        
        public static string ImportZipDialogImportGroupTitle {
            get {
                return ResourceManager.GetString("ImportZipDialogImportGroupTitle", resourceCulture);
            }
        }
        
        public static string ImportZipDialogTitle {
            get {
                return ResourceManager.GetString("ImportZipDialogTitle", resourceCulture);
            }
        }
        
        public static string ImportZipDialogTtsSettingCaption {
            get {
                return ResourceManager.GetString("ImportZipDialogTtsSettingCaption", resourceCulture);
            }
        }
        
        public static string ImportZipImageFileSaveMessage {
            get {
                return ResourceManager.GetString("ImportZipImageFileSaveMessage", resourceCulture);
            }
        }
        
        public static string ImportZipPdfFileSaveMessage {
            get {
                return ResourceManager.GetString("ImportZipPdfFileSaveMessage", resourceCulture);
            }
        }
        
        public static string IndentSettingTypes_None {
            get {
                return ResourceManager.GetString("IndentSettingTypes_None", resourceCulture);
            }
        }
        
        public static string IndentSettingTypes_Use {
            get {
                return ResourceManager.GetString("IndentSettingTypes_Use", resourceCulture);
            }
        }
        
        public static string InsertImageDialogCaptionCaption {
            get {
                return ResourceManager.GetString("InsertImageDialogCaptionCaption", resourceCulture);
            }
        }
        
        public static string InsertImageDialogFilePathCaption {
            get {
                return ResourceManager.GetString("InsertImageDialogFilePathCaption", resourceCulture);
            }
        }
    }
}
