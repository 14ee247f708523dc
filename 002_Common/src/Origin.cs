/*
 * Enum with one member, VShare, which is therefore also its default.
 */
namespace Common
{
    public enum Origin
    {
        VShare,
    }
}
