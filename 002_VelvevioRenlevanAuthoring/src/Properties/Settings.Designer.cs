namespace Velvevio.Renlevan.Authoring.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.4.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AppData")]
        public string AppDataPath {
            get {
                return ((string)(this["AppDataPath"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int Authentication {
            get {
                return ((int)(this["Authentication"]));
            }
            set {
                this["Authentication"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Authentication")]
        public string AuthenticationRegistryKey {
            get {
                return ((string)(this["AuthenticationRegistryKey"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("65001")]
        public int BuildBook202CharSet {
            get {
                return ((int)(this["BuildBook202CharSet"]));
            }
            set {
                this["BuildBook202CharSet"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("65001")]
        public int BuildBook202CharSet_Ar {
            get {
                return ((int)(this["BuildBook202CharSet_Ar"]));
            }
            set {
                this["BuildBook202CharSet_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("65001")]
        public int BuildBook202CharSet_En {
            get {
                return ((int)(this["BuildBook202CharSet_En"]));
            }
            set {
                this["BuildBook202CharSet_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool BuildBook202Xhtml11 {
            get {
                return ((bool)(this["BuildBook202Xhtml11"]));
            }
            set {
                this["BuildBook202Xhtml11"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool BuildBookAllRubyOutput {
            get {
                return ((bool)(this["BuildBookAllRubyOutput"]));
            }
            set {
                this["BuildBookAllRubyOutput"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int BuildBookAudioType {
            get {
                return ((int)(this["BuildBookAudioType"]));
            }
            set {
                this["BuildBookAudioType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int BuildBookDaisyType {
            get {
                return ((int)(this["BuildBookDaisyType"]));
            }
            set {
                this["BuildBookDaisyType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int BuildBookDivideText {
            get {
                return ((int)(this["BuildBookDivideText"]));
            }
            set {
                this["BuildBookDivideText"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool BuildBookNoRubyOutput {
            get {
                return ((bool)(this["BuildBookNoRubyOutput"]));
            }
            set {
                this["BuildBookNoRubyOutput"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool BuildBookOriginalRubyOutput {
            get {
                return ((bool)(this["BuildBookOriginalRubyOutput"]));
            }
            set {
                this["BuildBookOriginalRubyOutput"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        public int CommaWait {
            get {
                return ((int)(this["CommaWait"]));
            }
            set {
                this["CommaWait"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CopyFilePath {
            get {
                return ((string)(this["CopyFilePath"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CryptKEY {
            get {
                return ((string)(this["CryptKEY"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultBookInfoCreators {
            get {
                return ((string)(this["DefaultBookInfoCreators"]));
            }
            set {
                this["DefaultBookInfoCreators"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultBookInfoDate {
            get {
                return ((string)(this["DefaultBookInfoDate"]));
            }
            set {
                this["DefaultBookInfoDate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultBookInfoIsbn {
            get {
                return ((string)(this["DefaultBookInfoIsbn"]));
            }
            set {
                this["DefaultBookInfoIsbn"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultBookInfoLanguage {
            get {
                return ((string)(this["DefaultBookInfoLanguage"]));
            }
            set {
                this["DefaultBookInfoLanguage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultBookInfoLanguage_Ar {
            get {
                return ((string)(this["DefaultBookInfoLanguage_Ar"]));
            }
            set {
                this["DefaultBookInfoLanguage_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultBookInfoLanguage_En {
            get {
                return ((string)(this["DefaultBookInfoLanguage_En"]));
            }
            set {
                this["DefaultBookInfoLanguage_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultBookInfoNarrator {
            get {
                return ((string)(this["DefaultBookInfoNarrator"]));
            }
            set {
                this["DefaultBookInfoNarrator"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultBookInfoPublisher {
            get {
                return ((string)(this["DefaultBookInfoPublisher"]));
            }
            set {
                this["DefaultBookInfoPublisher"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultBookInfoSourceDate {
            get {
                return ((string)(this["DefaultBookInfoSourceDate"]));
            }
            set {
                this["DefaultBookInfoSourceDate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultBookInfoSourcePublisher {
            get {
                return ((string)(this["DefaultBookInfoSourcePublisher"]));
            }
            set {
                this["DefaultBookInfoSourcePublisher"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultBookInfoTitle {
            get {
                return ((string)(this["DefaultBookInfoTitle"]));
            }
            set {
                this["DefaultBookInfoTitle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ＭＳ ゴシック")]
        public string DefaultFontFamily {
            get {
                return ((string)(this["DefaultFontFamily"]));
            }
            set {
                this["DefaultFontFamily"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("見出し")]
        public string DefaultHeadingText {
            get {
                return ((string)(this["DefaultHeadingText"]));
            }
            set {
                this["DefaultHeadingText"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("フレーズ")]
        public string DefaultPhraseText {
            get {
                return ((string)(this["DefaultPhraseText"]));
            }
            set {
                this["DefaultPhraseText"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<layout><splitPane location=""DockedLeft"" width=""250"" height=""NaN""><contentPane name=""projectWindow"" visibility=""Visible"" /><contentPane name=""sectionWindow"" visibility=""Visible"" /><contentPane name=""pageSkippableWindow"" visibility=""Visible"" /></splitPane><splitPane location=""DockedRight"" width=""250"" height=""NaN""><contentPane name=""phraseWindow"" visibility=""Visible"" /><contentPane name=""levelMeterWindow"" visibility=""Visible"" /></splitPane></layout>")]
        public string DefaultWindowSetting {
            get {
                return ((string)(this["DefaultWindowSetting"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DefaultWorkSpaceType {
            get {
                return ((bool)(this["DefaultWorkSpaceType"]));
            }
            set {
                this["DefaultWorkSpaceType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DicPath {
            get {
                return ((string)(this["DicPath"]));
            }
            set {
                this["DicPath"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("50")]
        public int EnglishSentenceJudgmentValue {
            get {
                return ((int)(this["EnglishSentenceJudgmentValue"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int FormatVersion {
            get {
                return ((int)(this["FormatVersion"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public int HeadLineWait {
            get {
                return ((int)(this["HeadLineWait"]));
            }
            set {
                this["HeadLineWait"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int InputLanguage {
            get {
                return ((int)(this["InputLanguage"]));
            }
            set {
                this["InputLanguage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsAutoPlay {
            get {
                return ((bool)(this["IsAutoPlay"]));
            }
            set {
                this["IsAutoPlay"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsBuildWarningHidden {
            get {
                return ((bool)(this["IsBuildWarningHidden"]));
            }
            set {
                this["IsBuildWarningHidden"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsCleanupAll {
            get {
                return ((bool)(this["IsCleanupAll"]));
            }
            set {
                this["IsCleanupAll"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsConvertIndent {
            get {
                return ((bool)(this["IsConvertIndent"]));
            }
            set {
                this["IsConvertIndent"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsCopyFile {
            get {
                return ((bool)(this["IsCopyFile"]));
            }
            set {
                this["IsCopyFile"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsCreateSection {
            get {
                return ((bool)(this["IsCreateSection"]));
            }
            set {
                this["IsCreateSection"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsDispConfChangePastePos {
            get {
                return ((bool)(this["IsDispConfChangePastePos"]));
            }
            set {
                this["IsDispConfChangePastePos"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsDispConfSynchronizedSinglePhrase {
            get {
                return ((bool)(this["IsDispConfSynchronizedSinglePhrase"]));
            }
            set {
                this["IsDispConfSynchronizedSinglePhrase"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsEasyMode {
            get {
                return ((bool)(this["IsEasyMode"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsEditDaisy2 {
            get {
                return ((bool)(this["IsEditDaisy2"]));
            }
            set {
                this["IsEditDaisy2"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsEditDaisy3 {
            get {
                return ((bool)(this["IsEditDaisy3"]));
            }
            set {
                this["IsEditDaisy3"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsEditEpub3 {
            get {
                return ((bool)(this["IsEditEpub3"]));
            }
            set {
                this["IsEditEpub3"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsExecQAPlayer {
            get {
                return ((bool)(this["IsExecQAPlayer"]));
            }
            set {
                this["IsExecQAPlayer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsImageCaptionUp {
            get {
                return ((bool)(this["IsImageCaptionUp"]));
            }
            set {
                this["IsImageCaptionUp"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsImportConvertIndent {
            get {
                return ((bool)(this["IsImportConvertIndent"]));
            }
            set {
                this["IsImportConvertIndent"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsMonoRubyMode {
            get {
                return ((bool)(this["IsMonoRubyMode"]));
            }
            set {
                this["IsMonoRubyMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsMovePhraseTop {
            get {
                return ((bool)(this["IsMovePhraseTop"]));
            }
            set {
                this["IsMovePhraseTop"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsOpenFolder {
            get {
                return ((bool)(this["IsOpenFolder"]));
            }
            set {
                this["IsOpenFolder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsPageHidden {
            get {
                return ((bool)(this["IsPageHidden"]));
            }
            set {
                this["IsPageHidden"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsPasteAtCursor {
            get {
                return ((bool)(this["IsPasteAtCursor"]));
            }
            set {
                this["IsPasteAtCursor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsPasteConvertIndent {
            get {
                return ((bool)(this["IsPasteConvertIndent"]));
            }
            set {
                this["IsPasteConvertIndent"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsPhraseRuby {
            get {
                return ((bool)(this["IsPhraseRuby"]));
            }
            set {
                this["IsPhraseRuby"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsProjectAutoRuby {
            get {
                return ((bool)(this["IsProjectAutoRuby"]));
            }
            set {
                this["IsProjectAutoRuby"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsProjectManagerOpen {
            get {
                return ((bool)(this["IsProjectManagerOpen"]));
            }
            set {
                this["IsProjectManagerOpen"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsRightToLeftMode {
            get {
                return ((bool)(this["IsRightToLeftMode"]));
            }
            set {
                this["IsRightToLeftMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsTableCaptionUp {
            get {
                return ((bool)(this["IsTableCaptionUp"]));
            }
            set {
                this["IsTableCaptionUp"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsTextuallyRubyMode {
            get {
                return ((bool)(this["IsTextuallyRubyMode"]));
            }
            set {
                this["IsTextuallyRubyMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsTransferFile {
            get {
                return ((bool)(this["IsTransferFile"]));
            }
            set {
                this["IsTransferFile"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsTtsAnnotation {
            get {
                return ((bool)(this["IsTtsAnnotation"]));
            }
            set {
                this["IsTtsAnnotation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsTtsLinenum {
            get {
                return ((bool)(this["IsTtsLinenum"]));
            }
            set {
                this["IsTtsLinenum"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsTtsNote {
            get {
                return ((bool)(this["IsTtsNote"]));
            }
            set {
                this["IsTtsNote"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsTtsNoteref {
            get {
                return ((bool)(this["IsTtsNoteref"]));
            }
            set {
                this["IsTtsNoteref"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsTtsPageFront {
            get {
                return ((bool)(this["IsTtsPageFront"]));
            }
            set {
                this["IsTtsPageFront"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsTtsPageNormal {
            get {
                return ((bool)(this["IsTtsPageNormal"]));
            }
            set {
                this["IsTtsPageNormal"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsTtsPageSpecial {
            get {
                return ((bool)(this["IsTtsPageSpecial"]));
            }
            set {
                this["IsTtsPageSpecial"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsTtsPause100ms {
            get {
                return ((bool)(this["IsTtsPause100ms"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsTtsProdnote {
            get {
                return ((bool)(this["IsTtsProdnote"]));
            }
            set {
                this["IsTtsProdnote"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsTtsSidebar {
            get {
                return ((bool)(this["IsTtsSidebar"]));
            }
            set {
                this["IsTtsSidebar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsVerticalMode {
            get {
                return ((bool)(this["IsVerticalMode"]));
            }
            set {
                this["IsVerticalMode"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsVoiceRecogLongVowel {
            get {
                return ((bool)(this["IsVoiceRecogLongVowel"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsVoiceRecogNewSequence {
            get {
                return ((bool)(this["IsVoiceRecogNewSequence"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsVoiceRecogSmallKana {
            get {
                return ((bool)(this["IsVoiceRecogSmallKana"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int ItemizationNestMax {
            get {
                return ((int)(this["ItemizationNestMax"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int JoinCellColumValue {
            get {
                return ((int)(this["JoinCellColumValue"]));
            }
            set {
                this["JoinCellColumValue"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int JoinCellRowValue {
            get {
                return ((int)(this["JoinCellRowValue"]));
            }
            set {
                this["JoinCellRowValue"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("260")]
        public int MAX_PATH {
            get {
                return ((int)(this["MAX_PATH"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int MaxBackupCount {
            get {
                return ((int)(this["MaxBackupCount"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000000")]
        public int MaxPasteTextLen {
            get {
                return ((int)(this["MaxPasteTextLen"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int MaxUndoStackSize {
            get {
                return ((int)(this["MaxUndoStackSize"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string NormalSapiVoice {
            get {
                return ((string)(this["NormalSapiVoice"]));
            }
            set {
                this["NormalSapiVoice"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int NormalVoiceType {
            get {
                return ((int)(this["NormalVoiceType"]));
            }
            set {
                this["NormalVoiceType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int OcrComparDialogImageViewRation {
            get {
                return ((int)(this["OcrComparDialogImageViewRation"]));
            }
            set {
                this["OcrComparDialogImageViewRation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public double OcrComparDialogTextViewFontSize {
            get {
                return ((double)(this["OcrComparDialogTextViewFontSize"]));
            }
            set {
                this["OcrComparDialogTextViewFontSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OrganizationName {
            get {
                return ((string)(this["OrganizationName"]));
            }
            set {
                this["OrganizationName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PDFViewerFrameStartOrder {
            get {
                return ((bool)(this["PDFViewerFrameStartOrder"]));
            }
            set {
                this["PDFViewerFrameStartOrder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSeparateCharIsAfterWord {
            get {
                return ((bool)(this["PasteSeparateCharIsAfterWord"]));
            }
            set {
                this["PasteSeparateCharIsAfterWord"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSeparateCharIsAfterWord_Ar {
            get {
                return ((bool)(this["PasteSeparateCharIsAfterWord_Ar"]));
            }
            set {
                this["PasteSeparateCharIsAfterWord_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PasteSeparateCharIsCarriageReturn {
            get {
                return ((bool)(this["PasteSeparateCharIsCarriageReturn"]));
            }
            set {
                this["PasteSeparateCharIsCarriageReturn"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PasteSeparateCharIsCarriageReturn_Ar {
            get {
                return ((bool)(this["PasteSeparateCharIsCarriageReturn_Ar"]));
            }
            set {
                this["PasteSeparateCharIsCarriageReturn_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PasteSeparateCharIsCarriageReturn_En {
            get {
                return ((bool)(this["PasteSeparateCharIsCarriageReturn_En"]));
            }
            set {
                this["PasteSeparateCharIsCarriageReturn_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSeparateCharIsComma {
            get {
                return ((bool)(this["PasteSeparateCharIsComma"]));
            }
            set {
                this["PasteSeparateCharIsComma"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSeparateCharIsComma_Ar {
            get {
                return ((bool)(this["PasteSeparateCharIsComma_Ar"]));
            }
            set {
                this["PasteSeparateCharIsComma_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSeparateCharIsComma_En {
            get {
                return ((bool)(this["PasteSeparateCharIsComma_En"]));
            }
            set {
                this["PasteSeparateCharIsComma_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSeparateCharIsFreeWord {
            get {
                return ((bool)(this["PasteSeparateCharIsFreeWord"]));
            }
            set {
                this["PasteSeparateCharIsFreeWord"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSeparateCharIsFreeWord_Ar {
            get {
                return ((bool)(this["PasteSeparateCharIsFreeWord_Ar"]));
            }
            set {
                this["PasteSeparateCharIsFreeWord_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSeparateCharIsFreeWord_En {
            get {
                return ((bool)(this["PasteSeparateCharIsFreeWord_En"]));
            }
            set {
                this["PasteSeparateCharIsFreeWord_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSeparateCharIsFullSpace {
            get {
                return ((bool)(this["PasteSeparateCharIsFullSpace"]));
            }
            set {
                this["PasteSeparateCharIsFullSpace"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PasteSeparateCharIsFullStop {
            get {
                return ((bool)(this["PasteSeparateCharIsFullStop"]));
            }
            set {
                this["PasteSeparateCharIsFullStop"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PasteSeparateCharIsFullStop_Ar {
            get {
                return ((bool)(this["PasteSeparateCharIsFullStop_Ar"]));
            }
            set {
                this["PasteSeparateCharIsFullStop_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PasteSeparateCharIsPeriod {
            get {
                return ((bool)(this["PasteSeparateCharIsPeriod"]));
            }
            set {
                this["PasteSeparateCharIsPeriod"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PasteSeparateCharIsPeriod_Ar {
            get {
                return ((bool)(this["PasteSeparateCharIsPeriod_Ar"]));
            }
            set {
                this["PasteSeparateCharIsPeriod_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PasteSeparateCharIsPeriod_En {
            get {
                return ((bool)(this["PasteSeparateCharIsPeriod_En"]));
            }
            set {
                this["PasteSeparateCharIsPeriod_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSeparateCharIsSpace {
            get {
                return ((bool)(this["PasteSeparateCharIsSpace"]));
            }
            set {
                this["PasteSeparateCharIsSpace"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSeparateCharIsSpace_Ar {
            get {
                return ((bool)(this["PasteSeparateCharIsSpace_Ar"]));
            }
            set {
                this["PasteSeparateCharIsSpace_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSeparateCharIsSpace_En {
            get {
                return ((bool)(this["PasteSeparateCharIsSpace_En"]));
            }
            set {
                this["PasteSeparateCharIsSpace_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSeparateCharIsTab {
            get {
                return ((bool)(this["PasteSeparateCharIsTab"]));
            }
            set {
                this["PasteSeparateCharIsTab"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSeparateCharIsTab_Ar {
            get {
                return ((bool)(this["PasteSeparateCharIsTab_Ar"]));
            }
            set {
                this["PasteSeparateCharIsTab_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSeparateCharIsTab_En {
            get {
                return ((bool)(this["PasteSeparateCharIsTab_En"]));
            }
            set {
                this["PasteSeparateCharIsTab_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PasteSeparateFreeChar {
            get {
                return ((string)(this["PasteSeparateFreeChar"]));
            }
            set {
                this["PasteSeparateFreeChar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PasteSeparateFreeChar_Ar {
            get {
                return ((string)(this["PasteSeparateFreeChar_Ar"]));
            }
            set {
                this["PasteSeparateFreeChar_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PasteSeparateFreeChar_En {
            get {
                return ((string)(this["PasteSeparateFreeChar_En"]));
            }
            set {
                this["PasteSeparateFreeChar_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSettingMonoRuby {
            get {
                return ((bool)(this["PasteSettingMonoRuby"]));
            }
            set {
                this["PasteSettingMonoRuby"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSettingOriginalRuby {
            get {
                return ((bool)(this["PasteSettingOriginalRuby"]));
            }
            set {
                this["PasteSettingOriginalRuby"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PasteSettingRuby {
            get {
                return ((int)(this["PasteSettingRuby"]));
            }
            set {
                this["PasteSettingRuby"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSettingStyleBold {
            get {
                return ((bool)(this["PasteSettingStyleBold"]));
            }
            set {
                this["PasteSettingStyleBold"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSettingStyleItalic {
            get {
                return ((bool)(this["PasteSettingStyleItalic"]));
            }
            set {
                this["PasteSettingStyleItalic"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSettingStyleRuby {
            get {
                return ((bool)(this["PasteSettingStyleRuby"]));
            }
            set {
                this["PasteSettingStyleRuby"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PasteSettingStyleUnderline {
            get {
                return ((bool)(this["PasteSettingStyleUnderline"]));
            }
            set {
                this["PasteSettingStyleUnderline"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public int PauseLong {
            get {
                return ((int)(this["PauseLong"]));
            }
            set {
                this["PauseLong"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("500")]
        public int PauseShort {
            get {
                return ((int)(this["PauseShort"]));
            }
            set {
                this["PauseShort"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfImportMonoRuby {
            get {
                return ((bool)(this["PdfImportMonoRuby"]));
            }
            set {
                this["PdfImportMonoRuby"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfImportSeparateCharIsAfterWord {
            get {
                return ((bool)(this["PdfImportSeparateCharIsAfterWord"]));
            }
            set {
                this["PdfImportSeparateCharIsAfterWord"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfImportSeparateCharIsAfterWord_Ar {
            get {
                return ((bool)(this["PdfImportSeparateCharIsAfterWord_Ar"]));
            }
            set {
                this["PdfImportSeparateCharIsAfterWord_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PdfImportSeparateCharIsCarriageReturn {
            get {
                return ((bool)(this["PdfImportSeparateCharIsCarriageReturn"]));
            }
            set {
                this["PdfImportSeparateCharIsCarriageReturn"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PdfImportSeparateCharIsCarriageReturn_Ar {
            get {
                return ((bool)(this["PdfImportSeparateCharIsCarriageReturn_Ar"]));
            }
            set {
                this["PdfImportSeparateCharIsCarriageReturn_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PdfImportSeparateCharIsCarriageReturn_En {
            get {
                return ((bool)(this["PdfImportSeparateCharIsCarriageReturn_En"]));
            }
            set {
                this["PdfImportSeparateCharIsCarriageReturn_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfImportSeparateCharIsComma {
            get {
                return ((bool)(this["PdfImportSeparateCharIsComma"]));
            }
            set {
                this["PdfImportSeparateCharIsComma"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfImportSeparateCharIsComma_Ar {
            get {
                return ((bool)(this["PdfImportSeparateCharIsComma_Ar"]));
            }
            set {
                this["PdfImportSeparateCharIsComma_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfImportSeparateCharIsComma_En {
            get {
                return ((bool)(this["PdfImportSeparateCharIsComma_En"]));
            }
            set {
                this["PdfImportSeparateCharIsComma_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfImportSeparateCharIsFreeWord {
            get {
                return ((bool)(this["PdfImportSeparateCharIsFreeWord"]));
            }
            set {
                this["PdfImportSeparateCharIsFreeWord"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfImportSeparateCharIsFreeWord_Ar {
            get {
                return ((bool)(this["PdfImportSeparateCharIsFreeWord_Ar"]));
            }
            set {
                this["PdfImportSeparateCharIsFreeWord_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfImportSeparateCharIsFreeWord_En {
            get {
                return ((bool)(this["PdfImportSeparateCharIsFreeWord_En"]));
            }
            set {
                this["PdfImportSeparateCharIsFreeWord_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfImportSeparateCharIsFullSpace {
            get {
                return ((bool)(this["PdfImportSeparateCharIsFullSpace"]));
            }
            set {
                this["PdfImportSeparateCharIsFullSpace"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PdfImportSeparateCharIsFullStop {
            get {
                return ((bool)(this["PdfImportSeparateCharIsFullStop"]));
            }
            set {
                this["PdfImportSeparateCharIsFullStop"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PdfImportSeparateCharIsFullStop_Ar {
            get {
                return ((bool)(this["PdfImportSeparateCharIsFullStop_Ar"]));
            }
            set {
                this["PdfImportSeparateCharIsFullStop_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PdfImportSeparateCharIsPeriod {
            get {
                return ((bool)(this["PdfImportSeparateCharIsPeriod"]));
            }
            set {
                this["PdfImportSeparateCharIsPeriod"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PdfImportSeparateCharIsPeriod_Ar {
            get {
                return ((bool)(this["PdfImportSeparateCharIsPeriod_Ar"]));
            }
            set {
                this["PdfImportSeparateCharIsPeriod_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PdfImportSeparateCharIsPeriod_En {
            get {
                return ((bool)(this["PdfImportSeparateCharIsPeriod_En"]));
            }
            set {
                this["PdfImportSeparateCharIsPeriod_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfImportSeparateCharIsSpace {
            get {
                return ((bool)(this["PdfImportSeparateCharIsSpace"]));
            }
            set {
                this["PdfImportSeparateCharIsSpace"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfImportSeparateCharIsSpace_Ar {
            get {
                return ((bool)(this["PdfImportSeparateCharIsSpace_Ar"]));
            }
            set {
                this["PdfImportSeparateCharIsSpace_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfImportSeparateCharIsSpace_En {
            get {
                return ((bool)(this["PdfImportSeparateCharIsSpace_En"]));
            }
            set {
                this["PdfImportSeparateCharIsSpace_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfImportSeparateCharIsTab {
            get {
                return ((bool)(this["PdfImportSeparateCharIsTab"]));
            }
            set {
                this["PdfImportSeparateCharIsTab"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PdfImportSeparateCharIsTabEnabled {
            get {
                return ((bool)(this["PdfImportSeparateCharIsTabEnabled"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfImportSeparateCharIsTab_Ar {
            get {
                return ((bool)(this["PdfImportSeparateCharIsTab_Ar"]));
            }
            set {
                this["PdfImportSeparateCharIsTab_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfImportSeparateCharIsTab_En {
            get {
                return ((bool)(this["PdfImportSeparateCharIsTab_En"]));
            }
            set {
                this["PdfImportSeparateCharIsTab_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PdfImportSeparateFreeChar {
            get {
                return ((string)(this["PdfImportSeparateFreeChar"]));
            }
            set {
                this["PdfImportSeparateFreeChar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PdfImportSeparateFreeChar_Ar {
            get {
                return ((string)(this["PdfImportSeparateFreeChar_Ar"]));
            }
            set {
                this["PdfImportSeparateFreeChar_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PdfImportSeparateFreeChar_En {
            get {
                return ((string)(this["PdfImportSeparateFreeChar_En"]));
            }
            set {
                this["PdfImportSeparateFreeChar_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PdfManageDialogIsInitDialogOpen {
            get {
                return ((bool)(this["PdfManageDialogIsInitDialogOpen"]));
            }
            set {
                this["PdfManageDialogIsInitDialogOpen"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfManageDialogIsInitOpenfile {
            get {
                return ((bool)(this["PdfManageDialogIsInitOpenfile"]));
            }
            set {
                this["PdfManageDialogIsInitOpenfile"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"<layout><splitPane location=""DockedLeft"" width=""NaN"" height=""NaN""><contentPane name=""importAreaList"" visibility=""Visible"" /></splitPane><splitPane location=""DockedLeft"" width=""NaN"" height=""NaN""><contentPane name=""thumbnailView"" visibility=""Visible"" /></splitPane><splitPane location=""DockedRight"" width=""NaN"" height=""NaN""><contentPane name=""fileView"" visibility=""Visible"" /></splitPane></layout>")]
        public string PdfViewerDefaultWindowSetting {
            get {
                return ((string)(this["PdfViewerDefaultWindowSetting"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Visible")]
        public string PdfViewerFileViewWindowVisibilityName {
            get {
                return ((string)(this["PdfViewerFileViewWindowVisibilityName"]));
            }
            set {
                this["PdfViewerFileViewWindowVisibilityName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("200")]
        public int PdfViewerImageDpi {
            get {
                return ((int)(this["PdfViewerImageDpi"]));
            }
            set {
                this["PdfViewerImageDpi"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Visible")]
        public string PdfViewerImportAreaWindowVisibilityName {
            get {
                return ((string)(this["PdfViewerImportAreaWindowVisibilityName"]));
            }
            set {
                this["PdfViewerImportAreaWindowVisibilityName"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfViewerIsCoverAnother {
            get {
                return ((bool)(this["PdfViewerIsCoverAnother"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfViewerIsDoublePage {
            get {
                return ((bool)(this["PdfViewerIsDoublePage"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfViewerIsFrameDisp {
            get {
                return ((bool)(this["PdfViewerIsFrameDisp"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfViewerIsHilight {
            get {
                return ((bool)(this["PdfViewerIsHilight"]));
            }
            set {
                this["PdfViewerIsHilight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfViewerIsRecognizeOCR {
            get {
                return ((bool)(this["PdfViewerIsRecognizeOCR"]));
            }
            set {
                this["PdfViewerIsRecognizeOCR"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfViewerIsRecognizeOCR_Ar {
            get {
                return ((bool)(this["PdfViewerIsRecognizeOCR_Ar"]));
            }
            set {
                this["PdfViewerIsRecognizeOCR_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfViewerIsRecognizeOCR_En {
            get {
                return ((bool)(this["PdfViewerIsRecognizeOCR_En"]));
            }
            set {
                this["PdfViewerIsRecognizeOCR_En"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfViewerIsRight {
            get {
                return ((bool)(this["PdfViewerIsRight"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfViewerIsRight_Ar {
            get {
                return ((bool)(this["PdfViewerIsRight_Ar"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfViewerIsRight_En {
            get {
                return ((bool)(this["PdfViewerIsRight_En"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Japanese")]
        public string PdfViewerOcrTextLanguage {
            get {
                return ((string)(this["PdfViewerOcrTextLanguage"]));
            }
            set {
                this["PdfViewerOcrTextLanguage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Arabic")]
        public string PdfViewerOcrTextLanguage_Ar {
            get {
                return ((string)(this["PdfViewerOcrTextLanguage_Ar"]));
            }
            set {
                this["PdfViewerOcrTextLanguage_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("English")]
        public string PdfViewerOcrTextLanguage_En {
            get {
                return ((string)(this["PdfViewerOcrTextLanguage_En"]));
            }
            set {
                this["PdfViewerOcrTextLanguage_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Japanese")]
        public string PdfViewerOcrTextLanguage_Ja {
            get {
                return ((string)(this["PdfViewerOcrTextLanguage_Ja"]));
            }
            set {
                this["PdfViewerOcrTextLanguage_Ja"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int PdfViewerPageLoadCnt {
            get {
                return ((int)(this["PdfViewerPageLoadCnt"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfViewerTestFlg_ImageFld {
            get {
                return ((bool)(this["PdfViewerTestFlg_ImageFld"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfViewerTestFlg_OcrDebug {
            get {
                return ((bool)(this["PdfViewerTestFlg_OcrDebug"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Visible")]
        public string PdfViewerThumbnailWindowVisibilityName {
            get {
                return ((string)(this["PdfViewerThumbnailWindowVisibilityName"]));
            }
            set {
                this["PdfViewerThumbnailWindowVisibilityName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfViewerUserQATIsMinimum {
            get {
                return ((bool)(this["PdfViewerUserQATIsMinimum"]));
            }
            set {
                this["PdfViewerUserQATIsMinimum"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PdfViewerUserQATItems {
            get {
                return ((string)(this["PdfViewerUserQATItems"]));
            }
            set {
                this["PdfViewerUserQATItems"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AboveRibbon")]
        public string PdfViewerUserQATLocation {
            get {
                return ((string)(this["PdfViewerUserQATLocation"]));
            }
            set {
                this["PdfViewerUserQATLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PdfViewerUserWindowSetting {
            get {
                return ((string)(this["PdfViewerUserWindowSetting"]));
            }
            set {
                this["PdfViewerUserWindowSetting"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PdfViewerWindow_Bottom {
            get {
                return ((int)(this["PdfViewerWindow_Bottom"]));
            }
            set {
                this["PdfViewerWindow_Bottom"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PdfViewerWindow_Left {
            get {
                return ((int)(this["PdfViewerWindow_Left"]));
            }
            set {
                this["PdfViewerWindow_Left"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PdfViewerWindow_Maximized {
            get {
                return ((bool)(this["PdfViewerWindow_Maximized"]));
            }
            set {
                this["PdfViewerWindow_Maximized"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PdfViewerWindow_Right {
            get {
                return ((int)(this["PdfViewerWindow_Right"]));
            }
            set {
                this["PdfViewerWindow_Right"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PdfViewerWindow_Top {
            get {
                return ((int)(this["PdfViewerWindow_Top"]));
            }
            set {
                this["PdfViewerWindow_Top"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600")]
        public int PeriodWait {
            get {
                return ((int)(this["PeriodWait"]));
            }
            set {
                this["PeriodWait"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double PlaySpeed {
            get {
                return ((double)(this["PlaySpeed"]));
            }
            set {
                this["PlaySpeed"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public double PlayVolume {
            get {
                return ((double)(this["PlayVolume"]));
            }
            set {
                this["PlayVolume"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("VelvevioRenlevanAuthoring")]
        public string ProductName {
            get {
                return ((string)(this["ProductName"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.0.0.0")]
        public string ProductVersion {
            get {
                return ((string)(this["ProductVersion"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int ProjectImportImageRate {
            get {
                return ((int)(this["ProjectImportImageRate"]));
            }
            set {
                this["ProjectImportImageRate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NaN,NaN,NaN,NaN")]
        public string ProjectOpenWindowHeaderWidth {
            get {
                return ((string)(this["ProjectOpenWindowHeaderWidth"]));
            }
            set {
                this["ProjectOpenWindowHeaderWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("400")]
        public double ProjectOpenWindowHeight {
            get {
                return ((double)(this["ProjectOpenWindowHeight"]));
            }
            set {
                this["ProjectOpenWindowHeight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ProjectOpenWindowMaximized {
            get {
                return ((bool)(this["ProjectOpenWindowMaximized"]));
            }
            set {
                this["ProjectOpenWindowMaximized"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600")]
        public double ProjectOpenWindowWidth {
            get {
                return ((double)(this["ProjectOpenWindowWidth"]));
            }
            set {
                this["ProjectOpenWindowWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool QAPlayAllRubyOutput {
            get {
                return ((bool)(this["QAPlayAllRubyOutput"]));
            }
            set {
                this["QAPlayAllRubyOutput"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool QAPlayNoRubyOutput {
            get {
                return ((bool)(this["QAPlayNoRubyOutput"]));
            }
            set {
                this["QAPlayNoRubyOutput"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool QAPlayOriginalRubyOutput {
            get {
                return ((bool)(this["QAPlayOriginalRubyOutput"]));
            }
            set {
                this["QAPlayOriginalRubyOutput"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public double RecordVolume {
            get {
                return ((double)(this["RecordVolume"]));
            }
            set {
                this["RecordVolume"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int RecordingAutoStopType {
            get {
                return ((int)(this["RecordingAutoStopType"]));
            }
            set {
                this["RecordingAutoStopType"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("000080")]
        public string RecordingBackColor {
            get {
                return ((string)(this["RecordingBackColor"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("104857600")]
        public long RecordingDiskMinSize {
            get {
                return ((long)(this["RecordingDiskMinSize"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RecordingExecAnnotation {
            get {
                return ((bool)(this["RecordingExecAnnotation"]));
            }
            set {
                this["RecordingExecAnnotation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RecordingExecLineNumber {
            get {
                return ((bool)(this["RecordingExecLineNumber"]));
            }
            set {
                this["RecordingExecLineNumber"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RecordingExecNote {
            get {
                return ((bool)(this["RecordingExecNote"]));
            }
            set {
                this["RecordingExecNote"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RecordingExecNoteref {
            get {
                return ((bool)(this["RecordingExecNoteref"]));
            }
            set {
                this["RecordingExecNoteref"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RecordingExecPageFront {
            get {
                return ((bool)(this["RecordingExecPageFront"]));
            }
            set {
                this["RecordingExecPageFront"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RecordingExecPageNormal {
            get {
                return ((bool)(this["RecordingExecPageNormal"]));
            }
            set {
                this["RecordingExecPageNormal"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RecordingExecPageSpecial {
            get {
                return ((bool)(this["RecordingExecPageSpecial"]));
            }
            set {
                this["RecordingExecPageSpecial"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RecordingExecProdnote {
            get {
                return ((bool)(this["RecordingExecProdnote"]));
            }
            set {
                this["RecordingExecProdnote"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RecordingExecSidebar {
            get {
                return ((bool)(this["RecordingExecSidebar"]));
            }
            set {
                this["RecordingExecSidebar"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("FFFFFF")]
        public string RecordingForeColor {
            get {
                return ((string)(this["RecordingForeColor"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RecordingIsDcOffsetCut {
            get {
                return ((bool)(this["RecordingIsDcOffsetCut"]));
            }
            set {
                this["RecordingIsDcOffsetCut"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RecordingIsPlayingMute {
            get {
                return ((bool)(this["RecordingIsPlayingMute"]));
            }
            set {
                this["RecordingIsPlayingMute"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RecordingIsSpeechRecognization {
            get {
                return ((bool)(this["RecordingIsSpeechRecognization"]));
            }
            set {
                this["RecordingIsSpeechRecognization"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RecordingIsVoiceStartTiming {
            get {
                return ((bool)(this["RecordingIsVoiceStartTiming"]));
            }
            set {
                this["RecordingIsVoiceStartTiming"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int RecordingManualRangeType {
            get {
                return ((int)(this["RecordingManualRangeType"]));
            }
            set {
                this["RecordingManualRangeType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int RecordingNoiseLevelType {
            get {
                return ((int)(this["RecordingNoiseLevelType"]));
            }
            set {
                this["RecordingNoiseLevelType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int RecordingSoundBoostType {
            get {
                return ((int)(this["RecordingSoundBoostType"]));
            }
            set {
                this["RecordingSoundBoostType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("400")]
        public int RecordingVoiceLessTime {
            get {
                return ((int)(this["RecordingVoiceLessTime"]));
            }
            set {
                this["RecordingVoiceLessTime"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RestrictedTTS")]
        public string RestrictedTTSRegistryKey {
            get {
                return ((string)(this["RestrictedTTSRegistryKey"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RestrictedTtsFunction {
            get {
                return ((bool)(this["RestrictedTtsFunction"]));
            }
            set {
                this["RestrictedTtsFunction"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RubySpeechDialogAutoOpen {
            get {
                return ((bool)(this["RubySpeechDialogAutoOpen"]));
            }
            set {
                this["RubySpeechDialogAutoOpen"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RubySpeechDialogAutoPlayBack {
            get {
                return ((bool)(this["RubySpeechDialogAutoPlayBack"]));
            }
            set {
                this["RubySpeechDialogAutoPlayBack"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RubySpeechDialogAutoReacquire {
            get {
                return ((bool)(this["RubySpeechDialogAutoReacquire"]));
            }
            set {
                this["RubySpeechDialogAutoReacquire"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600")]
        public double RubySpeechDialogHeight {
            get {
                return ((double)(this["RubySpeechDialogHeight"]));
            }
            set {
                this["RubySpeechDialogHeight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1280")]
        public double RubySpeechDialogWidth {
            get {
                return ((double)(this["RubySpeechDialogWidth"]));
            }
            set {
                this["RubySpeechDialogWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool RubySpeechDialogWindowMaximized {
            get {
                return ((bool)(this["RubySpeechDialogWindowMaximized"]));
            }
            set {
                this["RubySpeechDialogWindowMaximized"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SampleText {
            get {
                return ((string)(this["SampleText"]));
            }
            set {
                this["SampleText"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SampleText_Ar {
            get {
                return ((string)(this["SampleText_Ar"]));
            }
            set {
                this["SampleText_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SampleText_En {
            get {
                return ((string)(this["SampleText_En"]));
            }
            set {
                this["SampleText_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public int SectionWait {
            get {
                return ((int)(this["SectionWait"]));
            }
            set {
                this["SectionWait"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SeparateCharIsAfterWord {
            get {
                return ((bool)(this["SeparateCharIsAfterWord"]));
            }
            set {
                this["SeparateCharIsAfterWord"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SeparateCharIsAfterWord_Ar {
            get {
                return ((bool)(this["SeparateCharIsAfterWord_Ar"]));
            }
            set {
                this["SeparateCharIsAfterWord_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SeparateCharIsCarriageReturn {
            get {
                return ((bool)(this["SeparateCharIsCarriageReturn"]));
            }
            set {
                this["SeparateCharIsCarriageReturn"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SeparateCharIsCarriageReturn_Ar {
            get {
                return ((bool)(this["SeparateCharIsCarriageReturn_Ar"]));
            }
            set {
                this["SeparateCharIsCarriageReturn_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SeparateCharIsCarriageReturn_En {
            get {
                return ((bool)(this["SeparateCharIsCarriageReturn_En"]));
            }
            set {
                this["SeparateCharIsCarriageReturn_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SeparateCharIsComma {
            get {
                return ((bool)(this["SeparateCharIsComma"]));
            }
            set {
                this["SeparateCharIsComma"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SeparateCharIsComma_Ar {
            get {
                return ((bool)(this["SeparateCharIsComma_Ar"]));
            }
            set {
                this["SeparateCharIsComma_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SeparateCharIsComma_En {
            get {
                return ((bool)(this["SeparateCharIsComma_En"]));
            }
            set {
                this["SeparateCharIsComma_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SeparateCharIsFreeWord {
            get {
                return ((bool)(this["SeparateCharIsFreeWord"]));
            }
            set {
                this["SeparateCharIsFreeWord"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SeparateCharIsFreeWord_Ar {
            get {
                return ((bool)(this["SeparateCharIsFreeWord_Ar"]));
            }
            set {
                this["SeparateCharIsFreeWord_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SeparateCharIsFreeWord_En {
            get {
                return ((bool)(this["SeparateCharIsFreeWord_En"]));
            }
            set {
                this["SeparateCharIsFreeWord_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SeparateCharIsFullSpace {
            get {
                return ((bool)(this["SeparateCharIsFullSpace"]));
            }
            set {
                this["SeparateCharIsFullSpace"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SeparateCharIsFullStop {
            get {
                return ((bool)(this["SeparateCharIsFullStop"]));
            }
            set {
                this["SeparateCharIsFullStop"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SeparateCharIsFullStop_Ar {
            get {
                return ((bool)(this["SeparateCharIsFullStop_Ar"]));
            }
            set {
                this["SeparateCharIsFullStop_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SeparateCharIsPeriod {
            get {
                return ((bool)(this["SeparateCharIsPeriod"]));
            }
            set {
                this["SeparateCharIsPeriod"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SeparateCharIsPeriod_Ar {
            get {
                return ((bool)(this["SeparateCharIsPeriod_Ar"]));
            }
            set {
                this["SeparateCharIsPeriod_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SeparateCharIsPeriod_En {
            get {
                return ((bool)(this["SeparateCharIsPeriod_En"]));
            }
            set {
                this["SeparateCharIsPeriod_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SeparateCharIsSpace {
            get {
                return ((bool)(this["SeparateCharIsSpace"]));
            }
            set {
                this["SeparateCharIsSpace"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SeparateCharIsSpace_Ar {
            get {
                return ((bool)(this["SeparateCharIsSpace_Ar"]));
            }
            set {
                this["SeparateCharIsSpace_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SeparateCharIsSpace_En {
            get {
                return ((bool)(this["SeparateCharIsSpace_En"]));
            }
            set {
                this["SeparateCharIsSpace_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SeparateCharIsTab {
            get {
                return ((bool)(this["SeparateCharIsTab"]));
            }
            set {
                this["SeparateCharIsTab"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SeparateCharIsTabEnabled {
            get {
                return ((bool)(this["SeparateCharIsTabEnabled"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SeparateCharIsTab_Ar {
            get {
                return ((bool)(this["SeparateCharIsTab_Ar"]));
            }
            set {
                this["SeparateCharIsTab_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SeparateCharIsTab_En {
            get {
                return ((bool)(this["SeparateCharIsTab_En"]));
            }
            set {
                this["SeparateCharIsTab_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SeparateFreeChar {
            get {
                return ((string)(this["SeparateFreeChar"]));
            }
            set {
                this["SeparateFreeChar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SeparateFreeChar_Ar {
            get {
                return ((string)(this["SeparateFreeChar_Ar"]));
            }
            set {
                this["SeparateFreeChar_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SeparateFreeChar_En {
            get {
                return ((string)(this["SeparateFreeChar_En"]));
            }
            set {
                this["SeparateFreeChar_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int SkipVoiceType {
            get {
                return ((int)(this["SkipVoiceType"]));
            }
            set {
                this["SkipVoiceType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SkippableIsAnnotationSkip {
            get {
                return ((bool)(this["SkippableIsAnnotationSkip"]));
            }
            set {
                this["SkippableIsAnnotationSkip"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SkippableIsFrontPageSkip {
            get {
                return ((bool)(this["SkippableIsFrontPageSkip"]));
            }
            set {
                this["SkippableIsFrontPageSkip"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SkippableIsLineNoSkip {
            get {
                return ((bool)(this["SkippableIsLineNoSkip"]));
            }
            set {
                this["SkippableIsLineNoSkip"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SkippableIsNormalPageSkip {
            get {
                return ((bool)(this["SkippableIsNormalPageSkip"]));
            }
            set {
                this["SkippableIsNormalPageSkip"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SkippableIsNoteSkip {
            get {
                return ((bool)(this["SkippableIsNoteSkip"]));
            }
            set {
                this["SkippableIsNoteSkip"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SkippableIsProdNoteSkip {
            get {
                return ((bool)(this["SkippableIsProdNoteSkip"]));
            }
            set {
                this["SkippableIsProdNoteSkip"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SkippableIsReferenceNoteSkip {
            get {
                return ((bool)(this["SkippableIsReferenceNoteSkip"]));
            }
            set {
                this["SkippableIsReferenceNoteSkip"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SkippableIsSidebarSkip {
            get {
                return ((bool)(this["SkippableIsSidebarSkip"]));
            }
            set {
                this["SkippableIsSidebarSkip"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SkippableIsSpecialPageSkip {
            get {
                return ((bool)(this["SkippableIsSpecialPageSkip"]));
            }
            set {
                this["SkippableIsSpecialPageSkip"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SkippableSapiVoice {
            get {
                return ((string)(this["SkippableSapiVoice"]));
            }
            set {
                this["SkippableSapiVoice"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int Speed {
            get {
                return ((int)(this["Speed"]));
            }
            set {
                this["Speed"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Blue")]
        public global::System.Drawing.Color UserBorderColor {
            get {
                return ((global::System.Drawing.Color)(this["UserBorderColor"]));
            }
            set {
                this["UserBorderColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UserBorderVisible {
            get {
                return ((bool)(this["UserBorderVisible"]));
            }
            set {
                this["UserBorderVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserBuildBookExportPath {
            get {
                return ((string)(this["UserBuildBookExportPath"]));
            }
            set {
                this["UserBuildBookExportPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Red")]
        public global::System.Drawing.Color UserCharactorColor {
            get {
                return ((global::System.Drawing.Color)(this["UserCharactorColor"]));
            }
            set {
                this["UserCharactorColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CL_TWO")]
        public global::Velvevio.Controls.Browser.ColumnEnum UserColumnType {
            get {
                return ((global::Velvevio.Controls.Browser.ColumnEnum)(this["UserColumnType"]));
            }
            set {
                this["UserColumnType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EmphasisDot")]
        public global::Velvevio.Controls.Browser.DecorationEnum UserEmphasisType {
            get {
                return ((global::Velvevio.Controls.Browser.DecorationEnum)(this["UserEmphasisType"]));
            }
            set {
                this["UserEmphasisType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserFontFamily {
            get {
                return ((string)(this["UserFontFamily"]));
            }
            set {
                this["UserFontFamily"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserFontSize {
            get {
                return ((string)(this["UserFontSize"]));
            }
            set {
                this["UserFontSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Orange")]
        public global::System.Drawing.Color UserGroupBorderColor {
            get {
                return ((global::System.Drawing.Color)(this["UserGroupBorderColor"]));
            }
            set {
                this["UserGroupBorderColor"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("UserGroup")]
        public string UserGroupRegistryKey {
            get {
                return ((string)(this["UserGroupRegistryKey"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("UL_DISC")]
        public global::Velvevio.Controls.Browser.ListEnum UserItemizationType {
            get {
                return ((global::Velvevio.Controls.Browser.ListEnum)(this["UserItemizationType"]));
            }
            set {
                this["UserItemizationType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("768")]
        public double UserMainWindowHeight {
            get {
                return ((double)(this["UserMainWindowHeight"]));
            }
            set {
                this["UserMainWindowHeight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UserMainWindowMaximum {
            get {
                return ((bool)(this["UserMainWindowMaximum"]));
            }
            set {
                this["UserMainWindowMaximum"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1024")]
        public double UserMainWindowWidth {
            get {
                return ((double)(this["UserMainWindowWidth"]));
            }
            set {
                this["UserMainWindowWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Purple")]
        public global::System.Drawing.Color UserParagraphBorderColor {
            get {
                return ((global::System.Drawing.Color)(this["UserParagraphBorderColor"]));
            }
            set {
                this["UserParagraphBorderColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UserPronTextVisible {
            get {
                return ((bool)(this["UserPronTextVisible"]));
            }
            set {
                this["UserPronTextVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UserQATIsMinimum {
            get {
                return ((bool)(this["UserQATIsMinimum"]));
            }
            set {
                this["UserQATIsMinimum"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserQATItems {
            get {
                return ((string)(this["UserQATItems"]));
            }
            set {
                this["UserQATItems"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AboveRibbon")]
        public string UserQATLocation {
            get {
                return ((string)(this["UserQATLocation"]));
            }
            set {
                this["UserQATLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UserRubyTextVisible {
            get {
                return ((bool)(this["UserRubyTextVisible"]));
            }
            set {
                this["UserRubyTextVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Red")]
        public global::System.Drawing.Color UserSectionBorderColor {
            get {
                return ((global::System.Drawing.Color)(this["UserSectionBorderColor"]));
            }
            set {
                this["UserSectionBorderColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Green")]
        public global::System.Drawing.Color UserSkippableBorderColor {
            get {
                return ((global::System.Drawing.Color)(this["UserSkippableBorderColor"]));
            }
            set {
                this["UserSkippableBorderColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("65001")]
        public int UserTextImportCharset {
            get {
                return ((int)(this["UserTextImportCharset"]));
            }
            set {
                this["UserTextImportCharset"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("65001")]
        public int UserTextImportCharset_Ar {
            get {
                return ((int)(this["UserTextImportCharset_Ar"]));
            }
            set {
                this["UserTextImportCharset_Ar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("65001")]
        public int UserTextImportCharset_En {
            get {
                return ((int)(this["UserTextImportCharset_En"]));
            }
            set {
                this["UserTextImportCharset_En"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UserTextImportMonoRuby {
            get {
                return ((bool)(this["UserTextImportMonoRuby"]));
            }
            set {
                this["UserTextImportMonoRuby"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UserTextImportOriginalRuby {
            get {
                return ((bool)(this["UserTextImportOriginalRuby"]));
            }
            set {
                this["UserTextImportOriginalRuby"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int UserTextImportRuby {
            get {
                return ((int)(this["UserTextImportRuby"]));
            }
            set {
                this["UserTextImportRuby"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UserTextuallyRubyVisible {
            get {
                return ((bool)(this["UserTextuallyRubyVisible"]));
            }
            set {
                this["UserTextuallyRubyVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Black")]
        public global::System.Drawing.Color UserUnderLineColor {
            get {
                return ((global::System.Drawing.Color)(this["UserUnderLineColor"]));
            }
            set {
                this["UserUnderLineColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("UnderLineSolid")]
        public global::Velvevio.Controls.Browser.DecorationEnum UserUnderLineStyle {
            get {
                return ((global::Velvevio.Controls.Browser.DecorationEnum)(this["UserUnderLineStyle"]));
            }
            set {
                this["UserUnderLineStyle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserWindowSetting {
            get {
                return ((string)(this["UserWindowSetting"]));
            }
            set {
                this["UserWindowSetting"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserWorkSpace {
            get {
                return ((string)(this["UserWorkSpace"]));
            }
            set {
                this["UserWorkSpace"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserZipExportPath {
            get {
                return ((string)(this["UserZipExportPath"]));
            }
            set {
                this["UserZipExportPath"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool VoiceRecogOutput {
            get {
                return ((bool)(this["VoiceRecogOutput"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("200")]
        public int VoiceRecogVoiceLessTime {
            get {
                return ((int)(this["VoiceRecogVoiceLessTime"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int Volume {
            get {
                return ((int)(this["Volume"]));
            }
            set {
                this["Volume"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int WindowsLanguage {
            get {
                return ((int)(this["WindowsLanguage"]));
            }
            set {
                this["WindowsLanguage"] = value;
            }
        }
    }
}
