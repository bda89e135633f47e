// Stand-in for PDFPageViewCtrl of the AvsDotNetGuiCtl PDF page-view control SDK (not served), the
// WinForms control that the authoring tool hosts in PDFViewer/FileViewWindow. The SDK renders PDF
// pages and the annotation objects drawn on them; a renderer is not rebuilt here. This control has no
// renderer, so no document ever opens: OpenDocument fails, and every member reports what the control
// reports with no document open (no pages, no objects, no text, no page images). Its view settings
// (layout, direction, zoom, select mode, styles, default object properties) are kept as set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AvsDotNetGuiCtl
{
    public class PDFPageViewCtrl : UserControl
    {
        public delegate void DocumentOpenedEventHandler(int hdlPDFDocument);
        public delegate void PageTurnedEventHandler(int pageNumber);
        public delegate void ObjectAddedEventHandler(string objID);
        public delegate int MouseButtonCEventHandler(AvsMouseBtnType btnType, int noFlags, ValueType point);
        public delegate int MouseMoveCEventHandler(int noFlags, ValueType point);
        public delegate int ContextMenuCEventHandler(ValueType point);
        public delegate int KeyCEventHandler(int keyChar);
        public delegate int DragDropFilesEventHandler(string[] files);

        /// <summary>What OpenDocument returns here: there is no renderer to open the file with.</summary>
        private const int NoRenderer = -1;

        private readonly Dictionary<AvsSelectMode, ObjectProperty> defaultProperties = new Dictionary<AvsSelectMode, ObjectProperty>();

        // Raised by the SDK when a document opens, a page turns, an object is drawn, and for mouse,
        // key and file-drop input on a page. With no document and no page, none is raised.
#pragma warning disable 67
        public event DocumentOpenedEventHandler DocumentOpened;
        public event PageTurnedEventHandler PageTurned;
        public event ObjectAddedEventHandler ObjectAdded;
        public event MouseButtonCEventHandler MouseDownC;
        public event MouseButtonCEventHandler MouseUpC;
        public event MouseButtonCEventHandler DoubleClickC;
        public event MouseMoveCEventHandler MouseMoveC;
        public event ContextMenuCEventHandler ContextMenuC;
        public event KeyCEventHandler KeyDownC;
        public event KeyCEventHandler KeyUpC;
        public event DragDropFilesEventHandler DragDropFiles;
#pragma warning restore 67

        public bool IsOpen { get; private set; }

        public bool HasOwnerPassword { get { return false; } }

        public int PageCount { get { return 0; } }

        public int CurrentPageNumber { get { return 0; } }

        public int LoadPageCount { get; set; }

        public AvsPageLayout PageLayout { get; set; } = AvsPageLayout.av_page_layout_single;

        public bool ShowCoverPageDuringTwoUp { get; set; }

        public AvsDirectionType Direction { get; set; } = AvsDirectionType.av_direction_l2r;

        public AvsViewMode ViewMode { get; set; } = AvsViewMode.AVS_VIEW_MODE_PAGE;

        public float ZoomRatio { get; set; } = 100f;

        public AvsSelectMode SelectMode { get; set; } = AvsSelectMode.AVSCASDK_SEL_MODE_TEXTSELECT_AABB;

        public int CtrlStyle { get; set; }

        public Color HilightTextColor { get; set; } = Color.Yellow;

        public int OpenDocument(string path, string password)
        {
            return NoRenderer;
        }

        /// <summary>Shows a document opened by another control of the SDK; none is ever opened here.</summary>
        public void AttachPDFDocument(int hdlPDFDocument)
        {
        }

        public void CloseDocument()
        {
            IsOpen = false;
        }

        public void GotoPage(int pageNumber)
        {
        }

        public void GotoNextPage()
        {
        }

        public void GotoPreviousPage()
        {
        }

        public int GetPageWidth(int pageNumber)
        {
            return 0;
        }

        public int GetPageHeight(int pageNumber)
        {
            return 0;
        }

        public int GetPageRotation(int pageNumber)
        {
            return 0;
        }

        public void RotatePages(int pageNumber, int degree)
        {
        }

        /// <summary>Renders a page area to a PNG file; with no page there is nothing to render.</summary>
        public bool MakePngPage(int pageNumber, int dpi, string zoom, int rotation, AvsImageColor color, Rectangle rect, string fileName)
        {
            return false;
        }

        /// <summary>Renders a page area to a BMP file; with no page there is nothing to render.</summary>
        public bool MakeBmpPage(int pageNumber, int dpi, string zoom, int rotation, AvsImageColor color, Rectangle rect, string fileName)
        {
            return false;
        }

        /// <summary>The AvsTextInfo runs of a page inside rect: none without a document.</summary>
        public ArrayList GetTextInfoInRect(int pageNumber, Rectangle rect)
        {
            return new ArrayList();
        }

        public void SetHilightText(int pageNumber, int start, int count)
        {
        }

        public void ClearHilightText()
        {
        }

        public void SetSelectModeEx(AvsSelectMode mode, int flags)
        {
            SelectMode = mode;
        }

        public ObjectProperty GetDefaultObjectProperty(AvsSelectMode mode)
        {
            ObjectProperty property;
            if (!defaultProperties.TryGetValue(mode, out property))
            {
                property = new ObjectProperty();
                defaultProperties[mode] = property;
            }
            return property;
        }

        public void SetDefaultObjectProperty(AvsSelectMode mode, ObjectProperty property)
        {
            defaultProperties[mode] = property;
        }

        /// <summary>Draws an object on a page and returns its id; with no page none is drawn and the id is empty.</summary>
        public string CreateObject(AvsSelectMode mode, int pageNumber, int index, AvsObject obj)
        {
            return string.Empty;
        }

        /// <summary>The object with this id, or null: there are no objects without a document.</summary>
        public AvsObject GetObjectInfo(string objID, int pageNumber)
        {
            return null;
        }

        /// <summary>The id of the object after objID on the page; empty when there is none.</summary>
        public string GetNextObjectId(int pageNumber, string objID)
        {
            return string.Empty;
        }

        public void ModifyObjects(ArrayList objIDs, int mask, AvsObject obj)
        {
        }

        public void DeleteObjects(ArrayList objIDs)
        {
        }

        /// <summary>What lies under a client point: with no document, no operable area, and no object id.</summary>
        public AvsHitTestResult HitTest(ValueType point, ref string objID)
        {
            objID = string.Empty;
            return AvsHitTestResult.AVSCASDK_HIT_NON_OP_AREA;
        }

        /// <summary>The page point under a client point: page 0, since no page is shown.</summary>
        public LogicalPoint ClientToLogical(ValueType point)
        {
            var client = (Point)point;
            return new LogicalPoint(0, client.X, client.Y);
        }
    }
}
