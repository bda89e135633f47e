/*
 * Reasons a command run ends; NoError is 0, so a default value means no error.
 */
namespace Velvevio.Renlevan.Authoring.Commands
{
    /// <summary>
    /// コマンド実行エラーの種類 (CommandExecuteException.ErrorType).
    /// </summary>
    public enum ExecuteErrorType
    {
        NoError,
        Cancel,
        DBAccess,
        ExecuteError,
        Exception,
        ParameterError,
        LimitError,
    }
}
