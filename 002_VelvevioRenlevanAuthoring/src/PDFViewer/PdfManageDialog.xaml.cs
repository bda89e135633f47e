/*
PDF管理ダイアログのコードビハインド（C#版）
*/
using Velvevio.Renlevan.Authoring.Commons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
  /// <summary>
  /// PdfManageDialog.xaml の相互作用ロジック
  /// </summary>
  public partial class PdfManageDialog : BaseDialog
  {
    /// <summary>
    /// "コンストラクタ"
    /// </summary>
    public PdfManageDialog()
    {
      InitializeComponent();
      // Stores this window in the shared WindowStateManager slot.
      // PdfManageDialogViewModel.CloseDialog checks that slot and closes the window through it.
      WindowStateManager.PdfManageDialog = this;
    }

    /// <summary>
    /// DataContextChanged
    /// </summary>
    private void BaseDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      (this.DataContext as PdfManageDialogViewModel).ListViewControl = this.lst;
    }

    /// <summary>
    /// リストビューダブルクリックイベント
    /// </summary>
    private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      ((PdfManageDialogViewModel)this.DataContext).SelectPdfCommand.Execute();
    }

    /// <summary>
    /// 管理画面が閉じられたとき
    /// </summary>
    private void Window_Closed(object sender, System.EventArgs e)
    {
      // Clearing the slot makes CloseDialog's null check skip closing a window that has already
      // closed.
      WindowStateManager.PdfManageDialog = null;
    }
  }
}
