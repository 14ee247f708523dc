/*
 * Single-method publishing contract; messages are plain objects, so any type can be published.
 */
namespace Common.Events
{
    public interface IEventPublisher
    {
        void Publish(object message);
    }
}
