namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 無音と判定する音量 (from -20 dB for High1 down to -40 dB for Low3; Normal is -28 dB).
    /// No member is 0, so every one is listed.
    /// </summary>
    public enum NoiseLevelTypes
    {
        Level_High1 = 1,
        Level_High2,
        Level_Normal,
        Level_Low1,
        Level_Low2,
        Level_Low3,
    }
}
