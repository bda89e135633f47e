namespace Velvevio.Utility.Audio.Decoder
{
    /// <summary>
    /// オーサリングツールが使う VoiceSommelier のデコーダ（呼び出し側は SommelierDecoder と同じに使う）
    /// </summary>
    public class SommelierMultiDecoder : SommelierDecoder
    {
    }
}
