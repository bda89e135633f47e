namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 日付の表記。No member is 0, so every one is listed, in this order.
    /// </summary>
    public enum DateMaskTyps
    {
        Year = 1,
        YearMonth,
        YearMonthDay,
    }
}
