using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Infragistics.Windows.Ribbon;
using Infragistics.Windows.Ribbon.Internal;

namespace Velvevio.Renlevan.Player.Views.CustomTool
{
    /// <summary>
    /// A plain RadioButton made usable as a Ribbon tool. Id and KeyTip share the ButtonTool
    /// properties, and the proxy keeps the copies of a tool in step.
    /// </summary>
    [System.ComponentModel.Bindable(true)]
    public class CustomRadioButtonTool : RadioButton, Infragistics.Windows.Ribbon.IRibbonTool
    {
        public class RadioButtonToolProxy : RibbonToolProxy<CustomRadioButtonTool>
        {
            internal static readonly RadioButtonToolProxy Instance = new RadioButtonToolProxy();

            /// <summary>
            /// All tools share the single Instance.
            /// </summary>
            public RadioButtonToolProxy()
            {
            }

            /// <param name="sourceTool"></param>
            /// <param name="targetTool"></param>
            protected override void Bind(CustomRadioButtonTool sourceTool, CustomRadioButtonTool targetTool)
            {
                base.Bind(sourceTool, targetTool);

                // Clearing GroupName stops WPF name grouping from making the source and target
                // exclude each other. Their checked state is kept equal by the binding below
                // instead.
                targetTool.GroupName = string.Empty;

                // IsChecked is bound two-way, so checking either the source or the target checks
                // the other.
                Bind(sourceTool, targetTool, ToggleButton.IsCheckedProperty);
            }

            /// <summary>
            /// The target follows the source, and changes on the target are written back to the
            /// source.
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

        static CustomRadioButtonTool()
        {
            // AddOwner shares the ButtonTool property identity, so Ribbon code using
            // ButtonTool.IdProperty or KeyTipProperty also reads them from this tool.
            IdProperty = ButtonTool.IdProperty.AddOwner(typeof(CustomRadioButtonTool));
            KeyTipProperty = ButtonTool.KeyTipProperty.AddOwner(typeof(CustomRadioButtonTool));


            //属性を設定することで代用
            RibbonGroup.MaximumSizeProperty.OverrideMetadata(typeof(CustomRadioButtonTool), new FrameworkPropertyMetadata(RibbonToolSizingMode.ImageAndTextNormal));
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
                return RadioButtonToolProxy.Instance;
            }
        }
    }
}
