/*
 * Two-value yes/no enum; Yes is zero, so it is the default.
 */
namespace Common
{
    public enum CrtPrivateShare
    {
        Yes,
        No
    }
   
}
