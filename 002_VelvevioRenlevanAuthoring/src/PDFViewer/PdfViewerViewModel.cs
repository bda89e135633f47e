/*
 * View model of the PDF reading window. It registers itself in WindowStateManager, creates the
 * PdfViewerManager, and builds the window title from a resource plus the open file's name. The
 * file-view, thumbnail and import-list window view models are created lazily, cached, and forced
 * into existence by the constructor. Status-bar properties raise change notifications, and the
 * zoom value is clamped. The ribbon's Loaded handler reads the two open-state flags.
 * RefleshWindowTitle must be called again after PdfManager's file path changes, because the title
 * does not follow it automatically.
 */
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;

using Velvevio.Renlevan.Authoring.Commands;
using static Velvevio.Renlevan.Authoring.Commands.PDFViewerCommands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// PDF読取画面のビューモデルクラス
    /// </summary>
    public class PdfViewerViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Caches behind the lazy getters below. Each is created once and then reused.
        /// </summary>
        protected FileViewWindowViewModel fileVIewWindowViewModel;
        protected ThumbnailWindowViewModel thumbnailWindowViewModel;
        protected ImportAreaListWindowViewModel importAreaListWindowViewModel;
        private PdfViewerManager pdfManager;
        /// <summary>
        /// Stays null until something assigns PdfDocAccess; the constructor does not create it.
        /// </summary>
        private PdfDocAccess pdfDocAccess;
        private string statusBarPageNum = string.Empty;
        private string statusBarSelectArea = string.Empty;
        private int statusBarZoomRation;
        private string windowTitle = string.Empty;
        /// <summary>
        /// Read by the ribbon's Loaded handler: the startup dialog logic runs only while this is
        /// false.
        /// </summary>
        private bool isOpenPDFViewerWindow = false;
        /// <summary>
        /// PDF管理ダイアログを表示するかどうか
        /// </summary>
        protected bool isOpenManageDialog = true;
 
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PdfViewerViewModel()
        {
            // Registered before anything else, so WindowStateManager.PdfViewerViewModel is
            // available to the ribbon's Loaded handler.
            WindowStateManager.PdfViewerViewModel = this;
            // Created before the title is built so RefleshWindowTitle finds a manager. With no
            // file path yet, the title is the bare resource text.
            pdfManager = new PdfViewerManager();
            //ウィンドウタイトル更新
            this.RefleshWindowTitle();
            //ウィンドウ群取得
            this.fileVIewWindowViewModel = FileViewWiondowViewModel;
            // The getters already store what they return, so these calls make all three child view
            // models exist after construction instead of waiting for first use.
            this.thumbnailWindowViewModel = ThumbnailWindowViewModel;
            this.importAreaListWindowViewModel = ImportAreaListWindowViewModel;
        }

        /// <summary>
        /// PdfManager
        /// </summary>
        public PdfViewerManager PdfManager
        {
            get { return this.pdfManager; }
            set { this.pdfManager = value;}
        }

        public PdfDocAccess PdfDocAccess
        {
            get { return this.pdfDocAccess; }
            set { this.pdfDocAccess = value; }
        }

        /// <summary>
        /// ステータスバーにページ番号表示用
        /// </summary>
        public string StatusBarPageNum
        {
            get
            {
                return this.statusBarPageNum;
            }
            set
            {
                this.statusBarPageNum = value;
                this.OnPropertyChanged("StatusBarPageNum");
            }
        }

        /// <summary>
        /// ステータスバーに選択範囲情報表示用
        /// </summary>
        public string StatusBarSelectArea
        {
            get
            {
                return this.statusBarSelectArea;
            }
            set
            {
                this.statusBarSelectArea = value;
                this.OnPropertyChanged("StatusBarSelectArea");
            }
        }

        /// <summary>
        /// ステータスバーにズーム率表示用
        /// </summary>
        public int StatusBarZoomRation
        {
            get
            {
                return this.statusBarZoomRation;
            }
            set
            {
                FileViewWindowViewModel main = WindowStateManager.FileViewWindowViewModel;

                // Clamped to 10 through 500: 5 becomes 10, 650 becomes 500, and 120 is kept as is.
                if (value < 10)
                {
                    this.statusBarZoomRation = 10;
                }
                else if (value > 500)
                {
                    this.statusBarZoomRation = 500;
                }
                else
                {
                    this.statusBarZoomRation = value;
                }

                this.OnPropertyChanged("StatusBarZoomRation");
            }
        }

        /// <summary>
        /// ウィンドウタイトルプロパティ
        /// </summary>
        public string Title
        {
            get
            {
                return this.windowTitle;
            }
            set
            {
                this.windowTitle = value;
                this.OnPropertyChanged("Title");
            }
        }

        public FileViewWindowViewModel FileViewWiondowViewModel
        {
            get
            {
                // Creates the view model on first read and returns the same instance afterwards.
                return this.fileVIewWindowViewModel = this.fileVIewWindowViewModel == null ? new FileViewWindowViewModel() : this.fileVIewWindowViewModel;
            }
        }

        public ThumbnailWindowViewModel ThumbnailWindowViewModel
        {
            get
            {
                return this.thumbnailWindowViewModel = this.thumbnailWindowViewModel == null ? new ThumbnailWindowViewModel() : this.thumbnailWindowViewModel;
            }
        }

        public ImportAreaListWindowViewModel ImportAreaListWindowViewModel
        {
            get
            {
                return this.importAreaListWindowViewModel = this.importAreaListWindowViewModel == null ? new ImportAreaListWindowViewModel() : this.importAreaListWindowViewModel;
            }
        }

        /// <summary>
        /// PDF Viewer Dlgを開いているかどうか
        /// </summary>
        public bool IsOpenPDFViewerWindow
        {
            get
            {
                return this.isOpenPDFViewerWindow;
            }
            set
            {
                this.isOpenPDFViewerWindow = value;
            }
        }

        /// <summary>
        /// PDF管理ダイアログを表示するかどうか
        /// </summary>
        public bool IsOpenManageDialog
        {
            get
            {
                return this.isOpenManageDialog;
            }
            set
            {
                this.isOpenManageDialog = value;
            }
        }

        /// <summary>
        /// ウィンドウ・タイトル編集
        /// </summary>
        public void RefleshWindowTitle()
        {
            StringBuilder sbTitle = new StringBuilder();

            sbTitle.Append(Resources.PdfImportDialogTitle);

            // The file name is appended only when a manager exists and its path is non-empty. For
            // a path ending in sample.pdf, the title becomes the resource title followed by " -
            // sample.pdf".
            if (this.PdfManager != null && !string.IsNullOrEmpty(this.PdfManager.PdfFilePath))
            {
                sbTitle.Append(" - ");
                sbTitle.Append(Path.GetFileName(this.PdfManager.PdfFilePath));
            }

            // Assigned through Title so the change notification updates the bound window caption.
            this.Title = sbTitle.ToString();
        }
    }


}
