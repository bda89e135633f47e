/*
 * Handles mouse, wheel and keyboard input on a waveform chart. It turns pixel positions into
 * sample indices, keeps a selected index range drawn as a translucent band, and snaps clicks and
 * drags to nearby sync lines. It also lets those lines be dragged to new positions and zooms the
 * visible window. The chart holds a cursor overlay and a range overlay created on load, followed
 * by sync-line overlays that the searches reach by skipping the first two. Selection state lives
 * in fields here and is mirrored into the shared WaveformDisplayViewModel from WindowStateManager,
 * whose mouse-down flag ties the press, move and release handlers together; a press sets the
 * start, moves extend the end, and release or leaving the chart commits both to the saved values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Infragistics.Controls.Charts;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Utility.Content.Element;
using static Velvevio.Renlevan.Authoring.Commands.PhraseCommands;
using static Velvevio.Renlevan.Authoring.Commands.PlaySoundCommands;

namespace Velvevio.Renlevan.Authoring.SubWindows
{
    /// <summary>
    /// WaveformDisplayWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class WaveformDisplayWindow : System.Windows.Controls.ContentControl  
    {
        /// <summary>
        /// マウス左ボタンダウン時の位置
        /// </summary>
        private Point mouseDownPoint;
        /// <summary>
        /// Both are written by GetGraphicPosition: curPos gets the last converted X index and
        /// maxPos the x axis item count.
        /// </summary>
        private double curPos;
        private double maxPos;

        /// <summary>
        /// Sync-line overlay being dragged on the SyncCanvas; set on a press near a line, dropped
        /// when a move finds the left button up, and always cleared at release.
        /// </summary>
        private ValueOverlay moveLine = null;
        /// <summary>
        /// Position of the dragged line among the sync lines, i.e. its ValueOverlay list index
        /// minus the two fixed overlays; this is the index handed to the view model at release.
        /// </summary>
        private int moveLineIndex = 0;
        /// <summary>
        /// Lowest and highest ValueOverlay list indices matched by the last NearTextSyncLineSearch;
        /// 0 means no match, because that search starts scanning at index 2.
        /// </summary>
        private int moveLineCandidacyMinIndex = 0;
        private int moveLineCandidacyMaxIndex = 0;

        /// <summary>
		/// 選択開始位置
		/// </summary>
        private double selectStartPoint = 0;
        /// <summary>
        /// 選択範囲開始位置
        /// </summary>
        private double selectStartRange = 0;
        /// <summary>
        /// 選択範囲終了位置
        /// </summary>
        private double selectEndRange = 0;
        /// <summary>
        /// 移動位置
        /// </summary>
        private double moveStartPoint = 0;
        /// <summary>
        /// 保存用選択範囲開始位置
        /// </summary>
        private double saveStartRange = 0;
        /// <summary>
        /// 保存用選択範囲終了位置
        /// </summary>
        private double saveEndRange = 0;
        /// <summary>
        /// 画面中の再生カーソル位置へ移動方向
        /// </summary>
        private enum Move
        {
            /// <summary>
            /// LEFT shortens the selection end and RIGHT extends it, one step from Get20msPoint per
            /// call in MoveLengeEnd.
            /// </summary>
            LEFT = 0,
            RIGHT
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WaveformDisplayWindow()
        {
            InitializeComponent();

            // DataContext の作成
            WaveformDisplayViewModel vm = new WaveformDisplayViewModel();
            // The handlers below read WindowStateManager.WaveformDisplayViewModel rather than this
            // DataContext; Root_DataContextChanged hands this instance the chart controls.
            this.DataContext = vm;

            if (ZoomBar != null && DataChart != null)
            {
                // A two-way binding of ZoomBar.Range to the chart's HorizontalZoombar.Range keeps
                // the separate zoom bar and the chart zoom in step, so setting either one moves
                // both.
                Binding binding = new Binding();
                binding.Source = DataChart;
                binding.Path = new PropertyPath("HorizontalZoombar.Range");
                binding.Mode = BindingMode.TwoWay;
                ZoomBar.SetBinding(Infragistics.Controls.XamZoombar.RangeProperty, binding);
                // Set after the binding exists, so the full view from 0 to 1 is pushed through to
                // the chart at start.
                ZoomBar.Range = new Infragistics.Controls.Range() { Minimum = 0, Maximum = 1.0 };
            }
        }

        /// <summary>
        /// マウスが領域外へ移動した時／マウス左ボタンが離された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DataChart_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            // Called for releases on the chart and, through Root_PreviewMouseLeftButtonUp, for any
            // left release inside this control.
            WaveformDisplayViewModel vm = WindowStateManager.WaveformDisplayViewModel;
            // A release over the scale button panel is ignored entirely: it neither finishes a
            // drag nor re-enables chart zoom.
            if (spControl.IsMouseOver)
            {
                //スケール操作のUPでは発動させない
                return;
            }
            else if (DataChart.IsMouseOver)
            {
                //DataChartでのマウスアップの場合
                DataChart.IsHorizontalZoomEnabled = true;
                // Only a press that set the mouse-down flag is finished by the preview-up logic; a
                // stray release over the chart just turns zoom back on.
                if (vm.GetVal_mousDown())
                {
                    //DataChartでマウスダウンが発生している場合にマウスアップが行われた場合
                    DataChart_PreviewMouseLeftButtonUp(sender, e);
                }
            }
            else
            {
                // Released outside both areas: the flag is dropped so later moves over the chart
                // no longer extend the selection.
                vm.SetVal_mousDown(false);
            }
        }

        /// <summary>
        /// 波形表示での範囲選択
        /// </summary>
        /// <param name="id"></param>
        public void SelectRangeSetData(string id)
        {
            // Repeats the double-click selection steps for the phrase with the given id: the range
            // becomes that phrase's start and end, the cursor goes to its start, and the time
            // texts are refreshed.
            WaveformDisplayViewModel vm = WindowStateManager.WaveformDisplayViewModel;
            // Allowed when editing is enabled, and also while the main window status is Resync
            // even if editing is off.
            if (vm.IsEditEnabled || WindowStateManager.MainWindowViewModel.Status == MainWindowVewModel.AUDIO_STATUS.Resync)
            {
                // While a drag is in progress the drag owns the selection, so this request is
                // skipped instead of overwriting it.
                if (vm.GetVal_mousDown())
                {
                    //マウスクリック時に選択される場合も継続
                    return;
                }
                var project = WindowStateManager.ProjectViewModel;
                if (project == null || project.IsBackup)
                {
                    return;
                }
                if (CanCommand.IsPDFViewerMode())
                {
                    return;
                }
                if (CanCommand.IsOpenPlayOderDialog())
                {
                    return;
                }

                // The first series must exist before any axis conversion; with no waveform loaded
                // nothing changes.
                var series = this.DataChart.Series.FirstOrDefault();
                if (series == null)
                {
                    //波形が未選択の場合で終了
                    return;
                }

                //特定のFrase位置までRange選択変更
                ClearRangeSet();
                // GetPhraseStartEnd gives start and end indices, or null; on null the selection
                // stays cleared by the previous call.
                var range = vm.GetPhraseStartEnd(id);
                if (range != null)
                {
                    this.selectStartRange = range[0];
                    this.selectEndRange = range[1];
                    vm.SetVal_RangeShowing(true);
                    this.DrawRangeLine();

                    //// 選択範囲終了位置が動くように開始位置を固定させる
                    this.SetVal_saveStartRange(this.selectStartRange);
                    this.SetVal_saveEndRange(this.selectEndRange);

                    selectStartPoint = this.selectStartRange;
                    vm.CursorLine.Value = selectStartPoint;

                    // Cursor and end indices must both lie inside Data before ElementAt; the int
                    // casts truncate fractional axis positions, e.g. 1234.7 reads item 1234.
                    if (vm.SoundListViewModel.Data.Count > 0 && vm.SoundListViewModel.Data.Count > (int)vm.CursorLine.Value && vm.SoundListViewModel.Data.Count > (int)selectEndRange)
                    {
                        vm.CurrentTime = vm.SoundListViewModel.Data.ElementAt((int)vm.CursorLine.Value).Time.ToString(Properties.Resources.SubWindowWaveformDisplayMillisecondFormat);
                        vm.EndTime = vm.SoundListViewModel.Data.ElementAt((int)selectEndRange).Time.ToString(Properties.Resources.SubWindowWaveformDisplayMillisecondFormat);
                        // The resource-formatted times are parsed back with this exact pattern, so
                        // the resource format must produce it or ParseExact throws a
                        // FormatException.
                        string format = "HH:mm:ss.fff";
                        var dtEnd = DateTime.ParseExact(vm.EndTime, format, null);
                        var dtCurrent = DateTime.ParseExact(vm.CurrentTime, format, null);
                        var diff = dtEnd - dtCurrent;
                        // Example: end 00:00:05.250 minus start 00:00:03.100 gives a span of 2 s
                        // 150 ms, shown as 00:00:00:02.150-style fields H:M:S.fff, i.e.
                        // 00:00:02.150.
                        string selectTime = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}", diff.Hours, diff.Minutes, diff.Seconds, diff.Milliseconds);
                        vm.SelectTime = selectTime;
                    }
                }
            }

        }
        /// <summary>
        /// 範囲選択解除
        /// </summary>
        public void ClearRangeSet()
        {
            // Only the active range is zeroed; saveStartRange and saveEndRange keep their last
            // values.
            this.selectStartRange = 0;
            this.selectEndRange = 0;

            WaveformDisplayViewModel vm = WindowStateManager.WaveformDisplayViewModel;

            // Produces 00:00:00.000 for both the selection length and the end time.
            string zeroTime = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}", 0, 0, 0, 0);
            vm.SelectTime = zeroTime;
            vm.EndTime = zeroTime;

            // Hides the band and clears the view model's RangeShowing flag.
            this.ClearRangeLine();
        }
        /// <summary>
        /// マウスの位置計算
        /// </summary>
        /// <param name="series"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        private Point GetGraphicPosition(Series series, Point point)
        {
            // Converts a pixel point on the series into axis values: X becomes a category (sample)
            // index and Y a numeric value, both for the current zoom.
            WaveformDisplayViewModel vm = WindowStateManager.WaveformDisplayViewModel;
			Point graphicPoint = new Point(0, 0);
            // Without a CategoryXAxis the result stays at (0, 0) and curPos/maxPos are not
            // touched.
            if (series.SeriesViewer.Axes.OfType<CategoryXAxis>().Any())
            {
                var xaxis = series.SeriesViewer.Axes.OfType<CategoryXAxis>().First();
                var yaxis = series.SeriesViewer.Axes.OfType<NumericYAxis>().First();
                // The scaler pairs the chart's visible window (WindowRect, in 0..1 fractions) with
                // the axis size in pixels, so GetUnscaledValue maps a pixel to an index under the
                // current zoom and scroll.
                Rect rect = new Rect(0.0, 0.0, xaxis.ActualWidth, yaxis.ActualHeight);
                Rect viewRect = series.SeriesViewer.WindowRect;
                var isInverted = xaxis.IsInverted;
                var param1 = new ScalerParams(viewRect, rect, isInverted);
                graphicPoint.X = xaxis.GetUnscaledValue(point.X, param1);
                // Positions left of the first sample become 0, and positions at or past the end
                // become the last index, e.g. with 5000 samples a point beyond the end gives 4999.
                if (graphicPoint.X < 0)
                {
                    graphicPoint.X = 0;
                }
                else if (vm.SoundListViewModel.Data.Count <= graphicPoint.X)
                {
                    graphicPoint.X = vm.SoundListViewModel.Data.Count - 1;
                }
                var isInverted2 = yaxis.IsInverted;
                var param2 = new ScalerParams(viewRect, rect, isInverted2);
                graphicPoint.Y = yaxis.GetUnscaledValue(point.Y, param2);
                curPos = graphicPoint.X;
                maxPos = DataChartXAxis.ItemsCount;
            }
            return graphicPoint;
        }
        /// <summary>
        /// グラフ上の現在範囲表示
        /// </summary>
        /// <param name="series"></param>
        /// <returns></returns>
        private double GetGraphRange(Series series)
        {
            // Returns how many indices the visible plot width spans; this is the divisor that
            // turns a selected index span into band thickness.
            WaveformDisplayViewModel vm = WindowStateManager.WaveformDisplayViewModel;
            double graphicPointHead = 0.0;
            double graphicPointTail = 0.0;
            if (series.SeriesViewer.Axes.OfType<CategoryXAxis>().Any())
            {
                var xaxis = series.SeriesViewer.Axes.OfType<CategoryXAxis>().First();
                var yaxis = series.SeriesViewer.Axes.OfType<NumericYAxis>().First();
                Rect rect = new Rect(0.0, 0.0, xaxis.ActualWidth, yaxis.ActualHeight);
                Rect viewRect = series.SeriesViewer.WindowRect;
                var isInverted = xaxis.IsInverted;
                var param = new ScalerParams(viewRect, rect, isInverted);
                // The head is the index at the left pixel edge, clamped to 0, and the tail the
                // index at the right edge, clamped to the last index; a view showing 2000 to 6000
                // returns 4000.
                graphicPointHead = xaxis.GetUnscaledValue(0, param);
                if (graphicPointHead < 0)
                {
                    graphicPointHead = 0;
                }
                graphicPointTail = xaxis.GetUnscaledValue(xaxis.ActualWidth, param);
                if (vm.SoundListViewModel.Data.Count <= graphicPointTail)
                {
                    graphicPointTail = vm.SoundListViewModel.Data.Count - 1;
                }
            }
            // Returns 0 when the chart has no category axis.
            return graphicPointTail - graphicPointHead;
        }
        /// <summary>
        /// 近いシンクロポイント検索（結果一覧）
        /// </summary>
        /// <param name="series"></param>
        /// <param name="searchPoint"></param>
        /// <returns></returns>
        private List<ValueOverlay> NearTextSyncLineSearch(Series series, double searchPoint)
        {
            // Collects every sync line within tolerance of searchPoint, in list order, and records
            // the first and last matching list indices in the candidacy fields.
            List<ValueOverlay> nearResultList = new List<ValueOverlay>();

            // ValueOverlays in series order; positions 0 and 1 are the cursor and range lines
            // added in Root_Loaded, which is why scanning starts at 2.
            List<ValueOverlay> syncList = this.DataChart.Series.OfType<ValueOverlay>().ToList();
            //0.3%以下の誤差であった場合近いと判断する）

            double orgRange = DataChartXAxis.ItemsCount * (this.ZoomBar.Range.Maximum - this.ZoomBar.Range.Minimum);
            // Tolerance is 0.3% of the visible index span. Example: 100000 items with zoom 0.2 to
            // 0.3 shows 10000 indices, so checkRange is 30 and a line at 5000 matches points
            // strictly between 4970 and 5030.
            double checkRange = orgRange * 0.003;
            moveLineCandidacyMinIndex = 0;
            moveLineCandidacyMaxIndex = 0;
            // Zooming out widens the tolerance in samples, keeping it roughly the same width in
            // pixels.
            for (int i = 2; i < syncList.Count; i++)
            {
                ValueOverlay tempLine = syncList[i];
                if ((tempLine.Value + checkRange > searchPoint) && ((tempLine.Value - checkRange) < searchPoint))
                {
                    //近い場所
                    if (moveLineCandidacyMinIndex == 0)
                    {
                        moveLineCandidacyMinIndex = i;
                    }
                    moveLineCandidacyMaxIndex = i;
                    nearResultList.Add(tempLine);
                }
            }

            return nearResultList;
        }
        /// <summary>
        /// シンクロポイント検索（ValueOverlay：LindeSyncOverlay型）
        /// </summary>
        /// <param name="series"></param>
        /// <param name="searchPoint"></param>
        /// <param name="syncLineVal"></param>
        /// <param name="syncLineIndex"></param>
        /// <returns></returns>
        private bool TextSyncLineSearch(Series series, double searchPoint, ref ValueOverlay syncLineVal, ref int syncLineIndex)
        {
            // Same window test as NearTextSyncLineSearch, but stops at the first match; outputs
            // are reset first so a miss returns false with null and 0.
            syncLineVal = null;
            syncLineIndex = 0;
            List<ValueOverlay> syncList = this.DataChart.Series.OfType<ValueOverlay>().ToList();
            //0.3%以下の誤差であった場合近いと判断する）

            double orgRange = DataChartXAxis.ItemsCount * (this.ZoomBar.Range.Maximum - this.ZoomBar.Range.Minimum);
            double checkRange = orgRange * 0.003;
            for (int i = 2; i < syncList.Count; i++)
            {
                ValueOverlay tempLine = syncList[i];
                if ((tempLine.Value + checkRange > searchPoint) && ((tempLine.Value - checkRange) < searchPoint))
                {
                    //近い場所
                    syncLineVal = tempLine;
                    // Subtracting the two fixed overlays gives the line's position among sync
                    // lines, the form stored in moveLineIndex.
                    syncLineIndex = i - 2;
                    return true;
                }
            }

            return false;
        }

        //現在のRange範囲ランイン描画取得
        private ValueOverlay GetRangeLine(Series series)
        {
            // Returns the view model's range overlay whatever series is passed in.
            return WindowStateManager.WaveformDisplayViewModel.RangeSelectLine;
        }

        /// <summary>
        /// 選択範囲開始位置の設定
        /// </summary>
        /// <param name="value"></param>
        void SetVal_saveStartRange(double value)
        {
            // The field copy is what CheckRangeEnd and the double-click/phrase paths rely on
            // locally; the view model gets the same value.
            this.saveStartRange = value;
            WindowStateManager.WaveformDisplayViewModel.SetVal_saveStartRange(value);
        }

        /// <summary>
        /// 選択範囲終了位置の設定
        /// </summary>
        /// <param name="value"></param>
        void SetVal_saveEndRange(double value)
        {
            this.saveEndRange = value;
            WindowStateManager.WaveformDisplayViewModel.SetVal_saveEndRange(value);
        }
        /// <summary>
        /// ロード時の波形生成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Root_Loaded(object sender, RoutedEventArgs e)
        {
            // Setup runs only while the shared view model has no SoundListViewModel, so a later
            // Loaded event with the list present adds nothing.
            WaveformDisplayViewModel VM = WindowStateManager.WaveformDisplayViewModel;
            if (VM.SoundListViewModel == null)
            {
                SoundListViewModel SLVM = new SoundListViewModel();
                VM.SoundListViewModel = SLVM;

                // Axis and line series both take their data from the new list, the same Data the
                // handlers index into.
                this.DataChartXAxis.DataContext = SLVM;
                this.LineSeries.DataContext = SLVM;

                //カーソルライン
                ValueOverlay valueOverlay = new ValueOverlay();
                valueOverlay.Axis = this.DataChartXAxis;
                valueOverlay.Value = 0;
                valueOverlay.Brush = new SolidColorBrush(Colors.Black);
                // Added first, so it is the first ValueOverlay in the chart, which MoveLengeEnd
                // relies on when it resets the cursor with First().
                this.DataChart.Series.Add(valueOverlay);
                VM.CursorLine = valueOverlay;

                //レンジライン
                ValueOverlay rangeValOverlay = new ValueOverlay();
                rangeValOverlay.Axis = this.DataChartXAxis;
                rangeValOverlay.Value = 0;
                // The band is made visible later by giving it a pixel thickness in DrawRangeLine,
                // the move handler or the resize handler.
                rangeValOverlay.Thickness = 0;//初期は表示しない
                rangeValOverlay.Brush = new SolidColorBrush(Colors.DodgerBlue);
                rangeValOverlay.Opacity = 0.5;
                // Second overlay; together with the cursor it forms the two entries the sync-line
                // searches skip.
                this.DataChart.Series.Add(rangeValOverlay);
                VM.RangeSelectLine = rangeValOverlay;
            }
        }
        /// <summary>
        /// 一般操作でのマウスアップ（グラフ外）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Root_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releases anywhere in the control go through the shared up handler so drags are
            // finished even outside the chart.
            DataChart_MouseLeftButtonUp(sender, e);
        }

        /// <summary>
        /// データコンテキスト変更時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Root_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                // Hands the chart, line series, canvases and zoom bar to the view model set as
                // DataContext.
                WaveformDisplayViewModel vm = this.DataContext as WaveformDisplayViewModel;
                vm.LineSeries = this.LineSeries;
                vm.DataChart = this.DataChart;
                vm.TextCanvas = this.TextCanvas;
                vm.SyncCanvas = this.SyncCanvas;
                vm.ZoomBar = this.ZoomBar;
            }
        }

        /// <summary>
        /// サイズ変更時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WaveformDisplayWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Chart, scale panel and status bar are kept at the control's full width.
            this.DataChart.Width = this.ActualWidth;
            this.spControl.Width = this.ActualWidth;
            this.statusBar.Width = this.ActualWidth;
            //文字列再度設定
            Commons.WindowStateManager.WaveformDisplayViewModel.DrawPhraseTexts();

            // With a band shown it is recomputed for the new width; this path uses the control's
            // ActualWidth where the other band code uses the x axis width.
            if (Commons.WindowStateManager.WaveformDisplayViewModel.GetVal_RangeShowing() == true)
            {
                var series = this.DataChart.Series.FirstOrDefault();
                var rangeLine = this.GetRangeLine(series);
                // Band sits at the midpoint of start and end; its thickness is the pixel width of
                // the selection.
                rangeLine.Value = (this.selectStartRange + this.selectEndRange) / 2; ;
                rangeLine.Thickness = this.ActualWidth * (Math.Abs(this.selectEndRange - this.selectStartRange) / this.GetGraphRange(series));
            }
        }

        /// <summary>
        /// DataChart X軸が変更されたらGageなどでの減値率を設定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataChartXAxis_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The reduction ratio depends on the axis size, so it is refreshed on every x axis
            // resize.
            WindowStateManager.WaveformDisplayViewModel.SetReductionRatio();
        }

        /// <summary>
        /// ボタンFullスケース再生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnScaleFull_Click(object sender, RoutedEventArgs e)
        {
            ScaleFull();
        }
        /// <summary>
        /// ボタンスケールダウン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnScaleDown_Click(object sender, RoutedEventArgs e)
        {
            ScaleDown();
        }
        /// <summary>
        /// ボタンスケールアップ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnScaleUp_Click(object sender, RoutedEventArgs e)
        {
            ScaleUp();
        }

        private void ZoomBar_ZoomChanged(object sender, Infragistics.Controls.ZoomChangedEventArgs e)
        {

            // Phrase texts are redrawn with the audio phrases of the selected section, or with an
            // empty list when no section is selected; reduction ratio and band then follow the new
            // zoom.
            SectionViewModel svm = WindowStateManager.SectionViewModel;
            var audioPhrase = new List<TextElement>();
            if (svm != null && svm.SelectedItem != null)
            {
                audioPhrase = WindowStateManager.PhraseViewModel.GetAudioPhraseList();
            }
            WaveformDisplayViewModel vm = WindowStateManager.WaveformDisplayViewModel;
            vm.DrawPhraseTexts(audioPhrase);
            vm.SetReductionRatio();
            //Rangeありの場合は再描画
            this.DrawRangeLine();
        }

        /// <summary>
        /// 波形エリアのマウスダウン  色変更がされないように制御
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataChart_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Chart drag-zoom is turned off so pressing and dragging selects a range; the release
            // paths turn it back on.
            this.DataChart.IsHorizontalZoomEnabled = false;

            // The second press of a double-click is left to DataChart_PreviewMouseDoubleClick and
            // does not update mouseDownPoint.
            if (e.ClickCount == 2)
            {
                return;
            }
            WaveformDisplayViewModel vm = WindowStateManager.WaveformDisplayViewModel;
            if (vm.IsEditEnabled == false)
            {
                //編集が許可されていない場合で終了
                return;
            }

            // 編集のためのチェック
            var project = WindowStateManager.ProjectViewModel;
            if (project == null || project.IsBackup)
            {
                return;
            }
            if (CanCommand.IsPDFViewerMode())
            {
                return;
            }
            if (CanCommand.IsOpenPlayOderDialog())
            {
                return;
            }

            this.DataChart.Focus();
            var marginX = this.DataChart.BorderThickness;
            var paddingX = this.DataChart.Padding;

            var series = this.DataChart.Series.FirstOrDefault();
            if (series == null)
            {
                //波形が未選択の場合で終了
                return;
            }
            // The flag marks a drag in progress; the move handler extends the selection only while
            // it is set.
            vm.SetVal_mousDown(true);
            this.DataChart.IsHorizontalZoomEnabled = false;
            // Press position converted to a clamped sample index.
            mouseDownPoint = this.GetGraphicPosition(series, e.GetPosition(series));

            // With a band shown, a press near the saved end grabs the end: start comes back from
            // saveStartRange, the end jumps to the press, and returning early keeps the range so
            // moving drags the end.
            if (vm.GetVal_RangeShowing() == true)
            {
                if (CheckRangeEnd(mouseDownPoint.X))
                {
                    //選択範囲終了位置の修正
                    this.selectStartRange = saveStartRange;
                    this.selectEndRange = mouseDownPoint.X;
                    return;
                }
            }

            // Any other press drops the old selection and starts a new one at the press point.
            this.ClearRangeSet();

            //スタートポイントの設定
            SetXPoints(vm, series);
        }

        /// <summary>
        /// 波形エリアのマウスムーブ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataChart_PreviewMouseMove(object sender, MouseEventArgs e)
        {

            WaveformDisplayViewModel vm = WindowStateManager.WaveformDisplayViewModel;
            var series = this.DataChart.Series.FirstOrDefault();
            if (series == null)
            {
                //波形が未選択の場合で終了
                return;
            }

            if (vm.IsEditEnabled == false)
            {
                //編集が許可されていない場合で終了
                return;
            }
            // 編集のためのチェック
            var project = WindowStateManager.ProjectViewModel;
            if (project == null || project.IsBackup)
            {
                return;
            }
            if (CanCommand.IsPDFViewerMode())
            {
                return;
            }
            if (CanCommand.IsOpenPlayOderDialog())
            {
                return;
            }

            // Pointer position as a clamped sample index.
            Point movePoint = this.GetGraphicPosition(series, e.GetPosition(series));

            //シンクロ位置検索
            ValueOverlay syncLineVal = null;
            int syncLineIndex = 0;
            // Within the 0.3% tolerance the point snaps onto a sync line so a drag end can land
            // exactly on it.
            if (this.TextSyncLineSearch(series, movePoint.X, ref syncLineVal, ref syncLineIndex))
            {
                //近いシンクロはここでとめるようにする
                movePoint.X = syncLineVal.Value;
            }
            // Only dragging to the right of the start updates the band; positions left of the
            // start leave it as last drawn.
            if (vm.GetVal_mousDown() && this.selectStartRange < movePoint.X)
            {
                // During the drag the cursor is pinned at the start and playback is stopped.
                vm.CursorLine.Value = this.selectStartRange;
                vm.StopPlay();
                vm.SetVal_saveEndRange(movePoint.X);
                ValueOverlay rangeLine = this.GetRangeLine(series);
                var xaxis = series.SeriesViewer.Axes.OfType<CategoryXAxis>().First();
                // Center at the midpoint, thickness = axis width × selected span / visible span.
                // Example: 800 px axis, 4000 visible indices, selection 1000 to 1500 gives value
                // 1250 and thickness 100 px.
                rangeLine.Value = (this.selectStartRange + movePoint.X) / 2;
                rangeLine.Thickness = xaxis.ActualWidth * (Math.Abs(movePoint.X - this.selectStartRange) / this.GetGraphRange(series));
                vm.SetVal_RangeShowing(true);
                // The end index is bounds-checked against Data before reading its time.
                if (vm.SoundListViewModel.Data.Count > 0 && vm.SoundListViewModel.Data.Count > (int)movePoint.X)
                {
                    // Start time is read from selectStartPoint, the point set by the press.
                    vm.CurrentTime = vm.SoundListViewModel.Data.ElementAt((int)this.selectStartPoint).Time.ToString(Properties.Resources.SubWindowWaveformDisplayMillisecondFormat);
                    vm.EndTime = vm.SoundListViewModel.Data.ElementAt((int)movePoint.X).Time.ToString(Properties.Resources.SubWindowWaveformDisplayMillisecondFormat);
                    string format = "HH:mm:ss.fff";
                    var dtEnd = DateTime.ParseExact(vm.EndTime, format, null);
                    var dtCurrent = DateTime.ParseExact(vm.CurrentTime, format, null);
                    var diff = dtEnd - dtCurrent;
                    string selectTime = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}", diff.Hours, diff.Minutes, diff.Seconds, diff.Milliseconds);
                    vm.SelectTime = selectTime;
                }
            }
        }
        /// <summary>
        /// 波形エリアのマウスアップ　移動位置到達
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataChart_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            WaveformDisplayViewModel vm = WindowStateManager.WaveformDisplayViewModel;
            // Ends the drag before anything else so later moves no longer extend the selection.
            vm.SetVal_mousDown(false);

            vm.CursorLine.Value = this.selectStartRange;

            var series = this.DataChart.Series.FirstOrDefault();
            // The release point is recomputed and snapped the same way as during moves, so the end
            // matches what was shown.
            this.mouseDownPoint = this.GetGraphicPosition(series, e.GetPosition(series));

            //シンクロ位置検索
            ValueOverlay syncLineVal = null;
            int syncLineIndex = 0;
            if (this.TextSyncLineSearch(series, mouseDownPoint.X, ref syncLineVal, ref syncLineIndex))
            {
                //近いシンクロはここでとめるようにする
                this.mouseDownPoint.X = syncLineVal.Value;
            }

            this.selectEndRange = this.mouseDownPoint.X;
            vm.SetVal_saveEndRange(mouseDownPoint.X);

            // Releasing left of the start discards the selection; a click without movement gives
            // start equal to end and goes on.
            if (selectStartRange > selectEndRange)
            {
                this.ClearRangeSet();
                return;
            }
            // Commits start and end to the saved values and re-enables chart zoom.
            this.DataChart_MouseLeftButtonUpAndLeave(sender, e);
        }
        /// <summary>
        /// マウスがグラフ領域外へ移動した時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataChart_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the chart commits the current selection like a release, but does not clear
            // the mouse-down flag.
            DataChart_MouseLeftButtonUpAndLeave(sender, e);
        }

        /// <summary>
        /// マウスがグラフ領域外へ移動した時・マウスが離された時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataChart_MouseLeftButtonUpAndLeave(object sender, MouseEventArgs e)
        {
            WaveformDisplayViewModel vm = WindowStateManager.WaveformDisplayViewModel;
            // With editing off only zoom is restored; no selection values are saved.
            if (vm.IsEditEnabled == false)
            {
                this.DataChart.IsHorizontalZoomEnabled = true;
                //編集が許可されていない場合で終了
                return;
            }
            // 編集のためのチェック
            var project = WindowStateManager.ProjectViewModel;
            if (project == null || project.IsBackup)
            {
                return;
            }
            if (CanCommand.IsPDFViewerMode())
            {
                return;
            }
            if (CanCommand.IsOpenPlayOderDialog())
            {
                return;
            }

            var series = this.DataChart.Series.FirstOrDefault();
            if (series == null)
            {
                //波形が未選択の場合で終了
                return;
            }

            // Start is saved as is; only the end is snapped below.
            this.SetVal_saveStartRange(this.selectStartRange);


            //変更点0.3%以下の誤差であった場合近いと判断する）
            double saveEndRange = this.selectEndRange;
            this.CheckNearSyncLineXPoint(series, this.selectEndRange, ref saveEndRange);
            this.selectEndRange = saveEndRange;

            this.SetVal_saveEndRange(this.selectEndRange);

            // Chart drag-zoom is restored for normal zoom use.
            this.DataChart.IsHorizontalZoomEnabled = true;
        }

        /// <summary>
        /// 波形エリアのダブルクリック ここでフレーズ選択
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataChart_PreviewMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Selects the phrase at mouseDownPoint, the position last stored by an earlier mouse
            // handler for this double-click.
            WaveformDisplayViewModel vm = WindowStateManager.WaveformDisplayViewModel;
            if (vm.IsEditEnabled == false)
            {
                //編集が許可されていない場合で終了
                return;
            }
            // 編集のためのチェック
            var project = WindowStateManager.ProjectViewModel;
            if (project == null || project.IsBackup)
            {
                return;
            }
            if (CanCommand.IsPDFViewerMode())
            {
                return;
            }
            if (CanCommand.IsOpenPlayOderDialog())
            {
                return;
            }

            var series = this.DataChart.Series.FirstOrDefault();
            if (series == null)
            {
                //波形が未選択の場合で終了
                return;
            }

            // The old selection is dropped before the phrase's range replaces it.
            this.ClearRangeSet();
            //Frase選択設定（Frase番号・再生位置設定）
            vm.SelectPhraseChange(mouseDownPoint.X);
            //特定のFrase位置までRange選択変更
            var range = vm.GetPhraseStartEnd(series, mouseDownPoint.X);
            // Selection becomes the start and end indices returned for the phrase at that
            // position.
            this.selectStartRange = range[0];
            this.selectEndRange = range[1];
            vm.SetVal_RangeShowing(true);
            this.DrawRangeLine();
            // Clears the flag set by the first press so moves after the double-click do not extend
            // the range.
            vm.SetVal_mousDown(false);

            // 選択範囲終了位置が動くように開始位置を固定させる
            this.SetVal_saveStartRange(this.selectStartRange);
            this.SetVal_saveEndRange(this.selectEndRange);

            selectStartPoint = this.selectStartRange;
            vm.CursorLine.Value = selectStartPoint;

            // Same bounds check and time span calculation as in SelectRangeSetData.
            if (vm.SoundListViewModel.Data.Count > 0 && vm.SoundListViewModel.Data.Count > (int)vm.CursorLine.Value && vm.SoundListViewModel.Data.Count > (int)selectEndRange)
            {
                vm.CurrentTime = vm.SoundListViewModel.Data.ElementAt((int)vm.CursorLine.Value).Time.ToString(Properties.Resources.SubWindowWaveformDisplayMillisecondFormat);
                vm.EndTime = vm.SoundListViewModel.Data.ElementAt((int)selectEndRange).Time.ToString(Properties.Resources.SubWindowWaveformDisplayMillisecondFormat);
                string format = "HH:mm:ss.fff";
                var dtEnd = DateTime.ParseExact(vm.EndTime, format, null);
                var dtCurrent = DateTime.ParseExact(vm.CurrentTime, format, null);
                var diff = dtEnd - dtCurrent;
                string selectTime = string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}", diff.Hours, diff.Minutes, diff.Seconds, diff.Milliseconds);
                vm.SelectTime = selectTime;
            }
        }
        /// <summary>
        /// 波形表示部分でのマウスホイールのズーム機能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataChart_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // With no samples there is nothing to zoom.
            if (WindowStateManager.WaveformDisplayViewModel.SoundListViewModel.Data.Count <= 0)
            {
                return;
            }
            double orgMin =this.ZoomBar.Range.Minimum; 
            double max =this.ZoomBar.Range.Maximum;
            // The new maximum comes from PreCalcReductionRatio with the current maximum and
            // minimum; the wheel delta is not read here.
            max = WindowStateManager.WaveformDisplayViewModel.PreCalcReductionRatio(this.ZoomBar.Range.Maximum,this.ZoomBar.Range.Minimum);
            // The range is replaced, keeping the minimum, only when that maximum differs, and the
            // band is redrawn for the new scale.
            if (max != this.ZoomBar.Range.Maximum)
            {
                this.ZoomBar.Range = new Infragistics.Controls.Range() { Minimum = orgMin, Maximum = max };
                this.DrawRangeLine();
            }
        }


        /// <summary>
        /// True when downPoint lies strictly within 0.5% of the visible index span around
        /// saveEndRange. Example: 100000 items at zoom 0 to 0.1 gives 10000 visible, tolerance 50,
        /// so a saved end of 3000 is grabbed by presses between 2950 and 3050.
        /// </summary>
        private bool CheckRangeEnd(double downPoint)
        {
            bool ret = false;

            double checkRange = DataChartXAxis.ItemsCount * (this.ZoomBar.Range.Maximum - this.ZoomBar.Range.Minimum) * 0.005;

            if (((saveEndRange + checkRange) > downPoint) && ((saveEndRange - checkRange) < downPoint))
            {
                //近い場所
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// マウス左クリックして領域位置の割り当てスリンク位置へ
        /// </summary>
        /// <param name="waveformVM"></param>
        /// <param name="series"></param>
        private void SetXPoints(WaveformDisplayViewModel waveformVM, Series series)
        {
            // Cursor-move display is switched off while the cursor is set and back on at the end
            // of this method.
            waveformVM.IsShowingTextSyncCursorMove = false;

            ValueOverlay syncLineVal = null;
            int syncLineIndex = 0;

            // A press near a sync line starts everything on that line: selection, cursor and the
            // move start and index are taken from it.
            if (this.TextSyncLineSearch(series, mouseDownPoint.X, ref syncLineVal, ref syncLineIndex))
            {
                moveStartPoint = syncLineVal.Value;
                selectStartRange = syncLineVal.Value;
                selectEndRange = syncLineVal.Value;
                selectStartPoint = syncLineVal.Value;
                moveLineIndex = syncLineIndex;
                mouseDownPoint.X = syncLineVal.Value;
                waveformVM.CursorLine.Value = syncLineVal.Value;

                // The phrase at the new cursor position becomes the selected phrase.
                waveformVM.SelectPhraseChange(waveformVM.CursorLine.Value);
            }
            else
            {
                // No sync line nearby: selection and cursor start at the press point itself.
                selectStartPoint = mouseDownPoint.X;
                selectStartRange = mouseDownPoint.X;
                selectEndRange = mouseDownPoint.X;
                waveformVM.CursorLine.Value = selectStartPoint;

                waveformVM.SelectPhraseChange(waveformVM.CursorLine.Value);
            }
            // Start time shown only when the start index is inside Data.
            if (waveformVM.SoundListViewModel.Data.Count > 0 && waveformVM.SoundListViewModel.Data.Count > (int)selectStartPoint)
            {
                waveformVM.CurrentTime = waveformVM.SoundListViewModel.Data.ElementAt((int)selectStartPoint).Time.ToString(Properties.Resources.SubWindowWaveformDisplayMillisecondFormat);
            }
            waveformVM.IsShowingTextSyncCursorMove = true;
        }

        /// <summary>
        /// 範囲選択ライン描画
        /// </summary>
        private void DrawRangeLine()
        {
            // Recomputes the band from selectStartRange and selectEndRange for the current zoom;
            // used after zoom changes and new selections.
            var project = Commons.WindowStateManager.ProjectViewModel;

            if (project == null || project.IsBackup)
            {
                //バックアップ時書き込みしない
                return;
            }
            if (CanCommand.IsPDFViewerMode())
            {
                return;
            }
            if (CanCommand.IsOpenPlayOderDialog())
            {
                return;
            }

            WaveformDisplayViewModel vm = WindowStateManager.WaveformDisplayViewModel;
            // Nothing is drawn unless a range is flagged as shown, so zooming never makes a
            // cleared band reappear.
            if (vm.GetVal_RangeShowing() == false)
            {
                //描画されていない場合で終了
                return;
            }


            var series = this.DataChart.Series.FirstOrDefault();
            var rangeLine = this.GetRangeLine(series);

            // Returns early until Root_Loaded has created the range overlay.
            if (rangeLine == null)
            {
                return;
            }
            var xaxis = series.SeriesViewer.Axes.OfType<CategoryXAxis>().First();
            rangeLine.Value = (this.selectStartRange + this.selectEndRange) / 2; ;
            // Thickness = axis width × selected span / visible span, so the band keeps covering
            // the same samples at any zoom.
            rangeLine.Thickness = xaxis.ActualWidth * (Math.Abs(this.selectEndRange - this.selectStartRange) / this.GetGraphRange(series));
            vm.SetVal_RangeShowing(true);
        }
        /// <summary>
        /// ラインクリア
        /// </summary>
        private void ClearRangeLine()
        {
            // Setting value and thickness to 0 hides the band; RangeShowing false stops
            // DrawRangeLine from redrawing it.
            var series = this.DataChart.Series.FirstOrDefault();
            var rangeLine = this.GetRangeLine(series);
            rangeLine.Value = 0;
            rangeLine.Thickness = 0;
            WindowStateManager.WaveformDisplayViewModel.SetVal_RangeShowing(false);
        }
        //TextSync中の場合
        /// <summary>
        /// SyncCanvas_PreviewMouseLeftButtonDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SyncCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // マウスをキャプチャする
            SyncCanvas.CaptureMouse();

            WaveformDisplayViewModel vm = WindowStateManager.WaveformDisplayViewModel;
            if (vm.IsEditEnabled == false)
            {
                //編集が許可されていない場合で終了
                return;
            }
            // 編集のためのチェック
            var project = WindowStateManager.ProjectViewModel;
            if (project == null || project.IsBackup)
            {
                return;
            }
            if (CanCommand.IsPDFViewerMode())
            {
                return;
            }
            if (CanCommand.IsOpenPlayOderDialog())
            {
                return;
            }

            var series = this.DataChart.Series.FirstOrDefault();
            if (series == null)
            {
                //波形が未選択の場合で終了
                return;
            }
            // Chart drag-zoom is off while a sync line may be dragged.
            this.DataChart.IsHorizontalZoomEnabled = false;
            //マウスダウンの位置取得
            mouseDownPoint = this.GetGraphicPosition(series, e.GetPosition(series));

            //ライン検索
            ValueOverlay syncLineVal = null;
            int syncLineIndex = 0;

            // Only a press near a sync line starts a drag; otherwise moveLine keeps its value from
            // the last release, which clears it.
            if (this.TextSyncLineSearch(series, mouseDownPoint.X, ref syncLineVal, ref syncLineIndex))
            {
                moveLine = syncLineVal;
                moveLineIndex = syncLineIndex;
                moveStartPoint = syncLineVal.Value;
            }
        }
        /// <summary>
        /// TextMoveSyncCanvas_PreviewMouseMove
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SyncCanvas_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            WaveformDisplayViewModel vm = WindowStateManager.WaveformDisplayViewModel;
            var series = this.DataChart.Series.FirstOrDefault();
            if (series == null)
            {
                //波形が未選択の場合で終了
                return;
            }
            if (vm.IsEditEnabled == false)
            {
                //編集が許可されていない場合で終了
                return;
            }
            // 編集のためのチェック
            var project = WindowStateManager.ProjectViewModel;
            if (project == null || project.IsBackup)
            {
                return;
            }
            if (CanCommand.IsPDFViewerMode())
            {
                return;
            }
            if (CanCommand.IsOpenPlayOderDialog())
            {
                return;
            }

            // Pointer position as a clamped sample index; no sync snapping here.
            this.mouseDownPoint = this.GetGraphicPosition(series, e.GetPosition(series));

            // Control.MouseButtons reads the current physical button state, so a drag whose
            // release was missed is dropped on the next move.
            if ((System.Windows.Forms.Control.MouseButtons & System.Windows.Forms.MouseButtons.Left) != System.Windows.Forms.MouseButtons.Left)
            {
                this.moveLine = null;
            }

            //ライン移動
            if (this.moveLine != null)
            {
                // The line follows the pointer, and phrase texts are redrawn on every move.
                this.moveLine.Value = mouseDownPoint.X;
                vm.DrawPhraseTexts();
            }

        }
        /// <summary>
        /// SyncCanvas_MouseLeftButtonUpAndLeave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SyncCanvas_MouseLeftButtonUpAndLeave(object sender, MouseEventArgs e)
        {

        }
        /// <summary>
        /// SyncCanvas_PreviewMouseLeftButtonUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SyncCanvas_PreviewMouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            // コマンド内で使用するので PlaySoundSingleton.IsPlayLock は画面側で制御する
            PlaySoundSingleton.Instance.IsPlayLock = true;
            // 0 means no move or an accepted move; the finally block auto-plays only while it
            // stays 0.
            int resultMD_TSplitMove = 0;
            try
            {
                WaveformDisplayViewModel vm = WindowStateManager.WaveformDisplayViewModel;
                // With editing off the handler leaves early, but the finally block still unlocks
                // playback and may auto-play.
                if (vm.IsEditEnabled == false)
                {
                    //編集が許可されていない場合で終了
                    this.DataChart.IsHorizontalZoomEnabled = true;
                    SyncCanvas.ReleaseMouseCapture();
                    return;
                }
                //ライン移動
                if (this.moveLine != null)
                {
                    vm.IsShowingTextSyncCursorMove = false;
                    bool isError = false;
                    //動かしているかどうか
                    if (this.moveLine.Value != this.moveStartPoint)
                    {
                        // Converts the zoom fractions to indices: with 10000 samples and zoom 0.25
                        // to 0.5 the visible window is 2500 to 5000; a line dropped outside it
                        // snaps back.
                        var maxWidth = 1.0 / vm.SoundListViewModel.Data.Count;
                        var minRatio = this.ZoomBar.Range.Minimum / maxWidth;
                        var maxRatio = this.ZoomBar.Range.Maximum / maxWidth;
                        if (minRatio > this.moveLine.Value || maxRatio < this.moveLine.Value)
                        {
                            this.moveLine.Value = this.moveStartPoint;
                            this.moveLine = null;
                            vm.DrawPhraseTexts();
                            // A drop outside the view is reverted without a warning and leaves the
                            // result code at 0.
                            isError = true;
                        }

                        if (isError == false)
                        {
                            // Signed distance in samples from where the line started, passed with
                            // the line's index to the view model.
                            var rangeValue = this.moveLine.Value - this.moveStartPoint;
                            //リンクポイントから移動したシンクロ量<分割処理>
                            resultMD_TSplitMove = vm.TextSyncCursorMovedAudioSet(this.moveLineIndex, rangeValue);
                            //リアル移動チェック
                            if (resultMD_TSplitMove != 0)
                            {
                                this.moveLine.Value = this.moveStartPoint;
                                this.moveLine = null;
                                vm.DrawPhraseTexts();
                                isError = true;
                                //エラー種別のメッセージ出力
                                switch (resultMD_TSplitMove)
                                {
                                    case -1:
                                        MessageManager.Warning(Properties.Resources.MessageWarningSyncMoveTop);
                                        break;
                                    case -3:
                                        MessageManager.Warning(Properties.Resources.MessageWarningLinkAudioFileTextSyncMove);
                                        break;
                                    default:
                                        MessageManager.Warning(Properties.Resources.MessageWarningSyncMove);
                                        break;
                                }
                            }
                        }
                    }
                    // Runs for an accepted move and for a click on a line without moving it.
                    if ((!isError) && this.moveLine != null)
                    {
                        // MoveLineChenge returns float.MaxValue (widened to double) when it has no
                        // adjusted position; any other value becomes the line's position.
                        double checkPoint = vm.MoveLineChenge(moveLineIndex);
                        if (float.MaxValue != checkPoint)
                        {
                            this.moveLine.Value = checkPoint;
                        }

                        // The cursor follows the line's final position.
                        vm.CursorLine.Value = this.moveLine.Value;

                        // A moved line turns blue and the current time is refreshed when the
                        // cursor index is inside Data.
                        if (this.moveLine.Value != this.moveStartPoint)
                        {
                            this.moveLine.Brush = new SolidColorBrush(Colors.Blue);
                            vm.DrawPhraseTexts();
                            if (vm.SoundListViewModel.Data.Count > 0 && vm.SoundListViewModel.Data.Count > (int)vm.CursorLine.Value)
                            {
                                vm.CurrentTime = vm.SoundListViewModel.Data.ElementAt((int)vm.CursorLine.Value).Time.ToString(Properties.Resources.SubWindowWaveformDisplayMillisecondFormat);
                            }
                        }
                        // The phrase at the final cursor position becomes the selected phrase.
                        vm.SelectPhraseChange(vm.CursorLine.Value);
                    }
                    vm.IsShowingTextSyncCursorMove = true;
                }
                // Drag state is reset whatever the outcome, so the next press starts fresh.
                this.moveLine = null;
                this.moveLineIndex = 0;
                this.moveStartPoint = 0;
                moveLineCandidacyMinIndex = 0;
                moveLineCandidacyMaxIndex = 0;

                this.DataChart.IsHorizontalZoomEnabled = true;

                // マウスのキャプチャを解除する
                SyncCanvas.ReleaseMouseCapture();
            }
            finally
            {
                // Playback lock is released on every path, including early returns and exceptions.
                PlaySoundSingleton.Instance.IsPlayLock = false;
                // 自動再生の場合は再生する
                if (resultMD_TSplitMove == 0 && PlaySoundSingleton.Instance.IsAutoPlay)
                {
                    PhrasePlayByPhraseSelectChangedCommand.Execute();
                }
            }
        }
        /// <summary>
        /// 0.3%以下の誤差であった場合近いと判断する）
        /// </summary>
        /// <param name="series"></param>
        /// <param name="checkPoint"></param>
        /// <param name="setPoint"></param>
        private void CheckNearSyncLineXPoint(Series series, double checkPoint, ref double setPoint)
        {
            //近いリンクポイント検索
            var linkPointList = NearTextSyncLineSearch(series, checkPoint);
            // The first near sync line in list order wins; otherwise the checked point is kept
            // unchanged.
            if (linkPointList != null && linkPointList.Count != 0)
            {
                //1番目をチェック
                setPoint = linkPointList[0].Value;
            }
            else
            {
                setPoint = checkPoint;
            }
        }
        /// <summary>
        /// 画面中の再生カーソルを移動
        /// </summary>
        /// <param name="move"></param>
        private bool MoveLengeEnd(Move move)
        {
            // Moves the selection end one step from Get20msPoint; returns false when nothing moved
            // so the key stays unhandled.
            WaveformDisplayViewModel vm = WindowStateManager.WaveformDisplayViewModel;
            if (vm == null)
            {
                return false;
            }
            if (vm.GetVal_RangeShowing() == false)
            {
                return false;
            }

            double con_20ms = vm.Get20msPoint();
            if (move == Move.LEFT)
            {
                // Shortening is refused once the span is at most one step, so the end stays past
                // the start. Example: start 1000, end 1300, step 200 moves to 1100, then the next
                // LEFT is refused.
                if (selectEndRange - selectStartRange <= con_20ms)
                {
                    return false;
                }
            }

            var series = this.DataChart.Series.FirstOrDefault();
            if (series == null)
            {
                //波形が未選択の場合で終了
                return false;
            }

            if (move == Move.RIGHT)
            {
                this.selectEndRange = this.selectEndRange + con_20ms;
            }
            else
            {
                this.selectEndRange = this.selectEndRange - con_20ms;
            }

            ValueOverlay rangeLine = this.GetRangeLine(series);
            var xaxis = series.SeriesViewer.Axes.OfType<CategoryXAxis>().First();
            // Band redrawn for the new end with the same midpoint and thickness rule as
            // DrawRangeLine.
            rangeLine.Value = (this.selectStartRange + this.selectEndRange) / 2;
            rangeLine.Thickness = xaxis.ActualWidth * (Math.Abs(this.selectEndRange - this.selectStartRange) / this.GetGraphRange(series));
            // Only the view model's saved end is set here; the local saveEndRange used by
            // CheckRangeEnd keeps its value.
            vm.SetVal_saveEndRange(this.selectEndRange);

            // The first ValueOverlay is the cursor line, reset to the selection's start point.
            this.DataChart.Series.OfType<ValueOverlay>().First().Value = this.selectStartPoint;
            return true;
        }

        /// <summary>
        /// フルスケール再生
        /// </summary>
        private void ScaleFull()
        {
            // Shows the whole waveform and redraws the band for that scale.
            this.ZoomBar.Range = new Infragistics.Controls.Range() { Minimum = 0, Maximum = 1.0 };
            this.DrawRangeLine();
        }
        /// <summary>
        /// z拡大(中心カーソル位置）
        /// </summary>
        private void ScaleUp()
        {
            WaveformDisplayViewModel vm = WindowStateManager.WaveformDisplayViewModel;
            if (vm.SoundListViewModel.Data.Count <= 0)
            {
                return;
            }

            double orgMin = this.ZoomBar.Range.Minimum;
            double orgMax = this.ZoomBar.Range.Maximum;
            // Cursor index as a 0..1 fraction of the data, the same units as the zoom range.
            double cursorRatio = vm.CursorLine.Value / vm.SoundListViewModel.Data.Count;

            // Each edge moves halfway toward the cursor, halving the width. Example: range 0 to 1
            // with cursor at 0.4 gives 0.2 to 0.7; with range 0.2 to 0.4 and cursor at 0.8 the
            // view shifts to 0.5 to 0.6.
            double min = (orgMin + cursorRatio) / 2.0;
            double max = (cursorRatio + orgMax) / 2.0;

            // The width never drops below 0.0001; a narrower result keeps the old minimum and sets
            // max to minimum plus 0.0001.
            if (max - min < 0.0001)
            {
                min = orgMin;
                max = min + 0.0001;
            }
            //矛盾論マックス値云々補正
            max = WindowStateManager.WaveformDisplayViewModel.PreCalcReductionRatio(max, min);
            //最大時 Minimumシカ動かない
            //最も圧縮された時ズーム操作がおかしくなる問題へ対応

            this.ZoomBar.Range = new Infragistics.Controls.Range() { Minimum = min, Maximum = max };
            this.DrawRangeLine();
        }
        /// <summary>
        /// 縮小(中心カーソル位置）
        /// </summary>
        private void ScaleDown()
        {
            WaveformDisplayViewModel vm = WindowStateManager.WaveformDisplayViewModel;
            if (vm.SoundListViewModel.Data.Count <= 0)
            {
                return;
            }
            double orgMin = this.ZoomBar.Range.Minimum;
            double orgMax = this.ZoomBar.Range.Maximum;
            // Cursor as a 0..1 fraction; each edge moves away from it by its current distance,
            // doubling the width.
            double cursorRatio = vm.CursorLine.Value / vm.SoundListViewModel.Data.Count;
            //Max　Minが1以下になろうとする場合
            double baseScale = orgMax - orgMin;
            // Example: range 0.2 to 0.6 with cursor 0.3 gives 0.1 to 0.9.
            double min = orgMin - (cursorRatio - orgMin);
            //矛盾した場合は0へ
            double max = orgMax + (orgMax - cursorRatio);

            // Past the left end the view is pinned at 0 with double the old width, capped at 1;
            // range 0.1 to 0.5 with cursor 0.4 gives 0 to 0.8.
            if (min < 0)
            {
                min = 0;
                max = min + baseScale * 2;
                if (max > 1)
                {
                    max = 1;
                }
            }
            else if (max > 1)
            {
                //マックスを超えた場合
                max = 1;
                min = 1 - baseScale * 2;
                if (min < 0)
                {
                    min = 0;
                }
            }

            this.ZoomBar.Range = new Infragistics.Controls.Range() { Minimum = min, Maximum = max };
            this.DrawRangeLine();
        }

        /// <summary>
        /// キー制御
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Root_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space, including a Space consumed by the IME, toggles play and stop and ends key
            // handling regardless of state.
            if ((e.Key == Key.Space) ||
                ((e.Key == Key.ImeProcessed) && (e.ImeProcessedKey == Key.Space)))
            {
                CurrentPosSequentialPlayStopCommand.ExecuteWithCan(null);
                return;
            }

            // All other shortcuts work only while playback is stopped and a phrase is selected.
            if (PlaySoundSingleton.Instance.PlayStatus != PlaySoundSingleton.PLAY_STATUS.Stop)
            {
                return;
            }

            PhraseViewModel phraseVM = WindowStateManager.PhraseViewModel;
            if (phraseVM.SelectedItem == null)
            {
                return;
            }

            WaveformDisplayViewModel waveVM = WindowStateManager.WaveformDisplayViewModel;
            if (waveVM == null)
            {
                return;
            }

            // 編集中である
            if (DaisyAuthoringSingleton.Instance.GetAudioElement(phraseVM.SelectedItem.Model.SyncID) != null)
            {
                if (e.Key == Key.C && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
                {
                    // フレーズコマンド
                    WaveformCopyCommand.ExecuteWithCan(null);
                }

                // Ctrl+Alt+V is left alone and ends key handling.
                if (e.Key == Key.V && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
                {
                    if ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
                    {
                        return;
                    }
                    // フレーズコマンド
                    WaveformPasteCommand.ExecuteWithCan(null);
                }

                if ((e.Key == Key.X) && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
                {
                    // フレーズコマンド
                    WaveformCutCommand.ExecuteWithCan(null);
                }

                // Delete is marked handled so it does not reach other controls.
                if ((e.Key == Key.Delete))
                {
                    WaveformDeleteCommand.ExecuteWithCan(null);
                    e.Handled = true;
                }
                // Plain arrows move the selection end; they are marked handled only when
                // MoveLengeEnd actually moved it.
                if (((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
                     && ((Keyboard.Modifiers & ModifierKeys.Alt) != ModifierKeys.Alt)
                     && ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift))
                {
                    // 20ms移動
                    if ((e.Key == Key.Left) && MoveLengeEnd(Move.LEFT))
                    {
                        e.Handled = true;
                    }
                    else if ((e.Key == Key.Right) && MoveLengeEnd(Move.RIGHT))
                    {
                        e.Handled = true;
                    }
                }

                // Ctrl+Up zooms in and Ctrl+Down zooms out around the cursor.
                if ((e.Key == Key.Up) && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
                {
                    this.ScaleUp();
                }
                else if ((e.Key == Key.Down) && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
                {
                    this.ScaleDown();
                }
                // Ctrl+Shift+Down first passes the Ctrl+Down test, so ScaleDown runs and then
                // ScaleFull leaves the full range.
                if ((e.Key == Key.Down) && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) && ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift))
                {
                    this.ScaleFull();
                }
            }

            // Checked before the Ctrl-only branches because those tests also match when Alt is
            // held; Ctrl+Alt+arrows step to the previous or next phrase.
            if ((e.Key == Key.Left) && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) && ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt))
            {
                // フレーズコマンド
                MovePrevPhraseCommand.ExecuteWithCan(null);
                e.Handled = true;
            }
            else if ((e.Key == Key.Right) && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) && ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt))
            {
                // フレーズコマンド
                MoveNextPhraseCommand.ExecuteWithCan(null);
                e.Handled = true;
            }
            else if ((e.Key == Key.Left) && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                // Ctrl+Shift moves the cursor by 100 and Ctrl alone by 1000, negative to the left.
                if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                {
                    // 波形エリアを1/10(100ms)カーソル移動
                    MovePhraseCommand.ExecuteWithCan("-100");
                }
                else
                {
                    // 波形エリアを1s カーソル移動
                    MovePhraseCommand.ExecuteWithCan("-1000");
                }
                e.Handled = true;
            }
            else if ((e.Key == Key.Right) && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                {
                    // 波形エリアを1/10(100ms)カーソル移動
                    MovePhraseCommand.ExecuteWithCan("100");
                }
                else
                {
                    // 波形エリアを1s カーソル移動
                    MovePhraseCommand.ExecuteWithCan("1000");
                }
                e.Handled = true;
            }
            else if ((e.Key == Key.Left) && ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift))
            {
                // フレーズコマンド
                PhraseSelectionCommand.ExecuteWithCan("false");
                e.Handled = true;
            }
            else if ((e.Key == Key.Right) && ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift))
            {
                // フレーズコマンド
                PhraseSelectionCommand.ExecuteWithCan("true");
                e.Handled = true;
            }
        }
    }
}
