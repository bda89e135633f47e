namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// テキスト取り込み時のインデント変換。ImportFileViewModel stores 0 as IsConvertIndent true.
    /// </summary>
    public enum IndentSettingTypes
    {
        Use = 0,
        None = 1,
    }
}
