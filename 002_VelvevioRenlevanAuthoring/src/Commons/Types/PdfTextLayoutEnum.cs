namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// OCRの文字の向き. ConverterOCR2Text keeps the name.
    /// </summary>
    public enum PdfTextLayoutEnum
    {
        Horizontal,
        Vertical,
    }
}
