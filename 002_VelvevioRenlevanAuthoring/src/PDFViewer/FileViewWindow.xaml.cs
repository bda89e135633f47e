/*
 * Hosts a PDF page view control inside a WPF content control and turns its mouse, keyboard and
 * document events into edits of the guide areas kept in the shared PdfManager area list. A left
 * mouse down hit-tests the click and, through ActionSetting, arms one of moving, resizing or
 * drawing. The matching mouse up calls MoveArea, which clamps the drag to the page
 * (FixToWithinRange, then MoveCenterPosition or ResizeCenterPosition), redraws the frame, number
 * and background objects through MoveAreaMember, and drags a linked area along with MoveLinkArea.
 * A newly drawn object arrives through ObjectAdded and becomes a new area entry. The handlers
 * share fields such as the active object id, the click point and the move/resize flags, so each
 * mouse up relies on the state its mouse down left behind.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AvsDotNetGuiCtl;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// FileViewWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class FileViewWindow : ContentControl
    {
        /// <summary>
        /// Public so other view models can reach it. FileView_Loaded makes it the child of the XAML
        /// host and subscribes every handler below to its events. CheckCurrentPage reaches the same
        /// control through fileViewModel.FileView.
        /// </summary>
        public PDFPageViewCtrl PdfPageViewCtrl = new PDFPageViewCtrl();
        /// <summary>
        /// Set by ActionSetting when a click lands on empty document. Cleared by ObjectAdded, by
        /// Escape, or by a double-click in polygon mode. While it is true, mouse down neither
        /// changes the current page nor calls ActionSetting.
        /// </summary>
        private bool isDrawing;
        /// <summary>
        /// Set when a guide frame is hit. MouseUpC then takes the MoveCenterPosition path, and
        /// MoveAreaMember offsets every frame point by moveX/moveY instead of taking the
        /// coordinates it is given.
        /// </summary>
        private bool isMoving;
        /// <summary>
        /// Set when a resize handle is hit. MouseUpC then takes the ResizeCenterPosition path, and
        /// MoveAreaMember uses the passed coordinates as the new frame.
        /// </summary>
        private bool isResizing;
        /// <summary>
        /// While true, the context menu is suppressed, mouse down skips ActionSetting, and the next
        /// left mouse up is spent on AddLinkArea.
        /// </summary>
        private bool isLinkMode;
        /// <summary>
        /// Only read while isResizing. It restricts ResizeCenterPosition to changing the Y of one
        /// point.
        /// </summary>
        private bool isVertical;
        /// <summary>
        /// Only read while isResizing. It restricts ResizeCenterPosition to changing the X of one
        /// point.
        /// </summary>
        private bool isHorizental;
        /// <summary>
        /// Keeps the event wiring in FileView_Loaded to a single run.
        /// </summary>
        private bool isInit;
        /// <summary>
        /// Client-space position of the last mouse down. PageSet reads it to pick the current page,
        /// and MoveArea reads it as the drag start. MouseUpC resets it to Point.Empty once a move
        /// or resize ends.
        /// </summary>
        private Point clickPoint;

        /// <summary>
        /// Guide-area id of the area last picked by ActionSetting or the context menu. CanLinkMenu
        /// and CanRemoveLinkMenu look it up, and every mouse down clears it.
        /// </summary>
        private string activeObjID = string.Empty;

        /// <summary>
        /// Snapshot of the guide object taken at mouse down. MoveArea reads its id and coordinates;
        /// a resize edits that coordinate list in place.
        /// </summary>
        private AvsObject activeAvsObj;
        /// <summary>
        /// Handle that was hit at mouse down. ResizeCenterPosition uses it to choose which corner
        /// or edge to change. The MouseUpC finally block resets it to HIT_DOCUMENT.
        /// </summary>
        private AvsHitTestResult hitTestResult;

        /// <summary>
        /// Last client position reported by MouseMoveC. CheckCurrentPage uses its X to find the
        /// page under the pointer.
        /// </summary>
        private Point mousePoint;

        /// <summary>
        /// Mode saved by SetSelectMode and swapped back by RevertSelectMode.
        /// </summary>
        private AvsSelectMode selectMode = AvsSelectMode.AVSCASDK_SEL_MODE_TEXTSELECT_AABB; // GUIのモード管理に戻す

        /// <summary>
        /// Counts clicks while a polygon is being drawn. A double-click ends drawing only when
        /// exactly one click has been counted.
        /// </summary>
        private int clickCount;

        /// <summary>
        /// Static, so it is shared by every instance. MouseDownC sets it, MouseUpC clears it, and
        /// MouseMoveC reads it to decide whether to call ReleaseSelectArea.
        /// </summary>
        public static bool IsMouseDown;

        public FileViewWindow()
        {
            InitializeComponent();
        }

        #region プロパティ

        /// <summary>
        /// Turning this on routes the next left mouse up into AddLinkArea. A successful link turns
        /// it back off and restores the select mode.
        /// </summary>
        public bool IsLinkMode
        {
            get { return isLinkMode; }
            set { isLinkMode = value; }
        }

        /// <summary>
        /// Exposes the drawing flag, so callers can start or cancel a drawing outside the mouse
        /// handlers.
        /// </summary>
        public bool IsDrawing
        {
            get { return isDrawing; }
            set { isDrawing = value; }
        }

        /// <summary>
        ///     アクティブオブジェクトのIDです。
        /// </summary>
        public string ActiveObjectID
        {
            get { return activeObjID; }
            set { activeObjID = value; }
        }
        
        /// <summary>
        ///     マウスの座標です。
        /// </summary>
        public Point MousePoint
        {
            get { return mousePoint; }
            set { mousePoint = value; }
        }

        #endregion

        #region キー処理 (プロパティ)

        /// <summary>
        /// True only while F10 and at least one Shift key are held together.
        /// </summary>
        private bool IsShiftandF10tKeyPressed
        {
            get
            {
                return ((Keyboard.GetKeyStates(Key.LeftShift) & KeyStates.Down) == KeyStates.Down
                       || (Keyboard.GetKeyStates(Key.RightShift) & KeyStates.Down) == KeyStates.Down)
                       && (Keyboard.GetKeyStates(Key.F10) & KeyStates.Down) == KeyStates.Down;
            }
        }

        #endregion
        #region 各種処理

        /// <summary>
        /// Converts the stored click point to page coordinates and makes the page under it current.
        /// MouseDownC assigns clickPoint before calling this, so the page is taken from the fresh
        /// click.
        /// </summary>
        public void PageSet()
        {
            var logicalPoint = PdfPageViewCtrl.ClientToLogical(clickPoint);

            PageSet(logicalPoint.PageNumber);
        }

        /// <summary>
        /// Stores the page number and that page's width and height from the control. The stored
        /// width and height are the bounds that OutsideCheck, FixToWithinRange and
        /// MoveCenterPosition clamp against.
        /// </summary>
        public void PageSet(int pageNumber)
        {
            var viewmodel = WindowStateManager.PdfViewerViewModel;

            viewmodel.PdfManager.PageNumber = pageNumber;
            viewmodel.PdfManager.PageWidth = PdfPageViewCtrl.GetPageWidth(pageNumber);
            viewmodel.PdfManager.PageHeight = PdfPageViewCtrl.GetPageHeight(pageNumber);
        }

        /// <summary>
        ///     リンク設定ができるか調べます。
        /// </summary>
        public bool CanLinkMenu()
        {
            var viewmodel = WindowStateManager.PdfViewerViewModel;
            var result = true;

            // Order-select mode rules out linking before any other check.
            if (viewmodel.PdfManager.IsOrderSelectMode)
            {
                return false;
            }

            // Layouts other than single page (1UP) disable linking. The area checks below still
            // run, but they can only keep the result false.
            if (PdfPageViewCtrl.PageLayout != AvsPageLayout.AVSCASDK_PAGELAYOUT_1UP)
            {
                result = false;
            }

            // Looks up the area whose guide id equals activeObjID. With no match, for example when
            // activeObjID is empty, only the checks above decide, so a 1UP layout outside order
            // mode yields true.
            var selectArea =
                viewmodel.PdfManager.AreaList.Find(delegate(PdfEditInfo x) { return x.GuideAreaID == activeObjID; });

            if (selectArea != null)
            {
                // An area that already has a link (LinkAreaID > 0) or is not a square cannot be
                // linked again.
                if (selectArea.LinkAreaID > 0)
                {
                    result = false;
                }
                if (selectArea.AreaShape != PdfAreaShapeEnum.Square)
                    result = false;
            }

            return result;
        }

        /// <summary>
        /// Mirrors CanLinkMenu. The result is true unless order mode is on, the layout is not 1UP,
        /// or the matched area has no link (LinkAreaID &lt;= 0). With no matching area a 1UP layout
        /// yields true.
        /// </summary>
        public bool CanRemoveLinkMenu()
        {
            var viewmodel = WindowStateManager.PdfViewerViewModel;
            var result = true;

            if (viewmodel.PdfManager.IsOrderSelectMode)
            {
                return false;
            }

            if (PdfPageViewCtrl.PageLayout != AvsPageLayout.AVSCASDK_PAGELAYOUT_1UP)
            {
                result = false;
            }

            var selectArea =
                viewmodel.PdfManager.AreaList.Find(delegate(PdfEditInfo x) { return x.GuideAreaID == activeObjID; });

            if (selectArea != null && selectArea.LinkAreaID <= 0)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Saves the control's current mode before switching, so RevertSelectMode can restore it.
        /// </summary>
        public void SetSelectMode(AvsSelectMode asm)
        {
            selectMode = PdfPageViewCtrl.SelectMode;

            // Rectangle, ellipse and polygon are assigned directly. Any other requested mode
            // becomes object-select through SetSelectModeEx.
            if (asm == AvsSelectMode.AVSCASDK_SEL_MODE_RECT || asm == AvsSelectMode.AVSCASDK_SEL_MODE_ELLIPSE || asm == AvsSelectMode.AVSCASDK_SEL_MODE_POLY)
            {
                PdfPageViewCtrl.SelectMode = asm;
            }
            else 
            {
                PdfPageViewCtrl.SetSelectModeEx(AvsSelectMode.AVSCASDK_SEL_MODE_OBJSELECT, 32);
            }
        }

        public void RevertSelectMode()
        {
            // Swaps the saved mode with the current one, so the mode that was active before this
            // call becomes the new saved value. Two calls in a row therefore return the control to
            // its earlier mode, except that any non-shape mode comes back as object-select.
            AvsSelectMode before = selectMode;
            selectMode = PdfPageViewCtrl.SelectMode;

            if (before == AvsSelectMode.AVSCASDK_SEL_MODE_RECT || before == AvsSelectMode.AVSCASDK_SEL_MODE_ELLIPSE || before == AvsSelectMode.AVSCASDK_SEL_MODE_POLY)
            {
                PdfPageViewCtrl.SelectMode = before;
            }
            else
            {
                PdfPageViewCtrl.SetSelectModeEx(AvsSelectMode.AVSCASDK_SEL_MODE_OBJSELECT, 32); 
            }          
        }
        #endregion

        #region デリゲート処理



        /// <summary>
        ///     Loadedイベントの中で処理イベントを設定します。
        /// </summary>
        private void FileView_Loaded(object sender, RoutedEventArgs e)
        {
            // WPF can raise Loaded again when the control re-enters the visual tree. This guard
            // keeps the handlers from being subscribed twice, which would run each of them twice
            // per event.
            if (!isInit)
            {
                var viewmodel = WindowStateManager.PdfViewerViewModel;

                // Puts the page view control inside the wfrmFileViewWindow element declared in
                // XAML.
                wfrmFileViewWindow.Child = PdfPageViewCtrl;

                PdfPageViewCtrl.DocumentOpened += PdfPageViewCtrl_DocumentOpened;

                PdfPageViewCtrl.PageTurned += PdfPageViewCtrl_PageTurned;

                PdfPageViewCtrl.ObjectAdded += PdfPageViewCtrl_ObjectAdded;

                PdfPageViewCtrl.MouseDownC += PdfPageViewCtrl_MouseDownC;

                PdfPageViewCtrl.MouseUpC += PdfPageViewCtrl_MouseUpC;

                PdfPageViewCtrl.DragDropFiles += PdfPageViewCtrl_DragDropFiles;

                PdfPageViewCtrl.MouseMoveC += PdfPageViewCtrl_MouseMoveC;

                PdfPageViewCtrl.ContextMenuC += PdfPageViewCtrl_ContextMenuC;

                PdfPageViewCtrl.DoubleClickC += PdfPageViewCtrl_DoubleClickC;

                PdfPageViewCtrl.KeyUpC += PdfPageViewCtrl_KeyUpC;
                PdfPageViewCtrl.KeyDownC += PdfPageViewCtrl_KeyDownC;

                PdfPageViewCtrl.MouseWheel += PdfPageViewCtrl_MouseWheel;

                PdfPageViewCtrl.Resize += PdfPageViewCtrl_Resize;

                // WindowStateManagerに保存されてる要素は取り出して設定入れ込む。
                if (WindowStateManager.FileViewWindowViewModel == null)
                {
                    // Falls back to the view model held by PdfViewerViewModel when
                    // WindowStateManager has none stored.
                    DataContext = viewmodel.FileViewWiondowViewModel;
                }
                else
                {
                    DataContext = WindowStateManager.FileViewWindowViewModel;
                }

                var fileviewModel = (FileViewWindowViewModel)DataContext;

                // Gives the view model the FileView element, so view-model code can reach
                // PdfPageViewCtrl through it.
                fileviewModel.FileView = FileView;

                InitSetting();
            }

            // Set outside the block, so every later Loaded event skips the wiring.
            isInit = true;
        }

        #region PageView

        private void PdfPageViewCtrl_Resize(object sender, EventArgs e)
        {
            // Copies the control's zoom ratio to the status bar, truncated to an integer.
            WindowStateManager.PdfViewerViewModel.StatusBarZoomRation = (int)PdfPageViewCtrl.ZoomRatio;
        }

        private void PdfPageViewCtrl_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // IsScrollMode = false でもホイール動作を無効にできない。
        }

        /// <summary>
        /// Asks the file view model whether the active object may move for this key. A refusal
        /// returns 0; no active object returns AVSCADOC_RESULT_OK. An exception is logged and
        /// shown, and OK is returned.
        /// </summary>
        private int PdfPageViewCtrl_KeyDownC(int keyChar)
        {
            var viewmodel = WindowStateManager.PdfViewerViewModel;
            try
            {
                var item = viewmodel.FileViewWiondowViewModel.GetActiveObject();
                if (item != null)
                {
                    var result = viewmodel.FileViewWiondowViewModel.CanMoveArea(item.Id, keyChar);

                    if (!result)
                        return 0;
                }
            }
            catch (Exception ex)
            {
                CommonFunctions.WriteLog(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

            return (int)AvsResultCode.AVSCADOC_RESULT_OK;
        }

        /// <summary>
        /// 十字キーで選択図形を移動します。
        /// </summary>
        private int PdfPageViewCtrl_KeyUpC(int keyChar)
        {
            // wasMoving keeps the caller's move flag. The finally block puts it back even when the
            // spread check returns early.
            int moveX = 0;
            int moveY = 0;
            bool wasMoving = isMoving;

            var relationArea = new ArrayList();

            var viewmodel = WindowStateManager.PdfViewerViewModel;
            try
            {
                var item = viewmodel.FileViewWiondowViewModel.GetActiveObject();
                if (item != null)
                {
                    //現在の座標情報を取得
                    var obj = PdfPageViewCtrl.GetObjectInfo(item.Id, -1);
                    // The move is the gap between the centre of the guide object and the centre of
                    // the area's frame object. It is applied along one axis only.
                    var activeCenter = viewmodel.FileViewWiondowViewModel.GetCenterPosition(obj.Coordinates);

                    var selectArea = viewmodel.PdfManager.AreaList.Find(x => x.GuideAreaID == item.Id);
                    var objFrame = PdfPageViewCtrl.GetObjectInfo(selectArea.FrameAreaID, -1);
                    var frameCenter = viewmodel.FileViewWiondowViewModel.GetCenterPosition(objFrame.Coordinates);

                    // The page rotation decides the axis. On a 90 or 270 degree page, Up/Down
                    // shift X and Left/Right shift Y. Example: on a rotation-0 page, Up with a
                    // guide centre of (100,80) and a frame centre of (100,90) gives moveY = -10
                    // and moveX = 0.
                    var rotation = PdfPageViewCtrl.GetPageRotation(selectArea.PageNumber);

                    //指定されたキーから移動量を作成
                    if (keyChar == KeyInterop.VirtualKeyFromKey(System.Windows.Input.Key.Up) || keyChar == KeyInterop.VirtualKeyFromKey(System.Windows.Input.Key.Down))
                    {
                        //差異の計算
                        if (rotation == 90 || rotation == 270)
                            moveX = activeCenter.X - frameCenter.X;
                        else
                            moveY = activeCenter.Y - frameCenter.Y;
                    }
                    else if (keyChar == KeyInterop.VirtualKeyFromKey(System.Windows.Input.Key.Left) || keyChar == KeyInterop.VirtualKeyFromKey(System.Windows.Input.Key.Right))
                    {
                        //差異の計算
                        if (rotation == 90 || rotation == 270)
                            moveY = activeCenter.Y - frameCenter.Y;
                        else
                            moveX = activeCenter.X - frameCenter.X;
                    }
                    else
                    {
                        // keyChar is compared with Win32 virtual-key codes from KeyInterop. Keys
                        // other than the four arrows return OK without changing anything.
                        return (int)AvsResultCode.AVSCADOC_RESULT_OK;
                    }

                    // A zero gap moves nothing and leaves the list selection alone.
                    if (moveX != 0 || moveY != 0)
                    {
                        #region 見開きかどうかの判断
                        // A linked area on the taller page of a spread must keep its frame inside
                        // the band HeightDifference .. PageHeight - HeightDifference. Moves of -1,
                        // 0 or 1 skip this check. Example: HeightDifference 20, frame centre Y 40,
                        // frame height 60 and moveY -10 give 40 - 10 - 30 = 0, which is below 20,
                        // so FALSE is returned.
                        if (selectArea.LinkAreaID > 0)
                        {
                            PdfViewerDoublePageInfo page = new PdfViewerDoublePageInfo(selectArea.PageNumber);
                            if (page.HeightDifference > 0 && page.Pageheight > page.Otherpageheight)
                            {
                                if (moveY > 1 || moveY < -1)
                                {
                                    Rectangle tr = viewmodel.FileViewWiondowViewModel.GetRectangle(item.Type, item.Coordinates);

                                    if (frameCenter.Y + moveY - tr.Height / 2 < page.HeightDifference)
                                    {
                                        return (int)AvsResultCode.AVSCADOC_RESULT_FALSE;
                                    }
                                    if (frameCenter.Y + moveY + tr.Height / 2 > viewmodel.PdfManager.PageHeight - page.HeightDifference)
                                    {
                                        return (int)AvsResultCode.AVSCADOC_RESULT_FALSE;
                                    }
                                }
                            }
                        }
                        #endregion

                        // MoveAreaMember only shifts the frame while isMoving is set; the finally
                        // block restores its earlier value.
                        isMoving = true;

                        //領域の移動
                        relationArea = MoveAreaMember(ref selectArea, objFrame.Coordinates, activeCenter, moveX, moveY);

                        //OCR全部削除
                        viewmodel.FileViewWiondowViewModel.DeleteOcrString(selectArea, true);

                        //リストガイド枠の座標を変更
                        viewmodel.PdfManager.UpdateArea(selectArea, true);

                        //リンク領域も一緒に移動する
                        if (selectArea.LinkAreaID > 0)
                        {
                            // Aligns the linked area's guide to the moved frame, then writes the
                            // linked area back to the list as well.
                            MoveLinkArea(selectArea, obj.Coordinates, relationArea, moveX, moveY);
                            PdfEditInfo linkArea = viewmodel.PdfManager.AreaList.Find(x => x.AreaID == selectArea.LinkAreaID);
                            viewmodel.PdfManager.UpdateArea(linkArea, true);
                        }

                        // PreviewNumber counts from 1 and the list index from 0, hence the -1.
                        viewmodel.ImportAreaListWindowViewModel.ListViewControl.SelectedIndex = selectArea.PreviewNumber - 1;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonFunctions.WriteLog(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            finally
            {
                // Runs after every exit from the try block, including the early FALSE returns.
                isMoving = wasMoving;
            }

            return (int)AvsResultCode.AVSCADOC_RESULT_OK;
        }

        /// <summary>
        ///     PDFを開いた時の処理です。
        /// </summary>
        private void PdfPageViewCtrl_DocumentOpened(int hdlPDFDocument)
        {
            // Hands the same document handle to the thumbnail control, so both views show one
            // opened document.
            var thumbnailViewWindowViewModel = WindowStateManager.ThumbnailWindowViewModel;

            thumbnailViewWindowViewModel.ThumbView.PdfThumbnailCtrl.AttachPDFDocument(hdlPDFDocument);
        }

        /// <summary>
        /// ページが変えた時の処理です。
        /// </summary>
        private void PdfPageViewCtrl_PageTurned(int pageNumber)
        {
            // Clears the selection frame and moves the thumbnail view to the new page. Any
            // exception is reported as the page-memory warning from the resources.
            try
            {
                WindowStateManager.FileViewWindowViewModel.ClearSelectFrame();
                WindowStateManager.ThumbnailWindowViewModel.ThumbView.PdfThumbnailCtrl.GotoPage(pageNumber);
            }
            catch (Exception)
            {
                MessageManager.Warning(Properties.Resources.PdfViewerPageMemoryLoadErrorMessage);
            }
        }

        /// <summary>
        ///     キー入力に対する処理です。
        /// </summary>
        private void FileView_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape cancels a drawing in progress and resets the polygon click count.
            if ((Keyboard.GetKeyStates(System.Windows.Input.Key.Escape) & KeyStates.Down) == KeyStates.Down)
            {
                isDrawing = false;
                clickCount = 0;
                return;
            }

            // Shift+F10 is the standard keyboard shortcut for a context menu. Marking it handled
            // stops WPF from routing the key any further.
            if (IsShiftandF10tKeyPressed)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Consumed only while drawing in polygon mode. Every other double-click returns FALSE.
        /// </summary>
        private int PdfPageViewCtrl_DoubleClickC(AvsMouseBtnType btnType, int noFlags, ValueType point)
        {
            if (isDrawing && PdfPageViewCtrl.SelectMode == AvsSelectMode.AVSCASDK_SEL_MODE_POLY)
            {
                // Drawing ends only when one click has been counted since the last reset; the
                // count is reset either way.
                if (clickCount == 1)
                {
                    isDrawing = false;
                }

                clickCount = 0;
                return (int)AvsResultCode.AVSCADOC_RESULT_OK;
            }

            return (int)AvsResultCode.AVSCADOC_RESULT_FALSE;
        }
        /// <summary>
        /// Always returns FALSE, on every path including the exception path.
        /// </summary>
        private int PdfPageViewCtrl_ContextMenuC(ValueType point)
        {
            try
            {
                var viewmodel = WindowStateManager.PdfViewerViewModel;
                var fileViewModel = WindowStateManager.FileViewWindowViewModel;
                var listViewModel = WindowStateManager.ImportAreaListWindowViewModel;

                // Removes the current temporary object first, even when the menu then stays
                // closed.
                fileViewModel.DeleteObject();

                if (isLinkMode)
                {
                    return (int)AvsResultCode.AVSCADOC_RESULT_FALSE;
                }

                string id = string.Empty;
                // activeObjID takes whatever id the hit test returned, even on a miss.
                // CreateContextMenu evaluates its menu checks against that value.
                AvsHitTestResult result = PdfPageViewCtrl.HitTest(point, ref id);
                activeObjID = id;

                // The menu opens only for a hit that is none of document, non-operation area or PO
                // area, and only when the id belongs to a known guide area.
                if (result != AvsHitTestResult.AVSCASDK_HIT_DOCUMENT
                    && result != AvsHitTestResult.AVSCASDK_HIT_NON_OP_AREA
                    && result != AvsHitTestResult.AVSCASDK_HIT_PO_AREA)
                {
                    var selectArea = viewmodel.PdfManager.AreaList.Find(x => x.GuideAreaID == id);
                    if (selectArea != null)
                    {
                        fileViewModel.ClearState();
                        fileViewModel.SelectArea(id);
                        listViewModel.IsMouseMove = false;
                        listViewModel.ListViewControl.SelectedIndex = selectArea.PreviewNumber - 1;
                        viewmodel.PdfManager.SelectedAreaInfo = selectArea;
                        viewmodel.PdfManager.UpdateStatusBarPageNum();

                        // The menu is rebuilt on every right-click, so each item's enabled state
                        // reflects the selection made just above.
                        var contextMenu = CreateContextMenu();
                        contextMenu.IsOpen = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonFunctions.WriteLog(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

            return (int)AvsResultCode.AVSCADOC_RESULT_FALSE;
        }

        /// <summary>
        /// Only the first dropped file is used. An empty array throws, and the exception is logged
        /// and shown like any other failure. Returns FALSE on every path.
        /// </summary>
        private int PdfPageViewCtrl_DragDropFiles(string[] files)
        {
            try
            {
                WindowStateManager.OpenNewPDFDialogViewModel = new OpenNewPDFDialogViewModel();

                // New dialog view models are created before the open command runs, so the command
                // reads this path rather than earlier state.
                WindowStateManager.OpenNewPDFDialogViewModel.FilePath = files[0];
                WindowStateManager.PdfManageDialogViewModel = new PdfManageDialogViewModel();

                PDFViewerCommands.OpenNewPdfCommand.ExecuteWithCan(null);
            }
            catch (Exception ex)
            {
                CommonFunctions.WriteLog(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            return (int)AvsResultCode.AVSCADOC_RESULT_FALSE;
        }

        /// <summary>
        ///     マウスダウンの時の処理です。
        /// </summary>
        private int PdfPageViewCtrl_MouseDownC(AvsMouseBtnType btnType, int noFlags, ValueType point)
        {
            var fileViewModel = WindowStateManager.FileViewWindowViewModel;
            var viewmodel = WindowStateManager.PdfViewerViewModel;
            var listViewModel = WindowStateManager.ImportAreaListWindowViewModel;

            bool verticalFix = false;
            bool horizonFix = false;

            try
            {
                // Set for every button, before any early return.
                IsMouseDown = true;

                // Clearing the active id and the temporary object here means a click that hits
                // nothing leaves no selection behind.
                activeObjID = string.Empty;
                fileViewModel.DeleteObject();

                // The control passes the point boxed as a System.Drawing.Point, so this cast must
                // match that type.
                clickPoint = (Point)point;

                // While drawing, the current page is kept. Otherwise the page under the click
                // becomes current, along with its size bounds.
                if (!isDrawing)
                {
                    PageSet();
                }

                // A non-left button only clears the selected area info.
                if (btnType != AvsMouseBtnType.AVSCASDK_MOUSE_LEFTBTN)
                {
                    viewmodel.PdfManager.SelectedAreaInfo = null;
                    return (int)AvsResultCode.AVSCADOC_RESULT_OK;
                }

                if (!PdfPageViewCtrl.IsOpen)
                    return (int)AvsResultCode.AVSCADOC_RESULT_OK;

                // Holding either Ctrl key clears the current selection state before the click is
                // handled.
                if ((Keyboard.GetKeyStates(System.Windows.Input.Key.LeftCtrl) & KeyStates.Down) == KeyStates.Down
                    || (Keyboard.GetKeyStates(System.Windows.Input.Key.RightCtrl) & KeyStates.Down) == KeyStates.Down)
                {
                    fileViewModel.ClearState();
                }

                // In order-select mode the selection is cleared and all ordering work is left to
                // mouse up.
                if (viewmodel.PdfManager.IsOrderSelectMode)
                {
                    fileViewModel.ClearState();
                }

                if (viewmodel.PdfManager.IsOrderSelectMode)
                {
                    return (int)AvsResultCode.AVSCADOC_RESULT_OK;
                }

                #region PDFの範囲外をクリックされた場合

                // Flags a click outside the current page. X < 0 or X > PageWidth sets verticalFix;
                // Y < 0 or Y > PageHeight sets horizonFix. Example: PageWidth 600 and logical X
                // 605 set verticalFix.
                AvsDotNetGuiCtl.LogicalPoint prevPoint = PdfPageViewCtrl.ClientToLogical(point);

                this.OutsideCheck(prevPoint, viewmodel.PdfManager.PageWidth, viewmodel.PdfManager.PageHeight, out verticalFix,
                    out horizonFix);

                // Outside the page, a hit on bare document deselects everything and ends the
                // handler before the polygon click count changes.
                if (verticalFix | horizonFix)
                {
                    string id = string.Empty;
                    AvsHitTestResult result = PdfPageViewCtrl.HitTest(point, ref id);
                    if (result == AvsHitTestResult.AVSCASDK_HIT_DOCUMENT)
                    {
                        listViewModel.ListViewControl.SelectedIndex = -1;
                        viewmodel.PdfManager.SelectedAreaInfo = null;

                        return (int)AvsResultCode.AVSCADOC_RESULT_OK;
                    }
                }

                #endregion

                #region ドラックイベントの時のみカウントする

                //2回目のクリックの時にAddObjを呼び込むので、2回目のクリックのカウント方法が通常と違う。
                if (PdfPageViewCtrl.SelectMode == AvsSelectMode.AVSCASDK_SEL_MODE_POLY)
                {
                    // In polygon mode, clicks outside the page count only once drawing has begun;
                    // clicks inside always count.
                    if (verticalFix | horizonFix)
                    {
                        if (isDrawing)
                            clickCount += 1;
                    }
                    else
                    {
                        if (!verticalFix & !horizonFix)
                        {
                            clickCount += 1;
                        }
                    }
                }

                // ActionSetting decides between moving, resizing and drawing. It is skipped while
                // linking or while a drawing is already under way.
                if (!isLinkMode)
                {
                    if (!isDrawing)
                    {
                        ActionSetting(point);
                    }
                }
                #endregion

            }
            catch (Exception ex)
            {
                CommonFunctions.WriteLog(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }


            return (int)AvsResultCode.AVSCADOC_RESULT_OK;
        }

        private int PdfPageViewCtrl_MouseUpC(AvsMouseBtnType btnType, int noFlags, ValueType point)
        {
            var fileViewModel = WindowStateManager.FileViewWindowViewModel;
            var viewmodel = WindowStateManager.PdfViewerViewModel;
            var listView = WindowStateManager.ImportAreaListWindowViewModel;

            try
            {
                // Cleared before any early return, so MouseMoveC stops calling ReleaseSelectArea.
                IsMouseDown = false;

                // Releases any cursor clip set by ActionSetting for a linked area, whatever button
                // was released.
                System.Windows.Forms.Cursor.Clip = Rectangle.Empty;

                if (btnType != AvsMouseBtnType.AVSCASDK_MOUSE_LEFTBTN)
                {
                    return (int)AvsResultCode.AVSCADOC_RESULT_OK;
                }

                if (!PdfPageViewCtrl.IsOpen)
                {
                    return (int)AvsResultCode.AVSCADOC_RESULT_OK;
                }

                // In order-select mode a released click on a guide area that CanOrderSetting
                // accepts assigns the next temporary order number. The numbers are then redrawn
                // and the guide frames brought to the front.
                if (viewmodel.PdfManager.IsOrderSelectMode)
                {
                    fileViewModel.ClearState();

                    string targetObjId = string.Empty;
                    AvsHitTestResult hitresult = PdfPageViewCtrl.HitTest(point, ref targetObjId);

                    if (hitresult == AvsHitTestResult.AVSCASDK_HIT_GUIDE_AREA)
                    {
                        if (!CanOrderSetting(targetObjId))
                        {
                            return (int)AvsResultCode.AVSCADOC_RESULT_OK;
                        }

                        var selectArea = viewmodel.PdfManager.AreaList.Find(x => x.GuideAreaID == targetObjId);

                        if (selectArea != null)
                        {
                            viewmodel.PdfManager.SetTempOrder(selectArea);

                            fileViewModel.DrawOrderingNumber();
                            fileViewModel.AllGuideFrameMoveForeground();
                        }
                    }

                    return (int)AvsResultCode.AVSCADOC_RESULT_OK;
                }

                // In link mode the hit object becomes the link partner on the current page.
                if (isLinkMode)
                {
                    string id = string.Empty;
                    PdfPageViewCtrl.HitTest(point, ref id);
                    bool linkResult = fileViewModel.AddLinkArea(id, viewmodel.PdfManager.PageNumber);
                    // On success link mode ends, the selection is cleared and the select mode
                    // saved earlier is restored. On failure link mode stays on and only the
                    // selection is cleared.
                    if (linkResult)
                    {
                        isLinkMode = false;
                        listView.ListViewControl.SelectedIndex = -1;
                        viewmodel.PdfManager.SelectedAreaInfo = null;
                        viewmodel.PdfManager.UpdateStatusBarPageNum();
                        RevertSelectMode();
                    }
                    else
                    {
                        listView.ListViewControl.SelectedIndex = -1;
                        fileViewModel.ClearState();
                    }

                    return (int)AvsResultCode.AVSCADOC_RESULT_OK;
                }

                // The list selection is read before MoveArea and written back after a successful
                // move or resize.
                if (isMoving || isResizing)
                {
                    int selectIndex = listView.ListViewControl.SelectedIndex;

                    // Both outcomes clear the drag state, so the next mouse down starts clean. A
                    // refused move returns FALSE and leaves the list selection as MoveArea left
                    // it.
                    if (!MoveArea((Point)point))
                    {
                        activeAvsObj = null;
                        clickPoint = Point.Empty;
                        isResizing = false;
                        isMoving = false;
                        isHorizental = false;
                        isVertical = false;
                        return (int)AvsResultCode.AVSCADOC_RESULT_FALSE;
                    }

                    activeAvsObj = null;
                    clickPoint = Point.Empty;
                    isResizing = false;
                    isMoving = false;
                    isHorizental = false;
                    isVertical = false;

                    listView.ListViewControl.SelectedIndex = selectIndex;
                }
            }
            catch (Exception ex)
            {
                CommonFunctions.WriteLog(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            finally
            {
                // The handle result is reset on every exit, including returns from inside the try
                // block.
                hitTestResult = AvsHitTestResult.AVSCASDK_HIT_DOCUMENT;
                // Makes WPF re-evaluate CanExecute for its commands, so menu and ribbon states
                // follow the new selection.
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }

            return (int)AvsResultCode.AVSCADOC_RESULT_OK;
        }

        /// <summary>
        /// False when the guide id matches no area. With a non-empty order list the area must be in
        /// it and not yet selected. With an empty order list any known area is accepted.
        /// </summary>
        private bool CanOrderSetting(string objId)
        {
            var viewmodel = WindowStateManager.PdfViewerViewModel;

            var selectArea =
                viewmodel.PdfManager.AreaList.Find(delegate(PdfEditInfo x) { return x.GuideAreaID == objId; });

            if (selectArea == null)
                return false;

            if (viewmodel.PdfManager.OrderList.Count > 0)
            {
                var item =
                    viewmodel.PdfManager.OrderList.Find(
                        delegate(OrderSettingDialogViewModel.OrderSettingInfo x) { return x.SelectArea == selectArea; });

                if (item == null)
                    return false;

                if (item.IsSelect)
                    return false;
            }

            return true;
        }
        private int PdfPageViewCtrl_MouseMoveC(int noFlags, ValueType point)
        {
            try
            {
                if (!PdfPageViewCtrl.IsOpen)
                    return (int)AvsResultCode.AVSCADOC_RESULT_OK;

                // While a button is held, active objects are released through ReleaseSelectArea
                // before the position is stored.
                if (IsMouseDown)
                {
                    ReleaseSelectArea();
                }

                mousePoint = (Point)point;
            }
            catch (Exception ex)
            {
                CommonFunctions.WriteLog(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

            return (int)AvsResultCode.AVSCADOC_RESULT_OK;
        }

        #endregion

        #region Document

        /// <summary>
        /// Runs when the control reports a newly added object. Only objects added while isDrawing
        /// is true become areas.
        /// </summary>
        private void PdfPageViewCtrl_ObjectAdded(string objID)
        {
            var fileView = WindowStateManager.FileViewWindowViewModel;
            var viewmodel = WindowStateManager.PdfViewerViewModel;
            var viewmodelribbon = WindowStateManager.PdfViewerRibbonViewModel;
            var listViewModel = WindowStateManager.ImportAreaListWindowViewModel;

            try
            {
                if (isDrawing)
                {
                    // Cleared first, so further ObjectAdded events do not create a second area
                    // from the same drawing.
                    isDrawing = false;

                    // Objects smaller than 10 units in either dimension are not kept as areas.
                    // Their ids are queued in DeleteList instead.
                    if(CheckAreaSize(objID))
                    { 
                        var selectArea = new PdfEditInfo();

                        // The new id is one past GetLastAreaID, and the order number is one past
                        // the current list count. Example: GetLastAreaID returns 7 and the list
                        // holds 2 areas, giving AreaID 8 and OrderManagedNumber 3.
                        selectArea.AreaID = viewmodel.PdfManager.GetLastAreaID() + 1;
                        selectArea.OrderManagedNumber = viewmodel.PdfManager.AreaList.Count + 1;
                        selectArea.PageNumber = viewmodel.PdfManager.PageNumber;
                        selectArea.AreaType = viewmodelribbon.SelectAreaType;
                        selectArea.FrameAreaID = objID;
                        selectArea.IsImport = true;
                        selectArea.IsImported = false;

                        //選んだ形によって描画するオブジェクトを変更する。
                        fileView.CreateSelectArea(ref selectArea);

                        //オブジェクト情報がなかったら、追加しない。
                        if (selectArea.GuideAreaID != string.Empty)
                        {
                            //描いた領域をリストへ追加する。
                            viewmodel.PdfManager.AddArea(selectArea);

                            //追加した領域を選択状態にする。
                            fileView.SelectArea(selectArea.GuideAreaID);

                            //リストのイベントが連動しない様にする。
                            listViewModel.IsMouseMove = false;

                            listViewModel.ListViewControl.SelectedIndex = selectArea.PreviewNumber - 1;
                            viewmodel.PdfManager.SelectedAreaInfo = selectArea;
                        }
                    }
                    else
                    {
                        // The area-select command below runs for both accepted and rejected
                        // objects.
                        viewmodel.PdfManager.DeleteList.Add(objID);
                    }

                    //描き終わったら、コマンドを実行する。(selectArea)
                    PDFViewerCommands.ChangeAreaSelectCommand.ExecuteWithCan("selectRdBtn");
                }
            }
            catch (Exception ex)
            {
                CommonFunctions.WriteLog(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Measures the object as a rectangle, whatever its drawn shape.
        /// </summary>
        private bool CheckAreaSize(string objID)
        {
            var fileView = WindowStateManager.FileViewWindowViewModel;
            var selObj = PdfPageViewCtrl.GetObjectInfo(objID, -1);

            var rect = fileView.GetRectangle(AvsObjectType.AVSCASDK_OBJ_TYPE_RECTANGLE, selObj.Coordinates);

            // Example: a 9 x 50 box returns false; a 10 x 10 box passes.
            if (rect.Width < 10 || rect.Height < 10)
            {
                return false;
            }

            return true;
        }

        #endregion

        #endregion

        #region 未整理

        private void InitSetting()
        {
            var viewmodel = WindowStateManager.PdfViewerViewModel;

            // Starts every load on page 1.
            viewmodel.PdfManager.PageNumber = 1;

            // Both style flags are combined into CtrlStyle with OR, so bits already set are kept.
            PdfPageViewCtrl.CtrlStyle |= 256;
            PdfPageViewCtrl.CtrlStyle |= 65536;
        }

        /// <summary>
        ///     枠上がクリックされた時の、描画領域の特定と、文字枠、画像枠の場合の選択処理をします。
        /// </summary>
        private void ActionSetting(ValueType point)
        {
            ImportAreaListWindowViewModel listViewModel = WindowStateManager.ImportAreaListWindowViewModel;
            var viewmodel = WindowStateManager.PdfViewerViewModel;
            
            string id = string.Empty;
            // The hit result picks one of three paths: a guide-area hit starts a move, another
            // object hit starts a resize, and anything else starts drawing or clears the
            // selection.
            AvsHitTestResult result = PdfPageViewCtrl.HitTest(point, ref id);
            //ガイド枠を押した
            if (result == AvsHitTestResult.AVSCASDK_HIT_GUIDE_AREA)
            {
                // A hit whose id matches no area in the list does nothing, and the status bar is
                // left unchanged.
                var selectArea = viewmodel.PdfManager.AreaList.Find(x => x.GuideAreaID == id);

                if (selectArea == null)
                    return;

                AvsObject obj = PdfPageViewCtrl.GetObjectInfo(id, -1);
                if (selectArea.LinkAreaID > 0)
                {
                    // For a linked area the cursor is clipped to a one-pixel-wide column at its
                    // current X, 10000 pixels tall. The pointer can then move only vertically
                    // until MouseUpC releases the clip.
                    System.Windows.Forms.Cursor.Clip = new Rectangle(System.Windows.Forms.Cursor.Position.X, 0, 1, 10000);
                }

                // Stores the id and object used later by MoveArea and by the context-menu checks.
                activeObjID = id;
                activeAvsObj = obj;
                isMoving = true;
                listViewModel.IsMouseMove = false;
                listViewModel.ListViewControl.SelectedIndex = selectArea.PreviewNumber - 1;
                viewmodel.PdfManager.SelectedAreaInfo = selectArea;
            }
            else if (result != AvsHitTestResult.AVSCASDK_HIT_DOCUMENT
                    && result != AvsHitTestResult.AVSCASDK_HIT_NON_OP_AREA)
            {

                // Any remaining object hit counts as a handle on a known area, which starts a
                // resize.
                var selectArea = viewmodel.PdfManager.AreaList.Find(x => x.GuideAreaID == id);

                if (selectArea == null)
                    return;

                activeObjID = id;
                activeAvsObj = PdfPageViewCtrl.GetObjectInfo(id, -1);

                isResizing = true;

                //縦
                if (result == AvsHitTestResult.AVSCASDK_HIT_TOPHEIGHT_HANDLE
                    || result == AvsHitTestResult.AVSCASDK_HIT_BOTTOHEIGHT_HANDLE)
                {
                    // Top and bottom height handles change only Y; top and bottom width handles
                    // change only X. Every other handle leaves both flags false and is handled by
                    // its hit value.
                    isVertical = true;
                }
                //横
                else if (result == AvsHitTestResult.AVSCASDK_HIT_TOPWIDTH_HANDLE
                  || result == AvsHitTestResult.AVSCASDK_HIT_BOTTOWIDTH_HANDLE)
                {
                    isHorizental = true;
                }

                // Stored so ResizeCenterPosition knows which corner or point the drag belongs to.
                hitTestResult = result;

                viewmodel.PdfManager.SelectedAreaInfo = selectArea;

                listViewModel.IsMouseMove = false;
                listViewModel.ListViewControl.SelectedIndex = selectArea.PreviewNumber - 1;
            }
            else
            {
                // A document click in object-select mode switches to rectangle drawing.
                // SetSelectMode saves the previous mode, and RevertSelectMode can restore it.
                if (PdfPageViewCtrl.SelectMode == AvsSelectMode.AVSCASDK_SEL_MODE_OBJSELECT
                    && result == AvsHitTestResult.AVSCASDK_HIT_DOCUMENT)
                {
                    listViewModel.ListViewControl.SelectedIndex = -1;
                    viewmodel.PdfManager.SelectedAreaInfo = null;
                    isDrawing = true;
                    SetSelectMode(AvsSelectMode.AVSCASDK_SEL_MODE_RECT);
                }
                //何も無い状態
                else if (result != AvsHitTestResult.AVSCASDK_HIT_NON_OP_AREA)
                {
                    // In any other mode a click that does not land on a non-operation area starts
                    // drawing with the mode already set.
                    isDrawing = true;
                    listViewModel.ListViewControl.SelectedIndex = -1;
                    viewmodel.PdfManager.SelectedAreaInfo = null;
                }
                else
                {
                    // A non-operation area only clears the selection.
                    listViewModel.ListViewControl.SelectedIndex = -1;
                    viewmodel.PdfManager.SelectedAreaInfo = null;
                }
            }

            // Reached on every path except the early returns for a missing area.
            viewmodel.PdfManager.UpdateStatusBarPageNum();
        }

        #endregion

        #region 移動処理

        /// <summary>
        /// Applies the finished drag to the active area. It returns false only when
        /// MoveCenterPosition or ResizeCenterPosition refuses the change.
        /// </summary>
        private bool MoveArea(Point point)
        {
            var viewmodel = WindowStateManager.PdfViewerViewModel;
            var fileViewModel = WindowStateManager.FileViewWindowViewModel;

            Point center = new Point();

            var relationArea = new ArrayList();

            // prevPoint is the drag start (the mouse-down point) and beforPoint the release point,
            // both in page coordinates.
            AvsDotNetGuiCtl.LogicalPoint prevPoint = PdfPageViewCtrl.ClientToLogical(clickPoint);
            AvsDotNetGuiCtl.LogicalPoint beforPoint = PdfPageViewCtrl.ClientToLogical(point);

            var sa = viewmodel.PdfManager.AreaList.Find(x => x.GuideAreaID == activeObjID);

            if (sa != null)
            {
                var beforCoordinates = PdfPageViewCtrl.GetObjectInfo(sa.FrameAreaID, -1).Coordinates;
                var activeCoordinates = activeAvsObj.Coordinates;

                // Copies are taken before clamping, so the checks below can tell which point
                // FixToWithinRange changed.
                var checkAfterPoint = new AvsDotNetGuiCtl.LogicalPoint(beforPoint.PageNumber, beforPoint.X, beforPoint.Y);
                var checkBeforPoint = new AvsDotNetGuiCtl.LogicalPoint(prevPoint.PageNumber, prevPoint.X, prevPoint.Y);
                FixToWithinRange(ref beforPoint);
                FixToWithinRange(ref prevPoint);

                // When the start was clamped but the end was not, the unclamped start is put back,
                // so the difference measures the real drag. Example: a start X of -20 clamped to 1
                // with an end X of 100 is restored, giving diffPointX 120 instead of 99. Y is
                // handled the same way.
                if (checkBeforPoint.X != prevPoint.X && checkAfterPoint.X == beforPoint.X)
                {
                    prevPoint.X = checkBeforPoint.X;
                }
                if (checkBeforPoint.Y != prevPoint.Y && checkAfterPoint.Y == beforPoint.Y)
                {
                    prevPoint.Y = checkBeforPoint.Y;
                }

                var diffPointX = beforPoint.X - prevPoint.X;
                var diffPointY = beforPoint.Y - prevPoint.Y;

                // A zero drag changes nothing, but the guide frame is still brought forward and
                // true is returned.
                if (diffPointX != 0 || diffPointY != 0)
                {
                    // MoveCenterPosition may shrink diffPointX/diffPointY to keep the box on the
                    // page and outputs the moved centre. ResizeCenterPosition edits
                    // activeCoordinates in place and outputs the new centre.
                    if (isMoving)
                    {
                        //移動後のページ番号のサイズに図が収まるかチェックする処理

                        if (!MoveCenterPosition(activeAvsObj, beforPoint, prevPoint, ref diffPointX, ref diffPointY, out center))
                        {
                            return false;
                        }
                    }
                    else if (isResizing)
                    {
                        //移動後のページ番号のサイズに図が収まるかチェックする処理

                        if (!ResizeCenterPosition(beforPoint, prevPoint, ref activeCoordinates, out center))
                        {
                            return false;
                        }
                    }
                    // Writes the new frame and redraws the number and background at the new
                    // centre.
                    relationArea = MoveAreaMember(ref sa, activeCoordinates, center, diffPointX, diffPointY);

                    fileViewModel.DeleteOcrString(sa, true);
                    viewmodel.PdfManager.UpdateArea(sa, true);

                    // A linked area follows the new frame coordinates returned by MoveAreaMember.
                    if (sa.LinkAreaID > 0)
                    {
                        MoveLinkArea(sa, beforCoordinates, relationArea, diffPointX, diffPointY);
                    }
                }

                // Runs even when nothing moved.
                fileViewModel.GuideFrameMoveForeground(isMoving, sa);
            }

            return true;
        }

        /// <summary>
        ///     同時に移動する領域の情報も移動させます。
        /// </summary>
        private ArrayList MoveAreaMember(ref PdfEditInfo sa, ArrayList coordinates, Point center, int moveX, int moveY)
        {
            var viewmodel = WindowStateManager.PdfViewerViewModel;
            var fileView = WindowStateManager.FileViewWindowViewModel;

            var buff = new ArrayList();
            AvsObject bgAreaObj, numObj;

            // The frame is read fresh from the control rather than taken from activeAvsObj.
            var obj = PdfPageViewCtrl.GetObjectInfo(sa.FrameAreaID, -1);

            var places = new ArrayList();
            // Moving shifts every current frame point by the same offset. Resizing replaces the
            // frame with the coordinates passed in.
            if (isMoving)
            {
                foreach (Point item in obj.Coordinates)
                {
                    places.Add(new Point(item.X + moveX, item.Y + moveY));
                }
            }
            else if (isResizing)
            {
                places = coordinates;
            }

            #region obj

            // The -1 argument is passed to ModifyObjects in the same way throughout this file.
            obj.Coordinates = places;

            buff.Clear();
            buff.Add(sa.FrameAreaID);

            PdfPageViewCtrl.ModifyObjects(buff, -1, obj);

            #endregion

            #region numObj

            // This box is built from the coordinates argument, not from the moved frame. Its first
            // two points decide whether a number label is drawn.
            AvsObject frameObj = new AvsObject();
            frameObj.Coordinates = coordinates;
            frameObj.Property.Color = obj.Property.Color;

            // Number and background are redrawn only when the first two points differ in both X
            // and Y. Example: (10,10) and (10,50) share X, so both are left untouched.
            if (((Point)frameObj.Coordinates[0]).X !=
                ((Point)frameObj.Coordinates[1]).X)
            {
                if (((Point)frameObj.Coordinates[0]).Y !=
                    ((Point)frameObj.Coordinates[1]).Y)
                {
                    // When a number object exists, it and its background are repositioned around
                    // the new centre, allowing for the page rotation.
                    numObj = PdfPageViewCtrl.GetObjectInfo(sa.NumberAreaID, -1);

                    if (numObj != null)
                    {
                        ArrayList chengeCoordinate = new ArrayList();
                        var pageRotation = PdfPageViewCtrl.GetPageRotation(sa.PageNumber);
                        chengeCoordinate = fileView.GetCoordinate(center, numObj.Property.Text, DrawObjType.Number, pageRotation);

                        numObj.Coordinates = chengeCoordinate;

                        buff.Clear();
                        buff.Add(sa.NumberAreaID);

                        PdfPageViewCtrl.ModifyObjects(buff, -1, numObj);
                        bgAreaObj = PdfPageViewCtrl.GetObjectInfo(sa.BgAreaID, -1);

                        chengeCoordinate = fileView.GetCoordinate(center, numObj.Property.Text, DrawObjType.Background, pageRotation);
                        bgAreaObj.Coordinates = chengeCoordinate;

                        buff.Clear();
                        buff.Add(sa.BgAreaID);

                        PdfPageViewCtrl.ModifyObjects(buff, -1, bgAreaObj);

                        ArrayList fixCoordinates;

                        // When CheckFixPosition reports true for the frame and the new background,
                        // both objects are deleted and their ids cleared on the area.
                        if (fileView.CheckFixPosition(obj, bgAreaObj, out fixCoordinates))
                        {
                            if (numObj != null)
                            {
                                buff.Clear();
                                buff.Add(sa.NumberAreaID);
                                buff.Add(sa.BgAreaID);

                                PdfPageViewCtrl.DeleteObjects(buff);

                                sa.NumberAreaID = string.Empty;
                                sa.BgAreaID = string.Empty;
                            }
                        }
                    }
                    else
                    {
                        // With no number object yet, AddNumArea creates one for this area and
                        // stores its ids on the area.
                        fileView.AddNumArea(ref sa, frameObj, center);
                    }
                }
            }
            #endregion

            // Returns the frame coordinates that were written: the shifted points when moving, or
            // the coordinates argument when resizing.
            return places;
        }

        /// <summary>
        /// Aligns the guide of the area linked to linkMoto so it spans the same vertical range as
        /// linkMoto's new frame, keeping its own horizontal extent.
        /// </summary>
        private void MoveLinkArea(PdfEditInfo linkMoto, ArrayList beforCoordinates, ArrayList afterCoordinates, int moveX, int moveY)
        {
            var viewmodel = WindowStateManager.PdfViewerViewModel;
            var fileViewModel = WindowStateManager.FileViewWindowViewModel;

            var prevCorrdinates = new ArrayList();

            var centerPos = new Point();

            var buff = new ArrayList();

            // linkMoto.LinkAreaID holds the partner's AreaID, not its guide id.
            var linkArea = viewmodel.PdfManager.AreaList.Find(x => x.AreaID == linkMoto.LinkAreaID);

            var guideArea = PdfPageViewCtrl.GetObjectInfo(linkArea.GuideAreaID, -1);
            var guideCoordinates = guideArea.Coordinates;

            if (linkMoto.LinknumAreaID.Length > 0)
            {
                var linkMotoArea = PdfPageViewCtrl.GetObjectInfo(linkMoto.LinknumAreaID, -1);
                var coordinates = linkMotoArea.Coordinates;
            }

            if (linkArea.LinkAreaID > 0 && linkArea.LinknumAreaID.Length > 0)
            {
                var linkNumArea = PdfPageViewCtrl.GetObjectInfo(linkArea.LinknumAreaID, -1);
                var coordinates = linkNumArea.Coordinates;
            }

            Rectangle linkAreaRect = new Rectangle();
            Rectangle linkMotoRect = new Rectangle();

            // Both boxes are converted to unrotated page coordinates, so their Y values can be
            // compared directly.
            linkAreaRect = fileViewModel.ChangeToOriginalCoordinates(linkArea.PageNumber, fileViewModel.GetRectangle(AvsObjectType.AVSCASDK_OBJ_TYPE_RECTANGLE, guideArea.Coordinates));
            linkMotoRect = fileViewModel.ChangeToOriginalCoordinates(linkMoto.PageNumber, fileViewModel.GetRectangle(AvsObjectType.AVSCASDK_OBJ_TYPE_RECTANGLE, afterCoordinates));

            // Rebuilds the partner guide as a two-point box: top-left and bottom-right.
            guideCoordinates = new ArrayList();
            guideCoordinates.Add(new Point(linkAreaRect.X, linkAreaRect.Y));
            guideCoordinates.Add(new Point(linkAreaRect.X + linkAreaRect.Width, linkAreaRect.Y + linkAreaRect.Height));


            ArrayList chengeCoordinates = new ArrayList();
            chengeCoordinates.Add(new Point(linkMotoRect.X, linkMotoRect.Y));
            chengeCoordinates.Add(new Point(linkMotoRect.X + linkMotoRect.Width, linkMotoRect.Y + linkMotoRect.Height));

            // On a spread whose pages differ in height, the copied Y range is shifted by
            // HeightDifference. From the taller page it moves up; from the shorter page it moves
            // down. Example: a new top Y of 120 on the taller page with HeightDifference 20 puts
            // the partner's top at 100.
            PdfViewerDoublePageInfo page = new PdfViewerDoublePageInfo(linkMoto.PageNumber);

            if (page.Pageheight > page.Otherpageheight)
            {
                guideCoordinates[0] = new Point(((Point)guideCoordinates[0]).X, ((Point)chengeCoordinates[0]).Y - page.HeightDifference);
                guideCoordinates[1] = new Point(((Point)guideCoordinates[1]).X, ((Point)chengeCoordinates[1]).Y - page.HeightDifference);
            }
            else if (page.Pageheight < page.Otherpageheight)
            {
                guideCoordinates[0] = new Point(((Point)guideCoordinates[0]).X, ((Point)chengeCoordinates[0]).Y + page.HeightDifference);
                guideCoordinates[1] = new Point(((Point)guideCoordinates[1]).X, ((Point)chengeCoordinates[1]).Y + page.HeightDifference);
            }
            else
            {
                // Pages of equal height copy the Y values unchanged.
                guideCoordinates[0] = new Point(((Point)guideCoordinates[0]).X, ((Point)chengeCoordinates[0]).Y);
                guideCoordinates[1] = new Point(((Point)guideCoordinates[1]).X, ((Point)chengeCoordinates[1]).Y);

            }
            
            // Converts back to the partner page's rotated coordinates before the guide is written.
            linkAreaRect = fileViewModel.ChangeToRotationalCoordinates(linkArea.PageNumber, fileViewModel.GetRectangle(AvsObjectType.AVSCASDK_OBJ_TYPE_RECTANGLE, guideCoordinates));

            guideCoordinates = new ArrayList();
            guideCoordinates.Add(new Point(linkAreaRect.X, linkAreaRect.Y));
            guideCoordinates.Add(new Point(linkAreaRect.X + linkAreaRect.Width, linkAreaRect.Y + linkAreaRect.Height));

            guideArea.Coordinates = guideCoordinates;
            buff.Add(linkArea.GuideAreaID);

            // The 65536 argument is passed to ModifyObjects as shown.
            PdfPageViewCtrl.ModifyObjects(buff, 65536, guideArea);
            // The centre of the new guide box positions the partner's number label.
            centerPos = fileViewModel.GetCenterPosition(guideCoordinates);

            //領域の移動
            MoveLinkAreaMember(ref linkArea, guideCoordinates, centerPos);

            // Link-number labels are recreated for both areas, each from its own new box, and each
            // is then fitted inside its area.
            linkMoto.LinknumAreaID = fileViewModel.AddLinkNumArea(linkMoto, afterCoordinates);
            fileViewModel.LinkNumFixToWithinArea(linkMoto);
            linkArea.LinknumAreaID = fileViewModel.AddLinkNumArea(linkArea, guideArea.Coordinates);
            fileViewModel.LinkNumFixToWithinArea(linkArea);

            // The partner's OCR text is cleared and its entry written back to the area list, as
            // for the area that moved.
            fileViewModel.DeleteOcrString(linkArea, true);
            viewmodel.PdfManager.UpdateArea(linkArea, true);
        }

        /// <summary>
        /// Unlike MoveAreaMember, this always deletes any existing number and background objects
        /// and recreates them. The frame is set to the given coordinates only after that.
        /// </summary>
        private void MoveLinkAreaMember(ref PdfEditInfo sa, ArrayList coordinates, Point center)
        {
            var viewmodel = WindowStateManager.PdfViewerViewModel;
            var fileViewModel = WindowStateManager.FileViewWindowViewModel;

            var buff = new ArrayList();

            // The frame's colour is copied onto the temporary box, so AddNumArea receives a box
            // with the frame's colour at the target position.
            var frameObj = PdfPageViewCtrl.GetObjectInfo(sa.FrameAreaID, -1);
            var margeCheckFrame = new AvsObject();

            margeCheckFrame.Coordinates = coordinates;
            margeCheckFrame.Property.Color = frameObj.Property.Color;

            var numObj = PdfPageViewCtrl.GetObjectInfo(sa.NumberAreaID, -1);

            if (numObj != null)
            {
                buff.Clear();
                buff.Add(sa.NumberAreaID);
                buff.Add(sa.BgAreaID);

                PdfPageViewCtrl.DeleteObjects(buff);
            }

            fileViewModel.AddNumArea(ref sa, margeCheckFrame, center);
            frameObj.Coordinates = coordinates;

            #region obj

            buff.Clear();
            buff.Add(sa.FrameAreaID);

            PdfPageViewCtrl.ModifyObjects(buff, -1, frameObj);

            #endregion
        }

        /// <summary>
        /// Clamps moveX/moveY so the box stays on the page, then outputs the moved centre. On a
        /// false return, center keeps the unmoved centre.
        /// </summary>
        private bool MoveCenterPosition(AvsObject activeObj, AvsDotNetGuiCtl.LogicalPoint prevPoint, AvsDotNetGuiCtl.LogicalPoint beforPoint, ref int moveX, ref int moveY, out Point center)
        {
            var viewmodel = WindowStateManager.PdfViewerViewModel;

            var centerPoint = viewmodel.FileViewWiondowViewModel.GetCenterPosition(activeObj.Coordinates);
            center = centerPoint;
            var rectRatio = viewmodel.FileViewWiondowViewModel.GetRectangle(activeObj.Type, activeObj.Coordinates);

            // Shrinks the move so the left edge lands at 0. Example: centre X 50, width 40 and
            // moveX -40 give 50 - 40 - 20 = -10, so moveX becomes -(50 - 20) = -30. The top edge
            // is clamped the same way.
            if (centerPoint.X + moveX - rectRatio.Width / 2 < 0)
            {
                moveX = -(centerPoint.X - rectRatio.Width / 2);
            }

            if (centerPoint.Y + moveY - rectRatio.Height / 2 < 0)
            {
                moveY = -(centerPoint.Y - rectRatio.Height / 2);
            }

            // Shrinks the move so the right edge lands on PageWidth. Example: PageWidth 600,
            // centre X 560, width 40 and moveX 30 overshoot to 610, so moveX becomes 600 - 560 -
            // 20 = 20. The bottom edge is clamped against PageHeight the same way.
            if (centerPoint.X + moveX + rectRatio.Width / 2 > viewmodel.PdfManager.PageWidth)
            {
                moveX = viewmodel.PdfManager.PageWidth - centerPoint.X - rectRatio.Width / 2;
            }

            if (centerPoint.Y + moveY + rectRatio.Height / 2 > viewmodel.PdfManager.PageHeight)
            {
                moveY = viewmodel.PdfManager.PageHeight - centerPoint.Y - rectRatio.Height / 2;
            }

            var selectArea = viewmodel.PdfManager.AreaList.Find(delegate(PdfEditInfo x) { return x.GuideAreaID == activeObj.Id; });

            #region 見開きの場合は移動制限をかける
            // A linked area on the taller page of a spread may not enter the HeightDifference band
            // at the top or bottom. That case refuses the move outright instead of clamping it.
            if (selectArea.LinkAreaID > 0)
            {
                PdfViewerDoublePageInfo page = new PdfViewerDoublePageInfo(selectArea.PageNumber);
                if (page.HeightDifference > 0 && page.Pageheight > page.Otherpageheight)
                {
                    if( moveY > 1 || moveY < -1 )
                    {
                        if (centerPoint.Y + moveY - rectRatio.Height / 2 < page.HeightDifference)
                        {
                            return false;
                        }
                        if (centerPoint.Y + moveY + rectRatio.Height / 2 > viewmodel.PdfManager.PageHeight - page.HeightDifference)
                        {
                            return false;
                        }
                    }
                }
            }
            #endregion

            // The centre reflects the clamped offsets, not the raw drag.
            center = new Point(centerPoint.X + moveX, centerPoint.Y + moveY);

            return true;
        }

        #endregion

        #region 範囲処理


        /// <summary>
        /// Brings a drag point that landed on another page back onto the current page, then clamps
        /// it to the page bounds.
        /// </summary>
        private void FixToWithinRange(ref AvsDotNetGuiCtl.LogicalPoint prevPoint)
        {
            var viewmodel = WindowStateManager.PdfViewerViewModel;
            var viewmodelribbon = WindowStateManager.PdfViewerRibbonViewModel;

            if (viewmodelribbon.IsDoublePage)
            {
                bool isFirstPage = true;

                // Decides whether the current page is the first of its spread pair. Without
                // IsCoverAnother, odd pages are first; with it, even pages are first.
                if (!viewmodelribbon.IsCoverAnother)
                {
                    if (viewmodel.PdfManager.PageNumber % 2 != 0)
                        isFirstPage = true;
                    else
                        isFirstPage = false;
                }
                else
                {
                    if (viewmodel.PdfManager.PageNumber % 2 == 0)
                        isFirstPage = true;
                    else
                        isFirstPage = false;
                }

                // From a first page, a point on the next page is mapped with FixToNextPage, while
                // points further back or further ahead are pinned with FixToOtherPage. Example:
                // current page 3 with no cover option maps page 4 with FixToNextPage, page 2 as
                // large-to-small and page 5 as small-to-large.
                if (isFirstPage)
                {
                    if ((viewmodel.PdfManager.PageNumber + 1) == prevPoint.PageNumber)
                    {
                        //次ページに行ってx,yに入る
                        FixToNextPage(ref prevPoint, viewmodel.PdfManager.PageNumber, prevPoint.PageNumber);
                    }
                    else if ((viewmodel.PdfManager.PageNumber - 1) >= prevPoint.PageNumber)
                    {
                        //large to small
                        FixToOtherPage(ref prevPoint, isFirstPage, false);
                    }
                    else if ((viewmodel.PdfManager.PageNumber + 2) <= prevPoint.PageNumber)
                    {
                        //small to large
                        FixToOtherPage(ref prevPoint, isFirstPage, true);
                    }
                }
                else
                {
                    // From a second page the partner is the previous page; the same three cases
                    // apply.
                    if ((viewmodel.PdfManager.PageNumber - 1) == prevPoint.PageNumber)
                    {
                        //次ページに行ってx,yに入る
                        FixToNextPage(ref prevPoint, viewmodel.PdfManager.PageNumber, prevPoint.PageNumber);
                    }
                    else if ((viewmodel.PdfManager.PageNumber - 2) >= prevPoint.PageNumber)
                    {
                        //large to small
                        FixToOtherPage(ref prevPoint, isFirstPage, false);
                    }
                    else if ((viewmodel.PdfManager.PageNumber + 1) <= prevPoint.PageNumber)
                    {
                        //small to large
                        FixToOtherPage(ref prevPoint, isFirstPage, true);
                    }
                }
            }
            else
            {
                // In single-page view only the directly adjacent pages are handled, always with
                // isFirstPage true.
                if ((viewmodel.PdfManager.PageNumber + 1) == prevPoint.PageNumber)
                {
                    //small to large
                    FixToOtherPage(ref prevPoint, true, true);
                }
                else if ((viewmodel.PdfManager.PageNumber - 1) == prevPoint.PageNumber)
                {
                    //large to small
                    FixToOtherPage(ref prevPoint, true, false);
                }
            }

            // Points outside 0..PageWidth move one unit inside the edge. Example: PageWidth 600
            // and X 650 give 599, and X -3 gives 1. Exactly 0 or PageWidth are kept.
            if (prevPoint.X < 0)
            {
                prevPoint.X = 1;
            }
            else if (prevPoint.X > viewmodel.PdfManager.PageWidth)
            {
                prevPoint.X = viewmodel.PdfManager.PageWidth - 1;
            }

            if (prevPoint.Y < 0)
            {
                prevPoint.Y = 1;
            }
            else if (prevPoint.Y > viewmodel.PdfManager.PageHeight)
            {
                prevPoint.Y = viewmodel.PdfManager.PageHeight - 1;
            }
        }

        private AvsDotNetGuiCtl.LogicalPoint CheckCurrentPage(AvsDotNetGuiCtl.LogicalPoint point)
        {
            var viewmodel = WindowStateManager.PdfViewerViewModel;
            var fileViewModel = WindowStateManager.FileViewWindowViewModel;

            var pointRotate = fileViewModel.FileView.PdfPageViewCtrl.GetPageRotation(point.PageNumber);

            Point get;

            // Builds a client point at the last mouse X and the control's vertical middle.
            // Converting it tells which page lies under that column; the incoming point is used
            // only to read a rotation.
            get = new Point(MousePoint.X, PdfPageViewCtrl.Height / 2);

            return fileViewModel.FileView.PdfPageViewCtrl.ClientToLogical(get);
        }

        /// <summary>
        /// VerticalFix flags X outside 0..pageWidth and horizonFix flags Y outside 0..pageHeight.
        /// Both bounds count as inside.
        /// </summary>
        private void OutsideCheck(AvsDotNetGuiCtl.LogicalPoint prevPoint, int pageWidth, int pageHeight, out bool VerticalFix, out bool horizonFix)
        {

            VerticalFix = false;
            horizonFix = false;

            if (prevPoint.X < 0)
            {
                VerticalFix = true;
            }

            if (prevPoint.Y < 0)
            {
                horizonFix = true;
            }

            if (prevPoint.X > pageWidth)
            {
                VerticalFix = true;
            }

            if (prevPoint.Y > pageHeight)
            {
                horizonFix = true;
            }
        }

        #endregion

        #region リサイズ処理

        /// <summary>
        /// 枠のサイズ変更時、ページ内に図が収まるように補正する処理。
        /// </summary>
        private bool ResizeCenterPosition(AvsDotNetGuiCtl.LogicalPoint prevPoint, AvsDotNetGuiCtl.LogicalPoint beforPoint, ref ArrayList coordinates, out Point center)
        {
            var fileViewModel = WindowStateManager.FileViewWindowViewModel;

            var position = 0;
            Point tmpPoint = new Point();

            // MoveArea passes the release point first, so the parameter named prevPoint holds the
            // release point here.
            PdfEditInfo selectArea = WindowStateManager.PdfViewerViewModel.PdfManager.AreaList.Find(x => x.GuideAreaID == activeAvsObj.Id);

            if (selectArea.LinkAreaID > 0)
            {
                PdfViewerDoublePageInfo page = new PdfViewerDoublePageInfo(selectArea.PageNumber);
                if (page.HeightDifference > 0 && page.Pageheight > page.Otherpageheight)
                {
                    // A linked area on the taller page of a spread refuses a release inside the
                    // top or bottom HeightDifference band. The bottom limit uses the spread info's
                    // Pageheight.
                    if (prevPoint.Y < page.HeightDifference)
                    {
                        center = new Point();
                        return false;
                    }
                    if (prevPoint.Y > page.Pageheight - page.HeightDifference)
                    {
                        center = new Point();
                        return false;
                    }
                }
            }


            //矢印の変形処理
            if (isHorizental)
            {
                //x軸変更
                if (hitTestResult == AvsHitTestResult.AVSCASDK_HIT_TOPWIDTH_HANDLE)
                {
                    tmpPoint = (Point)coordinates[0];
                    position = 0;
                }
                else
                {
                    tmpPoint = (Point)coordinates[1];
                    position = 1;
                }

                // Point is a struct, so each change is made on an unboxed copy that must be stored
                // back into the list. coordinates is the same list as activeAvsObj.Coordinates, so
                // the edit also lands there.
                tmpPoint.X = prevPoint.X;

                coordinates[position] = tmpPoint;
            }
            else if (isVertical)
            {
                //y軸変更
                if (hitTestResult == AvsHitTestResult.AVSCASDK_HIT_TOPHEIGHT_HANDLE)
                {
                    tmpPoint = (Point)coordinates[0];
                    position = 0;
                }
                else
                {
                    tmpPoint = (Point)coordinates[1];
                    position = 1;
                }

                // A height handle moves only Y: the top handle edits point 0, every other height
                // handle edits point 1.
                tmpPoint.Y = prevPoint.Y;

                coordinates[position] = tmpPoint;
            }
            //四角ハンドルの変形処理
            else if (hitTestResult == AvsHitTestResult.AVSCASDK_HIT_TOPLEFT_HANDLE)
            {
                //左上ハンドル
                tmpPoint.X = prevPoint.X;
                tmpPoint.Y = prevPoint.Y;

                // The top-left corner replaces point 0 outright.
                coordinates[0] = tmpPoint;
            }
            else if (hitTestResult == AvsHitTestResult.AVSCASDK_HIT_BOTTORITH_HANDLE)
            {
                //右下ハンドル

                tmpPoint.X = prevPoint.X;
                tmpPoint.Y = prevPoint.Y;

                // The bottom-right corner replaces point 1 outright.
                coordinates[1] = tmpPoint;
            }
            else if (hitTestResult == AvsHitTestResult.AVSCASDK_HIT_TOPRITH_HANDLE)
            {
                //右上ハンドル

                //右上ハンドルは右下ハンドルと左上ハンドル両方を変更させる必要がある
                tmpPoint = (Point)coordinates[0];
                // The top-right corner takes Y from point 0 and X from point 1. Example: box
                // (10,10)-(100,80) dragged to (120,5) becomes (10,5)-(120,80).
                tmpPoint.Y = prevPoint.Y;
                coordinates[0] = tmpPoint;

                tmpPoint = (Point)coordinates[1];
                tmpPoint.X = prevPoint.X;
                coordinates[1] = tmpPoint;
            }
            else if (hitTestResult == AvsHitTestResult.AVSCASDK_HIT_BOTTOLEFT_HANDLE)
            {
                //左下ハンドル

                //左下ハンドルは左上ハンドルと右下ハンドル両方を変更させる必要がある

                tmpPoint = (Point)coordinates[0];
                // The bottom-left corner takes X from point 0 and Y from point 1.
                tmpPoint.X = prevPoint.X;
                coordinates[0] = tmpPoint;

                tmpPoint = (Point)coordinates[1];
                tmpPoint.Y = prevPoint.Y;
                coordinates[1] = tmpPoint;
            }
            //文字列ハンドルの変形処理
            else
            {
                // Any other hit value minus 10000 is used as the index of the point to replace. An
                // index outside the list throws ArgumentOutOfRangeException, which MouseUpC
                // catches and reports.
                var textPos = (int)hitTestResult - 10000;

                tmpPoint.X = prevPoint.X;
                tmpPoint.Y = prevPoint.Y;

                coordinates[textPos] = tmpPoint;
            }

            // The centre comes from the edited coordinates and places the number label in
            // MoveAreaMember.
            center = fileViewModel.GetCenterPosition(coordinates);

            return true;
        }
        #endregion

        #region コンテキストメニュー

        /// <summary>
        ///     コンテキストメニューを作成します。
        /// </summary>
        private ContextMenu CreateContextMenu()
        {
            // Built fresh for each right-click. The enabled states are computed once, at build
            // time.
            var contextMenu = new ContextMenu(); // コンテキストメニュー作成

            // サブメニュー作成
            // 描画領域を変更
            var areaChange = new MenuItem();
            areaChange.Header = Properties.Resources.ImportAreaListChangeKind;

            // 見出し
            var s1 = new MenuItem();
            s1.Header = Properties.Resources.ImportAreaListHeading;
            // InputGestureText only displays the shortcut next to the item; it binds no key.
            s1.InputGestureText = "Ctrl+H";
            // All three type items send the same command and differ only in the area type passed
            // as parameter.
            s1.Command = PDFViewerCommands.ChangeAreaCommand;
            s1.CommandParameter =  PdfAreaTypeEnum.Heading;
            
            // 本文
            var s2 = new MenuItem();
            s2.Header = Properties.Resources.ImportAreaListText;
            s2.InputGestureText = "Ctrl+T";
            s2.Command = PDFViewerCommands.ChangeAreaCommand;
            s2.CommandParameter = PdfAreaTypeEnum.Text;
            
            // 画像
            var s3 = new MenuItem();
            s3.Header = Properties.Resources.ImportAreaListImage;
            s3.InputGestureText = "Ctrl+G";
            s3.Command = PDFViewerCommands.ChangeAreaCommand;
            s3.CommandParameter = PdfAreaTypeEnum.Image;
            
            areaChange.Items.Add(s1);
            areaChange.Items.Add(s2);
            areaChange.Items.Add(s3);

            // 描画領域を消す
            var menuItemRemove = new MenuItem();
            // Removal goes through a Click handler rather than a command, so its enabled state
            // comes only from CanRemovMenu.
            menuItemRemove.Click += MenuItemRemove_Click;
            menuItemRemove.Header = Properties.Resources.ImportAreaListDelete;
            menuItemRemove.InputGestureText = "Del";
            menuItemRemove.IsEnabled = CanRemovMenu();
            
            // コンテキストメニューに設定
            contextMenu.Items.Add(areaChange);
            contextMenu.Items.Add(menuItemRemove);

            //領域を結合する

            var menuItemJoin = new MenuItem();
            menuItemJoin.Header = Properties.Resources.PdfViewerAreaJoinCaption;
            menuItemJoin.InputGestureText = "Ctrl+L";
            // Evaluated against activeObjID, which ContextMenuC sets just before building the
            // menu.
            menuItemJoin.IsEnabled = CanLinkMenu();
            menuItemJoin.Command = PDFViewerCommands.LinkSettingCommand;

            contextMenu.Items.Add(menuItemJoin);

            //領域を解除する
            var menuItemJoinRelease = new MenuItem();
            menuItemJoinRelease.Header = Properties.Resources.PdfViewerAreaReleaseCaption;
            menuItemJoinRelease.InputGestureText = "Ctrl+Alt+L";
            menuItemJoinRelease.IsEnabled = CanRemoveLinkMenu();

            menuItemJoinRelease.Command = PDFViewerCommands.LinkReleaseCommand;

            contextMenu.Items.Add(menuItemJoinRelease);

            var menuItemTextInfoChange = new MenuItem();
            menuItemTextInfoChange.Header = Properties.Resources.PdfViewerRibbonHomeCheckTextCaption;
            menuItemTextInfoChange.InputGestureText = "Ctrl+Shift+E";
            // No IsEnabled is set here, so the command alone decides whether this item is
            // available.
            menuItemTextInfoChange.Command = PDFViewerCommands.TextConfirmCommand;

            contextMenu.Items.Add(menuItemTextInfoChange);

            return contextMenu;
        }

        //描画領域を削除できるメニュー
        private bool CanRemovMenu()
        {
            var viewmodel = WindowStateManager.PdfViewerViewModel;

            // Removal is blocked only in order-select mode.
            if (viewmodel.PdfManager.IsOrderSelectMode)
            {
                return false;
            }
             
            return true;
        }
        private void MenuItemRemove_Click(object sender, EventArgs e)
        {   
            var viewmodel = WindowStateManager.PdfViewerViewModel;
            var fileViewModel = WindowStateManager.FileViewWindowViewModel;

            try
            {
                // The temporary object is cleared before the remove command runs, and the active
                // id is cleared after it.
                fileViewModel.DeleteObject();

                PDFViewerCommands.SelectAreaRemoveCommand.ExecuteWithCan(null);

                activeObjID = string.Empty;
            }
            catch (Exception ex)
            {
                CommonFunctions.WriteLog(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        #endregion

        private void ReleaseSelectArea()
        {
            var viewmodel = WindowStateManager.PdfViewerViewModel;
            var fileViewModel = WindowStateManager.FileViewWindowViewModel;

            AvsObject param = new AvsObject();
            // Acts only when more than one object is active; with one or none, nothing changes.
            // The objects get State 0 through ModifyObjects with the 131072 argument.
            ArrayList objs = fileViewModel.CheckActiveObject();

            if (objs.Count > 1)
            {
                param.State = 0;
                PdfPageViewCtrl.ModifyObjects(objs, 131072, param);
            }
        }

        #region 未整理
        /// <summary>
        /// Fix textbox position to be sure to remain in the width of other page.
        /// </summary>
        /// <param name="prevPoint">avs point for checking page.</param>
        /// <param name="isFirstPage">Is width to be shorter now?</param>
        /// <param name="isSmallToLarge">Move to longer page?</param>
        private void FixToOtherPage(ref AvsDotNetGuiCtl.LogicalPoint prevPoint, bool isFirstPage, bool isSmallToLarge)
        {
            var viewmodel = WindowStateManager.PdfViewerViewModel;
            var viewmodelribbon = WindowStateManager.PdfViewerRibbonViewModel;

            // The rotation of the current page decides which axis is pinned to a page edge.
            // Rotations other than 0, 90, 180 and 270 leave the point unchanged.
            var pageRotate = PdfPageViewCtrl.GetPageRotation(viewmodel.PdfManager.PageNumber);

            if (pageRotate == 0)
            {
                //height must be set.

                if (isSmallToLarge)
                {
                    // Rotation 0: forward moves pin Y to the page height, backward moves pin it to
                    // 1.
                    prevPoint.Y = viewmodel.PdfManager.PageHeight;
                }
                else
                {
                    prevPoint.Y = 1;
                }

                // If the column under the mouse belongs to another page, X is pinned to the side
                // edge chosen by isFirstPage and IsRight. Otherwise X is taken from the page under
                // the mouse.
                var result = CheckCurrentPage(prevPoint);

                if (viewmodel.PdfManager.PageNumber != result.PageNumber)
                {
                    // Example: with isFirstPage true and IsRight false, X becomes PageWidth - 1;
                    // with IsRight true it becomes 1. For a second page the two edges swap.
                    if (isFirstPage)
                    {
                        if (!viewmodelribbon.IsRight)
                        {
                            prevPoint.X = viewmodel.PdfManager.PageWidth - 1;
                        }
                        else
                        {
                            prevPoint.X = 1;
                        }
                    }
                    else
                    {
                        if (!viewmodelribbon.IsRight)
                        {
                            prevPoint.X = 1;
                        }
                        else
                        {
                            prevPoint.X = viewmodel.PdfManager.PageWidth - 1;
                        }
                    }
                }
                else
                {
                    prevPoint.X = result.X;
                }

                return;
            }
            
            // Rotation 90 swaps the axes: X is pinned to the page width or to 1, and the side edge
            // is chosen on Y.
            if (pageRotate == 90)
            {
                if (isSmallToLarge)
                {
                    prevPoint.X = viewmodel.PdfManager.PageWidth;
                }
                else
                {
                    prevPoint.X = 1;
                }

                var result = CheckCurrentPage(prevPoint);

                if (viewmodel.PdfManager.PageNumber != result.PageNumber)
                {
                    if (isFirstPage)
                    {
                        if (!viewmodelribbon.IsRight)
                        {
                            prevPoint.Y = 1;
                        }
                        else
                        {
                            prevPoint.Y = viewmodel.PdfManager.PageHeight - 1;
                        }
                    }
                    else
                    {
                        if (!viewmodelribbon.IsRight)
                        {
                            prevPoint.Y = viewmodel.PdfManager.PageHeight - 1;
                        }
                        else
                        {
                            prevPoint.Y = 1;
                        }
                    }
                }
                else
                {
                    prevPoint.Y = result.Y;
                }

                return;
            }
            
            // Rotation 180 mirrors rotation 0: forward pins Y to 1, backward to PageHeight - 1,
            // and the side edges are reversed.
            if (pageRotate == 180)
            {
                if (isSmallToLarge)
                {
                    prevPoint.Y = 1;
                }
                else
                {
                    prevPoint.Y = viewmodel.PdfManager.PageHeight - 1;
                }

                var result = CheckCurrentPage(prevPoint);

                if (viewmodel.PdfManager.PageNumber != result.PageNumber)
                {
                    if (isFirstPage)
                    {
                        if (!viewmodelribbon.IsRight)
                        {
                            prevPoint.X = 1;
                        }
                        else
                        {
                            prevPoint.X = viewmodel.PdfManager.PageWidth - 1;
                        }
                    }
                    else
                    {
                        if (!viewmodelribbon.IsRight)
                        {
                            prevPoint.X = viewmodel.PdfManager.PageWidth - 1;
                        }
                        else
                        {
                            prevPoint.X = 1;
                        }
                    }
                }
                else
                {
                    prevPoint.X = result.X;
                }

                return;
            }

            // Rotation 270 mirrors rotation 90 with the X and Y edges reversed.
            if (pageRotate == 270)
            {
                if (isSmallToLarge)
                {
                    prevPoint.X = 1;
                }
                else
                {
                    prevPoint.X = viewmodel.PdfManager.PageWidth - 1;
                }

                var result = CheckCurrentPage(prevPoint);

                if (viewmodel.PdfManager.PageNumber != result.PageNumber)
                {
                    if (isFirstPage)
                    {
                        if (!viewmodelribbon.IsRight)
                        {
                            prevPoint.Y = viewmodel.PdfManager.PageHeight - 1;
                        }
                        else
                        {
                            prevPoint.Y = 1;
                        }
                    }
                    else
                    {
                        if (!viewmodelribbon.IsRight)
                        {
                            prevPoint.Y = 1;
                        }
                        else
                        {
                            prevPoint.Y = viewmodel.PdfManager.PageHeight - 1;
                        }
                    }
                }
                else
                {
                    prevPoint.Y = result.Y;
                }

                return;
            }
        }


        /// <summary>
        /// Fix textbox position to be sure to remain in the width of other page.
        /// </summary>
        /// <param name="prevPoint">avs point for checking page.</param>
        /// <param name="startPage">Start page you selected.</param>
        /// <param name="endPage">End page you seleected.</param>
        private void FixToNextPage(ref AvsDotNetGuiCtl.LogicalPoint prevPoint, int startPage, int endPage)
        {
            var viewmodelribbon = WindowStateManager.PdfViewerRibbonViewModel;
            var viewmodel = WindowStateManager.PdfViewerViewModel;


            int startImageHeight = 0;
            int endImageHeight = 0;
            int longWidth = 0;
            int reDiffWidth = 0;
            int minHeight = 0;
            int maxHeight = 0;

            // Forward means the point's page number is higher than the current one. From a first
            // page that page is current + 1; from a second page it is current - 1, so the move
            // counts as backward.
            bool isSmallToLarge = startPage < endPage;

            #region 読み込んだサイズを取得する

            // Each page's height is taken along its reading axis: the height for 0 or 180 degrees,
            // the width for 90 or 270.
            var startRotation = PdfPageViewCtrl.GetPageRotation(startPage);
            if (startRotation == 0 || startRotation == 180)
            {
                startImageHeight = PdfPageViewCtrl.GetPageHeight(startPage);
            }
            else
            {
                startImageHeight = PdfPageViewCtrl.GetPageWidth(startPage);
            }

            var endRotation = PdfPageViewCtrl.GetPageRotation(endPage);
            if (endRotation == 0 || endRotation == 180)
            {
                endImageHeight = PdfPageViewCtrl.GetPageHeight(endPage);
            }
            else
            {
                endImageHeight = PdfPageViewCtrl.GetPageWidth(endPage);
            }

            #endregion

            #region 座標調整

            // Equal heights accept 1..height with no shift.
            if (startImageHeight == endImageHeight)
            {
                minHeight = 1;
                maxHeight = endImageHeight;
            }
            else if (startImageHeight < endImageHeight)
            {
                // A shorter start page is centred on the taller end page. Example: start 600 and
                // end 800 give longWidth 300, reDiffWidth 100 and a band of 100..700.
                longWidth = startImageHeight / 2;
                reDiffWidth = endImageHeight / 2 - longWidth;
                minHeight = endImageHeight / 2 - longWidth;
                maxHeight = endImageHeight / 2 + longWidth;
            }
            else if (startImageHeight > endImageHeight)
            {
                // A taller start page widens the band past the end page. Example: start 800 and
                // end 600 give reDiffWidth 100 and a band of -100..700.
                longWidth = endImageHeight / 2;
                reDiffWidth = startImageHeight / 2 - longWidth;
                minHeight = -reDiffWidth;
                maxHeight = endImageHeight + reDiffWidth;
            }

            // Each rotation pair reads the coordinate along the end page's axis and writes it
            // along the start page's axis. Below the band it pins to one edge, above it to the
            // other, and inside it shifts by reDiffWidth, counted from startImageHeight when one
            // page is turned 180 degrees from the other.
            if (endRotation == 0)
            {
                if (startRotation == 0)
                {
                    // Example with rotations 0/0, start 600 and end 800: Y 50 becomes 1, Y 750
                    // becomes 600, and Y 450 becomes 350.
                    if (prevPoint.Y < minHeight)
                    {
                        prevPoint.Y = 1;
                    }
                    else if (prevPoint.Y > maxHeight)
                    {
                        prevPoint.Y = startImageHeight;
                    }
                    else
                    {
                        if (startImageHeight < endImageHeight)
                        {
                            prevPoint.Y = (prevPoint.Y - reDiffWidth);
                        }
                        else
                        {
                            prevPoint.Y = (prevPoint.Y + reDiffWidth);
                        }
                    }
                }
                else if (startRotation == 90)
                {
                    if (prevPoint.Y < minHeight)
                    {
                        prevPoint.X = 1;
                    }
                    else if (prevPoint.Y > maxHeight)
                    {
                        prevPoint.X = startImageHeight;
                    }
                    else
                    {
                        if (startImageHeight < endImageHeight)
                        {
                            prevPoint.X = (prevPoint.Y - reDiffWidth);
                        }
                        else
                        {
                            prevPoint.X = (prevPoint.Y + reDiffWidth);
                        }
                    }
                }
                else if (startRotation == 180)
                {
                    if (prevPoint.Y < minHeight)
                    {
                        prevPoint.Y = startImageHeight;
                    }
                    else if (prevPoint.Y > maxHeight)
                    {
                        prevPoint.Y = 1;
                    }
                    else
                    {
                        if (startImageHeight < endImageHeight)
                        {
                            prevPoint.Y = startImageHeight - (prevPoint.Y - reDiffWidth);
                        }
                        else
                        {
                            prevPoint.Y = startImageHeight - (prevPoint.Y + reDiffWidth);
                        }
                    }
                }
                else if (startRotation == 270)
                {
                    if (prevPoint.Y < minHeight)
                    {
                        prevPoint.X = startImageHeight;
                    }
                    else if (prevPoint.Y > maxHeight)
                    {
                        prevPoint.X = 1;
                    }
                    else
                    {
                        if (startImageHeight < endImageHeight)
                        {
                            prevPoint.X = startImageHeight - (prevPoint.Y - reDiffWidth);
                        }
                        else
                        {
                            prevPoint.X = startImageHeight - (prevPoint.Y + reDiffWidth);
                        }
                    }
                }
            }
            else if (endRotation == 90)
            {
                // End rotation 90 reads X from the point. The start rotation again picks the
                // target axis and direction.
                if (startRotation == 0)
                {
                    if (prevPoint.X < minHeight)
                    {
                        prevPoint.Y = 1;
                    }
                    else if (prevPoint.X > maxHeight)
                    {
                        prevPoint.Y = startImageHeight;
                    }
                    else
                    {
                        if (startImageHeight < endImageHeight)
                        {
                            prevPoint.Y = (prevPoint.X - reDiffWidth);
                        }
                        else
                        {
                            prevPoint.Y = (prevPoint.X + reDiffWidth);
                        }
                    }
                }
                else if (startRotation == 90)
                {
                    if (prevPoint.X < minHeight)
                    {
                        prevPoint.X = 1;
                    }
                    else if (prevPoint.X > maxHeight)
                    {
                        prevPoint.X = startImageHeight;
                    }
                    else
                    {
                        if (startImageHeight < endImageHeight)
                        {
                            prevPoint.X = (prevPoint.X - reDiffWidth);
                        }
                        else
                        {
                            prevPoint.X = (prevPoint.X + reDiffWidth);
                        }
                    }
                }
                else if (startRotation == 180)
                {
                    if (prevPoint.X < minHeight)
                    {
                        prevPoint.Y = startImageHeight;
                    }
                    else if (prevPoint.X > maxHeight)
                    {
                        prevPoint.Y = 1;
                    }
                    else
                    {
                        if (startImageHeight < endImageHeight)
                        {
                            prevPoint.Y = startImageHeight - (prevPoint.X - reDiffWidth);
                        }
                        else
                        {
                            prevPoint.Y = startImageHeight - (prevPoint.X + reDiffWidth);
                        }
                    }
                }
                else
                {
                    if (prevPoint.X < minHeight)
                    {
                        prevPoint.X = startImageHeight;
                    }
                    else if (prevPoint.X > maxHeight)
                    {
                        prevPoint.X = 1;
                    }
                    else
                    {
                        if (startImageHeight < endImageHeight)
                        {
                            prevPoint.X = startImageHeight - (prevPoint.X - reDiffWidth);
                        }
                        else
                        {
                            prevPoint.X = startImageHeight - (prevPoint.X + reDiffWidth);
                        }
                    }
                }
            }
            else if (endRotation == 180)
            {
                // End rotation 180 reads Y, with the same edge and shift rules reversed relative
                // to end rotation 0.
                if (startRotation == 0)
                {
                    if (prevPoint.Y < minHeight)
                    {
                        prevPoint.Y = startImageHeight;
                    }
                    else if (prevPoint.Y > maxHeight)
                    {
                        prevPoint.Y = 1;
                    }
                    else
                    {
                        if (startImageHeight < endImageHeight)
                        {
                            prevPoint.Y = startImageHeight - (prevPoint.Y - reDiffWidth);
                        }
                        else
                        {
                            prevPoint.Y = startImageHeight - (prevPoint.Y + reDiffWidth);
                        }
                    }
                }
                else if (startRotation == 90)
                {
                    if (prevPoint.Y < minHeight)
                    {
                        prevPoint.X = startImageHeight;
                    }
                    else if (prevPoint.Y > maxHeight)
                    {
                        prevPoint.X = 1;
                    }
                    else
                    {
                        if (startImageHeight < endImageHeight)
                        {
                            prevPoint.X = startImageHeight - (prevPoint.Y - reDiffWidth);
                        }
                        else
                        {
                            prevPoint.X = startImageHeight - (prevPoint.Y + reDiffWidth);
                        }
                    }
                }
                else if (startRotation == 180)
                {
                    if (prevPoint.Y < minHeight)
                    {
                        prevPoint.Y = 1;
                    }
                    else if (prevPoint.Y > maxHeight)
                    {
                        prevPoint.Y = startImageHeight;
                    }
                    else
                    {
                        if (startImageHeight < endImageHeight)
                        {
                            prevPoint.Y = (prevPoint.Y - reDiffWidth);
                        }
                        else
                        {
                            prevPoint.Y = (prevPoint.Y + reDiffWidth);
                        }
                    }
                }
                else if (prevPoint.Y < minHeight)
                {
                    // This chain also covers start rotations other than 0, 90 and 180.
                    prevPoint.X = 1;
                }
                else if (prevPoint.Y > maxHeight)
                {
                    prevPoint.X = startImageHeight;
                }
                else
                {
                    if (startImageHeight < endImageHeight)
                    {
                        prevPoint.X = (prevPoint.Y - reDiffWidth);
                    }
                    else
                    {
                        prevPoint.X = (prevPoint.Y + reDiffWidth);
                    }
                }
            }
            else
            {
                // End rotations other than 0, 90 and 180 read X, with each start rotation mirrored
                // relative to end rotation 90.
                if (startRotation == 0)
                {
                    if (prevPoint.X < minHeight)
                    {
                        prevPoint.Y = startImageHeight;
                    }
                    else if (prevPoint.X > maxHeight)
                    {
                        prevPoint.Y = 1;
                    }
                    else
                    {
                        if (startImageHeight < endImageHeight)
                        {
                            prevPoint.Y = startImageHeight - (prevPoint.X - reDiffWidth);
                        }
                        else
                        {
                            prevPoint.Y = startImageHeight - (prevPoint.X + reDiffWidth);
                        }
                    }
                }
                else if (startRotation == 90)
                {
                    if (prevPoint.X < minHeight)
                    {
                        prevPoint.X = startImageHeight;
                    }
                    else if (prevPoint.X > maxHeight)
                    {
                        prevPoint.X = 1;
                    }
                    else
                    {
                        if (startImageHeight < endImageHeight)
                        {
                            prevPoint.X = startImageHeight - (prevPoint.X - reDiffWidth);
                        }
                        else
                        {
                            prevPoint.X = startImageHeight - (prevPoint.X + reDiffWidth);
                        }
                    }
                }
                else if (startRotation == 180)
                {
                    if (prevPoint.X < minHeight)
                    {
                        prevPoint.Y = 1;
                    }
                    else if (prevPoint.X > maxHeight)
                    {
                        prevPoint.Y = startImageHeight;
                    }
                    else
                    {
                        if (startImageHeight < endImageHeight)
                        {
                            prevPoint.Y = (prevPoint.X - reDiffWidth);
                        }
                        else
                        {
                            prevPoint.Y = (prevPoint.X + reDiffWidth);
                        }
                    }
                }
                else if (prevPoint.X < minHeight)
                {
                    // This chain also covers start rotations other than 0, 90 and 180.
                    prevPoint.X = 1;
                }
                else if (prevPoint.X > maxHeight)
                {
                    prevPoint.X = startImageHeight;
                }
                else
                {
                    if (startImageHeight < endImageHeight)
                    {
                        prevPoint.X = (prevPoint.X - reDiffWidth);
                    }
                    else
                    {
                        prevPoint.X = (prevPoint.X + reDiffWidth);
                    }
                }
            }

            #endregion

            #region レイアウトによって座標を修正する

            // After the shift, one coordinate is always pinned to a side edge. The start rotation
            // picks the axis, and the direction together with IsRight picks the edge.
            var tpos = startRotation;

            //右版だとページめくりが逆になる為
            if (tpos == 90)
            {
                // Start rotation 90 pins Y. Forward without IsRight gives 1; with IsRight it gives
                // PageHeight - 1. Backward reverses both.
                if (isSmallToLarge)
                {
                    if (!viewmodelribbon.IsRight)
                    {
                        prevPoint.Y = 1;
                    }
                    else
                    {
                        prevPoint.Y = viewmodel.PdfManager.PageHeight - 1;
                    }
                }
                else
                {
                    if (!viewmodelribbon.IsRight)
                    {
                        prevPoint.Y = viewmodel.PdfManager.PageHeight - 1;
                    }
                    else
                    {
                        prevPoint.Y = 1;
                    }
                }
                return;
            }
            
            // Start rotation 180 pins X. Forward without IsRight gives 1, and the edges reverse
            // with IsRight or a backward move.
            if (tpos == 180)
            {
                if (isSmallToLarge)
                {
                    if (!viewmodelribbon.IsRight)
                    {
                        prevPoint.X = 1;
                    }
                    else
                    {
                        prevPoint.X = viewmodel.PdfManager.PageWidth - 1;
                    }
                }
                else
                {
                    if (!viewmodelribbon.IsRight)
                    {
                        prevPoint.X = viewmodel.PdfManager.PageWidth - 1;
                    }
                    else
                    {
                        prevPoint.X = 1;
                    }
                }
                return;
            }

            // Start rotation 270 pins Y. Forward without IsRight gives PageHeight - 1, and the
            // edges reverse with IsRight or a backward move.
            if (tpos == 270)
            {
                if (isSmallToLarge)
                {
                    if (!viewmodelribbon.IsRight)
                    {
                        prevPoint.Y = viewmodel.PdfManager.PageHeight - 1;
                    }
                    else
                    {
                        prevPoint.Y = 1;
                    }
                }
                else
                {
                    if (!viewmodelribbon.IsRight)
                    {
                        prevPoint.Y = 1;
                    }
                    else
                    {
                        prevPoint.Y = viewmodel.PdfManager.PageHeight - 1;
                    }
                }
                return;
            }

            // Start rotation 0, and any rotation not matched above, pins X. Example: forward
            // without IsRight gives PageWidth - 1, while forward with IsRight gives 1.
            if (isSmallToLarge)
            {
                if (!viewmodelribbon.IsRight)
                {
                    prevPoint.X = viewmodel.PdfManager.PageWidth - 1;
                }
                else
                {
                    prevPoint.X = 1;
                }
            }
            else
            {
                if (!viewmodelribbon.IsRight)
                {
                    prevPoint.X = 1;
                }
                else
                {
                    prevPoint.X = viewmodel.PdfManager.PageWidth - 1;
                }
            }

            #endregion
        }
        #endregion
    }
}
