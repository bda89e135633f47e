namespace Velvevio.Renlevan.Authoring.Properties {
    public partial class Resources {
        
        public static string MessageErrorInsertImage {
            get {
                return ResourceManager.GetString("MessageErrorInsertImage", resourceCulture);
            }
        }
        
        public static string MessageErrorInsertImageFilePath {
            get {
                return ResourceManager.GetString("MessageErrorInsertImageFilePath", resourceCulture);
            }
        }
        
        public static string MessageErrorInvalidOCRLicense {
            get {
                return ResourceManager.GetString("MessageErrorInvalidOCRLicense", resourceCulture);
            }
        }
        
        public static string MessageErrorJoinHtml {
            get {
                return ResourceManager.GetString("MessageErrorJoinHtml", resourceCulture);
            }
        }
        
        public static string MessageErrorJoinPhraseTextEdit {
            get {
                return ResourceManager.GetString("MessageErrorJoinPhraseTextEdit", resourceCulture);
            }
        }
        
        public static string MessageErrorNoCD {
            get {
                return ResourceManager.GetString("MessageErrorNoCD", resourceCulture);
            }
        }
        
        public static string MessageErrorNotBlank {
            get {
                return ResourceManager.GetString("MessageErrorNotBlank", resourceCulture);
            }
        }
        
        public static string MessageErrorNotConvertPDF {
            get {
                return ResourceManager.GetString("MessageErrorNotConvertPDF", resourceCulture);
            }
        }
        
        public static string MessageErrorNotConvertSkipNote {
            get {
                return ResourceManager.GetString("MessageErrorNotConvertSkipNote", resourceCulture);
            }
        }
        
        public static string MessageErrorNotSelectedPdfExtFile {
            get {
                return ResourceManager.GetString("MessageErrorNotSelectedPdfExtFile", resourceCulture);
            }
        }
        
        public static string MessageErrorNotSequentialSelect {
            get {
                return ResourceManager.GetString("MessageErrorNotSequentialSelect", resourceCulture);
            }
        }
        
        public static string MessageErrorOCRArgumentError {
            get {
                return ResourceManager.GetString("MessageErrorOCRArgumentError", resourceCulture);
            }
        }
        
        public static string MessageErrorOCRExtractionFailed {
            get {
                return ResourceManager.GetString("MessageErrorOCRExtractionFailed", resourceCulture);
            }
        }
        
        public static string MessageErrorPageRelease {
            get {
                return ResourceManager.GetString("MessageErrorPageRelease", resourceCulture);
            }
        }
        
        public static string MessageErrorPageSetup {
            get {
                return ResourceManager.GetString("MessageErrorPageSetup", resourceCulture);
            }
        }
        
        public static string MessageErrorPastePDFTextLength {
            get {
                return ResourceManager.GetString("MessageErrorPastePDFTextLength", resourceCulture);
            }
        }
        
        public static string MessageErrorPasteTextLength {
            get {
                return ResourceManager.GetString("MessageErrorPasteTextLength", resourceCulture);
            }
        }
        
        public static string MessageErrorPdfFileNotExists {
            get {
                return ResourceManager.GetString("MessageErrorPdfFileNotExists", resourceCulture);
            }
        }
        
        public static string MessageErrorPdfNotStartSupprtApplication {
            get {
                return ResourceManager.GetString("MessageErrorPdfNotStartSupprtApplication", resourceCulture);
            }
        }
        
        public static string MessageErrorPdfOpen {
            get {
                return ResourceManager.GetString("MessageErrorPdfOpen", resourceCulture);
            }
        }
        
        public static string MessageErrorPhraseRubyBaseSetting {
            get {
                return ResourceManager.GetString("MessageErrorPhraseRubyBaseSetting", resourceCulture);
            }
        }
        
        public static string MessageErrorPhraseRubySetting {
            get {
                return ResourceManager.GetString("MessageErrorPhraseRubySetting", resourceCulture);
            }
        }
        
        public static string MessageErrorPhraseSet {
            get {
                return ResourceManager.GetString("MessageErrorPhraseSet", resourceCulture);
            }
        }
        
        public static string MessageErrorProjectCreateDB {
            get {
                return ResourceManager.GetString("MessageErrorProjectCreateDB", resourceCulture);
            }
        }
        
        public static string MessageErrorProjectDeleteDB {
            get {
                return ResourceManager.GetString("MessageErrorProjectDeleteDB", resourceCulture);
            }
        }
        
        public static string MessageErrorProjectExists {
            get {
                return ResourceManager.GetString("MessageErrorProjectExists", resourceCulture);
            }
        }
        
        public static string MessageErrorProjectFolderAlreadyExist {
            get {
                return ResourceManager.GetString("MessageErrorProjectFolderAlreadyExist", resourceCulture);
            }
        }
        
        public static string MessageErrorProjectOpenDB {
            get {
                return ResourceManager.GetString("MessageErrorProjectOpenDB", resourceCulture);
            }
        }
        
        public static string MessageErrorProjectRenameDB {
            get {
                return ResourceManager.GetString("MessageErrorProjectRenameDB", resourceCulture);
            }
        }
        
        public static string MessageErrorRecording {
            get {
                return ResourceManager.GetString("MessageErrorRecording", resourceCulture);
            }
        }
        
        public static string MessageErrorRecordingStorage {
            get {
                return ResourceManager.GetString("MessageErrorRecordingStorage", resourceCulture);
            }
        }
        
        public static string MessageErrorRecoveryProject {
            get {
                return ResourceManager.GetString("MessageErrorRecoveryProject", resourceCulture);
            }
        }
        
        public static string MessageErrorRecProperties {
            get {
                return ResourceManager.GetString("MessageErrorRecProperties", resourceCulture);
            }
        }
        
        public static string MessageErrorRemoveFolder {
            get {
                return ResourceManager.GetString("MessageErrorRemoveFolder", resourceCulture);
            }
        }
        
        public static string MessageErrorRemoveRubyRunTime {
            get {
                return ResourceManager.GetString("MessageErrorRemoveRubyRunTime", resourceCulture);
            }
        }
        
        public static string MessageErrorReplaceAllRubyRunTime {
            get {
                return ResourceManager.GetString("MessageErrorReplaceAllRubyRunTime", resourceCulture);
            }
        }
        
        public static string MessageErrorReplaceRubyRunTime {
            get {
                return ResourceManager.GetString("MessageErrorReplaceRubyRunTime", resourceCulture);
            }
        }
        
        public static string MessageErrorRichTextEmptyCell {
            get {
                return ResourceManager.GetString("MessageErrorRichTextEmptyCell", resourceCulture);
            }
        }
        
        public static string MessageErrorRichTextEmptyColum {
            get {
                return ResourceManager.GetString("MessageErrorRichTextEmptyColum", resourceCulture);
            }
        }
        
        public static string MessageErrorRichTextEmptyRow {
            get {
                return ResourceManager.GetString("MessageErrorRichTextEmptyRow", resourceCulture);
            }
        }
        
        public static string MessageErrorRichTextFormatPasteTextEdit {
            get {
                return ResourceManager.GetString("MessageErrorRichTextFormatPasteTextEdit", resourceCulture);
            }
        }
        
        public static string MessageErrorSavePdfEditInfo {
            get {
                return ResourceManager.GetString("MessageErrorSavePdfEditInfo", resourceCulture);
            }
        }
        
        public static string MessageErrorSavePdfEditInfoIOException {
            get {
                return ResourceManager.GetString("MessageErrorSavePdfEditInfoIOException", resourceCulture);
            }
        }
        
        public static string MessageErrorSectioinSave {
            get {
                return ResourceManager.GetString("MessageErrorSectioinSave", resourceCulture);
            }
        }
        
        public static string MessageErrorSectioinSeparate {
            get {
                return ResourceManager.GetString("MessageErrorSectioinSeparate", resourceCulture);
            }
        }
        
        public static string MessageErrorSectioinSeparateSectionInvalid {
            get {
                return ResourceManager.GetString("MessageErrorSectioinSeparateSectionInvalid", resourceCulture);
            }
        }
        
        public static string MessageErrorSentence {
            get {
                return ResourceManager.GetString("MessageErrorSentence", resourceCulture);
            }
        }
        
        public static string MessageErrorSeparateSectionOnText {
            get {
                return ResourceManager.GetString("MessageErrorSeparateSectionOnText", resourceCulture);
            }
        }
        
        public static string MessageErrorSetColumnBreak {
            get {
                return ResourceManager.GetString("MessageErrorSetColumnBreak", resourceCulture);
            }
        }
        
        public static string MessageErrorSetPhraseTextEdit {
            get {
                return ResourceManager.GetString("MessageErrorSetPhraseTextEdit", resourceCulture);
            }
        }
        
        public static string MessageErrorSetSkippableElement {
            get {
                return ResourceManager.GetString("MessageErrorSetSkippableElement", resourceCulture);
            }
        }
        
        public static string MessageErrorSkippableChange {
            get {
                return ResourceManager.GetString("MessageErrorSkippableChange", resourceCulture);
            }
        }
        
        public static string MessageErrorSkippableChange1 {
            get {
                return ResourceManager.GetString("MessageErrorSkippableChange1", resourceCulture);
            }
        }
        
        public static string MessageErrorSplitHtml {
            get {
                return ResourceManager.GetString("MessageErrorSplitHtml", resourceCulture);
            }
        }
        
        public static string MessageErrorSplittingSection {
            get {
                return ResourceManager.GetString("MessageErrorSplittingSection", resourceCulture);
            }
        }
        
        public static string MessageErrorStartQAPlayer {
            get {
                return ResourceManager.GetString("MessageErrorStartQAPlayer", resourceCulture);
            }
        }
        
        public static string MessageErrorSynchronized {
            get {
                return ResourceManager.GetString("MessageErrorSynchronized", resourceCulture);
            }
        }
        
        public static string MessageErrorTextFileNotFound {
            get {
                return ResourceManager.GetString("MessageErrorTextFileNotFound", resourceCulture);
            }
        }
        
        public static string MessageErrorTextFileNotFoundDelSectionMessage {
            get {
                return ResourceManager.GetString("MessageErrorTextFileNotFoundDelSectionMessage", resourceCulture);
            }
        }
        
        public static string MessageErrorTextPasteTextEdit {
            get {
                return ResourceManager.GetString("MessageErrorTextPasteTextEdit", resourceCulture);
            }
        }
        
        public static string MessageErrorTransferFile {
            get {
                return ResourceManager.GetString("MessageErrorTransferFile", resourceCulture);
            }
        }
        
        public static string MessageErrorTtsDicFileSetting {
            get {
                return ResourceManager.GetString("MessageErrorTtsDicFileSetting", resourceCulture);
            }
        }
        
        public static string MessageErrorTtsInitialize {
            get {
                return ResourceManager.GetString("MessageErrorTtsInitialize", resourceCulture);
            }
        }
        
        public static string MessageErrorTtsOutput {
            get {
                return ResourceManager.GetString("MessageErrorTtsOutput", resourceCulture);
            }
        }
        
        public static string MessageErrorTtsSetting {
            get {
                return ResourceManager.GetString("MessageErrorTtsSetting", resourceCulture);
            }
        }
        
        public static string MessageErrorUnsupportedDisc {
            get {
                return ResourceManager.GetString("MessageErrorUnsupportedDisc", resourceCulture);
            }
        }
        
        public static string MessageErrorVoiceRecognization {
            get {
                return ResourceManager.GetString("MessageErrorVoiceRecognization", resourceCulture);
            }
        }
        
        public static string MessageErrorWorkSpaceMaxPath {
            get {
                return ResourceManager.GetString("MessageErrorWorkSpaceMaxPath", resourceCulture);
            }
        }
        
        public static string MessageErrorWorksplaceNotFound {
            get {
                return ResourceManager.GetString("MessageErrorWorksplaceNotFound", resourceCulture);
            }
        }
        
        public static string MessageInfomationReSynchronizedCleanup {
            get {
                return ResourceManager.GetString("MessageInfomationReSynchronizedCleanup", resourceCulture);
            }
        }
        
        public static string MessageInformationBackupCommitComplete {
            get {
                return ResourceManager.GetString("MessageInformationBackupCommitComplete", resourceCulture);
            }
        }
        
        public static string MessageInformationBackupComplete {
            get {
                return ResourceManager.GetString("MessageInformationBackupComplete", resourceCulture);
            }
        }
        
        public static string MessageInformationBuildbookCompleteAutoTTSFixed {
            get {
                return ResourceManager.GetString("MessageInformationBuildbookCompleteAutoTTSFixed", resourceCulture);
            }
        }
        
        public static string MessageInformationCleanupComplete {
            get {
                return ResourceManager.GetString("MessageInformationCleanupComplete", resourceCulture);
            }
        }
        
        public static string MessageInformationCleanupCompleteAutoPhraseFixed {
            get {
                return ResourceManager.GetString("MessageInformationCleanupCompleteAutoPhraseFixed", resourceCulture);
            }
        }
        
        public static string MessageInformationCleanupSectionComplete {
            get {
                return ResourceManager.GetString("MessageInformationCleanupSectionComplete", resourceCulture);
            }
        }
        
        public static string MessageInformationCloseSession {
            get {
                return ResourceManager.GetString("MessageInformationCloseSession", resourceCulture);
            }
        }
        
        public static string MessageInformationExportComplete {
            get {
                return ResourceManager.GetString("MessageInformationExportComplete", resourceCulture);
            }
        }
        
        public static string MessageInformationImportComplete {
            get {
                return ResourceManager.GetString("MessageInformationImportComplete", resourceCulture);
            }
        }
        
        public static string MessageInformationReplaceRuby {
            get {
                return ResourceManager.GetString("MessageInformationReplaceRuby", resourceCulture);
            }
        }
        
        public static string MessageInformationSynchronized {
            get {
                return ResourceManager.GetString("MessageInformationSynchronized", resourceCulture);
            }
        }
        
        public static string MessageInformationSynchronizedCurrentStart {
            get {
                return ResourceManager.GetString("MessageInformationSynchronizedCurrentStart", resourceCulture);
            }
        }
        
        public static string MessageInformationTextNotFound {
            get {
                return ResourceManager.GetString("MessageInformationTextNotFound", resourceCulture);
            }
        }
        
        public static string MessageInformationWriteCompleted {
            get {
                return ResourceManager.GetString("MessageInformationWriteCompleted", resourceCulture);
            }
        }
        
        public static string MessageInformationWritingData {
            get {
                return ResourceManager.GetString("MessageInformationWritingData", resourceCulture);
            }
        }
        
        public static string MessageNonTextImage2TextChange {
            get {
                return ResourceManager.GetString("MessageNonTextImage2TextChange", resourceCulture);
            }
        }
        
        public static string MessageOCRImage2TextRunning {
            get {
                return ResourceManager.GetString("MessageOCRImage2TextRunning", resourceCulture);
            }
        }
        
        public static string MessageQuestionAutoRuby {
            get {
                return ResourceManager.GetString("MessageQuestionAutoRuby", resourceCulture);
            }
        }
        
        public static string MessageQuestionBackup {
            get {
                return ResourceManager.GetString("MessageQuestionBackup", resourceCulture);
            }
        }
        
        public static string MessageQuestionBackupCommit {
            get {
                return ResourceManager.GetString("MessageQuestionBackupCommit", resourceCulture);
            }
        }
        
        public static string MessageQuestionBackupDelete {
            get {
                return ResourceManager.GetString("MessageQuestionBackupDelete", resourceCulture);
            }
        }
        
        public static string MessageQuestionBuildBookContinueFileDel {
            get {
                return ResourceManager.GetString("MessageQuestionBuildBookContinueFileDel", resourceCulture);
            }
        }
        
        public static string MessageQuestionBuildBookFIleDelete {
            get {
                return ResourceManager.GetString("MessageQuestionBuildBookFIleDelete", resourceCulture);
            }
        }
        
        public static string MessageQuestionChangeNotePhrase {
            get {
                return ResourceManager.GetString("MessageQuestionChangeNotePhrase", resourceCulture);
            }
        }
        
        public static string MessageQuestionDeletePron {
            get {
                return ResourceManager.GetString("MessageQuestionDeletePron", resourceCulture);
            }
        }
        
        public static string MessageQuestionFileOverwrite {
            get {
                return ResourceManager.GetString("MessageQuestionFileOverwrite", resourceCulture);
            }
        }
        
        public static string MessageQuestionRemoveAudio {
            get {
                return ResourceManager.GetString("MessageQuestionRemoveAudio", resourceCulture);
            }
        }
        
        public static string MessageQuestionRemoveImage {
            get {
                return ResourceManager.GetString("MessageQuestionRemoveImage", resourceCulture);
            }
        }
        
        public static string MessageQuestionRemovePhrase {
            get {
                return ResourceManager.GetString("MessageQuestionRemovePhrase", resourceCulture);
            }
        }
        
        public static string MessageQuestionRemoveRangeRuby {
            get {
                return ResourceManager.GetString("MessageQuestionRemoveRangeRuby", resourceCulture);
            }
        }
        
        public static string MessageQuestionRemoveRuby {
            get {
                return ResourceManager.GetString("MessageQuestionRemoveRuby", resourceCulture);
            }
        }
        
        public static string MessageQuestionRemoveSection {
            get {
                return ResourceManager.GetString("MessageQuestionRemoveSection", resourceCulture);
            }
        }
        
        public static string MessageQuestionRemoveSectionAudio {
            get {
                return ResourceManager.GetString("MessageQuestionRemoveSectionAudio", resourceCulture);
            }
        }
        
        public static string MessageQuestionRemoveSeparator {
            get {
                return ResourceManager.GetString("MessageQuestionRemoveSeparator", resourceCulture);
            }
        }
        
        public static string MessageQuestionSavePdfEditInfo {
            get {
                return ResourceManager.GetString("MessageQuestionSavePdfEditInfo", resourceCulture);
            }
        }
        
        public static string MessageQuestionTtsSetting {
            get {
                return ResourceManager.GetString("MessageQuestionTtsSetting", resourceCulture);
            }
        }
        
        public static string MessageSucceedBuildBook {
            get {
                return ResourceManager.GetString("MessageSucceedBuildBook", resourceCulture);
            }
        }
        
        public static string MessageTitleError {
            get {
                return ResourceManager.GetString("MessageTitleError", resourceCulture);
            }
        }
        
        public static string MessageTitleInformation {
            get {
                return ResourceManager.GetString("MessageTitleInformation", resourceCulture);
            }
        }
        
        public static string MessageTitleQuestion {
            get {
                return ResourceManager.GetString("MessageTitleQuestion", resourceCulture);
            }
        }
        
        public static string MessageTitleWarning {
            get {
                return ResourceManager.GetString("MessageTitleWarning", resourceCulture);
            }
        }
        
        public static string MessageWarningAdministrator {
            get {
                return ResourceManager.GetString("MessageWarningAdministrator", resourceCulture);
            }
        }
        
        public static string MessageWarningAudioFormat {
            get {
                return ResourceManager.GetString("MessageWarningAudioFormat", resourceCulture);
            }
        }
        
        public static string MessageWarningBackupCount {
            get {
                return ResourceManager.GetString("MessageWarningBackupCount", resourceCulture);
            }
        }
        
        public static string MessageWarningBookISBN {
            get {
                return ResourceManager.GetString("MessageWarningBookISBN", resourceCulture);
            }
        }
        
        public static string MessageWarningBookPublishYear {
            get {
                return ResourceManager.GetString("MessageWarningBookPublishYear", resourceCulture);
            }
        }
        
        public static string MessageWarningBoxWidthThicknessSetsValuesMoreThan3 {
            get {
                return ResourceManager.GetString("MessageWarningBoxWidthThicknessSetsValuesMoreThan3", resourceCulture);
            }
        }
        
        public static string MessageWarningClearImageAlign {
            get {
                return ResourceManager.GetString("MessageWarningClearImageAlign", resourceCulture);
            }
        }
        
        public static string MessageWarningCommaWaitValue {
            get {
                return ResourceManager.GetString("MessageWarningCommaWaitValue", resourceCulture);
            }
        }
        
        public static string MessageWarningCreateSentence {
            get {
                return ResourceManager.GetString("MessageWarningCreateSentence", resourceCulture);
            }
        }
        
        public static string MessageWarningCreateSentence_mix {
            get {
                return ResourceManager.GetString("MessageWarningCreateSentence_mix", resourceCulture);
            }
        }
        
        public static string MessageWarningCreateSentence_ruby {
            get {
                return ResourceManager.GetString("MessageWarningCreateSentence_ruby", resourceCulture);
            }
        }
        
        public static string MessageWarningDeletePhrase {
            get {
                return ResourceManager.GetString("MessageWarningDeletePhrase", resourceCulture);
            }
        }
        
        public static string MessageWarningDeletePron {
            get {
                return ResourceManager.GetString("MessageWarningDeletePron", resourceCulture);
            }
        }
        
        public static string MessageWarningDivideRuby {
            get {
                return ResourceManager.GetString("MessageWarningDivideRuby", resourceCulture);
            }
        }
        
        public static string MessageWarningEmptyColum {
            get {
                return ResourceManager.GetString("MessageWarningEmptyColum", resourceCulture);
            }
        }
        
        public static string MessageWarningEmptyRow {
            get {
                return ResourceManager.GetString("MessageWarningEmptyRow", resourceCulture);
            }
        }
        
        public static string MessageWarningExportFolder {
            get {
                return ResourceManager.GetString("MessageWarningExportFolder", resourceCulture);
            }
        }
        
        public static string MessageWarningExportFolderRelative {
            get {
                return ResourceManager.GetString("MessageWarningExportFolderRelative", resourceCulture);
            }
        }
        
        public static string MessageWarningImage2TextChange {
            get {
                return ResourceManager.GetString("MessageWarningImage2TextChange", resourceCulture);
            }
        }
        
        public static string MessageWarningImportDaisy {
            get {
                return ResourceManager.GetString("MessageWarningImportDaisy", resourceCulture);
            }
        }
        
        public static string MessageWarningImportDaisyNewProducerVersion {
            get {
                return ResourceManager.GetString("MessageWarningImportDaisyNewProducerVersion", resourceCulture);
            }
        }
        
        public static string MessageWarningImportFileRelative {
            get {
                return ResourceManager.GetString("MessageWarningImportFileRelative", resourceCulture);
            }
        }
        
        public static string MessageWarningInsertBox {
            get {
                return ResourceManager.GetString("MessageWarningInsertBox", resourceCulture);
            }
        }
        
        public static string MessageWarningInsertBrClearBoth {
            get {
                return ResourceManager.GetString("MessageWarningInsertBrClearBoth", resourceCulture);
            }
        }
        
        public static string MessageWarningInsertImage {
            get {
                return ResourceManager.GetString("MessageWarningInsertImage", resourceCulture);
            }
        }
        
        public static string MessageWarningInsertLine {
            get {
                return ResourceManager.GetString("MessageWarningInsertLine", resourceCulture);
            }
        }
        
        public static string MessageWarningInsertTable {
            get {
                return ResourceManager.GetString("MessageWarningInsertTable", resourceCulture);
            }
        }
        
        public static string MessageWarningJoinPhrase {
            get {
                return ResourceManager.GetString("MessageWarningJoinPhrase", resourceCulture);
            }
        }
        
        public static string MessageWarningLinkAudioFile {
            get {
                return ResourceManager.GetString("MessageWarningLinkAudioFile", resourceCulture);
            }
        }
        
        public static string MessageWarningLinkAudioFileTextSyncMove {
            get {
                return ResourceManager.GetString("MessageWarningLinkAudioFileTextSyncMove", resourceCulture);
            }
        }
        
        public static string MessageWarningNotAddColum {
            get {
                return ResourceManager.GetString("MessageWarningNotAddColum", resourceCulture);
            }
        }
        
        public static string MessageWarningNotAddRow {
            get {
                return ResourceManager.GetString("MessageWarningNotAddRow", resourceCulture);
            }
        }
        
        public static string MessageWarningNotDelColum {
            get {
                return ResourceManager.GetString("MessageWarningNotDelColum", resourceCulture);
            }
        }
        
        public static string MessageWarningNotDelRow {
            get {
                return ResourceManager.GetString("MessageWarningNotDelRow", resourceCulture);
            }
        }
        
        public static string MessageWarningNotJoinColum {
            get {
                return ResourceManager.GetString("MessageWarningNotJoinColum", resourceCulture);
            }
        }
        
        public static string MessageWarningNotRecordingPhrase {
            get {
                return ResourceManager.GetString("MessageWarningNotRecordingPhrase", resourceCulture);
            }
        }
        
        public static string MessageWarningNotSelectedBox {
            get {
                return ResourceManager.GetString("MessageWarningNotSelectedBox", resourceCulture);
            }
        }
        
        public static string MessageWarningNotSelectedImage {
            get {
                return ResourceManager.GetString("MessageWarningNotSelectedImage", resourceCulture);
            }
        }
        
        public static string MessageWarningNotSelectedLine {
            get {
                return ResourceManager.GetString("MessageWarningNotSelectedLine", resourceCulture);
            }
        }
        
        public static string MessageWarningNotSelectedTable {
            get {
                return ResourceManager.GetString("MessageWarningNotSelectedTable", resourceCulture);
            }
        }
        
        public static string MessageWarningOcrNotAnalyze {
            get {
                return ResourceManager.GetString("MessageWarningOcrNotAnalyze", resourceCulture);
            }
        }
        
        public static string MessageWarningOcrTopImage {
            get {
                return ResourceManager.GetString("MessageWarningOcrTopImage", resourceCulture);
            }
        }
        
        public static string MessageWarningPhraseSetRange {
            get {
                return ResourceManager.GetString("MessageWarningPhraseSetRange", resourceCulture);
            }
        }
        
        public static string MessageWarningRecoveryVoice {
            get {
                return ResourceManager.GetString("MessageWarningRecoveryVoice", resourceCulture);
            }
        }
        
        public static string MessageWarningSamplingRateMismatch {
            get {
                return ResourceManager.GetString("MessageWarningSamplingRateMismatch", resourceCulture);
            }
        }
        
        public static string MessageWarningStyleSetRange {
            get {
                return ResourceManager.GetString("MessageWarningStyleSetRange", resourceCulture);
            }
        }
        
        public static string MessageWarningSyncMove {
            get {
                return ResourceManager.GetString("MessageWarningSyncMove", resourceCulture);
            }
        }
        
        public static string MessageWarningSyncMoveEnd {
            get {
                return ResourceManager.GetString("MessageWarningSyncMoveEnd", resourceCulture);
            }
        }
        
        public static string MessageWarningSyncMoveTop {
            get {
                return ResourceManager.GetString("MessageWarningSyncMoveTop", resourceCulture);
            }
        }
        
        public static string MessageWarningTextCut {
            get {
                return ResourceManager.GetString("MessageWarningTextCut", resourceCulture);
            }
        }
        
        public static string MessageWarningTextPast {
            get {
                return ResourceManager.GetString("MessageWarningTextPast", resourceCulture);
            }
        }
        
        public static string MessageWarningWorkspaceRelative {
            get {
                return ResourceManager.GetString("MessageWarningWorkspaceRelative", resourceCulture);
            }
        }
        
        public static string NoiseLevelTypes_Level_High1 {
            get {
                return ResourceManager.GetString("NoiseLevelTypes_Level_High1", resourceCulture);
            }
        }
        
        public static string NoiseLevelTypes_Level_High2 {
            get {
                return ResourceManager.GetString("NoiseLevelTypes_Level_High2", resourceCulture);
            }
        }
        
        public static string NoiseLevelTypes_Level_Low1 {
            get {
                return ResourceManager.GetString("NoiseLevelTypes_Level_Low1", resourceCulture);
            }
        }
        
        public static string NoiseLevelTypes_Level_Low2 {
            get {
                return ResourceManager.GetString("NoiseLevelTypes_Level_Low2", resourceCulture);
            }
        }
        
        public static string NoiseLevelTypes_Level_Low3 {
            get {
                return ResourceManager.GetString("NoiseLevelTypes_Level_Low3", resourceCulture);
            }
        }
        
        public static string NoiseLevelTypes_Level_Normal {
            get {
                return ResourceManager.GetString("NoiseLevelTypes_Level_Normal", resourceCulture);
            }
        }
        
        public static string NotOpenProjectErrorMessage {
            get {
                return ResourceManager.GetString("NotOpenProjectErrorMessage", resourceCulture);
            }
        }
        
        public static string OcrComparDialogImageLabel {
            get {
                return ResourceManager.GetString("OcrComparDialogImageLabel", resourceCulture);
            }
        }
        
        public static string OcrComparDialogLayoutChange {
            get {
                return ResourceManager.GetString("OcrComparDialogLayoutChange", resourceCulture);
            }
        }
        
        public static string OcrComparDialogTextLabel {
            get {
                return ResourceManager.GetString("OcrComparDialogTextLabel", resourceCulture);
            }
        }
        
        public static string OcrComparDialogTitle {
            get {
                return ResourceManager.GetString("OcrComparDialogTitle", resourceCulture);
            }
        }
        
        public static string OcrComparDialogZoomin {
            get {
                return ResourceManager.GetString("OcrComparDialogZoomin", resourceCulture);
            }
        }
        
        public static string OcrComparDialogZoomout {
            get {
                return ResourceManager.GetString("OcrComparDialogZoomout", resourceCulture);
            }
        }
        
        public static string OcrDpiEnum_high {
            get {
                return ResourceManager.GetString("OcrDpiEnum_high", resourceCulture);
            }
        }
        
        public static string OcrDpiEnum_low {
            get {
                return ResourceManager.GetString("OcrDpiEnum_low", resourceCulture);
            }
        }
        
        public static string OcrDpiEnum_medium {
            get {
                return ResourceManager.GetString("OcrDpiEnum_medium", resourceCulture);
            }
        }
        
        public static string OcrimportEmptyErrorMessage {
            get {
                return ResourceManager.GetString("OcrimportEmptyErrorMessage", resourceCulture);
            }
        }
        
        public static string Option1RegistryKeyPath {
            get {
                return ResourceManager.GetString("Option1RegistryKeyPath", resourceCulture);
            }
        }
        
        public static string Option1RegistryKeyPath64 {
            get {
                return ResourceManager.GetString("Option1RegistryKeyPath64", resourceCulture);
            }
        }
        
        public static string OptionLicenseDeactivateMessage {
            get {
                return ResourceManager.GetString("OptionLicenseDeactivateMessage", resourceCulture);
            }
        }
        
        public static string PaddingUserControlGroupTitle {
            get {
                return ResourceManager.GetString("PaddingUserControlGroupTitle", resourceCulture);
            }
        }
        
        public static string PageFrontCaption {
            get {
                return ResourceManager.GetString("PageFrontCaption", resourceCulture);
            }
        }
        
        public static string PageNormalCaption {
            get {
                return ResourceManager.GetString("PageNormalCaption", resourceCulture);
            }
        }
        
        public static string PageSpecialCaption {
            get {
                return ResourceManager.GetString("PageSpecialCaption", resourceCulture);
            }
        }
        
        public static string PasteErrorChangePosBeforeFrameMessage {
            get {
                return ResourceManager.GetString("PasteErrorChangePosBeforeFrameMessage", resourceCulture);
            }
        }
        
        public static string PasteErrorChangePosBeforeGroupMessage {
            get {
                return ResourceManager.GetString("PasteErrorChangePosBeforeGroupMessage", resourceCulture);
            }
        }
        
        public static string PasteErrorChangePosBeforeImageMessage {
            get {
                return ResourceManager.GetString("PasteErrorChangePosBeforeImageMessage", resourceCulture);
            }
        }
        
        public static string PasteErrorChangePosBeforeListMessage {
            get {
                return ResourceManager.GetString("PasteErrorChangePosBeforeListMessage", resourceCulture);
            }
        }
        
        public static string PasteErrorChangePosBeforePhraseMessage {
            get {
                return ResourceManager.GetString("PasteErrorChangePosBeforePhraseMessage", resourceCulture);
            }
        }
        
        public static string PasteErrorChangePosBeforeSkipMessage {
            get {
                return ResourceManager.GetString("PasteErrorChangePosBeforeSkipMessage", resourceCulture);
            }
        }
        
        public static string PasteErrorChangePosBeforeTableMessage {
            get {
                return ResourceManager.GetString("PasteErrorChangePosBeforeTableMessage", resourceCulture);
            }
        }
        
        public static string PasteErrorCursorPosMessage {
            get {
                return ResourceManager.GetString("PasteErrorCursorPosMessage", resourceCulture);
            }
        }
        
        public static string PasteErrorHeadingPosMessage {
            get {
                return ResourceManager.GetString("PasteErrorHeadingPosMessage", resourceCulture);
            }
        }
        
        public static string PasteErrorHeadingRubyMessage {
            get {
                return ResourceManager.GetString("PasteErrorHeadingRubyMessage", resourceCulture);
            }
        }
        
        public static string PasteErrorTableBoxPosMessage {
            get {
                return ResourceManager.GetString("PasteErrorTableBoxPosMessage", resourceCulture);
            }
        }
    }
}
