/*
 * Code-behind for a BaseDialog-derived dialog whose constructor only loads the XAML content, with
 * no data context or handlers here.
 */
using Velvevio.Renlevan.Authoring.Commons;
using System.Windows.Controls;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// MarkupDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class MarkupDialog : BaseDialog
    {
        /// <summary>
        /// コンストラクタです
        /// </summary>
        public MarkupDialog()
        {
            InitializeComponent();
        }
    }
}
