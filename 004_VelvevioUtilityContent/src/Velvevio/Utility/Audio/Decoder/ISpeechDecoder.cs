namespace Velvevio.Utility.Audio.Decoder
{
    /// <summary>
    /// テキストを合成するデコーダ（TtsDecoder, SommelierDecoder）。SndPlayer がテキストの渡し先を選ぶ
    /// </summary>
    internal interface ISpeechDecoder
    {
        /// <summary>
        /// 2: text はこのデコーダ向け、1: 合成できる、0: 合成しない
        /// </summary>
        int Match(string text);
    }
}
