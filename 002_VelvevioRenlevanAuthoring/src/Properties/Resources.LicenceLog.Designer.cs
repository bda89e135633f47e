namespace Velvevio.Renlevan.Authoring.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    public partial class Resources {
        
        /// <summary>
        ///   一部のファイルの保存に失敗しました。
        ///画像が編集中でない場合には画像一覧のみＩＢＵＫＩ内に取り込みます。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InsertImageDialogFileSaveMessage {
            get {
                return ResourceManager.GetString("InsertImageDialogFileSaveMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   追加する画像ファイルを選択してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InsertImageDialogFileSelectMessage {
            get {
                return ResourceManager.GetString("InsertImageDialogFileSelectMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   編集中のデータに画像ファイルを追加します。
        ///（追加しているファイルを入れ替える場合には、一度削除してから追加してください。）
        ///
        ///文章内にて画像削除が行われていた場合には、追加した画像ファイルを入れ替えることが可能となります。
        ///（既に取り込まれている画像であるかの判定を、画像ファイル名にて行うため。） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InsertImageDialogHeaderMessage {
            get {
                return ResourceManager.GetString("InsertImageDialogHeaderMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   拡張子が.png .jpg .jpeg .tiff .svg のファイルを追加してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InsertImageDialogImageExtWarningMessage {
            get {
                return ResourceManager.GetString("InsertImageDialogImageExtWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイル名に日本語が含まれます。
        ///半角英数字にしてください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InsertImageDialogImageFileNameAsciiWarningMessage {
            get {
                return ResourceManager.GetString("InsertImageDialogImageFileNameAsciiWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイルの追加の際に、同名の画像ファイルが登録されていました。
        ///追加した画像ファイルで更新します。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InsertImageDialogImageFileUpdateMessage {
            get {
                return ResourceManager.GetString("InsertImageDialogImageFileUpdateMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   正常に追加できない画像ファイルがあります。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InsertImageDialogImageFileWarningMessage {
            get {
                return ResourceManager.GetString("InsertImageDialogImageFileWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像回転 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InsertImageDialogRotateCaption {
            get {
                return ResourceManager.GetString("InsertImageDialogRotateCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイル選択 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InsertImageDialogSelectFileCaption {
            get {
                return ResourceManager.GetString("InsertImageDialogSelectFileCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   代替テキスト取得 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InsertImageDialogSetTextCaption {
            get {
                return ResourceManager.GetString("InsertImageDialogSetTextCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像説明 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InsertImageDialogTextCaption {
            get {
                return ResourceManager.GetString("InsertImageDialogTextCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像追加 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InsertImageDialogTitle {
            get {
                return ResourceManager.GetString("InsertImageDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   列数： に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InsertTableDialogColCaption {
            get {
                return ResourceManager.GetString("InsertTableDialogColCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   挿入行数と挿入列数を入力してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InsertTableDialogHeaderMessage {
            get {
                return ResourceManager.GetString("InsertTableDialogHeaderMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   行数： に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InsertTableDialogRowCaption {
            get {
                return ResourceManager.GetString("InsertTableDialogRowCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表引用符挿入ダイアログ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InsertTableDialogTitle {
            get {
                return ResourceManager.GetString("InsertTableDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   結合選択数： に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string JoinColumDialogColCaption {
            get {
                return ResourceManager.GetString("JoinColumDialogColCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   結合する選択数を入力してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string JoinColumDialogHeaderMessage {
            get {
                return ResourceManager.GetString("JoinColumDialogHeaderMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   結合選択： に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string JoinColumDialogRowCaption {
            get {
                return ResourceManager.GetString("JoinColumDialogRowCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   結合挿入ダイアログ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string JoinColumDialogTitle {
            get {
                return ResourceManager.GetString("JoinColumDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アラビア語 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LanguageTyps_ar {
            get {
                return ResourceManager.GetString("LanguageTyps_ar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   英語 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LanguageTyps_en {
            get {
                return ResourceManager.GetString("LanguageTyps_en", resourceCulture);
            }
        }
        
        /// <summary>
        ///   日本語 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LanguageTyps_ja {
            get {
                return ResourceManager.GetString("LanguageTyps_ja", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクティベーション に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceActivateCaption {
            get {
                return ResourceManager.GetString("LicenceActivateCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクティベーションダイアログ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceActivateDialogTitle {
            get {
                return ResourceManager.GetString("LicenceActivateDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクティベーションが完了しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceActivateMessageCompleted {
            get {
                return ResourceManager.GetString("LicenceActivateMessageCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクティベーションに失敗しました。
        ///ライセンスキーが正しいか、インターネット接続が可能か、ご確認ください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceActivateMessageFailed {
            get {
                return ResourceManager.GetString("LicenceActivateMessageFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   未入力もしくは無効なライセンスキーです。
        ///ライセンスキーが正しいか、ご確認ください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceActivateMessageInvalidLicenceKey {
            get {
                return ResourceManager.GetString("LicenceActivateMessageInvalidLicenceKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アクティベーションには下記の条件が必要です。
        ///・インターネットに接続されていること。
        ///・インターネットにてライセンスサーバーにアクセス可能であること。
        ///ご確認の上、再度アクティベーションを行なってください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceActivateMessageRequiredOnline {
            get {
                return ResourceManager.GetString("LicenceActivateMessageRequiredOnline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   試用版を使用 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceActivateTrialButtonCaption {
            get {
                return ResourceManager.GetString("LicenceActivateTrialButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   試用版 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceActivateTrialCaption {
            get {
                return ResourceManager.GetString("LicenceActivateTrialCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   試用版の使用可能機能 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceActivateTrialDescription {
            get {
                return ResourceManager.GetString("LicenceActivateTrialDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   試用版確認ダイアログ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceActivateTrialDialogTitle {
            get {
                return ResourceManager.GetString("LicenceActivateTrialDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   閉じる に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceActivateTrialEndButtonCaption {
            get {
                return ResourceManager.GetString("LicenceActivateTrialEndButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   試用期間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceActivateTrialPeriod {
            get {
                return ResourceManager.GetString("LicenceActivateTrialPeriod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   試用版の期限が終了しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceActivateTrialPeriodEnd {
            get {
                return ResourceManager.GetString("LicenceActivateTrialPeriodEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   制限 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceActivateTrialRestriction {
            get {
                return ResourceManager.GetString("LicenceActivateTrialRestriction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   DTBファイル作成機能は使用できません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceActivateTrialRestrictionFunction1 {
            get {
                return ResourceManager.GetString("LicenceActivateTrialRestrictionFunction1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   再生速度機能は使用できません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceActivateTrialRestrictionFunction2 {
            get {
                return ResourceManager.GetString("LicenceActivateTrialRestrictionFunction2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   非アクティベーション に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceDeactivateCaption {
            get {
                return ResourceManager.GetString("LicenceDeactivateCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   非アクティベーションが完了しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceDeactivateMessageCompleted {
            get {
                return ResourceManager.GetString("LicenceDeactivateMessageCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   非アクティベーションに失敗しました。
        ///再度非アクティベーション処理をお試しください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceDeactivateMessageFailed {
            get {
                return ResourceManager.GetString("LicenceDeactivateMessageFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ライセンス情報 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceInformationCaption {
            get {
                return ResourceManager.GetString("LicenceInformationCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ライセンスキー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceKeyCaption {
            get {
                return ResourceManager.GetString("LicenceKeyCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ライセンスキーを入力してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenceKeyInputDescription {
            get {
                return ResourceManager.GetString("LicenceKeyInputDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ライセンス管理 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenseManageCaption {
            get {
                return ResourceManager.GetString("LicenseManageCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   閉じる に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenseManageCloseBtnCaption {
            get {
                return ResourceManager.GetString("LicenseManageCloseBtnCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   有料オプション（認証コード入力型） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenseManageOption1PanelCaption {
            get {
                return ResourceManager.GetString("LicenseManageOption1PanelCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Producerライセンス に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LicenseManageProducerPanelCaption {
            get {
                return ResourceManager.GetString("LicenseManageProducerPanelCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   録音ファイル読み込みダイアログ開き に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_AudioFileImport {
            get {
                return ResourceManager.GetString("LogTypes_AudioFileImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   録音単位移行 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_AudioSyncMove {
            get {
                return ResourceManager.GetString("LogTypes_AudioSyncMove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   バックアップ作成 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_Backup {
            get {
                return ResourceManager.GetString("LogTypes_Backup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＤＡＩＳＹ図書出力 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_BuildBook {
            get {
                return ResourceManager.GetString("LogTypes_BuildBook", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ表現種切替 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_ChangeRubyType {
            get {
                return ResourceManager.GetString("LogTypes_ChangeRubyType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   容量削減 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_Cleanup {
            get {
                return ResourceManager.GetString("LogTypes_Cleanup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＨＴＭＬコピー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_CopyHtml {
            get {
                return ResourceManager.GetString("LogTypes_CopyHtml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＨＴＭＬ切り取り に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_CutHtml {
            get {
                return ResourceManager.GetString("LogTypes_CutHtml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   DAISY2読み込み に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_DaisyImport {
            get {
                return ResourceManager.GetString("LogTypes_DaisyImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＩＢＵＫＩ終了 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_EndApp {
            get {
                return ResourceManager.GetString("LogTypes_EndApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プロジェクト終了 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_EndProject {
            get {
                return ResourceManager.GetString("LogTypes_EndProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイル出力 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_Export {
            get {
                return ResourceManager.GetString("LogTypes_Export", resourceCulture);
            }
        }
        
        /// <summary>
        ///   文章枠編集 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_FrameEdit {
            get {
                return ResourceManager.GetString("LogTypes_FrameEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   グループ設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_GroupSet {
            get {
                return ResourceManager.GetString("LogTypes_GroupSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   テキストファイル読み込み に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_InportText {
            get {
                return ResourceManager.GetString("LogTypes_InportText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像追加 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_InsertImage {
            get {
                return ResourceManager.GetString("LogTypes_InsertImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レイアウト合成追加 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_LayoutCombine {
            get {
                return ResourceManager.GetString("LogTypes_LayoutCombine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レイアウト枠削除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_LayoutFrameDelete {
            get {
                return ResourceManager.GetString("LogTypes_LayoutFrameDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レイアウト枠移動 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_LayoutFrameModify {
            get {
                return ResourceManager.GetString("LogTypes_LayoutFrameModify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レイアウト枠指定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_LayoutFrameSet {
            get {
                return ResourceManager.GetString("LogTypes_LayoutFrameSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レイアウト枠切替 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_LayoutFrameTypeChange {
            get {
                return ResourceManager.GetString("LogTypes_LayoutFrameTypeChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   採録解除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_MarkDel {
            get {
                return ResourceManager.GetString("LogTypes_MarkDel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   →移動（採録） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_MarkMove {
            get {
                return ResourceManager.GetString("LogTypes_MarkMove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   採録 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_MarkSet {
            get {
                return ResourceManager.GetString("LogTypes_MarkSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像ＯＣＲ処理 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_OcrImage {
            get {
                return ResourceManager.GetString("LogTypes_OcrImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パラグラフ編集 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_ParagraphEdit {
            get {
                return ResourceManager.GetString("LogTypes_ParagraphEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＨＴＭＬ貼り付け に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PasteHtml {
            get {
                return ResourceManager.GetString("LogTypes_PasteHtml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像貼り付け に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PasteImage {
            get {
                return ResourceManager.GetString("LogTypes_PasteImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＰＤＦ貼り付け に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PastePdf {
            get {
                return ResourceManager.GetString("LogTypes_PastePdf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   テキスト貼り付け に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PasteText {
            get {
                return ResourceManager.GetString("LogTypes_PasteText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＰＤＦ自動処理終了 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PdfViewerAutoEnd {
            get {
                return ResourceManager.GetString("LogTypes_PdfViewerAutoEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＰＤＦ自動処理開始 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PdfViewerAutoStart {
            get {
                return ResourceManager.GetString("LogTypes_PdfViewerAutoStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＰＤＦビューア終了 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PdfViewerEnd {
            get {
                return ResourceManager.GetString("LogTypes_PdfViewerEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＰＤＦ画面拡大 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PdfViewerExpand {
            get {
                return ResourceManager.GetString("LogTypes_PdfViewerExpand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイル再選択 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PdfViewerFileOpen {
            get {
                return ResourceManager.GetString("LogTypes_PdfViewerFileOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイル削除・不使用指定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PdfViewerFileRemove {
            get {
                return ResourceManager.GetString("LogTypes_PdfViewerFileRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＰＤＦ取り込み に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PdfViewerImport {
            get {
                return ResourceManager.GetString("LogTypes_PdfViewerImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   編集レイヤ取り込み（自動変換） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PdfViewerImportEnd {
            get {
                return ResourceManager.GetString("LogTypes_PdfViewerImportEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   取込順序編集 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PdfViewerImportOrderEdit {
            get {
                return ResourceManager.GetString("LogTypes_PdfViewerImportOrderEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レイアウト指定（自動変換） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PdfViewerLayoutEdit {
            get {
                return ResourceManager.GetString("LogTypes_PdfViewerLayoutEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示移動 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PdfViewerMovePage {
            get {
                return ResourceManager.GetString("LogTypes_PdfViewerMovePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＯＣＲ結果編集 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PdfViewerOCREdit {
            get {
                return ResourceManager.GetString("LogTypes_PdfViewerOCREdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＯＣＲ結果取り込み に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PdfViewerOCRStart {
            get {
                return ResourceManager.GetString("LogTypes_PdfViewerOCRStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＯＣＲ実行 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PdfViewerOCRText {
            get {
                return ResourceManager.GetString("LogTypes_PdfViewerOCRText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＰＤＦ画面縮小 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PdfViewerReduce {
            get {
                return ResourceManager.GetString("LogTypes_PdfViewerReduce", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＰＤＦビューア起動 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PdfViewerStart {
            get {
                return ResourceManager.GetString("LogTypes_PdfViewerStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   作業ウィンドウ切替 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PdfViewerWindowChange {
            get {
                return ResourceManager.GetString("LogTypes_PdfViewerWindowChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレーズ編集 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PhraseEdit {
            get {
                return ResourceManager.GetString("LogTypes_PhraseEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   →再読み（フレーズ） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PhraseSpeechAfter {
            get {
                return ResourceManager.GetString("LogTypes_PhraseSpeechAfter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   再読み（フレーズ）→ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PhraseSpeechBefore {
            get {
                return ResourceManager.GetString("LogTypes_PhraseSpeechBefore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   再生停止 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_PlayStop {
            get {
                return ResourceManager.GetString("LogTypes_PlayStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   簡易再生機能 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_QAPlayerStart {
            get {
                return ResourceManager.GetString("LogTypes_QAPlayerStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   録音 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_Record {
            get {
                return ResourceManager.GetString("LogTypes_Record", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ一括削除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_RemoveAllRuby {
            get {
                return ResourceManager.GetString("LogTypes_RemoveAllRuby", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ削除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_RemoveRuby {
            get {
                return ResourceManager.GetString("LogTypes_RemoveRuby", resourceCulture);
            }
        }
        
        /// <summary>
        ///   強制上書き（テキストの上に表示） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_ReplaceRuby {
            get {
                return ResourceManager.GetString("LogTypes_ReplaceRuby", resourceCulture);
            }
        }
        
        /// <summary>
        ///   →再読み（ルビ） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_RubySpeechSettingEnd {
            get {
                return ResourceManager.GetString("LogTypes_RubySpeechSettingEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   再読み（ルビ）→ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_RubySpeechSettingStart {
            get {
                return ResourceManager.GetString("LogTypes_RubySpeechSettingStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   セクション編集 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_SectionEdit {
            get {
                return ResourceManager.GetString("LogTypes_SectionEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   セパレータ編集 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_SeparatorEdit {
            get {
                return ResourceManager.GetString("LogTypes_SeparatorEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   読み候補表示設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_SetAutoRuby {
            get {
                return ResourceManager.GetString("LogTypes_SetAutoRuby", resourceCulture);
            }
        }
        
        /// <summary>
        ///   図書情報設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_SetBookInfo {
            get {
                return ResourceManager.GetString("LogTypes_SetBookInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   スキップ指定陰影再読み情報付加切替 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_SetPageSkippable {
            get {
                return ResourceManager.GetString("LogTypes_SetPageSkippable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ指定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_SetRuby {
            get {
                return ResourceManager.GetString("LogTypes_SetRuby", resourceCulture);
            }
        }
        
        /// <summary>
        ///   →再読み（ルビ） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_SetRubyAfter {
            get {
                return ResourceManager.GetString("LogTypes_SetRubyAfter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   再読み（ルビ）→ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_SetRubyBefore {
            get {
                return ResourceManager.GetString("LogTypes_SetRubyBefore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＩＢＵＫＩ起動 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_StartApp {
            get {
                return ResourceManager.GetString("LogTypes_StartApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プロジェクト作成読み込み に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_StartProject {
            get {
                return ResourceManager.GetString("LogTypes_StartProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   スタイル設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_StyleSet {
            get {
                return ResourceManager.GetString("LogTypes_StyleSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表編集 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_TableEdit {
            get {
                return ResourceManager.GetString("LogTypes_TableEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   合成音声設定削除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_TtsSettingDelete {
            get {
                return ResourceManager.GetString("LogTypes_TtsSettingDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   合成音声設定読み込み に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_TtsSettingExport {
            get {
                return ResourceManager.GetString("LogTypes_TtsSettingExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   合成音声設定書き出し に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_TtsSettingImport {
            get {
                return ResourceManager.GetString("LogTypes_TtsSettingImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   合成音声設定登録 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_TtsSettingSave {
            get {
                return ResourceManager.GetString("LogTypes_TtsSettingSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   合成音声設定選択 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_TtsSettingSet {
            get {
                return ResourceManager.GetString("LogTypes_TtsSettingSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   復元・再実行 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_UnDoReDo {
            get {
                return ResourceManager.GetString("LogTypes_UnDoReDo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   辞書展開切替 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_UseDictionary {
            get {
                return ResourceManager.GetString("LogTypes_UseDictionary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   音声編集 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_WaveEdit {
            get {
                return ResourceManager.GetString("LogTypes_WaveEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プロジェクト開く に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_ZipImport {
            get {
                return ResourceManager.GetString("LogTypes_ZipImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   辞書開く に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LogTypes_ZipImportDic {
            get {
                return ResourceManager.GetString("LogTypes_ZipImportDic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   辞書１ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderDic1Caption {
            get {
                return ResourceManager.GetString("MainHeaderDic1Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   辞書２ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderDic2Caption {
            get {
                return ResourceManager.GetString("MainHeaderDic2Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   辞書 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderDicCaption {
            get {
                return ResourceManager.GetString("MainHeaderDicCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderDisplayCaption {
            get {
                return ResourceManager.GetString("MainHeaderDisplayCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   図書情報 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditBookInfoCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditBookInfoCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   図書情報設定画面を表示します。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditBookInfoToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditBookInfoToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   図書情報 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditBookInfoToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditBookInfoToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   DAISY-2.02読込 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditDaisy2Caption {
            get {
                return ResourceManager.GetString("MainHeaderEditDaisy2Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   DAISY-2.02をインポートします に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditDaisy2ToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditDaisy2ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   DAISY 2.02の読み込み に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditDaisy2ToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditDaisy2ToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   DAISY3読込 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditDaisy3Caption {
            get {
                return ResourceManager.GetString("MainHeaderEditDaisy3Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   DAISY-3（Z39.86）をインポートします に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditDaisy3ToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditDaisy3ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   DAISY3の読み込み に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditDaisy3ToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditDaisy3ToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   複数ルビ設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditEditRubyCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditEditRubyCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   複数ルビの編集画面を開きます。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditEditRubyToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditEditRubyToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   複数ルビ設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditEditRubyToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditEditRubyToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   EPUB3読込 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditEpub3Caption {
            get {
                return ResourceManager.GetString("MainHeaderEditEpub3Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   EPUB3をインポートします に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditEpub3ToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditEpub3ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   EPUB3の読み込み に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditEpub3ToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditEpub3ToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   図書情報グループ上位に携帯表示対応 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupBookInfoToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupBookInfoToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   編集 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像グループ上位に携帯表示対応 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupImageToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupImageToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マークグループ上位に携帯表示対応 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupMarkToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupMarkToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   移動指定グループ不要のため上位に携帯表示対応 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupPageSkippableToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupPageSkippableToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレーズ・ルビ設定グループ上位に携帯表示対応 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupPhraseToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupPhraseToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プロジェクトグループ不要のため上位に携帯表示対応 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupProjectToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupProjectToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   復元 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupRedoUndoCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupRedoUndoCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   復元グループ上位に携帯表示対応 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupRedoUndoToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupRedoUndoToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   振り直し に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupResetCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupResetCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレーズ設定グループ不要 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupResetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupResetToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   振り直しグループ不要のため上位に携帯表示対応 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupResetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupResetToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ編集グループ上位に携帯表示対応 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupRubyToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupRubyToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   セクション編集グループ上位に携帯表示対応 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupSectionToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupSectionToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   文章編集グループ上位に携帯表示対応 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupSenenceToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupSenenceToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレーズ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupSetCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupSetCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   振り直しグループ不要 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupSetToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupSetToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレーズ設定グループ上位に携帯表示対応 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupSetToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupSetToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   書式編集グループ上位に携帯表示対応 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupStyleToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupStyleToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表編集グループ上位に携帯表示対応 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditGroupTableToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditGroupTableToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   編集 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditHeader {
            get {
                return ResourceManager.GetString("MainHeaderEditHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   下位へ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditHeaderLevelDownCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditHeaderLevelDownCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   セクションを１つ選択して結合元に指定してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditHeaderLevelDownToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditHeaderLevelDownToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   下位へ（セクション結合） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditHeaderLevelDownToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditHeaderLevelDownToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   上位へ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditHeaderLevelUpCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditHeaderLevelUpCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   セクションを１つ選択して分割位置に指定してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditHeaderLevelUpToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditHeaderLevelUpToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   上位へ（セクション分離） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditHeaderLevelUpToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditHeaderLevelUpToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＨＴＭＬ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditHTMLCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditHTMLCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＨＴＭＬ結合 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditHTMLJoinCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditHTMLJoinCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択したＨＴＭＬコードを直前もしくは直後のＨＴＭＬコードと結合します。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditHTMLJoinToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditHTMLJoinToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＨＴＭＬ結合 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditHTMLJoinToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditHTMLJoinToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＨＴＭＬ分割 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditHTMLSeparateCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditHTMLSeparateCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＨＴＭＬ分割画面を表示します。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditHTMLSeparateToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditHTMLSeparateToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＨＴＭＬ分割 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditHTMLSeparateToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditHTMLSeparateToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   挿入行・挿入列数を入力するダイアログを表示し表内に に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditInsertTableToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditInsertTableToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表引用設定挿入選択数入力表示 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditInsertTableToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditInsertTableToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   全体解除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditMarkAllReleaseCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditMarkAllReleaseCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   q全体をＨＴＭＬ引用（採録）を解除します。（確認ダイアログが表示されます） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditMarkAllReleaseToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditMarkAllReleaseToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   全体マーク解除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditMarkAllReleaseToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditMarkAllReleaseToolTipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マーク に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditMarkCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditMarkCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   次へ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditMarkNextCaption {
            get {
                return ResourceManager.GetString("MainHeaderEditMarkNextCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   採録作業を進めていく際、採録していない次の段落に移動します。q採録した位置（最後位置）に進む に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditMarkNextToolTip {
            get {
                return ResourceManager.GetString("MainHeaderEditMarkNextToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   次の未採録段落へ移動 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainHeaderEditMarkNextToolTipTitle {
            get {
                return ResourceManager.GetString("MainHeaderEditMarkNextToolTipTitle", resourceCulture);
            }
        }
    }
}
