/*
 * Two-value permission enum; Allowed is zero, so it is the default.
 */
namespace Common
{
    public enum UserCrtShare
    {
        Allowed,
        NotAllowed
    }
}
