namespace Velvevio.Renlevan.Authoring.Commons
{
    /// <summary>
    /// ライセンス認証の種類 (Settings.Authentication, read from the registry value that the player
    /// reads too: 1 is no authentication).
    /// </summary>
    public enum AUTHENTICATION
    {
        None = 1,
    }
}
