using AvsDotNetGuiCtl;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Forms;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// Dialog view model behind the file-view window. Nearly every method works through
    /// FileView.PdfPageViewCtrl and reads or writes
    /// WindowStateManager.PdfViewerViewModel.PdfManager, so both must exist when a method is
    /// called.
    /// </summary>
    public class FileViewWindowViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Win32 declarations from user32: GetParent returns a window's parent handle,
        /// GetWindowRect fills a RECT with a window's screen bounds, and MoveWindow sets a window's
        /// position and size.
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr GetParent(IntPtr handle);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern int GetWindowRect(IntPtr handle, ref RECT rc);

        [DllImport("user32.dll", EntryPoint = "MoveWindow", CharSet = CharSet.Unicode)]
        internal static extern bool MoveWindow(IntPtr handle, int x, int y, int width, int height, bool repaint);

        /// <summary>
        /// Passed by reference to GetWindowRect, which fills the fields by position, so they must
        /// stay in Left, Top, Right, Bottom order.
        /// </summary>
        internal struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        protected Visibility windowVisibility;

        /// <summary>
        /// Smallest width and height, in the control's page units, that CheckMinimumSize accepts
        /// for the bounding box of an object's points.
        /// </summary>
        private const int MIN_WIDTH = 400;
        private const int MIN_HEIGHT = 400;
        /// <summary>
        /// Keyboard step distances in screen units; CanMoveArea divides them by zoom/100 to get
        /// page units, so at 200% zoom the large step of 60 becomes 30 and the small step of 15
        /// becomes 7.5.
        /// </summary>
        private const int KEY_MOVING_DISTANCE_L = 60;
        private const int KEY_MOVING_DISTANCE_S = 15;

        /// <summary>
        /// Window whose PdfPageViewCtrl receives all drawing calls; it is null until the FileView
        /// setter runs, and the drawing methods dereference it without a check.
        /// </summary>
        private FileViewWindow fileView;

        /// <summary>
        /// Methods here also reach this class through the WindowStateManager slot
        /// (ChangePreviewNumber reads FileView through it, ChangeArea calls DeleteOcrString through
        /// it), so a later instance replaces this one for those lookups.
        /// </summary>
        public FileViewWindowViewModel()
        {
            WindowStateManager.FileViewWindowViewModel = this;
        }

        public string WindowTitle
        {
            get { return Resources.SubWindowFileViewTitle; }
        }

        /// <summary>
        /// Always true; the property has no setter.
        /// </summary>
        public bool IsTooltipVisibility
        {
            get { return true; }
        }

        public FileViewWindow FileView
        {
            get { return this.fileView; }
            set { this.fileView = value; }
        }

        /// <summary>
        /// Backed directly by the application setting rather than by the windowVisibility field;
        /// the setter writes the setting first and then raises WindowVisibility so bindings read
        /// the new value.
        /// </summary>
        public Visibility WindowVisibility
        {
            get { 
     return Settings.Default.PdfViewerFileViewWindowVisibility; }
            set { 
    Settings.Default.PdfViewerFileViewWindowVisibility = value; OnPropertyChanged("WindowVisibility"); }
        }

        /// <summary>
        /// Reopens the document whose path PdfManager currently holds; the success flag of the
        /// overload is discarded.
        /// </summary>
        public void InitPdfImage()
        {
            var pdfVM = WindowStateManager.PdfViewerViewModel;
            this.InitPdfImage(pdfVM.PdfManager.PdfFilePath);
        }

        /// <summary>
        /// Opens pdfPath in the control and copies its layout state to the ribbon and PdfManager.
        /// Returns false when the file does not exist, when OpenDocument reports
        /// AVS_ERROR_BAD_PASSWORD, or when the opened document has an owner password (it is closed
        /// again); any other non-success code shows a message box with that code and returns true.
        /// </summary>
        public bool InitPdfImage(string pdfPath)
        {
            var pdfRibbonVM = WindowStateManager.PdfViewerRibbonViewModel;
            var pdfManager = WindowStateManager.PdfViewerViewModel.PdfManager;

            if (File.Exists(pdfPath))
            {

                try
                {
                    // The control holds one document at a time, so an open one is closed before
                    // the next OpenDocument call.
                    if (this.fileView.PdfPageViewCtrl.IsOpen)
                    {
                        this.fileView.PdfPageViewCtrl.CloseDocument();
                    }
                    // Set before OpenDocument so the page-load count from settings applies to the
                    // document being opened.
                    this.fileView.PdfPageViewCtrl.LoadPageCount = Settings.Default.PdfViewerPageLoadCnt;
                    int res = this.fileView.PdfPageViewCtrl.OpenDocument(pdfPath, "");

                    if (res == (int)AvsErrorCtl.AVS_SUCCESS)
                    {
                        // The three flags are read from the control right after opening, before
                        // anything changes. Each setting ends up on when either the document's own
                        // state or the matching ribbon check box is on, and then the control, the
                        // ribbon view model and the check box are all set on; nothing in this
                        // method turns a setting off.
                        bool isDPageSetting = (this.fileView.PdfPageViewCtrl.PageLayout == AvsPageLayout.AVS_PAGE_LAYOUT_TWO_UP) ? true : false;
                        bool isLeft = (this.fileView.PdfPageViewCtrl.Direction == AvsDirectionType.AVS_DIRECTION_LTOR) ? true : false;
                        bool isCover = this.fileView.PdfPageViewCtrl.ShowCoverPageDuringTwoUp;
                        int openPageNum = this.fileView.PdfPageViewCtrl.CurrentPageNumber;
                        if (isDPageSetting || pdfRibbonVM.RibbonView.ChkDoublePage.IsChecked == true)
                        {
                            this.fileView.PdfPageViewCtrl.PageLayout = AvsPageLayout.AVS_PAGE_LAYOUT_TWO_UP;
                            pdfRibbonVM.IsDoublePage = true;
                            pdfRibbonVM.RibbonView.ChkDoublePage.IsChecked = true;
                        }
                        if (isCover || pdfRibbonVM.RibbonView.ChkCoverAnother.IsChecked == true)
                        {
                            this.fileView.PdfPageViewCtrl.ShowCoverPageDuringTwoUp = true;
                            pdfRibbonVM.IsCoverAnother = true;
                            pdfRibbonVM.RibbonView.ChkCoverAnother.IsChecked = true;
                        }
                        if (isLeft || pdfRibbonVM.RibbonView.ChkRightView.IsChecked == true)
                        {
                            this.fileView.PdfPageViewCtrl.Direction = AvsDirectionType.AVS_DIRECTION_LTOR;
                            pdfRibbonVM.IsRight = true;
                            pdfRibbonVM.RibbonView.ChkRightView.IsChecked = true;
                        }
                        // A current page of 0 or below falls back to page 1; a control reporting
                        // page 4 leaves PdfManager on page 4.
                        if (openPageNum > 1)
                        {
                            pdfManager.PageNumber = openPageNum;
                        }
                        else
                        {
                            pdfManager.PageNumber = 1;
                        }

                        pdfManager.LastPageNumber = this.fileView.PdfPageViewCtrl.PageCount;
                        this.fileView.PdfPageViewCtrl.ViewMode = AvsViewMode.AVS_VIEW_MODE_PAGE;
                        var pdfVM = WindowStateManager.PdfViewerViewModel;
                        // Zoom is truncated to an integer and any one-character result is raised
                        // to 10: a ratio of 7.9 gives "7" and the status bar shows 10, while 125.4
                        // shows 125.
                        String rationum = ((int)this.fileView.PdfPageViewCtrl.ZoomRatio).ToString();
                        if (rationum.Length == 1)
                        {
                            rationum = "10";
                        }
                        pdfVM.StatusBarZoomRation = int.Parse(rationum);

                        // This check runs after page number, zoom and ribbon state have already
                        // been updated, so those values stay changed when the document is closed
                        // and false is returned.
                        if (this.fileView.PdfPageViewCtrl.HasOwnerPassword)
                        {
                            MessageManager.Error(Resources.PdfViewerOwnerPasswordErrorMessage);
                            this.fileView.PdfPageViewCtrl.CloseDocument();
                            return false;
                        }

                        return true;
                    }
                    else if (res == (int)AvsErrorCtl.AVS_ERROR_BAD_PASSWORD)
                    {
                        // A wrong password returns false without showing a message.
                        return false;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Open Fialed: " + res.ToString(), "ERROR");
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates control objects for every area in AreaList, across all pages and in list order,
        /// after clearing PdfManager.LinkAreas so no half-collected link pair survives the redraw;
        /// each DrawArea call stores the new object IDs on its record.
        /// </summary>
        public void DrawRectList()
        {
            var pdfVM = WindowStateManager.PdfViewerViewModel;
            var pdfRibbonVM = WindowStateManager.PdfViewerRibbonViewModel;

            //枠作成
            pdfVM.PdfManager.LinkAreas.Clear();

            for (int i = 0; i < pdfVM.PdfManager.AreaList.Count; i++)
            {
                this.DrawArea(pdfVM.PdfManager.AreaList[i]);
            }

            // Guides are recreated after all frames, numbers and link labels exist, so each guide
            // ends up above the objects drawn in the loop, with the selected guide recreated last.
            this.AllGuideFrameMoveForeground();

        }

        /// <summary>
        /// Captures page rotations so ChangePageRotate can restore them. Only pages with a non-zero
        /// rotation are listed, with 1-based page numbers, so an unrotated document yields an empty
        /// list.
        /// </summary>
        public List<PdfPageRotateInfo> SavePageRotateInfo()
        {
            var pdfVM = WindowStateManager.PdfViewerViewModel;
            var rotateList = new List<PdfPageRotateInfo>();
            int pagCnt = this.FileView.PdfPageViewCtrl.PageCount;
            for (int pageNum = 0; pageNum < pagCnt; pageNum++)
            {
                int pageRotate = this.FileView.PdfPageViewCtrl.GetPageRotation(pageNum + 1);
                if (pageRotate != 0)
                {
                    var pRotateInfo = new PdfPageRotateInfo();
                    pRotateInfo.PageNumber = pageNum + 1;
                    pRotateInfo.Rotate = pageRotate;
                    rotateList.Add(pRotateInfo);
                }

            }
            

            return rotateList;

        }
        /// <summary>
        /// Restores rotations saved by SavePageRotateInfo; a page missing from the list is treated
        /// as 0 degrees.
        /// </summary>
        public void ChangePageRotate(List<PdfPageRotateInfo> rotateList)
        {
            int pageCount = this.fileView.PdfPageViewCtrl.PageCount;

            for (int pagenum = 1; pagenum < pageCount + 1; pagenum++)
            {
                var rInfo = rotateList.Find(x => x.PageNumber == pagenum);
                int degree = 0;
                if (rInfo != null)
                {
                    degree = rInfo.Rotate;
                }
                int pageRotate = this.fileView.PdfPageViewCtrl.GetPageRotation(pagenum);
                // Rotates by the difference between target and current angle: current 90 and
                // target 270 rotates by 180, and a page at 90 missing from the list rotates by
                // -90. RotateOrderNumber then redraws that page's labels for the new angle; both
                // run for every page, including those whose difference is 0.
                this.fileView.PdfPageViewCtrl.RotatePages(pagenum, (degree - pageRotate));
                this.RotateOrderNumber(pagenum);
            }

        }

        /// <summary>
        /// index selects from the current page's area list, not from AreaList, so it must be below
        /// that list's count. ClearState runs first so objects that were active on the shown pages
        /// are reset to state 0 before this guide gets state 3; the record then becomes
        /// SelectedAreaInfo.
        /// </summary>
        public void ChangeAreaSelect(int index)
        {
            var pdfManger = WindowStateManager.PdfViewerViewModel.PdfManager;
            var selectObjs = new ArrayList();
            AvsObject areaObj = new AvsObject();
            var pageAreaList = pdfManger.GetAreaListInPage(pdfManger.PageNumber);
            this.ClearState();
            selectObjs.Add(pageAreaList[index].GuideAreaID);
            areaObj.State = 3;
            this.fileView.PdfPageViewCtrl.ModifyObjects(selectObjs, (int)AvsModifyPropMask.AVS_MODIFY_PROP_STATE, areaObj);
            pdfManger.SelectedAreaInfo = pageAreaList[index];
        }

        /// <summary>
        /// Frame color per area type, parsed from hexadecimal resource strings on every call; a
        /// type without a branch returns 0, and a resource that is not valid hexadecimal throws
        /// FormatException.
        /// </summary>
        public int GetFrameColor(PdfAreaTypeEnum areaType)
        {
            //枠線の色
            int frameColor = 0;
            if (areaType == PdfAreaTypeEnum.Header)
            {
                frameColor = int.Parse(Resources.PdfViewerColorHeaderArea, System.Globalization.NumberStyles.HexNumber);
            }
            else if (areaType == PdfAreaTypeEnum.Text)
            {
                frameColor = int.Parse(Resources.PdfViewerColorTextArea, System.Globalization.NumberStyles.HexNumber);
            }
            else if (areaType == PdfAreaTypeEnum.Image)
            {
                frameColor = int.Parse(Resources.PdfViewerColorImageArea, System.Globalization.NumberStyles.HexNumber);
            }
            else if (areaType == PdfAreaTypeEnum.Table)
            {
                frameColor = int.Parse(Resources.PdfViewerColorTableArea, System.Globalization.NumberStyles.HexNumber);
            }
            return frameColor;
        }

        /// <summary>
        /// Creation mode for frames and guides: Rect and Circle have their own modes and every
        /// other shape is created in polygon mode.
        /// </summary>
        public AvsSelectMode GetSelectMode(PdfAreaShapeEnum pdfShape)
        {
            AvsSelectMode selecMode;

            if (pdfShape == PdfAreaShapeEnum.Rect)
            {
                selecMode = AvsSelectMode.AVS_SELECT_MODE_SEMI_INFO;
            }
            else if (pdfShape == PdfAreaShapeEnum.Circle)
            {
                selecMode = AvsSelectMode.AVS_SELECT_MODE_SEMI_ELLIPSE;
            }
            else
            {
                selecMode = AvsSelectMode.AVS_SELECT_MODE_SEMI_POLYGON;
            }

            return selecMode;
        }

        /// <summary>
        /// Inverse of PdfToAvsShape for the three area shapes; any other object type, such as a
        /// text object, maps to Polygon.
        /// </summary>
        public PdfAreaShapeEnum AvsToPdfShape(AvsObjectType avsType)
        {
            PdfAreaShapeEnum pdfShape;

            if (avsType == AvsObjectType.AVS_TYPE_RECT_INFO)
            {
                pdfShape = PdfAreaShapeEnum.Rect;
            }
            else if (avsType == AvsObjectType.AVS_TYPE_ELLIPSE)
            {
                pdfShape = PdfAreaShapeEnum.Circle;
            }
            else
            {
                pdfShape = PdfAreaShapeEnum.Polygon;
            }

            return pdfShape;
        }

        /// <summary>
        /// Object type used for a frame: Rect and Circle map directly, and every other shape
        /// becomes a polygon object.
        /// </summary>
        public AvsObjectType PdfToAvsShape(PdfAreaShapeEnum pdfShape)
        {
            AvsObjectType avsType;

            if (pdfShape == PdfAreaShapeEnum.Rect)
            {
                avsType = AvsObjectType.AVS_TYPE_RECT_INFO;
            }
            else if (pdfShape == PdfAreaShapeEnum.Circle)
            {
                avsType = AvsObjectType.AVS_TYPE_ELLIPSE;
            }
            else
            {
                avsType = AvsObjectType.AVS_TYPE_POLYGON;
            }

            return avsType;
        }

        /// <summary>
        /// Resets state to 0 on every object CheckActiveObject reports as active on the current
        /// page and its facing page; ModifyObjects is not called when there is none.
        /// </summary>
        public void ClearState()
        {
            ArrayList objs = new ArrayList();
            
            objs = this.CheckActiveObject();

            if (objs.Count > 0)
            {
                AvsObject areaObj = new AvsObject();
                areaObj.State = 0;
                this.fileView.PdfPageViewCtrl.ModifyObjects(objs, (int)AvsModifyPropMask.AVS_MODIFY_PROP_STATE, areaObj);
            }


        }

        /// <summary>
        /// Resets only the first area guide with state 3 that GetActiveObjectAllPage finds across
        /// all pages, so at most one object changes; nothing happens when there is none.
        /// </summary>
        public void ClearStateAllPage()
        {
            ArrayList objs = new ArrayList();
            var activeObj = this.GetActiveObjectAllPage();
            if(activeObj != null)
            {
                objs.Add(activeObj.Id);
                if (objs.Count > 0)
                {
                    AvsObject areaObj = new AvsObject();
                    areaObj.State = 0;
                    this.fileView.PdfPageViewCtrl.ModifyObjects(objs, (int)AvsModifyPropMask.AVS_MODIFY_PROP_STATE, areaObj);
                }
            }


        }

        /// <summary>
        /// Scans the current page's areas in list order and returns the info of the first guide
        /// whose State is exactly 3, the value ChangeAreaSelect and SelectArea write; a state with
        /// other bits combined does not match. Returns null when no guide on the page has that
        /// state.
        /// </summary>
        public AvsObject GetActiveObject()
        {
            var importAreaVM = WindowStateManager.ImportAreaListWindowViewModel;
            var pdfManager = WindowStateManager.PdfViewerViewModel.PdfManager;
            int pageNumber = pdfManager.PageNumber;
            var areaList = pdfManager.GetAreaListInPage(pageNumber);
            AvsObject avsObj;

            foreach (var area in areaList)
            {
                avsObj = this.fileView.PdfPageViewCtrl.GetObjectInfo(area.GuideAreaID, -1);
                if (avsObj.State == 3)
                {
                    return avsObj;
                }
            }

            return null;
        }

        /// <summary>
        /// Same test as GetActiveObject but over every area in AreaList, so it can find a selection
        /// on a page that is no longer shown.
        /// </summary>
        public AvsObject GetActiveObjectAllPage()
        {
            var importAreaVM = WindowStateManager.ImportAreaListWindowViewModel;
            var pdfManager = WindowStateManager.PdfViewerViewModel.PdfManager;

            var areaList = pdfManager.AreaList;
            AvsObject avsObj;

            foreach (var area in areaList)
            {
                avsObj = this.fileView.PdfPageViewCtrl.GetObjectInfo(area.GuideAreaID, -1);
                if (avsObj.State == 3)
                {
                    return avsObj;
                }
            }

            return null;
        }

        /// <summary>
        /// Saves the current page's areas. RemovalObject first deletes every object on the current
        /// and facing page that belongs to none of these records; then each record takes its
        /// coordinates from its guide object, so the guide's geometry becomes the saved area shape.
        /// A record whose guide returns no info keeps its old coordinates.
        /// </summary>
        public void SaveAreaInfoInPage()
        {
            var vm = WindowStateManager.PdfViewerViewModel;
            var pdfManager = vm.PdfManager;
            List<PdfEditInfo> pageList = pdfManager.GetAreaListInPage(pdfManager.PageNumber);

            //削除したオブジェクトIDを取得
            this.RemovalObject(pageList);

            for (int i = 0; i < pageList.Count; i++)
            {
                AvsObject avsObj = this.fileView.PdfPageViewCtrl.GetObjectInfo(pageList[i].GuideAreaID, -1);
                if (avsObj != null)
                {
                    // UpdateArea receives false here, as in the redraw methods; ChangeArea and
                    // DeleteLink are the callers in this class that pass true.
                    pageList[i].AreaCoordinates = avsObj.Coordinates;
                    vm.PdfManager.UpdateArea(pageList[i], false);
                }
            }

            // Persisting is left to SavePdfEditInfoCommand, run once after every record on the
            // page has been updated.
            PDFViewerCommands.SavePdfEditInfoCommand.ExecuteWithCan(null);

        }

        /// <summary>
        /// Deletes the drawn objects of sa and returns true; sa itself stays in AreaList for the
        /// caller to remove. When sa is linked and isLinkDelete is true, the user is asked first:
        /// Cancel returns false with nothing deleted, while OK also deletes the partner's objects
        /// and removes the partner record from AreaList.
        /// </summary>
        public bool RemoveAreaObject(PdfEditInfo sa, bool isLinkDelete)
        {
            var vm = WindowStateManager.PdfViewerViewModel;
            ArrayList delMember = new ArrayList();

            if (sa.LinkAreaID > 0 & isLinkDelete)
            {
                if (MessageManager.QuestionOKCancel(Resources.PdfViewerDeleteLinkAreaInformationMessage) == MessageBoxResult.Cancel)
                {
                    return false;
                }

                var linkInfo = vm.PdfManager.AreaList.Find(x => x.AreaID == sa.LinkAreaID);

                delMember.Add(linkInfo.FrameAreaID);

                delMember.Add(linkInfo.BgAreaID);

                delMember.Add(linkInfo.NumberAreaID);

                delMember.Add(linkInfo.GuideAreaID);

                if (linkInfo.LinkAreaID > 0)
                {
                    delMember.Add(linkInfo.LinknumAreaID);

                }

                vm.PdfManager.AreaList.Remove(linkInfo);
            }

            delMember.Add(sa.FrameAreaID);

            delMember.Add(sa.BgAreaID);

            delMember.Add(sa.NumberAreaID);

            delMember.Add(sa.GuideAreaID);
            // A link-label ID is added only for a record whose LinkAreaID is above 0; the same
            // rule applies to the partner above.
            if (sa.LinkAreaID > 0)
            {
                delMember.Add(sa.LinknumAreaID);
            }

            // All IDs go to one DeleteObjects call; for a linked pair with isLinkDelete true that
            // is up to ten IDs, five per area.
            this.fileView.PdfPageViewCtrl.DeleteObjects(delMember);
            return true;


        }

        /// <summary>
        /// Zooming in is never refused here, and CanReduceImage below likewise never refuses
        /// zooming out.
        /// </summary>
        public bool CanExpandImage()
        {
            return true;
        }

        public bool CanReduceImage()
        {
            return true;
        }

        /// <summary>
        /// Deletes the replaced guides that MoveForward and MoveForwardForMove queue in DeleteList,
        /// then empties the list so no ID is deleted twice; an empty list does nothing.
        /// </summary>
        public void DeleteObject()
        {
            var vm = WindowStateManager.PdfViewerViewModel;
            if (vm.PdfManager.DeleteList.Count > 0)
            {
                this.fileView.PdfPageViewCtrl.DeleteObjects(vm.PdfManager.DeleteList);
                vm.PdfManager.DeleteList.Clear();
            }
        }

        /// <summary>
        /// Reads back the frame object already created for addInfo.FrameAreaID and copies its shape
        /// and coordinates onto the record, so the record matches what the control stored; then
        /// adds the number, background and guide. The initial Rect value is always overwritten.
        /// </summary>
        public void CreateSelectArea(ref PdfEditInfo addInfo)
        {
            PdfAreaShapeEnum pdfShape = PdfAreaShapeEnum.Rect;
            AvsObject obj = this.fileView.PdfPageViewCtrl.GetObjectInfo(addInfo.FrameAreaID, -1);
            pdfShape = this.AvsToPdfShape(obj.Type);
            addInfo.AreaShape = pdfShape;
            addInfo.AreaCoordinates = obj.Coordinates;
            this.AddAreaMember(ref addInfo, obj);
        }

        /// <summary>
        /// Number and background are centered on the middle of the frame's bounding box; the guide
        /// is created last, with state 0, so it comes after the number in creation order.
        /// </summary>
        public void AddAreaMember(ref PdfEditInfo addInfo, AvsObject frameObj)
        {

            var center = this.GetCenterPosition(frameObj.Coordinates);

            this.AddNumArea(ref addInfo, frameObj, center);

            this.AddGuideArea(frameObj, addInfo, 0);


        }

        /// <summary>
        /// Fills missing numbers before drawing: OrderManagedNumber becomes the last area ID plus
        /// one and PreviewNumber the count GetAreaListInPage returns for the page plus one, each
        /// only when it is 0 or below; a count of 2 gives 3. The background and number IDs are
        /// reset to empty and set again only if the background fits inside the frame, so a frame
        /// too small for its number has no number drawn.
        /// </summary>
        public void AddNumArea(ref PdfEditInfo addInfo, AvsObject frameObj, Point center)
        {
            var vm = WindowStateManager.PdfViewerViewModel;
            var fileViewVM = WindowStateManager.FileViewWindowViewModel;
            String text = string.Empty;
            ArrayList linkObjs = new ArrayList();

            if (addInfo.OrderManagedNumber <= 0)
            {
                addInfo.OrderManagedNumber = vm.PdfManager.GetLastAreaID() + 1;
            }

            if (addInfo.PreviewNumber <= 0)
            {
                addInfo.PreviewNumber = vm.PdfManager.GetAreaListInPage(addInfo.PageNumber).Count() + 1;
            }

            text = addInfo.PreviewNumber.ToString();


            //背景の描き
            addInfo.BgAreaID = string.Empty;
            addInfo.NumberAreaID = string.Empty;
            ArrayList setFormatCoordinates;

            //順番号の作成
            AvsObject numberObj = new AvsObject();
            var numCoordinates = new ArrayList();

            // The page's rotation is passed so GetCoordinate swaps the box's width and height on
            // pages turned 90 or 270 degrees.
            int rotation = this.fileView.PdfPageViewCtrl.GetPageRotation(addInfo.PageNumber);
            numCoordinates = this.GetCoordinate(center, text, DrawObjType.Number, rotation);

            numberObj.Coordinates = numCoordinates;
            numberObj.Property.FontColor = 0xffffff;
            numberObj.Property.Text = text;
            numberObj.Property.FontSize = vm.PdfManager.AreaFontsize;
            numberObj.Property.FontName = Resources.PdfViewerNumberFontName;
            numberObj.Property.Color = -1;
            numberObj.Type = AvsObjectType.AVS_TYPE_TEXT;


            // The background ellipse takes the frame's color for border and fill at 0.7 opacity;
            // it is created before the number, so the number comes later in creation order and is
            // drawn over it.
            var backgroundObj = new AvsObject();
            var backCoordinates = new ArrayList();
            backCoordinates = this.GetCoordinate(center, numberObj.Property.Text, DrawObjType.Background, rotation);

            backgroundObj.Coordinates = backCoordinates;
            backgroundObj.Property.Color = frameObj.Property.Color;
            backgroundObj.Property.FillColor = frameObj.Property.Color;
            backgroundObj.Type = AvsObjectType.AVS_TYPE_ELLIPSE;
            backgroundObj.Property.Opacity = 0.7f;

            // CheckFixPosition returns true when the background cannot be kept inside the frame;
            // otherwise both objects are created at the centered position, and the shifted
            // coordinates it may compute are not used here.
            if (!this.CheckFixPosition(frameObj, backgroundObj, out setFormatCoordinates))
            {
                addInfo.BgAreaID = this.fileView.PdfPageViewCtrl.CreateObject(AvsSelectMode.AVS_SELECT_MODE_SEMI_ELLIPSE, addInfo.PageNumber, -1, backgroundObj);
                addInfo.NumberAreaID = this.fileView.PdfPageViewCtrl.CreateObject(AvsSelectMode.AVS_SELECT_MODE_SEMI_RECT, addInfo.PageNumber, -1, numberObj);

            }

        }

        /// <summary>
        /// One call per picked area while in link mode. Each call validates the pick with CanLink
        /// (false ends the call), draws a temporary label with the area's own preview number, and
        /// appends the area's OrderManagedNumber to LinkAreas. The call that brings LinkAreas to
        /// two entries completes the link and empties LinkAreas; otherwise it returns true and
        /// waits for the next pick.
        /// </summary>
        public bool AddLinkArea(string objId, int activePagenumber)
        {
            var pdfVM = WindowStateManager.PdfViewerViewModel;
            ArrayList linkAreas = new ArrayList();

            if (!this.CanLink(objId))
            {
                return false;
            }

            // The record is found by guide ID; CanLink has already rejected IDs that match no
            // area.
            var sa = pdfVM.PdfManager.AreaList.Find(x => x.GuideAreaID == objId);

            AvsObject linkObj = new AvsObject();
            string num = sa.PreviewNumber.ToString();
            ArrayList coordinates;

            var objInfo = this.fileView.PdfPageViewCtrl.GetObjectInfo(objId, -1);
            var center = this.GetCenterPosition(objInfo.Coordinates);

            //描画の位置設定
            var rotation = this.fileView.PdfPageViewCtrl.GetPageRotation(sa.PageNumber);
            // The temporary label is pushed 400 units off the frame center so it does not land on
            // the area number drawn there: Y − 400 at 0 degrees, Y + 400 at 180, X − 400 at 90 and
            // X + 400 for any other rotation.
            if (rotation == 0)
            {
                center.Y = center.Y - 400;
            }
            else if (rotation == 180)
            {
                center.Y = center.Y + 400;
            }
            else if (rotation == 90)
            {
                center.X = center.X - 400;
            }
            else
            {
                center.X = center.X + 400;
            }

            // Sized as an area number for the single preview number; once the pair is complete,
            // ModifyLinknumber deletes it and creates a Linknum-sized "low-high" label.
            coordinates = this.GetCoordinate(center, num, DrawObjType.Number, rotation);

            linkObj.Property.Text = num;
            linkObj.Coordinates = coordinates;
            linkObj.Property.FontColor = int.Parse(Resources.PdfViewerColorLinknumber, System.Globalization.NumberStyles.HexNumber);
            linkObj.Property.FontSize = pdfVM.PdfManager.AreaFontsize;
            linkObj.Property.FontName = Resources.PdfViewerNumberFontName;
            linkObj.Property.Color = -1;
            linkObj.Type = AvsObjectType.AVS_TYPE_TEXT;
            // Created on activePagenumber, the page passed by the caller, and its ID is stored on
            // the record at once so CancelLinkSetting or AddLinkNumArea can delete it.
            String numObjId = this.fileView.PdfPageViewCtrl.CreateObject(AvsSelectMode.AVS_SELECT_MODE_SEMI_RECT, activePagenumber, -1, linkObj);

            sa.LinknumAreaID = numObjId;
            pdfVM.PdfManager.LinkAreas.Add(sa.OrderManagedNumber);

            if (pdfVM.PdfManager.LinkAreas.Count == 2)
            {
                // AreaIDs are captured now because ChangeOrder below rewrites OrderManagedNumber
                // values, after which the numbers in LinkAreas may point at different areas.
                var linkA = pdfVM.PdfManager.AreaList.Find(x => x.OrderManagedNumber == (int)pdfVM.PdfManager.LinkAreas[0]);
                linkAreas.Add(linkA.AreaID);

                linkA = pdfVM.PdfManager.AreaList.Find(x => x.OrderManagedNumber == (int)pdfVM.PdfManager.LinkAreas[1]);
                linkAreas.Add(linkA.AreaID);

                // ChangeOrder reads positions from a separate copy and inserts into newList; with
                // two entries in LinkAreas it returns true, so AreaList is replaced, preview
                // numbers are recomputed and the current page's list is refreshed.
                List<PdfEditInfo> newList = new List<PdfEditInfo>(pdfVM.PdfManager.AreaList);
                //新しい
                var isChangeList = this.ChangeOrder(new List<PdfEditInfo>(pdfVM.PdfManager.AreaList), pdfVM.PdfManager.LinkAreas, newList);

                if (isChangeList)
                {
                    pdfVM.PdfManager.AreaList = newList;
                    this.ChangePreviewNumber();
                    pdfVM.PdfManager.UpdateAreaListOfNowPage();
                }

                var sa1 = pdfVM.PdfManager.AreaList.Find(x => x.AreaID == (int)linkAreas[0]);
                var sa2 = pdfVM.PdfManager.AreaList.Find(x => x.AreaID == (int)linkAreas[1]);
                // Each record now names the other's AreaID; GuideFrameMoveForeground, ChangeArea,
                // DeleteLink and CanMoveArea follow this field to reach the partner.
                sa1.LinkAreaID = sa2.AreaID;
                sa2.LinkAreaID = sa1.AreaID;

                // FrameTune aligns the two frames and recenters their numbers before the labels
                // are placed, so the placement below uses the adjusted frames.
                this.FrameTune(sa1, sa2);
                ArrayList linkNumAreas = new ArrayList();
                // The list holds the two AreaIDs in swapped order, since each LinkAreaID is the
                // other's AreaID; ModifyLinknumber looks both up by AreaID, so the order does not
                // matter.
                linkNumAreas.Add(sa1.LinkAreaID);
                linkNumAreas.Add(sa2.LinkAreaID);
                this.ModifyLinknumber(linkNumAreas);

                // Each label is then shifted inside its frame, or deleted with its ID cleared when
                // it cannot fit.
                this.LinkNumFixToWithinArea(sa1);

                this.LinkNumFixToWithinArea(sa2);

                this.AllGuideFrameMoveForeground();


                // LinkAreas is emptied so the next pick starts a new pair; DeleteOcrString then
                // runs without a prompt, clearing HTML data, IsCheckText and IsImported on both
                // areas.
                pdfVM.PdfManager.LinkAreas.Clear();

                this.DeleteOcrString(sa1, false);
                this.DeleteOcrString(sa2, false);
                this.ClearState();

            }


            return true;
        }

        /// <summary>
        /// Builds the "low-high" label for a linked area and returns the new object's ID, which the
        /// caller stores in LinknumAreaID. Returns an empty string with nothing created when no
        /// record has AreaID equal to selectArea.LinkAreaID, or when the ribbon is not in
        /// double-page mode. coordinates give the center the label is offset from, by the same
        /// 400-unit rule as AddLinkArea.
        /// </summary>
        public string AddLinkNumArea(PdfEditInfo selectArea, ArrayList coordinates)
        {
            var pdfVM = WindowStateManager.PdfViewerViewModel;

            string num = string.Empty;
            var area = pdfVM.PdfManager.AreaList.Find(x => x.AreaID == selectArea.LinkAreaID);
            string ids = string.Empty;

            if (area != null)
            {
                if (!WindowStateManager.PdfViewerRibbonViewModel.IsDoublePage)
                {
                    return string.Empty;
                }

                //リンクナンバーがすでにある場合消す
                if (selectArea.LinknumAreaID.Length > 0)
                {
                    // The previous label is deleted first so the area keeps one link-label object;
                    // an empty ID skips the delete.
                    ArrayList delIds = new ArrayList();
                    delIds.Add(selectArea.LinknumAreaID);
                    this.fileView.PdfPageViewCtrl.DeleteObjects(delIds);
                }

                // CreateLinkNumber orders the two preview numbers, so both areas of a pair show
                // the same text: 7 and 3 both give "3-7".
                num = this.CreateLinkNumber(selectArea, area);
                var center = this.GetCenterPosition(coordinates);
                var rotation = this.fileView.PdfPageViewCtrl.GetPageRotation(selectArea.PageNumber);
                if (rotation == 0)
                {
                    center.Y = center.Y - 400;
                }
                else if (rotation == 180)
                {
                    center.Y = center.Y + 400;
                }
                else if (rotation == 90)
                {
                    center.X = center.X - 400;
                }
                else
                {
                    center.X = center.X + 400;
                }

                // Sized as Linknum, 220 units per character by 400, so "3-7" gets a 660-wide box,
                // with the sides swapped on 90 and 270 degree pages.
                var setNear = this.GetCoordinate(center, num, DrawObjType.Linknum, rotation);
                AvsObject linknumObj = new AvsObject();

                linknumObj.Type = AvsObjectType.AVS_TYPE_TEXT;
                linknumObj.Coordinates = setNear;
                linknumObj.Property.Text = num;
                linknumObj.Property.FontColor = int.Parse(Resources.PdfViewerColorLinknumber, System.Globalization.NumberStyles.HexNumber);
                linknumObj.Property.FontSize = pdfVM.PdfManager.AreaFontsize;
                linknumObj.Property.FontName = Resources.PdfViewerNumberFontName;
                linknumObj.Property.Color = -1;
                ids = this.fileView.PdfPageViewCtrl.CreateObject(AvsSelectMode.AVS_SELECT_MODE_SEMI_RECT, selectArea.PageNumber, -1, linknumObj);
            }

            return ids;
        }

        /// <summary>
        /// Deletes only the label object; LinknumAreaID keeps its value, so the caller resets it.
        /// </summary>
        public void DeleteLinkNumArea(PdfEditInfo selectArea)
        {

            ArrayList deleteIds = new ArrayList();
            deleteIds.Add(selectArea.LinknumAreaID);
            this.fileView.PdfPageViewCtrl.DeleteObjects(deleteIds);
        }

        /// <summary>
        /// Accepts an object only when both sides of its points' bounding box reach 400 units;
        /// points (100,100) and (450,600) give width 350 and return false.
        /// </summary>
        public bool CheckMinimumSize(AvsObject obj)
        {
            var r = this.GetRectangle(obj.Type, obj.Coordinates);
            var co = obj.Coordinates;


            if (Math.Abs(r.Width) < MIN_WIDTH)
            {
                return false;
            }

            if (Math.Abs(r.Height) < MIN_HEIGHT)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Recreates every area's guide with MoveForward so guides lie above the other drawn
        /// objects. The guide GetActiveObject reports on the current page is skipped in the loop
        /// and recreated last, and ActiveObjectID moves to its new ID. Replaced guides are only
        /// reset to state 0 and queued in DeleteList; DeleteObject removes them.
        /// </summary>
        public void AllGuideFrameMoveForeground()
        {
            var vm = WindowStateManager.PdfViewerViewModel;
            var winDeleteObjIDs = new ArrayList();

            int activeIndex = -1;

            //最前面にする
            AvsObject obj = this.GetActiveObject();
            List<PdfEditInfo> areaList = vm.PdfManager.AreaList;

            // Non-active guides are recreated in AreaList order, so a later area's guide comes
            // after an earlier one's.
            for (int i = 0; i < areaList.Count; i++)
            {
                if (obj != null && obj.Id == areaList[i].GuideAreaID)
                {
                    activeIndex = i;
                    continue;
                }
                this.MoveForward(areaList[i]);
            }

            //選択中の枠があったらそこを前面に持っていく
            if (activeIndex > -1)
            {
                // MoveForward gives the active area a new guide ID, so FileView.ActiveObjectID has
                // to be moved to it.
                this.MoveForward(areaList[activeIndex]);
                this.fileView.ActiveObjectID = areaList[activeIndex].GuideAreaID;
            }
        }

        /// <summary>
        /// Brings sa's guide, and its partner's when linked, to the front. With isMove the new
        /// guide copies the current guide's geometry; otherwise it copies the frame. ActiveObjectID
        /// ends on sa's new guide.
        /// </summary>
        public void GuideFrameMoveForeground(bool isMove, PdfEditInfo sa)
        {
            var pdfVM = WindowStateManager.PdfViewerViewModel;
            
            if (isMove)
            {
                this.MoveForwardForMove(sa);
            }

            if (!isMove)
            {
                this.MoveForward(sa);
            }

            if (sa.LinkAreaID > 0)
            {
                var linkArea = pdfVM.PdfManager.AreaList.Find(x => x.AreaID == sa.LinkAreaID);
                if (isMove)
                {
                    this.MoveForwardForMove(linkArea);
                }

                if (!isMove)
                {
                    this.MoveForward(linkArea);
                }
            }

            this.fileView.ActiveObjectID = sa.GuideAreaID;

        }
        /// <summary>
        /// Replaces an area's guide with a new one created from the frame's type and coordinates
        /// and carrying the old guide's state; the record and PdfManager get the new ID, and the
        /// old guide object stays until DeleteObject runs.
        /// </summary>
        public void MoveForward(PdfEditInfo area)
        {
            var vm = WindowStateManager.PdfViewerViewModel;
            String newGuideAreaId = string.Empty;
            AvsObject state = new AvsObject();
            AvsObject currentObj = this.fileView.PdfPageViewCtrl.GetObjectInfo(area.GuideAreaID, -1);
            AvsObject frameObj = this.fileView.PdfPageViewCtrl.GetObjectInfo(area.FrameAreaID, -1);
            // The old ID is queued and every ID in DeleteList is set to state 0, so replaced
            // guides do not stay active beside the new one that inherits their state.
            vm.PdfManager.DeleteList.Add(area.GuideAreaID);
            state.State = 0;
            this.fileView.PdfPageViewCtrl.ModifyObjects(vm.PdfManager.DeleteList, (int)AvsModifyPropMask.AVS_MODIFY_PROP_STATE, state);
            newGuideAreaId = this.AddGuideArea(frameObj, area, currentObj.State);
            area.GuideAreaID = newGuideAreaId;
            vm.PdfManager.UpdateArea(area, false);
        }

        /// <summary>
        /// Same as MoveForward except the new guide copies the current guide's type and coordinates
        /// instead of the frame's, so a guide whose geometry differs from its frame keeps that
        /// geometry.
        /// </summary>
        public void MoveForwardForMove(PdfEditInfo area)
        {
            var vm = WindowStateManager.PdfViewerViewModel;
            String newGuideAreaId = string.Empty;
            AvsObject state = new AvsObject();
            AvsObject currentObj = this.fileView.PdfPageViewCtrl.GetObjectInfo(area.GuideAreaID, -1);
            vm.PdfManager.DeleteList.Add(area.GuideAreaID);
            state.State = 0;
            this.fileView.PdfPageViewCtrl.ModifyObjects(vm.PdfManager.DeleteList, (int)AvsModifyPropMask.AVS_MODIFY_PROP_STATE, state);
            newGuideAreaId = this.AddGuideArea(currentObj, area, currentObj.State);
            area.GuideAreaID = newGuideAreaId;
            vm.PdfManager.UpdateArea(area, false);
        }

        /// <summary>
        /// Sets state 3 on one object without touching others; callers that need a single selection
        /// clear the others first.
        /// </summary>
        public void SelectArea(string avsObjID)
        {
            ArrayList selectIds = new ArrayList();
            AvsObject areaObj = new AvsObject();
            selectIds.Add(avsObjID);
            areaObj.State = 3;
            this.fileView.PdfPageViewCtrl.ModifyObjects(selectIds, (int)AvsModifyPropMask.AVS_MODIFY_PROP_STATE, areaObj);
        }

        /// <summary>
        /// Keeps a link label inside its area's frame. Nothing happens when sa is null, has no
        /// label, or its frame returns no info. CheckFixPosition true means the label cannot fit:
        /// it is deleted and LinknumAreaID cleared. Otherwise a non-empty coordinate list means the
        /// label was shifted and it is moved; an empty list means it already fits.
        /// </summary>
        public void LinkNumFixToWithinArea(PdfEditInfo sa)
        {
            var vm = WindowStateManager.PdfViewerViewModel;
            ArrayList deleteObjId = new ArrayList();

            if (sa != null && sa.LinknumAreaID.Length > 0)
            {
                var file = this.fileView.PdfPageViewCtrl;
                ArrayList newSetPosition;
                var area = file.GetObjectInfo(sa.FrameAreaID, -1);
                var num = file.GetObjectInfo(sa.LinknumAreaID, -1);

                if (area != null)
                {

                    // Example: frame (0,0)-(1000,1000) and label (-100,-50)-(120,350): only the
                    // first point is outside, so the label shifts right 101 and down 51 to
                    // (1,1)-(221,401), which fits, and the label is moved there.
                    if (this.CheckFixPosition(area, num, out newSetPosition))
                    {
                        deleteObjId.Add(sa.LinknumAreaID);
                        this.fileView.PdfPageViewCtrl.DeleteObjects(deleteObjId);
                        sa.LinknumAreaID = string.Empty;
                        return;
                    }

                    if (newSetPosition.Count > 0)
                    {
                        num.Coordinates = newSetPosition;
                        deleteObjId.Add(sa.LinknumAreaID);
                        file.ModifyObjects(deleteObjId, (int)AvsModifyPropMask.AVS_MODIFY_PROP_COORD, num);
                    }


                }
            }
        }

        /// <summary>
        /// Redraws number objects for records whose displayed text no longer matches PreviewNumber.
        /// The text is rewritten and both number and background are resized around the frame
        /// center, since box sizes follow digit count: going from 9 to 10 widens the number box
        /// from 220 to 440 and the background from 400×400 to 500×500. Records with no number
        /// object are skipped.
        /// </summary>
        public void ChangeDisplyNumber(List<PdfEditInfo> newList)
        {
            var vm = WindowStateManager.PdfViewerViewModel;

            for (int i = 0; i < newList.Count; i++)
            {
                var frameObj = this.fileView.PdfPageViewCtrl.GetObjectInfo(newList[i].FrameAreaID, -1);
                var numObj = this.fileView.PdfPageViewCtrl.GetObjectInfo(newList[i].NumberAreaID, -1);
                var bgObj = this.fileView.PdfPageViewCtrl.GetObjectInfo(newList[i].BgAreaID, -1);

                if (numObj != null)
                {
                    int number = newList[i].PreviewNumber;
                    // Records whose text already matches skip everything below, including the
                    // OrderManagedNumber update.
                    if (number.ToString() != numObj.Property.Text)
                    {

                        var coordinates = new ArrayList();
                        var ids = new ArrayList();

                        int idNum = newList[i].PreviewNumber;
                        var center = this.GetCenterPosition(frameObj.Coordinates);
                        var rotation = this.fileView.PdfPageViewCtrl.GetPageRotation(newList[i].PageNumber);

                        coordinates = this.GetCoordinate(center, idNum.ToString(), DrawObjType.Number, rotation);

                        numObj.Property.Text = idNum.ToString();
                        numObj.Coordinates = coordinates;
                        // OrderManagedNumber is set from the record's position in newList, so the
                        // fifth record gets 5.
                        newList[i].OrderManagedNumber = i + 1;
                        ids.Add(numObj.Id);
                        this.fileView.PdfPageViewCtrl.ModifyObjects(ids, (int)AvsModifyPropMask.AVS_MODIFY_PROP_TEXT | (int)AvsModifyPropMask.AVS_MODIFY_PROP_COORD, numObj);

                        coordinates = this.GetCoordinate(center, idNum.ToString(), DrawObjType.Background, rotation);

                        bgObj.Coordinates = coordinates;
                        ids.Clear();
                        ids.Add(bgObj.Id);
                        this.fileView.PdfPageViewCtrl.ModifyObjects(ids, (int)AvsModifyPropMask.AVS_MODIFY_PROP_COORD, bgObj);

                        //リンク番号の修正
                        if (newList[i].LinkAreaID > 0)
                        {
                            var ss = new ArrayList();
                            ss.Add(newList[i].AreaID);
                            ss.Add(newList[i].LinkAreaID);
                            // A linked record's labels are rebuilt at both ends, since the label
                            // text contains this preview number, and then fitted into their
                            // frames.
                            this.ModifyLinknumber(ss);

                            var lnum = vm.PdfManager.AreaList.Find(x => x.AreaID == newList[i].AreaID);
                            var rnum = vm.PdfManager.AreaList.Find(x => x.AreaID == newList[i].LinkAreaID);
                            this.LinkNumFixToWithinArea(lnum);
                            this.LinkNumFixToWithinArea(rnum);

                        }
                    }

                }
            }
        }

        /// <summary>
        /// Undoes an unfinished link, only when LinkAreas holds a pick: deletes the first pick's
        /// temporary label, sets LinkAreaID to -1 and clears LinknumAreaID (the values DeleteLink
        /// also writes), empties LinkAreas, leaves link mode and calls RevertSelectMode on the
        /// window.
        /// </summary>
        public void CancelLinkSetting()
        {
            var pdfVM = WindowStateManager.PdfViewerViewModel;


            if (pdfVM.PdfManager.LinkAreas.Count > 0)
            {
                var sa = pdfVM.PdfManager.AreaList.Find(x => x.OrderManagedNumber == (int)pdfVM.PdfManager.LinkAreas[0]);

                var deleteLinkNumID = new ArrayList();
                deleteLinkNumID.Add(sa.LinknumAreaID);
                this.fileView.PdfPageViewCtrl.DeleteObjects(deleteLinkNumID);

                sa.LinkAreaID = -1;
                sa.LinknumAreaID = string.Empty;
                pdfVM.PdfManager.UpdateArea(sa, false);

                pdfVM.PdfManager.LinkAreas.Clear();
                this.fileView.IsLinkMode = false;
                FileView.RevertSelectMode();
            }

        }

        /// <summary>
        /// Decides whether a keyboard move of the area with guide objId is allowed; unlinked areas
        /// can always move. Linked areas never move left or right. Up and down are checked only
        /// when this page is taller than its partner page: the step must not take the guide's top
        /// above HeightDifference or its bottom below page height minus HeightDifference.
        /// </summary>
        public bool CanMoveArea(string objId, int keyChar)
        {

            var vm = WindowStateManager.PdfViewerViewModel;
            var canMove = true;
            var area = vm.PdfManager.AreaList.Find(x => x.GuideAreaID == objId);

            if (area.LinkAreaID > 0)
            {
                if (keyChar == KeyInterop.VirtualKeyFromKey(Key.Left)
                    || keyChar == KeyInterop.VirtualKeyFromKey(Key.Right))
                {
                    return false;
                }

                // Step size: at 150% zoom without Ctrl, 60 / 1.5 = 40 units; with Ctrl, 15 / 1.5 =
                // 10. Ctrl is read from the keyboard state at call time.
                float zoom = this.fileView.PdfPageViewCtrl.ZoomRatio;
                float moveNum = 0;
                if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    moveNum = (float)KEY_MOVING_DISTANCE_S / (zoom / 100f);
                }
                else
                {
                    moveNum = (float)KEY_MOVING_DISTANCE_L / (zoom / 100f);
                }
                // Built for the area's page; Pageheight, Otherpageheight and HeightDifference from
                // it set the limits below.
                PdfViewerDoublePageInfo pageInfo = new PdfViewerDoublePageInfo(area.PageNumber);
                if (pageInfo.Pageheight > pageInfo.Otherpageheight)
                {
                    if (keyChar == KeyInterop.VirtualKeyFromKey(Key.Up))
                    {
                        // Coordinates[0] is taken as the guide's top and Coordinates[1] as its
                        // bottom. Example: top at 130, step 40 and HeightDifference 100 give 90,
                        // less than 100, so Up is refused.
                        if (((Point)this.fileView.PdfPageViewCtrl.GetObjectInfo(area.GuideAreaID, -1).Coordinates[0]).Y - moveNum < pageInfo.HeightDifference)
                        {
                            return false;
                        }
                    }
                    else if (keyChar == KeyInterop.VirtualKeyFromKey(Key.Down))
                    {
                        if (((Point)this.fileView.PdfPageViewCtrl.GetObjectInfo(area.GuideAreaID, -1).Coordinates[1]).Y + moveNum > pageInfo.Pageheight - pageInfo.HeightDifference)
                        {
                            return false;
                        }
                    }
                }
            }

            return canMove;
        }

        /// <summary>
        /// Unlinks the area whose guide is objId and its partner; does nothing when no record
        /// matches or it is not linked. OCR data is cleared on both, both records are saved with
        /// UpdateArea(…, true), both label objects are deleted in one call, and the link fields are
        /// reset.
        /// </summary>
        public void DeleteLink(string objId)
        {
            var vm = WindowStateManager.PdfViewerViewModel;

            PdfEditInfo linkMoto = vm.PdfManager.AreaList.Find(x => x.GuideAreaID == objId);

            if (linkMoto != null && linkMoto.LinkAreaID > 0)
            {

                var linkSaki = vm.PdfManager.AreaList.Find(x => x.AreaID == linkMoto.LinkAreaID);

                // With isMessage false DeleteOcrString shows no prompt.
                if (!this.DeleteOcrString(linkMoto, false))
                {
                    return;
                }

                vm.PdfManager.UpdateArea(linkMoto, true);


                this.DeleteOcrString(linkSaki, false);
                vm.PdfManager.UpdateArea(linkSaki, true);

                ArrayList linkNumIds = new ArrayList();
                linkNumIds.Add(linkMoto.LinknumAreaID);
                linkNumIds.Add(linkSaki.LinknumAreaID);
                this.fileView.PdfPageViewCtrl.DeleteObjects(linkNumIds);

                // -1 and an empty ID mark an unlinked record; other methods here test LinkAreaID >
                // 0 to find a link.
                linkMoto.LinkAreaID = -1;
                linkSaki.LinkAreaID = -1;
                linkMoto.LinknumAreaID = string.Empty;
                linkSaki.LinknumAreaID = string.Empty;
                this.ClearState();
            }

        }

        /// <summary>
        /// Changes the type of the area whose guide is activeObjID and, when linked, of its
        /// partner. Frames and backgrounds are recolored even when the type stays the same, and the
        /// import list then selects the area's row.
        /// </summary>
        public void ChangeArea(PdfAreaTypeEnum areType, string activeObjID)
        {
            var vm = WindowStateManager.PdfViewerViewModel;
            var fileViewModel = WindowStateManager.FileViewWindowViewModel;
            var selectArea = vm.PdfManager.AreaList.Find(x => x.GuideAreaID == activeObjID);

            if (selectArea != null)
            {
                //ヘッダー、本文間の変更の場合は削除しない
                if ((areType == PdfAreaTypeEnum.Header && selectArea.AreaType == PdfAreaTypeEnum.Text)
                    || (areType == PdfAreaTypeEnum.Text && selectArea.AreaType == PdfAreaTypeEnum.Header))
                {
                    // A switch between Header and Text keeps the OCR HTML and only resets
                    // IsImported.
                    selectArea.IsImported = false;
                }
                else if (areType != selectArea.AreaType)
                {
                    // Any other real change clears OCR data with a prompt for the selected area;
                    // an answer other than Yes leaves type, colors and the partner unchanged.
                    if (!fileViewModel.DeleteOcrString(selectArea, true))
                    {
                        return;
                    }
                }

                // The color is computed once and applied to the partner too, so both ends of a
                // link share it; the partner's OCR data is cleared without a prompt.
                var color = this.GetFrameColor(areType);

                //Areaタイプの変更
                this.ChangeAreaType(selectArea, color);

                selectArea.AreaType = areType;
                vm.PdfManager.UpdateArea(selectArea, true);

                //リンクがあれば、リンク先も変更する
                if (selectArea.LinkAreaID > 0)
                {
                    var setArea = vm.PdfManager.AreaList.Find(x => x.AreaID == selectArea.LinkAreaID);

                    if ((areType == PdfAreaTypeEnum.Header && setArea.AreaType == PdfAreaTypeEnum.Text)
                        || (areType == PdfAreaTypeEnum.Text && setArea.AreaType == PdfAreaTypeEnum.Header))
                    {
                        setArea.IsImported = false;
                    }
                    else if (areType != setArea.AreaType)
                    {
                        fileViewModel.DeleteOcrString(setArea, false);
                    }

                    this.ChangeAreaType(setArea, color);

                    setArea.AreaType = areType;
                    vm.PdfManager.UpdateArea(setArea, true);
                }

                // Selects the import-list row at PreviewNumber − 1, so preview number 3 selects
                // index 2.
                WindowStateManager.ImportAreaListWindowViewModel.AreaListView.importAreaList.SelectedIndex = selectArea.PreviewNumber - 1;

            }

            // Runs even when no area matched, so WPF re-queries command CanExecute states.
            CommandManager.InvalidateRequerySuggested();

        }

        /// <summary>
        /// Clears OCR results of an area. With no HTML data only IsImported is reset and true is
        /// returned. With HTML data, the user is asked only when isMessage is true and the area is
        /// not an Image area; any answer other than Yes returns false and changes nothing.
        /// Otherwise HTML, IsCheckText and IsImported are cleared.
        /// </summary>
        public bool DeleteOcrString(PdfEditInfo sa, bool isMessage)
        {
            var vm = WindowStateManager.PdfViewerViewModel;

            bool isDelete = true;
            if (sa.HtmlData.Length == 0)
            {
                if (sa.IsImported)
                {
                    sa.IsImported = false;
                }
            }
            else if (sa.HtmlData.Length > 0)
            {
                if (isMessage && sa.AreaType != PdfAreaTypeEnum.Image && 
                    MessageManager.QuestionYesNo(Resources.PdfViewerInfoMessageRemoveHtmlData) != MessageBoxResult.Yes)
                {
                    isDelete = false;
                }


                if (isDelete)
                {
                    sa.HtmlData = string.Empty;
                    sa.IsCheckText = false;
                    sa.IsImported = false;
                    // The partner's OCR fields are cleared in the same step, found by AreaID; a
                    // missing partner is skipped.
                    if (sa.LinkAreaID > 0)
                    {
                        var linkSakiSa = vm.PdfManager.AreaList.Find(x => x.AreaID == sa.LinkAreaID);
                        if (linkSakiSa != null)
                        {
                            linkSakiSa.HtmlData = string.Empty;
                            linkSakiSa.IsCheckText = false;
                            linkSakiSa.IsImported = false;
                        }
                    }
                }
            }

            return isDelete;
        }

        /// <summary>
        /// 指定したサイズの矩形座標を計算
        /// </summary>
        /// <param name="center">座標</param>
        /// <param name="numText">番号</param>
        /// <param name="drawObj">描画するオブジェクト</param>
        /// <returns></returns>
        public ArrayList GetCoordinate(Point center, string numText, DrawObjType drawObj, int rotation)
        {
            var vm = WindowStateManager.PdfViewerViewModel;
            double width = 0;
            double heigh = 0;
            ArrayList coordinates = new ArrayList();

            // Area numbers are 320 high and 220, 440, 680 or 900 wide for 1, 2, 3 or more
            // characters.
            if (drawObj == DrawObjType.Number)//順番号
            {
                if (numText.Length == 1)
                {
                    width = 220;
                    heigh = 320;
                }
                else if (numText.Length == 2)
                {
                    width = 440;
                    heigh = 320;
                }
                else if (numText.Length == 3)
                {
                    width = 680;
                    heigh = 320;
                }
                else
                {
                    width = 900;
                    heigh = 320;
                }

                // Pages at 90 or 270 degrees swap width and height. The two points returned are
                // top-left and bottom-right around center, truncated to int: center (1000,2000),
                // text "12" and rotation 90 give a 320×440 box, (840,1780) and (1160,2220).
                if (rotation == 90 || rotation == 270)
                {
                    var h = width;
                    width = heigh;
                    heigh = h;
                }
                coordinates.Add(new Point((int)(center.X - width * 0.5), (int)(center.Y - heigh * 0.5)));//左上座標
                coordinates.Add(new Point((int)(center.X + width * 0.5), (int)(center.Y + heigh * 0.5)));//右下座標

            }
            else if (drawObj == DrawObjType.Background)//背景
            {
                // Backgrounds are 400×400, 500×500, 750×500 or 1200×500 for 1, 2, 3 or more
                // characters, so each is larger than the number box of the same length.
                if (numText.Length == 1)
                {
                    width = 400;
                    heigh = 400;
                }
                else if (numText.Length == 2)
                {
                    width = 500;
                    heigh = 500;
                }
                else if (numText.Length == 3)
                {
                    width = 750;
                    heigh = 500;
                }
                else
                {
                    width = 1200;
                    heigh = 500;
                }
                if (rotation == 90 || rotation == 270)
                {
                    var h = width;
                    width = heigh;
                    heigh = h;
                }

                coordinates.Add(new Point((int)(center.X - width * 0.5), (int)(center.Y - heigh * 0.5)));//左上座標
                coordinates.Add(new Point((int)(center.X + width * 0.5), (int)(center.Y + heigh * 0.5)));//右下座標

            }
            else if (drawObj == DrawObjType.Linknum)
            {
                // Link labels grow 220 per character at a fixed height of 400, so "10-12" is 1100
                // wide.
                width = 220 * numText.Length;
                heigh = 400;

                if (rotation == 90 || rotation == 270)
                {
                    var h = width;
                    width = heigh;
                    heigh = h;
                }

                coordinates.Add(new Point((int)(center.X - width * 0.5), (int)(center.Y - heigh * 0.5)));//左上座標
                coordinates.Add(new Point((int)(center.X + width * 0.5), (int)(center.Y + heigh * 0.5)));//右下座標
            }
            else//順序番号リスト用
            {
                // Any other type, such as OrderSettingNumber, grows 480 per character at 750 high,
                // so "12" is 960×750.
                width = 480 * numText.Length;
                heigh = 750;

                if (rotation == 90 || rotation == 270)
                {
                    var h = width;
                    width = heigh;
                    heigh = h;
                }

                coordinates.Add(new Point((int)(center.X - width * 0.5), (int)(center.Y - heigh * 0.5)));//左上座標
                coordinates.Add(new Point((int)(center.X + width * 0.5), (int)(center.Y + heigh * 0.5)));//右下座標
            }

            return coordinates;
        }

        /// <summary>
        /// 最大最小を含む矩形サイズを算出する
        /// </summary>
        /// <param name="objType">オブジェクトタイプ</param>
        /// <param name="coordinate">オブジェクト座標</param>
        /// <returns></returns>
        public Rectangle GetRectangle(AvsObjectType objType, ArrayList coordinate)
        {
            // Bounding box of all points; objType is not consulted, so ellipses and polygons get
            // the box of their stored points. Points (300,50), (100,400) and (250,600) give X 100,
            // Y 50, width 200, height 550. A list with no points throws.
            int minX = 0;
            int minY = 0;
            int maxX = 0;
            int maxY = 0;

            //最小最大取得
            minX = ((Point)coordinate[0]).X;
            minY = ((Point)coordinate[0]).Y;
            maxX = ((Point)coordinate[0]).X;
            maxY = ((Point)coordinate[0]).Y;

            for (int i = 0; i < coordinate.Count; i++)
            {
                if (minX > ((Point)coordinate[i]).X)
                {
                    minX = ((Point)coordinate[i]).X;
                }

                if (minY > ((Point)coordinate[i]).Y)
                {
                    minY = ((Point)coordinate[i]).Y;
                }

                if (maxX < ((Point)coordinate[i]).X)
                {
                    maxX = ((Point)coordinate[i]).X;
                }

                if (maxY < ((Point)coordinate[i]).Y)
                {
                    maxY = ((Point)coordinate[i]).Y;
                }
            }

            return new Rectangle(minX, minY, maxX - minX, maxY - minY);

        }

        /// <summary>
        /// Center of the points' bounding box, truncated: (100,200) and (401,600) give (250,400).
        /// </summary>
        public Point GetCenterPosition(ArrayList coordinate)
        {
            //四角形は中心とする
            double minX = ((Point)coordinate[0]).X;
            double minY = ((Point)coordinate[0]).Y;
            double maxX = 0;
            double maxY = 0;

            foreach (Point c in coordinate)
            {
                if (minX > c.X)
                {
                    minX = c.X;
                }
                if (minY > c.Y)
                {
                    minY = c.Y;
                }
                if (maxX < c.X)
                {
                    maxX = c.X;
                }
                if (maxY < c.Y)
                {
                    maxY = c.Y;
                }
            }
            return new Point((int)(minX + (maxX - minX) / 2), (int)(minY + (maxY - minY) / 2));
        }

        /// <summary>
        /// Joins the two preview numbers low to high with "-", so both ends of a pair get the same
        /// text; equal numbers give "4-4".
        /// </summary>
        public string CreateLinkNumber(PdfEditInfo sa1, PdfEditInfo sa2)
        {
            string linkNo = string.Empty;
            string num1 = string.Empty;
            string num2 = string.Empty;

            if (sa1.PreviewNumber < sa2.PreviewNumber)
            {
                num1 = sa1.PreviewNumber.ToString();
                num2 = sa2.PreviewNumber.ToString();
            }
            else
            {
                num1 = sa2.PreviewNumber.ToString();
                num2 = sa1.PreviewNumber.ToString();
            }

            return num1 + "-" + num2;
        }

        /// <summary>
        /// リンクナンバーの位置が領域からはみ出していないか確認とはみ出したの場合の描画座標
        /// </summary>
        /// <param name="areaObj"></param>
        /// <param name="linkNumObj"></param>
        /// <returns></returns>
        public bool CheckFixPosition(AvsObject areaObj, AvsObject linkNumObj, out ArrayList newCoordinaties)
        {
            // Overflow code from CheckAreaOverflow: for 0 the label fits and false is returned
            // with an empty list; for 3 both corners are outside and true is returned. For 1 the
            // label shifts right and down by its gap to the frame's first point plus 1; for 2 it
            // shifts left and up by its overshoot past the frame's second point plus 1. A shifted
            // label that still overflows also returns true.
            var chengeDirec = 0;
            var shiftX = 0;
            var shiftY = 0;
            var isDelete = false;
            newCoordinaties = new ArrayList();
            var rc = this.GetRectangle(areaObj.Type, areaObj.Coordinates);
            chengeDirec = this.CheckAreaOverflow(rc, linkNumObj.Coordinates);

            if (chengeDirec == 3) // 両方の座標が範囲外
            {
                isDelete = true;

            }
            else if (chengeDirec == 1)
            {
                if (((Point)areaObj.Coordinates[0]).X > ((Point)linkNumObj.Coordinates[0]).X)
                {
                    //画面の右側方向にずらす
                    shiftX = ((Point)areaObj.Coordinates[0]).X - ((Point)linkNumObj.Coordinates[0]).X;
                }
                if (((Point)areaObj.Coordinates[0]).Y > ((Point)linkNumObj.Coordinates[0]).Y)
                {
                    //画面の下方向にずらす
                    shiftY = ((Point)areaObj.Coordinates[0]).Y - ((Point)linkNumObj.Coordinates[0]).Y;
                }
                newCoordinaties.Add(new Point(((Point)linkNumObj.Coordinates[0]).X + (shiftX + 1), ((Point)linkNumObj.Coordinates[0]).Y + (shiftY + 1)));
                newCoordinaties.Add(new Point(((Point)linkNumObj.Coordinates[1]).X + (shiftX + 1), ((Point)linkNumObj.Coordinates[1]).Y + (shiftY + 1)));

                chengeDirec = this.CheckAreaOverflow(rc, newCoordinaties);

                if (chengeDirec != 0)
                {
                    isDelete = true;
                }
            }
            else if (chengeDirec == 2)
            {
                // Example: frame (0,0)-(1000,1000) and label (900,800)-(1120,1200) overflow with
                // code 2; the label shifts 121 left and 201 up to (779,599)-(999,999), which fits,
                // so false is returned with those points.
                if (((Point)areaObj.Coordinates[1]).X < ((Point)linkNumObj.Coordinates[1]).X)
                {
                    //画面の左側方向にずらす
                    shiftX = ((Point)linkNumObj.Coordinates[1]).X - ((Point)areaObj.Coordinates[1]).X;
                }

                if (((Point)areaObj.Coordinates[1]).Y < ((Point)linkNumObj.Coordinates[1]).Y)
                {
                    //画面の上方向にずらす
                    shiftY = ((Point)linkNumObj.Coordinates[1]).Y - ((Point)areaObj.Coordinates[1]).Y;
                }
                newCoordinaties.Add(new Point(((Point)linkNumObj.Coordinates[0]).X - (shiftX + 1), ((Point)linkNumObj.Coordinates[0]).Y - (shiftY + 1)));
                newCoordinaties.Add(new Point(((Point)linkNumObj.Coordinates[1]).X - (shiftX + 1), ((Point)linkNumObj.Coordinates[1]).Y - (shiftY + 1)));
                chengeDirec = this.CheckAreaOverflow(rc, newCoordinaties);

                if (chengeDirec != 0)
                {
                    isDelete = true;
                }
            }

            return isDelete;

        }

        /// <summary>
        /// Draws or updates one order-setting label per OrderList entry. A new label is bold, font
        /// size 40, placed 600 units from its area's frame center on the side chosen by page
        /// rotation, opposite to the link label's 400-unit offset, and its ID is stored on the
        /// entry. An existing label is resized around its current center with new text and font
        /// color; selected entries get a different font color.
        /// </summary>
        public void DrawOrderingNumber()
        {
            var pdfVM = WindowStateManager.PdfViewerViewModel;
            var fileViewVM = WindowStateManager.FileViewWindowViewModel;
            var deleteObjIDs = new ArrayList();
            foreach (OrderSettingDialogViewModel.OrderSettingInfo sa in pdfVM.PdfManager.OrderList)
            {
                // An empty ObjectID marks an entry whose label has not been drawn yet.
                if (sa.ObjectID == string.Empty)
                {
                    AvsObject areaObj = this.fileView.PdfPageViewCtrl.GetObjectInfo(sa.SelectArea.FrameAreaID, -1);
                    Point center = this.GetCenterPosition(areaObj.Coordinates);
                    var rotation = this.fileView.PdfPageViewCtrl.GetPageRotation(sa.SelectArea.PageNumber);

                    if (rotation == 0)
                    {
                        center.Y = center.Y + 600;
                    }
                    else if (rotation == 180)
                    {
                        center.Y = center.Y - 600;
                    }
                    else if (rotation == 90)
                    {
                        center.X = center.X + 600;
                    }
                    else
                    {
                        center.X = center.X - 600;
                    }


                    ArrayList setNumCoordinate = new ArrayList();
                    setNumCoordinate = this.GetCoordinate(center, sa.PreviewSettingNumber.ToString(), DrawObjType.OrderSettingNumber, rotation);
                    AvsObject numberObj = new AvsObject();
                    numberObj.Coordinates = setNumCoordinate;
                    if (sa.IsSelect)
                    {
                        numberObj.Property.FontColor = 0xff00ff;
                    }
                    else
                    {
                        numberObj.Property.FontColor = 0xffffff;
                    }

                    numberObj.Property.Text = sa.PreviewSettingNumber.ToString();
                    numberObj.Property.FontSize = 40;
                    numberObj.Property.FontStyle = (int)AvsFontStyle.AVS_FS_BOLD;
                    numberObj.Property.FontName = Resources.PdfViewerNumberFontName;
                    numberObj.Property.Color = 0x00ff00;//緑
                    numberObj.Property.FillColor = 0x00ff00;//緑
                    numberObj.Type = AvsObjectType.AVS_TYPE_TEXT;
                    // The stored ID sends the next call for this entry to the update branch.
                    sa.ObjectID = this.fileView.PdfPageViewCtrl.CreateObject(AvsSelectMode.AVS_SELECT_MODE_SEMI_RECT, sa.SelectArea.PageNumber, -1, numberObj);

                }
                else
                {
                    //順番号変更
                    AvsObject numObj = this.fileView.PdfPageViewCtrl.GetObjectInfo(sa.ObjectID, -1);
                    // Resized around the label's own center, so it stays in place when its digit
                    // count changes.
                    Point center = this.GetCenterPosition(numObj.Coordinates);
                    var setNumCoordinate = new ArrayList();
                    var rotation = this.fileView.PdfPageViewCtrl.GetPageRotation(sa.SelectArea.PageNumber);
                    setNumCoordinate = this.GetCoordinate(center, sa.PreviewSettingNumber.ToString(), DrawObjType.OrderSettingNumber, rotation);
                    numObj.Coordinates = setNumCoordinate;
                    if (sa.IsSelect)
                    {
                        numObj.Property.FontColor = 0xff00ff;
                    }
                    else
                    {
                        numObj.Property.FontColor = 0xffffff;
                    }
                    numObj.Property.Text = sa.PreviewSettingNumber.ToString();
                    deleteObjIDs.Clear();
                    deleteObjIDs.Add(numObj.Id);
                    // Every property bit is written from numObj, which holds the values read back
                    // from the control plus the new text, coordinates and font color.
                    fileView.PdfPageViewCtrl.ModifyObjects(deleteObjIDs, (int)AvsModifyPropMask.All, numObj);

                }
            }
        }
        
        /// <summary>
        /// PdfManager's page number is set before the control moves, so both name the same page
        /// afterwards.
        /// </summary>
        public void GotoPage(int page)
        {
            var pdfVM = WindowStateManager.PdfViewerViewModel;
            pdfVM.PdfManager.PageNumber = page;
            this.fileView.PdfPageViewCtrl.GotoPage(page);
        }


        /// <summary>
        /// Enters link mode for the selected area, only when the active guide belongs to an area
        /// and link mode is off. A fresh LinkAreas list is created, the active area goes to
        /// AddLinkArea as the first pick, and the control switches to keep-select mode. Exceptions
        /// are logged and shown instead of propagating.
        /// </summary>
        public void LinkSetting()
        {
            var vm = WindowStateManager.PdfViewerViewModel;
            try
            {
                if (vm.PdfManager.AreaList.Find(x => x.GuideAreaID == this.FileView.ActiveObjectID) != null)
                {
                    if (!this.FileView.IsLinkMode)
                    {
                        this.FileView.IsLinkMode = true;
                        vm.PdfManager.LinkAreas = new ArrayList();
                        this.AddLinkArea(this.FileView.ActiveObjectID, vm.PdfManager.PageNumber);
                        // IsLinkMode is set before AddLinkArea, which can turn it off again
                        // through CanLink when the first pick is rejected; the select mode is
                        // switched either way.
                        this.FileView.SetSelectMode(AvsSelectMode.AVS_SELECT_MODE_KEEP_SELECT);

                    }

                }

            }
            catch (Exception ex)
            {
                CommonFunctions.WriteLog(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }


        }

        /// <summary>
        /// Unlinks the area of the active guide when an ID is set; errors are logged and shown.
        /// </summary>
        public void LinkRelease()
        {
            var vm = WindowStateManager.PdfViewerViewModel;
            string selectAreaId = string.Empty;

            try
            {
                if (this.FileView.ActiveObjectID.Length > 0)
                {
                    this.DeleteLink(this.FileView.ActiveObjectID);
                }

            }
            catch (Exception ex)
            {
                CommonFunctions.WriteLog(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Lists IDs of every object with the AVS_STATE_ACTIVE bit on the current page and, when
        /// GetOpenPagenumber returns a non-zero facing page, on that page too. Objects are walked
        /// with GetNextObjectId starting from an empty ID.
        /// </summary>
        public ArrayList CheckActiveObject()
        {
            var vm = WindowStateManager.PdfViewerViewModel;
            AvsObject obj = new AvsObject();
            var objs = new ArrayList();

            string objId = string.Empty;
            ArrayList pageList = new ArrayList();

            pageList.Add(vm.PdfManager.PageNumber);

            var openPageNum = vm.PdfManager.GetOpenPagenumber(vm.PdfManager.PageNumber);
            if (openPageNum != 0)
            {
                pageList.Add(openPageNum);
            }

            foreach (int page in pageList)
            {
                //順番を取得し選択中のIDを保管
                objId = this.fileView.PdfPageViewCtrl.GetNextObjectId(page, objId);

                // Each page's loop ends with objId empty, so the walk on the next page also starts
                // at its first object.
                while (objId.Length > 0)
                {
                    obj = this.fileView.PdfPageViewCtrl.GetObjectInfo(objId, -1);
                    if ((obj.State & (int)AvsObjectState.AVS_STATE_ACTIVE) != 0)
                    {
                        objs.Add(obj.Id);
                    }

                    objId = this.fileView.PdfPageViewCtrl.GetNextObjectId(page, objId);
                }
            }

            return objs;
        }

        /// <summary>
        /// Clears the selection only when the active area lies on neither the control's current
        /// page nor that page's facing page, such as after paging away from a selected area; then
        /// guide state, list selection and SelectedAreaInfo are reset.
        /// </summary>
        public void ClearSelectFrame()
        {
            var pdfVM = WindowStateManager.PdfViewerViewModel;
            var importVM = WindowStateManager.ImportAreaListWindowViewModel;
            AvsObject activeobj = this.GetActiveObjectAllPage();

            if (activeobj != null)
            {

                var AreaInfo = pdfVM.PdfManager.AreaList.Find(x => x.GuideAreaID == activeobj.Id);
                if (AreaInfo != null)
                {
                    // Uses the control's own current page rather than PdfManager.PageNumber.
                    int fileViewPage = this.FileView.PdfPageViewCtrl.CurrentPageNumber;
                    int getOpenPage = pdfVM.PdfManager.GetOpenPagenumber(fileViewPage);

                    if (fileViewPage != AreaInfo.PageNumber && getOpenPage != AreaInfo.PageNumber)
                    {
                        this.ClearStateAllPage();
                        importVM.ListViewControl.SelectedIndex = -1;
                        pdfVM.PdfManager.SelectedAreaInfo = null;
                    }
                }


            }
        }

        /// <summary>
        /// Calls DeleteLink for each area on the page, from a list copied before the loop;
        /// DeleteLink does nothing for areas that are not linked.
        /// </summary>
        public void LinkReleaseInPage(int pageNumber)
        {
            List<PdfEditInfo> list = WindowStateManager.PdfViewerViewModel.PdfManager.AreaList.Where((PdfEditInfo area) => area.PageNumber == pageNumber).ToList();

            foreach (var pdfEditInfo in list)
            {
                this.DeleteLink(pdfEditInfo.GuideAreaID.ToString());
            }
        }

        /// <summary>
        /// True as soon as one area on the page has a LinkAreaID of 0 or more; records reset to -1
        /// do not count.
        /// </summary>
        public bool CheckLinkReleaseInPage(int pageNumber)
        {
            var vm = WindowStateManager.PdfViewerViewModel;
            bool linkCheck = false;
            List<PdfEditInfo> list = vm.PdfManager.AreaList.Where((PdfEditInfo area) => area.PageNumber == pageNumber).ToList();

            foreach (var att in list)
            {
                if (att.LinkAreaID > -1)
                {
                    linkCheck = true;
                    break;
                }
            }
            return linkCheck;
        }

        /// <summary>
        /// Same test for every page from 1 to PageCount; break leaves only the inner loop, so later
        /// pages are still scanned but the result stays true. Areas with page numbers outside that
        /// range are not examined.
        /// </summary>
        public bool CheckLinkRelease()
        {
            var vm = WindowStateManager.PdfViewerViewModel;
            bool linkCheck = false;
            int pagecount = 1;
            while (pagecount < vm.FileViewWiondowViewModel.FileView.PdfPageViewCtrl.PageCount+1)
            {
                List<PdfEditInfo> list = vm.PdfManager.AreaList.Where((PdfEditInfo area) => area.PageNumber == pagecount).ToList();

                foreach (var att in list)
                {
                    if (att.LinkAreaID > -1)
                    {
                        linkCheck = true;
                        break;
                    }
                }
                pagecount++;
            }
            return linkCheck;
        }

        /// <summary>
        /// アレアを回転させたら、順序番号も回転させる
        /// </summary>
        /// <param name="pageNumber"></param>
        public void RotateOrderNumber(int pageNumber)
        {
            // Redraws a page's labels for its current rotation. For each area with a number
            // object, new number and background objects are built around the frame center with
            // copied properties and created only if the background fits; the old ones are deleted.
            // A linked area also gets a new link label, created only if it fits, and its old one
            // deleted.
            var vm = WindowStateManager.PdfViewerViewModel;
            var areaList = vm.PdfManager.GetAreaListInPage(pageNumber);

            for (int i = 0; i < areaList.Count; i++)
            {
                var rotation = this.fileView.PdfPageViewCtrl.GetPageRotation(areaList[i].PageNumber);
                var frameObj = this.fileView.PdfPageViewCtrl.GetObjectInfo(areaList[i].FrameAreaID, -1);
                var numObj = this.fileView.PdfPageViewCtrl.GetObjectInfo(areaList[i].NumberAreaID, -1);
                var bgObj = this.fileView.PdfPageViewCtrl.GetObjectInfo(areaList[i].BgAreaID, -1);

                if (numObj != null)
                {
                    ArrayList reSetCoordinate = new ArrayList();

                    var text = numObj.Property.Text;
                    var center = this.GetCenterPosition(frameObj.Coordinates);
                    // Sized from the number's existing text, so the width still follows its digit
                    // count and only the orientation changes.
                    reSetCoordinate = this.GetCoordinate(center, text, DrawObjType.Number, rotation);

                    AvsObject newNumObj = new AvsObject();
                    newNumObj.Property.Text = numObj.Property.Text;
                    newNumObj.Property.FontColor = numObj.Property.FontColor;
                    newNumObj.Property.FontSize = numObj.Property.FontSize;
                    newNumObj.Property.FontName = numObj.Property.FontName;
                    newNumObj.Property.Color = numObj.Property.Color;
                    newNumObj.Type = numObj.Type;
                    newNumObj.Coordinates = reSetCoordinate;

                    reSetCoordinate = this.GetCoordinate(center, text, DrawObjType.Background, rotation);
                    AvsObject newBgObj = new AvsObject();

                    newBgObj.Property.FillColor = bgObj.Property.FillColor;
                    newBgObj.Property.Opacity = bgObj.Property.Opacity;
                    newBgObj.Property.Color = bgObj.Property.Color;
                    newBgObj.Type = bgObj.Type;
                    newBgObj.Coordinates = reSetCoordinate;

                    if (!this.CheckFixPosition(frameObj, newBgObj, out reSetCoordinate))
                    {
                        areaList[i].BgAreaID = this.fileView.PdfPageViewCtrl.CreateObject(AvsSelectMode.AVS_SELECT_MODE_SEMI_ELLIPSE, areaList[i].PageNumber, -1, newBgObj);
                        areaList[i].NumberAreaID = this.fileView.PdfPageViewCtrl.CreateObject(AvsSelectMode.AVS_SELECT_MODE_SEMI_RECT, areaList[i].PageNumber, -1, newNumObj);
                    }
                    //古いオブジェクトを削除
                    ArrayList delIDs = new ArrayList();
                    delIDs.Add(numObj.Id);
                    delIDs.Add(bgObj.Id);


                    if (areaList[i].LinkAreaID > 0)
                    {
                        AvsObject linkNumObj = this.fileView.PdfPageViewCtrl.GetObjectInfo(areaList[i].LinknumAreaID, -1);
                        if (linkNumObj != null)
                        {
                            // The new link label is centered on the frame itself, without the
                            // 400-unit offset AddLinkNumArea applies.
                            reSetCoordinate = this.GetCoordinate(center, linkNumObj.Property.Text, DrawObjType.Linknum, rotation);

                            AvsObject newNumObj2 = new AvsObject();
                            newNumObj2.Type = linkNumObj.Type;
                            newNumObj2.Coordinates = reSetCoordinate;
                            newNumObj2.Property.Text = linkNumObj.Property.Text;
                            newNumObj2.Property.FontColor = linkNumObj.Property.FontColor;
                            newNumObj2.Property.FontSize = linkNumObj.Property.FontSize;
                            newNumObj2.Property.FontName = linkNumObj.Property.FontName;
                            newNumObj2.Property.Color = linkNumObj.Property.Color;



                            if (!this.CheckFixPosition(frameObj, newNumObj2, out reSetCoordinate))
                            {
                                areaList[i].LinknumAreaID = this.fileView.PdfPageViewCtrl.CreateObject(AvsSelectMode.AVS_SELECT_MODE_SEMI_RECT, areaList[i].PageNumber, -1, newNumObj2);
                            }


                            delIDs.Add(linkNumObj.Id);
                        }
                    }

                    // Old objects are deleted in one call after the new ones exist.
                    this.fileView.PdfPageViewCtrl.DeleteObjects(delIDs);

                    // The new labels were created after the guide, so the guide is recreated to
                    // come after them again.
                    this.MoveForward(areaList[i]);
                }

            }
        }

        /// <summary>
        /// 引数で設定した回転角度の座標を元の座標に変換する
        /// </summary>
        /// <param name="rect">座標</param>
        /// <returns>元の座標変換した座標</returns> 
        public Rectangle ChangeToOriginalCoordinates(int pageNo, Rectangle rect)
        {
            // Maps a rectangle from rotated page space back to unrotated space by mapping its two
            // corners. Rotation 0 returns rect unchanged, and an angle other than 90, 180 or 270
            // leaves the corners as they are. Width and height come from the control's page size.
            // Example at 90 degrees with height 800: (100,200)-(300,250) maps to corners (600,100)
            // and (550,300).
            int rotation = this.fileView.PdfPageViewCtrl.GetPageRotation(pageNo);

            if (rotation == 0)
            {
                return rect;
            }


            int width = this.fileView.PdfPageViewCtrl.GetPageWidth(pageNo);   // 矩形ページの横幅 

            int height = this.fileView.PdfPageViewCtrl.GetPageHeight(pageNo); // 矩形ページの縦幅

            //左上座標
            int x1 = rect.Left;
            int y1 = rect.Top;
            int tmpVal1 = x1;

            if (rotation == 90)
            {
                // 90度の復元計算  
                x1 = height - y1;
                y1 = tmpVal1;
            }
            else if (rotation == 180)
            {
                // 180度の復元計算  
                x1 = width - x1;
                y1 = height - y1;
            }
            else if (rotation == 270)
            {
                // 270度の復元計算  
                x1 = y1;
                y1 = width - tmpVal1;
            }
            //右下座標
            int x2 = rect.Right;
            int y2 = rect.Bottom;
            int tmpVal2 = x2;

            if (rotation == 90)
            {
                // 90度の復元計算  
                x2 = height - y2;
                y2 = tmpVal2;
            }
            else if (rotation == 180)
            {
                // 180度の復元計算  
                x2 = width - x2;
                y2 = height - y2;
            }
            else if (rotation == 270)
            {
                // 270度の復元計算  
                x2 = y2;
                y2 = width - tmpVal2;
            }

            // Rotation can swap which corner is top-left, so the result is rebuilt from Min and
            // Abs; the example above becomes X 550, Y 100, width 50, height 200.
            int setX = Math.Min(x1, x2);
            int setY = Math.Min(y1, y2);
            int setW = Math.Abs(x1 - x2);
            int setH = Math.Abs(y1 - y2);

            return new Rectangle(setX, setY, setW, setH);
        }

        /// <summary>
        /// Per-point version of ChangeToOriginalCoordinates for polygons: points are mapped one by
        /// one and not reordered, and rotation 0 or any other angle copies them unchanged.
        /// </summary>
        public ArrayList ChangeToOriginalPoints(int pageNo, ArrayList coordinate)
        {
            ArrayList resultPoints = new ArrayList();
            int width = this.fileView.PdfPageViewCtrl.GetPageWidth(pageNo);   // 矩形ページの横幅 

            int height = this.fileView.PdfPageViewCtrl.GetPageHeight(pageNo); // 矩形ページの縦幅
            int rotation = this.fileView.PdfPageViewCtrl.GetPageRotation(pageNo);

            foreach (Point point in coordinate)
            {
                if (rotation == 90)
                {
                    resultPoints.Add(new Point(height - point.Y, point.X));
                }
                else if (rotation == 180)
                {
                    // 180度の復元計算  
                    resultPoints.Add(new Point(width - point.X, height - point.Y));
                }
                else if (rotation == 270)
                {
                    // 270度の復元計算  
                    resultPoints.Add(new Point(point.Y, width - point.X));
                }
                else
                {
                    resultPoints.Add(new Point(point.X, point.Y));
                }
            }

            return resultPoints;
        }

        /// <summary>
        /// Inverse of ChangeToOriginalCoordinates: at 90 degrees (x,y) maps to (y, height − x), at
        /// 270 to (width − y, x), and at 180 both axes are mirrored. Example: (550,100)-(600,300)
        /// at 90 degrees with height 800 gives (100,250) and (300,200), i.e. X 100, Y 200, width
        /// 200, height 50, the rectangle the earlier example started from.
        /// </summary>
        public Rectangle ChangeToRotationalCoordinates(int pageNo, Rectangle rect)
        {
            //矩形は左上から右下の2点でサイズを決める

            int rotation = this.fileView.PdfPageViewCtrl.GetPageRotation(pageNo);
            if (rotation == 0)
            {
                return rect;
            }


            int width = this.fileView.PdfPageViewCtrl.GetPageWidth(pageNo);   // 矩形ページの横幅 

            int height = this.fileView.PdfPageViewCtrl.GetPageHeight(pageNo); // 矩形ページの縦幅

            //左上座標
            int x1 = rect.Left;
            int y1 = rect.Top;
            int tmpVal1 = x1;

            if (rotation == 90)
            {
                // 90度の回転計算  
                x1 = y1;
                y1 = height - tmpVal1;
            }
            else if (rotation == 180)
            {
                // 180度の回転計算  
                x1 = width - x1;
                y1 = height - y1;
            }
            else if (rotation == 270)
            {
                // 270度の回転計算  
                x1 = width - y1;
                y1 = tmpVal1;
            }
            //右下座標
            int x2 = rect.Right;
            int y2 = rect.Bottom;
            int tmpVal2 = x2;

            if (rotation == 90)
            {
                // 90度の回転計算  
                x2 = y2;
                y2 = height - tmpVal2;
            }
            else if (rotation == 180)
            {
                // 180度の回転計算  
                x2 = width - x2;
                y2 = height - y2;
            }
            else if (rotation == 270)
            {
                // 270度の回転計算  
                x2 = width - y2;
                y2 = tmpVal2;
            }

            int setX = Math.Min(x1, x2);
            int setY = Math.Min(y1, y2);
            int setW = Math.Abs(x1 - x2);
            int setH = Math.Abs(y1 - y2);
            return new Rectangle(setX, setY, setW, setH);
        }

        /// <summary>
        /// プレビュー指示画面で変更された順序番号に変更する 
        /// </summary>
        public void ChangePreviewNumber()
        {
            // Renumbers PreviewNumber from 1 in OrderManagedNumber order within each display unit,
            // then redraws changed labels through ChangeDisplyNumber. In single-page layout a unit
            // is one page; otherwise it is a pair of facing pages numbered continuously across
            // both.
            var vm = WindowStateManager.PdfViewerViewModel;
            if (WindowStateManager.FileViewWindowViewModel.FileView.PdfPageViewCtrl.PageLayout == AvsPageLayout.AVS_PAGE_LAYOUT_SINGLE)
            {
                for (int pageNumber = 1; pageNumber <= fileView.PdfPageViewCtrl.PageCount; pageNumber++)
                {
                    var styleInPageList = vm.PdfManager.AreaList.Where((PdfEditInfo area) => area.PageNumber == pageNumber).OrderBy((PdfEditInfo area) => area.OrderManagedNumber).ToList<PdfEditInfo>();
                    var num = 1;
                    foreach (var sa in styleInPageList)
                    {
                        sa.PreviewNumber = num;
                        num++;
                    }
                }
            }
            else
            {
                int pageNumber = 1;
                // With a cover page in two-up view, page 1 is numbered alone and pairing starts at
                // page 2, so five pages give 1, 2+3, 4+5; without a cover they give 1+2, 3+4, 5.
                if (FileView.PdfPageViewCtrl.ShowCoverPageDuringTwoUp)
                {
                    var styleInPageList = vm.PdfManager.AreaList.Where((PdfEditInfo area) => area.PageNumber == 1).OrderBy((PdfEditInfo area) => area.OrderManagedNumber).ToList<PdfEditInfo>();
                    var num = 1;
                    foreach (var sa in styleInPageList)
                    {
                        sa.PreviewNumber = num;
                        num++;
                    }
                    pageNumber = 2;
                }

                for (; pageNumber <= fileView.PdfPageViewCtrl.PageCount; pageNumber = pageNumber + 2)
                {
                    var styleInPageList = vm.PdfManager.AreaList.Where((PdfEditInfo area) => area.PageNumber == pageNumber).ToList<PdfEditInfo>();
                    // The second page is added only when it exists, so an odd last page is
                    // numbered alone.
                    if (pageNumber < fileView.PdfPageViewCtrl.PageCount)
                    {
                        styleInPageList.AddRange(vm.PdfManager.AreaList.Where((PdfEditInfo area) => area.PageNumber == pageNumber + 1).ToList<PdfEditInfo>());
                    }
                    // Sorting after merging lets the order across both pages follow
                    // OrderManagedNumber, so an area that ChangeOrder moved right after its
                    // partner is numbered right after it.
                    var sortList = styleInPageList.OrderBy(a => a.OrderManagedNumber).ToList<PdfEditInfo>();
                    var num = 1;
                    foreach (var sa in sortList)
                    {
                        sa.PreviewNumber = num;
                        num++;
                    }
                }
            }

            //表示済みの順序番号を変更する
            this.ChangeDisplyNumber(vm.PdfManager.AreaList);
        }

        /// <summary>
        /// Deletes every area on the current page: linked areas are unlinked first, then each
        /// area's objects are deleted without asking and its record is removed. Afterwards the
        /// selection is cleared and preview numbers are recomputed. Exceptions are logged and
        /// shown.
        /// </summary>
        public void AllAreaDelete()
        {
            var vm = WindowStateManager.PdfViewerViewModel;
            var importVM = WindowStateManager.ImportAreaListWindowViewModel;
            try
            {
                vm.PdfManager.SelectedAreaInfo = null;
                foreach (var sa in vm.PdfManager.GetAreaListInPage(vm.PdfManager.PageNumber))
                {
                    if (sa != null)
                    {
                        if (sa.LinkAreaID > 0)
                        {
                            this.DeleteLink(sa.GuideAreaID);
                            // With LinkAreaID already -1, RemoveAreaObject does not add the label
                            // ID, which DeleteLink has already deleted.
                            sa.LinkAreaID = -1;
                            sa.LinknumAreaID = string.Empty;
                        }

                        // With isLinkDelete false RemoveAreaObject shows no prompt and returns
                        // true, so each record is removed.
                        if (this.RemoveAreaObject(sa, false))
                        {
                            vm.PdfManager.RemoveArea(sa);
                        }
                    }
                }
                importVM.ListViewControl.SelectedIndex = -1;
                vm.PdfManager.SelectedAreaInfo = null;

                // Renumbering runs over all pages, redrawing only labels whose text changed.
                this.ChangePreviewNumber();

            }
            catch (Exception ex)
            {
                CommonFunctions.WriteLog(ex);
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        #region privateメソッド

        /// <summary>
        /// 順番号のオーダーを変更する
        /// </summary>
        /// <param name="oldArea"></param>
        /// <param name="changeList"></param>
        /// <param name="newArea"></param>
        /// <returns></returns>
        private bool ChangeOrder(List<PdfEditInfo> oldArea, ArrayList changeList, List<PdfEditInfo> newArea)
        {
            // Moves one of the two areas being linked so the pair becomes adjacent in reading
            // order, then renumbers OrderManagedNumber from the first entry that moved. Expects
            // changeList to hold exactly two OrderManagedNumbers. Expects oldArea to be ordered so
            // that each entry's OrderManagedNumber equals its index + 1, because insertion
            // positions are taken from those numbers. Returns false only for an empty changeList.
            PdfEditInfo firstArea = null;
            PdfEditInfo lastArea = null;
            int changeIndex = -1;

            if (changeList.Count == 0)
            {
                return false;
            }

            // firstArea is the lower order number whatever the pick order. Example with six areas
            // numbered 1 to 6, picks 2 and 5, area 2 on page 3 and area 5 on page 4: the else
            // branch removes area 5 and inserts it at index 2, giving 1,2,5,3,4,6, and renumbering
            // from index 2 makes them 1 to 6 again.
            if ((int)changeList[0] <= (int)changeList[1])
            {
                firstArea = oldArea.Find(x => x.OrderManagedNumber == (int)changeList[0]);
                lastArea = oldArea.Find(x => x.OrderManagedNumber == (int)changeList[1]);
            }
            else
            {
                firstArea = oldArea.Find(x => x.OrderManagedNumber == (int)changeList[1]);
                lastArea = oldArea.Find(x => x.OrderManagedNumber == (int)changeList[0]);
            }

            // Example when the lower-numbered area is on the later page, area 2 on page 5 and area
            // 5 on page 4: area 2 is removed and inserted at index 4, giving 1,3,4,5,2,6, and
            // renumbering from index 1 places area 2 right after area 5.
            if (firstArea.PageNumber > lastArea.PageNumber)
            {
                changeIndex = lastArea.OrderManagedNumber - 1;
                newArea.Remove(firstArea);

                // An index past the end of the shortened list appends instead of inserting.
                if (newArea.Count < changeIndex)
                {
                    newArea.Add(firstArea);
                }
                else
                {
                    newArea.Insert(changeIndex, firstArea);
                }

                // The entries between the two areas shifted up by one, so renumbering starts at
                // the moved area's old position.
                changeIndex = firstArea.OrderManagedNumber - 1;
            }
            else
            {
                changeIndex = firstArea.OrderManagedNumber;
                newArea.Remove(lastArea);

                if (newArea.Count < changeIndex)
                {
                    newArea.Add(lastArea);
                }
                else
                {
                    newArea.Insert(changeIndex, lastArea);
                }

            }

            if (newArea.Count >= changeIndex)
            {
                for (int i = changeIndex; i < newArea.Count; i++)
                {
                    newArea[i].OrderManagedNumber = i + 1;
                }
            }

            return true;


        }

        /// <summary>
        /// リンク先同士の調整
        /// </summary>
        /// <param name="sa1"></param>
        /// <param name="sa2"></param>
        private void FrameTune(PdfEditInfo sa1, PdfEditInfo sa2)
        {
            /*
             * 縦を中央を基準に上限値、下限値のズレ幅を調べて、ズレ幅が大きい方で短くする
             */
            var pdfVM = WindowStateManager.PdfViewerViewModel;

            // Aligns the top and bottom edges of two linked frames on facing pages. Both frames
            // are mapped to unrotated space; each edge is compared by its distance from its own
            // page's integer half-height, and one frame's edge is set from the other's, offset by
            // HeightDifference in the direction given by which page is taller. Edges are clamped,
            // adjusted a second time, mapped back and written to frame and guide, and numbers and
            // backgrounds are recentered.
            var sa1Frame = this.fileView.PdfPageViewCtrl.GetObjectInfo(sa1.FrameAreaID, -1);
            var sa2Frame = this.fileView.PdfPageViewCtrl.GetObjectInfo(sa2.FrameAreaID, -1);

            var sa1Guide = this.fileView.PdfPageViewCtrl.GetObjectInfo(sa1.GuideAreaID, -1);
            var sa2Guide = this.fileView.PdfPageViewCtrl.GetObjectInfo(sa2.GuideAreaID, -1);

            var sa1Num = this.fileView.PdfPageViewCtrl.GetObjectInfo(sa1.NumberAreaID, -1);
            var sa2Num = this.fileView.PdfPageViewCtrl.GetObjectInfo(sa2.NumberAreaID, -1);

            var sa1Bg = this.fileView.PdfPageViewCtrl.GetObjectInfo(sa1.BgAreaID, -1);
            var sa2Bg = this.fileView.PdfPageViewCtrl.GetObjectInfo(sa2.BgAreaID, -1);

            var sa1FrameCoordinates = sa1Frame.Coordinates;
            var sa2FrameCoordinates = sa2Frame.Coordinates;

            //枠の描画座標（左上、右下）
            Rectangle sa1CutLineRC = new Rectangle();
            Rectangle sa2CutLineRC = new Rectangle();

            //回転がかかってる座標を本来の座標へ戻す
            sa1CutLineRC = ChangeToOriginalCoordinates(sa1.PageNumber, this.GetRectangle(AvsObjectType.AVS_TYPE_RECT_INFO, sa1FrameCoordinates));
            sa2CutLineRC = ChangeToOriginalCoordinates(sa2.PageNumber, this.GetRectangle(AvsObjectType.AVS_TYPE_RECT_INFO, sa2FrameCoordinates));

            //仮調整（本来の座標を使って上下の境界線を揃える）
            sa1FrameCoordinates = new ArrayList();
            sa1FrameCoordinates.Add(new Point(sa1CutLineRC.X, sa1CutLineRC.Y));
            sa1FrameCoordinates.Add(new Point(sa1CutLineRC.X + sa1CutLineRC.Width, sa1CutLineRC.Y + sa1CutLineRC.Height));

            sa2FrameCoordinates = new ArrayList();
            sa2FrameCoordinates.Add(new Point(sa2CutLineRC.X, sa2CutLineRC.Y));
            sa2FrameCoordinates.Add(new Point(sa2CutLineRC.X + sa2CutLineRC.Width, sa2CutLineRC.Y + sa2CutLineRC.Height));

            //画面の表示サイズを取得
            PdfViewerDoublePageInfo pageInfo = new PdfViewerDoublePageInfo(sa1.PageNumber);
            
            //枠座標と画面サイズの差分
            var sa1TopDif = pageInfo.Pageheight / 2 - ((Point)sa1FrameCoordinates[0]).Y;
            // pageInfo is built from sa1's page; Pageheight is used for sa1 and Otherpageheight
            // for sa2 throughout.
            var sa2TopDif = pageInfo.Otherpageheight / 2 - ((Point)sa2FrameCoordinates[0]).Y;

            var sa1BottomDif = pageInfo.Pageheight / 2 - ((Point)sa1FrameCoordinates[1]).Y;
            var sa2BottomDif = pageInfo.Otherpageheight / 2 - ((Point)sa2FrameCoordinates[1]).Y;

            //本文1(左ページ)の上限値へ合わせる
            if (sa1TopDif < sa2TopDif)
            {
                // For tops, the frame whose top is lower takes the other's top, so the upper edge
                // wins. Example with both pages 1000 high: tops at 100 and 150 give distances 400
                // and 350, so sa2's top moves to 100.
                if (pageInfo.Pageheight < pageInfo.Otherpageheight)
                {
                    sa1FrameCoordinates[0] = new Point(((Point)sa1FrameCoordinates[0]).X, ((Point)sa2FrameCoordinates[0]).Y - pageInfo.HeightDifference);
                }
                else if (pageInfo.Pageheight > pageInfo.Otherpageheight)
                {
                    sa1FrameCoordinates[0] = new Point(((Point)sa1FrameCoordinates[0]).X, ((Point)sa2FrameCoordinates[0]).Y + pageInfo.HeightDifference);
                }
                else
                {
                    sa1FrameCoordinates[0] = new Point(((Point)sa1FrameCoordinates[0]).X, ((Point)sa2FrameCoordinates[0]).Y);
                }
            }
            else
            {
                if (pageInfo.Pageheight < pageInfo.Otherpageheight)
                {
                    sa2FrameCoordinates[0] = new Point(((Point)sa2FrameCoordinates[0]).X, ((Point)sa1FrameCoordinates[0]).Y + pageInfo.HeightDifference);
                }
                else if (pageInfo.Pageheight > pageInfo.Otherpageheight)
                {
                    sa2FrameCoordinates[0] = new Point(((Point)sa2FrameCoordinates[0]).X, ((Point)sa1FrameCoordinates[0]).Y - pageInfo.HeightDifference);
                }
                else
                {
                    sa2FrameCoordinates[0] = new Point(((Point)sa2FrameCoordinates[0]).X, ((Point)sa1FrameCoordinates[0]).Y);
                }
            }

            // For bottoms, the frame whose bottom is higher takes the other's bottom, so the lower
            // edge wins and the pair spans both frames' vertical extents.
            if (sa1BottomDif > sa2BottomDif)
            {
                if (pageInfo.Pageheight < pageInfo.Otherpageheight)
                {
                    sa1FrameCoordinates[1] = new Point(((Point)sa1FrameCoordinates[1]).X, ((Point)sa2FrameCoordinates[1]).Y - pageInfo.HeightDifference);
                }
                else if (pageInfo.Pageheight > pageInfo.Otherpageheight)
                {
                    sa1FrameCoordinates[1] = new Point(((Point)sa1FrameCoordinates[1]).X, ((Point)sa2FrameCoordinates[1]).Y + pageInfo.HeightDifference);
                }
                else
                {
                    sa1FrameCoordinates[1] = new Point(((Point)sa1FrameCoordinates[1]).X, ((Point)sa2FrameCoordinates[1]).Y);
                }
            }
            else
            {
                if (pageInfo.Pageheight < pageInfo.Otherpageheight)
                {
                    sa2FrameCoordinates[1] = new Point(((Point)sa2FrameCoordinates[1]).X, ((Point)sa1FrameCoordinates[1]).Y + pageInfo.HeightDifference);
                }
                else if (pageInfo.Pageheight > pageInfo.Otherpageheight)
                {
                    sa2FrameCoordinates[1] = new Point(((Point)sa2FrameCoordinates[1]).X, ((Point)sa1FrameCoordinates[1]).Y - pageInfo.HeightDifference);
                }
                else
                {
                    sa2FrameCoordinates[1] = new Point(((Point)sa2FrameCoordinates[1]).X, ((Point)sa1FrameCoordinates[1]).Y);
                }
            }

            //上限値が0以下 or 下限値がページ最大値以上になっていたら補正する
            if (((Point)sa1FrameCoordinates[0]).Y < 0)
            {
                // Tops below 0 go to 0 and bottoms past their page height go to that height.
                sa1FrameCoordinates[0] = new Point(((Point)sa1FrameCoordinates[0]).X, 0);
            }

            if (((Point)sa2FrameCoordinates[0]).Y < 0)
            {
                sa2FrameCoordinates[0] = new Point(((Point)sa2FrameCoordinates[0]).X, 0);
            }

            if (((Point)sa1FrameCoordinates[1]).Y > pageInfo.Pageheight)
            {
                sa1FrameCoordinates[1] = new Point(((Point)sa1FrameCoordinates[1]).X, pageInfo.Pageheight);
            }

            if (((Point)sa2FrameCoordinates[1]).Y > pageInfo.Otherpageheight)
            {
                sa2FrameCoordinates[1] = new Point(((Point)sa2FrameCoordinates[1]).X, pageInfo.Otherpageheight);
            }

            //座標差を再計算
            sa1TopDif = pageInfo.Pageheight / 2 - ((Point)sa1FrameCoordinates[0]).Y;
            sa2TopDif = pageInfo.Otherpageheight / 2 - ((Point)sa2FrameCoordinates[0]).Y;

            // Second pass: if the recomputed distances from mid-height still differ, the frame
            // whose top lies farther above it gets top = y + (HeightDifference − y), which is
            // exactly HeightDifference; sub keeps the value left here for the bottom step.
            int sub = pageInfo.HeightDifference;

            if (sa1TopDif > sa2TopDif)
            {
                sub = sub - ((Point)sa1FrameCoordinates[0]).Y;

                sa1FrameCoordinates[0] = new Point(((Point)sa1FrameCoordinates[0]).X, ((Point)sa1FrameCoordinates[0]).Y + sub);

            }
            else if (sa1TopDif < sa2TopDif)
            {
                sub = sub - ((Point)sa2FrameCoordinates[0]).Y;

                sa2FrameCoordinates[0] = new Point(((Point)sa2FrameCoordinates[0]).X, ((Point)sa2FrameCoordinates[0]).Y + sub);
            }

            sa1BottomDif = pageInfo.Pageheight / 2 - ((Point)sa1FrameCoordinates[1]).Y;
            sa2BottomDif = pageInfo.Otherpageheight / 2 - ((Point)sa2FrameCoordinates[1]).Y;

            // The bottom farther from mid-height moves by sub − (page height − bottom); when no
            // top moved, sub is still HeightDifference and that bottom lands at page height −
            // HeightDifference.
            if (Math.Abs(sa1BottomDif) > Math.Abs(sa2BottomDif))
            {
                sub = sub - (pageInfo.Pageheight - ((Point)sa1FrameCoordinates[1]).Y);

                sa1FrameCoordinates[1] = new Point(((Point)sa1FrameCoordinates[1]).X, ((Point)sa1FrameCoordinates[1]).Y - sub);

            }
            else if (Math.Abs(sa1BottomDif) < Math.Abs(sa2BottomDif))
            {
                sub = sub - (pageInfo.Otherpageheight - ((Point)sa2FrameCoordinates[1]).Y);

                sa2FrameCoordinates[1] = new Point(((Point)sa2FrameCoordinates[1]).X, ((Point)sa2FrameCoordinates[1]).Y - sub);
            }


            sa1CutLineRC = new Rectangle();
            sa2CutLineRC = new Rectangle();

            // Mapped back with ChangeToRotationalCoordinates, the inverse of the mapping used at
            // the start.
            sa1CutLineRC = ChangeToRotationalCoordinates(sa1.PageNumber, this.GetRectangle(AvsObjectType.AVS_TYPE_RECT_INFO, sa1FrameCoordinates));
            sa2CutLineRC = ChangeToRotationalCoordinates(sa2.PageNumber, this.GetRectangle(AvsObjectType.AVS_TYPE_RECT_INFO, sa2FrameCoordinates));

            sa1FrameCoordinates = new ArrayList();
            sa1FrameCoordinates.Add(new Point(sa1CutLineRC.X, sa1CutLineRC.Y));
            sa1FrameCoordinates.Add(new Point(sa1CutLineRC.X + sa1CutLineRC.Width, sa1CutLineRC.Y + sa1CutLineRC.Height));

            sa2FrameCoordinates = new ArrayList();
            sa2FrameCoordinates.Add(new Point(sa2CutLineRC.X, sa2CutLineRC.Y));
            sa2FrameCoordinates.Add(new Point(sa2CutLineRC.X + sa2CutLineRC.Width, sa2CutLineRC.Y + sa2CutLineRC.Height));

            //ページの回転と枠の回転のズレを修正する処理
            var ids = new ArrayList();
            // The frame and its guide get the same coordinates, so the guide keeps matching the
            // frame.
            AvsObject tmpobj = new AvsObject();
            tmpobj.Coordinates = sa1FrameCoordinates;
            ids.Add(sa1Frame.Id);
            ids.Add(sa1Guide.Id);
            this.fileView.PdfPageViewCtrl.ModifyObjects(ids, (int)AvsModifyPropMask.AVS_MODIFY_PROP_COORD, tmpobj);
            tmpobj.Coordinates = sa2FrameCoordinates;
            ids.Clear();
            ids.Add(sa2Frame.Id);
            ids.Add(sa2Guide.Id);
            this.fileView.PdfPageViewCtrl.ModifyObjects(ids, (int)AvsModifyPropMask.AVS_MODIFY_PROP_COORD, tmpobj);

            // Number and background are recentered on the adjusted frame; an area without a number
            // object keeps its background where it was.
            Point center = this.GetCenterPosition(sa1FrameCoordinates);

            var setNear = new ArrayList();
            var setTextIds = new ArrayList();

            if (sa1Num != null)
            {
                int pageRotation = this.fileView.PdfPageViewCtrl.GetPageRotation(sa1.PageNumber);
                setNear = this.GetCoordinate(center, sa1Num.Property.Text, DrawObjType.Number, pageRotation);
                sa1Num.Coordinates = setNear;
                setTextIds.Clear();

                setTextIds.Add(sa1Num.Id);
                this.fileView.PdfPageViewCtrl.ModifyObjects(setTextIds, (int)AvsModifyPropMask.AVS_MODIFY_PROP_COORD, sa1Num);

                //背景の描き
                setNear = this.GetCoordinate(center, sa1Num.Property.Text, DrawObjType.Background, pageRotation);

                sa1Bg.Coordinates = setNear;
                setTextIds.Clear();
                setTextIds.Add(sa1Bg.Id);
                this.fileView.PdfPageViewCtrl.ModifyObjects(setTextIds, (int)AvsModifyPropMask.AVS_MODIFY_PROP_COORD, sa1Bg);

            }

            center = this.GetCenterPosition(sa2FrameCoordinates);

            if (sa2Num != null)
            {
                int pageRotation = this.fileView.PdfPageViewCtrl.GetPageRotation(sa2.PageNumber);
                setNear = this.GetCoordinate(center, sa2Num.Property.Text, DrawObjType.Number, pageRotation);

                sa2Num.Coordinates = setNear;
                setTextIds.Clear();

                setTextIds.Add(sa2Num.Id);
                this.fileView.PdfPageViewCtrl.ModifyObjects(setTextIds, (int)AvsModifyPropMask.AVS_MODIFY_PROP_COORD, sa2Num);


                //背景の描き
                setNear = this.GetCoordinate(center, sa2Num.Property.Text, DrawObjType.Background, pageRotation);

                sa2Bg.Coordinates = setNear;
                setTextIds.Clear();
                setTextIds.Add(sa2Bg.Id);
                this.fileView.PdfPageViewCtrl.ModifyObjects(setTextIds, (int)AvsModifyPropMask.AVS_MODIFY_PROP_COORD, sa2Bg);
            }
        }

        /// <summary>
        /// areas holds two AreaIDs. Each record's link label is rebuilt with AddLinkNumArea around
        /// its frame and the returned ID stored, which is empty in single-page mode. It returns at
        /// the first missing record or frame info, leaving the second area as it was.
        /// </summary>
        private void ModifyLinknumber(ArrayList areas)
        {
            var pdfVM = WindowStateManager.PdfViewerViewModel;

            var AreaInfo1 = pdfVM.PdfManager.AreaList.Find(x => x.AreaID == (int)areas[0]);

            if (AreaInfo1 == null)
            {
                return;
            }

            var objInfo = this.fileView.PdfPageViewCtrl.GetObjectInfo(AreaInfo1.FrameAreaID, -1);

            if (objInfo == null)
            {
                return;
            }

            AreaInfo1.LinknumAreaID = this.AddLinkNumArea(AreaInfo1, objInfo.Coordinates);


            var AreaInfo2 = pdfVM.PdfManager.AreaList.Find(x => x.AreaID == (int)areas[1]);

            if (AreaInfo2 == null)
            {
                return;
            }

            var objInfo2 = this.fileView.PdfPageViewCtrl.GetObjectInfo(AreaInfo2.FrameAreaID, -1);

            if (objInfo2 == null)
            {
                return;
            }

            AreaInfo2.LinknumAreaID = this.AddLinkNumArea(AreaInfo2, objInfo2.Coordinates);
            return;
        }

        /// <summary>
        /// Validates a pick for AddLinkArea. An empty ID while in link mode cancels the link.
        /// Otherwise the ID must be the guide of an area that is not already linked and whose guide
        /// is a RECT_INFO object; a second pick must also be on a different page and of the same
        /// area type as the first. Rejections show a message and return false.
        /// </summary>
        private bool CanLink(string objId)
        {
            var pdfVM = WindowStateManager.PdfViewerViewModel;

            if (objId.Length == 0 && pdfVM.FileViewWiondowViewModel.FileView.IsLinkMode)
            {
                pdfVM.FileViewWiondowViewModel.CancelLinkSetting();

                return false;
            }
            var area = pdfVM.PdfManager.AreaList.Find(x => x.GuideAreaID == objId);

            if (area == null)
            {
                MessageManager.Error(Resources.PdfViewerSelectLinkAreaWarningMessage);
                return false;
            }

            // When a first pick is rejected here, link mode is turned off; a rejected second pick
            // leaves link mode on with the first pick kept.
            if (area.LinkAreaID > 0)
            {
                MessageManager.Error(Resources.PdfViewerCannotLinkAreaWarningMessage);
                if (pdfVM.PdfManager.LinkAreas.Count == 0)
                {
                    pdfVM.FileViewWiondowViewModel.FileView.IsLinkMode = false;
                }

                return false;
            }

            //矩形タイプしかリンク出来ないように制御
            if (this.fileView.PdfPageViewCtrl.GetObjectInfo(objId, -1).Type != AvsObjectType.AVS_TYPE_RECT_INFO)
            {
                MessageManager.Error(Resources.PdfViewerCannotLinkShapeWarningMessage);
                if (pdfVM.PdfManager.LinkAreas.Count == 0)
                {
                    pdfVM.FileViewWiondowViewModel.FileView.IsLinkMode = false;
                }

                return false;
            }

            // The first pick is found by the order number stored in LinkAreas[0].
            if (pdfVM.PdfManager.LinkAreas.Count == 1)
            {
                //同ページリンク制御
                var linkArea = pdfVM.PdfManager.AreaList.Find(x => x.OrderManagedNumber == (int)pdfVM.PdfManager.LinkAreas[0]);
                var setArea = pdfVM.PdfManager.AreaList.Find(x => x.GuideAreaID == objId);

                if (linkArea.PageNumber == setArea.PageNumber)
                {
                    MessageManager.Error(Resources.PdfViewerCannotLinkSamePageWarningMessage);
                    return false;
                }

                if (linkArea.AreaType != setArea.AreaType)
                {
                    MessageManager.Error(Resources.PdfViewerCannotLinkAnotherTypeWarningMessage);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 座標が枠からはみ出しているかを判定する(はみ出した点の番号の合計を返す)
        /// </summary>
        /// <param name="baseRect"></param>
        /// <param name="points"></param>
        /// <returns></returns>
        private int CheckAreaOverflow(Rectangle baseRect, ArrayList points)
        {
            Rectangle rc = new Rectangle(((Point)points[0]).X, ((Point)points[0]).Y, ((Point)points[1]).X, ((Point)points[1]).Y);
            // Sums the 1-based indexes of points outside baseRect: for the two-point boxes passed
            // here, 0 means inside, 1 top-left outside, 2 bottom-right outside, 3 both.
            // Rectangle.Contains excludes the right and bottom edges, so a point at exactly X +
            // Width counts as outside.
            var wrongCount = 0;

            //枠に含まれない点を調べる
            for (int i = 0; i < points.Count; i++)
            {
                if (!baseRect.Contains((Point)points[i]))
                {
                    wrongCount = wrongCount + (i + 1);
                }
            }

            return wrongCount;
        }

        /// <summary>
        /// 枠と通常描画の座標を作成する
        /// </summary>
        /// <param name="area"></param>
        private void DrawArea(PdfEditInfo area)
        {
            // Draws one area from its record: the frame from AreaShape, the AreaType color and
            // AreaCoordinates, then number, background and guide through CreateSelectArea, then
            // for a linked area the link label, fitted into the frame. UpdateArea stores the new
            // IDs.
            var vm = WindowStateManager.PdfViewerViewModel;

            //枠の作成
            AvsObject obj = new AvsObject();
            string objId = string.Empty;
            obj.Type = this.PdfToAvsShape(area.AreaShape);

            int frameColor = this.GetFrameColor(area.AreaType);
            obj.Property.Color = frameColor;
            obj.Coordinates = area.AreaCoordinates;
            objId = this.fileView.PdfPageViewCtrl.CreateObject(this.GetSelectMode(area.AreaShape), area.PageNumber, -1, obj);
            area.FrameAreaID = objId;
            //番号、背景、選択領域の作成
            this.CreateSelectArea(ref area);

            // The label text only needs the partner's PreviewNumber from AreaList, so it can be
            // built before the partner itself is drawn.
            if (area.LinkAreaID > 0)
            {
                area.LinknumAreaID = this.AddLinkNumArea(area, area.AreaCoordinates);
            }

            this.LinkNumFixToWithinArea(area);

            vm.PdfManager.UpdateArea(area, false);
        }

        /// <summary>
        /// 選択領域用の座標を作成する
        /// </summary>
        /// <param name="frameObj">枠のオブジェクト情報</param>
        /// <returns></returns>
        private string AddGuideArea(AvsObject frameObj, PdfEditInfo addInfo, int state)
        {
            // Creates the guide: same type and coordinates as frameObj, border width 1, the given
            // state and near-zero opacity, in the select mode matching its shape. The ID is
            // written to addInfo and returned; it is empty when the control returns no info for
            // the new ID.
            var vm = WindowStateManager.PdfViewerViewModel;

            //領域制御エリアの描かれ方
            addInfo.GuideAreaID = string.Empty;
            AvsObject obj = new AvsObject();

            obj.Property.BorderWidth = 1f;
            obj.Property.FillColor = 4096;
            obj.Coordinates = frameObj.Coordinates;
            obj.Property.Opacity = 1e-6f;
            obj.Type = frameObj.Type;

            obj.State = state;
            AvsSelectMode mode = this.GetSelectMode(this.AvsToPdfShape(obj.Type));
            addInfo.GuideAreaID = this.fileView.PdfPageViewCtrl.CreateObject(mode, addInfo.PageNumber, -1, obj);

            if (this.fileView.PdfPageViewCtrl.GetObjectInfo(addInfo.GuideAreaID, -1) == null)
            {
                addInfo.GuideAreaID = string.Empty;
            }
            return addInfo.GuideAreaID;
        }

        /// <summary>
        /// Deletes every object on the current page, and on its facing page when there is one,
        /// whose ID matches none of the five ID fields of any record in areaList, such as replaced
        /// guides still queued in DeleteList. IDs are collected during both walks and deleted in
        /// one call afterward, so each GetNextObjectId call continues from an object that still
        /// exists.
        /// </summary>
        private void RemovalObject(List<PdfEditInfo> areaList)
        {
            var vm = WindowStateManager.PdfViewerViewModel;

            //削除するオブジェクトを取得
            var deleteIDs = new ArrayList();

            string objId = string.Empty;

            PdfEditInfo guideArea = null;
            PdfEditInfo frameArea = null;
            PdfEditInfo numberArea = null;
            PdfEditInfo bgArea = null;
            PdfEditInfo linkNumArea = null;

            objId = vm.FileViewWiondowViewModel.fileView.PdfPageViewCtrl.GetNextObjectId(vm.PdfManager.PageNumber, objId);

            while (objId.Length > 0)
            {

                guideArea = areaList.Find(x => x.GuideAreaID == objId);
                frameArea = areaList.Find(x => x.FrameAreaID == objId);
                numberArea = areaList.Find(x => x.NumberAreaID == objId);
                bgArea = areaList.Find(x => x.BgAreaID == objId);
                linkNumArea = areaList.Find(x => x.LinknumAreaID == objId);

                if (guideArea == null && frameArea == null && numberArea == null && bgArea == null && linkNumArea == null)
                {
                    deleteIDs.Add(objId);
                }

                objId = vm.FileViewWiondowViewModel.fileView.PdfPageViewCtrl.GetNextObjectId(vm.PdfManager.PageNumber, objId);
            }
            var openPage = vm.PdfManager.GetOpenPagenumber(vm.PdfManager.PageNumber);
            if (openPage > 0)
            {
                // The first walk leaves objId empty, so the facing-page walk starts at that page's
                // first object.
                objId = vm.FileViewWiondowViewModel.fileView.PdfPageViewCtrl.GetNextObjectId(openPage, objId);

                while (objId.Length > 0)
                {

                    guideArea = areaList.Find(x => x.GuideAreaID == objId);
                    frameArea = areaList.Find(x => x.FrameAreaID == objId);
                    numberArea = areaList.Find(x => x.NumberAreaID == objId);
                    bgArea = areaList.Find(x => x.BgAreaID == objId);
                    linkNumArea = areaList.Find(x => x.LinknumAreaID == objId);

                    if (guideArea == null && frameArea == null && numberArea == null && bgArea == null && linkNumArea == null)
                    {
                        deleteIDs.Add(objId);
                    }

                    objId = vm.FileViewWiondowViewModel.fileView.PdfPageViewCtrl.GetNextObjectId(openPage, objId);
                }
            }


            if (deleteIDs.Count > 0)
            {
                vm.FileViewWiondowViewModel.fileView.PdfPageViewCtrl.DeleteObjects(deleteIDs);
            }
        }

        /// <summary>
        /// Recolors an area: the background's border and fill, then the frame's border; the number
        /// and guide are left as they are.
        /// </summary>
        private void ChangeAreaType(PdfEditInfo selectArea, int color)
        {
            var modifyIds = new ArrayList();

            //背景
            AvsObject avsHeaderObj = new AvsObject();
            avsHeaderObj.Property.Color = color;
            avsHeaderObj.Property.FillColor = color;
            modifyIds.Add(selectArea.BgAreaID);
            this.fileView.PdfPageViewCtrl.ModifyObjects(modifyIds, (int)AvsModifyPropMask.AVS_MODIFY_PROP_COLOR | (int)AvsModifyPropMask.AVS_MODIFY_PROP_FILL_COLOR, avsHeaderObj);

            //枠
            AvsObject headerAvsObj = new AvsObject();
            headerAvsObj.Property.Color = color;
            modifyIds.Clear();
            modifyIds.Add(selectArea.FrameAreaID);
            this.fileView.PdfPageViewCtrl.ModifyObjects(modifyIds, (int)AvsModifyPropMask.AVS_MODIFY_PROP_BORDER_COLOR, headerAvsObj);
        }
        #endregion
    }
}
