/*
 * Update kinds; CriticalUpdate is zero, hence the default.
 */
namespace Common
{
    public enum VersionType
    {
        CriticalUpdate,
        NormalUpdate,
        MajorUpdate
    }
}
