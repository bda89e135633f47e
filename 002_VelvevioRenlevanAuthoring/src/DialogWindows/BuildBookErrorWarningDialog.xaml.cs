using System.Windows;
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// BuildBookErrorWarningDialog.xaml の相互作用ロジック
    /// 本作成やエクスポートのエラー・警告を表示し、続行 (OK) か中止 (Cancel) かを返す
    /// </summary>
    public partial class BuildBookErrorWarningDialog : BaseDialog
    {
        public BuildBookErrorWarningDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OKボタン: 続行
        /// </summary>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
