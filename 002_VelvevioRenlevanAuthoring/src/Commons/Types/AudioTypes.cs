namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 製作する図書の音声形式。
    /// No member is 0, so every one is listed in the build dialog; a 22050 Hz project drops the
    /// fourth (BuildBookViewModel.ComboItemAudioType). The value is saved as BuildBookAudioType.
    /// </summary>
    public enum AudioTypes
    {
        Pcm_4410_S = 1,
        Pcm_4410_M,
        Pcm_2205_M,
        Mp3_256kbps_S,
        Mp3_128kbps_S,
        Mp3_64kbps_M,
        Mp3_32kbps_M,
    }
}
