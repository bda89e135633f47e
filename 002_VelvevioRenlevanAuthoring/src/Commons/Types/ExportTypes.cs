namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// エクスポートの範囲。ApplicationCommands.OnExport reads 1 as the whole project and 2 as the
    /// selected sections; None (0) is the backup's export, which the dialog does not list.
    /// </summary>
    public enum ExportTypes
    {
        None = 0,
        Project = 1,
        Section = 2,
    }
}
