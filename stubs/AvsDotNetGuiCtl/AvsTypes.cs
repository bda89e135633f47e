// Stand-in for the value types of the AvsDotNetGuiCtl PDF page-view control SDK (not served): the
// enums, the annotation object, its properties, logical points and text runs that the authoring tool
// (002, PDFViewer/ and Utility/PdfDocAccess) reads and writes. Names that the code spells in more than
// one way stand for one value; the values follow what the callers rely on (see each enum).
using System.Collections;
using System.Drawing;

namespace AvsDotNetGuiCtl
{
    /// <summary>Result codes that the control's C events return to it.</summary>
    public enum AvsResultCode
    {
        AVSCADOC_RESULT_OK = 0,
        AVSCADOC_RESULT_FALSE = 1,
    }

    /// <summary>Result codes of OpenDocument.</summary>
    public enum AvsErrorCtl
    {
        AVS_SUCCESS = 0,
        AVS_ERROR_BAD_PASSWORD = 1,
    }

    /// <summary>
    /// Page layouts. The viewer switches single and continuous to their two-page forms by adding 2
    /// (PDFViewerCommands), so each two-page layout is its one-page layout plus 2.
    /// </summary>
    public enum AvsPageLayout
    {
        av_page_layout_single = 0,
        AVSCASDK_PAGELAYOUT_1UP = av_page_layout_single,
        AVS_PAGE_LAYOUT_SINGLE = av_page_layout_single,
        av_page_layout_continuous = 1,
        av_page_layout_two_column_left = av_page_layout_single + 2,
        AvsPageLayoutTwoUp = av_page_layout_two_column_left,
        AVS_PAGE_LAYOUT_TWO_UP = av_page_layout_two_column_left,
    }

    public enum AvsDirectionType
    {
        av_direction_l2r = 0,
        AVS_DIRECTION_LTOR = av_direction_l2r,
        av_direction_r2l = 1,
    }

    public enum AvsViewMode
    {
        AVS_VIEW_MODE_PAGE = 0,
    }

    /// <summary>
    /// Select modes. The drawing modes carry two names each: the ribbon sets text_link, text_circle
    /// and text_polygon (PDFViewerCommands) where the view tests RECT, ELLIPSE and POLY
    /// (FileViewWindow), and object selection is input_rect there and OBJSELECT here. The SEMI modes
    /// are those CreateObject makes objects in.
    /// </summary>
    public enum AvsSelectMode
    {
        AVSCASDK_SEL_MODE_TEXTSELECT_AABB = 0,
        AVSCASDK_SEL_MODE_OBJSELECT = 1,
        av_select_input_rect = AVSCASDK_SEL_MODE_OBJSELECT,
        AVSCASDK_SEL_MODE_RECT = 2,
        av_select_text_link = AVSCASDK_SEL_MODE_RECT,
        AVSCASDK_SEL_MODE_ELLIPSE = 3,
        av_select_text_circle = AVSCASDK_SEL_MODE_ELLIPSE,
        AVSCASDK_SEL_MODE_POLY = 4,
        av_select_text_polygon = AVSCASDK_SEL_MODE_POLY,
        AVS_SELECT_MODE_KEEP_SELECT = 5,
        AVS_SELECT_MODE_SEMI_INFO = 6,
        AVS_SELECT_MODE_SEMI_RECT = 7,
        AVS_SELECT_MODE_SEMI_ELLIPSE = 8,
        AVS_SELECT_MODE_SEMI_POLYGON = 9,
    }

    /// <summary>
    /// Object types. PdfDocAccess compares the types that FileViewWindowViewModel.PdfToAvsShape
    /// gives (RECT_INFO, ELLIPSE, POLYGON) with Rectangle, Ellipse and Polygon, so those are one each.
    /// </summary>
    public enum AvsObjectType
    {
        AVS_TYPE_RECT_INFO = 0,
        AVSCASDK_OBJ_TYPE_RECTANGLE = AVS_TYPE_RECT_INFO,
        Rectangle = AVS_TYPE_RECT_INFO,
        AVS_TYPE_ELLIPSE = 1,
        Ellipse = AVS_TYPE_ELLIPSE,
        AVS_TYPE_POLYGON = 2,
        Polygon = AVS_TYPE_POLYGON,
        AVS_TYPE_TEXT = 3,
    }

    /// <summary>
    /// Property masks of ModifyObjects. The viewer also passes 65536 with new coordinates, 131072
    /// with a new state and -1 for all.
    /// </summary>
    public enum AvsModifyPropMask
    {
        All = -1,
        AVS_MODIFY_PROP_TEXT = 0x1,
        AVS_MODIFY_PROP_COLOR = 0x2,
        AVS_MODIFY_PROP_FILL_COLOR = 0x4,
        AVS_MODIFY_PROP_BORDER_COLOR = 0x8,
        AVS_MODIFY_PROP_COORD = 0x10000,
        AVS_MODIFY_PROP_STATE = 0x20000,
    }

    /// <summary>State bits of an object. The viewer marks its selected guide with state 3.</summary>
    public enum AvsObjectState
    {
        AVS_STATE_ACTIVE = 0x1,
    }

    public enum AvsFontStyle
    {
        AVS_FS_BOLD = 0x1,
    }

    public enum AvsHitTestResult
    {
        AVSCASDK_HIT_NON_OP_AREA = 0,
        AVSCASDK_HIT_DOCUMENT = 1,
        AVSCASDK_HIT_GUIDE_AREA = 2,
        AVSCASDK_HIT_PO_AREA = 3,
        AVSCASDK_HIT_TOPLEFT_HANDLE = 4,
        AVSCASDK_HIT_TOPWIDTH_HANDLE = 5,
        AVSCASDK_HIT_TOPRITH_HANDLE = 6,
        AVSCASDK_HIT_TOPHEIGHT_HANDLE = 7,
        AVSCASDK_HIT_BOTTOHEIGHT_HANDLE = 8,
        AVSCASDK_HIT_BOTTOLEFT_HANDLE = 9,
        AVSCASDK_HIT_BOTTOWIDTH_HANDLE = 10,
        AVSCASDK_HIT_BOTTORITH_HANDLE = 11,
    }

    public enum AvsMouseBtnType
    {
        AVSCASDK_MOUSE_LEFTBTN = 1,
    }

    public enum AvsImageColor
    {
        NonPalette = 0,
    }

    /// <summary>Style bits of PDFThumbnailCtrl.CtrlStyle.</summary>
    public enum CtrlStyles
    {
        EnableThumbScrollbar = 0x1,
    }

    /// <summary>A point on a page: page number and page coordinates.</summary>
    public struct LogicalPoint
    {
        public int PageNumber;
        public int X;
        public int Y;

        public LogicalPoint(int pageNumber, int x, int y)
        {
            PageNumber = pageNumber;
            X = x;
            Y = y;
        }
    }

    /// <summary>Drawing properties of an annotation object.</summary>
    public class ObjectProperty
    {
        public int Color { get; set; }
        public int FillColor { get; set; }
        public float BorderWidth { get; set; }
        public float Opacity { get; set; }
        public string Text { get; set; }
        public string FontName { get; set; }
        public int FontSize { get; set; }
        public int FontColor { get; set; }
        public int FontStyle { get; set; }
    }

    /// <summary>An annotation object on a page; Coordinates holds System.Drawing.Point values.</summary>
    public class AvsObject
    {
        public string Id { get; set; }
        public AvsObjectType Type { get; set; }
        public int State { get; set; }
        public ArrayList Coordinates { get; set; } = new ArrayList();
        public ObjectProperty Property { get; set; } = new ObjectProperty();
    }

    /// <summary>A run of page text with its box (GetTextInfoInRect).</summary>
    public class AvsTextInfo
    {
        public string Text { get; set; }
        public Rectangle Rect { get; set; }
        public int Baseline { get; set; }
    }
}
