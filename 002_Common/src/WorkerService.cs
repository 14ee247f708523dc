using System;
using System.Threading;
using System.Threading.Tasks;

namespace Common
{
    /// <summary>
    /// Base for a background loop that calls DoServiceWork, then waits WorkInterval, until Stop
    /// clears IsRunning.
    /// </summary>
    public abstract class WorkerService
    {
        public bool IsRunning { get; private set; }
        protected TimeSpan WorkInterval { get; set; }
        private CancellationTokenSource _tokenSource;

        protected abstract void DoServiceWork();

        /// <summary>
        /// Each call creates a new token source and a new loop task; the task runs until IsRunning
        /// becomes false.
        /// </summary>
        public void Start(TimeSpan interval)
        {
            try
            {
                IsRunning = true;
                _tokenSource = new CancellationTokenSource();
                WorkInterval = interval;

                Task.Run(StartWorking, _tokenSource.Token);
            }
            catch { }
        }

        /// <summary>
        /// Stop clears IsRunning first, so the loop exits after the cancelled delay instead of
        /// running the work again.
        /// </summary>
        public void Stop()
        {
            try
            {
                IsRunning = false;
                _tokenSource.Cancel();
            }
            catch { }
        }

        private async Task StartWorking()
        {
            while (IsRunning)
            {
                try
                {
                    DoServiceWork();
                    await Task.Delay(WorkInterval, _tokenSource.Token);
                }
                catch (TaskCanceledException)
                {
                    // A cancelled delay swaps in a fresh token source; the while condition then
                    // decides whether to exit or keep looping.
                    _tokenSource = new CancellationTokenSource();
                }
                catch { }
            }
        }
    }
}
