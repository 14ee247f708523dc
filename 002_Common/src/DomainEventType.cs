/*
 * Enum of thirteen domain change kinds, such as user, group, share and device updates, numbered
 * from zero in listed order.
 */
namespace Common
{
    public enum DomainEventType
    {
        GroupUpdated,
        ShareDeleted,
        UserUpdated,
        UserUpdateAcls,
        UserRemovedFromShare,
        UserRemovedFromGroup,
        UserDeleted,
        UserAddToGroup,
        ShareUpdated,
        GroupUpdatedAcls,
        GroupRemovedFromShare,
        GroupDeleted,
        DevicesChanged
    }
}
