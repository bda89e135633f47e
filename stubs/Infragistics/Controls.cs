// Stand-in for Infragistics WPF helpers and controls: Infragistics.Windows.Utilities, the tab
// control the ribbon shows its tabs in (Infragistics.Windows.Controls), and the range, zoom bar
// and numeric slider of Infragistics.Controls. The zoom bar is a scroll bar over the 0..1 span
// whose thumb is the Range; the slider is a standard slider whose value is its first thumb's.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace Infragistics.Windows
{
    public static class Utilities
    {
        /// <summary>
        /// Returns the first element below parent in the visual tree, depth first, whose type is
        /// type itself (exactType) or derives from it; null when there is none.
        /// </summary>
        public static DependencyObject GetDescendantFromType(DependencyObject parent, Type type, bool exactType)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (exactType ? child.GetType() == type : type.IsInstanceOfType(child))
                {
                    return child;
                }
                DependencyObject found = GetDescendantFromType(child, type, exactType);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}

namespace Infragistics.Windows.Controls
{
    /// <summary>
    /// A tab control that shows PostTabItemContent after the tab headers (Themes/Generic.xaml).
    /// </summary>
    public class XamTabControl : TabControl
    {
        public static readonly DependencyProperty PostTabItemContentProperty = DependencyProperty.Register(
            "PostTabItemContent", typeof(object), typeof(XamTabControl));

        static XamTabControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamTabControl), new FrameworkPropertyMetadata(typeof(XamTabControl)));
        }

        public object PostTabItemContent
        {
            get { return this.GetValue(PostTabItemContentProperty); }
            set { this.SetValue(PostTabItemContentProperty, value); }
        }
    }
}

namespace Infragistics.Controls
{
    public class Range
    {
        public double Minimum { get; set; }

        public double Maximum { get; set; }
    }

    public class ZoomChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A horizontal scroll bar over 0..1: the thumb spans Range, so dragging it moves the Range
    /// and a new Range moves and sizes the thumb. ZoomChanged is raised on each new Range.
    /// </summary>
    public class XamZoombar : ScrollBar
    {
        public static readonly DependencyProperty RangeProperty = DependencyProperty.Register(
            "Range", typeof(Range), typeof(XamZoombar), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnRangeChanged));

        private bool showingRange;

        public XamZoombar()
        {
            this.Orientation = Orientation.Horizontal;
            this.Range = new Range() { Minimum = 0, Maximum = 1 };
        }

        public event EventHandler<ZoomChangedEventArgs> ZoomChanged;

        public Range Range
        {
            get { return (Range)this.GetValue(RangeProperty); }
            set { this.SetValue(RangeProperty, value); }
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            if (!this.showingRange && this.Range != null)
            {
                double width = this.Range.Maximum - this.Range.Minimum;
                this.SetCurrentValue(RangeProperty, new Range() { Minimum = newValue, Maximum = newValue + width });
            }
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamZoombar zoombar = (XamZoombar)d;
            Range range = (Range)e.NewValue;
            if (range != null)
            {
                double width = range.Maximum - range.Minimum;
                zoombar.showingRange = true;
                zoombar.Minimum = 0;
                zoombar.Maximum = 1 - width;
                zoombar.ViewportSize = width;
                zoombar.Value = range.Minimum;
                zoombar.showingRange = false;
            }
            if (zoombar.ZoomChanged != null)
            {
                zoombar.ZoomChanged(zoombar, new ZoomChangedEventArgs());
            }
        }
    }

    /// <summary>
    /// A slider with a collection of thumbs. MinValue and MaxValue are its range, the slider's
    /// value is bound both ways to the first thumb's Value, and the end of a drag raises
    /// DragCompleted on that thumb.
    /// </summary>
    public class XamNumericRangeSlider : Slider
    {
        public XamNumericRangeSlider()
        {
            this.Thumbs = new ObservableCollection<XamSliderNumericThumb>();
            this.Thumbs.CollectionChanged += this.OnThumbsChanged;
        }

        public double MinValue
        {
            get { return this.Minimum; }
            set { this.Minimum = value; }
        }

        public double MaxValue
        {
            get { return this.Maximum; }
            set { this.Maximum = value; }
        }

        public ObservableCollection<XamSliderNumericThumb> Thumbs { get; }

        protected override IEnumerator LogicalChildren
        {
            get { return this.Thumbs.GetEnumerator(); }
        }

        protected override void OnThumbDragCompleted(DragCompletedEventArgs e)
        {
            base.OnThumbDragCompleted(e);
            // The event raised on the thumb below comes back here; it is not passed on again.
            if (!(e.OriginalSource is XamSliderNumericThumb) && this.Thumbs.Count > 0)
            {
                this.Thumbs[0].RaiseEvent(new DragCompletedEventArgs(e.HorizontalChange, e.VerticalChange, e.Canceled));
            }
        }

        private void OnThumbsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (XamSliderNumericThumb thumb in e.OldItems)
                {
                    this.RemoveLogicalChild(thumb);
                }
            }
            if (e.NewItems != null)
            {
                foreach (XamSliderNumericThumb thumb in e.NewItems)
                {
                    this.AddLogicalChild(thumb);
                }
            }
            if (this.Thumbs.Count > 0)
            {
                this.SetBinding(ValueProperty, new Binding("Value") { Source = this.Thumbs[0], Mode = BindingMode.TwoWay });
            }
        }
    }

    public class XamSliderNumericThumb : Thumb
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double), typeof(XamSliderNumericThumb), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public double Value
        {
            get { return (double)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }
    }
}
