namespace Velvevio.Renlevan.Authoring.Properties {
    public partial class Resources {
        public static string MainHeaderSetHeader {
            get {
                return ResourceManager.GetString("MainHeaderSetHeader", resourceCulture);
            }
        }
        public static string MainHeaderSetParagraphColorCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetParagraphColorCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetParagraphColorToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetParagraphColorToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetParagraphColorToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetParagraphColorToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetPlayerSettingCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetPlayerSettingCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetPlaySpeedCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetPlaySpeedCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetRubyVisibleCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetRubyVisibleCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetRubyVisibleToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetRubyVisibleToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetRubyVisibleToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetRubyVisibleToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetSectionBorderVisibleCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetSectionBorderVisibleCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetSectionBorderVisibleToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetSectionBorderVisibleToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetSectionBorderVisibleToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetSectionBorderVisibleToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetSkippableBorderVisibleCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetSkippableBorderVisibleCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetSkippableBorderVisibleToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetSkippableBorderVisibleToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetSkippableBorderVisibleToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetSkippableBorderVisibleToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetSyncSectionCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetSyncSectionCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetTextCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetTextCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetTextFontToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetTextFontToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetTextFontToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetTextFontToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetTextGroupColorCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetTextGroupColorCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetTextGroupColorToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetTextGroupColorToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetTextGroupColorToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetTextGroupColorToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetTextHeadingColorCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetTextHeadingColorCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetTextHeadingColorToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetTextHeadingColorToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetTextHeadingColorToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetTextHeadingColorToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetTextLargerCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetTextLargerCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetTextLargerToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetTextLargerToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetTextLargerToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetTextLargerToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetTextOtherColorCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetTextOtherColorCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetTextOtherColorToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetTextOtherColorToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetTextOtherColorToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetTextOtherColorToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetTextPhraseVisibleCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetTextPhraseVisibleCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetTextPhraseVisibleToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetTextPhraseVisibleToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetTextPhraseVisibleToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetTextPhraseVisibleToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetTextPronunciationVisibleCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetTextPronunciationVisibleCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetTextPronunciationVisibleToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetTextPronunciationVisibleToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetTextPronunciationVisibleToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetTextPronunciationVisibleToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetTextSkippableColorCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetTextSkippableColorCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetTextSkippableColorToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetTextSkippableColorToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetTextSkippableColorToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetTextSkippableColorToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetTextSmallerCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetTextSmallerCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetTextSmallerToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetTextSmallerToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetTextSmallerToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetTextSmallerToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetTextuallyRubyVisibleCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetTextuallyRubyVisibleCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetTextuallyRubyVisibleToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetTextuallyRubyVisibleToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetTextuallyRubyVisibleToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetTextuallyRubyVisibleToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsDefaultCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsDefaultCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsDefaultToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsDefaultToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsDefaultToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsDefaultToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsLevelToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsLevelToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsLevelToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsLevelToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsPageSkipToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsPageSkipToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsPageSkipToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsPageSkipToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsPhraseToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsPhraseToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsPhraseToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsPhraseToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsProjectToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsProjectToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsProjectToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsProjectToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsSectionToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsSectionToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsSectionToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsSectionToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsTextToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsTextToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsTextToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsTextToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsToolTip", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowsWindowCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsWindowCaption", resourceCulture);
            }
        }
        public static string MainHeaderSetWindowWaveformEditCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowWaveformEditCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentHorizontalCenterToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentHorizontalCenterToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentHorizontalCenterToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentHorizontalCenterToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentHorizontalLeftToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentHorizontalLeftToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentHorizontalLeftToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentHorizontalLeftToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentHorizontalRightToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentHorizontalRightToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentHorizontalRightToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentHorizontalRightToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentIndentCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentIndentCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentIndentToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentIndentToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentIndentToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentIndentToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentVerticalBottomToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentVerticalBottomToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentVerticalBottomToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentVerticalBottomToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentVerticalCenterHorizontalCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentVerticalCenterHorizontalCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentVerticalCenterHorizontalToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentVerticalCenterHorizontalToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentVerticalCenterHorizontalToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentVerticalCenterHorizontalToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentVerticalMiddleToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentVerticalMiddleToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentVerticalMiddleToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentVerticalMiddleToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentVerticalTopToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentVerticalTopToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleAlignmentVerticalTopToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleAlignmentVerticalTopToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleAutoRubyCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleAutoRubyCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleAutoRubyToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleAutoRubyToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleAutoRubyToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleAutoRubyToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationBoldCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationBoldCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationBoldToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationBoldToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationBoldToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationBoldToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationCharacterColorToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationCharacterColorToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationCharacterColorToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationCharacterColorToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationEmphasisBlackCircleCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationEmphasisBlackCircleCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationEmphasisBlackTriangleCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationEmphasisBlackTriangleCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationEmphasisCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationEmphasisCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationEmphasisDoubleCircleCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationEmphasisDoubleCircleCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationEmphasisSesameCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationEmphasisSesameCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationEmphasisSmallBlackCircleCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationEmphasisSmallBlackCircleCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationEmphasisToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationEmphasisToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationEmphasisToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationEmphasisToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationItalicCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationItalicCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationItalicToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationItalicToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationItalicToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationItalicToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationSubscriptCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationSubscriptCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationSubscriptToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationSubscriptToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationSubscriptToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationSubscriptToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationSuperscriptCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationSuperscriptCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationSuperscriptToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationSuperscriptToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationSuperscriptToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationSuperscriptToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationUnderlineBetaToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationUnderlineBetaToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationUnderlineCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationUnderlineCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationUnderlineDashedCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationUnderlineDashedCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationUnderlineDottedCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationUnderlineDottedCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationUnderlineDoubleCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationUnderlineDoubleCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationUnderlineSolidCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationUnderlineSolidCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationUnderlineToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationUnderlineToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleDecorationUnderlineToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleDecorationUnderlineToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleGroupRubyCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleGroupRubyCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleGroupRubyToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleGroupRubyToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleGroupRubyToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleGroupRubyToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleHeader {
            get {
                return ResourceManager.GetString("MainHeaderStyleHeader", resourceCulture);
            }
        }
        public static string MainHeaderStylePhraseRubyCaption {
            get {
                return ResourceManager.GetString("MainHeaderStylePhraseRubyCaption", resourceCulture);
            }
        }
        public static string MainHeaderStylePhraseRubyToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStylePhraseRubyToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStylePhraseRubyToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStylePhraseRubyToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleProjectAutoRubyCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleProjectAutoRubyCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleProjectAutoRubyToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleProjectAutoRubyToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleProjectAutoRubyToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleProjectAutoRubyToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleRemoveAllRubyCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleRemoveAllRubyCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleRemoveAllRubyToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleRemoveAllRubyToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleRemoveAllRubyToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleRemoveAllRubyToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleRubyCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleRubyCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleRubyRemoveCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleRubyRemoveCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleRubyRemoveToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleRubyRemoveToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleRubyRemoveToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleRubyRemoveToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleRubySetCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleRubySetCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleRubySetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleRubySetToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleRubySetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleRubySetToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleSectionAutoRubyCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleSectionAutoRubyCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleSectionAutoRubyToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleSectionAutoRubyToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleSectionAutoRubyToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleSectionAutoRubyToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderStyleTextSyncCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleTextSyncCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleTextuallyRubySetCaption {
            get {
                return ResourceManager.GetString("MainHeaderStyleTextuallyRubySetCaption", resourceCulture);
            }
        }
        public static string MainHeaderStyleTextuallyRubySetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderStyleTextuallyRubySetToolTip", resourceCulture);
            }
        }
        public static string MainHeaderStyleTextuallyRubySetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderStyleTextuallyRubySetToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderTextuallyRubyModeCaption {
            get {
                return ResourceManager.GetString("MainHeaderTextuallyRubyModeCaption", resourceCulture);
            }
        }
        public static string MainHeaderTextuallyRubyModeToolTip {
            get {
                return ResourceManager.GetString("MainHeaderTextuallyRubyModeToolTip", resourceCulture);
            }
        }
        public static string MainHeaderTextuallyRubyModeToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderTextuallyRubyModeToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderToolBackupBackupCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolBackupBackupCaption", resourceCulture);
            }
        }
        public static string MainHeaderToolBackupBackupToolTip {
            get {
                return ResourceManager.GetString("MainHeaderToolBackupBackupToolTip", resourceCulture);
            }
        }
        public static string MainHeaderToolBackupBackupToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolBackupBackupToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderToolBackupCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolBackupCaption", resourceCulture);
            }
        }
        public static string MainHeaderToolBackupRecoveryCancelCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolBackupRecoveryCancelCaption", resourceCulture);
            }
        }
        public static string MainHeaderToolBackupRecoveryCancelToolTip {
            get {
                return ResourceManager.GetString("MainHeaderToolBackupRecoveryCancelToolTip", resourceCulture);
            }
        }
        public static string MainHeaderToolBackupRecoveryCancelToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolBackupRecoveryCancelToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderToolBackupRecoveryCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolBackupRecoveryCaption", resourceCulture);
            }
        }
        public static string MainHeaderToolBackupRecoveryCommitCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolBackupRecoveryCommitCaption", resourceCulture);
            }
        }
        public static string MainHeaderToolBackupRecoveryCommitToolTip {
            get {
                return ResourceManager.GetString("MainHeaderToolBackupRecoveryCommitToolTip", resourceCulture);
            }
        }
        public static string MainHeaderToolBackupRecoveryCommitToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolBackupRecoveryCommitToolTipTitle", resourceCulture);
            }
        }
        public static string MainHeaderToolBackupRecoveryToolTip {
            get {
                return ResourceManager.GetString("MainHeaderToolBackupRecoveryToolTip", resourceCulture);
            }
        }
        public static string MainHeaderToolBackupRecoveryToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolBackupRecoveryToolTipTitle", resourceCulture);
            }
        }
    }
}
