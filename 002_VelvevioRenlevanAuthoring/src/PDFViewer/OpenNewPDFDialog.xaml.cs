/*
 * Builds the dialog's XAML-defined content and registers the window in
 * WindowStateManager.OpenNewPDFDialog, where each new instance replaces the one registered before.
 */
using Microsoft.VisualBasic;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using System.Windows.Controls;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// Interaction logic for OpenNewPDFDialog.xaml
    /// </summary>
    public partial class OpenNewPDFDialog : BaseDialog
    {
        #region 初期化

        public OpenNewPDFDialog()
        {
            // Runs before registration, so the registered window already has its named elements
            // built.
            InitializeComponent();
            //新規PDFを開くダイアログクラスをWindowStateManagerに登録
            WindowStateManager.OpenNewPDFDialog = this;
        }

        #endregion
    }
}
