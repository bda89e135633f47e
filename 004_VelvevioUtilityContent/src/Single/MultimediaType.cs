namespace Velvevio.Utility.Content.Single
{
    /// <summary>
    /// コンテンツのマルチメディア種別。DAISY 2.02 の ncc:multimediaType と DAISY 3 の
    /// dtb:multimediaType の値。
    /// </summary>
    public enum MultimediaType
    {
        audioOnly,
        audioNcc,
        audioNCX,
        audioPartText,
        audioFullText,
        textPartAudio,
        textNcc,
        textNCX,
    }
}
