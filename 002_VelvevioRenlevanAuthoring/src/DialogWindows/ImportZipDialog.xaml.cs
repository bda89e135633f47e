/*
 * Code-behind for the ZIP import dialog. It only loads the controls declared in its markup and
 * adds no state or handlers.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// ImportZipDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ImportZipDialog
    {
        /// <summary>
        /// ImportZipDialog制設定クラス
        /// </summary>
        public ImportZipDialog()
        {
            // InitializeComponent builds the window from its XAML, and no other setup runs.
            this.InitializeComponent();
        }
    }
}
