namespace Velvevio.Renlevan.Authoring.Commons
{
    /// <summary>
    /// ライセンス認証の種類の値 (compared with the int Settings.Authentication).
    /// </summary>
    public static class AuthenticationKind
    {
        /// <summary>
        /// The licence is managed by the application (0, also the value without a registry entry).
        /// </summary>
        public const int AppManager = 0;
    }
}
