namespace Velvevio.Renlevan.Authoring.Properties {
    
    public partial class Resources {
        
        public static string PdfViewerRibbonHomeSelectTitleTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSelectTitleTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeSelectTitleTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSelectTitleTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeSelectTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSelectTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeSelectTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeSelectTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeShapeCircleContent {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeShapeCircleContent", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeShapeCircleTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeShapeCircleTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeShapeCircleTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeShapeCircleTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeShapePolygonContent {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeShapePolygonContent", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeShapePolygonTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeShapePolygonTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeShapePolygonTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeShapePolygonTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeShapeRectContent {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeShapeRectContent", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeShapeRectTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeShapeRectTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeShapeRectTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeShapeRectTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeTabTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeTabTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeThumbnailWindowToolTip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeThumbnailWindowToolTip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeThumbnailWindowToolTipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeThumbnailWindowToolTipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeView2pageCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeView2pageCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeView2pageTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeView2pageTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeView2pageTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeView2pageTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewCoverCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewCoverCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewCoverTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewCoverTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewCoverTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewCoverTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewFrameCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewFrameCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewFrameTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewFrameTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewFrameTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewFrameTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewGroupCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewGroupCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewHighLightCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewHighLightCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewHighLightTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewHighLightTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewHighLightTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewHighLightTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewPageCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewPageCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewPageNextCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewPageNextCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewPageNextTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewPageNextTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewPageNextTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewPageNextTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewPagePrevCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewPagePrevCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewPagePrevTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewPagePrevTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewPagePrevTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewPagePrevTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewRightCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewRightCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewRightTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewRightTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewRightTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewRightTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewScaledownCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewScaledownCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewScaledownTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewScaledownTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewScaleTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewScaleTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewScaleupCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewScaleupCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeViewScaleupTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeViewScaleupTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeWindowGroupCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeWindowGroupCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeWindowsToolTip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeWindowsToolTip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeWindowsToolTipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeWindowsToolTipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeWindowsWindowCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeWindowsWindowCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeWindowSwitchCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeWindowSwitchCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeWindowSwitchTooltip {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeWindowSwitchTooltip", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonHomeWindowSwitchTooltipTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonHomeWindowSwitchTooltipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonSettingOCRDpiCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonSettingOCRDpiCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonSettingTabTitle {
            get {
                return ResourceManager.GetString("PdfViewerRibbonSettingTabTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonSettingViewGroupCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonSettingViewGroupCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRibbonSettingWindowGroupCaption {
            get {
                return ResourceManager.GetString("PdfViewerRibbonSettingWindowGroupCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRight90RotationButtonCaption {
            get {
                return ResourceManager.GetString("PdfViewerRight90RotationButtonCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRight90RotationTooltipCaption {
            get {
                return ResourceManager.GetString("PdfViewerRight90RotationTooltipCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerRight90RotationTooltipHeader {
            get {
                return ResourceManager.GetString("PdfViewerRight90RotationTooltipHeader", resourceCulture);
            }
        }
        
        public static string PdfViewerSectionImport {
            get {
                return ResourceManager.GetString("PdfViewerSectionImport", resourceCulture);
            }
        }
        
        public static string PdfViewerSelectedPhlaseCanNotImportHeading {
            get {
                return ResourceManager.GetString("PdfViewerSelectedPhlaseCanNotImportHeading", resourceCulture);
            }
        }
        
        public static string PdfViewerSelectLinkAreaWarningMessage {
            get {
                return ResourceManager.GetString("PdfViewerSelectLinkAreaWarningMessage", resourceCulture);
            }
        }
        
        public static string PdfViewerSetOCRDpiDefaultToolTip {
            get {
                return ResourceManager.GetString("PdfViewerSetOCRDpiDefaultToolTip", resourceCulture);
            }
        }
        
        public static string PdfViewerSetOCRDpiDefaultToolTipTitle {
            get {
                return ResourceManager.GetString("PdfViewerSetOCRDpiDefaultToolTipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerSetWindowsDefaultCaption {
            get {
                return ResourceManager.GetString("PdfViewerSetWindowsDefaultCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerSetWindowsDefaultToolTip {
            get {
                return ResourceManager.GetString("PdfViewerSetWindowsDefaultToolTip", resourceCulture);
            }
        }
        
        public static string PdfViewerSetWindowsDefaultToolTipTitle {
            get {
                return ResourceManager.GetString("PdfViewerSetWindowsDefaultToolTipTitle", resourceCulture);
            }
        }
        
        public static string PdfViewerStatusEnd {
            get {
                return ResourceManager.GetString("PdfViewerStatusEnd", resourceCulture);
            }
        }
        
        public static string PdfViewerStatusPage {
            get {
                return ResourceManager.GetString("PdfViewerStatusPage", resourceCulture);
            }
        }
        
        public static string PdfViewerStatusSelectFrame {
            get {
                return ResourceManager.GetString("PdfViewerStatusSelectFrame", resourceCulture);
            }
        }
        
        public static string PdfViewerStopButtonCaption {
            get {
                return ResourceManager.GetString("PdfViewerStopButtonCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerTextInsertRubyBtnCaption {
            get {
                return ResourceManager.GetString("PdfViewerTextInsertRubyBtnCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerTextInsertRubyInfo {
            get {
                return ResourceManager.GetString("PdfViewerTextInsertRubyInfo", resourceCulture);
            }
        }
        
        public static string PdfViewerThumbnailViewHeader {
            get {
                return ResourceManager.GetString("PdfViewerThumbnailViewHeader", resourceCulture);
            }
        }
        
        public static string PdfViewerTmpFolderName {
            get {
                return ResourceManager.GetString("PdfViewerTmpFolderName", resourceCulture);
            }
        }
        
        public static string PdfViewerWorningMessageNotHistoryRemove {
            get {
                return ResourceManager.GetString("PdfViewerWorningMessageNotHistoryRemove", resourceCulture);
            }
        }
        
        public static string PdfViewerZoomCaption {
            get {
                return ResourceManager.GetString("PdfViewerZoomCaption", resourceCulture);
            }
        }
        
        public static string PdfViewerZoomUnitCaption {
            get {
                return ResourceManager.GetString("PdfViewerZoomUnitCaption", resourceCulture);
            }
        }
        
        public static string PhraseDetectTypes_Length_01 {
            get {
                return ResourceManager.GetString("PhraseDetectTypes_Length_01", resourceCulture);
            }
        }
        
        public static string PhraseDetectTypes_Length_02 {
            get {
                return ResourceManager.GetString("PhraseDetectTypes_Length_02", resourceCulture);
            }
        }
        
        public static string PhraseDetectTypes_Length_03 {
            get {
                return ResourceManager.GetString("PhraseDetectTypes_Length_03", resourceCulture);
            }
        }
        
        public static string PhraseDetectTypes_Length_04 {
            get {
                return ResourceManager.GetString("PhraseDetectTypes_Length_04", resourceCulture);
            }
        }
        
        public static string PhraseDetectTypes_Length_05 {
            get {
                return ResourceManager.GetString("PhraseDetectTypes_Length_05", resourceCulture);
            }
        }
        
        public static string PhraseDetectTypes_Length_06 {
            get {
                return ResourceManager.GetString("PhraseDetectTypes_Length_06", resourceCulture);
            }
        }
        
        public static string PhraseDetectTypes_Length_07 {
            get {
                return ResourceManager.GetString("PhraseDetectTypes_Length_07", resourceCulture);
            }
        }
        
        public static string PhraseDetectTypes_Length_08 {
            get {
                return ResourceManager.GetString("PhraseDetectTypes_Length_08", resourceCulture);
            }
        }
        
        public static string PhraseDetectTypes_Length_09 {
            get {
                return ResourceManager.GetString("PhraseDetectTypes_Length_09", resourceCulture);
            }
        }
        
        public static string PhraseDetectTypes_Length_10 {
            get {
                return ResourceManager.GetString("PhraseDetectTypes_Length_10", resourceCulture);
            }
        }
        
        public static string PhraseSeparateDialogCheckboxCaption1 {
            get {
                return ResourceManager.GetString("PhraseSeparateDialogCheckboxCaption1", resourceCulture);
            }
        }
        
        public static string PhraseSeparateDialogCheckboxCaption2 {
            get {
                return ResourceManager.GetString("PhraseSeparateDialogCheckboxCaption2", resourceCulture);
            }
        }
        
        public static string PhraseSeparateDialogCheckboxCaption3 {
            get {
                return ResourceManager.GetString("PhraseSeparateDialogCheckboxCaption3", resourceCulture);
            }
        }
        
        public static string PhraseSeparateDialogCheckboxCaption4 {
            get {
                return ResourceManager.GetString("PhraseSeparateDialogCheckboxCaption4", resourceCulture);
            }
        }
        
        public static string PhraseSeparateDialogEnterCheckboxCaption {
            get {
                return ResourceManager.GetString("PhraseSeparateDialogEnterCheckboxCaption", resourceCulture);
            }
        }
        
        public static string PhraseSeparateDialogFullSpaceCheckboxCaption {
            get {
                return ResourceManager.GetString("PhraseSeparateDialogFullSpaceCheckboxCaption", resourceCulture);
            }
        }
        
        public static string PhraseSeparateDialogHeaderMessage {
            get {
                return ResourceManager.GetString("PhraseSeparateDialogHeaderMessage", resourceCulture);
            }
        }
        
        public static string PhraseSeparateDialogSpaceCheckboxCaption {
            get {
                return ResourceManager.GetString("PhraseSeparateDialogSpaceCheckboxCaption", resourceCulture);
            }
        }
        
        public static string PhraseSeparateDialogTabCheckboxCaption {
            get {
                return ResourceManager.GetString("PhraseSeparateDialogTabCheckboxCaption", resourceCulture);
            }
        }
        
        public static string PhraseSeparateDialogTitle {
            get {
                return ResourceManager.GetString("PhraseSeparateDialogTitle", resourceCulture);
            }
        }
        
        public static string PhraseSeparateDialogWordCheckboxCaption {
            get {
                return ResourceManager.GetString("PhraseSeparateDialogWordCheckboxCaption", resourceCulture);
            }
        }
        
        public static string PhraseTypes_Audio {
            get {
                return ResourceManager.GetString("PhraseTypes_Audio", resourceCulture);
            }
        }
        
        public static string PhraseTypes_Group {
            get {
                return ResourceManager.GetString("PhraseTypes_Group", resourceCulture);
            }
        }
        
        public static string PhraseTypes_Section {
            get {
                return ResourceManager.GetString("PhraseTypes_Section", resourceCulture);
            }
        }
        
        public static string PhraseTypes_Skippable {
            get {
                return ResourceManager.GetString("PhraseTypes_Skippable", resourceCulture);
            }
        }
        
        public static string PhraseTypes_Text {
            get {
                return ResourceManager.GetString("PhraseTypes_Text", resourceCulture);
            }
        }
        
        public static string PlaySettingCaption {
            get {
                return ResourceManager.GetString("PlaySettingCaption", resourceCulture);
            }
        }
        
        public static string ProducerName {
            get {
                return ResourceManager.GetString("ProducerName", resourceCulture);
            }
        }
        
        public static string ProducerName2 {
            get {
                return ResourceManager.GetString("ProducerName2", resourceCulture);
            }
        }
        
        public static string ProductName {
            get {
                return ResourceManager.GetString("ProductName", resourceCulture);
            }
        }
        
        public static string ProgressDialogBuildBookMessage1 {
            get {
                return ResourceManager.GetString("ProgressDialogBuildBookMessage1", resourceCulture);
            }
        }
        
        public static string ProgressDialogBuildBookMessage2 {
            get {
                return ResourceManager.GetString("ProgressDialogBuildBookMessage2", resourceCulture);
            }
        }
        
        public static string ProgressDialogBuildBookTitle {
            get {
                return ResourceManager.GetString("ProgressDialogBuildBookTitle", resourceCulture);
            }
        }
        
        public static string ProgressDialogExportMessage {
            get {
                return ResourceManager.GetString("ProgressDialogExportMessage", resourceCulture);
            }
        }
        
        public static string ProgressDialogExportTitle {
            get {
                return ResourceManager.GetString("ProgressDialogExportTitle", resourceCulture);
            }
        }
        
        public static string ProgressDialogImportMessage1 {
            get {
                return ResourceManager.GetString("ProgressDialogImportMessage1", resourceCulture);
            }
        }
        
        public static string ProgressDialogImportMessage12 {
            get {
                return ResourceManager.GetString("ProgressDialogImportMessage12", resourceCulture);
            }
        }
        
        public static string ProgressDialogImportMessage13 {
            get {
                return ResourceManager.GetString("ProgressDialogImportMessage13", resourceCulture);
            }
        }
        
        public static string ProgressDialogImportMessage14 {
            get {
                return ResourceManager.GetString("ProgressDialogImportMessage14", resourceCulture);
            }
        }
        
        public static string ProgressDialogImportMessage2 {
            get {
                return ResourceManager.GetString("ProgressDialogImportMessage2", resourceCulture);
            }
        }
        
        public static string ProgressDialogImportMessage22 {
            get {
                return ResourceManager.GetString("ProgressDialogImportMessage22", resourceCulture);
            }
        }
        
        public static string ProgressDialogImportMessage3 {
            get {
                return ResourceManager.GetString("ProgressDialogImportMessage3", resourceCulture);
            }
        }
        
        public static string ProgressDialogImportMessage31 {
            get {
                return ResourceManager.GetString("ProgressDialogImportMessage31", resourceCulture);
            }
        }
        
        public static string ProgressDialogImportMessage4 {
            get {
                return ResourceManager.GetString("ProgressDialogImportMessage4", resourceCulture);
            }
        }
        
        public static string ProgressDialogImportMessage41 {
            get {
                return ResourceManager.GetString("ProgressDialogImportMessage41", resourceCulture);
            }
        }
        
        public static string ProgressDialogImportTitle {
            get {
                return ResourceManager.GetString("ProgressDialogImportTitle", resourceCulture);
            }
        }
        
        public static string ProgressDialogMaxValueCaption {
            get {
                return ResourceManager.GetString("ProgressDialogMaxValueCaption", resourceCulture);
            }
        }
        
        public static string ProgressDialogMinValueCaption {
            get {
                return ResourceManager.GetString("ProgressDialogMinValueCaption", resourceCulture);
            }
        }
        
        public static string ProgressDialogVoiceRecogTitle {
            get {
                return ResourceManager.GetString("ProgressDialogVoiceRecogTitle", resourceCulture);
            }
        }
        
        public static string ProjectDeleteDialogCheckBoxCaption {
            get {
                return ResourceManager.GetString("ProjectDeleteDialogCheckBoxCaption", resourceCulture);
            }
        }
        
        public static string ProjectDeleteDialogHeaderMessage {
            get {
                return ResourceManager.GetString("ProjectDeleteDialogHeaderMessage", resourceCulture);
            }
        }
        
        public static string ProjectDeleteDialogTitle {
            get {
                return ResourceManager.GetString("ProjectDeleteDialogTitle", resourceCulture);
            }
        }
        
        public static string ProjectManageDialogBtnDelete {
            get {
                return ResourceManager.GetString("ProjectManageDialogBtnDelete", resourceCulture);
            }
        }
        
        public static string ProjectManageDialogBtnNew {
            get {
                return ResourceManager.GetString("ProjectManageDialogBtnNew", resourceCulture);
            }
        }
        
        public static string ProjectManageDialogBtnOpen {
            get {
                return ResourceManager.GetString("ProjectManageDialogBtnOpen", resourceCulture);
            }
        }
        
        public static string ProjectManageDialogBtnRename {
            get {
                return ResourceManager.GetString("ProjectManageDialogBtnRename", resourceCulture);
            }
        }
        
        public static string ProjectManageDialogColCreateDateTime {
            get {
                return ResourceManager.GetString("ProjectManageDialogColCreateDateTime", resourceCulture);
            }
        }
        
        public static string ProjectManageDialogColLastAccessDateTime {
            get {
                return ResourceManager.GetString("ProjectManageDialogColLastAccessDateTime", resourceCulture);
            }
        }
        
        public static string ProjectManageDialogColProjectName {
            get {
                return ResourceManager.GetString("ProjectManageDialogColProjectName", resourceCulture);
            }
        }
        
        public static string ProjectManageDialogColWorkspace {
            get {
                return ResourceManager.GetString("ProjectManageDialogColWorkspace", resourceCulture);
            }
        }
        
        public static string ProjectManageDialogHeaderMessage {
            get {
                return ResourceManager.GetString("ProjectManageDialogHeaderMessage", resourceCulture);
            }
        }
        
        public static string ProjectManageDialogOpenDialogCaption {
            get {
                return ResourceManager.GetString("ProjectManageDialogOpenDialogCaption", resourceCulture);
            }
        }
        
        public static string ProjectManageDialogTitle {
            get {
                return ResourceManager.GetString("ProjectManageDialogTitle", resourceCulture);
            }
        }
        
        public static string ProjectNewDialogChannelCaption {
            get {
                return ResourceManager.GetString("ProjectNewDialogChannelCaption", resourceCulture);
            }
        }
        
        public static string ProjectNewDialogCreateSection {
            get {
                return ResourceManager.GetString("ProjectNewDialogCreateSection", resourceCulture);
            }
        }
        
        public static string ProjectNewDialogDaisyImportCaption {
            get {
                return ResourceManager.GetString("ProjectNewDialogDaisyImportCaption", resourceCulture);
            }
        }
        
        public static string ProjectNewDialogDaisyImportWarning {
            get {
                return ResourceManager.GetString("ProjectNewDialogDaisyImportWarning", resourceCulture);
            }
        }
        
        public static string ProjectNewDialogHeaderMessage {
            get {
                return ResourceManager.GetString("ProjectNewDialogHeaderMessage", resourceCulture);
            }
        }
        
        public static string ProjectNewDialogImageRateCheckCaption {
            get {
                return ResourceManager.GetString("ProjectNewDialogImageRateCheckCaption", resourceCulture);
            }
        }
        
        public static string ProjectNewDialogImportTitle {
            get {
                return ResourceManager.GetString("ProjectNewDialogImportTitle", resourceCulture);
            }
        }
        
        public static string ProjectNewDialogMonauralCaption {
            get {
                return ResourceManager.GetString("ProjectNewDialogMonauralCaption", resourceCulture);
            }
        }
        
        public static string ProjectNewDialogNameCaption {
            get {
                return ResourceManager.GetString("ProjectNewDialogNameCaption", resourceCulture);
            }
        }
        
        public static string ProjectNewDialogRate2205Caption {
            get {
                return ResourceManager.GetString("ProjectNewDialogRate2205Caption", resourceCulture);
            }
        }
        
        public static string ProjectNewDialogRate4410Caption {
            get {
                return ResourceManager.GetString("ProjectNewDialogRate4410Caption", resourceCulture);
            }
        }
        
        public static string ProjectNewDialogRecordingGroupTitle {
            get {
                return ResourceManager.GetString("ProjectNewDialogRecordingGroupTitle", resourceCulture);
            }
        }
        
        public static string ProjectNewDialogSamplingRateCaption {
            get {
                return ResourceManager.GetString("ProjectNewDialogSamplingRateCaption", resourceCulture);
            }
        }
        
        public static string ProjectNewDialogStereoCaption {
            get {
                return ResourceManager.GetString("ProjectNewDialogStereoCaption", resourceCulture);
            }
        }
        
        public static string ProjectNewDialogTitle {
            get {
                return ResourceManager.GetString("ProjectNewDialogTitle", resourceCulture);
            }
        }
        
        public static string ProjectNewDialogWorkspaceCaption {
            get {
                return ResourceManager.GetString("ProjectNewDialogWorkspaceCaption", resourceCulture);
            }
        }
        
        public static string ProjectRenameDialogHeaderMessage {
            get {
                return ResourceManager.GetString("ProjectRenameDialogHeaderMessage", resourceCulture);
            }
        }
        
        public static string ProjectRenameDialogTitle {
            get {
                return ResourceManager.GetString("ProjectRenameDialogTitle", resourceCulture);
            }
        }
        
        public static string ProjectRenameDialogWorkspaceCaption {
            get {
                return ResourceManager.GetString("ProjectRenameDialogWorkspaceCaption", resourceCulture);
            }
        }
        
        public static string ProjectTableChannelValue_Monaural {
            get {
                return ResourceManager.GetString("ProjectTableChannelValue_Monaural", resourceCulture);
            }
        }
        
        public static string ProjectTableChannelValue_Stereo {
            get {
                return ResourceManager.GetString("ProjectTableChannelValue_Stereo", resourceCulture);
            }
        }
        
        public static string ProjectTableSamplingRateValue_22050 {
            get {
                return ResourceManager.GetString("ProjectTableSamplingRateValue_22050", resourceCulture);
            }
        }
        
        public static string ProjectTableSamplingRateValue_44100 {
            get {
                return ResourceManager.GetString("ProjectTableSamplingRateValue_44100", resourceCulture);
            }
        }
        
        public static string ProjectUpdateErrorMessage {
            get {
                return ResourceManager.GetString("ProjectUpdateErrorMessage", resourceCulture);
            }
        }
        
        public static string PunchInDialogBtnPlay {
            get {
                return ResourceManager.GetString("PunchInDialogBtnPlay", resourceCulture);
            }
        }
        
        public static string PunchInDialogHeaderMessage {
            get {
                return ResourceManager.GetString("PunchInDialogHeaderMessage", resourceCulture);
            }
        }
        
        public static string PunchInDialogTitle {
            get {
                return ResourceManager.GetString("PunchInDialogTitle", resourceCulture);
            }
        }
        
        public static string QAPlayerApplicationName {
            get {
                return ResourceManager.GetString("QAPlayerApplicationName", resourceCulture);
            }
        }
        
        public static string RecognizingTextProgressMessage {
            get {
                return ResourceManager.GetString("RecognizingTextProgressMessage", resourceCulture);
            }
        }
        
        public static string RecordSettingDialogAutoStopCaption {
            get {
                return ResourceManager.GetString("RecordSettingDialogAutoStopCaption", resourceCulture);
            }
        }
        
        public static string RecordSettingDialogBtnProperty {
            get {
                return ResourceManager.GetString("RecordSettingDialogBtnProperty", resourceCulture);
            }
        }
        
        public static string RecordSettingDialogDcOffsetCutCaption {
            get {
                return ResourceManager.GetString("RecordSettingDialogDcOffsetCutCaption", resourceCulture);
            }
        }
        
        public static string RecordSettingDialogDcOffsetCutNoCaption {
            get {
                return ResourceManager.GetString("RecordSettingDialogDcOffsetCutNoCaption", resourceCulture);
            }
        }
        
        public static string RecordSettingDialogDcOffsetCutYesCaption {
            get {
                return ResourceManager.GetString("RecordSettingDialogDcOffsetCutYesCaption", resourceCulture);
            }
        }
        
        public static string RecordSettingDialogHeaderMessage {
            get {
                return ResourceManager.GetString("RecordSettingDialogHeaderMessage", resourceCulture);
            }
        }
        
        public static string RecordSettingDialogManualRangeCaption {
            get {
                return ResourceManager.GetString("RecordSettingDialogManualRangeCaption", resourceCulture);
            }
        }
        
        public static string RecordSettingDialogNoiseLevelCaption {
            get {
                return ResourceManager.GetString("RecordSettingDialogNoiseLevelCaption", resourceCulture);
            }
        }
    }
}
