/*
 * Builds the book-build dialog by loading its XAML layout and adds no logic beyond BaseDialog.
 */
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// BuildBookDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class BuildBookDialog : BaseDialog
    {
        public BuildBookDialog()
        {
            InitializeComponent();
        }
    }
}
