/*
 * Enum of thirteen toast categories, numbered from zero in listed order.
 */
namespace Common
{
    public enum ToastEventType
    {
        FileOperations,
        Error,
        Admin,
        Warning,
        Info,
        ShareUpdate,
        Ok,
        Conflict,
        Link,
        Text,
        FileMoving,
        DeniedAccess,
        FileLocking
    }
}
