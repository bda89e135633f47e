namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// OCR結果の表示文字サイズ. The value is the font size; ImportOcrComparDialog steps through the
    /// values in ascending order.
    /// </summary>
    public enum TextFontSizeEnum
    {
        Size8 = 8,
        Size10 = 10,
        Size12 = 12,
        Size14 = 14,
        Size16 = 16,
        Size18 = 18,
        Size20 = 20,
        Size24 = 24,
    }
}
