/*
 * Numbered from 1, so an unset 0 matches neither member.
 */
namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 取り込み時に現在のプロジェクトの書誌情報を使うかどうか。
    /// </summary>
    public enum BookInfoTypes
    {
        NoUse = 1,
        Use = 2,
    }
}
