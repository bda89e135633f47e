using Velvevio.Renlevan.Player.Commons.Consts;

namespace Velvevio.Renlevan.Player.Commons.Types
{
    /// <summary>
    /// Japanese is 0, the value of an unset field of this type.
    /// </summary>
    public enum InputLanguageTypes
    {
        Japanese,
        English,
        Arabic,
    }
}
