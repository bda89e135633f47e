
/*
 * Names three input language options, numbered 0 to 2 in declaration order.
 */
namespace Velvevio.Renlevan.Player.Commons.Types
{
    public enum InputLanguages
    {
        Japanese,
        Other,
        Arabic,
    }
}
