namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 録音の自動停止までの無音時間。Stop_0Sec is off. No member is 0, so every one is listed.
    /// </summary>
    public enum AutoStopTypes
    {
        Stop_0Sec = 1,
        Stop_5Sec,
        Stop_10Sec,
        Stop_20Sec,
        Stop_30Sec,
        Stop_1Min,
        Stop_2Min,
        Stop_3Min,
        Stop_4Min,
        Stop_5Min,
    }
}
