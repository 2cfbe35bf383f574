/*
 * Enumerates three login modes, with fixed numeric values 0 through 2.
 */
namespace ZalvoVia.Security.Security
{
    public enum LoginMode
    {
        PasswordCredentials = 0,
        FacebookCredentials = 1,
        SessionID = 2
    }
}
