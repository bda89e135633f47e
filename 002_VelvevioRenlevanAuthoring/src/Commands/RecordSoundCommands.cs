/*
 * Records narration audio for text phrases, imports external audio files, and re-aligns existing
 * audio with phrase text, using the recorder, speech-recognition and project singletons. Each UI
 * command is created lazily, and its Can* check reads RecordSoundSingleton.RecordStatus and the
 * window view models. In a recording session, OnRecording runs RecordStandBy and then RecordTest
 * (monitoring with no file). A second OnRecording calls RecordStart to write a wav. OnPhraseSend
 * closes each highlighted group, and the recorder's End notification goes through OnPhraseDetect,
 * OnRecordEnd and RecordEnd, which recognises each group and stores audio elements. The static
 * fields below carry session state between these calls until FreeMemory clears them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Velvevio.Controls.Browser;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Audio;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.FileFormat.Csv;
using static Velvevio.Utility.Sapi.VoiceTextCompare;
using Application = System.Windows.Forms.Application;

namespace Velvevio.Renlevan.Authoring.Commands {
    public static class RecordSoundCommands {

        /// <summary>
        /// Upper bound for the free space handed to the recorder as its maximum file size, so the
        /// (int) cast in SetRecordMaxFileSize cannot overflow.
        /// </summary>
        private const int FileMaxValue = Int32.MaxValue;

        /// <summary>
        /// Set by OnPhraseDetect when the recorder reports a detected segment; OnPhraseSend resets
        /// it, forces detection, then waits up to 500 ms for it.
        /// </summary>
        private static ManualResetEventSlim phraseDetectEvent = null;
        /// <summary>
        /// Set at the start of RecordEnd and ReSyncEnd; stop and import paths reset it and pump
        /// messages for up to 500 ms so the dispatched end handler can run first.
        /// </summary>
        private static ManualResetEventSlim recordEndEvent = null;
        
        /// <summary>
        /// Backing fields for the lazily created command properties; each getter fills its field on
        /// first read and returns the same instance afterwards.
        /// </summary>
        private static BaseCommand asrSettingCommand           = null;
        private static BaseCommand recordingCommand            = null;
        private static BaseCommand punchInRecordingCommand     = null;
        private static BaseCommand overWriteRecordingCommand   = null;
        private static BaseCommandGenericArg<bool> punchInChangeCommand  = null;
        private static PlayStopBaseCommand resynchronizedCommand = null;
        /// <summary>
        /// Decides whether RecordStandBy shows the punch-in dialog. OnPunchInRecording sets it
        /// true, OnOverWriteRecording sets it false, and PunchInRecordChangeCommand sets it
        /// directly while not recording.
        /// </summary>
        private static bool isPunchInRecord = false;

        private static BaseCommand phraseSendCommand    = null;
        private static BaseCommand recordPauseCommand   = null;
        private static BaseCommand recordStopCommand    = null;
        private static BaseCommand markCommand          = null;
        private static BaseCommandGenericArg<object[]> importFileCommand    = null;
        private static BaseCommand synchronizedCommand  = null;
        private static BaseCommandGenericArg<int> volumeChangeCommand       = null;

        /// <summary>
        /// Input device name, refreshed on every CanRecording evaluation; an empty name disables
        /// recording and pausing.
        /// </summary>
        private static string audioSource    = string.Empty;
        /// <summary>
        /// Wav file of the current session: the new file from RecordStart, or during resync the
        /// file that holds the resync range. ReSyncPlaying plays it, and RecordError deletes it
        /// after a failed recording.
        /// </summary>
        private static string currentAudioFile = string.Empty;
        /// <summary>
        /// Records a phrase-send request made while paused; resuming from pause runs OnPhraseSend
        /// once, and pausing clears the request.
        /// </summary>
        private static bool detectPhraseCompReq = false;
        /// <summary>
        /// Recorder time at which the current silence began, taken from the last Novoc notification
        /// and reset to 0 on Start; CheckAutoStop measures silence from here.
        /// </summary>
        private static int  voiceLessStartTime  = 0;
        /// <summary>
        /// Index into recordPhraseIds of the first phrase not yet highlighted;
        /// SetCurrentRecordingHighlight advances it past each group it highlights.
        /// </summary>
        private static int recordIndex = 0;
        /// <summary>
        /// Index just past the current group (recordIndex plus the group size), or -1 when the
        /// group was clipped at the last phrase to record; ReSyncEnd starts its scan here.
        /// </summary>
        private static int recordNextIndex = 0;
        /// <summary>
        /// Last elapsed recording time in milliseconds reported by the recorder; the status bar is
        /// refreshed only when this changes.
        /// </summary>
        private static int recordingTime = 0;
        /// <summary>
        /// TextIDs of the phrases to record or resync, in view order, built by RecordStandBy or
        /// ReSyncStandBy.
        /// </summary>
        private static List<string> recordPhraseIds = null;
        /// <summary>
        /// SyncIDs that GetSelectionPhraseList excluded as not recordable; VoiceRecognization
        /// removes any audio these phrases still have.
        /// </summary>
        private static List<string> skippablePhraseIds = null;
        /// <summary>
        /// Per-group text items: SetCurrentRecordingHighlight appends one list per highlighted
        /// group. syncSapiPhraseItems is the parallel list of audio segments for each group, and
        /// the two must have equal counts before recognition.
        /// </summary>
        private static List<List<SapiPhraseInfo>> syncTextPhraseItems = null;
        private static List<List<SapiPhraseInfo>> syncSapiPhraseItems = null;
        /// <summary>
        /// Polled by WaitWorker; cleared before each recognition run and set by the SapiCompleted
        /// or SapiExecuteError handlers.
        /// </summary>
        private static bool isWorkerCompleted = false;

        /// <summary>
        /// Running row number written to join.csv; reset to 1 whenever that file is started fresh
        /// rather than appended.
        /// </summary>
        private static int srctextIndex = 0;
        /// <summary>
        /// Punch-in and overwrite modes exclude each other through these flags; both are cleared on
        /// stop or when standby fails.
        /// </summary>
        private static bool isPunchInRecording = false;
        private static bool isOverWriteRecording = false;
        /// <summary>
        /// Becomes true the first time CanRecording sees a device; until then volume changes are
        /// not passed to the recorder.
        /// </summary>
        private static bool mikeEnabled = false;

        /// <summary>
        /// Audio time in milliseconds where the current resync group begins; each phrase send
        /// during resync moves it to the current playback time.
        /// </summary>
        private static long resyncStartLine = 0;


        #region Event

        /// <summary>
        /// Subscribes the recorder and recognizer notifications once for the life of the class.
        /// These handlers may run off the UI thread, so the handlers that touch windows marshal
        /// through the main window's Dispatcher.
        /// </summary>
        static RecordSoundCommands() {
            phraseDetectEvent = new ManualResetEventSlim();
            recordEndEvent = new ManualResetEventSlim();

            RecordSoundSingleton.Instance.RecordDataEvent += OnRecordedData;
            RecordSoundSingleton.Instance.PhraseDetectEvent += OnPhraseDetect;
            RecordSoundSingleton.Instance.FeedRecordDataEvent += OnFeedRecordedData;
            RecordSoundSingleton.Instance.PeakLevelEvent += OnPeakLevelChanged;

            SapiSingleton.Instance.SapiCompleted += OnSapiCompleted;
            SapiSingleton.Instance.SapiExecuteError += OnSapiExecuteError;
        }

        #endregion Event

        #region Command Properties
        /// <summary>
        /// Each command property below follows the same pattern: read the backing field, create the
        /// command with its execute and CanExecute delegates if still null, and return the cached
        /// instance, so bindings share one object.
        /// </summary>
        public static BaseCommand AsrSettingCommand {
            get {
                var cmd = asrSettingCommand;
                if (cmd == null) {
                    cmd = new PlayStopBaseCommand(OnAsrSetting, CanAsrSetting);
                    asrSettingCommand = cmd;
                }
                return cmd;
            }
        }

        public static BaseCommand RecordingCommand {
            get {
                var cmd = recordingCommand;
                if (cmd == null) {
                    cmd = new PlayStopBaseCommand(OnRecording, CanRecording);
                    recordingCommand = cmd;
                }
                return cmd;
            }
        }

        public static BaseCommand PunchInRecordingCommand {
            get {
                var cmd = punchInRecordingCommand;
                if (cmd == null) {
                    cmd = new PlayStopBaseCommand(OnPunchInRecording, CanPunchInRecording);
                    punchInRecordingCommand = cmd;
                }
                return cmd;
            }
        }

        public static BaseCommand OverWriteRecordingCommand {
            get {
                var cmd = overWriteRecordingCommand;
                if (cmd == null) {
                    cmd = new PlayStopBaseCommand(OnOverWriteRecording, CanOverWriteRecording);
                    overWriteRecordingCommand = cmd;
                }
                return cmd;
            }
        }

        public static BaseCommandGenericArg<bool> PunchInRecordChangeCommand {
            get {
                var cmd = punchInChangeCommand;
                if (cmd == null) {
                    cmd = new BaseCommandGenericArg<bool>(OnPunchInChange, CanPunchInChange);
                    punchInChangeCommand = cmd;
                }
                return cmd;
            }
        }

        public static PlayStopBaseCommand ReSynchronizedCommand {
            get {
                var cmd = resynchronizedCommand;
                if (cmd == null) {
                    cmd = new PlayStopBaseCommand(OnReSynchronized, CanReSynchronized);
                    resynchronizedCommand = cmd;
                }
                return cmd;
            }
        }

        public static BaseCommand PhraseSendCommand {
            get {
                var cmd = phraseSendCommand;
                if (cmd == null) {
                    cmd = new BaseCommand(OnPhraseSend, CanPhraseSend);
                    phraseSendCommand = cmd;
                }
                return cmd;
            }
        }

        public static BaseCommand RecordPauseCommand {
            get {
                var cmd = recordPauseCommand;
                if (cmd == null) {
                    cmd = new BaseCommand(OnRecordPause, CanRecordPause);
                    recordPauseCommand = cmd;
                }
                return cmd;
            }
        }

        public static BaseCommand RecordStopCommand {
            get {
                var cmd = recordStopCommand;
                if (cmd == null) {
                    cmd = new BaseCommand(OnRecordStop, CanRecordStop);
                    recordStopCommand = cmd;
                }
                return cmd;
            }
        }

        public static BaseCommand MarkCommand {
            get {
                var cmd = markCommand;
                if (cmd == null) {
                    cmd = new BaseCommand(OnMark, CanMark);
                    markCommand = cmd;
                }
                return cmd;
            }
        }

        /// <summary>
        /// Created with only an execute handler; the caller passes an object array whose first
        /// element is the file path and whose second is a bool.
        /// </summary>
        public static BaseCommandGenericArg<object[]> ImportFileCommnad {
            get {
                if (RecordSoundCommands.importFileCommand == null) {
                    RecordSoundCommands.importFileCommand = new BaseCommandGenericArg<object[]>(OnImportFile);
                }
                return RecordSoundCommands.importFileCommand;
            }
        }

        public static BaseCommand SynchronizedCommand {
            get {
                var cmd = synchronizedCommand;
                if (cmd == null) {
                    cmd = new PlayStopBaseCommand(OnSynchronized, CanSynchronized);
                    synchronizedCommand = cmd;
                }
                return cmd;
            }
        }

        /// <summary>
        /// Built with only an execute handler; OVolumeChange passes the value to the recorder only
        /// once the microphone has been enabled.
        /// </summary>
        public static BaseCommandGenericArg<int> VolumeChangeCommand {
            get {
                var cmd = volumeChangeCommand;
                if (cmd == null) {
                    cmd = new BaseCommandGenericArg<int>(OVolumeChange);
                    volumeChangeCommand = cmd;
                }
                return cmd;
            }
        }

        #endregion Command Properties

        /// <summary>
        /// Set true when the user cancels the import progress dialog or the recognition dialog;
        /// OnImportFile resets it at its start.
        /// </summary>
        public static bool IsImportCancel {
            get;
            set;
        }

        #region Checker

        /// <summary>
        /// Shared precondition for all recording-related commands: a project is open and is not a
        /// backup, neither the PDF viewer nor the play-order dialog is active, and the sentence
        /// browser has finished loading its document.
        /// </summary>
        private static bool CanRecord(object parameter) {
            var project = WindowStateManager.ProjectViewModel;
            if (project == null) {
                return false;
            }
            if (project.IsBackup) {
                return false;
            }
            if (CanCommand.IsPDFViewerMode()) {
                return false;
            }
            if (CanCommand.IsOpenPlayOderDialog()) {
                return false;
            }
            var view = WindowStateManager.SentenceEditViewModel;
            if (view == null || view.BrowserControl == null || !view.BrowserControl.IsDocumentCompleated) {
                return false;
            }
            return true;
        }

        private static bool CanAsrSetting(object parameter) {
            if (CanCommand.IsRecording()) {
                return false;
            }
            return true;
        }

        #endregion Checker

        #region Command_Action

        /// <summary>
        /// Opens the system speech-recognition settings, choosing the launcher by OS version.
        /// Version 6.0 runs sapi.cpl under System32\Speech\SpeechUX, 6.1 and 6.2 open the named
        /// control panel, and any other major version uses the Common Files sapi.cpl path. A 6.x
        /// version with a minor number above 2 starts nothing. The wait cursor is restored in
        /// finally, and launch failures are logged and reported.
        /// </summary>
        private static void OnAsrSetting() {
            Cursor defaultCursor = WindowStateManager.MainWindow.Cursor;
            try {
                WindowStateManager.MainWindow.Cursor = Cursors.Wait;

                OperatingSystem os = Environment.OSVersion;

                Process prosess = null;
                if (6 == os.Version.Major) {
                    if (0 == os.Version.Minor) {
                        prosess = Process.Start(Environment.ExpandEnvironmentVariables(
                            "%windir%") + "\\System32\\Speech\\SpeechUX\\sapi.cpl");
                    }
                    else if (1 == os.Version.Minor) {
                        prosess = Process.Start("control.exe", "/name Microsoft.SpeechRecognitionOptions");
                    }
                    else if (2 == os.Version.Minor) {
                        prosess = Process.Start("control.exe", "/name Microsoft.SpeechRecognitionOptions");
                    }
                }
                else {
                    prosess = Process.Start(Environment.ExpandEnvironmentVariables(
                        "%PROGRAMFILES%") + "\\Common Files\\Microsoft Shared\\Speech\\sapi.cpl");
                }
                // Bringing the launched process to the front only happens when Process.Start
                // returned an object.
                if (prosess != null) {
                    SetForegroundWindow(prosess.Handle);
                    BringWindowToTop(prosess.Handle);
                }
            }
            catch (Exception ex) {
                CommonFunctions.WriteLog(ex);
                MessageManager.Error(Resources.MessageErrorAsrProperties);
            }
            finally {
                WindowStateManager.MainWindow.Cursor = defaultCursor;
            }
        }
        /// <summary>
        /// Win32 user32 imports used to raise the launched settings process above the main window.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr handle);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool BringWindowToTop(IntPtr handle);

        /// <summary>
        /// Punch-in recording is refused while an overwrite session is active; otherwise the same
        /// rules as plain recording apply.
        /// </summary>
        private static bool CanPunchInRecording(object parameter) {
            if (isOverWriteRecording) {
                return false;
            }
            return CanRecording(parameter);
        }

        /// <summary>
        /// Overwrite recording is refused while a punch-in session is active.
        /// </summary>
        private static bool CanOverWriteRecording(object parameter) {
            if (isPunchInRecording) {
                return false;
            }
            return CanRecording(parameter);
        }

        /// <summary>
        /// Besides answering, this check updates state: it refreshes audioSource and the main
        /// window's source label, and enables the microphone on first sight of a device. The first
        /// time a device appears it applies the header's mike volume and still returns false, so
        /// recording becomes possible only on a later evaluation. Resync states and the general
        /// CanRecord rules also block recording.
        /// </summary>
        private static bool CanRecording(object parameter) {
            if (!CanCommand.IsPhraseSelect()) {
                return false;
            }
            if (RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.Recording ||
                RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.RecordPause) {
                return false;
            }
            audioSource = RecordSoundSingleton.Instance.GetDeviceName();
            WindowStateManager.MainWindowViewModel.SetRecordSource(audioSource);
            if (string.IsNullOrEmpty(audioSource)) {
                mikeEnabled = false;
                return false;
            }
            if (!mikeEnabled) {
                mikeEnabled = true;
                VolumeChangeCommand.Execute((int)Math.Round(WindowStateManager.MainHeaderPlayRecordViewModel.MikeVolume));
                return false;
            }

            if (RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.ReSync ||
                RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.ReSyncPause) {
                return false;
            }
            if (!CanRecord(parameter)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Marks punch-in mode, then runs the shared recording command, whose standby step shows
        /// the punch-in dialog because isPunchInRecord is true.
        /// </summary>
        private static void OnPunchInRecording() {
            isPunchInRecording = true;
            isPunchInRecord = true;
            RecordingCommand.Execute();
        }

        /// <summary>
        /// Marks overwrite mode and clears punch-in, so RecordStandBy records from the selection to
        /// the last recordable phrase without a dialog.
        /// </summary>
        private static void OnOverWriteRecording() {
            isOverWriteRecording = true;
            isPunchInRecord = false;
            RecordingCommand.Execute();
        }

        /// <summary>
        /// Two-step state machine driven by repeated presses. From RecordStop it prepares the
        /// phrase list and starts test monitoring. From RecordTest it stops monitoring and begins
        /// writing the real recording. Any other status does nothing but toggle the cursor.
        /// </summary>
        private static void OnRecording() {
            Cursor defaultCursor = WindowStateManager.MainWindow.Cursor;
            try {
                WindowStateManager.MainWindow.Cursor = Cursors.Wait;

                switch (RecordSoundSingleton.Instance.RecordStatus) {
                case RecordSoundSingleton.REC_STATUS.RecordStop:
                    // RecordStandBy fills recordPhraseIds; only on success does the waveform
                    // switch to recording display and monitoring start.
                    if (RecordStandBy()) {
                        WindowStateManager.WaveformDisplayViewModel.IsRecording = true;
                        WindowStateManager.WaveformDisplayViewModel.DafaultRecordingWaveformSet();
                        WindowStateManager.MainWindow.waveform.ClearRangeSet();
                        RecordTest();
                    }
                    else {
                        // A cancelled or failed standby clears both mode flags so that punch-in
                        // and overwrite become available again.
                        isOverWriteRecording = false;
                        isPunchInRecording = false;
                    }
                    break;
                case RecordSoundSingleton.REC_STATUS.RecordTest:
                    // Stop monitoring, wait for the recorder to finish, then pump messages for at
                    // most 500 ms so that RecordEnd, queued by BeginInvoke, can set recordEndEvent
                    // before recording restarts.
                    RecordSoundSingleton.Instance.Stop();
                    recordEndEvent.Reset();
                    RecordSoundSingleton.Instance.WaitForProcessFinish(-1);
                    int startTime = Environment.TickCount;
                    while (!recordEndEvent.Wait(0) && (Environment.TickCount - startTime) <= 500) {
                        Application.DoEvents();
                    }

                    // Counters and group lists are reset before the first highlight, because
                    // SetCurrentRecordingHighlight reads recordIndex and appends the first text
                    // group to syncTextPhraseItems.
                    recordIndex = 0;
                    recordingTime = 0;
                    recordNextIndex = 0;
                    syncTextPhraseItems = new List<List<SapiPhraseInfo>>();
                    syncSapiPhraseItems = new List<List<SapiPhraseInfo>>();
                    SetCurrentRecordingHighlight(recordPhraseIds[recordIndex]);
                    // RecordStart returns an empty string when initialisation or start fails; it
                    // reports the error itself.
                    currentAudioFile = RecordStart();
                    break;
                }
            }
            finally {
                WindowStateManager.MainWindow.Cursor = defaultCursor;
            }
        }

        /// <summary>
        /// The punch-in mode toggle is locked while recording is in progress.
        /// </summary>
        private static bool CanPunchInChange(bool parameter) {
            if (CanCommand.IsRecording()) {
                return false;
            }
            return true;
        }

        private static void OnPunchInChange(bool isPunchIn) {
            isPunchInRecord = isPunchIn;
        }

        /// <summary>
        /// Phrase send is available during recording, recording pause and resync states, but not in
        /// test monitoring or when stopped.
        /// </summary>
        private static bool CanPhraseSend(object parameter) {
            if (RecordSoundSingleton.REC_STATUS.RecordTest == RecordSoundSingleton.Instance.RecordStatus ||
                RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.RecordStop) {
                return false;
            }
            return CanRecord(parameter);
        }

        /// <summary>
        /// Closes the group being spoken or played and highlights the next one, keeping
        /// syncSapiPhraseItems and syncTextPhraseItems in step.
        /// </summary>
        private static void OnPhraseSend() {
            if (RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.RecordStop) {
                return;
            }

            if (RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.ReSync ||
                RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.ReSyncPause) {
                WaveformDisplayViewModel waveform = WindowStateManager.WaveformDisplayViewModel;
                // Once every phrase to record has been highlighted, a further send ends the
                // session as if stop were pressed.
                if (recordPhraseIds.Count <= recordIndex) {
                    OnRecordStop();
                    return;
                }
                // While resync is paused the send is only remembered; resuming via OnRecordPause
                // replays it.
                if (RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.ReSyncPause) {
                    detectPhraseCompReq = true;
                    return;
                }
                // Resync does no detection: the group's single segment runs from resyncStartLine,
                // and AudioDuration receives the current playback time. With resyncStartLine 12000
                // and playback at 15500 the segment has position 12000 and duration 15500, and the
                // next group starts at 15500.
                long currentAudioTime = waveform.GetCurrentAudioTime();
                var list = new List<SapiPhraseInfo>();
                list.Add(new SapiPhraseInfo(string.Empty));
                list[0].AudioPosition = (int)resyncStartLine;
                list[0].AudioDuration = (int)currentAudioTime;
                resyncStartLine = currentAudioTime;
                syncSapiPhraseItems.Add(list);
                SetCurrentRecordingHighlight(recordPhraseIds[recordIndex]);
            }
            else {
                if (recordPhraseIds.Count <= recordIndex) {
                    OnRecordStop();
                    return;
                }
                // During recording pause the send is deferred the same way as in resync pause.
                if (RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.RecordPause) {
                    detectPhraseCompReq = true;
                    return;
                }
                // Forces the recorder to close the phrase in progress and waits up to 500 ms,
                // pumping messages, for OnPhraseDetect to add the segment and signal.
                phraseDetectEvent.Reset();
                RecordSoundSingleton.Instance.DetectPhraseCompulsory();

                int startTime = Environment.TickCount;
                while (!phraseDetectEvent.Wait(0) && (Environment.TickCount - startTime) <= 500) {
                    Application.DoEvents();
                }

                // The detected segments are copied before the singleton list is cleared, so the
                // stored group keeps its entries and the next group starts empty.
                var list = new List<SapiPhraseInfo>(SapiSingleton.Instance.SapiPhraseItems);
                syncSapiPhraseItems.Add(list);
                SapiSingleton.Instance.SapiPhraseItems.Clear();

                // Highlighting the next group appends its text items, matching the segment list
                // just added.
                SetCurrentRecordingHighlight(recordPhraseIds[recordIndex]);
            }
        }

        /// <summary>
        /// Pause needs an active session and a known input device, besides the general CanRecord
        /// rules.
        /// </summary>
        private static bool CanRecordPause(object parameter) {
            if (RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.RecordTest ||
                RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.RecordStop) {
                return false;
            }
            if (string.IsNullOrEmpty(audioSource)) {
                return false;
            }
            return CanRecord(parameter);
        }

        /// <summary>
        /// Toggles between each active state and its paused state. Recording pauses the recorder
        /// and drops any deferred send; resuming restarts it and runs a deferred send. Resync pause
        /// stops playback, and resuming replays from the saved start point. The status bar is
        /// refreshed in every case.
        /// </summary>
        private static void OnRecordPause() {

            switch (RecordSoundSingleton.Instance.RecordStatus) {
            case RecordSoundSingleton.REC_STATUS.Recording:
                RecordSoundSingleton.Instance.RecordStatus = RecordSoundSingleton.REC_STATUS.RecordPause;
                RecordSoundSingleton.Instance.Pause();
                detectPhraseCompReq = false;
                RefleshStatusBar(recordingTime);
                break;
            case RecordSoundSingleton.REC_STATUS.RecordPause:
                RecordSoundSingleton.Instance.RecordStatus = RecordSoundSingleton.REC_STATUS.Recording;
                RecordSoundSingleton.Instance.Restart(100);
                if (detectPhraseCompReq) {
                    OnPhraseSend();
                }
                RefleshStatusBar(recordingTime);
                break;
            case RecordSoundSingleton.REC_STATUS.ReSync:
                RecordSoundSingleton.Instance.RecordStatus = RecordSoundSingleton.REC_STATUS.ReSyncPause;
                PlaySoundCommands.StopPlayCommand.Execute();
                detectPhraseCompReq = false;
                RefleshStatusBar(recordingTime);
                break;
            case RecordSoundSingleton.REC_STATUS.ReSyncPause:
                RecordSoundSingleton.Instance.RecordStatus = RecordSoundSingleton.REC_STATUS.ReSync;
                ReSyncPlaying();
                if (detectPhraseCompReq) {
                    OnPhraseSend();
                }
                RefleshStatusBar(recordingTime);
                break;
            }
        }

        /// <summary>
        /// Stop is available in any state except RecordStop, subject to CanRecord.
        /// </summary>
        private static bool CanRecordStop(object parameter) {
            if (RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.RecordStop) {
                return false;
            }
            return CanRecord(parameter);
        }

        /// <summary>
        /// Resync is stopped by halting playback and finishing through OnRecordEnd, which goes to
        /// ReSyncEnd when the recorder's last status is a resync state. Recording and test
        /// monitoring are stopped directly, and finishing a real recording is left to the
        /// recorder's End notification.
        /// </summary>
        private static void OnRecordStop() {
            if (RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.ReSync ||
                RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.ReSyncPause) {
                PlaySoundCommands.StopPlayCommand.Execute();
                RecordSoundSingleton.Instance.RecordStatus = RecordSoundSingleton.REC_STATUS.RecordStop;
                OnRecordEnd(false);
            }
            else {
                RecordSoundSingleton.Instance.Stop();
                // The status before stopping is needed below, because a stop from test monitoring
                // must redraw the waveform itself since no End processing follows.
                RecordSoundSingleton.REC_STATUS lastStatus = RecordSoundSingleton.Instance.RecordStatus;
                RecordSoundSingleton.Instance.RecordStatus = RecordSoundSingleton.REC_STATUS.RecordStop;

                WindowStateManager.WaveformDisplayViewModel.IsRecording = false;
                isOverWriteRecording = false;
                isPunchInRecording = false;
                RefleshStatusBar(0);
                WindowStateManager.LevelViewModel.PeakLevel = 0;

                // Unlocks playback, which RecordStart locked for the duration of recording.
                PlaySoundSingleton.Instance.IsPlayLock = false;
                if (lastStatus == RecordSoundSingleton.REC_STATUS.RecordTest) {
                    PlaySoundCommands.ViewTheWaveformCommand.Execute();
                }
            }
            return;
        }

        /// <summary>
        /// Marking is available only during an active session.
        /// </summary>
        private static bool CanMark(object parameter) {
            if (RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.RecordStop) {
                return false;
            }
            return CanRecord(parameter);
        }

        /// <summary>
        /// Marks the selected phrase with the smallest nonzero No among all selected items,
        /// starting from the primary selection. With selection Nos 7, 3 and 5 and primary 7, phrase
        /// 3 is marked.
        /// </summary>
        private static void OnMark() {
            var phraseView = WindowStateManager.PhraseViewModel;
            var markItem = WindowStateManager.PhraseViewModel.SelectedItem;
            foreach (PhraseViewModel.ViewModelItem item in phraseView.ListViewControl.SelectedItems) {
                if (item.No != 0 && item.No < markItem.No) {
                    markItem = item;
                }
            }
            markItem.Mark = true;
        }
        #endregion Command_Action

        #region Event_Recording

        /// <summary>
        /// Resync sessions finish in ReSyncEnd on the calling thread. Otherwise the work is moved
        /// onto the UI thread with BeginInvoke when the notification arrives from the recorder
        /// thread.
        /// </summary>
        private static void OnRecordEnd(bool isTimeUp) {
            if (RecordSoundSingleton.Instance.RecordLastStatus == RecordSoundSingleton.REC_STATUS.ReSync ||
                RecordSoundSingleton.Instance.RecordLastStatus == RecordSoundSingleton.REC_STATUS.ReSyncPause) {
                ReSyncEnd();
                return;
            }
            if (WindowStateManager.MainWindow.Dispatcher.Thread != System.Threading.Thread.CurrentThread) {
                WindowStateManager.MainWindow.Dispatcher.BeginInvoke(new Action<bool>(RecordEnd), isTimeUp);
                return;
            }
            RecordEnd(isTimeUp);
        }

        /// <summary>
        /// Error notifications can arrive on the recorder thread, so RecordError is posted to the
        /// UI thread when needed.
        /// </summary>
        private static void OnRecordError() {
            if (WindowStateManager.MainWindow.Dispatcher.Thread != System.Threading.Thread.CurrentThread) {
                WindowStateManager.MainWindow.Dispatcher.BeginInvoke(new Action(RecordError));
                return;
            }
            RecordError();
        }

        /// <summary>
        /// Runs on the UI thread. It first releases any waiter on recordEndEvent and zeroes the
        /// meter. A time-up first stops the session and reports lack of storage. After a real
        /// recording or recording pause, the remaining detected segments become the last group,
        /// each group is recognised and written, and the view is reloaded and reset before
        /// FreeMemory clears session state.
        /// </summary>
        private static void RecordEnd(bool isTimeUp) {
            recordEndEvent.Set();
            WindowStateManager.LevelViewModel.PeakLevel = 0;
            if (isTimeUp) {
                OnRecordStop();
                MessageManager.Error(Resources.MessageErrorRecordingStorage);
            }
            if (RecordSoundSingleton.Instance.RecordLastStatus == RecordSoundSingleton.REC_STATUS.Recording || RecordSoundSingleton.Instance.RecordLastStatus == RecordSoundSingleton.REC_STATUS.RecordPause) {
                // The singleton's own list is added, not a copy, closing the final group so the
                // two group lists have equal counts for VoiceRecognizationPerGroup.
                syncSapiPhraseItems.Add(SapiSingleton.Instance.SapiPhraseItems);
                if (VoiceRecognizationPerGroup(currentAudioFile)) {
                    PhraseCommands.LoadItemsCommand.Execute(null);
                }
                PlaySoundCommands.ViewTheWaveformCommand.Execute();
                SetHighlightEnd(recordPhraseIds.First());
                RefleshStatusBar(0);
                FreeMemory();
            }
            // Reselects the waveform range of the currently selected phrase in every case.
            var phraseItem = WindowStateManager.PhraseViewModel.SelectedItem;
            if (phraseItem != null) {
                WindowStateManager.MainWindow.waveform.SelectRangeSetData(phraseItem.Model.SyncID);
            }
        }
        /// <summary>
        /// Closes a resync session. The final segment starts at resyncStartLine. If phrases remain
        /// after the current group it ends at the current playback time. Otherwise it ends at the
        /// end of the audio element for the last text item of the last group, falling back to the
        /// waveform end of the view's last phrase.
        /// </summary>
        private static void ReSyncEnd() {
            recordEndEvent.Set();
            WindowStateManager.LevelViewModel.PeakLevel = 0;
            var phraseView  = WindowStateManager.PhraseViewModel;
            var waveform    = WindowStateManager.WaveformDisplayViewModel;

            var currentAudioTime = waveform.GetCurrentAudioTime();
            if (recordPhraseIds.Count - 1 > recordIndex) {
                var list = new List<SapiPhraseInfo>();
                list.Add(new SapiPhraseInfo(string.Empty));
                list[0].AudioPosition = (int)resyncStartLine;
                list[0].AudioDuration = (int)currentAudioTime;
                syncSapiPhraseItems.Add(list);
            }
            else {
                var list = new List<SapiPhraseInfo>();
                list.Add(new SapiPhraseInfo(string.Empty));
                var audioElement = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(syncTextPhraseItems.Last().Last().PhraseID);
                if (audioElement != null) {
                    list[0].AudioPosition = (int)resyncStartLine;
                    list[0].AudioDuration = (int)audioElement.MillsEnd;
                }
                else {
                    var ret = waveform.GetPhraseStartEnd(phraseView.Items.Last().Model.SyncID);
                    if (ret != null) {
                        list[0].AudioPosition = (int)resyncStartLine;
                        list[0].AudioDuration = (int)ret[1];
                    }
                }
                syncSapiPhraseItems.Add(list);
            }

            // After a successful write, the first phrase from recordNextIndex onward with a
            // positive VoiceLength gets SyncType New, unless it has no audio element or is already
            // New. The loop stops at that phrase either way, and is skipped when recordNextIndex
            // is 0, -1 or past the end.
            if (VoiceRecognizationPerReSync(currentAudioFile)) {
                if (0 < recordNextIndex && recordNextIndex < recordPhraseIds.Count) {
                    for (int index = recordNextIndex; index < recordPhraseIds.Count; index++) {
                        string id = recordPhraseIds[index];
                        var item = phraseView.FindItemByTextID(id);
                        if (!string.IsNullOrEmpty(item.VoiceLength)) {
                            if (0.0 < float.Parse(item.VoiceLength)) {
                                var audio = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(item.Model.SyncID);
                                if (audio == null || audio.SyncType == (short)SyncTypes.New) {
                                    break;
                                }
                                audio.SyncType = (short)SyncTypes.New;
                                DaisyAuthoringSingleton.Instance.SetAudioElement(audio);
                                break;
                            }
                        }
                    }
                }
                // The saved play start point is cleared before reloading, so the next playback
                // does not resume from the resync position.
                waveform.SavePlayStartPoint = -1.0;
                PhraseCommands.LoadItemsCommand.Execute(null);
                PlaySoundCommands.ViewTheWaveformCommand.Execute();
            }
            PlaySoundCommands.ViewTheWaveformCommand.Execute();
            SetHighlightEnd(recordPhraseIds.First());
            RefleshStatusBar(0);
            FreeMemory();

            var phraseItem = WindowStateManager.PhraseViewModel.SelectedItem;
            if (phraseItem != null) {
                WindowStateManager.MainWindow.waveform.SelectRangeSetData(phraseItem.Model.SyncID);
            }
        }

        #endregion Event_Recording

        #region Event_Import

        /// <summary>
        /// Imports an external audio file for the selected phrases. parameters[0] is the source
        /// path and parameters[1] chooses the whole phrase list instead of the selection onward.
        /// ImportAudioFile converts the source into a new workspace wav while detecting phrase
        /// segments, and VoiceRecognization maps text phrases onto those segments. The new wav is
        /// deleted when recognition fails, and FreeMemory runs in finally on every path.
        /// </summary>
        private static void OnImportFile(object[] parameters) {
            Cursor defaultCursor = WindowStateManager.MainWindow.Cursor;
            try {
                WindowStateManager.MainWindow.Cursor = Cursors.Wait;

                string file     = (string)parameters[0];
                bool isSelected = (bool)parameters[1];
                IsImportCancel  = false;

                // Must be allocated before GetSelectionPhraseList, which appends excluded phrases
                // to it.
                skippablePhraseIds = new List<string>();
                var phrases = GetSelectionPhraseList(isSelected, true, false);
                if (phrases.Count == 0) {
                    MessageManager.Warning(Resources.MessageWarningNotRecordingPhrase);
                    return;
                }

                string audioFile = ImportAudioFile(file);
                if (!string.IsNullOrEmpty(audioFile)) {

                    SapiSingleton.Instance.TextPhraseItems = phrases;
                    // Recognition reads the phrase list from SapiSingleton.TextPhraseItems, so it
                    // is assigned first.
                    if (VoiceRecognization(audioFile)) {
                        MessageManager.Information(Resources.MessageInformationImportComplete);
                        // The mouse-down flag on the waveform is held true only around the reload.
                        WindowStateManager.WaveformDisplayViewModel.SetVal_mousDown(true);
                        PhraseCommands.LoadItemsCommand.Execute(null);
                        WindowStateManager.WaveformDisplayViewModel.SetVal_mousDown(false);
                        PlaySoundCommands.ViewTheWaveformCommand.Execute();
                        if (WindowStateManager.SectionViewModel.SelectedItem != null) {
                            WindowStateManager.MainWindow.waveform.SelectRangeSetData(WindowStateManager.SectionViewModel. SelectedItem.Model.SyncID);
                        }
                        if (PlaySoundSingleton.Instance.IsAutoPlay) {
                            PlaySoundCommands.PhrasePlayByPhraseSelectChangedCommand.Execute();
                        }
                        if (!isSelected) {
                            // When importing from the selection onward, the first imported phrase
                            // is highlighted and selected afterwards.
                            SetHighlightEnd(WindowStateManager.PhraseViewModel.FindItemBySyncID(SapiSingleton.Instance.TextPhraseItems[0].PhraseID).TextID);
                        }
                    }
                    else {
                        File.Delete(audioFile);
                    }
                    RefleshStatusBar(0);
                }
                else {
                    MessageManager.Error(Resources.MessageErrorVoiceRecognization);
                }
            }
            finally {
                FreeMemory();
                WindowStateManager.MainWindow.Cursor = defaultCursor;
            }
        }

        /// <summary>
        /// Synchronizing needs a phrase selection and no recording in progress, besides the general
        /// CanRecord rules.
        /// </summary>
        private static bool CanSynchronized(object parameter) {
            if (!CanCommand.IsPhraseSelect()) {
                return false;
            }
            if (CanCommand.IsRecording()) {
                return false;
            }
            return CanRecord(parameter);
        }

        /// <summary>
        /// Re-aligns audio already assigned to phrases. It takes the continuous audio range of the
        /// selected phrases, re-detects segments in that range, and re-runs recognition. A single
        /// selection works from the selected phrase to the end, after an optional confirmation. A
        /// multiple selection must be consecutive. The cleanup setting is restored in finally
        /// whatever path is taken.
        /// </summary>
        private static void OnSynchronized() {
            long startTime = 0;
            long endTime = 0;
            string file = string.Empty;
            var phraseView = WindowStateManager.PhraseViewModel;
            bool isSelectedRange = true;
            bool defaultCleanup = Properties.Settings.Default.IsCleanupAll;
            try {
                if (phraseView.ListViewControl.SelectedItems.Count < 2) {
                    if (Properties.Settings.Default.IsDispConfSynchronizedSinglePhrase) {
                        var message = new MessageBoxCustomViewModel(Resources.MessageTitleQuestion,
                                                                    Resources.MessageInformationSynchronizedCurrentStart,
                                                                    Resources.CheckBoxNeverDispMessage);
                        message.OKLabel = Resources.CommonButtonStart;
                        message.IsCancelVisible = true;
                        CallWindowCommands.CallMessageBoxCustomCommand.Execute(message);
                        // Ticking the checkbox turns off this confirmation for later runs, even
                        // when the user then cancels.
                        if (message.IsCheck) {
                            Properties.Settings.Default.IsDispConfSynchronizedSinglePhrase = false;
                        }
                        if (message.DialogResult.HasValue) {
                            if (!message.DialogResult.Value) {
                                return;
                            }
                        }
                    }
                    isSelectedRange = false;
                }
                else {
                    // Selected items are sorted by No and each must follow the previous by exactly
                    // one; Nos 4, 5, 7 fail at 7.
                    var selectedItems = phraseView.ListViewControl.SelectedItems.Cast<PhraseViewModel.ViewModelItem>().ToList().OrderBy(c => c.No);
                    PhraseViewModel.ViewModelItem prevItem = null;
                    foreach (var item in selectedItems) {
                        if (prevItem != null && item.No != prevItem.No + 1) {
                            MessageManager.Error(Resources.MessageErrorNotSequentialSelect);
                            return;
                        }
                        prevItem = item;
                    }
                }

                skippablePhraseIds = new List<string>();
                // Text phrases exclude non-recordable phrases (recording them in
                // skippablePhraseIds), while the audio scan includes every phrase in range so that
                // audio on excluded phrases can be detected.
                var textPhrases = GetSelectionPhraseList(false, true, isSelectedRange);
                var audioPhrases = GetSelectionPhraseList(false, false, isSelectedRange);
                if (textPhrases.Count == 0) {
                    MessageManager.Warning(Resources.MessageWarningNotRecordingPhrase);
                    return;
                }
                SapiSingleton.Instance.RecognizationInit();

                bool isCleanup = false;
                // Fails when a non-recordable phrase in range holds audio, and selects that
                // phrase. A non-contiguous range asks for cleanup; the cleanup command runs with
                // IsCleanupAll forced false, and the range is measured again afterwards.
                if (!GetAudioRange(audioPhrases, out file, out startTime, out endTime, out isCleanup)) {
                    MessageManager.Error(Resources.ReSyncPhraseAudioAssignedError);
                    return;
                }
                if (isCleanup) {
                    if (MessageManager.QuestionYesNo(Resources.MessageInfomationReSynchronizedCleanup) == System.Windows.MessageBoxResult.No) {
                        return;
                    }
                    Properties.Settings.Default.IsCleanupAll = false;
                    ProjectCommands.CleanupCommand.Execute(new object[] { false, false });
                    GetAudioRange(audioPhrases, out file, out startTime, out endTime, out isCleanup);
                }
                // The range must name a file and have positive length after cleanup.
                if (string.IsNullOrEmpty(file) || (endTime - startTime) <= 0) {
                    MessageManager.Error(Resources.MessageErrorSynchronized);
                    return;
                }
                // Re-detects segments for the range alone; detected times are relative to the
                // range start.
                if (!ImportAudioSync(file, startTime, endTime)) {
                    MessageManager.Error(Resources.MessageErrorSynchronized);
                    return;
                }
                if (SapiSingleton.Instance.SapiPhraseItems.Count <= 0) {
                    MessageManager.Error(Resources.MessageErrorSynchronized);
                    return;
                }

                SapiSingleton.Instance.TextPhraseItems = textPhrases;
                // Both fields are shifted by the range start to file time: with startTime 30000, a
                // segment at 1200 with duration 800 becomes position 31200 and duration 30800.
                foreach (var item in SapiSingleton.Instance.SapiPhraseItems) {
                    item.AudioPosition = item.AudioPosition + (int)startTime;
                    item.AudioDuration = item.AudioDuration + (int)startTime;
                }
                // The final segment is stretched to the end of the original range.
                SapiSingleton.Instance.SapiPhraseItems.Last().AudioDuration = (int)endTime;

                if (VoiceRecognization(file)) {
                    PhraseCommands.LoadItemsCommand.Execute(null);
                    var textElements = WindowStateManager.PhraseViewModel.GetAudioPhraseList();
                    WindowStateManager.WaveformDisplayViewModel.DrawTextSyncLines(textElements);
                    WindowStateManager.WaveformDisplayViewModel.DrawPhraseTexts(textElements);
                    SetHighlightEnd(phraseView.FindItemBySyncID(SapiSingleton.Instance.TextPhraseItems[0].PhraseID).TextID);
                    MessageManager.Information(Resources.MessageInformationSynchronized);
                }
                FreeMemory();
            }
            finally {
                Properties.Settings.Default.IsCleanupAll = defaultCleanup;
            }
        }

        /// <summary>
        /// Walks the phrases in order and reports the file and time range their audio covers. The
        /// scan stops at the first phrase not found in the view. It fails when a non-recordable
        /// phrase has audio of positive length. The first recordable phrase supplies the file and
        /// start time. A later recordable phrase in another file, or one whose begin differs from
        /// the previous end, sets isCleanup. endTime follows the last audio element seen.
        /// </summary>
        private static bool GetAudioRange(List<SapiPhraseInfo> syncAudioItems, out string audioFile, out long startTime, out long endTime, out bool isCleanup) {
            startTime = 0;
            endTime = 0;
            audioFile = string.Empty;
            var phraseView = WindowStateManager.PhraseViewModel;
            isCleanup = false;
            foreach (var phrase in syncAudioItems) {
                var item = phraseView.FindItemBySyncID(phrase.PhraseID);
                if (item == null) {
                    break;
                }
                var audioElement = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(item.Model.SyncID);
                if (audioElement != null) {
                    if (!CheckRecordingPhrase(item)) {
                        if (0 < audioElement.Length) {
                            phraseView.ListViewControl.SelectedItem = item;
                            return false;
                        }
                    }
                    else if (!string.IsNullOrEmpty(audioFile)) {
                        if (!audioFile.Equals(audioElement.AudioPath) ||
                            audioElement.MillsBegin != endTime) {
                            isCleanup = true;
                        }
                    }
                    else {
                        audioFile = audioElement.AudioPath;
                        startTime = audioElement.MillsBegin;
                    }
                    endTime = audioElement.MillsEnd;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs VoiceRecognizationDoWork in a progress dialog, then writes one audio element per
        /// text phrase pointing at the given file and commits. A dialog failure is turned into an
        /// exception by its result: Cancel sets IsImportCancel without a message, Ignore shows an
        /// execution error, and anything else rethrows the worker's exception. Returns false on any
        /// failure.
        /// </summary>
        private static bool VoiceRecognization(string file) {
            bool isError = false;
            var prog = new Velvevio.Renlevan.Authoring.DialogWindows.ProgressDialog();
            prog.DoWork += VoiceRecognizationDoWork;
            try {
                if (!prog.ShowDialog(false,
                                    Resources.ProgressDialogVoiceRecogTitle,
                                    Resources.ProgressDialogImportMessage41,
                                    100, file)) {
                    switch (prog.Result) {
                    case System.Windows.Forms.DialogResult.Cancel:
                        throw new CommandExecuteException(ExecuteErrorType.Cancel);
                    case System.Windows.Forms.DialogResult.Ignore:
                        throw new CommandExecuteException(ExecuteErrorType.ExecuteError);
                    default:
                        throw (Exception)prog.ResultArgument;
                    }
                }
                long startTime = 0;
                var phraseView = WindowStateManager.PhraseViewModel;
                var list = new List<AudioElement>();
                foreach (var phrase in SapiSingleton.Instance.TextPhraseItems) {
                    var item = phraseView.FindItemBySyncID(phrase.PhraseID);
                    var element = new AudioElement();
                    element.AudioPath = file;
                    element.SyncID = phrase.PhraseID;
                    element.Mark = item.Mark;
                    element.Comment = item.Comment;
                    // A phrase that got no segment (position and duration both 0) after an earlier
                    // phrase becomes a zero-length element at the previous end: if the previous
                    // phrase ended at 8400, it gets 8400–8400. Otherwise the segment is used and
                    // its end becomes the new start.
                    if ((phrase.AudioPosition == 0 && phrase.AudioDuration == 0) && startTime != 0) {
                        element.MillsBegin = startTime;
                        element.MillsEnd = element.MillsBegin;
                    }
                    else {
                        element.MillsBegin = phrase.AudioPosition;
                        element.MillsEnd = phrase.AudioPosition + phrase.AudioDuration;
                        startTime = element.MillsEnd;
                    }
                    list.Add(element);
                }
                DaisyAuthoringSingleton.Instance.SetAudioElements(list.ToArray());

                // Phrases excluded as not recordable lose any audio element they still have.
                var removeIds = new List<string>();
                foreach (var id in skippablePhraseIds) {
                    if (DaisyAuthoringSingleton.Instance.GetAudioElement(id) as AudioElement != null) {
                        removeIds.Add(id);
                    }
                }
                if (0 < removeIds.Count) {
                    DaisyAuthoringSingleton.Instance.RemoveAudioElements(removeIds.ToArray());
                }

                DaisyAuthoringSingleton.Instance.Commit();
            }
            catch (CommandExecuteException ex) {
                isError = true;
                if (ex.ErrorType == ExecuteErrorType.ExecuteError) {
                    MessageManager.Error(Resources.CommandExecuteExceptionMessage);
                }
                else if (ex.ErrorType == ExecuteErrorType.Cancel) {
                    IsImportCancel = true;
                }
            }
            catch (Exception) {
                isError = true;
                MessageManager.Error(Resources.CommandExecuteExceptionMessage);
            }
            return !isError;
        }

        #region Export Voice Recognization Log

        /// <summary>
        /// Writes one row per item to a CSV in the application data folder using Shift-JIS
        /// encoding. A new file gets a header row; an appended block is separated by an empty line.
        /// </summary>
        private static void OutputVoiceRecognization(string name, List<SapiPhraseInfo> list, bool append) {
            string path = CommonFunctions.GetAppDataPath();
            if (!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }
            using (var writer = new StreamWriter(Path.Combine(path, name), append, System.Text.Encoding.GetEncoding("Shift-JIS"))) {
                SeparatedValueWriter csv = new SeparatedValueWriter(writer, FieldSeparator.CSV);
                if (!append) {
                    csv.WriteLine("開始位置", "フレーズ長", "有音長", "音素数", "音素累計", "テキスト", "音素");
                }
                else {
                    csv.WriteLine(string.Empty);
                }
                foreach (var item in list) {
                    csv.WriteLine(item.AudioPosition.ToString(),
                                  item.AudioDuration.ToString(),
                                  item.VoiceLength.ToString(),
                                  item.PhonemeRatio.ToString(),
                                  item.PhonemeTotal.ToString(),
                                  item.RecogText,
                                  item.PhonemeText
                                  );
                }
            }
        }

        /// <summary>
        /// Writes a side-by-side CSV of text items against recognised segments. Items are merged by
        /// AudioPosition, and equal positions share a row. Rows are held in loglist and flushed
        /// when a new matched pair or a lone text item begins, so SetLogData can keep writing
        /// totals into the first row of the current block. Starting a new file writes the header
        /// and resets srctextIndex to 1.
        /// </summary>
        private static void OutputVoiceRecognization(string name, List<SapiPhraseInfo> textlist, List<SapiPhraseInfo> recglist, bool append) {
            string path = CommonFunctions.GetAppDataPath();
            if (!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }
            using (var writer = new StreamWriter(Path.Combine(path, name), append, System.Text.Encoding.GetEncoding("Shift-JIS"))) {
                SeparatedValueWriter csv = new SeparatedValueWriter(writer, FieldSeparator.CSV);
                if (!append) {
                    srctextIndex = 1;
                    csv.WriteLine(
                        "Pno",
                        "開始位置",
                        "フレーズ長",
                        "有音長",
                        "テキスト数",
                        "音素数",
                        "音素累計",
                        "テキスト",
                        "音素",
                        "正解",
                        "結果",
                        "テキスト数",
                        "音素数",
                        "開始位置",
                        "フレーズ長",
                        "有音長",
                        "テキスト数",
                        "音素数",
                        "音素累計",
                        "テキスト",
                        "音素",
                        "音素数一致",
                        "テキスト一致");
                }

                var loglist = new List<string[]>();
                // Each pass advances i, j or both, so the loop ends once both lists are consumed.
                // Text positions 0, 2000 against recognised 0, 900, 2000 give blocks (0/0, –/900)
                // and (2000/2000).
                for (int i = 0, j = 0; i < textlist.Count || j < recglist.Count; ) {
                    if (i < textlist.Count && j < recglist.Count) {
                        if (textlist[i].AudioPosition == recglist[j].AudioPosition) {
                            loglist.ForEach((data) => csv.WriteLine(data));
                            loglist.Clear();
                            SetLogData(loglist, textlist[i++], recglist[j++]);
                        }
                        else if (textlist[i].AudioPosition < recglist[j].AudioPosition) {
                            SetLogData(loglist, textlist[i++], null);
                        }
                        else {
                            SetLogData(loglist, null, recglist[j++]);
                        }
                    }
                    else {
                        if (i < textlist.Count && recglist.Count <= j) {
                            loglist.ForEach((data) => csv.WriteLine(data));
                            loglist.Clear();
                            SetLogData(loglist, textlist[i++], null);
                        }
                        else if (textlist.Count <= i && j < recglist.Count) {
                            SetLogData(loglist, null, recglist[j++]);
                        }
                    }
                }
                // Flushes the last block, which no later pair would have written.
                loglist.ForEach((data) => csv.WriteLine(data));
                loglist.Clear();
            }
        }

        /// <summary>
        /// Appends a 23-column row. Text fields go to columns 0–8 and 10 with the running row
        /// number. Recognition fields go to columns 13–20. When a recognition item is added, the
        /// block's first row gets the totals of columns 16 and 17 in columns 11 and 12. It also
        /// gets two ratios formatted to two decimals in columns 21 and 22.
        /// </summary>
        private static void SetLogData(List<string[]> loglist, SapiPhraseInfo srctextInfo, SapiPhraseInfo regtextInfo) {
            string[] str = new string[23];
            str.ToList().ForEach((value) => value = string.Empty);
            loglist.Add(str);
            if (srctextInfo != null) {
                // Phoneme lengths come from the recognizer's GetPronNormalLength.
                int srctextLength = SapiSingleton.Instance.GetPronNormalLength(srctextInfo.PhonemeText, false, false);
                str[0] = srctextIndex.ToString();
                str[1] = srctextInfo.AudioPosition.ToString();
                str[2] = srctextInfo.AudioDuration.ToString();
                str[3] = srctextInfo.VoiceLength.ToString();
                str[4] = srctextLength.ToString();
                str[5] = srctextInfo.PhonemeRatio.ToString();
                str[6] = srctextInfo.PhonemeTotal.ToString();
                str[7] = srctextInfo.RecogText;
                str[8] = srctextInfo.PhonemeText;
                str[10] = srctextIndex.ToString();
                srctextIndex++;
            }
            if (regtextInfo != null) {
                int recgtextLength = SapiSingleton.Instance.GetPronNormalLength(regtextInfo.PhonemeText, false, false);
                str[13] = regtextInfo.AudioPosition.ToString();
                str[14] = regtextInfo.AudioDuration.ToString();
                str[15] = regtextInfo.VoiceLength.ToString();
                str[16] = recgtextLength.ToString();
                str[17] = regtextInfo.PhonemeRatio.ToString();
                str[18] = regtextInfo.PhonemeTotal.ToString();
                str[19] = regtextInfo.RecogText;
                str[20] = regtextInfo.PhonemeText;
                int totaltext = 0;
                int totalrecg = 0;
                loglist.ForEach((log) => {
                    if (!string.IsNullOrEmpty(log[16])) {
                        totaltext += int.Parse(log[16]);
                    }
                    if (!string.IsNullOrEmpty(log[17])) {
                        totalrecg += int.Parse(log[17]);
                    }
                });
                int recgratio = 0;
                if (!string.IsNullOrEmpty(loglist[0][4])) {
                    recgratio = int.Parse(loglist[0][4]);
                }
                int text_Recg = 0;
                if (!string.IsNullOrEmpty(loglist[0][5])) {
                    text_Recg = int.Parse(loglist[0][5]);
                }
                loglist[0][11] = totaltext.ToString();
                loglist[0][12] = totalrecg.ToString();
                if (text_Recg != 0) {
                    // Integer division truncates to a whole percentage before dividing by 100f:
                    // totalrecg 7 and text_Recg 9 give 700 / 9 = 77, written as 0.77.
                    loglist[0][21] = ((totalrecg * 100 / text_Recg) / 100f).ToString("F2");
                }
                if (totaltext != 0) {
                    // A zero divisor leaves the ratio column unset rather than dividing by zero.
                    loglist[0][22] = ((recgratio * 100 / totaltext) / 100f).ToString("F2");
                }
            }
        }

        #endregion Export Voice Recognization Log

        /// <summary>
        /// Runs on the progress dialog's background worker. It starts recognition over the text and
        /// segment lists already in SapiSingleton, then polls until the completion or error event
        /// fires. Cancellation sets args.Cancel, and a recognition error is caught and becomes
        /// Result false. Result becomes true only when the recognizer reports a nonzero phrase
        /// count and the worker reports progress; otherwise it is left unset.
        /// </summary>
        private static void VoiceRecognizationDoWork(object sender, DoWorkEventArgs args) {
            var worker = sender as BackgroundWorker;
            worker.ReportProgress(0, Resources.ProgressDialogImportMessage41);
            try {
                isWorkerCompleted = false;
                SapiSingleton.Instance.RecognizationStart(sender, args);
                WaitWorker();

                if (SapiSingleton.Instance.IsRecognizationCancel) {
                    args.Cancel = true;
                    return;
                }
                if (SapiSingleton.Instance.IsRecognizationError) {
                    throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "RecognizationError");
                }
                // Optional diagnostic CSV files, each overwritten by a single run.
                if (Properties.Settings.Default.VoiceRecogOutput) {
                    OutputVoiceRecognization("sapi.csv", SapiSingleton.Instance.SapiPhraseItems, false);
                    OutputVoiceRecognization("text.csv", SapiSingleton.Instance.TextPhraseItems, false);
                    OutputVoiceRecognization("join.csv", SapiSingleton.Instance.TextPhraseItems, SapiSingleton.Instance.SapiPhraseItems, false);
                }

                if (SapiSingleton.Instance.PhraseCount != 0 && worker.WorkerReportsProgress) {
                    worker.ReportProgress(100);
                    args.Result = true;
                }
            }
            catch {
                args.Result = false;
            }
        }
        /// <summary>
        /// Recognises each recorded group separately, then writes audio elements for all groups
        /// against the recorded file. The first phrase of each group is marked SyncType New. The
        /// group lists must have equal counts, or nothing is done and false is returned. An
        /// execution error with no detected segments gets its own message.
        /// </summary>
        private static bool VoiceRecognizationPerGroup(string file) {
            bool isError = false;
            try {
                if (syncTextPhraseItems.Count != syncSapiPhraseItems.Count) {
                    return false;
                }

                var prog = new Velvevio.Renlevan.Authoring.DialogWindows.ProgressDialog();
                prog.DoWork += VoiceRecognizationPerGroupDoWork;
                if (!prog.ShowDialog(false,
                                    Resources.ProgressDialogVoiceRecogTitle,
                                    Resources.ProgressDialogImportMessage41,
                                    100, file)) {
                    switch (prog.Result) {
                    case System.Windows.Forms.DialogResult.Cancel:
                        throw new CommandExecuteException(ExecuteErrorType.Cancel);
                    case System.Windows.Forms.DialogResult.Ignore:
                        throw new CommandExecuteException(ExecuteErrorType.ExecuteError);
                    default:
                        throw (Exception)prog.ResultArgument;
                    }
                }
                long startTime = 0;
                var phraseView = WindowStateManager.PhraseViewModel;
                var list = new List<AudioElement>();
                foreach (var plist in syncTextPhraseItems) {
                    foreach (var phrase in plist) {
                        var item = phraseView.FindItemBySyncID(phrase.PhraseID);
                        var element = new AudioElement();
                        element.AudioPath = file;
                        element.SyncID = phrase.PhraseID;
                        element.Mark = item.Mark;
                        element.Comment = item.Comment;
                        // Only a zero duration marks a phrase without a segment here; it then
                        // becomes zero-length at the previous phrase's end, provided an earlier
                        // phrase has set one.
                        if ((phrase.AudioDuration == 0) && startTime != 0) {
                            element.MillsBegin = startTime;
                            element.MillsEnd = element.MillsBegin;
                        }
                        else {
                            element.MillsBegin = phrase.AudioPosition;
                            element.MillsEnd = phrase.AudioPosition + phrase.AudioDuration;
                            startTime = element.MillsEnd;
                        }
                        // Marks the first phrase of each group as the start of a newly
                        // synchronized run.
                        if(phrase.Equals(plist.First())) {
                            element.SyncType = (short)SyncTypes.New;
                        }
                        list.Add(element);
                    }
                }
                DaisyAuthoringSingleton.Instance.SetAudioElements(list.ToArray());
                DaisyAuthoringSingleton.Instance.Commit();
            }
            catch (CommandExecuteException ex) {
                isError = true;
                if (ex.ErrorType == ExecuteErrorType.ExecuteError) {
                    if (SapiSingleton.Instance.SapiPhraseItems.Count <= 0) {
                        MessageManager.Error(Resources.MessageErrorVoiceRecognization);
                    }
                    else {
                        MessageManager.Error(Resources.CommandExecuteExceptionMessage);
                    }
                }
            }
            catch (Exception) {
                isError = true;
                MessageManager.Error(Resources.CommandExecuteExceptionMessage);
            }
            return !isError;
        }

        /// <summary>
        /// Background worker for per-group recognition, shared by recording and resync. For each
        /// group it reinitialises the recognizer, loads that group's text and segment lists, and
        /// moves every text item to the group's first segment position. It then runs recognition,
        /// waits, and stores the updated text items back. Diagnostic logs are started by the first
        /// group and appended to by later ones.
        /// </summary>
        private static void VoiceRecognizationPerGroupDoWork(object sender, DoWorkEventArgs args) {
            var worker = sender as BackgroundWorker;

            try {
                for (int i = 0; i < syncTextPhraseItems.Count; i ++){
                    worker.ReportProgress(0, Resources.ProgressDialogImportMessage41);
                    SapiSingleton.Instance.RecognizationInit();
                    SapiSingleton.Instance.TextPhraseItems = syncTextPhraseItems[i];
                    SapiSingleton.Instance.SapiPhraseItems = syncSapiPhraseItems[i];
                    foreach (var item in SapiSingleton.Instance.TextPhraseItems) {
                        // Every text item in the group starts at the first segment's position,
                        // which is where the group's audio begins.
                        item.AudioPosition = SapiSingleton.Instance.SapiPhraseItems[0].AudioPosition;
                    }
                    isWorkerCompleted = false;
                    SapiSingleton.Instance.RecognizationStart(sender, args);
                    WaitWorker();

                    if (SapiSingleton.Instance.IsRecognizationCancel) {
                        args.Cancel = true;
                        return;
                    }
                    if (SapiSingleton.Instance.IsRecognizationError) {
                        throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "RecognizationError");
                    }
                    syncTextPhraseItems[i] = SapiSingleton.Instance.TextPhraseItems;
                    if (Properties.Settings.Default.VoiceRecogOutput) {
                        OutputVoiceRecognization("sapi.csv", SapiSingleton.Instance.SapiPhraseItems, i != 0);
                        OutputVoiceRecognization("text.csv", SapiSingleton.Instance.TextPhraseItems, i != 0);
                        OutputVoiceRecognization("join.csv", SapiSingleton.Instance.TextPhraseItems, SapiSingleton.Instance.SapiPhraseItems, i != 0);
                    }
                }
                // The success result depends on the phrase count left by the last group processed.
                if (SapiSingleton.Instance.PhraseCount != 0 && worker.WorkerReportsProgress) {
                    worker.ReportProgress(100);
                    args.Result = true;
                }
            }
            catch {
                args.Result = false;
            }
        }

        /// <summary>
        /// Writes the resync result the same way as VoiceRecognizationPerGroup, but does not
        /// compare group counts and has no distinct empty-detection message. FixedNextphrase must
        /// succeed before the new elements are stored. A cancel raises no message here.
        /// </summary>
        private static bool VoiceRecognizationPerReSync(string file) {
            bool isError = false;
            try {
                var prog = new Velvevio.Renlevan.Authoring.DialogWindows.ProgressDialog();
                prog.DoWork += VoiceRecognizationPerGroupDoWork;
                if (!prog.ShowDialog(false,
                                    Resources.ProgressDialogVoiceRecogTitle,
                                    Resources.ProgressDialogImportMessage41,
                                    100, file)) {
                    switch (prog.Result) {
                    case System.Windows.Forms.DialogResult.Cancel:
                        throw new CommandExecuteException(ExecuteErrorType.Cancel);
                    case System.Windows.Forms.DialogResult.Ignore:
                        throw new CommandExecuteException(ExecuteErrorType.ExecuteError);
                    default:
                        throw (Exception)prog.ResultArgument;
                    }
                }
                long startTime = 0;
                var phraseView = WindowStateManager.PhraseViewModel;
                var list = new List<AudioElement>();
                foreach (var plist in syncTextPhraseItems) {
                    foreach (var phrase in plist) {
                        var item = phraseView.FindItemBySyncID(phrase.PhraseID);
                        var element = new AudioElement();
                        element.AudioPath = file;
                        element.SyncID = phrase.PhraseID;
                        element.Mark = item.Mark;
                        element.Comment = item.Comment;
                        if ((phrase.AudioDuration == 0) && startTime != 0) {
                            element.MillsBegin = startTime;
                            element.MillsEnd = element.MillsBegin;
                        }
                        else {
                            element.MillsBegin = phrase.AudioPosition;
                            element.MillsEnd = phrase.AudioPosition + phrase.AudioDuration;
                            startTime = element.MillsEnd;
                        }
                        if (phrase.Equals(plist.First())) {
                            element.SyncType = (short)SyncTypes.New;
                        }
                        list.Add(element);
                    }
                }
                if (FixedNextphrase()) {
                    DaisyAuthoringSingleton.Instance.SetAudioElements(list.ToArray());
                    DaisyAuthoringSingleton.Instance.Commit();
                }
            }
            catch (CommandExecuteException ex) {
                isError = true;
                if (ex.ErrorType == ExecuteErrorType.ExecuteError) {
                    MessageManager.Error(Resources.CommandExecuteExceptionMessage);
                }
            }
            catch (Exception) {
                isError = true;
                MessageManager.Error(Resources.CommandExecuteExceptionMessage);
            }
            return !isError;
        }

        /// <summary>
        /// When resync ended before the last phrase to record, this moves the audio of the phrases
        /// after the last resynced one so that none starts or ends before the current playback
        /// time. The phrase immediately after is set to start exactly there. Each adjusted
        /// element's Length is recomputed, and any exception yields false.
        /// </summary>
        private static bool FixedNextphrase() {
            var list = new List<AudioElement>();
            try {
                var phraseView = WindowStateManager.PhraseViewModel;
                long currentAudioTime = WindowStateManager.WaveformDisplayViewModel.GetCurrentAudioTime();
                if (recordPhraseIds.Count - 1 > recordIndex) {
                    var lastItem = phraseView.FindItemBySyncID(syncTextPhraseItems.Last().Last().PhraseID);
                    if (recordPhraseIds.Last() != lastItem.TextID) {
                        for (int index = recordPhraseIds.IndexOf(lastItem.TextID) + 1; index < recordPhraseIds.Count; index++) {
                            var audio = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(phraseView.FindItemByTextID(recordPhraseIds[index]).Model.SyncID);
                            if (audio != null) {
                                if (index == recordPhraseIds.IndexOf(lastItem.TextID) + 1) {
                                    // Example with the current time 40000: a next phrase at
                                    // 38000–41000 becomes 40000–41000 with length 1000, and a
                                    // later one at 39000–39500 becomes 40000–40000 with length 0.
                                    audio.MillsBegin = currentAudioTime;
                                }
                                else if (audio.MillsBegin < currentAudioTime) {
                                    audio.MillsBegin = currentAudioTime;
                                }
                                if (audio.MillsEnd < currentAudioTime) {
                                    audio.MillsEnd = currentAudioTime;
                                }
                                audio.Length = audio.MillsEnd - audio.MillsBegin;
                                list.Add(audio);
                            }
                        }
                    }
                }
                DaisyAuthoringSingleton.Instance.SetAudioElements(list.ToArray());
            }
            catch {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears the session lists in place: the inner group lists are emptied but the outer lists
        /// keep their entries. It then finalizes the recognizer. Called at the end of every
        /// recording, import, sync and error path.
        /// </summary>
        private static void FreeMemory() {
            if (recordPhraseIds != null) {
                recordPhraseIds.Clear();
            }
            if (skippablePhraseIds != null) {
                skippablePhraseIds.Clear();
            }
            if (syncTextPhraseItems != null) {
                foreach (var item in syncTextPhraseItems) {
                    item.Clear();
                }   
            }
            if (syncSapiPhraseItems != null) {
                foreach (var item in syncSapiPhraseItems) {
                    item.Clear();
                }
            }
            SapiSingleton.Instance.RecognizationFinalize();
        }

        /// <summary>
        /// Success and error both release WaitWorker, which then reads the recognizer's cancel and
        /// error flags.
        /// </summary>
        private static void OnSapiCompleted(object sender, DoWorkEventArgs e) {
            isWorkerCompleted = true;
        }

        private static void OnSapiExecuteError(object sender, DoWorkEventArgs e) {
            isWorkerCompleted = true;
        }

        /// <summary>
        /// Busy-waits with no timeout, pumping messages until a recognizer completion or error
        /// event sets isWorkerCompleted.
        /// </summary>
        private static void WaitWorker() {
            while (true) {
                if (isWorkerCompleted) {
                    break;
                }
                Application.DoEvents();
            }
        }
        #endregion Event_Import

        #region Event_Detect
        /// <summary>
        /// Raw recorded data is used only to zero the level meter when an empty buffer arrives.
        /// </summary>
        private static void OnRecordedData(byte[] data, int length) {
            if (length == 0) {
                WindowStateManager.LevelViewModel.PeakLevel = 0;
            }
            return;
        }

        /// <summary>
        /// Handles phrase-detection notifications from the recorder. Start resets the silence
        /// origin, Novoc records where silence began, and NovocMid checks auto-stop. Detect appends
        /// a segment and signals phraseDetectEvent, ignoring a 0–0 segment. End and TimeUpError
        /// finish the session, write errors and unknown codes are reported as errors, and
        /// PhraseStart and ShiftFile are ignored. During test monitoring the status display is
        /// refreshed on the UI thread.
        /// </summary>
        private static void OnPhraseDetect(int startTime, int endTime, int status) {
            switch ((RecordSoundSingleton.PHRASE_STATUS)status) {
            case RecordSoundSingleton.PHRASE_STATUS.Start:
                voiceLessStartTime = 0;
                break;
            case RecordSoundSingleton.PHRASE_STATUS.Novoc:
                voiceLessStartTime = endTime;
                break;
            case RecordSoundSingleton.PHRASE_STATUS.NovocMid:
                CheckAutoStop(endTime);
                break;
            case RecordSoundSingleton.PHRASE_STATUS.Detect:
                if (startTime == 0 && endTime == 0) {
                    break;
                }
                SapiSingleton.Instance.SapiPhraseItems.Add(new SapiPhraseInfo(string.Empty, startTime, endTime));
                phraseDetectEvent.Set();
                break;
            case RecordSoundSingleton.PHRASE_STATUS.End:
                OnRecordEnd(false);
                break;
            case RecordSoundSingleton.PHRASE_STATUS.TimeUpError:
                OnRecordEnd(true);
                break;
            case RecordSoundSingleton.PHRASE_STATUS.MemoryError:
            case RecordSoundSingleton.PHRASE_STATUS.WriteError:
                OnRecordError();
                break;
            case RecordSoundSingleton.PHRASE_STATUS.PhraseStart:
            case RecordSoundSingleton.PHRASE_STATUS.ShiftFile:
                break;
            default:
                OnRecordError();
                break;
            }
            if (RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.RecordTest) {
                WindowStateManager.MainWindow.Dispatcher.BeginInvoke(new Action(SetRecordingStatus));
            }
        }

        /// <summary>
        /// Feeds recorded samples to the waveform display on every call. The status bar is posted
        /// to the UI thread only when the elapsed time changes, and empty buffers are ignored.
        /// </summary>
        private static void OnFeedRecordedData(short[] data, int length, int elapsedTime) {
            if (length == 0) {
                return;
            }
            if (recordingTime != elapsedTime) {
                recordingTime = elapsedTime;
                WindowStateManager.MainWindow.Dispatcher.BeginInvoke(new Action<int>(RefleshStatusBar), recordingTime);
            }
            WindowStateManager.WaveformDisplayViewModel.AddSoundDataBuffer(data, length);
        }

        /// <summary>
        /// Meter updates arrive on the recorder thread and are posted to the UI thread.
        /// </summary>
        private static void OnPeakLevelChanged(int levelR, int levelL) {
            WindowStateManager.MainWindow.Dispatcher.BeginInvoke(new PeakLevelChangeProcDelegate(PeakLevelChangeProc),
                                              new PeakLevelChangedProcArgs(levelR, levelL));
        }

        #endregion Event_Detect

        #region Private_Function

        #region RECORDING

        /// <summary>
        /// Builds the list of phrases to record. It requires free disk space, then collects the Nos
        /// of recordable phrases from the selection to the end of the list. In punch-in mode the
        /// dialog may choose an earlier stop phrase. recordPhraseIds then gets the TextIDs of
        /// recordable phrases between start and stop. Example: selection 10 with recordable 10, 11
        /// and 13, and punch-in stopping at 11, gives two phrases.
        /// </summary>
        private static bool RecordStandBy() {
            if (SetRecordMaxFileSize() == 0) {
                MessageManager.Error(Resources.MessageErrorRecordingStorage);
                return false;
            }
            var phraseView = WindowStateManager.PhraseViewModel;
            var list = new List<int>();
            int index = phraseView.SelectedItem.No;
            while (true) {
                var item = phraseView.FindItemByIndex(index);
                if (item == null) {
                    break;
                }
                if (CheckRecordingPhrase(item)) {
                    list.Add(index);
                }
                index++;
            }
            if (list.Count == 0) {
                MessageManager.Warning(Resources.MessageWarningNotRecordingPhrase);
                return false;
            }

            var startno = phraseView.SelectedItem.No;
            var stopno = list.Last();
            if (isPunchInRecord) {
                var vm = new PunchInViewModel();
                vm.PunchInPhraseIds = list;
                CallWindowCommands.CallPunchInRecordCommand.Execute(vm);
                // Playback started while the punch-in dialog was open is stopped before recording
                // begins.
                PlaySoundCommands.StopPlayCommand.Execute(null);
                if (!vm.DialogResult.HasValue || !vm.DialogResult.Value) {
                    return false;
                }
                stopno = vm.PunchInPhraseNo;
            }

            recordPhraseIds = new List<string>();
            foreach (var item in phraseView.Items) {
                if ((startno <= item.No && item.No <= stopno) && CheckRecordingPhrase(item)) {
                    recordPhraseIds.Add(item.TextID);
                }
            }

            return true;
        }

        /// <summary>
        /// Starts monitoring without a file (null path) in synchronize mode, so levels and
        /// detection run before real recording. Boost type 1 disables boost. Other types convert
        /// decibels to an amplitude factor as 10^(dB/20): 6 dB gives about 1.995 and 12 dB about
        /// 3.98. Unknown types use 12 dB. An Init failure returns without changing status.
        /// </summary>
        private static void RecordTest() {
            RecordSoundSingleton.Instance.IsCallBackFunc = true;
            RecordSoundSingleton.Instance.SetSynchronizeMode(true);
            var soundinfo = GetSoundData();
            if (RecordSoundSingleton.Instance.Init(null, soundinfo, 1) < 0) {
                return;
            }
            RecordInitDetectParam();
            if (Properties.Settings.Default.RecordingSoundBoostType == 1) {
                RecordSoundSingleton.Instance.SetSoundBoost(false, 1.0f);
            }
            else {
                float boostdb;
                switch ((SoundBoostTypes)Properties.Settings.Default.RecordingSoundBoostType) {
                case SoundBoostTypes.Boost_3dB:
                    boostdb = 3.0f;
                    break;
                case SoundBoostTypes.Boost_6dB:
                    boostdb = 6.0f;
                    break;
                case SoundBoostTypes.Boost_9dB:
                    boostdb = 9.0f;
                    break;
                default:
                    boostdb = 12.0f;
                    break;
                }
                boostdb /= 20.0f;
                boostdb = (float)Math.Pow(10, Convert.ToDouble(boostdb));

                RecordSoundSingleton.Instance.SetSoundBoost(true, boostdb);
            }
            // The status must be RecordTest before Start, because OnPhraseDetect and OnRecording
            // read it.
            RecordSoundSingleton.Instance.RecordStatus = RecordSoundSingleton.REC_STATUS.RecordTest;
            RecordSoundSingleton.Instance.Start();

            RefleshStatusBar(0);
            WindowStateManager.PhraseViewModel.ResetFocusItem();

            return;
        }

        /// <summary>
        /// Begins writing the real recording to the next free workspace file name, with the storage
        /// limit applied by RecordInit(true). A Start failure also stops the session. Storage
        /// problems (ParameterError) and other failures show different messages, and the method
        /// returns an empty string on failure. On success playback is locked until stop.
        /// </summary>
        private static string RecordStart() {
            string file = string.Empty;
            try {
                if (RecordInit(true) < 0) {
                    throw new CommandExecuteException(ExecuteErrorType.ParameterError, "RecordInit");
                }
                RecordSoundSingleton.Instance.SetSynchronizeMode(false);
                file = GetNextAudioName();
                var sound = GetSoundData();
                if (RecordSoundSingleton.Instance.Init(file, sound, 1) < 0) {
                    throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "Init");
                }
                RecordInitDetectParam();
                if (RecordSoundSingleton.Instance.Start() < 0) {
                    OnRecordStop();
                    throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "Start");
                }
                RecordSoundSingleton.Instance.RecordStatus = RecordSoundSingleton.REC_STATUS.Recording;
                RefleshStatusBar(0);
                PlaySoundSingleton.Instance.IsPlayLock = true;
            }
            catch (CommandExecuteException ex) {
                file = string.Empty;
                if (ex.ErrorType == ExecuteErrorType.ParameterError) {
                    MessageManager.Error(Resources.MessageErrorRecordingStorage);
                }
                else {
                    MessageManager.Error(Resources.MessageErrorRecording);
                }
            }
            return file;
        }

        /// <summary>
        /// Stops the session and, when a real recording was running, deletes its partially written
        /// file and returns the highlight to the first phrase. A test-monitoring failure only
        /// reports the error, and session state is freed in both cases.
        /// </summary>
        private static void RecordError() {
            OnRecordStop();
            if (RecordSoundSingleton.Instance.RecordLastStatus == RecordSoundSingleton.REC_STATUS.Recording) {
                if (!string.IsNullOrEmpty(currentAudioFile)) {
                    try {
                        File.Delete(currentAudioFile);
                    }
                    catch { /* Nothing */ }
                }
                MessageManager.Error(Resources.MessageErrorRecording);
                SetHighlightEnd(recordPhraseIds.First());
            }
            else if (RecordSoundSingleton.Instance.RecordLastStatus == RecordSoundSingleton.REC_STATUS.RecordTest) {
                MessageManager.Error(Resources.MessageErrorRecording);
            }
            RefleshStatusBar(0);
            FreeMemory();
        }


        #endregion PLAY

        #region IMPORT
        /// <summary>
        /// Converts the source into a new wav in the workspace by running ImportAudioDoWork in a
        /// progress dialog, which also detects phrase segments. The message shown depends on
        /// param.ErrorType as set by the worker, whose default is Cancel, and cancel sets
        /// IsImportCancel. On any failure the target file is deleted and an empty string returned.
        /// </summary>
        private static string ImportAudioFile(string audioPath) {
            var param = new EncorderArgs();
            param.AudioFilePath = audioPath;
            param.EncodeFilePath = GetNextAudioName();
            
            bool isError = false;
            try {
                var prog = new Velvevio.Renlevan.Authoring.DialogWindows.ProgressDialog();
                prog.DoWork += ImportAudioDoWork;
                if (!prog.ShowDialog(false,
                                    Resources.ProgressDialogImportTitle,
                                    Resources.ProgressDialogImportMessage4,
                                    100, param)) {
                    switch (prog.Result) {
                    case System.Windows.Forms.DialogResult.Cancel:
                        throw new CommandExecuteException(ExecuteErrorType.Cancel);
                    case System.Windows.Forms.DialogResult.Ignore:
                        throw new CommandExecuteException(ExecuteErrorType.ExecuteError);
                    default:
                        throw (Exception)prog.ResultArgument;
                    }
                }
            }
            catch (CommandExecuteException) {
                isError = true;
                if (param.ErrorType == ExecuteErrorType.ExecuteError) {
                    MessageManager.Error(Resources.MessageErrorImportFileAudio);
                }
                else if (param.ErrorType == ExecuteErrorType.ParameterError) {
                    MessageManager.Warning(Resources.MessageWarningAudioFormat);
                }
                else if (param.ErrorType == ExecuteErrorType.Cancel) {
                    IsImportCancel = true;
                }
            }
            catch (Exception) {
                isError = true;
                MessageManager.Error(Resources.MessageErrorImportFileAudio);
            }
            finally {
                if (isError) {
                    if (!string.IsNullOrEmpty(param.EncodeFilePath)) {
                        File.Delete(param.EncodeFilePath);
                    }
                    param.EncodeFilePath = string.Empty;
                }
            }
            return param.EncodeFilePath;
        }

        /// <summary>
        /// Background worker that decodes the source file in 1152-byte PCM chunks and feeds them to
        /// the recorder in feed mode. The recorder writes the target file and runs phrase
        /// detection. The expected decoded size is used only for progress. Each failure closes the
        /// feed with FeedRecordData(null, 0) before throwing, and the error type is copied into
        /// param for ImportAudioFile.
        /// </summary>
        private static void ImportAudioDoWork(object sender, DoWorkEventArgs args) {
            int readData = 0;
            int sleepTime = -1;
            byte[] decodeData = new byte[1152];

            var param = (EncorderArgs)args.Argument;
            try {
                if (RecordInit(true) < 0) {
                    throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "RecordInit");
                }

                var readInfo = new SoundInfo();
                var soundInfo = GetSoundData();
                if (RecordSoundSingleton.Instance.InitFeedData(param.EncodeFilePath, soundInfo, 8192, false) != 1) {
                    RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                    throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "FeedRecordData");
                }

                RecordInitDetectParam();
                RecordSoundSingleton.Instance.SetSynchronizeMode(true);

                int playtime = RecordSoundSingleton.Instance.GetPlayTime(param.AudioFilePath, 0, 0);
                if (playtime < 1) {
                    RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                    RecordSoundSingleton.Instance.CloseAudioFile();
                    throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "GetPlayTime");
                }

                long decodeDataLength = RecordSoundSingleton.Instance.InitAudioDecode(param.AudioFilePath, 0, 0, readInfo, soundInfo);

                if (decodeDataLength == -1) {
                    RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                    throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "FeedRecordData");
                }
                // When the decoder reports no length, it is estimated as milliseconds times 0.001
                // times frequency times 2 bytes, doubled for stereo: 60000 ms at 44100 Hz mono
                // gives 5,292,000 bytes.
                if (decodeDataLength == 0) {
                    decodeDataLength = (int)(playtime * 0.001 * soundInfo.Frequency * 2);
                    if (soundInfo.Channels == 2) {
                        decodeDataLength *= 2;
                    }
                }
                else {
                    // A reported length is scaled to the target format: a 22050 Hz source fed at
                    // 44100 Hz doubles it, and mono fed as stereo doubles it again.
                    if (readInfo.Frequency != soundInfo.Frequency) {
                        double file_send_ratio = (double)soundInfo.Frequency / (double)readInfo.Frequency;
                        decodeDataLength = (long)(decodeDataLength * file_send_ratio);
                    }
                    if (readInfo.Channels != soundInfo.Channels) {
                        double chan_send_ratio = soundInfo.Channels / (double)readInfo.Channels;
                        decodeDataLength = (long)(decodeDataLength * chan_send_ratio);
                    }
                }

                var worker = sender as BackgroundWorker;
                worker.ReportProgress(0, Resources.ProgressDialogImportMessage22);

                long progress = 0;
                while (0 < (readData = RecordSoundSingleton.Instance.GetNextPcm(decodeData, 1152))) { //decding audio data.

                    if (!RecordSoundSingleton.Instance.FeedRecordData(decodeData, readData)) {
                        RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                        throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "FeedRecordData");
                    }
                    if (worker.WorkerReportsProgress) {
                        progress += readData;
                        // Progress percent is bytes fed times 100 over the expected length, plus
                        // one.
                        sleepTime = (int)(progress * 100 / decodeDataLength + 1);
                        worker.ReportProgress(sleepTime);
                    }
                }

                // A null feed marks the end of input; the wait then gives the recorder up to 500
                // ms to deliver its End notification before the error, cancel and result checks.
                RecordSoundSingleton.Instance.EndDecode();
                RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                recordEndEvent.Reset();
                int startTime = Environment.TickCount;
                while (!recordEndEvent.Wait(0) && (Environment.TickCount - startTime) <= 500) {
                    Application.DoEvents();
                }
                if (RecordSoundSingleton.Instance.IsRecordingError) {
                    throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "PhraseDetectError");
                }
                if (worker.WorkerSupportsCancellation && worker.CancellationPending) {
                    args.Cancel = true;
                    return;
                }
                // Success requires at least one detected segment; otherwise Result stays unset.
                if (SapiSingleton.Instance.SapiPhraseItems.Count != 0 && worker.WorkerReportsProgress) {
                    worker.ReportProgress(100);
                    args.Result = true;
                }
            }
            catch (CommandExecuteException ex) {
                param.ErrorType = ex.ErrorType;
                args.Result = false;
            }
            catch {
                args.Result = false;
            }
            return;
        }

        #endregion IMPORT

        /// <summary>
        /// Re-detects phrase segments in the startTime–endTime span of an existing file, feeding at
        /// most the byte count the decoder reports for that span. It writes through a temporary
        /// workspace file that is deleted afterwards and applies no storage limit. Detected
        /// segments are left in SapiSingleton, and any exception returns false.
        /// </summary>
        private static bool ImportAudioSync(string audioFile, long startTime, long endTime) {
            int decodeDataLength = 0;
            int readData = 0;
            byte[] decodeData = new byte[1152];
            string encodeFile = GetNextAudioName();
            try {
                if (RecordInit(false) < 0) {
                    throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "RecordInit");
                }
                var readInfo = new SoundInfo();
                var soundInfo = GetSoundData();
                if (RecordSoundSingleton.Instance.InitFeedData(encodeFile, soundInfo, 8192, false) != 1) {
                    RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                    throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "FeedRecordData");
                }

                RecordInitDetectParam();
                RecordSoundSingleton.Instance.SetSynchronizeMode(true);

                decodeDataLength = RecordSoundSingleton.Instance.InitAudioDecode(audioFile, (int)startTime, (int)endTime, readInfo, soundInfo);
                if (decodeDataLength == -1) {
                    RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                    throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "FeedRecordData");
                }
                while (0 < (readData = RecordSoundSingleton.Instance.GetNextPcm(decodeData, 1152))) {
                    // The last chunk is trimmed to what remains: with 500 bytes left and 1152
                    // read, 500 are fed and the loop ends.
                    if (decodeDataLength < readData) {
                        readData = decodeDataLength;
                    }
                    if (!RecordSoundSingleton.Instance.FeedRecordData(decodeData, readData)) {
                        RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                        throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "FeedRecordData");
                    }
                    decodeDataLength -= readData;
                    if (decodeDataLength <= 0) {
                        break;
                    }
                }

                RecordSoundSingleton.Instance.EndDecode();
                RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                recordEndEvent.Reset();
                int starttime = Environment.TickCount;
                while (!recordEndEvent.Wait(0) && (Environment.TickCount - starttime) <= 500) {
                    Application.DoEvents();
                }
                File.Delete(encodeFile);
                if (RecordSoundSingleton.Instance.IsRecordingError) {
                    throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "PhraseDetectError");
                }
            }
            catch {
                return false;
            }
            return true;
        }

        #region VoiceRecognization
        /// <summary>
        /// Highlights the next group to be spoken, starting at startPhraseId. The browser supplies
        /// the phrase ids of one unit (phrase, sentence or paragraph by setting), and ids not in
        /// the view or not recordable are dropped. The group is clipped at the last phrase to
        /// record. recordIndex and recordNextIndex advance, and the group's text items are appended
        /// to syncTextPhraseItems. Returns false, adding no group, when nothing remains.
        /// </summary>
        private static bool SetCurrentRecordingHighlight(string startPhraseId) {
            var phraseView = WindowStateManager.PhraseViewModel;
            var viewBrowser = WindowStateManager.SentenceEditViewModel;

            SearchTypeEnum type = SearchTypeEnum.Phrase;
            switch ((ManualRangeTypes)(Properties.Settings.Default.RecordingManualRangeType)) {
            case ManualRangeTypes.Short:
                type = SearchTypeEnum.Phrase;
                break;
            case ManualRangeTypes.Long:
                type = SearchTypeEnum.Paragraph;
                break;
            default:
                type = SearchTypeEnum.Sentence;
                break;
            }

            var list = viewBrowser.BrowserControl.SearchNextPhrase(startPhraseId, type);
            if (list.Count == 0) {
                return false;
            }
            // Removing an entry steps i back so the element shifted into its place is checked
            // next.
            for (int i = 0; i < list.Count; i++) {
                var pvItem = phraseView.FindItemByTextID(list[i]);
                if (pvItem == null) {
                    list.RemoveAt(i);
                    i--;
                    continue;
                }
                if (!CheckRecordingPhrase(pvItem)) {
                    list.RemoveAt(i);
                    i--;
                }
            }
            if (list.Count == 0) {
                return false;
            }
            string endPhraseId = list[list.Count - 1];
            if (string.IsNullOrEmpty(endPhraseId)) {
                return false;
            }
            // With recordIndex 3 and four phrases in the unit, recordNextIndex becomes 7; a unit
            // reaching past the last phrase to record is cut there and marked -1.
            recordNextIndex = recordIndex + list.Count;
            if (phraseView.FindItemByTextID(recordPhraseIds.Last()).No < phraseView.FindItemByTextID(endPhraseId).No) {
                endPhraseId = recordPhraseIds.Last();
                recordNextIndex = -1;
            }
            phraseView.SelectedItem = phraseView.FindItemByTextID(startPhraseId);
            System.Drawing.Color foreColor;
            System.Drawing.Color backColor;
            try {
                // Colors are read as six hex digits, two each for red, green and blue; any parse
                // or length error falls back to white text on navy.
                string color = Properties.Settings.Default.RecordingForeColor;
                foreColor = System.Drawing.Color.FromArgb(byte.Parse(color.Substring(0, 2), System.Globalization.NumberStyles.HexNumber),
                                                          byte.Parse(color.Substring(2, 2), System.Globalization.NumberStyles.HexNumber),
                                                          byte.Parse(color.Substring(4, 2), System.Globalization.NumberStyles.HexNumber));
                color = Properties.Settings.Default.RecordingBackColor;
                backColor = System.Drawing.Color.FromArgb(byte.Parse(color.Substring(0, 2), System.Globalization.NumberStyles.HexNumber),
                                                          byte.Parse(color.Substring(2, 2), System.Globalization.NumberStyles.HexNumber),
                                                          byte.Parse(color.Substring(4, 2), System.Globalization.NumberStyles.HexNumber));
            }
            catch {
                foreColor = System.Drawing.Color.White;
                backColor = System.Drawing.Color.Navy;
            }
            viewBrowser.BrowserControl.MultiHighlightFontColor = foreColor;
            viewBrowser.BrowserControl.MultiHighlightColor = backColor;
            viewBrowser.BrowserControl.ClearMultiHighlight();
            viewBrowser.BrowserControl.ClearSingleHighlight();

            var idArray = new List<string>();
            // Collects ids from recordIndex through endPhraseId and moves recordIndex just past
            // it; if endPhraseId is not found, all remaining ids are taken and recordIndex stays.
            for (int i = recordIndex; i < recordPhraseIds.Count; i++) {
                idArray.Add(recordPhraseIds[i]);
                if (recordPhraseIds[i].Equals(endPhraseId)) {
                    recordIndex = i + 1;
                    break;
                }
            }

            if (0 < idArray.Count) {
                viewBrowser.BrowserControl.SetMultiHighlight(idArray.ToArray());

                // The inner HTML values match idArray by position and are converted to speech text
                // for recognition.
                string[] values = viewBrowser.BrowserControl.GetInnerHtml(idArray.ToArray());
                var list2 = new List<SapiPhraseInfo>();
                for (int i = 0; i < idArray.Count; i++) {
                    var item = phraseView.FindItemByTextID(idArray[i]);
                    string text = TtsSingleton.Instance.ConvertSpeechText(values[i]);
                    list2.Add(new SapiPhraseInfo(item.Model.SyncID, text));
                }
                if (list2.Count != 0) {
                    syncTextPhraseItems.Add(list2);
                }

            }
            viewBrowser.BrowserControl.Scroll(startPhraseId, endPhraseId);
            return true;
        }

        /// <summary>
        /// Returns the view to normal after a session: it selects the phrase, replaces the
        /// multi-highlight with a single highlight, and scrolls to it.
        /// </summary>
        private static void SetHighlightEnd(string phraseId) {
            var phraseView = WindowStateManager.PhraseViewModel;
            var viewBrowser = WindowStateManager.SentenceEditViewModel;
            phraseView.SelectedItem = phraseView.FindItemByTextID(phraseId);
            viewBrowser.BrowserControl.ClearMultiHighlight();
            viewBrowser.BrowserControl.SetSingleHighlight(phraseId);
            viewBrowser.BrowserControl.Scroll(phraseId);
        }

        /// <summary>
        /// Builds recognition text items for one of three ranges. isSection takes every phrase,
        /// isSelectedRange takes only the selected phrases, and otherwise the range runs from the
        /// first entry of the selection to the end. With isSkipCheck, non-recordable phrases are
        /// recorded in skippablePhraseIds instead, so that list must already exist. Each kept item
        /// gets speech text converted from the browser's inner HTML.
        /// </summary>
        private static List<SapiPhraseInfo> GetSelectionPhraseList(bool isSection, bool isSkipCheck, bool isSelectedRange) {
            var list = new List<SapiPhraseInfo>();
            var idList = new List<string>();

            var phraseView = WindowStateManager.PhraseViewModel;
            var viewBrowser = WindowStateManager.SentenceEditViewModel;

            bool isEnabled = false;
            foreach (var phrase in phraseView.Items) {
                bool isRange = false;
                if (isSection) {
                    isRange = true;
                } else {
                    if (isSelectedRange) {
                        foreach (PhraseViewModel.ViewModelItem selectPhrase in phraseView.ListViewControl.SelectedItems) {
                            if (phrase.Model.SyncID.Equals(selectPhrase.Model.SyncID)) {
                                isRange = true;
                                break;
                            }
                        }
                    } else {
                        if (!isEnabled) {
                            // The range starts at the first entry of SelectedItems, and every
                            // later phrase in view order is included once that phrase is reached.
                            var selectPhrase = (PhraseViewModel.ViewModelItem)phraseView.ListViewControl.SelectedItems[0];
                            if (phrase.Model.SyncID.Equals(selectPhrase.Model.SyncID)) {
                                isEnabled = true;
                            }
                        }
                        isRange = isEnabled;
                    }
                }
                if (isRange) {
                    if (CheckRecordingPhrase(phrase) || !isSkipCheck) {
                        idList.Add(phraseView.GetPhraseIDInViewModelItem(phrase));
                        list.Add(new SapiPhraseInfo(phrase.Model.SyncID));
                    }
                    else {
                        skippablePhraseIds.Add(phrase.Model.SyncID);
                    }
                }
            }

            if (list.Count != 0) {
                string[] values = viewBrowser.BrowserControl.GetInnerHtml(idList.ToArray());
                for (int i = 0; i < list.Count; i++) {
                    list[i].RecogText = TtsSingleton.Instance.ConvertSpeechText(values[i]);
                }
            }
            return list;
        }
        #endregion VoiceRecognization

        /// <summary>
        /// Decides whether a phrase takes part in recording. A phrase without a model is excluded.
        /// A skippable phrase is looked up in the page-skippable view; one not found there is
        /// excluded, and known element types follow their per-type setting. Other element types and
        /// all non-skippable phrases are included.
        /// </summary>
        private static bool CheckRecordingPhrase(PhraseViewModel.ViewModelItem phrase) {
            bool ret = false;
            if (phrase.Model == null) {
                return ret;
            }
            if (phrase.Type == PhraseTypes.Skippable) {
                var naviItem = WindowStateManager.PageSkippableViewModel.FindItemByNaviID(phrase.Model.SyncID);
                if (naviItem == null) {
                    return ret;
                }
                switch ((ElementType)naviItem.Type) {
                case ElementType.PageNormal:
                    ret = Properties.Settings.Default.RecordingExecPageNormal;
                    break;
                case ElementType.PageFront:
                    ret = Properties.Settings.Default.RecordingExecPageFront;
                    break;
                case ElementType.PageSpecial:
                    ret = Properties.Settings.Default.RecordingExecPageSpecial;
                    break;
                case ElementType.Sidebar:
                    ret = Properties.Settings.Default.RecordingExecSidebar;
                    break;
                case ElementType.Note:
                    ret = Properties.Settings.Default.RecordingExecNote;
                    break;
                case ElementType.Prodnote:
                    ret = Properties.Settings.Default.RecordingExecProdnote;
                    break;
                case ElementType.Noteref:
                    ret = Properties.Settings.Default.RecordingExecNoteref;
                    break;
                case ElementType.LineNumber:
                    ret = Properties.Settings.Default.RecordingExecLineNumber;
                    break;
                case ElementType.Annotation:
                    ret = Properties.Settings.Default.RecordingExecAnnotation;
                    break;
                default:
                    ret = true;
                    break;
                }
            }
            else {
                ret = true;
            }
            return ret;
        }

        #endregion Private_Function

        #region RecordingSettingUtils

        /// <summary>
        /// Recording format from the project: sampling rate at least 22050 Hz, at least one
        /// channel, and 2 bytes per sample.
        /// </summary>
        private static SoundInfo GetSoundData() {
            var sound = new SoundInfo();
            var proj = DaisyAuthoringSingleton.Instance.GetProjectElement();
            sound.Frequency = proj.SamplingRate;
            if (sound.Frequency < 22050) {
                sound.Frequency = 22050;
            }
            sound.Channels = proj.Channel;
            if (sound.Channels < 1) {
                sound.Channels = 1;
            }
            sound.EncType = 0;
            sound.EncBitrate = 0;
            sound.QuantumBytes = 2;

            return sound;
        }

        /// <summary>
        /// Next unused wav name in the workspace. Every .wav there is expected to be one letter
        /// followed by digits, since Convert.ToInt32 throws otherwise. With a000041.wav as the
        /// highest, the result is a000042.wav, and an empty folder gives a000001.wav.
        /// </summary>
        private static string GetNextAudioName() {
            int nextNo = 0;
            int maxNo = 0;
            var projView = WindowStateManager.ProjectViewModel;
            string workspace = projView.SelectedItem.Workspace;
            string currentStr = string.Empty;
            foreach (string file in Directory.GetFiles(workspace, "*.wav")) {
                currentStr = Path.GetFileNameWithoutExtension(file);
                nextNo = Convert.ToInt32(currentStr.Substring(1, currentStr.Length - 1));
                if (maxNo < nextNo) {
                    maxNo = nextNo;
                }
            }
            maxNo += 1;
            return workspace + "\\" + "a" + maxNo.ToString("d6") + ".wav";
        }

        /// <summary>
        /// Common recorder setup before recording or feeding. It resets the last status and enables
        /// callbacks. With storage it applies the free-space limit and returns -4 when space is
        /// short. It sets the non-voice notice to 1000 ms, the encode quality, start-on-voice from
        /// the setting, and the high-pass filter from the DC-offset setting. It finally
        /// reinitialises the recognizer.
        /// </summary>
        private static int RecordInit(bool storage) {
            RecordSoundSingleton.Instance.RecordLastStatus = RecordSoundSingleton.REC_STATUS.RecordStop;
            RecordSoundSingleton.Instance.IsCallBackFunc = true;
            if (storage) {
                int maxsize = SetRecordMaxFileSize();
                if (maxsize == 0) {
                    return -4;
                }
                RecordSoundSingleton.Instance.SetMaxFileSize(maxsize, 0);
            }
            RecordSoundSingleton.Instance.SetNonVoiceNoticeMills(1000);
            RecordSoundSingleton.Instance.SetEncodeQuality(1);
            RecordSoundSingleton.Instance.SetStartRecImmediate(!Properties.Settings.Default.RecordingIsVoiceStartTiming);
            RecordSoundSingleton.Instance.SetHiPassFilter(Properties.Settings.Default.RecordingIsDcOffsetCut, 50, 2);
            SapiSingleton.Instance.RecognizationInit();
            return 0;
        }

        /// <summary>
        /// Maximum recording size in bytes: free space on the workspace drive minus the reserve
        /// setting, capped at Int32.MaxValue. 5 GB free with a 1 GB reserve is capped to
        /// 2,147,483,647. Free space below the reserve, or a drive that is not ready, returns 0,
        /// which callers treat as no space.
        /// </summary>
        private static int SetRecordMaxFileSize() {
            var projView = WindowStateManager.ProjectViewModel;
            string driveletter = projView.SelectedItem.Workspace.Substring(0, 1);
            // A workspace drive letter A is measured as drive D.
            if (driveletter.Equals("A") || driveletter.Equals("a")) {
                driveletter = "D";
            }
            long freeSpace = 0;
            long minsize = Properties.Settings.Default.RecordingDiskMinSize;
            DriveInfo drive = new DriveInfo(driveletter);
            if (drive.IsReady) {
                freeSpace = drive.AvailableFreeSpace;
                if (freeSpace < minsize) {
                    return 0;
                }
                freeSpace -= minsize;
                if (FileMaxValue < freeSpace) {
                    freeSpace = FileMaxValue;
                }
            }
            return (int)freeSpace;
        }

        /// <summary>
        /// Sets the voice-detection threshold in decibels from the noise-level setting (-28 dB by
        /// default) and the silence time from its setting, using 400 ms if reading fails. The tail
        /// margin is a quarter of the silence time below 800 ms and 200 ms otherwise, so 400 gives
        /// 100 and 600 gives 150.
        /// </summary>
        private static void RecordInitDetectParam() {
            VoiceLessInfo detect = RecordSoundSingleton.Instance.GetDetectParam();
            switch ((NoiseLevelTypes)Properties.Settings.Default.RecordingNoiseLevelType) {
            case NoiseLevelTypes.Level_High1:
                detect.Decibel = -20.0f;
                break;
            case NoiseLevelTypes.Level_High2:
                detect.Decibel = -24.0f;
                break;
            case NoiseLevelTypes.Level_Low1:
                detect.Decibel = -32.0f;
                break;
            case NoiseLevelTypes.Level_Low2:
                detect.Decibel = -36.0f;
                break;
            case NoiseLevelTypes.Level_Low3:
                detect.Decibel = -40.0f;
                break;
            default:
                detect.Decibel = -28.0f;
                break;
            }

            try {
                detect.Mills = Properties.Settings.Default.RecordingVoiceLessTime;
            }
            catch {
                detect.Mills = 400;
            }
            RecordSoundSingleton.Instance.SetDetectParam(detect);
            int tailspan = detect.Mills;
            if (tailspan < 800){
                tailspan /= 4;
            }
            else {
                tailspan = 200;
            }

            RecordSoundSingleton.Instance.SetPhraseTailMargin(tailspan);
        }

        /// <summary>
        /// Stops recording when silence has lasted at least the auto-stop setting; the setting with
        /// no matching duration disables it. Example: a 10-second setting, silence starting at 3000
        /// and a check at 13500 give 10500 ms, so stop is posted to the UI thread.
        /// </summary>
        private static void CheckAutoStop(int voiceLessTime) {
            int tailspan = 0;
            int span = voiceLessTime - voiceLessStartTime;
            switch ((AutoStopTypes)Properties.Settings.Default.RecordingAutoStopType) {
            case AutoStopTypes.Stop_5Sec:
                tailspan = 5000;
                break;
            case AutoStopTypes.Stop_10Sec:
                tailspan = 10000;
                break;
            case AutoStopTypes.Stop_20Sec:
                tailspan = 20000;
                break;
            case AutoStopTypes.Stop_30Sec:
                tailspan = 30000;
                break;
            case AutoStopTypes.Stop_1Min:
                tailspan = 60000;
                break;
            case AutoStopTypes.Stop_2Min:
                tailspan = 120000;
                break;
            case AutoStopTypes.Stop_3Min:
                tailspan = 180000;
                break;
            case AutoStopTypes.Stop_4Min:
                tailspan = 240000;
                break;
            case AutoStopTypes.Stop_5Min:
                tailspan = 300000;
                break;
            default:
                return;
            }
            if (tailspan <= span) {
                WindowStateManager.MainWindow.Dispatcher.BeginInvoke(new Action(OnRecordStop));
            }
        }

        /// <summary>
        /// Refreshes the status label, elapsed time and free-space display together.
        /// </summary>
        private static void RefleshStatusBar(int elapsedTime) {
            SetRecordingStatus();
            WindowStateManager.MainWindowViewModel.Time = elapsedTime;
            WindowStateManager.MainWindowViewModel.SetFreeSpace();
        }

        /// <summary>
        /// Maps the recorder status to the main window status, with both pause states shown as
        /// Pause and anything unlisted as Stop, then raises the window-state change notification.
        /// </summary>
        private static void SetRecordingStatus() {
            switch (RecordSoundSingleton.Instance.RecordStatus) {
            case RecordSoundSingleton.REC_STATUS.RecordTest:
                WindowStateManager.MainWindowViewModel.Status = MainWindowVewModel.AUDIO_STATUS.Test;
                break;
            case RecordSoundSingleton.REC_STATUS.Recording:
                WindowStateManager.MainWindowViewModel.Status = MainWindowVewModel.AUDIO_STATUS.Record;
                break;
            case RecordSoundSingleton.REC_STATUS.RecordPause:
                WindowStateManager.MainWindowViewModel.Status = MainWindowVewModel.AUDIO_STATUS.Pause;
                break;
            case RecordSoundSingleton.REC_STATUS.ReSync:
                WindowStateManager.MainWindowViewModel.Status = MainWindowVewModel.AUDIO_STATUS.Resync;
                break;
            case RecordSoundSingleton.REC_STATUS.ReSyncPause:
                WindowStateManager.MainWindowViewModel.Status = MainWindowVewModel.AUDIO_STATUS.Pause;
                break;
            default:
                WindowStateManager.MainWindowViewModel.Status = MainWindowVewModel.AUDIO_STATUS.Stop;
                break;
            }
            WindowStateManager.PropertyChanged();
        }

        #endregion RecordingSettingUtils
        
        #region RESYNCED
        /// <summary>
        /// Resync needs no punch-in or recording in progress, a phrase selection, no resync already
        /// running, and a selected section with audio. The section's VoiceLength must parse as a
        /// nonzero integer.
        /// </summary>
        private static bool CanReSynchronized(object parameter) {
            if (isPunchInRecording || CanCommand.IsRecording()) {
                return false;
            }
            if (!CanCommand.IsPhraseSelect()){
                return false;
            }
            if (RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.ReSync ||
                RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.ReSyncPause) {
                return false;
            }
            if (WindowStateManager.SectionViewModel.SelectedItem == null) {
                return false;
            }
            if (string.IsNullOrEmpty(WindowStateManager.SectionViewModel.SelectedItem.Model.VoiceLength)) {
                return false;
            }
            if (long.Parse(WindowStateManager.SectionViewModel.SelectedItem.Model.VoiceLength) == 0) {
                return false;
            }
            return CanRecord(parameter);
        }

        /// <summary>
        /// Starts resync: plays existing audio while the user presses phrase send at each group
        /// boundary. It scans from the first selected phrase to the end for the file and time
        /// range, with the same rules as GetAudioRange. Cleanup runs if needed and the file is
        /// found again, while startTime and endTime keep their values from the first scan. The
        /// method places the cursor, builds the phrase list, highlights the first group and starts
        /// playback.
        /// </summary>
        private static void OnReSynchronized() {
            bool defaultCleanup = Properties.Settings.Default.IsCleanupAll;
            try {
                var waveform    = WindowStateManager.WaveformDisplayViewModel;
                var phraseView  = WindowStateManager.PhraseViewModel;

                AudioElement audioElement   = null;
                string      file            = string.Empty;
                long        startTime       = 0;
                long        endTime         = 0;
                bool        isSyncStart     = false;
                bool        isCleanup       = false;


                // Group lists are created fresh; SetCurrentRecordingHighlight below appends the
                // first text group.
                syncTextPhraseItems = new List<List<SapiPhraseInfo>>();
                syncSapiPhraseItems = new List<List<SapiPhraseInfo>>();

                //リスエンド範囲を求める
                var selectItem = GetSelectedPhrase();
                int selectIndex = selectItem.No;
                var index = selectItem.No;
                while (true) {
                    var item = phraseView.FindItemByIndex(index);
                    if (item == null) {
                        break;
                    }

                    audioElement = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(item.Model.SyncID);
                    if (audioElement != null) {
                        if (!CheckRecordingPhrase(item)) {
                            if (0 < audioElement.Length) {
                                phraseView.ListViewControl.SelectedItem = item;
                                MessageManager.Error(Resources.ReSyncPhraseAudioAssignedError);
                                return;
                            }
                        }
                        else {
                            if (!string.IsNullOrEmpty(file)) {
                                if (!file.Equals(audioElement.AudioPath) ||
                                    audioElement.MillsBegin != endTime) {
                                        isCleanup = true;
                                    }
                                }
                            else {
                                file = audioElement.AudioPath;
                                startTime   = audioElement.MillsBegin;
                            }
                        }
                        endTime     = audioElement.MillsEnd;
                    }
                    index = index + 1;
                }
                if (isCleanup) {
                    if (MessageManager.QuestionYesNo(Resources.MessageInfomationReSynchronizedCleanup) == System.Windows.MessageBoxResult.No) {
                        return;
                    }
                    Properties.Settings.Default.IsCleanupAll = false;
                    ProjectCommands.CleanupCommand.Execute(new object[] { false, false });
                    audioElement = null;
                    // After cleanup only the file is looked up again, from the first recordable
                    // phrase with audio at or after the selection.
                    for (int i = selectIndex; ; i++) {
                        var item = phraseView.FindItemByIndex(i);
                        if (item == null) {
                            break;
                        }
                        var audio = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(item.Model.SyncID);
                        if (audio != null && CheckRecordingPhrase(item)) {
                            file = audio.AudioPath;
                            break;
                        }
                    }
                }

                //リスエンド範囲からスタート時間を求める
                if (string.IsNullOrEmpty(file) || (endTime - startTime) <= 0) {
                    MessageManager.Error(Resources.MessageErrorSynchronized);
                    return;
                }

                //表示開始位置の取得
                index = GetSelectedPhrase().No;
                var phrase = (TextElement)GetSelectedPhrase().Model;
                // When the selected phrase has no Voice, the cursor is placed at the begin of the
                // first phrase at or after it that has audio, and isSyncStart records that this
                // phrase becomes the selection.
                while (string.IsNullOrEmpty(phrase.Voice)) {
                    var item = phraseView.FindItemByIndex(index);
                    if (item != null) {
                        audioElement = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(item.Model.SyncID);
                        if (audioElement != null) {
                            waveform.CursorLine.Value = audioElement.MillsBegin;

                            isSyncStart = true;
                            break;
                        }
                    }
                    index = index + 1;
                }

                // The first resync group starts at the cursor, which is also saved as the playback
                // start point.
                resyncStartLine = waveform.GetCurrentAudioTime();
                waveform.SavePlayStartPoint = waveform.CursorLine.Value;

                var textElementList = new List<TextElement>();
                textElementList = phraseView.GetAudioPhraseList();
                // Playback and all new elements use the file of the resync range.
                currentAudioFile = file;
                // Status is set to ReSync before playback, so pause, stop and send take their
                // resync paths.
                RecordSoundSingleton.Instance.RecordStatus = RecordSoundSingleton.REC_STATUS.ReSync;

                ReSyncStandBy(selectIndex);
                recordIndex = 0;
                recordingTime = 0;
                waveform.IsEditEnabled = true;

                // Without a cursor move the selection is the first phrase to resync; otherwise it
                // is the phrase where audio was found.
                if (!isSyncStart) {
                    phraseView.SelectedItem = phraseView.FindItemByTextID(recordPhraseIds[recordIndex]);
                }
                else {
                    phraseView.SelectedItem = phraseView.FindItemByIndex(index);
                }
                SetCurrentRecordingHighlight(GetSelectedPhrase().TextID);
                ReSyncPlaying();
            }
            finally {
                Properties.Settings.Default.IsCleanupAll = defaultCleanup;
            }
        }

        /// <summary>
        /// First selected item by No; First throws when nothing is selected, which the resync
        /// CanExecute check prevents.
        /// </summary>
        private static PhraseViewModel.ViewModelItem GetSelectedPhrase() {
            return WindowStateManager.PhraseViewModel.ListViewControl.SelectedItems.Cast<PhraseViewModel.ViewModelItem>().ToList().OrderBy(c => c.No).First();            
        }
        /// <summary>
        /// Fills recordPhraseIds with recordable phrases from startPhraseNo to the last recordable
        /// one, like RecordStandBy but with no disk check or punch-in dialog. list.Last throws when
        /// no phrase from startPhraseNo on is recordable.
        /// </summary>
        private static void ReSyncStandBy (int startPhraseNo) {
            var phraseView = WindowStateManager.PhraseViewModel;
            var list = new List<int>();
            int index = startPhraseNo;
            while(true) {
                var item = phraseView.FindItemByIndex(index);
                if (item == null) {
                    break;
                }
                if (CheckRecordingPhrase(item)) {
                    list.Add(index);
                }
                index++;
            } 

            var startno = startPhraseNo;
            var stopno = list.Last();

            recordPhraseIds = new List<string>();
            foreach (var item in phraseView.Items) {
                if ((startno <= item.No && item.No <= stopno) && CheckRecordingPhrase(item)) {
                    recordPhraseIds.Add(item.TextID);
                }
            }
        }

        /// <summary>
        /// Plays currentAudioFile from the waveform's play start point to the file's full play time
        /// at the header's play volume, updating the playing phrase and status. Nothing happens
        /// without a selected phrase.
        /// </summary>
        private static void ReSyncPlaying() {
            var phraseView = WindowStateManager.PhraseViewModel;
            var waveform = WindowStateManager.WaveformDisplayViewModel;
            if (phraseView.SelectedItem != null) {
                AudioElement startAudioElement = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(phraseView.SelectedItem.Model.SyncID);
                WindowStateManager.WaveformDisplayViewModel.UpdatePlayingPhrase(phraseView.SelectedItem.Model.SyncID);
                PlaySoundCommands.VolumeChangeCommand.Execute((int)Math.Round(WindowStateManager.MainHeaderPlayRecordViewModel.PlayVolume));
                long time = waveform.GetCurrentPlayStartPointTime();
                long length = RecordSoundSingleton.Instance.GetPlayTime(currentAudioFile, 0, 0);

                object[] param = new object[] { currentAudioFile, (int)time, (int)length };
                PlaySoundCommands.PlayAudioCommand.Execute(param);
                WindowStateManager.MainWindowViewModel.Status = MainWindowVewModel.AUDIO_STATUS.Resync;
            }
        }

        #endregion RESYNC

        /// <summary>
        /// The meter shows the louder of the two channels; a null argument is ignored.
        /// </summary>
        private static void PeakLevelChangeProc(PeakLevelChangedProcArgs e) {
            if (e == null) {
                return;
            }
            WindowStateManager.LevelViewModel.PeakLevel = ((e.LevelR < e.LevelL) ? e.LevelL : e.LevelR);
            return;
        }


        /// <summary>
        /// Volume changes before the microphone is enabled are dropped rather than stored.
        /// </summary>
        private static void OVolumeChange(int volume) {
            if (mikeEnabled) {
                RecordSoundSingleton.Instance.AudioVolume = volume;
            }
        }

        /// <summary>
        /// Passes the source and target paths to ImportAudioDoWork and carries the error type back.
        /// ErrorType starts as Cancel, so a dialog failure for which the worker set no error is
        /// treated as a cancel.
        /// </summary>
        class EncorderArgs {
            public EncorderArgs() {
                AudioFilePath = string.Empty;
                EncodeFilePath = string.Empty;
                ErrorType = ExecuteErrorType.Cancel;
            }
            public string AudioFilePath {
                get;
                set;
            }
            public string EncodeFilePath {
                get;
                set;
            }
            public ExecuteErrorType ErrorType {
                get;
                set;
            }
        }

        /// <summary>
        /// Delegate type used with Dispatcher.BeginInvoke to post meter levels from the recorder
        /// thread.
        /// </summary>
        private delegate void PeakLevelChangeProcDelegate(PeakLevelChangedProcArgs e);

        /// <summary>
        /// Carries the right and left peak levels to PeakLevelChangeProc.
        /// </summary>
        private class PeakLevelChangedProcArgs : EventArgs {
            public PeakLevelChangedProcArgs(int levelR, int levelL) {
                LevelR = levelR;
                LevelL = levelL;
            }

            public int LevelR { get; set; }
            public int LevelL { get; set; }
        }

    }
}
