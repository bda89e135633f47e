/*
 * Kinds of number marker drawn on PDF frames, valued 0 to 3 in declaration order.
 */
namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// 枠に描く番号オブジェクトの種類 (FileViewWindowViewModel.GetCoordinate).
    /// </summary>
    public enum DrawObjType
    {
        Number,
        Background,
        Linknum,
        OrderSettingNumber,
    }
}
