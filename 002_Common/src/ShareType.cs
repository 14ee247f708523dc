/*
 * Two-value enum separating normal shares from sub-shares; Normal is zero.
 */
namespace Common
{
    public enum ShareType
    {
        Normal,
        SubShare
    }
    
}
