using System.Windows.Controls;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// SeparateCharUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class SeparateCharUserControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the SeparateCharUserControl class.
        /// </summary>
        public SeparateCharUserControl()
        {
            // A plain UserControl; this file only loads its XAML layout.
            InitializeComponent();
        }
    }
}
