namespace Velvevio.Renlevan.Authoring.Properties {
    public partial class Resources {
        
        /// <summary>
        /// Each property here reads one string entry by its key through ResourceManager.GetString
        /// with the class's resourceCulture. The key literal repeats the property name, and both
        /// must keep matching the entry in the resource file. Renaming the property alone still
        /// compiles, but the lookup then finds nothing and returns null instead of raising an
        /// error. If resourceCulture is null, GetString uses the thread's current UI culture.
        /// Otherwise it searches that culture, then its parent cultures, then the neutral
        /// resources, and returns the first match.
        /// </summary>
        public static string MainHeaderToolCleanupAllCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolCleanupAllCaption", resourceCulture);
            }
        }
        
        /// <summary>
        /// Tooltip text and its title are separate entries. A translation that updates one but not
        /// the other leaves the pair out of step, because each is looked up on its own.
        /// </summary>
        public static string MainHeaderToolCleanupAllToolTip {
            get {
                return ResourceManager.GetString("MainHeaderToolCleanupAllToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderToolCleanupAllToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolCleanupAllToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The bare Caption, Header and ToolTip entries sit beside the All and Section variants
        /// under distinct keys. Each variant needs its own entry in every culture that should show
        /// it.
        /// </summary>
        public static string MainHeaderToolCleanupCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolCleanupCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderToolCleanupHeader {
            get {
                return ResourceManager.GetString("MainHeaderToolCleanupHeader", resourceCulture);
            }
        }
        
        public static string MainHeaderToolCleanupSectionCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolCleanupSectionCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderToolCleanupSectionToolTip {
            get {
                return ResourceManager.GetString("MainHeaderToolCleanupSectionToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderToolCleanupSectionToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolCleanupSectionToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderToolCleanupToolTip {
            get {
                return ResourceManager.GetString("MainHeaderToolCleanupToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderToolCleanupToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolCleanupToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// These three menu labels are looked up anew on every read and never stored here. A
        /// culture change is picked up on the next get only if resourceCulture follows it, since
        /// this class passes that field on every call.
        /// </summary>
        public static string MainHeaderToolEditSpeedMenuLabel {
            get {
                return ResourceManager.GetString("MainHeaderToolEditSpeedMenuLabel", resourceCulture);
            }
        }
        
        public static string MainHeaderToolEditTextSearchToolTip {
            get {
                return ResourceManager.GetString("MainHeaderToolEditTextSearchToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderToolEditTextSearchToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolEditTextSearchToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderToolEditVoiceTypeMenuLabel {
            get {
                return ResourceManager.GetString("MainHeaderToolEditVoiceTypeMenuLabel", resourceCulture);
            }
        }
        
        public static string MainHeaderToolEditVolumeMenuLabel {
            get {
                return ResourceManager.GetString("MainHeaderToolEditVolumeMenuLabel", resourceCulture);
            }
        }
        
        public static string MainHeaderToolExportCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolExportCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderToolExportToolTip {
            get {
                return ResourceManager.GetString("MainHeaderToolExportToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderToolExportToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolExportToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Group tooltip titles have no body entry in this block. Adding a body later needs a new
        /// key and a new property, because nothing here derives one name from another.
        /// </summary>
        public static string MainHeaderToolGroupBackupToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolGroupBackupToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderToolGroupBuildBookCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolGroupBuildBookCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderToolGroupBuildBookToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolGroupBuildBookToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderToolGroupCleanupToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolGroupCleanupToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderToolGroupExportCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolGroupExportCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderToolGroupExportToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolGroupExportToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderToolGroupImportToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolGroupImportToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderToolGroupPlayToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolGroupPlayToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderToolGroupQAPlayerToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolGroupQAPlayerToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderToolGroupSearchToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolGroupSearchToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// MainHeaderToolHeader and the Import, Cleanup and other Header entries are separate keys.
        /// Changing one does not affect the others.
        /// </summary>
        public static string MainHeaderToolHeader {
            get {
                return ResourceManager.GetString("MainHeaderToolHeader", resourceCulture);
            }
        }
        
        public static string MainHeaderToolImportFileCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolImportFileCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderToolImportFileToolTip {
            get {
                return ResourceManager.GetString("MainHeaderToolImportFileToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderToolImportFileToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolImportFileToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderToolImportHeader {
            get {
                return ResourceManager.GetString("MainHeaderToolImportHeader", resourceCulture);
            }
        }
        
        public static string MainHeaderToolImportTextCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolImportTextCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderToolImportTextToolTip {
            get {
                return ResourceManager.GetString("MainHeaderToolImportTextToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderToolImportTextToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolImportTextToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderToolImportZipCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolImportZipCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderToolImportZipToolTip {
            get {
                return ResourceManager.GetString("MainHeaderToolImportZipToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderToolImportZipToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolImportZipToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderToolPlayCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolPlayCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderToolPlayPhraseCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolPlayPhraseCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderToolPlayPhraseToolTip {
            get {
                return ResourceManager.GetString("MainHeaderToolPlayPhraseToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderToolPlayPhraseToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolPlayPhraseToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderToolSearchCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolSearchCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderToolSearchToolTip {
            get {
                return ResourceManager.GetString("MainHeaderToolSearchToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderToolSearchToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolSearchToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderToolSeqPlayPhraseCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolSeqPlayPhraseCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderToolSeqPlayPhraseToolTip {
            get {
                return ResourceManager.GetString("MainHeaderToolSeqPlayPhraseToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderToolSeqPlayPhraseToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolSeqPlayPhraseToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderToolStopPhraseToolTip {
            get {
                return ResourceManager.GetString("MainHeaderToolStopPhraseToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderToolWriteCaption {
            get {
                return ResourceManager.GetString("MainHeaderToolWriteCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderToolWriteToolTip {
            get {
                return ResourceManager.GetString("MainHeaderToolWriteToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderToolWriteToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderToolWriteToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every other key here, this key is passed exactly as written. The lookup then
        /// matches it against the resource file's entry name.
        /// </summary>
        public static string MainHeaderVersionToolTip {
            get {
                return ResourceManager.GetString("MainHeaderVersionToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderVersionToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderVersionToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainMenuCloseProject {
            get {
                return ResourceManager.GetString("MainMenuCloseProject", resourceCulture);
            }
        }
        
        public static string MainMenuCloseProjectToolTip {
            get {
                return ResourceManager.GetString("MainMenuCloseProjectToolTip", resourceCulture);
            }
        }
        
        public static string MainMenuCloseProjectToolTipTitle {
            get {
                return ResourceManager.GetString("MainMenuCloseProjectToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainMenuEndApplication {
            get {
                return ResourceManager.GetString("MainMenuEndApplication", resourceCulture);
            }
        }
        
        public static string MainMenuEndApplicationToolTip {
            get {
                return ResourceManager.GetString("MainMenuEndApplicationToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// This property name and its key literal are identical. Any change to the spelling must be
        /// made in the property, the key and the resource entry together, or the lookup returns
        /// null.
        /// </summary>
        public static string MainMenuEndApplicationToolTipTilte {
            get {
                return ResourceManager.GetString("MainMenuEndApplicationToolTipTilte", resourceCulture);
            }
        }
        
        /// <summary>
        /// The status texts are read on every access with no local caching. Callers that show them
        /// repeatedly should expect a ResourceManager lookup each time.
        /// </summary>
        public static string MainWindowStatus_AudioPlay {
            get {
                return ResourceManager.GetString("MainWindowStatus_AudioPlay", resourceCulture);
            }
        }
        
        public static string MainWindowStatus_AudioRecord {
            get {
                return ResourceManager.GetString("MainWindowStatus_AudioRecord", resourceCulture);
            }
        }
        
        public static string MainWindowStatus_AudioReSync {
            get {
                return ResourceManager.GetString("MainWindowStatus_AudioReSync", resourceCulture);
            }
        }
        
        public static string MainWindowStatus_AudioStop {
            get {
                return ResourceManager.GetString("MainWindowStatus_AudioStop", resourceCulture);
            }
        }
        
        public static string MainWindowStatus_AudioTest {
            get {
                return ResourceManager.GetString("MainWindowStatus_AudioTest", resourceCulture);
            }
        }
        
        /// <summary>
        /// The four Format entries differ only by their suffix in the key. Each needs its own
        /// resource entry, and none is built from another.
        /// </summary>
        public static string MainWindowStatus_Format2205M {
            get {
                return ResourceManager.GetString("MainWindowStatus_Format2205M", resourceCulture);
            }
        }
        
        public static string MainWindowStatus_Format2205S {
            get {
                return ResourceManager.GetString("MainWindowStatus_Format2205S", resourceCulture);
            }
        }
        
        public static string MainWindowStatus_Format4410M {
            get {
                return ResourceManager.GetString("MainWindowStatus_Format4410M", resourceCulture);
            }
        }
        
        public static string MainWindowStatus_Format4410S {
            get {
                return ResourceManager.GetString("MainWindowStatus_Format4410S", resourceCulture);
            }
        }
        
        public static string MainWindowStatus_FreeSpace {
            get {
                return ResourceManager.GetString("MainWindowStatus_FreeSpace", resourceCulture);
            }
        }
        
        public static string MainWindowStatus_RecordingTime {
            get {
                return ResourceManager.GetString("MainWindowStatus_RecordingTime", resourceCulture);
            }
        }
        
        public static string MainWindowStatus_RecordPosTime {
            get {
                return ResourceManager.GetString("MainWindowStatus_RecordPosTime", resourceCulture);
            }
        }
        
        public static string MainWindowStatus_RecordSourceLine {
            get {
                return ResourceManager.GetString("MainWindowStatus_RecordSourceLine", resourceCulture);
            }
        }
        
        public static string MainWindowStatus_RecordSourceMic {
            get {
                return ResourceManager.GetString("MainWindowStatus_RecordSourceMic", resourceCulture);
            }
        }
        
        public static string MainWindowStatus_RecordSourceNone {
            get {
                return ResourceManager.GetString("MainWindowStatus_RecordSourceNone", resourceCulture);
            }
        }
        
        public static string MainWindowStatus_UseSpace {
            get {
                return ResourceManager.GetString("MainWindowStatus_UseSpace", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three ManualRangeTypes entries share a prefix. Code that builds this key from a
        /// value at run time would bypass these properties, so the prefix and suffixes must stay as
        /// written.
        /// </summary>
        public static string ManualRangeTypes_Long {
            get {
                return ResourceManager.GetString("ManualRangeTypes_Long", resourceCulture);
            }
        }
        
        public static string ManualRangeTypes_Normal {
            get {
                return ResourceManager.GetString("ManualRangeTypes_Normal", resourceCulture);
            }
        }
        
        public static string ManualRangeTypes_Short {
            get {
                return ResourceManager.GetString("ManualRangeTypes_Short", resourceCulture);
            }
        }
        
        /// <summary>
        /// This entry's key has no screen or control prefix, unlike the rest of this block.
        /// Searches by prefix will not find it.
        /// </summary>
        public static string Manufacture {
            get {
                return ResourceManager.GetString("Manufacture", resourceCulture);
            }
        }
        
        /// <summary>
        /// Margin captions are plain strings. Any units or layout rules applied to margin values
        /// are not handled in this class.
        /// </summary>
        public static string MarginUserControlAllCaption {
            get {
                return ResourceManager.GetString("MarginUserControlAllCaption", resourceCulture);
            }
        }
        
        public static string MarginUserControlCustomCaption {
            get {
                return ResourceManager.GetString("MarginUserControlCustomCaption", resourceCulture);
            }
        }
        
        public static string MarginUserControlDownCaption {
            get {
                return ResourceManager.GetString("MarginUserControlDownCaption", resourceCulture);
            }
        }
        
        public static string MarginUserControlEmCaption {
            get {
                return ResourceManager.GetString("MarginUserControlEmCaption", resourceCulture);
            }
        }
        
        public static string MarginUserControlGroupTitle {
            get {
                return ResourceManager.GetString("MarginUserControlGroupTitle", resourceCulture);
            }
        }
        
        public static string MarginUserControlLeftCaption {
            get {
                return ResourceManager.GetString("MarginUserControlLeftCaption", resourceCulture);
            }
        }
        
        public static string MarginUserControlPxCaption {
            get {
                return ResourceManager.GetString("MarginUserControlPxCaption", resourceCulture);
            }
        }
        
        public static string MarginUserControlRightCaption {
            get {
                return ResourceManager.GetString("MarginUserControlRightCaption", resourceCulture);
            }
        }
        
        public static string MarginUserControlUpCaption {
            get {
                return ResourceManager.GetString("MarginUserControlUpCaption", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Markup dialog uses separate entries for the column headers (Col…), the row names
        /// (Row…) and the per-row Front, Back, FrontAndBack or Value texts. A row that gains or
        /// loses a paired text needs a key and property for that text as well.
        /// </summary>
        public static string MarkupDialogAnyMarkupElements {
            get {
                return ResourceManager.GetString("MarkupDialogAnyMarkupElements", resourceCulture);
            }
        }
        
        public static string MarkupDialogButtonDefault {
            get {
                return ResourceManager.GetString("MarkupDialogButtonDefault", resourceCulture);
            }
        }
        
        public static string MarkupDialogColBack {
            get {
                return ResourceManager.GetString("MarkupDialogColBack", resourceCulture);
            }
        }
        
        public static string MarkupDialogColElement {
            get {
                return ResourceManager.GetString("MarkupDialogColElement", resourceCulture);
            }
        }
        
        public static string MarkupDialogColFront {
            get {
                return ResourceManager.GetString("MarkupDialogColFront", resourceCulture);
            }
        }
        
        public static string MarkupDialogColTag {
            get {
                return ResourceManager.GetString("MarkupDialogColTag", resourceCulture);
            }
        }
        
        public static string MarkupDialogColValue {
            get {
                return ResourceManager.GetString("MarkupDialogColValue", resourceCulture);
            }
        }
        
        public static string MarkupDialogFixedMarkupElements {
            get {
                return ResourceManager.GetString("MarkupDialogFixedMarkupElements", resourceCulture);
            }
        }
        
        public static string MarkupDialogHeaderMessage {
            get {
                return ResourceManager.GetString("MarkupDialogHeaderMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// Row entries come in pairs: the row name, plus a second entry whose key adds Value,
        /// Front, Back or FrontAndBack. Only the pairs listed here exist. For example, PageBack has
        /// no Front partner here, and Br and Hr have Value rather than Front.
        /// </summary>
        public static string MarkupDialogRowBr {
            get {
                return ResourceManager.GetString("MarkupDialogRowBr", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowBrValue {
            get {
                return ResourceManager.GetString("MarkupDialogRowBrValue", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowFrontPage {
            get {
                return ResourceManager.GetString("MarkupDialogRowFrontPage", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowFrontPageFront {
            get {
                return ResourceManager.GetString("MarkupDialogRowFrontPageFront", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowGroup {
            get {
                return ResourceManager.GetString("MarkupDialogRowGroup", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowGroupFront {
            get {
                return ResourceManager.GetString("MarkupDialogRowGroupFront", resourceCulture);
            }
        }
        
        /// <summary>
        /// Heading1 to Heading6 each have a row entry and a Front entry, twelve keys in all. A
        /// seventh level would need two more entries and two more properties.
        /// </summary>
        public static string MarkupDialogRowHeading1 {
            get {
                return ResourceManager.GetString("MarkupDialogRowHeading1", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowHeading1Front {
            get {
                return ResourceManager.GetString("MarkupDialogRowHeading1Front", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowHeading2 {
            get {
                return ResourceManager.GetString("MarkupDialogRowHeading2", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowHeading2Front {
            get {
                return ResourceManager.GetString("MarkupDialogRowHeading2Front", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowHeading3 {
            get {
                return ResourceManager.GetString("MarkupDialogRowHeading3", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowHeading3Front {
            get {
                return ResourceManager.GetString("MarkupDialogRowHeading3Front", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowHeading4 {
            get {
                return ResourceManager.GetString("MarkupDialogRowHeading4", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowHeading4Front {
            get {
                return ResourceManager.GetString("MarkupDialogRowHeading4Front", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowHeading5 {
            get {
                return ResourceManager.GetString("MarkupDialogRowHeading5", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowHeading5Front {
            get {
                return ResourceManager.GetString("MarkupDialogRowHeading5Front", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowHeading6 {
            get {
                return ResourceManager.GetString("MarkupDialogRowHeading6", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowHeading6Front {
            get {
                return ResourceManager.GetString("MarkupDialogRowHeading6Front", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowHr {
            get {
                return ResourceManager.GetString("MarkupDialogRowHr", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowHrValue {
            get {
                return ResourceManager.GetString("MarkupDialogRowHrValue", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowImage {
            get {
                return ResourceManager.GetString("MarkupDialogRowImage", resourceCulture);
            }
        }
        
        /// <summary>
        /// This row has one combined FrontAndBack entry instead of separate Front and Back entries.
        /// The same holds for the Ruby row.
        /// </summary>
        public static string MarkupDialogRowImageFrontAndBack {
            get {
                return ResourceManager.GetString("MarkupDialogRowImageFrontAndBack", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowList {
            get {
                return ResourceManager.GetString("MarkupDialogRowList", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowListFront {
            get {
                return ResourceManager.GetString("MarkupDialogRowListFront", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowNormalPage {
            get {
                return ResourceManager.GetString("MarkupDialogRowNormalPage", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowNormalPageFront {
            get {
                return ResourceManager.GetString("MarkupDialogRowNormalPageFront", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowPageBack {
            get {
                return ResourceManager.GetString("MarkupDialogRowPageBack", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowRuby {
            get {
                return ResourceManager.GetString("MarkupDialogRowRuby", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowRubyFrontAndBack {
            get {
                return ResourceManager.GetString("MarkupDialogRowRubyFrontAndBack", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowSpecialPage {
            get {
                return ResourceManager.GetString("MarkupDialogRowSpecialPage", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowSpecialPageFront {
            get {
                return ResourceManager.GetString("MarkupDialogRowSpecialPageFront", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowTable {
            get {
                return ResourceManager.GetString("MarkupDialogRowTable", resourceCulture);
            }
        }
        
        public static string MarkupDialogRowTableFront {
            get {
                return ResourceManager.GetString("MarkupDialogRowTableFront", resourceCulture);
            }
        }
        
        public static string MarkupDialogTitle {
            get {
                return ResourceManager.GetString("MarkupDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Message texts are returned unformatted. Any placeholders the resource text contains are
        /// filled in by callers, not here.
        /// </summary>
        public static string MessageConfigurationException {
            get {
                return ResourceManager.GetString("MessageConfigurationException", resourceCulture);
            }
        }
        
        public static string MessageDeleteTableColumn {
            get {
                return ResourceManager.GetString("MessageDeleteTableColumn", resourceCulture);
            }
        }
        
        public static string MessageDeleteTableRow {
            get {
                return ResourceManager.GetString("MessageDeleteTableRow", resourceCulture);
            }
        }
        
        /// <summary>
        /// If no resource set can be found for the requested culture or the neutral fallback,
        /// GetString throws MissingManifestResourceException rather than returning null. If the
        /// entry exists but is not a string, it throws InvalidOperationException. The same applies
        /// to every property in this class.
        /// </summary>
        public static string MessageErrorAsrProperties {
            get {
                return ResourceManager.GetString("MessageErrorAsrProperties", resourceCulture);
            }
        }
        
        public static string MessageErrorAutoRubyRunTime {
            get {
                return ResourceManager.GetString("MessageErrorAutoRubyRunTime", resourceCulture);
            }
        }
        
        public static string MessageErrorAutoSeparatePhraseTextEdit {
            get {
                return ResourceManager.GetString("MessageErrorAutoSeparatePhraseTextEdit", resourceCulture);
            }
        }
        
        public static string MessageErrorBackup {
            get {
                return ResourceManager.GetString("MessageErrorBackup", resourceCulture);
            }
        }
        
        public static string MessageErrorBackupCommit {
            get {
                return ResourceManager.GetString("MessageErrorBackupCommit", resourceCulture);
            }
        }
        
        public static string MessageErrorBackupDelete {
            get {
                return ResourceManager.GetString("MessageErrorBackupDelete", resourceCulture);
            }
        }
        
        public static string MessageErrorBackupOpenProject {
            get {
                return ResourceManager.GetString("MessageErrorBackupOpenProject", resourceCulture);
            }
        }
        
        public static string MessageErrorBindingOfSection {
            get {
                return ResourceManager.GetString("MessageErrorBindingOfSection", resourceCulture);
            }
        }
        
        public static string MessageErrorBookInfoSetting {
            get {
                return ResourceManager.GetString("MessageErrorBookInfoSetting", resourceCulture);
            }
        }
        
        /// <summary>
        /// The BuildBook error messages each have their own key. Callers pick the entry, and this
        /// class applies no grouping or ordering among them.
        /// </summary>
        public static string MessageErrorBuildBook {
            get {
                return ResourceManager.GetString("MessageErrorBuildBook", resourceCulture);
            }
        }
        
        public static string MessageErrorBuildBookAudiofileunjust {
            get {
                return ResourceManager.GetString("MessageErrorBuildBookAudiofileunjust", resourceCulture);
            }
        }
        
        public static string MessageErrorBuildBookDBMismatch {
            get {
                return ResourceManager.GetString("MessageErrorBuildBookDBMismatch", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is a distinct entry under its own key. It is not derived from the entry before it,
        /// so both must exist in the resource file.
        /// </summary>
        public static string MessageErrorBuildBookDBMismatch2 {
            get {
                return ResourceManager.GetString("MessageErrorBuildBookDBMismatch2", resourceCulture);
            }
        }
        
        public static string MessageErrorBuildBookFrameEmpty {
            get {
                return ResourceManager.GetString("MessageErrorBuildBookFrameEmpty", resourceCulture);
            }
        }
        
        public static string MessageErrorBuildBookSkippable {
            get {
                return ResourceManager.GetString("MessageErrorBuildBookSkippable", resourceCulture);
            }
        }
        
        public static string MessageErrorBuildBookTableEmpty {
            get {
                return ResourceManager.GetString("MessageErrorBuildBookTableEmpty", resourceCulture);
            }
        }
        
        public static string MessageErrorBuildBookTableMismatch {
            get {
                return ResourceManager.GetString("MessageErrorBuildBookTableMismatch", resourceCulture);
            }
        }
        
        public static string MessageErrorBuildBookUnfixedPhrase {
            get {
                return ResourceManager.GetString("MessageErrorBuildBookUnfixedPhrase", resourceCulture);
            }
        }
        
        public static string MessageErrorBuildBookValidatorError {
            get {
                return ResourceManager.GetString("MessageErrorBuildBookValidatorError", resourceCulture);
            }
        }
        
        public static string MessageErrorBuildBookValidatorRunTime {
            get {
                return ResourceManager.GetString("MessageErrorBuildBookValidatorRunTime", resourceCulture);
            }
        }
        
        public static string MessageErrorCannotGroupSetup {
            get {
                return ResourceManager.GetString("MessageErrorCannotGroupSetup", resourceCulture);
            }
        }
        
        public static string MessageErrorCannotPageSetup {
            get {
                return ResourceManager.GetString("MessageErrorCannotPageSetup", resourceCulture);
            }
        }
        
        public static string MessageErrorCannotPasteBeforeHeading {
            get {
                return ResourceManager.GetString("MessageErrorCannotPasteBeforeHeading", resourceCulture);
            }
        }
        
        public static string MessageErrorCannotPronSetup {
            get {
                return ResourceManager.GetString("MessageErrorCannotPronSetup", resourceCulture);
            }
        }
        
        public static string MessageErrorCannotPronSetupNonTTSPhrase {
            get {
                return ResourceManager.GetString("MessageErrorCannotPronSetupNonTTSPhrase", resourceCulture);
            }
        }
        
        public static string MessageErrorCannotPronSetupPausePhrase {
            get {
                return ResourceManager.GetString("MessageErrorCannotPronSetupPausePhrase", resourceCulture);
            }
        }
        
        public static string MessageErrorCDSpace {
            get {
                return ResourceManager.GetString("MessageErrorCDSpace", resourceCulture);
            }
        }
        
        public static string MessageErrorCDWrite {
            get {
                return ResourceManager.GetString("MessageErrorCDWrite", resourceCulture);
            }
        }
        
        public static string MessageErrorCleanup {
            get {
                return ResourceManager.GetString("MessageErrorCleanup", resourceCulture);
            }
        }
        
        public static string MessageErrorCleanupWorkspace {
            get {
                return ResourceManager.GetString("MessageErrorCleanupWorkspace", resourceCulture);
            }
        }
        
        public static string MessageErrorContainsProjectFolder {
            get {
                return ResourceManager.GetString("MessageErrorContainsProjectFolder", resourceCulture);
            }
        }
        
        public static string MessageErrorCopyHtmlFile {
            get {
                return ResourceManager.GetString("MessageErrorCopyHtmlFile", resourceCulture);
            }
        }
        
        public static string MessageErrorCreatePhrase {
            get {
                return ResourceManager.GetString("MessageErrorCreatePhrase", resourceCulture);
            }
        }
        
        public static string MessageErrorCreatePhraseTextEdit {
            get {
                return ResourceManager.GetString("MessageErrorCreatePhraseTextEdit", resourceCulture);
            }
        }
        
        public static string MessageErrorCreateSection {
            get {
                return ResourceManager.GetString("MessageErrorCreateSection", resourceCulture);
            }
        }
        
        public static string MessageErrorDeleteDirectory {
            get {
                return ResourceManager.GetString("MessageErrorDeleteDirectory", resourceCulture);
            }
        }
        
        public static string MessageErrorDeleteImage {
            get {
                return ResourceManager.GetString("MessageErrorDeleteImage", resourceCulture);
            }
        }
        
        public static string MessageErrorDeletePhraseTextEdit {
            get {
                return ResourceManager.GetString("MessageErrorDeletePhraseTextEdit", resourceCulture);
            }
        }
        
        public static string MessageErrorDeleteSection {
            get {
                return ResourceManager.GetString("MessageErrorDeleteSection", resourceCulture);
            }
        }
        
        public static string MessageErrorDuplicateStartup {
            get {
                return ResourceManager.GetString("MessageErrorDuplicateStartup", resourceCulture);
            }
        }
        
        public static string MessageErrorEditImage {
            get {
                return ResourceManager.GetString("MessageErrorEditImage", resourceCulture);
            }
        }
        
        public static string MessageErrorException {
            get {
                return ResourceManager.GetString("MessageErrorException", resourceCulture);
            }
        }
        
        public static string MessageErrorExportFile {
            get {
                return ResourceManager.GetString("MessageErrorExportFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ID variant is a separate key from MessageErrorExportFile. Removing either entry
        /// makes only its own property return null.
        /// </summary>
        public static string MessageErrorExportFileID {
            get {
                return ResourceManager.GetString("MessageErrorExportFileID", resourceCulture);
            }
        }
        
        public static string MessageErrorFailedCreateFolder {
            get {
                return ResourceManager.GetString("MessageErrorFailedCreateFolder", resourceCulture);
            }
        }
        
        public static string MessageErrorFindNotDevice {
            get {
                return ResourceManager.GetString("MessageErrorFindNotDevice", resourceCulture);
            }
        }
        
        public static string MessageErrorIllegalProjectName {
            get {
                return ResourceManager.GetString("MessageErrorIllegalProjectName", resourceCulture);
            }
        }
        
        public static string MessageErrorImportFile {
            get {
                return ResourceManager.GetString("MessageErrorImportFile", resourceCulture);
            }
        }
        
        public static string MessageErrorImportFileAudio {
            get {
                return ResourceManager.GetString("MessageErrorImportFileAudio", resourceCulture);
            }
        }
        
        public static string MessageErrorImportFileEmpty {
            get {
                return ResourceManager.GetString("MessageErrorImportFileEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like the other ImportFile messages, this entry holds only text. Any limit it refers to
        /// is enforced elsewhere, and this class holds no number for it.
        /// </summary>
        public static string MessageErrorImportFileLimit {
            get {
                return ResourceManager.GetString("MessageErrorImportFileLimit", resourceCulture);
            }
        }
        
        public static string MessageErrorImportFileNotExists {
            get {
                return ResourceManager.GetString("MessageErrorImportFileNotExists", resourceCulture);
            }
        }
        
        public static string MessageErrorImportFileType {
            get {
                return ResourceManager.GetString("MessageErrorImportFileType", resourceCulture);
            }
        }
        
        public static string MessageErrorImportFileVersion {
            get {
                return ResourceManager.GetString("MessageErrorImportFileVersion", resourceCulture);
            }
        }
        
        public static string MessageErrorImportImage {
            get {
                return ResourceManager.GetString("MessageErrorImportImage", resourceCulture);
            }
        }
        
        public static string MessageErrorImportOpfFile {
            get {
                return ResourceManager.GetString("MessageErrorImportOpfFile", resourceCulture);
            }
        }
        
        public static string MessageErrorImportText {
            get {
                return ResourceManager.GetString("MessageErrorImportText", resourceCulture);
            }
        }
    }
}
