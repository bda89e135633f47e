/*
 * Holds the two values the new-PDF dialog binds to, a file path and a free-text comment, and
 * registers itself in WindowStateManager on construction so other code can reach the current
 * instance. Only FilePath raises PropertyChanged; PdfComment is an auto-property that raises no
 * notification.
 */
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// マニュアルモード[新規PDFを開く]画面用のViewModel
    /// </summary>
    public class OpenNewPDFDialogViewModel : DialogViewModelBase
    {
        //===============================================================================================
        // メンバ変数

        #region メンバ変数

        protected string filePath;

        #endregion

        //===============================================================================================
        // コンストラクタ

        /// <summary>
        /// デフォルト コンストラクタ
        /// </summary>
        public OpenNewPDFDialogViewModel()
        {
            //WindowStateManagerに新規PDFを開くダイアログのビューモデルクラスを登録
            WindowStateManager.OpenNewPDFDialogViewModel = this;
        }

        //===============================================================================================
        // プロパティ

        #region プロパティ

        /// <summary>
        /// PDFファイルのパス
        /// </summary>
        public string FilePath
        {
            get { return this.filePath; }
            set
            {
                // The field is assigned before the notification, so listeners reading FilePath see
                // the new value. Null and unchanged paths are stored and announced like any other
                // value.
                this.filePath = value;
                this.OnPropertyChanged("FilePath");
            }
        }

        /// <summary>
        /// PDFの備考
        /// </summary>
        public string PdfComment
        {
            get;
            set;
        }
        #endregion
    }
}
