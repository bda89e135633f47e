/*
 * Exposes each string entry of the assembly's embedded resource table as a static read-only
 * property, so callers get the text for the active UI culture by property name instead of by key.
 * Every property reads through the single ResourceManager property, which builds one manager on
 * first use and keeps it in a static field. Each property passes its own key together with the
 * optional Culture override. No call order is needed: the first property read creates the manager,
 * and Culture can be set or left null at any time, with each later read using whatever value it
 * then holds. The only shared state is those two static fields.
 */
namespace Velvevio.Renlevan.Player.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        /// <summary>
        /// Holds the one manager that every property reads through. It is null until the
        /// ResourceManager getter first runs, and no code here clears it afterwards, so the base
        /// name and assembly fixed at that moment serve every later lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Culture override shared by all properties. Left null, it is passed to GetString as null,
        /// which makes each lookup use the CurrentUICulture of whichever thread is reading at that
        /// moment.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The attribute only silences an analysis warning about the constructor never being
        /// called. Being internal, the constructor stops code outside the assembly from creating
        /// instances, and none are needed since every member is static.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            // Builds the manager on the first read and returns that same instance on every later
            // read, so resource sets the manager has already loaded are reused by all properties
            // instead of being reopened per call.
            get {
                // ReferenceEquals tests the field against null directly, with no equality overload
                // involved, so the manager is created only while the field is still empty.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must equal the embedded resource's manifest name without its
                    // .resources extension. If a namespace or folder change makes them differ,
                    // this still compiles, but the first lookup that finds no usable resource set
                    // throws MissingManifestResourceException. Passing the assembly of this type
                    // lets the manager look for culture-specific satellite assemblies beside it.
                    resourceMan = new global::System.Resources.ResourceManager("Velvevio.Renlevan.Player.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            // Returns only the override. Null here means no override rather than the invariant
            // culture, so this does not report which culture lookups actually use.
            get {
                return resourceCulture;
            }
            // The backing field is static and process-wide, unlike CurrentUICulture, which is per
            // thread. Example: after Culture is set to en-US, reading ApplicationName searches
            // en-US, then en, then the neutral resources, whatever the reading thread's UI
            // culture. Assigning null restores per-thread behaviour.
            set {
                // No validation or notification happens here. Strings callers have already read
                // stay as they were; only later property reads see the new culture.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Every property below has this shape: the key passed to GetString is the property name
        /// written as a string literal, matched case-sensitively against the resource entry names.
        /// The compiler cannot check that literal, so a key that no longer matches any entry still
        /// builds, and the property then returns null.
        /// </summary>
        public static string ApplicationDataName {
            get {
                // If the entry exists but holds something other than a string, GetString throws
                // InvalidOperationException instead of returning a value.
                return ResourceManager.GetString("ApplicationDataName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resolved through the same culture fallback as display text, so a satellite assembly for
        /// the reading culture that defines this key replaces the neutral value for that culture
        /// only.
        /// </summary>
        public static string ApplicationName {
            get {
                return ResourceManager.GetString("ApplicationName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Properties run in key order compared without regard to case. This is why the
        /// BookInfoShowDialog entries come before Common, and why the MainHeaderSetting entries
        /// later sit between MainHeaderSetText and MainHeaderSetWindows.
        /// </summary>
        public static string BookInfoShowDialogItemNameFacilityGroup {
            get {
                return ResourceManager.GetString("BookInfoShowDialogItemNameFacilityGroup", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key keeps the exact letters ISBNISCN. Any other casing or spelling fails the
        /// case-sensitive match and yields null.
        /// </summary>
        public static string BookInfoShowDialogItemNameISBNISCN {
            get {
                return ResourceManager.GetString("BookInfoShowDialogItemNameISBNISCN", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each BookInfoShowDialogItemName key is its own entry. When a localized value is absent
        /// for one of them, the lookup falls back through parent cultures to the neutral resource
        /// for the same key, never to a neighbouring key.
        /// </summary>
        public static string BookInfoShowDialogItemNameLanguage {
            get {
                return ResourceManager.GetString("BookInfoShowDialogItemNameLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        /// Fallback for a single key, traced: with the reading culture fr-CA, GetString checks
        /// fr-CA, then fr, then the neutral resources for BookInfoShowDialogItemNameNarrator, and
        /// returns the first value it finds.
        /// </summary>
        public static string BookInfoShowDialogItemNameNarrator {
            get {
                return ResourceManager.GetString("BookInfoShowDialogItemNameNarrator", resourceCulture);
            }
        }
        
        /// <summary>
        /// If no culture in the chain, the neutral resources included, holds this key, the property
        /// returns null. A caller that then reads a member of the result, such as Length, would get
        /// a NullReferenceException.
        /// </summary>
        public static string BookInfoShowDialogItemNameProductYMD {
            get {
                return ResourceManager.GetString("BookInfoShowDialogItemNameProductYMD", resourceCulture);
            }
        }
        
        public static string BookInfoShowDialogItemNamePublisher {
            get {
                return ResourceManager.GetString("BookInfoShowDialogItemNamePublisher", resourceCulture);
            }
        }
        
        /// <summary>
        /// An entry that exists with an empty value returns an empty string, which is distinct from
        /// an absent key, which returns null.
        /// </summary>
        public static string BookInfoShowDialogItemNameTitle {
            get {
                return ResourceManager.GetString("BookInfoShowDialogItemNameTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Only the label text comes from here. The stored string is returned unchanged, with no
        /// time or number formatting applied.
        /// </summary>
        public static string BookInfoShowDialogItemNameTotalTime {
            get {
                return ResourceManager.GetString("BookInfoShowDialogItemNameTotalTime", resourceCulture);
            }
        }
        
        public static string BookInfoShowDialogItemNameWriter {
            get {
                return ResourceManager.GetString("BookInfoShowDialogItemNameWriter", resourceCulture);
            }
        }
        
        /// <summary>
        /// ProductYMD and Year are separate keys. The class applies no date formatting, and neither
        /// lookup depends on the other.
        /// </summary>
        public static string BookInfoShowDialogItemNameYear {
            get {
                return ResourceManager.GetString("BookInfoShowDialogItemNameYear", resourceCulture);
            }
        }
        
        /// <summary>
        /// Dialog titles and item names are separate keys, so changing the text of one never
        /// changes the other.
        /// </summary>
        public static string BookInfoShowDialogTitle {
            get {
                return ResourceManager.GetString("BookInfoShowDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three Common button keys are the only entries with the Common prefix. Every reader
        /// of one of them gets the same lookup, so editing the entry changes that text wherever it
        /// is read.
        /// </summary>
        public static string CommonButtonCancel {
            get {
                return ResourceManager.GetString("CommonButtonCancel", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each access performs a fresh lookup. A caller that reads this once and keeps the string
        /// will not see a later change to Culture.
        /// </summary>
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
        
        /// <summary>
        /// Each read goes back to the manager rather than to a per-property cache, so a Culture
        /// change made between two reads shows up in the second.
        /// </summary>
        public static string FileDialogFilterDictionary {
            get {
                return ResourceManager.GetString("FileDialogFilterDictionary", resourceCulture);
            }
        }
        
        /// <summary>
        /// FileDialogFilterOpen and FileDialogFilterOpenBeta are two entries. Nothing here selects
        /// one over the other, and each may carry different text per culture.
        /// </summary>
        public static string FileDialogFilterOpen {
            get {
                return ResourceManager.GetString("FileDialogFilterOpen", resourceCulture);
            }
        }
        
        public static string FileDialogFilterOpenBeta {
            get {
                return ResourceManager.GetString("FileDialogFilterOpenBeta", resourceCulture);
            }
        }
        
        /// <summary>
        /// Many of the MainHeader keys that follow come in sets of Caption, ToolTip and
        /// ToolTipTitle. Each is looked up on its own, so an item can have any subset of the three
        /// defined.
        /// </summary>
        public static string MainHeaderFileHeaderCaption {
            get {
                return ResourceManager.GetString("MainHeaderFileHeaderCaption", resourceCulture);
            }
        }
        
        /// <summary>
        /// A ToolTip and its ToolTipTitle are two entries, and culture fallback happens per key. In
        /// a partially translated satellite, one may therefore come from the specific culture while
        /// the other comes from the neutral resources.
        /// </summary>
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
        
        public static string MainHeaderHomeBookInfoCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeBookInfoCaption", resourceCulture);
            }
        }
        
        /// <summary>
        /// When Culture is null and two threads with different CurrentUICulture values read this at
        /// once, each gets text for its own UI culture, because the culture is taken at each call.
        /// </summary>
        public static string MainHeaderHomeBookInfoToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomeBookInfoToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeBookInfoToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeBookInfoToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The MainHeaderHomeGroup keys exist only as ToolTipTitle properties here; no Caption or
        /// ToolTip property carries these prefixes.
        /// </summary>
        public static string MainHeaderHomeGroupMoveToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeGroupMoveToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key contains GroupPBookInfo exactly as written, and the lookup depends on every
        /// letter matching.
        /// </summary>
        public static string MainHeaderHomeGroupPBookInfoToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeGroupPBookInfoToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeGroupPlayToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeGroupPlayToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeHeader {
            get {
                return ResourceManager.GetString("MainHeaderHomeHeader", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeMoveCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeMoveCaption", resourceCulture);
            }
        }
        
        /// <summary>
        /// MainHeaderHomePausePhraseCaption has no ToolTip or ToolTipTitle counterpart in this
        /// class, unlike the PlayPhrase item.
        /// </summary>
        public static string MainHeaderHomePausePhraseCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomePausePhraseCaption", resourceCulture);
            }
        }
        
        /// <summary>
        /// MainHeaderHomePlayCaption is a caption only. Among the Home play items outside the Next
        /// and Prev keys, PlayPhrase is the one with a Caption, ToolTip and ToolTipTitle together.
        /// </summary>
        public static string MainHeaderHomePlayCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayCaption", resourceCulture);
            }
        }
        
        /// <summary>
        /// The next and previous navigation keys form a grid: Group, Page, Phrase and Section, each
        /// with Caption, ToolTip and ToolTipTitle. That gives twelve properties for PlayNext and
        /// twelve for PlayPrev.
        /// </summary>
        public static string MainHeaderHomePlayNextGroupCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayNextGroupCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayNextGroupToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayNextGroupToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayNextGroupToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayNextGroupToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayNextPageCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayNextPageCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayNextPageToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayNextPageToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayNextPageToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayNextPageToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Phrase, Page, Group and Section captions are independent entries. Translating one
        /// level's caption leaves the others in whatever culture they resolve to.
        /// </summary>
        public static string MainHeaderHomePlayNextPhraseCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayNextPhraseCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayNextPhraseToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayNextPhraseToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayNextPhraseToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayNextPhraseToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayNextSectionCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayNextSectionCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayNextSectionToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayNextSectionToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayNextSectionToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayNextSectionToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayPhraseCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayPhraseCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayPhraseToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayPhraseToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayPhraseToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayPhraseToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PlayPrev set mirrors the PlayNext set key for key. Nothing here derives one key from
        /// another, so adding a level to one side needs its own entries and properties.
        /// </summary>
        public static string MainHeaderHomePlayPrevGroupCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayPrevGroupCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayPrevGroupToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayPrevGroupToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayPrevGroupToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayPrevGroupToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayPrevPageCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayPrevPageCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayPrevPageToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayPrevPageToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayPrevPageToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayPrevPageToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayPrevPhraseCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayPrevPhraseCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayPrevPhraseToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayPrevPhraseToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayPrevPhraseToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayPrevPhraseToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayPrevSectionCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayPrevSectionCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayPrevSectionToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayPrevSectionToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayPrevSectionToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayPrevSectionToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// PlaySpeed has ToolTip and ToolTipTitle keys but no MainHeaderHomePlaySpeedCaption. The
        /// caption-style key for speed is spelled MainHeaderHomeSetPlaySpeedCaption and is a
        /// different entry.
        /// </summary>
        public static string MainHeaderHomePlaySpeedToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomePlaySpeedToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlaySpeedToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomePlaySpeedToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// PlayVolume likewise has only the tooltip pair under this prefix.
        /// </summary>
        public static string MainHeaderHomePlayVolumeToolTip {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayVolumeToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderHomePlayVolumeToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomePlayVolumeToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderHomeSetPlaySpeedCaption {
            get {
                return ResourceManager.GetString("MainHeaderHomeSetPlaySpeedCaption", resourceCulture);
            }
        }
        
        /// <summary>
        /// MainHeaderHomeSetPlayVolumeToolTipTitle stands alone, with no Caption or ToolTip under
        /// the same SetPlayVolume prefix.
        /// </summary>
        public static string MainHeaderHomeSetPlayVolumeToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderHomeSetPlayVolumeToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The MainHeaderSet keys start here and continue after the MainHeaderSetting block ends,
        /// because case-insensitive ordering places Setting before SetWindows.
        /// </summary>
        public static string MainHeaderSetBackColorCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetBackColorCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSetBackColorToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetBackColorToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetBackColorToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetBackColorToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// SetEditPlaySpeed and SetEditPlayVolume have only ToolTip and ToolTipTitle entries here.
        /// </summary>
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
        
        /// <summary>
        /// The Visible keys return plain text only. This class holds no settings, so no visible or
        /// hidden state is kept here.
        /// </summary>
        public static string MainHeaderSetImageVisibleCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetImageVisibleCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSetImageVisibleToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetImageVisibleToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetImageVisibleToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetImageVisibleToolTipTitle", resourceCulture);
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
        
        /// <summary>
        /// SetBackColor, SetSelectColor and SetTextColor each have a Caption, a ToolTip and a
        /// ToolTipTitle, all looked up independently.
        /// </summary>
        public static string MainHeaderSetSelectColorCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetSelectColorCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSelectColorToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetSelectColorToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSelectColorToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetSelectColorToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The MainHeaderSetSkip keys name kinds such as Annotation, LineNum, Note, NoteRef,
        /// ProdNote and SideBar, which also appear in the SkippableTypes_ and TypeName keys. Each
        /// family is a separate set of entries, so editing one family's text leaves the others
        /// unchanged.
        /// </summary>
        public static string MainHeaderSetSkipAnnotationToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipAnnotationToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSkipAnnotationToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipAnnotationToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// MainHeaderSetSkipCaption is the only Caption in the SetSkip family; the individual kinds
        /// have a ToolTip and ToolTipTitle only.
        /// </summary>
        public static string MainHeaderSetSkipCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSkipFrontPageToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipFrontPageToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSkipFrontPageToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipFrontPageToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSkipLineNumToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipLineNumToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSkipLineNumToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipLineNumToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSkipNormalPageToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipNormalPageToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSkipNormalPageToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipNormalPageToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSkipNoteRefToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipNoteRefToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSkipNoteRefToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipNoteRefToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSkipNoteToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipNoteToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSkipNoteToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipNoteToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSkipProdNoteToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipProdNoteToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSkipProdNoteToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipProdNoteToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSkipSideBarToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipSideBarToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSkipSideBarToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipSideBarToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSkipSpecialPageToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipSpecialPageToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetSkipSpecialPageToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetSkipSpecialPageToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSetTextColorCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetTextColorCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSetTextColorToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSetTextColorToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSetTextColorToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSetTextColorToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// SetTextLarger and SetTextSmaller likewise come with all three keys: Caption, ToolTip and
        /// ToolTipTitle.
        /// </summary>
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
        
        /// <summary>
        /// The MainHeaderSetting block begins here and runs to
        /// MainHeaderSettingWindowsTextToolTipTitle, after which the MainHeaderSetWindows keys
        /// resume.
        /// </summary>
        public static string MainHeaderSettingDictionaryCaption {
            get {
                return ResourceManager.GetString("MainHeaderSettingDictionaryCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingDictionaryToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSettingDictionaryToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingDictionaryToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSettingDictionaryToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// SettingDictionary and SettingEditPlay each have a Caption, ToolTip and ToolTipTitle.
        /// </summary>
        public static string MainHeaderSettingEditPlayCaption {
            get {
                return ResourceManager.GetString("MainHeaderSettingEditPlayCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingEditPlayToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSettingEditPlayToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingEditPlayToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSettingEditPlayToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The four MainHeaderSettingGroup keys, like the MainHeaderHomeGroup ones, exist only as
        /// ToolTipTitle entries.
        /// </summary>
        public static string MainHeaderSettingGroupSkippableToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSettingGroupSkippableToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingGroupStyleToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSettingGroupStyleToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingGroupTtsToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSettingGroupTtsToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingGroupWindowToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSettingGroupWindowToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingHeader {
            get {
                return ResourceManager.GetString("MainHeaderSettingHeader", resourceCulture);
            }
        }
        
        /// <summary>
        /// SettingSkippable has a caption plus Default and Play items. Default has a Caption, a
        /// ToolTip and a title; Play has only the tooltip pair.
        /// </summary>
        public static string MainHeaderSettingSkippableCaption {
            get {
                return ResourceManager.GetString("MainHeaderSettingSkippableCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingSkippableDefaultCaption {
            get {
                return ResourceManager.GetString("MainHeaderSettingSkippableDefaultCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingSkippableDefaultToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSettingSkippableDefaultToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingSkippableDefaultToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSettingSkippableDefaultToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingSkippablePlayToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSettingSkippablePlayToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingSkippablePlayToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSettingSkippablePlayToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingStyleCaption {
            get {
                return ResourceManager.GetString("MainHeaderSettingStyleCaption", resourceCulture);
            }
        }
        
        /// <summary>
        /// SettingTts has a caption, Original and Sapi tooltip pairs, and a VoiceType title only.
        /// These are separate from the TtsTypes_Original and TtsTypes_Sapi entries further down.
        /// </summary>
        public static string MainHeaderSettingTtsCaption {
            get {
                return ResourceManager.GetString("MainHeaderSettingTtsCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingTtsOriginalToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSettingTtsOriginalToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingTtsOriginalToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSettingTtsOriginalToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingTtsSapiToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSettingTtsSapiToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingTtsSapiToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSettingTtsSapiToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingTtsVoiceTypeToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSettingTtsVoiceTypeToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// SettingWindowCaption is followed by SettingWindows Default, Page, Section, Skip and Text
        /// tooltip pairs, and only Default also has a Caption.
        /// </summary>
        public static string MainHeaderSettingWindowCaption {
            get {
                return ResourceManager.GetString("MainHeaderSettingWindowCaption", resourceCulture);
            }
        }
        
        /// <summary>
        /// These keys are spelled SettingWindows with an s, while the caption above uses
        /// SettingWindow. Each literal is used exactly, so the two spellings are independent
        /// entries.
        /// </summary>
        public static string MainHeaderSettingWindowsDefaultCaption {
            get {
                return ResourceManager.GetString("MainHeaderSettingWindowsDefaultCaption", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingWindowsDefaultToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSettingWindowsDefaultToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingWindowsDefaultToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSettingWindowsDefaultToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingWindowsPageToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSettingWindowsPageToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingWindowsPageToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSettingWindowsPageToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingWindowsSectionToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSettingWindowsSectionToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingWindowsSectionToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSettingWindowsSectionToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingWindowsSkipToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSettingWindowsSkipToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingWindowsSkipToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSettingWindowsSkipToolTipTitle", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingWindowsTextToolTip {
            get {
                return ResourceManager.GetString("MainHeaderSettingWindowsTextToolTip", resourceCulture);
            }
        }
        
        public static string MainHeaderSettingWindowsTextToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderSettingWindowsTextToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Five keys sit under SetWindows: a caption, a plain tooltip pair and a Level tooltip
        /// pair.
        /// </summary>
        public static string MainHeaderSetWindowsCaption {
            get {
                return ResourceManager.GetString("MainHeaderSetWindowsCaption", resourceCulture);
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
        
        /// <summary>
        /// The version tooltip pair is looked up like any other key. Any version text it holds is
        /// whatever the resource entry stores for the resolved culture.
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
        
        /// <summary>
        /// The MainMenu item text keys carry no Caption suffix, unlike the MainHeader ones. Each
        /// item has its own ToolTip keys.
        /// </summary>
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
        /// Property and key are both spelled ToolTipTilte. Since the match is exact, an entry
        /// spelled any other way would leave this property returning null.
        /// </summary>
        public static string MainMenuEndApplicationToolTipTilte {
            get {
                return ResourceManager.GetString("MainMenuEndApplicationToolTipTilte", resourceCulture);
            }
        }
        
        public static string MainMenuOpenFile {
            get {
                return ResourceManager.GetString("MainMenuOpenFile", resourceCulture);
            }
        }
        
        public static string MainMenuOpenFileToolTip {
            get {
                return ResourceManager.GetString("MainMenuOpenFileToolTip", resourceCulture);
            }
        }
        
        public static string MainMenuOpenFileToolTipTitle {
            get {
                return ResourceManager.GetString("MainMenuOpenFileToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read through the culture chain like any other string. Nothing in this class separates
        /// values meant for display from values used as identifiers.
        /// </summary>
        public static string Manufacture {
            get {
                return ResourceManager.GetString("Manufacture", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Message keys split into Error, Question and Title entries plus one Configuration
        /// entry. Titles and bodies are separate keys, each resolved on its own.
        /// </summary>
        public static string MessageConfigurationException {
            get {
                return ResourceManager.GetString("MessageConfigurationException", resourceCulture);
            }
        }
        
        public static string MessageErrorDuplicateStartup {
            get {
                return ResourceManager.GetString("MessageErrorDuplicateStartup", resourceCulture);
            }
        }
        
        /// <summary>
        /// If the stored text contains composite-format placeholders, this property still returns
        /// it unformatted; any formatting is up to the caller.
        /// </summary>
        public static string MessageErrorException {
            get {
                return ResourceManager.GetString("MessageErrorException", resourceCulture);
            }
        }
        
        public static string MessageErrorIllegalArgument {
            get {
                return ResourceManager.GetString("MessageErrorIllegalArgument", resourceCulture);
            }
        }
        
        public static string MessageErrorNoActivation {
            get {
                return ResourceManager.GetString("MessageErrorNoActivation", resourceCulture);
            }
        }
        
        public static string MessageErrorTtsInitialize {
            get {
                return ResourceManager.GetString("MessageErrorTtsInitialize", resourceCulture);
            }
        }
        
        public static string MessageErrorTtsSetting {
            get {
                return ResourceManager.GetString("MessageErrorTtsSetting", resourceCulture);
            }
        }
        
        public static string MessageErrorUnsupportedGeneratingTools {
            get {
                return ResourceManager.GetString("MessageErrorUnsupportedGeneratingTools", resourceCulture);
            }
        }
        
        public static string MessageErrorUnsupportedOpenFileType {
            get {
                return ResourceManager.GetString("MessageErrorUnsupportedOpenFileType", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the only key with the MessageQuestion prefix.
        /// </summary>
        public static string MessageQuestionSetDefaultSkippable {
            get {
                return ResourceManager.GetString("MessageQuestionSetDefaultSkippable", resourceCulture);
            }
        }
        
        /// <summary>
        /// There are four MessageTitle keys: Error, Information, Question and Warning. Pairing a
        /// title with a body always takes two separate reads.
        /// </summary>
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
        
        public static string OpenFileCommand {
            get {
                return ResourceManager.GetString("OpenFileCommand", resourceCulture);
            }
        }
        
        /// <summary>
        /// PageFront, PageNormal and PageSpecial captions are one of three spellings of these page
        /// kinds, alongside SkippableTypes_page_* and TypeNamePage*. All three sets are independent
        /// entries.
        /// </summary>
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
        
        /// <summary>
        /// ProductName, ApplicationName and ApplicationDataName are three entries. Nothing here
        /// keeps their text equal or related.
        /// </summary>
        public static string ProductName {
            get {
                return ResourceManager.GetString("ProductName", resourceCulture);
            }
        }
        
        /// <summary>
        /// RegistryKeyPath and RegistryKeyPath64 are two separate entries, and nothing here chooses
        /// between them; that choice rests with whoever reads these properties. A satellite
        /// defining either key would override it for its culture.
        /// </summary>
        public static string RegistryKeyPath {
            get {
                return ResourceManager.GetString("RegistryKeyPath", resourceCulture);
            }
        }
        
        public static string RegistryKeyPath64 {
            get {
                return ResourceManager.GetString("RegistryKeyPath64", resourceCulture);
            }
        }
        
        /// <summary>
        /// SettingFileErrorMessage and SettingGroupNameErrorMessage use a different naming pattern
        /// from the Message keys and sort apart from them, but are looked up the same way.
        /// </summary>
        public static string SettingFileErrorMessage {
            get {
                return ResourceManager.GetString("SettingFileErrorMessage", resourceCulture);
            }
        }
        
        public static string SettingGroupNameErrorMessage {
            get {
                return ResourceManager.GetString("SettingGroupNameErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keys with an underscore join a prefix and a lower-case member part, such as page_front.
        /// Lookup is case-sensitive, so any code that assembles such a key from a member name must
        /// reproduce this exact case and underscore placement.
        /// </summary>
        public static string SkippableTypes_annotation {
            get {
                return ResourceManager.GetString("SkippableTypes_annotation", resourceCulture);
            }
        }
        
        public static string SkippableTypes_linenum {
            get {
                return ResourceManager.GetString("SkippableTypes_linenum", resourceCulture);
            }
        }
        
        public static string SkippableTypes_note {
            get {
                return ResourceManager.GetString("SkippableTypes_note", resourceCulture);
            }
        }
        
        public static string SkippableTypes_noteref {
            get {
                return ResourceManager.GetString("SkippableTypes_noteref", resourceCulture);
            }
        }
        
        public static string SkippableTypes_page_front {
            get {
                return ResourceManager.GetString("SkippableTypes_page_front", resourceCulture);
            }
        }
        
        public static string SkippableTypes_page_normal {
            get {
                return ResourceManager.GetString("SkippableTypes_page_normal", resourceCulture);
            }
        }
        
        public static string SkippableTypes_page_special {
            get {
                return ResourceManager.GetString("SkippableTypes_page_special", resourceCulture);
            }
        }
        
        public static string SkippableTypes_prodnote {
            get {
                return ResourceManager.GetString("SkippableTypes_prodnote", resourceCulture);
            }
        }
        
        public static string SkippableTypes_sidebar {
            get {
                return ResourceManager.GetString("SkippableTypes_sidebar", resourceCulture);
            }
        }
        
        /// <summary>
        /// The SubWindow keys cover titles and column headers. The Page and Skippable tables each
        /// have No, Type and Value columns, and the Section table has Header, Level and No.
        /// </summary>
        public static string SubWindowLevelMeterTitle {
            get {
                return ResourceManager.GetString("SubWindowLevelMeterTitle", resourceCulture);
            }
        }
        
        public static string SubWindowPageColNo {
            get {
                return ResourceManager.GetString("SubWindowPageColNo", resourceCulture);
            }
        }
        
        public static string SubWindowPageColType {
            get {
                return ResourceManager.GetString("SubWindowPageColType", resourceCulture);
            }
        }
        
        public static string SubWindowPageColValue {
            get {
                return ResourceManager.GetString("SubWindowPageColValue", resourceCulture);
            }
        }
        
        public static string SubWindowPageTitle {
            get {
                return ResourceManager.GetString("SubWindowPageTitle", resourceCulture);
            }
        }
        
        public static string SubWindowSectionColHeader {
            get {
                return ResourceManager.GetString("SubWindowSectionColHeader", resourceCulture);
            }
        }
        
        public static string SubWindowSectionColLevel {
            get {
                return ResourceManager.GetString("SubWindowSectionColLevel", resourceCulture);
            }
        }
        
        public static string SubWindowSectionColNo {
            get {
                return ResourceManager.GetString("SubWindowSectionColNo", resourceCulture);
            }
        }
        
        public static string SubWindowSectionTitle {
            get {
                return ResourceManager.GetString("SubWindowSectionTitle", resourceCulture);
            }
        }
        
        public static string SubWindowSkippableColNo {
            get {
                return ResourceManager.GetString("SubWindowSkippableColNo", resourceCulture);
            }
        }
        
        public static string SubWindowSkippableColType {
            get {
                return ResourceManager.GetString("SubWindowSkippableColType", resourceCulture);
            }
        }
        
        public static string SubWindowSkippableColValue {
            get {
                return ResourceManager.GetString("SubWindowSkippableColValue", resourceCulture);
            }
        }
        
        public static string SubWindowSkippableTitle {
            get {
                return ResourceManager.GetString("SubWindowSkippableTitle", resourceCulture);
            }
        }
        
        public static string SubWindowTextTitle {
            get {
                return ResourceManager.GetString("SubWindowTextTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resolved per culture like every other property, so the value can vary if a satellite
        /// assembly defines this key.
        /// </summary>
        public static string TrialRegistryKey {
            get {
                return ResourceManager.GetString("TrialRegistryKey", resourceCulture);
            }
        }
        
        /// <summary>
        /// The TtsSettingDialog keys are a title and nine caption keys, each an independent lookup.
        /// </summary>
        public static string TtsSettingDialogCommaWaitCaption {
            get {
                return ResourceManager.GetString("TtsSettingDialogCommaWaitCaption", resourceCulture);
            }
        }
        
        public static string TtsSettingDialogDictionaryGroupCaption {
            get {
                return ResourceManager.GetString("TtsSettingDialogDictionaryGroupCaption", resourceCulture);
            }
        }
        
        public static string TtsSettingDialogDictionaryPathCaption {
            get {
                return ResourceManager.GetString("TtsSettingDialogDictionaryPathCaption", resourceCulture);
            }
        }
        
        public static string TtsSettingDialogOutputGroupCaption {
            get {
                return ResourceManager.GetString("TtsSettingDialogOutputGroupCaption", resourceCulture);
            }
        }
        
        public static string TtsSettingDialogPauseGroupCaption {
            get {
                return ResourceManager.GetString("TtsSettingDialogPauseGroupCaption", resourceCulture);
            }
        }
        
        public static string TtsSettingDialogPeriodWaitCaption {
            get {
                return ResourceManager.GetString("TtsSettingDialogPeriodWaitCaption", resourceCulture);
            }
        }
        
        public static string TtsSettingDialogSpeedCaption {
            get {
                return ResourceManager.GetString("TtsSettingDialogSpeedCaption", resourceCulture);
            }
        }
        
        public static string TtsSettingDialogTitle {
            get {
                return ResourceManager.GetString("TtsSettingDialogTitle", resourceCulture);
            }
        }
        
        public static string TtsSettingDialogVoiceTypeCaption {
            get {
                return ResourceManager.GetString("TtsSettingDialogVoiceTypeCaption", resourceCulture);
            }
        }
        
        public static string TtsSettingDialogVolumeCaption {
            get {
                return ResourceManager.GetString("TtsSettingDialogVolumeCaption", resourceCulture);
            }
        }
        
        /// <summary>
        /// TtsTypes_Original and TtsTypes_Sapi use the underscore form with the member part
        /// capitalised, unlike the lower-case SkippableTypes_ suffixes. An assembled key must match
        /// whichever case each entry uses.
        /// </summary>
        public static string TtsTypes_Original {
            get {
                return ResourceManager.GetString("TtsTypes_Original", resourceCulture);
            }
        }
        
        public static string TtsTypes_Sapi {
            get {
                return ResourceManager.GetString("TtsTypes_Sapi", resourceCulture);
            }
        }
        
        /// <summary>
        /// The TypeName keys use forms such as LineNumber and PageFront, while the corresponding
        /// SkippableTypes_ keys use linenum and page_front. One family's key cannot stand in for
        /// the other's in a lookup.
        /// </summary>
        public static string TypeNameAnnotation {
            get {
                return ResourceManager.GetString("TypeNameAnnotation", resourceCulture);
            }
        }
        
        public static string TypeNameLineNumber {
            get {
                return ResourceManager.GetString("TypeNameLineNumber", resourceCulture);
            }
        }
        
        public static string TypeNameNote {
            get {
                return ResourceManager.GetString("TypeNameNote", resourceCulture);
            }
        }
        
        public static string TypeNameNoteref {
            get {
                return ResourceManager.GetString("TypeNameNoteref", resourceCulture);
            }
        }
        
        public static string TypeNamePageFront {
            get {
                return ResourceManager.GetString("TypeNamePageFront", resourceCulture);
            }
        }
        
        public static string TypeNamePageNormal {
            get {
                return ResourceManager.GetString("TypeNamePageNormal", resourceCulture);
            }
        }
        
        public static string TypeNamePageSpecial {
            get {
                return ResourceManager.GetString("TypeNamePageSpecial", resourceCulture);
            }
        }
        
        public static string TypeNameProdnote {
            get {
                return ResourceManager.GetString("TypeNameProdnote", resourceCulture);
            }
        }
        
        public static string TypeNameSidebar {
            get {
                return ResourceManager.GetString("TypeNameSidebar", resourceCulture);
            }
        }
        
        public static string VersionDialogItemCopyrightCaption {
            get {
                return ResourceManager.GetString("VersionDialogItemCopyrightCaption", resourceCulture);
            }
        }
        
        public static string VersionDialogItemLicenseCaption {
            get {
                return ResourceManager.GetString("VersionDialogItemLicenseCaption", resourceCulture);
            }
        }
        
        public static string VersionDialogItemVersionCaption {
            get {
                return ResourceManager.GetString("VersionDialogItemVersionCaption", resourceCulture);
            }
        }
        
        public static string VersionDialogTitle {
            get {
                return ResourceManager.GetString("VersionDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// VoiceOptionPath and the four numbered VoiceType paths are separate entries, each
        /// resolved through the culture chain.
        /// </summary>
        public static string VoiceOptionPath {
            get {
                return ResourceManager.GetString("VoiceOptionPath", resourceCulture);
            }
        }
        
        /// <summary>
        /// The numbered series is not generated from an index. Reading path 3 means calling
        /// VoiceType3Path; no code here maps a number to a key.
        /// </summary>
        public static string VoiceType1Path {
            get {
                return ResourceManager.GetString("VoiceType1Path", resourceCulture);
            }
        }
        
        public static string VoiceType2Path {
            get {
                return ResourceManager.GetString("VoiceType2Path", resourceCulture);
            }
        }
        
        public static string VoiceType3Path {
            get {
                return ResourceManager.GetString("VoiceType3Path", resourceCulture);
            }
        }
        
        public static string VoiceType4Path {
            get {
                return ResourceManager.GetString("VoiceType4Path", resourceCulture);
            }
        }
        
        /// <summary>
        /// The four VoiceTypeEnum_ keys, Voice1 through Voice4, line up with the VoiceTypeNPath
        /// keys only by number. No code here links a path key to its name key.
        /// </summary>
        public static string VoiceTypeEnum_Voice1 {
            get {
                return ResourceManager.GetString("VoiceTypeEnum_Voice1", resourceCulture);
            }
        }
        
        public static string VoiceTypeEnum_Voice2 {
            get {
                return ResourceManager.GetString("VoiceTypeEnum_Voice2", resourceCulture);
            }
        }
        
        public static string VoiceTypeEnum_Voice3 {
            get {
                return ResourceManager.GetString("VoiceTypeEnum_Voice3", resourceCulture);
            }
        }
        
        /// <summary>
        /// Adding an entry to the resource table also needs a matching property with the same key
        /// literal, since this class never enumerates the table.
        /// </summary>
        public static string VoiceTypeEnum_Voice4 {
            get {
                return ResourceManager.GetString("VoiceTypeEnum_Voice4", resourceCulture);
            }
        }
    }
}
