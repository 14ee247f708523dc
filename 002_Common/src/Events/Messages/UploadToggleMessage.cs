/*
 * Immutable message, set only by its constructor, telling whether the share with the given id is
 * uploading.
 */
namespace Common.Events.Messages
{
    public class UploadToggleMessage
    {
        public UploadToggleMessage(string shareId, bool uploading)
        {
            ShareId = shareId;
            Uploading = uploading;
        }
        
        public string ShareId { get; }
        
        public bool Uploading { get; }
    }
}
