/*
 * Two-value enum; Shared is zero and so the default value.
 */
namespace Common
{
    public enum DomainDataSetup
    {
        Shared,
        DataIsland
    }
}
