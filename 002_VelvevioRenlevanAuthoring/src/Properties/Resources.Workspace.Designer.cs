namespace Velvevio.Renlevan.Authoring.Properties {
    public partial class Resources {
        
        /// <summary>
        ///   「フォルダーを選択してください」 に類似した文字列を検索します。
        /// </summary>
        public static string WorkspaceSettingDialogFolderSelectMessage {
            get {
                return ResourceManager.GetString("WorkspaceSettingDialogFolderSelectMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「payloadファイルの作業フォルダを選択してください。」 に類似した文字列を検索します。
        /// </summary>
        public static string WorkspaceSettingDialogHeaderMessage {
            get {
                return ResourceManager.GetString("WorkspaceSettingDialogHeaderMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「作業用フォルダ設定」 に類似した文字列を検索します。
        /// </summary>
        public static string WorkspaceSettingDialogTitle {
            get {
                return ResourceManager.GetString("WorkspaceSettingDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「作業用フォルダ」 に類似した文字列を検索します。
        /// </summary>
        public static string WorkspaceSettingDialogUserCaption {
            get {
                return ResourceManager.GetString("WorkspaceSettingDialogUserCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「DAISY標準ファイル」 に類似した文字列を検索します。
        /// </summary>
        public static string WritingDataDialogDAISYFilePathCaption {
            get {
                return ResourceManager.GetString("WritingDataDialogDAISYFilePathCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「CDに書き込むDAISY標準ファイル(XHTMLファイル形式)を設定します。」 に類似した文字列を検索します。
        /// </summary>
        public static string WritingDataDialogHeaderMessage1 {
            get {
                return ResourceManager.GetString("WritingDataDialogHeaderMessage1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「設定後に「書き込みデータ作成」を実行してください。」 に類似した文字列を検索します。
        /// </summary>
        public static string WritingDataDialogHeaderMessage2 {
            get {
                return ResourceManager.GetString("WritingDataDialogHeaderMessage2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「DAISY標準ファイルの選択」 に類似した文字列を検索します。
        /// </summary>
        public static string WritingDataDialogSelectFileTitle {
            get {
                return ResourceManager.GetString("WritingDataDialogSelectFileTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「CD書き込みデータ作成」 に類似した文字列を検索します。
        /// </summary>
        public static string WritingDataDialogTitle {
            get {
                return ResourceManager.GetString("WritingDataDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「情報更新」 に類似した文字列を検索します。
        /// </summary>
        public static string WritingDataDialogUpdateButton {
            get {
                return ResourceManager.GetString("WritingDataDialogUpdateButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「使用ドライブ」 に類似した文字列を検索します。
        /// </summary>
        public static string WritingDataDialogUseDriveCaption {
            get {
                return ResourceManager.GetString("WritingDataDialogUseDriveCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「書き込み速度」 に類似した文字列を検索します。
        /// </summary>
        public static string WritingDataDialogWriteSpeedCaption {
            get {
                return ResourceManager.GetString("WritingDataDialogWriteSpeedCaption", resourceCulture);
            }
        }
    }
}
