// Stand-in for PDFThumbnailCtrl of the AvsDotNetGuiCtl PDF page-view control SDK (not served), the
// WinForms page-thumbnail strip that the authoring tool hosts in PDFViewer/ThumbnailWindow. It shows the
// document that PDFPageViewCtrl opened; that stand-in opens none, so this one shows no thumbnail and
// raises no event. Its settings are kept as set.
using System;
using System.Windows.Forms;

namespace AvsDotNetGuiCtl
{
    public class PDFThumbnailCtrl : UserControl
    {
        public delegate void DocumentOpenedEventHandler(int hdlPDFDocument);
        public delegate void PageTurnedEventHandler(int pageNumber);
        public delegate int ContextMenuCEventHandler(ValueType point);
        public delegate int DragDropFilesEventHandler(string[] files);

        // Raised by the SDK for an attached document, a thumbnail click, a right click and a file
        // drop on a thumbnail. With no document and no thumbnail, none is raised.
#pragma warning disable 67
        public event DocumentOpenedEventHandler DocumentOpened;
        public event PageTurnedEventHandler PageTurned;
        public event ContextMenuCEventHandler ContextMenuC;
        public event DragDropFilesEventHandler DragDropFiles;
#pragma warning restore 67

        public int CtrlStyle { get; set; }

        public int ThumbnailSize { get; set; }

        public int LoadPageCount { get; set; }

        public void AttachPDFDocument(int hdlPDFDocument)
        {
        }

        public void GotoPage(int pageNumber)
        {
        }
    }
}
