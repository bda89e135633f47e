/*
 * Drives the main window's title, status bar and file drop handling, and locks the other panes
 * while audio is busy. The setters for Format, Time, PosTime, FreeSpace, UseSpace and Status each
 * turn a raw value into display text, and some also set a brush. They raise change notifications
 * for those derived properties, not for themselves. SetRecordFormat and SetFreeSpace read the
 * current project element from the shared singleton and feed those setters, and RefleshStatusBar
 * runs them before resetting time and status, so a project element must be available first. A busy
 * Status turns off editing in the sub windows through WindowStateManager and removes IME input
 * from the foreground window, and Stop restores both.
 */
using System;
using System.Text;
using System.Linq;
using System.Windows.Media;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.VisualBasic;
using System.Globalization;

using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;

using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;

namespace Velvevio.Renlevan.Authoring
{
    /// <summary>
    /// Construction registers this instance as WindowStateManager.MainWindowViewModel before
    /// building the title. Building the title reads ProjectViewModel, so the project view model is
    /// already created by the end of construction.
    /// </summary>
    public class MainWindowVewModel : ViewModelBase
    {
        #region constant and enum

        /// <summary>
        /// オーディオステータス
        /// </summary>
        public enum AUDIO_STATUS : int
        {
            /// <summary>
            /// Stop is 0, so the status field holds Stop until the setter runs. AudioStatus and its
            /// brush stay unset until then.
            /// </summary>
            Stop = 0,           //!< ストップ
            Play,               //!< 再生中
            Test,               //!< テスト中
            Record,             //!< 録音中
            Pause,              //!< 一時停止
            Resync              //!< 再シンク
        }

        /// <summary>
        /// フォーマット
        /// </summary>
        public enum REC_FORMAT : int
        {
            /// <summary>
            /// SetRecordFormat picks a value from sampling rate and channel count and never picks
            /// Unknown. Unknown shows as empty text.
            /// </summary>
            Unknown = 0,        //!< 不明
            Mono22,             //!< 22050hz monoral
            Stereo22,           //!< 22050hz stereo
            Mono44,             //!< 44100hz monoral
            Stereo44,            //!< 44100hz stereo
        }

        #endregion

        #region imm32.dllで日本語IMEのON/OFF用

        /// <summary>
        /// These Win32 input method calls are used only by SetIMEMode. Each takes a window handle
        /// or an input context handle.
        /// </summary>
        [DllImport("Imm32.dll")]
        private static extern IntPtr ImmGetContext(IntPtr wnd);
        [DllImport("Imm32.dll")]
        private static extern bool ImmSetOpenStatus(IntPtr imc, bool open);
        [DllImport("Imm32.dll")]
        private static extern bool ImmGetOpenStatus(IntPtr imc);
        [DllImport("Imm32.dll")]
        private static extern bool ImmReleaseContext(IntPtr wnd, IntPtr imc);
        [DllImport("Imm32.dll")]
        private static extern IntPtr ImmAssociateContext(IntPtr wnd, IntPtr imc);

        #endregion

        #region メンバ変数

        /// <summary>
        /// Backing field for RecordSource, filled through SetRecordSource with one of three
        /// resource labels.
        /// </summary>
        protected string source = string.Empty;
        protected double scale = 1.0;
        /// <summary>
        /// Window and input context detached by the last disabling call in SetIMEMode. A zero
        /// context means nothing is waiting to be attached again.
        /// </summary>
        private IntPtr savedInputWindow = IntPtr.Zero;
        private IntPtr savedInputContext = IntPtr.Zero;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainWindowVewModel()
        {
            //メインウィンドウのViewModelとして、コントロール制御で使用するように
            WindowStateManager.MainWindowViewModel = this;

            //ウィンドウタイトルを表示
            RefleshWindowTitle();
        }

        #endregion

        #region バインディングプロパティ

        /// <summary>
        /// ウィンドウタイトル
        /// </summary>
        protected string windowTitle;
        /// <summary>
        /// Set by RefleshWindowTitle. Every assignment raises the notification, even when the text
        /// has not changed.
        /// </summary>
        public string Title
        {
            get { return windowTitle; }
            set
            {
                windowTitle = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// 録音信号ソース
        /// </summary>
        public string RecordSource
        {
            get { return source; }
            set
            {
                source = value;
                OnPropertyChanged("RecordSource");
            }
        }

        /// <summary>
        /// フォーマット
        /// </summary>
        protected REC_FORMAT format;
        /// <summary>
        /// Storing a value also derives RecordFormat from resource strings and raises a
        /// notification for RecordFormat only. For example, Stereo44 yields the 44100 Hz stereo
        /// label.
        /// </summary>
        public REC_FORMAT Format
        {
            get { return format; }
            set
            {
                format = value;

                switch (format)
                {
                    case REC_FORMAT.Unknown:
                        RecordFormat = string.Empty;
                        break;

                    case REC_FORMAT.Mono22:
                        RecordFormat = Resources.MainWindowStatus_Format2205M;
                        break;

                    case REC_FORMAT.Mono44:
                        RecordFormat = Resources.MainWindowStatus_Format4410M;
                        break;

                    case REC_FORMAT.Stereo22:
                        RecordFormat = Resources.MainWindowStatus_Format2205S;
                        break;

                    case REC_FORMAT.Stereo44:
                        RecordFormat = Resources.MainWindowStatus_Format4410S;
                        break;

                    default:
                        RecordSource = string.Empty;
                        break;
                }

                OnPropertyChanged("RecordFormat");
            }
        }
        /// <summary>
        /// A plain auto-property that raises no notification of its own. It changes through
        /// Format's setter, which raises it; assigning it directly would not update bindings.
        /// </summary>
        public string RecordFormat { get; set; }

        /// <summary>
        /// オーディオ時間
        /// </summary>
        protected int time;
        /// <summary>
        /// Converts seconds through TimeSpan and places them after the resource prefix. Hours come
        /// from TotalHours cast to int, so they run past 24: 90061 seconds shows 25:01:01.
        /// </summary>
        public int Time
        {
            get { return time; }
            set
            {
                time = value;
                TimeSpan ts = new TimeSpan(0, 0, time);
                RecordingTime = Resources.MainWindowStatus_RecordingTime +
                String.Format("{0:D2}:{1:D2}:{2:D2}",
                (int)ts.TotalHours, ts.Minutes, ts.Seconds);
                OnPropertyChanged("RecordingTime");
            }
        }
        public string RecordingTime { get; set; }

        /// <summary>
        /// 録音ポジション時間
        /// </summary>
        protected int posTime;
        /// <summary>
        /// Uses the same formatting as Time, applied to the remaining recording seconds computed by
        /// SetFreeSpace. For example, 5102 seconds shows 01:25:02.
        /// </summary>
        public int PosTime
        {
            get { return posTime; }
            set
            {
                posTime = value;
                TimeSpan ts2 = new TimeSpan(0, 0, posTime);
                RecordPosTime = Resources.MainWindowStatus_RecordPosTime +
                 String.Format("{0:D2}:{1:D2}:{2:D2}",
                 (int)ts2.TotalHours, ts2.Minutes, ts2.Seconds);
                OnPropertyChanged("RecordPosTime");
            }
        }
        public string RecordPosTime { get; set; }

        /// <summary>
        /// ディスク空き容量
        /// </summary>
        protected long freeSpace;
        public long FreeSpace
        {
            get { return freeSpace; }
            set
            {
                freeSpace = value;

                // The drive label is rebuilt from the project path on every set, so a project
                // element is needed even when the value is zero.
                string driveName = DaisyAuthoringSingleton.Instance.
                    GetProjectElement().ProjectPath;
                // The first two characters are taken as drive letter and colon. A path on A: or a:
                // is shown as D:, matching SetFreeSpace, which measures drive D in that case.
                driveName = driveName.Substring(0, 2);
                if (driveName.Equals("A:") || driveName.Equals("a:") || driveName.Equals(string.Empty))
                {
                    driveName = "D:";
                }
                driveName = Resources.MainWindowStatus_FreeSpace + driveName;


                // 1024byte => 1KB, 1024Kbyte=>1M, 1024M => 1G, 1024 G => 1T
                if (freeSpace < 1024)
                {
                    driveName = driveName + freeSpace.ToString() + " Byte";
                }
                else
                {
                    // This division happens in long arithmetic before the result becomes a double,
                    // so the fraction of a kilobyte is lost: 1536 bytes gives 1 and shows 1.0 KB.
                    // The later divisions are in double and keep fractions.
                    double spaceSize = freeSpace / 1024;
                    if (spaceSize < 1024)
                    {
                        driveName = driveName + spaceSize.ToString("F1") + " KB";
                    }
                    else
                    {
                        spaceSize = spaceSize / 1024;
                        if (spaceSize < 1024)
                        {
                            driveName = driveName + spaceSize.ToString("F1") + " MB";
                        }
                        else
                        {
                            // Worked example: 5,368,709,120 bytes becomes 5,242,880 KB, then 5120
                            // MB, then 5 and shows 5.0 GB. F1 formatting follows the current
                            // culture's decimal separator.
                            spaceSize = spaceSize / 1024;
                            if (spaceSize < 1024)
                            {
                                // GB単位
                                driveName = driveName + spaceSize.ToString("F1") + " GB";
                            }
                            else
                            {
                                // TB
                                spaceSize = spaceSize / 1024;
                                driveName = driveName + spaceSize.ToString("F1") + " TB";
                            }
                        }
                    }
                }
                // The property is assigned once, after the full label is built, and the
                // notification follows it.
                DriveFreeSpace = driveName;

                OnPropertyChanged("DriveFreeSpace");
            }
        }
        public string DriveFreeSpace { get; set; }

        /// <summary>
        /// ディスクの使用率
        /// </summary>
        protected int useSpace;
        public int UseSpace
        {
            get { return useSpace; }
            set
            {
                useSpace = value;
                DriveUseSpace = Resources.MainWindowStatus_UseSpace + useSpace.ToString() + "%";

                // Usage below 90 percent is green, and 90 or more is red. For example, the 70 that
                // SetFreeSpace computes for 30 GB free of 100 GB shows green.
                if (useSpace < 90)
                {
                    // 緑
                    DriveUseBackground = new SolidColorBrush(System.Windows.Media.Colors.Green);
                }
                else
                {
                    // 赤
                    DriveUseBackground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                }

                OnPropertyChanged("DriveUseSpace");
                OnPropertyChanged("DriveUseBackground");
            }
        }
        public string DriveUseSpace { get; set; }
        public Brush DriveUseBackground { get; set; }

        /// <summary>
        /// 録音ステータス
        /// </summary>
        protected AUDIO_STATUS status;
        public AUDIO_STATUS Status
        {
            get { return status; }
            set
            {
                status = value;

                // The switch reads the property, which already holds the new value.
                switch (Status)
                {
                    // Play changes only the label and colour. It leaves the sub windows and IME in
                    // whatever state an earlier status set.
                    case AUDIO_STATUS.Play:
                        AudioStatus = Resources.MainWindowStatus_AudioPlay;
                        AudioStatusBackground = new SolidColorBrush(System.Windows.Media.Colors.SkyBlue);
                        break;

                    // Test, Record and Resync all lock the sub windows. Record and Resync share
                    // the red brush and differ only in label.
                    case AUDIO_STATUS.Test:
                        AudioStatus = Resources.MainWindowStatus_AudioTest;
                        AudioStatusBackground = new SolidColorBrush(System.Windows.Media.Colors.Yellow);
                        //サブウィンドウをセット
                        SetSubWindowsEnabled(false);
                        break;

                    case AUDIO_STATUS.Record:
                        AudioStatus = Resources.MainWindowStatus_AudioRecord;
                        AudioStatusBackground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        //サブウィンドウをセット
                        SetSubWindowsEnabled(false);
                        break;

                    case AUDIO_STATUS.Resync:
                        AudioStatus = Resources.MainWindowStatus_AudioReSync;
                        AudioStatusBackground = new SolidColorBrush(System.Windows.Media.Colors.Red);
                        //サブウィンドウをセット
                        SetSubWindowsEnabled(false);
                        break;

                    // Covers Stop, Pause and any value outside the enum, all shown with the stop
                    // label on white. Pause keeps the sub windows locked, while every other value
                    // here unlocks them and turns IME input back on.
                    default:
                        AudioStatus = Resources.MainWindowStatus_AudioStop;
                        AudioStatusBackground = new SolidColorBrush(System.Windows.Media.Colors.White);
                        //サブウィンドウをセット
                        if (Status == AUDIO_STATUS.Pause)
                        {
                            SetSubWindowsEnabled(false);
                        }
                        else
                        {
                            SetSubWindowsEnabled(true);
                        }

                        break;
                }

                // Both notifications are raised after the switch, whichever status was set.
                OnPropertyChanged("AudioStatus");
                OnPropertyChanged("AudioStatusBackground");
            }
        }
        public string AudioStatus { get; set; }
        public Brush AudioStatusBackground { get; set; }

        /// <summary>
        /// 表示スケール
        /// </summary>
        public double Scale
        {
            get { return scale; }
            set
            {
                scale = value;
            }
        }

        /// <summary>
        /// プロジェクトViewModelのプロパティ
        /// </summary>
        public ProjectViewModel ProjectViewModel
        {
            // Created on first read and reused after that. Each child view model property below
            // follows the same pattern.
            get { return projectViewModel = projectViewModel ?? new ProjectViewModel(); }
        }
        protected ProjectViewModel projectViewModel;

        /// <summary>
        /// セクションViewModelのプロパティ
        /// </summary>
        public SectionViewModel SectionViewModel
        {
            get { return sectionViewModel = sectionViewModel ?? new SectionViewModel(); }
        }
        protected SectionViewModel sectionViewModel;

        /// <summary>
        /// ページスキッパブルViewModelのプロパティ
        /// </summary>
        public PageSkippableViewModel PageSkippableViewModel
        {
            get { return pageSkippableViewModel = pageSkippableViewModel ?? new PageSkippableViewModel(); }
        }
        protected PageSkippableViewModel pageSkippableViewModel;

        /// <summary>
        /// フレーズViewModelのプロパティ
        /// </summary>
        public PhraseViewModel PhraseViewModel
        {
            get { return phraseViewModel = phraseViewModel ?? new PhraseViewModel(); }
        }
        protected PhraseViewModel phraseViewModel;

        /// <summary>
        /// センテンスEditViewModelのプロパティ
        /// </summary>
        public SentenceEditViewModel SentenceEditViewModel
        {
            get { return sentenceEditViewModel = sentenceEditViewModel ?? new SentenceEditViewModel(); }
        }
        protected SentenceEditViewModel sentenceEditViewModel;

        /// <summary>
        /// レベルViewModelのプロパティ
        /// </summary>
        public LevelMeterViewModel LevelViewModel
        {
            // Exposed under the name LevelViewModel even though its type is LevelMeterViewModel,
            // so bindings must use the property name.
            get { return levelViewModel = levelViewModel ?? new LevelMeterViewModel(); }
        }
        protected LevelMeterViewModel levelViewModel;

        /// <summary>
        /// 波形ViewModelのプロパティ
        /// </summary>
        public WaveformDisplayViewModel WaveformDisplayViewModel
        {
            get { return waveformDisplayViewModel = waveformDisplayViewModel ?? new WaveformDisplayViewModel(); }
        }
        protected WaveformDisplayViewModel waveformDisplayViewModel;

        #endregion

        #region パブリック関数

        /// <summary>
        /// ウィンドウタイトル表示用文字列編集
        /// </summary>
        public void RefleshWindowTitle()
        {
            // Produces, for example, the application name, then " Licenced for " and the
            // organization when that setting is not blank after trimming, then " - " and the
            // selected project's name.
            StringBuilder sb = new StringBuilder();
            sb.Append(Resources.ApplicationName);

            if (Settings.Default.OrganizationName.Trim().Length > 0)
            {
                sb.Append(" Licenced for ");
                sb.Append(Settings.Default.OrganizationName);
            }

            // Reading ProjectViewModel here creates it if needed, so the field used on the next
            // line is not null.
            if (ProjectViewModel.SelectedItem != null)
            {
                sb.Append(" - ");
                sb.Append(projectViewModel.SelectedItem.ProjectName);
            }

            Title = sb.ToString();
        }

        /// <summary>
        /// ステータスバーをリフレッシュする
        /// </summary>
        public void RefleshStatusBar()
        {
            // Takes format and free space from the loaded project. Time is then reset to 00:00:00,
            // and Stop unlocks the sub windows and restores the IME.
            SetRecordFormat();
            SetFreeSpace();

            //オーディオ時間
            Time = 0;

            //オーディオステータス
            Status = AUDIO_STATUS.Stop;
        }

        /// <summary>
        /// 録音ソースの説明文を取得する
        /// </summary>
        /// <param name="sourceText">テキスト</param>
        public void SetRecordSource(string sourceText)
        {
            // The microphone label is tested first, so text containing both labels reports
            // microphone. Contains is an ordinal, case-sensitive match, and anything else yields
            // the none label.
            if (sourceText.Contains(Resources.MainWindowStatus_RecordSourceMic) == true)
            {
                RecordSource = Resources.MainWindowStatus_RecordSourceMic;
            }
            else if (sourceText.Contains(Resources.MainWindowStatus_RecordSourceLine) == true)
            {
                RecordSource = Resources.MainWindowStatus_RecordSourceLine;
            }
            else
            {
                RecordSource = Resources.MainWindowStatus_RecordSourceNone;
            }
        }

        /// <summary>
        /// 録音フォーマットを設定
        /// </summary>
        public void SetRecordFormat()
        {
            ProjectElement projectElement = DaisyAuthoringSingleton.Instance.GetProjectElement();

            // Any rate below 44100 falls in the 22050 group, so 32000 gives Mono22 or Stereo22.
            // Anything at or above 44100, such as 48000, falls in the 44100 group.
            if (projectElement.SamplingRate < 44100)
            {
                // Only a channel count of exactly 1 is mono. Every other count, 0 included, is
                // treated as stereo.
                if (projectElement.Channel == 1)
                {
                    Format = REC_FORMAT.Mono22;
                }
                else
                {
                    Format = REC_FORMAT.Stereo22;
                }
            }
            else
            {
                if (projectElement.Channel == 1)
                {
                    Format = REC_FORMAT.Mono44;
                }
                else
                {
                    Format = REC_FORMAT.Stereo44;
                }
            }
        }

        /// <summary>
        /// ドライブの空き容量をセットする
        /// </summary>
        public void SetFreeSpace()
        {
            ProjectElement projectElement = DaisyAuthoringSingleton.Instance.GetProjectElement();
            // The settings limit is subtracted from free space before the remaining bytes are
            // turned into recording seconds.
            long spaceLimit = Settings.Default.RecordingDiskMinSize;
            string driveName = projectElement.ProjectPath;
            // Only the drive letter is passed to DriveInfo. A project on A or a is measured on D
            // instead, as the FreeSpace label also assumes.
            driveName = driveName.Substring(0, 1);
            if (driveName.Equals("A") || driveName.Equals("a") || driveName.Equals(string.Empty))
            {
                driveName = "D";
            }
            DriveInfo driveInfo = new DriveInfo(driveName);
            // When the drive is not ready, all three values become zero, and the FreeSpace setter
            // then shows "0 Byte".
            if (true == driveInfo.IsReady)
            {
                FreeSpace = driveInfo.AvailableFreeSpace;

                double rate = 0;
                // Only space above the limit counts. At or below the limit, the remaining time
                // stays 0.
                if (spaceLimit < FreeSpace)
                {
                    rate = FreeSpace - spaceLimit;
                    // Divides by sampling rate times channels times 2 to get seconds. For example,
                    // 900,000,000 bytes at 44100 Hz stereo is 900,000,000 / 176,400, which is
                    // about 5102 seconds.
                    rate = rate / (projectElement.SamplingRate * projectElement.Channel * 2);
                }
                PosTime = (int)rate;

                // The percentage uses long integer division: 30 GB free of 100 GB gives 100 - 30 =
                // 70 percent used.
                rate = 100 - ((FreeSpace * 100) / driveInfo.TotalSize);
                UseSpace = (int)rate;
            }
            else
            {
                FreeSpace = 0;
                UseSpace = 0;
                PosTime = 0;
            }
        }

        /// <summary>
        /// ドラッグアンドドロップで渡されたファイルを処理する
        /// </summary>
        /// <param name="files"></param>
        public void StartDropContents(string[] files)
        {
            //プロジェクトが開かれていないときはエラー
            if (CanCommand.IsProjectOpened() == false)
            {
                // With no open project, every drop shows this error and does nothing else.
                MessageManager.Error(Resources.NotOpenProjectErrorMessage);
                return;
            }

            // Only the first dropped file decides the action. Its extension is lowercased with the
            // ja-JP locale and must exactly match an entry in a semicolon-separated resource list,
            // so entries need the leading dot and lowercase letters.
            string checkExtensions = Resources.PDFViewerCheckExtensions;
            string[] aryEx = checkExtensions.Split(Convert.ToChar(";"));
            int lcID = new CultureInfo("ja-JP", true).LCID;
            if (Array.IndexOf(aryEx, Strings.StrConv(Path.GetExtension(Path.GetExtension(files[0])), VbStrConv.Lowercase, lcID)) > -1)
            {
                //PDF用csv、hotファイル、前回使用したイメージ(pdfMarpping.png)、PDF
                Window topWindow = CommonFunctions.GetTopWindow();
                // A drop in this branch is ignored unless the front window is the main window or
                // one of the three PDF dialogs.
                if (topWindow != WindowStateManager.MainWindow &&
                   topWindow != WindowStateManager.PdfViewerDialog &&
                   topWindow != WindowStateManager.PdfManageDialog &&
                   topWindow != WindowStateManager.OpenNewPDFDialog)
                {
                    return;
                }

                //オプションは使用可能か？
                if (NRActivation.CanOptionStart() == false)
                {
                    //PNGかJPGか？
                    if (Path.GetExtension(files[0]).Equals(".png", StringComparison.OrdinalIgnoreCase) ||
                        Path.GetExtension(files[0]).Equals(".jpg", StringComparison.OrdinalIgnoreCase))
                    {
                        // Without the option, PNG and JPG files that appear in that list open the
                        // insert-image dialog instead, but only when that command can run now.
                        if (StyleCommands.InsertImageCommand.CanExecute(null) == false)
                        {
                            return;
                        }
                        //ViewModelの作成
                        InsertImageViewModel viewModel = new InsertImageViewModel();
                        viewModel.FilePath = files[0];
                        viewModel.FileName = System.IO.Path.GetFileName(files[0]);

                        //挿入画像ダイアログコマンド実行
                        StyleCommands.InsertImageCommand.ExecuteWithCan(viewModel);
                        return;
                    }
                    else
                    {
                        // Without the option, any other listed extension is refused with an error.
                        MessageManager.Error(Resources.PdfViewerOptionErrorMessage);
                    }
                    return;
                }

                //PDFluency起動コマンドが存在可能なのか？
                if ((PDFViewerCommands.CanStartPdfViewer(null) == false) || (PDFViewerCommands.CanDropFile() == false))
                {
                    // Both the viewer start check and the drop check must pass, or the drop is
                    // silently ignored. When they pass, the whole dropped array, not just the
                    // first file, goes to the viewer start command.
                    return;
                }

                //PDFluency起動
                ApplicationCommands.StartPdfViewerCommand.ExecuteWithCan(files);
                return;
            }
            else
            {
                //一番前に表示しているウィンドウはメインウィンドウか？
                if (CommonFunctions.GetTopWindow() != WindowStateManager.MainWindow)
                {
                    // Non-PDF drops act only when the main window is in front. With any dialog on
                    // top, they do nothing.
                    return;
                }

                //インポート
                if (Path.GetExtension(files[0]).Equals(".zip", StringComparison.OrdinalIgnoreCase))
                {
                    // The extension tests from here on ignore case. Each import first checks
                    // whether its menu can execute and returns silently if it cannot.
                    if (CallWindowCommands.CanImportZipMenu(null) == false)
                    {
                        return;
                    }

                    //ビューモデルを作る
                    ImportZipViewModel viewModel = new ImportZipViewModel();
                    viewModel.FilePath = files[0];

                    //インポート画面ダイアログ
                    CallWindowCommands.CallImportZipCommand.ExecuteWithCan(viewModel);
                    return;
                }


                //外部入力
                else if (Path.GetExtension(files[0]).Equals(".txt", StringComparison.OrdinalIgnoreCase))
                {
                    if (CallWindowCommands.CanImportMenu(null) == false)
                    {
                        return;
                    }

                    //ビューモデルを作る
                    ImportFileViewModel viewModel = new ImportFileViewModel();
                    viewModel.FilePath = files[0];

                    //外部入力ダイアログ
                    CallWindowCommands.CallImportFileCommand.ExecuteWithCan(viewModel);
                    return;
                }


                //音声読込
                else if (Path.GetExtension(files[0]).Equals(".wav", StringComparison.OrdinalIgnoreCase) ||
                    Path.GetExtension(files[0]).Equals(".mp3", StringComparison.OrdinalIgnoreCase))
                {
                    // WAV and MP3 both go to the audio import dialog, carrying only the file path.
                    if (CallWindowCommands.CanImportAudioMenu(null) == false)
                    {
                        return;
                    }
                    //ビューモデルを作る
                    ImportAudioViewModel viewModel = new ImportAudioViewModel();
                    viewModel.FilePath = files[0];

                    //音声読込ダイアログ
                    CallWindowCommands.CallImportAudioCommand.ExecuteWithCan(viewModel);
                    return;
                }

                //それ以外はエラー
                else
                {
                    // Any extension not matched above shows the not-found error.
                    MessageManager.Error(Resources.ApplicationNotFoundErrorMessage);
                }
            }
        }
       
        #endregion

        #region プライベート関数

        /// <summary>
        /// サブウィンドウを使用できるようにする
        /// </summary>
        /// <param name="enabled">使用可能か</param>
        private void SetSubWindowsEnabled(bool enabled)
        {
            //セクション
            WindowStateManager.SectionViewModel.IsListViewEnabled = enabled;

            //ページスキッパブル
            WindowStateManager.PageSkippableViewModel.IsListViewEnabled = enabled;

            //フレーズ
            WindowStateManager.PhraseViewModel.IsListViewEnabled = enabled;

            //センテンス編集
            WindowStateManager.SentenceEditViewModel.IsEditEnabled = enabled;

            //波形表示
            WindowStateManager.WaveformDisplayViewModel.IsEditEnabled = enabled;

            //IMEモード設定
            SetIMEMode(enabled);
        }

        /// <summary>
        /// IMEモードのON/OFF設定
        /// </summary>
        /// <param name="enabled">有効か</param>
        private void SetIMEMode(bool enabled)
        {
            //アプリケーションのハンドルを取得
            IntPtr handle = HookWin32.GetForegroundWindow();

            // Each ImmGetContext is paired with ImmReleaseContext. Enabling writes back the open
            // status just read, so the IME keeps its current on/off state. Disabling associates a
            // zero context with the foreground window, which removes IME input there; that handle
            // is whichever window is in front at the time. The removed context is kept and
            // associated again on enabling.
            if (enabled == true)
            {
                // Attaches the context removed by an earlier disable back to the window it came
                // from, which may not be the current foreground window. The saved handle is then
                // cleared so the context is attached again at most once.
                if (savedInputContext != IntPtr.Zero)
                {
                    ImmAssociateContext(savedInputWindow, savedInputContext);
                    savedInputContext = IntPtr.Zero;
                }

                //アプリケーション ハンドルからコンテキストを取得
                IntPtr inputContext = ImmGetContext(handle);

                //入力コンテキストの現ステータスを取得
                if (ImmGetOpenStatus(inputContext) == true)
                {
                    //ステータスをオンに設定
                    ImmSetOpenStatus(inputContext, true);
                }
                else
                {
                    //ステータスをオフに設定
                    ImmSetOpenStatus(inputContext, false);
                }

                //入力コンテキスト解放
                ImmReleaseContext(handle, inputContext);
            }
            else
            {
                //アプリケーション ハンドルから入力コンテキストを外す
                IntPtr previousContext = ImmAssociateContext(handle, System.IntPtr.Zero);
                // If the window already had no context, the call returns zero and the earlier
                // saved pair is kept, so a second disable in a row does not overwrite it.
                if (previousContext != IntPtr.Zero)
                {
                    savedInputWindow = handle;
                    savedInputContext = previousContext;
                }
            }
        }

        #endregion
    }
}
