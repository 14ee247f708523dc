/*
 * Int-backed enum with explicit values separating normal from two-factor authentication.
 */
namespace Common
{
    public enum AuthenticationType : int
    {
        NormalAuthentication = 0,
        TwoFactorAuthentication = 1
    }
}
