using System.Windows;
using System.Windows.Data;
using Infragistics.Controls.Editors;
using Infragistics.Windows.Ribbon;
using Infragistics.Windows.Ribbon.Internal;

namespace Velvevio.Renlevan.Player.Views.CustomTool
{
    /// <summary>
    /// A XamColorPicker made usable as a Ribbon tool. It implements IRibbonTool and shares the
    /// ButtonTool Id and KeyTip properties.
    /// </summary>
    [System.ComponentModel.Bindable(true)]
    public class CustomColorPickerTool : XamColorPicker, IRibbonTool
    {
        public class ColorPickerToolProxy : RibbonToolProxy<CustomColorPickerTool>
        {
            /// <summary>
            /// Every tool returns this one shared proxy from ToolProxy.
            /// </summary>
            internal static readonly ColorPickerToolProxy Instance = new ColorPickerToolProxy();

            public ColorPickerToolProxy()
            {
            }

            protected override void Bind(CustomColorPickerTool sourceTool, CustomColorPickerTool targetTool)
            {
                // After the base binding, SelectedColor is bound two-way, so a change on either
                // the source tool or the target tool reaches the other.
                base.Bind(sourceTool, targetTool);

                targetTool.SetBinding(XamColorPicker.SelectedColorProperty, new Binding()
                {
                    Path = new PropertyPath(XamColorPicker.SelectedColorProperty),
                    Source = sourceTool,
                    Mode = BindingMode.TwoWay
                });
            }

            /// <summary>
            /// Binds one dependency property of the target to the same property on the source,
            /// two-way.
            /// </summary>
            private static void Bind(FrameworkElement source, FrameworkElement target, DependencyProperty property)
            {
                Binding binding = new Binding();
                binding.Path = new PropertyPath(property);
                binding.Source = source;
                binding.Mode = BindingMode.TwoWay;

                target.SetBinding(property, binding);

                return;
            }
        }

        private static readonly DependencyProperty IdProperty;
        private static readonly DependencyProperty KeyTipProperty;

        /// <summary>
        /// Runs once for the type. The MaximumSize metadata override below limits the tool in a
        /// RibbonGroup to ImageAndTextNormal size.
        /// </summary>
        static CustomColorPickerTool()
        {
            // AddOwner reuses the ButtonTool property identity, so code reading
            // ButtonTool.IdProperty or KeyTipProperty finds the values on this tool as well.
            IdProperty = ButtonTool.IdProperty.AddOwner(typeof(CustomColorPickerTool));
            KeyTipProperty = ButtonTool.KeyTipProperty.AddOwner(typeof(CustomColorPickerTool));

            //属性を設定することで代用
            RibbonGroup.MaximumSizeProperty.OverrideMetadata(typeof(CustomColorPickerTool), new FrameworkPropertyMetadata(RibbonToolSizingMode.ImageAndTextNormal));
        }

        /// <summary>
        /// Gets or sets the identifier for the tool.
        /// </summary>
        /// <seealso cref="Id"/>
        public string Id
        {
            get { return (string)this.GetValue(IdProperty); }
            set { this.SetValue(IdProperty, value); }
        }
        
        /// <summary>
        /// Gets or sets the keytip the user can use to access the tool when keytip mode is activated.
        /// </summary>
        /// <remarks>
        /// <p class="body">Keytips are a user interface feature where letters and numbers are shown above Ribbon tools when a key is pressed, indicating the other key the user can press to activate that tool.  </p>
        /// <p class="body">Tools will normally provide a default keytip using the first few characters of the tool text or from its <see cref="Id"/>, and duplicate keytips will be adjusted automatically. However, these default values can be overridden using this property.</p>
        /// <p class="note"><b>Note</b> the keytip must be a unique letter or number for the control that represents this tool except when controlled via styles as described in <see cref="RibbonTabItem.KeyTip"/>. See the KeyTips topic for more information about the KeyTip string formatting rules.</p>
        /// </remarks>
        public string KeyTip
        {
            get { return (string)this.GetValue(KeyTipProperty); }
            set { this.SetValue(KeyTipProperty, value); }
        }

        public RibbonToolProxy ToolProxy
        {
            get
            {
                // Ribbon code gets the proxy through this property to bind the copies of this
                // tool.
                return ColorPickerToolProxy.Instance;
            }
        }
    }
}
