/*
 * Contract for a toast service that exposes a blocking queue of toast events and push methods for
 * plain, update and file-progress toasts, with Start and Stop.
 */
using System.Collections.Concurrent;

namespace Common
{
    public interface IToastManager
    {
        void PushToast(ToastEvent toastEvent);
        BlockingCollection<ToastEvent> ToastEventQueue { get; set; }
        void SpaceManager_MessageShowEvent(string type, string message);
        void Start();
        void Stop();
        void PushCustomToast(UpdateToastEvent updateToastEvent);
        void PushCustomToast(FileProgressToastEvent progressToastEvent);
    }
}
