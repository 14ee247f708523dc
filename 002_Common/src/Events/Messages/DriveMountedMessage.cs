/*
 * Empty message type; its type alone carries the event's meaning.
 */
namespace Common.Events.Messages
{
    public class DriveMountedMessage
    {
    }
}
