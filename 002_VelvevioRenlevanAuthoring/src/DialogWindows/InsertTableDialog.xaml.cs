/*
 * Creates the insert-table dialog and, for any window language other than 0, sets two of its grid
 * columns to fixed widths.
 */
using System.Windows;
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// InsertTableDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class InsertTableDialog : BaseDialog
    {
        public InsertTableDialog()
        {
            InitializeComponent();
            InitialSettings();
        }

        /// <summary>
        /// 言語ごとの初期化
        /// </summary>
        private void InitialSettings()
        {
            // Language 0 keeps the XAML widths; every other value gives Column0 40 units and
            // Column2 55.
            if (Properties.Settings.Default.WindowsLanguage != 0)
            {
                Column0.Width = new GridLength(40);
                Column2.Width = new GridLength(55);
            }
        }
    }//end class
}//end namespace
