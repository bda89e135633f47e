namespace Velvevio.Utility.Content.Access.DB
{
    /// <summary>
    /// t_phrase.tts の読み上げ方法
    /// </summary>
    public enum TtsType
    {
        NONE = 0,
        SAPI = 8,
    }
}
