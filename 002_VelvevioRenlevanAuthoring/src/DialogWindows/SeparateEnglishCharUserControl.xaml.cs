/*
 * A user control whose code-behind only builds the content declared in its markup, adding no
 * behavior of its own.
 */
using System.Windows.Controls;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// SeparateEnglishCharUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class SeparateEnglishCharUserControl : UserControl
    {
        public SeparateEnglishCharUserControl()
        {

            InitializeComponent();

        }
    }
}
