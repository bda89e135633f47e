/*
 * Code-behind for the license management dialog. It only loads the controls declared in its XAML
 * through InitializeComponent, with no fields or handlers of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Utility;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// ライセンス管理ダイアログ
    /// </summary>
    public partial class LicenseManageDialog
    {
        /// <summary>ライセンス管理ダイアログのコンストラクタ</summary>
        public LicenseManageDialog()
        {
            InitializeComponent();
        }
    }
}
