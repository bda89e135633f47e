namespace Velvevio.Renlevan.Authoring.Properties {
    public partial class Resources {

        /// <summary>
        ///   フレーズ設定のダイアログのフレーズ検出枠タイトルを検索します。
        /// </summary>
        public static string RecordSettingDialogPhraseDetectCaption {
            get {
                return ResourceManager.GetString("RecordSettingDialogPhraseDetectCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレーズ設定のダイアログの録音再生中の消音のタイトルを検索します。
        /// </summary>
        public static string RecordSettingDialogPlayingMuteCaption {
            get {
                return ResourceManager.GetString("RecordSettingDialogPlayingMuteCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレーズ設定のダイアログの録音再生中の消音なしのタイトルを検索します。
        /// </summary>
        public static string RecordSettingDialogPlayingMuteNoCaption {
            get {
                return ResourceManager.GetString("RecordSettingDialogPlayingMuteNoCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレーズ設定のダイアログの録音再生中の消音ありのタイトルを検索します。
        /// </summary>
        public static string RecordSettingDialogPlayingMuteYesCaption {
            get {
                return ResourceManager.GetString("RecordSettingDialogPlayingMuteYesCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレーズ設定のダイアログの飛ばし読みのタイトルを検索します。
        /// </summary>
        public static string RecordSettingDialogSkippableCaption {
            get {
                return ResourceManager.GetString("RecordSettingDialogSkippableCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレーズ設定のダイアログの音量ブーストのタイトルを検索します。
        /// </summary>
        public static string RecordSettingDialogSoundBoostCaption {
            get {
                return ResourceManager.GetString("RecordSettingDialogSoundBoostCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレーズ設定のダイアログの音声認識のタイトルを検索します。
        /// </summary>
        public static string RecordSettingDialogSpeechRecognizeCaption {
            get {
                return ResourceManager.GetString("RecordSettingDialogSpeechRecognizeCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレーズ設定のダイアログの音声認識しないのタイトルを検索します。
        /// </summary>
        public static string RecordSettingDialogSpeechRecognizeNoCaption {
            get {
                return ResourceManager.GetString("RecordSettingDialogSpeechRecognizeNoCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレーズ設定のダイアログの音声認識するのタイトルを検索します。
        /// </summary>
        public static string RecordSettingDialogSpeechRecognizeYesCaption {
            get {
                return ResourceManager.GetString("RecordSettingDialogSpeechRecognizeYesCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレーズ設定のダイアログの開始タイミングのタイトルを検索します。
        /// </summary>
        public static string RecordSettingDialogStartTimingCaption {
            get {
                return ResourceManager.GetString("RecordSettingDialogStartTimingCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレーズ設定のダイアログの開始タイミング操作のタイトルを検索します。
        /// </summary>
        public static string RecordSettingDialogStartTimingOperateCaption {
            get {
                return ResourceManager.GetString("RecordSettingDialogStartTimingOperateCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレーズ設定のダイアログの開始タイミング音声のタイトルを検索します。
        /// </summary>
        public static string RecordSettingDialogStartTimingVoiceCaption {
            get {
                return ResourceManager.GetString("RecordSettingDialogStartTimingVoiceCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フレーズ設定のダイアログのタイトルを検索します。
        /// </summary>
        public static string RecordSettingDialogTitle {
            get {
                return ResourceManager.GetString("RecordSettingDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レジストリキーを検索します。
        /// </summary>
        public static string RegistryKeyPath {
            get {
                return ResourceManager.GetString("RegistryKeyPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レジストリキーを検索します。
        /// </summary>
        public static string RegistryKeyPath64 {
            get {
                return ResourceManager.GetString("RegistryKeyPath64", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Check for the last voice file for deletion Dialog の HeaderMessage に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RemoveConfirmationDialogHeaderMessage {
            get {
                return ResourceManager.GetString("RemoveConfirmationDialogHeaderMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Check for the last voice file for deletion Dialog のタイトルに類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RemoveConfirmationDialogTitle {
            get {
                return ResourceManager.GetString("RemoveConfirmationDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RemoveDialog の Path に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RemoveDialogPath {
            get {
                return ResourceManager.GetString("RemoveDialogPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RemoveDialog の RemoveMark に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RemoveDialogRemoveMark {
            get {
                return ResourceManager.GetString("RemoveDialogRemoveMark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   枠の取り消しダイアログの枠の枠タイトルを検索します。
        /// </summary>
        public static string RemoveFrameDialogFrameCaption {
            get {
                return ResourceManager.GetString("RemoveFrameDialogFrameCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   枠の取り消しダイアログのメッセージを検索します。
        /// </summary>
        public static string RemoveFrameDialogHeaderMessage {
            get {
                return ResourceManager.GetString("RemoveFrameDialogHeaderMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   枠の取り消しダイアログの文章枠タイトルを検索します。
        /// </summary>
        public static string RemoveFrameDialogTextCaption {
            get {
                return ResourceManager.GetString("RemoveFrameDialogTextCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   枠の取り消しダイアログのタイトルを検索します。
        /// </summary>
        public static string RemoveFrameDialogTitle {
            get {
                return ResourceManager.GetString("RemoveFrameDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ一括除去ダイアログのタイトルを検索します。
        /// </summary>
        public static string RemoveRubyProcessDialogTitle {
            get {
                return ResourceManager.GetString("RemoveRubyProcessDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ一括除去中メッセージを検索します。
        /// </summary>
        public static string RemoveRubyProcessMessage {
            get {
                return ResourceManager.GetString("RemoveRubyProcessMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表の取り消しダイアログの枠の枠タイトルを検索します。
        /// </summary>
        public static string RemoveTableDialogFrameCaption {
            get {
                return ResourceManager.GetString("RemoveTableDialogFrameCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表の取り消しダイアログのメッセージを検索します。
        /// </summary>
        public static string RemoveTableDialogHeaderMessage {
            get {
                return ResourceManager.GetString("RemoveTableDialogHeaderMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表の取り消しダイアログのフレーズ枠タイトルを検索します。
        /// </summary>
        public static string RemoveTableDialogPhraseCaption {
            get {
                return ResourceManager.GetString("RemoveTableDialogPhraseCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表の取り消しダイアログのタイトルを検索します。
        /// </summary>
        public static string RemoveTableDialogTitle {
            get {
                return ResourceManager.GetString("RemoveTableDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ一括置換ダイアログの設定枠ラベルを検索します。
        /// </summary>
        public static string ReplaceAllRubyDialogSetting {
            get {
                return ResourceManager.GetString("ReplaceAllRubyDialogSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ一括置換中メッセージを検索します。
        /// </summary>
        public static string ReplaceAllRubyProcessMessage {
            get {
                return ResourceManager.GetString("ReplaceAllRubyProcessMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ置換ダイアログの大文字小文字を区別するラベルを検索します。
        /// </summary>
        public static string ReplaceRubyDialogCaseSensitive {
            get {
                return ResourceManager.GetString("ReplaceRubyDialogCaseSensitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ置換ダイアログの文字幅を区別するラベルを検索します。
        /// </summary>
        public static string ReplaceRubyDialogCharactorWidth {
            get {
                return ResourceManager.GetString("ReplaceRubyDialogCharactorWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ置換ダイアログの削除ボタンラベルを検索します。
        /// </summary>
        public static string ReplaceRubyDialogDelete {
            get {
                return ResourceManager.GetString("ReplaceRubyDialogDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ置換ダイアログのヘッダメッセージを検索します。
        /// </summary>
        public static string ReplaceRubyDialogHeaderMessage {
            get {
                return ResourceManager.GetString("ReplaceRubyDialogHeaderMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ置換時に注意点を伝えるメッセージを検索します。
        /// </summary>
        public static string ReplaceRubyDialogMonoRubyMessage {
            get {
                return ResourceManager.GetString("ReplaceRubyDialogMonoRubyMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ置換ダイアログの対象ルビ枠ラベルを検索します。
        /// </summary>
        public static string ReplaceRubyDialogRubyCaption {
            get {
                return ResourceManager.GetString("ReplaceRubyDialogRubyCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ置換ダイアログの次の検索ボタンラベルを検索します。
        /// </summary>
        public static string ReplaceRubyDialogSearchNext {
            get {
                return ResourceManager.GetString("ReplaceRubyDialogSearchNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ置換ダイアログの前の検索ボタンラベルを検索します。
        /// </summary>
        public static string ReplaceRubyDialogSearchPrevious {
            get {
                return ResourceManager.GetString("ReplaceRubyDialogSearchPrevious", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ置換ダイアログの検索条件枠ラベルを検索します。
        /// </summary>
        public static string ReplaceRubyDialogSetting {
            get {
                return ResourceManager.GetString("ReplaceRubyDialogSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ置換ダイアログの文言枠ラベルを検索します。
        /// </summary>
        public static string ReplaceRubyDialogTextCaption {
            get {
                return ResourceManager.GetString("ReplaceRubyDialogTextCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ置換ダイアログの個別ルビ枠ラベルを検索します。
        /// </summary>
        public static string ReplaceRubyDialogTextuallyRuby {
            get {
                return ResourceManager.GetString("ReplaceRubyDialogTextuallyRuby", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ置換ダイアログのタイトルを検索します。
        /// </summary>
        public static string ReplaceRubyDialogTitle {
            get {
                return ResourceManager.GetString("ReplaceRubyDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ一括置換ダイアログのタイトルを検索します。
        /// </summary>
        public static string ReplaceRubyProcessDialogTitle {
            get {
                return ResourceManager.GetString("ReplaceRubyProcessDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ置換中メッセージを検索します。
        /// </summary>
        public static string ReplaceRubyProcessMessage {
            get {
                return ResourceManager.GetString("ReplaceRubyProcessMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ユーザがオーディオを割り当てたフレーズは再同期処理は行われないを検索します。
        /// </summary>
        public static string ReSyncPhraseAudioAssignedError {
            get {
                return ResourceManager.GetString("ReSyncPhraseAudioAssignedError", resourceCulture);
            }
        }
        
        public static string RetryFileOpenDisplayProjectList {
            get {
                return ResourceManager.GetString("RetryFileOpenDisplayProjectList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ダイアログの削除ボタンキャプションを検索します。
        /// </summary>
        public static string RubyDialogButtonDelete {
            get {
                return ResourceManager.GetString("RubyDialogButtonDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ダイアログのヘッダメッセージを検索します。
        /// </summary>
        public static string RubyDialogHeaderMessage {
            get {
                return ResourceManager.GetString("RubyDialogHeaderMessage", resourceCulture);
            }
        }
        
        public static string RubyDialogHeaderMessage1 {
            get {
                return ResourceManager.GetString("RubyDialogHeaderMessage1", resourceCulture);
            }
        }
        
        public static string RubyDialogHeaderMessage2 {
            get {
                return ResourceManager.GetString("RubyDialogHeaderMessage2", resourceCulture);
            }
        }
        
        public static string RubyDialogReplaceCheckboxCaption {
            get {
                return ResourceManager.GetString("RubyDialogReplaceCheckboxCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   置換対象となるルビをハイライト表示するを検索します。
        /// </summary>
        public static string RubyDialogReplaceCheckboxTooltipCaption {
            get {
                return ResourceManager.GetString("RubyDialogReplaceCheckboxTooltipCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ設定ダイアログのルビ枠タイトルを検索します。
        /// </summary>
        public static string RubyDialogRubyCaption {
            get {
                return ResourceManager.GetString("RubyDialogRubyCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   次をチェックを検索します。
        /// </summary>
        public static string RubyDialogRubyNext {
            get {
                return ResourceManager.GetString("RubyDialogRubyNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   一致したルビを置換を検索します。
        /// </summary>
        public static string RubyDialogRubyReplace {
            get {
                return ResourceManager.GetString("RubyDialogRubyReplace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   文章接頭辞枠のタイトルを検索します。
        /// </summary>
        public static string RubyDialogRubyTextCaption {
            get {
                return ResourceManager.GetString("RubyDialogRubyTextCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   個別ルビ枠のタイトルを検索します。
        /// </summary>
        public static string RubyDialogTextuallyRubyCaption {
            get {
                return ResourceManager.GetString("RubyDialogTextuallyRubyCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ設定ダイアログのタイトルを検索します。
        /// </summary>
        public static string RubyDialogTitle {
            get {
                return ResourceManager.GetString("RubyDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ユーザ辞書枠のタイトルを検索します。
        /// </summary>
        public static string RubyDialogUserDicCaption {
            get {
                return ResourceManager.GetString("RubyDialogUserDicCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechAccentButtonCaption {
            get {
                return ResourceManager.GetString("RubySpeechAccentButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechAccentSlashButtonCaption {
            get {
                return ResourceManager.GetString("RubySpeechAccentSlashButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechAutoPlaybackButtonCaption {
            get {
                return ResourceManager.GetString("RubySpeechAutoPlaybackButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechAutoPronReacquireButtonCaption {
            get {
                return ResourceManager.GetString("RubySpeechAutoPronReacquireButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechBidakuonButtonCaption {
            get {
                return ResourceManager.GetString("RubySpeechBidakuonButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechChangeClearButtonCaption {
            get {
                return ResourceManager.GetString("RubySpeechChangeClearButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   閉じるボタンラベルを検索します。
        /// </summary>
        public static string RubySpeechCloseDialogCaption {
            get {
                return ResourceManager.GetString("RubySpeechCloseDialogCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   開くチェックボックスのラベルを検索します。
        /// </summary>
        public static string RubySpeechDialogOpenCheckBoxTitle {
            get {
                return ResourceManager.GetString("RubySpeechDialogOpenCheckBoxTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TTS選択を検索します。
        /// </summary>
        public static string RubySpeechDialogSelectTTS {
            get {
                return ResourceManager.GetString("RubySpeechDialogSelectTTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集のタイトルを検索します。
        /// </summary>
        public static string RubySpeechDialogTitle {
            get {
                return ResourceManager.GetString("RubySpeechDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   感嘆ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechEndExclamationButtonCaption {
            get {
                return ResourceManager.GetString("RubySpeechEndExclamationButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   継続ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechEndPauseButtonCaption {
            get {
                return ResourceManager.GetString("RubySpeechEndPauseButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   疑問ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechEndQuestionButtonCaption {
            get {
                return ResourceManager.GetString("RubySpeechEndQuestionButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   終結ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechEndTerminationButtonCaption {
            get {
                return ResourceManager.GetString("RubySpeechEndTerminationButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechMuseionButtonCaption {
            get {
                return ResourceManager.GetString("RubySpeechMuseionButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechNextPronButtonCaption {
            get {
                return ResourceManager.GetString("RubySpeechNextPronButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   次の発音キャプションを検索します。
        /// </summary>
        public static string RubySpeechNextPronButtonToolTip {
            get {
                return ResourceManager.GetString("RubySpeechNextPronButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechPauseButtonCaption {
            get {
                return ResourceManager.GetString("RubySpeechPauseButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechPhraseSlashButtonCaption {
            get {
                return ResourceManager.GetString("RubySpeechPhraseSlashButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   読み上げるボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechPlaybackButtonCaption {
            get {
                return ResourceManager.GetString("RubySpeechPlaybackButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechPrevPronButtonCaption {
            get {
                return ResourceManager.GetString("RubySpeechPrevPronButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   前の発音キャプションを検索します。
        /// </summary>
        public static string RubySpeechPrevPronButtonToolTip {
            get {
                return ResourceManager.GetString("RubySpeechPrevPronButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechPronCorrectionButtonCaption {
            get {
                return ResourceManager.GetString("RubySpeechPronCorrectionButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechPronReacquireButtonCaption {
            get {
                return ResourceManager.GetString("RubySpeechPronReacquireButtonCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ枠のタイトルを検索します。
        /// </summary>
        public static string RubySpeechRubyCaption {
            get {
                return ResourceManager.GetString("RubySpeechRubyCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechRubyDelRubyName {
            get {
                return ResourceManager.GetString("RubySpeechRubyDelRubyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechRubyGroupName {
            get {
                return ResourceManager.GetString("RubySpeechRubyGroupName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechRubyNextPhraseName {
            get {
                return ResourceManager.GetString("RubySpeechRubyNextPhraseName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechRubyNextRubyName {
            get {
                return ResourceManager.GetString("RubySpeechRubyNextRubyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechRubyNextSectionName {
            get {
                return ResourceManager.GetString("RubySpeechRubyNextSectionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechRubyPrevPhraseName {
            get {
                return ResourceManager.GetString("RubySpeechRubyPrevPhraseName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechRubyPrevRubyName {
            get {
                return ResourceManager.GetString("RubySpeechRubyPrevRubyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechRubyPrevSectionName {
            get {
                return ResourceManager.GetString("RubySpeechRubyPrevSectionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechRubyRubyTypeName {
            get {
                return ResourceManager.GetString("RubySpeechRubyRubyTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ルビ音声編集ボタンキャプションを検索します。
        /// </summary>
        public static string RubySpeechRubySetRubyName {
            get {
                return ResourceManager.GetString("RubySpeechRubySetRubyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   音声枠のタイトルを検索します。
        /// </summary>
        public static string RubySpeechSpeechCaption {
            get {
                return ResourceManager.GetString("RubySpeechSpeechCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   読み上げ枠タイトルを検索します。
        /// </summary>
        public static string RubySpeechSpeechGroupCaption {
            get {
                return ResourceManager.GetString("RubySpeechSpeechGroupCaption", resourceCulture);
            }
        }
        
        public static string ScannerSetting_None {
            get {
                return ResourceManager.GetString("ScannerSetting_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ScannerSettingDialog の BtnSetup に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScannerSettingDialogBtnSetup {
            get {
                return ResourceManager.GetString("ScannerSettingDialogBtnSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ScannerSettingDialog の HeaderMessage に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScannerSettingDialogHeaderMessage {
            get {
                return ResourceManager.GetString("ScannerSettingDialogHeaderMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ScannerSettingDialog の ScannerCaption に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScannerSettingDialogScannerCaption {
            get {
                return ResourceManager.GetString("ScannerSettingDialogScannerCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ScannerSettingDialog のタイトルに類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ScannerSettingDialogTitle {
            get {
                return ResourceManager.GetString("ScannerSettingDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SearchDialog の BtnNext に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchDialogBtnNext {
            get {
                return ResourceManager.GetString("SearchDialogBtnNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SearchDialog の BtnPrev に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchDialogBtnPrev {
            get {
                return ResourceManager.GetString("SearchDialogBtnPrev", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SearchDialog の HeaderMessage に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchDialogHeaderMessage {
            get {
                return ResourceManager.GetString("SearchDialogHeaderMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SearchDialog の IgnoreCase に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchDialogIgnoreCase {
            get {
                return ResourceManager.GetString("SearchDialogIgnoreCase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SearchDialog の IgnoreWidth に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchDialogIgnoreWidth {
            get {
                return ResourceManager.GetString("SearchDialogIgnoreWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SearchDialog の SearchTextCaption に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchDialogSearchTextCaption {
            get {
                return ResourceManager.GetString("SearchDialogSearchTextCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SearchDialog のタイトルに類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchDialogTitle {
            get {
                return ResourceManager.GetString("SearchDialogTitle", resourceCulture);
            }
        }
        
        public static string SeparatorAttrEnum_Dashed {
            get {
                return ResourceManager.GetString("SeparatorAttrEnum_Dashed", resourceCulture);
            }
        }
        
        public static string SeparatorAttrEnum_Dot {
            get {
                return ResourceManager.GetString("SeparatorAttrEnum_Dot", resourceCulture);
            }
        }
        
        public static string SeparatorAttrEnum_Double {
            get {
                return ResourceManager.GetString("SeparatorAttrEnum_Double", resourceCulture);
            }
        }
        
        public static string SeparatorAttrEnum_Single {
            get {
                return ResourceManager.GetString("SeparatorAttrEnum_Single", resourceCulture);
            }
        }
        
        /// <summary>
        ///   枠設定ダイアログの枠線の縦横の設定枠タイトルを検索します。
        /// </summary>
        public static string SetFrameDialogBorderCaption {
            get {
                return ResourceManager.GetString("SetFrameDialogBorderCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   枠設定ダイアログの枠の形の設定枠のタイトルを検索します。
        /// </summary>
        public static string SetFrameDialogFormCaption {
            get {
                return ResourceManager.GetString("SetFrameDialogFormCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   枠設定ダイアログの回り込みの設定枠のタイトルを検索します。
        /// </summary>
        public static string SetFrameDialogRotateCaption {
            get {
                return ResourceManager.GetString("SetFrameDialogRotateCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   枠設定ダイアログの枠の太さの設定枠のタイトルを検索します。
        /// </summary>
        public static string SetFrameDialogThickCaption {
            get {
                return ResourceManager.GetString("SetFrameDialogThickCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   枠設定ダイアログのタイトルを検索します。
        /// </summary>
        public static string SetFrameDialogTitle {
            get {
                return ResourceManager.GetString("SetFrameDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   代替テキストが空です。代替テキストを入力しますか？ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SetImageDialogAltEmptyWarningMessage {
            get {
                return ResourceManager.GetString("SetImageDialogAltEmptyWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像の大きさの設定枠タイトルを検索します。
        /// </summary>
        public static string SetImageDialogChangeImageSizeCaption {
            get {
                return ResourceManager.GetString("SetImageDialogChangeImageSizeCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像画像の大きさ変更のチェックボックスのキャプションを検索します。
        /// </summary>
        public static string SetImageDialogCheckboxCaption {
            get {
                return ResourceManager.GetString("SetImageDialogCheckboxCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像設定ダイアログの画像の編集枠タイトルを検索します。
        /// </summary>
        public static string SetImageDialogEditImageCaption {
            get {
                return ResourceManager.GetString("SetImageDialogEditImageCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   周囲の文章は常に画像の上端にくるようにするを検索します。
        /// </summary>
        public static string SetImageDialogGoesAroundTheUpper {
            get {
                return ResourceManager.GetString("SetImageDialogGoesAroundTheUpper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像設定ダイアログの高さの設定枠タイトルを検索します。
        /// </summary>
        public static string SetImageDialogHeightCaption {
            get {
                return ResourceManager.GetString("SetImageDialogHeightCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像設定ダイアログの画像の大きさ設定枠タイトルを検索します。
        /// </summary>
        public static string SetImageDialogImageSizeCaption {
            get {
                return ResourceManager.GetString("SetImageDialogImageSizeCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   幅と高さは大きさの上限を超えています！ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SetImageDialogImageSizeWarningMessage {
            get {
                return ResourceManager.GetString("SetImageDialogImageSizeWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   回り込みなしに相当するキャプションを検索します。
        /// </summary>
        public static string SetImageDialogNoWrap {
            get {
                return ResourceManager.GetString("SetImageDialogNoWrap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像設定ダイアログの％単位の描画ボタンキャプションを検索します。
        /// </summary>
        public static string SetImageDialogPercentCaption {
            get {
                return ResourceManager.GetString("SetImageDialogPercentCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像設定ダイアログのピクセル単位の描画ボタンキャプションを検索します。
        /// </summary>
        public static string SetImageDialogPixelCaption {
            get {
                return ResourceManager.GetString("SetImageDialogPixelCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像設定ダイアログの画像の回転枠タイトルを検索します。
        /// </summary>
        public static string SetImageDialogRotateCaption {
            get {
                return ResourceManager.GetString("SetImageDialogRotateCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像設定ダイアログのタイトルを検索します。
        /// </summary>
        public static string SetImageDialogTitle {
            get {
                return ResourceManager.GetString("SetImageDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   画像設定ダイアログの幅の設定枠タイトルを検索します。
        /// </summary>
        public static string SetImageDialogWidthCaption {
            get {
                return ResourceManager.GetString("SetImageDialogWidthCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   周囲の文章は、常に画像の左側から始めるようにするを検索します。
        /// </summary>
        public static string SetImageDialogWrapAroundToTheLeft {
            get {
                return ResourceManager.GetString("SetImageDialogWrapAroundToTheLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   周囲の文章は、常に画像の右側から始めるようにするを検索します。
        /// </summary>
        public static string SetImageDialogWrapAroundToTheRight {
            get {
                return ResourceManager.GetString("SetImageDialogWrapAroundToTheRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   周囲の文章は常に画像の下端にくるように回り込ませるを検索します。
        /// </summary>
        public static string SetImageDialogWrapTheBottom {
            get {
                return ResourceManager.GetString("SetImageDialogWrapTheBottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   区切り線設定ダイアログの枠線の縦横の設定枠タイトルを検索します。
        /// </summary>
        public static string SetSeparatorDialogBorderCaption {
            get {
                return ResourceManager.GetString("SetSeparatorDialogBorderCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   区切り線設定ダイアログの枠の形の設定枠のタイトルを検索します。
        /// </summary>
        public static string SetSeparatorDialogFormCaption {
            get {
                return ResourceManager.GetString("SetSeparatorDialogFormCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   区切り線設定ダイアログの枠の太さの設定枠のタイトルを検索します。
        /// </summary>
        public static string SetSeparatorDialogThickCaption {
            get {
                return ResourceManager.GetString("SetSeparatorDialogThickCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   区切り線設定ダイアログのタイトルを検索します。
        /// </summary>
        public static string SetSeparatorDialogTitle {
            get {
                return ResourceManager.GetString("SetSeparatorDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表設定ダイアログの表タイトルの設定枠のタイトルを検索します。
        /// </summary>
        public static string SetTableDialogCaptionCaption {
            get {
                return ResourceManager.GetString("SetTableDialogCaptionCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表設定ダイアログのセルとセルの間隙のキャプションを検索します。
        /// </summary>
        public static string SetTableDialogCellPaddingCaption {
            get {
                return ResourceManager.GetString("SetTableDialogCellPaddingCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表設定ダイアログの枠線の太さの設定枠タイトルを検索します。
        /// </summary>
        public static string SetTableDialogFrameThickCaption {
            get {
                return ResourceManager.GetString("SetTableDialogFrameThickCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表設定ダイアログの表タイトルを下側にの設定枠のキャプションを検索します。
        /// </summary>
        public static string SetTableDialogPositionDownCaption {
            get {
                return ResourceManager.GetString("SetTableDialogPositionDownCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表設定ダイアログの表タイトルを上側にの設定枠のキャプションを検索します。
        /// </summary>
        public static string SetTableDialogPositionUpCaption {
            get {
                return ResourceManager.GetString("SetTableDialogPositionUpCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表設定ダイアログの回り込みの設定枠のダイアログタイトルを検索します。
        /// </summary>
        public static string SetTableDialogRotateCaption {
            get {
                return ResourceManager.GetString("SetTableDialogRotateCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表設定ダイアログのタイトルを検索します。
        /// </summary>
        public static string SetTableDialogTitle {
            get {
                return ResourceManager.GetString("SetTableDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   設定ファイルが見つからないか破損しているため、設定を初期化して続行しますを検索します。
        /// </summary>
        public static string SettingFileErrorMessage {
            get {
                return ResourceManager.GetString("SettingFileErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「グループ名」は半角英数字で入力してください。/nまた「グループ名」が重複しない文字列を入力してください。に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingGroupNameErrorMessage {
            get {
                return ResourceManager.GetString("SettingGroupNameErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   飛ばし読み対象種別の一覧のすべてを検索します。
        /// </summary>
        public static string SkippableFilterTypes_ALL {
            get {
                return ResourceManager.GetString("SkippableFilterTypes_ALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   飛ばし読み対象種別の一覧の注釈を検索します。
        /// </summary>
        public static string SkippableTypes_annotation {
            get {
                return ResourceManager.GetString("SkippableTypes_annotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   飛ばし読み対象種別の一覧の行を検索します。
        /// </summary>
        public static string SkippableTypes_linenum {
            get {
                return ResourceManager.GetString("SkippableTypes_linenum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   飛ばし読み対象種別の一覧の脚注を検索します。
        /// </summary>
        public static string SkippableTypes_note {
            get {
                return ResourceManager.GetString("SkippableTypes_note", resourceCulture);
            }
        }
        
        /// <summary>
        ///   飛ばし読み対象種別の一覧の脚注指定を検索します。
        /// </summary>
        public static string SkippableTypes_noteref {
            get {
                return ResourceManager.GetString("SkippableTypes_noteref", resourceCulture);
            }
        }
        
        /// <summary>
        ///   飛ばし読み対象種別の一覧のページ（前付）を検索します。
        /// </summary>
        public static string SkippableTypes_page_front {
            get {
                return ResourceManager.GetString("SkippableTypes_page_front", resourceCulture);
            }
        }
        
        /// <summary>
        ///   飛ばし読み対象種別の一覧のページ（本文）を検索します。
        /// </summary>
        public static string SkippableTypes_page_normal {
            get {
                return ResourceManager.GetString("SkippableTypes_page_normal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   飛ばし読み対象種別の一覧のページ（特殊）を検索します。
        /// </summary>
        public static string SkippableTypes_page_special {
            get {
                return ResourceManager.GetString("SkippableTypes_page_special", resourceCulture);
            }
        }
        
        /// <summary>
        ///   飛ばし読み対象種別の一覧の編集注記を検索します。
        /// </summary>
        public static string SkippableTypes_prodnote {
            get {
                return ResourceManager.GetString("SkippableTypes_prodnote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   飛ばし読み対象種別の一覧の欄外を検索します。
        /// </summary>
        public static string SkippableTypes_sidebar {
            get {
                return ResourceManager.GetString("SkippableTypes_sidebar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   音声ブースト種別の一覧のブーストしないを検索します。
        /// </summary>
        public static string SoundBoostTypes_Boost_0dB {
            get {
                return ResourceManager.GetString("SoundBoostTypes_Boost_0dB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   音声ブースト種別の一覧の12dBブーストを検索します。
        /// </summary>
        public static string SoundBoostTypes_Boost_12dB {
            get {
                return ResourceManager.GetString("SoundBoostTypes_Boost_12dB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   音声ブースト種別の一覧の3dBブーストを検索します。
        /// </summary>
        public static string SoundBoostTypes_Boost_3dB {
            get {
                return ResourceManager.GetString("SoundBoostTypes_Boost_3dB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   音声ブースト種別の一覧の6dBブーストを検索します。
        /// </summary>
        public static string SoundBoostTypes_Boost_6dB {
            get {
                return ResourceManager.GetString("SoundBoostTypes_Boost_6dB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   音声ブースト種別の一覧の9dBブーストを検索します。
        /// </summary>
        public static string SoundBoostTypes_Boost_9dB {
            get {
                return ResourceManager.GetString("SoundBoostTypes_Boost_9dB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   音声合成ダイアログ辞書ボタンを検索します。
        /// </summary>
        public static string SpeechDialogBtnDic {
            get {
                return ResourceManager.GetString("SpeechDialogBtnDic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   音声合成ダイアログ再生ボタンを検索します。
        /// </summary>
        public static string SpeechDialogBtnPlay {
            get {
                return ResourceManager.GetString("SpeechDialogBtnPlay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   音声合成ダイアログ音声ボタンを検索します。
        /// </summary>
        public static string SpeechDialogBtnVoice {
            get {
                return ResourceManager.GetString("SpeechDialogBtnVoice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   音声合成ダイアログのメッセージを検索します。
        /// </summary>
        public static string SpeechDialogHeaderMessage {
            get {
                return ResourceManager.GetString("SpeechDialogHeaderMessage", resourceCulture);
            }
        }
        
        public static string SpeechDialogHeaderMessageSapi {
            get {
                return ResourceManager.GetString("SpeechDialogHeaderMessageSapi", resourceCulture);
            }
        }
        
        public static string SpeechDialogHeaderMessageSommelier {
            get {
                return ResourceManager.GetString("SpeechDialogHeaderMessageSommelier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   音声合成ダイアログのオブジェクトを検索します。
        /// </summary>
        public static string SpeechDialogObjectCaption {
            get {
                return ResourceManager.GetString("SpeechDialogObjectCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   音声合成ダイアログの音声タイトルを検索します。
        /// </summary>
        public static string SpeechDialogSpeechCaption {
            get {
                return ResourceManager.GetString("SpeechDialogSpeechCaption", resourceCulture);
            }
        }
        
        public static string SpeechDialogSymbolSapi1 {
            get {
                return ResourceManager.GetString("SpeechDialogSymbolSapi1", resourceCulture);
            }
        }
        
        public static string SpeechDialogSymbolSommelier {
            get {
                return ResourceManager.GetString("SpeechDialogSymbolSommelier", resourceCulture);
            }
        }
        
        public static string SpeechDialogSymbolSommelier1 {
            get {
                return ResourceManager.GetString("SpeechDialogSymbolSommelier1", resourceCulture);
            }
        }
        
        public static string SpeechDialogSymbolSommelier2 {
            get {
                return ResourceManager.GetString("SpeechDialogSymbolSommelier2", resourceCulture);
            }
        }
        
        public static string SpeechDialogSymbolSommelier3 {
            get {
                return ResourceManager.GetString("SpeechDialogSymbolSommelier3", resourceCulture);
            }
        }
        
        public static string SpeechDialogSymbolSommelier4 {
            get {
                return ResourceManager.GetString("SpeechDialogSymbolSommelier4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   音声合成ダイアログのタイトルを検索します。
        /// </summary>
        public static string SpeechDialogTitle {
            get {
                return ResourceManager.GetString("SpeechDialogTitle", resourceCulture);
            }
        }
        
        public static string SpeechSdkRegistryKey {
            get {
                return ResourceManager.GetString("SpeechSdkRegistryKey", resourceCulture);
            }
        }
        
        public static string SpeechSdkRegistryName {
            get {
                return ResourceManager.GetString("SpeechSdkRegistryName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    に類似した System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap status_anim {
            get {
                object obj = ResourceManager.GetObject("status_anim", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   ウィンドウ領域一覧枠のタイトルを検索します。
        /// </summary>
        public static string SubWindowAreaListTitle {
            get {
                return ResourceManager.GetString("SubWindowAreaListTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ウィンドウファイルビュー枠のタイトルを検索します。
        /// </summary>
        public static string SubWindowFileViewTitle {
            get {
                return ResourceManager.GetString("SubWindowFileViewTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ウィンドウレベルメーター枠のタイトルを検索します。
        /// </summary>
        public static string SubWindowLevelMeterTitle {
            get {
                return ResourceManager.GetString("SubWindowLevelMeterTitle", resourceCulture);
            }
        }
        
        public static string SubWindowPhraseComment {
            get {
                return ResourceManager.GetString("SubWindowPhraseComment", resourceCulture);
            }
        }
        
        public static string SubWindowPhraseContextMenuItemBackMark {
            get {
                return ResourceManager.GetString("SubWindowPhraseContextMenuItemBackMark", resourceCulture);
            }
        }
        
        public static string SubWindowPhraseContextMenuItemCreate {
            get {
                return ResourceManager.GetString("SubWindowPhraseContextMenuItemCreate", resourceCulture);
            }
        }
        
        public static string SubWindowPhraseContextMenuItemHeaderMoveDown {
            get {
                return ResourceManager.GetString("SubWindowPhraseContextMenuItemHeaderMoveDown", resourceCulture);
            }
        }
        
        public static string SubWindowPhraseContextMenuItemHeaderMoveUp {
            get {
                return ResourceManager.GetString("SubWindowPhraseContextMenuItemHeaderMoveUp", resourceCulture);
            }
        }
        
        public static string SubWindowPhraseContextMenuItemHeaderSeparate {
            get {
                return ResourceManager.GetString("SubWindowPhraseContextMenuItemHeaderSeparate", resourceCulture);
            }
        }
        
        public static string SubWindowPhraseContextMenuItemJoin {
            get {
                return ResourceManager.GetString("SubWindowPhraseContextMenuItemJoin", resourceCulture);
            }
        }
    }
}
