/*
 * Enum of thirteen message kinds, from journal entries to domain events, numbered implicitly from
 * zero in listed order.
 */
namespace Common
{
    public enum MessageType
    {
        Journal,
        Responce,
        Online,            
        BroadCast,
        ArchiveFile,
        CacheFile,
        ArchiveFileResponce,
        CatchUp,
        ShareAdded,
        ShareRemoved,
        GroupAdded,
        GroupRemoved,
        DomainEvent
    }
}
