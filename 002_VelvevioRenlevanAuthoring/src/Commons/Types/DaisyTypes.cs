namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 製作するデイジー図書の種類。
    /// No member is 0, so every one is listed in the build dialog, which then drops the fifth,
    /// the audio-only DAISY 3 (BuildBookViewModel.ComboItemDaisyType); the value is saved as
    /// BuildBookDaisyType.
    /// </summary>
    public enum DaisyTypes
    {
        Daisy2_AudioNcc = 1,
        Daisy2_AudioFullText,
        Daisy3_TextNCX,
        Daisy3_AudioFullText,
        Daisy3_AudioNCX,
        EPUB3,
        EPUB3_MediaOverlays,
    }
}
