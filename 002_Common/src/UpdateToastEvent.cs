/*
 * Toast payload for an update notice: message id, timer and version.
 */
namespace Common
{
  public class UpdateToastEvent
  {
    #region Properties

    public string MessageId { get; set; }
    public int Timer { get; set; }
    
    public string Version { get; set; }
    
    #endregion
  }
}
