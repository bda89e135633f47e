/*
 * Code-behind for the window that lists import areas. The user can select areas, drag one to a new
 * place in the order, and move through the list with the arrow keys. On load the window uses the
 * ImportAreaListWindowViewModel kept in WindowStateManager, creating it on first use, and gives it
 * the window and the ListView. Every handler reads the shared view models from WindowStateManager.
 * A selection change records the drag origin in startIndex once per gesture, guarded by
 * IsMouseMove, and the left-button release passes that origin and the current index to ChangeOrder
 * before refreshing the file view. While the PDF manager is in order-select mode, the mouse and
 * selection handlers clear the selection and stop.
 */
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// ImportAreaListWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ImportAreaListWindow
    {
        #region Fields
        //マウスが右ボタンで移動しているか
        private bool isRightMouseDown = false;
        //移動前のインデックス
        private int startIndex = 0;
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ImportAreaListWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 読み込みイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AreaListView_Loaded(object sender, RoutedEventArgs e)
        {
            //PDFビューワビューモデルの取得
            PdfViewerViewModel pdfviewViewModel = WindowStateManager.PdfViewerViewModel;
            // The list view model is kept in WindowStateManager and reused, so its AreaItems and
            // IsMouseMove survive a reload of this window; only the first load creates one.
            if (WindowStateManager.ImportAreaListWindowViewModel == null)
            {
                //データコンテキストの取得
                DataContext = new ImportAreaListWindowViewModel();
                WindowStateManager.ImportAreaListWindowViewModel = (ImportAreaListWindowViewModel)DataContext;
            }
            else
            {
                //データコンテキストの取得
                DataContext = WindowStateManager.ImportAreaListWindowViewModel;
            }
            //AreaListViewModelの取得
            ((ImportAreaListWindowViewModel)DataContext).AreaListView = AreaListView;
            ((ImportAreaListWindowViewModel)DataContext).ListViewControl = importAreaList;
        }

        /// <summary>
        /// リストビューの右ボタンクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportAreaList_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            ImportAreaListWindowViewModel importAreaListWindowViewModel = WindowStateManager.ImportAreaListWindowViewModel;
            PdfViewerViewModel pdfviewViewModel = WindowStateManager.PdfViewerViewModel;

            //順番指定モードの時
            if (pdfviewViewModel.PdfManager.IsOrderSelectMode)
            {
                //選択取消し
                importAreaList.SelectedIndex = -1;
                // Returning here leaves SelectedAreaInfoRightButton as it was and skips the
                // command requery below.
                return;
            }
            //選択されているとき
            if (importAreaList.SelectedIndex >= 0)
            {
                //エリアの選択状態を変更する
                pdfviewViewModel.FileViewWiondowViewModel.ChangeAreaSelect(importAreaList.SelectedIndex);

                //ステータスバーを更新する
                pdfviewViewModel.PdfManager.UpdateStatusBarPageNum();

                //右ボタンで選択したエリアを取得
                pdfviewViewModel.PdfManager.SelectedAreaInfoRightButton = importAreaListWindowViewModel.AreaItems[importAreaList.SelectedIndex];
            }
            else
            {
                // A right click on no row clears the right-clicked area;
                // InvalidateRequerySuggested below then makes WPF re-query CanExecute on its
                // commands.
                pdfviewViewModel.PdfManager.SelectedAreaInfoRightButton = null;
            }

            //コマンドの状態を再評価する
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// リストビューの左ボタンアップイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportAreaList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ImportAreaListWindowViewModel importAreaListWindowViewModel = WindowStateManager.ImportAreaListWindowViewModel;
            PdfViewerViewModel pdfviewViewModel = WindowStateManager.PdfViewerViewModel;
            FileViewWindowViewModel FileViewWiondowViewModel = WindowStateManager.FileViewWindowViewModel;

            // The index is kept in a local so the steps after the reorder and list refresh use,
            // and finally restore, the index that was selected at release time.
            int targetIndex = 0;

            // Resetting the drag flag lets the next selection change record a fresh startIndex.
            // Clearing isRightMouseDown lets MouseMove count drags again.
            importAreaListWindowViewModel.IsMouseMove = false;
            isRightMouseDown = false;
            //順番指定モードの時
            if (pdfviewViewModel.PdfManager.IsOrderSelectMode)
            {
                //選択取消し
                importAreaList.SelectedIndex = -1;
                return;
            }
            //選択されているとき
            if (importAreaList.SelectedIndex >= 0)
            {
                //ステータスバーを更新する
                pdfviewViewModel.PdfManager.UpdateStatusBarPageNum();

                targetIndex = importAreaList.SelectedIndex;

                //IMPORTエリア順変更
                importAreaListWindowViewModel.ChangeOrder(startIndex, importAreaList.SelectedIndex);
                //エリアリストを更新する
                pdfviewViewModel.PdfManager.UpdateAreaListOfNowPage();

                // Display numbers in the file view are recomputed from AreaList after ChangeOrder
                // has renumbered it.
                FileViewWiondowViewModel.ChangeDisplyNumber(pdfviewViewModel.PdfManager.AreaList);

                FileViewWiondowViewModel.ClearState();

                // AreaItems is read after the refresh, so this is whatever area now sits at
                // targetIndex in the updated list.
                PdfEditInfo info = importAreaListWindowViewModel.AreaItems[targetIndex];

                FileViewWiondowViewModel.SelectArea(info.GuideAreaID);
                FileViewWiondowViewModel.GuideFrameMoveForeground(true, info);

                // Reselecting the row keeps it highlighted after the refresh; if the index differs
                // from the current one, SelectionChanged runs again.
                importAreaList.SelectedIndex = targetIndex;
            }
        }

        /// <summary>
        /// リストビューの選択状態変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportAreaList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ImportAreaListWindowViewModel importAreaListWindowViewModel = WindowStateManager.ImportAreaListWindowViewModel;
            PdfViewerViewModel pdfviewViewModel = WindowStateManager.PdfViewerViewModel;
            FileViewWindowViewModel FileViewWiondowViewModel = WindowStateManager.FileViewWindowViewModel;

            //順番指定モードの時
            if (pdfviewViewModel.PdfManager.IsOrderSelectMode)
            {
                //選択取消し
                importAreaList.SelectedIndex = -1;
                return;
            }
            if (importAreaList.SelectedIndex >= 0)
            {
                int index = importAreaList.SelectedIndex;
                importAreaList.SelectedItem = importAreaList.Items[index];
                importAreaList.ScrollIntoView(importAreaList.SelectedItem);
                // Forces a layout pass so the scroll to the selected row takes effect right away
                // rather than on the next layout cycle.
                importAreaList.UpdateLayout();

                // Only the first selection change of a gesture records startIndex and updates the
                // area selection. For example, pressing on row 2 and dragging to row 5 sets
                // startIndex to 2 and IsMouseMove to true, and the release then calls
                // ChangeOrder(2, 5).
                if (!importAreaListWindowViewModel.IsMouseMove)
                {
                    startIndex = importAreaList.SelectedIndex;
                    //エリアの選択状態を変更する
                    pdfviewViewModel.FileViewWiondowViewModel.ChangeAreaSelect(importAreaList.SelectedIndex);

                    //ブールで受けて一回だけ実行
                    importAreaListWindowViewModel.IsMouseMove = true;
                }

                // The file view's active object and the PDF page both follow the selected row,
                // whether or not a drag is under way.
                FileViewWiondowViewModel.FileView.ActiveObjectID = importAreaListWindowViewModel.AreaItems[importAreaList.SelectedIndex].GuideAreaID;

                pdfviewViewModel.PdfManager.PageNumber = importAreaListWindowViewModel.AreaItems[importAreaList.SelectedIndex].PageNumber;

                // In link mode the clicked row is the link target; AddLinkArea receives the active
                // area's ID and the page that was just set above.
                if (FileViewWiondowViewModel.FileView.IsLinkMode)
                {
                    bool ret = FileViewWiondowViewModel.AddLinkArea(FileViewWiondowViewModel.FileView.ActiveObjectID, pdfviewViewModel.PdfManager.PageNumber);
                    if (ret)
                    {
                        // On success, link mode ends and both the list selection and
                        // PdfManager.SelectedAreaInfo are cleared. Setting SelectedIndex to -1
                        // re-enters this handler, which then does nothing because the index is
                        // negative.
                        FileViewWiondowViewModel.FileView.IsLinkMode = false;
                        importAreaListWindowViewModel.ListViewControl.SelectedIndex = -1;
                        pdfviewViewModel.PdfManager.SelectedAreaInfo = null;
                        pdfviewViewModel.PdfManager.UpdateStatusBarPageNum();
                        FileViewWiondowViewModel.FileView.RevertSelectMode();
                    }
                    else
                    {
                        // On failure the selection is dropped and focus goes back to the PDF page
                        // view. That view is a Windows Forms control, hence the cast before Focus.
                        importAreaList.SelectedIndex = -1;

                        ((System.Windows.Forms.Control)FileViewWiondowViewModel.FileView.PdfPageViewCtrl).Focus();

                        FileViewWiondowViewModel.ClearState();
                    }
                }
            }

        }

        /// <summary>
        /// リストビューの左ボタンダウンプレビューイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportAreaList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ImportAreaListWindowViewModel importAreaListWindowViewModel = WindowStateManager.ImportAreaListWindowViewModel;
            FileViewWindowViewModel FileViewWiondowViewModel = WindowStateManager.FileViewWindowViewModel;

            // A new left press starts a new gesture, so the next selection change records its row
            // as the drag origin.
            importAreaListWindowViewModel.IsMouseMove = false;

            FileViewWiondowViewModel.DeleteObject();
        }

        /// <summary>
        /// リストビューのマウスムーブイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportAreaList_MouseMove(object sender, MouseEventArgs e)
        {
            ImportAreaListWindowViewModel importAreaListWindowViewModel = WindowStateManager.ImportAreaListWindowViewModel;
            if (isRightMouseDown)
            {
                return;
            }
            // A move with the left button pressed counts as a drag, so later selection changes do
            // not move the drag origin.
            // Once isRightMouseDown is set, moves are ignored until a left release clears it.
            if (!importAreaListWindowViewModel.IsMouseMove && e.LeftButton == MouseButtonState.Pressed)
            {
                importAreaListWindowViewModel.IsMouseMove = true;
            }
        }

        /// <summary>
        /// リストビューの右ボタンダウンプレビューイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportAreaList_PreviewMouseRigthButtonDown(object sender, MouseButtonEventArgs e)
        {
            ImportAreaListWindowViewModel importAreaListWindowViewModel = WindowStateManager.ImportAreaListWindowViewModel;
            FileViewWindowViewModel FileViewWiondowViewModel = WindowStateManager.FileViewWindowViewModel;

            importAreaListWindowViewModel.IsMouseMove = false;
            // The flag stays set until a left-button release clears it; until then MouseMove
            // returns at once.
            isRightMouseDown = true;

            FileViewWiondowViewModel.DeleteObject();

            if (FileViewWiondowViewModel.FileView.IsLinkMode)
            {
                // A right press in the list while link mode is on cancels the pending link
                // setting.
                FileViewWiondowViewModel.CancelLinkSetting();
            }

        }

        /// <summary>
        /// キーボードのキーダウンプレビューイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportAreaList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ImportAreaListWindowViewModel importAreaListWindowViewModel = WindowStateManager.ImportAreaListWindowViewModel;
            PdfViewerViewModel pdfviewViewModel = WindowStateManager.PdfViewerViewModel;
            FileViewWindowViewModel FileViewWiondowViewModel = WindowStateManager.FileViewWindowViewModel;

            try
            {
                if (e.Key == Key.Up)
                {
                    // Resetting the drag flag makes the keyboard-driven selection change record
                    // startIndex and update the area selection, as a fresh click would.
                    importAreaListWindowViewModel.IsMouseMove = false;
                    // Up with no selection selects the first row. At row 0 the index stays 0, but
                    // the key is still marked handled.
                    if (importAreaList.SelectedIndex == -1)
                    {
                        importAreaList.SelectedIndex = 0;
                    }
                    else if (importAreaList.SelectedIndex > 0)
                    {
                        importAreaList.SelectedIndex -= 1;
                    }
                    // Focusing the row's container makes keyboard focus follow the selection, so
                    // the next arrow key starts from this row.
                    if (null != importAreaList.SelectedItem)
                    {
                        ((ListViewItem)importAreaList.ItemContainerGenerator.ContainerFromItem(importAreaList.SelectedItem)).Focus();
                    }

                    pdfviewViewModel.PdfManager.UpdateStatusBarPageNum();

                    // Marking the key handled stops the ListView's own arrow handling from moving
                    // the selection a second time.
                    e.Handled = true;
                }
                else if (e.Key == Key.Down)
                {
                    importAreaListWindowViewModel.IsMouseMove = false;
                    // Down advances only below the last row; with 5 rows, index 4 fails 4 < 4 and
                    // the key is left unhandled. With no selection, -1 < 4 holds and row 0 is
                    // selected.
                    if (importAreaList.SelectedIndex < importAreaList.Items.Count - 1)
                    {
                        importAreaList.SelectedIndex += 1;
                        if (null != importAreaList.SelectedItem)
                        {
                            ((ListViewItem)importAreaList.ItemContainerGenerator.ContainerFromItem(importAreaList.SelectedItem)).Focus();
                        }

                        pdfviewViewModel.PdfManager.UpdateStatusBarPageNum();

                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the key handling is shown in a Windows Forms message box
                // instead of leaving the handler.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
    }
}
