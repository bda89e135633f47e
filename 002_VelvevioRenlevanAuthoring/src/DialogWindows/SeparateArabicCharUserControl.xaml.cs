/*
 * A user control with no code-behind logic; its constructor only builds the content declared in
 * its markup.
 */
using System.Windows.Controls;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// SeparateArabicCharUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class SeparateArabicCharUserControl : UserControl
    {
        public SeparateArabicCharUserControl()
        {

            InitializeComponent();

        }
    }
}
