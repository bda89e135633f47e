// Stand-in for the Infragistics WPF ribbon (Infragistics.Windows.Ribbon): the ribbon, its
// application menu, tabs, groups and tools, as the player's and the authoring tool's header
// panels use them. Each tool is the standard WPF control it is named after; Caption is the
// text that control shows. The ribbon keeps its quick access toolbar items, their location
// and its minimized state for the callers to save and restore, and draws no quick access
// toolbar of its own.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Ribbon.Events;
using Infragistics.Windows.Ribbon.Internal;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>
    /// The ribbon: a button that opens the application menu beside a XamTabControl that shows
    /// the tabs (Themes/Generic.xaml).
    /// </summary>
    public class XamRibbon : Control
    {
        static XamRibbon()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamRibbon), new FrameworkPropertyMetadata(typeof(XamRibbon)));
        }

        public XamRibbon()
        {
            this.Tabs = new ObservableCollection<RibbonTabItem>();
            this.QuickAccessToolbar = new QuickAccessToolbar();
        }

        public ApplicationMenu2010 ApplicationMenu2010 { get; set; }

        public ObservableCollection<RibbonTabItem> Tabs { get; }

        public QuickAccessToolbar QuickAccessToolbar { get; }

        public QuickAccessToolbarLocation QuickAccessToolbarLocation { get; set; }

        public bool IsMinimized { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ButtonBase menuButton = this.GetTemplateChild("PART_ApplicationMenuButton") as ButtonBase;
            if (menuButton != null)
            {
                menuButton.Click += this.OnApplicationMenuButtonClick;
            }
        }

        private void OnApplicationMenuButtonClick(object sender, RoutedEventArgs e)
        {
            if (this.ApplicationMenu2010 != null)
            {
                this.ApplicationMenu2010.PlacementTarget = (UIElement)sender;
                this.ApplicationMenu2010.Placement = PlacementMode.Bottom;
                this.ApplicationMenu2010.IsOpen = true;
            }
        }
    }

    public enum QuickAccessToolbarLocation
    {
        AboveRibbon
    }

    /// <summary>
    /// Holds the QatPlaceholderTool items that name the tools and groups put on the toolbar.
    /// </summary>
    public class QuickAccessToolbar : ToolBar
    {
    }

    public enum QatPlaceholderToolType
    {
        Tool,
        RibbonGroup
    }

    /// <summary>
    /// Stands on the quick access toolbar for the tool or group whose Id is TargetId.
    /// </summary>
    public class QatPlaceholderTool : Control
    {
        public QatPlaceholderTool(string targetId, QatPlaceholderToolType targetType)
        {
            this.TargetId = targetId;
            this.TargetType = targetType;
        }

        public string TargetId { get; }

        public QatPlaceholderToolType TargetType { get; }
    }

    /// <summary>
    /// The application menu: a context menu that the ribbon's menu button opens. Opened, Closed,
    /// IsOpen and Items are those of ContextMenu.
    /// </summary>
    public class ApplicationMenu2010 : ContextMenu
    {
    }

    public class ApplicationMenu2010Item : MenuItem
    {
    }

    /// <summary>
    /// A ribbon tab: its groups, the XAML content, stand side by side as the tab's content.
    /// </summary>
    [ContentProperty("RibbonGroups")]
    public class RibbonTabItem : TabItem
    {
        private readonly StackPanel groupPanel = new StackPanel() { Orientation = Orientation.Horizontal };

        public RibbonTabItem()
        {
            this.Content = this.groupPanel;
        }

        public UIElementCollection RibbonGroups
        {
            get { return this.groupPanel.Children; }
        }
    }

    public enum RibbonToolSizingMode
    {
        ImageAndTextNormal
    }

    /// <summary>
    /// A group box whose header is the Caption and whose tools, the XAML content, stand side by
    /// side.
    /// </summary>
    [ContentProperty("Items")]
    public class RibbonGroup : GroupBox
    {
        /// <summary>
        /// The largest size a tool takes in a group, set per tool type. The stand-in sizes no
        /// tools by it.
        /// </summary>
        public static readonly DependencyProperty MaximumSizeProperty = DependencyProperty.RegisterAttached(
            "MaximumSize", typeof(RibbonToolSizingMode), typeof(RibbonGroup), new FrameworkPropertyMetadata(RibbonToolSizingMode.ImageAndTextNormal));

        private readonly StackPanel itemPanel = new StackPanel() { Orientation = Orientation.Horizontal };

        public RibbonGroup()
        {
            this.Content = this.itemPanel;
            this.Id = string.Empty;
        }

        public string Caption
        {
            get { return this.Header as string; }
            set { this.Header = value; }
        }

        public string Id { get; set; }

        public UIElementCollection Items
        {
            get { return this.itemPanel.Children; }
        }
    }

    public class ToolVerticalWrapPanel : WrapPanel
    {
        public ToolVerticalWrapPanel()
        {
            this.Orientation = Orientation.Vertical;
        }
    }

    /// <summary>
    /// A button tool. IdProperty is shared by every tool (AddOwner), so that code reading it
    /// finds the Id of any tool.
    /// </summary>
    public class ButtonTool : Button
    {
        public static readonly DependencyProperty IdProperty = DependencyProperty.Register("Id", typeof(string), typeof(ButtonTool));
        public static readonly DependencyProperty KeyTipProperty = DependencyProperty.Register("KeyTip", typeof(string), typeof(ButtonTool));

        public string Caption
        {
            get { return this.Content as string; }
            set { this.Content = value; }
        }

        public string Id
        {
            get { return (string)this.GetValue(IdProperty); }
            set { this.SetValue(IdProperty, value); }
        }
    }

    /// <summary>
    /// A drop-down menu of tools. IsOpen is the menu item's IsSubmenuOpen; Opening is raised each
    /// time the submenu opens.
    /// </summary>
    public class MenuTool : MenuItem
    {
        public static readonly DependencyProperty IdProperty = ButtonTool.IdProperty.AddOwner(typeof(MenuTool));

        public event RoutedEventHandler Opening;

        public string Caption
        {
            get { return this.Header as string; }
            set { this.Header = value; }
        }

        public string Id
        {
            get { return (string)this.GetValue(IdProperty); }
            set { this.SetValue(IdProperty, value); }
        }

        public bool IsOpen
        {
            get { return this.IsSubmenuOpen; }
            set { this.IsSubmenuOpen = value; }
        }

        protected override void OnSubmenuOpened(RoutedEventArgs e)
        {
            if (this.Opening != null)
            {
                this.Opening(this, e);
            }
            base.OnSubmenuOpened(e);
        }
    }

    public class CheckBoxTool : CheckBox
    {
        public static readonly DependencyProperty IdProperty = ButtonTool.IdProperty.AddOwner(typeof(CheckBoxTool));

        public string Caption
        {
            get { return this.Content as string; }
            set { this.Content = value; }
        }

        public string Id
        {
            get { return (string)this.GetValue(IdProperty); }
            set { this.SetValue(IdProperty, value); }
        }
    }

    public class RadioButtonTool : RadioButton
    {
        public static readonly DependencyProperty IdProperty = ButtonTool.IdProperty.AddOwner(typeof(RadioButtonTool));

        public string Caption
        {
            get { return this.Content as string; }
            set { this.Content = value; }
        }

        public string Id
        {
            get { return (string)this.GetValue(IdProperty); }
            set { this.SetValue(IdProperty, value); }
        }
    }

    /// <summary>
    /// A combo box tool. ItemsProvider hands its ItemsSource to the combo box; Value is the
    /// selected value, bound both ways. The Caption shows as the tool tip.
    /// </summary>
    public class ComboEditorTool : ComboBox
    {
        public static readonly DependencyProperty IdProperty = ButtonTool.IdProperty.AddOwner(typeof(ComboEditorTool));
        public static readonly DependencyProperty ItemsProviderProperty = DependencyProperty.Register(
            "ItemsProvider", typeof(ComboBoxItemsProvider), typeof(ComboEditorTool), new PropertyMetadata(null, OnItemsProviderChanged));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(object), typeof(ComboEditorTool), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public ComboEditorTool()
        {
            this.SetBinding(SelectedValueProperty, new Binding("Value") { Source = this, Mode = BindingMode.TwoWay });
        }

        public string Caption
        {
            get { return this.ToolTip as string; }
            set { this.ToolTip = value; }
        }

        public string Id
        {
            get { return (string)this.GetValue(IdProperty); }
            set { this.SetValue(IdProperty, value); }
        }

        public ComboBoxItemsProvider ItemsProvider
        {
            get { return (ComboBoxItemsProvider)this.GetValue(ItemsProviderProperty); }
            set { this.SetValue(ItemsProviderProperty, value); }
        }

        public object Value
        {
            get { return this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        private static void OnItemsProviderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ComboBoxItemsProvider provider = e.NewValue as ComboBoxItemsProvider;
            ((ComboEditorTool)d).ItemsSource = provider == null ? null : provider.ItemsSource;
        }
    }

    public class LabelTool : Label
    {
        public static readonly DependencyProperty IdProperty = ButtonTool.IdProperty.AddOwner(typeof(LabelTool));

        public string Id
        {
            get { return (string)this.GetValue(IdProperty); }
            set { this.SetValue(IdProperty, value); }
        }
    }

    /// <summary>
    /// A list of gallery items; ItemClicked tells which item the mouse released on.
    /// </summary>
    public class GalleryTool : ListBox
    {
        public event System.EventHandler<GalleryItemEventArgs> ItemClicked;

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            DependencyObject source = e.OriginalSource as DependencyObject;
            FrameworkElement item = source == null ? null : this.ContainerFromElement(source) as FrameworkElement;
            if (item != null && this.ItemClicked != null)
            {
                this.ItemClicked(this, new GalleryItemEventArgs(item));
            }
        }
    }

    /// <summary>
    /// A control used as a ribbon tool hands in the proxy that binds a copy of the tool (as on a
    /// quick access toolbar) to the tool. The stand-in ribbon makes no such copies.
    /// </summary>
    public interface IRibbonTool
    {
        RibbonToolProxy ToolProxy { get; }
    }
}

namespace Infragistics.Windows.Ribbon.Internal
{
    public abstract class RibbonToolProxy
    {
    }

    public abstract class RibbonToolProxy<T> : RibbonToolProxy where T : DependencyObject
    {
        /// <summary>
        /// Copies the Id and KeyTip of the source tool to the target tool, its copy. Derived
        /// proxies bind their own properties after this.
        /// </summary>
        protected virtual void Bind(T sourceTool, T targetTool)
        {
            targetTool.SetValue(ButtonTool.IdProperty, sourceTool.GetValue(ButtonTool.IdProperty));
            targetTool.SetValue(ButtonTool.KeyTipProperty, sourceTool.GetValue(ButtonTool.KeyTipProperty));
        }
    }
}

namespace Infragistics.Windows.Ribbon.Events
{
    public class GalleryItemEventArgs : System.EventArgs
    {
        public GalleryItemEventArgs(FrameworkElement item)
        {
            this.Item = item;
        }

        /// <summary>
        /// The clicked item's container; its Tag is the item's value.
        /// </summary>
        public FrameworkElement Item { get; }
    }
}
