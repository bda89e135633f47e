namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 図書の検証エラーの種類。All (0) is the first filter choice of the error list.
    /// </summary>
    public enum ValidateErrorTypes
    {
        All = 0,
        Failure,
        TestProcessorError,
        ApplicationError,
    }
}
