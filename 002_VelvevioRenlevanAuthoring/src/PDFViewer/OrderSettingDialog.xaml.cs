/*
 * Code-behind for the reading-order dialog. It uses the view model already registered in
 * WindowStateManager as its DataContext, hands that view model a reference to the window once
 * loaded, and on closing tells the view model to leave order-setting mode. The view model must
 * therefore exist before this window is constructed.
 */
using Velvevio.Renlevan.Authoring.Commons;
using System.Windows.Controls;
using System.Windows;
using Microsoft.Win32;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// Interaction logic for OrderSettingDialog.xaml
    /// </summary>
    public partial class OrderSettingDialog : BaseDialog
    {
        #region 初期化

        public OrderSettingDialog()
        {
            this.InitializeComponent();
            this.DataContext = WindowStateManager.OrderSettingDialogViewModel;
        }

        /// <summary>
        /// DataContextが更新設定されたので、ダイアログ クラスのVMにパネル クラスをセットする。
        /// </summary>
        private void OrderDialog_Loaded(object sender, RoutedEventArgs e)
        {
            ((OrderSettingDialogViewModel)this.DataContext).OrderDialog = this.OrderDialog;
        }

        /// <summary>
        /// ダイアログが閉じられる時のイベント
        /// </summary>
        private void Dialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close request passes through here, including the one made by the view model's
            // CloseDialog.
            WindowStateManager.OrderSettingDialogViewModel.CanccelSetting();
        }

        #endregion
    }
}
