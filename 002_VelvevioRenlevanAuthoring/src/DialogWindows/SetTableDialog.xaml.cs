/*
 * Sets up the table dialog, switching to a wider layout when the Windows language setting is
 * non-zero.
 */
using System.Windows;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    public partial class SetTableDialog : BaseDialog
    {
        public SetTableDialog()
        {
            InitializeComponent();

            InitialSettings();
        }

        #region プライベートメソッド

        /// <summary>
        /// 初期化
        /// </summary>
        private void InitialSettings()
        {
            // For a non-zero language value, the window becomes 570 wide and the ColRdioUnder
            // column 55.
            if (Settings.Default.WindowsLanguage != 0)
            {
                this.Width = 570;
                ColRdioUnder.Width = new GridLength(55);
            }
        }

        #endregion

    }
}
