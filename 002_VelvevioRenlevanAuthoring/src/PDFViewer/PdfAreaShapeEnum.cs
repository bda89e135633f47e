/*
 * Shapes a PDF frame can have; NotSetting is value 0 and so the default.
 */
namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// PDFの枠の形.
    /// </summary>
    public enum PdfAreaShapeEnum
    {
        NotSetting,
        Rect,
        Square,
        Circle,
        Polygon,
        Select,
    }
}
