/*
 * Creates the export dialog from its XAML, with no code-behind logic beyond what BaseDialog
 * supplies.
 */
using Velvevio.Renlevan.Authoring.Commons;


namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// ExportDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ExportDialog : BaseDialog
    {
        public ExportDialog()
        {
            InitializeComponent();
        }
    }
}
