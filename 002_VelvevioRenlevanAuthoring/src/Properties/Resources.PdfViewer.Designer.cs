namespace Velvevio.Renlevan.Authoring.Properties {
    public partial class Resources {
        
        public static string PastePositionSetting {
            get {
                return ResourceManager.GetString("PastePositionSetting", resourceCulture);
            }
        }
        
        public static string PastePositionSettingPasteAtCursor {
            get {
                return ResourceManager.GetString("PastePositionSettingPasteAtCursor", resourceCulture);
            }
        }
        
        public static string PastePositionSettingPasteBeforePhrase {
            get {
                return ResourceManager.GetString("PastePositionSettingPasteBeforePhrase", resourceCulture);
            }
        }
        
        public static string PasteSeparateDialogTitle {
            get {
                return ResourceManager.GetString("PasteSeparateDialogTitle", resourceCulture);
            }
        }
        
        public static string PasteSettingDialogMessage {
            get {
                return ResourceManager.GetString("PasteSettingDialogMessage", resourceCulture);
            }
        }
        
        public static string PasteSettingDialogRubyAdoptionCaption {
            get {
                return ResourceManager.GetString("PasteSettingDialogRubyAdoptionCaption", resourceCulture);
            }
        }
        
        public static string PasteSettingDialogRubyCaption {
            get {
                return ResourceManager.GetString("PasteSettingDialogRubyCaption", resourceCulture);
            }
        }
        
        public static string PasteSettingDialogRubyMonoRubyCaption {
            get {
                return ResourceManager.GetString("PasteSettingDialogRubyMonoRubyCaption", resourceCulture);
            }
        }
        
        public static string PasteSettingDialogRubyTextuallyRubyCaption {
            get {
                return ResourceManager.GetString("PasteSettingDialogRubyTextuallyRubyCaption", resourceCulture);
            }
        }
        
        public static string PasteSettingDialogSeparateCaption {
            get {
                return ResourceManager.GetString("PasteSettingDialogSeparateCaption", resourceCulture);
            }
        }
        
        public static string PasteSettingDialogStyleCaption {
            get {
                return ResourceManager.GetString("PasteSettingDialogStyleCaption", resourceCulture);
            }
        }
        
        public static string PasteSettingDialogStyleRubyCaption {
            get {
                return ResourceManager.GetString("PasteSettingDialogStyleRubyCaption", resourceCulture);
            }
        }
        
        public static string PasteSettingDialogTitle {
            get {
                return ResourceManager.GetString("PasteSettingDialogTitle", resourceCulture);
            }
        }
        
        public static string PdfImportConvertSpaceToIndentCaption {
            get {
                return ResourceManager.GetString("PdfImportConvertSpaceToIndentCaption", resourceCulture);
            }
        }
        
        public static string PdfImportDialogBtnSeparateSetting {
            get {
                return ResourceManager.GetString("PdfImportDialogBtnSeparateSetting", resourceCulture);
            }
        }
        
        public static string PdfImportDialogRubyMonoRubyCaption {
            get {
                return ResourceManager.GetString("PdfImportDialogRubyMonoRubyCaption", resourceCulture);
            }
        }
        
        public static string PdfImportDialogTitle {
            get {
                return ResourceManager.GetString("PdfImportDialogTitle", resourceCulture);
            }
        }
        
        public static string PdfImportSeparateDialogTitle {
            get {
                return ResourceManager.GetString("PdfImportSeparateDialogTitle", resourceCulture);
            }
        }
        
        public static string PdfImportTextLayoutCaption {
            get {
                return ResourceManager.GetString("PdfImportTextLayoutCaption", resourceCulture);
            }
        }
        
        public static string PdfRecognitLanguageEnum_Arabic {
            get {
                return ResourceManager.GetString("PdfRecognitLanguageEnum_Arabic", resourceCulture);
            }
        }
        
        public static string PdfRecognitLanguageEnum_ArabicEnglish {
            get {
                return ResourceManager.GetString("PdfRecognitLanguageEnum_ArabicEnglish", resourceCulture);
            }
        }
        
        public static string PdfRecognitLanguageEnum_English {
            get {
                return ResourceManager.GetString("PdfRecognitLanguageEnum_English", resourceCulture);
            }
        }
        
        public static string PdfRecognitLanguageEnum_Japanese {
            get {
                return ResourceManager.GetString("PdfRecognitLanguageEnum_Japanese", resourceCulture);
            }
        }
        
        public static string PdfRecognitLanguageEnum_JapaneseEnglish {
            get {
                return ResourceManager.GetString("PdfRecognitLanguageEnum_JapaneseEnglish", resourceCulture);
            }
        }
        
        public static string PdfTextLayoutEnum_Horizontal {
            get {
                return ResourceManager.GetString("PdfTextLayoutEnum_Horizontal", resourceCulture);
            }
        }
        
        public static string PdfTextLayoutEnum_Vertical {
            get {
                return ResourceManager.GetString("PdfTextLayoutEnum_Vertical", resourceCulture);
            }
        }
        
        public static string PdfViewerAllAreaCheckOFFCaption {
            get {
                return ResourceManager.GetString("PdfViewerAllAreaCheckOFFCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerAllAreaCheckONCaption {
            get {
                return ResourceManager.GetString("PdfViewerAllAreaCheckONCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerAllAreaDeleteCaption {
            get {
                return ResourceManager.GetString("PdfViewerAllAreaDeleteCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerAreaAllSelectCaption {
            get {
                return ResourceManager.GetString("PdfViewerAreaAllSelectCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerAreaJoinCaption {
            get {
                return ResourceManager.GetString("PdfViewerAreaJoinCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerAreaReleaseCaption {
            get {
                return ResourceManager.GetString("PdfViewerAreaReleaseCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerCannotLinkAnotherTypeWarningMessage {
            get {
                return ResourceManager.GetString("PdfViewerCannotLinkAnotherTypeWarningMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerCannotLinkAreaWarningMessage {
            get {
                return ResourceManager.GetString("PdfViewerCannotLinkAreaWarningMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerCannotLinkSamePageWarningMessage {
            get {
                return ResourceManager.GetString("PdfViewerCannotLinkSamePageWarningMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerCannotLinkShapeWarningMessage {
            get {
                return ResourceManager.GetString("PdfViewerCannotLinkShapeWarningMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerCaptureComplete {
            get {
                return ResourceManager.GetString("PdfViewerCaptureComplete", resourceCulture);
            }
        }
        
        public static string PDFViewerCheckExtensions {
            get {
                return ResourceManager.GetString("PDFViewerCheckExtensions", resourceCulture);
            }
        }
        
        public static string PdfViewerColorHeaderArea {
            get {
                return ResourceManager.GetString("PdfViewerColorHeaderArea", resourceCulture);
            }
        }
        
        public static string PdfViewerColorImageArea {
            get {
                return ResourceManager.GetString("PdfViewerColorImageArea", resourceCulture);
            }
        }
        
        public static string PdfViewerColorLinknumber {
            get {
                return ResourceManager.GetString("PdfViewerColorLinknumber", resourceCulture);
            }
        }
        
        public static string PdfViewerColorTableArea {
            get {
                return ResourceManager.GetString("PdfViewerColorTableArea", resourceCulture);
            }
        }
        
        public static string PdfViewerColorTextArea {
            get {
                return ResourceManager.GetString("PdfViewerColorTextArea", resourceCulture);
            }
        }
        
        public static string PdfViewerDeleteAllAreaMessage {
            get {
                return ResourceManager.GetString("PdfViewerDeleteAllAreaMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerDeleteLinkAreaInformationMessage {
            get {
                return ResourceManager.GetString("PdfViewerDeleteLinkAreaInformationMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerErrorMessageNotImportItem {
            get {
                return ResourceManager.GetString("PdfViewerErrorMessageNotImportItem", resourceCulture);
            }
        }
        
        public static string PdfViewerErrorMessageOCREngineLoad {
            get {
                return ResourceManager.GetString("PdfViewerErrorMessageOCREngineLoad", resourceCulture);
            }
        }
        
        public static string PdfViewerErrorMessageOCRExtraction {
            get {
                return ResourceManager.GetString("PdfViewerErrorMessageOCRExtraction", resourceCulture);
            }
        }
        
        public static string PdfViewerFileViewHeader {
            get {
                return ResourceManager.GetString("PdfViewerFileViewHeader", resourceCulture);
            }
        }
        
        public static string PDFViewerFrameStartOrderCaption {
            get {
                return ResourceManager.GetString("PDFViewerFrameStartOrderCaption", resourceCulture);
            }
        }
        
        public static string PDFViewerHistoryExtensions {
            get {
                return ResourceManager.GetString("PDFViewerHistoryExtensions", resourceCulture);
            }
        }
        
        public static string PDFViewerImageExtensions {
            get {
                return ResourceManager.GetString("PDFViewerImageExtensions", resourceCulture);
            }
        }
        
        public static string PdfViewerImortAllAreaCaption {
            get {
                return ResourceManager.GetString("PdfViewerImortAllAreaCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerImortDisplyAreaCaption {
            get {
                return ResourceManager.GetString("PdfViewerImortDisplyAreaCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerImortDisplyAreaToolTip {
            get {
                return ResourceManager.GetString("PdfViewerImortDisplyAreaToolTip", resourceCulture);
            }
        }
        
        public static string PdfViewerImortDisplyAreaToolTipTitle {
            get {
                return ResourceManager.GetString("PdfViewerImortDisplyAreaToolTipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerImortImageDpiCaption {
            get {
                return ResourceManager.GetString("PdfViewerImortImageDpiCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerImortImageDpiToolTip {
            get {
                return ResourceManager.GetString("PdfViewerImortImageDpiToolTip", resourceCulture);
            }
        }
        
        public static string PdfViewerImortImageDpiToolTipTitle {
            get {
                return ResourceManager.GetString("PdfViewerImortImageDpiToolTipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerImortSelectAreaCaption {
            get {
                return ResourceManager.GetString("PdfViewerImortSelectAreaCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerImortSelectAreaToolTip {
            get {
                return ResourceManager.GetString("PdfViewerImortSelectAreaToolTip", resourceCulture);
            }
        }
        
        public static string PdfViewerImortSelectAreaToolTipTitle {
            get {
                return ResourceManager.GetString("PdfViewerImortSelectAreaToolTipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerImortSelectPageAreaCaption {
            get {
                return ResourceManager.GetString("PdfViewerImortSelectPageAreaCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerImortSelectPageAreaToolTip {
            get {
                return ResourceManager.GetString("PdfViewerImortSelectPageAreaToolTip", resourceCulture);
            }
        }
        
        public static string PdfViewerImortSelectPageAreaToolTipTitle {
            get {
                return ResourceManager.GetString("PdfViewerImortSelectPageAreaToolTipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerImportAreaListViewHeader {
            get {
                return ResourceManager.GetString("PdfViewerImportAreaListViewHeader", resourceCulture);
            }
        }
        
        public static string PdfViewerImportConfirmationWindow {
            get {
                return ResourceManager.GetString("PdfViewerImportConfirmationWindow", resourceCulture);
            }
        }
        
        public static string PdfViewerImportDialogHeaderMessage {
            get {
                return ResourceManager.GetString("PdfViewerImportDialogHeaderMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerImportDialogTitle {
            get {
                return ResourceManager.GetString("PdfViewerImportDialogTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerImportErrorMessage {
            get {
                return ResourceManager.GetString("PdfViewerImportErrorMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerImportProcessMessage {
            get {
                return ResourceManager.GetString("PdfViewerImportProcessMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerImportRangeCation {
            get {
                return ResourceManager.GetString("PdfViewerImportRangeCation", resourceCulture);
            }
        }
        
        public static string PdfViewerImportRecognitionGroupCaption {
            get {
                return ResourceManager.GetString("PdfViewerImportRecognitionGroupCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerImportStartBtnCaption {
            get {
                return ResourceManager.GetString("PdfViewerImportStartBtnCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerImportStartBtnToolTipTitle {
            get {
                return ResourceManager.GetString("PdfViewerImportStartBtnToolTipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerIndentSpaceButtonCaption {
            get {
                return ResourceManager.GetString("PdfViewerIndentSpaceButtonCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerInfoMessageRemoveHtmlData {
            get {
                return ResourceManager.GetString("PdfViewerInfoMessageRemoveHtmlData", resourceCulture);
            }
        }
        
        public static string PdfViewerLeft90RotationButtonCaption {
            get {
                return ResourceManager.GetString("PdfViewerLeft90RotationButtonCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerLeft90RotationTooltipCaption {
            get {
                return ResourceManager.GetString("PdfViewerLeft90RotationTooltipCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerLeft90RotationTooltipHeader {
            get {
                return ResourceManager.GetString("PdfViewerLeft90RotationTooltipHeader", resourceCulture);
            }
        }
        
        public static string PdfViewerMessageErrorImport {
            get {
                return ResourceManager.GetString("PdfViewerMessageErrorImport", resourceCulture);
            }
        }
        
        public static string PdfViewerMessageErrorMultiPhraseSelected {
            get {
                return ResourceManager.GetString("PdfViewerMessageErrorMultiPhraseSelected", resourceCulture);
            }
        }
        
        public static string PdfViewerMessageErrorNotImportArea {
            get {
                return ResourceManager.GetString("PdfViewerMessageErrorNotImportArea", resourceCulture);
            }
        }
        
        public static string PdfViewerMessageErrorNotPasetingBeforTitlePhrase {
            get {
                return ResourceManager.GetString("PdfViewerMessageErrorNotPasetingBeforTitlePhrase", resourceCulture);
            }
        }
        
        public static string PdfViewerMessageErrorNotSelectPhrase {
            get {
                return ResourceManager.GetString("PdfViewerMessageErrorNotSelectPhrase", resourceCulture);
            }
        }
        
        public static string PdfViewerMessageErrorSpcifiedPage {
            get {
                return ResourceManager.GetString("PdfViewerMessageErrorSpcifiedPage", resourceCulture);
            }
        }
        
        public static string PdfViewerMessageRotationCheck {
            get {
                return ResourceManager.GetString("PdfViewerMessageRotationCheck", resourceCulture);
            }
        }
        
        public static string PdfViewerNewPdfDialogCommentCaption {
            get {
                return ResourceManager.GetString("PdfViewerNewPdfDialogCommentCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerNewPdfDialogHeaderMessage {
            get {
                return ResourceManager.GetString("PdfViewerNewPdfDialogHeaderMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerNewPdfDialogOpenBtnCaption {
            get {
                return ResourceManager.GetString("PdfViewerNewPdfDialogOpenBtnCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerNewPdfDialogTitle {
            get {
                return ResourceManager.GetString("PdfViewerNewPdfDialogTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerNoImportCharErrorMessage {
            get {
                return ResourceManager.GetString("PdfViewerNoImportCharErrorMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerNotFoundErrorMessage {
            get {
                return ResourceManager.GetString("PdfViewerNotFoundErrorMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerNumberFontName {
            get {
                return ResourceManager.GetString("PdfViewerNumberFontName", resourceCulture);
            }
        }
        
        public static string PdfViewerOCRRecognizeCaption {
            get {
                return ResourceManager.GetString("PdfViewerOCRRecognizeCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerOcrReRecognizedTextLabel {
            get {
                return ResourceManager.GetString("PdfViewerOcrReRecognizedTextLabel", resourceCulture);
            }
        }
        
        public static string PdfViewerOpenPdfDialogBtnCaption {
            get {
                return ResourceManager.GetString("PdfViewerOpenPdfDialogBtnCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerOptionErrorMessage {
            get {
                return ResourceManager.GetString("PdfViewerOptionErrorMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerOrderSettingDialogTitle {
            get {
                return ResourceManager.GetString("PdfViewerOrderSettingDialogTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerOrderSettingMessageCaption {
            get {
                return ResourceManager.GetString("PdfViewerOrderSettingMessageCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerOrderSettingOKButtonCaption {
            get {
                return ResourceManager.GetString("PdfViewerOrderSettingOKButtonCaption", resourceCulture);
            }
        }
        
        public static string PDFViewerOtherAppExtensions {
            get {
                return ResourceManager.GetString("PDFViewerOtherAppExtensions", resourceCulture);
            }
        }
        
        public static string PdfViewerOutOfMemoryErrorMessage {
            get {
                return ResourceManager.GetString("PdfViewerOutOfMemoryErrorMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerOwnerPasswordErrorMessage {
            get {
                return ResourceManager.GetString("PdfViewerOwnerPasswordErrorMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerPageMemoryLoadErrorMessage {
            get {
                return ResourceManager.GetString("PdfViewerPageMemoryLoadErrorMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerPdfManageDialogAccessTime {
            get {
                return ResourceManager.GetString("PdfViewerPdfManageDialogAccessTime", resourceCulture);
            }
        }
        
        public static string PdfViewerPdfManageDialogCheckInitOpenfile {
            get {
                return ResourceManager.GetString("PdfViewerPdfManageDialogCheckInitOpenfile", resourceCulture);
            }
        }
        
        public static string PdfViewerPdfManageDialogCheckInitSetting {
            get {
                return ResourceManager.GetString("PdfViewerPdfManageDialogCheckInitSetting", resourceCulture);
            }
        }
        
        public static string PdfViewerPdfManageDialogComment {
            get {
                return ResourceManager.GetString("PdfViewerPdfManageDialogComment", resourceCulture);
            }
        }
        
        public static string PdfViewerPdfManageDialogCreateTime {
            get {
                return ResourceManager.GetString("PdfViewerPdfManageDialogCreateTime", resourceCulture);
            }
        }
        
        public static string PdfViewerPdfManageDialogFileName {
            get {
                return ResourceManager.GetString("PdfViewerPdfManageDialogFileName", resourceCulture);
            }
        }
        
        public static string PdfViewerPdfManageDialogHedderMessage {
            get {
                return ResourceManager.GetString("PdfViewerPdfManageDialogHedderMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerPdfManageDialogOpen {
            get {
                return ResourceManager.GetString("PdfViewerPdfManageDialogOpen", resourceCulture);
            }
        }
        
        public static string PdfViewerPdfManageDialogOpenErroMessage {
            get {
                return ResourceManager.GetString("PdfViewerPdfManageDialogOpenErroMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerPdfManageDialogOpenNew {
            get {
                return ResourceManager.GetString("PdfViewerPdfManageDialogOpenNew", resourceCulture);
            }
        }
        
        public static string PdfViewerPdfManageDialogRemove {
            get {
                return ResourceManager.GetString("PdfViewerPdfManageDialogRemove", resourceCulture);
            }
        }
        
        public static string PdfViewerPdfManageDialogTitle {
            get {
                return ResourceManager.GetString("PdfViewerPdfManageDialogTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerPlayButtonCaption {
            get {
                return ResourceManager.GetString("PdfViewerPlayButtonCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerProgressDialogTitle {
            get {
                return ResourceManager.GetString("PdfViewerProgressDialogTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerProgressMessageCaption {
            get {
                return ResourceManager.GetString("PdfViewerProgressMessageCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerQuestionMessageAreaRemove {
            get {
                return ResourceManager.GetString("PdfViewerQuestionMessageAreaRemove", resourceCulture);
            }
        }
        
        public static string PdfViewerQuestionMessageHistoryRemove {
            get {
                return ResourceManager.GetString("PdfViewerQuestionMessageHistoryRemove", resourceCulture);
            }
        }
        
        public static string PdfViewerQuestionMessageUpdateFileOpen {
            get {
                return ResourceManager.GetString("PdfViewerQuestionMessageUpdateFileOpen", resourceCulture);
            }
        }
        
        public static string PdfViewerRecognitLanguageCaption {
            get {
                return ResourceManager.GetString("PdfViewerRecognitLanguageCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRecognitLanguageListCaption {
            get {
                return ResourceManager.GetString("PdfViewerRecognitLanguageListCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRecognitLanguageToolTip {
            get {
                return ResourceManager.GetString("PdfViewerRecognitLanguageToolTip", resourceCulture);
            }
        }
        
        public static string PdfViewerRecognitLanguageToolTipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRecognitLanguageToolTipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRetryButtonCaption {
            get {
                return ResourceManager.GetString("PdfViewerRetryButtonCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRetryGroupCaption {
            get {
                return ResourceManager.GetString("PdfViewerRetryGroupCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeAreaListToolTip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeAreaListToolTip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeAreaListToolTipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeAreaListToolTipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeCheckTextCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeCheckTextCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeCheckTextCaptionButtonToolTip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeCheckTextCaptionButtonToolTip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeFileButtonCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeFileButtonCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeFileButtonTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeFileButtonTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeFileButtonTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeFileButtonTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeFileCloseButtonTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeFileCloseButtonTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeFileCloseButtonTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeFileCloseButtonTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeFileGroupCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeFileGroupCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeImportAreaInPageContent1 {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeImportAreaInPageContent1", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeImportAreaPageTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeImportAreaPageTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeImportAreaPageTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeImportAreaPageTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeImportButtonCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeImportButtonCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeImportButtonTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeImportButtonTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeImportGroupCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeImportGroupCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeImportSelectedAreaContent {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeImportSelectedAreaContent", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeImportSelectedAreaTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeImportSelectedAreaTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeImportSelectedAreaTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeImportSelectedAreaTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeImportSelectPageAreaContent {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeImportSelectPageAreaContent", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeImportSelectPageAreaTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeImportSelectPageAreaTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeImportSelectPageAreaTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeImportSelectPageAreaTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeOCRGroupCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeOCRGroupCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeOrderButtonCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeOrderButtonCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeOrderButtonTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeOrderButtonTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeOrderButtonTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeOrderButtonTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomePageViewToolTip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomePageViewToolTip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomePageViewToolTipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomePageViewToolTipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeSaveButtonCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSaveButtonCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeSaveButtonTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSaveButtonTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeSaveButtonTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSaveButtonTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeSelectContent {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSelectContent", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeSelectHighlightContent {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSelectHighlightContent", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeSelectHighlightTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSelectHighlightTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeSelectHighlightTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSelectHighlightTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeSelectImageContent {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSelectImageContent", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeSelectImageTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSelectImageTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeSelectImageTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSelectImageTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeSelectionGroupCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSelectionGroupCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeSelectTextContent {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSelectTextContent", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeSelectTextTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSelectTextTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeSelectTextTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSelectTextTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeSelectTitleContent {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSelectTitleContent", resourceCulture);
            }
        }
    }
}
