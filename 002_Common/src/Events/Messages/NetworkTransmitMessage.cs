/*
 * Immutable message set only through its constructor: whether network transmission is on, with a
 * journal count defaulting to zero.
 */
namespace Common.Events.Messages
{
    public class NetworkTransmitMessage
    {
        public NetworkTransmitMessage(bool transmitting, int journalCount = 0)
        {
            Transmitting = transmitting;
            JournalCount = journalCount;
        }

        public bool Transmitting { get; }
        public int JournalCount { get; }
    }
}
