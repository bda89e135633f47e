// Stand-in for the Infragistics WPF editors: the masked, date and combo editors of
// Infragistics.Windows.Editors, and the colour picker of Infragistics.Controls.Editors. The
// masked editor is a text box that takes only text fitting its mask; the date editor is a date
// picker; the colour picker is a combo box of the named WPF colours.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Infragistics.Windows.Editors
{
    /// <summary>
    /// A text box with an input mask. Value follows the text whenever the text fits the mask.
    /// </summary>
    public class XamMaskedEditor : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(object), typeof(XamMaskedEditor), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        /// <summary>
        /// The text when the editor last took the keyboard focus or ended editing.
        /// </summary>
        private string editStartText;

        /// <summary>
        /// Each 'n' takes one digit and any other character stands for itself. The text may stop
        /// early, so "nnn.n" takes "", "12", "125" and "12.5" but not "1234" or "1.25".
        /// </summary>
        public string Mask { get; set; }

        public object Value
        {
            get { return this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Ends the edit begun when the editor took the keyboard focus. Without acceptChanges the
        /// text goes back to what it was then.
        /// </summary>
        public void EndEditMode(bool acceptChanges, bool force)
        {
            if (!acceptChanges)
            {
                this.Text = this.editStartText ?? this.Text;
            }
            this.editStartText = this.Text;
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            this.editStartText = this.Text;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            string text = this.Text.Remove(this.SelectionStart, this.SelectionLength).Insert(this.SelectionStart, e.Text);
            if (!this.FitsMask(text))
            {
                e.Handled = true;
            }
            base.OnPreviewTextInput(e);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (this.FitsMask(this.Text))
            {
                this.SetCurrentValue(ValueProperty, this.Text);
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamMaskedEditor editor = (XamMaskedEditor)d;
            string text = Convert.ToString(e.NewValue, System.Globalization.CultureInfo.CurrentCulture);
            if (editor.Text != text)
            {
                editor.Text = text;
            }
        }

        private bool FitsMask(string text)
        {
            if (string.IsNullOrEmpty(this.Mask))
            {
                return true;
            }
            // "nnn.n" gives ^\d?\d?\d?(?:\.\d?)?$: a literal opens an optional group holding the
            // rest of the mask.
            StringBuilder pattern = new StringBuilder("^");
            int groups = 0;
            foreach (char c in this.Mask)
            {
                if (c == 'n')
                {
                    pattern.Append(@"\d?");
                }
                else
                {
                    pattern.Append("(?:").Append(Regex.Escape(c.ToString()));
                    groups++;
                }
            }
            for (int i = 0; i < groups; i++)
            {
                pattern.Append(")?");
            }
            return Regex.IsMatch(text, pattern.Append("$").ToString());
        }
    }

    /// <summary>
    /// A date picker whose Value is its selected date, bound both ways. DropDownOpened is raised,
    /// from the editor, when the calendar opens.
    /// </summary>
    public class XamDateTimeEditor : DatePicker
    {
        public static readonly RoutedEvent DropDownOpenedEvent = EventManager.RegisterRoutedEvent(
            "DropDownOpened", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(XamDateTimeEditor));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(object), typeof(XamDateTimeEditor), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public XamDateTimeEditor()
        {
            this.SetBinding(SelectedDateProperty, new Binding("Value") { Source = this, Mode = BindingMode.TwoWay });
        }

        public event RoutedEventHandler DropDownOpened
        {
            add { this.AddHandler(DropDownOpenedEvent, value); }
            remove { this.RemoveHandler(DropDownOpenedEvent, value); }
        }

        public object Value
        {
            get { return this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        protected override void OnCalendarOpened(RoutedEventArgs e)
        {
            base.OnCalendarOpened(e);
            this.RaiseEvent(new RoutedEventArgs(DropDownOpenedEvent, this));
        }
    }

    /// <summary>
    /// A calendar; ActiveDate is the date whose month it shows.
    /// </summary>
    public class XamMonthCalendar : Calendar
    {
        public DateTime ActiveDate
        {
            get { return this.DisplayDate; }
            set { this.DisplayDate = value; }
        }
    }

    /// <summary>
    /// Hands a list of items to the ComboEditorTool it is given to.
    /// </summary>
    public class ComboBoxItemsProvider
    {
        public IEnumerable ItemsSource { get; set; }
    }
}

namespace Infragistics.Controls.Editors
{
    /// <summary>
    /// A combo box of swatches of the named WPF colours. SelectedColor is the picked colour; a
    /// colour that is not in the list is added to it when set. Each change of SelectedColor
    /// raises SelectedColorChanged with the old and the new colour.
    /// </summary>
    public class XamColorPicker : ComboBox
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color?), typeof(XamColorPicker), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        private static readonly DataTemplate SwatchTemplate = CreateSwatchTemplate();

        public XamColorPicker()
        {
            this.ItemTemplate = SwatchTemplate;
            foreach (Color color in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static).Select(p => (Color)p.GetValue(null, null)).Distinct())
            {
                this.Items.Add(new SolidColorBrush(color));
            }
        }

        public event EventHandler<SelectedColorChangedEventArgs> SelectedColorChanged;

        public Color? SelectedColor
        {
            get { return (Color?)this.GetValue(SelectedColorProperty); }
            set { this.SetValue(SelectedColorProperty, value); }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SolidColorBrush brush = this.SelectedItem as SolidColorBrush;
            if (brush != null)
            {
                this.SetCurrentValue(SelectedColorProperty, brush.Color);
            }
        }

        private static DataTemplate CreateSwatchTemplate()
        {
            FrameworkElementFactory swatch = new FrameworkElementFactory(typeof(Rectangle));
            swatch.SetValue(FrameworkElement.WidthProperty, 16.0);
            swatch.SetValue(FrameworkElement.HeightProperty, 16.0);
            swatch.SetBinding(Shape.FillProperty, new Binding());
            return new DataTemplate() { VisualTree = swatch };
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamColorPicker picker = (XamColorPicker)d;
            Color? color = (Color?)e.NewValue;
            SolidColorBrush brush = null;
            if (color.HasValue)
            {
                brush = picker.Items.OfType<SolidColorBrush>().FirstOrDefault(b => b.Color == color.Value);
                if (brush == null)
                {
                    brush = new SolidColorBrush(color.Value);
                    picker.Items.Add(brush);
                }
            }
            picker.SelectedItem = brush;
            if (picker.SelectedColorChanged != null)
            {
                picker.SelectedColorChanged(picker, new SelectedColorChangedEventArgs((Color?)e.OldValue, color));
            }
        }
    }

    public class SelectedColorChangedEventArgs : EventArgs
    {
        public SelectedColorChangedEventArgs(Color? originalColor, Color? newColor)
        {
            this.OriginalColor = originalColor;
            this.NewColor = newColor;
        }

        public Color? OriginalColor { get; }

        public Color? NewColor { get; }
    }
}
