/*
 * Backs the recording settings dialog. The constructor copies every recording value from
 * Settings.Default into fields through the public setters, and the view binds to those properties.
 * The OK command writes them all back, pushes the mute flag to RecordSoundSingleton and sets
 * DialogResult to true. Each yes/no option is a pair of properties over one field, one direct and
 * one negated, so two toggle buttons can share a value. Enum options are exposed as ints, each
 * with its own lazily built ComboBoxItem list. A second command opens the system sound control
 * panel.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Utility;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// 録音設定画面のViewModel
    /// </summary>
    public class RecordSettingViewModel : DialogViewModelBase
    {
        #region コンストラクタ

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public RecordSettingViewModel()
        {
            // Loading goes through the setters, so every property raises PropertyChanged once
            // during construction. Because of the order inside LoadSettings, a stored
            // IsSpeechRecognize of false can still overwrite the loaded manual range type.
            LoadSettings();
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 音声開始タイミングを取得または設定します。
        /// </summary>
        /// <value>録音ボタンを押した時から録音し音声を検知すれば印を付けるか。
        /// 録音ボタンを押して音声を検知したときから録音するかそうでないのか。</value>
        public bool IsVoiceStartTiming
        {
            // Reads the same field that IsVoiceStartTimingOperate returns negated; the two
            // properties always disagree.
            get { return isVoiceStartTiming; }
            // Only this property's name is raised. The paired IsVoiceStartTimingOperate changes
            // value too, but no notification is sent under its name.
            set { isVoiceStartTiming = value; OnPropertyChanged("IsVoiceStartTiming"); }
        }

        /// <summary>
        /// 音声開始タイミングのトグルボタン対で使用する操作しないプロパティを取得または設定します。
        /// </summary>
        public bool IsVoiceStartTimingOperate
        {
            // Negated view of isVoiceStartTiming for the second toggle button. Setting it to true
            // stores false in the shared field.
            get { return !isVoiceStartTiming; }
            set { isVoiceStartTiming = !value; OnPropertyChanged("IsVoiceStartTimingOperate"); }
        }

        /// <summary>
        /// 直流オフセットを検知するかどうかを取得または設定します。
        /// </summary>
        /// <value>
        /// 録音時、直流オフセットを検知する場合は、<c>true</c>。
        /// 録音時、直流オフセットを検知しない場合は、<c>false</c>。
        /// </value>
        public bool IsDcOffsetCut
        {
            // Shares isDcOffsetCut with IsDcOffsetCutNo. Each setter raises only its own property
            // name.
            get { return isDcOffsetCut; }
            set { isDcOffsetCut = value; OnPropertyChanged("IsDcOffsetCut"); }
        }

        /// <summary>
        /// 直流オフセットを検知しないかどうかを取得または設定します。
        /// </summary>
        /// <value>
        /// 録音時、直流オフセットを検知しない場合は、<c>true</c>。
        /// 録音時、直流オフセットを検知する場合は、<c>false</c>。
        /// </value>
        public bool IsDcOffsetCutNo
        {
            // Setting this to true stores false in isDcOffsetCut, so IsDcOffsetCut then reads
            // false.
            get { return !isDcOffsetCut; }
            set { isDcOffsetCut = !value; OnPropertyChanged("IsDcOffsetCutNo"); }
        }

        /// <summary>
        /// 録音中に再生を行うかどうかを取得または設定します。
        /// </summary>
        /// <value>
        /// 録音中に再生を行わない場合は、<c>true</c>。
        /// 録音中に再生を行う場合は、<c>false</c>。
        /// </value>
        public bool IsPlayingMute
        {
            // Shares isPlayingMute with IsPlayingMuteNo. This field is also what SaveSettings
            // pushes to RecordSoundSingleton.
            get { return isPlayingMute;}
            set { isPlayingMute = value; OnPropertyChanged("IsPlayingMute"); }
        }

        /// <summary>
        /// 録音中に再生を行うかどうかを取得または設定します。
        /// </summary>
        public bool IsPlayingMuteNo
        {
            // Negated view of isPlayingMute; setting it to false stores true in the shared field.
            get { return !isPlayingMute; }
            set { isPlayingMute = !value; OnPropertyChanged("IsPlayingMuteNo"); }
        }
        
        /// <summary>
        /// 音声認識を使用するか取得または設定します。
        /// </summary>
        public bool IsSpeechRecognize
        {
            get { return isSpeechRecognize; }
            set
            {
                // The field is stored before the reset below, so a binding that reacts to
                // ManualRangeType already sees speech recognition off.
                isSpeechRecognize = value;
                if (!value)
                {
                    // Writes the field directly instead of going through the ManualRangeType
                    // setter. That skips its Enum.IsDefined check and its unchanged-value test, so
                    // the notification on the next line has to be raised by hand. Example: with
                    // manualRangeType at Normal, setting false leaves it at Short, and the combo
                    // box is told to reread.
                    manualRangeType = ManualRangeTypes.Short;
                    OnPropertyChanged("ManualRangeType");
                }
                OnPropertyChanged("IsSpeechRecognize");
            }
        }

        /// <summary>
        /// 音声認識を使用しないかどうか取得または設定します。
        /// </summary>
        public bool IsSpeechRecognizeNo
        {
            // Reads the same field as IsSpeechRecognize, negated.
            get { return !isSpeechRecognize; }
            // Writes the shared field directly, so setting this to true turns speech recognition
            // off without the Short reset that the IsSpeechRecognize setter performs.
            set { isSpeechRecognize = !value; OnPropertyChanged("IsSpeechRecognizeNo"); }
        }

        /// <summary>
        /// プレーン本文ページ読，を録音するかどうかを取得または設定します。
        /// </summary>
        public bool IsRecordingPageNormal
        {
            // One of nine independent flags that choose which kinds of content are recorded. None
            // of them depends on another, and all nine are loaded and saved one-for-one with
            // Settings.Default.
            get { return isRecordingPageNormal; }
            set { isRecordingPageNormal = value; OnPropertyChanged("IsRecordingPageNormal"); }
        }

        public bool IsRecordingPageFront
        {
            get { return isRecordingPageFront; }
            set { isRecordingPageFront = value; OnPropertyChanged("IsRecordingPageFront"); }
        }
        public bool IsRecordingPageSpecial
        {
            get { return isRecordingPageSpecial; }
            set { isRecordingPageSpecial = value; OnPropertyChanged("IsRecordingPageSpecial"); }
        }

        public bool IsRecordingNoteref
        {
            get { return isRecordingNoteref; }
            set { isRecordingNoteref = value; OnPropertyChanged("IsRecordingNoteref"); }
        }
        public bool IsRecordingNote
        {
            get { return isRecordingNote; }
            set { isRecordingNote = value; OnPropertyChanged("IsRecordingNote"); }
        }

        public bool IsRecordingProdnote
        {
            get { return isRecordingProdnote; }
            set { isRecordingProdnote = value; OnPropertyChanged("IsRecordingProdnote"); }
        }
        public bool IsRecordingSidebar
        {
            get { return isRecordingSidebar; }
            set { isRecordingSidebar = value; OnPropertyChanged("IsRecordingSidebar"); }
        }
        public bool IsRecordingAnnotation
        {
            get { return isRecordingAnnotation; }
            set { isRecordingAnnotation = value; OnPropertyChanged("IsRecordingAnnotation"); }
        }
        public bool IsRecordingLinenum
        {
            get { return isRecordingLinenum; }
            set { isRecordingLinenum = value; OnPropertyChanged("IsRecordingLinenum"); }
        }

        /// <summary>
        /// Read from SapiSingleton on every get and never cached. There is no setter and no
        /// notification, so a binding sees a change only when it rereads the property.
        /// </summary>
        public bool IsSpeechSdkInstalled
        {
            get { return SapiSingleton.Instance.IsSpeechSdkInstalled; }
        }

        public int PhraseDetectType
        {
            // Exposed as int so a combo box can bind by number; the getter casts the enum field.
            get { return (int)phraseDetectType; }
            set
            {
                // An equal value is ignored completely, so no notification is raised when nothing
                // changes.
                if ((int)phraseDetectType != value)
                {
                    var i = value;
                    // Only a number defined in PhraseDetectTypes is stored. For an undefined
                    // number, such as one from a stale setting, the field keeps its old value.
                    if (true == Enum.IsDefined(typeof(PhraseDetectTypes), i))
                    {
                        phraseDetectType = (PhraseDetectTypes)i;
                    }
                    // Raised even when the value was rejected, so the binding rereads the getter
                    // and the control falls back to the value still held.
                    OnPropertyChanged("PhraseDetectType");
                }
            }
        }

        public int ManualRangeType
        {
            get { return (int)manualRangeType; }
            set
            {
                // Same pattern as PhraseDetectType: an equal value does nothing, and an undefined
                // number leaves the field as it was.
                if ((int)manualRangeType != value)
                {
                    var i = value;
                    // The IsSpeechRecognize setter can also change manualRangeType, without this
                    // check, by forcing it to Short.
                    if (true == Enum.IsDefined(typeof(ManualRangeTypes), i))
                    {
                        manualRangeType = (ManualRangeTypes)i;
                    }
                    OnPropertyChanged("ManualRangeType");
                }
            }
        }
        public int AutoStopType
        {
            get { return (int)autoStopType; }
            set
            {
                // Unlike PhraseDetectType and ManualRangeType, this setter and the two after it
                // raise the notification outside the if. An unchanged value therefore still
                // notifies.
                if ((int)autoStopType != value)
                {
                    var i = value;
                    if (true == Enum.IsDefined(typeof(AutoStopTypes), i))
                    {
                        // A number not defined in AutoStopTypes leaves autoStopType unchanged.
                        autoStopType = (AutoStopTypes)i;
                    }
                }
                OnPropertyChanged("AutoStopType");
            }
        }
        public int NoiseLevelType
        {
            get { return (int)noiseLevelType; }
            set
            {
                // Same behaviour as AutoStopType, using NoiseLevelTypes as the allowed set.
                if ((int)noiseLevelType != value)
                {
                    var i = value;
                    if (true == Enum.IsDefined(typeof(NoiseLevelTypes), i))
                    {
                        noiseLevelType = (NoiseLevelTypes)i;
                    }
                }
                // Raised in every case, including an equal value and a rejected one.
                OnPropertyChanged("NoiseLevelType");
            }
        }
        public int SoundBoostType
        {
            get { return (int)soundBoostType; }
            set
            {
                // Same behaviour as AutoStopType, using SoundBoostTypes as the allowed set.
                if ((int)soundBoostType != value)
                {
                    var i = value;
                    if (true == Enum.IsDefined(typeof(SoundBoostTypes), i))
                    {
                        soundBoostType = (SoundBoostTypes)i;
                    }
                }
                // Raised in every case, including an equal value and a rejected one.
                OnPropertyChanged("SoundBoostType");
            }
        }

        public ObservableCollection<ComboBoxItem> ComboBoxItemPhraseDetectType
        {
            get
            {
                // Built on first read from the enum and then cached, so every later get returns
                // the same collection instance. The int properties index into these values.
                if (null == comboBoxItemPhraseDetectTypeCollection )
                {
                    // The second argument is false for all five lists in this class.
                    comboBoxItemPhraseDetectTypeCollection = ComboBoxItem.CreateItemCollectionByEnum(
                        typeof(PhraseDetectTypes)
                        , false);
                }
                return comboBoxItemPhraseDetectTypeCollection;
            }
        }
        public ObservableCollection<ComboBoxItem> ComboBoxItemManualRangeType
        {
            get
            {
                // Lazily built once, like the list above, from ManualRangeTypes.
                if (null == comboBoxItemManualRangeTypeCollection)
                {
                    comboBoxItemManualRangeTypeCollection = ComboBoxItem.CreateItemCollectionByEnum(
                        typeof(ManualRangeTypes)
                        , false);
                }
                return comboBoxItemManualRangeTypeCollection;
            }
        }
        public ObservableCollection<ComboBoxItem> ComboBoxItemAutoStopType
        {
            get
            {
                // Lazily built once, from AutoStopTypes.
                if (null == comboBoxItemAutoStopTypeCollection )
                {
                    comboBoxItemAutoStopTypeCollection = ComboBoxItem.CreateItemCollectionByEnum(
                        typeof(AutoStopTypes)
                        , false);
                }
                return comboBoxItemAutoStopTypeCollection;
            }
        }
        public ObservableCollection<ComboBoxItem> ComboBoxItemNoiseLevelType
        {
            get
            {
                // Lazily built once, from NoiseLevelTypes.
                if (null == comboBoxItemNoiseLevelTypeCollection)
                {
                    comboBoxItemNoiseLevelTypeCollection = ComboBoxItem.CreateItemCollectionByEnum(
                        typeof(NoiseLevelTypes)
                        , false);
                }
                return comboBoxItemNoiseLevelTypeCollection;
            }
        }
        public ObservableCollection<ComboBoxItem> ComboBoxItemSoundBoostType
        {
            get
            {
                // Lazily built once, from SoundBoostTypes.
                if (null == comboBoxItemSoundBoostTypeCollection)
                {
                    comboBoxItemSoundBoostTypeCollection = ComboBoxItem.CreateItemCollectionByEnum(
                        typeof(SoundBoostTypes)
                        , false);
                }
                return comboBoxItemSoundBoostTypeCollection;
            }
        }

        #endregion

        #region Command

        #region Command:PropertyCommand 録音デバイスViewの表示

        public BaseCommand PropertyCommand
        {
            get
            {
                // Created on first read and cached, so the view always binds to one command
                // instance. Execution goes to OnProperty, and CanProperty answers the can-execute
                // query.
                if (null == propCommand)
                {
                    propCommand = new BaseCommand(
                           new SimpleAction(OnProperty),
                           new Predicate<object>(CanProperty)
                           );
                }
                return propCommand;
            }
        }

        #region スタンドアロンメソッド

        protected virtual bool CanProperty(object parameter)
        {
            // Always allows execution, so the control-panel button is never disabled.
            return true;
        }

        protected virtual void OnProperty()
        {
            // Saved before anything else so that the finally block can restore the main window's
            // cursor even when launching the control panel throws.
            Cursor cursorOriginal = WindowStateManager.MainWindow.Cursor;

            try
            {
                WindowStateManager.MainWindow.Cursor = Cursors.Wait;

                // Only the major version is checked. Major version 6 picks one page argument for
                // mmsys.cpl, and every other major version picks the other.
                OperatingSystem os = Environment.OSVersion;
                Process p = null;
                if (6 == os.Version.Major)
                {
                    // Starts control.exe with the sound applet; the number after the double comma
                    // is the page argument chosen by the version test.
                    p = Process.Start("control.exe", "mmsys.cpl,,1");
                }
                else
                {
                    p = Process.Start("control.exe", "mmsys.cpl,,3");
                }
                // Process.Start can return null when no new process is started; in that case no
                // attempt is made to bring a window forward.
                if (null != p)
                {
                    // Both calls receive the Handle of the started process.
                    RecordSoundCommands.SetForegroundWindow(p.Handle);
                    RecordSoundCommands.BringWindowToTop(p.Handle);
                }
            }
            catch (Exception e)
            {
                // Any failure from the start or the window calls is logged first and then shown to
                // the user as the resource message. It is not rethrown, so the command returns
                // normally.
                CommonFunctions.WriteLog(e);
                MessageManager.Error(Resources.MessageErrorRecProperties);
            }
            finally
            {
                // Runs on success and on failure alike, so the wait cursor never stays on the main
                // window.
                WindowStateManager.MainWindow.Cursor = cursorOriginal;
            }
        }

        #endregion

        #endregion

        #region Command:OKCommand OK
        public BaseCommand OKCommand
        {
            get
            {
                // Created once on first read and then reused. Execution goes to OnOK, and CanOK
                // answers the can-execute query.
                if (null == okCommand)
                {
                    okCommand = new BaseCommand(
                           new SimpleAction(OnOK),
                           new Predicate<object>(CanOK)
                           );
                }
                return okCommand;
            }
        }

        #region スタンドアロンメソッド

        protected virtual bool CanOK(object parameter)
        {
            // Always true, so OK is enabled whatever the current values are.
            return true;
        }

        protected virtual void OnOK()
        {
            // The settings are written before DialogResult is set, so the stored values already
            // hold the dialog's choices by the time the result becomes true. If the dialog is
            // cancelled, Settings.Default is never touched.
            SaveSettings();
            DialogResult = true;
        }

        #endregion

        #endregion

        #endregion

        #region Private 変数

        /// <summary>
        /// <see cref="IsVoiceStartTiming" />にバインドされる録音ボタンを押した時から録音し音声を検知すれば印を付けるか
        /// 録音ボタンを押して音声を検知したときから録音するかどうか
        /// </summary>
        protected bool isVoiceStartTiming = true;
        /// <summary>
        /// <see cref="IsDcOffsetCut" />にバインドされる直流オフセットを検知するか
        /// どうかの変数
        /// </summary>
        protected bool isDcOffsetCut = true;
        /// <summary>
        /// <see cref="IsPlayingMute" />にバインドされる録音中に再生を行うか
        /// どうかの変数
        /// </summary>
        protected bool isPlayingMute = true;
        /// <summary>
        /// <see cref="IsSpeechRecognize" />にバインドされる音声認識を使用するか
        /// どうかの変数
        /// </summary>
        protected bool isSpeechRecognize;
        /// <summary>
        /// <see cref="IsRecordingPageNormal" />にバインドされるプレーン本文ページ読，を録音するか
        /// どうかの変数
        /// </summary>
        protected bool isRecordingPageNormal = true;
        /// <summary>
        /// <see cref="IsRecordingPageFront" />にバインドされる表紙ページ読，を録音するか
        /// どうかの変数
        /// </summary>
        protected bool isRecordingPageFront = true;
        /// <summary>
        /// <see cref="IsRecordingPageSpecial" />にバインドされる特殊ページを録音するか
        /// どうかの変数
        /// </summary>
        protected bool isRecordingPageSpecial = true;
        /// <summary>
        /// <see cref="IsRecordingNoteref" />にバインドされる注釈（脚注本体）読，を録音するか
        /// どうかの変数
        /// </summary>
        protected bool isRecordingNoteref = true;
        /// <summary>
        /// <see cref="IsRecordingNote" />にバインドされる註釈（脚注記号）読，を録音するか
        /// どうかの変数
        /// </summary>
        protected bool isRecordingNote = true;
        /// <summary>
        /// <see cref="IsRecordingProdnote" />にバインドされる制作メモを録音するか
        /// どうかの変数
        /// </summary>
        protected bool isRecordingProdnote = true;
        /// <summary>
        /// <see cref="IsRecordingSidebar" />にバインドされるサイドバー読，を録音するか
        /// どうかの変数
        /// </summary>
        protected bool isRecordingSidebar = true;
        /// <summary>
        /// <see cref="IsRecordingAnnotation" />にバインドされる割注読，を録音するか
        /// どうかの変数
        /// </summary>
        protected bool isRecordingAnnotation = true;
        /// <summary>
        /// <see cref="IsRecordingLinenum" />にバインドされる行番号読，を録音するか
        /// どうかの変数
        /// </summary>
        protected bool isRecordingLinenum = true;

        /// <summary>
        /// <see cref="PhraseDetectType" />にバインドされる文節検出のタイプ
        /// </summary>
        protected PhraseDetectTypes phraseDetectType;
        /// <summary>
        /// <see cref="ComboBoxItemPhraseDetectType" />のコレクション
        /// </summary>
        protected ObservableCollection<ComboBoxItem> comboBoxItemPhraseDetectTypeCollection;

        /// <summary>
        /// <see cref="ManualRangeType" />にバインドされる手動切りのタイプ
        /// </summary>
        protected ManualRangeTypes manualRangeType = ManualRangeTypes.Normal;
        /// <summary>
        /// <see cref="ComboBoxItemManualRangeType" />のコレクション
        /// </summary>
        protected ObservableCollection<ComboBoxItem> comboBoxItemManualRangeTypeCollection;

        /// <summary>
        /// <see cref="AutoStopType" />にバインドされる自動停止のタイプ
        /// </summary>
        protected AutoStopTypes autoStopType;
        /// <summary>
        /// <see cref="ComboBoxItemAutoStopType" />のコレクション
        /// </summary>
        protected ObservableCollection<ComboBoxItem> comboBoxItemAutoStopTypeCollection;

        /// <summary>
        /// <see cref="NoiseLevelType" />にバインドされる雑音レベルのタイプ
        /// </summary>
        protected NoiseLevelTypes noiseLevelType;
        /// <summary>
        /// <see cref="ComboBoxItemNoiseLevelType" />のコレクション
        /// </summary>
        protected ObservableCollection<ComboBoxItem> comboBoxItemNoiseLevelTypeCollection;

        /// <summary>
        /// <see cref="SoundBoostType" />にバインドされる音声ブーストのタイプ
        /// </summary>
        protected SoundBoostTypes soundBoostType;
        /// <summary>
        /// <see cref="ComboBoxItemSoundBoostType" />のコレクション
        /// </summary>
        protected ObservableCollection<ComboBoxItem> comboBoxItemSoundBoostTypeCollection;

        /// <summary>
        /// (プロパティのみ)録音デバイス
        /// </summary>
        protected BaseCommand propCommand;
        /// <summary>
        /// (RelayCommand)OK
        /// </summary>
        protected BaseCommand okCommand;
        #endregion

        #region メソッド

        /// <summary>
        /// 録音設定を読み込む
        /// </summary>
        public void LoadSettings()
        {
            // Each value passes through its property setter, so the int values are checked with
            // Enum.IsDefined, and a number not defined in its enum keeps the field's default. For
            // example, a stored ManualRangeType that is undefined leaves Normal.
            IsVoiceStartTiming = Settings.Default.RecordingIsVoiceStartTiming;
            IsDcOffsetCut = Settings.Default.RecordingIsDcOffsetCut;
            IsPlayingMute = Settings.Default.RecordingIsPlayingMute;
            // The phrase detect type is stored under the RecordingVoiceLessTime setting, and
            // SaveSettings writes it back under the same name.
            PhraseDetectType = Settings.Default.RecordingVoiceLessTime;
            ManualRangeType = Settings.Default.RecordingManualRangeType;
            AutoStopType = Settings.Default.RecordingAutoStopType;
            NoiseLevelType = Settings.Default.RecordingNoiseLevelType;
            SoundBoostType = Settings.Default.RecordingSoundBoostType;
            // Must stay after ManualRangeType. Loading false here runs the reset in the
            // IsSpeechRecognize setter. For example, stored values of Normal and false end up as
            // Short, whatever range type was saved.
            IsSpeechRecognize = Settings.Default.RecordingIsSpeechRecognization;

            // The nine content flags have no dependencies between them, so their order does not
            // matter.
            IsRecordingPageNormal = Settings.Default.RecordingExecPageNormal;
            IsRecordingPageFront = Settings.Default.RecordingExecPageFront;
            IsRecordingPageSpecial = Settings.Default.RecordingExecPageSpecial;
            IsRecordingNoteref = Settings.Default.RecordingExecNoteref;
            IsRecordingNote = Settings.Default.RecordingExecNote;
            IsRecordingProdnote = Settings.Default.RecordingExecProdnote;
            IsRecordingSidebar = Settings.Default.RecordingExecSidebar;
            IsRecordingAnnotation = Settings.Default.RecordingExecAnnotation;
            IsRecordingLinenum = Settings.Default.RecordingExecLineNumber;
        }

        /// <summary>
        /// 録音設定を保存する
        /// </summary>
        public void SaveSettings()
        {
            // Copies every bound value into Settings.Default under the same keys LoadSettings
            // reads, so a load after a save reproduces the dialog's state. The values are only
            // assigned here; nothing in this method calls Save on Settings.Default.
            Settings.Default.RecordingIsVoiceStartTiming = IsVoiceStartTiming;
            Settings.Default.RecordingIsDcOffsetCut = IsDcOffsetCut;
            Settings.Default.RecordingIsPlayingMute = IsPlayingMute;
            // Written under RecordingVoiceLessTime to match the key LoadSettings reads.
            Settings.Default.RecordingVoiceLessTime = PhraseDetectType;
            Settings.Default.RecordingManualRangeType = ManualRangeType;
            Settings.Default.RecordingAutoStopType = AutoStopType;
            Settings.Default.RecordingNoiseLevelType = NoiseLevelType;
            Settings.Default.RecordingSoundBoostType = SoundBoostType;
            Settings.Default.RecordingIsSpeechRecognization = IsSpeechRecognize;
            Settings.Default.RecordingExecPageNormal = IsRecordingPageNormal;
            Settings.Default.RecordingExecPageFront = IsRecordingPageFront;
            Settings.Default.RecordingExecPageSpecial = IsRecordingPageSpecial;
            Settings.Default.RecordingExecNoteref = IsRecordingNoteref;
            Settings.Default.RecordingExecNote = IsRecordingNote;
            Settings.Default.RecordingExecProdnote = IsRecordingProdnote;
            Settings.Default.RecordingExecSidebar = IsRecordingSidebar;
            Settings.Default.RecordingExecAnnotation = IsRecordingAnnotation;
            Settings.Default.RecordingExecLineNumber = IsRecordingLinenum;

            // Reads the value just written to Settings.Default rather than the field, and pushes
            // it to RecordSoundSingleton. The mute choice therefore reaches the recorder as soon
            // as OK is pressed, with no reload needed.
            RecordSoundSingleton.Instance.PlayMute = Settings.Default.RecordingIsPlayingMute;
        }

        #endregion
    }
}
