/*
 * Version status values; Active is zero, hence the default value.
 */
namespace Common
{
    public enum VersionInfoStatus
    {
        Active,
        Deprecated,
        Default
    }
    
}
