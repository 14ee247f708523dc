/*
 * FileToastEventType uses the explicit gapped values 0, 1, 3 and 5, so other integers cast to it
 * have no name; ToastEvent bundles a toast kind, a file and text fields.
 */
using System;

namespace Common
{
  public enum FileToastEventType
  {
    TransmitStatus = 0,
    Download = 1,
    Upload = 3,
    CancelDownload = 5
  }

  public class ToastEvent
  {
    public ToastEventType ToastEventType { get; set; }

    public VirtualFile VirtualFile;

    public ClientJournalEventType ClientJournalEventType;

    public String MessageId;

    public String Data1;

    public String Data2;
    
    public String Data3;

    public Boolean IsFromNetwork { get; set; }

    public int Timer;
  }

}
