namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 新規プロジェクトに取り込む内容。No member is 0, so every one is listed; the import
    /// commands read 2 as text only.
    /// </summary>
    public enum ImportTypes
    {
        NotImport = 1,
        TextOnly = 2,
        TextAndAudio = 3,
        AudioOnly = 4,
    }
}
