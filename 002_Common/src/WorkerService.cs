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
        /// Each call cancels the token source of the call before, which ends its loop, and creates
        /// a new token source and a new loop task; the task runs until IsRunning becomes false or
        /// its token is cancelled.
        /// </summary>
        public void Start(TimeSpan interval)
        {
            try
            {
                IsRunning = true;
                _tokenSource?.Cancel();
                _tokenSource = new CancellationTokenSource();
                WorkInterval = interval;

                var token = _tokenSource.Token;
                Task.Run(() => StartWorking(token), token);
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

        private async Task StartWorking(CancellationToken token)
        {
            while (IsRunning && !token.IsCancellationRequested)
            {
                try
                {
                    DoServiceWork();
                    await Task.Delay(WorkInterval, token);
                }
                catch (TaskCanceledException)
                {
                    // A cancelled delay belongs to a stopped or restarted loop; the while
                    // condition then ends it.
                }
                catch
                {
                    // Failed work waits the interval too before it is tried again.
                    await Task.Delay(WorkInterval, token);
                }
            }
        }
    }
}
