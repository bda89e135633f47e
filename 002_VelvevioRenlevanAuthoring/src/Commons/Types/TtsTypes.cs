namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 画像のAlt属性の読み上げ種別。
    /// The values are the phrase TtsType values the image's alt phrase takes: none, the short
    /// pause (SP, VoiceTypes.Short) or the long pause (LP, VoiceTypes.Long).
    /// </summary>
    public enum TtsTypes
    {
        Empty = 0,
        H1 = (int)VoiceTypes.Short,
        H2 = (int)VoiceTypes.Long,
    }
}
