/*
 * Mono and Stereo carry their channel counts, 1 and 2, as their values.
 */
namespace Velvevio.Utility.Audio
{
    /// <summary>
    /// チャンネル（値はWAVヘッダのチャンネル数）
    /// </summary>
    public enum Channel
    {
        Mono = 1,
        Stereo = 2
    }
}
