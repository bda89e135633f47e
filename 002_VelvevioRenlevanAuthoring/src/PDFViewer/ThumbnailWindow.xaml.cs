/*
 * Hosts a WinForms PDF thumbnail control inside a WPF ContentControl and forwards its events to
 * the rest of the viewer. Opening a document hands the same document handle to the main page view.
 * Turning a page moves the page view and ends order-select and link modes. It then saves the old
 * page's areas, advances the PDF manager's page number and redraws the new page. Dropping files
 * starts the open-PDF command through dialog view models stored in WindowStateManager. The
 * companion view model registers itself in WindowStateManager and keeps its visibility in
 * application settings.
 */
using AvsDotNetGuiCtl;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel;


using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;





using Infragistics.Windows.Controls;
using Infragistics.Windows.Editors;
using System.Windows.Forms.Integration;
using Velvevio.Renlevan.Authoring.Properties;
using Microsoft.Win32;
using Awesomium.Core;


namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    public partial class ThumbnailWindow : ContentControl
    {

        /// <summary>
        /// Created along with the window, but it only appears in the UI once Loaded places it into
        /// the WindowsFormsHost.
        /// </summary>
        public AvsDotNetGuiCtl.PDFThumbnailCtrl PdfThumbnailCtrl = new AvsDotNetGuiCtl.PDFThumbnailCtrl();        
        public ThumbnailWindow()
        {
            this.InitializeComponent();
        }


        /// <summary>
        /// Each handler is removed before it is added. Removing a delegate with the same target and
        /// method drops any earlier subscription, so repeated Loaded events never leave duplicate
        /// handlers.
        /// </summary>
        private void ThumnailView_Loaded(object sender, RoutedEventArgs e)
        {
            this.windowsFormsHost2.Child = PdfThumbnailCtrl;

            this.PdfThumbnailCtrl.DocumentOpened -= new PDFThumbnailCtrl.DocumentOpenedEventHandler(PdfThumbnailCtrl_DocumentOpened);
            this.PdfThumbnailCtrl.DocumentOpened += new PDFThumbnailCtrl.DocumentOpenedEventHandler(PdfThumbnailCtrl_DocumentOpened);
            this.PdfThumbnailCtrl.PageTurned -= new PDFThumbnailCtrl.PageTurnedEventHandler(PdfThumbnailCtrl_PageTurned);
            this.PdfThumbnailCtrl.PageTurned += new PDFThumbnailCtrl.PageTurnedEventHandler(PdfThumbnailCtrl_PageTurned);
            this.PdfThumbnailCtrl.ContextMenuC -= new PDFThumbnailCtrl.ContextMenuCEventHandler(PdfThumbnailCtrl_ContextMenu);
            this.PdfThumbnailCtrl.ContextMenuC += new PDFThumbnailCtrl.ContextMenuCEventHandler(PdfThumbnailCtrl_ContextMenu);
            this.PdfThumbnailCtrl.DragDropFiles -= new PDFThumbnailCtrl.DragDropFilesEventHandler(PdfPageViewCtrl_DragDropFiles);
            this.PdfThumbnailCtrl.DragDropFiles += new PDFThumbnailCtrl.DragDropFilesEventHandler(PdfPageViewCtrl_DragDropFiles);
            
            this.PdfThumbnailCtrl.CtrlStyle = (int)CtrlStyles.EnableThumbScrollbar;
            this.PdfThumbnailCtrl.ThumbnailSize = 50;
            this.PdfThumbnailCtrl.AutoScroll = true;

            // The number of pages to load comes from user settings.
            this.PdfThumbnailCtrl.LoadPageCount = Settings.Default.PdfViewerPageLoadCnt;

            PdfViewerViewModel vm = WindowStateManager.PdfViewerViewModel;
            // A ThumbnailWindowViewModel registers itself in WindowStateManager when constructed.
            // Any instance already created is therefore reused, and the PDF viewer's own instance
            // is the fallback.
            if (WindowStateManager.ThumbnailWindowViewModel == null)
            {
                this.DataContext = vm.ThumbnailWindowViewModel;
            }
            else
            {
                this.DataContext = WindowStateManager.ThumbnailWindowViewModel;
            }

            ((ThumbnailWindowViewModel)DataContext).ThumbView = this.ThumnailView;         
        }


        /// <summary>
        /// Only files[0] is used. An empty array throws inside the try block, and the error is
        /// logged and shown in a message box. The dialog view models are stored in
        /// WindowStateManager before OpenNewPdfCommand runs, so they are in place when the command
        /// executes. The method returns 0 on success and on failure.
        /// </summary>
        private int PdfPageViewCtrl_DragDropFiles(string[] files)
        {         

            try
            {            
                //ダイアログのインスタンス化
                WindowStateManager.OpenNewPDFDialogViewModel = new OpenNewPDFDialogViewModel();
                WindowStateManager.OpenNewPDFDialogViewModel.FilePath = files[0];
              
                WindowStateManager.PdfManageDialogViewModel = new PdfManageDialogViewModel();
                PDFViewerCommands.OpenNewPdfCommand.ExecuteWithCan(null);
                

            }
            catch (Exception ex)
            {               
                CommonFunctions.WriteLog(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return 0;
            }

            return 0;
        }



        private void ThumbneilList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }


        /// <summary>
        /// Thumbnailビューの読み込み完了後に行う処理
        /// </summary>
        /// <param name="hdlPDFDocument">PDFの操作用ハンドル</param>
        private void PdfThumbnailCtrl_DocumentOpened(int hdlPDFDocument)
        {
            
            // Attaching the thumbnail control's handle makes the main page view show the same open
            // document.
            WindowStateManager.FileViewWindowViewModel.FileView.PdfPageViewCtrl.AttachPDFDocument(hdlPDFDocument);
             
        }

        /// <summary>
        /// サムネイルビューのページめくりに対する処理
        /// </summary>
        /// <param name="pageNumber">現在のページ番号</param>
        private void PdfThumbnailCtrl_PageTurned(int pageNumber)
        {
            // The main page view moves to pageNumber first, even when the early return below is
            // taken. For example, if the current page is 4 and its facing page is 5, choosing 5
            // calls GotoPage(5) and then returns.
            FileViewWindowViewModel fileVM = WindowStateManager.FileViewWindowViewModel;
            PdfViewerViewModel curVM = WindowStateManager.PdfViewerViewModel;
            ImportAreaListWindowViewModel areaList = WindowStateManager.ImportAreaListWindowViewModel;
            fileVM.FileView.PdfPageViewCtrl.GotoPage(pageNumber);

            //見開きページ番号を求める
            int facingOppositeNum = curVM.PdfManager.GetOpenPagenumber(curVM.PdfManager.PageNumber); 

            //ページ番号が変わっていないなら何もしない
            if (pageNumber == curVM.PdfManager.PageNumber || pageNumber == facingOppositeNum)
            {
                return;
            }

            //取込順設定モードであれば
            if (curVM.PdfManager.IsOrderSelectMode == true)
            {   
                //ページめくりと同時に取込順設定モードは終了
                PDFViewerCommands.CancelOrderSettingCommand.ExecuteWithCan(null);
                //フォーカスを不可へ与えておく
                this.Focus();
            }

            //リンクを作成中であれば、リンク設定を解除
            if (fileVM.FileView.IsLinkMode == true)
            {                    
                //PDFのページが移動したならリンク処理キャンセル
                fileVM.CancelLinkSetting();
            }

            //ページに関連する各要素の保存
            fileVM.SaveAreaInfoInPage();
            // SaveAreaInfoInPage and HilightSetting run while PdfManager.PageNumber still holds
            // the old page. The new number is read from the page view's CurrentPageNumber, not
            // from pageNumber, and UpdateAreaListOfNowPage must follow that assignment to draw the
            // right page.
            curVM.PdfManager.HilightSetting();

            //次のページへ処理の移行へ
            curVM.PdfManager.PageNumber = fileVM.FileView.PdfPageViewCtrl.CurrentPageNumber;
           
            //次ページの各領域の再描写
            curVM.PdfManager.UpdateAreaListOfNowPage();

            //ページ終了処理
            fileVM.FileView.PageSet(pageNumber);


            //ページめくりのコマンドを購読へ
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// コンテキストメニューの呼び出し
        /// </summary>
        /// <param name="point">呼び出す座標</param>
        /// <returns>0はNoerror</returns>
        private int PdfThumbnailCtrl_ContextMenu(System.ValueType point)
        {
            return 0;
        }


    }


  
    /// <summary>
    /// View model for the thumbnail tool window. Each construction replaces the instance held in
    /// WindowStateManager, so the most recently created one is what ThumbnailWindow binds to.
    /// </summary>
    public class ThumbnailWindowViewModel : DialogViewModelBase
    {
       
        public ThumbnailWindowViewModel()
        {
            //ウィンドウマネージャーへの登録
            WindowStateManager.ThumbnailWindowViewModel = this;
        }

        /// <summary>
        /// ツールウィンドウの題名を返す
        /// </summary>
        public string WindowTitle
        {
            get
            {
                return Properties.Resources.SubWindowThumbnailTitle;
            }

        }

        /// <summary>
        /// ツールチップ表示かの可否を返す
        /// </summary>
        public bool IsTooltipVisibility
        {
            // Always true, so tooltips are never switched off through this property.
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Set by ThumbnailWindow's Loaded handler to its thumbnail view. The setter raises no
        /// change notification.
        /// </summary>
        private ThumbnailWindow thumbView;

        public ThumbnailWindow ThumbView
        {
            get { return thumbView; }
            set
            {
                thumbView = value;
            }
        }

        /// <summary>
        /// サムネイル画面の表示状態
        /// </summary>
        protected Visibility windowVisibility;
        /// <summary>
        /// Reads and writes Settings.Default rather than the windowVisibility field, so the value
        /// is shared through settings. The setter updates the setting first and then raises
        /// PropertyChanged for WindowVisibility.
        /// </summary>
        public Visibility WindowVisibility
        {
            get { return Settings.Default.PdfViewerThumbnailWindowVisibility; }
            set { Settings.Default.PdfViewerThumbnailWindowVisibility = value; OnPropertyChanged("WindowVisibility"); }
        }
    }
}
