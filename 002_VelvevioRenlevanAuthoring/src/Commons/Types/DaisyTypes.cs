namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 製作するデイジー図書の種類。
    /// No member is 0, so every one is listed in the build dialog, which then drops the fifth
    /// (BuildBookViewModel.ComboItemDaisyType); the value is saved as BuildBookDaisyType.
    /// </summary>
    public enum DaisyTypes
    {
        Daisy3_TextNCX = 1,
        Daisy3_AudioFullText,
        Daisy3_AudioNCX,
        Daisy2_AudioNcc,
        Daisy2_AudioFullText,
        EPUB3,
        EPUB3_MediaOverlays,
    }
}
