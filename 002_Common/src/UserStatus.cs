/*
 * Account states; Unconfirmed is zero and therefore the default value.
 */
namespace Common
{
    public enum UserStatus
    {
        Unconfirmed,
        Deleted,
        Actived,
        Deactived
    }
}
