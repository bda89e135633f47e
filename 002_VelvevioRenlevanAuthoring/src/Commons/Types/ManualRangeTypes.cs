namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 手動録音の範囲。No member is 0, so every one is listed.
    /// </summary>
    public enum ManualRangeTypes
    {
        Short = 1,
        Normal,
        Long,
    }
}
