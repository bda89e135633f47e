/*
 * Creates the project deletion dialog from its XAML alone; the class adds no handlers or settings
 * of its own.
 */
using Velvevio.Renlevan.Authoring.Commons;
namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// ProjectDeleteDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ProjectDeleteDialog : BaseDialog
    {
        public ProjectDeleteDialog()
        {
            InitializeComponent();
        }

    }
}
