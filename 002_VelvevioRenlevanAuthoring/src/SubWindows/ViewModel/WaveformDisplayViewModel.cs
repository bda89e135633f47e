/*
 * Backs the waveform sub-window. It reads a section's phrase audio from wave files, thins it by
 * cullNum into the SoundList bound to a XamDataChart, and keeps one ValueOverlay sync line per
 * phrase after the chart's first three series (wave, current-position and range lines). Every
 * conversion between chart index and milliseconds uses SamplingRate and cullNum, so both must
 * match the loaded data. Edits change AudioElement records through DaisyAuthoringSingleton, may
 * join audio into a new workspace file with MakeWavFile, then commit, reload the phrase list and
 * rebuild the chart. During recording, queued samples are drained on the chart's dispatcher into a
 * 180-second dummy waveform.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Infragistics.Controls.Charts;
using Infragistics.Controls;

using pty = Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Audio;
using System.Collections;
using System.Windows.Controls.Primitives;

namespace Velvevio.Renlevan.Authoring.SubWindows.ViewModel
{
    /// <summary>
    /// 音声波形表示画面用ビューモデルクラス
    /// </summary>
    public class WaveformDisplayViewModel : SubWindowViewModelBase
    {
        // Fields --------------------------------------------------

        #region フィールド宣言

        /// <summary>
        /// 録音時の音声データリスト格納用
        /// </summary>
        private SoundList createSoundList;

        /// <summary>
        /// 音声リストビューモデル格納用
        /// </summary>
        private SoundListViewModel soundListViewModel;

        /// <summary>
        /// 現在地線格納用
        /// </summary>
        private ValueOverlay cursorLine;

        /// <summary>
        /// 範囲選択線格納用
        /// </summary>
        private ValueOverlay rangeSelectLine;

        /// <summary>
        /// 範囲選択開始線位置格納用
        /// </summary>
        private double saveStartRange;

        /// <summary>
        /// 範囲選択終了線位置格納用
        /// </summary>
        private double saveEndRange;

        /// <summary>
        /// 範囲が表示されてるかのフラグ
        /// </summary>
        private bool rangeShowing;

        /// <summary>
        /// マウス押下中フラグ
        /// </summary>
        private bool mousDown;

        /// <summary>
        /// 録音時のグラフ更新回数
        /// </summary>
        private int recordingCount;

        /// <summary>
        /// セクション内の文エレメントリスト
        /// </summary>
        private List<TextElement> sectionAudioList;

        /// <summary>
        /// 音声縮小処理が規定以上の長さで行われたかどうかの判定に使用
        /// </summary>
        private int cullChg;

        /// <summary>
        /// 音声縮小処理設定値
        /// </summary>
        private int cullNum = 1;

        /// <summary>
        /// 再生中文エレメント
        /// </summary>
        private TextElement playingAudio;

        /// <summary>
        /// 縮小表示率格納
        /// </summary>
        private double saveReductionRatio;

        /// <summary>
        /// フレーズ移動選択command格納用
        /// </summary>
        private BaseCommand phraseMoveSelectCommand;

        #endregion フィールド宣言

        /// <summary>
        /// バッファ書き込み
        /// </summary>
        private Queue<short> dataBuffer = new Queue<short>();

        /// <summary>
        /// バッファが空
        /// true:空
        /// false:データありフラグ
        /// </summary>
        private bool isEmptyBuffer = true;

        /// <summary>
        /// 縮小表示率
        /// </summary>
        protected string reductionRatio = string.Empty;

        /// <summary>
        /// 現在の行位置
        /// </summary>
        private string currentTime = defaultTimeMillisecond;

        /// <summary>
        /// 終了時間
        /// </summary>
        private string endTime = defaultTimeMillisecond;

        /// <summary>
        /// 開始時間
        /// </summary>
        private string selectTime = defaultTimeMillisecond;

        /// <summary>
        /// 全体時間
        /// </summary>
        private string totalTime = defaultTimeMillisecond;

        /// <summary>
        ///  ファイル名
        /// </summary>
        protected string fileName = string.Empty;

        /// <summary>
        /// 範囲選択フェーズID格納用
        /// </summary>
        private string saveRangeStartPhraseId = string.Empty;

        /// <summary>
        /// サンプリング
        /// </summary>
        private int samplingRate = 22050;

        /// <summary>
        /// チャンネル
        /// </summary>
        private int channel = 1;

        /// <summary>
        /// Playback flag. The IsPlaying setter, not this field, moves the cursor back to the
        /// selected phrase's top when playback ends, so write it through IsPlaying.
        /// </summary>
        private bool isPlaying;
        private double savePlayStartPoint;

        /// <summary>
        /// Start of the playing phrase from the section start, in milliseconds divided by cullNum.
        /// UpdatePlayingPhrase sets it, GetCurrentPlayStartPointTime and GetSelectPointPhraseTime
        /// move it forward, and UpdateElapsedTime and GetRangeCenterPoint use it to map between
        /// playback time and chart index.
        /// </summary>
        private long sectionOffset;
        /// <summary>
        /// Id of the phrase that holds the range start, written by GetSelectRangePhraseInfo.
        /// </summary>
        private string savePlayPhraseId = string.Empty;
        /// <summary>
        /// When false, ShowingPhraseIdTextSyncCursor and SetCursorPointPhraseTop return at once
        /// without moving the view or the cursor.
        /// </summary>
        private bool isShowingTextSyncCursorMove = true;

        /// <summary>
        /// When false, MoveSyncLine refuses to move sync lines and only turns horizontal zoom back
        /// on.
        /// </summary>
        private bool isEditEnabled = true;
        /// <summary>
        /// Per-phrase slices of the current Data, rebuilt by SetWaveDataListCtrl after every load;
        /// FreasMoveWaveformSet looks them up by TextID to reuse samples instead of rereading
        /// files.
        /// </summary>
        private List<WaveDataListCtrl> wavedatalistctrls = new List<WaveDataListCtrl>();

        /// <summary>
        /// インスタンスの初期化
        /// </summary>
        public WaveformDisplayViewModel()
        {
            // Registers the instance in WindowStateManager; code such as PlayRangeAudio reaches it
            // through that slot, so the instance constructed last is the one used there.
            WindowStateManager.WaveformDisplayViewModel = this;
        }

        /// <summary>
        /// ライン分割数情報(ドラッグ、チャート・ビューワ再描画計算用)
        /// </summary>
        public class WaveDataListCtrl
        {
            /// <summary>
            /// FragmentID
            /// </summary>
            public string Fid { get; set; }
            /// <summary>
            /// データリスト上の開始位置
            /// </summary>
            public int     LstIdx { get; set; }
            /// <summary>
            /// 対象データの件数
            /// </summary>
            public int Datanum { get; set; }
        }

        #region プロパティ

        /// <summary>
        /// データチャートからXAXIS部分を取得する
        /// </summary>
        public CategoryXAxis DataChartXAxis
        {
            // Assumes the chart's first axis is the category X axis; the cast throws
            // InvalidCastException if another axis type comes first. Interval, ActualWidth and new
            // sync lines all go through it.
            get { return (CategoryXAxis)this.DataChart.Axes[0]; }
        }

        /// <summary>
        /// 波形データを格納する
        /// </summary>
        public LineSeries LineSeries { get; set; }

        /// <summary>
        /// 波形チャートを取得・設定
        /// </summary>
        public XamDataChart DataChart { get; set; }

        /// <summary>
        /// テキストキャンバスを格納
        /// </summary>
        public Canvas TextCanvas { get; set; }

        /// <summary>
        /// シンクキャンバスを格納
        /// </summary>
        public Canvas SyncCanvas { get; set; }

        /// <summary>
        /// ズーム設定格納
        /// </summary>
        public XamZoombar ZoomBar { get; set; }

        #endregion プロパティ

        #region Command

        /// <summary>
        /// フレーズ移動選択 コマンド属性
        /// </summary>
        public BaseCommand PhraseMoveSelectCommand
        {
            // コマンド属性の取得
            get { return phraseMoveSelectCommand ?? (phraseMoveSelectCommand = new BaseCommand(new SimpleAction(this.OnPhraseMoveSelect), new Predicate<object>(this.CanPhraseMoveSelect))); }
        }

        #endregion Command

        #region 公開プロパティ

        /// <summary>
        /// メニューオプションフレーズ移動TOPチェック状態取得・設定
        /// </summary>
        public bool IsPhraseMoveTop
        {
            // Both phrase-move options share this one setting: true means top, and
            // IsPhraseMoveBottom reads its negation.
            get { return Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsMovePhraseTop; }
            set
            {
                Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsMovePhraseTop = value;
                // Both names are raised so that the two menu check marks, which are opposites of
                // one value, refresh together.
                this.OnPropertyChanged("IsPhraseMoveTop");
                this.OnPropertyChanged("IsPhraseMoveBottom");
            }
        }

        /// <summary>
        /// メニューオプションフレーズ移動BOTTOMチェック状態取得・設定
        /// </summary>
        public bool IsPhraseMoveBottom
        {
            get { return !(Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsMovePhraseTop); }
            set
            {
                // Setting bottom to false turns top on and the reverse, so exactly one of the two
                // options is always checked.
                Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsMovePhraseTop = !(value);
                this.OnPropertyChanged("IsPhraseMoveTop");
                this.OnPropertyChanged("IsPhraseMoveBottom");
            }
        }

        /// <summary>
        /// メニューオプション自動再生有無チェック状態取得・設定
        /// </summary>
        public bool IsAutoPlay
        {
            get { return Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsAutoPlay; }
            set
            {
                // Acts only on a real change, so setting the same value again neither runs
                // AutoPlayChangeCommand nor raises notifications.
                if (Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsAutoPlay != value)
                {
                    Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsAutoPlay = value;
                    // The playback side receives the new value before any listeners are notified.
                    PlaySoundCommands.AutoPlayChangeCommand.Execute(Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsAutoPlay);
                    this.OnPropertyChanged("IsAutoPlay");
                    // The main header view model is refreshed too, so its auto-play control shows
                    // the same setting.
                    WindowStateManager.MainHeaderSettingViewModel.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// ウィンドウのタイトル表示文字列を取得する
        /// </summary>
        public override string WindowTitle
        {
            get { return pty.Resources.SubWindowWaveformDisplayTitle; }
        }

        /// <summary>
        /// 縮小表示率取得・設定
        /// </summary>
        public string ReductionRatio
        {
            get { return this.reductionRatio; }

            set
            {
                this.reductionRatio = value;
                this.OnPropertyChanged("ReductionRatio");
            }
        }

        /// <summary>
        /// 現在地線を取得・設定
        /// </summary>
        public ValueOverlay CursorLine
        {
            get { return this.cursorLine; }
            set
            {
                this.cursorLine = value;
                this.OnPropertyChanged("CursorLine");
            }
        }

        /// <summary>
        /// 範囲選択線を取得・設定
        /// </summary>
        public ValueOverlay RangeSelectLine
        {
            get { return this.rangeSelectLine; }
            set
            {
                this.rangeSelectLine = value;
                this.OnPropertyChanged("RangeSelect");
            }
        }

        /// <summary>
        /// 開いている音声ファイル名を取得・設定
        /// </summary>
        public string FileName
        {
            get { return this.fileName; }
            set
            {
                this.fileName = value;
                this.OnPropertyChanged("FileName");
            }
        }

        /// <summary>
        /// サンプリングを取得・設定
        /// </summary>
        public int SamplingRate
        {
            get { return this.samplingRate; }
            set
            {
                this.samplingRate = value;
                this.OnPropertyChanged("SamplingRate");
            }
        }

        /// <summary>
        /// チャンネル格納 マーク用
        /// </summary>
        public int Channel
        {
            get { return this.channel; }
            set
            {
                this.channel = value;
                this.OnPropertyChanged("Channel");
            }
        }

        /// <summary>
        /// 現在時間を取得・設定
        /// </summary>
        public string CurrentTime
        {
            get { return this.currentTime; }
            set
            {
                this.currentTime = value;
                this.OnPropertyChanged("CurrentTime");
            }
        }

        /// <summary>
        /// 終了時間を取得・設定
        /// </summary>
        public string EndTime
        {
            get { return this.endTime; }
            set
            {
                this.endTime = value;
                this.OnPropertyChanged("EndTime");
            }
        }

        /// <summary>
        /// 開始時間を取得・設定
        /// </summary>
        public string SelectTime
        {
            get { return this.selectTime; }
            set
            {
                this.selectTime = value;
                this.OnPropertyChanged("SelectTime");
            }
        }

        /// <summary>
        /// 全体長を取得・設定
        /// </summary>
        public string TotalTime
        {
            get { return this.totalTime; }
            set
            {
                this.totalTime = value;
                this.OnPropertyChanged("TotalTime");
            }
        }

        /// <summary>
        /// 音声ビュモデルを取得・設定
        /// </summary>
        public SoundListViewModel SoundListViewModel
        {
            get { return this.soundListViewModel; }
            set
            {
                this.soundListViewModel = value;
                this.OnPropertyChanged("SoundListViewModel");
            }
        }

        /// <summary>
        /// 再生中フラグを取得・設定
        /// </summary>
        public bool IsPlaying
        {
            get { return this.isPlaying; }
            set
            {
                this.isPlaying = value;
                // Clearing the flag snaps the cursor to the top of the selected phrase through
                // SetCursorPointPhraseTop. Setting it to true has no side effect.
                if (!this.isPlaying)
                {
                    this.SetCursorPointPhraseTop();
                }
            }
        }

        /// <summary>
        /// 縮小設定値プロパティ
        /// </summary>
        public int CullNum
        {
            get { return this.cullNum; }
            // Changing this does not rebuild Data. Every later index-to-time conversion uses the
            // new value, so set it only together with a matching reload.
            set { this.cullNum = value; }
        }

        /// <summary>
        /// 録音中かどうかのフラグプロパティ
        /// </summary>
        public bool IsRecording { get; set; }

        public bool IsShowingTextSyncCursorMove
        {
            get { return this.isShowingTextSyncCursorMove; }
            set { this.isShowingTextSyncCursorMove = value; }
        }
        public double SavePlayStartPoint
        {
            get { return this.savePlayStartPoint; }
            set { this.savePlayStartPoint = value; }
        }
        public string SavePlayPhraseId
        {
            get { return this.savePlayPhraseId; }
            set { this.savePlayPhraseId = value; }
        }

        /// <summary>
        /// 音声波形編集可・否、フラグプロパティ
        /// </summary>
        public bool IsEditEnabled
        {
            get { return this.isEditEnabled; }
            set
            {
                this.isEditEnabled = value;
                this.OnPropertyChanged("IsEditEnabled");
            }
        }
        #endregion 公開プロパティ

        #region メソッド

        /// <summary>
        /// 波形表示用音声バッファ格納
        /// </summary>
        /// <param name="datas">音声データ</param>
        /// <param name="length">音声長</param>
        public void AddSoundDataBuffer(short[] datas, int length)
        {
            // Each sample is enqueued under a lock on the queue itself, the same lock that
            // BufferSoundDataWriting takes to dequeue.
            foreach (short data in datas)
            {
                lock (this.dataBuffer)
                {
                    this.dataBuffer.Enqueue(data);
                }
            }

            // A drain is posted to the chart's dispatcher only when no drain is running.
            // BufferSoundDataWriting sets isEmptyBuffer to false while it works and back to true
            // once the queue is empty, so a burst of calls shares one drain loop.
            if (this.isEmptyBuffer)
            {
                this.DataChart.Dispatcher.BeginInvoke(new Action(this.BufferSoundDataWriting));
            }
        }

        /// <summary>
        /// 録音の初期設定
        /// 録音ボタンによる音声表示のリセット
        /// </summary>
        public void DafaultRecordingWaveformSet()
        {
            // ダミーの波形で180秒分のブロックを作成する
            int shift = 4;
            // The shift turns the sampling rate into points per second: 22050 >> 3 and 44100 >> 4
            // both give 2756, so either rate gets about 2756 dummy points per second.
            if (SamplingRate == 22050)
                shift = 3;
            // 180 seconds of points plus the list view model's dummy blocks. For 22050 Hz, (22050
            // * 180) >> 3 gives 496125 points before the dummy blocks are added.
            int count = (((SamplingRate * 180) >> shift) + SoundListViewModel.DummyBlocks);
            int i;
            var skip = SoundListViewModel.Data;
            createSoundList = new SoundList();
            for (i = 0; i < count; i++)
            {
                // Each dummy point has amplitude 0 and a timestamp of i divided by points per
                // millisecond, stored as 100-ns ticks. With 2756 points per second, point 2756
                // sits at 1000 ms.
                createSoundList.Enqueue(new SoundData(new DateTime((long)(i / ((SamplingRate >> shift) / 1000d) * 10000d)), 0));
            }

            //表示内容をクリア
            TextCanvas.Children.Clear();
            SyncCanvas.Children.Clear();
            // Keeps only the first series (the wave line) and re-adds the cursor and range
            // overlays, so the chart again holds the three leading series that DrawTextSyncLines
            // and the overlay filters count on. If there is no first series, the method stops here
            // with the canvases already cleared.
            var line = DataChart.Series.FirstOrDefault();
            if (line == null) return;
            DataChart.Series.Clear();
            DataChart.Series.Add(line);
            DataChart.Series.Add(CursorLine);
            DataChart.Series.Add(RangeSelectLine);
            SoundListViewModel.Data = createSoundList;
            // Axis labels fall every 30 seconds of dummy points: 2756 * 30 = 82680 categories.
            DataChartXAxis.Interval = (this.SamplingRate >> shift) * 30d;
            createSoundList = null;
            // カーソル位置も移動。
            recordingCount = 0;
            // Recording restarts at index 0, and BufferSoundDataWriting advances recordingCount
            // from here.
            CursorLine.Value = recordingCount;
            this.FileName = string.Empty;
            this.CurrentTime = defaultTimeMillisecond;
            this.TotalTime = defaultTimeMillisecond;
            // Shows the whole 180-second buffer.
            ZoomBar.Range = new Infragistics.Controls.Range() { Minimum = 0, Maximum = 1 };
        }

        /// <summary>
        /// 音声表示
        /// </summary>
        /// <param name="audioTextList">文エレメントのリスト</param>
        public void SectionWaveformSet(List<TextElement> audioTextList)
        {
            // Full rebuild of the waveform from the phrase list. The mouse cursor is saved first
            // so that the finally block restores it on every path, early returns included.
            Cursor currentCursor = WindowStateManager.MainWindow.Cursor;
            try
            {
                WindowStateManager.MainWindow.Cursor = Cursors.Wait;

                // Stored before any early return, so the coordinate methods work on this list even
                // when no samples load.
                this.sectionAudioList = audioTextList;

                // カーソル位置も移動。
                this.recordingCount = 0;
                this.CurrentTime = defaultTimeMillisecond;
                this.TotalTime = defaultTimeMillisecond;

                // The old list is released and a collection is forced before the next list is
                // allocated with room for 5,000,000 points, so two large lists are not held at
                // once.
                this.SoundListViewModel.Data = null;
                this.TextCanvas.Children.Clear();
                this.createSoundList = null;
                // Replaces the fixed 30-second label interval set for recording with NaN.
                DataChartXAxis.Interval = double.NaN;
                GC.Collect();

                this.SoundListViewModel.Data = new SoundList();
                this.createSoundList = new SoundList(5000000);

                this.SyncCanvas.Children.Clear();

                // Any selected range, its saved start and end, and the mouse-down state are
                // dropped, because they are chart indexes into the data being replaced.
                this.SetVal_RangeShowing(false);
                this.saveStartRange = 0;
                this.saveEndRange = 0;
                this.SetVal_mousDown(false);

                // 現在地カーソル移動
                this.CursorLine.Value = this.recordingCount;

                // 現在開いているグラフ情報の取得
                var line = this.DataChart.Series.FirstOrDefault();
                // With no series on the chart, the method stops here and Data is left as an empty
                // list.
                if (line == null) return;

                // テキストが設定されていない場合は
                if (audioTextList == null || audioTextList.Count == 0)
                {
                    // No phrases: the empty list is shown and the ratio text is recomputed from
                    // it. SetReductionRatio then reports 0, because there are no points.
                    this.SoundListViewModel.Data = this.createSoundList;
                    this.FileName = string.Empty;
                    // グラフ全体の縮小比を求める
                    this.SetReductionRatio();
                    return;
                }

                // リンクしているファイルをひとまとまりにする
                List<TextElement> linkAudioList = CreateLinkAudioList(audioTextList);

                // 音声長の計算
                long wavLength = 0;
                // Merged runs let each stretch of contiguous audio in one file be read with a
                // single FileRead call. The total length set here drives the thinning factor
                // below.
                foreach (var audioText in linkAudioList)
                {
                    wavLength += audioText.VoiceLength;
                }

                // Base thinning keeps about 1002 points per second: 44100 / 44 and 22050 / 22 both
                // give 1002.3. Any rate other than 44100 gets 22.
                if (this.samplingRate == 44100)
                    this.cullNum = 44;
                else
                    this.cullNum = 22;

                this.cullChg = 0;
                // Above 1,200,000 in VoiceLength units, the factor grows in proportion, which
                // keeps the point count near the count at the limit. A total of 3,000,000 with
                // base 22 gives i = 2.5, so cullNum becomes 55. cullChg records that the enlarged
                // factor is in use, and FreasMoveWaveformSet compares against it later.
                if (wavLength > 1200 * 1000)
                {
                    double i = ((double)wavLength / (double)1200000);
                    int j = (int)((double)cullNum * i);
                    this.cullNum = j;

                    this.cullChg = 1;
                }

                // 音声ファイルの読み込み処理
                int index = 0;
                foreach (var audioText in linkAudioList)
                {
                    // Runs with zero length are skipped. A null result from FileRead, when the
                    // file cannot be opened, adds nothing.
                    if (audioText.VoiceLength > 0)
                    {
                        sbyte[] frqData = FileRead(audioText.Voice, audioText.VoiceOffset, audioText.VoiceLength);
                        if (frqData != null)
                        {
                            foreach (var sdata in frqData)
                            {
                                // Timestamp of a point: index * cullNum source samples at
                                // SamplingRate, turned into milliseconds and then into ticks. At
                                // 22050 Hz with cullNum 22, index 1000 lands at 1000 * 22 / 22.05
                                // ≈ 997.7 ms. The index keeps counting across runs, so the
                                // timeline is continuous over the whole section.
                                createSoundList.Enqueue(new SoundData(new DateTime((long)(index * cullNum / (this.SamplingRate / 1000.0) * 10000.0)), sdata));
                                index++;
                            }
                        }
                    }
                }

                // データがなければここで終了
                if (createSoundList.Count == 0)
                {
                    // Nothing could be read, so an empty list is shown, the file name is cleared
                    // and the ratio text is refreshed.
                    this.SoundListViewModel.Data = new SoundList();
                    this.FileName = string.Empty;
                    this.SetReductionRatio();
                    return;
                }

                // Drops the unused capacity of the 5,000,000-point list and collects before the
                // list is handed to the chart.
                this.createSoundList.TrimExcess();
                GC.Collect();

                // DrawTextSyncLines and SetWaveDataListCtrl below read Data.Count, so Data must be
                // assigned before they run.
                this.SoundListViewModel.Data = createSoundList;

                // グラフに線を引く
                this.DrawTextSyncLines(audioTextList);

                // DrawTextSyncLinesより後の位置じゃないとだめ
                SetWaveDataListCtrl(audioTextList);

                //2.1 行区切りした後の消える対策2 リストの記録された表示倍率で反映
                if (saveReductionRatio <= 0)
                {
                    //2.0 音声の長さが3分を超える時に表示範囲を計算する
                    if (this.SoundListViewModel.Data.Count / ((double)this.SamplingRate / (double)this.cullNum) > 180)
                    {
                        //サンプリング ÷ 縮小率 × 180 ÷ データ数 ＝ 最大表示率　を利用
                        double val = (((double)this.SamplingRate / (double)this.cullNum) * 180) / (double)this.SoundListViewModel.Data.Count;
                        // On a first load with no remembered ratio and more than 180 seconds of
                        // points, the window opens on the first 180 seconds. With 1002.27 points
                        // per second and 360000 points (about 359 s), Maximum = 1002.27 * 180 /
                        // 360000 ≈ 0.501.
                        this.ZoomBar.Range = new Infragistics.Controls.Range() { Minimum = 0, Maximum = val};

                    }
                    else
                    {
                        // 180 seconds or less: everything is shown.
                        this.ZoomBar.Range = new Infragistics.Controls.Range() { Minimum = 0, Maximum = 1 };
                    }
                }
                else
                {
                    // A ratio remembered by SetReductionRatio (source samples per pixel) is turned
                    // back into a range width, so the zoom level survives reloads. Width 1000 px,
                    // ratio 50, 100000 points and cullNum 22 give 50000 / 2200000 ≈ 0.0227, capped
                    // at 1. The range always restarts at 0.
                    double getdrs = DataChartXAxis.ActualWidth * this.saveReductionRatio;
                    int transDataLen = this.SoundListViewModel.Data.Count * this.cullNum;
                    double retmax = (getdrs / transDataLen);
                    if (retmax > 1)
                        retmax = 1;
                    ZoomBar.Range = new Infragistics.Controls.Range() { Minimum = 0, Maximum = retmax };
                }

                // グラフ全体の縮小比を求める
                this.SetReductionRatio();

                // グラフに音声ファイル名を設定する
                var tmp = audioTextList[0].Voice.Split('\\');
                // The file name is the text after the last backslash of the first phrase's Voice
                // path. A path without backslashes is shown whole.
                this.FileName = tmp[tmp.Length - 1];

                // TotalTimeにグラフの最大値をミリ秒単位で入れる
                this.TotalTime = this.SoundListViewModel.Data.ElementAt<SoundData>(this.SoundListViewModel.Data.Count - 1).Time.ToString(pty.Resources.SubWindowWaveformDisplayMillisecondFormat);
                // The phrase selected in the phrase list is brought into view. TotalTime above is
                // the last point's timestamp, so it follows the thinned timeline.
                string targetID = WindowStateManager.PhraseViewModel.SelectedPhraseID;
                // 選択中フレーズが波形の真ん中に来るように調整
                this.ShowingPhraseIdTextSyncCursor(targetID);

            }
            finally
            {
                // Restores the mouse cursor saved at entry, even when an exception or an early
                // return leaves the method.
                WindowStateManager.MainWindow.Cursor = currentCursor;
            }
        }

        public void FreasMoveWaveformSet(List<TextElement> audioTextList)
        {
            // Rebuild after phrases are reordered. Unlike SectionWaveformSet, it rearranges the
            // existing thinned samples in memory using the slices that SetWaveDataListCtrl
            // recorded, and rereads files only when thinning crosses the 1,200,000 limit in either
            // direction. Data is not emptied at this point, because its samples are copied below.
            Cursor currentCursor = WindowStateManager.MainWindow.Cursor;
            try
            {
                WindowStateManager.MainWindow.Cursor = Cursors.Wait;

                this.sectionAudioList = audioTextList;

                // カーソル位置も移動。
                this.recordingCount = 0;
                this.CurrentTime = defaultTimeMillisecond;
                this.TotalTime = defaultTimeMillisecond;

                this.TextCanvas.Children.Clear();
                this.createSoundList = null;
                DataChartXAxis.Interval = double.NaN;
                GC.Collect();

                // Fresh target list. The current Data is still intact here and serves as the
                // source for the rearrangement.
                this.createSoundList = new SoundList(5000000);


                // 現在地カーソル移動
                this.CursorLine.Value = this.recordingCount;

                // 現在開いているグラフ情報の取得
                var line = this.DataChart.Series.FirstOrDefault();
                if (line == null) return;

                // テキストが設定されていない場合は
                if (audioTextList == null || audioTextList.Count == 0)
                {
                    this.SoundListViewModel.Data = this.createSoundList;
                    this.FileName = string.Empty;
                    // グラフ全体の縮小比を求める
                    this.SetReductionRatio();
                    return;
                }

                // リンクしているファイルをひとまとまりにする
                List<TextElement> linkAudioList = CreateLinkAudioList(audioTextList);

                // 音声長の計算
                long wavLength = 0;
                foreach (var audioText in linkAudioList)
                {
                    wavLength += audioText.VoiceLength;
                }

                if (this.samplingRate == 44100)
                    this.cullNum = 44;
                else
                    this.cullNum = 22;

                // Set when the thinning regime flips, because the stored samples were then made
                // with a different kind of factor and cannot be reused.
                bool chgDrsFlag = false;

                if (wavLength > 1200 * 1000)
                {
                    double i = ((double)wavLength / (double)1200000);
                    int j = (int)((double)cullNum * i);
                    this.cullNum = j;

                    // Crossing upward from base thinning to the enlarged factor.
                    if (cullChg == 0)
                        chgDrsFlag = true;

                    this.cullChg = 1;
                }
                // 縮小中なのに規定以下の場合もチャート再同期
                else
                {
                    // Crossing downward from the enlarged factor back to base thinning.
                    if (cullChg == 1)
                        chgDrsFlag = true;
                    this.cullChg = 0;
                }


                // 現在の波形データ
                var orvalues = new SoundData[this.SoundListViewModel.Data.Count];
                // Snapshot of the current samples into an array, because Data is replaced next and
                // the slices index into the old order.
                this.SoundListViewModel.Data.CopyTo(orvalues, 0);

                // クリアして再度制作
                this.SoundListViewModel.Data = null;
                this.SoundListViewModel.Data = new SoundList();
                int index = 0;

                // 縮小が変わる時だけ、ファイルを参照し直す
                if (chgDrsFlag == false)
                {
                    // データを移動し直す処理
                    foreach (var audioText in audioTextList)
                    {
                        // For each phrase in the new order, its old slice is found by TextID. A
                        // phrase without a recorded slice adds no points, and copying stops at the
                        // end of the old array.
                        var fobj = this.wavedatalistctrls.Find(frs => frs.Fid == audioText.TextID);
                        if (fobj != null)
                        {
                            for (int cntX = 0; cntX < fobj.Datanum; cntX++)
                            {
                                if (fobj.LstIdx + cntX >= orvalues.Length)
                                {
                                    break;
                                }
                                // Only the amplitude is reused. The timestamp is recomputed from
                                // the new running index, so the timeline stays continuous in the
                                // new order.
                                createSoundList.Enqueue(new SoundData(new DateTime((long)(index * cullNum / (this.SamplingRate / 1000.0) * 10000.0)), orvalues[fobj.LstIdx + cntX].Wave));
                                index++;
                            }
                        }
                    }
                }
                else
                {
                    // 音声ファイルの読み込み処理
                    foreach (var audioText in linkAudioList)
                    {
                        if (audioText.VoiceLength > 0)
                        {
                            // The regime changed, so every merged run is reread with the new
                            // cullNum, the same way a full load does it.
                            sbyte[] frqData = FileRead(audioText.Voice, audioText.VoiceOffset, audioText.VoiceLength);
                            if (frqData != null)
                            {
                                foreach (var sdata in frqData)
                                {
                                    createSoundList.Enqueue(new SoundData(new DateTime((long)(index * cullNum / (this.SamplingRate / 1000.0) * 10000.0)), sdata));
                                    index++;
                                }
                            }
                        }
                    }
                }

                // データがなければここで終了
                if (createSoundList.Count == 0)
                {
                    this.SoundListViewModel.Data = new SoundList();
                    this.FileName = string.Empty;
                    this.SetReductionRatio();
                    return;
                }
                

                this.createSoundList.TrimExcess();
                GC.Collect();

                // Assigned before the lines and slices are rebuilt, since both read Data.Count.
                // The new slices then describe the rearranged order for the next move.
                this.SoundListViewModel.Data = createSoundList;

                // グラフに線を引く
                this.DrawTextSyncLines(audioTextList);

                // DrawTextSyncLinesより後の位置じゃないとだめ
                SetWaveDataListCtrl(audioTextList);

                //2.1 行区切りした後の消える対策2 リストの記録された表示倍率で反映
                if (saveReductionRatio <= 0)
                {
                    //2.0 音声の長さが3分を超える時に表示範囲を計算する
                    if (this.SoundListViewModel.Data.Count / ((double)this.SamplingRate / (double)this.cullNum) > 180)
                    {
                        //サンプリング ÷ 縮小率 × 180 ÷ データ数 ＝ 最大表示率　を利用
                        double val = (((double)this.SamplingRate / (double)this.cullNum) * 180) / (double)this.SoundListViewModel.Data.Count;
                        this.ZoomBar.Range = new Infragistics.Controls.Range() { Minimum = 0, Maximum = val };

                    }
                    else
                    {
                        this.ZoomBar.Range = new Infragistics.Controls.Range() { Minimum = 0, Maximum = 1 };
                    }
                }
                else
                {
                    // Same zoom restoration as a full load: the remembered samples-per-pixel ratio
                    // becomes a range width starting at 0.
                    double getdrs = DataChartXAxis.ActualWidth * this.saveReductionRatio;
                    int transDataLen = this.SoundListViewModel.Data.Count * this.cullNum;
                    double retmax = (getdrs / transDataLen);
                    if (retmax > 1)
                        retmax = 1;
                    ZoomBar.Range = new Infragistics.Controls.Range() { Minimum = 0, Maximum = retmax };
                }

                // グラフ全体の縮小比を求める
                this.SetReductionRatio();

                // グラフに音声ファイル名を設定する
                var tmp = audioTextList[0].Voice.Split('\\');
                this.FileName = tmp[tmp.Length - 1];

                // TotalTimeにグラフの最大値をミリ秒単位で入れる
                this.TotalTime = this.SoundListViewModel.Data.ElementAt<SoundData>(this.SoundListViewModel.Data.Count - 1).Time.ToString(pty.Resources.SubWindowWaveformDisplayMillisecondFormat);

                // 選択中フレーズが波形の真ん中に来るように調整
                string targetID = WindowStateManager.PhraseViewModel.SelectedPhraseID;
                // Brings the selected phrase's sync line into view after the rebuild.
                this.ShowingPhraseIdTextSyncCursor(targetID);
            }
            finally
            {
                // Restores the saved mouse cursor on every exit path.
                WindowStateManager.MainWindow.Cursor = currentCursor;
            }
        }

        public void FreasMeargeDevideWaveformSet(List<TextElement> audioTextList)
        {
            // Rebuild after phrases are merged or split. The audio itself is unchanged, so every
            // existing sample is kept in its current order and only the timestamps and sync lines
            // are recomputed. No file is read, and cullChg keeps its previous value.
            Cursor currentCursor = WindowStateManager.MainWindow.Cursor;
            try
            {
                WindowStateManager.MainWindow.Cursor = Cursors.Wait;

                this.sectionAudioList = audioTextList;

                // カーソル位置も移動。
                this.recordingCount = 0;
                this.CurrentTime = defaultTimeMillisecond;
                this.TotalTime = defaultTimeMillisecond;

                this.TextCanvas.Children.Clear();
                this.createSoundList = null;
                DataChartXAxis.Interval = double.NaN;
                GC.Collect();

                this.createSoundList = new SoundList(5000000);


                // 現在地カーソル移動
                this.CursorLine.Value = this.recordingCount;

                // 現在開いているグラフ情報の取得
                var line = this.DataChart.Series.FirstOrDefault();
                if (line == null) return;

                // テキストが設定されていない場合は
                if (audioTextList == null || audioTextList.Count == 0)
                {
                    this.SoundListViewModel.Data = this.createSoundList;
                    this.FileName = string.Empty;
                    // グラフ全体の縮小比を求める
                    this.SetReductionRatio();
                    return;
                }

                // リンクしているファイルをひとまとまりにする
                List<TextElement> linkAudioList = CreateLinkAudioList(audioTextList);

                // 音声長の計算
                long wavLength = 0;
                foreach (var audioText in linkAudioList)
                {
                    wavLength += audioText.VoiceLength;
                }

                if (this.samplingRate == 44100)
                    this.cullNum = 44;
                else
                    this.cullNum = 22;

                // cullNum is still recomputed from the total length, so the new timestamps,
                // sync-line positions and slices use the current factor. The sample values
                // themselves were thinned with the previous factor.
                if (wavLength > 1200 * 1000)
                {
                    double i = ((double)wavLength / (double)1200000);
                    int j = (int)((double)cullNum * i);
                    this.cullNum = j;
                }

                // 現在の波形データ
                var orvalues = new SoundData[this.SoundListViewModel.Data.Count];
                // Snapshot of the current samples before Data is replaced.
                this.SoundListViewModel.Data.CopyTo(orvalues, 0);

                // クリアして再度制作
                this.SoundListViewModel.Data = null;
                this.SoundListViewModel.Data = new SoundList();
                int index = 0;
                // 元の波形のデータを移動し直す処理 
                for (int cnt = 0; cnt < orvalues.Length; cnt++)
                {
                    // Every old amplitude is copied in order and restamped from its index. With
                    // cullNum 22 at 22050 Hz, copied point 2205 gets 2205 * 22 / 22.05 = 2200 ms.
                    createSoundList.Enqueue(new SoundData(new DateTime((long)(index * cullNum / (this.SamplingRate / 1000.0) * 10000.0)), orvalues[cnt].Wave));
                    index++;
                }

                // データがなければここで終了
                if (createSoundList.Count == 0)
                {
                    this.SoundListViewModel.Data = new SoundList();
                    this.FileName = string.Empty;
                    this.SetReductionRatio();
                    return;
                }


                this.createSoundList.TrimExcess();
                GC.Collect();

                // Assigned before the lines and slices are rebuilt, since both depend on
                // Data.Count.
                this.SoundListViewModel.Data = createSoundList;

                // グラフに線を引く
                this.DrawTextSyncLines(audioTextList);

                // DrawTextSyncLinesより後の位置じゃないとだめ
                SetWaveDataListCtrl(audioTextList);

                //2.1 行区切りした後の消える対策2 リストの記録された表示倍率で反映
                if (saveReductionRatio <= 0)
                {
                    //2.0 音声の長さが3分を超える時に表示範囲を計算する
                    if (this.SoundListViewModel.Data.Count / ((double)this.SamplingRate / (double)this.cullNum) > 180)
                    {
                        //サンプリング ÷ 縮小率 × 180 ÷ データ数 ＝ 最大表示率　を利用
                        double val = (((double)this.SamplingRate / (double)this.cullNum) * 180) / (double)this.SoundListViewModel.Data.Count;
                        this.ZoomBar.Range = new Infragistics.Controls.Range() { Minimum = 0, Maximum = val };

                    }
                    else
                    {
                        this.ZoomBar.Range = new Infragistics.Controls.Range() { Minimum = 0, Maximum = 1 };
                    }
                }
                else
                {
                    // The remembered samples-per-pixel ratio becomes the range width again,
                    // starting at 0 and capped at 1.
                    double getdrs = DataChartXAxis.ActualWidth * this.saveReductionRatio;
                    int transDataLen = this.SoundListViewModel.Data.Count * this.cullNum;
                    double retmax = (getdrs / transDataLen);
                    if (retmax > 1)
                        retmax = 1;
                    ZoomBar.Range = new Infragistics.Controls.Range() { Minimum = 0, Maximum = retmax };
                }

                // グラフ全体の縮小比を求める
                this.SetReductionRatio();

                // グラフに音声ファイル名を設定する
                var tmp = audioTextList[0].Voice.Split('\\');
                this.FileName = tmp[tmp.Length - 1];

                // TotalTimeにグラフの最大値をミリ秒単位で入れる
                this.TotalTime = this.SoundListViewModel.Data.ElementAt<SoundData>(this.SoundListViewModel.Data.Count - 1).Time.ToString(pty.Resources.SubWindowWaveformDisplayMillisecondFormat);

                // 選択中フレーズが波形の真ん中に来るように調整
                string targetID = WindowStateManager.PhraseViewModel.SelectedPhraseID;
                // Brings the selected phrase's sync line into view.
                this.ShowingPhraseIdTextSyncCursor(targetID);
            }
            finally
            {
                // Restores the saved mouse cursor on every exit path.
                WindowStateManager.MainWindow.Cursor = currentCursor;
            }
        }

        /// <summary>
        /// 連続する音声のリンク処理
        /// オフセットとファイル名の一致
        /// </summary>
        /// <param name="audioTextList">文章エレメントのリスト</param>
        /// <returns>リンク済み文章エレメントのリスト</returns>
        public List<TextElement> CreateLinkAudioList(List<TextElement> audioTextList)
        {
            // Also overwrites sectionAudioList with the input, so calling this changes which list
            // the coordinate methods use.
            this.sectionAudioList = audioTextList;
            List<TextElement> linkAudioList = new List<TextElement>();
            if (audioTextList == null || audioTextList.Count == 0)
            {
                return linkAudioList;
            }

            // Each new run starts from a Clone of its first element, and later contiguous elements
            // only grow that clone's VoiceLength.
            linkAudioList.Add((TextElement)audioTextList[0].Clone());

            int index = 0;
            for (int i = 1; i < audioTextList.Count; i++)
            {
                // Elements join when the file matches and the element begins where the run ends.
                // A(f, 0, 500), B(f, 500, 300) and C(f, 900, 100) give the runs (f, 0, 800) and
                // (f, 900, 100). Voice is compared with Equals, so a null Voice on the run throws
                // NullReferenceException.
                if (linkAudioList[index].Voice.Equals(audioTextList[i].Voice)
                    && linkAudioList[index].VoiceOffset + linkAudioList[index].VoiceLength == audioTextList[i].VoiceOffset)
                {
                    linkAudioList[index].VoiceLength = linkAudioList[index].VoiceLength + audioTextList[i].VoiceLength;
                }
                else
                {
                    linkAudioList.Add((TextElement)audioTextList[i].Clone());
                    index++;
                }
            }

            return linkAudioList;
        }

        /// <summary>
        /// テキストシンク位置変更時の音声エレメント処理
        /// </summary>
        /// <param name="targetAudioIndex">ターゲットとなる音声エレメントのインデックス</param>
        /// <param name="movedWidth">動かした距離</param>
        /// <returns>処理正常時0、エラー発生時は負の値</returns>
        public int TextSyncCursorMovedAudioSet(int targetAudioIndex, double movedWidth)
        {
            // Returns -1 for the first element, which has no previous element to borrow from; -2
            // with no loaded list; -3 when the two elements are not contiguous in one file; and 0
            // after a move.
            if (targetAudioIndex == 0)
            {
                return -1;
            }

            if (sectionAudioList == null || sectionAudioList.Count == 0)
            {
                return -2;
            }

            // Converts chart points to milliseconds: points * 1000 / SamplingRate * cullNum.
            // Moving 100 points at 22050 Hz with cullNum 22 gives about 99.8, truncated to 99.
            long frt = (long)(movedWidth * 1000 / (double)this.SamplingRate * this.cullNum);

            //前の音声と同じファイルかつ連続したオフセットでなければ、TextSyncCursorが動かせない
            TextElement prevAudio = sectionAudioList[targetAudioIndex - 1];
            TextElement targetAudio = sectionAudioList[targetAudioIndex];
            if (!targetAudio.Voice.Equals(prevAudio.Voice)
                || targetAudio.VoiceOffset != prevAudio.VoiceOffset + prevAudio.VoiceLength)
            {
                return -3;
            }

            // 対象フレーズをリスト上で選択する
            PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;
            int selectIndex = 0;
            // Searches the phrase list for the item with the same SyncID. If none matches, index 0
            // is selected.
            for (int i = 0; i < phraseViewModel.ListViewControl.Items.Count; i++)
            {
                PhraseViewModel.ViewModelItem item = (PhraseViewModel.ViewModelItem)phraseViewModel.ListViewControl.Items[i];
                if (sectionAudioList[targetAudioIndex].SyncID.Equals(item.Model.SyncID))
                {
                    selectIndex = i;
                    break;
                }
            }

            // 表示範囲を保持したままフレーズ先頭を移動する
            Infragistics.Controls.Range saveRange = ZoomBar.Range;
            // The zoom range was saved before this and is put back after MovePhraseTopCommand, so
            // the visible range after the command is the one the user had.
            phraseViewModel.ListViewControl.SelectedIndex = selectIndex;
            // The command receives the shift in milliseconds as a string.
            PhraseCommands.MovePhraseTopCommand.Execute(frt.ToString());
            ZoomBar.Range = saveRange;

            return 0;
        }

        /// <summary>
        /// 指定したフレーズが波形の表示範囲に入るように表示位置を調整する
        /// </summary>
        /// <param name="phraseId">フレーズのID</param>
        public void ShowingPhraseIdTextSyncCursor(string phraseId)
        {
            // Returns without moving the view when text-sync tracking is off or no phrases are
            // loaded.
            if (!IsShowingTextSyncCursorMove)
            {
                return;
            }

            if (sectionAudioList == null || sectionAudioList.Count == 0)
            {
                return;
            }

            // 画面範囲内に指定したPhraseIdが含まれるか見る
            int start = (int)(SoundListViewModel.Data.Count * ZoomBar.Range.Minimum);
            // Visible window in point indexes, taken from the zoom fractions: 100000 points with
            // range 0.2–0.3 give 20000 to 30000.
            int end = (int)(SoundListViewModel.Data.Count * ZoomBar.Range.Maximum);

            if (this.DataChart.Series.FirstOrDefault() == null)
            {
                return;
            }

            //文章エレメントリスト
            var collection = this.DataChart.Series.OfType<ValueOverlay>().ToList();
            // The first two ValueOverlays are the current-position and range lines. Once they are
            // removed, overlay i is the sync line of sectionAudioList[i]. With only those two
            // present, there is nothing to scroll to.
            if (collection.Count <= 2) return;
            collection.RemoveRange(0, 2);

            // 表示範囲内にあれば何もしない
            var selectTypes = ShowingLineSearch(collection, start, end);
            // If the phrase's line is already inside the window, the view is left alone.
            foreach (var index in selectTypes)
            {
                if (phraseId.Equals(sectionAudioList[index].SyncID))
                {
                    return;
                }
            }

            // 必要な文章範囲のリストを算出
            int pos = 0;
            foreach (var n in sectionAudioList)
            {
                if (phraseId.Equals(n.SyncID))
                {
                    break;
                }
                pos++;
            }

            // For an unknown phrase id, pos ends at the list count and nothing moves.
            if (sectionAudioList.Count <= pos)
            {
                return;
            }

            // Computes the shift, in zoom fractions, that puts the phrase's line at the window's
            // left edge, clamped so Maximum stays at most 1. With 100000 points and range 0.2–0.3,
            // a line at 50000 gives 0.3 and the range becomes 0.5–0.6. A line at 95000 gives 0.75,
            // trimmed by 0.05 to 0.7, so the range becomes 0.9–1.0.
            double nowviewpos = (collection[pos].Value / this.SoundListViewModel.Data.Count) - ZoomBar.Range.Minimum;
            if ((ZoomBar.Range.Maximum + nowviewpos) > 1)
            {
                nowviewpos -= ((ZoomBar.Range.Maximum + nowviewpos) - 1);
            }

            double min = ZoomBar.Range.Minimum;
            double max = ZoomBar.Range.Maximum;
            ZoomBar.Range = new Range() { Minimum = (min + nowviewpos), Maximum = (max + nowviewpos) };
        }

        /// <summary>
        /// 再生中フレーズとセクション先頭からのオフセットを更新する
        /// </summary>
        /// <param name="phraseId">フレーズのID</param>
        public void UpdatePlayingPhrase(string phraseId)
        {
            if (sectionAudioList == null || sectionAudioList.Count == 0)
            {
                return;
            }

            this.playingAudio = null;
            this.sectionOffset = 0;
            // Adds up the VoiceLength of every element before the phrase. If the phrase is not
            // found, playingAudio stays null and the offset covers the whole section.
            foreach (var audio in sectionAudioList)
            {
                if (phraseId.Equals(audio.SyncID))
                {
                    this.playingAudio = audio;
                    break;
                }
                this.sectionOffset += audio.VoiceLength;
            }
            // Kept in milliseconds divided by cullNum, the unit UpdateElapsedTime uses when it
            // adds elapsed time. Phrases of 4000 and 400 before it, with cullNum 22, give 4400 /
            // 22 = 200.
            this.sectionOffset /= this.cullNum;
        }

        /// <summary>
        /// 再生経過時間から現在地カーソルと現在時間を更新する
        /// </summary>
        /// <param name="time">経過時間</param>
        public void UpdateElapsedTime(int time)
        {
            if (this.IsPlaying)
            {
                // Elapsed milliseconds are brought into the unit of sectionOffset by integer
                // division, so remainders below cullNum ms are dropped.
                time /= this.cullNum;
                // Back to a chart index: at 22050 Hz, elapsed 2200 ms (100 after division) plus
                // offset 200 gives 22.05 * 300 = 6615.
                double point = this.SamplingRate / 1000.0 * (time + this.sectionOffset);
                // Scroll runs before the cursor moves, so the cursor lands inside the visible
                // window.
                this.Scroll(point);
                CursorLine.Value = point;

                // Inside the data, the time label is the timestamp of that point.
                if (this.SoundListViewModel.Data.Count != 0 && this.SoundListViewModel.Data.Count > point)
                {
                    this.CurrentTime = this.SoundListViewModel.Data.ElementAt((int)CursorLine.Value).Time.ToString(pty.Resources.SubWindowWaveformDisplayMillisecondFormat);
                    return;
                }

                // Past the end of the data, the label shows the time at the playing phrase's sync
                // line. If the playing phrase is the last one, the final point's time is used
                // instead.
                if (this.playingAudio != null)
                {
                    var collection = this.DataChart.Series.OfType<ValueOverlay>().ToList();
                    if (collection.Count <= 2) return;
                    collection.RemoveRange(0, 2);

                    double lineValue = 0;
                    int lineIndex = 0;
                    foreach (var audio in sectionAudioList)
                    {
                        lineValue = collection[lineIndex].Value;
                        lineIndex++;
                        if (this.playingAudio.SyncID.Equals(audio.SyncID))
                        {
                            break;
                        }
                    }

                    if (lineIndex != collection.Count)
                    {
                        // Converts an index to ticks: value divided by points per millisecond,
                        // times 10000.
                        DateTime lineTime = new DateTime((long)(lineValue / (this.SamplingRate / 1000.0) * 10000.0));
                        this.CurrentTime = lineTime.ToString(pty.Resources.SubWindowWaveformDisplayMillisecondFormat);
                        return;
                    }

                    if (this.SoundListViewModel.Data.Count != 0)
                    {
                        this.CurrentTime = this.SoundListViewModel.Data.ElementAt(this.SoundListViewModel.Data.Count - 1).Time.ToString(pty.Resources.SubWindowWaveformDisplayMillisecondFormat);
                    }
                }
            }
            else if (this.SoundListViewModel.Data.Count != 0)
            {
                // When not playing, the label shows the total length.
                this.CurrentTime = this.SoundListViewModel.Data.ElementAt(this.SoundListViewModel.Data.Count - 1).Time.ToString(pty.Resources.SubWindowWaveformDisplayMillisecondFormat);
            }
        }

        /// <summary>
        /// 指定位置が表示範囲外なら表示範囲を移動する
        /// </summary>
        /// <param name="currentIndex">表示したい位置</param>
        public void Scroll(double currentIndex)
        {
            // Visible window in points, taken from the zoom fractions. Nothing changes while the
            // index is inside it.
            double viewStart = SoundListViewModel.Data.Count * ZoomBar.Range.Minimum;
            double viewEnd = SoundListViewModel.Data.Count * ZoomBar.Range.Maximum;
            if (!(viewStart <= currentIndex && currentIndex <= viewEnd))
            {
                // The window keeps its width and starts at the index. With 10000 points and range
                // 0–0.1, index 1500 gives 0.15–0.25. Index 9800 would give 0.98–1.08, so it is
                // pulled back to 0.9–1.0.
                double width = ZoomBar.Range.Maximum - ZoomBar.Range.Minimum;
                double newMinimum = currentIndex / SoundListViewModel.Data.Count;
                if (viewEnd < currentIndex)
                {
                    if (newMinimum + width > 1)
                    {
                        newMinimum = 1 - width;
                    }
                }
                else if (newMinimum < 0)
                {
                    // A negative index clamps the window to the start.
                    newMinimum = 0;
                }
                double newMaximum = newMinimum + width;
                ZoomBar.Range = new Infragistics.Controls.Range() { Minimum = newMinimum, Maximum = newMaximum };
            }
        }

        /// <summary>
        /// 停止中に選択フレーズが変わった場合、範囲選択をクリアする
        /// </summary>
        public void ClearRangeSetData()
        {
            // Acts only while playback is stopped and a phrase is selected.
            if (PlaySoundSingleton.Instance.PlayStatus == PlaySoundSingleton.PLAY_STATUS.Stop
                && WindowStateManager.PhraseViewModel.SelectedItem != null)
            {
                TextElement selected = (TextElement)WindowStateManager.PhraseViewModel.SelectedItem.Model;
                // The range survives only when the selected phrase is the one SelectPhraseChange
                // last stored. Otherwise the range line is hidden by setting its thickness to
                // zero, and both time labels reset.
                if (this.saveRangeStartPhraseId == string.Empty || selected.SyncID != this.saveRangeStartPhraseId)
                {
                    this.RangeSelectLine.Value = 0;
                    this.RangeSelectLine.Thickness = 0;
                    this.SetVal_RangeShowing(false);
                    string zeroTime = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}", 0, 0, 0, 0);
                    this.SelectTime = zeroTime;
                    this.EndTime = zeroTime;
                }
            }
        }

        /// <summary>
        /// 現在地カーソルを選択中フレーズの先頭に移動する
        /// </summary>
        public void SetCursorPointPhraseTop()
        {
            if (!IsShowingTextSyncCursorMove)
            {
                return;
            }

            if (sectionAudioList == null || sectionAudioList.Count == 0)
            {
                return;
            }

            if (WindowStateManager.PhraseViewModel.SelectedItem == null)
            {
                return;
            }

            TextElement selected = (TextElement)WindowStateManager.PhraseViewModel.SelectedItem.Model;
            long gap = 0;
            // Sums the VoiceLength of phrases before the selected one, which gives the phrase's
            // start in section milliseconds. If the phrase is not found, the sum covers the whole
            // section, the point lands at the data end, and no time label is set.
            foreach (var audio in sectionAudioList)
            {
                if (audio.SyncID.Equals(selected.SyncID))
                {
                    break;
                }
                gap += audio.VoiceLength;
            }

            // The cursor is left alone while a range is shown or recording runs, so neither is
            // overwritten.
            if (!this.rangeShowing && !this.IsRecording)
            {
                // Milliseconds to chart index: gap 3000 at 22050 Hz with cullNum 22 gives 22.05 *
                // 3000 / 22 ≈ 3006.8. The range start and end collapse onto that point.
                double point = this.SamplingRate / 1000.0 * gap / this.cullNum;
                CursorLine.Value = point;
                this.saveStartRange = point;
                this.saveEndRange = point;
                if (0 <= point && point < this.SoundListViewModel.Data.Count)
                {
                    this.CurrentTime = this.SoundListViewModel.Data.ElementAt((int)point).Time.ToString(pty.Resources.SubWindowWaveformDisplayMillisecondFormat);
                }
            }

            // The file name follows the selected phrase even when the cursor is not moved.
            var tmp = selected.Voice.Split('\\');
            this.FileName = tmp[tmp.Length - 1];
        }

        /// <summary>
        /// 縮小表示率
        /// </summary>
        /// <param name="maximum">ズームバーの右端</param>
        /// <param name="minimum">ズームバーの左端</param>
        /// <returns></returns>
        public double PreCalcReductionRatio(double maximum, double minimum)
        {
            // Predicts the samples-per-pixel ratio for a proposed zoom. When it would drop below
            // one source sample per pixel, the range is widened to exactly one per pixel from the
            // given minimum. With 1000 points, cullNum 22 (22000 samples), a 1100 px width and a
            // span of 0.02, the ratio is 0.4, so the span becomes 1100 / 22000 = 0.05 and the
            // result is minimum + 0.05.
            int transDataLen = this.SoundListViewModel.Data.Count * this.cullNum;
            double actualWidth = DataChartXAxis.ActualWidth;
            double diff = maximum - minimum;
            int newReductionRatio = (int)(transDataLen * diff / actualWidth);
            if (newReductionRatio < 1)
            {
                newReductionRatio = 1;
                diff = actualWidth * newReductionRatio / transDataLen;
                // 最大値はグラフの移動範囲制限のため、移動した結果を使う
                maximum = minimum + diff;
            }

            // Returned unchanged when the zoom is coarse enough, and used by the caller as the new
            // right edge.
            return maximum;
        }

        /// <summary>
        /// グラフ上に表示するサンプル数(グラフ表示の細かさ)
        /// と全体の長さから画面上に表示しているグラフの実倍率を
        /// 計算しタイトルバーに表示する
        /// </summary>
        public void SetReductionRatio()
        {
            // データがない状態で呼び出された時はなにもしない
            if (this.SoundListViewModel == null)
            {
                return;
            }
            
            // Ratio of source samples to axis pixels in the visible window: 100000 points *
            // cullNum 22 over a span of 0.5 on 1100 px gives 1100000 / 1100 = 1000.
            int transDataLen = SoundListViewModel.Data.Count * cullNum;
            double actualWidth = this.DataChartXAxis.ActualWidth;

            double maximum = ZoomBar.Range.Maximum;
            double minimum = ZoomBar.Range.Minimum;
            double diff = maximum - minimum;
            double useElements = transDataLen * diff;
            int newReductionRatio = (int)(useElements / actualWidth);
            // At least 1 when data exists; with no data it stays 0.
            if (newReductionRatio < 1 && transDataLen > 0)
            {
                newReductionRatio = 1;
            }

            // The title shows the whole-number ratio. The unrounded ratio is kept in
            // saveReductionRatio below, except while recording or with no data, so later loads
            // restore the same zoom.
            this.ReductionRatio = pty.Resources.SubWindowWaveformReductionRatioString
                + newReductionRatio.ToString();

            // Scroll steps follow the window: a page is one full window and a small step is half
            // of one.
            this.ZoomBar.LargeChange = diff;
            this.ZoomBar.SmallChange = diff / 2;

            //2.1 行区切りした後の消える対策
            if (newReductionRatio != 0 && !IsRecording)
                saveReductionRatio = useElements / actualWidth;
        }

        /// <summary>
        /// 再生カーソル位置から音声を再生する時
        /// 再生カーソル位置を本音声ファイルの時間に置き換える。
        /// </summary>
        /// <returns>対象の音声ファイルの時間</returns>
        public long GetCurrentPlayStartPointTime()
        {
            PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;

            // Returns 0 until UpdatePlayingPhrase has found a phrase.
            if (playingAudio == null)
            {
                return 0;
            }

            //2.1 ここを再生開始ポイント対策ポイントに使う
            long dat = (long)((CursorLine.Value * 1000 / (double)this.SamplingRate) * this.cullNum);
            // The cursor, converted to section milliseconds and then into the ms/cullNum unit of
            // sectionOffset.
            dat /= this.cullNum;
            long ret = ((TextElement)phraseViewModel.SelectedItem.Model).VoiceOffset;
            long gap = dat - (sectionOffset);
            // At 22050 Hz with cullNum 22, cursor 6615 is 6600 ms, or 300 units. With
            // sectionOffset 200, the gap is 100 and the result is VoiceOffset + 2200 ms.
            ret += ((gap) * this.cullNum);
            // sectionOffset moves to the cursor, so an immediate second call finds a gap of 0 and
            // returns VoiceOffset.
            sectionOffset += gap;

            return ret;
        }

        /// <summary>
        /// 文ごとの波形データ上の開始位置と件数を設定する
        /// </summary>
        /// <param name="audioList">文章エレメントのリスト</param>
        public void SetWaveDataListCtrl(List<TextElement> audioList)
        {
            // 他の処理が入った場合はクリア
            this.wavedatalistctrls.Clear();
            // Must run after Data is assigned, because the last slice takes every remaining point
            // up to Data.Count.
            long gap = 0;
            for (int i = 0; i < audioList.Count; i++)
            {
                //前の文の時間を計算
                double tmpTime = this.SamplingRate / 1000.0 * gap / this.cullNum;

                WaveDataListCtrl tmp = new WaveDataListCtrl();
                // Slices are keyed by TextID, which FreasMoveWaveformSet matches against the
                // reordered list.
                tmp.Fid = audioList[i].TextID;

                //波形の指定位置から
                tmp.LstIdx = (int)tmpTime;

                //リストの最後だったら全体データ指定
                if (i == audioList.Count - 1)
                {
                    // The final slice absorbs any remainder left by truncation.
                    tmp.Datanum = soundListViewModel.Data.Count - tmp.LstIdx;
                }
                else
                {
                    //現在の文の時間を計算して波形の全体で指定
                    double tmpnumtime = this.SamplingRate / 1000.0 * (gap + audioList[i].VoiceLength) / this.cullNum;
                    // For lengths 1000 and 2000 at 22050 Hz with cullNum 22, slice 0 starts at
                    // index 0 with (int)1002.3 - 0 = 1002 points, and slice 1 starts at 1002.
                    tmp.Datanum = (int)tmpnumtime - tmp.LstIdx;
                }

                this.wavedatalistctrls.Add(tmp);
                gap += audioList[i].VoiceLength;
            }
        }

        /// <summary>
        /// 押下されたポイントが含まれるフレーズの位置情報を返す関数
        /// </summary>
        /// <param name="pointX">指定するポイント</param>
        /// <param name="phraseId">フレーズのID</param>
        /// <param name="offsetPlus">再生位置を本音声の時間で移動させるか</param>
        /// <returns></returns>
        public long GetSelectPointPhraseTime(double pointX, string phraseId, bool offsetPlus = false)
        {

            // 波形の位置情報をオフセット位置に置き換え。
            long ret = 0;
            // baseTime accumulates the VoiceLength of earlier phrases, which gives the phrase's
            // start in section milliseconds.
            long baseTime = 0;

            long count = 0;
            foreach (var audio in sectionAudioList)
            {
                if (phraseId.Equals(audio.SyncID))
                {
                    // count is the point's milliseconds minus the phrase start. Point 3006.8 at
                    // 22050 Hz with cullNum 22 is 3000 ms; with baseTime 1000 that is 2000 ms into
                    // the phrase, returned as offset + 2000.
                    var offset = audio.VoiceOffset;

                    // ポイントとオフセットから、差分は再生時間を計算する
                    count = (long)(((pointX * 1000 / (double)this.SamplingRate) * this.cullNum) - baseTime);

                    // ポイントの位置が手前にある場合はオフセットを割り当て
                    if (count < 0)
                    {
                        // A point before the phrase start maps to the phrase's own offset.
                        return offset;
                    }

                    ret = offset + count;

                    break;
                }

                baseTime += audio.VoiceLength;
            }

            // 再生中にズームを動かしたとき再生している音声ファイルと違うファイルを
            // 再生し始めないように戻し処理
            if (offsetPlus)
            {
                // With offsetPlus, count is added to sectionOffset, and callers pass true for a
                // range start. If the phrase is not found, count and the result are both 0.
                this.sectionOffset += count;
            }

            return ret;
        }

        /// <summary>
        /// 範囲選択開始位置取得
        /// </summary>
        public double GetRangeStartPoint()
        {
            return saveStartRange;
        }

        public void SetVal_saveStartRange(double value)
        {
            saveStartRange = value;
        }

        /// <summary>
        /// 範囲選択終了位置取得
        /// </summary>
        public double GetRangeEndPoint()
        {
            return saveEndRange;
        }

        public void SetVal_saveEndRange(double value)
        {
            saveEndRange = value;
        }

        /// <summary>
        /// 範囲選択線位置の時間
        /// </summary>
        /// <returns>範囲選択線位置の本音声の時間</returns>
        public long GetRangeCenterPoint()
        {
            // 再生中の音声ウィジェットデータオブジェクトを取りたいのでここでTargetID取得
            PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;
            // Returns 0 until a playing phrase is known.
            if (playingAudio == null)
            {
                return 0;
            }

            // Converts the range-line index to section milliseconds, then to ms/cullNum units
            // measured from the playing phrase start held in sectionOffset.
            double dat = (this.RangeSelectLine.Value * 1000 / this.SamplingRate) * this.cullNum;
            long size = ((TextElement)phraseViewModel.SelectedItem.Model).VoiceLength;
            long ret = (long)(dat / this.cullNum) - this.sectionOffset;

            // Outside the selected phrase's VoiceLength, before or after it, the result is 0.
            // Otherwise the offset within the phrase is returned in milliseconds, rounded down to
            // a multiple of cullNum: 100 units with cullNum 22 give 2200.
            if (ret < 0 || size < ret * cullNum)
            {
                // 完全にフレーズ外にある場合
                return 0;
            }

            return ret * cullNum;
        }

        /// <summary>
        /// 範囲選択状態フラグ設定
        /// </summary>
        public void SetVal_RangeShowing(bool value)
        {
            rangeShowing = value;
        }

        /// <summary>
        /// 範囲選択状態フラグ返却
        /// </summary>
        /// <returns></returns>
        public bool GetVal_RangeShowing()
        {
            return rangeShowing;
        }

        /// <summary>
        /// マウス押下中フラグ設定
        /// </summary>
        public void SetVal_mousDown(bool value)
        {
            mousDown = value;
        }

        /// <summary>
        /// マウス押下中フラグ返却
        /// </summary>
        /// <returns></returns>
        public bool GetVal_mousDown()
        {
            return mousDown;
        }

        /// <summary>
        /// フレーズコピー処理
        /// フレーズ単位でクリップボードにコピー
        /// </summary>
        /// <param name="syncID">選択中フレーズのsyncID</param>
        public void PhraseCopy(string syncID)
        {
            // Copies the phrase's audio reference plus a thinned preview of its samples. The
            // sampling rate and channel count go along, so GetClipboardData can refuse a paste
            // into audio of a different format.
            AudioElement orgAudio = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(syncID);

            // Refreshes playingAudio and sectionOffset for this phrase.
            this.UpdatePlayingPhrase(syncID);

            sbyte[] waveformData = FileRead(orgAudio.AudioPath, orgAudio.MillsBegin, orgAudio.Length);


            ClipWaveformData copyData = new ClipWaveformData();
            copyData.WaveformData = waveformData;
            copyData.AudioPath = orgAudio.AudioPath;
            copyData.Offset = orgAudio.MillsBegin;
            copyData.Length = orgAudio.Length;

            copyData.SamplingRate = this.samplingRate;
            copyData.Channel = this.channel;

            Clipboard.Clear();
            // With copy set to false, the object is placed on the clipboard without asking for it
            // to remain after the application exits.
            Clipboard.SetDataObject(copyData, false);
        }

        /// <summary>
        /// フレーズ挿入
        /// </summary>
        /// <param name="syncID">挿入フレーズのID</param>
        /// <param name="naviID">ナビゲーションID</param>
        public void PhraseInsert(string syncID, string naviID)
        {
            // Null when the clipboard holds no ClipWaveformData or its format differs;
            // GetClipboardData has already shown a warning in the mismatch cases.
            ClipWaveformData pasteData = this.GetClipboardData();
            if (pasteData == null)
            {
                return;
            }

            AudioElement audio = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(syncID);
            if (audio == null)
            {
                // A phrase without audio gets a new element, which is filled in below.
                audio = new AudioElement();
            }

            this.UpdatePlayingPhrase(syncID);

            // コピー元の音声ファイルがワークスペース内にあるか調べる
            string targetFolder = Path.GetDirectoryName(pasteData.AudioPath);
            string workspace = WindowStateManager.ProjectViewModel.SelectedItem.Workspace;

            // Plain string comparison of the source folder with the workspace path. A match lets
            // the element point at the same file and span without copying any audio.
            if (targetFolder == workspace)
            {
                // ワークスペース内の音声ファイルなら、そのファイルをそのまま参照する
                audio.AudioPath = pasteData.AudioPath;
                audio.MillsBegin = pasteData.Offset;
                audio.Length = pasteData.Length;
                audio.MillsEnd = audio.MillsBegin + audio.Length;
            }
            else
            {
                // そうでなければ貼り付ける音声を切り出して新しく音声ファイルを作る
                string pasteFileName = string.Empty;

                List<UnionFile> listUinon = new List<UnionFile>();
                UnionFile myown = new UnionFile();
                myown.FilePath = pasteData.AudioPath;
                myown.Offset = pasteData.Offset;
                myown.Length = pasteData.Length;
                listUinon.Add(myown);
                // Otherwise the span is cut into a new workspace file. An empty name means
                // MakeWavFile failed, and nothing is changed.
                pasteFileName = this.MakeWavFile(listUinon);

                if (String.IsNullOrEmpty(pasteFileName))
                {
                    return;
                }

                // コピー音声の情報をセットする。
                audio.AudioPath = pasteFileName;
                audio.MillsBegin = 0;
                // The new file holds only the pasted span, so it begins at 0 and its end equals
                // its length.
                audio.MillsEnd = audio.MillsBegin + myown.Length;
                audio.Length = audio.MillsEnd;
            }

            audio.SyncID = syncID;
            audio.NaviID = naviID;
            // SyncType 1 makes the phrase's sync line draw in blue instead of red.
            audio.SyncType = (short)1;

            // 貼り付けたことの代入
            DaisyAuthoringSingleton.Instance.SetAudioElement(audio);

            // Changes are committed before the phrase list is reloaded and the waveform is rebuilt
            // from it.
            DaisyAuthoringSingleton.Instance.Commit();

            PhraseCommands.LoadItemsCommand.Execute(syncID);

            //波形グラフにも変更を行わせる
            this.OnViewTheWaveform();

            if (PlaySoundSingleton.Instance.IsAutoPlay)
                PlaySoundCommands.PhrasePlayByPhraseSelectChangedCommand.Execute();

            //カーソル位置をフレーズ先頭にしておく
            this.SetCursorPointPhraseTop();
        }

        /// <summary>
        /// セクション削除
        /// </summary>
        public void SectionDelete()
        {
            // Cancel leaves everything untouched.
            if (MessageManager.QuestionOKCancel(pty.Resources.MessageQuestionRemoveSectionAudio) == MessageBoxResult.Cancel)
            {
                return;
            }

            PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;
            if (phraseViewModel != null)
            {
                // Collects the SyncID of every phrase item in the list, so all of the section's
                // audio is removed in one call.
                string[] syncArry = Array.ConvertAll(phraseViewModel.Items.ToArray(), delegate(PhraseViewModel.ViewModelItem value)
                {
                    return value.Model.SyncID;
                });

                DaisyAuthoringSingleton.Instance.RemoveAudioElements(syncArry);
                DaisyAuthoringSingleton.Instance.Commit();

                PhraseCommands.LoadItemsCommand.Execute(phraseViewModel.SelectedPhraseID);
                // A null list takes the empty path of SectionWaveformSet, which clears the chart
                // and blanks the file name.
                this.SectionWaveformSet(null);
            }
        }

        /// <summary>
        /// 波形のフレーズ削除処理
        /// </summary>
        /// <param name="syncID">選択中フレーズのID</param>
        public void PhraseDelete(string syncID)
        {
            if (MessageManager.QuestionOKCancel(pty.Resources.MessageQuestionRemoveAudio) == MessageBoxResult.Cancel)
            {
                return;
            }

            // playingAudio and sectionOffset are refreshed for the phrase before it loses its
            // audio.
            this.UpdatePlayingPhrase(syncID);

            AudioElement audio = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(syncID);

            // A phrase without audio is not removed, but the list and waveform are still reloaded.
            if (audio != null)
            {
                DaisyAuthoringSingleton.Instance.RemoveAudioElement(syncID);
                DaisyAuthoringSingleton.Instance.Commit();
            }

            PhraseCommands.LoadItemsCommand.Execute(syncID);

            //波形グラフにも変更を行わせる
            this.OnViewTheWaveform();

            if (PlaySoundSingleton.Instance.IsAutoPlay)
                PlaySoundCommands.PhrasePlayByPhraseSelectChangedCommand.Execute();
        }

        /// <summary>
        /// CTRL＋C、Copyボタンによる範囲コピー
        /// </summary>
        /// <returns></returns>
        public bool RangeCopy()
        {
            // Trueで範囲選択　False範囲なし
            if (rangeShowing != true)
            {
                return false;
            };

            //フレーズ情報の取得
            List<Audioinf> selectRangeplist = this.GetSelectRangePhraseInfo();
            if (selectRangeplist == null)
            {
                return false;
            }

            //各フレーズのファイルが切れ目なくつながっているかチェックする
            string bfpathstr = string.Empty;
            long fnlend = 0;
            bool pathchk = true;
            // Every phrase in the range must use the same file and begin exactly where the
            // previous one ended, because the copy is stored as one path, offset and length. For
            // example, (f, 1000–2000) and (f, 2000–2500) become offset 1000, length 1500.
            foreach (var audioinf in selectRangeplist)
            {
                if (pathchk == true)
                {
                    //一回目は比較対象を格納するのみ
                    bfpathstr = audioinf.FilePath;
                    fnlend = audioinf.EndTime;
                    pathchk = false;
                    continue;
                }

                //ファイル名が違っていたら結合できない
                if (bfpathstr != audioinf.FilePath)
                {
                    MessageManager.Warning(pty.Resources.MessageWarningLinkAudioFile);
                    return false;
                }
                bfpathstr = audioinf.FilePath;

                //ファイルがつながっていなかったら結合できない
                if (fnlend != audioinf.StartTime)
                {
                    MessageManager.Warning(pty.Resources.MessageWarningLinkAudioFile);
                    return false;
                }
                fnlend = audioinf.EndTime;

            }

            // エレメントから音声情報を取る
            Cursor currentCursor = WindowStateManager.MainWindow.Cursor;
            WindowStateManager.MainWindow.Cursor = Cursors.Wait;

            // The whole range becomes one span, from the first phrase's start to the last phrase's
            // end.
            string filename = selectRangeplist[0].FilePath;
            long offset = selectRangeplist[0].StartTime;
            long length = selectRangeplist.LastOrDefault().EndTime - selectRangeplist[0].StartTime;

            // Thinned preview samples of that span travel with the clipboard object.
            sbyte[] waveformData = FileRead(filename, offset, length);

            ClipWaveformData copyData = new ClipWaveformData();
            copyData.WaveformData = waveformData;
            copyData.AudioPath = filename;
            copyData.Offset = offset;
            copyData.Length = length;

            copyData.SamplingRate = this.samplingRate;
            copyData.Channel = this.channel;

            Clipboard.Clear();
            Clipboard.SetDataObject(copyData, false);
            WindowStateManager.MainWindow.Cursor = currentCursor;

            return true;
        }


        /// <summary>
        /// 現在の波形再生カーソル位置の値を取得し
        /// 再生カーソル位置にクリップボードの音声ファイルを挿入する
        /// </summary>
        public void RangeInsert()
        {
            // Pasting happens only at the cursor, so nothing is done while a range is shown.
            if (this.GetVal_RangeShowing() == true)
            {
                return;
            }

            // クリップボードのデータを取得する
            ClipWaveformData cdata = this.GetClipboardData();
            if (cdata == null)
            {
                return;
            }

            //最初の時点の停止位置
            long nowclip = (long)((CursorLine.Value * 1000 / (double)this.SamplingRate) * this.cullNum);

            // nowclip above holds the cursor in section milliseconds, so the cursor can be put
            // back after the rebuild.
            List<UnionFile> unionfile = new List<UnionFile>();

            AudioElement ad;
            string pastefnm;

            long pastelength = 0;

            PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;
            if (phraseViewModel.SelectedItem == null)
            {
                return;
            }

            ad = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(phraseViewModel.SelectedItem.Model.SyncID);

            // Sets sectionOffset to the selected phrase's start, which
            // GetCurrentPlayStartPointTime relies on.
            this.UpdatePlayingPhrase(phraseViewModel.SelectedItem.Model.SyncID);
            long bfdiff;

            //2.1 開始前のデータはoffsetから挿入位置まで
            bfdiff = this.GetCurrentPlayStartPointTime() - ad.MillsBegin;


            // Splits the phrase at the cursor into up to three pieces. With MillsBegin 5000,
            // MillsEnd 9000, insertion at 6000 and a clip of 700, the pieces are (file, 5000,
            // 1000), (clip file, clip offset, 700) and (file, 6000, 3000), and pastelength is
            // 4700. A cursor at the phrase start skips the first piece.
            if (bfdiff != 0)
            {
                var tmpclip = new UnionFile();
                tmpclip.FilePath = ad.AudioPath;
                tmpclip.Offset = ad.MillsBegin;
                tmpclip.Length = bfdiff;
                pastelength += tmpclip.Length;
                unionfile.Add(tmpclip);
            }

            //挿入データはコピー元を使用
            var trd = new UnionFile();
            trd.FilePath = cdata.AudioPath;
            trd.Offset = cdata.Offset;
            trd.Length = cdata.Length;
            pastelength += trd.Length;
            unionfile.Add(trd);

            //開始後
            var tmpdata2 = new UnionFile();
            tmpdata2.FilePath = ad.AudioPath;
            tmpdata2.Offset = (ad.MillsBegin + bfdiff);
            tmpdata2.Length = (ad.MillsEnd - ad.MillsBegin) - bfdiff;
            pastelength += tmpdata2.Length;
            unionfile.Add(tmpdata2);
            // All pieces are joined into one new workspace file. An empty name stops the method
            // here with nothing stored.
            pastefnm = this.MakeWavFile(unionfile);
            if (String.IsNullOrEmpty(pastefnm))
            {
                return;
            }

            //データベース更新
            AudioElement asbfad = ad;
            //新しくファイルが出来た時に保存したファイルの絶対パスが入り
            //データベースが更新される
            if (File.Exists(pastefnm))
            {
                // The phrase now spans the whole new file, from 0 to the combined length.
                ad.AudioPath = pastefnm;
                ad.SyncID = phraseViewModel.SelectedItem.Model.SyncID;
                ad.MillsBegin = 0;
                ad.MillsEnd = pastelength;
                ad.Length = ad.MillsEnd;
                ad.SyncType = (short)1;

                DaisyAuthoringSingleton.Instance.SetAudioElement(ad);
            }
            AudioElement asafad = ad;

            DaisyAuthoringSingleton.Instance.SetAudioElements(new AudioElement[] { asbfad, asafad });
            DaisyAuthoringSingleton.Instance.Commit();

            //フレーズ側を更新して、リストから最新を取ってレンダリングさせる
            PhraseCommands.LoadItemsCommand.Execute(phraseViewModel.SelectedItem.Model.SyncID);

            //波形グラフにも変更を行わせる　
            this.OnViewTheWaveform();

            if (PlaySoundSingleton.Instance.IsAutoPlay)
                PlaySoundCommands.PhrasePlayByPhraseSelectChangedCommand.Execute();

            // The saved millisecond position is turned back into a chart index in the rebuilt
            // data, and the range start and end collapse onto it.
            double up = ((double)this.SamplingRate / (double)1000) * (double)nowclip;
            up /= this.cullNum;
            CursorLine.Value = up;
            this.saveStartRange = up;
            this.saveEndRange = up;

            if (this.SoundListViewModel.Data.Count != 0)
            {
                // The time label is set only when that index still lies inside the data.
                if (this.SoundListViewModel.Data.Count > (int)CursorLine.Value)
                {
                    this.CurrentTime = this.SoundListViewModel.Data.ElementAt((int)CursorLine.Value).Time.ToString(pty.Resources.SubWindowWaveformDisplayMillisecondFormat);
                }
            }
        }

        /// <summary>
        /// 右クリックから波形の選択範囲削除
        /// </summary>
        /// <param name="isDisp">確認メッセージを表示するか</param>
        /// <returns></returns>
        public bool RangeDelete(bool isDisp)
        {
            // An empty range, where start equals end, deletes nothing and ends the mouse-down
            // state.
            if (GetRangeStartPoint() == GetRangeEndPoint())
            {
                this.SetVal_mousDown(false);
                return false;
            }

            if (rangeShowing != true)
            {
                return false;
            };
            // 区間削除始まり
            if (isDisp == true)
                if (MessageManager.QuestionOKCancel(pty.Resources.MessageQuestionRemoveAudio) == MessageBoxResult.Cancel)
                {
                    return false;
                }

            PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;
            //no phrase selected.
            if (phraseViewModel.SelectedItem == null)
            {
                return false;
            }

            //フレーズ情報の取得
            List<Audioinf> selectRangeplist = this.GetSelectRangePhraseInfo();
            if (selectRangeplist == null)
            {
                return false;
            }

            // result first holds a phrase id as text for the lookups, and in the middle-cut case
            // later holds the new file name.
            string result = string.Empty;
            //サンプリング情報
            long nowclip = (long)((CursorLine.Value * 1000 / (double)this.SamplingRate) * this.cullNum);
            // Each phrase in the range falls into one of four cases, depending on whether the
            // range start equals its MillsBegin and the range end equals its MillsEnd.
            // GetSelectRangePhraseInfo has already snapped near-boundary times with CheckDiffTime.
            foreach (var data in selectRangeplist)
            {
                bool rstart = false;
                bool rend = false;
                long datast = data.StartTime;
                long datend = data.EndTime;

                AudioElement ad;
                // PhraseId came from long.Parse of the SyncID and is turned back into text for the
                // element lookup. A missing element stops the whole delete before Commit.
                long ids = data.PhraseId;
                result = ids.ToString();
                ad = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(result);
                if (ad == null)
                {
                    return false;
                }

                // 区間開始と削除範囲が同じなら削除するだけでよい
                if (this.CheckTimePhraseStartEnd(datast, Check.START, result) == true)
                {
                    rstart = true;
                }

                if (this.CheckTimePhraseStartEnd(datend, Check.END, result) == true)
                {
                    rend = true;
                }

                //1.文の頭が一致かつ、文の最後が一致
                // 区間の開始と終了が同時に削除されるので文全部を削除する
                if (rstart == true && rend == true)
                {
                    DaisyAuthoringSingleton.Instance.RemoveAudioElement(ad.SyncID);
                }
                //2.テキスト開始点と指定開始が一致
                //指定終了までを削除する
                else if (rstart == true)
                {
                    // Front cut: the phrase now starts where the deleted span ended.
                    ad.MillsBegin = datend;
                    ad.Length = ad.MillsEnd - ad.MillsBegin;
                    DaisyAuthoringSingleton.Instance.SetAudioElement(ad);
                }
                //3.テキスト最後点と指定終了が一致
                //指定開始からテキスト終了までを削除する
                else if (rend == true)
                {
                    // Tail cut: the phrase now ends where the deleted span started.
                    ad.MillsEnd = datast;
                    ad.Length = datast - ad.MillsBegin;
                    ad.SyncType = (short)1;
                    DaisyAuthoringSingleton.Instance.SetAudioElement(ad);
                }
                //4.テキストの途中を削除する
                //指定開始より前と指定終了より後を結合する
                else
                {
                    // Middle cut: the parts before and after the span are joined into a new file.
                    // An element covering 0–5000 with the span 1000–2000 gives pieces (0, 1000)
                    // and (2000, 3000), which become a new file covering 0–4000.
                    List<UnionFile> unionfile = new List<UnionFile>();
                    var tmpclip = new UnionFile();
                    tmpclip.FilePath = ad.AudioPath;
                    tmpclip.Offset = ad.MillsBegin;
                    long a1 = datast - ad.MillsBegin;
                    tmpclip.Length = a1;
                    unionfile.Add(tmpclip);

                    var tmpclip2 = new UnionFile();
                    tmpclip2.FilePath = ad.AudioPath;
                    tmpclip2.Offset = datend;
                    long b1 = (ad.MillsEnd - datend);
                    tmpclip2.Length = b1;
                    unionfile.Add(tmpclip2);

                    result = this.MakeWavFile(unionfile);

                    if (String.IsNullOrEmpty(result))
                    {
                        // A failed join returns false before Commit is reached.
                        return false;
                    }

                    //パスを新規パスへ
                    ad.AudioPath = result;

                    //差し替えた時の音声ファイルの先頭は０ｍｓ始まり
                    ad.MillsBegin = 0;
                    ad.MillsEnd = a1 + b1;

                    ad.Length = ad.MillsEnd;
                    ad.SyncType = (short)1;
                    DaisyAuthoringSingleton.Instance.SetAudioElement(ad);
                }
            }
            // One commit covers every phrase changed in the loop.
            DaisyAuthoringSingleton.Instance.Commit();

            //フレーズを更新して、最新を取ってレンダリングさせる
            PhraseCommands.LoadItemsCommand.Execute(phraseViewModel.SelectedItem.Model.SyncID);

            //波形グラフにも変更を行わせる　
            this.OnViewTheWaveform();

            if (PlaySoundSingleton.Instance.IsAutoPlay)
                PlaySoundCommands.PhrasePlayByPhraseSelectChangedCommand.Execute();

            // カーソル位置を戻す
            double up = ((double)this.SamplingRate / (double)1000) * (double)nowclip;
            // The cursor is restored from the millisecond position taken before the delete,
            // converted to an index in the rebuilt data.
            up /= this.cullNum;
            CursorLine.Value = up;
            this.saveStartRange = up;
            this.saveEndRange = up;

            if (this.SoundListViewModel.Data.Count != 0)
            {
                if (this.SoundListViewModel.Data.Count > (int)CursorLine.Value)
                {
                    this.CurrentTime = this.SoundListViewModel.Data.ElementAt((int)CursorLine.Value).Time.ToString(pty.Resources.SubWindowWaveformDisplayMillisecondFormat);
                }
            }

            return true;
        }

        /// <summary>
        /// 選択範囲の波形上の距離と本音声の時間の比から
        /// 20ms相当の値を求める
        /// </summary>
        /// <returns>20ms相当の値</returns>
        public double Get20msPoint()
        {
            double opstart = GetRangeStartPoint();
            // Both ends of the range are mapped to phrases and then to audio milliseconds; the
            // start uses the start-side phrase search and the end uses the end-side one.
            string optargetstart = this.PointPhraseIdSearch(opstart, true);

            long optimestart = GetSelectPointPhraseTime(opstart, optargetstart, false);

            //（ドラッグ終了後の）操作値取得
            double opend = GetRangeEndPoint();
            string optargetend = this.PointPhraseIdSearch(opend, false);

            long optimeend = GetSelectPointPhraseTime(opend, optargetend, false);

            double ret = opend - opstart;
            double tmpret = optimeend - optimestart;
            // Milliseconds per chart point over the range, times 20. A range of 2000 points
            // spanning 1995 ms gives 19.95. Equal ends make the denominator zero, which gives
            // infinity or NaN in double arithmetic.
            return ((tmpret) / ret) * 20.0;
        }

        /// <summary>
        /// 範囲選択した音声を再生する
        /// </summary>
        /// <param name="id">フレーズID</param>
        /// <returns></returns>
        public bool PlayRangeAudio(string id)
        {
            //フレーズ情報の取得
            List<Audioinf> selectRangeplist = this.GetSelectRangePhraseInfo();
            // id must be numeric, since int.Parse throws FormatException otherwise. It is matched
            // against PhraseId.
            int tcnt = int.Parse(id);

            //リストの何番目に存在するか探す
            int idx = selectRangeplist.FindIndex(ainf => ainf.PhraseId == tcnt);

            // If the phrase is not part of the range, IsPlaying is set to false, which also moves
            // the cursor to the phrase top.
            if (idx < 0)
            {
                //何もなければ終了
                WindowStateManager.WaveformDisplayViewModel.IsPlaying = false;
                return false;
            }

            if (!string.IsNullOrEmpty(id))
            {
                AudioElement orgAudio = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(id);
                // Refreshes playingAudio and sectionOffset for this phrase.
                this.UpdatePlayingPhrase(id);
            }

            if (idx == 0)
            {
                // For the first phrase of the range, the call is made for its side effect of
                // moving sectionOffset to the cursor, and its return value is discarded.
                this.GetCurrentPlayStartPointTime();
            }

            // Plays from the phrase's start time to its end time within the range, both narrowed
            // to int.
            PlaySoundSingleton.Instance.PlayAudio(selectRangeplist.ElementAt(idx).FilePath, (int)selectRangeplist.ElementAt(idx).StartTime, (int)selectRangeplist.ElementAt(idx).EndTime);
            return true;
        }

        /// <summary>
        /// 選択範囲に含まれるフレーズの音声情報を取得する
        /// </summary>
        /// <returns></returns>
        public List<Audioinf> GetSelectRangePhraseInfo()
        {
            double start = GetRangeStartPoint();
            // The start and end of the range are mapped to phrase ids. A point on a boundary
            // belongs to the following phrase as a start and to the preceding phrase as an end.
            string targetstart = this.PointPhraseIdSearch(start, true);

            //（ドラッグ終了後の）操作値取得
            double end = GetRangeEndPoint();
            string targetend = this.PointPhraseIdSearch(end, false);

            int st = 0, ed = 0;
            // st and ed are the list positions of the two phrases. Scanning stops at the end
            // phrase, and an id that is not found leaves its index at 0.
            for (int i = 0; i < sectionAudioList.Count; i++)
            {
                if (targetstart == sectionAudioList[i].SyncID)
                {
                    st = i;
                }
                if (targetend == sectionAudioList[i].SyncID)
                {
                    ed = i;
                    break;
                }
            }

            List<Audioinf> rtn = new List<Audioinf>();
            string id;
            AudioElement ad;
            for (int val = st; val <= ed; val++)
            {
                id = sectionAudioList[val].SyncID;
                ad = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(id);

                // Refreshes sectionOffset for each phrase, and GetSelectPointPhraseTime with
                // offsetPlus then adjusts it.
                this.UpdatePlayingPhrase(id);

                long mstart = 0;
                long mend = 0;

                //2.0 開始時間
                //選択開始位置を含む文の場合
                if (id == targetstart)
                {
                    // Range start inside this phrase, in audio milliseconds, snapped to the phrase
                    // start when within the CheckDiffTime tolerance.
                    mstart = GetSelectPointPhraseTime(start, targetstart, true);
                    mstart = CheckDiffTime(ad.MillsBegin, mstart);
                    SavePlayPhraseId = ad.SyncID;

                }
                else
                {
                    // A phrase lying fully inside the range contributes its whole span.
                    mstart = ad.MillsBegin;
                }


                //2.0 終了時間
                //選択終了位置を含む文の場合
                if (id == targetend)
                {
                    mend = GetSelectPointPhraseTime(end, targetend);
                    // Range end snapped to the phrase end within the same tolerance.
                    mend = CheckDiffTime(ad.MillsEnd, mend);
                }
                else
                {
                    mend = ad.MillsEnd;
                }

                Audioinf pram;
                pram.FilePath = ad.AudioPath;
                pram.StartTime = mstart;
                pram.EndTime = mend;
                // SyncIDs must be numeric text, since long.Parse throws FormatException otherwise.
                pram.PhraseId = long.Parse(id);

                rtn.Add(pram);
            }

            return rtn;
        }

        /// <summary>
        /// 指定した番号の文の開始位置を波形上の位置で返す
        /// </summary>
        public double MoveLineChenge(int index)
        {
            //フレーズがない場合の返却値
            double rtn = 3.4028234663852886e+38;
            // rtn is returned unchanged when no phrase list exists.
            PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;
            List<TextElement> list = null;

            //フレーズがない時は取得しない
            list = phraseViewModel.GetAudioPhraseList();
            if (list == null || list.Count == 0)
            {
                return rtn;
            }

            double tmpret = 0;
            long gap = 0;
            // tmpret is computed before the current length is added, so after the loop it holds
            // the start of phrase index. Lengths 1000 and 2000 with index 2 give gap 3000, and
            // 22.05 * 3000 / 22 ≈ 3006.8 at 22050 Hz with cullNum 22. index must be below the list
            // count, or list[i] throws.
            for (int i = 0; i <= index; i++)
            {
                tmpret = ((this.SamplingRate / (double)1000) * gap) / this.cullNum;
                gap += list[i].VoiceLength;
            }
            return tmpret;
        }

        /// <summary>
        /// 複数ファイルの結合
        /// 音声を切り出して結合し
        /// ワークスペースに新しい音声ファイルをつくる
        /// </summary>
        /// <param name="unionFileList">結合する音声の情報</param>
        public string MakeWavFile(List<WaveformDisplayViewModel.UnionFile> unionFileList)
        {
            // Joins spans of audio files into one new workspace wav file through
            // RecordSoundSingleton's feed calls. Returns its path, or an empty string when
            // decoding or writing fails inside the loop.
            int decsize = 0;
            //ファイル名
            string filename = GetMakeWavFileName();

            //プロジェクト情報を取得
            ProjectElement prj = DaisyAuthoringSingleton.Instance.GetProjectElement();
            // ソース音声情報
            SoundInfo An = new SoundInfo();
            // デスティネーション音声情報
            SoundInfo OutAn = new SoundInfo();

            // The output format follows the project: its sampling rate and channel count, 2 bytes
            // per sample, and EncType and EncBitrate of 0.
            OutAn.Frequency = prj.SamplingRate;
            OutAn.Channels = prj.Channel;
            OutAn.EncType = 0;
            OutAn.EncBitrate = 0;
            OutAn.QuantumBytes = 2;

            // Callback mode is turned off and immediate start turned on before InitFeedData is
            // called.
            RecordSoundSingleton.Instance.IsCallBackFunc = false;

            RecordSoundSingleton.Instance.SetStartRecImmediate(true);

            //初期化
            if (RecordSoundSingleton.Instance.InitFeedData(
                filename, OutAn, 8192, false) != 1)
            {
                // If the output cannot be set up, the feed is closed with a null block and the
                // exception leaves this method, so callers get an exception here rather than an
                // empty string.
                RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                throw new Commands.CommandExecuteException(Commands.ExecuteErrorType.ExecuteError, "InitFeedData");
            }
            try
            {
                //音声ファイルを保存（結合）
                foreach (var unionFile in unionFileList)
                {
                    string pname = unionFile.FilePath;

                    // Span bounds are narrowed to int before decoding.
                    int start = (int)unionFile.Offset;
                    int end = (int)(unionFile.Offset + unionFile.Length);

                    // InitAudioDecode returns the amount of the span to feed, or -1 on failure;
                    // size counts down as chunks are written.
                    int size = RecordSoundSingleton.Instance.InitAudioDecode(pname, start, end, An, OutAn);
                    if (size == (-1))
                    {
                        RecordSoundSingleton.Instance.EndDecode();
                        RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                        throw new Commands.CommandExecuteException(Commands.ExecuteErrorType.ExecuteError, "InitAudioDecode");
                    }

                    var wavdata = new byte[1152];

                    // PCM arrives in 1152-byte chunks. The last chunk is cut to what remains of
                    // size, so nothing past the span end is written.
                    while ((decsize = RecordSoundSingleton.Instance.GetNextPcm(wavdata, 1152)) > 0)
                    {
                        if ((size) < (decsize))
                        {
                            decsize = size;
                        }

                        if (!RecordSoundSingleton.Instance.FeedRecordData(wavdata, decsize))
                        {
                            RecordSoundSingleton.Instance.EndDecode();
                            RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                            throw new Commands.CommandExecuteException(Commands.ExecuteErrorType.ExecuteError, "FeedRecordData");
                        }

                        size -= decsize;
                        if (size <= 0)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure inside the loop ends here, including the exceptions thrown above.
                // The path is cleared, so callers see an empty string.
                filename = string.Empty;
            }

            // Decoding and the feed are ended on success and failure alike; the null block closes
            // the output.
            RecordSoundSingleton.Instance.EndDecode();
            RecordSoundSingleton.Instance.FeedRecordData(null, 0);

            return filename;
        }


        /// <summary>
        /// 波形上の位置からフレーズを検索する
        /// </summary>
        /// <param name="point">指定するポインタ</param>
        /// <param name="isstart">開始位置として検索するか</param>
        /// <returns></returns>
        public string PointPhraseIdSearch(double point, bool isstart)
        {
            PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;
            List<TextElement> list = null;
            list = phraseViewModel.GetAudioPhraseList();
            if (list == null || list.Count == 0)
            {
                return string.Empty;
            }

            long gap = 0;

            for (int i = 0; i < list.Count; i++)
            {
                // Each phrase's span in chart points, built from the running sum of VoiceLength.
                double start = (this.SamplingRate / (double)1000) * (double)(gap) / this.cullNum;
                double end = (this.SamplingRate / (double)1000) * (double)(gap + list[i].VoiceLength) / this.cullNum;
                // For a start point the span is [start, end), and for an end point it is (start,
                // end]. A point exactly on a boundary therefore starts the later phrase but ends
                // the earlier one.
                if (isstart)
                {
                    if (start <= point && point < end)
                    {
                        return list[i].SyncID;
                    }
                }
                else if (start < point && point <= end)
                {
                    return list[i].SyncID;
                }

                gap += list[i].VoiceLength;
            }
            // A point beyond every span maps to the last phrase. With no phrases, the result is an
            // empty string.
            return list.Last().SyncID;
        }

        /// <summary>
        /// 現在地カーソルの位置を本音声の時間に置き換える
        /// </summary>
        /// <returns>音声の時間(ミリ秒)</returns>
        public long GetCurrentAudioTime()
        {
            // Cursor index to section milliseconds: 6615 at 22050 Hz with cullNum 22 gives 6600.
            return (long)((CursorLine.Value * 1000 / (double)this.SamplingRate) * (double)this.cullNum);
        }

        /// <summary>
        /// テキスト同期線移動ハンドラ
        /// </summary>
        /// <param name="value">移動したポイント</param>
        /// <param name="isTop">フレーズ先頭を移動するか</param>
        public void MoveSyncLine(double value, bool isTop)
        {
            if (!IsEditEnabled)
            {
                DataChart.IsHorizontalZoomEnabled = true;
                return;
            }

            // Playback is locked while the sync point moves, and the lock is released in finally
            // on every path.
            PlaySoundSingleton.Instance.IsPlayLock = true;
            int ret = 0;
            try
            {
                int phraseIndex = WindowStateManager.PhraseViewModel.ListViewControl.SelectedIndex;

                PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;
                if (phraseViewModel.SelectedPhraseID.Length > 0)
                {
                    for (int i = 0; i < sectionAudioList.Count; i++)
                    {
                        // Finds the selected phrase in sectionAudioList by SyncID; the index
                        // passed on is its position in sectionAudioList.
                        if (phraseViewModel.Items[phraseIndex].Model.SyncID.Equals(sectionAudioList[i].SyncID))
                        {
                            // 選択フレーズの音声の場合
                            this.playingAudio = this.sectionAudioList[i];
                            // value is a width in chart points, and isTop chooses whether the
                            // phrase's start line or end line moves.
                            ret = TextSyncCursorMovedAudioSetRecursive(i, value, isTop);
                            if (ret == 0)
                            {
                                break;
                            }

                            // Negative codes from TextSyncCursorMovedAudioSetRecursive become
                            // warnings: -1 for the first phrase's top, -2 for the last phrase's
                            // end or no list, and -3 when the audio is not contiguous in one file.
                            switch (ret)
                            {
                                case -1:
                                    MessageManager.Warning(pty.Resources.MessageWarningSyncMoveTop);
                                    break;
                                case -2:
                                    MessageManager.Warning(pty.Resources.MessageWarningSyncMoveEnd);
                                    break;
                                case -3:
                                    MessageManager.Warning(pty.Resources.MessageWarningLinkAudioFileTextSyncMove);
                                    break;
                                default:
                                    MessageManager.Warning(pty.Resources.MessageWarningSyncMove);
                                    break;
                            }
                            break;
                        }
                    }
                }

                //波形グラフにも変更を行わせる　
                this.OnViewTheWaveform();

                // The waveform is rebuilt, the sync lines and texts are redrawn from the reloaded
                // phrase list, and the selection index saved at entry is put back.
                SectionViewModel sectionViewModel = WindowStateManager.SectionViewModel;
                //文章エレメントリスト
                List<TextElement> audioList = new List<TextElement>();
                if (sectionViewModel.SelectedItem != null)
                {
                    audioList = phraseViewModel.GetAudioPhraseList();
                }
                this.DrawTextSyncLines(audioList);
                this.DrawPhraseTexts();

                WindowStateManager.PhraseViewModel.ListViewControl.SelectedIndex = phraseIndex;
            }
            finally
            {
                PlaySoundSingleton.Instance.IsPlayLock = false;
                // 移動後に自動再生が有効な場合、音声再生を実施
                if (ret == 0 && PlaySoundSingleton.Instance.IsAutoPlay)
                {
                    // Auto-play follows only a successful move.
                    PlaySoundCommands.PhrasePlayByPhraseSelectChangedCommand.Execute();
                }
            }
        }

        /// <summary>
        /// ビューワ上部に文のテキストとマーカーをつける。
        /// </summary>
        public void DrawPhraseTexts()
        {
            this.DrawPhraseTexts(sectionAudioList);
        }

        /// <summary>
        /// 表示範囲内の文のテキストの先頭とシンクアイコンを描画する
        /// </summary>
        /// <param name="audioList">文章エレメントのリスト</param>
        public void DrawPhraseTexts(List<TextElement> audioList)
        {
            //リストがないときは終わる。
            if (audioList == null || audioList.Count == 0)
            {
                return;
            }

            //セクションの文エレメントと数が違う場合は描画しない。
            if (sectionAudioList.Count != audioList.Count)
            {
                // Line i must belong to phrase i, so a list whose length differs from
                // sectionAudioList is not drawn.
                return;
            }

            TextCanvas.Children.Clear();
            SyncCanvas.Children.Clear();

            // Visible window in point indexes; max is its width, used below to place the labels.
            int start = (int)(SoundListViewModel.Data.Count * ZoomBar.Range.Minimum);
            int end = (int)(SoundListViewModel.Data.Count * ZoomBar.Range.Maximum);
            int max = end - start;

            var line = DataChart.Series.FirstOrDefault();
            if (line == null) return;

            //文章エレメントリスト
            var collection = DataChart.Series.OfType<ValueOverlay>().ToList();
            if (collection.Count <= 2) return;
            // Drops the cursor and range overlays, leaving the sync lines aligned with phrase
            // indexes.
            collection.RemoveRange(0, 2);

            //表示範囲内の線を探す
            var selectTypes = ShowingLineSearch(collection, start, end);

            // More than 80 visible lines are thinned to every skipTrap-th one. 200 lines give
            // skipTrap 3 and keep positions 0, 3, …, 198, 67 in all. Position 0 is always kept,
            // because the loop stops before it.
            if (selectTypes.Count > 80)
            {
                int skipTrap = selectTypes.Count / 80 + 1;
                if (skipTrap > 1)
                {
                    for (int i = selectTypes.Count - 1; i > 0; i--)
                    {
                        if (i % skipTrap != 0)
                        {
                            selectTypes.RemoveAt(i);
                        }
                    }
                }
            }

            string[] restext;
            var sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;

            //文章編集画面から文のテキストを取得する
            List<string> getlist = new List<string>();

            foreach (var index in selectTypes)
            {
                getlist.Add(audioList[index].TextID);
            }

            restext = new string[selectTypes.Count];
            // Texts for the kept TextIDs are fetched in one call and used in the same order. A
            // null result draws nothing, after the canvases have already been cleared.
            restext = sentenceEditViewModel.BrowserControl.GetIDText(getlist.ToArray());

            int txtcounter = 0;

            // テキストが取得できなければ終了
            if (restext == null)
            {
                return;
            }

            // 取得テキスト情報
            foreach (var index in selectTypes)
            {
                //ここから文の途中の描画
                double xpoint = ((collection[index].Value - start) / (double)max) * TextCanvas.ActualWidth;

                // x = (line index - window start) / window width * canvas width. A line at 25000
                // in a 20000–30000 window on a 1000 px canvas sits at 500 px.
                Label l = new Label();
                string str = restext[txtcounter];
                txtcounter++;

                int maxlen = 5;

                // Labels show at most the first five characters.
                if (str.Length > maxlen)
                {
                    str = str.Substring(0, maxlen);
                }
                l.Content = str;
                l.Padding = new Thickness(0, 0, 0, 0);
                l.SetValue(Canvas.TopProperty, 0.1);
                l.SetValue(Canvas.LeftProperty, xpoint);
                l.Background = Brushes.White;
                l.VerticalAlignment = VerticalAlignment.Top;
                TextCanvas.Children.Add(l);

                // The icon is 16 px wide, so shifting it left by 8 centres it on the line.
                DrawSyncIcon(xpoint - 8);

            }
        }

        /// <summary>
        /// 文ごとのテキスト同期線を描画し、余った線を削除する
        /// </summary>
        public void DrawTextSyncLines(List<TextElement> audioList)
        {
            // Also replaces sectionAudioList with the given list, even when that list is null.
            this.sectionAudioList = audioList;
            if (audioList == null)
            {
                return;
            }

            long tim = 0;

            // 先頭3つは波形・現在地線・範囲選択線なので4番目から
            int i = 3;
            foreach (var audio in audioList)
            {
                // サンプリング情報から文の開始時間を
                // 縮小後の波形上の位置に置き換える
                var tmpTime = this.SamplingRate / (double)1000 * tim / cullNum;

                // Lines start at series index 3, because the first three series are the wave,
                // current-position and range lines. Start times are running sums of VoiceLength:
                // lengths 1000 and 2000 put lines at 0 and 1002.3 at 22050 Hz with cullNum 22.
                this.DrawTextSyncLine(tmpTime, i, audio.SyncType);

                //次の線へ
                i++;


                //位置を次の文へ
                tim += audio.VoiceLength;
            }

            // 文章エレメント数を超えた分の線の削除
            int max = DataChart.Series.Count;
            // Removes every series after the last phrase's line. Each removal uses the same index
            // because the list shifts down, and the axis is detached first.
            for (int j = i; j < max; j++)
            {
                ((ValueOverlay)this.DataChart.Series[i]).Axis = null;
                this.DataChart.Series.RemoveAt(i);
            }
        }

        /// <summary>
        /// 指定位置を含む文の開始・終了点探索
        /// </summary>
        /// <param name="series"></param>
        /// <param name="xpoint"></param>
        /// <returns></returns>
        public List<double> GetPhraseStartEnd(Series series, double xpoint)
        {
            List<TextElement> list = null;

            //フレーズがない時は取得しない
            PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;
            list = phraseViewModel.GetAudioPhraseList();
            double datstart = 0;
            double datend = 0;

            // Walks phrase ends until one passes xpoint, then returns that phrase's start and end
            // in chart points. A point beyond all phrases returns the last phrase, and no phrases
            // give 0 and 0.
            if (list != null && list.Count > 0)
            {
                long gap = 0;
                for (int j = 0; j < list.Count; j++)
                {
                    datstart = datend;
                    gap += list[j].VoiceLength;
                    datend = (this.SamplingRate / (double)1000) * gap / this.cullNum;
                    if (datend > xpoint)
                    {
                        break;
                    }
                }
            }
            return new List<double>() { datstart, datend };

        }

        /// <summary>
        /// 文の開始・終了点探索
        /// </summary>
        /// <param name="id">特定の文ID</param>
        public List<double> GetPhraseStartEnd(string id)
        {
            List<TextElement> list = null;
            double datstart = 0;
            double datend = 0;

            //フレーズがない時は取得しない
            PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;
            list = phraseViewModel.GetAudioPhraseList();
            if (list != null && list.Count > 0)
            {
                //文探索
                long gap = 0, bf = 0;
                // An id not in the list leaves gap at the total length and bf at 0, so both values
                // are the section end. null is returned only when there is no phrase list.
                foreach (var n in list)
                {
                    if (n.SyncID.Equals(id))
                    {
                        bf = n.VoiceLength;
                        break;
                    }
                    gap += n.VoiceLength;
                }
                datstart = (this.SamplingRate / (double)1000) * gap / this.cullNum;
                datend = (this.SamplingRate / (double)1000) * (gap + bf) / this.cullNum;

                return new List<double>() { datstart, datend };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 通常再生停止
        /// </summary>
        public void StopPlay()
        {
            PlaySoundCommands.StopPlayCommand.Execute(null);
        }

        /// <summary>
        /// 指定位置から再生
        /// </summary>
        public void CurrentPositionStartPlay()
        {
            PlaySoundCommands.CurrentPositionStartPlayCommand.ExecuteWithCan(null);
        }

        /// <summary>
        /// 指定範囲を再生
        /// </summary>
        public void CurrentRangeStartPlay()
        {
            PlaySoundCommands.CurrentRangeStartPlayCommand.ExecuteWithCan(null);
        }

        /// <summary>
        /// 右クリックメニューのフレーズ選択
        /// </summary>
        /// <param name="point"></param>
        public void SelectPhraseChange(double point)
        {
            PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;

            //状態が変わった時点で停止するように
            PlaySoundCommands.StopPlayCommand.Execute(null);

            // Playback is stopped first. The point is resolved with the start-side rule, so a
            // point on a boundary selects the later phrase.
            string str = PointPhraseIdSearch(point, true);

            phraseViewModel.SelectByPhraseID(str);
            // Remembered so that ClearRangeSetData keeps the range while this phrase stays
            // selected.
            this.saveRangeStartPhraseId = str;

            if (phraseViewModel.SelectedItem == null || phraseViewModel.SelectedItem.Model == null)
            {
                return;
            }

            TextElement tmp = (TextElement)phraseViewModel.SelectedItem.Model;

            if (tmp != null)
            {
                var tmpp = tmp.Voice.Split('\\');
                this.FileName = tmpp[tmpp.Length - 1];
            }
        }

        #region private method

        /// <summary>
        /// 読み込んだファイルを基準に音声データを削減させながら
        /// サンプルデータを作る
        /// </summary>
        /// <param name="filename">音声の保存しているパス</param>
        /// <param name="start">読み込み開始位置</param>
        /// <param name="end">読み込む長さ</param>
        /// <returns>WAV音声データ</returns>
        private sbyte[] FileRead(string filename, long start, long end)
        {
            // Reads the span [start, start + end) of a wave file, where end is a length, in blocks
            // of 120,000 through WaveReader. Returns thinned samples, or null if the file cannot
            // be opened.
            WaveReader wr = new WaveReader();
            
            sbyte[] rdata = null;
            long analyzSize = 120 * 1000;

            try
            {
                if (!wr.Open(filename))
                {
                    return null;
                }

                //分割読み込み
                if (start > 0)
                {
                    // analyzSizeごとに、開始位置まで音声を飛ばす
                    int rCount = (int)(start / analyzSize) + 1;
                    // Skips to start in whole blocks and then the remainder: a start of 250,000
                    // reads 120 s, 120 s, then 10 s.
                    long readTime = start;
                    for (int i = 0; i < rCount; i++)
                    {
                        if ((readTime / analyzSize) > 0)
                        {
                            wr.Read(analyzSize / (double)1000);
                            readTime -= analyzSize;
                        }
                        else
                        {
                            wr.Read(readTime / (double)1000);
                        }
                    }
                }

                //割合数
                long readTime2 = end;

                // 音声の配列数
                int actcount = (int)(readTime2 / analyzSize) + 1;

                // The span is read with ReadCull in blocks the same way: a length of 300,000 gives
                // blocks of 120, 120 and 60 seconds, each thinned by cullNum with the current
                // Channel.
                List<sbyte[]> WL32Datas = new List<sbyte[]>();

                for (int i = 0; i < actcount; i++)
                {
                    // 残りの音声の量によって動作を変える
                    if ((readTime2 / analyzSize) > 0)
                    {
                        WL32Datas.Add(wr.ReadCull(analyzSize / (double)1000, Channel, cullNum));
                        readTime2 -= analyzSize;
                    }
                    else
                    {
                        WL32Datas.Add(wr.ReadCull(readTime2 / (double)1000, Channel, cullNum));
                    }
                }

                //一時変数に格納して、残りを結合するロジック
                rdata = WL32Datas[0];
                if (WL32Datas.Count > 1)
                {
                    for (int j = 1; j < WL32Datas.Count; j++)
                    {
                        // Blocks are joined in order into one array.
                        rdata = rdata.Concat(WL32Datas[j]).ToArray();
                    }
                }
            }
            catch (Exception)
            {
            }

            // Any exception is swallowed. rdata is then null unless it had already been assembled.
            return rdata;
        }

        /// <summary>
        /// クリップボードに格納する音声情報クラス
        /// </summary>
        [Serializable]
        private class ClipWaveformData
        {
            /// <summary>
            /// Marked Serializable so the clipboard can hold it as a typed object, and
            /// GetClipboardData finds it by this type. Offset and Length use the units of
            /// AudioElement MillsBegin and Length.
            /// </summary>
            public sbyte[] WaveformData;
            public string AudioPath;
            public long Offset;
            public long Length;
            public int SamplingRate;
            public int Channel;
        }

        /// <summary>
        /// 時間表示の初期値
        /// </summary>
        private static string defaultTimeMillisecond = pty.Resources.SubWindowsWaveformDefaultTimeMillisecond;

        /// <summary>
        /// 文の情報
        /// </summary>
        private class WaveformPhrase
        {
            public long Offset { get; set; }

            public string Text { get; set; }
        }

        /// <summary>
        /// 範囲内の音声情報
        /// </summary>
        public struct Audioinf
        {
            /// <summary>
            /// StartTime and EndTime are positions in FilePath, in AudioElement units. PhraseId is
            /// the SyncID parsed as long.
            /// </summary>
            public string FilePath;
            public long StartTime;
            public long EndTime;
            public long PhraseId;
        }

        /// <summary>
        /// 開始点・終了点の指定
        /// </summary>
        private enum Check : int
        {
            START = 0,
            END = 1,
        }

        /// <summary>
        /// 結合する音声の情報
        /// </summary>
        public struct UnionFile
        {
            /// <summary>
            /// One span for MakeWavFile to feed: file, start offset and length, joined in list
            /// order.
            /// </summary>
            public string FilePath;
            public long Offset;
            public long Length;
        }

        /// <summary>
        /// 音声データを縮小設定値ごとに間引く処理
        /// 区間内の絶対値の大きい方を残す
        /// </summary>
        /// <param name="music">音声データ</param>
        /// <returns>間引いたサウンドデータ</returns>
        private short[] SoundDataCull(MusicData music)
        {
            short[] list = null;

            short[] rightSamples = music.GetData(MusicData.Channel.Right);

            if (Channel == 2)
            {
                short[] leftSamples = music.GetData(MusicData.Channel.Left);
                for (int j = 0; j < rightSamples.Length; j++)
                {
                    rightSamples[j] = (short)((rightSamples[j] + leftSamples[j]) / 2);
                }
            }

            // 配列数
            int cnt = 0;

            short[] vlist = new short[cullNum];
            int size = (int)Math.Ceiling((double)rightSamples.Length / (double)cullNum);
            list = new short[size];
            int listcnt = 0;

            foreach (var item in rightSamples)
            {
                // 指定個数
                vlist[cnt] = item;

                // カウンタを回し切ったらリストに記録しかつループを終わるかどうか判定する
                cnt++;
                if (cullNum == cnt)
                {
                    //リストにデータ追加正と負を比較して大きい方を記録
                    short max = vlist.Max();
                    short min = vlist.Min();
                    if (Math.Abs(max) < Math.Abs(min))
                    {
                        list[listcnt] = min;
                    }
                    else
                    {
                        list[listcnt] = max;
                    }
                    // リストのサイズを超えそうになったら抜ける
                    ++listcnt;
                    if (size <= listcnt)
                    {
                        break;
                    }
                    cnt = 0;
                }
            }

            return list;
        }

        /// <summary>
        /// テキストシンク位置線の描き方
        /// </summary>
        /// <param name="position">横座標</param>
        /// <param name="count">グラフのシリーズ番号</param>
        /// <param name="syncType">線の種類</param>
        private void DrawTextSyncLine(double position, int count, short syncType)
        {
            // A negative position leaves the series as it was.
            if (position < 0)
            {
                return;
            }

            // 線が足りなければ追加する
            if (this.DataChart.Series.Count <= count)
            {
                // Missing overlays are appended on the X axis, and existing ones are reused so
                // that a redraw only moves their values. SyncType 0 draws red, any other value
                // blue.
                var valOverlay = new ValueOverlay();
                valOverlay.Axis = this.DataChartXAxis;
                valOverlay.Value = position;
                this.DataChart.Series.Add(valOverlay);
            }
            else
            {
                ((ValueOverlay)this.DataChart.Series[count]).Value = position;
            }

            //　引数の線の種類の処理
            if (syncType == 0)
            {
                ((ValueOverlay)this.DataChart.Series[count]).Brush = new SolidColorBrush(Colors.Red);
            }
            else
            {
                ((ValueOverlay)this.DataChart.Series[count]).Brush = new SolidColorBrush(Colors.Blue);
            }
        }

        /// <summary>
        /// テキストシンク位置のアイコンの描き方
        /// </summary>
        /// <param name="position">横座標</param>
        private void DrawSyncIcon(double position)
        {
            Image img = new Image();
            BitmapImage bmp = new BitmapImage();

            bmp.BeginInit();
            // A relative resource path resolved against the application. A new BitmapImage is
            // built for each icon.
            bmp.UriSource = new Uri("/Images/Small/syncline_red.png", UriKind.Relative);
            bmp.EndInit();
            img.Source = bmp;
            img.SetValue(Canvas.TopProperty, 0.1);
            img.SetValue(Canvas.LeftProperty, position);
            img.SetValue(Image.WidthProperty, 16d);

            this.SyncCanvas.Children.Add(img);
        }

        /// <summary>
        /// 表示範囲内にある線を探す
        /// </summary>
        /// <param name="lineList">テキスト同期線のリスト</param>
        /// <param name="startPoint">表示範囲の開始位置</param>
        /// <param name="endPoint">表示範囲の終了位置</param>
        /// <returns>表示範囲内にある線のリスト上の位置</returns>
        private List<int> ShowingLineSearch(List<ValueOverlay> lineList, int startPoint, int endPoint)
        {
            List<int> searchList = new List<int>();

            // Returns positions in lineList, not values, for lines whose index lies in
            // [startPoint, endPoint], both ends included.
            int listCount = lineList.Count;
            for (int i = 0; i < listCount; i++)
            {
                var line = lineList[i];

                // 表示エリア内に含まれる場合
                if (startPoint <= line.Value && line.Value <= endPoint)
                {
                    searchList.Add(i);
                }
            }

            return searchList;
        }

        /// <summary>
        /// グラフに表示されている音声データの範囲を求める
        /// </summary>
        /// <param name="series">対象のグラフ情報</param>
        /// <returns>表示されている音声データの数</returns>
        private double GetGraphRange(Series series)
        {
            double start = 0;
            double max = 0;

            if (((XamDataChart)series.SeriesViewer).Axes.OfType<CategoryXAxis>().Any())
            {
                Axis x_axis = ((XamDataChart)series.SeriesViewer).Axes.OfType<CategoryXAxis>().First();
                Axis y_axis = ((XamDataChart)series.SeriesViewer).Axes.OfType<NumericYAxis>().First();

                Rect rc = new Rect(0, 0, x_axis.ActualWidth, y_axis.ActualHeight);
                Rect rc2 = series.SeriesViewer.WindowRect;
                bool inv = x_axis.IsInverted;
                ScalerParams op = new ScalerParams(rc2, rc, inv);
                start = x_axis.GetUnscaledValue(0, op);
                if (start < 0)
                {
                    start = 0;
                }

                max = x_axis.GetUnscaledValue(x_axis.ActualWidth, op);
                if (SoundListViewModel.Data.Count <= max)
                {
                    max = SoundListViewModel.Data.Count - 1;
                }
            }

            return max - start;
        }

        /// <summary>
        /// テキスト同期線移動時の音声処理
        /// </summary>
        /// <param name="targetAudioIndex">対象の文のインデックス</param>
        /// <param name="movedWidth">移動量</param>
        /// <param name="isTop">文の先頭かどうか</param>
        /// <param name="isMoveFix">移動量が時間で指定されているか</param>
        /// <returns></returns>
        private int TextSyncCursorMovedAudioSetRecursive(int targetAudioIndex, double movedWidth, bool isTop, bool isMoveFix = false)
        {
            // Moving the top of the first phrase, or passing a negative index, gives -1.
            if ((targetAudioIndex == 0 && isTop) || (targetAudioIndex < 0))
            {
                return -1;
            }

            // Moving the end of the last phrase, or passing an index past the list, gives -2.
            if ((targetAudioIndex == sectionAudioList.Count - 1 && isTop == false) || (sectionAudioList.Count <= targetAudioIndex))
            {
                return -2;
            }

            if (sectionAudioList == null || sectionAudioList.Count == 0)
            {
                return -2;
            }

            // isMoveFix marks a recursive call whose movedWidth is already in milliseconds.
            // Otherwise chart points are converted: 100 points at 22050 Hz with cullNum 22 give 99
            // ms.
            long frt = isMoveFix ? (long)movedWidth : (long)(movedWidth * 1000 / (double)this.SamplingRate * this.cullNum);

            // The moved boundary lies between ov_start and ov_end. For a top move they are the
            // previous phrase and the target; for an end move they are the target and the next
            // phrase.
            int ni = isTop ? (targetAudioIndex - 1) : targetAudioIndex;
            int endIndex = isTop ? targetAudioIndex : (targetAudioIndex + 1);

            var ov_start = sectionAudioList[ni];
            var ov_end = sectionAudioList[endIndex];

            // 同じファイルで連続した音声かをチェック
            if (!ov_end.Voice.Equals(ov_start.Voice)
                || ov_end.VoiceOffset != ov_start.VoiceOffset + ov_start.VoiceLength)
            {
                return -3;
            }

            // (実際の音声の移動処理)
            if (frt < 0)
            {
                // A backward move larger than ov_start's length first pushes the boundary before
                // it by the excess, recursively, and any error from that call stops here.
                if (frt + ov_start.VoiceLength < 0)
                {
                    // ターゲットと1つ前の音声を行き来している場合
                    int ret = TextSyncCursorMovedAudioSetRecursive(targetAudioIndex - 1, ov_start.VoiceLength + frt, isTop, true);
                    if (ret < 0)
                    {
                        return ret;
                    }
                }

                // SyncType 1 marks the boundary as manually adjusted.
                ov_end.SyncType = 1;

                // 音声ファイルの先頭を超えないように移動する
                if (ov_end.VoiceOffset < Math.Abs(frt))
                {
                    // The shift is limited so that ov_end's offset does not go below 0 in its
                    // file.
                    PhraseCommands.SerialAudioSyncPointMoveCommand.Execute(new object[] { ov_start, ov_end, -ov_end.VoiceOffset });
                }
                else
                {
                    PhraseCommands.SerialAudioSyncPointMoveCommand.Execute(new object[] { ov_start, ov_end, frt });
                }
            }
            else
            {

                long maxOffset = ov_end.VoiceOffset + ov_end.VoiceLength;
                // maxOffset is the furthest end reached in the same file by the following phrases,
                // stopping at the first phrase in another file. The shift may not carry ov_end
                // past it.
                for (int i = endIndex + 1; i < sectionAudioList.Count; i++)
                {
                    if (ov_end.Voice.Equals(sectionAudioList[i].Voice) == false)
                        break;

                    // 指定のファイル内で到達最大のオフセットを代入する
                    maxOffset = sectionAudioList[i].VoiceOffset + sectionAudioList[i].VoiceLength;
                }

                // A forward move beyond ov_end's length first moves the next boundary by the
                // excess, recursively, before this one moves.
                if (frt > ov_end.VoiceLength)
                {
                    int recframe = isTop ? (endIndex + 1) : endIndex;
                    int ret = TextSyncCursorMovedAudioSetRecursive(recframe, frt - ov_end.VoiceLength, isTop, true);
                    if (ret < 0)
                    {
                        return ret;
                    }
                }
                // 「手動調整」で登録する
                ov_end.SyncType = 1;

                // 最大オフセットを超えないように移動する
                if (ov_end.VoiceOffset + frt > maxOffset)
                {
                    // Forward shift clamped to maxOffset.
                    PhraseCommands.SerialAudioSyncPointMoveCommand.Execute(new object[] { ov_start, ov_end, maxOffset - ov_end.VoiceOffset });
                }
                else
                {
                    PhraseCommands.SerialAudioSyncPointMoveCommand.Execute(new object[] { ov_start, ov_end, frt });
                }
            }

            return 0;
        }

        /// <summary>
        /// クリップボードに保存されてるものを呼ぶ処理
        /// </summary>
        /// <returns>WAVファイルの格納情報</returns>
        private ClipWaveformData GetClipboardData()
        {
            // クリップボードの情報取得
            IDataObject clipObj = Clipboard.GetDataObject();
            // Returns null when the clipboard has no ClipWaveformData. When the sampling rate or
            // channel count differs from the current audio, it shows a warning and returns null.
            if (clipObj != null && clipObj.GetDataPresent(typeof(ClipWaveformData)))
            {
                ClipWaveformData item = clipObj.GetData(typeof(ClipWaveformData)) as ClipWaveformData;

                if (item == null)
                {
                    return null;
                }

                //サンプリングチェック
                if (item.SamplingRate != this.samplingRate)
                {
                    MessageManager.Warning(pty.Resources.MessageWarningSamplingRateMismatch);
                    return null;
                }

                //チャンネルチェック
                if (item.Channel != this.channel)
                {
                    MessageManager.Warning(pty.Resources.MessageWarningSamplingRateMismatch);
                    return null;
                }

                return item;
            }

            return null;
        }

        /// <summary>
        /// 指定した時間がフレーズの開始点または終了点と同じかどうか
        /// </summary>
        /// <param name="checkTime">指定した時間</param>
        /// <param name="checkPoint">開始点か？終了点か？の指定</param>
        /// <param name="phraseId">フレーズID</param>
        /// <returns>一致すればtrue</returns>
        private bool CheckTimePhraseStartEnd(long checkTime, Check checkPoint, string phraseId)
        {
            bool results = false;
            var auditem = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(phraseId);
            // Exact comparison with MillsBegin or MillsEnd; a missing element counts as no match.
            if (auditem != null)
            {
                long getoffset = 0;

                //開始地点だったらオフセットを取得する
                if (checkPoint == Check.START)
                {
                    getoffset = auditem.MillsBegin;
                }
                else
                {
                    //終了点だったら終了時間を取得する
                    getoffset = auditem.MillsEnd;
                }
                if (getoffset == checkTime)
                {
                    results = true;
                }
            }
            return results;
        }

        /// <summary>
        /// 表示倍率に応じた誤差の範囲内なら基準時間に合わせる
        /// </summary>
        /// <param name="baseTime">基準時間</param>
        /// <param name="checkTime">チェックする時間</param>
        /// <returns></returns>
        private long CheckDiffTime(long baseTime, long checkTime)
        {
            long ret = checkTime;

            //波形描画倍率による区間チェックのための波形区間取得
            int start = (int)(SoundListViewModel.Data.Count * ZoomBar.Range.Minimum);
            int end = (int)(SoundListViewModel.Data.Count * ZoomBar.Range.Maximum);
            // The tolerance is three thousandths of the visible point count: 20000 visible points
            // allow 60, in the units of the compared times. A time closer than that to the
            // boundary is snapped to it, so a drag ending near a phrase edge counts as the edge.
            double max = (end - start) / 1000d;
            max *= 3d;

            if (Math.Abs(baseTime - checkTime) < max)
            {
                ret = baseTime;
            }


            return ret;
        }

        /// <summary>
        /// 保存用ファイル名生成
        /// ワークスペース内の既存ファイルの最大番号の次の番号をつける
        /// </summary>
        /// <returns></returns>
        private string GetMakeWavFileName()
        {
            string strsav;
            strsav = WindowStateManager.ProjectViewModel.SelectedItem.Workspace;

            // Every .wav file in the workspace is expected to be one character followed by digits;
            // Convert.ToInt32 throws FormatException for any other name.
            List<string> filelist = new List<string>(Directory.GetFiles(strsav, "*.wav"));
            string filename = string.Empty;
            int val = 0;
            int tmp = 0;
            foreach (var temp in filelist)
            {
                filename = Path.GetFileNameWithoutExtension(temp);
                val = Convert.ToInt32(filename.Substring(1, filename.Length - 1));

                if (tmp < val)
                {
                    tmp = val;
                }
            }

            ++tmp;
            // The highest number plus one, zero-padded to six digits after an 'a'. With
            // a000041.wav present, the new name is a000042.wav; an empty folder gives a000001.wav.
            filename = strsav + @"\a" + tmp.ToString("d6") + ".wav";
            return filename;
        }

        /// <summary>
        /// 録音中にバッファに溜まった音声データを
        /// 波形表示に書き込む処理
        /// バッファが空になったら終了する
        /// </summary>
        private void BufferSoundDataWriting()
        {
            do
            {
                // Runs on the chart's dispatcher until the queue is empty, then marks the buffer
                // empty so the next AddSoundDataBuffer posts a new drain.
                if (dataBuffer.Count == 0)
                {
                    this.isEmptyBuffer = true;
                    return;
                }

                this.isEmptyBuffer = false;

                short data = 0;

                lock (dataBuffer)
                {
                    // Dequeues under the same lock that AddSoundDataBuffer uses to enqueue.
                    data = dataBuffer.Dequeue();
                }

                // Overwrites the dummy point at recordingCount with the recorded amplitude. The
                // cursor then follows it modulo Data.Count, so it wraps to the start once the
                // 180-second buffer is full.
                SoundListViewModel.DataPointUpdate(recordingCount, data, this.SamplingRate);

                // 現在地カーソル移動
                this.CursorLine.Value = recordingCount % SoundListViewModel.Data.Count;

                // カーソル位置も移動。
                recordingCount++;
            } while (true);
        }

        #endregion

        #region Command PhraseMoveSelect

        /// <summary>
        /// フレーズ移動選択の実行可否
        /// </summary>
        protected bool CanPhraseMoveSelect(object parameter)
        {
            // Enabled only in edit mode, as reported by CanCommand.
            return CanCommand.IsEditMode();
        }
        protected void OnPhraseMoveSelect()
        {
        }

        /// <summary>
        /// 波形表示領域更新
        /// </summary>
        private void OnViewTheWaveform()
        {
            // Without a selected section, the waveform is rebuilt from an empty list, which clears
            // the chart through SectionWaveformSet's empty path.
            SectionViewModel sectionViewModel = WindowStateManager.SectionViewModel;
            // 文章エレメントリスト
            List<TextElement> audioList = new List<TextElement>();
            if (sectionViewModel.SelectedItem != null)
            {
                audioList = WindowStateManager.PhraseViewModel.GetAudioPhraseList();
            }
            this.SectionWaveformSet(audioList);
        }

        #endregion

        #endregion
    }
}
