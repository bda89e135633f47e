namespace Velvevio.Utility.Audio
{
    /// <summary>
    /// 無音の検知条件: Decibel (dBFS) 未満の音が Mills (ms) 続くと句の切れ目になる
    /// </summary>
    public class VoiceLessInfo
    {
        /// <summary>
        /// 無音とみなすレベル (dBFS)
        /// </summary>
        public float Decibel = -28.0f;

        /// <summary>
        /// 句の切れ目とみなす無音の長さ (ms)
        /// </summary>
        public int Mills = 400;
    }
}
