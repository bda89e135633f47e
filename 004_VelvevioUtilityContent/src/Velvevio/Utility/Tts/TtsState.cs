/*
 * Lists the three states an engine reports: ready, speaking and paused.
 */
namespace Velvevio.Utility.Tts
{
    /// <summary>
    /// 読み上げの状態
    /// </summary>
    public enum TtsState
    {
        Ready,
        Speaking,
        Paused,
    }
}
