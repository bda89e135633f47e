namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// OCRの認識言語. The name is saved as PdfViewerOcrTextLanguage. The PDF viewer's ribbon lists
    /// every member and drops the other language's entries by position (ArabicEnglish and Arabic
    /// for Japanese, Japanese and JapaneseEnglish for Arabic).
    /// </summary>
    public enum PdfRecognitLanguageEnum
    {
        Japanese,
        ArabicEnglish,
        English,
        JapaneseEnglish,
        Arabic,
    }
}
