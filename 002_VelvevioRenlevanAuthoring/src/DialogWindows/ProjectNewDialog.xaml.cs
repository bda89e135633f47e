/*
 * Creates the new-project dialog and fills the imageRate input with 100 when it loses focus while
 * enabled and empty.
 */
using Velvevio.Renlevan.Authoring.Commons;
using System.Windows;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// ProjectNewDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ProjectNewDialog : BaseDialog
    {
        public ProjectNewDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// サンプリングレートからフォーカスが外れた時の処理
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">イベント</param>
        /// <remarks>サンプリングレートが空の場合は、100を表示する仕様だが、
        /// 入力時は100を表示できないため、入力時に警告ダイアログが出現するのを防止する 特例対応</remarks>
        private void ImageRate_LostFocus(object sender, RoutedEventArgs e)
        {
            // A disabled input is left untouched, so an empty value there stays null.
            if (imageRate.IsEnabled == true)
            {
                // Only null is replaced; any value already entered, such as 50, is kept as typed.
                if (imageRate.Value == null)
                {
                    imageRate.Value = 100;
                }
            }
        }
    }
}
