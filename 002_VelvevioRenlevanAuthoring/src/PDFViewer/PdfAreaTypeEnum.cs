/*
 * Content kinds a PDF frame can be tagged with; NotSetting, value 0, is the default.
 */
namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// PDFの枠の種類.
    /// </summary>
    public enum PdfAreaTypeEnum
    {
        NotSetting,
        Header,
        Heading,
        Text,
        Image,
        Table,
        Section,
    }
}
