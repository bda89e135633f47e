/*
 * Code-behind that builds the dialog's XAML-defined content through InitializeComponent, with no
 * further logic.
 */
using System.Windows.Controls;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// RemoveFrameDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class RemoveFrameDialog
    {
        public RemoveFrameDialog()
        {
            InitializeComponent();
        }
    }
}
