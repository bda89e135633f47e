namespace Velvevio.Renlevan.Authoring.Properties {
    public partial class Resources {
        
        public static string MainHeaderEditMarkPreviousCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditMarkPreviousCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditMarkPreviousToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditMarkPreviousToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditMarkPreviousToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditMarkPreviousToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditMarkReleaseCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditMarkReleaseCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditMarkReleaseToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditMarkReleaseToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditMarkReleaseToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditMarkReleaseToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditMarkSetCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditMarkSetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditMarkSetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditMarkSetToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditMarkSetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditMarkSetToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPhraseCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditPhraseCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPhraseCreateCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditPhraseCreateCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPhraseCreateToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditPhraseCreateToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPhraseCreateToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditPhraseCreateToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPhraseJoinCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditPhraseJoinCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPhraseJoinToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditPhraseJoinToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPhraseJoinToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditPhraseJoinToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPhraseRemoveCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditPhraseRemoveCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPhraseRemoveToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditPhraseRemoveToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPhraseRemoveToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditPhraseRemoveToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPhraseSeparateToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditPhraseSeparateToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPhraseSeparateToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditPhraseSeparateToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditProjectCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditProjectCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditProjectToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditProjectToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditProjectToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditProjectToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPronunciationCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditPronunciationCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPronunciationResetCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditPronunciationResetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPronunciationResetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditPronunciationResetToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPronunciationResetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditPronunciationResetToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPronunciationSetCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditPronunciationSetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPronunciationSetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditPronunciationSetToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditPronunciationSetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditPronunciationSetToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditQAPlayerCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditQAPlayerCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditQAPlayerToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditQAPlayerToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditQAPlayerToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditQAPlayerToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditRemoveTableToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditRemoveTableToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditRemoveTableToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditRemoveTableToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSectionCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditSectionCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSectionResetCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditSectionResetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSectionResetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditSectionResetToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSectionResetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditSectionResetToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSectionSetCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditSectionSetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSectionSyncCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditSectionSyncCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSentenceCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditSentenceCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSentenceToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditSentenceToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSentenceToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditSentenceToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSeparateCharCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditSeparateCharCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSeparateCharToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditSeparateCharToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSeparateCharToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditSeparateCharToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSetCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditSetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSetHorizontalWriteCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditSetHorizontalWriteCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSetHorizontalWriteToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditSetHorizontalWriteToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSetHorizontalWriteToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditSetHorizontalWriteToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSetLeftToRightWriteCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditSetLeftToRightWriteCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSetLeftToRightWriteToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditSetLeftToRightWriteToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSetLeftToRightWriteToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditSetLeftToRightWriteToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSetRightToLeftWriteCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditSetRightToLeftWriteCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSetRightToLeftWriteToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditSetRightToLeftWriteToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSetRightToLeftWriteToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditSetRightToLeftWriteToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSetVerticalWriteCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditSetVerticalWriteCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSetVerticalWriteToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditSetVerticalWriteToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSetVerticalWriteToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditSetVerticalWriteToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSkipCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditSkipCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSkipReleaseCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditSkipReleaseCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSkipReleaseToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditSkipReleaseToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSkipReleaseToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditSkipReleaseToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSkipSetCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditSkipSetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSkipSetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditSkipSetToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSkipSetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditSkipSetToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditStyleCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditStyleCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSyncSectionToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditSyncSectionToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditSyncSectionToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditSyncSectionToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderEditTextCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditTextCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditTextSearchCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditTextSearchCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditTextSeparateCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditTextSeparateCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderEditTextSeparateToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditTextSeparateToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderEditTextSeparateToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditTextSeparateToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderFileHeader {
            get {
                return ResourceManager.GetString("MainHeaderFileHeader", resourceCulture);
            }
        }
        
        public static string MainHeaderFontHeader {
            get {
                return ResourceManager.GetString("MainHeaderFontHeader", resourceCulture);
            }
        }
        
        public static string MainHeaderHelpToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHelpToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHelpToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHelpToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeBuildBookCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeBuildBookCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeBuildBookToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomeBuildBookToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeBuildBookToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeBuildBookToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeChartCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeChartCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHeader {
            get {
                return ResourceManager.GetString("MainHeaderHomeHeader", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHeaderInsertCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeHeaderInsertCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHeaderInsertToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomeHeaderInsertToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHeaderInsertToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeHeaderInsertToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHeaderJoinCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeHeaderJoinCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHeaderJoinToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomeHeaderJoinToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHeaderJoinToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeHeaderJoinToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHeaderRemoveCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeHeaderRemoveCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHeaderRemoveToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomeHeaderRemoveToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHeaderRemoveToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeHeaderRemoveToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHeaderSplitCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeHeaderSplitCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHeaderSplitToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomeHeaderSplitToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHeaderSplitToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeHeaderSplitToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHistoryCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeHistoryCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHistoryRedoCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeHistoryRedoCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHistoryRedoToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomeHistoryRedoToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHistoryRedoToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeHistoryRedoToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHistoryUndoCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeHistoryUndoCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHistoryUndoToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomeHistoryUndoToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHistoryUndoToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeHistoryUndoToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeImageCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeImageCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeImportCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeImportCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeImportCaptionToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomeImportCaptionToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeImportCaptionToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeImportCaptionToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeImportOCRCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeImportOCRCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeImportOCRFileCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeImportOCRFileCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeImportOCRScanCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeImportOCRScanCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeImportOCRToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomeImportOCRToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeImportOCRToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeImportOCRToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeInsertImageCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeInsertImageCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeInsertImageToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomeInsertImageToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeInsertImageToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeInsertImageToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeOpenCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeOpenCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeOpenToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomeOpenToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeOpenToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeOpenToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePageCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomePageCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePageResetCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomePageResetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePageResetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomePageResetToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePageResetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomePageResetToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePageSetCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomePageSetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePageSetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomePageSetToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePageSetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomePageSetToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePhraseCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomePhraseCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePhrasePhraseCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomePhrasePhraseCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePhrasePhraseToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomePhrasePhraseToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePhrasePhraseToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomePhrasePhraseToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeProjectCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeProjectCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeProjectNewCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeProjectNewCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeProjectNewToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomeProjectNewToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeProjectNewToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeProjectNewToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeRemoveImageCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeRemoveImageCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeRemoveImageToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomeRemoveImageToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeRemoveImageToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeRemoveImageToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeSectionCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeSectionCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeSetImageCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeSetImageCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeSetImageToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomeSetImageToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeSetImageToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeSetImageToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeTextCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeTextCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeTextToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomeTextToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeTextToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeTextToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderImage2TextChangeCaption {
            get {
                return ResourceManager.GetString("MainHeaderImage2TextChangeCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertColumnCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertColumnCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertColumnResetCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertColumnResetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertColumnResetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderInsertColumnResetToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertColumnResetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderInsertColumnResetToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertColumnSetAnyColumnCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertColumnSetAnyColumnCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertColumnSetCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertColumnSetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertColumnSetFourColumnCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertColumnSetFourColumnCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertColumnSetThreeColumnCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertColumnSetThreeColumnCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertColumnSetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderInsertColumnSetToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertColumnSetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderInsertColumnSetToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertColumnSetTwoColumnCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertColumnSetTwoColumnCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertFrameCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertFrameCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertFrameInsertCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertFrameInsertCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertFrameInsertToolTip {
            get {
                return ResourceManager.GetString("MainHeaderInsertFrameInsertToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertFrameInsertToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderInsertFrameInsertToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertFrameRemoveCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertFrameRemoveCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertFrameRemoveToolTip {
            get {
                return ResourceManager.GetString("MainHeaderInsertFrameRemoveToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertFrameRemoveToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderInsertFrameRemoveToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertFrameSetCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertFrameSetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertFrameSetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderInsertFrameSetToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertFrameSetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderInsertFrameSetToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertHeader {
            get {
                return ResourceManager.GetString("MainHeaderInsertHeader", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertImage2TextChangeToolTip {
            get {
                return ResourceManager.GetString("MainHeaderInsertImage2TextChangeToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertImage2TextChangeToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderInsertImage2TextChangeToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertImageCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertImageCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertImageInsertCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertImageInsertCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertImageInsertToolTip {
            get {
                return ResourceManager.GetString("MainHeaderInsertImageInsertToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertImageInsertToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderInsertImageInsertToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertImageRemoveCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertImageRemoveCaption", resourceCulture);
            }
        }
    }
}
