/*
 * Connects the ribbon to a new PdfViewerRibbonViewModel and keeps the file-view, thumbnail and
 * import-list windows out of sight while the application menu is open. It records their visibility
 * when the menu opens and restores it when the menu closes. On load it reads settings and either
 * opens the PDF manage dialog or opens the selected registered PDF directly. It then resets the
 * area shape and area selection through commands. Closed only makes sense after Opened, because it
 * writes back the three fields that Opened captured.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Infragistics.Windows;
using Infragistics.Windows.Ribbon;
using Infragistics.Windows.Editors;
using static Velvevio.Renlevan.Authoring.Commands.CallWindowCommands;
using static Velvevio.Renlevan.Authoring.Commands.PDFViewerCommands;
using System.Windows.Threading;
using System.IO;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// PdfViewerRibbon.xaml の相互作用ロジック
    /// </summary>
    public partial class PdfViewerRibbon : XamRibbon
    {
        /// <summary>
        /// Snapshots taken in ApplicationMenu2010_Opened and written back in
        /// ApplicationMenu2010_Closed. Until the first Opened they hold the enum default,
        /// Visibility.Visible.
        /// </summary>
        private Visibility fileViewVisibility;
        private Visibility importViewVisibility;
        private Visibility thumbnailViewVisibility;

        public PdfViewerRibbon()
        {
            InitializeComponent();
            // The view model's constructor registers itself in WindowStateManager. It is then
            // given the ribbon reference that its ChangeAreaType and ChangeAreaShape use to check
            // radio buttons, so the assignment must stay before any of those calls.
            DataContext = new PdfViewerRibbonViewModel();
            ((PdfViewerRibbonViewModel)DataContext).RibbonView = this.RibbonView;
        }

        /// <summary>
        /// ファイルメニューを開く直前
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ApplicationMenu2010_Opened(object sender, RoutedEventArgs e)
        {
            // The wfrmFileViewWindow element is hidden directly here. The view-model collapse
            // below does not cover it, and Closed sets it back to Visible.
            WindowStateManager.FileViewWindowViewModel.FileView.wfrmFileViewWindow.Visibility = Visibility.Hidden;

            // Capture happens before the collapse below. In the other order Closed would restore
            // Collapsed instead of the user's layout.
            fileViewVisibility = WindowStateManager.FileViewWindowViewModel.WindowVisibility;
            importViewVisibility = WindowStateManager.ImportAreaListWindowViewModel.WindowVisibility;
            thumbnailViewVisibility = WindowStateManager.ThumbnailWindowViewModel.WindowVisibility;

            WindowStateManager.FileViewWindowViewModel.WindowVisibility = Visibility.Collapsed;
            WindowStateManager.ThumbnailWindowViewModel.WindowVisibility = Visibility.Collapsed;
            WindowStateManager.ImportAreaListWindowViewModel.WindowVisibility = Visibility.Collapsed;

            // Focus is queued on the dispatcher at Input priority rather than set inline, so it
            // runs after this handler returns. The menu itself is passed along as the argument.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new FocusSettingDelegate(FocusSetting), sender);
        }

        /// <summary>
        /// ファイルメニューを閉じた直後
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ApplicationMenu2010_Closed(object sender, RoutedEventArgs e)
        {
            // Restores exactly what Opened saved. The direct wfrmFileViewWindow visibility is
            // restored last, as Visible.
            WindowStateManager.FileViewWindowViewModel.WindowVisibility = fileViewVisibility;
            WindowStateManager.ThumbnailWindowViewModel.WindowVisibility = thumbnailViewVisibility;
            WindowStateManager.ImportAreaListWindowViewModel.WindowVisibility = importViewVisibility;
            WindowStateManager.FileViewWindowViewModel.FileView.wfrmFileViewWindow.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Delegate signature that lets FocusSetting be queued through Dispatcher.BeginInvoke with
        /// the menu as its single argument.
        /// </summary>
        private delegate void FocusSettingDelegate(object sender);
        /// <param name="sender">オブジェクト</param>
        private static void FocusSetting(object sender)
        {
            // Expects sender to be an ApplicationMenu2010 whose first item is an
            // ApplicationMenu2010Item with a ButtonTool header. If any cast yields null, Focus
            // throws a NullReferenceException.
            ApplicationMenu2010Item appMenuItem = (sender as ApplicationMenu2010).Items[0] as ApplicationMenu2010Item;
            ButtonTool btn = appMenuItem.Header as ButtonTool;
            btn.Focus();
        }

        /// <summary>
        /// 設定ファイルに基づいて起動後のウィンドウを制御する。
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void PdfViewerRibbon_Loaded(object sender, RoutedEventArgs e)
        {
            PdfViewerViewModel mainViewModel = WindowStateManager.PdfViewerViewModel;

            // The startup choice runs only when the manage dialog is allowed and no viewer window
            // is marked open. Otherwise the handler goes straight to resetting the area tools.
            if (mainViewModel.IsOpenManageDialog && !mainViewModel.IsOpenPDFViewerWindow)
            {
                //PDFを開くダイアログを表示
                if (Properties.Settings.Default.PdfManageDialogIsInitDialogOpen)
                {
                    //PDF管理ダイアログを開く
                    CallPdfManageDialogCommand.ExecuteWithCan(null);
                }
                else if (Properties.Settings.Default.PdfManageDialogIsInitOpenfile)
                {
                    // A fresh manage-dialog view model replaces any registered one before its list
                    // is refreshed, so later code reads the new instance through
                    // WindowStateManager.
                    PdfManageDialogViewModel pdfmanageDialogViewModel = new PdfManageDialogViewModel();
                    WindowStateManager.PdfManageDialogViewModel = pdfmanageDialogViewModel;

                    //登録PDF更新
                    pdfmanageDialogViewModel.RefleshListCommand.Execute(null);

                    // With no registered PDFs there is nothing to open directly, so the manage
                    // dialog is shown instead.
                    if (pdfmanageDialogViewModel.Items == null || pdfmanageDialogViewModel.Items.Count == 0)
                    {
                        CallPdfManageDialogCommand.ExecuteWithCan(null);   //PDF管理ダイアログを開く
                    }
                    else
                    {
                        // An empty selected name opens nothing at all. SelectedPdf itself must be
                        // non-null here.
                        if (pdfmanageDialogViewModel.SelectedPdf.PdfName.Length > 0)
                        {
                            ////常用ファイルから起動する拡張子でなければ起動する
                            string[] viewerAppExtensions = Properties.Resources.PDFViewerOtherAppExtensions.Split(System.Convert.ToChar(";"));

                            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("ja-JP", true);
                            int intLCIDJA = culture.LCID;
                            //初期値にJP LCIDを設定
                            if (Array.IndexOf(viewerAppExtensions, Microsoft.VisualBasic.Strings.StrConv(Path.GetExtension(pdfmanageDialogViewModel.SelectedPdf.PdfName), Microsoft.VisualBasic.VbStrConv.Lowercase, intLCIDJA)) > -1)
                            {
                                //ファイル管理ダイアログ起動
                                CallPdfManageDialogCommand.ExecuteWithCan(null);   //PDF管理ダイアログを開く
                            }
                            else
                            {
                                // Every other extension is handed straight to OpenPdfCommand with
                                // the stored name.
                                OpenPdfCommand.Execute(pdfmanageDialogViewModel.SelectedPdf.PdfName);
                            }
                        }
                    }
                }
            }

            // Runs on every load, whichever branch ran above, so the area shape and the select
            // tool are always reset.
            ChangeAreaShapeCommand.ExecuteWithCan(null);
            ChangeAreaSelectCommand.ExecuteWithCan("selectRdBtn");

            // Set after every load, so the flag is true when this handler ends.
            mainViewModel.IsOpenManageDialog = true;
        }

        /// <summary>
        /// ウインドウメニュー表示・非表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxTool_Window_Click(object sender, RoutedEventArgs e)
        {
            // 開かれていない場合は開く。
            if (!menuWindow.IsOpen)
            {
                // The click only ever opens the window menu. Clicking while it is already open
                // leaves it open.
                menuWindow.IsOpen = true;
            }
        }
    }
}
