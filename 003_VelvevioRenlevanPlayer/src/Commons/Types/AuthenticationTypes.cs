/*
 * Names three authentication options; none has an explicit value, so they number 0 to 2.
 */
namespace Velvevio.Renlevan.Player.Commons.Types
{
    public enum Authentications
    {
        Authente,
        NoAuthentication,
        NoAuthenteNoOption,
    }
}
