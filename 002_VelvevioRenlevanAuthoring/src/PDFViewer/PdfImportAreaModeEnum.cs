/*
 * Which frames a PDF import takes; FrameOfDisplayedPage, value 0, is the default.
 */
namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// 取り込む枠の範囲.
    /// </summary>
    public enum PdfImportAreaModeEnum
    {
        FrameOfDisplayedPage,
        FrameOfAllPage,
        SelectingFrame,
        FrameOfSpecifiedPage,
    }
}
