// Stand-in for the Infragistics WPF data chart (Infragistics.Controls.Charts), as the authoring
// tool's waveform window uses it. The chart lays its axes and series over one plot area, keeps
// the shown part of the chart (WindowRect) in step with its horizontal zoom bar, and converts
// between plot pixels and axis values. Of the series it draws the value overlays (vertical
// lines); a line series draws nothing, as no caller names the member that holds its values.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Controls.Charts
{
    /// <summary>
    /// The chart: a border around the plot area (PART_Plot in Themes/Generic.xaml) that holds the
    /// axes and the series, each filling it.
    /// </summary>
    public class XamDataChart : Control
    {
        private Grid plot;

        static XamDataChart()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamDataChart), new FrameworkPropertyMetadata(typeof(XamDataChart)));
        }

        public XamDataChart()
        {
            this.Axes = new ObservableCollection<Axis>();
            this.Series = new ObservableCollection<Series>();
            this.Axes.CollectionChanged += this.OnPartsChanged;
            this.Series.CollectionChanged += this.OnPartsChanged;
            this.WindowRect = new Rect(0, 0, 1, 1);
            this.HorizontalZoombar = new XamZoombar();
            this.HorizontalZoombar.ZoomChanged += this.OnHorizontalZoomChanged;
        }

        public ObservableCollection<Axis> Axes { get; }

        public ObservableCollection<Series> Series { get; }

        /// <summary>
        /// The shown part of the whole chart, each side from 0 to 1. Its horizontal span is the
        /// Range of HorizontalZoombar.
        /// </summary>
        public Rect WindowRect { get; private set; }

        public XamZoombar HorizontalZoombar { get; }

        /// <summary>
        /// Kept for the callers, who turn it off while the mouse selects a range. The stand-in
        /// has no zooming by mouse of its own.
        /// </summary>
        public bool IsHorizontalZoomEnabled { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (this.plot != null)
            {
                this.plot.Children.Clear();
            }
            this.plot = this.GetTemplateChild("PART_Plot") as Grid;
            this.OnPartsChanged(this, null);
        }

        private void OnHorizontalZoomChanged(object sender, ZoomChangedEventArgs e)
        {
            Range range = this.HorizontalZoombar.Range;
            if (range == null)
            {
                return;
            }
            this.WindowRect = new Rect(range.Minimum, this.WindowRect.Y, Math.Max(0, range.Maximum - range.Minimum), this.WindowRect.Height);
            foreach (Series series in this.Series)
            {
                series.InvalidateVisual();
            }
        }

        private void OnPartsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (Series series in this.Series)
            {
                series.SeriesViewer = this;
            }
            if (this.plot == null)
            {
                return;
            }
            this.plot.Children.Clear();
            foreach (Axis axis in this.Axes)
            {
                this.plot.Children.Add(axis);
            }
            foreach (Series series in this.Series)
            {
                this.plot.Children.Add(series);
            }
        }
    }

    /// <summary>
    /// The window and the viewport of a conversion between axis values and pixels: the window is
    /// the shown part of the chart (0 to 1 on each side), the viewport the plot area in pixels.
    /// </summary>
    public class ScalerParams
    {
        public ScalerParams(Rect windowRect, Rect viewportRect, bool isInverted)
        {
            this.WindowRect = windowRect;
            this.ViewportRect = viewportRect;
            this.IsInverted = isInverted;
        }

        internal Rect WindowRect { get; }

        internal Rect ViewportRect { get; }

        internal bool IsInverted { get; }
    }

    public abstract class Axis : Control
    {
        public bool IsInverted { get; set; }

        /// <summary>
        /// The axis value at a pixel of the viewport.
        /// </summary>
        public abstract double GetUnscaledValue(double scaledValue, ScalerParams p);

        /// <summary>
        /// The pixel of the viewport at an axis value.
        /// </summary>
        internal abstract double GetScaledValue(double unscaledValue, ScalerParams p);
    }

    /// <summary>
    /// The horizontal axis of the items of ItemsSource: item i stands at i / ItemsCount of the
    /// whole chart's width, so the axis value of a pixel is an item position.
    /// </summary>
    public class CategoryXAxis : Axis
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(CategoryXAxis));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)this.GetValue(ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }

        public int ItemsCount
        {
            get
            {
                ICollection collection = this.ItemsSource as ICollection;
                if (collection != null)
                {
                    return collection.Count;
                }
                return this.ItemsSource == null ? 0 : this.ItemsSource.Cast<object>().Count();
            }
        }

        /// <summary>
        /// The number of items between two labels. The stand-in draws no labels.
        /// </summary>
        public double Interval { get; set; }

        public override double GetUnscaledValue(double scaledValue, ScalerParams p)
        {
            double share = (scaledValue - p.ViewportRect.Left) / p.ViewportRect.Width;
            if (p.IsInverted)
            {
                share = 1 - share;
            }
            return (p.WindowRect.Left + share * p.WindowRect.Width) * this.ItemsCount;
        }

        internal override double GetScaledValue(double unscaledValue, ScalerParams p)
        {
            double share = (unscaledValue / this.ItemsCount - p.WindowRect.Left) / p.WindowRect.Width;
            if (p.IsInverted)
            {
                share = 1 - share;
            }
            return p.ViewportRect.Left + share * p.ViewportRect.Width;
        }
    }

    /// <summary>
    /// The vertical axis, from 0 at the bottom to 1 at the top of the whole chart (the top when
    /// inverted).
    /// </summary>
    public class NumericYAxis : Axis
    {
        public override double GetUnscaledValue(double scaledValue, ScalerParams p)
        {
            double share = p.WindowRect.Top + (scaledValue - p.ViewportRect.Top) / p.ViewportRect.Height * p.WindowRect.Height;
            return p.IsInverted ? share : 1 - share;
        }

        internal override double GetScaledValue(double unscaledValue, ScalerParams p)
        {
            double share = p.IsInverted ? unscaledValue : 1 - unscaledValue;
            return p.ViewportRect.Top + (share - p.WindowRect.Top) / p.WindowRect.Height * p.ViewportRect.Height;
        }
    }

    public abstract class Series : Control
    {
        /// <summary>
        /// The chart whose Series hold this series.
        /// </summary>
        public XamDataChart SeriesViewer { get; internal set; }
    }

    public class LineSeries : Series
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(LineSeries));
        public static readonly DependencyProperty XAxisProperty = DependencyProperty.Register(
            "XAxis", typeof(CategoryXAxis), typeof(LineSeries));
        public static readonly DependencyProperty YAxisProperty = DependencyProperty.Register(
            "YAxis", typeof(NumericYAxis), typeof(LineSeries));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)this.GetValue(ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }

        public CategoryXAxis XAxis
        {
            get { return (CategoryXAxis)this.GetValue(XAxisProperty); }
            set { this.SetValue(XAxisProperty, value); }
        }

        public NumericYAxis YAxis
        {
            get { return (NumericYAxis)this.GetValue(YAxisProperty); }
            set { this.SetValue(YAxisProperty, value); }
        }
    }

    /// <summary>
    /// A vertical band Thickness pixels wide, centred on Value of Axis, painted with Brush.
    /// </summary>
    public class ValueOverlay : Series
    {
        public static readonly DependencyProperty AxisProperty = DependencyProperty.Register(
            "Axis", typeof(Axis), typeof(ValueOverlay), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double), typeof(ValueOverlay), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty BrushProperty = DependencyProperty.Register(
            "Brush", typeof(Brush), typeof(ValueOverlay), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register(
            "Thickness", typeof(double), typeof(ValueOverlay), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public Axis Axis
        {
            get { return (Axis)this.GetValue(AxisProperty); }
            set { this.SetValue(AxisProperty, value); }
        }

        public double Value
        {
            get { return (double)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        public Brush Brush
        {
            get { return (Brush)this.GetValue(BrushProperty); }
            set { this.SetValue(BrushProperty, value); }
        }

        public double Thickness
        {
            get { return (double)this.GetValue(ThicknessProperty); }
            set { this.SetValue(ThicknessProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (this.Axis == null || this.SeriesViewer == null || this.Brush == null)
            {
                return;
            }
            ScalerParams p = new ScalerParams(this.SeriesViewer.WindowRect, new Rect(0, 0, this.Axis.ActualWidth, this.Axis.ActualHeight), this.Axis.IsInverted);
            double left = this.Axis.GetScaledValue(this.Value, p) - this.Thickness / 2;
            double right = left + this.Thickness;
            // A band with no width, or off any finite position, is not drawn.
            if (left < right && !double.IsInfinity(left) && !double.IsInfinity(right))
            {
                drawingContext.DrawRectangle(this.Brush, null, new Rect(left, 0, right - left, this.ActualHeight));
            }
        }
    }
}
