/*
 * Mutable message saying whether a share, given by id, is downloading.
 */
namespace Common.Events.Messages
{
    public class DownloadToggleMessage
    {
        public bool Downloading { get; set; }
        public string ShareId { get; set; }
    }
}
