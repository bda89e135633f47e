/*
 * PeakMeter is a WPF level meter that maps an integer sample Value (0 to 32767 full scale) onto a
 * 0–50 dB-style scale and draws it with four children added to ControlGrid: a gradient rectangle,
 * a mask rectangle painted with Background that hides the unlit part, a thin peak-hold rectangle
 * and a canvas of labels. The Loaded and SizeChanged handlers rebuild the gradient and labels
 * through DrawingVisualLevelBase, which then redraws the level. Each Value change goes through
 * OnValueChanged to DrawingVisualLevel, which converts the value and hands it to the bar and peak
 * methods. The peak mark is kept in peakValue and timed by peakWatch, so it survives between
 * calls.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Velvevio.Controls
{
    /// <summary>
    /// PeakMeter.xaml の相互作用ロジック
    /// </summary>
    public partial class PeakMeter : UserControl
    {
        #region Dependency property
        /// <summary>
        /// The change callback is what makes a new Value redraw the meter. The CLR setter's
        /// negative clamp applies only through the wrapper, but DrawingVisualLevel maps any value
        /// of zero or below to the bottom anyway.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(int), typeof(PeakMeter), new FrameworkPropertyMetadata(0, new PropertyChangedCallback(OnValueChanged)));
        /// <summary>
        /// Orientation, the colors, IsLabel, IsMiddleColor and GradientOpacity have no change
        /// callbacks. They are read only when DrawingVisualLevelBase or DrawingVisualLevel runs, so
        /// a change shows at the next load, resize or Value update.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register(nameof(Orientation), typeof(Orientation), typeof(PeakMeter), new FrameworkPropertyMetadata(Orientation.Vertical));

        public static readonly DependencyProperty IsLabelProperty =
            DependencyProperty.Register(nameof(IsLabel), typeof(bool), typeof(PeakMeter), new FrameworkPropertyMetadata(true));
        public static readonly DependencyProperty IsPeakProperty =
            DependencyProperty.Register(nameof(IsPeak), typeof(bool), typeof(PeakMeter), new FrameworkPropertyMetadata(true));
        public static readonly DependencyProperty IsFallbackAmimationProperty =
            DependencyProperty.Register(nameof(IsFallbackAmimation), typeof(bool), typeof(PeakMeter), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsPeakAnimationProperty =
            DependencyProperty.Register(nameof(IsPeakAnimation), typeof(bool), typeof(PeakMeter), new FrameworkPropertyMetadata(true));
        public static readonly DependencyProperty BarColorTopProperty =
            DependencyProperty.Register(nameof(BarColorTop), typeof(System.Windows.Media.Color), typeof(PeakMeter), new FrameworkPropertyMetadata(Colors.Red));
        public static readonly DependencyProperty IsMiddleColorProperty =
            DependencyProperty.Register(nameof(IsMiddleColor), typeof(bool), typeof(PeakMeter), new FrameworkPropertyMetadata(true));
        public static readonly DependencyProperty BarColorMiddleProperty =
            DependencyProperty.Register(nameof(BarColorMiddle), typeof(System.Windows.Media.Color), typeof(PeakMeter), new FrameworkPropertyMetadata(Colors.Yellow));
        public static readonly DependencyProperty BarColorBottomProperty =
            DependencyProperty.Register(nameof(BarColorBottom), typeof(System.Windows.Media.Color), typeof(PeakMeter), new FrameworkPropertyMetadata(Colors.Lime));
        public static readonly DependencyProperty PeakColorProperty =
            DependencyProperty.Register(nameof(PeakColor), typeof(System.Windows.Media.Color), typeof(PeakMeter), new FrameworkPropertyMetadata(Colors.Gold));
        public static readonly DependencyProperty GradientOpacityProperty =
            DependencyProperty.Register(nameof(GradientOpacity), typeof(double), typeof(PeakMeter), new FrameworkPropertyMetadata(1.0));
        /// <summary>
        /// PeakSpan is in milliseconds. It is the time a peak is held, and both fade animations
        /// last twice that, so the default 500 gives 1000 ms fades.
        /// </summary>
        public static readonly DependencyProperty PeakSpanProperty =
            DependencyProperty.Register("PeakSpan", typeof(double), typeof(PeakMeter), new FrameworkPropertyMetadata(500.0));

        /// <summary>
        /// A non-empty Channel adds one extra label at the canvas origin, with no margin.
        /// </summary>
        public static readonly DependencyProperty ChannelProperty =
            DependencyProperty.Register("Channel", typeof(String), typeof(PeakMeter));
        #endregion

        #region Constant value
        private const int MinValue = 0;
        /// <summary>
        /// Full scale: Value equal to MaxValue is 0 dB, the top of the meter. Larger values are
        /// clamped to the top in DrawingVisualLevel.
        /// </summary>
        private const int MaxValue = 32767;
        #endregion

        #region Variable
        /// <summary>
        /// Held peak on the same 0–50 scale that DrawingVisualLevel produces. It resets to 0 once
        /// PeakSpan has passed since the last new peak.
        /// </summary>
        private double peakValue;

        private Rectangle controlLevelBase;
        /// <summary>
        /// Covers the part of the gradient above the current level. Filling it with Background
        /// makes the lit bar look shorter.
        /// </summary>
        private Rectangle controlLevelMask;
        private Rectangle controlPeakLevel;
        private Canvas labelBase;

        /// <summary>
        /// Measures time since peakValue was last raised. It is restarted only when a higher peak
        /// is drawn.
        /// </summary>
        private Stopwatch peakWatch;
        #endregion

        #region Constructor
        public PeakMeter()
        {
            // InitializeComponent must run first so ControlGrid exists before children are added
            // to it.
            InitializeComponent();

            // The order of adding sets the drawing order in the Grid: mask over gradient, peak
            // line over mask, labels on top.
            this.ControlGrid.Children.Add(this.controlLevelBase = new Rectangle());
            this.ControlGrid.Children.Add(this.controlLevelMask = new Rectangle());
            this.ControlGrid.Children.Add(this.controlPeakLevel = new Rectangle());
            this.ControlGrid.Children.Add(this.labelBase = new Canvas());
            this.peakWatch = new Stopwatch();
        }
        #endregion

        #region Property
        public Orientation Orientation
        {
            get
            {
                return (Orientation)GetValue(OrientationProperty);
            }
            set
            {
                SetValue(OrientationProperty, value);
            }
        }

        public bool IsLabel
        {
            get
            {
                return (bool)GetValue(IsLabelProperty);
            }
            set
            {
                SetValue(IsLabelProperty, value);
            }
        }

        public bool IsPeak
        {
            get
            {
                return (bool)GetValue(IsPeakProperty);
            }
            set
            {
                SetValue(IsPeakProperty, value);
            }
        }

        public bool IsFallbackAmimation
        {
            get
            {
                return (bool)GetValue(IsFallbackAmimationProperty);
            }
            set
            {
                SetValue(IsFallbackAmimationProperty, value);
            }
        }
        public bool IsPeakAnimation
        {
            get
            {
                return (bool)GetValue(IsPeakAnimationProperty);
            }
            set
            {
                SetValue(IsPeakAnimationProperty, value);
            }
        }
        public bool IsMiddleColor
        {
            get
            {
                return (bool)GetValue(IsMiddleColorProperty);
            }
            set
            {
                SetValue(IsMiddleColorProperty, value);
            }
        }
        public System.Windows.Media.Color BarColorTop
        {
            get
            {
                return (System.Windows.Media.Color)GetValue(BarColorTopProperty);
            }
            set
            {
                SetValue(BarColorTopProperty, value);
            }
        }
        public System.Windows.Media.Color BarColorMiddle
        {
            get
            {
                return (System.Windows.Media.Color)GetValue(BarColorMiddleProperty);
            }
            set
            {
                SetValue(BarColorMiddleProperty, value);
            }
        }
        public System.Windows.Media.Color BarColorBottom
        {
            get
            {
                return (System.Windows.Media.Color)GetValue(BarColorBottomProperty);
            }
            set
            {
                SetValue(BarColorBottomProperty, value);
            }
        }
        public System.Windows.Media.Color PeakColor
        {
            get
            {
                return (System.Windows.Media.Color)GetValue(PeakColorProperty);
            }
            set
            {
                SetValue(PeakColorProperty, value);
            }
        }
        public double GradientOpacity
        {
            get
            {
                return (double)GetValue(GradientOpacityProperty);
            }
            set
            {
                SetValue(GradientOpacityProperty, value);
            }
        }
        public double PeakSpan
        {
            get
            {
                return (double)GetValue(PeakSpanProperty);
            }
            set
            {
                SetValue(PeakSpanProperty, value);
            }
        }

        public string Channel
        {
            get
            {
                return (string)GetValue(ChannelProperty);
            }
            set
            {
                SetValue(ChannelProperty, value);
            }
        }
        public int Value
        {
            get
            {
                return (int)GetValue(ValueProperty);
            }
            set
            {
                // Negative input is stored as 0, which DrawingVisualLevel draws as the empty
                // meter.
                if (value < MinValue)
                {
                    SetValue(ValueProperty, MinValue);
                }
                else
                {
                    SetValue(ValueProperty, value);
                }
            }
        }
        #endregion

        #region Event
        /// <summary>
        /// Static callback for the registered property; it forwards to the instance whose Value
        /// changed.
        /// </summary>
        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((PeakMeter)obj).DrawingVisualLevel();
        }
        private void PeakMeter_Loaded(object sender, RoutedEventArgs e)
        {
            this.DrawingVisualLevelBase();
        }

        private void PeakMeter_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.DrawingVisualLevelBase();
        }
        #endregion

        #region Method
        /// <summary>
        /// Rebuilds the size-dependent parts: the gradient fill, the dB labels and the channel
        /// label. It ends by redrawing the level so the mask and peak match the new size.
        /// </summary>
        private void DrawingVisualLevelBase()
        {
            this.controlLevelBase.Width = this.ActualWidth;
            this.controlLevelBase.Height = this.ActualHeight;
            this.controlLevelBase.Opacity = this.GradientOpacity;

            this.labelBase.Width = this.ActualWidth;
            this.labelBase.Height = this.ActualHeight;

            double x, y, w, h;
            int val, step;
            if (this.Orientation == Orientation.Vertical)
            {
                // An angle of 90 runs the gradient downward, so BarColorTop is at the top and
                // BarColorBottom at the bottom, with the optional middle color at the halfway
                // offset.
                LinearGradientBrush brush = new LinearGradientBrush(this.BarColorTop, this.BarColorBottom, 90.0);
                if (this.IsMiddleColor)
                {
                    brush.GradientStops.Add(new GradientStop(this.BarColorMiddle, 0.5));
                }
                this.controlLevelBase.Fill = brush;

                x = 0.0;
                y = 0.0;
                // Vertical labels are spaced a fifth of the height apart, starting 5 px above the
                // first step. With a height of 200, w is 40 and the labels sit at tops 35, 75, 115
                // and 155 for -10 to -40 dB. The -10 dB level is at 40 px, since 200 − 200·40/50 =
                // 40.
                w = this.ActualHeight / 5;
                h = w - 5;
                val = 10;
                step = 10;
            }
            else
            {
                // An angle of 0 runs left to right, so the quiet BarColorBottom end is on the
                // left, where the horizontal bar starts.
                LinearGradientBrush brush = new LinearGradientBrush(this.BarColorBottom, this.BarColorTop, 0.0);
                if (this.IsMiddleColor)
                {
                    brush.GradientStops.Add(new GradientStop(this.BarColorMiddle, 0.5));
                }
                this.controlLevelBase.Fill = brush;

                // Horizontal labels go left to right from -40 dB upward. With a width of 250, x is
                // 50 and the labels sit at left margins 40, 90, 140 and 190 for -40, -30, -20 and
                // -10 dB, each 10 px before its level.
                x = this.ActualWidth / 5;
                y = x - 10;
                w = 0.0;
                h = 0.0;
                val = 40;
                step = -10;
            }

            // Clearing first stops labels from stacking up on repeated Loaded or SizeChanged
            // calls.
            this.labelBase.Children.Clear();
            if (this.IsLabel)
            {
                // Four labels cover the steps between the 0 and -50 ends of the 50-unit scale.
                // Vertical layout advances the top margin h by w, and horizontal layout advances
                // the left margin y by x.
                for (int i = 1; i < 5; i++)
                {
                    Label label = new Label();
                    label.Foreground = this.Foreground;
                    label.FontFamily = this.FontFamily;
                    label.FontSize = this.FontSize;
                    label.FontStretch = this.FontStretch;
                    label.FontStyle = this.FontStyle;
                    label.FontWeight = this.FontWeight;
                    label.Padding = new Thickness(0);

                    label.Content = "-" + val.ToString() + "dB";
                    label.FlowDirection = FlowDirection.LeftToRight;

                    label.Margin = new Thickness(y, h, 0, 0);
                    this.labelBase.Children.Add(label);

                    y += x;
                    h += w;
                    val += step;
                }
            }
            if (this.Channel != null && !this.Channel.Equals(string.Empty))
            {
                Label label = new Label();
                label.Foreground = this.Foreground;
                label.FontFamily = this.FontFamily;
                label.FontSize = this.FontSize;
                label.FontStretch = this.FontStretch;
                label.FontStyle = this.FontStyle;
                label.FontWeight = this.FontWeight;
                label.Padding = new Thickness(0);
                label.Content = this.Channel;
                label.FlowDirection = FlowDirection.LeftToRight;
                this.labelBase.Children.Add(label);
            }

            this.DrawingVisualLevel();
        }
        /// <summary>
        /// Converts Value to decibels relative to MaxValue, then shifts by 50 and clamps to 0–50.
        /// For example, Value 3277 gives about -20 dB and so 30, while Value 100 gives about -50.3
        /// dB and clamps to 0. Zero or negative skips the logarithm, which would be undefined
        /// there, and takes the floor directly.
        /// </summary>
        private void DrawingVisualLevel()
        {
            double value;
            if (this.Value > 0)
            {
                value = 20 * Math.Log10((double)this.Value / MaxValue);
            }
            else
            {
                value = -50.0;
            }
            value += 50.0;
            if (value < 0.0)
            {
                value = 0.0;
            }
            if (value > 50.0)
            {
                value = 50.0;
            }

            // Both views share the same converted value, so the bar and the peak mark always use
            // one scale.
            this.DrawingVisualLevelBar(value);
            this.DrawingVisualPeakBar(value);
        }
        /// <summary>
        /// Sizes the mask to hide everything above the level. Vertically, a height of 200 at level
        /// 30 gives a top-aligned mask 80 px tall. Horizontally, the same level on a width of 250
        /// gives a right-aligned mask 100 px wide starting at 150.
        /// </summary>
        private void DrawingVisualLevelBar(double value)
        {
            Rect rect;
            double from, to;
            DependencyProperty property;

            if (this.Orientation == Orientation.Vertical)
            {
                rect = new Rect(0, 0, this.ActualWidth, this.ActualHeight - (this.ActualHeight) * (value / 50.0));
                this.controlLevelMask.VerticalAlignment = VerticalAlignment.Top;

                // The animation starts from the mask's new uncovered size and ends at the full
                // extent, so the lit bar shrinks to empty.
                from = rect.Bottom - rect.Top;
                to = this.ActualHeight;
                property = HeightProperty;
            }
            else
            {
                double left = this.ActualWidth * (value / 50.0);
                rect = new Rect(left, 0, this.ActualWidth - left, this.ActualHeight);
                this.controlLevelMask.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;

                from = rect.Right - rect.Left;
                to = this.ActualWidth;
                property = WidthProperty;
            }

            this.controlLevelMask.Fill = this.Background;
            this.controlLevelMask.Width = rect.Right - rect.Left;
            this.controlLevelMask.Height = rect.Bottom - rect.Top;

            // Each Value change restarts this animation from the new level. The bar therefore
            // falls back over twice PeakSpan between updates.
            if (this.IsFallbackAmimation)
            {
                DoubleAnimation animation = new DoubleAnimation();
                animation.From = from;
                animation.To = to;
                // The cast applies before the doubling, so a fractional PeakSpan is truncated to
                // whole milliseconds.
                animation.Duration = new Duration(new TimeSpan(0, 0, 0, 0, (int)this.PeakSpan * 2));
                this.controlLevelMask.BeginAnimation(property, animation);
            }
        }
        /// <summary>
        /// Keeps the highest level seen within PeakSpan and draws it as a 2 px line in PeakColor.
        /// It is redrawn only when the incoming level is higher than the held one.
        /// </summary>
        private void DrawingVisualPeakBar(double value)
        {
            if (!this.IsPeak)
            {
                return;
            }

            // Once the hold time has passed, dropping peakValue to 0 lets the current level,
            // however low, become the new peak. The check runs only when a Value change arrives.
            if (this.peakWatch.Elapsed.TotalMilliseconds > this.PeakSpan)
            {
                this.peakValue = 0;
            }

            // An equal or lower level leaves the existing mark and its timer untouched.
            if(this.peakValue >= value)
            {
                return;
            }
            this.peakValue = value;

            this.controlPeakLevel.Fill = new SolidColorBrush(this.PeakColor);

            Rect rect;
            if (this.Orientation == Orientation.Vertical)
            {
                rect = new Rect(0, 0, this.ActualWidth, 2);
                this.controlPeakLevel.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                // Top-aligned with a top margin of H − H·peak/50, so a peak of 30 on a 200 px
                // meter sits 80 px from the top.
                this.controlPeakLevel.Margin = new Thickness(0, this.ActualHeight - this.ActualHeight * (this.peakValue / 50.0), 0, 0);
            }
            else
            {
                rect = new Rect(0, 0, 2, this.ActualHeight);
                this.controlPeakLevel.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                // Right-aligned with a right margin of W − W·peak/50, which places the line at the
                // peak's distance from the left edge.
                this.controlPeakLevel.Margin = new Thickness(0, 0, this.ActualWidth - this.ActualWidth * (this.peakValue / 50.0), 0);
            }
            this.controlPeakLevel.Width = rect.Right - rect.Left;
            this.controlPeakLevel.Height = rect.Bottom - rect.Top;

            // Fades the mark from opaque to invisible over twice PeakSpan, restarting at each new
            // peak.
            if (this.IsPeakAnimation)
            {
                DoubleAnimation animation = new DoubleAnimation();
                animation.From = 1.0;
                animation.To = 0;
                animation.Duration = new Duration(new TimeSpan(0, 0, 0, 0, (int)this.PeakSpan * 2));
                this.controlPeakLevel.BeginAnimation(OpacityProperty, animation);
            }

            // Restarting the stopwatch only here means the hold time counts from the last new
            // peak, not from the last Value update.
            this.peakWatch.Reset();
            this.peakWatch.Start();
        }
        #endregion
    }
}
