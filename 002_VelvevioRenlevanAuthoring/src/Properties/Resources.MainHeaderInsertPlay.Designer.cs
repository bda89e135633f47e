namespace Velvevio.Renlevan.Authoring.Properties {
    public partial class Resources {
        
        public static string MainHeaderInsertImageRemoveToolTip {
            get {
                return ResourceManager.GetString("MainHeaderInsertImageRemoveToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertImageRemoveToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderInsertImageRemoveToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertImageSetCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertImageSetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertImageSetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderInsertImageSetToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertImageSetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderInsertImageSetToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationResetCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationResetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationResetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationResetToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationResetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationResetToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationSetBlackCircleCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationSetBlackCircleCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationSetCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationSetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationSetLowerCaseCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationSetLowerCaseCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationSetLowerRomanNumberCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationSetLowerRomanNumberCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationSetNestCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationSetNestCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationSetNestResetCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationSetNestResetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationSetNestSetCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationSetNestSetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationSetNoneCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationSetNoneCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationSetNumberCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationSetNumberCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationSetSquareCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationSetSquareCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationSetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationSetToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationSetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationSetToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationSetUpperCaseCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationSetUpperCaseCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationSetUpperRomanNumberCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationSetUpperRomanNumberCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertItemizationSetWhiteCircleCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertItemizationSetWhiteCircleCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertSeparatorCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertSeparatorCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertSeparatorInsertCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertSeparatorInsertCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertSeparatorInsertDashedCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertSeparatorInsertDashedCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertSeparatorInsertDottedCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertSeparatorInsertDottedCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertSeparatorInsertDoubleCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertSeparatorInsertDoubleCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertSeparatorInsertSolidCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertSeparatorInsertSolidCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertSeparatorInsertToolTip {
            get {
                return ResourceManager.GetString("MainHeaderInsertSeparatorInsertToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertSeparatorInsertToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderInsertSeparatorInsertToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertSeparatorRemoveCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertSeparatorRemoveCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertSeparatorRemoveToolTip {
            get {
                return ResourceManager.GetString("MainHeaderInsertSeparatorRemoveToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertSeparatorRemoveToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderInsertSeparatorRemoveToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertSeparatorSetCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertSeparatorSetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertSeparatorSetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderInsertSeparatorSetToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertSeparatorSetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderInsertSeparatorSetToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertTableCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertTableCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertTableInsertCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertTableInsertCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertTableInsertColumnCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertTableInsertColumnCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertTableInsertRowCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertTableInsertRowCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertTableInsertTableCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertTableInsertTableCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertTableRemoveCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertTableRemoveCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertTableRemoveColumnCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertTableRemoveColumnCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertTableRemoveRowCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertTableRemoveRowCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertTableRemoveTableCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertTableRemoveTableCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertTableSetCaption {
            get {
                return ResourceManager.GetString("MainHeaderInsertTableSetCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertTableSetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderInsertTableSetToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderInsertTableSetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderInsertTableSetToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderLicenseManageToolTip {
            get {
                return ResourceManager.GetString("MainHeaderLicenseManageToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderLicenseManageToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderLicenseManageToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderMonoRubyModeCaption {
            get {
                return ResourceManager.GetString("MainHeaderMonoRubyModeCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderMonoRubyModeToolTip {
            get {
                return ResourceManager.GetString("MainHeaderMonoRubyModeToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderMonoRubyModeToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderMonoRubyModeToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderParagraphHeader {
            get {
                return ResourceManager.GetString("MainHeaderParagraphHeader", resourceCulture);
            }
        }
        
        public static string MainHeaderPDFImportCaption {
            get {
                return ResourceManager.GetString("MainHeaderPDFImportCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPDFImportToolTip {
            get {
                return ResourceManager.GetString("MainHeaderPDFImportToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderPDFImportToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderPDFImportToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordHeader {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordHeader", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlayAutoCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlayAutoCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlayAutoToolTip {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlayAutoToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlayAutoToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlayAutoToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlayBackCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlayBackCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlayCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlayCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlayNextCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlayNextCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlayPhraseCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlayPhraseCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlayPlayPhraseCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlayPlayPhraseCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlayPlayToolTip {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlayPlayToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlayPlayToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlayPlayToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlaySeqPlayPhraseCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlaySeqPlayPhraseCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlaySpeedCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlaySpeedCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlaySpeedToolTip {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlaySpeedToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlaySpeedToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlaySpeedToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlayStopCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlayStopCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlayStopToolTip {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlayStopToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlayStopToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlayStopToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlayVolumeCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlayVolumeCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlayVolumeToolTip {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlayVolumeToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordPlayVolumeToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordPlayVolumeToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordDictionaryCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordDictionaryCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordDictionaryToolTip {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordDictionaryToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordDictionaryToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordDictionaryToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordFileCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordFileCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordFileToolTip {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordFileToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordFileToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordFileToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordMarkCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordMarkCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordMarkToolTip {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordMarkToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordMarkToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordMarkToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordOverwriteCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordOverwriteCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordOverwriteToolTip {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordOverwriteToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordOverwriteToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordOverwriteToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordPauseCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordPauseCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordPauseToolTip {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordPauseToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordPauseToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordPauseToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordPhraseSendCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordPhraseSendCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordPhraseSetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordPhraseSetToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordPhraseSetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordPhraseSetToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordPunchinCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordPunchinCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordPunchinToolTip {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordPunchinToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordPunchinToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordPunchinToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordRecordCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordRecordCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordRecordOverwriteCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordRecordOverwriteCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordRecordPunchInCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordRecordPunchInCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordRecordToolTip {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordRecordToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordRecordToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordRecordToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordReSynchronizedToolTip {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordReSynchronizedToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordReSynchronizedToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordReSynchronizedToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordStopCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordStopCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordStopToolTip {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordStopToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordStopToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordStopToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordSyncCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordSyncCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordSyncToolTip {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordSyncToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordSyncToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordSyncToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordVolumeCaption {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordVolumeCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordVolumeToolTip {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordVolumeToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordRecordVolumeToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordRecordVolumeToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderPlayRecordReSynchronized {
            get {
                return ResourceManager.GetString("MainHeaderPlayRecordReSynchronized", resourceCulture);
            }
        }
        
        public static string MainHeaderProjectNewCaption {
            get {
                return ResourceManager.GetString("MainHeaderProjectNewCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderProjectOpenCaption {
            get {
                return ResourceManager.GetString("MainHeaderProjectOpenCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderProjectUseHistory {
            get {
                return ResourceManager.GetString("MainHeaderProjectUseHistory", resourceCulture);
            }
        }
        
        public static string MainHeaderReplaceRubyCaption {
            get {
                return ResourceManager.GetString("MainHeaderReplaceRubyCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderReplaceRubyToolTip {
            get {
                return ResourceManager.GetString("MainHeaderReplaceRubyToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderReplaceRubyToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderReplaceRubyToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetEditPlayCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetEditPlayCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSetEditPlaySpeedToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetEditPlaySpeedToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetEditPlaySpeedToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetEditPlaySpeedToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetEditPlayVolumeToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetEditPlayVolumeToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetEditPlayVolumeToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetEditPlayVolumeToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionNormalCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionNormalCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionNormalToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionNormalToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionNormalToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionNormalToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionPasteCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionPasteCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionPasteToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionPasteToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionPasteToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionPasteToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionRecordCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionRecordCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionRecordToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionRecordToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionRecordToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionRecordToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionScannerCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionScannerCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionScannerToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionScannerToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionScannerToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionScannerToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionSeparationCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionSeparationCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionSeparationToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionSeparationToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionSeparationToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionSeparationToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionSimpleCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionSimpleCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionSimpleToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionSimpleToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionSimpleToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionSimpleToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionVoiceCompositionCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionVoiceCompositionCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionVoiceCompositionToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionVoiceCompositionToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionVoiceCompositionToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionVoiceCompositionToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionWorkspaceCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionWorkspaceCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionWorkspaceToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionWorkspaceToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetFunctionWorkspaceToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetFunctionWorkspaceToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetGroupEditPlaySettingToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetGroupEditPlaySettingToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetGroupPlayerSettingToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetGroupPlayerSettingToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetGroupRubyToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetGroupRubyToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetGroupSkippableToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetGroupSkippableToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetGroupSyncSectionToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetGroupSyncSectionToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetGroupTextEditToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetGroupTextEditToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetGroupWindowToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetGroupWindowToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetGroupWorkSpaceToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetGroupWorkSpaceToolTipTitle", resourceCulture);
            }
        }
    }
}
